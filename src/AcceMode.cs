/// <summary>
/// The two AcceMode values, MANUEL at 0 and AUTO at 1.
/// </summary>
public enum AcceMode
{
	MANUEL,
	AUTO
}
