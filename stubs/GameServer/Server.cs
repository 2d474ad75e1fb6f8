// Stand-in for the game's servers: the core. One Server holds the Main and Blaze web APIs (HttpListener) and the
// SmartFox zones (TCP, one JSON object a line; see SmartFoxZones.cs), all state in memory, on 127.0.0.1 only.
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer;

public enum Api { Main, Blaze }

[AttributeUsage(AttributeTargets.Method)]
public class SetupAttribute : Attribute
{
}

public record Hit(string Where, string What, string Body);

// A web handler's refusal with an HTTP status other than 200.
public record Refusal(int Status, string Message);

public class WebRequest
{
    public Api Api;
    public string Method, Path, Body, Checksum;
    public Dictionary<string, string> Query = new();
    private JsonNode json;

    public JsonNode Json => json ??= string.IsNullOrEmpty(Body) ? new JsonObject() : JsonNode.Parse(Body);

    // A body field ("clientInfo.buildInfo" reaches into objects) as text, "" when absent.
    public string Text(string path)
    {
        JsonNode node = Json;
        foreach (string part in path.Split('.'))
        {
            node = node is JsonObject o ? o[part] : null;
        }
        return node == null ? "" : node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
    }
}

public partial class Server : IDisposable
{
    private static readonly JsonSerializerOptions jsonOptions = new() { IncludeFields = true };
    private readonly Dictionary<(Api, string), Func<WebRequest, object>> routes = new();
    private readonly List<Hit> received = new();
    private readonly List<HttpListener> listeners = new();
    private readonly List<Timer> timers = new();
    private readonly int[] askedPorts;

    public readonly object Gate = new();
    public readonly Settings Settings = new();
    public readonly List<Account> Accounts = new();

    public Server(int mainPort = Settings.MainPort, int blazePort = Settings.BlazePort, int sfsPort = Settings.SfsPort)
    {
        askedPorts = new[] { mainPort, blazePort, sfsPort };
        foreach (MethodInfo setup in typeof(Server).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            if (setup.GetCustomAttribute<SetupAttribute>() != null)
            {
                setup.Invoke(this, null);
            }
        }
    }

    public int MainPort { get; private set; }
    public int BlazePort { get; private set; }
    public int SfsPort { get; private set; }

    public Hit[] Received
    {
        get { lock (Gate) return received.ToArray(); }
    }

    public Server Start()
    {
        MainPort = Listen(Api.Main, askedPorts[0]);
        BlazePort = Listen(Api.Blaze, askedPorts[1]);
        SfsPort = StartSmartFox(askedPorts[2]);
        return this;
    }

    public void Stop()
    {
        lock (Gate)
        {
            timers.ForEach(t => t.Dispose());
            listeners.ForEach(l => l.Close());
            StopSmartFox();
        }
    }

    public void Dispose() => Stop();

    public void Route(Api api, string path, Func<WebRequest, object> handler) => routes[(api, path.TrimStart('/'))] = handler;

    public void Every(TimeSpan period, Action action)
    {
        timers.Add(new Timer(_ => { lock (Gate) action(); }, null, period, period));
    }

    private void Record(string where, string what, string body) => received.Add(new Hit(where, what, body));

    public static object Ok(object data) => new { messages = new string[0], data };
    public static object Fail(string message) => new { messages = new[] { message }, data = (object)null };
    public static string MD5Hex(string s) => Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(s)));
    public static string NewCode() => RandomNumberGenerator.GetHexString(16, true);

    private int Listen(Api api, int port)
    {
        if (port == 0)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add($"http://{Settings.Host}:{port}/");
        listener.Start();
        listeners.Add(listener);
        new Thread(() => Serve(api, listener)) { IsBackground = true, Name = api + " API" }.Start();
        return port;
    }

    private void Serve(Api api, HttpListener listener)
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                return;
            }
            Answer(api, context);
        }
    }

    private void Answer(Api api, HttpListenerContext context)
    {
        HttpListenerRequest http = context.Request;
        WebRequest request = new WebRequest
        {
            Api = api, Method = http.HttpMethod, Path = http.Url.AbsolutePath.TrimStart('/'),
            Body = new StreamReader(http.InputStream, Encoding.UTF8).ReadToEnd(), Checksum = http.Headers["checksum"]
        };
        foreach (string key in http.QueryString.AllKeys.Where(k => k != null))
        {
            request.Query[key] = http.QueryString[key];
        }
        object result;
        int status = 200;
        lock (Gate)
        {
            Record(api.ToString(), request.Path, request.Body);
            try
            {
                result = routes.TryGetValue((api, request.Path), out Func<WebRequest, object> handler) ? handler(request) : null;
            }
            catch (Exception e)
            {
                Console.WriteLine($"{api} {request.Path}: {e}");
                result = Fail(e.Message);
                status = 500;
            }
        }
        if (result is Refusal refusal)
        {
            result = Fail(refusal.Message);
            status = refusal.Status;
        }
        if (result == null)
        {
            result = Fail("Không tìm thấy " + request.Path);
            status = 404;
        }
        byte[] bytes = result as byte[] ?? Encoding.UTF8.GetBytes(result as string ?? JsonSerializer.Serialize(result, jsonOptions));
        try
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = result is byte[] ? "application/octet-stream" : result is string ? "text/plain; charset=utf-8" : "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes);
            context.Response.Close();
        }
        catch (Exception e) when (e is HttpListenerException || e is IOException || e is ObjectDisposedException)
        {
        }
    }
}
