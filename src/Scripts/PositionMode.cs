/// <summary>
/// Two position modes: NORMALIZED is 0 and PIXEL is 1.
/// </summary>
public enum PositionMode
{
    NORMALIZED,
    PIXEL
}
