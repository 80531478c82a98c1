/// <summary>
/// The power an avatar's throw has.
/// </summary>
public enum TurdPower
{
    NONE,
    SPEEDER,
    DROPDOWN,
    SPLITTER
}
