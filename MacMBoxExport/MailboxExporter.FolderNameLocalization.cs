/*
 * Maps a mail folder name between a localized form and a canonical form for one of eight interface
 * languages, with all text fetched from StringLookup by numeric key. ReturnLanguageText first
 * picks a language branch by comparing selectedLang with a looked-up language key. It then runs
 * two if/else chains. The first rewrites the caller's strText, passed by ref, to a canonical name
 * when it ends with a localized folder name. The second matches the possibly rewritten text
 * against the canonical names and returns that language's localized name, so the caller gets the
 * canonical name through the argument and the localized name as the return value.
 */
using System;
using Lookups;

namespace MacMBoxExport
{
	/// <summary>
	/// Holds no fields, so each call stands alone and depends only on its arguments and on what
	/// StringLookup returns.
	/// </summary>
	public partial class MailboxExporter
	{
		/// <summary>
		/// strText must not be null, since EndsWith and ToLower are called on it directly and would
		/// throw NullReferenceException. selectedLang is compared with the == operator, so the
		/// match is exact and case-sensitive. When it matches none of the eight language keys, the
		/// method returns an empty string and leaves strText unchanged.
		/// </summary>
		public string ReturnLanguageText(ref string strText, string selectedLang)
		{
			// Stays empty when no canonical name matches in the chosen branch, which is how a
			// caller can tell the folder name was not recognized.
			string result = string.Empty;
			// Every branch below uses the same canonical keys in the same order, 6251, 6299, 6333,
			// 6365, 6409, 6461, 6491, 6519 and 6547. Only the localized keys differ between
			// languages.
			if (selectedLang == StringLookup.Get(6205))
			{
				// First chain: a culture-sensitive, case-sensitive suffix test of the original
				// text against each localized name for this language. On a match the whole of
				// strText is replaced by the canonical name, not only its ending, so any path or
				// prefix before the folder name is dropped. The first match wins. If an earlier
				// name were itself an ending of a later one, text ending with the later one would
				// stop at the earlier. When nothing matches, strText keeps its value and the
				// second chain may still recognize it as an already canonical name.
				if (strText.EndsWith(StringLookup.Get(6216)))
				{
					// Example: text ending with the entry under 6216 becomes exactly the entry
					// under 6251, and the second chain then finds 6251 and returns the entry under
					// 6216 again.
					strText = StringLookup.Get(6251);
				}
				else if (strText.EndsWith(StringLookup.Get(6278)))
				{
					strText = StringLookup.Get(6299);
				}
				else if (strText.EndsWith(StringLookup.Get(6310)))
				{
					strText = StringLookup.Get(6333);
				}
				else if (strText.EndsWith(StringLookup.Get(6346)))
				{
					strText = StringLookup.Get(6365);
				}
				else if (strText.EndsWith(StringLookup.Get(6378)))
				{
					strText = StringLookup.Get(6409);
				}
				else if (strText.EndsWith(StringLookup.Get(6430)))
				{
					strText = StringLookup.Get(6461);
				}
				else if (strText.EndsWith(StringLookup.Get(6478)))
				{
					strText = StringLookup.Get(6491);
				}
				else if (strText.EndsWith(StringLookup.Get(6508)))
				{
					strText = StringLookup.Get(6519);
				}
				else if (strText.EndsWith(StringLookup.Get(6530)))
				{
					strText = StringLookup.Get(6547);
				}
				// Second chain: tests a lowercased copy of strText, made with the current culture,
				// while strText itself keeps its casing. It runs whether or not the first chain
				// changed anything, so a caller may also pass a name that is already canonical.
				if (strText.ToLower().EndsWith(StringLookup.Get(6251)))
				{
					// In every case the localized key returned here must be the one tested in the
					// first chain for the same canonical name. Changing one without the other
					// breaks the round trip for that folder.
					result = StringLookup.Get(6216);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6299)))
				{
					result = StringLookup.Get(6278);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6333)))
				{
					result = StringLookup.Get(6310);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6365)))
				{
					result = StringLookup.Get(6346);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6409)) || strText.ToLower().EndsWith(StringLookup.Get(6558)))
				{
					// Two canonical keys, 6409 and 6558, lead here, but the first chain only ever
					// writes the 6409 entry into strText. The 6558 form is therefore recognized
					// only when the caller already passes it. Every language branch has the same
					// pair.
					result = StringLookup.Get(6378);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6461)))
				{
					result = StringLookup.Get(6430);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6491)))
				{
					result = StringLookup.Get(6478);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6519)))
				{
					result = StringLookup.Get(6508);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6547)))
				{
					// Last case of this branch. Text matching no canonical name leaves result
					// empty, even though a non-matching strText was not rewritten either.
					result = StringLookup.Get(6530);
				}
			}
			else if (selectedLang == StringLookup.Get(6567))
			{
				// Same two-chain pattern for the language under key 6567. The localized keys run
				// 6580 through 6786 and pair with the canonical keys in the same order as the
				// first branch.
				if (strText.EndsWith(StringLookup.Get(6580)))
				{
					strText = StringLookup.Get(6251);
				}
				else if (strText.EndsWith(StringLookup.Get(6617)))
				{
					strText = StringLookup.Get(6299);
				}
				else if (strText.EndsWith(StringLookup.Get(6654)))
				{
					strText = StringLookup.Get(6333);
				}
				else if (strText.EndsWith(StringLookup.Get(6681)))
				{
					strText = StringLookup.Get(6365);
				}
				else if (strText.EndsWith(StringLookup.Get(6702)))
				{
					strText = StringLookup.Get(6409);
				}
				else if (strText.EndsWith(StringLookup.Get(6735)))
				{
					strText = StringLookup.Get(6461);
				}
				else if (strText.EndsWith(StringLookup.Get(6752)))
				{
					strText = StringLookup.Get(6491);
				}
				else if (strText.EndsWith(StringLookup.Get(6773)))
				{
					strText = StringLookup.Get(6519);
				}
				else if (strText.EndsWith(StringLookup.Get(6786)))
				{
					strText = StringLookup.Get(6547);
				}
				// Returns this language's entry for the canonical name that the lowercased text
				// ends with.
				if (strText.ToLower().EndsWith(StringLookup.Get(6251)))
				{
					result = StringLookup.Get(6580);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6299)))
				{
					result = StringLookup.Get(6617);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6333)))
				{
					result = StringLookup.Get(6654);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6365)))
				{
					result = StringLookup.Get(6681);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6409)) || strText.ToLower().EndsWith(StringLookup.Get(6558)))
				{
					result = StringLookup.Get(6702);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6461)))
				{
					result = StringLookup.Get(6735);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6491)))
				{
					result = StringLookup.Get(6752);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6519)))
				{
					result = StringLookup.Get(6773);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6547)))
				{
					result = StringLookup.Get(6786);
				}
			}
			else if (selectedLang == StringLookup.Get(6797))
			{
				// Branch for the language under key 6797, with localized keys 6810 through 6998.
				if (strText.EndsWith(StringLookup.Get(6810)))
				{
					strText = StringLookup.Get(6251);
				}
				else if (strText.EndsWith(StringLookup.Get(6847)))
				{
					strText = StringLookup.Get(6299);
				}
				else if (strText.EndsWith(StringLookup.Get(6870)))
				{
					strText = StringLookup.Get(6333);
				}
				else if (strText.EndsWith(StringLookup.Get(6893)))
				{
					strText = StringLookup.Get(6365);
				}
				else if (strText.EndsWith(StringLookup.Get(6910)))
				{
					strText = StringLookup.Get(6409);
				}
				else if (strText.EndsWith(StringLookup.Get(6947)))
				{
					strText = StringLookup.Get(6461);
				}
				else if (strText.EndsWith(StringLookup.Get(6964)))
				{
					// The localized entry 6964 is also used by the branches for 7259 and 7414, so
					// changing that entry changes the folder name in all three languages.
					strText = StringLookup.Get(6491);
				}
				else if (strText.EndsWith(StringLookup.Get(6981)))
				{
					strText = StringLookup.Get(6519);
				}
				else if (strText.EndsWith(StringLookup.Get(6998)))
				{
					strText = StringLookup.Get(6547);
				}
				// Maps canonical names back to the 6797 entries, mirroring the first chain of this
				// branch.
				if (strText.ToLower().EndsWith(StringLookup.Get(6251)))
				{
					result = StringLookup.Get(6810);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6299)))
				{
					result = StringLookup.Get(6847);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6333)))
				{
					result = StringLookup.Get(6870);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6365)))
				{
					result = StringLookup.Get(6893);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6409)) || strText.ToLower().EndsWith(StringLookup.Get(6558)))
				{
					result = StringLookup.Get(6910);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6461)))
				{
					result = StringLookup.Get(6947);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6491)))
				{
					result = StringLookup.Get(6964);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6519)))
				{
					result = StringLookup.Get(6981);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6547)))
				{
					result = StringLookup.Get(6998);
				}
			}
			else if (selectedLang == StringLookup.Get(7013))
			{
				// Branch for the language under key 7013, with localized keys 7028 through 7248.
				if (strText.EndsWith(StringLookup.Get(7028)))
				{
					strText = StringLookup.Get(6251);
				}
				else if (strText.EndsWith(StringLookup.Get(7069)))
				{
					strText = StringLookup.Get(6299);
				}
				else if (strText.EndsWith(StringLookup.Get(7106)))
				{
					strText = StringLookup.Get(6333);
				}
				else if (strText.EndsWith(StringLookup.Get(7141)))
				{
					strText = StringLookup.Get(6365);
				}
				else if (strText.EndsWith(StringLookup.Get(7158)))
				{
					strText = StringLookup.Get(6409);
				}
				else if (strText.EndsWith(StringLookup.Get(7195)))
				{
					strText = StringLookup.Get(6461);
				}
				else if (strText.EndsWith(StringLookup.Get(7214)))
				{
					// The entry 7214 is shared with the branch for 7574. Both languages rewrite
					// text ending with it to the 6491 canonical name.
					strText = StringLookup.Get(6491);
				}
				else if (strText.EndsWith(StringLookup.Get(7235)))
				{
					strText = StringLookup.Get(6519);
				}
				else if (strText.EndsWith(StringLookup.Get(7248)))
				{
					strText = StringLookup.Get(6547);
				}
				// Reverse mapping for this language. Line order follows the canonical keys, so the
				// 6558 alternative again lands on the 6409 case.
				if (strText.ToLower().EndsWith(StringLookup.Get(6251)))
				{
					result = StringLookup.Get(7028);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6299)))
				{
					result = StringLookup.Get(7069);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6333)))
				{
					result = StringLookup.Get(7106);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6365)))
				{
					result = StringLookup.Get(7141);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6409)) || strText.ToLower().EndsWith(StringLookup.Get(6558)))
				{
					result = StringLookup.Get(7158);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6461)))
				{
					result = StringLookup.Get(7195);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6491)))
				{
					result = StringLookup.Get(7214);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6519)))
				{
					result = StringLookup.Get(7235);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6547)))
				{
					result = StringLookup.Get(7248);
				}
			}
			else if (selectedLang == StringLookup.Get(7259))
			{
				// Branch for the language under key 7259. It reuses 6964 for the 6491 canonical
				// name, and 7351 appears here and in the 7414 branch.
				if (strText.EndsWith(StringLookup.Get(7274)))
				{
					strText = StringLookup.Get(6251);
				}
				else if (strText.EndsWith(StringLookup.Get(7297)))
				{
					strText = StringLookup.Get(6299);
				}
				else if (strText.EndsWith(StringLookup.Get(7310)))
				{
					strText = StringLookup.Get(6333);
				}
				else if (strText.EndsWith(StringLookup.Get(7323)))
				{
					strText = StringLookup.Get(6365);
				}
				else if (strText.EndsWith(StringLookup.Get(7336)))
				{
					strText = StringLookup.Get(6409);
				}
				else if (strText.EndsWith(StringLookup.Get(7351)))
				{
					strText = StringLookup.Get(6461);
				}
				else if (strText.EndsWith(StringLookup.Get(6964)))
				{
					// Shared entry 6964, the same one tested in the 6797 and 7414 branches.
					strText = StringLookup.Get(6491);
				}
				else if (strText.EndsWith(StringLookup.Get(7370)))
				{
					strText = StringLookup.Get(6519);
				}
				else if (strText.EndsWith(StringLookup.Get(7389)))
				{
					strText = StringLookup.Get(6547);
				}
				// Returns the 7259 entries; two of them, 7351 and 6964, are the same values other
				// branches return.
				if (strText.ToLower().EndsWith(StringLookup.Get(6251)))
				{
					result = StringLookup.Get(7274);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6299)))
				{
					result = StringLookup.Get(7297);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6333)))
				{
					result = StringLookup.Get(7310);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6365)))
				{
					result = StringLookup.Get(7323);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6409)) || strText.ToLower().EndsWith(StringLookup.Get(6558)))
				{
					result = StringLookup.Get(7336);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6461)))
				{
					result = StringLookup.Get(7351);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6491)))
				{
					// Returns the shared 6964 entry, matching what the first chain of this branch
					// tested for this canonical name.
					result = StringLookup.Get(6964);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6519)))
				{
					result = StringLookup.Get(7370);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6547)))
				{
					result = StringLookup.Get(7389);
				}
			}
			else if (selectedLang == StringLookup.Get(7414))
			{
				// Branch for the language under key 7414, with localized keys 7433 through 7559,
				// two of them shared with other branches.
				if (strText.EndsWith(StringLookup.Get(7433)))
				{
					strText = StringLookup.Get(6251);
				}
				else if (strText.EndsWith(StringLookup.Get(7470)))
				{
					strText = StringLookup.Get(6299);
				}
				else if (strText.EndsWith(StringLookup.Get(7485)))
				{
					strText = StringLookup.Get(6333);
				}
				else if (strText.EndsWith(StringLookup.Get(7498)))
				{
					strText = StringLookup.Get(6365);
				}
				else if (strText.EndsWith(StringLookup.Get(7509)))
				{
					strText = StringLookup.Get(6409);
				}
				else if (strText.EndsWith(StringLookup.Get(7351)))
				{
					// 7351 is the same entry the 7259 branch uses for the 6461 canonical name.
					strText = StringLookup.Get(6461);
				}
				else if (strText.EndsWith(StringLookup.Get(6964)))
				{
					// Shared 6964 again. Its text is rewritten to the 6491 canonical name in three
					// branches.
					strText = StringLookup.Get(6491);
				}
				else if (strText.EndsWith(StringLookup.Get(7542)))
				{
					strText = StringLookup.Get(6519);
				}
				else if (strText.EndsWith(StringLookup.Get(7559)))
				{
					strText = StringLookup.Get(6547);
				}
				// Reverse mapping for 7414. The shared entries 7351 and 6964 come back unchanged,
				// so two languages give the same localized names for those folders.
				if (strText.ToLower().EndsWith(StringLookup.Get(6251)))
				{
					result = StringLookup.Get(7433);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6299)))
				{
					result = StringLookup.Get(7470);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6333)))
				{
					result = StringLookup.Get(7485);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6365)))
				{
					result = StringLookup.Get(7498);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6409)) || strText.ToLower().EndsWith(StringLookup.Get(6558)))
				{
					result = StringLookup.Get(7509);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6461)))
				{
					result = StringLookup.Get(7351);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6491)))
				{
					result = StringLookup.Get(6964);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6519)))
				{
					result = StringLookup.Get(7542);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6547)))
				{
					result = StringLookup.Get(7559);
				}
			}
			else if (selectedLang == StringLookup.Get(7574))
			{
				// Branch for the language under key 7574, with localized keys 7585 through 7734.
				if (strText.EndsWith(StringLookup.Get(7585)))
				{
					strText = StringLookup.Get(6251);
				}
				else if (strText.EndsWith(StringLookup.Get(7600)))
				{
					strText = StringLookup.Get(6299);
				}
				else if (strText.EndsWith(StringLookup.Get(7631)))
				{
					strText = StringLookup.Get(6333);
				}
				else if (strText.EndsWith(StringLookup.Get(7662)))
				{
					strText = StringLookup.Get(6365);
				}
				else if (strText.EndsWith(StringLookup.Get(7673)))
				{
					strText = StringLookup.Get(6409);
				}
				else if (strText.EndsWith(StringLookup.Get(7700)))
				{
					strText = StringLookup.Get(6461);
				}
				else if (strText.EndsWith(StringLookup.Get(7214)))
				{
					// Shared entry 7214, also tested in the 7013 branch for the same canonical
					// name.
					strText = StringLookup.Get(6491);
				}
				else if (strText.EndsWith(StringLookup.Get(7717)))
				{
					strText = StringLookup.Get(6519);
				}
				else if (strText.EndsWith(StringLookup.Get(7734)))
				{
					strText = StringLookup.Get(6547);
				}
				// Reverse mapping for 7574, returning 7214 for the 6491 canonical name like the
				// 7013 branch.
				if (strText.ToLower().EndsWith(StringLookup.Get(6251)))
				{
					result = StringLookup.Get(7585);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6299)))
				{
					result = StringLookup.Get(7600);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6333)))
				{
					result = StringLookup.Get(7631);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6365)))
				{
					result = StringLookup.Get(7662);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6409)) || strText.ToLower().EndsWith(StringLookup.Get(6558)))
				{
					result = StringLookup.Get(7673);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6461)))
				{
					result = StringLookup.Get(7700);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6491)))
				{
					result = StringLookup.Get(7214);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6519)))
				{
					result = StringLookup.Get(7717);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6547)))
				{
					result = StringLookup.Get(7734);
				}
			}
			else if (selectedLang == StringLookup.Get(7743))
			{
				// Branch for the language under key 7743, the last one checked. Its localized
				// keys, 7758 through 7914, are not used by any other branch.
				if (strText.EndsWith(StringLookup.Get(7758)))
				{
					strText = StringLookup.Get(6251);
				}
				else if (strText.EndsWith(StringLookup.Get(7777)))
				{
					strText = StringLookup.Get(6299);
				}
				else if (strText.EndsWith(StringLookup.Get(7796)))
				{
					strText = StringLookup.Get(6333);
				}
				else if (strText.EndsWith(StringLookup.Get(7813)))
				{
					strText = StringLookup.Get(6365);
				}
				else if (strText.EndsWith(StringLookup.Get(7834)))
				{
					strText = StringLookup.Get(6409);
				}
				else if (strText.EndsWith(StringLookup.Get(7853)))
				{
					strText = StringLookup.Get(6461);
				}
				else if (strText.EndsWith(StringLookup.Get(7878)))
				{
					strText = StringLookup.Get(6491);
				}
				else if (strText.EndsWith(StringLookup.Get(7897)))
				{
					strText = StringLookup.Get(6519);
				}
				else if (strText.EndsWith(StringLookup.Get(7914)))
				{
					strText = StringLookup.Get(6547);
				}
				// Reverse mapping for 7743, following the same canonical key order.
				if (strText.ToLower().EndsWith(StringLookup.Get(6251)))
				{
					result = StringLookup.Get(7758);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6299)))
				{
					result = StringLookup.Get(7777);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6333)))
				{
					result = StringLookup.Get(7796);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6365)))
				{
					result = StringLookup.Get(7813);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6409)) || strText.ToLower().EndsWith(StringLookup.Get(6558)))
				{
					result = StringLookup.Get(7834);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6461)))
				{
					result = StringLookup.Get(7853);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6491)))
				{
					result = StringLookup.Get(7878);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6519)))
				{
					result = StringLookup.Get(7897);
				}
				else if (strText.ToLower().EndsWith(StringLookup.Get(6547)))
				{
					result = StringLookup.Get(7914);
				}
			}
			// Reached from every branch. It returns the localized name found by the second chain,
			// or an empty string when the language or folder name was not recognized. The
			// canonical name, if any, has already been written back through strText.
			return result;
		}
	}
}
