/*
 * Base class that maps JSON text to a new T with LitJson's JsonMapper and writes an instance back
 * as compact JSON.
 */
using SYNEVO;
using LitJson;

public class JsonData<T> where T : class, new()
{
    public static T FromJson(string json)
    {
        return JsonMapper.ToObject<T>(json);
    }

    public string ToJson()
    {
        JsonWriter writer = new JsonWriter();
        writer.PrettyPrint = false;
        JsonMapper.ToJson(this as T, writer);
        return writer.ToString();
    }
}
