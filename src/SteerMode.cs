/// <summary>
/// Four steering modes, numbered from zero in the order listed.
/// </summary>
public enum SteerMode
{
	TILT,
	TOUCH,
	SWIPE,
	NORMAL
}
