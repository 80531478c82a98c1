/// <summary>
/// What a drag in the level editor moves: the camera or the selected object.
/// </summary>
public enum EditMode
{
    CAMERA,
    OBJECT
}
