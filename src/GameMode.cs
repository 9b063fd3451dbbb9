/// <summary>
/// Four modes with no values given, numbered ONE_WAY 0 up to POLICE 3.
/// </summary>
public enum GameMode
{
	ONE_WAY,
	TWO_WAY,
	WRONG_WAY,
	POLICE
}
