/// <summary>
/// Key phase used by listeners: Down, Up or Stay, with None as zero.
/// </summary>
public enum KeyState
{
    None = 0,
    Down = 1,
    Up = 2,
    Stay = 3
}
