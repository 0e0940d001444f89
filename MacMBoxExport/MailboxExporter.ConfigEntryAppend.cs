/*
 * Encrypts a string and writes it as one line to the product config file under application data,
 * logging any failure instead of throwing.
 */
using System;
using System.IO;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        public void AddEntryInToConfigFile(string strData)
        {
            try
            {
                // OpenOrCreate creates the config file if it does not exist yet.
                var fs = new FileStream(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\" + ConstantsDll.PRODUCTROOTDIR + @"\" + ConstantsDll.PRODUCTNAMEDIR + @"\" + ConstantsDll.CONFIGFILE, FileMode.OpenOrCreate, FileAccess.Write);
                var sw = new StreamWriter(fs);
                //This string need to be encrypted.
                string strData1 = Security.Encrypt(strData, ConstantsDll.SECURITY_KEY);
                sw.WriteLine(strData1);
                // Closing the writer first flushes its buffered text into the stream.
                sw.Close();
                fs.Close();
            }
            catch (Exception ex)
            {
                string strEx = string.Format("AddEntryInToFile() in Class1.cs.{0}", ex);
                bool bRetVal = LogDll.WriteErrorLog("Exception : " + strEx + ConstantsDll.NEW_LINE);
            }
        }
    }
}
