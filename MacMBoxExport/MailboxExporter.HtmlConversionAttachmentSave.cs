/*
 * Exports one mail message and its attachments to disk. ExportMessageAsHtmlDocument saves each MAPI attachment under a
 * name that does not clash with existing files. It then builds a header from the date, sender,
 * recipients, subject and any overlong attachment names, wraps a body file's text in it and saves
 * the result through Aspose.Words. CheckAttachmentSizeLimit and CheckSizeAgainstAttachmentLimit test a size against a scaled limit, and
 * SaveAttachmentToItemFolder and SaveGraphAttachmentToItemFolder write one attachment into a per-item subfolder. Every step logs its
 * failures through LogDll and carries on, except the body-file read in ExportMessageAsHtmlDocument.
 */
using Aspose.Email.Mapi;
using Aspose.Email;
using Aspose.Words;
using Lookups;
using Syncfusion.Licensing;
using System;
using System.IO;
using System.Text;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Attachments and the delivery time come from mapiMessage, the other header fields from
        /// mailMessage, and str is the path of a body file read as UTF-8. The result is one of
        /// three looked-up codes: one if writing to the buffer fails, one if the save fails, and
        /// one when both steps succeed.
        /// </summary>
        public int ExportMessageAsHtmlDocument(MapiMessage mapiMessage, string strAttDir, MailMessage mailMessage, string str, string strDOCFileName)
        {
            // Collects attachment names whose length exceeds the looked-up limit, each followed by
            // a looked-up separator. If this ends up long enough, the header lists them.
            string str1 = string.Empty;
            // The outer catch only covers failures of the attachment enumeration itself; even then
            // the method goes on to build the document.
            try
            {
                foreach (MapiAttachment attachment in mapiMessage.Attachments)
                {
                    // A failure here is logged and skips only this attachment, including the
                    // ArgumentException from GetAttachmentFileName.
                    try
                    {
                        // Takes the first non-null of LongFileName, DisplayName and FileName, and
                        // falls back to a looked-up default name when all three are null.
                        string str4 = attachment.LongFileName == null ? (attachment.DisplayName == null ? (attachment.FileName == null ? StringLookup.Get(5967) : attachment.FileName) : attachment.DisplayName) : attachment.LongFileName;
                        if (str4.Length > IntLookup.GetInt(11857))
                        {
                            str1 += str4;
                            str1 += StringLookup.Get(5964);
                        }
                        // Applies eleven single-character replacements in sequence, each to the
                        // previous result, so a character produced by an earlier replacement can
                        // still be changed by a later one.
                        string str6 = str4.Replace((char)IntLookup.GetInt(11861), (char)IntLookup.GetInt(11865)).Replace((char)IntLookup.GetInt(11869), (char)IntLookup.GetInt(11873)).Replace((char)IntLookup.GetInt(11877), (char)IntLookup.GetInt(11881)).Replace((char)IntLookup.GetInt(11885), (char)IntLookup.GetInt(11889)).Replace((char)IntLookup.GetInt(11893), (char)IntLookup.GetInt(11897)).Replace((char)IntLookup.GetInt(11901), (char)IntLookup.GetInt(11905)).Replace((char)IntLookup.GetInt(11909), (char)IntLookup.GetInt(11913)).Replace((char)IntLookup.GetInt(11917), (char)IntLookup.GetInt(11921)).Replace((char)IntLookup.GetInt(11925), (char)IntLookup.GetInt(11929)).Replace((char)IntLookup.GetInt(11933), (char)IntLookup.GetInt(11937)).Replace((char)IntLookup.GetInt(11941), (char)IntLookup.GetInt(11945));
                        string str7 = strAttDir + ConstantsDll.SLASH + GetAttachmentFileName(str6);
                        // Keeps the first candidate so that every retry starts again from the
                        // original name. For "report.pdf", each try becomes "report" + UNDERSCORE +
                        // counter + ".pdf" instead of stacking suffixes onto the last attempt.
                        string userFileName = str7;
                        int num1 = IntLookup.GetInt(11949);
                        while (File.Exists(str7))
                        {
                            FileInfo fileInfo = new FileInfo(userFileName);
                            string name = fileInfo.Name;
                            string extension = fileInfo.Extension;
                            // Strips the extension from the file name. For "report.pdf" the
                            // Extension is ".pdf", so Remove(6, 4) leaves "report". A name with no
                            // dot has an empty extension and stays whole.
                            string str8 = name.Remove(name.Length - extension.Length, extension.Length);
                            str7 = strAttDir + ConstantsDll.SLASH + str8 + ConstantsDll.UNDERSCORE + num1.ToString() + extension;
                            num1 += IntLookup.GetInt(11981);
                        }
                        attachment.Save(str7);
                    }
                    catch (Exception ex)
                    {
                        LogDll.WriteErrorLog(StringLookup.Get(2729) + string.Format(ConstantsDll.ERROR_FORMAT, (object)ex) + StringLookup.Get(20902));
                    }
                }
            }
            catch (Exception ex1)
            {
                LogDll.WriteErrorLog(StringLookup.Get(2729) + string.Format(ConstantsDll.ERROR_FORMAT, (object)ex1) + StringLookup.Get(20929));
            }
            // This read sits outside any try, so a missing or unreadable body file throws to the
            // caller before any header is built.
            byte[] bytes = File.ReadAllBytes(str);
            string input = StringLookup.Get(18242);
            // Each header field has its own try, so a null or failing property only drops that
            // field and logs it. The other fields are still written.
            try
            {
                // The MAPI delivery time is used when its text is longer than the looked-up
                // threshold. Only otherwise does the code fall back to the MailMessage date.
                if (mapiMessage.DeliveryTime.ToString().Length > IntLookup.GetInt(11985))
                    input = input + StringLookup.Get(18428) + mapiMessage.DeliveryTime.ToString() + StringLookup.Get(18449);
                else if (mailMessage.Date.ToString().Length > IntLookup.GetInt(11989))
                    input = input + StringLookup.Get(18428) + mailMessage.Date.ToString() + StringLookup.Get(18449);
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(StringLookup.Get(2729) + string.Format(ConstantsDll.ERROR_FORMAT, (object)ex) + StringLookup.Get(20956));
            }
            try
            {
                if (((object)mailMessage.From).ToString().Length > IntLookup.GetInt(11993))
                {
                    string str3 = ((object)mailMessage.From).ToString();
                    // Removes every occurrence of two looked-up substrings from the address text
                    // before it is added. The To, CC and Bcc blocks below use the same two
                    // substrings.
                    string str4 = str3.Replace(StringLookup.Get(4231), "").Replace(StringLookup.Get(4243), "");
                    input = input + StringLookup.Get(18493) + str4 + StringLookup.Get(18449);
                }
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(StringLookup.Get(2729) + string.Format(ConstantsDll.ERROR_FORMAT, (object)ex) + StringLookup.Get(20983));
            }
            try
            {
                if (((object)mailMessage.To).ToString().Length > IntLookup.GetInt(11997))
                {
                    string str3 = ((object)mailMessage.To).ToString();
                    string str4 = str3.Replace(StringLookup.Get(4231), "").Replace(StringLookup.Get(4243), "");
                    input = input + StringLookup.Get(18537) + str4 + StringLookup.Get(18449);
                }
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(StringLookup.Get(2729) + string.Format(ConstantsDll.ERROR_FORMAT, (object)ex) + StringLookup.Get(21010));
            }
            try
            {
                // CC and Bcc are tested by address count, while From and To are tested by the
                // length of their text.
                if (mailMessage.CC.Count > IntLookup.GetInt(12001))
                {
                    string str3 = ((object)mailMessage.CC).ToString();
                    string str4 = str3.Replace(StringLookup.Get(4231), "").Replace(StringLookup.Get(4243), "");
                    input = input + StringLookup.Get(18577) + str4 + StringLookup.Get(18449);
                }
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(StringLookup.Get(2729) + string.Format(ConstantsDll.ERROR_FORMAT, (object)ex) + StringLookup.Get(21037));
            }
            try
            {
                if (mailMessage.Bcc.Count > IntLookup.GetInt(12005))
                {
                    string str3 = ((object)mailMessage.Bcc).ToString();
                    string str4 = str3.Replace(StringLookup.Get(4231), "").Replace(StringLookup.Get(4243), "");
                    input = input + StringLookup.Get(18617) + str4 + StringLookup.Get(18449);
                }
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(StringLookup.Get(2729) + string.Format(ConstantsDll.ERROR_FORMAT, (object)ex) + StringLookup.Get(21064));
            }
            try
            {
                if (mailMessage.Subject.ToString().Length > IntLookup.GetInt(12009))
                {
                    input = input + StringLookup.Get(18659) + mailMessage.Subject.ToString() + StringLookup.Get(18449);
                }
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(StringLookup.Get(2729) + string.Format(ConstantsDll.ERROR_FORMAT, (object)ex) + StringLookup.Get(21091));
            }
            if (str1.Length > IntLookup.GetInt(12101))
                input = input + StringLookup.Get(18709) + str1.ToString() + StringLookup.Get(18449);
            // The body text is placed between two looked-up strings after the header.
            string str10 = input + StringLookup.Get(18742);
            string str11 = str10 + Encoding.UTF8.GetString(bytes);
            string str12 = str11 + StringLookup.Get(18747);
            MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(str12));
            try
            {
                // Trims the target name by a looked-up start and length, keeping the part in front
                // of the extension. Clashing names are then rebuilt as that base plus UNDERSCORE, a
                // counter and the looked-up suffix.
                string str3 = strDOCFileName.Substring(IntLookup.GetInt(12105), strDOCFileName.Length - IntLookup.GetInt(12109));
                int num1 = IntLookup.GetInt(12113);
                while (File.Exists(strDOCFileName))
                {
                    strDOCFileName = str3 + ConstantsDll.UNDERSCORE + num1.ToString() + StringLookup.Get(18787);
                    num1 += IntLookup.GetInt(12117);
                }
                // The MemoryStream wraps an existing byte array, so it has a fixed size and this
                // write goes over the same bytes it was built from.
                StreamWriter streamWriter = new StreamWriter((Stream)memoryStream);
                streamWriter.Write(str12);
                streamWriter.Flush();
                memoryStream.Position = 0;
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(StringLookup.Get(2729) + string.Format(ConstantsDll.ERROR_FORMAT, (object)ex) + StringLookup.Get(20929));
                return IntLookup.GetInt(12121);
            }
            try
            {
                // The buffer is loaded as UTF-8 and saved in the looked-up SaveFormat to the name
                // chosen by the loop above.
                new Document((Stream)memoryStream, new Aspose.Words.Loading.LoadOptions()
                {
                    Encoding = Encoding.UTF8
                }).Save(strDOCFileName, (SaveFormat)IntLookup.GetInt(12125));
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(StringLookup.Get(2729) + string.Format(ConstantsDll.ERROR_FORMAT, (object)ex) + StringLookup.Get(20929));
                return IntLookup.GetInt(12129);
            }
            return IntLookup.GetInt(12133);
        }

        /// <summary>
        /// Saves the attachment into memory only to measure its byte length. The limit is
        /// dTab3AttSizeCheckDouble1 multiplied by two looked-up factors. A failed save is logged
        /// and leads to the default return.
        /// </summary>
        public bool CheckAttachmentSizeLimit(MapiAttachment att, double dTab3AttSizeCheckDouble1)
        {
            try
            {
                MemoryStream memoryStream = new MemoryStream();
                att.Save((Stream)memoryStream);
                if (memoryStream.Length > Convert.ToInt64(dTab3AttSizeCheckDouble1 * IntLookup.GetDouble(12137) * IntLookup.GetDouble(12145)))
                    return IntLookup.GetInt(12153) != 0;
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(StringLookup.Get(2729) + string.Format(ConstantsDll.ERROR_FORMAT, (object)ex) + StringLookup.Get(21118));
            }
            return IntLookup.GetInt(12157) != 0;
        }

        /// <summary>
        /// Works like CheckAttachmentSizeLimit but takes the size directly. Convert.ToInt64 rounds the scaled limit
        /// to the nearest whole number and throws OverflowException when it is out of range. That
        /// exception is caught and the default return follows.
        /// </summary>
        public bool CheckSizeAgainstAttachmentLimit(int size, double dTab3AttSizeCheckDouble1)
        {
            try
            {
                long num = (long)size;
                if (num > Convert.ToInt64(dTab3AttSizeCheckDouble1 * IntLookup.GetDouble(12161) * IntLookup.GetDouble(12169)))
                    return IntLookup.GetInt(12177) != 0;
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(StringLookup.Get(2729) + string.Format(ConstantsDll.ERROR_FORMAT, (object)ex) + StringLookup.Get(21145));
            }
            return IntLookup.GetInt(12181) != 0;
        }

        /// <summary>
        /// Path.GetFileName drops any directory part, so a name that changes under it is rejected.
        /// For example "a/b.txt" becomes "b.txt" and throws, and so do an empty name, "." and "..".
        /// </summary>
        private static string GetAttachmentFileName(string name)
        {
            string fileName = Path.GetFileName(name);
            if (string.IsNullOrEmpty(fileName) || fileName != name || fileName == "." || fileName == "..")
                throw new ArgumentException("Invalid attachment file name: " + name);
            return fileName;
        }

        /// <summary>
        /// Creates DFP + SLASH + strTempItem when it is missing, then saves the attachment there
        /// under a free name found by the same counter loop as ExportMessageAsHtmlDocument. Any exception, including a
        /// rejected name, is logged and the second looked-up value is returned.
        /// </summary>
        public bool SaveAttachmentToItemFolder(string DFP, string strTempItem, string strAttachmentName, MapiAttachment att)
        {
            try
            {
                strAttachmentName = GetAttachmentFileName(strAttachmentName);
                string path = DFP + ConstantsDll.SLASH + strTempItem;
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                string str1 = path + ConstantsDll.SLASH + strAttachmentName;
                string userFileName = str1;
                int num1 = IntLookup.GetInt(12185);
                while (File.Exists(str1))
                {
                    FileInfo fileInfo = new FileInfo(userFileName);
                    string name = fileInfo.Name;
                    string extension = fileInfo.Extension;
                    string str2 = name.Remove(name.Length - extension.Length, extension.Length);
                    str1 = path + ConstantsDll.SLASH + str2 + ConstantsDll.UNDERSCORE + num1.ToString() + extension;
                    num1 += IntLookup.GetInt(12217);
                }
                att.Save(str1);
                return IntLookup.GetInt(12221) != 0;
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(StringLookup.Get(2729) + string.Format(ConstantsDll.ERROR_FORMAT, (object)ex) + StringLookup.Get(21176));
            }
            return IntLookup.GetInt(12225) != 0;
        }

        /// <summary>
        /// Same folder and naming steps as SaveAttachmentToItemFolder, for a Microsoft Graph attachment whose
        /// ContentBytes are written as is. A null ContentBytes makes File.WriteAllBytes throw,
        /// which is logged.
        /// </summary>
        public bool SaveGraphAttachmentToItemFolder(
          string DFP,
          string strTempItem,
          string strAttachmentName,
          Microsoft.Graph.Models.FileAttachment att)
        {
            try
            {
                strAttachmentName = GetAttachmentFileName(strAttachmentName);
                string path = DFP + ConstantsDll.SLASH + strTempItem;
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                string str1 = path + ConstantsDll.SLASH + strAttachmentName;
                string userFileName = str1;
                int num1 = IntLookup.GetInt(12229);
                while (File.Exists(str1))
                {
                    FileInfo fileInfo = new FileInfo(userFileName);
                    string name = fileInfo.Name;
                    string extension = fileInfo.Extension;
                    string str2 = name.Remove(name.Length - extension.Length, extension.Length);
                    str1 = path + ConstantsDll.SLASH + str2 + ConstantsDll.UNDERSCORE + num1.ToString() + extension;
                    num1 += IntLookup.GetInt(12261);
                }
                File.WriteAllBytes(str1, att.ContentBytes);
                return IntLookup.GetInt(12265) != 0;
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(StringLookup.Get(2729) + string.Format(ConstantsDll.ERROR_FORMAT, (object)ex) + StringLookup.Get(21176));
            }
            return IntLookup.GetInt(12269) != 0;
        }

        /// <summary>
        /// Registers the looked-up key with SyncfusionLicenseProvider. Failures are logged and not
        /// rethrown, so the caller does not learn of them.
        /// </summary>
        public void RegisterSyncfusionLicense()
        {
            try
            {
                SyncfusionLicenseProvider.RegisterLicense(StringLookup.Get(21203));
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(StringLookup.Get(2729) + string.Format(ConstantsDll.ERROR_FORMAT, (object)ex) + StringLookup.Get(21373));
            }
        }

        /// <summary>
        /// Assigns the looked-up key to MailBee.Global.LicenseKey. An exception from the assignment
        /// is only logged.
        /// </summary>
        public void RegisterMailBeeLicense()
        {
            try
            {
                MailBee.Global.LicenseKey = StringLookup.Get(21400);
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(StringLookup.Get(2729) + string.Format(ConstantsDll.ERROR_FORMAT, (object)ex) + StringLookup.Get(21479));
            }
        }
    }
}
