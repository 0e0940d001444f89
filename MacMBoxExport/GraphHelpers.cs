// Own Graph helpers the repository lacks: query options of the ME.37 readers, a raw Graph request
// (ME.38), its answer's shape, and the token renewal of the token providers (HoldsSuccess.cs).
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.Identity.Client;

namespace MacMBoxExport
{
    // Query options of the source readers; every list is read in pages of Graph's default size.
    public class QueryParams
    {
        public int? top, skip; public string[] orderBy, select, expand; public string filter, search;
        public void GetMailFoldersrootqr() { top = 10; skip = 0; select = new[] { "id", "displayName", "parentFolderId", "childFolderCount", "totalItemCount" }; }
        public void GetMessagesInFoldersqr() { top = 10; skip = 0; orderBy = new[] { "receivedDateTime desc" }; }
        public void GetContactsqr() { top = 10; skip = 0; }
        public void GetContactFolderssqr() { top = 10; skip = 0; }
    }

    public class Base64ToString { public string ID { get; set; } }

    static class GraphArrays
    {
        // A fresh copy of a $select list (ME.50).
        public static T[] NewToJArr<T>(this T[] items) => (T[])items.Clone();
    }

    public static class GraphServicesClass
    {
        static readonly HttpClient http = new HttpClient();
        // Sends a Graph request with the bearer token and returns the answer's text.
        public static async Task<string> QueryGraph(string url, string token, string method)
        {
            var req = new HttpRequestMessage(new HttpMethod(method), url);
            req.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return await (await http.SendAsync(req)).Content.ReadAsStringAsync();
        }
    }

    static class GraphTokens
    {
        // A new token for the account the application signed in, or a new sign-in when it has none.
        internal static async Task<AuthenticationResult> Renew(IPublicClientApplication app, string[] scopes)
        {
            try { return await app.AcquireTokenSilent(scopes, (await app.GetAccountsAsync()).FirstOrDefault()).WithForceRefresh(true).ExecuteAsync(); }
            catch (MsalUiRequiredException) { return await app.AcquireTokenInteractive(scopes).ExecuteAsync(); }
        }
    }

    // RefreshGraphSourceToken / RefreshGraphTarToken: the renewed token goes to ConstantsDll.result / resultTar.
    public partial class GraphTokenProvider
    {
        public string GetRefreshAccessTokenAsync() { ConstantsDll.result = GraphTokens.Renew(app, scope1).GetAwaiter().GetResult(); return accessToken = ConstantsDll.result.AccessToken; }
    }
    public partial class GraphTokenProviderTar
    {
        public string GetRefreshAccessTokenAsync() { ConstantsDll.resultTar = GraphTokens.Renew(app, scope1).GetAwaiter().GetResult(); return accessToken = ConstantsDll.resultTar.AccessToken; }
    }
}
