/*
 * Builds per-folder output paths for mbox and CSV exports under a destination root, opens mbox
 * writers on file streams, and hands MailBee IMAP messages over to Aspose. The methods keep no
 * shared fields; every result comes back through ref parameters, so a path resolved by one method
 * can be passed to a writer-opening method. Errors in the try blocks are written to LogDll rather
 * than thrown. The path methods return ZERO even after a logged failure, and only the two
 * writer-opening methods return ONE to report one.
 */
using System;
using System.Collections.Generic;

using System.IO;

using System.Net.Mail;
using System.Runtime.Versioning;

#region "Api Using Directives"
using Aspose.Email;

using Aspose.Email.Storage;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;

using Aspose.Email.Mime;
#endregion

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        public int ResolveMboxFilePath(ref string strActualName, string strTempItem, string DFP)
        {
            try
            {
                int intTempIndex = -1;
                string strTempItemTruncated;

                // A nested item keeps its full relative path for the folder but uses only its last
                // segment for the file name, e.g. "Inbox/Work" gives DFP, Inbox/Work, then Work
                // plus TWOEIGHT, joined by SLASH.
                intTempIndex = strTempItem.LastIndexOf(ConstantsDll.SLASH);

                if (intTempIndex != -1)
                {
                    strTempItemTruncated = strTempItem.Substring(intTempIndex + 1);

                    strActualName = DFP + ConstantsDll.SLASH + strTempItem + ConstantsDll.SLASH + strTempItemTruncated + ConstantsDll.TWOEIGHT;
                }
                else
                {
                    strActualName = DFP + ConstantsDll.SLASH + strTempItem + ConstantsDll.SLASH + strTempItem + ConstantsDll.TWOEIGHT;
                }

                // CreateDirectory also creates any missing parent folders, so nested items such as
                // "Inbox/Work" need no separate step per level.
                if (!System.IO.Directory.Exists(DFP + ConstantsDll.SLASH + strTempItem))
                {
                    System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(DFP + ConstantsDll.SLASH + strTempItem);
                }
            }
            catch (Exception ex)
            {
                string strExp = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                var isSuccess = LogDll.WriteErrorLog("##<@LmntVanam@>##" + strExp + "##<@Function= Winner_MacMBoxExport_STD.MailBox.EmailExport.Fourteen()@>##");

                // If building the path or creating the folder fails, this fallback places the file
                // straight under DFP with no per-item subfolder.
                strActualName = DFP + ConstantsDll.SLASH + strTempItem + ConstantsDll.TWOEIGHT;
            }

            try
            {
                // Checking length of full file path if it is exceeding 255 characters
                int iCtr = 1;
                // An over-long path is cut so that, with TWOEIGHT added back, it is exactly 249
                // characters, e.g. a 300-character path loses 51 characters from its end.
                if (strActualName.Length > 255)
                {
                    String s1 = "";
                    s1 = strActualName.Substring(0, 249 - ConstantsDll.TWOEIGHT.Length);
                    strActualName = s1;
                    strActualName = strActualName + ConstantsDll.TWOEIGHT;
                    iCtr = 1;
                    // The collision check runs only after truncation, because two long paths can
                    // cut down to the same prefix; the numeric suffix makes the name longer than
                    // 249 again.
                    while (System.IO.File.Exists(strActualName))
                    {
                        strActualName = s1 + ConstantsDll.UNDERSCORE + iCtr.ToString() + ConstantsDll.TWOEIGHT;
                        iCtr = iCtr + 1;
                    }
                }
                // Creating and then deleting the file checks that the path can actually be
                // written; a failure here is only logged, and the caller still gets ZERO.
                System.IO.File.Create(strActualName).Close();
                if (System.IO.File.Exists(strActualName))
                {

                    System.IO.File.Delete(strActualName);
                }
            }
            catch (Exception ex)
            {
                string strExp = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                var isSuccess = LogDll.WriteErrorLog("##<@LmntVanam@>##" + strExp + "##<@Function= Winner_MacMBoxExport_STD.MailBox.EmailExport.Fourteen()@>##");
            }

            return ConstantsDll.ZERO;
        }

        public int OpenMboxWriter(ref FileStream writeStream, string strActualName, ref MboxrdStorageWriter mboxrdStorageWriter)
        {
            try
            {
                // OpenOrCreate does not truncate an existing file.
                writeStream = new System.IO.FileStream(strActualName, FileMode.OpenOrCreate, FileAccess.Write);

                mboxrdStorageWriter = new MboxrdStorageWriter(writeStream, ConstantsDll.TRUE != 0);
            }
            catch (Exception ex)
            {
                string strExp = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                var isSuccess = LogDll.WriteErrorLog("##<@LmntVanam@>##" + strExp + "##<@Function= Winner_MacMBoxExport_STD.MailBox.EmailExport.Fifteen()@>##");

                // Because the writer is passed by ref, it may still hold an instance from earlier
                // use when construction here fails, so it is disposed before ONE is returned.
                if (mboxrdStorageWriter != null)
                {
                    mboxrdStorageWriter.Dispose();
                }

                return ConstantsDll.ONE;
            }

            return ConstantsDll.ZERO;
        }

        public int ResolveCsvFileAndAttachmentDir(ref string strCsvFileName, ref string strCsvAttDir, string strTempItem, string DFP)
        {
            try
            {
                int intTempIndex = -1;
                string strTempItemTruncated;

                intTempIndex = strTempItem.LastIndexOf(ConstantsDll.SLASH);

                if (intTempIndex != -1)
                {
                    strTempItemTruncated = strTempItem.Substring(intTempIndex + 1);

                    // The CSV file follows the same naming rule as the mbox path, using DotCsv in
                    // place of TWOEIGHT.
                    strCsvFileName = DFP + ConstantsDll.SLASH + strTempItem + ConstantsDll.SLASH + strTempItemTruncated + ConstantsDll.DotCsv;
                }
                else
                {
                    strCsvFileName = DFP + ConstantsDll.SLASH + strTempItem + ConstantsDll.SLASH + strTempItem + ConstantsDll.DotCsv;
                }

                try
                {

                    // TenAttachment is appended directly to the item path with no SLASH, so the
                    // attachment folder sits beside the item folder rather than inside it.
                    strCsvAttDir = DFP + ConstantsDll.SLASH + strTempItem + ConstantsDll.TenAttachment;
                    System.IO.Directory.CreateDirectory(strCsvAttDir);
                }
                catch (Exception ex)
                {
                    string strExp = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                    var isSuccess = LogDll.WriteErrorLog("##<@LmntVanam@>##" + strExp + "##<@Function= Winner_MacMBoxExport_STD.MailBox.EmailExport.Sixteen()@>##");
                    // If the attachment folder cannot be created, both outputs fall back to the
                    // root: attachments go to DFP and the CSV is named after PRODUCTROOTDIR.
                    strCsvAttDir = DFP;

                    strCsvFileName = DFP + ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.DotCsv;
                }
            }
            catch (Exception ex)
            {
                string strExp = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                var isSuccess = LogDll.WriteErrorLog("##<@LmntVanam@>##" + strExp + "##<@Function= Winner_MacMBoxExport_STD.MailBox.EmailExport.Sixteen()@>##");
            }

            return ConstantsDll.ZERO;
        }

        public int OpenThunderbirdMboxWriter(ref FileStream writeStreamTB, string fileNameTB, ref MboxrdStorageWriter mboxrdStorageWriterTB)
        {
            try
            {
                // Unlike OpenMboxWriter, this method does not dispose a writer in its catch block
                // and formats the error with trTwelve.
                writeStreamTB = new System.IO.FileStream(fileNameTB, FileMode.OpenOrCreate, FileAccess.Write);

                mboxrdStorageWriterTB = new MboxrdStorageWriter(writeStreamTB, ConstantsDll.TRUE != 0);
            }
            catch (Exception ex)
            {
                string strExp = string.Format(ConstantsDll.trTwelve, ex);
                var isSuccess = LogDll.WriteErrorLog("##<@LmntVanam@>##" + strExp + "##<@Function= Winner_MacMBoxExport_STD.MailBox.EmailExport.Seventeen()@>##");

                return ConstantsDll.ONE;
            }

            return ConstantsDll.ZERO;
        }

        public int SelectMailBeeFolderAndCount(ref MailBee.ImapMail.Imap imapClientObjMailBee, ref int iTotMailBeeCount, string item)
        {
            // MessageCount is read right after SelectFolder, so it gives the count for the folder
            // named by item; any exception from the client reaches the caller.
            bool blnSelectedFolder = imapClientObjMailBee.SelectFolder(item);
            iTotMailBeeCount = imapClientObjMailBee.MessageCount;
            return ConstantsDll.ZERO;
        }

        public int ConvertMailBeeToAsposeMessage(ref MailBee.Mime.MailMessage mailMessageMailBee, ref Aspose.Email.MailMessage mailMessage, ref MemoryStream streamMailBee)
        {
            // The message is written at the stream's current position, so the caller should pass
            // an empty stream; otherwise older bytes before that point would be loaded too.
            mailMessageMailBee.SaveMessage(streamMailBee);
            // Rewinding is required because Load reads from the current position, which after
            // saving is the end of the stream.
            streamMailBee.Position = 0;

            mailMessage = Aspose.Email.MailMessage.Load(streamMailBee);
            return ConstantsDll.ZERO;
        }
    }
}
