// Stand-in for the servers the app talks to (the servers are not on this machine): one HttpListener
// on 127.0.0.1 that routes by path (the URL setting maps every host the code names here), answers
// game actions in the app's encrypted envelope, and keeps small per-player state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Renvetra.Managers;

namespace GameServer
{
    /// <summary>An error answered as {"Success":false,"Error":"#code","Data":"message"}.</summary>
    public class GameError : Exception
    {
        public readonly int Code;
        public GameError(int code, string message) : base(message) { Code = code; }
    }

    public partial class Server
    {
        private HttpListener _listener;
        private readonly object _lock = new object();
        private string _dataDir, _statePath;
        private State _state = new State();

        /// <summary>Current time; tests may replace it to move the clock.</summary>
        public Func<DateTime> Clock = () => DateTime.UtcNow;
        /// <summary>Every handled request in order: "vn_platform:action", "vn_analytic:action" or the path.</summary>
        public readonly List<string> Received = new List<string>();

        public void Start(int port, string dataDir, string stateDir = null)
        {
            _dataDir = dataDir;
            LoadData();
            BuildAssets();
            if (!string.IsNullOrEmpty(stateDir))
            {
                Directory.CreateDirectory(stateDir);
                _statePath = Path.Combine(stateDir, "state.json");
                if (File.Exists(_statePath))
                    _state = JsonConvert.DeserializeObject<State>(File.ReadAllText(_statePath));
            }
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = _listener.GetContext(); }
                catch { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            var res = ctx.Response;
            try
            {
                string path = Regex.Replace(ctx.Request.Url.AbsolutePath, "/+", "/");
                string body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                Reply reply;
                lock (_lock)
                {
                    if (!path.EndsWith("/actionrequest.php"))
                        Received.Add(path);
                    reply = Route(path, ctx.Request, body);
                    if (_statePath != null)
                        File.WriteAllText(_statePath, JsonConvert.SerializeObject(_state));
                }
                res.StatusCode = reply.Status;
                res.ContentType = reply.Type;
                res.ContentLength64 = reply.Body.Length;
                res.OutputStream.Write(reply.Body, 0, reply.Body.Length);
            }
            catch (Exception e)
            {
                Console.WriteLine("GameServer: " + e);
                res.StatusCode = 500;
            }
            finally
            {
                try { res.Close(); } catch { }
            }
        }

        private class Reply
        {
            public int Status = 200;
            public string Type = "application/json";
            public byte[] Body;
        }

        private static Reply Json(JToken json, int status = 200)
        {
            return new Reply { Status = status, Body = Encoding.UTF8.GetBytes(json.ToString(Formatting.None)) };
        }

        private Reply Route(string path, HttpListenerRequest req, string body)
        {
            string baseUrl = "http://" + req.Url.Authority + "/";
            if (path.EndsWith("/vn_platform/actionrequest.php"))
                return GameRequest(Form(req, body), false, baseUrl);
            if (path.EndsWith("/vn_analytic/actionrequest.php"))
                return GameRequest(Form(req, body), true, baseUrl);
            if (path.StartsWith("/game-version-control/") && path.EndsWith(".xml"))
                return new Reply { Type = "text/xml", Body = File.ReadAllBytes(Path.Combine(_dataDir, "version.xml")) };
            if (path.StartsWith("/assets/"))
                return Asset(path.Substring("/assets/".Length));
            return AccountRoute(path, req, body, baseUrl) ?? Json(new JObject { ["error"] = "not_found" }, 404);
        }

        /// <summary>Reads a url-encoded or multipart form.</summary>
        private static Dictionary<string, string> Form(HttpListenerRequest req, string body)
        {
            var form = new Dictionary<string, string>();
            string type = req.ContentType ?? string.Empty;
            int b = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (b >= 0)
            {
                string boundary = "--" + type.Substring(b + 9).Trim('"');
                foreach (var part in body.Split(new[] { boundary }, StringSplitOptions.None))
                {
                    var m = Regex.Match(part, "name=\"([^\"]+)\"[^\\r\\n]*\\r?\\n(?:[^\\r\\n]+\\r?\\n)*\\r?\\n(.*)\\r?\\n$", RegexOptions.Singleline);
                    if (m.Success)
                        form[m.Groups[1].Value] = m.Groups[2].Value;
                }
                return form;
            }
            foreach (var pair in body.Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0)
                    form[Uri.UnescapeDataString(pair.Substring(0, eq))] = Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
            }
            return form;
        }

