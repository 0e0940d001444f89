using System;
using System.IO;

using Aspose.Words.Loading;

namespace MacMBoxExport
{
    /// <summary>
    /// Resolves the resources of a message's HTML while Aspose.Words loads it (MailboxExporter.DocxConversion and the
    /// window's PDF conversions). Only what the message carries itself is loaded: inline data: URIs and
    /// files on disk. Remote images and style sheets are skipped, so a conversion never waits on the network.
    /// </summary>
    public class HTMLCallBack : IResourceLoadingCallback
    {
        public ResourceLoadingAction ResourceLoading(ResourceLoadingArgs args)
        {
            if (args.Uri.StartsWith("data:", StringComparison.OrdinalIgnoreCase) || File.Exists(args.Uri))
                return ResourceLoadingAction.Default;
            return ResourceLoadingAction.Skip;
        }
    }
}
