/*
 * Holds shared text and settings used across the app: SQL against a PREFERENCES table, sign-in
 * parameters, mail protocol command names, file naming pieces, and messages for errors and filter
 * help. Every member is a public static field rather than a const or readonly, so callers read its
 * current value at run time and any code can reassign it. Several messages begin with a space or
 * end mid-sentence so that they can be joined onto other text.
 */
using System.Collections.Generic;

namespace MacMBoxExport {
    public static partial class ConstantsDll {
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
        /// <summary>
        /// Because the class has a member named Path, an unqualified Path inside ConstantsDll means
        /// this string, not System.IO.Path. The leading slash makes the text rooted on macOS, so
        /// System.IO.Path.Combine(home, Path) would return this fragment alone; it has to be joined
        /// onto the home folder by plain concatenation.
        /// </summary>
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
        /// <summary>
        /// Ends in an underscore so a suffix can follow directly. NameE + a date formatted with ISO
        /// + "." + ExtE gives "Backup_", then eight digits, then ".mbx". The dot must be added by
        /// the caller because ExtE carries none.
        /// </summary>
        public static string NameE = "Backup_";
        /// <summary>
        /// Same single character as UNDERSCORE. It is the separator that also ends NameE and
        /// Prefix.
        /// </summary>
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

        /// <summary>
        /// The leading space keeps WHERE apart from the number before it. Without it, update_id +
        /// "7" + "WHERE ID=3" would read SET ID=7WHERE ID=3 and fail to parse.
        /// </summary>
        public static string where_id = " WHERE ID=";

        /// <summary>
        /// Cstart stands alone, while Mstart ends with a space so a name can follow. Mstart +
        /// "INBOX" + Mend gives "Begin Export of INBOX Completed", because Mend brings its own
        /// leading space.
        /// </summary>
        public static string Cstart = "Begin Export";
        public static string Mstart = "Begin Export of ";
        public static string Mend = " Completed";
        /// <summary>
        /// Holds "Done" despite its name. o365 and O_365 are separate members because C# names are
        /// case-sensitive.
        /// </summary>
        public static string o365 = "Done";
        /// <summary>
        /// Ends with a colon and space so the details can follow directly.
        /// </summary>
        public static string pdfissue1 = "Error in X1 Message: ";

        /// <summary>
        /// Starts with a space so it can follow pdfissue1 and the error details in one line:
        /// pdfissue1 + details + pdfissue2.
        /// </summary>
        public static string pdfissue2 =
            " This is probably a html issue with the mail message, no action is required, iText support will continue for next 10 messages";

        /// <summary>
        /// IMAP command names: XLIST is an older extension that also reports special-use folder
        /// flags, while LIST is the standard folder listing.
        /// </summary>
        public static string imap = "IMAP";
        public static string xlist = "XLIST";
        public static string List = "LIST";
        /// <summary>
        /// Loopback redirect with no port, so the sign-in reply comes back to a listener on this
        /// machine. SEVENTEEN holds the same text, while LoopbackHost names a fixed port.
        /// </summary>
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
        /// <summary>
        /// On macOS a backslash is an ordinary file-name character, not a separator. Joining Npath
        /// onto a folder there therefore yields one entry whose name starts with a backslash. Mpath
        /// and storepath use forward slashes under the Documents folder.
        /// </summary>
        public static string Npath = "\\MboxStore";
        public static string Mpath = "/Documents/MboxStore";
        /// <summary>
        /// Marker text for a missing subject. Because it is plain text, a message whose real
        /// subject is exactly NULLVALUE cannot be told apart from one with no subject.
        /// </summary>
        public static string NullMessageSubject = "NULLVALUE";
        /// <summary>
        /// INBOX is the one mailbox name IMAP treats case-insensitively, and every IMAP server must
        /// provide it.
        /// </summary>
        public static string InboxFolder = "INBOX";
        /// <summary>
        /// Parenthesized and without a leading space, so a caller adds the space when appending it
        /// after a file or folder name.
        /// </summary>
        public static string Cerr = "(Error writing/opening)";
        /// <summary>
        /// After and Before are lowercase. String equality and Contains compare ordinally by
        /// default, so "After" typed with a capital would not match.
        /// </summary>
        public static string After = "after";
        public static string Before = "before";
        public static string Secci = "secci";
        public static string Sechrs = "sechrs";
        public static string O_365 = "O365";
        /// <summary>
        /// Ends with a colon and a space so the server's capability list can be appended directly.
        /// </summary>
        public static string IMAP_Capability = "Source Provider Capabilities: ";

        /// <summary>
        /// The leading space lets it follow the server's error text as a second sentence.
        /// </summary>
        public static string gmailex =
            " Possible cause, 2 step verification set up to access Mail Outlook may not be recognized";

        /// <summary>
        /// Prefix for names. Prefix + "Inbox" gives TEMP_Inbox, and a StartsWith(Prefix) test picks
        /// such names out again.
        /// </summary>
        public static string Prefix = "TEMP_";

        /// <summary>
        /// Same text as SUPPORTURL: the issues page of the repository that HELPURL names.
        /// </summary>
        public static string Community = "https://github.com/sample-owner/TalsaTix/issues";

        /// <summary>
        /// Differs from onlinemail only in saying a limited subset rather than all emails. Both
        /// describe html and pdf output to the MboxStore folder.
        /// </summary>
        public static string pdfdirect =
            "This option exports a limited subset of emails as html and pdf to the MboxStore folder, mbox export is not supported for this option (yet)";

        public static string onlinemail =
            "This option exports all emails as html and pdf to the MboxStore folder, mbox export is not supported for this option (yet)";

        public static string Gsuite =
            "GSuite does not presently support export through IMAP, please review Google provided support information";

        public static string Gsuite_admin =
            "GSuite admin must enable an option under the security settings to access email through the IMAP protocol";

        /// <summary>
        /// Short and long uppercase spellings of the same phrase. Contains is case-sensitive, so
        /// text must be uppercased before testing, and a check has to try both fields to catch
        /// either spelling.
        /// </summary>
        public static string TwoSv = "2SV";
        public static string TwoAp = "2 STEP VERIFICATION";

        /// <summary>
        /// Leading space so it can follow a sentence that contains TwoSv or TwoAp text.
        /// </summary>
        public static string TwoAps =
            " Google may block this application, go to My Account -- Signin and security -- App password, use this instead";

        public static string DropDelDie = "Sorry we can not read from this account, please try again";
        /// <summary>
        /// AUTHENTICATE is the IMAP command for SASL sign-in. Matching this text with Contains
        /// needs the exact capitalization shown.
        /// </summary>
        public static string AError = "AUTHENTICATE failed";

        /// <summary>
        /// Contains a carriage return that breaks the line in the displayed text, and ends with
        /// "using " so that text appended afterward completes the sentence.
        /// </summary>
        public static string AError1 =
            " Please check you username and password is correct, and you are attempting to log into your \r email server using ";

