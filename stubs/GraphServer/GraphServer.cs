// Replacement for the Microsoft Graph v1.0 service (Office 365), which cannot be had here: a small HTTP
// service on 127.0.0.1 answering the routes the code calls (users; mail folders and child folders;
// messages with $top/$skip/@odata.nextLink paging and raw MIME via $value; attachments, also through
// upload sessions; contact folders and contacts; calendars and events; and, as the sign-in service does, a
// domain's tenant look-up) over mailboxes kept on disk:
// DIR/USER/COLLECTION/ID.json, one folder per user (its name is the user's id and address). Bearer tokens
// must have the MSAL stand-in's form "msal-standin|ACCOUNT|EXPIRES|NONCE" and be unexpired; "me" is ACCOUNT.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using MimeKit;

namespace Stubs
{
    public class GraphServer
    {
        readonly string dir; HttpListener listener; string root;
        readonly Dictionary<string, (string user, string msg, JsonObject att, byte[] data)> uploads = new();
        public GraphServer(string dir) { this.dir = dir; Directory.CreateDirectory(dir); }
        class Err : Exception { public int Status; public string Code; public Err(int s, string c, string m) : base(m) { Status = s; Code = c; } }

        // Starts listening (port 0: a free one) and returns the service root, e.g. http://127.0.0.1:5000/v1.0
        public string Start(int port = 0)
        {
            if (port == 0) { var t = new TcpListener(IPAddress.Loopback, 0); t.Start(); port = ((IPEndPoint)t.LocalEndpoint).Port; t.Stop(); }
            root = "http://127.0.0.1:" + port;
            listener = new HttpListener(); listener.Prefixes.Add(root + "/"); listener.Start();
            new Thread(() => { try { while (true) { var c = listener.GetContext(); ThreadPool.QueueUserWorkItem(_ => Serve(c)); } } catch { } }) { IsBackground = true }.Start();
            return root + "/v1.0";
        }
        public void Stop() => listener?.Close();

        void Serve(HttpListenerContext ctx)
        {
            var req = ctx.Request; var res = ctx.Response; int status = 200; byte[] raw = null; JsonNode body = null;
            try
            {
                var input = new MemoryStream(); req.InputStream.CopyTo(input);
                lock (uploads) (status, body, raw) = Handle(req, input.ToArray(), res); // one request at a time
            }
            catch (Err e) { status = e.Status; body = new JsonObject { ["error"] = new JsonObject { ["code"] = e.Code, ["message"] = e.Message } }; }
            catch (Exception e) { status = 500; body = new JsonObject { ["error"] = new JsonObject { ["code"] = "generalException", ["message"] = e.Message } }; }
            res.StatusCode = status;
            if (body != null) { res.ContentType = "application/json"; raw = Encoding.UTF8.GetBytes(body.ToJsonString()); }
            else if (raw != null) res.ContentType = "text/plain";
            if (raw != null) res.OutputStream.Write(raw);
            res.Close();
        }

