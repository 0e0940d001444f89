/*
 * Sets up Aspose component licences from a bundled encoded string, hashes an e-mail into an
 * activation value, and keeps a small licence record in a per-user file under ApplicationData.
 * CreateConfigFile writes the record by truncating the file and writing an encrypted header line.
 * Each AddEntryInToConfigFile call then appends one encrypted line, and
 * CreateNewConfigFileWithLicKey chains these calls in a fixed order. ActivateLic first writes a
 * new record to a numbered side file, then swaps it in and keeps the previous file under a backup
 * name. ReadEntryFromConfigFile, ReadLicFromConfigFile and CheckProductType reopen the same file
 * and decrypt it line by line, and every method rebuilds the same directory path and mostly
 * reports failure through a logged error and a status value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {        
        public string MailBeeDelimeterDest;
        public bool sourceLoginFlag;
        /// <summary>
        /// Every list field is created empty along with the object, so it is never null unless a
        /// caller assigns null to it.
        /// </summary>
        public List<string> ToList = new List<string>();
        public List<string> CcList = new List<string>();
        public List<string> BccList = new List<string>();
        public List<string> BodyList = new List<string>();
        public List<string> OfficeAdminUserList = new List<string>();

        public List<string> FromListF = new List<string>();
        public List<string> ToListF = new List<string>();
        public List<string> CcListF = new List<string>();
        public List<string> BccListF = new List<string>();
        public List<string> BodyListF = new List<string>();

        public List<string> inputListFin = new List<string>();
        public List<string> inputListFinFIDDll = new List<string>();
        public List<int> inputListFinArchFlag = new List<int>();
        public List<string> inputListFinRoot = new List<string>();
        public List<string> inputListAEmail = new List<string>();
        public List<string> inputListFidAd = new List<string>();
        public List<int> TotEMailsPerFolderCountList = new List<int>();

        public List<string> inputListFinUserEmail = new List<string>();
        public List<string> strMailbox = new List<string>();
        public List<string> BodyListSource = new List<string>();
        public List<int> ConvertedEMailsPerFolderCountList = new List<int>();
        public List<int> DeletedAttPerFolderCountList = new List<int>();
        public List<int> FailedEMailsPerFolderCountList = new List<int>();
        public List<string> ExportedStatusList = new List<string>();

        public List<Aspose.Email.Storage.Pst.FolderInfo> inputListFinPSTFolderInfo = new List<Aspose.Email.Storage.Pst.FolderInfo>();
        public List<String> inputListFinOLMFolderInfo = new List<String>();
        public List<Aspose.Email.Storage.Mbox.MboxrdStorageWriter> inputListFinMBOXFileInfo = new List<Aspose.Email.Storage.Mbox.MboxrdStorageWriter>();
        public List<String> inputListFinCSVFolderInfo = new List<String>();
        public List<String> inputListFinCSVAttFolderInfo = new List<String>();
        public List<Aspose.Email.Storage.Mbox.MboxrdStorageWriter> inputListFinTBFileInfo = new List<Aspose.Email.Storage.Mbox.MboxrdStorageWriter>();

        /// <summary>
        /// These strings start as empty literals rather than null.
        /// </summary>
        public string strContentsDll = "";
        public string BodyDllText = "";
        public string strContentsCalDll = "";
        public string strContentsConDll = "";

        #region Licensing
        /// <summary>
        /// Read encoded license.
        /// </summary>
        public void ReadEncodedLic()
        {
            // The licence text is decoded from Base64 into a UTF-8 string and then re-encoded to
            // bytes for the stream. Any failure is swallowed, so a bad licence leaves Aspose.Email
            // without one and writes no log entry.
            try
            {
                byte[] decbuff = Convert.FromBase64String(MacMBoxExport.G.LicCodec._3);
                string decodedStr = System.Text.Encoding.UTF8.GetString(decbuff);
                MemoryStream licFileStream = new MemoryStream(Encoding.UTF8.GetBytes(decodedStr));
                Aspose.Email.License licEmail = new Aspose.Email.License();
                licEmail.SetLicense(licFileStream);
            }
            catch
            {

            }

            // Aspose.Words gets the same text through its own freshly built stream rather than one
            // shared with the block above, whose reads may have moved the position. Its separate
            // try means an Aspose.Email failure never stops this step.
            try
            {
                byte[] decbuff = Convert.FromBase64String(MacMBoxExport.G.LicCodec._3);
                string decodedStr = System.Text.Encoding.UTF8.GetString(decbuff);
                MemoryStream licFileStream = new MemoryStream(Encoding.UTF8.GetBytes(decodedStr));
                Aspose.Words.License licDoc = new Aspose.Words.License();
                licDoc.SetLicense(licFileStream);
            }
            catch
            {

            }
        }
        #endregion

        #region GetMD5Hash()
        /// <summary>
        /// Get MD5 hash
        /// </summary>
        /// <param name="byteInput">Input bytes</param>
        public string GetMD5Hash(byte[] byteInput)
        {
            // The bytes are hashed with MD5, and each digest byte is formatted with the S0E._2
            // format string and appended in order. On any exception the error is logged and S0E._0
            // comes back in place of a hash.
            try
            {
                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] buff = md5.ComputeHash(byteInput);
                StringBuilder builder = new StringBuilder();
                for (int counter = 0; counter < buff.Length; counter++)
                {
                    builder.Append(buff[counter].ToString(MacMBoxExport.G.S0E._2));
                }

                return builder.ToString();
            }
            catch (Exception ex)
            {
                string strErr = String.Format(MacMBoxExport.G.S0E._7, ex);
                bool bErr = LogDll.WriteErrorLog(MacMBoxExport.G.LoH._1 + strErr + MacMBoxExport.G.S0E._17);
                return MacMBoxExport.G.S0E._0;
            }

        }

        /// <summary>
        /// Get MD5 hash
        /// </summary>
        /// <param name="strInput">Input String</param>
        public string GetMD5Hash(string strInput)
        {
            // Mirrors the byte[] overload step for step; only the byte conversion and the logged
            // suffix (S0E._28 instead of S0E._17) differ.
            try
            {
                // Encoding.ASCII turns every non-ASCII character into the same replacement byte,
                // so inputs that differ only in such characters hash alike. A null input throws
                // and lands in the catch.
                byte[] byteInput = Encoding.ASCII.GetBytes(strInput);
                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] buff = md5.ComputeHash(byteInput);
                StringBuilder builder = new StringBuilder();
                for (int counter = 0; counter < buff.Length; counter++)
                {
                    builder.Append(buff[counter].ToString(MacMBoxExport.G.S0E._2));
                }

                return builder.ToString();
            }
            catch (Exception ex)
            {
                string strErr = String.Format(MacMBoxExport.G.S0E._7, ex);
                bool bErr = LogDll.WriteErrorLog(MacMBoxExport.G.LoH._1 + strErr + MacMBoxExport.G.S0E._28);
                return MacMBoxExport.G.S0E._0;
            }

        }
        #endregion

        #region GetEncryptedEmail()
        /// <summary>
        /// Get the encrypted email for a give input email
        /// </summary>
        /// <param name="strEmailAdd">Input email</param>
        /// <param name="iHashCode">Static hash code</param>
        /// <returns>Encrypt email</returns>
        public string GetEncryptedEmail(string strEmailAdd, int iHashCode)
        {
            try
            {
                // The cast to char keeps only the low 16 bits of iHashCode, so codes that differ
                // only above bit 15 give the same key. Each UTF-16 unit of the address is XORed
                // with that key; for example 'a' (0x61) with key 0x20 gives 0x41, 'A'. A null
                // address throws and is logged below.
                char cKey = (char)iHashCode;
                int utfStrLen = strEmailAdd.Length;
                char[] outputArray = new char[utfStrLen];
                for (int i = 0; i < utfStrLen; i++)
                {
                    outputArray[i] = (char)(strEmailAdd[i] ^ cKey);
                }
                // The XORed characters are encoded as UTF-8 before hashing, so a character above
                // 0x7F becomes two or three bytes. An empty address gives an empty array, which is
                // still hashed.
                byte[] enc = Encoding.UTF8.GetBytes(outputArray);
                string strHash = GetMD5Hash(enc);
                // Any hash string of 24 characters or fewer is replaced by S0E._0, the same value
                // the catch returns, so callers test a single failure value.
                if (strHash.Length <= 24)
                {
                    return MacMBoxExport.G.S0E._0;
                }
                else
                {
                    return strHash;
                }
            }
            catch (Exception ex)
            {
                string strErr = String.Format(MacMBoxExport.G.S0E._7, ex);
                bool bErr = LogDll.WriteErrorLog(MacMBoxExport.G.LoH._1 + strErr + MacMBoxExport.G.S0E._38);
                return MacMBoxExport.G.S0E._0;
            }
        }
        #endregion
        #region ActivateLic
        /// <summary>
        /// To activate license and save it in the config file
        /// </summary>
        /// <param name="iLicType">license type number</param>
        /// <param name="em">encrypted mail</param>
        /// <param name="li">encrypted license</param>
        public bool ActivateLic(int iLicType, string em, string li)
        {
            // This is the same folder every method here builds: ApplicationData, then
            // PRODUCTROOTDIR, then PRODUCTNAMEDIR, joined with S0E._29. Of these methods, only
            // CreateConfigFile creates the directory.
            string workingDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) +
                MacMBoxExport.G.S0E._29 + ConstantsDll.PRODUCTROOTDIR +  MacMBoxExport.G.S0E._29 + ConstantsDll.PRODUCTNAMEDIR;
            string strFileFinal = workingDirectory + MacMBoxExport.G.S0E._29 + ConstantsDll.CONFIGFILE;
            if (!File.Exists(strFileFinal))
            {
                // On first activation the record is written straight to CONFIGFILE, and a write
                // failure returns false.
                if (CreateNewConfigFileWithLicKey(ConstantsDll.CONFIGFILE, iLicType, em, li) != 0)
                {
                    return false;
                }
            }
            else
            {
                // Finds the first free side name S0E._30 + n + S0E._31, counting n up from 1. The
                // loop always runs at least once because the main file exists. With side files 1
                // and 2 present it tries 1, then 2, settles on 3 and leaves iCount at 4.
                int iCount = 1;
                string myfile = strFileFinal;
                string strFileFinalUpdate = MacMBoxExport.G.S0E._0;
                while (File.Exists(myfile))
                {
                    strFileFinalUpdate = MacMBoxExport.G.S0E._30 + iCount.ToString() + MacMBoxExport.G.S0E._31;
                    myfile = workingDirectory + MacMBoxExport.G.S0E._29 + strFileFinalUpdate;
                    iCount += 1;
                }
                // The main file is touched only after the new record has been written in full
                // under the side name. If writing the side file fails, nothing is moved and the
                // method still reaches the final return of true.
                if (CreateNewConfigFileWithLicKey(strFileFinalUpdate, iLicType, em, li) == 0)
                {
                    try
                    {
                        // Any old backup (the main name plus S0E._32) is removed first, because
                        // the two-argument File.Move throws when the target already exists.
                        if (File.Exists(strFileFinal + MacMBoxExport.G.S0E._32))
                        {
                            File.Delete(strFileFinal + MacMBoxExport.G.S0E._32);
                        }
                    }
                    catch (Exception excp)
                    {
                        string excpStr = String.Format(MacMBoxExport.G.S0E._7, excp);
                        bool bErr = LogDll.WriteErrorLog(MacMBoxExport.G.LoH._1 + excpStr + MacMBoxExport.G.S0E._33);
                        return false;
                    }
                    // The current file becomes the backup. This Move and the one below sit outside
                    // any try, so an I/O error here reaches the caller.
                    File.Move(strFileFinal, strFileFinal + MacMBoxExport.G.S0E._32);
                    // Normally the main name is free now, and renaming the side file into it
                    // completes the swap.
                    if (!File.Exists(strFileFinal))
                    {
                        File.Move(workingDirectory + MacMBoxExport.G.S0E._29 + strFileFinalUpdate, strFileFinal);
                    }
                    else
                    {
                        // If the main name still exists after the move, that file is deleted and
                        // the record is written again straight to CONFIGFILE. The side file then
                        // stays under its numbered name.
                        try
                        {
                            File.Delete(strFileFinal);
                        }
                        catch (Exception excp)
                        {
                            string excpStr = String.Format(MacMBoxExport.G.S0E._7, excp);
                            bool bErr = LogDll.WriteErrorLog(MacMBoxExport.G.LoH._1 + excpStr + MacMBoxExport.G.S0E._34);
                            return false;
                        }
                        if (CreateNewConfigFileWithLicKey(ConstantsDll.CONFIGFILE, iLicType, em, li) != 0)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        #endregion
        /// <summary>
        /// To create a new license file and write the license info to that file
        /// </summary>
        /// <param name="strFile">License file name</param>
        /// <param name="iLicType">license type number</param>
        /// <param name="em">encrypted mail</param>
        /// <param name="li">encrypted license</param>
        /// <returns>int = 0 on success and otherwise 1</returns>
        public int CreateNewConfigFileWithLicKey(string strFile, int iLicType, string em, string li)
        {
            try
            {
                // CreateConfigFile creates or truncates strFile and writes the encrypted header,
                // so the record always starts with that line.
                int iConfigFileStatus = CreateConfigFile(strFile);

                if (iConfigFileStatus == 1)
                {
                    return 1;
                }

                string strResult = MacMBoxExport.G.S0E._0;

                // Maps the type number to its stored text: 0 to S0E._36, 1 to S0E._37 and 2 to
                // S0E._38. Any other number leaves S0E._0. The first if stands apart from the
                // if/else chain after it, but 0 cannot match 1 or 2, so the outcome is the same.
                if (iLicType == 0)
                {
                    strResult = MacMBoxExport.G.S0E._36;
                }
                if (iLicType == 1)
                {
                    strResult = MacMBoxExport.G.S0E._37;
                }
                else if (iLicType == 2)
                {
                    strResult = MacMBoxExport.G.S0E._38;
                }

                // Only the result for the type line is checked. The results for em and li go into
                // iRetStatus and are never tested, so 0 is returned once the type line is written.
                // The file then holds four encrypted lines: header, type, em and li, in that
                // order.
                if (AddEntryInToConfigFile(strFile, strResult) == 1)
                {
                    return 1;
                }

                int iRetStatus = AddEntryInToConfigFile(strFile, em);
                    
                iRetStatus = AddEntryInToConfigFile(strFile, li);


                return 0;
            }
            catch (Exception ex)
            {
                string strErr = String.Format(MacMBoxExport.G.S0E._7, ex);
                bool bRet = LogDll.WriteErrorLog(MacMBoxExport.G.LoH._1 + strErr + MacMBoxExport.G.S0E._39);
                return 1;
            }
        }

        /// <summary>
        /// To create a license file
        /// </summary>
        /// <param name="strFileName">License file name</param>
        /// <returns>integer (1. on Failure, 0. Otherwise)</returns>
        public int CreateConfigFile(string strFileName)
        {
            try
            {
                // When the directory is absent it is created together with any missing parent
                // folders.
                string workingDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) +
                    MacMBoxExport.G.S0E._29 + ConstantsDll.PRODUCTROOTDIR +  MacMBoxExport.G.S0E._29 + ConstantsDll.PRODUCTNAMEDIR;
                if (!Directory.Exists(workingDirectory))
                {
                    DirectoryInfo dir = Directory.CreateDirectory(workingDirectory);
                }
                // FileMode.Create empties an existing file, so calling this on a live record wipes
                // it and leaves the header as its only line.
                FileStream fs = new FileStream(workingDirectory + MacMBoxExport.G.S0E._29 + strFileName,
                    FileMode.Create, System.IO.FileAccess.Write);
                StreamWriter m_WriteString = new StreamWriter(fs);
                // The header is PRODUCTNAMEDIR followed by S0E._40, encrypted with ENC_DEC_KEY.
                // AddEntryInToConfigFile, ReadEntryFromConfigFile and ReadLicFromConfigFile use
                // the same key.
                string scrtStr = Security.Encrypt(ConstantsDll.PRODUCTNAMEDIR + MacMBoxExport.G.S0E._40, ConstantsDll.ENC_DEC_KEY);
                m_WriteString.WriteLine(scrtStr);

                // Closing the writer flushes the line to disk. An exception skips both Close
                // calls.
                m_WriteString.Close();
                fs.Close();
            }
            catch (Exception ex)
            {
                string strErr = String.Format(MacMBoxExport.G.S0E._7, ex);
                bool bErr = LogDll.WriteErrorLog(MacMBoxExport.G.LoH._1 + strErr + MacMBoxExport.G.S0E._41);
                return 1;
            }
            return 0;
        }
        
        /// <summary>
        /// To add license info to the existing file
        /// </summary>
        /// <param name="strFileName">License file name</param>
        /// <param name="strData">license info</param>
        /// <returns>integer (1. on Failure, 0. Otherwise)</returns>
        public int AddEntryInToConfigFile(string strFileName, string strData)
        {
            try
            {
                string workingDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) +
                    MacMBoxExport.G.S0E._29 + ConstantsDll.PRODUCTROOTDIR +  MacMBoxExport.G.S0E._29 + ConstantsDll.PRODUCTNAMEDIR;
                // FileMode.Append creates the file when it is absent, so a missing file is not an
                // error here. A missing directory is, since this method never creates it.
                FileStream fs = new FileStream(workingDirectory + MacMBoxExport.G.S0E._29 + strFileName,
                FileMode.Append, System.IO.FileAccess.Write);
                StreamWriter m_WriteString = new StreamWriter(fs);
                // Each call encrypts strData on its own and appends the result plus a line break,
                // so the readers can decrypt the file line by line.
                string scrtStr = Security.Encrypt(strData, ConstantsDll.ENC_DEC_KEY);
                m_WriteString.WriteLine(scrtStr);
                m_WriteString.Close();
                fs.Close();
            }
            catch (Exception ex)
            {
                string strErr = String.Format(MacMBoxExport.G.S0E._7, ex);
                LogDll.WriteErrorLog(MacMBoxExport.G.LoH._1 + strErr + MacMBoxExport.G.S0E._42);
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// To read license info from the existing license file
        /// </summary>
        /// <returns>license info</returns>
        public string ReadEntryFromConfigFile()
        {
            // Returns the text after the S0E._43 search string from the first decrypted line that
            // contains it. It returns S0E._0 when no line does, and S0E._44 when the file is
            // missing or any step throws.
            string strSearch = MacMBoxExport.G.S0E._43;
            string strRetVal = MacMBoxExport.G.S0E._0;
            try
            {
                string workingDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) +
                    MacMBoxExport.G.S0E._29 + ConstantsDll.PRODUCTROOTDIR +  MacMBoxExport.G.S0E._29 + ConstantsDll.PRODUCTNAMEDIR;
                string myFile = workingDirectory + MacMBoxExport.G.S0E._29 + ConstantsDll.CONFIGFILE;
                if (!File.Exists(myFile))
                {
                    return MacMBoxExport.G.S0E._44;
                }

                StreamReader m_mapKeyToFile = new StreamReader(new FileStream(myFile, FileMode.Open, FileAccess.Read));
                string strInput;

                while ((strInput = m_mapKeyToFile.ReadLine()) != null)
                {

                    // Contains matches anywhere in the line, while Substring drops the first
                    // strSearch.Length characters wherever the match was. For a line that starts
                    // with the search string followed by X, the result is X.
                    string str = Security.Decrypt(strInput, ConstantsDll.ENC_DEC_KEY);
                    if (str.Contains(strSearch))
                    {
                        strRetVal = str.Substring(strSearch.Length);
                        return strRetVal;
                    }
                }
                return strRetVal;

            }
            catch (Exception ex)
            {
                string strErr = String.Format(MacMBoxExport.G.S0E._7, ex);
                bool bErr = LogDll.WriteErrorLog(MacMBoxExport.G.LoH._1 + strErr + MacMBoxExport.G.S0E._45);
                return MacMBoxExport.G.S0E._44;
            }
        }

        /// <summary>
        /// Fills type, email and lic from the first three lines of CONFIGFILE by their position.
        /// Returns 0 only when type ends up non-empty, and 1 otherwise, including for a missing
        /// file or an exception.
        /// </summary>
        public int ReadLicFromConfigFile(ref string type, ref string email, ref string lic)
        {
            // The outputs are cleared first, so a missing file leaves all three empty.
            email = String.Empty;
            lic = String.Empty;
            type = String.Empty;
            string strSearch = MacMBoxExport.G.S0E._43;
            try
            {
                string workingDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) +
                    MacMBoxExport.G.S0E._29 + ConstantsDll.PRODUCTROOTDIR +  MacMBoxExport.G.S0E._29 + ConstantsDll.PRODUCTNAMEDIR;
                string myFile = workingDirectory + MacMBoxExport.G.S0E._29 + ConstantsDll.CONFIGFILE;
                if (!File.Exists(myFile))
                {
                    return 1;
                }

                StreamReader m_mapKeyToFile = new StreamReader(new FileStream(myFile, FileMode.Open, FileAccess.Read));
                string strInput;
                int iCount = 0;
                while ((strInput = m_mapKeyToFile.ReadLine()) != null)
                {

                    string str = Security.Decrypt(strInput, ConstantsDll.ENC_DEC_KEY);
                    // The first line sets type only when it contains the search string, taking the
                    // text past the search string's length as ReadEntryFromConfigFile does. The
                    // second line becomes email and the third becomes lic, exactly as decrypted.
                    // Later lines are still decrypted but ignored.
                    if (iCount == 0)
                    {
                        if (str.Contains(strSearch))
                            type = str.Substring(strSearch.Length);
                    }
                    if (iCount == 1)
                        email = str;
                    if (iCount == 2)
                        lic = str;
                    iCount += 1;
                }

                // A file with fewer than three lines can still return 0 if its first line yields a
                // type; email and lic then stay empty.
                if (type.Length > 0)
                {
                    return 0;
                }

            }
            catch (Exception ex)
            {
                string strErr = String.Format(MacMBoxExport.G.S0E._7, ex);
                bool bErr = LogDll.WriteErrorLog(MacMBoxExport.G.LoH._1 + strErr + MacMBoxExport.G.S0E._46);

            }
            return 1;
        }

        /// <summary>
        /// To check the license type either 'TRIAL'/'PAID'/''
        /// </summary>
        /// <returns>returns 0 on 'TRIAL' or on error, 1 on 'PAID' and 2 on no key</returns>
        public int CheckProductType()
        {
            // Lines here are decrypted with ENC_DEC_KEY, the key the writers above use. At the
            // first line containing S0E._43 whose tail equals S0E._44 the result is 2, and at one
            // whose tail equals S0E._48 it is 0. Any other tail keeps the scan going, and no match
            // or a missing file gives 2.
            try
            {
                string workingDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) +
                    MacMBoxExport.G.S0E._29 + ConstantsDll.PRODUCTROOTDIR +  MacMBoxExport.G.S0E._29 + ConstantsDll.PRODUCTNAMEDIR;
                string myFile = workingDirectory + MacMBoxExport.G.S0E._29 + ConstantsDll.CONFIGFILE;
                int iRetVal = 2;
                if (!File.Exists(myFile))
                {
                    return 2;
                }

                StreamReader m_mapKeyToFile = new StreamReader(new FileStream(myFile, FileMode.Open, FileAccess.Read));
                string strInput;
                while ((strInput = m_mapKeyToFile.ReadLine()) != null)
                {
                    string str = Security.Decrypt(strInput, ConstantsDll.ENC_DEC_KEY);
                    if (str.Contains(MacMBoxExport.G.S0E._43))
                    {
                        // The tail starts at index S0E._47, a separate constant, not
                        // strSearch.Length as in the readers above.
                        string strRetVal = str.Substring(MacMBoxExport.G.S0E._47);
                        if (strRetVal == MacMBoxExport.G.S0E._44)
                        {
                            iRetVal = 2;
                            break;
                        }
                        else if (strRetVal == MacMBoxExport.G.S0E._48)
                        {
                            iRetVal = 0;
                            break;
                        }
                    }

                }
                return iRetVal;
            }
            catch (Exception ex)
            {
                // Errors resolve to 0, the same value as a S0E._48 match, so a caller cannot tell
                // a failure from that match.
                string strErr = String.Format(MacMBoxExport.G.S0E._7, ex);
                bool bErr = LogDll.WriteErrorLog(MacMBoxExport.G.LoH._1 + strErr + MacMBoxExport.G.S0E._49);
                return 0;
            }
        }
    }
}
