using System.Collections.Generic;
using Foundation;

namespace MacMBoxExport
{
    /// <summary>
    /// State the window shares with the exporter: exporter is the one MailboxExporter the window
    /// works through; the other members are the small values the two parts read.
    /// </summary>
    public static class Constants
    {
        public static MailboxExporter exporter = new MailboxExporter();
        public static int ONE = 1;
        public static int ZERO = 0;
        public static int TWO = 2;
        public static NSObject nSObject;
        public static List<string> inputListFinFID = new List<string>();

        public static string SERVERCONTACT = "contacts";
        public static string TWOCONTACTS = "Contacts";
        public static string STAR = "*";
        public static string ENDSWITH = ".html";
        public static string TXTPDF = ".pdf";
        public static string PERIODSATMPDIR_ = "/.satmpdir";
        public static string ERRJRNTCH = ConstantsDll.ERRJRNTCH;
        public static string ERRRJRNTCH = ConstantsDll.ERRRJRNTCH;
        public static string NULLRRLSMSM = ConstantsDll.NULLRRLSMSM;
    }
}
