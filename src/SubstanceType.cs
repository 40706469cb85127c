/// <summary>
/// Lists the substance kinds; None, listed first, is the default value 0.
/// </summary>
public enum SubstanceType
{
    None,
    Fire,
    Glass,
    Magnetic,
    Metal,
    Nitro,
    Wood
}
