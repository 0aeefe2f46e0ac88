/*
 * Serializable sprite groups that make up an emblem: two pattern layers and three shape layers.
 */
using UnityEngine;

using ProtoBuf;

[System.Serializable]
public class EmblemPattern {
    public Sprite PrimaryPattern;
    public Sprite SecondaryPattern;
}

[System.Serializable]
public class EmblemShape {
    public Sprite ShapeHighlight;
    public Sprite ShapeShadow;
    public Sprite ShapeFrame;
}
