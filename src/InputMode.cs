/// <summary>
/// Pointer input mode, either touch or mouse.
/// </summary>
public enum InputMode
{
    Touch,
    Mouse,
}