        (int, JsonNode, byte[]) Handle(HttpListenerRequest req, byte[] input, HttpListenerResponse res)
        {
            var seg = req.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            if (seg[0] == "upload") return Upload(seg[1], req.Headers["Content-Range"], input, res);
            if (seg.Length == 4 && seg[2] == ".well-known") return Tenant(seg[0]);
            var auth = (req.Headers["Authorization"] ?? "").Split('|');
            if (auth.Length != 4 || auth[0] != "Bearer msal-standin") throw new Err(401, "InvalidAuthenticationToken", "InvalidAuthenticationToken: Access token is empty or not valid.");
            if (DateTimeOffset.FromUnixTimeSeconds(long.Parse(auth[2])) < DateTimeOffset.UtcNow) throw new Err(401, "InvalidAuthenticationToken", "InvalidAuthenticationToken: Lifetime validation failed, the token is expired.");
            var q = System.Web.HttpUtility.ParseQueryString(req.Url.Query);
            if (seg.Length == 2 && seg[1] == "users") return (200, Page(Directory.GetDirectories(dir).Select(Path.GetFileName).OrderBy(d => d, StringComparer.Ordinal).Select(User).ToList(), q, req.Url), null);
            int i = seg[1] == "me" ? 2 : 3;
            var user = Directory.GetDirectories(dir).Select(Path.GetFileName).FirstOrDefault(d => string.Equals(d, i == 2 ? auth[1] : seg[2], StringComparison.OrdinalIgnoreCase))
                ?? throw new Err(404, "ErrorInvalidUser", "The requested user '" + (i == 2 ? auth[1] : seg[2]) + "' is invalid.");
            string coll = null, parent = null, id = null;
            for (; i < seg.Length && seg[i] != "$value" && seg[i] != "createUploadSession"; i++)
            {
                (coll, parent) = seg[i] switch
                {
                    "mailFolders" => ("mailFolders", "msgfolderroot"), "childFolders" => (coll, id), "messages" => ("messages", coll == "mailFolders" ? id : null),
                    "attachments" => ("attachments", id), "contactFolders" => ("contactFolders", "contacts"), "contacts" => ("contacts", coll == "contactFolders" ? id : "contacts"),
                    "calendars" => ("calendars", null), "events" => ("events", coll == "calendars" ? id : null), _ => throw new Err(400, "BadRequest", "Unsupported segment " + seg[i])
                };
                id = i + 1 < seg.Length && seg[i + 1] != "createUploadSession" ? Resolve(user, coll, seg[++i]) : null;
            }
            if (coll == null) return (200, User(user), null);
            var action = i < seg.Length ? seg[i] : null;
            JsonObject item = id == null ? null : id == "msgfolderroot" ? new JsonObject { ["id"] = id, ["displayName"] = "Top of Information Store" } : Load(user, coll, id);
            switch (req.HttpMethod)
            {
                case "GET" when action == "$value": return (200, null, Mime(user, id));
                case "GET" when item != null: return (200, Counts(user, coll, item), null);
                case "GET": return (200, Page(All(user, coll).Where(o => parent == null || (string)o["parentFolderId"] == parent).Select(o => Counts(user, coll, o)).ToList(), q, req.Url), null);
                case "POST" when action == "createUploadSession":
                    var ai = (JsonObject)(JsonNode.Parse(input)["AttachmentItem"] ?? JsonNode.Parse(input)["attachmentItem"]);
                    var sid = Guid.NewGuid().ToString("N");
                    uploads[sid] = (user, parent, new JsonObject { ["@odata.type"] = "#microsoft.graph.fileAttachment", ["name"] = ai["name"]?.ToString(), ["isInline"] = false }, new byte[(long)ai["size"]]);
                    return (201, new JsonObject { ["uploadUrl"] = root + "/upload/" + sid, ["expirationDateTime"] = DateTime.UtcNow.AddHours(1).ToString("o"), ["nextExpectedRanges"] = new JsonArray("0-") }, null);
                case "POST" when id == null:
                    var o = JsonNode.Parse(input).AsObject();
                    if (coll.EndsWith("Folders") && All(user, coll).Any(f => (string)f["parentFolderId"] == parent && string.Equals((string)f["displayName"], (string)o["displayName"], StringComparison.OrdinalIgnoreCase)))
                        throw new Err(409, "ErrorFolderExists", "Another folder with the specified name already exists.");
                    return (201, Counts(user, coll, Save(user, coll, parent, o)), null);
                case "PATCH" when item != null:
                    foreach (var p in JsonNode.Parse(input).AsObject().ToList()) item[p.Key] = p.Value?.DeepClone();
                    return (200, Save(user, coll, (string)item["parentFolderId"], item), null);
                case "DELETE" when item != null: File.Delete(FileOf(user, coll, id)); return (204, null, null);
            }
            throw new Err(405, "BadRequest", "Unsupported request " + req.HttpMethod + " " + req.Url.AbsolutePath);
        }

        // The sign-in service's OpenID configuration for a domain (GET /DOMAIN/v2.0/.well-known/openid-configuration):
        // the domain is served when a user's address ends in it; its tenant ID is kept in DIR/tenant (made on first use).
        (int, JsonNode, byte[]) Tenant(string domain)
        {
            if (!Directory.GetDirectories(dir).Any(d => Path.GetFileName(d).EndsWith("@" + domain, StringComparison.OrdinalIgnoreCase)))
                return (400, new JsonObject { ["error"] = "invalid_tenant", ["error_description"] = "AADSTS90002: Tenant '" + domain + "' not found." }, null);
            string file = Path.Combine(dir, "tenant");
            if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString());
            string t = root + "/" + File.ReadAllText(file).Trim();
            return (200, new JsonObject { ["issuer"] = t + "/v2.0", ["authorization_endpoint"] = t + "/oauth2/v2.0/authorize", ["token_endpoint"] = t + "/oauth2/v2.0/token" }, null);
        }

