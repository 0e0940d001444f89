/*
 * Looks up the IMAP host and port for the source mailbox from the provider label chosen for a
 * batch-mode login, and writes both back through ref parameters. A single if/else-if chain
 * compares the label against ConstantsDll values. Most providers get a fixed host plus the shared
 * IMAP_PORT, and a few get their own port. The domain group builds the host from the e-mail
 * address, and the ConstantsDll.png branch copies the values the user typed. An unknown label
 * returns nothing and throws nothing, so the caller's variables keep whatever they held, and the
 * caller should set them before the call.
 */
namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Tab1SourceHost and Tab1SourcePort are outputs: each matching branch assigns both, and a
        /// label that matches nothing leaves them as passed in. Tab1SourceEmail is read only by the
        /// domain group, and Tab1Host and Tab1Port only by the ConstantsDll.png branch, so other
        /// labels ignore those arguments and they may hold anything, even null. The method touches
        /// no field of the class and keeps no state between calls, so calls for different mailboxes
        /// do not affect each other.
        /// </summary>
        public void Tab1LoginProcBatchModeDll(string selectedSource, ref string Tab1SourceHost, ref string Tab1SourcePort, string Tab1SourceEmail, string Tab1Host, string Tab1Port)
        {
            // A null label skips the whole chain and leaves both ref values unchanged, the same
            // outcome as a label that matches no branch.
            if (selectedSource != null)
            {
                // The chain compares with string ==, which is ordinal and case-sensitive, and the
                // first matching branch wins. A label must equal a constant exactly, which is why
                // some providers are tested against two or more constants. Moving a branch earlier
                // or later changes the result whenever two constants hold the same text.
                if (selectedSource == ConstantsDll.ONEAND1_NAME)
                {
                    // Fixed-host providers all follow this pattern: a host constant of their own
                    // plus the shared ConstantsDll.IMAP_PORT. A new provider needs a branch of the
                    // same shape, placed before any branch whose constant could hold the same
                    // text.
                    Tab1SourceHost = ConstantsDll.ONEAND1_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.ONE26)
                {
                    Tab1SourceHost = ConstantsDll.ONE26_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.ONE63)
                {
                    Tab1SourceHost = ConstantsDll.ONE63_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.AIM)
                {
                    Tab1SourceHost = ConstantsDll.AIM_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.AMAZON)
                {
                    Tab1SourceHost = ConstantsDll.AMAZON_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.Aol)
                {
                    Tab1SourceHost = ConstantsDll.AOL_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.ARCOR)
                {
                    Tab1SourceHost = ConstantsDll.ARCOR_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.ARUBA)
                {
                    Tab1SourceHost = ConstantsDll.ARUBA_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.ATNT)
                {
                    Tab1SourceHost = ConstantsDll.ATNT_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.BOL)
                {
                    Tab1SourceHost = ConstantsDll.BOL_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.BTMAIL)
                {
                    Tab1SourceHost = ConstantsDll.BTMAIL_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.BTOPENWORLDMAIL)
                {
                    Tab1SourceHost = ConstantsDll.BTOPENWORLDMAIL_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.CENTURY)
                {
                    Tab1SourceHost = ConstantsDll.CENTURY_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.charter)
                {
                    Tab1SourceHost = ConstantsDll.CHARTER_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.comcast)
                {
                    Tab1SourceHost = ConstantsDll.COMCAST_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.COX)
                {
                    Tab1SourceHost = ConstantsDll.COX_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.Earthlink_2_1)
                {
                    // Only this provider uses IMAP_PORT_EARTHLINK instead of the shared IMAP_PORT.
                    // The two assignments write separate variables, so their order makes no
                    // difference.
                    Tab1SourcePort = ConstantsDll.IMAP_PORT_EARTHLINK;
                    Tab1SourceHost = ConstantsDll.EARTHLINK_HOST;
                }
                else if (selectedSource == ConstantsDll.DOMAIN
                    || selectedSource == ConstantsDll.DOMAIN_2
                    || selectedSource == ConstantsDll.DOMAIN_3
                    || selectedSource == ConstantsDll.DOMAIN_4
                    || selectedSource == ConstantsDll.DOMAIN_5
                    || selectedSource == ConstantsDll.DOMAIN_6
                    || selectedSource == ConstantsDll.DOMAIN_7
                    || selectedSource == ConstantsDll.DOMAIN_8
                    || selectedSource == ConstantsDll.DOMAIN_9
                    || selectedSource == ConstantsDll.DOMAIN_10
                    || selectedSource == ConstantsDll.DOMAIN_11
                    || selectedSource == ConstantsDll.DOMAIN_12
                    || selectedSource == ConstantsDll.DOMAIN_13)
                {
                    // All thirteen DOMAIN constants lead here, for labels whose server is not
                    // fixed and must be built from the address. Tab1SourceEmail must be non-null
                    // on this path, because IndexOf is called on it and a null reference would
                    // throw NullReferenceException.
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    int atIndex = Tab1SourceEmail.IndexOf('@');
                    string domain = "";
                    // The host is cleared before the search, so an address without '@' gives an
                    // empty host rather than the value the caller passed in.
                    Tab1SourceHost = "";

                    if (atIndex != -1)
                    {
                        domain = Tab1SourceEmail.Substring(atIndex + 1);
                        Tab1SourceHost = ConstantsDll.CONSTANT_02 + domain;
                    }
                    // The port is written here as well as at the top of the branch. Both write
                    // IMAP_PORT, so the result is the same whether or not an '@' was found.
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.FASTMAIL_2)
                {
                    Tab1SourceHost = ConstantsDll.FASTMAIL_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.FAST_WEBNET)
                {
                    Tab1SourceHost = ConstantsDll.FAST_WEBNET_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.IBMV)
                {
                    Tab1SourceHost = ConstantsDll.IBMV_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.ICLOUD)
                {
                    Tab1SourceHost = ConstantsDll.ICLOUD_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.GMAIL
                    || selectedSource == ConstantsDll.BatchModel
                    || selectedSource == ConstantsDll.BATCHMODE
                    || selectedSource == ConstantsDll.BATCHMODE_2)
                {
                    // ConstantsDll.GMAIL is grouped with the batch-mode labels here and is tested
                    // before the GMAIL_NAME/Gmail branch further down. A label equal to GMAIL
                    // therefore gets BatchModeHost and BatchModePort, never GMAIL_HOST. This is
                    // the only branch that takes both host and port from the BatchMode constants.
                    Tab1SourceHost = ConstantsDll.BatchModeHost;
                    Tab1SourcePort = ConstantsDll.BatchModePort;
                }
                else if (selectedSource == ConstantsDll.png)
                {
                    // The ConstantsDll.png label copies the values the user typed without checking
                    // them, so an empty or null Tab1Host or Tab1Port is passed straight back to
                    // the caller. This is the only branch where host and port come from the
                    // arguments rather than from ConstantsDll.
                    Tab1SourceHost = Tab1Host;
                    Tab1SourcePort = Tab1Port;
                }
                else if (selectedSource == ConstantsDll.GMAIL_NAME || selectedSource == ConstantsDll.Gmail)
                {
                    // If either of these constants held the same text as a batch-mode constant
                    // above, that earlier branch would win and this one would not be reached.
                    Tab1SourceHost = ConstantsDll.GMAIL_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.GMX)
                {
                    Tab1SourceHost = ConstantsDll.GMX_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.GoDaddy)
                {
                    Tab1SourceHost = ConstantsDll.GODADDY_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.kpn)
                {
                    Tab1SourceHost = ConstantsDll.KPN_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.LIBERO)
                {
                    Tab1SourceHost = ConstantsDll.LIBERO_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.LYCOS)
                {
                    Tab1SourceHost = ConstantsDll.LYCOS_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.MAILRU)
                {
                    Tab1SourceHost = ConstantsDll.MAILRU_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.MAIL2WORLD)
                {
                    Tab1SourceHost = ConstantsDll.MAIL2WORLD_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.MWEB)
                {
                    Tab1SourceHost = ConstantsDll.MWEB_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.NAMECHEAP)
                {
                    Tab1SourceHost = ConstantsDll.NAMECHEAP_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.NAVER)
                {
                    Tab1SourceHost = ConstantsDll.NAVER_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.O2PL)
                {
                    Tab1SourceHost = ConstantsDll.O2PL_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.QQCOM || selectedSource == ConstantsDll.QQCOM_22)
                {
                    // Two labels share one host here; either one maps to QQCOM_HOST with the
                    // shared IMAP_PORT.
                    Tab1SourceHost = ConstantsDll.QQCOM_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.rackspace)
                {
                    Tab1SourceHost = ConstantsDll.RACKSPACE_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.REDIFF)
                {
                    Tab1SourceHost = ConstantsDll.REDIFF_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.SAPO)
                {
                    Tab1SourceHost = ConstantsDll.SAPO_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.SHAW)
                {
                    Tab1SourceHost = ConstantsDll.SHAW_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.SKY)
                {
                    Tab1SourceHost = ConstantsDll.SKY_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.Stofa_name)
                {
                    Tab1SourceHost = ConstantsDll.STOFA_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.SWISSCOM)
                {
                    Tab1SourceHost = ConstantsDll.SWISSCOM_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.TALK21)
                {
                    Tab1SourceHost = ConstantsDll.TALK21_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.telenet)
                {
                    Tab1SourceHost = ConstantsDll.TELENET_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.TELSTRA)
                {
                    Tab1SourceHost = ConstantsDll.TELSTRA_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.TELUS)
                {
                    Tab1SourceHost = ConstantsDll.TELUS_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.tiscali)
                {
                    Tab1SourceHost = ConstantsDll.TISCALI_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.T_Online)
                {
                    Tab1SourceHost = ConstantsDll.T_ONLINE_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.VAOL)
                {
                    Tab1SourceHost = ConstantsDll.VAOL_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.VYAHOO)
                {
                    Tab1SourceHost = ConstantsDll.VYAHOO_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.VIDEOTRON)
                {
                    Tab1SourceHost = ConstantsDll.VIDEOTRON_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.VIRGIN)
                {
                    Tab1SourceHost = ConstantsDll.VIRGIN_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.WANADOO)
                {
                    Tab1SourceHost = ConstantsDll.WANADOO_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.WEB_DE)
                {
                    Tab1SourceHost = ConstantsDll.WEB_DE_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.WINDSTREAM)
                {
                    Tab1SourceHost = ConstantsDll.WINDSTREAM_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.Yahoo || selectedSource == ConstantsDll.YAHOO)
                {
                    // Yahoo and YAHOO are separate constants, and both are listed so that the
                    // case-sensitive comparison lets either label reach YAHOO_HOST.
                    Tab1SourceHost = ConstantsDll.YAHOO_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.YANDEX)
                {
                    Tab1SourceHost = ConstantsDll.YANDEX_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.YEAH)
                {
                    Tab1SourceHost = ConstantsDll.YEAH_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
                else if (selectedSource == ConstantsDll.ZOHO)
                {
                    // This is the last branch and there is no final else. A non-null label that
                    // matches none of the constants above leaves Tab1SourceHost and Tab1SourcePort
                    // unchanged, and no error is reported.
                    Tab1SourceHost = ConstantsDll.ZOHO_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                }
            }
        }
    }
}