        /// <summary>Decrypts the request, checks its checksum, runs the action and encrypts the envelope.</summary>
        private Reply GameRequest(Dictionary<string, string> form, bool analytic, string baseUrl)
        {
            JObject envelope;
            try
            {
                JObject q;
                try
                {
                    // A url-encoded '+' that was not escaped arrives as a space.
                    string plain = ConnectionManager.Decrypt(Convert.FromBase64String(form["data"].Replace(' ', '+')));
                    q = JObject.Parse(plain.TrimEnd('\0'));
                }
                catch (Exception)
                {
                    throw new GameError(1001, "Request could not be read");
                }
                string action = (string)q["action"];
                Received.Add((analytic ? "vn_analytic:" : "vn_platform:") + action);
                JObject result;
                if (analytic)
                {
                    if (!new[] { "replay_book", "premium_choice", "start_chapter", "replay_chapter", "end_chapter" }.Contains(action))
                        throw new GameError(1010, "Unknown action " + action);
                    result = new JObject();
                }
                else
                {
                    Player p = null;
                    if (q["player_id"] != null)
                        p = FindPlayer(action == "restore_player" ? (string)q["guest_id"] : (string)q["player_id"]);
                    CheckSum(q, p);
                    result = Act(action, q, p, baseUrl);
                }
                envelope = new JObject { ["Success"] = true, ["Data"] = result };
            }
            catch (GameError e)
            {
                envelope = new JObject { ["Success"] = false, ["Error"] = "#" + e.Code, ["Data"] = e.Message };
            }
            catch (Exception e)
            {
                // A field missing or of the wrong type.
                envelope = new JObject { ["Success"] = false, ["Error"] = "#1001", ["Data"] = "Incomplete data: " + e.Message };
            }
            string text = Convert.ToBase64String(ConnectionManager.Encrypt(envelope.ToString(Formatting.None)));
            return new Reply { Type = "text/plain", Body = Encoding.ASCII.GetBytes(text) };
        }

        /// <summary>SHA1 of CHECKSUM_PREFIX_PLACEHOLDER_&lt;timestamp&gt;, plus _&lt;secret&gt; when the request names a known player.</summary>
        private static void CheckSum(JObject q, Player p)
        {
            string ts = (string)q["timestamp"];
            if (string.IsNullOrEmpty(ts) || q["checksum"] == null)
                throw new GameError(1001, "Missing checksum");
            string text = "CHECKSUM_PREFIX_PLACEHOLDER_" + ts;
            if (p != null && !string.IsNullOrEmpty(p.Secret))
                text += "_" + p.Secret;
            if ((string)q["checksum"] != ConnectionManager.GetHash(text))
                throw new GameError(1002, "Checksum mismatch");
        }

        #region Data

        private JObject _config, _genres, _quests;
        private JArray _featured, _news, _iaps, _vouchers;
        private readonly List<JObject> _books = new List<JObject>();
        private readonly Dictionary<string, JObject> _chapters = new Dictionary<string, JObject>();

        private JToken Read(string name)
        {
            return JToken.Parse(File.ReadAllText(Path.Combine(_dataDir, name)));
        }

        private void LoadData()
        {
            _config = (JObject)Read("config.json");
            _genres = (JObject)Read("genres.json");
            _quests = (JObject)Read("quests.json");
            _featured = (JArray)Read("featured.json");
            _news = (JArray)Read("news.json");
            _iaps = (JArray)Read("iaps.json");
            _vouchers = (JArray)Read("vouchers.json");
            foreach (var file in Directory.GetFiles(Path.Combine(_dataDir, "chapters"), "*.json"))
            {
                var ch = JObject.Parse(File.ReadAllText(file));
                _chapters[(string)ch["Id"]] = ch;
            }
            // A book lists its chapter ids in "Chapters"; ChapterList is built from the chapter files.
            foreach (JObject book in (JArray)Read("books.json"))
            {
                var list = new JArray();
                foreach (var id in book["Chapters"])
                {
                    var ch = _chapters[(string)id];
                    list.Add(new JObject { ["BookId"] = ch["BookId"], ["Id"] = ch["Id"], ["Title"] = ch["Title"], ["Summary"] = ch["Summary"] });
                }
                book.Remove("Chapters");
                book["ChapterList"] = list;
                _books.Add(book);
            }
        }

        private JObject FindBook(string id)
        {
            return _books.FirstOrDefault(b => (string)b["Id"] == id);
        }

        private JObject Book(JObject q)
        {
            return FindBook((string)q["book_id"]) ?? throw new GameError(7003, "No such book");
        }

        private static List<string> ChapterIds(JObject book)
        {
            return book["ChapterList"].Select(c => (string)c["Id"]).ToList();
        }

        #endregion

        #region Time

        private DateTime Now { get { return Clock(); } }
        private long UnixNow { get { return (long)(Now - new DateTime(1970, 1, 1)).TotalSeconds; } }
        private string Today { get { return Now.ToString("yyyy-MM-dd"); } }
        private string Yesterday { get { return Now.AddDays(-1).ToString("yyyy-MM-dd"); } }
        private int SecondsToMidnight { get { return (int)(Now.Date.AddDays(1) - Now).TotalSeconds; } }

        #endregion
    }
}
