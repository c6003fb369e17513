/// <summary>
/// Pointer interaction phases, including Long for long presses and Cancel.
/// </summary>
public enum PointerPhase
{
    None,
    Down,
    Pressed,
    Up,
    Long,
    Cancel
};
