/*
 * Maps a chosen source name to handler numbers and help text by comparing it against strings
 * fetched by key, and hands the results back through ref parameters. GetSourceLoginUiHints first resets ih and iuh
 * to defaults, then walks an ordered chain of key groups using IsSourceOneOf. The first group with
 * a match decides which of ih, iuh, th and th1 get overwritten. th and th1 are never reset, so
 * they keep the caller's values whenever no branch assigns them.
 */
namespace MacMBoxExport
{
	public partial class MailboxExporter
	{
		public void GetSourceLoginUiHints(string selectedSource, ref int ih, ref int iuh, ref string th, ref string th1)
		{
			// Both numbers are reset before any check, so a null or unmatched source returns these
			// defaults rather than the caller's inputs.
			ih = Lookups.IntLookup.Get(8545);
			iuh = Lookups.IntLookup.Get(8549);
			if (selectedSource == null)
			{
				return;
			}
			// Groups are tested in order and only the first match runs, so a name found in two
			// groups gets only the earlier group's values.
			if (IsSourceOneOf(selectedSource, 14935, 15037, 15044, 15051, 11582))
			{
				ih = Lookups.IntLookup.Get(8837);
				th = Lookups.StringLookup.Get(16862);
			}
			else if (IsSourceOneOf(selectedSource, 15058))
			{
				ih = Lookups.IntLookup.Get(8841);
				th = Lookups.StringLookup.Get(16957);
				th1 = Lookups.StringLookup.Get(17095);
			}
			else if (IsSourceOneOf(selectedSource, 12574))
			{
				// For this source the flag decides the outcome: when set, only iuh changes and ih
				// keeps its default; otherwise ih and th are set.
				if (ConstantsDll.bEnableHostG)
				{
					iuh = Lookups.IntLookup.Get(8845);
				}
				else
				{
					ih = Lookups.IntLookup.Get(8849);
					th = Lookups.StringLookup.Get(16862);
				}
			}
			else if (IsSourceOneOf(selectedSource, 14952, 15065, 15079, 15090, 15112, 12801, 15139, 15180, 12633, 12555, 15246, 15361, 15511))
			{
				ih = Lookups.IntLookup.Get(8853);
				th = Lookups.StringLookup.Get(16862);
			}
			else if (IsSourceOneOf(selectedSource, 14969, 15681, 12289, 15386, 12673))
			{
				ih = Lookups.IntLookup.Get(8857);
				th = Lookups.StringLookup.Get(16862);
			}
			else if (IsSourceOneOf(selectedSource, 15907, 15944, 15269, 15526))
			{
				// Unlike most groups, this one sets iuh and leaves ih at its default.
				iuh = Lookups.IntLookup.Get(8861);
				th = Lookups.StringLookup.Get(16862);
			}
			else if (IsSourceOneOf(selectedSource, 15292))
			{
				th = Lookups.StringLookup.Get(17307);
				th1 = Lookups.StringLookup.Get(17451);
				iuh = Lookups.IntLookup.Get(8865);
			}
			else if (IsSourceOneOf(selectedSource, 10932, 10943))
			{
				ih = Lookups.IntLookup.Get(8869);
				th = Lookups.StringLookup.Get(17657);
				th1 = Lookups.StringLookup.Get(17451);
			}
			else if (IsSourceOneOf(selectedSource, 14986, 15003, 15072, 15101, 12591, 15586, 12610, 15315, 15411, 11868, 15541, 12122, 15760, 15781, 12837))
			{
				ih = Lookups.IntLookup.Get(8873);
				th = Lookups.StringLookup.Get(16862);
			}
			else if (IsSourceOneOf(selectedSource, 15802))
			{
				ih = Lookups.IntLookup.Get(8877);
				th = Lookups.StringLookup.Get(16862);
			}
			else if (IsSourceOneOf(selectedSource, 15020, 15121, 15694, 15707, 12735, 15213, 15605, 15624, 15643, 12814, 15338, 15436, 15461, 15486, 15556, 15571, 15733, 10992, 12652, 15823, 15844, 16841, 12700, 16007, 16056))
			{
				ih = Lookups.IntLookup.Get(8881);
				th = Lookups.StringLookup.Get(16862);
			}
			else if (IsSourceOneOf(selectedSource, 15886, 16109))
			{
				ih = Lookups.IntLookup.Get(8885);
				th = Lookups.StringLookup.Get(17799);
				th1 = Lookups.StringLookup.Get(17451);
			}
			else if (IsSourceOneOf(selectedSource, 15720))
			{
				ih = Lookups.IntLookup.Get(8889);
				th = Lookups.StringLookup.Get(17941);
				th1 = Lookups.StringLookup.Get(17451);
			}
			else if (IsSourceOneOf(selectedSource, 15130, 15662, 12776))
			{
				ih = Lookups.IntLookup.Get(8893);
				th = Lookups.StringLookup.Get(16862);
			}
		}

		/// <summary>
		/// Looks up each key's string on every call and compares it with case-sensitive ordinal
		/// equality, stopping at the first match. An empty key list returns false.
		/// </summary>
		private static bool IsSourceOneOf(string selectedSource, params int[] nameKeys)
		{
			foreach (int nameKey in nameKeys)
			{
				if (selectedSource == Lookups.StringLookup.Get(nameKey))
				{
					return true;
				}
			}
			return false;
		}
	}
}
