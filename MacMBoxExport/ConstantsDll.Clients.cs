/*
 * The shared state of ConstantsDll whose types come from outside libraries (Microsoft Graph, MSAL,
 * Aspose.Email, Google Drive) or from the token providers in HoldsSuccess.cs, which build on
 * Aspose.Email. It is kept apart so that ConstantsDll.cs compiles before those libraries arrive.
 */
using Aspose.Email.Clients.Graph;
using Google.Apis.Drive.v3;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Identity.Client;

namespace MacMBoxExport {
    public static partial class ConstantsDll {
        // Microsoft Graph clients of the source (graphClient, graphAppClient, graphSourceClient) and
        // the target (graphClientTar) mailbox. The source has one client, made by CreateMSGraphObj
        // or the admin sign-in; graphAppClient and graphSourceClient are names the readers use for it.
        public static GraphServiceClient graphClient;
        public static GraphServiceClient graphClientTar;
        public static GraphServiceClient graphAppClient => graphClient;
        public static GraphServiceClient graphSourceClient => graphClient;
        // Aspose.Email Graph clients made by GraphClient.GetClient.
        public static IGraphClient client;
        public static IGraphClient clientTar;
        // MSAL sign-in results whose AccessToken builds graphClient and graphClientTar.
        public static AuthenticationResult result;
        public static AuthenticationResult resultTar;
        public static GraphTokenProvider tokenProvider;
        public static GraphTokenProviderTar tokenProviderTar;
        public static DriveService driveServiceG;
        // Graph body types for the Aspose calendar body types: unknown (0), plain text (1), HTML (2)
        // and RTF (3), which Graph can only carry as text.
        public static BodyType? BODY_CONTENT_TYPE_0 = BodyType.Text;
        public static BodyType? BODY_CONTENT_TYPE_1 = BodyType.Text;
        public static BodyType? BODY_CONTENT_TYPE_2 = BodyType.Html;
        public static BodyType? BODY_CONTENT_TYPE_3 = BodyType.Text;
    }
}
