// Stand-in for Aspose.Email.Storage.Pst's PersonalStorage, FolderInfo and FileFormatVersion (paid,
// not to be had). No served package writes Outlook data files, so the file named to Create is NOT
// an Outlook PST: it is a plain UTF-8 text file that keeps the store name, the folder tree and the
// items it is given, one record a line, tab-separated, written as each call is made:
//   PST-STAND-IN 1
//   S <store display name, URL-escaped>
//   F <folder id> <parent id> <name, URL-escaped> <container class>     (the root folder is id 0)
//   M <folder id> <eml|vcf|ics> <MapiMessageFlags as a number> <item as base64>
// Messages are kept as EML, contacts as vCard, calendar items as iCalendar. PersonalStorage.FromFile
// reads such a file back (RootFolder, GetSubFolders, GetSubFolder, ContentCount, EnumerateMapiMessages).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Email.Mapi;

namespace Aspose.Email.Storage.Pst
{
    public enum FileFormatVersion { Ansi, Unicode }

    public class MessageStore
    {
        readonly PersonalStorage pst;
        internal MessageStore(PersonalStorage pst) { this.pst = pst; }
        public string DisplayName { get; internal set; } = "";
        public void ChangeDisplayName(string displayName)
        {
            DisplayName = displayName;
            pst.Write("S", Uri.EscapeDataString(displayName ?? ""));
        }
    }

    public class PersonalStorage : IDisposable
    {
        StreamWriter w;
        int nextId = 1;
        internal PersonalStorage() { Store = new MessageStore(this); RootFolder = new FolderInfo(this, 0, "", ContainerClass.Note); }

        public MessageStore Store { get; }
        public FolderInfo RootFolder { get; }

        public static PersonalStorage Create(string fileName, FileFormatVersion version)
        {
            var p = new PersonalStorage();
            p.w = new StreamWriter(new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            p.w.WriteLine("PST-STAND-IN\t1");
            return p;
        }

        internal void Write(params string[] fields)
        {
            if (w == null) throw new InvalidOperationException("The storage is open for reading only.");
            w.WriteLine(string.Join("\t", fields));
        }

        internal FolderInfo NewFolder(FolderInfo parent, string name, string cls)
        {
            var f = new FolderInfo(this, nextId++, name, cls ?? ContainerClass.Note);
            Write("F", f.Id.ToString(), parent.Id.ToString(), Uri.EscapeDataString(name), f.ContainerClass);
            return f;
        }

        public static PersonalStorage FromFile(string fileName)
        {
            var p = new PersonalStorage();
            var byId = new Dictionary<int, FolderInfo> { [0] = p.RootFolder };
            using var r = new StreamReader(new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
            if (r.ReadLine() != "PST-STAND-IN\t1") throw new InvalidDataException("Not a PST stand-in file: " + fileName);
            for (string line; (line = r.ReadLine()) != null;)
            {
                var f = line.Split('\t');
                if (f[0] == "S") p.Store.DisplayName = Uri.UnescapeDataString(f[1]);
                else if (f[0] == "F")
                {
                    var sub = new FolderInfo(p, int.Parse(f[1]), Uri.UnescapeDataString(f[3]), f[4]);
                    byId[sub.Id] = sub;
                    byId[int.Parse(f[2])].Subs.Add(sub);
                }
                else if (f[0] == "M") byId[int.Parse(f[1])].Items.Add((f[2], (MapiMessageFlags)int.Parse(f[3]), Convert.FromBase64String(f[4])));
            }
            return p;
        }

        public void Dispose()
        {
            w?.Dispose();
            w = null;
        }
    }

    public class FolderInfo
    {
        readonly PersonalStorage pst;
        internal readonly int Id;
        internal readonly List<FolderInfo> Subs = new List<FolderInfo>();
        internal readonly List<(string kind, MapiMessageFlags flags, byte[] data)> Items = new List<(string, MapiMessageFlags, byte[])>();

        internal FolderInfo(PersonalStorage pst, int id, string name, string cls)
        {
            this.pst = pst; Id = id; DisplayName = name; ContainerClass = cls;
        }

        public string DisplayName { get; }
        public string ContainerClass { get; }
        public int ContentCount => Items.Count;

        public FolderInfo GetSubFolder(string name) => Subs.FirstOrDefault(s => string.Equals(s.DisplayName, name, StringComparison.OrdinalIgnoreCase));
        public List<FolderInfo> GetSubFolders() => Subs.ToList();

        public FolderInfo AddSubFolder(string name) => AddSubFolder(name, null);
        public FolderInfo AddSubFolder(string name, string containerClass)
        {
            var f = pst.NewFolder(this, name, containerClass);
            Subs.Add(f);
            return f;
        }

        public string AddMessage(MapiMessage message) => Add("eml", message.Flags, message.ToMailMessage(null).ToEml());

        public string AddMapiMessageItem(IMapiMessageItem item)
        {
            var ms = new MemoryStream();
            switch (item)
            {
                case MapiMessage m: return AddMessage(m);
                case MapiContact c: c.Save(ms, ContactSaveFormat.VCard); return Add("vcf", 0, ms.ToArray());
                case MapiCalendar k: k.Save(ms, Calendar.AppointmentSaveFormat.Ics); return Add("ics", 0, ms.ToArray());
                default: throw new NotSupportedException("The stand-in keeps messages, contacts and calendar items only.");
            }
        }

        string Add(string kind, MapiMessageFlags flags, byte[] data)
        {
            pst.Write("M", Id.ToString(), kind, ((int)flags).ToString(), Convert.ToBase64String(data));
            Items.Add((kind, flags, null));
            return Id + ":" + Items.Count;
        }

        public IEnumerable<MapiMessage> EnumerateMapiMessages()
        {
            foreach (var (kind, flags, data) in Items.Where(i => i.kind == "eml"))
            {
                var m = MapiMessage.Load(new MemoryStream(data));
                m.SetMessageFlags(flags);
                yield return m;
            }
        }
    }
}
