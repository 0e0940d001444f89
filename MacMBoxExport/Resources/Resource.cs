using System.Resources;

namespace MacMBoxExport.Resources
{
    /// <summary>
    /// Strongly typed access to Resource.resx (the texts CreateOLMFile writes), embedded under the
    /// name MacMBoxExport.Resources.Resource.resources.
    /// </summary>
    public static class Resource
    {
        static readonly ResourceManager manager = new ResourceManager("MacMBoxExport.Resources.Resource", typeof(Resource).Assembly);

        public static string A => manager.GetString("A");
        public static string B => manager.GetString("B");
        public static string C => manager.GetString("C");
        public static string D => manager.GetString("D");
        public static string E => manager.GetString("E");
        public static string F => manager.GetString("F");
        public static string G => manager.GetString("G");
        public static string H => manager.GetString("H");
        public static string I => manager.GetString("I");
        public static string J => manager.GetString("J");
        public static string K => manager.GetString("K");
        public static string DD_Files => manager.GetString("DD_Files");
        public static string ForwardSlash => manager.GetString("ForwardSlash");
        public static string LogDll_WriteErrorLog => manager.GetString("LogDll_WriteErrorLog");
        public static string String => manager.GetString("String");
    }
}
