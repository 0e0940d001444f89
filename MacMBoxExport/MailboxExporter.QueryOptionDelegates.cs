/*
 * Sets Microsoft Graph query options ($top, $count and $filter) on Kiota request configurations
 * for the signed-in user's and other users' mail folders, child folders, messages, contacts and
 * contact folders. Each Configure method receives the RequestConfiguration that a Graph request
 * builder passes to its configuration callback, reads a number or string from Lookups by an
 * integer key, and writes it into QueryParameters. The methods keep no state of their own. One
 * shared Instance lets them be bound as delegates, and the static Action fields have exactly the
 * types those bindings need, grouped by endpoint and by /me versus /users/{id}. Kiota runs the
 * callback while it builds each request, so lookup values are read at that moment, not when a
 * delegate is created.
 */
using System;
using System.Data.Common;
using System.Security.Cryptography;

using Org.BouncyCastle.Security;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Crypto.Parameters;
using MailBee.Mime;
using MailBee.ImapMail;

using Microsoft.Graph.Users;
using Syncfusion.DocIO.DLS;
using Syncfusion.DocIO;
using NReco.Csv;
using MailBee;
using Microsoft.Graph.Me.Messages.Item.Attachments;
using iText.Layout.Element;
using Aspose.Words;
using System.Net.Mail;
using iText;
using System.Net;
using Microsoft.Kiota.Abstractions;
using Aspose.Email;
using Microsoft.Graph.Me.MailFolders.Item.ChildFolders;
using Syncfusion.Presentation;
using Syncfusion.Licensing;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Drive.v3;
using Google.Apis.Util.Store;
using Google.Apis.Services;
using MailBee.ImapMail;
using MailBee.Mime;

using Azure;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Drive.v3;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using iText.IO.Font;
using iText.Kernel.Font;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using Microsoft.Graph;
using Microsoft.Graph.Me;
using Microsoft.Graph.Me.Calendars;
using Microsoft.Graph.Me.ContactFolders;
using Microsoft.Graph.Me.Contacts;
using Microsoft.Graph.Me.Events;
using Microsoft.Graph.Models;
using Microsoft.Graph.Users;
using Syncfusion.Pdf;
using Aspose.Email.Storage.Pst;
using Microsoft.Kiota.Abstractions;
using Microsoft.Kiota.Abstractions.Serialization;
using Microsoft.Graph.Me;
using Microsoft.Graph.Users;
using Microsoft.Graph.Models;
using Microsoft.Graph.Models.Security;
using Syncfusion.XlsIORenderer;
using Microsoft.Graph.Me.MailFolders;
using iText.Kernel.Colors;
using static System.Net.WebRequestMethods;
using System.Net.Http;
using System.Reflection.Emit;
using Mono.Data.Sqlite;
using Microsoft;
using Microsoft.Kiota.Abstractions.Authentication;
using Microsoft.Identity.Client;
using Microsoft.Graph.Me.ContactFolders.Item.Contacts;


namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        [System.Serializable]
        private sealed partial class DelegateCache
        {
            /// <summary>
            /// Slot for a GET /me/mailFolders callback. Its type is Action over the same
            /// RequestConfiguration the ConfigureMeMailFolders* methods accept, so any of them
            /// bound to Instance fits here. The numbered siblings share this exact type and differ
            /// only by name, so several callbacks can be held at once for the same endpoint.
            /// </summary>
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.MailFolders.MailFoldersRequestBuilder.MailFoldersRequestBuilderGetQueryParameters>> MeMailFoldersOptions;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.MailFolders.MailFoldersRequestBuilder.MailFoldersRequestBuilderGetQueryParameters>> MeMailFoldersOptions2;
            /// <summary>
            /// Slot for /me/mailFolders/{id}/childFolders. Its query-parameter type differs from
            /// the mail-folder one even though both carry Top, so the compiler rejects a
            /// mail-folder method here and a child-folder method in the mail-folder slots.
            /// </summary>
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.MailFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters>> MeChildFoldersOptions;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.MailFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters>> MeChildFoldersOptions2;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.MailFolders.MailFoldersRequestBuilder.MailFoldersRequestBuilderGetQueryParameters>> MeMailFoldersOptions3;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.MailFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters>> MeChildFoldersOptions3;
            /// <summary>
            /// Fourth and fifth /me mail-folder slots sit between child-folder slots. Only the
            /// generic argument, not the position, decides which methods can be stored.
            /// </summary>
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.MailFolders.MailFoldersRequestBuilder.MailFoldersRequestBuilderGetQueryParameters>> MeMailFoldersOptions4;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.MailFolders.MailFoldersRequestBuilder.MailFoldersRequestBuilderGetQueryParameters>> MeMailFoldersOptions5;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.MailFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters>> MeChildFoldersOptions4;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.MailFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters>> MeChildFoldersOptions5;
            /// <summary>
            /// Two slots for messages inside one /me mail folder; ConfigureMeMessagesTop and
            /// ConfigureMeMessagesTopAlt match this type.
            /// </summary>
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.MailFolders.Item.Messages.MessagesRequestBuilder.MessagesRequestBuilderGetQueryParameters>> MeMessagesOptions;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.MailFolders.Item.Messages.MessagesRequestBuilder.MessagesRequestBuilderGetQueryParameters>> MeMessagesOptions2;
            /// <summary>
            /// Two slots for messages inside a mail folder of a user addressed by id. This is a
            /// distinct type from the /me message slots, so delegates from one set cannot be stored
            /// in the other.
            /// </summary>
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.MailFolders.Item.Messages.MessagesRequestBuilder.MessagesRequestBuilderGetQueryParameters>> UserMailFolderMessagesOptions;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.MailFolders.Item.Messages.MessagesRequestBuilder.MessagesRequestBuilderGetQueryParameters>> UserMailFolderMessagesOptions2;
            /// <summary>
            /// Four slots for /me/contacts, one per shape of ConfigureMeContacts* method below:
            /// count with filter, or top with filter, each with an Alt variant.
            /// </summary>
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.Contacts.ContactsRequestBuilder.ContactsRequestBuilderGetQueryParameters>> MeContactsOptions;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.Contacts.ContactsRequestBuilder.ContactsRequestBuilderGetQueryParameters>> MeContactsOptions2;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.Contacts.ContactsRequestBuilder.ContactsRequestBuilderGetQueryParameters>> MeContactsOptions3;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.Contacts.ContactsRequestBuilder.ContactsRequestBuilderGetQueryParameters>> MeContactsOptions4;
            /// <summary>
            /// Four slots for /users/{id}/contacts. The user id lives in the request builder path,
            /// so these callbacks only ever touch query parameters.
            /// </summary>
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.Contacts.ContactsRequestBuilder.ContactsRequestBuilderGetQueryParameters>> UserContactsOptions;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.Contacts.ContactsRequestBuilder.ContactsRequestBuilderGetQueryParameters>> UserContactsOptions2;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.Contacts.ContactsRequestBuilder.ContactsRequestBuilderGetQueryParameters>> UserContactsOptions3;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.Contacts.ContactsRequestBuilder.ContactsRequestBuilderGetQueryParameters>> UserContactsOptions4;
            /// <summary>
            /// Two slots for listing /me/contactFolders, matching ConfigureMeContactFoldersTop and
            /// its Alt.
            /// </summary>
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.ContactFolders.ContactFoldersRequestBuilder.ContactFoldersRequestBuilderGetQueryParameters>> MeContactFoldersOptions;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.ContactFolders.ContactFoldersRequestBuilder.ContactFoldersRequestBuilderGetQueryParameters>> MeContactFoldersOptions2;
            /// <summary>
            /// Two slots for /users/{id}/contactFolders. ConfigureUserContactFoldersTop is the
            /// matching method in this class.
            /// </summary>
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.ContactFolders.ContactFoldersRequestBuilder.ContactFoldersRequestBuilderGetQueryParameters>> UserContactFoldersOptions;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.ContactFolders.ContactFoldersRequestBuilder.ContactFoldersRequestBuilderGetQueryParameters>> UserContactFoldersOptions2;
            /// <summary>
            /// Four slots for contacts inside one /me contact folder. This type differs from the
            /// /me/contacts slots, so a folder-scoped callback cannot be used on the top-level
            /// contacts list.
            /// </summary>
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.ContactFolders.Item.Contacts.ContactsRequestBuilder.ContactsRequestBuilderGetQueryParameters>> MeContactFolderContactsOptions;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.ContactFolders.Item.Contacts.ContactsRequestBuilder.ContactsRequestBuilderGetQueryParameters>> MeContactFolderContactsOptions2;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.ContactFolders.Item.Contacts.ContactsRequestBuilder.ContactsRequestBuilderGetQueryParameters>> MeContactFolderContactsOptions3;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.ContactFolders.Item.Contacts.ContactsRequestBuilder.ContactsRequestBuilderGetQueryParameters>> MeContactFolderContactsOptions4;
            /// <summary>
            /// Four slots for contacts inside one contact folder of a user addressed by id.
            /// </summary>
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.ContactFolders.Item.Contacts.ContactsRequestBuilder.ContactsRequestBuilderGetQueryParameters>> UserContactFolderContactsOptions;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.ContactFolders.Item.Contacts.ContactsRequestBuilder.ContactsRequestBuilderGetQueryParameters>> UserContactFolderContactsOptions2;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.ContactFolders.Item.Contacts.ContactsRequestBuilder.ContactsRequestBuilderGetQueryParameters>> UserContactFolderContactsOptions3;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.ContactFolders.Item.Contacts.ContactsRequestBuilder.ContactsRequestBuilderGetQueryParameters>> UserContactFolderContactsOptions4;
            /// <summary>
            /// Two slots for listing the signed-in user's calendars.
            /// </summary>
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.Calendars.CalendarsRequestBuilder.CalendarsRequestBuilderGetQueryParameters>> MeCalendarsOptions;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.Calendars.CalendarsRequestBuilder.CalendarsRequestBuilderGetQueryParameters>> MeCalendarsOptions2;
            /// <summary>
            /// Two slots for listing calendars of a user addressed by id.
            /// </summary>
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.Calendars.CalendarsRequestBuilder.CalendarsRequestBuilderGetQueryParameters>> UserCalendarsOptions;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.Calendars.CalendarsRequestBuilder.CalendarsRequestBuilderGetQueryParameters>> UserCalendarsOptions2;
            /// <summary>
            /// Four slots for events inside one /me calendar, addressed through the calendar rather
            /// than the user's event list.
            /// </summary>
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.Calendars.Item.Events.EventsRequestBuilder.EventsRequestBuilderGetQueryParameters>> MeCalendarEventsOptions;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.Calendars.Item.Events.EventsRequestBuilder.EventsRequestBuilderGetQueryParameters>> MeCalendarEventsOptions2;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.Calendars.Item.Events.EventsRequestBuilder.EventsRequestBuilderGetQueryParameters>> MeCalendarEventsOptions3;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.Calendars.Item.Events.EventsRequestBuilder.EventsRequestBuilderGetQueryParameters>> MeCalendarEventsOptions4;
            /// <summary>
            /// Four slots for events inside one calendar of a user addressed by id.
            /// </summary>
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.Calendars.Item.Events.EventsRequestBuilder.EventsRequestBuilderGetQueryParameters>> UserCalendarEventsOptions;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.Calendars.Item.Events.EventsRequestBuilder.EventsRequestBuilderGetQueryParameters>> UserCalendarEventsOptions2;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.Calendars.Item.Events.EventsRequestBuilder.EventsRequestBuilderGetQueryParameters>> UserCalendarEventsOptions3;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.Calendars.Item.Events.EventsRequestBuilder.EventsRequestBuilderGetQueryParameters>> UserCalendarEventsOptions4;
            /// <summary>
            /// Two slots for attachments of a message reached directly by message id under
            /// /me/messages, not through a folder path.
            /// </summary>
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.Messages.Item.Attachments.AttachmentsRequestBuilder.AttachmentsRequestBuilderGetQueryParameters>> MeMessageAttachmentsOptions;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.Messages.Item.Attachments.AttachmentsRequestBuilder.AttachmentsRequestBuilderGetQueryParameters>> MeMessageAttachmentsOptions2;
            /// <summary>
            /// Two slots for attachments of a message of a user addressed by id.
            /// </summary>
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.Messages.Item.Attachments.AttachmentsRequestBuilder.AttachmentsRequestBuilderGetQueryParameters>> UserMessageAttachmentsOptions;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.Messages.Item.Attachments.AttachmentsRequestBuilder.AttachmentsRequestBuilderGetQueryParameters>> UserMessageAttachmentsOptions2;
            /// <summary>
            /// Two slots for the /users collection, which lists users rather than one user's data.
            /// </summary>
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.UsersRequestBuilder.UsersRequestBuilderGetQueryParameters>> UsersOptions;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.UsersRequestBuilder.UsersRequestBuilderGetQueryParameters>> UsersOptions2;
            /// <summary>
            /// Slots for /users/{id}/mailFolders. A third slot of this same type is declared after
            /// the child-folder slot below.
            /// </summary>
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.MailFolders.MailFoldersRequestBuilder.MailFoldersRequestBuilderGetQueryParameters>> UserMailFoldersOptions;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.MailFolders.MailFoldersRequestBuilder.MailFoldersRequestBuilderGetQueryParameters>> UserMailFoldersOptions2;
            /// <summary>
            /// Single slot for child folders of one mail folder of a user addressed by id.
            /// </summary>
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.MailFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters>> UserMailFolderChildFoldersOptions;
            public static System.Action<global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.MailFolders.MailFoldersRequestBuilder.MailFoldersRequestBuilderGetQueryParameters>> UserMailFoldersOptions3;

            /// <summary>
            /// Created once during type initialization and never reassigned. The Configure methods
            /// are instance methods, so binding them as delegates needs an object. They read no
            /// fields of it, so sharing this one object carries no state between calls.
            /// </summary>
            public static readonly DelegateCache Instance = new DelegateCache();

            /// <summary>
            /// Sets the page size of the /me/mailFolders listing to the value Lookups.IntLookup
            /// returns for key 16887. $top caps how many folders one response page holds, and
            /// further folders arrive through the next-page link. It changes how many round trips a
            /// listing takes, not which folders exist.
            /// </summary>
            internal void ConfigureMeMailFoldersTop(global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.MailFolders.MailFoldersRequestBuilder.MailFoldersRequestBuilderGetQueryParameters> requestConfiguration)
            {
                // Both the argument and its QueryParameters are dereferenced with no check, so a
                // null configuration throws NullReferenceException before anything is set.
                requestConfiguration.QueryParameters.Top = Lookups.IntLookup.Get(16887);
            }

            /// <summary>
            /// Same endpoint as ConfigureMeMailFoldersTop but reads key 16891. The two variants can
            /// therefore carry different page sizes while keeping the same delegate type.
            /// </summary>
            internal void ConfigureMeMailFoldersTopAlt(global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.MailFolders.MailFoldersRequestBuilder.MailFoldersRequestBuilderGetQueryParameters> requestConfiguration)
            {
                requestConfiguration.QueryParameters.Top = Lookups.IntLookup.Get(16891);
            }

            /// <summary>
            /// Caps one page of a single parent's childFolders response. Graph returns only direct
            /// children here, so the cap counts one level of folders, not the whole subtree below
            /// the parent.
            /// </summary>
            internal void ConfigureMeChildFoldersTop(global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.MailFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters> requestConfiguration)
            {
                requestConfiguration.QueryParameters.Top = Lookups.IntLookup.Get(16895);
            }

            /// <summary>
            /// Alternate child-folder page size from key 16899. It writes only Top and leaves any
            /// other query parameter on the configuration as it was.
            /// </summary>
            internal void ConfigureMeChildFoldersTopAlt(global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.MailFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters> requestConfiguration)
            {
                requestConfiguration.QueryParameters.Top = Lookups.IntLookup.Get(16899);
            }

            /// <summary>
            /// Third /me mail-folder variant, key 16903. The Top keys in this class rise by 4 from
            /// 16887 to 16983, and no key is read by two methods, so editing one key's value
            /// affects only the method that reads it.
            /// </summary>
            internal void ConfigureMeMailFoldersTopThird(global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.MailFolders.MailFoldersRequestBuilder.MailFoldersRequestBuilderGetQueryParameters> requestConfiguration)
            {
                requestConfiguration.QueryParameters.Top = Lookups.IntLookup.Get(16903);
            }

            /// <summary>
            /// Third child-folder variant, key 16907. It has the same effect as the other
            /// child-folder setters apart from the key it reads.
            /// </summary>
            internal void ConfigureMeChildFoldersTopThird(global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.MailFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters> requestConfiguration)
            {
                requestConfiguration.QueryParameters.Top = Lookups.IntLookup.Get(16907);
            }

            /// <summary>
            /// Fourth /me mail-folder variant, key 16911. It is assignable to any of the five
            /// MeMailFoldersOptions slots.
            /// </summary>
            internal void ConfigureMeMailFoldersTopFourth(global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.MailFolders.MailFoldersRequestBuilder.MailFoldersRequestBuilderGetQueryParameters> requestConfiguration)
            {
                requestConfiguration.QueryParameters.Top = Lookups.IntLookup.Get(16911);
            }

            /// <summary>
            /// Fifth /me mail-folder variant, key 16915. Like every setter here, it overwrites Top
            /// instead of combining it with an earlier value, so the last callback applied to a
            /// configuration wins.
            /// </summary>
            internal void ConfigureMeMailFoldersTopFifth(global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.MailFolders.MailFoldersRequestBuilder.MailFoldersRequestBuilderGetQueryParameters> requestConfiguration)
            {
                requestConfiguration.QueryParameters.Top = Lookups.IntLookup.Get(16915);
            }

            /// <summary>
            /// Fourth child-folder variant, key 16919. It is assignable to any of the five
            /// MeChildFoldersOptions slots.
            /// </summary>
            internal void ConfigureMeChildFoldersTopFourth(global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.MailFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters> requestConfiguration)
            {
                requestConfiguration.QueryParameters.Top = Lookups.IntLookup.Get(16919);
            }

            /// <summary>
            /// Fifth child-folder variant, key 16923, the last of the child-folder page-size
            /// setters in this class.
            /// </summary>
            internal void ConfigureMeChildFoldersTopFifth(global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.MailFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters> requestConfiguration)
            {
                requestConfiguration.QueryParameters.Top = Lookups.IntLookup.Get(16923);
            }

            /// <summary>
            /// Caps how many messages one page of a /me mail folder's message listing returns. A
            /// folder holding more than that value is read over several pages through next-page
            /// links.
            /// </summary>
            internal void ConfigureMeMessagesTop(global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.MailFolders.Item.Messages.MessagesRequestBuilder.MessagesRequestBuilderGetQueryParameters> requestConfiguration)
            {
                requestConfiguration.QueryParameters.Top = Lookups.IntLookup.Get(16927);
            }

            /// <summary>
            /// Alternate /me message page size from key 16931. It has the same endpoint and
            /// delegate type as ConfigureMeMessagesTop.
            /// </summary>
            internal void ConfigureMeMessagesTopAlt(global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.MailFolders.Item.Messages.MessagesRequestBuilder.MessagesRequestBuilderGetQueryParameters> requestConfiguration)
            {
                requestConfiguration.QueryParameters.Top = Lookups.IntLookup.Get(16931);
            }

            /// <summary>
            /// Page size for messages in another user's mail folder, key 16935. The user and folder
            /// ids are part of the builder path, so this one setter serves every user and folder.
            /// </summary>
            internal void ConfigureUserMailFolderMessagesTop(global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.MailFolders.Item.Messages.MessagesRequestBuilder.MessagesRequestBuilderGetQueryParameters> requestConfiguration)
            {
                requestConfiguration.QueryParameters.Top = Lookups.IntLookup.Get(16935);
            }

            /// <summary>
            /// Alternate page size for another user's folder messages, key 16939.
            /// </summary>
            internal void ConfigureUserMailFolderMessagesTopAlt(global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.MailFolders.Item.Messages.MessagesRequestBuilder.MessagesRequestBuilderGetQueryParameters> requestConfiguration)
            {
                requestConfiguration.QueryParameters.Top = Lookups.IntLookup.Get(16939);
            }

            /// <summary>
            /// Sets Count for /me/contacts: true for any nonzero lookup value and false only for 0.
            /// For example, 1 or -3 gives true. When true, Graph adds the total of matching
            /// contacts to the response, and Filter decides which contacts are matched and counted.
            /// </summary>
            internal void ConfigureMeContactsCountAndFilter(global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.Contacts.ContactsRequestBuilder.ContactsRequestBuilderGetQueryParameters> requestConfiguration)
            {
                requestConfiguration.QueryParameters.Count = Lookups.IntLookup.Get(16943) != 0;
                // Key 50106 is read by all eight contact setters in this class, so /me and /users
                // contact requests, counted or paged, all apply the same filter text. Changing the
                // string behind that key changes every one of them.
                requestConfiguration.QueryParameters.Filter = Lookups.StringLookup.Get(50106);
            }

            /// <summary>
            /// Same as ConfigureMeContactsCountAndFilter except that the Count flag comes from key
            /// 16947. Only the flag can differ between the two; the filter is identical.
            /// </summary>
            internal void ConfigureMeContactsCountAndFilterAlt(global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.Contacts.ContactsRequestBuilder.ContactsRequestBuilderGetQueryParameters> requestConfiguration)
            {
                requestConfiguration.QueryParameters.Count = Lookups.IntLookup.Get(16947) != 0;
                requestConfiguration.QueryParameters.Filter = Lookups.StringLookup.Get(50106);
            }

            /// <summary>
            /// Sets a page size and the shared filter for /me/contacts. $top applies after $filter,
            /// so a page holds up to Top contacts among those that match, not the first Top
            /// contacts overall.
            /// </summary>
            internal void ConfigureMeContactsTopAndFilter(global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.Contacts.ContactsRequestBuilder.ContactsRequestBuilderGetQueryParameters> requestConfiguration)
            {
                // Top and Filter are separate properties, so setting them in either order yields
                // the same query.
                requestConfiguration.QueryParameters.Top = Lookups.IntLookup.Get(16951);
                requestConfiguration.QueryParameters.Filter = Lookups.StringLookup.Get(50106);
            }

            /// <summary>
            /// Alternate page size from key 16955 with the same filter. It leaves Count untouched,
            /// so no total is requested unless another callback set it.
            /// </summary>
            internal void ConfigureMeContactsTopAndFilterAlt(global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.Contacts.ContactsRequestBuilder.ContactsRequestBuilderGetQueryParameters> requestConfiguration)
            {
                requestConfiguration.QueryParameters.Top = Lookups.IntLookup.Get(16955);
                requestConfiguration.QueryParameters.Filter = Lookups.StringLookup.Get(50106);
            }

            /// <summary>
            /// Count-and-filter setup for a user addressed by id: nonzero at key 16959 gives true,
            /// and 0 gives false.
            /// </summary>
            internal void ConfigureUserContactsCountAndFilter(global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.Contacts.ContactsRequestBuilder.ContactsRequestBuilderGetQueryParameters> requestConfiguration)
            {
                requestConfiguration.QueryParameters.Count = Lookups.IntLookup.Get(16959) != 0;
                requestConfiguration.QueryParameters.Filter = Lookups.StringLookup.Get(50106);
            }

            /// <summary>
            /// Alternate count flag for another user's contacts, key 16963, with the same shared
            /// filter string.
            /// </summary>
            internal void ConfigureUserContactsCountAndFilterAlt(global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.Contacts.ContactsRequestBuilder.ContactsRequestBuilderGetQueryParameters> requestConfiguration)
            {
                requestConfiguration.QueryParameters.Count = Lookups.IntLookup.Get(16963) != 0;
                requestConfiguration.QueryParameters.Filter = Lookups.StringLookup.Get(50106);
            }

            /// <summary>
            /// Page size from key 16967 plus the shared filter for another user's contacts. As with
            /// /me, the cap applies to matching contacts only.
            /// </summary>
            internal void ConfigureUserContactsTopAndFilter(global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.Contacts.ContactsRequestBuilder.ContactsRequestBuilderGetQueryParameters> requestConfiguration)
            {
                requestConfiguration.QueryParameters.Top = Lookups.IntLookup.Get(16967);
                requestConfiguration.QueryParameters.Filter = Lookups.StringLookup.Get(50106);
            }

            /// <summary>
            /// Alternate page size from key 16971 for another user's contacts, with the same filter
            /// as every other contact setter here.
            /// </summary>
            internal void ConfigureUserContactsTopAndFilterAlt(global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.Contacts.ContactsRequestBuilder.ContactsRequestBuilderGetQueryParameters> requestConfiguration)
            {
                requestConfiguration.QueryParameters.Top = Lookups.IntLookup.Get(16971);
                requestConfiguration.QueryParameters.Filter = Lookups.StringLookup.Get(50106);
            }

            /// <summary>
            /// Page size for listing /me/contactFolders, key 16975. It caps folders per page, not
            /// the contacts inside them, which a folder-contacts request fetches separately.
            /// </summary>
            internal void ConfigureMeContactFoldersTop(global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.ContactFolders.ContactFoldersRequestBuilder.ContactFoldersRequestBuilderGetQueryParameters> requestConfiguration)
            {
                requestConfiguration.QueryParameters.Top = Lookups.IntLookup.Get(16975);
            }

            /// <summary>
            /// Alternate /me contact-folder page size from key 16979.
            /// </summary>
            internal void ConfigureMeContactFoldersTopAlt(global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Me.ContactFolders.ContactFoldersRequestBuilder.ContactFoldersRequestBuilderGetQueryParameters> requestConfiguration)
            {
                requestConfiguration.QueryParameters.Top = Lookups.IntLookup.Get(16979);
            }

            /// <summary>
            /// Page size for another user's contact folders, key 16983, the highest key read in
            /// this class. It matches the UserContactFoldersOptions slot type.
            /// </summary>
            internal void ConfigureUserContactFoldersTop(global::Microsoft.Kiota.Abstractions.RequestConfiguration<global::Microsoft.Graph.Users.Item.ContactFolders.ContactFoldersRequestBuilder.ContactFoldersRequestBuilderGetQueryParameters> requestConfiguration)
            {
                requestConfiguration.QueryParameters.Top = Lookups.IntLookup.Get(16983);
            }
        }
    }
}
