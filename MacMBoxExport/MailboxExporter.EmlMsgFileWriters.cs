/*
 * Builds unique output paths for exported messages and writes messages and contacts through
 * Aspose.Email. ResolveEmlFilePath (EML) and ResolveMsgFilePath (MSG) look for a file name that is not yet taken and
 * shorten paths over 242 characters. They then create and delete an empty file to confirm the path
 * can be written, and fall back to a per-folder counter name if it cannot. SaveMessageAsEmlOrEmlx, SaveMessageAsMsg and
 * SaveContactAsVCard save to a path chosen this way. IsMessageEmptyAsEml and IsMessageEmptyAsEmlStream report whether a message serializes
 * to an EML under 4 bytes, and BuildDocFileName derives a DOC name from an output path.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Sets strActualName to a free EML path built from DFP, str and strFileSavingName joined
        /// by ConstantsDll.SLASH. When iExportType is 2 it also sets strTempFileName1. It always
        /// returns 0, and failures show up only in the logged errors and the fallback name.
        /// </summary>
        public int ResolveEmlFilePath(ref string strActualName, string DFP, string str, string strFileSavingName, int index, ref string strTempFileName1, int iExportType)
        {
            strActualName = DFP + ConstantsDll.SLASH + str + ConstantsDll.SLASH + strFileSavingName + "." + ConstantsDll.EML;
            int i = 1;
            // Appends ConstantsDll.UNDERSCORE plus a counter starting at 1 until no file has that name.
            // For example, if the base name and suffix 1 both exist, the loop settles on suffix 2.
            while (File.Exists(strActualName))
            {
                strActualName = "";
                strActualName = DFP + ConstantsDll.SLASH + str + ConstantsDll.SLASH + strFileSavingName + ConstantsDll.UNDERSCORE + i.ToString() + "." + ConstantsDll.EML;
                i = i + 1;
            }
            try
            {
                // Paths over 242 characters keep their first 242 characters plus the last
                // character of the old path, then get the extension again. A 300-character path
                // becomes 243 characters before the extension, and the free-name search is
                // repeated on that shorter stem.
                if (strActualName.Length > 242)
                {
                    string s = "";
                    s = strActualName.Remove((242), strActualName.Length - 243);
                    strActualName = string.Empty;
                    strActualName = s;
                    strActualName = strActualName + "." + ConstantsDll.EML;		
                    int j = 1;		
                    while (File.Exists(strActualName))
                    {
                        strActualName = s + ConstantsDll.UNDERSCORE + j.ToString() + "." + ConstantsDll.EML;
                        j = j + 1;
                    }
                }
                // Creating and closing an empty file checks that the name can be written. A
                // failure here is only logged, so the existence test below decides what happens
                // next.
                File.Create(strActualName).Close();
            }
            catch (Exception ex)
            {
                string ExpStr = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                bool statusWrite = LogDll.WriteErrorLog("\r\n" + ExpStr + "\r\n\r\nDue to error, Unable to create file. So export is terminated");                
            }
            // The probe file is removed so the real save can use the name. If creation or deletion
            // failed, the name falls back to DFP, ConstantsDll.SLASH and this folder's converted
            // count at index, skipping the free-name search.
            if (File.Exists(strActualName))
            {
                try
                {
                    File.Delete(strActualName);
                }
                catch (Exception ex)
                {
                    string ExpStr = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                    LogDll.WriteErrorLog("\r\n" + ExpStr + "\r\n\r\nDue to error, Unable to delete file. So export is terminated");
                    strActualName = DFP + ConstantsDll.SLASH + ConvertedEMailsPerFolderCountList[index].ToString() + "." + ConstantsDll.EML;
                }
            }
            else
            {
                strActualName = DFP + ConstantsDll.SLASH + ConvertedEMailsPerFolderCountList[index].ToString() + "." + ConstantsDll.EML;
            }
            // For type 2 the final name gains an x (.emlx). strTempFileName1 gets the same path
            // with the MSG extension, which SaveMessageAsEmlOrEmlx uses as a staging file.
            if (iExportType == 2)
            {
                strActualName = strActualName + "x";
                strTempFileName1 = Path.ChangeExtension(strActualName, ConstantsDll.MSG);
            }
            return 0;
        }
        /// <summary>
        /// Writes the message to the path ResolveEmlFilePath chose. Type 2 goes through an MSG staging file and
        /// ends as EMLX, while other types save plain EML. It always returns 0, and save errors
        /// propagate to the caller.
        /// </summary>
        public int SaveMessageAsEmlOrEmlx(int iExportType, ref Aspose.Email.MailMessage mailMessage, string strActualName, string strTempFileName1)
        {
            if (iExportType == 2)
            {
                mailMessage.Save(strTempFileName1, (Aspose.Email.SaveOptions)Aspose.Email.SaveOptions.DefaultMsg);
                Aspose.Email.MailMessage mmFile = Aspose.Email.MailMessage.Load(strTempFileName1);
                mmFile.Save(strActualName, Aspose.Email.SaveOptions.CreateSaveOptions(Aspose.Email.MailMessageSaveType.EmlxFormat));
                // The staging MSG is deleted once the EMLX copy is written, so only the final file
                // remains.
                if (File.Exists(strTempFileName1))
                {
                    File.Delete(strTempFileName1);
                }
            }
            else
            {
                mailMessage.Save(strActualName, (Aspose.Email.SaveOptions)Aspose.Email.SaveOptions.DefaultEml);
            }
            return 0;
        }
        /// <summary>
        /// MSG counterpart of ResolveEmlFilePath, using the same name search, shortening and create-delete
        /// check. Its fallback uses the iCurConvertedEMailsPerFolder value passed in instead of the
        /// list lookup, and it has no type-2 branch.
        /// </summary>
        public int ResolveMsgFilePath(ref string strActualName, string DFP, string str, string strFileSavingName, int iCurConvertedEMailsPerFolder)
        {
            strActualName = DFP + ConstantsDll.SLASH + str + ConstantsDll.SLASH + strFileSavingName + "." + ConstantsDll.MSG;
            int i = 1;
            while (File.Exists(strActualName))
            {
                strActualName = "";
                strActualName = DFP + ConstantsDll.SLASH + str + ConstantsDll.SLASH + strFileSavingName + ConstantsDll.UNDERSCORE + i.ToString() + "." + ConstantsDll.MSG;
                i = i + 1;
            }
            try
            {
                if (strActualName.Length > 242)
                {
                    string s = "";
                    s = strActualName.Remove((242), strActualName.Length - 243);
                    strActualName = string.Empty;
                    strActualName = s;
                    strActualName = strActualName + "." + ConstantsDll.MSG;
                    int j = 1;
                    while (File.Exists(strActualName))
                    {
                        strActualName = s + ConstantsDll.UNDERSCORE + j.ToString() + "." + ConstantsDll.MSG;
                        j = j + 1;
                    }
                }
                File.Create(strActualName).Close();
            }	
            catch (Exception ex)	
            {	
                string ExpStr = string.Format(ConstantsDll.ERROR_FORMAT, ex);	
                bool statusWrite = LogDll.WriteErrorLog("\r\n" + ExpStr + "\r\n\r\nDue to error, Unable to create file. So export is terminated");	
            }	
            if (File.Exists(strActualName))	
            {	
                try	
                {	
                    File.Delete(strActualName);	
                }	
                catch (Exception ex)	
                {					
                    string ExpStr = string.Format(ConstantsDll.ERROR_FORMAT, ex);	
                    bool statusWrite = LogDll.WriteErrorLog("\r\n" + ExpStr + "\r\n\r\nDue to error, Unable to delete file. So export is terminated");	
                    strActualName = DFP + ConstantsDll.SLASH + iCurConvertedEMailsPerFolder.ToString() + "." + ConstantsDll.MSG;	
                }	
            }else	
            {	
                strActualName = DFP + ConstantsDll.SLASH + iCurConvertedEMailsPerFolder.ToString() + "." + ConstantsDll.MSG;	
            }	
            return 0;
        }
        public int SaveMessageAsMsg(ref Aspose.Email.MailMessage mailMessage, string strActualName)
        {
            // Saves as Unicode Outlook MSG with PreserveOriginalDates set, so the saved item keeps
            // the message's original dates.
            Aspose.Email.MsgSaveOptions msgOptions = new Aspose.Email.MsgSaveOptions(Aspose.Email.MailMessageSaveType.OutlookMessageFormatUnicode);
            msgOptions.PreserveOriginalDates = true;
            mailMessage.Save(strActualName, msgOptions);
            return 0;
        }
        public int SaveContactAsVCard(ref Aspose.Email.Mapi.MapiContact mapiMessageItem, string strActualName)
        {
            // Saves the contact as a vCard at the given path; errors propagate and the method
            // returns 0.
            mapiMessageItem.Save(strActualName, Aspose.Email.Mapi.ContactSaveFormat.VCard);
            return 0;
        }

        /// <summary>
        /// Returns true only when the message serializes to fewer than 4 bytes of EML, which counts
        /// as empty. A save failure is logged and returns false, the same result as a non-empty
        /// message, and the stream is discarded.
        /// </summary>
        public bool IsMessageEmptyAsEml(Aspose.Email.MailMessage mailMessage)
        {
            try
            {
                MemoryStream mStreamEML = new MemoryStream();
                mailMessage.Save(mStreamEML, Aspose.Email.SaveOptions.DefaultEml);
                if (mStreamEML.Length < 4)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                string ExpStr = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                bool statusWrite = LogDll.WriteErrorLog("\r\n" + ExpStr + "\r\n\r\n" + "Due to error, Unable to save EML to memory stream. Hence adding MSG instead of EML");
            }
            return false;
        }
        /// <summary>
        /// Runs the same check as IsMessageEmptyAsEml but writes into the caller's stream. When the result is
        /// false and no error occurred, the caller already holds the EML bytes.
        /// </summary>
        public bool IsMessageEmptyAsEmlStream(Aspose.Email.MailMessage mailMessage, ref MemoryStream memoryStream)
        {
            try
            {
                mailMessage.Save(memoryStream, Aspose.Email.SaveOptions.DefaultEml);
                if (memoryStream.Length < 4)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                string ExpStr = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                bool statusWrite = LogDll.WriteErrorLog("\r\n" + ExpStr + "\r\n\r\n" + "Due to error, Unable to save EML to memory stream. Hence adding MSG instead of EML");
            }
            return false;
        }
        /// <summary>
        /// Derives a DOC name by dropping the first 3 and last 4 characters of strActualName. For a
        /// 20-character name that keeps characters 3 to 15, then a dot and ConstantsDll.DOC are
        /// added.
        /// </summary>
        public int BuildDocFileName(ref string strDOCFileName, string strActualName)
        {
            int iLen = strActualName.Length;
            try
            {
                strDOCFileName = strActualName.Substring(3, iLen - 7);
                strDOCFileName = strDOCFileName + "." + ConstantsDll.DOC;
                // Over 240 characters, the stem is rebuilt from strActualName, cut the same way as
                // in ResolveEmlFilePath. A dot and ConstantsDll.DOC are then appended, and a ConstantsDll.UNDERSCORE
                // counter is added until no file exists with that name.
                if (strDOCFileName.Length > 240)
                {
                    string s = "";
                    s = strActualName.Remove((242), strActualName.Length - 243);
                    strDOCFileName = string.Empty;
                    strDOCFileName = s;
                    strDOCFileName = strDOCFileName + "." + ConstantsDll.DOC;
                    int i = 1;
                    while (File.Exists(strDOCFileName))
                    {
                        strDOCFileName = s + ConstantsDll.UNDERSCORE + i.ToString() + "." + ConstantsDll.DOC;
                        i = i + 1;
                    }
                }
            }
            catch (Exception ex)
            {
                // On any failure the error is logged and the unshortened derivation is used as the
                // result.
                string ExpStr = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                bool statusWrite = LogDll.WriteErrorLog("\r\n" + ExpStr + "\r\n\r\n");
                strDOCFileName = strActualName.Substring(3, iLen - 7);
                strDOCFileName = strDOCFileName + "." + ConstantsDll.DOC;
            }
            return 0;
        }
    }
}
