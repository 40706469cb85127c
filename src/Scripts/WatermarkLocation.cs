/// <summary>
/// One of four screen corners for a watermark, numbered 0 to 3.
/// </summary>
public enum WatermarkLocation
{
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight
}
