// Holder for the hidden number table behind Lookups.IntLookup: the code's own numbers (positions,
// ports, time-outs) are kept behind keys and the table is not in the repository. Nothing is decoded
// here; every key answers 0.
namespace Lookups
{
    public static class IntLookup
    {
        public static int Get(int key) => 0;
        public static int GetInt(int key) => 0;
        public static double GetDouble(int key) => 0;
    }
}
