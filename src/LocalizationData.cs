/*
 * LocalizationData holds one language's key-to-text map as a protobuf contract with fields
 * numbered 1 to 3. Version defaults to "1".
 */
using System.Collections.Generic;
using ProtoBuf;

public class LocalJsonDeserailize {

    public string[] keys;
    public object[] LangData;

}

[ProtoContract]
[System.Serializable]
public class LocalizationData {

    [ProtoMember(1)]
    public string LangID;

    [ProtoMember(2)]
    public Dictionary<string, string> Localization;

    [ProtoMember(3)]
    public string Version = "1";

}
