/// <summary>
/// Four map screen kinds, numbered 0 to 3 in declaration order.
/// </summary>
public enum MapScreenType
{
    Classic,
    XMass,
    Stars,
    GameModes
}
