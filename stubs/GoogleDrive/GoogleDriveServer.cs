// Replacement for the Google Drive v3 service, which cannot be had here: a small HTTP service on 127.0.0.1
// answering the routes the code calls (files list by "'ID' in parents", creation of a folder, resumable
// upload: POST /upload/drive/v3/files?uploadType=resumable, then PUT of the content) over drives kept on
// disk: DIR/ACCOUNT is that account's drive, its folders and files real ones; an item's id is the hex of its
// path in the drive ("root" for the drive). The same name twice in one folder is one item here. Bearer
// tokens must have the form "gdrive-standin|ACCOUNT" that SignIn writes. SignIn is the plain stand-in for
// Google's sign-in (not rebuilt): it writes the client secrets file and the token the code's FileDataStore
// reads, so GoogleWebAuthorizationBroker finds a fresh token and opens no browser.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;

namespace Stubs
{
    public class GoogleDriveServer
    {
        readonly string dir; HttpListener listener; string root;
        readonly Dictionary<string, (string drive, string file, MemoryStream data)> uploads = new();
        public GoogleDriveServer(string dir) { this.dir = dir; Directory.CreateDirectory(dir); }

        // Writes CREDFILE (client secrets) and the token of ACCOUNT into the FileDataStore folder STORE for the key "user".
        public static void SignIn(string credFile, string store, string account, int lifetime = 3600)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(credFile)); Directory.CreateDirectory(store);
            File.WriteAllText(credFile, new JsonObject { ["installed"] = new JsonObject { ["client_id"] = "macmbox-standin.apps.googleusercontent.com", ["client_secret"] = "standin" } }.ToJsonString());
            var now = DateTime.UtcNow;
            File.WriteAllText(Path.Combine(store, "Google.Apis.Auth.OAuth2.Responses.TokenResponse-user"), new JsonObject
            {
                ["access_token"] = "gdrive-standin|" + account, ["token_type"] = "Bearer", ["expires_in"] = lifetime,
                ["refresh_token"] = "gdrive-standin-refresh|" + account, ["scope"] = "https://www.googleapis.com/auth/drive.file",
                ["Issued"] = now.ToLocalTime().ToString("o"), ["IssuedUtc"] = now.ToString("o")
            }.ToJsonString());
        }

        // Starts listening (port 0: a free one) and returns the base URI for MACMBOX_DRIVE_URL, e.g. http://127.0.0.1:5000/drive/v3/
        public string Start(int port = 0)
        {
            if (port == 0) { var t = new TcpListener(IPAddress.Loopback, 0); t.Start(); port = ((IPEndPoint)t.LocalEndpoint).Port; t.Stop(); }
            root = "http://127.0.0.1:" + port;
            listener = new HttpListener(); listener.Prefixes.Add(root + "/"); listener.Start();
            new Thread(() => { try { while (true) { var c = listener.GetContext(); ThreadPool.QueueUserWorkItem(_ => Serve(c)); } } catch { } }) { IsBackground = true }.Start();
            return root + "/drive/v3/";
        }
        public void Stop() => listener?.Close();

        void Serve(HttpListenerContext ctx)
        {
            var req = ctx.Request; var res = ctx.Response; int status; JsonNode body;
            try
            {
                Stream s = req.InputStream;
                if (req.Headers["Content-Encoding"] == "gzip") s = new GZipStream(s, CompressionMode.Decompress);
                var input = new MemoryStream(); s.CopyTo(input);
                lock (uploads) (status, body) = Handle(req, input.ToArray(), res);
            }
            catch (Exception e) { status = e is UnauthorizedAccessException ? 401 : 404; body = Error(status, e.Message); }
            res.StatusCode = status;
            if (body != null) { res.ContentType = "application/json"; res.OutputStream.Write(Encoding.UTF8.GetBytes(body.ToJsonString())); }
            res.Close();
        }
        static JsonObject Error(int code, string message) => new JsonObject { ["error"] = new JsonObject { ["code"] = code, ["message"] = message } };

        static string Id(string rel) => rel == "" ? "root" : Convert.ToHexString(Encoding.UTF8.GetBytes(rel)).ToLowerInvariant();
        static string Rel(string id) => id == "root" ? "" : Encoding.UTF8.GetString(Convert.FromHexString(id));
        static JsonObject Item(string rel, bool folder) => new JsonObject { ["kind"] = "drive#file", ["id"] = Id(rel), ["name"] = Path.GetFileName(rel), ["mimeType"] = folder ? "application/vnd.google-apps.folder" : "application/octet-stream" };

        (int, JsonNode) Handle(HttpListenerRequest req, byte[] input, HttpListenerResponse res)
        {
            string path = req.Url.AbsolutePath.TrimEnd('/'), uploadId = req.QueryString["upload_id"];
            if (req.HttpMethod == "PUT" && path == "/upload/drive/v3/files" && uploadId != null && uploads.TryGetValue(uploadId, out var up))
            {
                // "bytes FROM-TO/TOTAL" or "bytes */TOTAL": the upload ends once TOTAL bytes have come.
                up.data.Write(input);
                string total = (req.Headers["Content-Range"] ?? "").Split('/').Last();
                if (total == "*" || up.data.Length < long.Parse(total))
                {
                    if (up.data.Length > 0) res.AddHeader("Range", "bytes=0-" + (up.data.Length - 1));
                    return (308, null);
                }
                uploads.Remove(uploadId);
                File.WriteAllBytes(up.file, up.data.ToArray());
                return (200, Item(Path.GetRelativePath(up.drive, up.file), false));
            }
            string drive = Drive(req);
            if (req.HttpMethod == "GET" && path == "/drive/v3/files")
            {
                var m = Regex.Match(req.QueryString["q"] ?? "", @"^\s*'([^']*)' in parents\s*$");
                if (!m.Success) return (400, Error(400, "Invalid Value: only \"'ID' in parents\" is answered here"));
                string folder = Path.Combine(drive, Rel(m.Groups[1].Value));
                if (!Directory.Exists(folder)) return (404, Error(404, "File not found: " + m.Groups[1].Value));
                var files = new JsonArray(Directory.EnumerateFileSystemEntries(folder).OrderBy(e => e, StringComparer.Ordinal)
                    .Select(e => (JsonNode)Item(Path.GetRelativePath(drive, e), Directory.Exists(e))).ToArray());
                return (200, new JsonObject { ["kind"] = "drive#fileList", ["files"] = files });
            }
            if (req.HttpMethod == "POST" && (path == "/drive/v3/files" || path == "/upload/drive/v3/files"))
            {
                var meta = input.Length > 0 ? JsonNode.Parse(input) : new JsonObject();
                string parent = meta["parents"]?[0]?.GetValue<string>() ?? "root", name = meta["name"]?.GetValue<string>() ?? "Untitled";
                string folder = Path.Combine(drive, Rel(parent));
                if (!Directory.Exists(folder)) return (404, Error(404, "File not found: " + parent));
                string item = Path.Combine(folder, name);
                if (path == "/upload/drive/v3/files")
                {
                    string id = Guid.NewGuid().ToString("N");
                    uploads[id] = (drive, item, new MemoryStream());
                    res.AddHeader("Location", root + "/upload/drive/v3/files?uploadType=resumable&upload_id=" + id);
                    return (200, null);
                }
                bool isFolder = meta["mimeType"]?.GetValue<string>() == "application/vnd.google-apps.folder";
                if (isFolder) Directory.CreateDirectory(item); else File.WriteAllBytes(item, new byte[0]);
                return (200, Item(Path.GetRelativePath(drive, item), isFolder));
            }
            return (404, Error(404, "Not found: " + req.HttpMethod + " " + path));
        }

        // The drive of the bearer token's account, made on first use.
        string Drive(HttpListenerRequest req)
        {
            var auth = req.Headers["Authorization"] ?? "";
            if (!auth.StartsWith("Bearer gdrive-standin|")) throw new UnauthorizedAccessException("Request had invalid authentication credentials.");
            return Directory.CreateDirectory(Path.Combine(dir, auth.Substring("Bearer gdrive-standin|".Length))).FullName;
        }
    }
}
