/*
 * A protobuf-net type model written by hand for a single type, NetworkCommunicationModel, at key
 * 0. Write sends field 1 as the action name and field 2 as the Values object rendered to JSON
 * text. Read loops over field headers, restores the name, parses field 2 back into a JObject and
 * skips any other field. The model is created lazily, so a model is returned even from an empty
 * message.
 */
using System;
using NetworkCommunicationData;
using ProtoBuf;
using ProtoBuf.Meta;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class NetworkSerializer : ProtoBuf.Meta.TypeModel
{
    /// <summary>
    /// An index in this array is the key that protobuf-net passes to Serialize and Deserialize.
    /// Only index 0 exists, so both switch on case 0.
    /// </summary>
    static readonly Type[] knownTypes = new Type[]
    {
        typeof(NetworkCommunicationModel),
    };

    public NetworkSerializer()
    {
    }

    protected override object Deserialize(int key, object value, ProtoBuf.ProtoReader source)
    {
        switch (key)
        {
            case 0:
                return Read((NetworkCommunicationModel)value, source);
        }
        return null;
    }

    protected override int GetKeyImpl(System.Type type)
    {
        for (int i = 0; i < knownTypes.Length; i++)
        {
            if (knownTypes[i] == type)
            {
                return i;
            }
        }
        // Returning -1 tells protobuf-net that this model does not handle the type.
        return -1;
    }

    static NetworkCommunicationModel CreateIfNull(NetworkCommunicationModel model, ProtoBuf.ProtoReader reader)
    {
        if (model == null)
        {
            model = new NetworkCommunicationModel();
            // NoteObject records the newly created instance with the reader before any of its
            // fields are filled.
            ProtoBuf.ProtoReader.NoteObject(model, reader);
        }
        return model;
    }

    static NetworkCommunicationModel Read(NetworkCommunicationModel model, ProtoBuf.ProtoReader reader)
    {
        int fieldNumber;
        // ReadFieldHeader returns 0 at the end of the message, which ends the loop.
        while ((fieldNumber = reader.ReadFieldHeader()) > 0)
        {
            switch (fieldNumber)
            {
                case 1: // ActionName
                    {
                        model = CreateIfNull(model, reader);
                        var actionName = reader.ReadString();
                        if (actionName != null)
                            model.SetActionName(actionName);
                        break;
                    }
                case 2: // Values
                    {
                        model = CreateIfNull(model, reader);
                        var jsonString = reader.ReadString();
                        // Field 2 holds JSON text written by Write, such as {"clubID":"..."}, and
                        // is parsed back into the Values object here.
                        var jObject = JObject.Parse(jsonString);
                        if (jObject != null)
                            model.Values = jObject;
                        break;
                    }
                default:
                    model = CreateIfNull(model, reader);
                    // Unknown fields are skipped so that messages with extra fields still read.
                    reader.SkipField();
                    break;
            }
        }
        return CreateIfNull(model, reader);
    }

    protected override void Serialize(int key, object value, ProtoBuf.ProtoWriter dest)
    {
        switch (key)
        {
            case 0:
                Write((NetworkCommunicationModel)value, dest);
                break;
        }
    }

    static void Write(NetworkCommunicationModel model, ProtoBuf.ProtoWriter writer)
    {
        // Only the exact model type is accepted; an instance of a subclass raises protobuf-net's
        // unexpected-subtype error.
        if (!object.ReferenceEquals(model.GetType(), typeof(NetworkCommunicationModel)))
        {
            ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(NetworkCommunicationModel), model.GetType());
        }
        string valueActionName = model.ActionName;
        // A null action name writes no field 1, so reading it back keeps the constructor's
        // "Unknown".
        if (valueActionName != null)
        {
            ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
            ProtoBuf.ProtoWriter.WriteString(valueActionName, writer);
        }

        if (model.Values != null)
        {
            ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
            // JObject.ToString gives indented JSON text, which Read turns back into an object with
            // JObject.Parse.
            var valueString = model.Values.ToString();
            ProtoBuf.ProtoWriter.WriteString(valueString, writer);
        }
    }
}
