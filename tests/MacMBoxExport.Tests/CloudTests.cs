using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace MacMBoxExport.Tests;

// The Dropbox and Google Drive destinations: sign-in through the stand-ins, then the upload calls as
// ThreadDPUpload/ThreadGDUpload make them, into the replacements (stubs/Dropbox.Api, stubs/GoogleDrive).
// HOME, the replacements' folders and the export folder are in a temp folder.
[Collection("HOME")]
public class CloudTests : IDisposable
{
    readonly string tmp = Directory.CreateTempSubdirectory("mbx-cloud-").FullName;
    readonly string[] names = { "HOME", "PATH", "XDG_DESKTOP_DIR", "MACMBOX_DROPBOX_DIR", "MACMBOX_DRIVE_URL" };
    readonly string[] old;

    public CloudTests()
    {
        old = names.Select(Environment.GetEnvironmentVariable).ToArray();
        Environment.SetEnvironmentVariable("HOME", Directory.CreateDirectory(Path.Combine(tmp, "home")).FullName);
        Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", null);
    }

    public void Dispose()
    {
        for (int i = 0; i < names.Length; i++) Environment.SetEnvironmentVariable(names[i], old[i]);
    }

    // An export folder as the window leaves it (DEST/Backup/Inbox/a.eml, DEST/Backup/Inbox/Sub/b.eml), listed
    // into lUploadFiles for a pass that is not the last one.
    void Export(params string[] files)
    {
        ConstantsDll.strDestRoot = Path.Combine(tmp, "dest");
        ConstantsDll.PathForDropBox = Directory.CreateDirectory(Path.Combine(tmp, "dest", "Backup")).FullName;
        foreach (var f in files)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(ConstantsDll.PathForDropBox, f)));
            File.WriteAllText(Path.Combine(ConstantsDll.PathForDropBox, f), f);
        }
        ConstantsDll.iLastUpload = 0;
        ConstantsDll.lUploadFiles.Clear();
        ConstantsDll.lUploadFiles.AddRange(Directory.EnumerateFiles(ConstantsDll.PathForDropBox, "*.*", SearchOption.AllDirectories));
    }

    static string[] Tree(string dir) => !Directory.Exists(dir) ? new string[0] :
        Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories).Select(f => Path.GetRelativePath(dir, f) + "=" + File.ReadAllText(f)).OrderBy(x => x, StringComparer.Ordinal).ToArray();

    [Fact]
    public void DropboxSignsInAndUploadsTheExportTree()
    {
        var dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "stubs", "macos", "open"))) dir = Path.GetDirectoryName(dir);
        Environment.SetEnvironmentVariable("PATH", Path.Combine(dir, "stubs", "macos") + ":" + Environment.GetEnvironmentVariable("PATH"));
        var port = new TcpListener(IPAddress.Loopback, 0); port.Start();
        ConstantsDll.LoopbackHost = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/"; port.Stop();
        string dropbox = Path.Combine(tmp, "dropbox");
        Environment.SetEnvironmentVariable("MACMBOX_DROPBOX_DIR", dropbox);

        ConstantsDll.DAccessCode = "none";
        Assert.Equal(0, DropBoxImplDll.GetDropBoxAuth());
        Assert.StartsWith("dropbox-standin|", ConstantsDll.DAccessCode);

        Export("Inbox/a.eml", "Inbox/Sub/b.eml");
        Assert.Equal(0, DropBoxImplDll.StartDropBoxSaving());
        Assert.Equal(new[] { "Backup/Inbox/Sub/b.eml=Inbox/Sub/b.eml", "Backup/Inbox/a.eml=Inbox/a.eml" }, Tree(dropbox));
        Assert.Empty(Tree(ConstantsDll.PathForDropBox));

        Environment.SetEnvironmentVariable("MACMBOX_DROPBOX_DIR", Path.Combine(tmp, "dropbox2"));
        Export();
        Assert.Equal(0, DropBoxImplDll.StartDropBoxSaving());
        Assert.Empty(Tree(Path.Combine(tmp, "dropbox2")));
    }

    [Fact]
    public void GoogleDriveSignsInAndUploadsForEachProfile()
    {
        var server = new Stubs.GoogleDriveServer(Path.Combine(tmp, "drive"));
        Environment.SetEnvironmentVariable("MACMBOX_DRIVE_URL", server.Start());
        try
        {
            string product = Path.Combine(tmp, "home", "Desktop", ConstantsDll.PRODUCTNAMEDIR), store = Path.Combine(tmp, "home", ConstantsDll.PRODUCTROOTDIR, ConstantsDll.PRODUCTNAMEDIR, ConstantsDll.TokFile);
            Stubs.GoogleDriveServer.SignIn(Path.Combine(product, ConstantsDll.CredFile), store, "a@example.com");
            Assert.True(GoogleDriveAPIV3Dll.GetAuth());
            Export("Inbox/a.eml", "Inbox/Sub/b.eml");
            Assert.True(GoogleDriveAPIV3Dll.upload());
            // The code makes the folder of a pass's first file and puts every file of the pass in it.
            Assert.Equal(new[] { "TalsaTix/Backup/Inbox/a.eml=Inbox/a.eml", "TalsaTix/Backup/Inbox/b.eml=Inbox/Sub/b.eml" }, Tree(Path.Combine(tmp, "drive", "a@example.com")));
            Assert.Empty(Tree(ConstantsDll.PathForDropBox));

            // A second profile: the window keeps the first one's token as "PROFILE___NAME" in the store.
            string token = Directory.GetFiles(store).Single(), kept = Path.Combine(store, "a@example.com___" + Path.GetFileName(token));
            File.Move(token, kept);
            Stubs.GoogleDriveServer.SignIn(Path.Combine(product, ConstantsDll.CredFile), store, "b@example.com");
            Assert.True(GoogleDriveAPIV3Dll.GetAuth());
            Assert.True(GoogleDriveAPIV3Dll.upload());
            Assert.Empty(Tree(Path.Combine(tmp, "drive", "b@example.com")));
            Export("Sent/c.eml");
            Assert.True(GoogleDriveAPIV3Dll.upload());
            Assert.Equal(new[] { "TalsaTix/Backup/Sent/c.eml=Sent/c.eml" }, Tree(Path.Combine(tmp, "drive", "b@example.com")));
            Assert.Equal(2, Tree(Path.Combine(tmp, "drive", "a@example.com")).Length);
            Assert.Contains("gdrive-standin|a@example.com", File.ReadAllText(kept));
        }
        finally { server.Stop(); }
    }
}
