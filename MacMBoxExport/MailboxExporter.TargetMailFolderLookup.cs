/*
 * Looks up mail folders by display name in the target mailbox through ConstantsDll.graphClientTar,
 * either among the top-level folders or among the direct children of a given folder. Each search
 * follows OdataNextLink until it finds a match or reaches the last page. FindFolderOut returns the
 * MailFolder and, when a request fails with an authentication-like message, calls RefreshOTar once
 * and repeats that request. GetFolderID returns only the Id and logs any failure without retrying.
 * RefreshO and RefreshOTar share state through ConstantsDll: they reset iAsyncThreadRet, start a
 * token refresh, wait on that field, then check the stored token and rebuild the Graph client.
 */
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Identity.Client;
using Microsoft.Kiota.Abstractions;
using System;
using System.IO.Pipes;
using System.Threading;
using System.Linq.Expressions;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Returns the first folder whose display name equals dir ignoring case, or null when
        /// nothing matches or a request cannot be completed. An empty folderID searches the
        /// top-level folders; any other value is taken as the parent folder's id.
        /// </summary>
        public MailFolder FindFolderOut(string dir, string folderID)
        {
            if (folderID == "")
            {
                MailFolderCollectionResponse page = null;
                try
                {
                    // The .Result call blocks until the asynchronous Graph request finishes, so a
                    // failure surfaces here as an exception.
                    page = ConstantsDll.graphClientTar.Me.MailFolders.GetAsync(requestConfiguration => { requestConfiguration.QueryParameters.Top = 953; }).Result;
                }
                catch (Exception ex)
                {
                    // The substring checks below run against the full exception text, formatted
                    // through ConstantsDll.ERROR_FORMAT.
                    string xx = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                    LogDll.WriteErrorLog("Exception occurred during call to FindFolderOut " + xx + " (1215, 142)");

                    // Only these markers lead to a token refresh and one repeat of the same
                    // request. A failed refresh returns null at once, and a failed repeat leaves
                    // page null.
                    if (xx.IndexOf("InvalidAuthenticationToken") != -1 || xx.IndexOf("AuthenticationFailure") != -1 || xx.IndexOf("CredentialsIssue") != -1 || xx.IndexOf("TokenNotFound") != -1 || xx.IndexOf("InvalidToken") != -1 || xx.IndexOf("AccessDenied") != -1 || xx.IndexOf("access_denied") != -1 || xx.IndexOf("An error occurred sending the request") != -1)
                    { if (!RefreshOTar()) { LogDll.WriteErrorLog("Exception occurred during call to FindFolderOut (2113, 142)"); return null; } try { page = ConstantsDll.graphClientTar.Me.MailFolders.GetAsync(requestConfiguration => { requestConfiguration.QueryParameters.Top = 953; }).Result; } catch (Exception ex00) { string xx00 = string.Format(ConstantsDll.ERROR_FORMAT, ex00); LogDll.WriteErrorLog("Exception occurred during call to FindFolderOut " + xx00 + " (1215, 142)"); } }
                }
                // Reached with page null when the error was not recognised or the repeat also
                // failed.
                if (page == null) return null;
                while (page.Value != null)
                {
                    for (int p = 0; p < page.Value.Count; p++)
                        foreach (MailFolder folder in page.Value)
                            if (dir.ToLower() == folder.DisplayName.ToLower()) return folder;
                    // An empty or missing next link marks the last page, so the search ends with
                    // null.
                    if (string.IsNullOrEmpty(page.OdataNextLink))
                        break;
                    try { page = ConstantsDll.graphClientTar.Me.MailFolders.WithUrl(page.OdataNextLink).GetAsync().Result; }
                    catch (Exception ex)
                    {
                        string xx = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                        LogDll.WriteErrorLog("Exception occurred during call to FindFolderOut " + xx + " (3156, 144)");
                        // Paging errors are checked against a shorter list than the first request.
                        // A successful repeat continues the search; otherwise the break below ends
                        // the loop and the search returns null.
                        if (xx.IndexOf("InvalidAuthenticationToken") != -1 || xx.IndexOf("AuthenticationFailure") != -1 || xx.IndexOf("AccessDenied") != -1 || xx.IndexOf("CredentialsIssue") != -1 || xx.IndexOf("access_denied") != -1)
                        { if (!RefreshOTar()) { LogDll.WriteErrorLog("|Exception occurred during call to FindFolderOut (840, 149)"); break; } try { page = ConstantsDll.graphClientTar.Me.MailFolders.WithUrl(page.OdataNextLink).GetAsync().Result; continue; } catch (Exception ex01) { string xx01 = string.Format(ConstantsDll.ERROR_FORMAT, ex01); LogDll.WriteErrorLog("Exception occurred during call to FindFolderOut " + xx01 + " (3156, 144)"); } }
                        break;
                    }
                }
                return null;
            }
            else
            {
                MailFolderCollectionResponse page = null;
                // Scoped to folderID's ChildFolders, so only one level below that folder is
                // searched.
                try { page = ConstantsDll.graphClientTar.Me.MailFolders[folderID].ChildFolders.GetAsync(requestConfiguration => { requestConfiguration.QueryParameters.Top = 953; }).Result; }
                catch (Exception ex)
                {
                    string xx = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                    LogDll.WriteErrorLog("Exception occurred during call to FindFolderOut " + xx + " (1215, 142)");
                    // Unlike the top-level branch, an unrecognised error or a failed repeat
                    // returns null at once, so page is never null when the loop below starts.
                    if (xx.IndexOf("InvalidAuthenticationToken") != -1 || xx.IndexOf("AuthenticationFailure") != -1 || xx.IndexOf("CredentialsIssue") != -1 || xx.IndexOf("TokenNotFound") != -1 || xx.IndexOf("InvalidToken") != -1 || xx.IndexOf("AccessDenied") != -1 || xx.IndexOf("access_denied") != -1 || xx.IndexOf("An error occurred sending the request") != -1)
                    { if (!RefreshOTar()) { LogDll.WriteErrorLog("|Exception occurred during call to FindFolderOut (2113, 142)"); return null; } try { page = ConstantsDll.graphClientTar.Me.MailFolders[folderID].ChildFolders.GetAsync(requestConfiguration => { requestConfiguration.QueryParameters.Top = 953; }).Result; } catch (Exception ex01) { string xx01 = string.Format(ConstantsDll.ERROR_FORMAT, ex01); LogDll.WriteErrorLog("Exception occurred during call to FindFolderOut " + xx01 + " (1215, 142)"); return null; } }
                    else return null;
                }
                while (page.Value != null)
                {
                    for (int p = 0; p < page.Value.Count; p++)
                        foreach (MailFolder folder in page.Value)
                            if (dir.ToLower() == folder.DisplayName.ToLower()) return folder;
                    if (string.IsNullOrEmpty(page.OdataNextLink))
                        break;
                    try { page = ConstantsDll.graphClientTar.Me.MailFolders[folderID].ChildFolders.WithUrl(page.OdataNextLink).GetAsync().Result; }
                    catch (Exception ex)
                    {
                        string xx = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                        LogDll.WriteErrorLog("Exception occurred during call to FindFolderOut " + xx + " (3156, 144)");
                        if (xx.IndexOf("AuthenticationFailure") != -1 || xx.IndexOf("AccessDenied") != -1 || xx.IndexOf("CredentialsIssue") != -1 || xx.IndexOf("access_denied") != -1)
                        { if (!RefreshOTar()) { LogDll.WriteErrorLog("|Exception occurred during call to FindFolderOut (1840, 149)"); break; } try { page = ConstantsDll.graphClientTar.Me.MailFolders[folderID].ChildFolders.WithUrl(page.OdataNextLink).GetAsync().Result; continue; } catch (Exception ex01) { string xx01 = string.Format(ConstantsDll.ERROR_FORMAT, ex01); LogDll.WriteErrorLog("Exception occurred during call to FindFolderOut " + xx01 + " (3156, 144)"); } }
                        break;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Renews the source account's token and rebuilds the source Graph client. Returns false
        /// when no access token is present afterwards.
        /// </summary>
        public bool RefreshO()
        {
            // Exceptions from RefreshGraphSourceToken are swallowed, so success is decided only by
            // the token check after the wait. The wait polls every 500 ms while iAsyncThreadRet
            // equals ConstantsDll.ZEDL and has no timeout.
            ConstantsDll.iAsyncThreadRet = 0; try { RefreshGraphSourceToken(""); }
            catch { }
            while (ConstantsDll.iAsyncThreadRet == ConstantsDll.ZEDL) Thread.Sleep(500);
            // CreateMSGraphObj runs only after a non-null token is found in ConstantsDll.result.
            if (ConstantsDll.result.AccessToken == null) return false; CreateMSGraphObj(); return true;
        }

        /// <summary>
        /// Same reset, wait and check as RefreshO, but it reads ConstantsDll.resultTar and rebuilds
        /// through CreateMSGraphObjTar. FindFolderOut calls this before repeating a failed request.
        /// </summary>
        public bool RefreshOTar()
        {
            ConstantsDll.iAsyncThreadRet = 0; try { RefreshGraphTarToken(""); }
            catch { }
            while (ConstantsDll.iAsyncThreadRet == ConstantsDll.ZEDL) Thread.Sleep(500);
            if (ConstantsDll.resultTar.AccessToken == null) return false; CreateMSGraphObjTar(); return true;
        }
        /// <summary>
        /// Returns the Id of the first folder whose display name matches FolderName ignoring case.
        /// It returns string.Empty when nothing matches or any step throws, and it never refreshes
        /// the token.
        /// </summary>
        public string GetFolderID(string FolderName, string RootID)
        {
            try
            {
                // A RootID of zero or one character searches the top-level folders. A null RootID
                // throws here, is caught and yields string.Empty.
                if (RootID.Length <= 1)
                {
                    MailFolderCollectionResponse page = ConstantsDll.graphClientTar.Me.MailFolders.GetAsync(requestConfiguration => { requestConfiguration.QueryParameters.Top = 1004; }).Result;
                    while (page.Value != null)
                    {
                        for (int p = 0; p < page.Value.Count; p++)
                        {
                            MailFolder folder = page.Value[p];
                            if (folder.DisplayName.ToLower() == FolderName.ToLower())
                                return folder.Id;
                        }
                        if (string.IsNullOrEmpty(page.OdataNextLink))
                            break;
                        // A failure on a later page ends the whole search through the catch below.
                        page = ConstantsDll.graphClientTar.Me.MailFolders.WithUrl(page.OdataNextLink).GetAsync().Result;
                    }
                }
                else
                {
                    MailFolderCollectionResponse page = ConstantsDll.graphClientTar.Me.MailFolders[RootID].ChildFolders.GetAsync(requestConfiguration => { requestConfiguration.QueryParameters.Top = 953; }).Result;
                    while (page.Value != null)
                    {
                        for (int p = 0; p < page.Value.Count; p++)
                        {
                            MailFolder folder = page.Value[p];
                            if (folder.DisplayName.ToLower() == FolderName.ToLower())
                                return folder.Id;
                        }
                        if (string.IsNullOrEmpty(page.OdataNextLink))
                            break;
                        page = ConstantsDll.graphClientTar.Me.MailFolders[RootID].ChildFolders.WithUrl(page.OdataNextLink).GetAsync().Result;
                    }
                }
            }
            catch (Exception ex)
            {
                string xx = string.Format("{0}", ex);
                bool dx = LogDll.WriteErrorLog("Exception occurred during call to GetFolderID " + xx + " (2103, 138)");
            }
            // Reached after the last page without a match, or after a logged exception.
            return string.Empty;
        }
    }
}
