/*
 * Creates contact folders, contacts and calendar events in the target mailbox through the shared
 * Microsoft Graph client held in ConstantsDll.graphClientTar. Each method makes one POST. When
 * that POST throws, the method formats the exception, logs it through LogDll.WriteErrorLog and
 * searches the text, ignoring case, for ten ConstantsDll marker strings tied to token caching and
 * credentials. On a match it calls RefreshOTar and, only if that returns true, repeats the same
 * POST once with the same request object. Folder creation fails with an empty string and the other
 * two methods fail with null, so callers must test the result rather than catch exceptions.
 */
using Azure;

using Dropbox.Api;

using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Graph.Me.Calendars.Item;
using Microsoft.Graph.Me.Messages;
using Microsoft.Graph.Me.Messages.Item.CreateForward;
using Microsoft.Graph.Me.Messages.Item.Reply;
using Microsoft.Graph.Me.Messages.Item.Send;
using Microsoft.Graph.Me.Messages.Item.Attachments;
using Microsoft.Graph.Me.MailFolders.Item.Messages.Item.Attachments;


using System;
using System.Threading.Tasks;

namespace MacMBoxExport;

public partial class MailboxExporter
{
    /// <summary>
    /// Creates a contact folder named folderName under ConstantsDll.parentContactFolder and returns
    /// its Id, or an empty string on failure. Example: the first POST throws with text containing
    /// msalappTokenCacheFileTar, RefreshOTar returns true and the second POST succeeds, so the new
    /// folder's Id is returned.
    /// </summary>
    private async Task<string> MkContactFolderE2(string folderName)
    {
        string result;
        // The body is built once, before the try, so the retry below posts exactly the same parent
        // Id and display name.
        var requestBody = new ContactFolder
        {
            ParentFolderId = ConstantsDll.parentContactFolder,
            DisplayName = folderName
        };
        try
        {
            ContactFolder resultM2 = await ConstantsDll.graphClientTar.Me.ContactFolders
                .PostAsync(requestBody);

            // If PostAsync returned null, reading Id throws here and the catch below treats it
            // like any other error, so this first attempt needs no separate null check.
            result = resultM2.Id;
        }
        catch (Exception errorM2)
        {
            // ERROR_FORMAT is filled with the exception object itself, so the marker search below
            // runs on the exception's full string form, including its stack trace and inner
            // exceptions, not just Message.
            string newM3 = String.Format(ConstantsDll.ERROR_FORMAT, errorM2);
            bool resultM2 = LogDll.WriteErrorLog(
                ConstantsDll.logFilePath +
                newM3 + ConstantsDll.LineSeparator);
            // Set before the marker test so that an unmatched error, a failed retry or a null
            // retry response all end in an empty string.
            result = "";
            // Only these ten ConstantsDll strings lead to a retry; any other error is logged once
            // and returned as a failure. The same test is repeated verbatim in both methods below,
            // so a new retriable case has to be added in all three places.
            if (newM3.IndexOf(
                ConstantsDll.TokenCacheDirectoryTar,
                StringComparison.OrdinalIgnoreCase) != -1
                ||
                newM3.IndexOf(
                    ConstantsDll.msalappTokenCacheFileTar,
                    StringComparison.OrdinalIgnoreCase) != -1
                ||
                newM3.IndexOf(
                    ConstantsDll.msalappTokenCacheFileLockTar,
                    StringComparison.OrdinalIgnoreCase) != -1
                ||
                newM3.IndexOf(
                    ConstantsDll.returnGrapgClientErrorCachingIsNotAvailbleTar,
                    StringComparison.OrdinalIgnoreCase) != -1
                ||
                newM3.IndexOf(
                    ConstantsDll.noTracingForDevicesForNowTar,
                    StringComparison.OrdinalIgnoreCase) != -1
                ||
                newM3.IndexOf(
                    ConstantsDll.returnGraphClientClientSecretCredentialErrorTar,
                    StringComparison.OrdinalIgnoreCase) != -1
                ||
                newM3.IndexOf(
                    ConstantsDll.returnGraphClientDeviceCodeCredentialErrorTar,
                    StringComparison.OrdinalIgnoreCase) != -1
                ||
                newM3.IndexOf(
                    ConstantsDll.returnGraphClientUsernamePasswordErrorTar,
                    StringComparison.OrdinalIgnoreCase) != -1
                ||
                newM3.IndexOf(
                    ConstantsDll.GraphClientUserAssignedManagedIdentityCredentialNotAvailableMessageTar,
                    StringComparison.OrdinalIgnoreCase) != -1
                ||
                newM3.IndexOf(
                    ConstantsDll.returnGraphClientUserAssignedManagedIdentityErrorTar,
                    StringComparison.OrdinalIgnoreCase) != -1)
            {
                // RefreshOTar runs only after a marker match; a false result writes a short fixed
                // note and gives up without a second POST.
                if (RefreshOTar() == false)
                {
                    bool readResultM3 = LogDll.WriteErrorLog(
                        "MkContactFolderE2 exception message printing, refreshO() failed");
                    return "";
                }
                try
                {
                    // The retry reads ConstantsDll.graphClientTar again, so it uses whatever
                    // client that field holds after RefreshOTar has run.
                    ContactFolder resultM3 = await ConstantsDll.graphClientTar.Me.ContactFolders
                        .PostAsync(requestBody);

                    // Unlike the first attempt, a null response here is tolerated and leaves
                    // result as an empty string.
                    if (resultM3 != null)
                    {
                        result = resultM3.Id;
                    }
                }
                catch (Exception errorM3)
                {
                    // A second failure is only logged; there is no further retry and result stays
                    // empty.
                    string newM4 = String.Format(ConstantsDll.ERROR_FORMAT, errorM3);
                    bool resultM3 = LogDll.WriteErrorLog(
                        ConstantsDll.logFilePath +
                        newM4 + ConstantsDll.LineSeparator);
                }
            }
        }
        // Callers get either a non-empty Id or an empty string, never an exception from the Graph
        // call.
        return result;
    }

