// Stand-in for Microsoft.Identity.Client (MSAL), the client of Microsoft's sign-in service, which cannot
// be had here. No browser and no sign-in service: an interactive sign-in signs in the next account named
// in MACMBOX_MSAL_ACCOUNT (comma-separated, taken in turn); a silent one renews the token of an account
// this application signed in before. Tokens have the fixed form "msal-standin|ACCOUNT|EXPIRES|NONCE"
// (EXPIRES in Unix seconds, lifetime MACMBOX_MSAL_LIFETIME seconds, default 3600), which the Graph
// replacement in stubs/GraphServer checks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Microsoft.Identity.Client
{
    public enum AzureCloudInstance { AzurePublic }
    public interface IAccount { string Username { get; } }
    class Account : IAccount { public string Username { get; set; } }
    public class MsalException : Exception { public string ErrorCode { get; } public MsalException(string code, string message) : base(message) { ErrorCode = code; } }
    public class MsalClientException : MsalException { public MsalClientException(string code, string message) : base(code, message) { } }
    public class MsalUiRequiredException : MsalException { public MsalUiRequiredException(string code, string message) : base(code, message) { } }

    public class AuthenticationResult
    {
        public string AccessToken { get; private set; }
        public DateTimeOffset ExpiresOn { get; private set; }
        public IAccount Account { get; private set; }
        static int next;
        internal static AuthenticationResult Issue(string user)
        {
            var s = Environment.GetEnvironmentVariable("MACMBOX_MSAL_LIFETIME");
            var exp = DateTimeOffset.UtcNow.AddSeconds(s == null ? 3600 : double.Parse(s));
            return new AuthenticationResult { Account = new Account { Username = user }, ExpiresOn = exp, AccessToken = "msal-standin|" + user + "|" + exp.ToUnixTimeSeconds() + "|" + Guid.NewGuid().ToString("N") };
        }
        internal static string NextAccount()
        {
            var list = (Environment.GetEnvironmentVariable("MACMBOX_MSAL_ACCOUNT") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            if (list.Length == 0) throw new MsalClientException("authentication_ui_failed", "No account to sign in: MACMBOX_MSAL_ACCOUNT is not set.");
            return list[(System.Threading.Interlocked.Increment(ref next) - 1) % list.Length];
        }
    }

    public interface IPublicClientApplication
    {
        AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes);
        AcquireTokenSilentParameterBuilder AcquireTokenSilent(IEnumerable<string> scopes, IAccount account);
        Task<IEnumerable<IAccount>> GetAccountsAsync();
    }

    public class PublicClientApplicationBuilder
    {
        public static PublicClientApplicationBuilder Create(string clientId) => new PublicClientApplicationBuilder();
        public PublicClientApplicationBuilder WithRedirectUri(string redirectUri) => this;
        public PublicClientApplicationBuilder WithAuthority(AzureCloudInstance cloud, string tenant, bool validateAuthority = true) => this;
        public IPublicClientApplication Build() => new PublicClientApplication();
    }

    class PublicClientApplication : IPublicClientApplication
    {
        internal readonly List<IAccount> accounts = new List<IAccount>();
        public AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes) => new AcquireTokenInteractiveParameterBuilder { app = this };
        public AcquireTokenSilentParameterBuilder AcquireTokenSilent(IEnumerable<string> scopes, IAccount account) => new AcquireTokenSilentParameterBuilder { app = this, account = account };
        public Task<IEnumerable<IAccount>> GetAccountsAsync() { lock (accounts) return Task.FromResult<IEnumerable<IAccount>>(accounts.ToList()); }
    }

    public class AcquireTokenInteractiveParameterBuilder
    {
        internal PublicClientApplication app;
        public AcquireTokenInteractiveParameterBuilder WithAuthority(AzureCloudInstance cloud, string tenant) => this;
        public Task<AuthenticationResult> ExecuteAsync()
        {
            var r = AuthenticationResult.Issue(AuthenticationResult.NextAccount());
            lock (app.accounts) { app.accounts.RemoveAll(a => a.Username == r.Account.Username); app.accounts.Add(r.Account); }
            return Task.FromResult(r);
        }
    }

    public class AcquireTokenSilentParameterBuilder
    {
        internal PublicClientApplication app; internal IAccount account;
        public AcquireTokenSilentParameterBuilder WithForceRefresh(bool forceRefresh) => this;
        public Task<AuthenticationResult> ExecuteAsync()
        {
            bool known; lock (app.accounts) known = account != null && app.accounts.Contains(account);
            if (!known) throw new MsalUiRequiredException("user_null", "No account or login hint was passed to the AcquireTokenSilent call.");
            return Task.FromResult(AuthenticationResult.Issue(account.Username));
        }
    }
}
