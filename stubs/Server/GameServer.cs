// Stands in for the app's backend: a plain HTTP server on 127.0.0.1 that keeps its state in
// memory and answers in the shape the app's scripts parse:
//   {"errorCode":0,"errorMsg":"","result":...}
// Requests arrive as the scripts send them: GET with a query string, POST form, or POST json,
// with the headers tm, sn, token, source, platform and ver (the signature is not checked).
// Each endpoint is a path -> handler entry in one table; each group of endpoints lives in its own
// file (a partial of this class) and registers its entries from the constructor.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

namespace Server
{
    public partial class GameServer
    {
        /// <summary>The setting shared with the app (HttpUtils.IP): the backend's base address.</summary>
        public const string SERVER_SETTING = "GAME_SERVER";
        public const int DEFAULT_PORT = 8780;

        // Error codes, as the app's ErrorCodeUtils reads them.
        public const int CODE_OK = 0;
        public const int CODE_FAIL = 1;              // a request the backend refuses; errorMsg says why
        public const int CODE_VERSION_ERROR = 109;   // the app must be reinstalled
        public const int CODE_TOKEN_EXPIRE = 20001;  // missing, unknown or expired token

        public delegate Reply Handler(Request request);
        public delegate Reply AccountHandler(Request request, Account account);

        static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions
        {
            IncludeFields = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        readonly Dictionary<string, Handler> routes = new Dictionary<string, Handler>();
        readonly List<Request> received = new List<Request>();
        readonly object gate = new object();
        HttpListener listener;

        /// <summary>The accounts the backend knows.</summary>
        public readonly AccountStore Accounts = new AccountStore();

        /// <summary>Milliseconds added to this machine's clock for the time the backend reports.</summary>
        public long ClockOffsetMs;

        /// <summary>Print one line per request to the console.</summary>
        public bool PrintRequests;

        public int Port { get; private set; }

        public GameServer()
        {
            AddStartEndpoints();
            AddAccountEndpoints();
            AddPayEndpoints();
            AddPictureEndpoints();
            AddInquiryEndpoints();
            AddZiwuEndpoints();
            AddYiEndpoints();
            AddExamEndpoints();
            AddExamRankEndpoints();
            AddRobotEndpoints();
            AddRecordEndpoints();
            AddMessageEndpoints();
        }

        /// <summary>The port named by the setting, else DEFAULT_PORT.</summary>
        public static int SettingPort()
        {
            string server = Environment.GetEnvironmentVariable(SERVER_SETTING);
            if (string.IsNullOrEmpty(server)) return DEFAULT_PORT;
            return new Uri(server).Port;
        }

        /// <summary>
        /// Listens on 127.0.0.1:port (0 = a free port) and returns the bound port. The state is
        /// kept across Stop and Start.
        /// </summary>
        public int Start(int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            var l = new HttpListener();
            l.Prefixes.Add("http://127.0.0.1:" + port + "/");
            l.Start();
            listener = l;
            Port = port;
            _ = Task.Run(() => Loop(l));
            return port;
        }

        public void Stop()
        {
            if (listener == null) return;
            listener.Close();
            listener = null;
        }

        /// <summary>Registers the handler of a path; a path ending with '/' (a folder at the top)
        /// takes every path below it that has no handler of its own.</summary>
        protected void Route(string path, Handler handler)
        {
            routes[path] = handler;
        }

        /// <summary>Registers a handler that needs the caller's account (from the token header).</summary>
        protected void Route(string path, AccountHandler handler)
        {
            routes[path] = request =>
            {
                Account account = Accounts.ByToken(request.Token);
                if (account == null) return Fail(CODE_TOKEN_EXPIRE, "登录已过期,请重新登录");
                return handler(request, account);
            };
        }

        public static Reply Ok(object result = null)
        {
            return new Reply(200, CODE_OK, "", result);
        }

        public static Reply Fail(int code, string message)
        {
            return new Reply(200, code, message, null);
        }

        /// <summary>A file's bytes as they are, not in the errorCode/result shape.</summary>
        public static Reply Content(byte[] data)
        {
            return new Reply(200, CODE_OK, "", null) { Data = data };
        }

        /// <summary>The requests received so far (all, or those of one path), oldest first.</summary>
        public List<Request> Received(string path = null)
        {
            lock (gate)
            {
                return received.FindAll(r => path == null || r.Path == path);
            }
        }

        /// <summary>Backend time: this machine's clock plus ClockOffsetMs, in milliseconds.</summary>
        public long NowMs()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + ClockOffsetMs;
        }