        /// <summary>
        /// Has no leading space and no closing period, so a caller joining it after other text
        /// supplies its own separator.
        /// </summary>
        public static string AError2 = "If issue persists please contact support";
        /// <summary>
        /// These four texts form the body of the filter help alerts on the options tab.
        /// </summary>
        public static string From_HELP = "Only export email in the inbox with a particular from email address";
        public static string Size_HELP = "Only export email in the inbox larger or smaller than size specified";
        public static string Sub_HELP = "Only export email in the inbox with word combination sent in subject line";
        public static string To_HELP = "Only export email in the inbox with word combination sent to is the to field";
        /// <summary>
        /// Lowercase token. Under ordinal comparison it is a different string from O_365 ("O365")
        /// and from o365.
        /// </summary>
        public static string O365_Partner = "o365partner";

        public static string O365_Partner_msg =
            "We do not currently support access to Outlook.com service through IMAP. Please read help file first.";

        public static string Mail_21 = "last21";
        public static string Mail_13 = "last13";
        /// <summary>
        /// The leading space lets it follow another word directly.
        /// </summary>
        public static string Mail_pop = " may not exist on the server";
        /// <summary>
        /// Mail_space, Mail_del and SLASH are one-character separators. Mail_del has the same text
        /// as SLASH and THREEONE, so any of the three gives the same path joins.
        /// </summary>
        public static string Mail_space = " ";
        public static string Mail_del = "/";
        public static string Mail_py = "Py";
        /// <summary>
        /// Has no leading "@" or dot, unlike the provider _ID fields. An EndsWith test with it
        /// therefore accepts any domain ending in these letters, not only the bare domain.
        /// </summary>
        public static string Mail_office = "office365.com";

        public static string Mail_Drop =
            "Dropbox folder may need permissions: Check 3rd-Party app permissions in your Dropbox options (Only share with Team and 3rd-Parties)";

        public static string Outlook_partner =
            "Outlook.com may not support access the way you are trying to get to it, read help file under email support Outlook for details";

        public static string UID_HELP =
            "Server issue detected, will use UID for message validation. Email body attachments still not fully tested";

        public static string DOTNET = "Patch0";

        /// <summary>
        /// Reads as a continuation of DOTNET. DOTNET + " " + DOTNET1 gives "Patch0 Needs to be
        /// installed...", with the space supplied by the caller.
        /// </summary>
        public static string DOTNET1 =
            "Needs to be installed to export attachments file names. Use the Install button to install";

        /// <summary>
        /// FIVE and SIX are button titles. FIVE1 differs from FIVE by a trailing 4, so an equality
        /// test with one never matches the other.
        /// </summary>
        public static string FIVE = "Install";
        public static string SIX = "Cancel";

        /// <summary>
        /// Leading space so it can follow another sentence directly.
        /// </summary>
        public static string SEVEN =
            " Update all packages, add -Force to the update command if this version is not compatible";

        public static string FIVE1 = "Install4";
        /// <summary>
        /// Free is "Free version" while FIVE2 is "Free". An equality test with FIVE2 fails on "Free
        /// version", but Contains(FIVE2) matches both.
        /// </summary>
        public static string Free = "Free version";
        public static string FIVE2 = "Free";
        public static string NOFIVE = "Processing is not available in Free version";
        /// <summary>
        /// SQL keywords are case-insensitive, so lowercase "asc" works in ORDER BY just as ASC
        /// does.
        /// </summary>
        public static string ASC = "asc";
        public static string MODE = "MODE";
        public static string VR = "VR";
        public static string VERSION = "VERSION";
        /// <summary>
        /// These ints are static fields, not const. They cannot be switch case labels or attribute
        /// arguments, and they keep whatever value code last assigned.
        /// </summary>
        public static int THIRTEEN = 13;
        public static int ELEVEN = 11;
        public static int TWENTYTWO = 22;
        /// <summary>
        /// Composite format with one placeholder; string.Format(ERROR_FORMAT, ex) yields ex.ToString(),
        /// which includes the exception type, its message and the stack trace.
        /// </summary>
        public static string ERROR_FORMAT = "{0}";

        // Sources and destinations: source-list labels (selectedSource) and Tab2Combo destination titles
        public static string FO = "Office 365";
        public static string UO = "Outlook";
        public static string MH = "Hotmail";
        public static string SMI = "IMAP Server";
        public static string NINETEEN = "Exchange Server";
        public static string TWENTY = "Hosted Exchange Server";
        public static string SP = "PST";
        public static string MLO = "OLM";
        public static string SC = "CSV";
        public static string BM = "MBOX";
        public static string BT = "Thunderbird";
        public static string MI = "IMAP";
        public static string MG = "Gmail";
        public static string SG = "G Suite";
        public static string AY = "Yahoo";
        public static string ER = "Rediffmail";
        /// <summary>
        /// Same text as FO. With ordinal equality either field matches the same label, so changing
        /// one without the other splits them.
        /// </summary>
        public static string FOS = "Office 365";
        public static string TENEIGHTEEN = "Dropbox";
        public static string TENSEVENTEEN = "Google Drive";
        public static string TENTWENTY = "Authenticate";
        public static string TENTWOTWO = "PDF";
        public static string TENTWOTHREE = "PDF/A";
        public static string TENTWOFOUR = "Remove Attachments";
        public static string ONEONEONE = "Extract Attachments";
        public static string TENTWOFIVE = "Extract Email Addresses";
        public static string ONEONEFIVE = "";
        // The trial's product type: neither "2" (Standard) nor "3" (Pro); trial caps apply when strProductType equals it.
        public static string TWOFIVE = "";

