/// <summary>
/// The state of a made level's play.
/// </summary>
public enum GameState
{
    INTRO
}
