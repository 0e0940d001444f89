/*
 * Reads one mailbox through the Microsoft Graph SDK client in graphSvcClient: mail folders and
 * their child folders, messages in a folder, a message's raw content stream, contacts at the root
 * and in contact folders, contact folders, and calendars. Each list method builds a QueryParams
 * object, calls one of its preparation methods, and copies its fields into the request's OData
 * query options. A matching NextPage method takes the response from that first call and follows
 * its OdataNextLink. Methods without a user argument address the mailbox in SourceMailAdress. The
 * Admin methods address whatever user id the caller passes.
 */
using Microsoft.Graph;
using Microsoft.Graph.Models;
using System.Threading.Tasks;

namespace MacMBoxExport
{
    public partial class MailboxExporter

    { public async Task<MailFolderCollectionResponse> GetMailFoldersRoot()
        {
            // The preparation call must run before GetAsync, because the configuration lambda
            // reads mfQR's fields when the request is built.
            var mfQR = new QueryParams();
            mfQR.GetMailFoldersrootqr();
            // The mailFolders collection under a user returns only top-level folders; nested
            // folders come from GetMailFoldersChild. The variable name aside, the result is a
            // folder collection page, not bytes.
            var messageCSVBytes = await graphSvcClient.Users[SourceMailAdress]
                .MailFolders.GetAsync(rc => {
                    // Each QueryParams field maps to one OData option: top to $top, skip to $skip,
                    // orderBy to $orderby and select to $select.
                    rc.QueryParameters.Top = mfQR.top;
                    rc.QueryParameters.Skip = mfQR.skip;
                    rc.QueryParameters.Orderby = mfQR.orderBy;
                    rc.QueryParameters.Select = mfQR.select;

                    
                    
                });

            return messageCSVBytes;
        
        }

        public async Task<MailFolderCollectionResponse> GetMailFolsersRootNextPage(MailFolderCollectionResponse folderID)
        {
            // A null response or a missing next link both mean there are no more pages, so the
            // caller can loop until this returns null.
            if (folderID?.OdataNextLink == null)
                return null;
            // The next link already carries the original query options and paging token, so no
            // configuration lambda is passed here.
            var messageCSVBytes = await graphSvcClient.Users[SourceMailAdress]
                .MailFolders.WithUrl(folderID.OdataNextLink).GetAsync();

            return messageCSVBytes;

        }
        /// <summary>
        /// folToken is the id of the parent folder. The same preset as the root listing is used, so
        /// child pages have the same size, order and selected fields as root pages.
        /// </summary>
        public async Task<MailFolderCollectionResponse> GetMailFoldersChild(string folToken)
        {
            var mfQR = new QueryParams();
            mfQR.GetMailFoldersrootqr();
            var messageCSVBytes = await graphSvcClient.Users[SourceMailAdress]
                .MailFolders[folToken].ChildFolders.GetAsync(rc => {
                    rc.QueryParameters.Top = mfQR.top;
                    rc.QueryParameters.Skip = mfQR.skip;
                    rc.QueryParameters.Orderby = mfQR.orderBy;
                    rc.QueryParameters.Select = mfQR.select;

                });

            return messageCSVBytes;
        
        }
        /// <summary>
        /// folToken is not used to locate the page, because the request URL is replaced by the next
        /// link. A caller walking several folders must still pass each folder's own previous
        /// response.
        /// </summary>
        public async Task<MailFolderCollectionResponse> GetMailFoldersChildNextPage(MailFolderCollectionResponse folderID, string folToken)
        {
            if (folderID?.OdataNextLink == null)
                return null;
            // Returns null when there is no next link, in the same way as the root-folder paging
            // method.
            var messageCSVBytes = await graphSvcClient.Users[SourceMailAdress]
                .MailFolders[folToken].ChildFolders.WithUrl(folderID.OdataNextLink).GetAsync();

            return messageCSVBytes;
        }
        /// <summary>
        /// Content addresses the message's $value endpoint, so the stream holds the raw MIME
        /// message rather than the JSON resource. The caller owns the returned stream and must
        /// dispose of it.
        /// </summary>
        public async Task<System.IO.Stream> GetMessageContent(string messID)
        {
            var messageCSVBytes = await graphSvcClient.Users[SourceMailAdress]
            .Messages[messID].Content.GetAsync();

            return messageCSVBytes;
        }
        /// <summary>
        /// Same as GetMessageContent, but reads from the mailbox of uID instead of
        /// SourceMailAdress.
        /// </summary>
        public async Task<System.IO.Stream> GetMessageContentAdmin(string messID, string uID)
        {
            var messageCSVBytes = await graphSvcClient.Users[uID]
            .Messages[messID].Content.GetAsync();

            return messageCSVBytes;
        }