    /// <summary>
    /// Posts contact into the contact folder whose Id is parentContactFolderIDArg and returns the
    /// created contact as PostAsync gives it back, or null on failure. The retry sends the same
    /// contact object again.
    /// </summary>
    public async Task<Contact> AddContactE2Setter(
        string parentContactFolderIDArg,
        Contact contact)
    {
        try
        {
            Contact result = await ConstantsDll.graphClientTar.Me.ContactFolders[parentContactFolderIDArg].Contacts
                .PostAsync(contact);

            return result;
        }
        catch (Exception errorM2)
        {
            // This log text uses its own literal format rather than ERROR_FORMAT. The marker test
            // below still searches this same text, which embeds the exception's full string form.
            string newM2 = string.Format("The outer exception, message, source, stackTrace for reply is:{0}", errorM2);
            bool resultM = LogDll.WriteErrorLog(ConstantsDll.logFilePath + newM2 +
                ConstantsDll.LineSeparator);
            // This is the same ten-marker test as in MkContactFolderE2; a match leads to
            // RefreshOTar and one retry.
            if (
                newM2.IndexOf(
                    ConstantsDll.TokenCacheDirectoryTar,
                    StringComparison.OrdinalIgnoreCase)
                    !=
                    -1
                ||
                    newM2.IndexOf(
                        ConstantsDll.msalappTokenCacheFileTar,
                        StringComparison.OrdinalIgnoreCase)
                        !=
                        -1
                ||
                        newM2.IndexOf(
                            ConstantsDll.msalappTokenCacheFileLockTar,
                            StringComparison.OrdinalIgnoreCase)
                            !=
                            -1
                ||
                            newM2.IndexOf(
                                ConstantsDll.returnGrapgClientErrorCachingIsNotAvailbleTar,
                                StringComparison.OrdinalIgnoreCase)
                                !=
                                -1
                ||
                                newM2.IndexOf(
                                    ConstantsDll.noTracingForDevicesForNowTar,
                                    StringComparison.OrdinalIgnoreCase)
                                    !=
                                    -1
                ||
                                    newM2.IndexOf(
                                        ConstantsDll.returnGraphClientClientSecretCredentialErrorTar,
                                        StringComparison.OrdinalIgnoreCase)
                                        !=
                                        -1
                ||
                                        newM2.IndexOf(
                                            ConstantsDll.returnGraphClientDeviceCodeCredentialErrorTar,
                                            StringComparison.OrdinalIgnoreCase)
                                            !=
                                            -1
                ||
                                            newM2.IndexOf(
                                                ConstantsDll.returnGraphClientUsernamePasswordErrorTar,
                                                StringComparison.OrdinalIgnoreCase)
                                                !=
                                                -1
                ||
                                                newM2.IndexOf(
                                                    ConstantsDll.GraphClientUserAssignedManagedIdentityCredentialNotAvailableMessageTar,
                                                    StringComparison.OrdinalIgnoreCase)
                                                    !=
                                                    -1
                ||
                                                    newM2.IndexOf(
                                                        ConstantsDll.returnGraphClientUserAssignedManagedIdentityErrorTar,
                                                        StringComparison.OrdinalIgnoreCase)
                                                        !=
                                                        -1
                )
            {
                if (RefreshOTar() == false)
                {
                    bool resultX = LogDll.WriteErrorLog("refreshO() failed");
                    return null;
                }
                try
                {
                    // Whatever the retry's PostAsync returns, null included, goes straight to the
                    // caller. Unlike MkContactFolderE2, there is no null check here.
                    Contact result = await ConstantsDll.graphClientTar.Me.ContactFolders[parentContactFolderIDArg].Contacts
                        .PostAsync(contact);

                    return result;
                }
                catch (Exception errorAf2)
                {
                    // A failing retry is logged and then falls through to the null return below.
                    string newM = string.Format(ConstantsDll.ERROR_FORMAT, errorAf2);
                    bool resultAf2 = LogDll.WriteErrorLog(ConstantsDll.logFilePath + newM +
                        ConstantsDll.LineSeparator);
                }
            }
            // Reached both for unmatched errors and for failed retries, so null alone does not
            // tell the caller which case occurred.
            return null;
        }
    }