        // IMAP providers: source-list label, IMAP host and the domain appended to an address without "@"
        public static string IMAP_PORT = "993";
        /// <summary>
        /// Port 143 is the plain IMAP port, upgraded with STARTTLS if at all, whereas IMAP_PORT's
        /// 993 uses TLS from the first byte. The ports are strings, so a socket call needs
        /// int.Parse first.
        /// </summary>
        public static string IMAP_PORT_EARTHLINK = "143";
        // Proton Mail Bridge listens on the local machine.
        public static string IMAP_PORT_PROTON = "1143";
        /// <summary>
        /// A literal IPv4 loopback address, so no name lookup takes place. Paired with
        /// IMAP_PORT_PROTON, the connection stays on this machine.
        /// </summary>
        public static string PROTON_HOST = "127.0.0.1";
        public static string PROTON_ID = "@proton.me";
        /// <summary>
        /// For an address whose text after "@" is example.com, CONSTANT_02 + "example.com" gives
        /// imap.example.com. The trailing dot supplies the separator.
        /// </summary>
        public static string CONSTANT_02 = "imap.";
        // The DOMAIN labels are the sources whose host is "imap." plus the address's domain.
        public static string DOMAIN = "BlueHost";
        public static string DOMAIN_2 = "HostGator";
        public static string DOMAIN_3 = "HostMonster";
        public static string DOMAIN_4 = "DreamHost";
        public static string DOMAIN_5 = "SiteGround";
        public static string DOMAIN_6 = "IceWarp Cloud";
        public static string DOMAIN_7 = "Roundcube Webmail";
        public static string DOMAIN_8 = "SquirrelMail Webmail";
        public static string DOMAIN_9 = "Zimbra Cloud";
        public static string DOMAIN_10 = "Axigen";
        public static string DOMAIN_11 = "SmarterMail";
        public static string DOMAIN_12 = "Network Solutions";
        public static string DOMAIN_13 = "";
        /// <summary>
        /// Same text as SMI, so either field matches the generic IMAP server label.
        /// </summary>
        public static string png = "IMAP Server";
        public static string GMAIL = "";
        public static string BatchModel = "";
        public static string BATCHMODE = "";
        public static string BATCHMODE_2 = "";
        public static string BatchModeHost = "";
        public static string BatchModePort = "";
        public static string BatchModeHostDest = "";
        public static string BatchModePortDest = "";
        /// <summary>
        /// Each provider group pairs a display label, a _HOST and, for most, an _ID domain that
        /// begins with "@" so it can follow a bare user name. The host's domain need not match the
        /// _ID domain, as WANADOO and TELSTRA show.
        /// </summary>
        public static string ONEAND1_NAME = "1&1";
        public static string ONEAND1_HOST = "imap.1and1.com";
        public static string ONEAND1_ID = "@1and1.com";
        public static string ONE26 = "126";
        public static string ONE26_HOST = "imap.126.com";
        public static string ONE26_ID = "@126.com";
        public static string ONE63 = "163";
        public static string ONE63_HOST = "imap.163.com";
        public static string ONE63_ID = "@163.com";
        public static string AIM = "AIM";
        public static string AIM_HOST = "imap.aim.com";
        public static string AIM_ID = "@aim.com";
        public static string AMAZON = "Amazon WorkMail";
        public static string AMAZON_HOST = "imap.mail.us-east-1.awsapps.com";
        public static string Aol = "AOL";
        public static string AOL_HOST = "imap.aol.com";
        public static string AOL_ID = "@aol.com";
        public static string ARCOR = "Arcor";
        public static string ARCOR_HOST = "imap.arcor.de";
        public static string ARCOR_ID = "@arcor.de";
        public static string ARUBA = "Aruba";
        /// <summary>
        /// ARUBA_HOST and SWISSCOM_HOST begin with "imaps." rather than "imap.". They cannot be
        /// built from CONSTANT_02 plus the address's domain, so they are listed explicitly.
        /// </summary>
        public static string ARUBA_HOST = "imaps.aruba.it";
        public static string ARUBA_ID = "@aruba.it";
        public static string ATNT = "AT&T";
        public static string ATNT_HOST = "imap.mail.att.net";
        public static string ATNT_ID = "@att.net";
        public static string BOL = "BOL";
        public static string BOL_HOST = "imap.bol.com.br";
        public static string BOL_ID = "@bol.com.br";
        public static string BTMAIL = "BT Mail";
        public static string BTMAIL_HOST = "mail.btinternet.com";
        public static string BTMAIL_ID = "@btinternet.com";
        public static string BTOPENWORLDMAIL = "BT Openworld";
        public static string BTOPENWORLDMAIL_HOST = "mail.btopenworld.com";
        public static string BTOPENWORLDMAIL_ID = "@btopenworld.com";
        public static string CENTURY = "CenturyLink";
        public static string CENTURY_HOST = "mail.centurylink.net";
        public static string CENTURY_ID = "@centurylink.net";
        public static string charter = "Charter";
        /// <summary>
        /// CHARTER_HOST starts with "mobile.", another host that the "imap." rule would not
        /// produce.
        /// </summary>
        public static string CHARTER_HOST = "mobile.charter.net";
        public static string CHARTER_ID = "@charter.net";
        public static string comcast = "Comcast";
        public static string COMCAST_HOST = "imap.comcast.net";
        public static string COMCAST_ID = "@comcast.net";
        public static string COX = "Cox";
        public static string COX_HOST = "imap.cox.net";
        public static string COX_ID = "@cox.net";
        public static string Earthlink_2_1 = "EarthLink";
        public static string EARTHLINK_HOST = "imap.earthlink.net";
        public static string FASTMAIL_2 = "FastMail";
        public static string FASTMAIL_HOST = "imap.fastmail.com";
        public static string FASTMAIL_ID = "@fastmail.com";
        public static string FAST_WEBNET = "Fastweb";
        public static string FAST_WEBNET_HOST = "imap.fastwebnet.it";
        public static string FAST_WEBNET_ID = "@fastwebnet.it";
        public static string IBMV = "IBM Verse";
        public static string IBMV_HOST = "imap.notes.na.collabserv.com";
        public static string ICLOUD = "iCloud";
        public static string ICLOUD_HOST = "imap.mail.me.com";
        public static string ICLOUD_ID = "@icloud.com";
        /// <summary>
        /// GMAIL_NAME holds the same text as SG, while Gmail has the same text as MG.
        /// </summary>
        public static string GMAIL_NAME = "G Suite";
        public static string Gmail = "Gmail";
        public static string GMAIL_HOST = "imap.gmail.com";
        public static string GMAIL_ID = "@gmail.com";
        public static string GMX = "GMX";
        public static string GMX_HOST = "imap.gmx.com";
        public static string GMX_ID = "@gmx.com";
        public static string GoDaddy = "GoDaddy";
        public static string GODADDY_HOST = "imap.secureserver.net";
        public static string HOTMAIL_ID = "@hotmail.com";
        /// <summary>
        /// HOTMAIL_ID and OUTLOOK_ID sit beside this one host. Since "outlook.office365.com" ends
        /// with Mail_office, an EndsWith(Mail_office) test on it is true.
        /// </summary>
        public static string OUTLOOK_HOST = "outlook.office365.com";
        public static string OUTLOOK_ID = "@outlook.com";
        public static string kpn = "KPN";
        public static string KPN_HOST = "imap.kpnmail.nl";
        public static string KPN_ID = "@kpnmail.nl";
        public static string LIBERO = "Libero";
        public static string LIBERO_HOST = "imapmail.libero.it";
        public static string LIBERO_ID = "@libero.it";
        public static string LYCOS = "Lycos";
        public static string LYCOS_HOST = "imap.lycos.com";
        public static string LYCOS_ID = "@lycos.com";
        public static string MAILRU = "Mail.ru";
        public static string MAILRU_HOST = "imap.mail.ru";
        public static string MAILRU_ID = "@mail.ru";
        public static string MAIL2WORLD = "Mail2World";
        public static string MAIL2WORLD_HOST = "imap.mail2world.com";
        public static string MAIL2WORLD_ID = "@mail2world.com";
        public static string MWEB = "MWEB";
        public static string MWEB_HOST = "imap.mweb.co.za";
        public static string MWEB_ID = "@mweb.co.za";
        public static string NAMECHEAP = "NameCheap";
        public static string NAMECHEAP_HOST = "mail.privateemail.com";
        public static string NAVER = "Naver";
        public static string NAVER_HOST = "imap.naver.com";
        public static string NAVER_ID = "@naver.com";
        public static string O2PL = "O2";
        public static string O2PL_HOST = "poczta.o2.pl";
        public static string O2PL_ID = "@o2.pl";
        public static string QQCOM = "QQ";
        /// <summary>
        /// QQCOM and QQCOM_22 are two labels standing beside one host and one _ID.
        /// </summary>
        public static string QQCOM_22 = "QQ Mail";
        public static string QQCOM_HOST = "imap.qq.com";
        public static string QQCOM_ID = "@qq.com";
        public static string rackspace = "Rackspace";
        public static string RACKSPACE_HOST = "secure.emailsrvr.com";
        public static string RACKSPACE_ID = "";
        public static string REDIFF = "Rediffmail";
        public static string REDIFF_HOST = "imap.rediffmail.com";
        public static string REDIFF_ID = "@rediffmail.com";
        public static string SAPO = "Sapo";
        public static string SAPO_HOST = "imap.sapo.pt";
        public static string SAPO_ID = "@sapo.pt";
        public static string SHAW = "Shaw";
        public static string SHAW_HOST = "imap.shaw.ca";
        public static string SHAW_ID = "@shaw.ca";
        public static string SKY = "Sky";
        public static string SKY_HOST = "imap.tools.sky.com";
        public static string SKY_ID = "@sky.com";
        public static string Stofa_name = "Stofa";
        public static string STOFA_HOST = "imap.stofanet.dk";
        public static string STOFA_ID = "@stofanet.dk";
        public static string SWISSCOM = "Swisscom";
        public static string SWISSCOM_HOST = "imaps.bluewin.ch";
        public static string SWISSCOM_ID = "@bluewin.ch";
        public static string TALK21 = "Talk21";
        /// <summary>
        /// Same host as BTMAIL_HOST, so two labels lead to one server while their _ID domains
        /// differ.
        /// </summary>
        public static string TALK21_HOST = "mail.btinternet.com";
        public static string TALK21_ID = "@talk21.com";
        public static string telenet = "Telenet";
        public static string TELENET_HOST = "imap.telenet.be";
        public static string TELENET_ID = "@telenet.be";
        public static string TELSTRA = "Telstra";
        public static string TELSTRA_HOST = "imap.telstra.com";
        /// <summary>
        /// TELSTRA_ID's domain differs from the host's domain, so the address suffix alone does not
        /// reveal the host.
        /// </summary>
        public static string TELSTRA_ID = "@bigpond.com";
        public static string TELUS = "Telus";
        public static string TELUS_HOST = "imap.telus.net";
        public static string TELUS_ID = "@telus.net";
        public static string tiscali = "Tiscali";
        public static string TISCALI_HOST = "imap.tiscali.it";
        public static string TISCALI_ID = "@tiscali.it";
        public static string T_Online = "T-Online";
        public static string T_ONLINE_HOST = "secureimap.t-online.de";
        public static string T_ONLINE_ID = "@t-online.de";
        /// <summary>
        /// VAOL_ID and VYAHOO_ID hold the same domain, so an address suffix cannot choose between
        /// them; only the label can. Their hosts equal AOL_HOST and YAHOO_HOST.
        /// </summary>
        public static string VAOL = "Verizon (AOL)";
        public static string VAOL_HOST = "imap.aol.com";
        public static string VAOL_ID = "@verizon.net";
        public static string VYAHOO = "Verizon (Yahoo)";
        public static string VYAHOO_HOST = "imap.mail.yahoo.com";
        public static string VYAHOO_ID = "@verizon.net";
        public static string VIDEOTRON = "Videotron";
        public static string VIDEOTRON_HOST = "imap.videotron.ca";
        public static string VIDEOTRON_ID = "@videotron.ca";
        public static string VIRGIN = "Virgin Media";
        public static string VIRGIN_HOST = "imap.virginmedia.com";
        public static string VIRGIN_ID = "@virginmedia.com";
        public static string WANADOO = "Wanadoo";
        public static string WANADOO_HOST = "imap.orange.fr";
        public static string WANADOO_ID = "@wanadoo.fr";
        public static string WEB_DE = "Web.de";
        public static string WEB_DE_HOST = "imap.web.de";
        public static string WEB_DE_ID = "@web.de";
        public static string WINDSTREAM = "Windstream";
        public static string WINDSTREAM_HOST = "imap.windstream.net";
        public static string WINDSTREAM_ID = "@windstream.net";
        /// <summary>
        /// Yahoo and YAHOO are separate fields that differ only in case, and they hold different
        /// texts.
        /// </summary>
        public static string Yahoo = "Yahoo Mail";
        public static string YAHOO = "Yahoo Small Business Mail";
        public static string YAHOO_HOST = "imap.mail.yahoo.com";
        public static string YAHOO_ID = "@yahoo.com";
        public static string YANDEX = "Yandex";
        public static string YANDEX_HOST = "imap.yandex.com";
        public static string YANDEX_ID = "@yandex.com";
        public static string YEAH = "Yeah";
        public static string YEAH_HOST = "imap.yeah.net";
        public static string YEAH_ID = "@yeah.net";
        public static string ZOHO = "Zoho Mail";
        public static string ZOHO_HOST = "imap.zoho.com";
        public static string ZOHO_ID = "@zoho.com";

