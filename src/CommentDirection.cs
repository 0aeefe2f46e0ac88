/// <summary>
/// Three tones, with Neutral first so that a default value is Neutral.
/// </summary>
public enum CommentDirection
{
    Neutral,
    Positive,
    Negative
}
