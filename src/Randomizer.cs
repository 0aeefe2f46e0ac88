/*
 * An empty ScriptableObject with no fields or behaviour of its own.
 */
using UnityEngine;

public class Randomizer : ScriptableObject
{
    public Randomizer()
    {
    }
}