        // Help links
        public static string GMAIL_HELP_LINK = "https://support.google.com/mail/answer/7126229";
        public static string AOL_HELP_LINK = "https://help.aol.com/articles/how-do-i-use-other-email-applications-to-send-and-receive-my-aol-mail";
        public static string YAHOO_HELP_LINK = "https://help.yahoo.com/kb/SLN4075.html";
        public static string PROTON_HELP_LINK = "https://proton.me/mail/bridge";
        public static string YANDEX_HELP_LINK = "https://yandex.com/support/mail/mail-clients/others.html";
        public static string GMX_HELP_LINK = "https://support.gmx.com/pop-imap/imap/index.html";
        // The product's own pages: the repository that Community names.
        public static string HELPURL = "https://github.com/sample-owner/TalsaTix";
        /// <summary>
        /// IMAPHELPURL, IMAPHELPURL_NEW, ADMIN_HELP, ADMIN_CSV_HELP and BUYURL all hold the same
        /// text as HELPURL, so each opens the same page.
        /// </summary>
        public static string IMAPHELPURL = "https://github.com/sample-owner/TalsaTix";
        public static string IMAPHELPURL_NEW = "https://github.com/sample-owner/TalsaTix";
        public static string ADMIN_HELP = "https://github.com/sample-owner/TalsaTix";
        public static string ADMIN_CSV_HELP = "https://github.com/sample-owner/TalsaTix";
        public static string BUYURL = "https://github.com/sample-owner/TalsaTix";
        /// <summary>
        /// Same text as Community.
        /// </summary>
        public static string SUPPORTURL = "https://github.com/sample-owner/TalsaTix/issues";

