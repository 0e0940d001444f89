/*
 * Resolves a semicolon-separated mail folder path to the Microsoft Graph id of the last folder in
 * that path, for one user. It walks the path one segment at a time. The first segment is matched
 * by displayName against the user's top-level mail folders, and each later segment against the
 * child folders of the folder found one step earlier; _refID carries that id from step to step. A
 * Graph call that fails with a message containing certain text is tried once more, but only if
 * RefreshAdminTok returns true. A null Graph result or any exception escaping the loop ends the
 * walk with null.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Returns the id of the folder reached after the final segment, or null when any segment
        /// can't be resolved; the FolderPath segments are consumed strictly in order.
        /// </summary>
        public async Task<string> GetAllMailFolders(string FolderPath, string UserId, string FolderId)
        {
            // Holds the id of the folder matched at the previous depth, which becomes the parent
            // for the next child-folder query.
            string _refID = string.Empty;
            try
            {
                char[] c = ";".ToCharArray();
                // For example, "Inbox;Projects;Archive" gives three segments and so three Graph
                // queries. Two semicolons in a row yield an empty segment, which is queried as an
                // empty displayName.
                string[] ss = FolderPath.Split(c);
                int depth = 0;
                foreach (string s in ss)
                {
                    // Doubling single quotes keeps the OData string literal intact; "Team's Notes"
                    // becomes 'Team''s Notes'.
                    string filter = "displayName eq '" + s.Replace("'", "''") + "'";
                    // Reset for every segment, so a segment whose queries all fail leaves null
                    // here and ends the walk below.
                    Microsoft.Graph.Models.MailFolderCollectionResponse result = null;
                    // Depth zero has no parent id yet, so it searches the user's top-level folders
                    // instead of a child collection.
                    if (depth == 0)
                    {
                        try
                        {
                            result = await ConstantsDll.graphClient.Users[UserId].MailFolders.GetAsync(delegate (Microsoft.Kiota.Abstractions.RequestConfiguration<Microsoft.Graph.Users.Item.MailFolders.MailFoldersRequestBuilder.MailFoldersRequestBuilderGetQueryParameters> requestConfiguration)
                            {
                                requestConfiguration.QueryParameters.Filter = filter;
                                requestConfiguration.QueryParameters.Select = new string[]
                                {
                                            "id",
                                            "displayName",
                                            "ParentFolderId"
                                }.NewToJArr<string>();
                            }, default(CancellationToken));
                        }
                        catch (Exception ex)
                        {
                            string ms = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                            bool flag5 = LogDll.WriteErrorLog("Error Block 1" + ms + "`productIDStr`=\ufeff");
                            // The retry happens only when the formatted exception text contains
                            // one of these substrings and the token refresh succeeds. Otherwise
                            // result stays null.
                            if ((ms.IndexOf("AADSTS70008", 0) != -1 || ms.IndexOf("DigiCert", 0) != -1 || ms.IndexOf("unknown_error", 0) != -1 || ms.IndexOf("The user or administrator has not consented to use the application", 0) != -1 || ms.IndexOf("InvalidAuthenticationToken", 0) != -1 || ms.IndexOf("graph", 0) != -1 || ms.IndexOf("api", 0) != -1 || ms.IndexOf("Microsoft", 0) != -1 || ms.IndexOf("Lookup Timed Out", 0) != -1) && this.RefreshAdminTok())
                            {
                                try
                                {
                                    result = await ConstantsDll.graphClient.Users[UserId].MailFolders.GetAsync(delegate (Microsoft.Kiota.Abstractions.RequestConfiguration<Microsoft.Graph.Users.Item.MailFolders.MailFoldersRequestBuilder.MailFoldersRequestBuilderGetQueryParameters> requestConfiguration)
                                    {
                                        requestConfiguration.QueryParameters.Filter = filter;
                                        requestConfiguration.QueryParameters.Select = new string[]
                                        {
                                                    "id",
                                                    "displayName",
                                                    "ParentFolderId"
                                        }.NewToJArr<string>();
                                    }, default(CancellationToken));
                                }
                                catch (Exception ex2)
                                {
                                    // A failed retry is only logged, so result remains null and
                                    // the method returns null after this segment.
                                    string ms2 = string.Format(ConstantsDll.ERROR_FORMAT, ex2);
                                    bool flag6 = LogDll.WriteErrorLog("Error Block 1" + ms2 + "`productIDStr`=\ufeff");
                                }
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            // Searches only the direct children of the folder matched for the
                            // previous segment, so a name found deeper in the tree does not match.
                            result = await ConstantsDll.graphClient.Users[UserId].MailFolders[_refID].ChildFolders.GetAsync(delegate (Microsoft.Kiota.Abstractions.RequestConfiguration<Microsoft.Graph.Users.Item.MailFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters> requestConfiguration)
                            {
                                requestConfiguration.QueryParameters.Filter = filter;
                                requestConfiguration.QueryParameters.Select = new string[]
                                {
                                            "id",
                                            "displayName",
                                            "ParentFolderId"
                                }.NewToJArr<string>();
                            }, default(CancellationToken));
                        }
                        catch (Exception ex3)
                        {
                            string ms3 = string.Format(ConstantsDll.ERROR_FORMAT, ex3);
                            bool flag7 = LogDll.WriteErrorLog("Error Block 2" + ms3 + "`productIDStr`=\ufeff");
                            // Same retry rule as for the top-level query: one extra attempt, gated
                            // on the message text and on RefreshAdminTok.
                            if ((ms3.IndexOf("AADSTS70008", 0) != -1 || ms3.IndexOf("DigiCert", 0) != -1 || ms3.IndexOf("unknown_error", 0) != -1 || ms3.IndexOf("The user or administrator has not consented to use the application", 0) != -1 || ms3.IndexOf("InvalidAuthenticationToken", 0) != -1 || ms3.IndexOf("graph", 0) != -1 || ms3.IndexOf("api", 0) != -1 || ms3.IndexOf("Microsoft", 0) != -1 || ms3.IndexOf("Lookup Timed Out", 0) != -1) && this.RefreshAdminTok())
                            {
                                try
                                {
                                    result = await ConstantsDll.graphClient.Users[UserId].MailFolders[_refID].ChildFolders.GetAsync(delegate (Microsoft.Kiota.Abstractions.RequestConfiguration<Microsoft.Graph.Users.Item.MailFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters> requestConfiguration)
                                    {
                                        requestConfiguration.QueryParameters.Filter = filter;
                                        requestConfiguration.QueryParameters.Select = new string[]
                                        {
                                                    "id",
                                                    "displayName",
                                                    "ParentFolderId"
                                        }.NewToJArr<string>();
                                    }, default(CancellationToken));
                                }
                                catch (Exception ex4)
                                {
                                    string ms4 = string.Format(ConstantsDll.ERROR_FORMAT, ex4);
                                    bool flag8 = LogDll.WriteErrorLog("Error Block 2" + ms4 + "`productIDStr`=\ufeff");
                                }
                            }
                        }
                    }
                    // A non-null response with an empty Value list makes value[0] throw. The outer
                    // catch turns that into a null return. When several folders share the name,
                    // the first one returned is used.
                    if (result != null)
                    {
                        List<Microsoft.Graph.Models.MailFolder> value = result.Value;
                        _refID = value[0].Id;
                    }
                    else
                    {
                        return null;
                    }
                    // Only separates the first segment from the rest; its numeric value is not
                    // used otherwise.
                    depth++;
                }
            }
            catch (Exception ex5)
            {
                // Any exception that escapes the per-call handlers is logged and reported as null,
                // the same result as an unresolved segment.
                string ms5 = string.Format(ConstantsDll.ERROR_FORMAT, ex5);
                bool flag9 = LogDll.WriteErrorLog("Error-> Method Name-> GetAllMailFolders () Error Message-> " + ms5);
                return null;
            }
            // After every segment has matched, this is the id of the deepest folder in the path.
            return _refID;
        }
    }
}
