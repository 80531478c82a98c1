/// <summary>
/// The kinds of part an avatar is built from; the shape carries the positions of the others.
/// </summary>
public enum AvatarPartCategory
{
    SHAPE,
    EYES,
    GLASSES,
    HAT,
    CLOTHES
}
