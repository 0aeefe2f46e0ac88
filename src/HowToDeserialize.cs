/// <summary>
/// Three ways to read data, numbered 0 to 2 in order.
/// </summary>
public enum HowToDeserialize
{
    DeserializeObject,
    ToObject,
    Value
}
