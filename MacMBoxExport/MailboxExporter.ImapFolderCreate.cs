/*
 * Creates nested folder paths on a destination IMAP server one level at a time, with one method
 * for MailBee's Imap client and one for Aspose's ImapClient. It also looks up a special-use folder
 * name and maps export type numbers to strings. Both create methods take the path by ref and split
 * it on a delimiter. They build a growing prefix, make sure each prefix exists, and write the
 * final path back into dir only when they return 1. Failures are logged through LogDll and
 * reported as 0 instead of being rethrown. The MailBee method splits on the MailBeeDelimeterDest
 * member declared elsewhere in the class, while the Aspose method uses the client's own Delimiter.
 */
using System;
using Aspose.Email.Clients.Imap;
using MailBee.ImapMail;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {

        /// <summary>
        /// Makes sure every level of dir exists on the MailBee server, trying to select each
        /// growing prefix and creating it only when that fails. When ind is 0, each path sent to
        /// the server is put under "[gmail]/" unless it already starts with "[gmail]" in any letter
        /// case. Example with a "/" delimiter and ind 1: "MMB/OK/Sub" selects or creates "MMB",
        /// then "MMB/OK", then "MMB/OK/Sub", and dir ends as "MMB/OK/Sub". Returns 1 on success, or
        /// 0 after logging when a create throws or any other step throws.
        /// </summary>
        public int CreateIMAPFolderMailBee(ref string dir, Imap imapClient, int ind)
        {
            // i starts at -1 so the while test passes on the first pass; in normal use the loop is
            // left by a break once the last segment has been handled.
            int i = -1;
            // all holds the part of the path not yet consumed, and t collects the levels handled
            // so far, joined by the delimiter.
            string all = dir;
            string t = "";
            bool blnSuccess;

            try
            {

                while (i != 0)
                {
                    i = all.IndexOf(MailBeeDelimeterDest);
                    if (i != -1)
                    {
                        // f is the next segment, the text before the first delimiter still left in
                        // all.
                        string f = all.Substring(0, i);

                        if (t.Length <= 0)
                        {
                            t = f;
                        }
                        else
                        {
                            t = t + MailBeeDelimeterDest + f;
                        }
                        // Reset for each level so that a SelectFolder call that throws leaves
                        // false here and falls through to creation.
                        blnSuccess = false;

                        try
                        {
                            if (ind == 0)
                            {
                                // Only the first seven characters, the length of "[gmail]", are
                                // compared; a shorter t is compared whole and so can never match.
                                string h = t;
                                if (h.Length >= 7)
                                {
                                     h = t.Substring(0, 7);
                                }

                                if (h.ToLower() == "[gmail]")
                                {
                                    blnSuccess = imapClient.SelectFolder(t);
                                }
                                else
                                    blnSuccess = imapClient.SelectFolder("[gmail]/" + t);
                            }
                            else //other destinations
                            {
                                blnSuccess = imapClient.SelectFolder(t);
                            }

                                
                        }
                        catch (Exception ex)
                        {
                            // A select failure is only logged; the create attempt below decides
                            // whether the whole call fails.
                            string descMessage = string.Format("Error 1: {0}", ex);
                            bool ret0 = LogDll.WriteErrorLog("MacMBoxExport.Class1 - " + descMessage + "  \r\r\n");
                        }

                        // A folder that could be selected already exists, so creation is skipped
                        // for this level.
                        if (!(blnSuccess))
                        {
                            try
                            {
                                if (ind == 0)
                                {
                                    string l = t;
                                    if (l.Length >= 7)
                                    {
                                        l = t.Substring(0, 7);
                                    }

                                    if (l.ToLower() == "[gmail]")
                                    {
                                        blnSuccess = imapClient.CreateFolder(t);
                                    }
                                    else
                                        blnSuccess = imapClient.CreateFolder("[gmail]/" + t);
                                }
                                else //other destinations
                                {
                                    blnSuccess = imapClient.CreateFolder(t);
                                }
                            }
                            catch (Exception ex)
                            {
                               string descMessage = string.Format("Error 2: {0}", ex);
                                bool ret0 = LogDll.WriteErrorLog("MacMBoxExport.Class1 - " + descMessage + "  \r\r\n");

                                // An exception while creating an intermediate level abandons the
                                // rest of the path, and dir is left unchanged.
                                return 0; // false
                           }
                        }

                        all = all.Remove(0, i + 1); //remove the "MMB/" from "MMB/OK/OK/OK  i.e., 3 from length since /=1

                    }
                    else
                    {
                        // No delimiter remains, so all is the final segment and t now becomes the
                        // complete path.
                        if (t.Length <= 0)
                        {
                            t = all;
                        }
                        else
                        {
                            t = t + MailBeeDelimeterDest + all;
                        }

                        blnSuccess = false;
                        try
                        {
                            if (ind == 0)
                            {
                                string j = t;
                                if (j.Length >= 7)
                                {
                                     j = t.Substring(0, 7);
                                }

                                if (j.ToLower() == "[gmail]")
                                {
                                    blnSuccess = imapClient.SelectFolder(t);
                                }
                                else
                                    blnSuccess = imapClient.SelectFolder("[gmail]/" + t);
                            }
                            else
                            {
                                blnSuccess = imapClient.SelectFolder(t);
                            }
                        }
                        catch (Exception ex)
                        {
                            string descMessage = string.Format("Error 3: {0}", ex);
                            LogDll.WriteErrorLog("MacMBoxExport.Class1 - " + descMessage + "  \r\r\n");
                        }
                        // The full path already exists, so there is nothing left to create.
                        if (blnSuccess)
                        {
                            break;
                        }

                        try
                        {
                            if (ind == 0)
                            {
                                string l = t;
                                if (l.Length >= 7)
                                {
                                    l = t.Substring(0, 7);
                                }

                                if (l.ToLower() == "[gmail]")
                                {
                                    blnSuccess = imapClient.CreateFolder(t);
                                }
                                else
                                    blnSuccess = imapClient.CreateFolder("[gmail]/" + t);
                            }
                            else //other destinations
                            {
                                blnSuccess = imapClient.CreateFolder(t);
                            }


                            // The loop ends whatever CreateFolder returned; only an exception
                            // turns this into a 0 result.
                            break;
                        }
                        catch (Exception ex)
                        {
                            string descMessage = string.Format("Error 4: {0}", ex);
                            bool ret0 = LogDll.WriteErrorLog("MacMBoxExport.Class1 - " + descMessage + "  \r\n");
                            return 0;// false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches anything thrown outside the inner handlers, such as errors from the
                // string operations on the path.
                string descMessage = string.Format("Error 5: {0}", ex);
                LogDll.WriteErrorLog("MacMBoxExport.Class1 - " + descMessage + "  \r\rExported with no folders:   \r\r\n");
                return 0;// false;
            }
            // For ind 0 this is the path without the "[gmail]/" prefix that was actually sent to
            // the server.
            dir = t;
            return 1;// true;
        }

        /// <summary>
        /// Downloads the destination's folder list and returns the raw name of the special-use
        /// folder chosen by no: 0 Sent, 1 Drafts, 2 Trash, 3 Junk, 4 All, 5 Archive, 6 Flagged, 7
        /// Important, 8 Inbox. Falls back to "Inbox" when that name is null or empty, and also when
        /// anything throws.
        /// </summary>
        public string GetFolder(Imap imapClientDest, int no)
        {
            try
            {
                FolderCollection folders;
                Folder folder = null;
                // The folder list is downloaded again on every call.
                folders = imapClientDest.DownloadFolders();

                if (no == 0)
                {
                    folder = imapClientDest.GetSpecialFolder(folders,FolderFlags.Sent);
                }

                if (no == 1)
                {
                    folder = imapClientDest.GetSpecialFolder(folders,FolderFlags.Drafts);
                }

                if (no == 2)
                {
                    folder = imapClientDest.GetSpecialFolder(folders,FolderFlags.Trash);
                }

                if (no == 3)
                {
                    folder = imapClientDest.GetSpecialFolder(folders,FolderFlags.Junk);
                }

                if (no == 4)
                {
                    folder = imapClientDest.GetSpecialFolder(folders,FolderFlags.All);
                }
                if (no == 5)
                {
                    folder = imapClientDest.GetSpecialFolder(folders,FolderFlags.Archive);
                }
                if (no == 6)
                {
                    folder = imapClientDest.GetSpecialFolder(folders,FolderFlags.Flagged);
                }
                if (no == 7)
                {
                    folder = imapClientDest.GetSpecialFolder(folders,FolderFlags.Important);
                }
                if (no == 8)
                {
                    folder = imapClientDest.GetSpecialFolder(folders,FolderFlags.Inbox);
                }

                // When no is outside 0–8, folder is still null here, so this access throws and the
                // catch below logs it and returns "Inbox".
                if (folder.RawName != null)
                {
                    if (folder.RawName.Length>0)
                    {
                        return folder.RawName;
                    }
                }
                return "Inbox";
            }
            catch (Exception ex)
            {
                string descMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                LogDll.WriteErrorLog("MacMBoxExport.Class1 - " + descMessage + "  \r\n");
                return "Inbox";

            }
        }

        /// <summary>
        /// Does the same job as the MailBee method with Aspose's ImapClient, splitting on the
        /// client's own delimiter and checking each growing prefix with ExistFolder before creating
        /// it. Empty segments are skipped. Example with a "/" delimiter: "/MMB//OK" drops the
        /// leading empty segment, creates "MMB" if it is missing, drops the next empty segment,
        /// then handles "MMB/OK" as the last level, so dir becomes "MMB/OK". Returns 1 on success
        /// and 0 after logging on failure.
        /// </summary>
        public int CreateIMAPFolder(ref string dir, ImapClient imapClient)
        {
            int i;

            string all = dir;
            string t = "";
            try
            {

                // The loop exits only through a break on the final segment or through a return.
                while (true)
                {
                    i = all.IndexOf(imapClient.Delimiter);
                    if (i != -1)
                    {
                        string f = all.Substring(0, i);
                        // A delimiter at the start of all, or two delimiters in a row, gives an
                        // empty segment, which is dropped without changing t.
                        if (f.Length == 0)
                        {
                            all = all.Remove(0, i + 1);
                            continue;
                        }

                        if (t.Length <= 0)
                        {
                            t = f;
                        }
                        else
                        {
                            t = t + imapClient.Delimiter + f;
                        }

                        ImapFolderInfo tmp = imapClient.CurrentFolder;
                        if (!(imapClient.ExistFolder(t)))
                        {
                            try
                            {
                                imapClient.CreateFolder(t);
                            }
                            catch (Exception ex)
                            {
                               string descMessage = string.Format("Error 6: {0}", ex);
                                bool ret0 = LogDll.WriteErrorLog("MacMBoxExport.Class1 - " + descMessage + "  \r\r\n");
                                // descMessage holds the full exception text, and upper-casing it
                                // makes the match ignore case. Only this error gets one retry,
                                // with a trailing "/" added; every other failure returns 0.
                                if (descMessage.ToUpper().Contains("CANNOT CREATE"))
                                {
                                    try
                                    {
                                        // t itself is not changed here, so later levels are still
                                        // built on the path without the slash.
                                        imapClient.CreateFolder(t + "/");
                                    }
                                    catch (Exception exx)
                                    {
                                        string descMessagex = string.Format("Error 7: {0}", exx);
                                        LogDll.WriteErrorLog("MacMBoxExport.Class1 - " + descMessagex + "  \r\rExported with no folders:   \r\r\n");
                                        return 0;// false
                                    }
                                }
                                else
                                {
                                    return 0;// false
                                }
                            }
                        }

                        all = all.Remove(0, i + 1);//remove the "MMB/" from "MMB/OK/OK/OK  i.e., 3 from length since /=1
                    }
                    else
                    {
                        // No delimiter remains, so all is the last segment and t becomes the
                        // complete path.
                        if (t.Length <= 0)
                        {
                            t = all;
                        }
                        else
                        {
                            t = t + imapClient.Delimiter + all;
                        }

                        // If the full path already exists, nothing needs to be created.
                        if (imapClient.ExistFolder(t))
                        {
                            break;
                        }

                        try
                        {
                            imapClient.CreateFolder(t);
                            break;

                        }
                        catch (Exception ex)
                        {
                           string descMessage = string.Format("Error 8: {0}", ex);
                            bool ret0 = LogDll.WriteErrorLog("MacMBoxExport.Class1 - " + descMessage + "  \r\n");
                            if (descMessage.ToUpper().Contains("CANNOT CREATE"))
                            {
                                try
                                {
                                    // Unlike the intermediate levels, the slash is kept in t, so
                                    // dir is written back with a trailing "/" after this retry.
                                    t = t + "/";
                                    imapClient.CreateFolder(t);
                                    break;
                                }
                                catch (Exception exx)
                                {
                                    string descMessagex = string.Format("Error 9: {0}", exx);
                                    bool ret1 = LogDll.WriteErrorLog("MacMBoxExport.Class1 - " + descMessagex + "  \r\rExported with no folders:   \r\r\n");
                                    return 0;// false;
                                }
                            }
                            // Any other creation error on the last level ends the call with 0 and
                            // leaves dir unchanged.
                            return 0;// false
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string descMessage = string.Format("Error 10: {0}", ex);
                bool ret0 = LogDll.WriteErrorLog("MacMBoxExport.Class1 - " + descMessage + "  \r\rExported with no folders:   \r\r\n");
                return 0;// false;
            }
            // dir is overwritten only on this success path; every failure returns before it.
            dir = t;
            return 1;// true;
        }

        /// <summary>
        /// Maps export type numbers 0–27 to strings, mostly values taken from ConstantsDll. Cases 9
        /// and 23 return literal text, and case 20 converts its constant with ToString.
        /// </summary>
        public string GetExportTypeString(int ExportType)
        {

            // Any number with no matching case returns this log prefix unchanged.
            string ret = "MacMBoxExport.Class1 - ";
            switch (ExportType)
            {
                case 0:
                    ret = ConstantsDll.FIT;
                    break;

                case 1:
                    ret = ConstantsDll.SIX;
                    break;

                case 2:
                    ret = ConstantsDll.FIVE;
                    break;

                case 3:
                    ret = ConstantsDll.CRLF;
                    break;

                case 4:
                    ret = ConstantsDll.THREE;
                    break;

                case 5:
                    ret = ConstantsDll.A;
                    break;

                case 6:
                    ret = ConstantsDll.B;
                    break;

                case 7:
                    ret = ConstantsDll.C;
                    break;

                case 8:
                    ret = ConstantsDll.D;
                    break;

                case 9:
                    ret = "MigrationLastLine";
                    break;

                case 10:
                    ret = ConstantsDll.E;
                    break;

                case 11:
                    ret = ConstantsDll.F;
                    break;

                case 12:
                    ret = ConstantsDll.FOURTEEN;
                    break;

                case 13:
                    ret = ConstantsDll.FIFTEEN;
                    break;

                case 14:
                    ret = ConstantsDll.SIXTEEN;
                    break;

                case 15:
                    ret = ConstantsDll.SEVENTEEN;
                    break;

                case 16:
                    ret = ConstantsDll.EIGHTEEN;
                    break;

                case 17:
                    ret = ConstantsDll.NINETEEN;
                    break;

                case 18:
                    ret = ConstantsDll.TWENTY;
                    break;

                case 19:
                    ret = ConstantsDll.TWENTYONE;
                    break;

                case 20:
                    ret = ConstantsDll.TWENTYTWO.ToString();
                    break;

                case 21:
                    ret = ConstantsDll.TWENTYSIX;
                    break;

                case 22:
                    ret = ConstantsDll.TWENTYSEVEN;
                    break;

                case 23:
                    ret = "GZipDefaultChunkSize";
                    break;

                case 24:
                    ret = ConstantsDll.TWENTYNINE;
                    break;

                case 25:
                    ret = ConstantsDll.THIRTY;
                    break;

                case 26:
                    ret = ConstantsDll.THIRTYONE;
                    break;

                case 27:
                    ret = ConstantsDll.THIRTYTWO;
                    break;
            }

            return ret;
        }

    }
}