        /// <summary>
        /// folderID is a mail folder id. The message preset sets $expand as well as the four paging
        /// and shape options, so each message arrives with whatever the preset expands.
        /// </summary>
        public async Task<MessageCollectionResponse> GetMailFromFolders(string folderID)
        {
            var requestConfig = new QueryParams();
            requestConfig.GetMessagesInFoldersqr();

            var messageCSVBytes = await graphSvcClient.Users[SourceMailAdress].MailFolders[folderID].Messages
              .GetAsync((rc) =>
              {
                  rc.QueryParameters.Top = requestConfig.top;
                  rc.QueryParameters.Skip = requestConfig.skip;
                  rc.QueryParameters.Orderby = requestConfig.orderBy;
                  rc.QueryParameters.Select = requestConfig.select;
                  // Expand is set here, but not on the folder requests, because only the message
                  // preset is read for this field.
                  rc.QueryParameters.Expand = requestConfig.expand;
              });

            return messageCSVBytes;
        }
        /// <summary>
        /// Admin variant: identical to GetMailFromFolders except that userID chooses the mailbox.
        /// </summary>
        public async Task<MessageCollectionResponse> GetMailFromFoldersAdmin(string folderID, string userID)
        {
            var requestConfig = new QueryParams();
            requestConfig.GetMessagesInFoldersqr();

            var messageCSVBytes = await graphSvcClient.Users[userID].MailFolders[folderID].Messages
              .GetAsync((rc) =>
              {
                  rc.QueryParameters.Top = requestConfig.top;
                  rc.QueryParameters.Skip = requestConfig.skip;
                  rc.QueryParameters.Orderby = requestConfig.orderBy;
                  rc.QueryParameters.Select = requestConfig.select;
                  rc.QueryParameters.Expand = requestConfig.expand;
              });

            return messageCSVBytes;
        }
        /// <summary>
        /// folderID does not affect which page is fetched, because WithUrl replaces the whole
        /// request URL with the next link.
        /// </summary>
        public async Task<MessageCollectionResponse> GetMailFromFoldersNextPage(MessageCollectionResponse messageCollectionResponse,  string folderID)
        {
            if (messageCollectionResponse?.OdataNextLink == null)
                return null;
            var messageCSVBytes = await graphSvcClient.Users[SourceMailAdress].MailFolders[folderID].Messages.WithUrl(messageCollectionResponse.OdataNextLink).GetAsync();

            return messageCSVBytes;
        }
        /// <summary>
        /// Admin paging counterpart. uID should match the user of the first page, although the next
        /// link alone decides the request.
        /// </summary>
        public async Task<MessageCollectionResponse> GetMailFromFoldersNextPageAdmin(MessageCollectionResponse messageCollectionResponse, string folderID, string uID)
        {
            if (messageCollectionResponse?.OdataNextLink == null)
                return null;
            var messageCSVBytes = await graphSvcClient.Users[uID].MailFolders[folderID].Messages.WithUrl(messageCollectionResponse.OdataNextLink).GetAsync();

            return messageCSVBytes;
            
        }

