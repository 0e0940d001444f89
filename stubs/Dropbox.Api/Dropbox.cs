// Stand-in for Dropbox.Api, the Dropbox SDK (not served here); Dropbox itself is replaced by a folder on
// this machine: MACMBOX_DROPBOX_DIR, else ~/MacMBoxExport-Dropbox. The Dropbox path /A/b.eml is the file
// DIR/A/b.eml. Sign-in is a plain stand-in: the authorize URI is the app's own redirect URI with a new code
// and the state, which the `open` script in stubs/macos (standing in for macOS `open` and the browser)
// brings to the app's own listener; ProcessCodeFlowAsync turns that code into the token
// "dropbox-standin|CODE", the only kind of token the file routes take.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace Dropbox.Api
{
    public enum OAuthResponseType { Code, Token }
    public enum TokenAccessType { Legacy, Online, Offline }
    public enum IncludeGrantedScopes { None, User, Team }
    public static class DropboxCertHelper { public static void InitializeCertPinning() { } }
    public class DropboxClientConfig { public DropboxClientConfig(string userAgent) { } public HttpClient HttpClient { get; set; } }
    public class HttpException : Exception
    {
        public int StatusCode { get; } public Uri RequestUri { get; }
        public HttpException(int statusCode, string message = null, Uri uri = null) : base(message) { StatusCode = statusCode; RequestUri = uri; }
    }
    public class OAuth2Response { public string AccessToken { get; internal set; } public string RefreshToken { get; internal set; } public string Uid { get; internal set; } }

    public class PKCEOAuthFlow
    {
        public Uri GetAuthorizeUri(OAuthResponseType oauthResponseType, string clientId, string redirectUri = null, string state = null,
            TokenAccessType tokenAccessType = TokenAccessType.Legacy, string[] scopeList = null, IncludeGrantedScopes includeGrantedScopes = IncludeGrantedScopes.None)
            => new Uri(redirectUri + "?code=" + Guid.NewGuid().ToString("N") + "&state=" + Uri.EscapeDataString(state ?? ""));

        public Task<OAuth2Response> ProcessCodeFlowAsync(Uri responseUri, string appKey, string redirectUri = null, string state = null)
        {
            var q = HttpUtility.ParseQueryString(responseUri.Query);
            if (string.IsNullOrEmpty(q["code"]) || q["state"] != state) throw new ArgumentException("The sign-in answer has no code or another state.");
            return Task.FromResult(new OAuth2Response { AccessToken = "dropbox-standin|" + q["code"], RefreshToken = "dropbox-standin-refresh|" + q["code"], Uid = "1" });
        }
    }

    public class DropboxClient
    {
        public DropboxClient(string oauth2AccessToken) { Files = new Files.FilesUserRoutes(oauth2AccessToken); }
        public DropboxClient(string oauth2AccessToken, DropboxClientConfig config) : this(oauth2AccessToken) { }
        public Files.FilesUserRoutes Files { get; }
    }
}

namespace Dropbox.Api.Files
{
    public class WriteMode { public sealed class Overwrite : WriteMode { public static readonly Overwrite Instance = new Overwrite(); } }
    public class FileMetadata { public string Id { get; internal set; } public string Name { get; internal set; } public string PathDisplay { get; internal set; } }
    public class FolderMetadata { public string Id { get; internal set; } public string Name { get; internal set; } public string PathDisplay { get; internal set; } }
    public class CreateFolderArg { public string Path { get; } public CreateFolderArg(string path, bool autorename = false) { Path = path; } }
    public class CreateFolderResult { public FolderMetadata Metadata { get; internal set; } }
    public class UploadSessionStartResult { public string SessionId { get; internal set; } }
    public class UploadSessionCursor { public string SessionId { get; } public ulong Offset { get; } public UploadSessionCursor(string sessionId, ulong offset) { SessionId = sessionId; Offset = offset; } }
    public class CommitInfo
    {
        public string Path { get; }
        public CommitInfo(string path, WriteMode mode = null, bool autorename = false, DateTime? clientModified = null, bool mute = false, object propertyGroups = null, bool strictConflict = false) { Path = path; }
    }

    public class FilesUserRoutes
    {
        static readonly Dictionary<string, MemoryStream> sessions = new Dictionary<string, MemoryStream>();
        readonly string token;
        internal FilesUserRoutes(string token) { this.token = token; }

        // The folder of a Dropbox path; refuses any token the sign-in stand-in did not issue, as Dropbox does.
        string Local(string path)
        {
            if (token == null || !token.StartsWith("dropbox-standin|")) throw new HttpException(401, "invalid_access_token");
            string root = Environment.GetEnvironmentVariable("MACMBOX_DROPBOX_DIR") ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "MacMBoxExport-Dropbox");
            return System.IO.Path.Combine(root, path.TrimStart('/'));
        }

        FileMetadata Write(string path, Stream body)
        {
            string file = Local(path);
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
            using (var f = File.Create(file)) body?.CopyTo(f);
            return new FileMetadata { Id = "id:" + Guid.NewGuid().ToString("N"), Name = System.IO.Path.GetFileName(file), PathDisplay = path };
        }

        public Task<FileMetadata> UploadAsync(string path, WriteMode mode = null, Stream body = null) => Task.FromResult(Write(path, body));

        public Task<CreateFolderResult> CreateFolderV2Async(CreateFolderArg arg)
        {
            string dir = Local(arg.Path);
            if (Directory.Exists(dir)) throw new HttpException(409, "path/conflict/folder");
            Directory.CreateDirectory(dir);
            return Task.FromResult(new CreateFolderResult { Metadata = new FolderMetadata { Id = "id:" + Guid.NewGuid().ToString("N"), Name = System.IO.Path.GetFileName(dir), PathDisplay = arg.Path } });
        }

        public Task<UploadSessionStartResult> UploadSessionStartAsync(bool close = false, object sessionType = null, Stream body = null)
        {
            Local("/");
            var data = new MemoryStream(); body?.CopyTo(data);
            string id = Guid.NewGuid().ToString("N");
            lock (sessions) sessions[id] = data;
            return Task.FromResult(new UploadSessionStartResult { SessionId = id });
        }

        MemoryStream Session(UploadSessionCursor cursor, Stream body)
        {
            Local("/");
            MemoryStream data;
            lock (sessions) if (!sessions.TryGetValue(cursor.SessionId, out data)) throw new HttpException(409, "lookup_failed/not_found");
            if ((ulong)data.Length != cursor.Offset) throw new HttpException(409, "lookup_failed/incorrect_offset");
            body?.CopyTo(data);
            return data;
        }

        public Task UploadSessionAppendV2Async(UploadSessionCursor cursor, bool close = false, Stream body = null) { Session(cursor, body); return Task.CompletedTask; }

        public Task<FileMetadata> UploadSessionFinishAsync(UploadSessionCursor cursor, CommitInfo commit, Stream body = null)
        {
            var data = Session(cursor, body);
            lock (sessions) sessions.Remove(cursor.SessionId);
            data.Position = 0;
            return Task.FromResult(Write(commit.Path, data));
        }
    }
}
