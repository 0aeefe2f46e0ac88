// Stand-in for HutongGames.PlayMaker (PlayMaker visual scripting plug-in): FSM variables, which an
// action's fields hold, and the attributes that describe those fields to PlayMaker's editor.
using System;

namespace HutongGames.PlayMaker
{
    public abstract class NamedVariable { }

    public sealed class FsmBool : NamedVariable
    {
        public bool Value { get; set; }
        public static implicit operator FsmBool(bool value) => new FsmBool { Value = value };
    }

    public sealed class FsmFloat : NamedVariable
    {
        public float Value { get; set; }
        public static implicit operator FsmFloat(float value) => new FsmFloat { Value = value };
    }

    /// <summary>
    /// FsmInt has no implicit conversion from int here, unlike PlayMaker's own FsmInt.
    /// </summary>
    public sealed class FsmInt : NamedVariable
    {
        public int Value { get; set; }
    }

    public sealed class FsmString : NamedVariable
    {
        public string Value { get; set; } = "";
        public static implicit operator FsmString(string value) => new FsmString { Value = value };
    }

    public sealed class FsmArray : NamedVariable
    {
        public object[] Values { get; set; } = new object[0];
        public int Length => Values.Length;
    }

    public enum VariableType { String }

    /// <summary>
    /// These attributes drop their arguments; PlayMaker's own keep them for its action editor.
    /// </summary>
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string text) { } }
    public sealed class TitleAttribute : Attribute { public TitleAttribute(string text) { } }
    public sealed class RequiredFieldAttribute : Attribute { }
    public sealed class HasFloatSliderAttribute : Attribute { public HasFloatSliderAttribute(float minValue, float maxValue) { } }
    public sealed class ArrayEditorAttribute : Attribute
    {
        public ArrayEditorAttribute(VariableType variableType, string objectTypeName = "", int fixedSize = 0, int maxSize = 65536, int minSize = 0) { }
    }
}
