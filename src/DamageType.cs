/// <summary>
/// Three kinds of damage: Impact 0, Fire 1, Explosion 2.
/// </summary>
public enum DamageType
{
    Impact,
    Fire,
    Explosion
}