        async Task Loop(HttpListener l)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await l.GetContextAsync();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                _ = Task.Run(() => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            Reply reply;
            try
            {
                Request request = Request.Read(context.Request);
                if (PrintRequests) Console.WriteLine(request);
                lock (gate)
                {
                    received.Add(request);
                    Handler handler;
                    if (routes.TryGetValue(request.Path, out handler)
                        || routes.TryGetValue(request.Path.Substring(0, request.Path.IndexOf('/', 1) + 1), out handler))
                    {
                        reply = handler(request);
                    }
                    else
                    {
                        reply = new Reply(404, CODE_FAIL, "no such endpoint: " + request.Path, null);
                    }
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                reply = new Reply(500, CODE_FAIL, e.Message, null);
            }
            try
            {
                byte[] body = reply.Data ?? Encoding.UTF8.GetBytes(reply.ToJson());
                context.Response.StatusCode = reply.Status;
                context.Response.ContentType = reply.Data != null ? "application/octet-stream" : "application/json; charset=utf-8";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // the client went away
            }
        }

        /// <summary>One answer: the HTTP status and the errorCode/errorMsg/result body.</summary>
        public class Reply
        {
            public readonly int Status;
            public readonly int ErrorCode;
            public readonly string ErrorMsg;
            public readonly object Result;
            /// <summary>Set for a file: the body sent instead of the json.</summary>
            public byte[] Data;

            public Reply(int status, int errorCode, string errorMsg, object result)
            {
                Status = status;
                ErrorCode = errorCode;
                ErrorMsg = errorMsg;
                Result = result;
            }

            public string ToJson()
            {
                var body = new Dictionary<string, object>
                {
                    ["errorCode"] = ErrorCode,
                    ["errorMsg"] = ErrorMsg,
                    ["result"] = Result
                };
                return JsonSerializer.Serialize(body, jsonOptions);
            }
        }

        /// <summary>
        /// A received request: its query, form or json fields in Params (a nested json value is
        /// kept as its json text), its headers, and its raw body.
        /// </summary>
        public class Request
        {
            public string Method;
            public string Path;
            public string Host;
            public string Body = "";
            public readonly Dictionary<string, string> Params = new Dictionary<string, string>();
            public readonly Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            /// <summary>A field's value, or "" when it was not sent.</summary>
            public string Get(string name)
            {
                string value;
                return Params.TryGetValue(name, out value) ? value : "";
            }

            public string Header(string name)
            {
                string value;
                return Headers.TryGetValue(name, out value) ? value : "";
            }

            public string Token
            {
                get { return Header("token"); }
            }

            /// <summary>This server's own base address, as the caller reached it.</summary>
            public string BaseUrl
            {
                get { return "http://" + Host; }
            }

            public override string ToString()
            {
                var text = new StringBuilder(Method + " " + Path);
                foreach (var pair in Params) text.Append(' ').Append(pair.Key).Append('=').Append(pair.Value);
                return text.ToString();
            }

            public static Request Read(HttpListenerRequest http)
            {
                var request = new Request
                {
                    Method = http.HttpMethod,
                    Path = http.Url.AbsolutePath,
                    Host = http.Url.Authority
                };
                foreach (string name in http.Headers.AllKeys) request.Headers[name] = http.Headers[name];
                string raw = http.Url.Query;
                if (raw.StartsWith("?")) AddPairs(request.Params, raw.Substring(1), false);
                if (http.HasEntityBody)
                {
                    using (var reader = new StreamReader(http.InputStream, Encoding.UTF8))
                    {
                        request.Body = reader.ReadToEnd();
                    }
                    string trimmed = request.Body.TrimStart();
                    if (trimmed.StartsWith("{"))
                    {
                        AddJson(request.Params, trimmed);
                    }
                    else
                    {
                        AddPairs(request.Params, request.Body, true);
                    }
                }
                return request;
            }

            // The app's query strings are not escaped by the app ('+' stays '+'); its forms are.
            static void AddPairs(Dictionary<string, string> into, string text, bool form)
            {
                foreach (string pair in text.Split('&'))
                {
                    if (pair.Length == 0) continue;
                    int eq = pair.IndexOf('=');
                    string key = eq < 0 ? pair : pair.Substring(0, eq);
                    string value = eq < 0 ? "" : pair.Substring(eq + 1);
                    into[Decode(key, form)] = Decode(value, form);
                }
            }

            static string Decode(string text, bool form)
            {
                return form ? WebUtility.UrlDecode(text) : Uri.UnescapeDataString(text);
            }

            static void AddJson(Dictionary<string, string> into, string text)
            {
                using (JsonDocument document = JsonDocument.Parse(text))
                {
                    if (document.RootElement.ValueKind != JsonValueKind.Object) return;
                    foreach (JsonProperty property in document.RootElement.EnumerateObject())
                    {
                        into[property.Name] = property.Value.ValueKind == JsonValueKind.String
                            ? property.Value.GetString()
                            : property.Value.GetRawText();
                    }
                }
            }
        }
    }
}
