/// <summary>
/// Contract for anything that exposes a readable and writable on/off state.
/// </summary>
public interface IToggle
{
    bool isOn { get; set; }
}