        /// <summary>
        /// The Read variants ask for $count=true, so the response's OdataCount holds the total
        /// number of matching contacts. They do not pass the preset's expand or search values.
        /// </summary>
        public async Task<ContactCollectionResponse> GetContactsFromRootRead()
        {
            var cQR = new QueryParams();
            cQR.GetContactsqr();


            var messageCSVBytes = await graphSvcClient.Users[SourceMailAdress].Contacts
                .GetAsync(rc => {
                    rc.QueryParameters.Top = cQR.top;
                    rc.QueryParameters.Skip = cQR.skip;
                    rc.QueryParameters.Orderby = cQR.orderBy;
                    rc.QueryParameters.Select = cQR.select;
                    rc.QueryParameters.Filter = cQR.filter;
                    // Count adds $count=true. Without it, OdataCount in the response stays null.
                    rc.QueryParameters.Count = true;
                 
                });

            
            return messageCSVBytes;
        }

        /// <summary>
        /// Unlike GetContactsFromRootRead, this passes expand and search from the preset and does
        /// not request a count. Callers that need a total should use the Read method.
        /// </summary>
        public async Task<ContactCollectionResponse> GetContactsFromRoot()
        {
            var cQR = new QueryParams();
            cQR.GetContactsqr();


            var messageCSVBytes = await graphSvcClient.Users[SourceMailAdress].Contacts
                .GetAsync(rc => {
                    rc.QueryParameters.Top = cQR.top;
                    rc.QueryParameters.Skip = cQR.skip;
                    rc.QueryParameters.Orderby = cQR.orderBy;
                    rc.QueryParameters.Select = cQR.select;
                    rc.QueryParameters.Filter = cQR.filter;
                    // Expand and Search are copied as the preset leaves them; when a field is
                    // null, that option is left out of the query.
                    rc.QueryParameters.Expand = cQR.expand;
                    rc.QueryParameters.Search = cQR.search;

                });


            return messageCSVBytes;

           
        }
        /// <summary>
        /// Admin form of GetContactsFromRootRead: same options, including $count=true, against the
        /// contacts of uID.
        /// </summary>
        public async Task<ContactCollectionResponse> GetContactsFromRootAdminRead(string uID)
        {
            var cQR = new QueryParams();
            cQR.GetContactsqr();

            var messageCSVBytes = await graphSvcClient.Users[uID].Contacts
                .GetAsync(rc => {
                    rc.QueryParameters.Top = cQR.top;
                    rc.QueryParameters.Skip = cQR.skip;
                    rc.QueryParameters.Orderby = cQR.orderBy;
                    rc.QueryParameters.Select = cQR.select;
                    rc.QueryParameters.Filter = cQR.filter;
                    rc.QueryParameters.Count = true;
              
                });


            return messageCSVBytes;

          
        }
        /// <summary>
        /// Admin form of GetContactsFromRoot: expand and search are passed, and no count is
        /// requested.
        /// </summary>
        public async Task<ContactCollectionResponse> GetContactsFromRootAdmin(string uID)
        {
            var cQR = new QueryParams();
            cQR.GetContactsqr();

            var messageCSVBytes = await graphSvcClient.Users[uID].Contacts
                .GetAsync(rc => {
                    rc.QueryParameters.Top = cQR.top;
                    rc.QueryParameters.Skip = cQR.skip;
                    rc.QueryParameters.Orderby = cQR.orderBy;
                    rc.QueryParameters.Select = cQR.select;
                    rc.QueryParameters.Filter = cQR.filter;
                    rc.QueryParameters.Expand = cQR.expand;
                    rc.QueryParameters.Search = cQR.search;

                });


            return messageCSVBytes;

           
        }

        /// <summary>
        /// Root-contact paging for a given user. It returns null when result1 or its next link is
        /// null, so it pairs with either admin root query.
        /// </summary>
        public async Task<ContactCollectionResponse> GetContactsFromRootNextPageAdmin(ContactCollectionResponse result1, string uID)
        {
            if (result1?.OdataNextLink == null)
                return null;
            var messageCSVBytes = await graphSvcClient.Users[uID].Contacts.WithUrl(result1.OdataNextLink).GetAsync();

            return messageCSVBytes;
        }

