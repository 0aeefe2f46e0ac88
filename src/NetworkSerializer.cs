using System;
using NetworkCommunicationData;
using ProtoBuf;
using ProtoBuf.Meta;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Hand-written protobuf-net type model for NetworkCommunicationModel. The key passed to Serialize
/// and Deserialize is the type's index in knownTypes.
/// </summary>
public class NetworkSerializer : ProtoBuf.Meta.TypeModel
{
    static readonly Type[] knownTypes = new Type[]
    {
        typeof(NetworkCommunicationModel),
    };

    public NetworkSerializer()
    {
    }

    protected override object Deserialize(int num1, object obj1, ProtoBuf.ProtoReader reader1)
    {
        switch (num1)
        {
            case 0:
                return Read((NetworkCommunicationModel)obj1, reader1);
        }
        return null;
    }

    /// <summary>
    /// Returns the type's index in knownTypes, or -1 for any type not listed.
    /// </summary>
    protected override int GetKeyImpl(System.Type type)
    {
        for (int i = 0; i < knownTypes.Length; i++)
        {
            if (knownTypes[i] == type)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Creates the model on first use and registers it with the reader. A message with no fields
    /// therefore still yields a model.
    /// </summary>
    static NetworkCommunicationModel CreateIfNull(NetworkCommunicationModel model1, ProtoBuf.ProtoReader reader1)
    {
        if (model1 == null)
        {
            model1 = new NetworkCommunicationModel();
            ProtoBuf.ProtoReader.NoteObject(model1, reader1);
        }
        return model1;
    }

    static NetworkCommunicationModel Read(NetworkCommunicationModel model1, ProtoBuf.ProtoReader reader1)
    {
        int num2;
        // A field header of 0 marks the end of the message.
        while ((num2 = reader1.ReadFieldHeader()) > 0)
        {
            switch (num2)
            {
                case 1: // ActionName
                    {
                        model1 = CreateIfNull(model1, reader1);
                        var actionName = reader1.ReadString();
                        if (actionName != null)
                            model1.SetActionName(actionName);
                        break;
                    }
                case 2: // Values
                    {
                        model1 = CreateIfNull(model1, reader1);
                        // Values travel as a JSON string. JObject.Parse throws if the text is not
                        // a JSON object.
                        var jsonString = reader1.ReadString();
                        var jObject = JObject.Parse(jsonString);
                        if (jObject != null)
                            model1.Values = jObject;
                        break;
                    }
                // Unknown fields are skipped, so messages carrying extra fields still read.
                default:
                    model1 = CreateIfNull(model1, reader1);
                    reader1.SkipField();
                    break;
            }
        }
        return CreateIfNull(model1, reader1);
    }

    protected override void Serialize(int num1, object obj1, ProtoBuf.ProtoWriter writer1)
    {
        switch (num1)
        {
            case 0:
                Write((NetworkCommunicationModel)obj1, writer1);
                break;
        }
    }

    static void Write(NetworkCommunicationModel model1, ProtoBuf.ProtoWriter writer1)
    {
        // Only the exact type is written. A subclass throws, because any extra members it has
        // would not be written.
        if (!object.ReferenceEquals(model1.GetType(), typeof(NetworkCommunicationModel)))
        {
            ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(NetworkCommunicationModel), model1.GetType());
        }
        string valueActionName = model1.ActionName;
        if (valueActionName != null)
        {
            ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, writer1);
            ProtoBuf.ProtoWriter.WriteString(valueActionName, writer1);
        }

        // Null fields are omitted. On read, the default constructor then leaves ActionName as
        // Unknown and Values empty.
        if (model1.Values != null)
        {
            ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer1);
            // JToken.ToString produces indented JSON by default.
            var valueString = model1.Values.ToString();
            ProtoBuf.ProtoWriter.WriteString(valueString, writer1);
        }
    }
}
