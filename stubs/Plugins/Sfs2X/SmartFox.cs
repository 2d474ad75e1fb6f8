// Stand-in for SmartFoxServer 2X's client (Sfs2X.SmartFox): one JSON object a line over TCP, both ways. A background
// thread reads the server's messages and queues them; ProcessEvents applies and dispatches them on the caller's thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Sfs2X
{
    public class SmartFox
    {
        private readonly Dictionary<string, EventListenerDelegate> listeners = new Dictionary<string, EventListenerDelegate>();
        private readonly Queue<Action> pending = new Queue<Action>();
        private readonly object sync = new object();
        private TcpClient client;
        private StreamWriter writer;

        public bool ThreadSafeMode { get; set; } = true;
        public bool IsConnected { get; private set; }
        public User MySelf { get; private set; }
        public Room LastJoinedRoom { get; private set; }

        public void Connect(ConfigData cfg)
        {
            TcpClient tcp = new TcpClient();
            lock (sync)
            {
                client = tcp;
            }
            // Only Host and Port are read from cfg here; SmartFoxServer's client also applies its
            // other settings, such as the default zone and the debug flag.
            new Thread(() => Run(tcp, cfg.Host, cfg.Port)) { IsBackground = true, Name = "SmartFox" }.Start();
        }

        public void Disconnect()
        {
            lock (sync)
            {
                if (client == null)
                {
                    return;
                }
                client.Close();
                client = null;
                writer = null;
                if (!IsConnected)
                {
                    return;
                }
                IsConnected = false;
            }
            Forget();
            Raise(SFSEvent.CONNECTION_LOST, null, "reason", "manual");
        }

        public void Send(BaseRequest request)
        {
            // Logout clears MySelf and LastJoinedRoom at once, and no LOGOUT event ever follows,
            // unlike SmartFoxServer's client, which waits for the server's reply and then raises
            // LOGOUT.
            if (request is LogoutRequest)
            {
                Forget();
            }
            lock (sync)
            {
                try
                {
                    writer?.WriteLine(request.ToWire().ToJsonString());
                }
                catch (IOException)
                {
                }
            }
        }

        public void ProcessEvents()
        {
            Action[] actions;
            lock (pending)
            {
                actions = pending.ToArray();
                pending.Clear();
            }
            foreach (Action action in actions)
            {
                action();
            }
        }

        public void AddEventListener(string eventType, EventListenerDelegate listener)
        {
            lock (listeners)
            {
                listeners[eventType] = listeners.TryGetValue(eventType, out EventListenerDelegate old) ? old + listener : listener;
            }
        }

        public void RemoveEventListener(string eventType, EventListenerDelegate listener)
        {
            lock (listeners)
            {
                if (listeners.TryGetValue(eventType, out EventListenerDelegate old))
                {
                    listeners[eventType] = old - listener;
                }
            }
        }

        public void RemoveAllEventListeners()
        {
            lock (listeners)
            {
                listeners.Clear();
            }
        }

        private void Run(TcpClient tcp, string host, int port)
        {
            try
            {
                tcp.Connect(host, port);
                lock (sync)
                {
                    if (client != tcp)
                    {
                        return;
                    }
                    writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
                    IsConnected = true;
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
                lock (sync)
                {
                    if (client != tcp)
                    {
                        return;
                    }
                    client = null;
                }
                Raise(SFSEvent.CONNECTION, null, "success", false, "errorMessage", e.Message);
                return;
            }
            Raise(SFSEvent.CONNECTION, null, "success", true);
            string reason = "unknown";
            try
            {
                StreamReader reader = new StreamReader(tcp.GetStream(), Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    JsonObject message = JsonNode.Parse(line).AsObject();
                    if ((string)message["t"] == "lost")
                    {
                        reason = (string)message["reason"];
                    }
                    else
                    {
                        Receive(message);
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
            }
            lock (sync)
            {
                if (client != tcp)
                {
                    return;
                }
                tcp.Close();
                client = null;
                writer = null;
                IsConnected = false;
            }
            Raise(SFSEvent.CONNECTION_LOST, () => Forget(), "reason", reason);
        }

        private void Receive(JsonObject message)
        {
            switch ((string)message["t"])
            {
                case "login":
                    User user = new User((int)message["id"], (string)message["name"]);
                    SetVariables(user, message["vars"]);
                    Raise(SFSEvent.LOGIN, () => MySelf = user, "user", user, "data", SFSObject.FromWire(message["data"]?.AsObject()));
                    break;
                case "loginError":
                    short code = (short)message["code"];
                    object[] args = message["args"].AsArray().Select(a => (object)(string)a).ToArray();
                    string text = SFSErrorCodes.GetErrorMessage(code, (string)message["message"], args);
                    Raise(SFSEvent.LOGIN_ERROR, null, "errorCode", code, "errorMessage", text);
                    break;
                case "vars":
                    Queue(() => SetVariables(MySelf, message["vars"]));
                    break;
                case "join":
                    // The joined Room carries only the id and name here, while the real client
                    // fills it with the server's room data, such as users and variables.
                    Room room = new Room((int)message["id"], (string)message["name"]);
                    Raise(SFSEvent.ROOM_JOIN, () => LastJoinedRoom = room, "room", room);
                    break;
                case "ext":
                    int? roomId = (int?)message["room"];
                    // A room id other than the last joined room's gives a fresh Room with no name
                    // here, where the real client looks the id up in its room list.
                    Raise(SFSEvent.EXTENSION_RESPONSE, null, "cmd", (string)message["cmd"], "params", SFSObject.FromWire(message["params"]?.AsObject()),
                        "room", roomId == null ? null : LastJoinedRoom != null && LastJoinedRoom.Id == roomId ? LastJoinedRoom : new Room(roomId.Value, null));
                    break;
            }
        }

        private static void SetVariables(User user, JsonNode vars)
        {
            SFSObject values = SFSObject.FromWire(vars?.AsObject());
            foreach (string name in vars?.AsObject().Select(pair => pair.Key) ?? Enumerable.Empty<string>())
            {
                user?.SetVariable(new UserVariable(name, values[name]));
            }
        }

        private void Forget()
        {
            MySelf = null;
            LastJoinedRoom = null;
        }

        private void Raise(string type, Action apply, params object[] pairs)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                parameters[(string)pairs[i]] = pairs[i + 1];
            }
            Queue(() =>
            {
                apply?.Invoke();
                EventListenerDelegate listener;
                lock (listeners)
                {
                    listeners.TryGetValue(type, out listener);
                }
                listener?.Invoke(new SFSEvent(type, parameters));
            });
        }

        private void Queue(Action action)
        {
            if (!ThreadSafeMode)
            {
                action();
                return;
            }
            lock (pending)
            {
                pending.Enqueue(action);
            }
        }
    }
}
