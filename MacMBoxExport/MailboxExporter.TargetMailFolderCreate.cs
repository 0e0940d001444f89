/*
 * Builds a slash-separated folder path in the target mailbox through Microsoft Graph, one segment
 * at a time, and returns the ID of the deepest folder, or an empty string on failure. The first
 * segment is posted as a root mail folder, and each later segment is posted as a child of the
 * folder ID kept from the step before. When a create fails because the name is already taken, the
 * existing folder is looked up through FindFolderOut and used in its place. For a set of service,
 * throttling and token errors, the method calls RefreshOTar and retries the same post once. All
 * calls go through the shared ConstantsDll.graphClientTar client, so RefreshOTar must leave that
 * client ready for the retry.
 */
using System;
using Microsoft.Graph;
using Microsoft.Graph.Models;



namespace MacMBoxExport {
    public partial class MailboxExporter {
        /// <summary>
        /// Walks dir from left to right. For example, "Projects/Alpha/Notes" creates or reuses root
        /// "Projects", then child "Alpha" under it, then child "Notes" under "Alpha", and returns
        /// the ID of "Notes". A single segment such as "Projects" gives one root folder and its ID.
        /// A null dir throws at the first IndexOf call, which the outer catch logs before returning
        /// an empty string.
        /// </summary>
        public string CreateFolderOut(string dir)
        {
            try
            {
                // Starts at 0 only so the loop condition passes on the first pass. Each pass then
                // overwrites it with the index of the next slash.
                int pos = 0;
                // Shrinks by one segment plus its slash on each pass that finds a slash. The last
                // segment is handled once no slash remains.
                string restOfFolder = dir;
                // An empty value marks the current segment as the first, so it is created at the
                // root and not under a parent.
                string currFolder = "";
                // Holds the ID of the most recently created or found folder. It serves as the
                // parent for the next segment, and its final value is the return value.
                string folderID = "";

                // Each path through the no-slash branch ends with a break or a return, so the loop
                // stops after the last segment.
                while (pos != -1)
                {
                    // For "Projects/Alpha/Notes" this gives 8 on the first pass, which makes
                    // "Projects" the folder name.
                    pos = restOfFolder.IndexOf("/");



                    // A slash still ahead means this segment is an intermediate folder, so the
                    // loop must continue afterward.
                    if (pos != -1)
                    {

                        string folderName = restOfFolder.Substring(0, pos);
                        // The first intermediate segment has no parent ID yet, so it is posted to
                        // the mailbox's root folder collection.
                        if (currFolder.Length <= 0)
                        {
                            currFolder = folderName;

                            // Only the display name and the hidden flag are sent. The same object
                            // is reused for the single retry below.
                            MailFolder md = new MailFolder()
                            {
                                DisplayName = currFolder,

                                IsHidden = false
                            };

                            try
                            {

                                // Stays null unless the post, the retry or the existing-folder
                                // lookup produces a folder. A null value at the check below makes
                                // the whole method return an empty string.
                                MailFolder mdResult = null;

                                try
                                {
                                    // GetAwaiter().GetResult() blocks until the request completes
                                    // and rethrows the original exception and not an
                                    // AggregateException. This lets the catch match on that
                                    // exception's own message text.
                                    mdResult = ConstantsDll.graphClientTar.Me.MailFolders.PostAsync(md).GetAwaiter().GetResult();
                                }
                                catch (Exception eCreateFolder)
                                {
                                    // Failures are classified by searching this formatted
                                    // exception text for fixed phrases, not by error codes.
                                    string sCreateFolder = string.Format(ConstantsDll.ERROR_FORMAT, eCreateFolder);
                                    bool bError = LogDll.WriteErrorLog(ConstantsDll.SN + sCreateFolder + ConstantsDll.WO);
                                    // The name-conflict check is tested before the transient-error
                                    // list, so a message matching both is treated as an existing
                                    // folder.
                                    int iTarFolderExist = sCreateFolder.IndexOf(@"Another folder with the specified name");

                                    int iTarFolderExist1 = sCreateFolder.IndexOf(@"The folder could not be created");
                                    // On a name conflict the existing root folder is reused. If
                                    // FindFolderOut returns null, mdResult stays null and the
                                    // method returns empty below.
                                    if (iTarFolderExist != -1)
                                    {
                                        // The empty second argument is passed because this first
                                        // segment has no parent folder ID.
                                        MailFolder mdEx = FindFolderOut(currFolder, "");
                                        if (mdEx != null)
                                        {
                                            mdResult = mdEx;
                                        }

                                    }
                                    else if (iTarFolderExist1 != -1 || sCreateFolder.IndexOf(@"ErrorService") != -1 || sCreateFolder.IndexOf(@"MapiRequestTimedOut") != -1 || sCreateFolder.IndexOf(@"token is expired") != -1 || sCreateFolder.IndexOf(@"Cannot process the request.  Tenant is over qouta") != -1 || sCreateFolder.IndexOf(@"Request rate limit is 10000 requests per 600 seconds.") != -1 || sCreateFolder.IndexOf(@"The mailbox store is unavailable") != -1 || sCreateFolder.IndexOf(@"The remote name could not be resolved") != -1 || sCreateFolder.IndexOf(@"SendAsDenied") != -1)
                                    {
                                        // Every phrase in the condition above leads to one token
                                        // refresh followed by exactly one retry of the same post.
                                        // There is no further retry and no delay between attempts.
                                        bool refOToken = RefreshOTar();
                                        if (refOToken == false)
                                        {
                                            bool blOError = LogDll.WriteErrorLog(ConstantsDll.SN + "Connection was reset error if likely token error" + ConstantsDll.WO);
                                            // Leaves the while loop while folderID is still empty,
                                            // because this is the first segment, so the method
                                            // returns an empty string at the end.
                                            break;
                                        }
                                        try
                                        {
                                            // If this retry also throws, the error is only logged
                                            // and mdResult stays null.
                                            mdResult = ConstantsDll.graphClientTar.Me.MailFolders.PostAsync(md).GetAwaiter().GetResult();
                                        }
                                        catch (Exception eCreateFolder1)
                                        {
                                            // This second failure is not classified, so no lookup
                                            // or further refresh follows.
                                            string sCreateFolder1 = string.Format(ConstantsDll.ERROR_FORMAT, eCreateFolder1);
                                            bool blOError = LogDll.WriteErrorLog(ConstantsDll.SN + sCreateFolder1 + ConstantsDll.WO);
                                        }
                                    }
                                    


                                }


                                // The new or reused folder's ID becomes the parent for the next
                                // segment.
                                if (mdResult != null)
                                {
                                    folderID = mdResult.Id;
                                }
                                else
                                {
                                    // Stops the entire path, so no deeper segments are created
                                    // under a folder that is missing.
                                    return string.Empty;
                                }

                            }
                            catch (Exception eCreateFolder)
                            {
                                // Reached only when something inside the try throws outside the
                                // inner catch, for example the lookup, the refresh or the logging.
                                // This block formats and logs the error with different constants
                                // from the inner catch.
                                string sCreateFolder = string.Format(ConstantsDll.Fifteen, eCreateFolder);
                                bool bState = LogDll.WriteErrorLog(ConstantsDll.SN + sCreateFolder + ConstantsDll.Sixteen);

                                // As a fallback on a name conflict, the ID is taken from
                                // GetFolderID. If that throws, the exception is swallowed and
                                // folderID keeps its previous value while the loop goes on.
                                if (sCreateFolder.Contains(@"Another folder with the specified name"))
                                {
                                    try
                                    {
                                        // folderID is still empty here, because this branch runs
                                        // only for the first segment.
                                        folderID = GetFolderID(currFolder, folderID);
                                    }
                                    catch
                                    {


                                    }

                                }


                            }

                        }
                        else
                        {
                            // From the second segment onward, currFolder is non-empty and only
                            // records the name being created. Nesting is carried by folderID.
                            currFolder = folderName;

                            // Posted to the ChildFolders collection of the folder whose ID was
                            // kept from the previous segment.
                            MailFolder mdChild = new MailFolder()
                            {
                                DisplayName = currFolder,

                                IsHidden = false
                            };

                            try
                            {

                                MailFolder mdResult = null;
                                try
                                {


                                    // folderID here is the parent's ID. In "Projects/Alpha/Notes",
                                    // "Alpha" is posted under the ID obtained for "Projects".
                                    mdResult = ConstantsDll.graphClientTar.Me.MailFolders[folderID].ChildFolders.PostAsync(mdChild).GetAwaiter().GetResult();

                                }
                                catch (Exception eCreateFolder)
                                {
                                    string sCreateFolder = string.Format(ConstantsDll.ERROR_FORMAT, eCreateFolder);
                                    bool bError = LogDll.WriteErrorLog(ConstantsDll.SN + sCreateFolder + ConstantsDll.WO);

                                    // Same classification as at the root, except that the conflict
                                    // lookup below searches within the parent folder.
                                    int iSourceFolderExist = sCreateFolder.IndexOf(@"Another folder with the specified name");

                                    int iSourceFolderExist1 = sCreateFolder.IndexOf(@"The folder could not be created");
                                    if (iSourceFolderExist != -1)
                                    {
                                        // The parent ID is passed so the lookup is scoped to the
                                        // current parent and not to the root.
                                        MailFolder mdEx = FindFolderOut(currFolder, folderID);
                                        if (mdEx != null)
                                        {
                                            mdResult = mdEx;
                                        }

                                    }
                                    else if (iSourceFolderExist1 != -1 || sCreateFolder.IndexOf(@"ErrorService") != -1 || sCreateFolder.IndexOf(@"MapiRequestTimedOut") != -1 || sCreateFolder.IndexOf(@"token is expired") != -1 || sCreateFolder.IndexOf(@"Cannot process the request.  Tenant is over qouta") != -1 || sCreateFolder.IndexOf(@"Request rate limit is 10000 requests per 600 seconds.") != -1 || sCreateFolder.IndexOf(@"The mailbox store is unavailable") != -1 || sCreateFolder.IndexOf(@"The remote name could not be resolved") != -1 || sCreateFolder.IndexOf(@"SendAsDenied") != -1)
                                    {
                                        // Refreshes the token before retrying the child post once,
                                        // as at the root level.
                                        bool refOToken = RefreshOTar();
                                        if (refOToken == false)
                                        {
                                            bool blOError = LogDll.WriteErrorLog(ConstantsDll.SN + "Connection was reset error if likely token error" + ConstantsDll.WO);
                                            // Returns straight away, unlike the root branch's
                                            // break. Both give an empty result.
                                            return string.Empty;
                                        }
                                        try
                                        {

                                            // A single retry under the same parent. Its failure is
                                            // only logged.
                                            mdResult = ConstantsDll.graphClientTar.Me.MailFolders[folderID].ChildFolders.PostAsync(mdChild).GetAwaiter().GetResult();

                                        }
                                        catch (Exception eCreateFolder1)
                                        {
                                            string sCreateFolder1 = string.Format(ConstantsDll.ERROR_FORMAT, eCreateFolder1);
                                            bool blOError = LogDll.WriteErrorLog(ConstantsDll.SN + sCreateFolder1 + ConstantsDll.WO);
                                        }
                                    }


                                }


                                // Advances folderID one level deeper so the next segment nests
                                // under this folder.
                                if (mdResult != null)
                                {
                                    folderID = mdResult.Id;
                                }
                                else
                                {
                                    // A missing child folder ends the whole call with an empty
                                    // string, so no partial path ID is returned.
                                    return string.Empty;
                                }

                            }
                            catch (Exception eCreateFolder)
                            {
                                // Logs with its own trailing constant so that this child-level
                                // failure can be told apart from the root-level one.
                                string sCreateFolder = string.Format(ConstantsDll.Fifteen, eCreateFolder);
                                bool bState = LogDll.WriteErrorLog(ConstantsDll.SN + sCreateFolder + ConstantsDll.Seventeen);

                                if (sCreateFolder.Contains(@"Another folder with the specified name"))
                                {
                                    try
                                    {
                                        // folderID here is the parent's ID. If the lookup throws,
                                        // folderID stays at the parent, and the next segment is
                                        // posted under the parent.
                                        folderID = GetFolderID(currFolder, folderID);
                                    }
                                    catch
                                    {


                                    }

                                }
                            }
                        }
                        // Drops the segment and its slash. In "Projects/Alpha/Notes" with pos 8,
                        // Remove(0, 9) leaves "Alpha/Notes".
                        restOfFolder = restOfFolder.Remove(0, pos + 1);
                    }
                    else
                    {
                        // With no slash left, this is the final segment. An empty currFolder means
                        // the whole dir had no slash and forms a single root folder.
                        if (currFolder.Length <= 0)
                        {
                            // The whole remaining text is the folder name, because no separator is
                            // left.
                            currFolder = restOfFolder;
                            MailFolder mdChild1 = new MailFolder()
                            {
                                DisplayName = currFolder,

                                IsHidden = false
                            };

                            try
                            {
                                MailFolder mdResult = null;
                                try
                                {


                                    // Root-level create for a single-segment path. The error
                                    // handling below mirrors the intermediate root branch.
                                    mdResult = ConstantsDll.graphClientTar.Me.MailFolders.PostAsync(mdChild1).GetAwaiter().GetResult();

                                }
                                catch (Exception eCreateFolder)
                                {
                                    string sCreateFolder = string.Format(ConstantsDll.ERROR_FORMAT, eCreateFolder);
                                    bool bError = LogDll.WriteErrorLog(ConstantsDll.SN + sCreateFolder + ConstantsDll.WO);
                                    int iTarFolderExist = sCreateFolder.IndexOf(@"Another folder with the specified name");

                                    int iTarFolderExist1 = sCreateFolder.IndexOf(@"The folder could not be created");
                                    if (iTarFolderExist != -1)
                                    {
                                        // On a conflict, the existing root folder with this name
                                        // is reused, which makes repeated exports of the same
                                        // single folder return its ID.
                                        MailFolder mdEx = FindFolderOut(currFolder, "");
                                        if (mdEx != null)
                                        {
                                            mdResult = mdEx;
                                        }

                                    }
                                    else if (iTarFolderExist1 != -1 || sCreateFolder.IndexOf(@"ErrorService") != -1 || sCreateFolder.IndexOf(@"MapiRequestTimedOut") != -1 || sCreateFolder.IndexOf(@"token is expired") != -1 || sCreateFolder.IndexOf(@"Cannot process the request.  Tenant is over qouta") != -1 || sCreateFolder.IndexOf(@"Request rate limit is 10000 requests per 600 seconds.") != -1 || sCreateFolder.IndexOf(@"The mailbox store is unavailable") != -1 || sCreateFolder.IndexOf(@"The remote name could not be resolved") != -1 || sCreateFolder.IndexOf(@"SendAsDenied") != -1)
                                    {
                                        // One token refresh and one retry, as in the other
                                        // branches.
                                        bool refOToken = RefreshOTar();
                                        if (refOToken == false)
                                        {
                                            bool blOError = LogDll.WriteErrorLog(ConstantsDll.SN + "Connection was reset error if likely token error" + ConstantsDll.WO);
                                            // Exits the loop with folderID still empty, so the
                                            // call returns an empty string.
                                            break;
                                        }
                                        try
                                        {
                                            mdResult = ConstantsDll.graphClientTar.Me.MailFolders.PostAsync(mdChild1).GetAwaiter().GetResult();
                                        }
                                        catch (Exception eCreateFolder1)
                                        {
                                            string sCreateFolder1 = string.Format(ConstantsDll.ERROR_FORMAT, eCreateFolder1);
                                            bool blOError = LogDll.WriteErrorLog(ConstantsDll.SN + sCreateFolder1 + ConstantsDll.WO);
                                        }
                                    }


                                }


                                // For a single segment this ID is the final result.
                                if (mdResult != null)
                                {
                                    folderID = mdResult.Id;
                                }
                                else
                                {
                                    return string.Empty;
                                }

                            }
                            catch (Exception eCreateFolder)
                            {
                                string sCreateFolder = string.Format(ConstantsDll.Fifteen, eCreateFolder);
                                bool bState = LogDll.WriteErrorLog(ConstantsDll.SN + sCreateFolder + ConstantsDll.Eighteen);

                                if (sCreateFolder.Contains(@"Another folder with the specified name"))
                                {
                                    try
                                    {
                                        // A fallback lookup with an empty parent ID. If it fails,
                                        // folderID stays empty and the method returns an empty
                                        // string.
                                        folderID = GetFolderID(currFolder, folderID);
                                    }
                                    catch
                                    {


                                    }

                                }


                            }

                            // Ends the loop after the only segment, whether folderID was set or
                            // not.
                            break;

                        }
                        else
                        {
                            // The last segment of a multi-segment path. For "Projects/Alpha/Notes"
                            // this is "Notes", created under the ID for "Alpha".
                            currFolder = restOfFolder;

                            MailFolder mdChild1 = new MailFolder()
                            {
                                DisplayName = currFolder,

                                IsHidden = false
                            };

                            try
                            {

                                MailFolder mdResult = null;
                                try
                                {
                                    // Creates the leaf folder under the parent whose ID was
                                    // reached on the previous pass.
                                    mdResult = ConstantsDll.graphClientTar.Me.MailFolders[folderID].ChildFolders.PostAsync(mdChild1).GetAwaiter().GetResult();

                                }
                                catch (Exception eCreateFolder)
                                {
                                    string sCreateFolder = string.Format(ConstantsDll.ERROR_FORMAT, eCreateFolder);
                                    bool bError = LogDll.WriteErrorLog(ConstantsDll.SN + sCreateFolder + ConstantsDll.WO);

                                    int iSourceFolderExist = sCreateFolder.IndexOf(@"Another folder with the specified name");

                                    int iSourceFolderExist1 = sCreateFolder.IndexOf(@"The folder could not be created");
                                    if (iSourceFolderExist != -1)
                                    {
                                        // Reuses an existing leaf of the same name under the same
                                        // parent.
                                        MailFolder mdEx = FindFolderOut(currFolder, folderID);
                                        if (mdEx != null)
                                        {
                                            mdResult = mdEx;
                                        }

                                    }
                                    else if (iSourceFolderExist1 != -1 || sCreateFolder.IndexOf(@"ErrorService") != -1 || sCreateFolder.IndexOf(@"MapiRequestTimedOut") != -1 || sCreateFolder.IndexOf(@"token is expired") != -1 || sCreateFolder.IndexOf(@"Cannot process the request.  Tenant is over qouta") != -1 || sCreateFolder.IndexOf(@"Request rate limit is 10000 requests per 600 seconds.") != -1 || sCreateFolder.IndexOf(@"The mailbox store is unavailable") != -1 || sCreateFolder.IndexOf(@"The remote name could not be resolved") != -1 || sCreateFolder.IndexOf(@"SendAsDenied") != -1)
                                    {
                                        // Refresh and single retry for the leaf, as for the
                                        // intermediate children.
                                        bool refOToken = RefreshOTar();
                                        if (refOToken == false)
                                        {
                                            bool blOError = LogDll.WriteErrorLog(ConstantsDll.SN + "Connection was reset error if likely token error" + ConstantsDll.WO);
                                            // Returns empty without retrying, so a caller sees the
                                            // same result as for any other failed segment.
                                            return string.Empty;
                                        }

                                        try
                                        {

                                            // If this retry fails, mdResult stays null and the
                                            // check below returns empty.
                                            mdResult = ConstantsDll.graphClientTar.Me.MailFolders[folderID].ChildFolders.PostAsync(mdChild1).GetAwaiter().GetResult();

                                        }
                                        catch (Exception eCreateFolder1)
                                        {
                                            string sCreateFolder1 = string.Format(ConstantsDll.ERROR_FORMAT, eCreateFolder1);
                                            bool blOError = LogDll.WriteErrorLog(ConstantsDll.SN + sCreateFolder1 + ConstantsDll.WO);
                                        }
                                    }


                                }


                                if (mdResult != null)
                                {
                                    folderID = mdResult.Id;
                                }
                                else
                                {
                                    // A failed leaf gives an empty string even though its parent
                                    // folders may already exist in the mailbox.
                                    return string.Empty;
                                }

                            }
                            catch (Exception eCreateFolder)
                            {
                                string sCreateFolder = string.Format(ConstantsDll.Fifteen, eCreateFolder);
                                bool bState = LogDll.WriteErrorLog(ConstantsDll.SN + sCreateFolder + ConstantsDll.Nineteen);

                                if (sCreateFolder.Contains(@"Another folder with the specified name"))
                                {
                                    try
                                    {
                                        // If this fallback throws, folderID still holds the
                                        // parent's ID, and that ID is what the method returns.
                                        folderID = GetFolderID(currFolder, folderID);
                                    }
                                    catch
                                    {


                                    }

                                }
                            }

                            // The leaf is the final segment, so the loop ends here and folderID is
                            // returned as it stands.
                            break;

                        }

                    }
                }


                // Holds the ID of the deepest folder reached. It is empty when the first segment's
                // refresh failed and the loop was left by a break.
                return folderID;

            }
            catch (Exception dCreateFolder)
            {
                // Catches anything thrown outside the per-segment handlers, such as a null dir at
                // IndexOf, and logs it with its own trailing constant.
                string sCreateFolder = string.Format(ConstantsDll.Fifteen, dCreateFolder);
                bool bError = LogDll.WriteErrorLog(ConstantsDll.SN + sCreateFolder + ConstantsDll.Twenty);
                // Any unexpected failure gives the same empty result as a failed create, so
                // callers cannot tell the two apart by the return value.
                return string.Empty;
            }


        }
    }
}
