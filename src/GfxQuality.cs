/// <summary>
/// The settings screen names the lower quality NORMAL where GameData saves and loads LOW: one value.
/// </summary>
public enum GfxQuality
{
	HIGH,
	NORMAL,
	LOW = NORMAL
}
