// Stand-in for BestHTTP.WebSocket (HTTP client plug-in): a WebSocket over System.Net.WebSockets.ClientWebSocket.
// Binary frames; OnOpen, OnBinary, OnError and OnClosed reach the game on the main thread, from the
// frame loop (Engine.Post). The URL goes through the host map (HostMap.Rewrite).
using System;
using System.IO;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);
    public delegate void OnWebSocketBinaryDelegate(WebSocket webSocket, byte[] data);
    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);
    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, UInt16 code, string message);

    public sealed class WebSocket
    {
        readonly Uri uri;
        readonly ClientWebSocket socket = new ClientWebSocket();
        readonly object sendLock = new object();
        Task sending = Task.FromResult(0);   // sends run one after another: ClientWebSocket takes one at a time

        public OnWebSocketOpenDelegate OnOpen;
        public OnWebSocketBinaryDelegate OnBinary;
        public OnWebSocketErrorDelegate OnError;
        public OnWebSocketClosedDelegate OnClosed;

        public WebSocket(Uri uri) { this.uri = uri; }

        public bool IsOpen => socket.State == WebSocketState.Open;

        public void Open() => Task.Run(Run);

        public void Send(byte[] buffer)
        {
            lock (sendLock)
                sending = sending.ContinueWith(_ =>
                    socket.SendAsync(new ArraySegment<byte>(buffer), WebSocketMessageType.Binary, true, CancellationToken.None)).Unwrap()
                    .ContinueWith(t => { if (t.IsFaulted) Fail(t.Exception.GetBaseException()); });
        }

        public void Close()
        {
            if (socket.State != WebSocketState.Open) return;
            lock (sendLock)
                sending = sending.ContinueWith(_ =>
                    socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "Bye!", CancellationToken.None)).Unwrap();
        }

        async Task Run()
        {
            try
            {
                await socket.ConnectAsync(HostMap.Rewrite(uri), CancellationToken.None).ConfigureAwait(false);
                Engine.Post(() => OnOpen?.Invoke(this));
                var buffer = new byte[16 * 1024];
                var message = new MemoryStream();
                while (true)
                {
                    var part = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).ConfigureAwait(false);
                    if (part.MessageType == WebSocketMessageType.Close)
                    {
                        if (socket.State == WebSocketState.CloseReceived)
                            await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).ConfigureAwait(false);
                        var code = (ushort)(socket.CloseStatus ?? WebSocketCloseStatus.NormalClosure);
                        var reason = socket.CloseStatusDescription ?? "";
                        Engine.Post(() => OnClosed?.Invoke(this, code, reason));
                        return;
                    }
                    message.Write(buffer, 0, part.Count);
                    if (!part.EndOfMessage) continue;
                    var data = message.ToArray();
                    message.SetLength(0);
                    // Text messages are read and then dropped; BestHTTP hands them to an OnMessage
                    // callback, which this stub does not have, so only binary messages ever reach
                    // the game.
                    if (part.MessageType == WebSocketMessageType.Binary)
                        Engine.Post(() => OnBinary?.Invoke(this, data));
                }
            }
            catch (Exception e)
            {
                Fail(e);
            }
        }

        void Fail(Exception e) => Engine.Post(() => OnError?.Invoke(this, e));
    }
}
