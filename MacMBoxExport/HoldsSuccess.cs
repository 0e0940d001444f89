/*
 * Obtains OAuth access tokens for Aspose email clients by signing a user in interactively through
 * MSAL against the public Azure cloud, then caches the token string for later calls. The two token
 * provider classes have identical logic. Each builds a public client from the client id in
 * AccessParameters. GetAccessToken either returns the cached string or blocks on a fresh
 * interactive acquisition. AccessParameters holds credentials and fixed endpoints,
 * CustomTokenCredential hands an already obtained token to Azure.Core callers, and two plain
 * record classes hold source/destination rows and per-folder message counters.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Identity.Client;
using Azure.Core;
using Aspose.Email.Clients;

namespace MacMBoxExport
{
    /// <summary>
    /// Provides token for OAauth authentication
    /// </summary>
    public partial class GraphTokenProvider : ITokenProvider
    {
        /// <summary>
        /// Built once in the constructor and reused by every interactive acquisition this instance
        /// makes.
        /// </summary>
        private readonly IPublicClientApplication app;
        /// <summary>
        /// The permission list actually requested at sign-in. It is public and mutable, so a caller
        /// can change it before the first GetAccessToken call.
        /// </summary>
        public string[] scope1;
        private readonly string[] scope;
        private string accessToken; // cache value so we don't have to constantly re-acquire it
        public GraphTokenProvider(AccessParameters accessParams)
        {
            scope1  = new string[] {
                "https://graph.microsoft.com/User.Read" , 
                "https://graph.microsoft.com/Files.Read.All", 
                "https://graph.microsoft.com/Files.ReadWrite.All",
                "https://graph.microsoft.com/AllSites.Read",
                "https://graph.microsoft.com/Files.ReadWrite.AccessibleByApps",
                "https://graph.microsoft.com/Files.ReadWrite",
            };

            // Only ClientId is read from accessParams here. TenantId, ClientSecret and UserId play
            // no part in building the client.
            app = PublicClientApplicationBuilder.Create(accessParams.ClientId)
               .WithRedirectUri("http://localhost")
               .WithAuthority(AzureCloudInstance.AzurePublic, "YOUR_TENANT_ID", false)
               .Build();
            scope = new string[] { accessParams.ApiUrl };
        }

        public void Dispose()
        {
        }

        public OAuthToken GetAccessToken()
        {
            return GetAccessToken(false);
        }
        /// <summary>
        /// When ignoreExistingToken is false and a string is cached, it is wrapped in a new
        /// OAuthToken without contacting the identity service. Otherwise the interactive flow runs
        /// and overwrites the cache. For example, a first call with false signs in, a second call
        /// with false returns the same string, and a call with true signs in again.
        /// </summary>
        public OAuthToken GetAccessToken(bool ignoreExistingToken)
        {
            if (!ignoreExistingToken)
            {
                if (accessToken != null)
                {
                    return new OAuthToken(accessToken);
                }
            }
            // Blocks the calling thread on the async sign-in. GetAwaiter().GetResult() rethrows
            // the original exception rather than an AggregateException, and on failure accessToken
            // keeps its previous value.
            accessToken = GetTokenV2Async().GetAwaiter().GetResult();
            return new OAuthToken(accessToken);
        }

        // Get token using version 2.0.
        private async Task<string> GetTokenV2Async()
        {
            AuthenticationResult result;
            try
            {
                // Requests scope1 and sets the authority again on the request itself. Each run of
                // this line starts a new interactive sign-in.
                result = await app.AcquireTokenInteractive(scope1).WithAuthority(AzureCloudInstance.AzurePublic, "YOUR_TENANT_ID").ExecuteAsync();
            }
            catch (MsalClientException ex)
            {
                // MSAL client-side failures are printed and then rethrown unchanged, so they reach
                // the caller of GetAccessToken. Other exception types pass through without being
                // printed.
                Console.WriteLine(ex.Message);
                throw;
            }
            return result.AccessToken;
        }
    }

    public partial class GraphTokenProviderTar : ITokenProvider
    {
        private readonly IPublicClientApplication app;
        public string[] scope1;
        private readonly string[] scope;
        private string accessToken; // cache value so we don't have to constantly re-acquire it
        /// <summary>
        /// Construction and caching match GraphTokenProvider. Each instance keeps its own client
        /// and cached token, so a token acquired by one provider is not visible to the other.
        /// </summary>
        public GraphTokenProviderTar(AccessParameters accessParams)
        {
            scope1 = new string[] {
                "https://graph.microsoft.com/User.Read",
                "https://graph.microsoft.com/Files.Read.All",
                "https://graph.microsoft.com/Files.ReadWrite.All",
                "https://graph.microsoft.com/AllSites.Read",
                "https://graph.microsoft.com/Files.ReadWrite.AccessibleByApps",
                "https://graph.microsoft.com/Files.ReadWrite",
            };

            app = PublicClientApplicationBuilder.Create(accessParams.ClientId)
               .WithRedirectUri("http://localhost")
               .WithAuthority(AzureCloudInstance.AzurePublic, "YOUR_TENANT_ID", false)
               .Build();
            scope = new string[] { accessParams.ApiUrl };
        }

        public void Dispose()
        {
        }

        public OAuthToken GetAccessToken()
        {
            return GetAccessToken(false);
        }
        public OAuthToken GetAccessToken(bool ignoreExistingToken)
        {
            if (!ignoreExistingToken)
            {
                if (accessToken != null)
                {
                    return new OAuthToken(accessToken);
                }
            }
            accessToken = GetTokenV2Async().GetAwaiter().GetResult();
            return new OAuthToken(accessToken);
        }

        // Get token using version 2.0.
        private async Task<string> GetTokenV2Async()
        {
            AuthenticationResult result;
            try
            {
                result = await app.AcquireTokenInteractive(scope1).WithAuthority(AzureCloudInstance.AzurePublic, "YOUR_TENANT_ID").ExecuteAsync();
            }
            catch (MsalClientException ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
            return result.AccessToken;
        }
    }


    // Stores parameters for provider
    public class AccessParameters
    {
        private string _TenantId;
        private string _ClientId;
        private string _ClientSecret;
        private string _UserId;


        public AccessParameters()
        {

        } 

        public string TenantId { get => _TenantId; set => _TenantId = value; }
        public string ClientId { get => _ClientId; set => _ClientId = value; }
        public string ClientSecret { get => _ClientSecret; set => _ClientSecret = value; }
        public string UserId { get => _UserId; set => _UserId = value; }

        /// <summary>
        /// A fixed common-tenant v2.0 authority, built as a new Uri on every read. It does not
        /// depend on TenantId.
        /// </summary>
        public Uri Authority { get => new Uri("https://login.microsoftonline.com/common/v2.0"); }

        /// <summary>
        /// A constant value that the providers place into a one-element string array.
        /// </summary>
        public string ApiUrl { get => "https://graph.microsoft.com/v1.0/me/messages"; }
    }


    /// <summary>
    /// Provides access authentication token to token callback function
    /// </summary>
    public class CustomTokenCredential : TokenCredential
    {
        private AccessToken _token;

        /// <summary>
        /// Wraps a raw token string with its expiry set to DateTimeOffset.MinValue.
        /// </summary>
        public CustomTokenCredential(string token)
           : this(new AccessToken(token, DateTimeOffset.MinValue))
        {
        }

        public CustomTokenCredential(AccessToken accessToken)
        {
            _token = accessToken;
        }

        /// <summary>
        /// Ignores the request context and cancellation token and returns the same stored token on
        /// every call, with no refresh.
        /// </summary>
        public override AccessToken GetToken(TokenRequestContext requestContext, CancellationToken cancellationToken)
        {
            return _token;
        }

        public override ValueTask<AccessToken> GetTokenAsync(TokenRequestContext requestContext, CancellationToken cancellationToken)
        {
            // Returns an already completed ValueTask over the stored token, so no asynchronous
            // work happens.
            return new ValueTask<AccessToken>(_token);
        }
    }

    /// <summary>
    /// A plain row that pairs a source and a destination, each with an email, plus uid and ip
    /// strings.
    /// </summary>
    public class RootTableRecord
    {
        public string uid; // email initially
        public string source;
        public string sEmail;
        public string dest;
        public string dEmail;
        public string ip; // initial path

        public RootTableRecord(string uidP, string sourceP, string sEmailP, string destP, string dEmailP, string ipP) {

            try
            {

                uid = uidP; source = sourceP; sEmail = sEmailP; dest = destP; dEmail = dEmailP; ip = ipP;
            }
            catch {
            }
        }
    }

    /// <summary>
    /// Per-folder counters identified by fKey. The constructor copies each argument as given, with
    /// no range or consistency checks between totMess, messSaved and messFailed.
    /// </summary>
    public class FolderTableRecord
    {
        public string fName;
        public int fKey;
        public int totMess;
        public int messSaved;
        public int cmessSaved;
        public int uidNext;
        public int messFailed;
        public int status;

        public FolderTableRecord(string fNameP, int fKeyP, int totMessP, int messSavedP, int cmessSavedP, int uidNextP, int messFailedP, int statusP)
        {
            fName = fNameP;
            fKey = fKeyP;
            totMess = totMessP;
            messSaved = messSavedP;
            cmessSaved = cmessSavedP;
            messFailed = messFailedP;
            uidNext = uidNextP;
            status = statusP;
        }
    }
}
