/*
 * Static wrappers that turn a NetworkCommunicationModel into bytes and back through one shared
 * NetworkSerializer, each call using its own memory stream. Deserialize asks for the model type
 * explicitly and casts the result.
 */
using NetworkCommunicationData;

namespace Common.Serializers
{
    public static class NetworkSerialization
    {
        static readonly NetworkSerializer Serializer = new NetworkSerializer();

        public static NetworkCommunicationModel Deserialize(byte[] serialized)
        {
            using (var stream = new System.IO.MemoryStream(serialized))
            {
                // Passing null as the existing value makes the serializer create a fresh model.
                return (NetworkCommunicationModel)Serializer.Deserialize(stream, null, typeof(NetworkCommunicationModel));
            }
        }

        public static byte[] Serialize(NetworkCommunicationModel data)
        {
            using (var stream = new System.IO.MemoryStream())
            {
                Serializer.Serialize(stream, data);
                return stream.ToArray();
            }
        }
    }
}
