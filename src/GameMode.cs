/// <summary>
/// Names the three game modes the game can run in.
/// </summary>
public enum GameMode
{
	Classic,
	Timed,
	Arcade
}
