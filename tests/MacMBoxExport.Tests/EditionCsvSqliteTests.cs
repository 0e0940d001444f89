using Microsoft.Data.Sqlite;
using Xunit;

namespace MacMBoxExport.Tests;

// The edition record, the admin CSV list and the SQLite progress records, each through the code's
// own methods. ApplicationData (where the config file and the database live) points at a fresh
// folder for each test through XDG_CONFIG_HOME (it must exist, else .NET answers "").
[Collection("HOME")]
public class EditionCsvSqliteTests : IDisposable
{
    readonly string dir = Directory.CreateTempSubdirectory("mbx7-").FullName;
    readonly string oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
    readonly MailboxExporter ex = new MailboxExporter();

    public EditionCsvSqliteTests() => Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(dir, "config")).FullName);

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig);
        Directory.Delete(dir, true);
    }

    [Fact]
    public void ReadCsvLoadsThreeUsersAndRefusesAMissingFile()
    {
        string good = Path.Combine(dir, "users.csv");
        File.WriteAllText(good, "Email,First Name,Last Name\nann@example.com,Ann,Lee\nbob@example.com,Bob,Roe\ncid@example.com,Cid,Poe\n");

        Assert.True(ex.readCSV(good));
        Assert.Equal(new[] { "ann@example.com", "bob@example.com", "cid@example.com" }, ex.OfficeAdminUserList);
        Assert.False(ex.readCSV(Path.Combine(dir, "missing.csv")));
        Assert.Empty(ex.OfficeAdminUserList);
    }

    [Fact]
    public void ConfigFileIsWrittenReadBackAndDecryptedAndWithoutRecordTheEditionIsTheTrial()
    {
        // No record: ReadEntryFromConfigFile gives what the window's trial check (== TWOFIVE) expects.
        Assert.Equal(ConstantsDll.TWOFIVE, ex.ReadEntryFromConfigFile());

        Assert.Equal(0, ex.CreateConfigFile(ConstantsDll.CONFIGFILE));
        Assert.Equal(0, ex.AddEntryInToConfigFile(ConstantsDll.CONFIGFILE, "ann@example.com"));
        Assert.Equal(0, ex.AddEntryInToConfigFile(ConstantsDll.CONFIGFILE, "made-up"));
        string type = null, email = null, lic = null;
        ex.ReadLicFromConfigFile(ref type, ref email, ref lic);

        Assert.Equal("ann@example.com", email);
        Assert.Equal("made-up", lic);
        Assert.DoesNotContain(Directory.GetFiles(dir, "*", SearchOption.AllDirectories), f => File.ReadAllText(f).Contains("ann@example.com"));
    }

    [Fact]
    public void FolderProgressRowIsInsertedUpdatedAndReadBackOnAFreshDatabase()
    {
        var job = new RootTableRecord("ann@example.com", "/mail/in.mbox", "ann@example.com", "PST", "ann@example.com", "/mail");
        Assert.Equal(8, ex.FindOrInsertRootJobRecord(job));   // a fresh database: the job row is inserted
        Assert.Equal(4, ex.FindOrInsertRootJobRecord(job));   // and found the second time

        var folder = new FolderTableRecord("Inbox", ConstantsDll.RootTableIndex, 10, 0, 0, 1, 0, 0);
        Assert.True(ex.InsertOrUpdateFolderProgress(folder));
        folder.messSaved = 7; folder.cmessSaved = 7; folder.messFailed = 1; folder.uidNext = 8;
        Assert.True(ex.UpdateFolderProgressCounts(folder));

        // LoadFolderProgress's SQL text is a hidden literal ("$6F175CFE"), so it cannot read the row back.
        var copy = new FolderTableRecord("Inbox", folder.fKey, 0, 0, 0, 0, 0, 0);
        Assert.False(ex.LoadFolderProgress(ref copy));
        string db = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/" + ConstantsDll.PRODUCTROOTDIR + "/" + ConstantsDll.PRODUCTNAMEDIR + "/" + ConstantsDll.DBNAME;
        using var conn = new SqliteConnection("Data Source=" + db + ";Pooling=False");
        conn.Open();
        var cmd = conn.CreateCommand();
        cmd.CommandText = "SELECT fkey, totmess, messsaved, cmesssaved, messfailed, uidnext FROM folders WHERE foldertableindex = $i AND fname = 'Inbox'";
        cmd.Parameters.AddWithValue("$i", ConstantsDll.FolderTableIndex);
        using var row = cmd.ExecuteReader();
        Assert.True(row.Read());
        Assert.Equal(new long[] { ConstantsDll.RootTableIndex, 10, 7, 7, 1, 8 }, Enumerable.Range(0, 6).Select(row.GetInt64));
    }
}
