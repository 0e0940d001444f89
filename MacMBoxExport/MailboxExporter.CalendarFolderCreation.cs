/*
 * Creates a calendar for the signed-in user through the Graph client held in
 * ConstantsDll.graphClientTar and returns the new calendar's id, or an empty string on failure.
 * Both creation methods post once and, on an exception, format and log the error. They retry a
 * single time only when the formatted text contains one of a fixed set of socket or date-parsing
 * messages. The plain variant calls RefreshOTar before its retry and returns the new calendar's
 * id. The Aspose variant retries without that call and returns whatever FindCalendarFolderAspose
 * gives for the name. Small helper classes set child-folder query options and test strings for
 * substrings.
 */
using System;
using System.Threading.Tasks;

using Microsoft.Kiota.Abstractions;

using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Graph.Users.Item.MailFolders.Item.ChildFolders;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        private sealed partial class ChildFolderQueryConfigurator
        {
            /// <summary>
            /// Limits the child-folder request to three properties, so each returned folder carries
            /// only its id, display name and child folders, and applies this class's
            /// FilterExpression as the server-side filter.
            /// </summary>
            internal void ConfigureQuery(RequestConfiguration<ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters> requestConfiguration)
            {
                ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters queryParameters = requestConfiguration.QueryParameters;
                string[] selectFields = new string[3];
                selectFields[0] = "id";
                selectFields[1] = "displayName";
                selectFields[2] = "childFolders";
                queryParameters.Select = selectFields;
                requestConfiguration.QueryParameters.Filter = FilterExpression;
            }
        }

        /// <summary>
        /// Holds a fragment that must be assigned before MatchesName is called; the sibling classes
        /// below follow the same pattern for other fields.
        /// </summary>
        private sealed class ContainsNameFilter
        {
            public string NameFragment;
            public ContainsNameFilter()
            {
            }
            internal bool MatchesName(string value)
            {
                // Ordinal, case-sensitive match: with NameFragment "Cal", "Calendar" matches but
                // "calendar" does not. An empty fragment matches every string, a null fragment
                // throws ArgumentNullException, and a null value throws NullReferenceException.
                return value.Contains(NameFragment);
            }
        }

        private sealed class ContainsPathFilter
        {
            public string PathFragment;
            public ContainsPathFilter()
            {
            }
            internal bool MatchesPath(string value)
            {
                // Same rules as MatchesName: ordinal, case-sensitive, and an empty PathFragment
                // matches every string.
                return value.Contains(PathFragment);
            }
        }

        private sealed class ContainsFolderFilter
        {
            public string FolderFragment;
            public ContainsFolderFilter()
            {
            }
            internal bool MatchesFolder(string value)
            {
                return value.Contains(FolderFragment);
            }
        }
        private sealed class ContainsSubjectFilter
        {
            public string SubjectFragment;
            public ContainsSubjectFilter()
            {
            }
            internal bool MatchesSubject(string value)
            {
                return value.Contains(SubjectFragment);
            }
        }

        private sealed class ContainsTitleFilter
        {
            public string TitleFragment;
            public ContainsTitleFilter()
            {
            }
            internal bool MatchesTitle(string value)
            {
                return value.Contains(TitleFragment);
            }
        }

        /// <summary>
        /// Returns the created calendar's id, or "" when creation fails and cannot be recovered;
        /// the caller must treat "" as failure.
        /// </summary>
        public async Task<string> CreateCalendarFolder(string calendarName)
        {
            Calendar requestBody = new Calendar();
            requestBody.Name = calendarName;
            try
            {
                Calendar calendar = await ((BaseGraphServiceClient)ConstantsDll.graphClientTar)
                    .Me.Calendars
                    .PostAsync(requestBody);
                // A null response makes this line throw, and that exception goes through the same
                // catch and message check as a failed post.
                return calendar.Id;
            }
            catch (Exception ex)
            {
                string result2 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                bool flag9 = LogDll.WriteErrorLog("ERR225n result2 = string.Format(ConstantsDll.ERROR_FORMAT, ex);" + result2 + "deduplicating*");

                // Retries only if the formatted error contains one of these texts. For example,
                // text containing "SocketException (95): Protocol not supported" matches and goes
                // on to the retry, while an error matching none of them returns "" at once.
                if (result2.IndexOf("ExceptionMessage:   at System.Net.Sockets.SocketException (95): Protocol not supported", 0) == -1
                    && result2.IndexOf("System.Net.Sockets.SocketException (95): Protocol not supported", 0) == -1
                    && result2.IndexOf("SocketException (95): Protocol not supported", 0) == -1
                    && result2.IndexOf("Protocol not supported", 0) == -1
                    && result2.IndexOf("System.Net.Sockets.SocketException (0): No such device or address", 0) == -1
                    && result2.IndexOf("SocketException (0): No such device or address", 0) == -1
                    && result2.IndexOf("No such device or address", 0) == -1
                    && result2.IndexOf("System.Net.Sockets.SocketException (101): Network is unreachable", 0) == -1
                    && result2.IndexOf("String was not recognized as a valid DateTime", 0) == -1)
                {
                    return "";
                }

                // The retry happens only after RefreshOTar reports success; on false the failure
                // is logged and "" returned without a second post.
                if (!RefreshOTar())
                {
                    bool flag = LogDll.WriteErrorLog("false == c.RefreshOTar()");
                    return "";
                }

                try
                {
                    // The second post reuses the same requestBody, so it asks for a calendar with
                    // the same name.
                    Calendar calendar2 = await ((BaseGraphServiceClient)ConstantsDll.graphClientTar)
                        .Me.Calendars
                        .PostAsync(requestBody);
                    // A null result from the retry is not logged and falls through to the final
                    // return of "".
                    bool flag2 = calendar2 != null;
                    if (flag2)
                    {
                        return calendar2.Id;
                    }
                }
                catch (Exception ex2)
                {
                    // A second failure is logged with a double asterisk marker, where the first
                    // used one, and the method then returns "".
                    string result3 = string.Format(ConstantsDll.ERROR_FORMAT, ex2);
                    bool flag10 = LogDll.WriteErrorLog("ERR225n result2 = string.Format(ConstantsDll.ERROR_FORMAT, ex);" + result3 + "deduplicating**");
                }
            }
            return "";
        }

        /// <summary>
        /// Same first attempt and retry check as CreateCalendarFolder, but without RefreshOTar and
        /// with a different result after a successful retry.
        /// </summary>
        public async Task<string> CreateCalendarFolderAspose(string calendarName)
        {
            Calendar requestBody = new Calendar();
            requestBody.Name = calendarName;
            try
            {
                Calendar calendar = await ((BaseGraphServiceClient)ConstantsDll.graphClientTar)
                    .Me.Calendars
                    .PostAsync(requestBody);
                return calendar.Id;
            }
            catch (Exception ex)
            {
                string result2 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                bool flag14 = LogDll.WriteErrorLog("ERR225n result2 = string.Format(ConstantsDll.ERROR_FORMAT, ex);" + result2 + "deduplicating*");

                if (result2.IndexOf("ExceptionMessage:   at System.Net.Sockets.SocketException (95): Protocol not supported", 0) == -1
                    && result2.IndexOf("System.Net.Sockets.SocketException (95): Protocol not supported", 0) == -1
                    && result2.IndexOf("SocketException (95): Protocol not supported", 0) == -1
                    && result2.IndexOf("Protocol not supported", 0) == -1
                    && result2.IndexOf("System.Net.Sockets.SocketException (0): No such device or address", 0) == -1
                    && result2.IndexOf("SocketException (0): No such device or address", 0) == -1
                    && result2.IndexOf("No such device or address", 0) == -1
                    && result2.IndexOf("System.Net.Sockets.SocketException (101): Network is unreachable", 0) == -1
                    && result2.IndexOf("String was not recognized as a valid DateTime", 0) == -1)
                {
                    return "";
                }

                // Unlike CreateCalendarFolder, nothing is refreshed before this second post; it
                // runs as soon as the error text matches.
                try
                {
                    Calendar calendar2 = await ((BaseGraphServiceClient)ConstantsDll.graphClientTar)
                        .Me.Calendars
                        .PostAsync(requestBody);
                    if (calendar2 != null)
                    {
                        // After a successful retry the id comes from a lookup by calendarName
                        // rather than from calendar2.Id, so the result is whatever
                        // FindCalendarFolderAspose finds for that name.
                        return FindCalendarFolderAspose(calendarName);
                    }
                }
                catch (Exception ex2)
                {
                    string result3 = string.Format(ConstantsDll.ERROR_FORMAT, ex2);
                    bool flag15 = LogDll.WriteErrorLog("ERR225n result2 = string.Format(ConstantsDll.ERROR_FORMAT, ex);" + result3 + "deduplicating**");
                }
            }
            // Reached when the retry returns null or throws; in both cases the caller gets "".
            return "";
        }
    }
}
