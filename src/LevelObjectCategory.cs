/// <summary>
/// The kinds of object a made level is built from.
/// </summary>
public enum LevelObjectCategory
{
    BACKGROUND,
    TOILET,
    GROUND,
    OBSTACLE
}
