// Part of the game-server stand-in: one HttpListener on 127.0.0.1 serving the game API, attribution, log and file store.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Server
{
    /// <summary>A request as the server received it: query and form fields decoded, the body as sent.</summary>
    public sealed class ReceivedRequest
    {
        public string Method, Path, Body;
        public Dictionary<string, string> Fields;
    }

    /// <summary>
    /// Serves every host of the game on one loopback port, told apart by path: the game API (/color/color/...),
    /// the attribution API (/sa/adm/api/attribution/...), the log endpoint (/logstores/...), Qiniu-style uploads
    /// (/putb64/...) and, for any other GET, the file store below CdnUrl. State lives in files under the data folder:
    /// users with their progress, and the upload tokens issued at login (an upload needs one of them).
    /// </summary>
    public sealed class GameServer
    {
        const int PageSize = 10;
        internal static readonly JsonSerializerOptions Json = new JsonSerializerOptions {
            IncludeFields = true, WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };
        static readonly JsonSerializerOptions Wire = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        readonly string m_Dir, m_Files;
        readonly object m_Lock = new object();
        readonly List<ReceivedRequest> m_Requests = new List<ReceivedRequest>();
        readonly Dictionary<string, User> m_Users; // by token
        readonly HashSet<string> m_hsUploadTokens;
        HttpListener m_Listener;

        public int Port { get; private set; }
        /// <summary>The qiniu_domain reported at login; the host maps cdn.example to this server.</summary>
        public string CdnUrl => "http://cdn.example/";
        public ReceivedRequest[] Requests
        {
            get
            {
                lock (m_Requests) return m_Requests.ToArray();
            }
        }

        public GameServer(string dataDir)
        {
            m_Dir = dataDir;
            m_Files = Path.Combine(dataDir, "files");
            if (!File.Exists(Path.Combine(dataDir, "pictures.json"))) SampleData.Write(dataDir, m_Files);
            var users = Path.Combine(dataDir, "users.json");
            m_Users = File.Exists(users)
                ? JsonSerializer.Deserialize<List<User>>(File.ReadAllText(users), Json).ToDictionary(u => u.token)
                : new Dictionary<string, User>();
            var tokens = Path.Combine(dataDir, "upload_tokens.json");
            m_hsUploadTokens = File.Exists(tokens)
                ? JsonSerializer.Deserialize<HashSet<string>>(File.ReadAllText(tokens), Json)
                : new HashSet<string>();
        }

        /// <summary>Listens on a free port the first time, on the same port after a Stop.</summary>
        public void Start()
        {
            if (Port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            var listener = m_Listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    HttpListenerContext ctx;
                    try
                    {
                        ctx = await listener.GetContextAsync();
                    }
                    catch
                    {
                        return;
                    }
                    _ = Task.Run(() => Handle(ctx));
                }
            });
        }

        public void Stop()
        {
            m_Listener?.Close();
            m_Listener = null;
        }

        void Handle(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            string body;
            using (var reader = new StreamReader(req.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            var fields = new Dictionary<string, string>();
            Parse(req.Url.Query.TrimStart('?'), fields, Uri.UnescapeDataString);
            if ((req.ContentType ?? "").Contains("x-www-form-urlencoded")) Parse(body, fields, WebUtility.UrlDecode);
            var path = Uri.UnescapeDataString(req.Url.AbsolutePath);
            lock (m_Requests) m_Requests.Add(new ReceivedRequest { Method = req.HttpMethod, Path = path, Fields = fields, Body = body });

            (int status, byte[] bytes) answer;
            try
            {
                answer = Route(req.HttpMethod, path, fields, body, req.Headers["Authorization"]);
            }
            catch (Exception e)
            {
                answer = Fail(500, e.Message);
            }
            ctx.Response.StatusCode = answer.status;
            ctx.Response.ContentType = answer.bytes.Length > 0 && answer.bytes[0] == '{' ? "application/json; charset=utf-8" : "application/octet-stream";
            ctx.Response.OutputStream.Write(answer.bytes);
            ctx.Response.Close();
        }

        static void Parse(string text, Dictionary<string, string> into, Func<string, string> decode)
        {
            foreach (var pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                into[decode(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : decode(pair.Substring(eq + 1));
            }
        }

        (int, byte[]) Route(string method, string path, Dictionary<string, string> f, string body, string auth)
        {
            switch (path)
            {
                case "/color/color/login": return Login(f);
                case "/color/color/getBannerList": return Ok(new JsonObject { ["list"] = Read("banners.json") });
                case "/color/color/getPicDataList": return PicList(f);
                case "/color/color/getUserDataList": return UserList(f);
                case "/color/color/saveColorProgress": return SaveProgress(f);
                case "/sa/adm/api/attribution/getAppCid": return Ok(new JsonObject { ["cid"] = Cid(f) });
                case "/sa/adm/api/attribution/submitTask": return Ok(new JsonObject());
                case "/logstores/nginx-ingress/track": return (200, new byte[0]);
            }
            if (method == "POST" && path.StartsWith("/putb64/")) return Upload(path, body, auth);
            var file = Path.Combine(m_Files, path.TrimStart('/'));
            if (method == "GET" && File.Exists(file)) return (200, File.ReadAllBytes(file));
            return (404, new byte[0]);
        }

        /// <summary>
        /// login_type 1: a new visitor; 999 with a known token: that user; anything else fails (401). Each login issues
        /// a new upload token, kept so that uploads with it (from this launch or a later one) are accepted.
        /// </summary>
        (int, byte[]) Login(Dictionary<string, string> f)
        {
            User user;
            string uploadToken;
            bool isNew = f.GetValueOrDefault("login_type") == "1";
            lock (m_Lock)
            {
                if (isNew)
                {
                    user = new User {
                        uuid = (10000001 + m_Users.Count).ToString(), token = Guid.NewGuid().ToString("N"), nickname = "",
                        create_time = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString()
                    };
                    m_Users[user.token] = user;
                    SaveUsers();
                }
                else if (f.GetValueOrDefault("login_type") != "999" || !m_Users.TryGetValue(f.GetValueOrDefault("token") ?? "", out user))
                {
                    return Fail(401, "invalid token");
                }
                uploadToken = "standin-ak:" + Guid.NewGuid().ToString("N") + ":standin-policy";
                m_hsUploadTokens.Add(uploadToken);
                File.WriteAllText(Path.Combine(m_Dir, "upload_tokens.json"), JsonSerializer.Serialize(m_hsUploadTokens, Json));
            }
            return Ok(new JsonObject {
                ["base_info"] = new JsonObject { ["qiniu_domain"] = CdnUrl, ["h5_domain"] = "http://h5.example/" },
                ["qiniu_token"] = new JsonObject { ["token"] = uploadToken, ["expired"] = "4102444800" },
                ["user_info"] = new JsonObject {
                    ["token"] = user.token, ["uuid"] = user.uuid, ["gold"] = "0", ["avatar"] = CdnUrl + "avatar/default.png",
                    ["nickname"] = user.nickname, ["visitor"] = 1, ["account"] = "", ["extra_data"] = "",
                    ["new_user"] = isNew ? 1 : 0, ["create_time"] = user.create_time, ["cid"] = "0", ["fu"] = "0"
                }
            });
        }

        /// <summary>The pictures, 10 a page (pageId from 1), each with the caller's progress.</summary>
        (int, byte[]) PicList(Dictionary<string, string> f)
        {
            lock (m_Lock)
            {
                var user = Caller(f);
                return Page(Read("pictures.json").Select(p => WithProgress(p.AsObject(), user)), f);
            }
        }

        /// <summary>The caller's pictures of a type: 1 in progress, 2 finished; the last saved first.</summary>
        (int, byte[]) UserList(Dictionary<string, string> f)
        {
            lock (m_Lock)
            {
                var user = Caller(f);
                if (user == null) return Fail(401, "invalid token");
                bool finished = f.GetValueOrDefault("type") == "2";
                var pics = Read("pictures.json").Select(p => p.AsObject())
                    .Where(p => user.progress.TryGetValue((string)p["pid"], out var s) && Value(s) >= 0.001f && (Value(s) >= 1f) == finished)
                    .OrderByDescending(p => user.progress[(string)p["pid"]].time)
                    .Select(p => WithProgress(p, user));
                return Page(pics, f);
            }
        }

        (int, byte[]) SaveProgress(Dictionary<string, string> f)
        {
            lock (m_Lock)
            {
                var user = Caller(f);
                var pid = f.GetValueOrDefault("pid");
                var pic = Read("pictures.json").Select(p => p.AsObject()).FirstOrDefault(p => (string)p["pid"] == pid);
                if (user == null || pic == null) return Fail(user == null ? 401 : 404, "bad request");
                user.progress[pid] = new Saved {
                    progress = f.GetValueOrDefault("progress") ?? "0", data_version = f.GetValueOrDefault("data_version") ?? "0",
                    time = DateTime.UtcNow.Ticks
                };
                SaveUsers();
                return Ok(new JsonObject { ["data"] = WithProgress(pic, user) });
            }
        }

        /// <summary>
        /// Qiniu putb64: /putb64/&lt;size&gt;/key/&lt;url-safe base64 key&gt;; the body url-safe base64, url-encoded as
        /// UnityWebRequest.Post(url, string) sends it; "Authorization: UpToken &lt;token&gt;" with a token issued at login,
        /// else 401.
        /// </summary>
        (int, byte[]) Upload(string path, string body, string auth)
        {
            lock (m_Lock)
            {
                // Only the token's text is checked, against the set issued at login; Qiniu instead
                // checks the token's signature and put policy against the account's secret key, so
                // any well-formed token it signed is accepted there.
                if (auth == null || !auth.StartsWith("UpToken ") || !m_hsUploadTokens.Contains(auth.Substring(8)))
                {
                    return Fail(401, "bad token");
                }
            }
            // The size segment between /putb64/ and /key/ is never read in this stub, while Qiniu
            // takes it as the uploaded file's size.
            int at = path.IndexOf("/key/");
            if (at < 0) return Fail(400, "no key");
            var key = Encoding.UTF8.GetString(FromBase64(path.Substring(at + 5)));
            var file = Path.Combine(m_Files, key);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, FromBase64(WebUtility.UrlDecode(body).Trim()));
            // The reply carries only the key and is not wrapped in the code/msg envelope, whereas
            // Qiniu's default reply also gives the stored file's hash.
            return (200, Bytes(new JsonObject { ["key"] = key }));
        }

        static byte[] FromBase64(string s)
        {
            s = s.Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(s.PadRight(s.Length + (4 - s.Length % 4) % 4, '='));
        }

        /// <summary>The cid that the sample data's table gives the request's channel; "0" when it has none.</summary>
        string Cid(Dictionary<string, string> f)
        {
            var cids = JsonNode.Parse(File.ReadAllText(Path.Combine(m_Dir, "cids.json"))).AsObject();
            var channel = f.GetValueOrDefault("channel") ?? "";
            return cids.TryGetPropertyValue(channel, out var cid) && cid != null ? (string)cid : "0";
        }

        User Caller(Dictionary<string, string> f) => m_Users.GetValueOrDefault(f.GetValueOrDefault("token") ?? "");

        static JsonObject WithProgress(JsonObject pic, User user)
        {
            var copy = pic.DeepClone().AsObject();
            var saved = user?.progress.GetValueOrDefault((string)pic["pid"]);
            copy["progress"] = saved?.progress ?? "0";
            copy["data_version"] = saved?.data_version ?? "0";
            copy["origin_uuid"] = "";
            return copy;
        }

        static float Value(Saved s) => float.TryParse(s.progress, System.Globalization.NumberStyles.Float,
            System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : 0f;

        static (int, byte[]) Page(IEnumerable<JsonObject> items, Dictionary<string, string> f)
        {
            int page = int.TryParse(f.GetValueOrDefault("pageId"), out var p) && p > 0 ? p : 1;
            return Ok(new JsonObject { ["list"] = new JsonArray(items.Skip((page - 1) * PageSize).Take(PageSize).ToArray()) });
        }

        JsonArray Read(string name) => JsonNode.Parse(File.ReadAllText(Path.Combine(m_Dir, name))).AsArray();

        void SaveUsers() => File.WriteAllText(Path.Combine(m_Dir, "users.json"), JsonSerializer.Serialize(m_Users.Values.ToList(), Json));

        static (int, byte[]) Ok(JsonNode data) => (200, Bytes(new JsonObject { ["code"] = 200, ["msg"] = "success", ["data"] = data }));

        static (int, byte[]) Fail(int status, string msg) => (status, Bytes(new JsonObject { ["code"] = status, ["msg"] = msg }));

        static byte[] Bytes(JsonNode node) => Encoding.UTF8.GetBytes(node.ToJsonString(Wire));
    }

    sealed class User
    {
        public string uuid, token, nickname, create_time;
        public Dictionary<string, Saved> progress = new Dictionary<string, Saved>();
    }

    sealed class Saved
    {
        public string progress, data_version;
        public long time;
    }
}
