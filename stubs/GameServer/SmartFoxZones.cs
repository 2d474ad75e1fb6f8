// Stand-in for the game's servers: the SmartFox zones. A TCP port speaking one JSON object a line (the wire of the
// client's Sfs2X stand-in): login with the game login code, logout, join room (rooms per zone, made on demand),
// extension commands handed to the handlers registered with Command, and pushes.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer;

public class Session
{
    private readonly TcpClient client;
    private readonly StreamWriter writer;

    internal Session(Server server, TcpClient client)
    {
        Server = server;
        this.client = client;
        writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
    }

    public Server Server { get; }
    public Account Account { get; internal set; }
    public string Zone { get; internal set; }
    public int UserId { get; internal set; }
    public string Room { get; internal set; }
    public SFSObject Variables { get; internal set; } = SFSObject.NewInstance();

    public void Send(string cmd, SFSObject parameters) =>
        Write(new JsonObject { ["t"] = "ext", ["cmd"] = cmd, ["params"] = parameters.ToWire(), ["room"] = Server.RoomId(Zone, Room) });

    // Sends the player's user variables again, recomputed from the account (after its cash changed).
    public void SendVariables() => Write(new JsonObject { ["t"] = "vars", ["vars"] = Server.UserVariables(this).ToWire() });

    // Ends the session as the server does: "kick", "idle" or another reason, then closes the socket.
    public void Drop(string reason)
    {
        lock (Server.Gate)
        {
            Write(new JsonObject { ["t"] = "lost", ["reason"] = reason });
            Account = null;
            client.Close();
        }
    }

    internal void Write(JsonObject message)
    {
        lock (writer)
        {
            try
            {
                writer.WriteLine(message.ToJsonString());
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
            {
            }
        }
    }

    internal void Close() => client.Close();
}

public partial class Server
{
    private readonly Dictionary<(string, string), Action<Session, SFSObject>> commands = new();
    private readonly Dictionary<string, Action<Session, SFSObject>> loginHooks = new();
    private readonly List<Session> sessions = new();
    private readonly List<(string Zone, string Name)> rooms = new();
    private TcpListener sfsListener;
    private int lastUserId;

    public void Command(string zone, string cmd, Action<Session, SFSObject> handler) => commands[(zone, cmd)] = handler;

    // The hook fills the login's data (the LOGIN event's "data") and may add to session.Variables.
    public void OnZoneLogin(string zone, Action<Session, SFSObject> hook) =>
        loginHooks[zone] = loginHooks.TryGetValue(zone, out Action<Session, SFSObject> old) ? old + hook : hook;

    // The logged-in sessions, of one zone or of all.
    public Session[] Sessions(string zone = null)
    {
        lock (Gate) return sessions.Where(s => s.Account != null && (zone == null || s.Zone == zone)).ToArray();
    }

    public void Push(string zone, string cmd, SFSObject parameters)
    {
        foreach (Session session in Sessions(zone))
        {
            session.Send(cmd, parameters);
        }
    }

    public SFSObject UserVariables(Session session)
    {
        Account a = session.Account;
        SFSObject v = session.Variables;
        v.PutUtfString("UserID", a.UserId);
        v.PutUtfString("DisplayName", a.DisplayName);
        v.PutDouble("UserCash", a.Cash);
        v.PutDouble("UserCash_S", a.CashS);
        v.PutUtfString("UserAvatar", a.Avatar);
        v.PutInt("Sex", a.Sex);
        v.PutInt("UserVipID", a.Vip);
        v.PutDouble("Star", a.Star);
        return v;
    }

    internal int? RoomId(string zone, string room)
    {
        int index = rooms.IndexOf((zone, room));
        return index < 0 ? null : index + 1;
    }

    private int StartSmartFox(int port)
    {
        sfsListener = new TcpListener(IPAddress.Parse(Settings.Host), port);
        sfsListener.Start();
        new Thread(AcceptLoop) { IsBackground = true, Name = "SmartFox" }.Start();
        return ((IPEndPoint)sfsListener.LocalEndpoint).Port;
    }

    private void StopSmartFox()
    {
        sfsListener?.Stop();
        sessions.ForEach(s => s.Close());
    }

    private void AcceptLoop()
    {
        while (true)
        {
            TcpClient client;
            try
            {
                client = sfsListener.AcceptTcpClient();
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                return;
            }
            Session session = new Session(this, client);
            lock (Gate) sessions.Add(session);
            new Thread(() => Read(session, client)) { IsBackground = true, Name = "SmartFox session" }.Start();
        }
    }

