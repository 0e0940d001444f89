/*
 * Maps a provider key to the IMAP host and port for the source mailbox and writes them into the
 * caller's ref strings. A single switch does all the work. Most keys assign fixed host and
 * port constants. The generic keys build the host as "imap." plus the address's domain. A few keys
 * copy the host and port the user typed. Many provider sections also compare the position of the
 * last '@' in the address with an integer from IntLookup and, when the two are equal, append that
 * provider's ID constant to the address.
 */
namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Tab1SourceEmail, Tab1SourceHost and Tab1SourcePort are ref parameters, so the caller gets
        /// back the address with any appended ID, and host and port. Callers should fill host and
        /// port before calling, because several paths leave
        /// one or both untouched: a null key, a key that matches no label, and the generic key when
        /// bEnableHostG is set. Ports are handled as strings throughout, so IMAP_PORT and the
        /// user's Tab1Port pass through with no numeric conversion or range check.
        /// </summary>
        public void Tab1LoginProcDll(string selectedSource, ref string Tab1SourceEmail, ref string Tab1SourceHost, ref string Tab1SourcePort, string Tab1Host, string Tab1Port)
        {
            // This guard matters because var-pattern labels with when clauses also match a null
            // value. Without it, a null key would be compared against every looked-up string
            // further down instead of skipping the switch.
            if (selectedSource != null)
            {
                // Labels are tried in source order. A when-guarded label is reached only after
                // every earlier label has failed, so if a looked-up string equals a constant key
                // above it, the earlier section handles that key. All sections share one
                // declaration scope, which is why the two domain-deriving sections use different
                // local names. There is no default section, so an unrecognised key leaves the ref
                // values as passed in.
                switch (selectedSource)
                {
                    // Most provider sections follow the same pattern: host and port come from
                    // constants, then the address is checked. LastIndexOf returns the index of the
                    // final '@', for example 4 for "jane@x" and -1 for "jane". When that result
                    // equals this section's IntLookup entry, the ID constant is appended to
                    // Tab1SourceEmail. Each section passes its own lookup key, so each provider
                    // can have its own comparison value. Keys and constant names do not line up
                    // (this key uses the ONEAND1 constants), so edit by key, not by constant name.
                    case "aim":
                        Tab1SourceHost = ConstantsDll.ONEAND1_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8121))
                        {
                            Tab1SourceEmail += ConstantsDll.ONEAND1_ID;
                        }
                        break;

                    // Same pattern as above with the ONE26 constants and lookup entry 8125. A null
                    // address throws at LastIndexOf here and in every other section that reads the
                    // address.
                    case "one26":
                        Tab1SourceHost = ConstantsDll.ONE26_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8125))
                        {
                            Tab1SourceEmail += ConstantsDll.ONE26_ID;
                        }
                        break;

                    case "one63":
                        Tab1SourceHost = ConstantsDll.ONE63_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8129))
                        {
                            Tab1SourceEmail += ConstantsDll.ONE63_ID;
                        }
                        break;

                    // The w3 key selects the AIM constants, while the aim key above selects
                    // ONEAND1. The label, not the constant's name, decides which provider settings
                    // apply.
                    case "w3":
                        Tab1SourceHost = ConstantsDll.AIM_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8133))
                        {
                            Tab1SourceEmail += ConstantsDll.AIM_ID;
                        }
                        break;

                    // This section sets host and port only and never reads the address. A null
                    // Tab1SourceEmail therefore passes through here without error, and no suffix
                    // is ever appended.
                    case "att_net":
                        Tab1SourceHost = ConstantsDll.AMAZON_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    // Here the suffix check runs before the host and port assignments, while other
                    // sections do the reverse. Neither step reads the other's result, so the order
                    // inside a section has no effect on the outcome.
                    case "aol":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8137))
                        {
                            Tab1SourceEmail += ConstantsDll.AOL_ID;
                        }
                        Tab1SourceHost = ConstantsDll.AOL_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    case "arcor":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8141))
                        {
                            Tab1SourceEmail += ConstantsDll.ARCOR_ID;
                        }
                        Tab1SourceHost = ConstantsDll.ARCOR_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    case "aruba":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8145))
                        {
                            Tab1SourceEmail += ConstantsDll.ARUBA_ID;
                        }
                        Tab1SourceHost = ConstantsDll.ARUBA_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    case "atnt":
                        Tab1SourceHost = ConstantsDll.ATNT_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8149))
                        {
                            Tab1SourceEmail += ConstantsDll.ATNT_ID;
                        }
                        break;

                    // Same pattern with the BOL constants. The appended text is whatever BOL_ID
                    // holds, added to the end of the address as it stands, with no separator
                    // inserted by this code.
                    case "bol":
                        Tab1SourceHost = ConstantsDll.BOL_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8153))
                        {
                            Tab1SourceEmail += ConstantsDll.BOL_ID;
                        }
                        break;

                    case "btmail":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8157))
                        {
                            Tab1SourceEmail += ConstantsDll.BTMAIL_ID;
                        }
                        Tab1SourceHost = ConstantsDll.BTMAIL_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    case "btopenworldmail":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8161))
                        {
                            Tab1SourceEmail += ConstantsDll.BTOPENWORLDMAIL_ID;
                        }
                        Tab1SourceHost = ConstantsDll.BTOPENWORLDMAIL_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    case "century":
                        Tab1SourceHost = ConstantsDll.CENTURY_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8165))
                        {
                            Tab1SourceEmail += ConstantsDll.CENTURY_ID;
                        }
                        break;

                    case "charter":
                        Tab1SourceHost = ConstantsDll.CHARTER_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8169))
                        {
                            Tab1SourceEmail += ConstantsDll.CHARTER_ID;
                        }
                        break;

                    // Same pattern with the COMCAST constants and lookup entry 8173.
                    case "comcast":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8173))
                        {
                            Tab1SourceEmail += ConstantsDll.COMCAST_ID;
                        }
                        Tab1SourceHost = ConstantsDll.COMCAST_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    case "cox":
                        Tab1SourceHost = ConstantsDll.COX_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8177))
                        {
                            Tab1SourceEmail += ConstantsDll.COX_ID;
                        }
                        break;

                    // This is the only section that uses its own port constant,
                    // IMAP_PORT_EARTHLINK, instead of the shared IMAP_PORT. Like att_net, it never
                    // reads or extends the address.
                    case "earthlink":
                        Tab1SourcePort = ConstantsDll.IMAP_PORT_EARTHLINK;
                        Tab1SourceHost = ConstantsDll.EARTHLINK_HOST;
                        break;

                    // The generic key, and the string returned by StringLookup entry 12801, derive
                    // the host from the address's domain unless bEnableHostG is set.
                    case "generic":
                    case var _ when selectedSource == Lookups.StringLookup.Get(12801):
                        // When bEnableHostG is true, only the port is set and the section exits
                        // early. Tab1SourceHost then keeps whatever value the caller passed in,
                        // and the address is not read.
                        if (ConstantsDll.bEnableHostG == true)
                        {
                            Tab1SourcePort = ConstantsDll.IMAP_PORT;
                            break;
                        }
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        int i = Tab1SourceEmail.IndexOf('@');
                        string a = "";
                        // The host is cleared before the '@' check, so an address with no '@'
                        // yields an empty host rather than the caller's value. An address ending
                        // in '@', such as "user@", gives Substring(5) of a five-character string,
                        // which is empty, so the host is "imap.".
                        Tab1SourceHost = "";
                        if (i != -1)
                        {
                            a = Tab1SourceEmail.Substring(i + 1);
                            Tab1SourceHost = "imap." + a;
                        }
                        break;

                    // generic2 and ten looked-up keys share the domain-derived host without the
                    // bEnableHostG shortcut. For these keys the host is always overwritten, either
                    // with "imap." plus the text after the first '@' or with an empty string when
                    // the address has no '@'.
                    case "generic2":
                    case var _ when selectedSource == Lookups.StringLookup.Get(12610):
                    case var _ when selectedSource == Lookups.StringLookup.Get(12814):
                    case var _ when selectedSource == Lookups.StringLookup.Get(12776):
                    case var _ when selectedSource == Lookups.StringLookup.Get(12633):
                    case var _ when selectedSource == Lookups.StringLookup.Get(12591):
                    case var _ when selectedSource == Lookups.StringLookup.Get(12122):
                    case var _ when selectedSource == Lookups.StringLookup.Get(12673):
                    case var _ when selectedSource == Lookups.StringLookup.Get(12837):
                    case var _ when selectedSource == Lookups.StringLookup.Get(12700):
                    case var _ when selectedSource == Lookups.StringLookup.Get(12652):
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        int index = Tab1SourceEmail.IndexOf('@');
                        string domain = "";
                        Tab1SourceHost = "";
                        if (index != -1)
                        {
                            domain = Tab1SourceEmail.Substring(index + 1);
                            Tab1SourceHost = "imap." + domain;
                        }
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    case "fastmail":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8205))
                        {
                            Tab1SourceEmail += ConstantsDll.FASTMAIL_ID;
                        }
                        Tab1SourceHost = ConstantsDll.FASTMAIL_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    // The gnet key selects the FAST_WEBNET constants. The suffix check uses lookup
                    // entry 8209.
                    case "gnet":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8209))
                        {
                            Tab1SourceEmail += ConstantsDll.FAST_WEBNET_ID;
                        }
                        Tab1SourceHost = ConstantsDll.FAST_WEBNET_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    // Like att_net, godaddy and namecheap, this section sets only host and port.
                    // It never reads the address and appends no suffix.
                    case "ibmv":
                        Tab1SourceHost = ConstantsDll.IBMV_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    case "icloud":
                        Tab1SourceHost = ConstantsDll.ICLOUD_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8213))
                        {
                            Tab1SourceEmail += ConstantsDll.ICLOUD_ID;
                        }
                        break;

                    // These keys take the host and port the user typed in Tab1Host and Tab1Port
                    // and copy them as given. There is no parsing or defaulting, so an empty or
                    // null input reaches the ref values unchanged. The address is not read here.
                    case "imap":
                    case "protonmail_ssl":
                    case "protonmail_connectbridge":
                    case var _ when selectedSource == Lookups.StringLookup.Get(15526):
                        Tab1SourceHost = Tab1Host;
                        Tab1SourcePort = Tab1Port;
                        break;

                    // proton combines two approaches. The address may get PROTON_ID appended under
                    // the usual check, but the host and port are the user-entered values rather
                    // than constants.
                    case "proton":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8217))
                        {
                            Tab1SourceEmail += ConstantsDll.PROTON_ID;
                        }
                        Tab1SourceHost = Tab1Host;
                        Tab1SourcePort = Tab1Port;
                        break;

                    case "gmail":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8221))
                        {
                            Tab1SourceEmail += ConstantsDll.GMAIL_ID;
                        }
                        Tab1SourceHost = ConstantsDll.GMAIL_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    // Same pattern with the GMX constants. For an address that already ends in a
                    // domain, LastIndexOf gives that '@' position, and the suffix is appended only
                    // if it equals lookup entry 8229's neighbour 8225.
                    case "gmx":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8225))
                        {
                            Tab1SourceEmail += ConstantsDll.GMX_ID;
                        }
                        Tab1SourceHost = ConstantsDll.GMX_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    case "godaddy":
                        Tab1SourceHost = ConstantsDll.GODADDY_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    // This looked-up key reaches the same GMAIL host and ID constants as the gmail
                    // section but compares against its own IntLookup entry, 8229 rather than 8221.
                    // The two sections can therefore differ only in when the suffix is appended.
                    case var _ when selectedSource == Lookups.StringLookup.Get(10943):
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8229))
                        {
                            Tab1SourceEmail += ConstantsDll.GMAIL_ID;
                        }
                        Tab1SourceHost = ConstantsDll.GMAIL_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    // hotmail and outlook both connect to OUTLOOK_HOST with IMAP_PORT. They differ
                    // only in which ID constant is appended and in the lookup entry used for the
                    // check.
                    case "hotmail":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8233))
                        {
                            Tab1SourceEmail += ConstantsDll.HOTMAIL_ID;
                        }
                        Tab1SourceHost = ConstantsDll.OUTLOOK_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    case "kpn":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8237))
                        {
                            Tab1SourceEmail += ConstantsDll.KPN_ID;
                        }
                        Tab1SourceHost = ConstantsDll.KPN_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    // A looked-up key like this one matches only after every constant label above
                    // has failed. Each time a key reaches this label, StringLookup.Get is called
                    // again for the comparison.
                    case var _ when selectedSource == Lookups.StringLookup.Get(15315):
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8241))
                        {
                            Tab1SourceEmail += ConstantsDll.LIBERO_ID;
                        }
                        Tab1SourceHost = ConstantsDll.LIBERO_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    case "lycos":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8245))
                        {
                            Tab1SourceEmail += ConstantsDll.LYCOS_ID;
                        }
                        Tab1SourceHost = ConstantsDll.LYCOS_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    case var _ when selectedSource == Lookups.StringLookup.Get(15541):
                        Tab1SourceHost = ConstantsDll.MAILRU_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8249))
                        {
                            Tab1SourceEmail += ConstantsDll.MAILRU_ID;
                        }
                        break;

                    case var _ when selectedSource == Lookups.StringLookup.Get(15781):
                        Tab1SourceHost = ConstantsDll.MAIL2WORLD_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8253))
                        {
                            Tab1SourceEmail += ConstantsDll.MAIL2WORLD_ID;
                        }
                        break;

                    // de and web are separate keys. de selects the MWEB constants, and web,
                    // further down, selects WEB_DE.
                    case "de":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8257))
                        {
                            Tab1SourceEmail += ConstantsDll.MWEB_ID;
                        }
                        Tab1SourceHost = ConstantsDll.MWEB_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    case "namecheap":
                        Tab1SourceHost = ConstantsDll.NAMECHEAP_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    case "naver":
                        Tab1SourceHost = ConstantsDll.NAVER_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8261))
                        {
                            Tab1SourceEmail += ConstantsDll.NAVER_ID;
                        }
                        break;

                    // Same pattern with the O2PL constants and lookup entry 8265.
                    case "o2":
                        Tab1SourceHost = ConstantsDll.O2PL_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8265))
                        {
                            Tab1SourceEmail += ConstantsDll.O2PL_ID;
                        }
                        break;

                    case "outlook":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8269))
                        {
                            Tab1SourceEmail += ConstantsDll.OUTLOOK_ID;
                        }
                        Tab1SourceHost = ConstantsDll.OUTLOOK_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    // The cn key is served by the QQCOM constants, so the label, not the
                    // constant's name, identifies the provider.
                    case "cn":
                        Tab1SourceHost = ConstantsDll.QQCOM_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8273))
                        {
                            Tab1SourceEmail += ConstantsDll.QQCOM_ID;
                        }
                        break;

                    // Same pattern with the RACKSPACE constants. Here the suffix is appended
                    // before host and port are set.
                    case "rackspace":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8277))
                        {
                            Tab1SourceEmail += ConstantsDll.RACKSPACE_ID;
                        }
                        Tab1SourceHost = ConstantsDll.RACKSPACE_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    case "rediff":
                        Tab1SourceHost = ConstantsDll.REDIFF_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8281))
                        {
                            Tab1SourceEmail += ConstantsDll.REDIFF_ID;
                        }
                        break;

                    case "sapo":
                        Tab1SourceHost = ConstantsDll.SAPO_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8285))
                        {
                            Tab1SourceEmail += ConstantsDll.SAPO_ID;
                        }
                        break;

                    // Same pattern with the SHAW constants and lookup entry 8289.
                    case "shaw":
                        Tab1SourceHost = ConstantsDll.SHAW_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8289))
                        {
                            Tab1SourceEmail += ConstantsDll.SHAW_ID;
                        }
                        break;

                    case "skymail":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8293))
                        {
                            Tab1SourceEmail += ConstantsDll.SKY_ID;
                        }
                        Tab1SourceHost = ConstantsDll.SKY_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    // The streber key selects the STOFA constants and checks against lookup entry
                    // 8297.
                    case "streber":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8297))
                        {
                            Tab1SourceEmail += ConstantsDll.STOFA_ID;
                        }
                        Tab1SourceHost = ConstantsDll.STOFA_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    case "swisscom":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8301))
                        {
                            Tab1SourceEmail += ConstantsDll.SWISSCOM_ID;
                        }
                        Tab1SourceHost = ConstantsDll.SWISSCOM_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    case "talk21":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8305))
                        {
                            Tab1SourceEmail += ConstantsDll.TALK21_ID;
                        }
                        Tab1SourceHost = ConstantsDll.TALK21_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    // Looked-up key sharing the common pattern, with the TELENET constants and
                    // lookup entry 8309.
                    case var _ when selectedSource == Lookups.StringLookup.Get(15556):
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8309))
                        {
                            Tab1SourceEmail += ConstantsDll.TELENET_ID;
                        }
                        Tab1SourceHost = ConstantsDll.TELENET_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    case var _ when selectedSource == Lookups.StringLookup.Get(15436):
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8313))
                        {
                            Tab1SourceEmail += ConstantsDll.TELSTRA_ID;
                        }
                        Tab1SourceHost = ConstantsDll.TELSTRA_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    case "telus":
                        Tab1SourceHost = ConstantsDll.TELUS_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8317))
                        {
                            Tab1SourceEmail += ConstantsDll.TELUS_ID;
                        }
                        break;

                    case "tiscali":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8321))
                        {
                            Tab1SourceEmail += ConstantsDll.TISCALI_ID;
                        }
                        Tab1SourceHost = ConstantsDll.TISCALI_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    // Same pattern with the T_ONLINE constants and lookup entry 8325.
                    case "t_online":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8325))
                        {
                            Tab1SourceEmail += ConstantsDll.T_ONLINE_ID;
                        }
                        Tab1SourceHost = ConstantsDll.T_ONLINE_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    // vaol and vyahoo have their own host and ID constants, separate from the aol
                    // and yahoo sections, each with its own lookup entry.
                    case "vaol":
                        Tab1SourceHost = ConstantsDll.VAOL_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8329))
                        {
                            Tab1SourceEmail += ConstantsDll.VAOL_ID;
                        }
                        break;

                    case "vyahoo":
                        Tab1SourceHost = ConstantsDll.VYAHOO_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8333))
                        {
                            Tab1SourceEmail += ConstantsDll.VYAHOO_ID;
                        }
                        break;

                    case "videotron":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8337))
                        {
                            Tab1SourceEmail += ConstantsDll.VIDEOTRON_ID;
                        }
                        Tab1SourceHost = ConstantsDll.VIDEOTRON_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    case "virgin":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8341))
                        {
                            Tab1SourceEmail += ConstantsDll.VIRGIN_ID;
                        }
                        Tab1SourceHost = ConstantsDll.VIRGIN_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    case "wanadoo":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8345))
                        {
                            Tab1SourceEmail += ConstantsDll.WANADOO_ID;
                        }
                        Tab1SourceHost = ConstantsDll.WANADOO_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    // The web key uses the WEB_DE constants, unlike de above, which uses MWEB.
                    case "web":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8349))
                        {
                            Tab1SourceEmail += ConstantsDll.WEB_DE_ID;
                        }
                        Tab1SourceHost = ConstantsDll.WEB_DE_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    // The stormmail key selects the WINDSTREAM constants and lookup entry 8353.
                    case "stormmail":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8353))
                        {
                            Tab1SourceEmail += ConstantsDll.WINDSTREAM_ID;
                        }
                        Tab1SourceHost = ConstantsDll.WINDSTREAM_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    case "yahoo":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8357))
                        {
                            Tab1SourceEmail += ConstantsDll.YAHOO_ID;
                        }
                        Tab1SourceHost = ConstantsDll.YAHOO_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    // yahooesmtpap produces the same host, port and suffix constant as yahoo. Only
                    // its IntLookup entry for the '@' check differs, 8361 instead of 8357.
                    case "yahooesmtpap":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8361))
                        {
                            Tab1SourceEmail += ConstantsDll.YAHOO_ID;
                        }
                        Tab1SourceHost = ConstantsDll.YAHOO_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    // Same pattern with the YANDEX constants and lookup entry 8365.
                    case "yandex":
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8365))
                        {
                            Tab1SourceEmail += ConstantsDll.YANDEX_ID;
                        }
                        Tab1SourceHost = ConstantsDll.YANDEX_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        break;

                    case "yeah":
                        Tab1SourceHost = ConstantsDll.YEAH_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8369))
                        {
                            Tab1SourceEmail += ConstantsDll.YEAH_ID;
                        }
                        break;

                    // The last section, inbox, uses the ZOHO constants. Any key not matched by
                    // this point falls out of the switch with both ref values unchanged.
                    case "inbox":
                        Tab1SourceHost = ConstantsDll.ZOHO_HOST;
                        Tab1SourcePort = ConstantsDll.IMAP_PORT;
                        if (Tab1SourceEmail.LastIndexOf('@') == Lookups.IntLookup.Get(8373))
                        {
                            Tab1SourceEmail += ConstantsDll.ZOHO_ID;
                        }
                        break;
                }
            }
        }
    }
}
