using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Common.Serializers;
using NetworkCommunicationData;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// NetworkController keeps one request in flight: replies are matched to the head of its queue by
    /// order only, so the next request goes out only after the reply to the head. Driven through the
    /// game's own NetworkController over the BestHTTP WebSocket stand-in, against a websocket listener
    /// on a free loopback port.
    /// </summary>
    [Collection("Engine")]   // the engine stand-in is one static world: tests that drive it run one at a time
    public class RequestQueueTests
    {
        [Fact]
        public void NextRequestIsSentOnlyAfterTheReplyToTheHead()
        {
            Engine.Reset();
            using (var server = new LoopbackWebSocketServer())
            {
                var controller = new GameObject("NetworkController").AddComponent<NetworkController>();
                Engine.SetField(controller, "productionServer", server.Url);
                Engine.Frame();   // Awake and Start: the queue is made
                bool open = false;
                controller.OnNetworkOpen += () => open = true;
                controller.StartNewConnection();
                Assert.True(FramesUntil(() => open));

                var answered = new List<string>();
                controller.IsLangUpdate("EN", "1", (success, data) => answered.Add("EN"));
                controller.IsLangUpdate("TH", "1", (success, data) => answered.Add("TH"));

                Assert.Equal("EN", LangOf(server.Next(TimeSpan.FromSeconds(10))));
                Engine.Run(1f);
                Assert.Null(server.Next(TimeSpan.FromMilliseconds(500)));   // TH waits for the reply to EN

                server.Reply();
                Assert.True(FramesUntil(() => answered.Count == 1));
                Assert.Equal("TH", LangOf(server.Next(TimeSpan.FromSeconds(10))));
                Assert.Equal(new[] { "EN" }, answered);

                server.Reply();
                Assert.True(FramesUntil(() => answered.Count == 2));
                Assert.Equal(new[] { "EN", "TH" }, answered);
            }
            Engine.Reset();
        }

        static string LangOf(byte[] message)
        {
            Assert.NotNull(message);
            var model = NetworkSerialization.Deserialize(message);
            Assert.Equal("IsLangUpdate", model.ActionName);
            return (string)model.Values["LangID"];
        }

        // Frames at the engine's step, paced by the wall clock, since the socket works in real time.
        static bool FramesUntil(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed > TimeSpan.FromSeconds(10)) return false;
                Engine.Frame();
                Thread.Sleep(5);
            }
            return true;
        }

        /// <summary>
        /// One websocket client: the opening handshake, then binary frames in (masked) and out. Each
        /// reply says IsSuccess, as the game server's do.
        /// </summary>
        sealed class LoopbackWebSocketServer : IDisposable
        {
            readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            readonly BlockingCollection<byte[]> received = new BlockingCollection<byte[]>();
            readonly Task<NetworkStream> connected;

            public LoopbackWebSocketServer()
            {
                listener.Start();
                Url = "ws://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/PublicGatewayWS/";
                connected = Task.Run(() =>
                {
                    var stream = listener.AcceptTcpClient().GetStream();
                    Handshake(stream);
                    Task.Run(() =>
                    {
                        try { for (byte[] m; (m = ReadFrame(stream)) != null;) received.Add(m); }
                        catch (IOException) { }
                        catch (ObjectDisposedException) { }
                    });
                    return stream;
                });
            }

            public string Url { get; }

            public byte[] Next(TimeSpan wait) => received.TryTake(out var message, wait) ? message : null;

            public void Reply()
            {
                var model = new NetworkCommunicationModel("IsLangUpdate");
                model.AddValueData("IsSuccess", true);
                model.AddValueData("IsUpdate", false);
                var data = NetworkSerialization.Serialize(model);
                var frame = new MemoryStream();
                frame.WriteByte(0x82);   // final binary frame, unmasked from the server
                if (data.Length < 126) frame.WriteByte((byte)data.Length);
                else { frame.WriteByte(126); frame.WriteByte((byte)(data.Length >> 8)); frame.WriteByte((byte)data.Length); }
                frame.Write(data, 0, data.Length);
                connected.Result.Write(frame.ToArray(), 0, (int)frame.Length);
            }

            public void Dispose()
            {
                listener.Stop();
                if (connected.Status == TaskStatus.RanToCompletion) connected.Result.Dispose();
            }

            static void Handshake(Stream stream)
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                string line, key = null;
                while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                    if (line.StartsWith("Sec-WebSocket-Key:", StringComparison.OrdinalIgnoreCase)) key = line.Substring(18).Trim();
                var accept = Convert.ToBase64String(SHA1.Create().ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
                var reply = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
                stream.Write(reply, 0, reply.Length);
            }

            // A client frame's payload, or null for a close frame.
            static byte[] ReadFrame(Stream stream)
            {
                var head = Bytes(stream, 2);
                long length = head[1] & 127;
                if (length >= 126)
                {
                    var extended = Bytes(stream, length == 126 ? 2 : 8);
                    length = 0;
                    foreach (var b in extended) length = length << 8 | b;
                }
                var mask = Bytes(stream, 4);
                var data = Bytes(stream, (int)length);
                for (int i = 0; i < data.Length; i++) data[i] ^= mask[i % 4];
                return (head[0] & 15) == 8 ? null : data;
            }

            static byte[] Bytes(Stream stream, int count)
            {
                var buffer = new byte[count];
                for (int read = 0, n; read < count; read += n)
                    if ((n = stream.Read(buffer, read, count - read)) <= 0) throw new IOException("closed");
                return buffer;
            }
        }
    }
}
