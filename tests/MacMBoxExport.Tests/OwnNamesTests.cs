using MacMBoxExport;
using Xunit;

namespace MacMBoxExport.Tests;

// LogDll keeps its files under LocalApplicationData, which on Linux is $HOME/.local/share (an empty
// path when that folder is missing).
[Collection("HOME")]
public class OwnNamesTests
{
    static string ProductFolder()
    {
        string home = Path.Combine(Path.GetTempPath(), "home-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("HOME", home);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
        Directory.CreateDirectory(Path.Combine(home, ".local", "share"));
        return Path.Combine(home, ".local", "share", ConstantsDll.PRODUCTROOTDIR, ConstantsDll.PRODUCTNAMEDIR);
    }

    [Fact]
    public void InfoFileEntriesAreStoredEncryptedAndReadBack()
    {
        string folder = ProductFolder();
        Assert.Equal(ConstantsDll.NOERROR, LogDll.CreateInfoFile());
        LogDll.AddEntryToInfoFile("Inbox/Old", 2);
        LogDll.AddEntryToInfoFile("Sent", 7);
        // A folder whose name the stored "Inbox/Old" contains gets its own entry; updating "Sent" keeps the entries after it.
        LogDll.AddEntryToInfoFile("Inbox", 5);
        LogDll.AddEntryToInfoFile("Sent", 9);
        Assert.DoesNotContain("Inbox", File.ReadAllText(Path.Combine(folder, ConstantsDll.Info_File)));

        int last = 0; bool found = false;
        LogDll.FindEntryInInfoFile("Sent", ref last, ref found);
        Assert.True(found);
        Assert.Equal(9, last);

        LogDll.RemoveEntryFromInfoFile("Inbox");
        var data = new List<string>();
        LogDll.ReadEntryFromInfoFile(ref data);
        Assert.Equal(new[] { "Inbox/Old<<>>2", "Sent<<>>9" }, data);
    }

    [Fact]
    public void LogLinesGoToTheLogAndErrorLogFiles()
    {
        string folder = ProductFolder();
        Directory.CreateDirectory(folder);
        Assert.True(LogDll.WriteLog("folder Inbox: 3 saved"));
        Assert.True(LogDll.WriteErrorLog("cannot open Sent"));
        Assert.Contains("folder Inbox: 3 saved", File.ReadAllText(Path.Combine(folder, "Log.txt")));
        Assert.Contains("---cannot open Sent", File.ReadAllText(Path.Combine(folder, ConstantsDll.PRODUCTNAMEDIR + "_ERROR_Log.txt")));
    }
}