        static JsonObject User(string u) => new JsonObject { ["id"] = u, ["mail"] = u, ["userPrincipalName"] = u, ["displayName"] = u };
        string FileOf(string user, string coll, string id) => Path.Combine(dir, user, coll, id + ".json");
        JsonObject Load(string user, string coll, string id) => File.Exists(FileOf(user, coll, id)) ? JsonNode.Parse(File.ReadAllText(FileOf(user, coll, id))).AsObject() : throw new Err(404, "ErrorItemNotFound", "The specified object was not found in the store.");
        IEnumerable<JsonObject> All(string user, string coll) => Directory.Exists(Path.Combine(dir, user, coll)) ? Directory.GetFiles(Path.Combine(dir, user, coll), "*.json").OrderBy(f => f, StringComparer.Ordinal).Select(f => JsonNode.Parse(File.ReadAllText(f)).AsObject()) : Enumerable.Empty<JsonObject>();

        // Ids, or the well-known mail folder names for the user's top-level folders.
        string Resolve(string user, string coll, string key)
        {
            var names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { ["inbox"] = "Inbox", ["drafts"] = "Drafts", ["sentitems"] = "Sent Items", ["deleteditems"] = "Deleted Items", ["archive"] = "Archive", ["junkemail"] = "Junk Email", ["outbox"] = "Outbox" };
            if (coll == "mailFolders" && key.Equals("msgfolderroot", StringComparison.OrdinalIgnoreCase)) return "msgfolderroot";
            if (coll == "mailFolders" && names.TryGetValue(key, out var n))
                return (string)All(user, coll).FirstOrDefault(f => (string)f["parentFolderId"] == "msgfolderroot" && (string)f["displayName"] == n)?["id"] ?? throw new Err(404, "ErrorItemNotFound", "The specified folder could not be found in the store.");
            Load(user, coll, key); return key;
        }

