/// <summary>
/// Shared static current and previous state numbers, with named constants. Some names share a
/// number: 0, 1, 7 and 13 each have two.
/// </summary>
public class GameStates
{
	public static int CURRENT_GAME_STATE = 0;
	public static int PREV_GAME_STATE = 0;

	public const int TITLE = 0;
	public const int IN_MAIN_MENU = 0;
	public const int IN_GARAGE = 1;
	public const int CUSTOMIZE = 1;
	public const int WHEEL = 2;
	public const int COLOR = 3;
	public const int UPGRADE = 4;
	public const int TRACK = 5;
	public const int IN_GAME = 7;
	public const int INGAME = 7;
	public const int IN_RESUME = 8;
	public const int IN_SETTINGS = 10;
	public const int IN_PAUSE = 13;
	public const int IN_GAME_PAUSE = 13;
}
