/// <summary>
/// Contract for an object that accepts input contexts through Register.
/// </summary>
public interface IInputMapper
{
    void Register(IInputContext context);
}
