/*
 * Holds shared text and settings used across the app: SQL against a PREFERENCES table, sign-in
 * parameters, mail protocol command names, file naming pieces, and messages for errors and filter
 * help. Every member is a public static field rather than a const or readonly, so callers read its
 * current value at run time and any code can reassign it. Several messages begin with a space or
 * end mid-sentence so that they can be joined onto other text.
 */
namespace MacMBoxExport {
    public static class ConstantsDll {
        public static string TwentyOne = "18";
        /// <summary>
        /// Names an environment variable rather than a path, so its value must be looked up in the
        /// process environment.
        /// </summary>
        public static string Homedrive = "HOMEPATH";
        /// <summary>
        /// Slash-led relative fragment with the same text as Mpath, while Npath spells the folder
        /// with a backslash separator.
        /// </summary>
        public static string storepath = "/Documents/MboxStore";
        public static string Path = "/Library/Preferences/MboxExport.txt";
        /// <summary>
        /// .NET custom date format: four-digit year, two-digit month and two-digit day with no
        /// separators, so text built from it sorts chronologically as plain strings.
        /// </summary>
        public static string ISO = "yyyyMMdd";
        /// <summary>
        /// The extension text carries no leading dot.
        /// </summary>
        public static string ExtE = "mbx";
        public static string NameE = "Backup_";
        public static string Char = "_";
        /// <summary>
        /// Has no WHERE clause, so executing it removes every row in PREFERENCES.
        /// </summary>
        public static string Delete = "DELETE FROM PREFERENCES";

        /// <summary>
        /// Opens the column list only; column names and a closing parenthesis must be appended
        /// before Insert_into_value.
        /// </summary>
        public static string Insert_into_id = "insert into PREFERENCES (";

        /// <summary>
        /// Brings its own leading space but still needs values and a closing parenthesis, e.g.
        /// "insert into PREFERENCES (" + "ID" + ")" + " values(" + "1" + ")" gives insert into
        /// PREFERENCES (ID) values(1).
        /// </summary>
        public static string Insert_into_value = " values(";

        public static string Tableinfo_id = "PRAGMA table_info(PREFERENCES)";

        /// <summary>
        /// Returns a single row; by SQL rules max over an empty table is NULL rather than zero, so
        /// a reader must handle that case.
        /// </summary>
        public static string Select_max_id = "select max(id) from PREFERENCES";

        /// <summary>
        /// Joined with a number, where_id and a second number, e.g. update_id + "7" + where_id +
        /// "3" gives UPDATE PREFERENCES SET ID=7 WHERE ID=3.
        /// </summary>
        public static string update_id = "UPDATE PREFERENCES SET ID=";

        public static string where_id = " WHERE ID=";

        public static string Cstart = "Begin Export";
        public static string Mstart = "Begin Export of ";
        public static string Mend = " Completed";
        public static string o365 = "Done";
        /// <summary>
        /// Ends with a colon and space so the details can follow directly.
        /// </summary>
        public static string pdfissue1 = "Error in X1 Message: ";

        public static string pdfissue2 =
            " This is probably a html issue with the mail message, no action is required, iText support will continue for next 10 messages";

        /// <summary>
        /// IMAP command names: XLIST is an older extension that also reports special-use folder
        /// flags, while LIST is the standard folder listing.
        /// </summary>
        public static string imap = "IMAP";
        public static string xlist = "XLIST";
        public static string List = "LIST";
        public static string RedirectUri = "http://localhost";
        /// <summary>
        /// Microsoft identity platform authority segment that limits sign-in to work or school
        /// accounts.
        /// </summary>
        public static string Organization = "organizations";
        /// <summary>
        /// The .default scope requests every permission already granted to the app for that
        /// resource instead of naming each one.
        /// </summary>
        public static string Scope = "https://outlook.office.com/.default";
        public static string Npath = "\\MboxStore";
        public static string Mpath = "/Documents/MboxStore";
        public static string NullMessageSubject = "NULLVALUE";
        /// <summary>
        /// INBOX is the one mailbox name IMAP treats case-insensitively, and every IMAP server must
        /// provide it.
        /// </summary>
        public static string InboxFolder = "INBOX";
        public static string Cerr = "(Error writing/opening)";
        public static string After = "after";
        public static string Before = "before";
        public static string Secci = "secci";
        public static string Sechrs = "sechrs";
        public static string O_365 = "O365";
        public static string IMAP_Capability = "Source Provider Capabilities: ";

