/*
 * Matches an option string against a fixed chain of looked-up strings and returns the integer
 * paired with the first one that is equal. Both sides of each pairing come from
 * Lookups.StringLookup and Lookups.IntLookup by key on every call. MailboxExporter keeps no state
 * of its own, so calls do not depend on call order.
 */
using System.Security.Cryptography;
using MailBee.Mime;
using MailBee.ImapMail;
using Aspose.Email.Mapi;

namespace MacMBoxExport
{
    /// <summary>
    /// Has no fields, so calls made through one instance do not affect each other.
    /// </summary>
    public partial class MailboxExporter
    {
        /// <summary>
        /// Strings are compared with ==, which is ordinal and case-sensitive, so str must match a
        /// looked-up string exactly, with the same letter case and spacing. A null str matches only
        /// a lookup that itself returns null.
        /// </summary>
        public int GetSelectedExportType(string str)
        {
            // Set before any comparison, so an empty or unlisted option keeps the value from key
            // 4949.
            int res = Lookups.IntLookup.Get(4949);
            // Branches are tested from top to bottom, and testing stops at the first equal string,
            // so if two keys return the same text, the earlier pairing wins. An option matched at
            // the third branch costs three StringLookup calls and two IntLookup calls. An
            // unmatched option costs all 28 string lookups.
            if (str == Lookups.StringLookup.Get(10810))
                res = Lookups.IntLookup.Get(5033);
            else if (str == Lookups.StringLookup.Get(10817))
                res = Lookups.IntLookup.Get(5037);
            else if (str == Lookups.StringLookup.Get(10824))
                res = Lookups.IntLookup.Get(5041);
            else if (str == Lookups.StringLookup.Get(10833))
                res = Lookups.IntLookup.Get(5045);
            else if (str == Lookups.StringLookup.Get(10840))
                res = Lookups.IntLookup.Get(5049);
            else if (str == Lookups.StringLookup.Get(10849))
                res = Lookups.IntLookup.Get(5053);
            else if (str == Lookups.StringLookup.Get(10858))
                res = Lookups.IntLookup.Get(5057);
            else if (str == Lookups.StringLookup.Get(10865))
                res = Lookups.IntLookup.Get(5061);
            else if (str == Lookups.StringLookup.Get(10872))
                res = Lookups.IntLookup.Get(5065);
            else if (str == Lookups.StringLookup.Get(10895))
                res = Lookups.IntLookup.Get(5069);
            else if (str == Lookups.StringLookup.Get(10902))
                res = Lookups.IntLookup.Get(5073);
            else if (str == Lookups.StringLookup.Get(10909))
                res = Lookups.IntLookup.Get(5077);
            else if (str == Lookups.StringLookup.Get(10916))
                res = Lookups.IntLookup.Get(5081);
            else if (str == Lookups.StringLookup.Get(10923))
                res = Lookups.IntLookup.Get(5085);
            else if (str == Lookups.StringLookup.Get(10932))
                res = Lookups.IntLookup.Get(5089);
            else if (str == Lookups.StringLookup.Get(10943))
                res = Lookups.IntLookup.Get(5093);
            else if (str == Lookups.StringLookup.Get(10958))
                res = Lookups.IntLookup.Get(5097);
            else if (str == Lookups.StringLookup.Get(10977))
                res = Lookups.IntLookup.Get(5101);
            else if (str == Lookups.StringLookup.Get(10992))
                res = Lookups.IntLookup.Get(5105);
            else if (str == Lookups.StringLookup.Get(11013))
                res = Lookups.IntLookup.Get(5109);
            else if (str == Lookups.StringLookup.Get(11024))
                res = Lookups.IntLookup.Get(5113);
            else if (str == Lookups.StringLookup.Get(11039))
                res = Lookups.IntLookup.Get(5117);
            else if (str == Lookups.StringLookup.Get(11062))
                res = Lookups.IntLookup.Get(5121);
            else if (str == Lookups.StringLookup.Get(11093))
                res = Lookups.IntLookup.Get(5125);
            else if (str == Lookups.StringLookup.Get(11108))
                res = Lookups.IntLookup.Get(5129);
            else if (str == Lookups.StringLookup.Get(11157))
                res = Lookups.IntLookup.Get(5133);
            else if (str == Lookups.StringLookup.Get(11200))
                res = Lookups.IntLookup.Get(5137);
            else if (str == Lookups.StringLookup.Get(11245))
                res = Lookups.IntLookup.Get(5141);
            // Holds either the default or exactly one branch's integer, because each matching
            // branch overwrites res once.
            return res;
        }
    }
}
