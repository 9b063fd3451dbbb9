/// <summary>
/// Game-over phases with fixed numbers: 0, 7, 9 and 12.
/// </summary>
public enum GameOverState
{
	LANDSCAPE = 0,
	GAMEPLAY = 7,
	GAMEOVER = 9,
	GAMEOVER_RESULT = 12
}
