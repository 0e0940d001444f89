// Own members the Graph files (ME.34, .37-.39, .43, .56, .58, .63, .66, .67) use but the repository lacks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Azure.Core;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Identity.Client;
using MeEvents = Microsoft.Kiota.Abstractions.RequestConfiguration<Microsoft.Graph.Me.Calendars.Item.Events.EventsRequestBuilder.EventsRequestBuilderGetQueryParameters>;
using UserEvents = Microsoft.Kiota.Abstractions.RequestConfiguration<Microsoft.Graph.Users.Item.Calendars.Item.Events.EventsRequestBuilder.EventsRequestBuilderGetQueryParameters>;
using MeContacts = Microsoft.Kiota.Abstractions.RequestConfiguration<Microsoft.Graph.Me.Contacts.ContactsRequestBuilder.ContactsRequestBuilderGetQueryParameters>;
using MeFolderContacts = Microsoft.Kiota.Abstractions.RequestConfiguration<Microsoft.Graph.Me.ContactFolders.Item.Contacts.ContactsRequestBuilder.ContactsRequestBuilderGetQueryParameters>;
using MeChildFolders = Microsoft.Kiota.Abstractions.RequestConfiguration<Microsoft.Graph.Me.MailFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters>;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        // The source side: the client CreateMSGraphObj builds, and the signed-in source address.
        GraphServiceClient graphSvcClient => ConstantsDll.graphClient;
        public string SourceMailAdress => ConstantsDll.folderEmailId;
        // Set by CreateEventInTarget: the event was already there / the attendees taken off the posted event.
        public bool not_flag1;
        public List<Attendee> attendees;
        // What the token refreshes leave in ConstantsDll.iAsyncThreadRet for RefreshO / RefreshOTar.
        const int LIBRARYCLASSIDA = 1, LIBRARYCLASSIDB = 2;
        // Log text of ME.67.
        const string sHarLine = "|", sClass1FailRefresh = " token refresh failed", STR_CMM = " (child mail folders, retry)", STR_ExHaltCase = " (next page, retry)", STR_NoRefreshAndAbort = " token refresh failed, stopped";

        // MACMBOX_GRAPH_URL points the Graph clients at another Graph v1.0 service (stubs/GraphServer); unset: the real one.
        internal static GraphServiceClient NewGraphClient(TokenCredential credential)
        {
            var url = Environment.GetEnvironmentVariable("MACMBOX_GRAPH_URL");
            return url == null ? new GraphServiceClient(credential) : new GraphServiceClient(new Microsoft.Graph.Authentication.AzureIdentityAuthenticationProvider(credential, new[] { new Uri(url).Host }, null, true), url);
        }

        // An Aspose address list as Graph recipients.
        List<Recipient> group(Aspose.Email.MailAddressCollection addresses) =>
            (addresses ?? new Aspose.Email.MailAddressCollection()).Select(a => new Recipient { EmailAddress = new EmailAddress { Address = a.Address, Name = a.DisplayName } }).ToList();

        void ConfigureMeContactsCountAndFilter(MeContacts c) => DelegateCache.Instance.ConfigureMeContactsCountAndFilter(c);
        void ConfigureMeContactsCountAndFilterAlt(MeContacts c) => DelegateCache.Instance.ConfigureMeContactsCountAndFilterAlt(c);
        void ConfigureMeChildFoldersTopFourth(MeChildFolders c) => DelegateCache.Instance.ConfigureMeChildFoldersTopFourth(c);
        void ConfigureMeChildFoldersTopFifth(MeChildFolders c) => DelegateCache.Instance.ConfigureMeChildFoldersTopFifth(c);

        private sealed partial class ChildFolderQueryConfigurator { public string FilterExpression; }

        private sealed partial class DelegateCache
        {
            // Events: counted, filtered like the other event reads (ConstantsDll.Filter), in start order.
            internal void SetMeCalendarEventsCountFilterOrderBy(MeEvents c) { c.QueryParameters.Count = true; c.QueryParameters.Filter = ConstantsDll.Filter; c.QueryParameters.Orderby = new[] { "start/dateTime" }; }
            internal void SetMeCalendarEventsCountFilterOrderByAlt(MeEvents c) => SetMeCalendarEventsCountFilterOrderBy(c);
            internal void SetUsersCalendarEventsCountFilterOrderBy(UserEvents c) { c.QueryParameters.Count = true; c.QueryParameters.Filter = ConstantsDll.Filter; c.QueryParameters.Orderby = new[] { "start/dateTime" }; }
            internal void SetUsersCalendarEventsCountFilterOrderByAlt(UserEvents c) => SetUsersCalendarEventsCountFilterOrderBy(c);
            internal void SetUsersCalendarEventsTopFilterOrderBy(UserEvents c) { c.QueryParameters.Top = 10; c.QueryParameters.Filter = ConstantsDll.Filter; c.QueryParameters.Orderby = new[] { "start/dateTime" }; }
            internal void SetUsersCalendarEventsTopFilterOrderByAlt(UserEvents c) => SetUsersCalendarEventsTopFilterOrderBy(c);
            // A contact folder's contacts: counted, with the contact filter of ConfigureMeContactsCountAndFilter.
            internal void SetMeContactsCountFilter(MeFolderContacts c) { c.QueryParameters.Count = true; c.QueryParameters.Filter = Lookups.StringLookup.Get(50106); }
            internal void SetMeContactsCountFilterAlt(MeFolderContacts c) => SetMeContactsCountFilter(c);
        }

        // Admin sign-in (Tab1ELogin1Admin): the admin's token for the consented tenant, silently renewed once
        // signed in; it becomes ConstantsDll.result and the source client. 0: signed in, 1: not.
        static IPublicClientApplication adminApp;
        static async Task<int> LoginAdmin()
        {
            try
            {
                adminApp ??= PublicClientApplicationBuilder.Create(ConstantsDll.DC).WithRedirectUri("http://localhost").WithAuthority(AzureCloudInstance.AzurePublic, ConstantsDll.AdminTenantID, true).Build();
                ConstantsDll.result = await GraphTokens.Renew(adminApp, new[] { "https://graph.microsoft.com/.default" });
                ConstantsDll.graphClient = NewGraphClient(new CustomTokenCredential(ConstantsDll.result.AccessToken));
                return 0;
            }
            catch (Exception ex) { LogDll.WriteErrorLog(String.Format(ConstantsDll.ERROR_FORMAT, ex) + " [Tab1ELogin1Admin]"); return 1; }
            finally { ConstantsDll.iAsyncThreadRet = LIBRARYCLASSIDA; }
        }

        // An admin read; on failure it is logged, the admin token renewed and the read made once more.
        async Task<T> AdminCall<T>(Func<Task<T>> call, string where) where T : class
        {
            try { return await call(); }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog("APPLICATION ERROR:" + String.Format(ConstantsDll.ERROR_FORMAT, ex) + " [" + where + "]");
                if (!RefreshAdminTok()) return null;
                try { return await call(); }
                catch (Exception ex2) { LogDll.WriteErrorLog("APPLICATION ERROR:" + String.Format(ConstantsDll.ERROR_FORMAT, ex2) + " [" + where + " retry]"); return null; }
            }
        }
        Task<MailFolderCollectionResponse> UserFoldersPage(string userId) => AdminCall(() =>
        {
            var q = new QueryParams(); q.GetMailFoldersrootqr();
            return ConstantsDll.graphClient.Users[userId].MailFolders.GetAsync(rc => { rc.QueryParameters.Top = q.top; rc.QueryParameters.Select = q.select; });
        }, "GetMailFoldersRootAdmin");

        // The state machines of ME.39: the first MoveNext starts the work and awaits it, the next one sets its result.
        static void Step<TSM, T>(ref TSM sm, ref AsyncTaskMethodBuilder<T> builder, ref int state, ref TaskAwaiter<T> awaiter, Func<Task<T>> work) where TSM : IAsyncStateMachine
        {
            try
            {
                if (state == -1) { awaiter = work().GetAwaiter(); if (!awaiter.IsCompleted) { state = 0; builder.AwaitUnsafeOnCompleted(ref awaiter, ref sm); return; } }
                state = -2; builder.SetResult(awaiter.GetResult());
            }
            catch (Exception e) { state = -2; builder.SetException(e); }
        }
        struct LoginAdminStateMachine : IAsyncStateMachine
        {
            public AsyncTaskMethodBuilder<int> Builder; public int State; TaskAwaiter<int> awaiter;
            public void MoveNext() => Step(ref this, ref Builder, ref State, ref awaiter, LoginAdmin);
            public void SetStateMachine(IAsyncStateMachine sm) => Builder.SetStateMachine(sm);
        }
        struct GetUsersAdminStateMachine : IAsyncStateMachine
        {
            public AsyncTaskMethodBuilder<UserCollectionResponse> builder; public int state; public MailboxExporter owner; TaskAwaiter<UserCollectionResponse> awaiter;
            public void MoveNext()
            {
                var o = owner;
                Step(ref this, ref builder, ref state, ref awaiter, () => o.AdminCall(() => ConstantsDll.graphClient.Users.GetAsync(rc => { rc.QueryParameters.Top = 10; rc.QueryParameters.Select = new[] { "id", "mail", "displayName", "userPrincipalName" }; }), "GetUsersAdmin"));
            }
            public void SetStateMachine(IAsyncStateMachine sm) => builder.SetStateMachine(sm);
        }
        struct GetUsersNextAdminStateMachine : IAsyncStateMachine
        {
            public AsyncTaskMethodBuilder<UserCollectionResponse> Builder; public int State; public MailboxExporter Owner; public UserCollectionResponse CurrentPage; TaskAwaiter<UserCollectionResponse> awaiter;
            public void MoveNext()
            {
                var o = Owner; var next = CurrentPage?.OdataNextLink;
                Step(ref this, ref Builder, ref State, ref awaiter, () => next == null ? Task.FromResult<UserCollectionResponse>(null) : o.AdminCall(() => ConstantsDll.graphClient.Users.WithUrl(next).GetAsync(), "GetUsersNextAdmin"));
            }
            public void SetStateMachine(IAsyncStateMachine sm) => Builder.SetStateMachine(sm);
        }
        struct UserMailFoldersStateMachine : IAsyncStateMachine
        {
            public AsyncTaskMethodBuilder<MailFolderCollectionResponse> Builder; public int State; public MailboxExporter Owner; public string UserId; TaskAwaiter<MailFolderCollectionResponse> awaiter;
            public void MoveNext() { var o = Owner; var id = UserId; Step(ref this, ref Builder, ref State, ref awaiter, () => o.UserFoldersPage(id)); }
            public void SetStateMachine(IAsyncStateMachine sm) => Builder.SetStateMachine(sm);
        }
        struct UserMailFoldersPager : IAsyncStateMachine
        {
            public AsyncTaskMethodBuilder<MailFolderCollectionResponse> Builder; public int State; public MailboxExporter Owner; public MailFolderCollectionResponse CurrentPage; public string UserId; TaskAwaiter<MailFolderCollectionResponse> awaiter;
            public void MoveNext()
            {
                var o = Owner; var id = UserId; var page = CurrentPage;
                Step(ref this, ref Builder, ref State, ref awaiter, () => page?.OdataNextLink == null ? Task.FromResult<MailFolderCollectionResponse>(null) : o.GetMailFoldersRootNextPageAdmin(id, page));
            }
            public void SetStateMachine(IAsyncStateMachine sm) => Builder.SetStateMachine(sm);
        }
        struct UserFolderListStateMachine : IAsyncStateMachine
        {
            public AsyncTaskMethodBuilder<MailFolderCollectionResponse> Builder; public int State; public MailboxExporter Owner; public string UserId; TaskAwaiter<MailFolderCollectionResponse> awaiter;
            public void MoveNext() { var o = Owner; var id = UserId; Step(ref this, ref Builder, ref State, ref awaiter, () => o.ChildFolders(id)); }
            public void SetStateMachine(IAsyncStateMachine sm) => Builder.SetStateMachine(sm);
        }
    }
}
