/*
 * Three-way side choice, with Either covering both; values run 0 to 2.
 */
using System;

[Serializable]
public enum Aptitude
{
    Left,
    Right,
    Either,
}
