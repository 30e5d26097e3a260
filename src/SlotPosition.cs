/// <summary>
/// The three lanes, as the integers that the code clamps to -1..1.
/// </summary>
public enum SlotPosition
{
    Left = -1,
    Center = 0,
    Right = 1
}
