/*
 * Four jersey parts; Shape and Pattern share numbers with EmblemPartType, but the colour members
 * do not.
 */
using System;

[Serializable]
public enum JerseyPartType
{
    Shape,
    Pattern,
    PrimaryColor,
    SecondaryColor
}