        // Product, files and folders
        public static string PRODUCTROOTDIR = "TalsaTix";
        public static string PRODUCTNAMEDIR = "MBoxExport";
        public static string FolderDSGP = "Mac_Clean_Assistant";
        public static string PRODUCTNAMEFORIMAGE1 = "MBox Export";
        public static string STANDARD_PRODUCTNAME = "MBox Export Standard";
        public static string PRO_PRODUCTNAME = "MBox Export Pro";
        public static string PRODUCTNAMEDEMO = "MBox Export (Trial)";
        /// <summary>
        /// CONFIGFILE, Info_File, DBNAME and the token file names are bare names with no folder
        /// part; callers join them onto a folder.
        /// </summary>
        public static string CONFIGFILE = "config.txt";
        public static string Info_File = "Info.txt";
        public static string DBNAME = "MBoxExport.db";
        public static string CredFile = "credentials.json";
        public static string TokFile = "token.json";
        public static string DTokFile = "DropboxToken.txt";
        public static string ENC_DEC_KEY = "";
        public static string SECURITY_KEY = "";
        public static string SLASH = "/";
        public static string UNDERSCORE = "_";
        /// <summary>
        /// Comma separator. String.Split on it turns "a,b" into two parts, and empty entries remain
        /// unless StringSplitOptions.RemoveEmptyEntries is passed.
        /// </summary>
        public static string TWOFOUR = ",";
        // Splits "DOMAIN\user" sign-ins.
        public static string TWOTWO = "\\";
        /// <summary>
        /// Path of the Exchange Web Services endpoint, joined after a scheme and host. It starts
        /// with a slash, so no separator is needed.
        /// </summary>
        public static string TWOONE = "/EWS/Exchange.asmx";
        public static string OPEN_PAREN = "(";
        public static string CLOSE_PAREN = ")";
        // Prefix of a folder created under the inbox; callers strip it with Remove(0, 6).
        public static string TWO = "INBOX.";
        /// <summary>
        /// IMAP servers report their hierarchy separator, "." or "/", in LIST replies, and TWO and
        /// TWONINE cover both. Each is six characters long, so Remove(0, 6) strips either prefix.
        /// </summary>
        public static string TWONINE = "INBOX/";
        /// <summary>
        /// Eight characters long, so stripping it needs Remove(0, 8) rather than the six used for
        /// the inbox prefixes.
        /// </summary>
        public static string THIRTY = "[Gmail]/";
        public static string TENTWOSIX = "Archive";
        /// <summary>
        /// TENTWOSIX plus the "/" separator, seven characters plus one, so a child folder's full
        /// name starts with this text.
        /// </summary>
        public static string NINEEIGHT = "Archive/";
        /// <summary>
        /// Display name of the root folder in an Exchange mailbox or PST file. The text has no
        /// leading or trailing separator.
        /// </summary>
        public static string TENTWOSEVEN = "Top of Information Store";
        public static string NINEONE = "English";
        // What FindThunderbirdPath answers when it finds no profile.
        public static string TWOTHREE = "D:\\Workspace\\";
        /// <summary>
        /// EIGHT, DOT_EML, DOT_MSG, TWOEIGHT, NINENINE and SIXTY carry a leading dot, while EML,
        /// MSG, DOC and SIXTHREE to SIXSEVEN do not. Mixing the two kinds yields a doubled or
        /// missing dot.
        /// </summary>
        public static string EIGHT = ".pdf";
        public static string DOT_EML = ".eml";
        public static string DOT_MSG = ".msg";
        public static string TWOEIGHT = ".mbox";
        // Thunderbird keeps a folder's subfolders in "<name>.sbd".
        public static string FOURTEEN = ".sbd";
        /// <summary>
        /// NINENINE and DotCsv hold the same text, as do TenAttachment and HUNDRED.
        /// </summary>
        public static string NINENINE = ".csv";
        public static string DotCsv = ".csv";
        public static string TenAttachment = "_Attachments";
        public static string HUNDRED = "_Attachments";
        /// <summary>
        /// Appended to a base name, it gives a name ending in _tmp.pdf. Such a name still ends with
        /// EIGHT, so an EndsWith(".pdf") test also picks up these files.
        /// </summary>
        public static string FIVETWO = "_tmp.pdf";
        /// <summary>
        /// FIVENINE + "12" + EIGHT gives message_12.pdf.
        /// </summary>
        public static string FIVENINE = "message_";
        public static string SIXTY = ".xml";
        public static string THREEONE = "/";
        /// <summary>
        /// Search pattern for Directory.GetFiles and similar calls. On .NET Core "*.*" matches
        /// every file, including names without a dot.
        /// </summary>
        public static string FOURSEVEN = "*.*";
        public static string SEVENSEVEN = "*.*";
        public static string EML = "eml";
        public static string MSG = "msg";
        public static string DOC = "doc";
        public static string DOT_DOCX = ".docx";
        public static string DOT_WEB = ".html";
        /// <summary>
        /// MIME type of a whole email attached inside another message; that part holds a full
        /// message with its own headers.
        /// </summary>
        public static string SIXONE = "message/rfc822";
        public static string SIXTHREE = "doc";
        public static string SIXFOUR = "docx";
        public static string SIXFIVE = "xls";
        public static string SIXSIX = "xlsx";
        public static string SIXSEVEN = "pdf";
        // A size typed with any letter is refused.
        public static char[] chArrDll = "ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();

        // Calendar (ICS) files merged per folder
        public static string TEN0ONE = "tempCal";
        public static string TEN0TWO = ".ics";
        public static string TEN0THREE = "Calendar_";
        public static string TEN0FOUR = "Calendar";
        /// <summary>
        /// Each iCalendar object is wrapped in TEN0FIVE and TEN0SIX, and TENTHIRTEEN equals
        /// TEN0SIX. A merged file holds one BEGIN line at the top and one END line at the bottom,
        /// with the events between.
        /// </summary>
        public static string TEN0FIVE = "BEGIN:VCALENDAR";
        public static string TEN0SIX = "END:VCALENDAR";
        // A merged file that reaches 10 MB is closed and the next item starts a new one.
        public static int TEN0SEVEN = 10485760;
        /// <summary>
        /// PRODID must be followed by an identifier text, and X-WR-CALNAME by the calendar's
        /// display name. iCalendar lines end with CRLF, which matches the CRLF field.
        /// </summary>
        public static string TEN0EIGHT = "PRODID:";
        public static string TEN0NINE = "METHOD:PUBLISH";
        /// <summary>
        /// Every iCalendar object requires VERSION:2.0 and PRODID. CALSCALE:GREGORIAN restates the
        /// default scale.
        /// </summary>
        public static string HUNDREDTEN = "VERSION:2.0";
        public static string TENELEVEN = "CALSCALE:GREGORIAN";
        public static string TENTWELVE = "X-WR-CALNAME:";
        public static string TENTHIRTEEN = "END:VCALENDAR";

