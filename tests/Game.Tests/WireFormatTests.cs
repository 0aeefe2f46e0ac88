/*
 * Sends one message of mixed values through Serialize and Deserialize and reads it back.
 */
using Common.Serializers;
using NetworkCommunicationData;
using Xunit;

namespace Game.Tests
{
    /// <summary>The wire format of every job: protobuf field 1 the action name, field 2 the JSON values.</summary>
    public class WireFormatTests
    {
        [Fact]
        public void MessageRoundTripsAndEmptyBufferReadsAsUnknown()
        {
            var sent = new NetworkCommunicationModel("Authenticate");
            sent.AddValueData("UID", "device-1");
            sent.AddValueData("Count", 3);
            // A null value is kept under its key and comes back as a JSON null token.
            sent.AddValueData("FBID", null);

            var back = NetworkSerialization.Deserialize(NetworkSerialization.Serialize(sent));

            Assert.Equal("Authenticate", back.ActionName);
            Assert.Equal("device-1", (string)back.Values["UID"]);
            // Values come back as JSON tokens and are cast back to their types.
            Assert.Equal(3, (int)back.Values["Count"]);
            Assert.Equal(Newtonsoft.Json.Linq.JTokenType.Null, back.Values["FBID"].Type);
            // An empty buffer reads as the action name "Unknown" instead of throwing.
            Assert.Equal("Unknown", NetworkSerialization.Deserialize(new byte[0]).ActionName);
        }
    }
}
