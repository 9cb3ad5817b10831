// Stand-in of the supplier's server ZalnoVioDBListener, written from the client's calls
// (src/DbManager.cs and the classes it sends and reads) and notes/protocol.md.
//
// The WebSocket side: ws://127.0.0.1:<port>/ZalnoVioDBListener, one request per connection.
// The client sends one frame (binary, text is taken too) with the request; the server answers
// with one binary frame of UTF-8 JSON, then closes with code 1000: it waits for the client's
// close frame and answers it, or closes itself when none comes in time.
//
// For tests in the same process:
//   using (var server = ZalnoVioDBListener.Start())   // fresh store from data.json beside the assembly
//   {
//       lock (server.Store.Sync) { ... server.Store.BeweKopf ... }   // read or change the data
//       server.Log = line => lines.Add(line);                      // what the server prints
//   }                                                               // Dispose frees the port at once
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace ServerStandIn
{
    public sealed class ZalnoVioDBListener : IDisposable
    {
        public const int DefaultPort = 31121;
        public const string ListenerPath = "/ZalnoVioDBListener";

        static readonly TimeSpan CloseWait = TimeSpan.FromSeconds(5);

        readonly HttpListener listener = new HttpListener();
        readonly Functions functions;
        readonly HashSet<WebSocket> connections = new HashSet<WebSocket>();
        volatile bool stopped;

        /// <summary>The data the server answers from; lock Store.Sync to read or change it.</summary>
        public Store Store { get; }

        /// <summary>The server's today (the day data.json's relative dates were resolved to).</summary>
        public DateTime Today => Store.Today;

        public int Port { get; }

        /// <summary>The address the app connects to.</summary>
        public string Url => "ws://127.0.0.1:" + Port + ListenerPath;

        /// <summary>Where the server prints (each request, forgotPassword's new password, errors).</summary>
        public Action<string> Log { get; set; } = Console.WriteLine;

        ZalnoVioDBListener(int port, Store store)
        {
            Port = port;
            Store = store;
            functions = new Functions(store, line => Log?.Invoke(line));
        }

        /// <summary>
        /// Loads a fresh store from dataFile (default: data.json beside this assembly), with relative
        /// dates counted from today (default: DateTime.Today), and listens on 127.0.0.1:port.
        /// Returns when the server accepts connections.
        /// </summary>
        public static ZalnoVioDBListener Start(int port = DefaultPort, string dataFile = null, DateTime? today = null)
        {
            if (dataFile == null)
            {
                string folder = Path.GetDirectoryName(typeof(ZalnoVioDBListener).Assembly.Location);
                if (string.IsNullOrEmpty(folder))
                    folder = AppContext.BaseDirectory;
                dataFile = Path.Combine(folder, "data.json");
            }
            ZalnoVioDBListener server = new ZalnoVioDBListener(port, Store.Load(dataFile, today ?? DateTime.Today));
            server.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.listener.Start();
            Task.Run(server.AcceptLoop);
            return server;
        }

        /// <summary>Stops listening, frees the port and drops the connections still open.</summary>
        public void Dispose()
        {
            if (stopped)
                return;
            stopped = true;
            try
            {
                listener.Stop();
                listener.Close();
            }
            catch (ObjectDisposedException)
            {
            }
            lock (connections)
            {
                foreach (WebSocket socket in connections)
                    socket.Abort();
                connections.Clear();
            }
        }

        async Task AcceptLoop()
        {
            while (!stopped)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (stopped)
                {
                    return;
                }
                catch (HttpListenerException e)
                {
                    Log?.Invoke("accept failed: " + e.Message);
                    continue;
                }
                _ = Task.Run(() => Serve(context));
            }
        }

        async Task Serve(HttpListenerContext context)
        {
            try
            {
                string path = context.Request.Url.AbsolutePath.TrimEnd('/');
                if (!context.Request.IsWebSocketRequest || path != ListenerPath)
                {
                    context.Response.StatusCode = 404;
                    context.Response.Close();
                    return;
                }
                HttpListenerWebSocketContext wsContext = await context.AcceptWebSocketAsync(null);
                using (WebSocket socket = wsContext.WebSocket)
                {
                    lock (connections)
                    {
                        if (stopped)
                            return;
                        connections.Add(socket);
                    }
                    try
                    {
                        string request = await ReceiveMessage(socket);
                        if (request != null)
                        {
                            byte[] reply = Encoding.UTF8.GetBytes(functions.Handle(request));   // UTF-8 without BOM
                            await socket.SendAsync(new ArraySegment<byte>(reply), WebSocketMessageType.Binary, true, CancellationToken.None);
                        }
                        await Close(socket);
                    }
                    finally
                    {
                        lock (connections)
                            connections.Remove(socket);
                    }
                }
            }
            catch (Exception e)
            {
                if (!stopped)
                    Log?.Invoke("connection failed: " + e.Message);
            }
        }

        /// <summary>One whole message as text, or null when the client closed first.</summary>
        static async Task<string> ReceiveMessage(WebSocket socket)
        {
            byte[] buffer = new byte[8192];
            using (MemoryStream message = new MemoryStream())
            {
                while (true)
                {
                    WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (result.MessageType == WebSocketMessageType.Close)
                        return null;
                    message.Write(buffer, 0, result.Count);
                    if (result.EndOfMessage)
                        return Encoding.UTF8.GetString(message.ToArray());
                }
            }
        }

        /// <summary>
        /// The close handshake with code 1000: wait for the client's close frame (the client closes
        /// after the reply) and answer it; when none comes in time, send ours and wait for the answer.
        /// </summary>
        static async Task Close(WebSocket socket)
        {
            byte[] buffer = new byte[8192];
            Task<WebSocketReceiveResult> pending = null;
            bool closeSent = false;
            DateTime deadline = DateTime.UtcNow + CloseWait;
            while (socket.State == WebSocketState.Open || socket.State == WebSocketState.CloseSent)
            {
                if (pending == null)
                    pending = socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                TimeSpan left = deadline - DateTime.UtcNow;
                if (left > TimeSpan.Zero && await Task.WhenAny(pending, Task.Delay(left)) == pending)
                {
                    pending = null;   // a frame came: the close (the state moves on) or data, which is dropped
                    continue;
                }
                if (closeSent)
                    return;           // no answer to our close either
                closeSent = true;
                await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                deadline = DateTime.UtcNow + CloseWait;
            }
            if (socket.State == WebSocketState.CloseReceived)
                await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
        }
    }
}
