/*
 * Stand-in for the tournament service, its admin service and the update-file host that the game's
 * ATNetwork, ATAdminNetwork and VersionChecker call. This file is the HTTP side: an HttpListener
 * on 127.0.0.1 that serves
 *   <Url>/v1/...        the player API   (AT_SERVER_URL)
 *   <Url>/admin/v1/...  the admin API    (AT_ADMIN_SERVER_URL)
 *   <Url>/update.json   the update file  (VERSION_CHECK_URL), {"bheemRequiredVersion": "<version>"}
 * and hands each request to Service (Service.cs), which keeps everything in memory.
 * Tests start it in-process with Server.Start(port, requiredVersion); Program.cs is the console entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TournamentServer
{
    public sealed class Server
    {
        /// <summary>The X-Api-Key values the game sends now (ATNetwork.GameKey, ATAdminConstants.Server.AdminApiKey).</summary>
        public const string DefaultGameKey = "<GAME_KEY>";
        public const string DefaultAdminKey = "YOUR_ADMIN_API_KEY";
        public const string ApiPath = "/v1";
        public const string AdminPath = "/admin/v1";
        public const string UpdatePath = "/update.json";

        private readonly HttpListener listener;
        private readonly Service service;
        private readonly object gate = new object();

        /// <summary>http://127.0.0.1:PORT (no trailing slash).</summary>
        public string Url { get; private set; }
        public string ApiUrl { get { return Url + ApiPath; } }
        public string AdminUrl { get { return Url + AdminPath; } }
        public string UpdateUrl { get { return Url + UpdatePath; } }
        /// <summary>Base64 of the DER X.509 SubjectPublicKeyInfo of the server's RSA-2048 key, the form ATNetwork's ServerPublicKey has.</summary>
        public string PublicKey { get { return service.PublicKey; } }
        /// <summary>The version the update file names; may be changed while running.</summary>
        public string RequiredVersion { get; set; }

        /// <summary>The four settings the game reads, by environment variable name.</summary>
        public IDictionary<string, string> Settings
        {
            get
            {
                return new Dictionary<string, string> {
                    { "AT_SERVER_URL", ApiUrl }, { "AT_ADMIN_SERVER_URL", AdminUrl },
                    { "AT_SERVER_PUBLIC_KEY", PublicKey }, { "VERSION_CHECK_URL", UpdateUrl } };
            }
        }

        private Server(HttpListener listener, int port, string requiredVersion, string stateFile)
        {
            this.listener = listener;
            Url = "http://127.0.0.1:" + port;
            RequiredVersion = requiredVersion ?? string.Empty;
            service = new Service(DefaultGameKey, DefaultAdminKey, stateFile);
        }

        /// <summary>Starts serving on 127.0.0.1:port (0 picks a free port) and returns at once. With a stateFile,
        /// the key pair and the data are loaded from it (when it exists) and written to it after each change.</summary>
        public static Server Start(int port, string requiredVersion, string stateFile = null)
        {
            for (int attempt = 0; ; attempt++)
            {
                int p = port != 0 ? port : FreePort();
                var listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try
                {
                    listener.Start();
                }
                catch (HttpListenerException)
                {
                    listener.Close();
                    if (port != 0 || attempt >= 20) throw;
                    continue;
                }
                var server = new Server(listener, p, requiredVersion, stateFile);
                Task.Run(server.Loop);
                return server;
            }
        }

        public void Stop()
        {
            lock (gate)
            {
                if (listener.IsListening)
                {
                    listener.Stop();
                    listener.Close();
                }
            }
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int p = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return p;
        }

        private async Task Loop()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync().ConfigureAwait(false); }
                catch (Exception) { return; } // stopped
                _ = Task.Run(() => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            var request = context.Request;
            int status;
            string body;
            try
            {
                string text;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) text = reader.ReadToEnd();
                string path = request.Url.AbsolutePath.TrimEnd('/');
                JToken result;
                lock (gate)
                {
                    try { result = Route(request.HttpMethod, path, ParseQuery(request.Url.Query), request.Headers, text); }
                    finally { service.Save(); }
                }
                status = 200;
                body = result == null ? string.Empty : result.ToString(Formatting.None);
            }
            catch (ApiError e)
            {
                status = e.Status;
                body = new JObject { ["message"] = e.Message }.ToString(Formatting.None);
            }
            catch (Exception e) when (e is JsonException || e is FormatException || e is InvalidCastException || e is ArgumentException || e is OverflowException)
            {
                status = 400;
                body = new JObject { ["message"] = "invalid request: " + e.Message }.ToString(Formatting.None);
            }
            catch (Exception e)
            {
                status = 500;
                body = new JObject { ["message"] = "internal error: " + e.Message }.ToString(Formatting.None);
            }
            try
            {
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception) { } // client went away or server stopped
        }

        private JToken Route(string method, string path, Dictionary<string, string> query, System.Collections.Specialized.NameValueCollection headers, string body)
        {
            if (path == UpdatePath)
            {
                if (method != "GET") throw new ApiError(405, "method not allowed");
                return new JObject { ["bheemRequiredVersion"] = RequiredVersion ?? string.Empty };
            }
            if (path == AdminPath || path.StartsWith(AdminPath + "/", StringComparison.Ordinal))
            {
                return service.AdminApi(method, Segments(path.Substring(AdminPath.Length)), headers["X-Api-Key"], body);
            }
            if (path == ApiPath || path.StartsWith(ApiPath + "/", StringComparison.Ordinal))
            {
                return service.PlayerApi(method, Segments(path.Substring(ApiPath.Length)), query, headers["X-Api-Key"], headers["Session-Id"], body);
            }
            throw new ApiError(404, "no route " + method + " " + path);
        }

        private static string[] Segments(string rest)
        {
            var parts = rest.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < parts.Length; i++) parts[i] = Uri.UnescapeDataString(parts[i]);
            return parts;
        }

        /// <summary>Query as ATOptional.ToEscapeURL writes it (WWW.EscapeURL: '+' for space).</summary>
        private static Dictionary<string, string> ParseQuery(string query)
        {
            var result = new Dictionary<string, string>();
            foreach (var pair in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
                result[Uri.UnescapeDataString(key.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
            }
            return result;
        }
    }

    /// <summary>An error answer: HTTP status and {"message": ...}.</summary>
    public sealed class ApiError : Exception
    {
        public int Status { get; private set; }
        public ApiError(int status, string message) : base(message) { Status = status; }
    }
}
