/*
 * Converts one Aspose MapiContact into a Microsoft Graph Contact and uploads it to the target
 * mailbox through ConstantsDll.graphClientTar. Local helper functions read each MAPI property
 * inside its own try/catch, so a property that throws leaves an empty or unset field instead of
 * stopping the conversion. The finished Contact is posted either to the mailbox's default contacts
 * or to the contact folder named by folderId, depending on isSynced. If the post fails with an
 * error whose text matches an authentication, throttling, cancellation or network marker,
 * RefreshOTar is called once and the same Contact is posted again. The created Contact, or null,
 * is returned to the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Aspose.Email.Mapi;
using Microsoft.Graph.Models;

namespace MacMBoxExport
{
  public partial class MailboxExporter
  {
            /// <summary>
            /// Returns the Contact that Graph created, or null when the post failed. That includes
            /// a failed refresh, a failed retry, or an error that did not qualify for a retry.
            /// folderId is read only when isSynced is false.
            /// </summary>
            private async Task<Contact> CreateSubFolderAsync(MapiContact mapiContact, string folderId, bool isSynced)
            {
                // Treats both null and the empty string as no value; a string of only spaces still
                // counts as text.
                bool HasText(string value)
                {
                    return value != null && value.Length > 0;
                }

                // Returns the getter's value only when it has text. A null value, an empty value
                // and a throwing getter all give the empty string, so the name fields and the
                // mobile phone never reach Graph as null.
                string ReadText(Func<string> getter)
                {
                    try
                    {
                        string value = getter();
                        if (HasText(value))
                        {
                            return value;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    return "";
                }

                // Unlike ReadText, a null from the getter is passed through unchanged and only an
                // exception becomes the empty string. The professional and personal fields read
                // with it may therefore reach Graph as null.
                string ReadRaw(Func<string> getter)
                {
                    try
                    {
                        return getter();
                    }
                    catch (Exception)
                    {
                        return "";
                    }
                }

                // Appends only values with text, so a contact that has just a second home number
                // yields a one-item list rather than a list holding a blank. An exception skips
                // only that one value.
                void AddText(List<string> target, Func<string> getter)
                {
                    try
                    {
                        string value = getter();
                        if (HasText(value))
                        {
                            target.Add(value);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                // Address and Name are guarded separately, so a throw while reading one still lets
                // the other be copied. Either missing value becomes the empty string, never null.
                EmailAddress ToGraphEmail(MapiContactElectronicAddress source)
                {
                    var email = new EmailAddress();
                    try
                    {
                        if (HasText(source.EmailAddress))
                        {
                            email.Address = source.EmailAddress;
                        }
                        else
                        {
                            email.Address = "";
                        }
                    }
                    catch (Exception)
                    {
                        email.Address = "";
                    }
                    try
                    {
                        if (HasText(source.DisplayName))
                        {
                            email.Name = source.DisplayName;
                        }
                        else
                        {
                            email.Name = "";
                        }
                    }
                    catch (Exception)
                    {
                        email.Name = "";
                    }
                    return email;
                }

                // A null source gives a PhysicalAddress with every property unset. The copies
                // share one try block, so if reading Country throws, the Street and City already
                // copied are kept while State and PostalCode stay unset. MAPI Country maps to
                // Graph CountryOrRegion.
                PhysicalAddress ToGraphAddress(MapiContactPhysicalAddress source)
                {
                    var address = new PhysicalAddress();
                    if (source != null)
                    {
                        try
                        {
                            if (HasText(source.Street))
                            {
                                address.Street = source.Street;
                            }
                            if (HasText(source.City))
                            {
                                address.City = source.City;
                            }
                            if (HasText(source.Country))
                            {
                                address.CountryOrRegion = source.Country;
                            }
                            if (HasText(source.StateOrProvince))
                            {
                                address.State = source.StateOrProvince;
                            }
                            if (HasText(source.PostalCode))
                            {
                                address.PostalCode = source.PostalCode;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    return address;
                }

                // Slots are checked in the order Email1, Email2, Email3 and null slots are
                // skipped. With only Email2 and Email3 set, the list has two entries with Email2
                // first. These property reads are not wrapped in try/catch, so an exception here
                // leaves the method and faults the returned task.
                List<EmailAddress> emailAddresses = new List<EmailAddress>();
                if (mapiContact.ElectronicAddresses.Email1 != null)
                {
                    emailAddresses.Add(ToGraphEmail(mapiContact.ElectronicAddresses.Email1));
                }
                if (mapiContact.ElectronicAddresses.Email2 != null)
                {
                    emailAddresses.Add(ToGraphEmail(mapiContact.ElectronicAddresses.Email2));
                }
                if (mapiContact.ElectronicAddresses.Email3 != null)
                {
                    emailAddresses.Add(ToGraphEmail(mapiContact.ElectronicAddresses.Email3));
                }

                // Each name part is read on its own, so one throwing property blanks only that
                // field. MAPI FileUnder fills Graph's FileAs.
                string givenName = ReadText(() => mapiContact.NameInfo.GivenName);
                string middleName = ReadText(() => mapiContact.NameInfo.MiddleName);
                string surname = ReadText(() => mapiContact.NameInfo.Surname);
                string generation = ReadText(() => mapiContact.NameInfo.Generation);
                string displayName = ReadText(() => mapiContact.NameInfo.DisplayName);
                string fileAs = ReadText(() => mapiContact.NameInfo.FileUnder);
                string initials = ReadText(() => mapiContact.NameInfo.Initials);
                string nickName = ReadText(() => mapiContact.NameInfo.Nickname);

                // Graph holds home and business phones as lists, so the two MAPI numbers of each
                // kind are gathered in order, skipping blanks.
                List<string> homePhones = new List<string>();
                AddText(homePhones, () => mapiContact.Telephones.HomeTelephoneNumber);
                AddText(homePhones, () => mapiContact.Telephones.Home2TelephoneNumber);

                List<string> businessPhones = new List<string>();
                AddText(businessPhones, () => mapiContact.Telephones.BusinessTelephoneNumber);
                AddText(businessPhones, () => mapiContact.Telephones.Business2TelephoneNumber);

                string mobilePhone = ReadText(() => mapiContact.Telephones.MobileTelephoneNumber);

                // All three addresses are always set on the Contact. Each is an empty
                // PhysicalAddress when its MAPI address is null.
                PhysicalAddress businessAddress = ToGraphAddress(mapiContact.PhysicalAddresses.WorkAddress);
                PhysicalAddress homeAddress = ToGraphAddress(mapiContact.PhysicalAddresses.HomeAddress);
                PhysicalAddress otherAddress = ToGraphAddress(mapiContact.PhysicalAddresses.OtherAddress);

                // Professional fields use ReadRaw, so a missing company or title stays null, while
                // a getter that throws gives the empty string.
                string assistantName = ReadRaw(() => mapiContact.ProfessionalInfo.Assistant);
                string companyName = ReadRaw(() => mapiContact.ProfessionalInfo.CompanyName);
                string department = ReadRaw(() => mapiContact.ProfessionalInfo.DepartmentName);
                string manager = ReadRaw(() => mapiContact.ProfessionalInfo.ManagerName);
                string officeLocation = ReadRaw(() => mapiContact.ProfessionalInfo.OfficeLocation);
                string profession = ReadRaw(() => mapiContact.ProfessionalInfo.Profession);
                string title = ReadRaw(() => mapiContact.ProfessionalInfo.Title);

                // Children are copied only when the array is non-null and non-empty, keeping their
                // original order. If an exception is thrown partway through, the names already
                // added are kept.
                List<string> children = new List<string>();
                try
                {
                    if (mapiContact.PersonalInfo.Children != null && mapiContact.PersonalInfo.Children.Length != 0)
                    {
                        foreach (string child in mapiContact.PersonalInfo.Children)
                        {
                            children.Add(child);
                        }
                    }
                }
                catch (Exception)
                {
                }

                string spouseName = ReadRaw(() => mapiContact.PersonalInfo.SpouseName);
                string businessHomePage = ReadRaw(() => mapiContact.PersonalInfo.BusinessHomePage);

                // The single messaging address is added whatever its value. Only an exception
                // while reading it leaves the list empty.
                List<string> imAddresses = new List<string>();
                try
                {
                    imAddresses.Add(mapiContact.PersonalInfo.InstantMessagingAddress);
                }
                catch (Exception)
                {
                }

                string personalNotes = ReadRaw(() => mapiContact.PersonalInfo.Notes);

                // Categories follow the same copy rule as children: only a non-null, non-empty
                // array is copied, in its original order.
                List<string> categories = new List<string>();
                try
                {
                    if (mapiContact.Categories != null && mapiContact.Categories.Length != 0)
                    {
                        foreach (string category in mapiContact.Categories)
                        {
                            categories.Add(category);
                        }
                    }
                }
                catch (Exception)
                {
                }

                var contact = new Contact
                {
                    EmailAddresses = emailAddresses,
                    Surname = surname,
                    MiddleName = middleName,
                    GivenName = givenName,
                    Generation = generation,
                    DisplayName = displayName,
                    FileAs = fileAs,
                    Initials = initials,
                    NickName = nickName,
                    HomePhones = homePhones,
                    BusinessPhones = businessPhones,
                    MobilePhone = mobilePhone,
                    BusinessAddress = businessAddress,
                    HomeAddress = homeAddress,
                    OtherAddress = otherAddress,
                    AssistantName = assistantName,
                    CompanyName = companyName,
                    Department = department,
                    Manager = manager,
                    OfficeLocation = officeLocation,
                    Profession = profession,
                    Title = title,
                    Children = children,
                    SpouseName = spouseName,
                    BusinessHomePage = businessHomePage,
                    ImAddresses = imAddresses,
                    PersonalNotes = personalNotes
                };
                contact.Categories = categories;

                // Stays null when the first post fails with an error outside the retry list, or
                // when the retry fails, and is returned that way.
                Contact createdContact = null;

                // When true, the contact goes to the mailbox's default contacts and folderId is
                // ignored. Otherwise it is posted into the folder whose id is folderId.
                if (isSynced)
                {
                    try
                    {
                        createdContact = await ConstantsDll.graphClientTar.Me.Contacts.PostAsync(contact);
                    }
                    catch (Exception ex)
                    {
                        // The exception is formatted with ConstantsDll.ERROR_FORMAT, and that same
                        // text is both logged and searched below. The retry decision therefore
                        // depends on the markers appearing in the formatted message.
                        string mm1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);

                        LogDll.WriteErrorLog("Fail - Line 11312 - start - ex" + mm1 + "mm1 ");

                        // Each check is a case-insensitive substring match covering authentication
                        // and access errors, throttling, cancellation, and socket or send
                        // failures. Any other failure is only logged, and the method returns null
                        // without retrying.
                        if (mm1.IndexOf("Code: InvalidAuthenticationToken", StringComparison.OrdinalIgnoreCase) > -1 ||
                            mm1.IndexOf("Code: Unauthorized", StringComparison.OrdinalIgnoreCase) > -1 ||
                            mm1.IndexOf("Message: Access token has expired or is not yet valid", StringComparison.OrdinalIgnoreCase) > -1 ||
                            mm1.IndexOf("Message: Slow requests", StringComparison.OrdinalIgnoreCase) > -1 ||
                            mm1.IndexOf("The operation was canceled", StringComparison.OrdinalIgnoreCase) > -1 ||
                            mm1.IndexOf("An error occurred while sending the request", StringComparison.OrdinalIgnoreCase) > -1 ||
                            mm1.IndexOf("The request was aborted", StringComparison.OrdinalIgnoreCase) > -1 ||
                            mm1.IndexOf("SocketException", StringComparison.OrdinalIgnoreCase) > -1 ||
                            mm1.IndexOf("ErrorAccessDenied", StringComparison.OrdinalIgnoreCase) > -1
                        )
                        {
                            // Only one refresh and one retry are attempted. If RefreshOTar returns
                            // false, the method gives up and returns null at once.
                            if (!(RefreshOTar()))
                            {
                                bool ll1 = LogDll.WriteErrorLog("Fail - Line 11313 - after refresh token");
                                return null;
                            }
                            else
                            {
                                // The same Contact object is posted again after the refresh. A
                                // second failure is logged and not retried, so null is returned.
                                try
                                {
                                    createdContact = await ConstantsDll.graphClientTar.Me.Contacts.PostAsync(contact);
                                }
                                catch (Exception ex2)
                                {
                                    LogDll.WriteErrorLog("Fail - retry after refresh token - ex" + string.Format(ConstantsDll.ERROR_FORMAT, ex2));
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Mirrors the synced branch with the same retry rules, but targets
                    // ContactFolders[folderId]. An error Graph returns for this folder goes
                    // through the same logging and marker checks as any other failure.
                    try
                    {
                        createdContact = await ConstantsDll.graphClientTar.Me.ContactFolders[folderId].Contacts.PostAsync(contact);
                    }
                    catch (Exception ex)
                    {
                        string mm1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);

                        LogDll.WriteErrorLog("Fail - Line 11312 - start - ex" + mm1 + "mm1 ");

                        if (mm1.IndexOf("Code: InvalidAuthenticationToken", StringComparison.OrdinalIgnoreCase) > -1 ||
                            mm1.IndexOf("Code: Unauthorized", StringComparison.OrdinalIgnoreCase) > -1 ||
                            mm1.IndexOf("Message: Access token has expired or is not yet valid", StringComparison.OrdinalIgnoreCase) > -1 ||
                            mm1.IndexOf("Message: Slow requests", StringComparison.OrdinalIgnoreCase) > -1 ||
                            mm1.IndexOf("The operation was canceled", StringComparison.OrdinalIgnoreCase) > -1 ||
                            mm1.IndexOf("An error occurred while sending the request", StringComparison.OrdinalIgnoreCase) > -1 ||
                            mm1.IndexOf("The request was aborted", StringComparison.OrdinalIgnoreCase) > -1 ||
                            mm1.IndexOf("SocketException", StringComparison.OrdinalIgnoreCase) > -1 ||
                            mm1.IndexOf("ErrorAccessDenied", StringComparison.OrdinalIgnoreCase) > -1
                        )
                        {
                            if (!(RefreshOTar()))
                            {
                                bool ll1 = LogDll.WriteErrorLog("Fail - Line 11313 - after refresh token");
                                return null;
                            }
                            else
                            {
                                try
                                {
                                    createdContact = await ConstantsDll.graphClientTar.Me.ContactFolders[folderId].Contacts.PostAsync(contact);
                                }
                                catch (Exception ex2)
                                {
                                    LogDll.WriteErrorLog("Fail - retry after refresh token - ex" + string.Format(ConstantsDll.ERROR_FORMAT, ex2));
                                }
                            }
                        }
                    }
                }

                // Returns the object from Graph's response rather than the local Contact built
                // above, or null on any failure path.
                return createdContact;
        }
    }
}
