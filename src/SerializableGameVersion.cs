/// <summary>
/// Wraps the version int so it can be serialized as an object.
/// </summary>
public class SerializableGameVersion
{
	public int Value;
}