        /// <summary>
        /// Uses the contact-folder preset, which supplies a filter but no expand or search. Only
        /// the folders directly under the user's contacts root are returned.
        /// </summary>
        public async Task<ContactFolderCollectionResponse> GetContactsFoldersRoot()
        {
            var cQR = new QueryParams();
            cQR.GetContactFolderssqr();


            var messageCSVBytes = await graphSvcClient.Users[SourceMailAdress].ContactFolders
                .GetAsync(rc => {
                    rc.QueryParameters.Top = cQR.top;
                    rc.QueryParameters.Skip = cQR.skip;
                    rc.QueryParameters.Orderby = cQR.orderBy;
                    rc.QueryParameters.Select = cQR.select;
                    // Filter maps to $filter and narrows the folders returned on every page.
                    rc.QueryParameters.Filter = cQR.filter;

                });


            return messageCSVBytes;

          
        }
        /// <summary>
        /// Admin form of GetContactsFoldersRoot, addressing the contact folders of uID.
        /// </summary>
        public async Task<ContactFolderCollectionResponse> GetContactsFoldersRootAdmin(string uID)
        {
            var cQR = new QueryParams();
            cQR.GetContactFolderssqr();


            var messageCSVBytes = await graphSvcClient.Users[uID].ContactFolders
                .GetAsync(rc => {
                    rc.QueryParameters.Top = cQR.top;
                    rc.QueryParameters.Skip = cQR.skip;
                    rc.QueryParameters.Orderby = cQR.orderBy;
                    rc.QueryParameters.Select = cQR.select;
                    rc.QueryParameters.Filter = cQR.filter;

                });


            return messageCSVBytes;


           
        }
        /// <summary>
        /// Stops with null when there is no next link; otherwise it fetches the following
        /// contact-folder page for SourceMailAdress.
        /// </summary>
        public async Task<ContactFolderCollectionResponse> GetContactsFoldersRootNextPage(ContactFolderCollectionResponse result2)
        {
            if (result2?.OdataNextLink == null)
                return null;
            var messageCSVBytes = await graphSvcClient.Users[SourceMailAdress].ContactFolders.WithUrl(result2.OdataNextLink).GetAsync();

            return messageCSVBytes;
        }
        /// <summary>
        /// Admin paging counterpart; the next link alone chooses the page.
        /// </summary>
        public async Task<ContactFolderCollectionResponse> GetContactsFoldersRootNextPageAdmin(ContactFolderCollectionResponse result2, string uID)
        {
            if (result2?.OdataNextLink == null)
                return null;
            var messageCSVBytes = await graphSvcClient.Users[uID].ContactFolders.WithUrl(result2.OdataNextLink).GetAsync();

            return messageCSVBytes;
        }

