/// <summary>
/// Contract letting an object report, as a bool, whether long presses should be ignored.
/// </summary>
public interface IPointerLongPressModifier
{
    bool ShouldIgnoreLongPress();
}
