/// <summary>
/// A type that writes itself as JSON text and reads a T back from such text.
/// </summary>
public interface IJsonSerializable<T>
{
	T FromJsonString(string json);

	string ToJsonString();
}