        // Numbers
        public static int ZEDL = 0;
        public static int ZERO = 0;
        public static int ONE = 1;
        public static int MINUSONE = -1;
        public static int LENGTHZERO = 0;
        public static int TRUE = 1;
        public static int FODL = 4;
        public static int TWEIDL = 28;
        public static int TWNIDL = 29;
        public static int ONHUDL = 100;
        public static int FIHUDL = 500;
        // Also NSAlertFirstButtonReturn, which alert.RunModal() is compared with.
        public static int ONTHDL = 1000;
        public static int ONETHOUSANDONE = 1001;
        public static int NOERROR = 0;
        public static int TYPETWELVE = 12;
        public static int TYPETHIRTEEN = 13;
        public static int TYPEFOURTEEN = 14;
        public static int TYPEFIFTEEN = 15;
        public static int TYPESIXTEEN = 16;
        public static int TYPESEVENTEEN = 17;
        // ExportMessageAsDocx's success result: callers test it against 0.
        public static int NINE_THREE = 0;
        public static int ONE_THREE = 0;
        /// <summary>
        /// Three-letter English month text. A date formatted with "MMM" produces it only under an
        /// English or invariant culture.
        /// </summary>
        public static string TENNINETEEN = "Feb";

        // Export type names (GetExportTypeString) and Tab4 report columns
        public static string FIT = "PST";
        public static string A = "PDF";
        public static string B = "PDF/A";
        public static string C = "CSV";
        public static string D = "vCard/iCal";
        public static string E = "DOC";
        public static string F = "HTML";
        public static string TWENTYONE = "Yahoo";
        public static string TWENTYSIX = "Google Drive";
        public static string TWENTYSEVEN = "Exchange Server";
        public static string TWENTYNINE = "Remove Attachments";
        public static string THIRTYONE = "Hosted Exchange Server";
        public static string THIRTYTWO = "Extract Email Addresses";
        public static string COLUMN_CONVERTED = "Converted Counts";
        public static string COLUMN_FAILED = "Failed Counts";
        public static string COLUMN_PROCESSED = "Processed Counts";
        public static string COLUMN_ATT_REMOVED = "Att Removed";
        public static string COLUMN_ATT_EXTRACTED = "Att Extracted";
        public static string COLUMN_EMAIL_IDS_EXTRACTED = "Email Id Extracted";
        /// <summary>
        /// STATUS_IN_PROGRESS and FIFTEEN hold the same text.
        /// </summary>
        public static string STATUS_IN_PROGRESS = "In Progress";
        public static string FIFTEEN = "In Progress";
        public static string STATUS_COMPLETED = "Completed";
        public static string STATUS_STOPPED = "Stopped";
        public static string STATUS_FAILED = "Failed";

        // Log lines
        public static string THREE = "Export Type: ";
        /// <summary>
        /// CRLF, LineSeparator and NEW_LINE give Windows-style line ends on every platform, unlike
        /// Environment.NewLine, which is "\n" on macOS.
        /// </summary>
        public static string CRLF = "\r\n";
        public static string LOG_FOLDER = "Folder: ";
        public static string FOURNINE = "";
        public static string FIFTY = "";
        public static string FIVEONE = "";
        public static string ONEONETHREE = "";
        public static string EIGHTNINE = "";
        public static string NINETY = "";
        public static string LOG_PROCESSED_EMAILS = "Processed Emails: ";
        public static string LOG_CONVERTED_EMAILS = "Converted Emails: ";
        public static string LOG_FAILED_EMAILS = "Failed Emails: ";
        public static string LOG_FAILED_EMAIL_NUMBERS = "Failed Email Numbers: ";
        public static string LOG_TOTAL_EMAILS = "Total Emails: ";
        public static string EIGHTSIX = "Attachments Removed: ";
        public static string EIGHTSEVEN = "Attachments Extracted: ";
        public static string TENNINTEEN = "Email Addresses Extracted: ";
        public static string FOURFIVE = "Message ";
        public static string LOG_FAILED_IN_FOLDER = " failed in folder ";
        public static string SEVENTHREE = "Message number: ";
        public static string SEVENFOUR = "Subject: ";
        /// <summary>
        /// Single-placeholder formats: string.Format(ONE_PARAM, 5) gives "5". Calling string.Format
        /// with one of these and no argument throws FormatException.
        /// </summary>
        public static string ONE_PARAM = "{0}";
        public static string trTwelve = "{0}";
        public static string Fifteen = "{0}";
        public static string TWENTYFOUR = "{0}";
        /// <summary>
        /// STR1, LOGTEXT, ERROR, ERR and PROCERR hold the same prefix.
        /// </summary>
        public static string STR1 = "Error: ";
        public static string STR3 = " in GetCalendars";
        public static string TWENTYTHREE = " in RefreshGraphSourceToken";
        public static string TWENTYFOUR1 = " in GetAttFromID";
        public static string SN = "CreateFolderOut: ";
        public static string WO = "";
        public static string Sixteen = "";
        public static string Seventeen = "";
        public static string Eighteen = "";
        public static string Nineteen = "";
        public static string Twenty = "";
        public static string Token = "Token: ";
        public static string ThirteenEnd = "";
        public static string LOGTEXT = "Error: ";
        public static string ERROR = "Error: ";
        public static string ERR = "Error: ";
        /// <summary>
        /// Joins an error text to a method name. ERR + "timeout" + ERR2 + GETCONTACTS gives "Error:
        /// timeout in GetContacts"; the " in ..." fields below carry that space themselves.
        /// </summary>
        public static string ERR2 = " in ";
        public static string GETCONTACTS = "GetContacts";
        public static string GETCONTACTFOLDERS = "GetContactFolders";
        public static string PROCERR = "Error: ";
        public static string ERRJRNTCH = " in GetAllAttachmentsAsync";
        public static string ERRRJRNTCH = " in GetAllAttachmentsAsync (retry)";
        public static string NULLRRLSMSM = "Token refresh failed, no attachments read";
        public static string BLANK_17 = " ";
        public static string QUEUETASK_34 = " in QueueTask0";
        public static string GRAPHCLIENT_49 = " in QueueTask0 (retry)";
        public static string RETURNNULL = "Token refresh failed, QueueTask0 returns null";
        public static string FAILREFTOK = "Token refresh failed";
        /// <summary>
        /// Leading space so it can follow one of the " in ..." texts.
        /// </summary>
        public static string GRAPH_WILL_RETRY_WITH_NEW_ACCESSTOKEN = " (will retry with a new access token)";
        public static string ERR_CONVERT_MAIL_CALENDER_TO_GRAPH_CALENDER = " in CreateMapiCalendarFromGraph";
        public static string MSG_2_WORD = " in TwoNine";
        public static string EXTRACT_EML_ATTACHMNETS = " in TwoEight (attachments)";
        public static string EXTRACT_EML_ATTACHMNETS_2 = " in TwoEight (document)";
        public static string EXTRACT_EML_DATE = " in TwoEight (date)";
        public static string EXTRACT_EML_FROM = " in TwoEight (from)";
        public static string EXTRACT_EML_TO = " in TwoEight (to)";
        public static string EXTRACT_EML_CC = " in TwoEight (cc)";
        public static string EXTRACT_EML_BCC = " in TwoEight (bcc)";
        public static string EXTRACT_EML_SUBJECT = " in TwoEight (subject)";
        public static string Emptystr = "";
        public static string logFilePath = "";
        public static string LineSeparator = "\r\n";
        public static string NEW_LINE = "\r\n";