    private void Read(Session session, TcpClient client)
    {
        try
        {
            StreamReader reader = new StreamReader(client.GetStream(), Encoding.UTF8);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                JsonObject message = JsonNode.Parse(line).AsObject();
                lock (Gate) Handle(session, message);
            }
        }
        catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
        {
        }
        lock (Gate) sessions.Remove(session);
        client.Close();
    }

    private void Handle(Session session, JsonObject message)
    {
        string type = (string)message["t"];
        string cmd = (string)message["cmd"];
        Record(session.Zone ?? (string)message["zone"], cmd ?? type, message.ToJsonString());
        if (type == "login")
        {
            Login(session, (string)message["user"], (string)message["zone"], SFSObject.FromWire(message["params"]?.AsObject()));
        }
        else if (session.Account == null)
        {
            Console.WriteLine($"SmartFox: '{type}' before login ignored");
        }
        else if (type == "logout")
        {
            // Logout sends the client no reply in this stub, unlike SmartFoxServer, where a logout
            // request is answered and fires the client's LOGOUT event.
            session.Account = null;
            session.Zone = session.Room = null;
        }
        else if (type == "join")
        {
            Join(session, (int?)message["id"], (string)message["name"]);
        }
        else if (type == "ext" && commands.TryGetValue((session.Zone, cmd), out Action<Session, SFSObject> handler))
        {
            handler(session, SFSObject.FromWire(message["params"]?.AsObject()));
        }
        else
        {
            Console.WriteLine($"SmartFox: no handler for {session.Zone} {cmd ?? type}");
        }
    }

    private void Login(Session session, string userName, string zone, SFSObject parameters)
    {
        Account account = Accounts.FirstOrDefault(a => a.UserId == userName);
        string code = parameters.GetUtfString("loginCode");
        if (!Settings.Zones.Contains(zone))
        {
            LoginError(session, 1, "Zone {0} không tồn tại", zone);
        }
        else if (account == null || string.IsNullOrEmpty(code) || code != account.LoginCode || account.CodeUsedIn.Contains(zone))
        {
            LoginError(session, 2, "Mã đăng nhập không hợp lệ hoặc đã được dùng");
        }
        else if (sessions.Any(s => s != session && s.Account == account))
        {
            LoginError(session, 6, "Người chơi {0} đã đăng nhập vào hệ thống trên thiết bị khác!", account.DisplayName);
        }
        else
        {
            account.CodeUsedIn.Add(zone);
            session.Account = account;
            session.Zone = zone;
            session.Room = null;
            session.UserId = ++lastUserId;
            session.Variables = SFSObject.NewInstance();
            UserVariables(session);
            SFSObject data = SFSObject.NewInstance();
            if (loginHooks.TryGetValue(zone, out Action<Session, SFSObject> hook))
            {
                hook(session, data);
            }
            session.Write(new JsonObject
            {
                ["t"] = "login", ["id"] = session.UserId, ["name"] = account.UserId, ["vars"] = session.Variables.ToWire(), ["data"] = data.ToWire()
            });
        }
    }

    private void LoginError(Session session, int code, string message, params string[] args)
    {
        session.Write(new JsonObject
        {
            ["t"] = "loginError", ["code"] = code, ["message"] = string.Format(message, args),
            ["args"] = new JsonArray(args.Select(a => (JsonNode)a).ToArray())
        });
    }

    private void Join(Session session, int? id, string name)
    {
        if (id != null)
        {
            name = id > 0 && id <= rooms.Count && rooms[id.Value - 1].Zone == session.Zone ? rooms[id.Value - 1].Name : null;
        }
        // An unknown room id, a room of another zone or an empty name gets no reply in this stub,
        // unlike SmartFoxServer, which answers a failed join with a room join error.
        if (string.IsNullOrEmpty(name))
        {
            Console.WriteLine($"SmartFox: no room {id} in {session.Zone}");
            return;
        }
        // A room name not yet in the list is created on join in this stub, unlike SmartFoxServer,
        // where joining a room that does not exist fails with a room join error.
        if (RoomId(session.Zone, name) == null)
        {
            rooms.Add((session.Zone, name));
        }
        session.Room = name;
        session.Write(new JsonObject { ["t"] = "join", ["id"] = RoomId(session.Zone, name), ["name"] = name });
    }
}
