/*
 * Answers whether a text occurs inside any entry of one of five filter lists held by the exporter:
 * body, sender, recipients, copy and blind copy, with one method per list. Each method starts from
 * a match and drops it when the list is empty or when Find meets no entry containing the text. Any
 * exception, such as a null list, a null entry or a null search text, is logged through LogDll and
 * turned into false, so callers never see a throw.
 */
using System;
using NReco.Csv;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Bodyにファイル名が含まれているか
        /// </summary>
        public bool FindFileInBodyFList(string strName)
        {
            bool bReturn = false;
            try
            {
                // Start from a match; each of the two checks below can only clear it, so true
                // survives only for a non-empty list holding a containing entry.
                bReturn = true;
                if (BodyListF.Count == 0)
                {
                    bReturn = false;
                }
                if (BodyListF.Find(s => s.Contains(strName)) == null)
                {
                    bReturn = false;
                }
                return bReturn;
            }
            catch (Exception e)
            {
                // The full exception text, stack trace included, goes to the log, the logger's
                // result is not used, and the search reports no match.
                string strErr = string.Format("error : {0}", e);
                bool bRet = LogDll.WriteErrorLog("FindFileInBodyFList Fucntion" + strErr + "\r\n");
                return false;
            }

        }

        /// <summary>
        /// fromにファイル名が含まれているか
        /// </summary>
        public bool FindFileInFromFList(string strName)
        {
            bool bReturn = false;
            try
            {

                bReturn = true;

                if (FromListF.Count == 0)
                {
                    bReturn = false;

                }
                // Find returns null when no sender entry contains strName, which clears the
                // result.
                if (FromListF.Find(s => s.Contains(strName)) == null)
                {
                    //リストにありません
                    bReturn = false;

                }


                return bReturn;
            }
            catch (Exception e)
            {
                string strErr = string.Format("error : {0}", e);
                bool bRet = LogDll.WriteErrorLog("FindFileInFromFList Fucntion" + strErr + "\r\n");
                return false;
            }

        }

        /// <summary>
        /// toにファイル名が含まれているか
        /// </summary>
        public bool FindFileInToFList(string strName)
        {
            bool bReturn = false;

            try
            {
                bReturn = true;

                if (ToListF.Count == 0)
                {
                    bReturn = false;

                }
                if (ToListF.Find(s => s.Contains(strName)) == null)
                {
                    //リストにありません
                    bReturn = false;

                }

                return bReturn;
            }
            catch (Exception e)
            {
                string strErr = string.Format("error : {0}", e);
                LogDll.WriteErrorLog("FindFileInToFList Fucntion" + strErr + "\r\n");
                return false;
            }
        }
        /// <summary>
        /// CcにＦ名が含まれているか
        /// </summary>
        public bool FindFileInCcFList(string strName)
        {
            bool bReturn = false;

            try
            {
                bReturn = true;
                if (CcListF.Count == 0)
                {

                    bReturn = false;
                }
                // An empty CcListF also reaches this check, and Find over no entries returns null,
                // so both checks give false.
                if (CcListF.Find(s => s.Contains(strName)) == null)
                {
                    //リストにありません
                    bReturn = false;

                }

                return bReturn;
            }
            catch (Exception e)
            {
                string strErr = string.Format("error : {0}", e);
                bool bRet = LogDll.WriteErrorLog("FindFileInCcFList Fucntion" + strErr + "\r\n");
                return false;
                
            }

        }
        /// <summary>
        /// BccにＦ名が含まれているか
        /// </summary>
        public bool FindFileInBccFList(string strName)
        {
            bool bReturn = false;
            try
            {
                bReturn = true;
                // A null BccListF throws here on Count and is caught, giving false.
                if (BccListF.Count == 0)
                {

                    bReturn = false;
                }
                if (BccListF.Find(s => s.Contains(strName)) == null)
                {
                    //リストにありません
                    bReturn = false;

                }
                return bReturn;
            }
            catch (Exception e)
            {
                string strErr = string.Format("error : {0}", e);
                bool bRet = LogDll.WriteErrorLog("FindFileInBccFList Fucntion" + strErr + "\r\n");
                return false;
            }
        }
    }
}
