// Stand-in for the game's HTTP API server (what the game's RequestManager/LoaderManager talk to).
// It answers each action ("module:method", posted as {"class","method","params"}) from the JSON data
// file it is given: {"jwt_key", "uid", "login": {reply of call:init}, "actions": {action: reply},
// "pushes": [{"action", "after" (seconds), "data"}], "manifest": {..}}. A reply holds "payload" (handed
// to the caller) and "data" (the player's tables); "ok" and "time" are filled in. Login adds a token
// signed with "jwt_key" (JWT package). GET /api/manifest gives "manifest"; GET /files/<path> gives the
// file under the data file's folder (a CDN's part); GET /push streams the listed pushes, a JSON line each.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using JWT.Algorithms;
using JWT.Builder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Server
    {
        private readonly JObject _data;
        private readonly string _filesDir;
        private HttpListener _listener;

        public int Port { get; private set; }

        public Server(JObject data, string filesDir)
        {
            _data = data;
            _filesDir = filesDir;
        }

        public void Start(int port)
        {
            Port = port;
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            if (_listener != null)
            {
                _listener.Close();
                _listener = null;
            }
        }

        private void Listen()
        {
            var listener = _listener;
            while (listener != null && listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                new Thread(() => Handle(ctx)) { IsBackground = true }.Start();
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            try
            {
                string path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
                if (path == "/push")
                {
                    StreamPushes(ctx.Response);
                    return;
                }
                byte[] bytes;
                if (path.StartsWith("/files/"))
                {
                    string file = Path.Combine(_filesDir, Uri.UnescapeDataString(path.Substring(7)));
                    if (!File.Exists(file))
                    {
                        ctx.Response.StatusCode = 404;
                        ctx.Response.Close();
                        return;
                    }
                    bytes = File.ReadAllBytes(file);
                }
                else if (path == "/api/manifest")
                {
                    bytes = Encoding.UTF8.GetBytes((_data["manifest"] ?? new JObject()).ToString(Formatting.None));
                }
                else
                {
                    string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    bytes = Encoding.UTF8.GetBytes(Answer(JObject.Parse(body)).ToString(Formatting.None));
                }
                ctx.Response.ContentType = "application/json";
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("server: " + e.Message);
                try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch (Exception) { }
            }
        }

        public JObject Answer(JObject request)
        {
            string action = request.Value<string>("class") + ":" + request.Value<string>("method");
            Console.WriteLine("server: " + action);
            JObject reply;
            if (action == "call:init")
            {
                reply = (JObject)(_data["login"] ?? new JObject()).DeepClone();
                if (reply["payload"] is JObject payload && !payload.ContainsKey("token"))
                {
                    payload["token"] = JwtBuilder.Create()
                        .WithAlgorithm(new HMACSHA256Algorithm())
                        .WithSecret(_data.Value<string>("jwt_key"))
                        .AddClaim("uid", _data.Value<long>("uid"))
                        .Encode();
                }
            }
            else
            {
                JToken listed = _data["actions"] != null ? _data["actions"][action] : null;
                reply = listed != null
                    ? (JObject)listed.DeepClone()
                    : new JObject { ["ok"] = 0, ["errno"] = 404, ["msg"] = "no reply for " + action };
            }
            if (reply["ok"] == null) reply["ok"] = 1;
            if (reply["time"] == null) reply["time"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            return reply;
        }

        private void StreamPushes(HttpListenerResponse response)
        {
            response.SendChunked = true;
            response.ContentType = "application/json";
            var output = response.OutputStream;
            DateTime start = DateTime.UtcNow;
            if (_data["pushes"] is JArray pushes)
            {
                foreach (JObject push in pushes)
                {
                    double after = push.Value<double?>("after") ?? 0;
                    TimeSpan wait = start.AddSeconds(after) - DateTime.UtcNow;
                    if (wait > TimeSpan.Zero) Thread.Sleep(wait);
                    var line = new JObject { ["action"] = push["action"], ["data"] = push["data"] };
                    byte[] bytes = Encoding.UTF8.GetBytes(line.ToString(Formatting.None) + "\n");
                    output.Write(bytes, 0, bytes.Length);
                    output.Flush();
                    Console.WriteLine("server: pushed " + push["action"]);
                }
            }
            // The channel stays open until the client goes, as a push connection does.
            while (_listener != null && _listener.IsListening) Thread.Sleep(500);
            response.Close();
        }
    }
}
