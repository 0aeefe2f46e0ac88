/*
 * A message model carrying an action name and a JSON object of keyed values, marked as protobuf
 * members 1 and 2. The parameterless constructor uses the name "Unknown", which the deserializer
 * replaces when field 1 arrives.
 */
using Common.Serializers; // NetworkSerialization

namespace NetworkCommunicationData
{
    [ProtoBuf.ProtoContractAttribute]
    public class NetworkCommunicationModel
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public string ActionName { get; private set; }

        [ProtoBuf.ProtoMemberAttribute(2)]
        public Newtonsoft.Json.Linq.JObject Values;

        public NetworkCommunicationModel() : this("Unknown")
        {
        }

        public NetworkCommunicationModel(string actionName)
        {
            Values = new Newtonsoft.Json.Linq.JObject();
            ActionName = actionName;
        }

        public void AddValueData(string key, object data)
        {
            // Null data becomes a null token; JObject.Add throws if the key is already present, so
            // each key may be added once.
            Values.Add(key, data != null ? Newtonsoft.Json.Linq.JToken.FromObject(data) : null);
        }

        public void SetActionName(string action)
        {
            ActionName = action;
        }
    }
}