        /// <summary>
        /// Folder-scoped version of GetContactsFromRootRead. folderID is a contact folder id, and
        /// the $count=true option makes OdataCount report the folder's total.
        /// </summary>
        public async Task<ContactCollectionResponse> GetContactsFromFoldersRead(string folderID)
        {
            var cQR = new QueryParams();
            cQR.GetContactsqr();


            var messageCSVBytes = await graphSvcClient.Users[SourceMailAdress].ContactFolders[folderID].Contacts
                .GetAsync(rc => {
                    rc.QueryParameters.Top = cQR.top;
                    rc.QueryParameters.Skip = cQR.skip;
                    rc.QueryParameters.Orderby = cQR.orderBy;
                    rc.QueryParameters.Select = cQR.select;
                    rc.QueryParameters.Filter = cQR.filter;
                    rc.QueryParameters.Count = true;

                });
            return messageCSVBytes;

        }
        /// <summary>
        /// Folder-scoped version of GetContactsFromRoot: it passes expand and search and does not
        /// ask for a count.
        /// </summary>
        public async Task<ContactCollectionResponse> GetContactsFromFolders(string folderID)
        {
            var cQR = new QueryParams();
            cQR.GetContactsqr();

            var messageCSVBytes = await graphSvcClient.Users[SourceMailAdress].ContactFolders[folderID].Contacts
                .GetAsync(rc => {
                    rc.QueryParameters.Top = cQR.top;
                    rc.QueryParameters.Skip = cQR.skip;
                    rc.QueryParameters.Orderby = cQR.orderBy;
                    rc.QueryParameters.Select = cQR.select;
                    rc.QueryParameters.Filter = cQR.filter;
                    rc.QueryParameters.Expand = cQR.expand;
                    rc.QueryParameters.Search = cQR.search;

                });


            return messageCSVBytes;

            
        }
        /// <summary>
        /// Admin form of GetContactsFromFoldersRead for the contacts of uID in folderID.
        /// </summary>
        public async Task<ContactCollectionResponse> GetContactsFromFoldersAdminRead(string folderID, string uID)
        {
            var cQR = new QueryParams();
            cQR.GetContactsqr();

            var messageCSVBytes = await graphSvcClient.Users[uID].ContactFolders[folderID].Contacts
                .GetAsync(rc => {
                    rc.QueryParameters.Top = cQR.top;
                    rc.QueryParameters.Skip = cQR.skip;
                    rc.QueryParameters.Orderby = cQR.orderBy;
                    rc.QueryParameters.Select = cQR.select;
                    rc.QueryParameters.Filter = cQR.filter;
                    rc.QueryParameters.Count = true;

                });

            return messageCSVBytes;

           
        }
        /// <summary>
        /// Admin form of GetContactsFromFolders for the contacts of uID in folderID.
        /// </summary>
        public async Task<ContactCollectionResponse> GetContactsFromFoldersAdmin(string folderID, string uID)
        {
            var cQR = new QueryParams();
            cQR.GetContactsqr();

            var messageCSVBytes = await graphSvcClient.Users[uID].ContactFolders[folderID].Contacts
                .GetAsync(rc => {
                    rc.QueryParameters.Top = cQR.top;
                    rc.QueryParameters.Skip = cQR.skip;
                    rc.QueryParameters.Orderby = cQR.orderBy;
                    rc.QueryParameters.Select = cQR.select;
                    rc.QueryParameters.Filter = cQR.filter;
                    rc.QueryParameters.Expand = cQR.expand;
                    rc.QueryParameters.Search = cQR.search;

                });


            return messageCSVBytes;

            
        }

        /// <summary>
        /// Only a null result1 yields null here without a call; a non-null result1 is always
        /// replaced by the page fetched from its OdataNextLink.
        /// </summary>
        public async Task<ContactCollectionResponse> GetContactsFromFoldersNextPage(ContactCollectionResponse result1, string folderID)
        {
            // A null result1 is returned unchanged as null.
            if (result1 is not null)
            {
                // The fetched page overwrites the parameter, so the method returns the new page,
                // not the one passed in.
                result1 = await graphSvcClient.Users[SourceMailAdress].ContactFolders[folderID].Contacts.WithUrl(result1.OdataNextLink).GetAsync();
            }
            return result1;
        }
        /// <summary>
        /// Admin counterpart with the same rule: only a null result1 skips the request.
        /// </summary>
        public async Task<ContactCollectionResponse> GetContactsFromFoldersNextPageAdmin(ContactCollectionResponse result1, string folderID, string uID)
        {
            if (result1 is not null)
            {
                result1 = await graphSvcClient.Users[uID].ContactFolders[folderID].Contacts.WithUrl(result1.OdataNextLink).GetAsync();
            }
            return result1;
        }

        /// <summary>
        /// Lists the calendars of SourceMailAdress as a calendar collection page.
        /// </summary>
        public async Task<CalendarCollectionResponse> GetCalendarFoldersRoot()
        {
            var cQR = new QueryParams();
            // Calendar listing reads top, skip, orderBy, select and filter from the contact-folder
            // preset; changing that preset changes this query too.
            cQR.GetContactFolderssqr();

                var messageCSVBytes = await graphSvcClient.Users[SourceMailAdress].Calendars
                .GetAsync(rc => {
                    rc.QueryParameters.Top = cQR.top;
                    rc.QueryParameters.Skip = cQR.skip;
                    rc.QueryParameters.Orderby = cQR.orderBy;
                    rc.QueryParameters.Select = cQR.select;
                    rc.QueryParameters.Filter = cQR.filter;

                });


            return messageCSVBytes;

          
        }
    }
}