        public static string gmailex =
            " Possible cause, 2 step verification set up to access Mail Outlook may not be recognized";

        public static string Prefix = "TEMP_";

        public static string Community = "https://github.com/sample-owner/TalsaTix/issues";

        public static string pdfdirect =
            "This option exports a limited subset of emails as html and pdf to the MboxStore folder, mbox export is not supported for this option (yet)";

        public static string onlinemail =
            "This option exports all emails as html and pdf to the MboxStore folder, mbox export is not supported for this option (yet)";

        public static string Gsuite =
            "GSuite does not presently support export through IMAP, please review Google provided support information";

        public static string Gsuite_admin =
            "GSuite admin must enable an option under the security settings to access email through the IMAP protocol";

        public static string TwoSv = "2SV";
        public static string TwoAp = "2 STEP VERIFICATION";

        public static string TwoAps =
            " Google may block this application, go to My Account -- Signin and security -- App password, use this instead";

        public static string DropDelDie = "Sorry we can not read from this account, please try again";
        public static string AError = "AUTHENTICATE failed";

        /// <summary>
        /// Contains a carriage return that breaks the line in the displayed text, and ends with
        /// "using " so that text appended afterward completes the sentence.
        /// </summary>
        public static string AError1 =
            " Please check you username and password is correct, and you are attempting to log into your \r email server using ";

        public static string AError2 = "If issue persists please contact support";
        /// <summary>
        /// These four texts form the body of the filter help alerts on the options tab.
        /// </summary>
        public static string From_HELP = "Only export email in the inbox with a particular from email address";
        public static string Size_HELP = "Only export email in the inbox larger or smaller than size specified";
        public static string Sub_HELP = "Only export email in the inbox with word combination sent in subject line";
        public static string To_HELP = "Only export email in the inbox with word combination sent to is the to field";
        public static string O365_Partner = "o365partner";

        public static string O365_Partner_msg =
            "We do not currently support access to Outlook.com service through IMAP. Please read help file first.";

        public static string Mail_21 = "last21";
        public static string Mail_13 = "last13";
        /// <summary>
        /// The leading space lets it follow another word directly.
        /// </summary>
        public static string Mail_pop = " may not exist on the server";
        public static string Mail_space = " ";
        public static string Mail_del = "/";
        public static string Mail_py = "Py";
        public static string Mail_office = "office365.com";

        public static string Mail_Drop =
            "Dropbox folder may need permissions: Check 3rd-Party app permissions in your Dropbox options (Only share with Team and 3rd-Parties)";

        public static string Outlook_partner =
            "Outlook.com may not support access the way you are trying to get to it, read help file under email support Outlook for details";

        public static string UID_HELP =
            "Server issue detected, will use UID for message validation. Email body attachments still not fully tested";

        public static string DOTNET = "Patch0";

        public static string DOTNET1 =
            "Needs to be installed to export attachments file names. Use the Install button to install";

        public static string FIVE = "Install";
        public static string SIX = "Cancel";

        public static string SEVEN =
            " Update all packages, add -Force to the update command if this version is not compatible";

        public static string FIVE1 = "Install4";
        public static string Free = "Free version";
        public static string FIVE2 = "Free";
        public static string NOFIVE = "Processing is not available in Free version";
        public static string ASC = "asc";
        public static string MODE = "MODE";
        public static string VR = "VR";
        public static string VERSION = "VERSION";
        public static int THIRTEEN = 13;
        public static int ELEVEN = 11;
        public static int TWENTYTWO = 22;
        /// <summary>
        /// Composite format with one placeholder; string.Format(TWELVE, ex) yields ex.ToString(),
        /// which includes the exception type, its message and the stack trace.
        /// </summary>
        public static string TWELVE = "{0}";
    }
}
