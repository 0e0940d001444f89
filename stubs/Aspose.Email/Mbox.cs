// Stand-in for Aspose.Email.Storage.Mbox's MboxStorageWriter and MboxrdStorageWriter (paid, not to
// be had): each WriteMessage appends one message as "From <sender> <asctime date>", the EML with
// LF line ends, and a blank line. MboxStorageWriter quotes body lines starting "From " (mboxo);
// MboxrdStorageWriter quotes every line matching ">*From " (mboxrd). leaveOpen keeps the stream.
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Aspose.Email.Storage.Mbox
{
    public class MboxStorageWriter : IDisposable
    {
        readonly Stream stream;
        readonly bool leaveOpen;

        public MboxStorageWriter(Stream stream, bool leaveOpen)
        {
            this.stream = stream; this.leaveOpen = leaveOpen;
        }

        protected virtual bool Quote(byte[] b, int start)
        {
            return Starts(b, start);
        }

        protected static bool Starts(byte[] b, int i) =>
            i + 5 <= b.Length && b[i] == 'F' && b[i + 1] == 'r' && b[i + 2] == 'o' && b[i + 3] == 'm' && b[i + 4] == ' ';

        public void WriteMessage(MailMessage message)
        {
            var d = message.Date == default ? DateTime.UtcNow : message.Date;
            var from = "From " + (message.From?.Address ?? "MAILER-DAEMON") + " " +
                d.ToString("ddd MMM ", CultureInfo.InvariantCulture) + d.Day.ToString().PadLeft(2) + d.ToString(" HH:mm:ss yyyy", CultureInfo.InvariantCulture) + "\n";
            stream.Write(Encoding.ASCII.GetBytes(from));
            var b = message.ToEml(true);
            for (int i = 0; i < b.Length;)
            {
                int end = Array.IndexOf(b, (byte)'\n', i);
                end = end < 0 ? b.Length : end + 1;
                if (Quote(b, i)) stream.WriteByte((byte)'>');
                stream.Write(b, i, end - i);
                i = end;
            }
            if (b.Length > 0 && b[b.Length - 1] != '\n') stream.WriteByte((byte)'\n');
            stream.WriteByte((byte)'\n');
            stream.Flush();
        }

        public void Dispose()
        {
            if (!leaveOpen) stream.Dispose();
        }
    }

    public class MboxrdStorageWriter : MboxStorageWriter
    {
        public MboxrdStorageWriter(Stream stream, bool leaveOpen) : base(stream, leaveOpen) { }

        protected override bool Quote(byte[] b, int start)
        {
            while (start < b.Length && b[start] == '>') start++;
            return Starts(b, start);
        }
    }
}