        // Message header written before the body that ExportMessageAsDocx turns into a document
        public static string HTML_TAG = "<html><body>";
        public static string DATE = "Date: ";
        public static string FROM = "From: ";
        public static string TO = "To: ";
        public static string CC = "Cc: ";
        public static string BCC = "Bcc: ";
        public static string SUBJECT = "Subject: ";
        public static string ATTACHMENTS = "Attachments: ";
        public static string BR = "<br>";
        public static string HR = "<hr>";
        public static string HTML = "</body></html>";
        public static string COMMA_SPACE = ", ";
        /// <summary>
        /// LESS_THAN and GREATER_THAN wrap an address after a display name, as in Name
        /// &lt;address&gt;.
        /// </summary>
        public static string LESS_THAN = "<";
        public static string GREATER_THAN = ">";
        public static string HYPHEN = "-";
        public static string COLON = ":";
        public static string SPACE = " ";
        public static string INVALID_VALUE = "00";

        // Error texts that mark a lost connection, an expired token or a missing folder
        public static string ERR_SOCKET = "Socket";
        public static string ERR_CONNECTION_CLOSED = "connection was closed";
        public static string ERR_CONNECTION_RESET = "connection was reset";
        public static string ERR_TIMED_OUT = "timed out";
        /// <summary>
        /// IMAP response code a server sends when the target mailbox does not exist and creating it
        /// may let the command succeed.
        /// </summary>
        public static string FIVEEIGHT = "TRYCREATE";
        public static string FIVEEIGHTONE = "does not exist";
        public static string ERR_ACCESS_DENIED = "Access is denied";
        /// <summary>
        /// The C# escape gives \Seen, the IMAP system flag for a read message; the flag name
        /// includes the backslash.
        /// </summary>
        public static string FOURTHREE = "\\Seen";
        /// <summary>
        /// Lowercase, so a folder named "Drafts" matches only after lowercasing. DFS also contains
        /// DF, so a Contains test with DF matches both.
        /// </summary>
        public static string DF = "draft";
        public static string DFS = "drafts";
        public static string INVALIDAUTHENTICATIONTOKEN = "InvalidAuthenticationToken";
        /// <summary>
        /// ACCESSTOKENHAS and ACCTOKENEXPIRED hold the same text, as do TIMEOUT and ERR_TIMED_OUT.
        /// </summary>
        public static string ACCESSTOKENHAS = "Access token has expired";
        public static string COMPACTTOKENHAS = "CompactToken parsing failed";
        public static string INCOMINGTOKENHAS = "The incoming token has expired";
        public static string JWTTOKENPARSING = "JWT token parsing failed";
        public static string COMPACTJWSMUST = "JWS Compact Serialization Format";
        public static string INCOMINGJWTMUST = "JWT must have three segments";
        public static string INVALIDSIGN = "Signature validation failed";
        public static string ACCTOKENEXPIRED = "Access token has expired";
        public static string CALLFAILED = "call failed";
        public static string CLSREQUEST = "The request was canceled";
        public static string ECHANGEREQUEST = "An error occurred while sending the request";
        public static string NETWORKERR = "network";
        public static string SOCKETERR = "SocketException";
        public static string TIMEOUT = "timed out";
        public static string TLSERR = "The SSL connection could not be established";
        /// <summary>
        /// The escaped quotes give the JSON fragment "code":"InvalidAuthenticationToken" with no
        /// space after the colon, so it matches only compactly written JSON.
        /// code_InvalidAuthenticationToken matches the bare code anywhere.
        /// </summary>
        public static string code_string = "\"code\":\"InvalidAuthenticationToken\"";
        public static string code_InvalidAuthenticationToken = "InvalidAuthenticationToken";
        public static string message_CompactToken = "CompactToken";
        public static string message_JWT = "JWT";
        /// <summary>
        /// HTTP status 401 means the request lacked valid credentials. As a substring, "401" also
        /// occurs inside longer numbers.
        /// </summary>
        public static string message_401 = "401";
        public static string message_Unauthorized = "Unauthorized";
        public static string message_000 = "80049217";
        public static string message_CannotBeCreated = "cannot be created";
        public static string GRAPH_EXERR_InvalidToken = "InvalidToken";
        public static string GRAPH_EXERR_ExpiredToken = "ExpiredToken";
        public static string GRAPH_EXERR_InvalidAuthenticationToken = "InvalidAuthenticationToken";
        public static string GRAPH_EXERR_UnauthenticatedCaller = "UnauthenticatedCaller";
        public static string GRAPH_EXERR_ZeroLengthAccessToken = "ZeroLengthAccessToken";
        public static string GRAPH_EXERR_AuthenticationFailed_TokenExpired = "AuthenticationFailed_TokenExpired";
        /// <summary>
        /// Directory and file names for a token cache. The lock file's name is the cache file's
        /// name plus ".lockfile".
        /// </summary>
        public static string TokenCacheDirectoryTar = "TokenCache";
        public static string msalappTokenCacheFileTar = "msalcache.bin";
        public static string msalappTokenCacheFileLockTar = "msalcache.bin.lockfile";
        public static string returnGrapgClientErrorCachingIsNotAvailbleTar = "Caching is not available";
        public static string noTracingForDevicesForNowTar = "No tracing for devices";
        public static string returnGraphClientClientSecretCredentialErrorTar = "ClientSecretCredential authentication failed";
        public static string returnGraphClientDeviceCodeCredentialErrorTar = "DeviceCodeCredential authentication failed";
        public static string returnGraphClientUsernamePasswordErrorTar = "UsernamePasswordCredential authentication failed";
        public static string GraphClientUserAssignedManagedIdentityCredentialNotAvailableMessageTar = "ManagedIdentityCredential authentication unavailable";
        public static string returnGraphClientUserAssignedManagedIdentityErrorTar = "ManagedIdentityCredential authentication failed";
        // The Japanese texts of the lookup failures that GetFileAttachmentAsync also tests.
        public static string URLPRBL = "URL が有効ではありません";
        public static string HSTNM = "には解決すべきホスト名またはアドレスがありません";
        public static string RMTNM = "リモート名を解決できませんでした";
        public static string HST = "ホスト (";
        public static string TUE = "The underlying connection was closed";
        public static string SNCENTHR = "分を過ぎても応答しなかったので";
        public static string SNCENTHRRSPN = "は存在しません";
        public static string APSMDLL = "ではありません。";
        /// <summary>
        /// Ends with a period, so a message that omits the period does not contain this text.
        /// </summary>
        public static string NOSCHHSBNWN = "No such host is known.";

