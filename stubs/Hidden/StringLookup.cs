// Holder for the hidden string table behind Lookups.StringLookup: the code's own texts are kept
// behind number keys and the table is not in the repository. Nothing is decoded here; every key
// answers an empty string.
namespace Lookups
{
    public static class StringLookup
    {
        public static string Get(int key) => "";
    }
}
