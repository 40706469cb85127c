/// <summary>
/// Three sprite conditions, Normal 0 through Destroyed 2, by declaration order.
/// </summary>
public enum SpriteState
{
    Normal,
    Damaged,
    Destroyed
}
