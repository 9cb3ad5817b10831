// Stand-ins of the app's Unity plug-ins, written from the app's calls: AdvancedInputField (an input
// field), UniWebView (a web view: a renderer, so it only records the address and reports the page
// finished), HybridWebSocket (a real WebSocket client over System.Net.WebSockets, raising its
// events off the main thread as the plug-in does; a socket connects only after the one created
// before it has closed, so the server gets the app's requests one at a time, in the order the app
// sends them), the main-thread dispatcher that runs queued
// actions in Update, and the device plug-in's dark-mode query.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace AdvancedInputFieldPlugin
{
    public enum InputType { Standard = 0, AutoCorrected = 1, Password = 2 }

    public enum BeginEditReason { USER_SELECT = 0, KEYBOARD_NEXT = 1, PROGRAMMATIC_SELECT = 2 }

    public class AdvancedInputField : Selectable
    {
        [Serializable] public class ValueChangedEvent : UnityEvent<string> { }
        [Serializable] public class BeginEditEvent : UnityEvent<BeginEditReason> { }
        [Serializable] public class EndEditEvent : UnityEvent<string> { }

        [SerializeField] string m_text = "";
        [SerializeField] InputType m_inputType;
        /// <summary>The scene's wiring: a user's typing raises these (see the player's "type").</summary>
        public ValueChangedEvent OnValueChanged = new ValueChangedEvent();
        public BeginEditEvent OnBeginEdit = new BeginEditEvent();
        public EndEditEvent OnEndEdit = new EndEditEvent();

        public string Text { get { return m_text; } set { m_text = value ?? ""; } }
        public InputType InputType { get { return m_inputType; } set { m_inputType = value; } }

        /// <summary>The field that has the keyboard.</summary>
        public static AdvancedInputField Focused { get; private set; }

        public override void Select() { ManualSelect(BeginEditReason.USER_SELECT); }

        public void ManualSelect(BeginEditReason reason = BeginEditReason.PROGRAMMATIC_SELECT)
        {
            if (Focused == this) return;
            Focused = this;
            OnBeginEdit.Invoke(reason);
        }

        /// <summary>What a user's typing does: select, enter the text, leave the field.</summary>
        public void TypeText(string p_text)
        {
            ManualSelect(BeginEditReason.USER_SELECT);
            Text = p_text;
            OnValueChanged.Invoke(m_text);
            Focused = null;
            OnEndEdit.Invoke(m_text);
        }
    }
}

public class UniWebViewEmbeddedToolbar
{
    public void Hide() { }
}

public class UniWebView : MonoBehaviour
{
    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);

    public event PageFinishedDelegate OnPageFinished;
    public Rect Frame { get; set; }
    public UniWebViewEmbeddedToolbar EmbeddedToolbar { get; } = new UniWebViewEmbeddedToolbar();
    public string Url { get; private set; }

    public void Load(string url, bool skipEncoding = false, string readAccessURL = null)
    {
        Url = url;
        Application.Output("WebView: " + url);
        OnPageFinished?.Invoke(this, 200, url);
    }

    public void GoBack() { }
    public void GoForward() { }
    public void Reload() { OnPageFinished?.Invoke(this, 200, Url); }
    public void UpdateFrame() { }
    public bool Hide(bool fade = false) { return true; }
}

namespace HybridWebSocket
{
    public delegate void WebSocketOpenEventHandler();
    public delegate void WebSocketMessageEventHandler(byte[] data);
    public delegate void WebSocketErrorEventHandler(string errorMsg);
    public delegate void WebSocketCloseEventHandler(WebSocketCloseCode closeCode);

    public enum WebSocketCloseCode
    {
        NotSet = 0, Normal = 1000, Away = 1001, ProtocolError = 1002, UnsupportedData = 1003, Undefined = 1004,
        NoStatus = 1005, Abnormal = 1006, InvalidData = 1007, PolicyViolation = 1008, TooBig = 1009,
        MandatoryExtension = 1010, ServerError = 1011, TlsHandshakeFailure = 1015
    }

    public class WebSocket
    {
        static int s_pending;
        static Task s_last = Task.CompletedTask;
        static readonly object s_order = new object();
        readonly Uri m_uri;
        readonly ClientWebSocket m_socket = new ClientWebSocket();