    /// <summary>
    /// Posts eventArg into the calendar whose Id is calIdArg and returns the created event, or null
    /// on failure. It follows the same log, marker test, RefreshOTar and single-retry flow as
    /// AddContactE2Setter.
    /// </summary>
    public async Task<Microsoft.Graph.Models.Event> AddCalEventsArraySetter(
        string calIdArg,
        Microsoft.Graph.Models.Event eventArg)
    {
        // This outer try catches anything thrown from inside the inner catch block, such as an
        // exception from string.Format, LogDll.WriteErrorLog or RefreshOTar, and turns it into
        // null.
        try
        {
            try
            {
                Microsoft.Graph.Models.Event result = await ConstantsDll.graphClientTar.Me.Calendars[calIdArg].Events
                    .PostAsync(eventArg);

                return result;
            }
            catch (Exception errorM2)
            {
                string newM2 = string.Format("The outer exception, message, source, stackTrace for reply is:{0}", errorM2);
                bool resultM = LogDll.WriteErrorLog(ConstantsDll.logFilePath + newM2 +
                    ConstantsDll.LineSeparator);

                if (
                    newM2.IndexOf(
                        ConstantsDll.TokenCacheDirectoryTar,
                        StringComparison.OrdinalIgnoreCase)
                        !=
                        -1
                    ||
                        newM2.IndexOf(
                            ConstantsDll.msalappTokenCacheFileTar,
                            StringComparison.OrdinalIgnoreCase)
                            !=
                            -1
                    ||
                            newM2.IndexOf(
                                ConstantsDll.msalappTokenCacheFileLockTar,
                                StringComparison.OrdinalIgnoreCase)
                                !=
                                -1
                    ||
                                newM2.IndexOf(
                                    ConstantsDll.returnGrapgClientErrorCachingIsNotAvailbleTar,
                                    StringComparison.OrdinalIgnoreCase)
                                    !=
                                    -1
                    ||
                                    newM2.IndexOf(
                                        ConstantsDll.noTracingForDevicesForNowTar,
                                        StringComparison.OrdinalIgnoreCase)
                                        !=
                                        -1
                    ||
                                        newM2.IndexOf(
                                            ConstantsDll.returnGraphClientClientSecretCredentialErrorTar,
                                            StringComparison.OrdinalIgnoreCase)
                                            !=
                                            -1
                    ||
                                            newM2.IndexOf(
                                                ConstantsDll.returnGraphClientDeviceCodeCredentialErrorTar,
                                                StringComparison.OrdinalIgnoreCase)
                                                !=
                                                -1
                    ||
                                                newM2.IndexOf(
                                                    ConstantsDll.returnGraphClientUsernamePasswordErrorTar,
                                                    StringComparison.OrdinalIgnoreCase)
                                                    !=
                                                    -1
                    ||
                                                    newM2.IndexOf(
                                                        ConstantsDll.GraphClientUserAssignedManagedIdentityCredentialNotAvailableMessageTar,
                                                        StringComparison.OrdinalIgnoreCase)
                                                        !=
                                                        -1
                    ||
                                                        newM2.IndexOf(
                                                            ConstantsDll.returnGraphClientUserAssignedManagedIdentityErrorTar,
                                                            StringComparison.OrdinalIgnoreCase)
                                                            !=
                                                            -1
                    )
                {
                    // A false result from RefreshOTar ends the call with null and no second POST.
                    if (RefreshOTar() == false)
                    {
                        bool resultX = LogDll.WriteErrorLog("refreshO() failed");
                        return null;
                    }
                    try
                    {
                        // The retry posts the same eventArg to the same calendar through the
                        // client that the field holds at this point.
                        Microsoft.Graph.Models.Event result = await ConstantsDll.graphClientTar.Me.Calendars[calIdArg].Events
                            .PostAsync(eventArg);

                        return result;
                    }
                    catch (Exception errorAf2)
                    {
                        string newM = string.Format(ConstantsDll.ERROR_FORMAT, errorAf2);
                        bool resultAf2 = LogDll.WriteErrorLog(ConstantsDll.logFilePath + newM +
                            ConstantsDll.LineSeparator);
                    }
                }
                // Covers unmatched errors and failed retries alike.
                return null;
            }
        }
        catch (Exception errorM)
        {
            // An exception that reaches here is not logged, so the caller sees the same null as
            // for an ordinary failure.
            return null;
        }
    }
}
