/*
 * Six editable emblem parts; their order gives the values 0 to 5.
 */
using System;

[Serializable]
public enum EmblemPartType
{
    Shape,
    Pattern,
    Symbol,
    SymbolColour,
    PrimaryColor,
    SecondaryColor
}