        public event WebSocketOpenEventHandler OnOpen;
        public event WebSocketMessageEventHandler OnMessage;
        public event WebSocketErrorEventHandler OnError;
        public event WebSocketCloseEventHandler OnClose;

        /// <summary>Sockets still open (the player waits for them before it calls the app idle).</summary>
        public static int Pending { get { return s_pending; } }

        internal WebSocket(string p_url) { m_uri = new Uri(p_url); }

        /// <summary>Only ws:// and wss:// addresses are accepted; the events come from a background thread,
        /// once every socket created before this one has closed.</summary>
        public void Connect()
        {
            if (m_uri.Scheme != "ws" && m_uri.Scheme != "wss") throw new ArgumentException("Unsupported scheme: " + m_uri.Scheme);
            Interlocked.Increment(ref s_pending);
            lock (s_order) s_last = s_last.ContinueWith(_ => Run(), TaskScheduler.Default).Unwrap();
        }

        async Task Run()
        {
            try
            {
                await m_socket.ConnectAsync(m_uri, CancellationToken.None);
                OnOpen?.Invoke();
                var l_buffer = new byte[8192];
                var l_message = new MemoryStream();
                while (m_socket.State == WebSocketState.Open || m_socket.State == WebSocketState.CloseSent)
                {
                    WebSocketReceiveResult l_result = await m_socket.ReceiveAsync(new ArraySegment<byte>(l_buffer), CancellationToken.None);
                    if (l_result.MessageType == WebSocketMessageType.Close)
                    {
                        if (m_socket.State == WebSocketState.CloseReceived)
                            await m_socket.CloseOutputAsync(l_result.CloseStatus ?? WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
                        break;
                    }
                    l_message.Write(l_buffer, 0, l_result.Count);
                    if (!l_result.EndOfMessage) continue;
                    OnMessage?.Invoke(l_message.ToArray());
                    l_message.SetLength(0);
                }
                OnClose?.Invoke(m_socket.CloseStatus.HasValue ? (WebSocketCloseCode)(int)m_socket.CloseStatus.Value : WebSocketCloseCode.NoStatus);
            }
            catch (Exception e)
            {
                OnError?.Invoke(e.Message);
                OnClose?.Invoke(WebSocketCloseCode.Abnormal);
            }
            finally
            {
                m_socket.Dispose();
                Interlocked.Decrement(ref s_pending);
            }
        }

        public void Send(byte[] data)
        {
            m_socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Binary, true, CancellationToken.None).Wait();
        }

        public void Close(WebSocketCloseCode code = WebSocketCloseCode.Normal, string reason = null)
        {
            if (m_socket.State == WebSocketState.Open)
                m_socket.CloseOutputAsync((WebSocketCloseStatus)(int)code, reason, CancellationToken.None).Wait();
        }
    }

    public static class WebSocketFactory
    {
        /// <summary>The app passes a second argument whose meaning is not known; it is not used.</summary>
        public static WebSocket CreateInstance(string url, bool p_unused) { return new WebSocket(url); }
    }
}

/// <summary>Runs actions queued from other threads (the socket's events) in Update on the main thread.</summary>
public class MainThreadDispatcher : MonoBehaviour
{
    static readonly Queue<Action> s_queue = new Queue<Action>();
    static MainThreadDispatcher s_instance;

    public static int Queued { get { lock (s_queue) return s_queue.Count; } }

    public static MainThreadDispatcher Instance()
    {
        if (s_instance == null) throw new Exception("No MainThreadDispatcher in the scene.");
        return s_instance;
    }

    void Awake() { s_instance = this; }

    public void Enqueue(Action action)
    {
        lock (s_queue) s_queue.Enqueue(action);
    }

    void Update()
    {
        while (true)
        {
            Action l_action;
            lock (s_queue)
            {
                if (s_queue.Count == 0) return;
                l_action = s_queue.Dequeue();
            }
            Engine.Run(l_action);
        }
    }

    public static void Reset()
    {
        lock (s_queue) s_queue.Clear();
    }
}

/// <summary>The device plug-in. Dark mode is a setting of the stand-in (environment variable
/// DARK_MODE=1, or the player's "darkmode on|off"), as a desktop has no answer.</summary>
public static class DALSALINPlugin
{
    public static bool DarkMode = Environment.GetEnvironmentVariable("DARK_MODE") == "1";

    public static bool IsDakModeSet() { return DarkMode; }
}
