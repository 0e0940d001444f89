// Holder for the hidden strings behind MacMBoxExport.G (licence text, config-file texts, log
// prefixes): the table is not in the repository. Nothing is decoded here; every member answers an
// empty string, and _47 (a position) answers 0.
namespace MacMBoxExport
{
    public static class G
    {
        public static class LicCodec
        {
            public static string _3 = "";
        }

        public static class LoH
        {
            public static string _1 = "";
        }

        public static class S0E
        {
            public static string _0 = "", _2 = "", _7 = "", _17 = "", _28 = "", _29 = "", _30 = "", _31 = "",
                _32 = "", _33 = "", _34 = "", _36 = "", _37 = "", _38 = "", _39 = "", _40 = "", _41 = "", _42 = "",
                _43 = "", _44 = "", _45 = "", _46 = "", _48 = "", _49 = "";
            public static int _47 = 0;
        }
    }
}