        static long seq;
        JsonObject Save(string user, string coll, string parent, JsonObject o)
        {
            var now = DateTime.UtcNow.ToString("o");
            if (o["id"] == null) { o["id"] = DateTime.UtcNow.Ticks.ToString("x16") + Interlocked.Increment(ref seq).ToString("x6"); o["createdDateTime"] = now; }
            o["parentFolderId"] = parent; o["lastModifiedDateTime"] = now;
            if (coll == "messages") { o["receivedDateTime"] ??= now; o["sentDateTime"] ??= o["receivedDateTime"]?.DeepClone(); o["hasAttachments"] ??= false; }
            Lists(coll, o);
            foreach (var k in new[] { "start", "end" }) // event times come back in the service's own form
                if (coll == "events" && o[k]?["dateTime"] != null) o[k]["dateTime"] = DateTime.Parse((string)o[k]["dateTime"], System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-ddTHH:mm:ss.fffffff");
            if (coll == "attachments")
            {
                o["isInline"] ??= false; o["size"] ??= Convert.FromBase64String((string)o["contentBytes"] ?? "").Length;
                var m = FindMessage(user, parent); m["hasAttachments"] = true; Save(user, "messages", (string)m["parentFolderId"], m);
            }
            var atts = coll == "messages" ? o["attachments"]?.AsArray() : null; o.Remove("attachments");
            Directory.CreateDirectory(Path.Combine(dir, user, coll));
            File.WriteAllText(FileOf(user, coll, (string)o["id"]), o.ToJsonString());
            foreach (var a in atts?.ToList() ?? new List<JsonNode>()) { atts.Remove(a); Save(user, "attachments", (string)o["id"], a.AsObject()); }
            return o;
        }
        JsonObject FindMessage(string user, string id) => Load(user, "messages", id);

        // Collection properties are there as empty lists, and a contact's addresses as empty objects, as in the real service.
        static JsonObject Lists(string coll, JsonObject o)
        {
            foreach (var k in coll switch { "messages" => new[] { "toRecipients", "ccRecipients", "bccRecipients", "replyTo", "categories" }, "contacts" => new[] { "children", "emailAddresses", "imAddresses", "businessPhones", "homePhones", "categories" }, "events" => new[] { "attendees", "categories" }, _ => new string[0] })
                o[k] ??= new JsonArray();
            if (coll == "contacts") foreach (var k in new[] { "businessAddress", "homeAddress", "otherAddress" }) o[k] ??= new JsonObject();
            return o;
        }

        // Folder counts are worked out from what the folder holds.
        JsonObject Counts(string user, string coll, JsonObject o)
        {
            if (coll != "mailFolders") return Lists(coll, o);
            var msgs = All(user, "messages").Where(m => (string)m["parentFolderId"] == (string)o["id"]).ToList();
            o["totalItemCount"] = msgs.Count; o["unreadItemCount"] = msgs.Count(m => m["isRead"]?.GetValue<bool>() != true);
            o["childFolderCount"] = All(user, coll).Count(f => (string)f["parentFolderId"] == (string)o["id"]);
            return o;
        }

        // $filter: "a eq b" clauses joined by "and" are applied; other clauses are not checked.
        static bool Matches(JsonObject o, string filter) => filter == null || filter.Split(" and ").All(c =>
        {
            var p = c.Trim().Split(" eq ");
            if (p.Length != 2 || p[0].Contains('(')) return true;
            var v = o[p[0].Substring(p[0].LastIndexOf('/') + 1)];
            return (v == null ? "null" : v.ToJsonString().Trim('"').ToLowerInvariant()) == p[1].Trim().Trim('\'').ToLowerInvariant();
        });

        static JsonObject Page(List<JsonObject> all, System.Collections.Specialized.NameValueCollection q, Uri url)
        {
            all = all.Where(o => Matches(o, q["$filter"])).ToList();
            int top = int.TryParse(q["$top"], out var t) && t > 0 ? t : 10, skip = int.TryParse(q["$skip"], out var s) ? s : 0;
            var page = new JsonObject { ["value"] = new JsonArray(all.Skip(skip).Take(top).Select(o => (JsonNode)o.DeepClone()).ToArray()) };
            if (q["$count"] == "true") page["@odata.count"] = all.Count;
            if (skip + top < all.Count) { q["$top"] = top.ToString(); q["$skip"] = (skip + top).ToString(); page["@odata.nextLink"] = url.GetLeftPart(UriPartial.Path) + "?" + q; }
            return page;
        }

        // A message's MIME: its stored .eml if it has one, else built from its JSON and attachments.
        byte[] Mime(string user, string id)
        {
            var eml = Path.ChangeExtension(FileOf(user, "messages", id), ".eml");
            if (File.Exists(eml)) return File.ReadAllBytes(eml);
            var m = Load(user, "messages", id); var mm = new MimeMessage(); var bb = new BodyBuilder();
            MailboxAddress A(JsonNode r) => new MailboxAddress((string)r["emailAddress"]["name"], (string)r["emailAddress"]["address"]);
            if (m["from"] != null) mm.From.Add(A(m["from"]));
            foreach (var (k, list) in new[] { ("toRecipients", mm.To), ("ccRecipients", mm.Cc), ("bccRecipients", mm.Bcc) })
                foreach (var r in m[k]?.AsArray() ?? new JsonArray()) list.Add(A(r));
            mm.Subject = (string)m["subject"] ?? ""; mm.Date = DateTimeOffset.Parse((string)m["sentDateTime"]);
            if (((string)m["body"]?["contentType"])?.ToLowerInvariant() == "html") bb.HtmlBody = (string)m["body"]["content"]; else bb.TextBody = (string)m["body"]?["content"] ?? "";
            foreach (var a in All(user, "attachments").Where(a => (string)a["parentFolderId"] == id))
                bb.Attachments.Add((string)a["name"], Convert.FromBase64String((string)a["contentBytes"] ?? ""));
            mm.Body = bb.ToMessageBody();
            var ms = new MemoryStream(); mm.WriteTo(ms); return ms.ToArray();
        }

        // Upload session slices ("Content-Range: bytes FROM-TO/TOTAL"); the last one stores the attachment.
        (int, JsonNode, byte[]) Upload(string sid, string range, byte[] input, HttpListenerResponse res)
        {
            if (!uploads.TryGetValue(sid, out var u)) throw new Err(404, "ItemNotFound", "The upload session was not found.");
            var r = range.Substring(6).Split('-', '/').Select(long.Parse).ToArray();
            Array.Copy(input, 0, u.data, r[0], input.Length);
            if (r[1] + 1 < r[2]) return (200, new JsonObject { ["expirationDateTime"] = DateTime.UtcNow.AddHours(1).ToString("o"), ["nextExpectedRanges"] = new JsonArray((r[1] + 1) + "-") }, null);
            uploads.Remove(sid);
            u.att["contentBytes"] = Convert.ToBase64String(u.data); u.att["contentType"] = MimeTypes.GetMimeType((string)u.att["name"]);
            var a = Save(u.user, "attachments", u.msg, u.att);
            res.AddHeader("Location", root + "/v1.0/users/" + Uri.EscapeDataString(u.user) + "/messages/" + u.msg + "/attachments/" + a["id"]);
            return (201, null, null);
        }
    }
}