        // Sign-in (Microsoft, Google, Dropbox) and Graph requests
        public static string SIXTEEN = "common";
        public static string SEVENTEEN = "http://localhost";
        /// <summary>
        /// The .default scope for the Graph resource, formed the same way as Scope.
        /// </summary>
        public static string EIGHTEEN = "https://graph.microsoft.com/.default";
        public static string FOSTR = "";
        public static string DT = "";
        public static string DC = "";
        public static string TC = "";
        public static string AdminTenantID = "";
        public static string DApiKey = "";
        // "none" until Dropbox sign-in stores a token.
        public static string DAccessCode = "none";
        /// <summary>
        /// Fixed port 52475 with the trailing slash that HttpListener prefixes require. Only one
        /// listener can hold the port, so a second copy running at the same time cannot bind it.
        /// </summary>
        public static string LoopbackHost = "http://127.0.0.1:52475/";
        public static string brp = "/Applications/Safari.app";
        /// <summary>
        /// Arguments for the macOS open command, where "-a" names the application that opens the
        /// URL.
        /// </summary>
        public static string brw = "-a Safari";
        public static string adu = "";
        /// <summary>
        /// osascript runs the AppleScript in appsct. The escaped quotes put the application name in
        /// double quotes inside the script.
        /// </summary>
        public static string appsctnm = "osascript";
        public static string appsct = "tell application \"Safari\" to activate";
        /// <summary>
        /// Host names looked for in a sign-in URL. url3 is the query pair returned after an
        /// administrator grants consent, and url4 marks a failure reply.
        /// </summary>
        public static string url1 = "login.microsoftonline.com";
        public static string url2 = "login.live.com";
        public static string url3 = "admin_consent=True";
        public static string url4 = "error=";
        // The tenant-ID helper program (stubs/TenantLookup/efl here), named by MACMBOX_TENANT_HELPER.
        public static string efl = System.Environment.GetEnvironmentVariable("MACMBOX_TENANT_HELPER") ?? "";
        public static string apn = "";
        public static string grp = "";
        public static string strEmailG = "";
        public static string EMLTAR = "";
        public static string token = "";
        public static string REQGET = "GET";
        public static string Filter = "";
        public static string OneHundred = "extensions";
        /// <summary>
        /// Path pieces for a Graph request. CONSTUSERS + id + CONSTMAILFOLDERS + folder +
        /// CONSTMESSAGES + CONSTEIGHTVAL gives /users/{id}/mailFolders/{folder}/messages?$top=8,
        /// where $top caps the page size at 8.
        /// </summary>
        public static string CONSTUSERS = "/users/";
        public static string CONSTMAILFOLDERS = "/mailFolders/";
        public static string CONSTMESSAGES = "/messages?$top=";
        public static string folderEmailId = "";
        public static string folderEmailId1 = "";
        public static string CONSTEIGHTVAL = "8";
        public static string CONSTPLUS = "+";
        public static string CONSTEQUAL = "=";
        // FolderExistAdmin wraps the folder id in these; Graph takes the id as a path segment, unquoted.
        public static string constSingleQuote = "";
        public static string constSingleQuote2 = "";
        public static string constSingleQuote3 = "";
        public static string CONSTATODATA = "@odata.";
        public static string CONSTATODATA1 = "";
        public static string CONSTRETNULL = "";
        public static string targetName = "";
        public static string contactFolderId = "";
        public static string calnedarFolderId = "";
        public static string parentContactFolder = "";

        // Alerts, help texts and popup items of the window
        public static string TENTWOONE = "Domain\\User Name";
        public static string Att_HELP = "Only export attachments of the selected types";
        public static string Cc_HELP = "Only export email in the inbox with word combination sent in the cc field";
        public static string Bcc_HELP = "Only export email in the inbox with word combination sent in the bcc field";
        public static string Body_HELP = "Only export email in the inbox with word combination sent in the body";
        public static string TAB2_AUTH_HELP_TEXT = "Sign in to the cloud account that receives the backup";
        public static string TAB3_TB_HELP_TEXT = "Thunderbird profile not found, please choose the destination folder";
        public static string TENTHREETHREE = "KB";
        public static string TENTHREEFOUR = "MB";
        public static string TENTHREEFIVE = "GB";
        public static string SEVENTY = "Attachment Filter";
        public static string SEVENONE = "Invalid Size";
        public static string SIXEIGHT = "Please select at least one attachment type";
        public static string SIXNINE = "Please enter a valid attachment size";
        public static string TENFOURTEEN = "Google Drive sign-in failed, please try again";
        public static string TENFIFTEEN = "Please select or enter a Google Drive account";
        public static string TENSIXTEEN = "No Account Selected";

        // Shared state
        public static bool bBatchModeFlag = false;
        public static bool bBatchModeFlagDest = false;
        public static bool bBatModeIMAPFlag = false;
        public static bool bBatModeIMAPFlagDest = false;
        public static bool bEnableHostG = false;
        public static bool bPDFFlag1 = false;
        public static int batch_mode = 0;
        public static List<string> BatchModeEmailList = new List<string>();
        public static List<string> BatchModePassList = new List<string>();
        public static List<bool> BatchModeFlagList = new List<bool>();
        public static List<string> lUploadFiles = new List<string>();
        public static int iAsyncThreadRet = 0;
        public static int FolderTableIndex = 0;
        public static int RootTableIndex = 0;
        public static int iFileIndexForProgress = 0;
        public static int iLastUpload = 0;
        public static int iThUpdateFlag = 0;
        public static int iTotCountG = 0;
        /// <summary>
        /// A double, so progress can hold fractions between whole counts.
        /// </summary>
        public static double dProgress = 0;
        public static string strDestRoot = "";
        public static string PathForDropBox = "";
        public static string RootPathForDropBox = "";
        public static string strSelectedGDProfile = "";
        public static string strProdTypeG = "";
        public static string strProdCma = "CMA";
        public static string WT1 = "WT1";
        public static int iWT1spaceF = 0;
        /// <summary>
        /// Begins with a dot, like an extension.
        /// </summary>
        public static string varerr_no_folder_in_dropbox = ".err";
    }
}
