/*
 * Copies a Microsoft Graph contact into an Aspose MAPI contact, one group of fields at a time:
 * email addresses, name parts, telephone numbers, the work, home and other postal addresses,
 * professional details, personal details and categories. Most groups are first built in a fresh
 * property set and then attached to the MAPI contact as a whole; professional details and
 * categories are instead written straight onto the contact. Nearly every field copy has its own
 * try/catch that writes the exception to LogDll.WriteErrorLog and moves on, so one bad value loses
 * only that field. Strings that are null or empty are skipped, which leaves the target property at
 * whatever default its property set already holds. A single counter, iCount, is reset to zero
 * before each list loop and picks the numbered target slot or the array index.
 */
using Aspose.Email.Mapi;
using System;

using Microsoft.Graph;
using Microsoft.Graph.Models;
using Aspose.Email;
namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Fills the given MAPI contact in place from the Graph contact. The MAPI object is only
        /// changed through its properties and never replaced, so the caller sees every change
        /// through its own variable. Failures are logged rather than thrown for almost every step.
        /// A few steps sit outside any try, such as building the children array, and those can
        /// still throw, for example when contact is null.
        /// </summary>
        public void CreateMapiContactFromGraph(ref MapiContact mapiContact, Contact contact)
        {
            // Shared slot counter for the email loop, and later for the phone, children, instant
            // messaging and category loops; each loop sets it back to zero before it starts.
            int iCount = 0;
            // If EmailAddresses is null, the foreach throws here and the outer catch logs "Error
            // Processing". The name, phone and address sections still run, because they sit in the
            // separate block after this try.
            try
            {
                // The order of the Graph list decides which of the three MAPI email slots each
                // address lands in.
                foreach (EmailAddress emailAddress in contact.EmailAddresses)
                {
                    // Both values start as empty strings, so an entry with no name or no address
                    // still reaches the MapiContactElectronicAddress constructor with an empty
                    // string in place of null.
                    string sDisplayName = string.Empty;
                    string sEmailAddress = string.Empty;

                    try
                    {
                        // This null-then-length test is the presence check used for nearly every
                        // string below: a value is copied only when it is non-null and has at
                        // least one character.
                        if ((emailAddress.Name != null) && emailAddress.Name.Length > 0)
                        {
                            sDisplayName = emailAddress.Name;
                        }
                    }
                    catch (Exception e)
                    {
                        string sErr = string.Format("Value: {0}", e);
                        LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting sDisplayName");
                        sDisplayName = string.Empty;
                    }

                    try
                    {
                        if ((emailAddress.Address != null) && emailAddress.Address.Length > 0)
                        {
                            sEmailAddress = emailAddress.Address;
                        }
                    }
                    catch (Exception e)
                    {
                        string sErr = string.Format("Value: {0}", e);
                        LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting sEmailAddress");
                        sEmailAddress = string.Empty;
                    }

                    try
                    {
                        // The counter maps list position to a slot: 0 goes to Email1, 1 to Email2
                        // and 2 to Email3. From 3 on no branch matches, so with four addresses the
                        // fourth is dropped. An entry whose Address is empty still fills its slot,
                        // with an empty address.
                        if (iCount == 0)
                        {
                            MapiContactElectronicAddress email1Address = new MapiContactElectronicAddress(sDisplayName, AddressTypes.Email, sEmailAddress);
                            mapiContact.ElectronicAddresses.Email1 = email1Address;
                        }

                        if (iCount == 1)
                        {
                            MapiContactElectronicAddress email1Address = new MapiContactElectronicAddress(sDisplayName, AddressTypes.Email, sEmailAddress);
                            mapiContact.ElectronicAddresses.Email2 = email1Address;
                        }

                        if (iCount == 2)
                        {
                            MapiContactElectronicAddress email1Address = new MapiContactElectronicAddress(sDisplayName, AddressTypes.Email, sEmailAddress);
                            mapiContact.ElectronicAddresses.Email3 = email1Address;
                        }
                    }
                    catch (Exception e)
                    {
                        string sErr = string.Format("Value: {0}", e);
                        LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting email address");
                    }

                    // The increment sits outside the try blocks, so an entry whose copy failed
                    // still uses up its slot, and the next address moves on to the following one.
                    iCount += 1;
                }
            }
            catch (Exception e)
            {
                string sErr = string.Format("Value: {0}", e);
                LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error Processing");
            }

            {
                // The name parts are collected in a new property set and attached to the contact
                // only at the end of this block. A field that is absent or fails stays at the
                // set's default.
                MapiContactNamePropertySet mapiNameInfo = new MapiContactNamePropertySet();

                try
                {
                    // Each name part has its own try, so an exception on one part, such as
                    // GivenName, does not stop MiddleName, Surname and the others from being
                    // copied.
                    if ((contact.GivenName != null) && contact.GivenName.Length > 0)

                    {
                        mapiNameInfo.GivenName = contact.GivenName;
                    }
                }
                catch (Exception e)
                {
                    string sErr = string.Format("Value: {0}", e);
                    LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting First Name");
                }

                try
                {
                    if ((contact.MiddleName != null) && contact.MiddleName.Length > 0)
                    {
                        mapiNameInfo.MiddleName = contact.MiddleName;
                    }
                }
                catch (Exception e)
                {
                    string sErr = string.Format("Value: {0}", e);
                    LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting Middle Name");
                }

                try
                {
                    if ((contact.Surname != null) && contact.Surname.Length > 0)
                    {
                        mapiNameInfo.Surname = contact.Surname;
                    }
                }
                catch (Exception e)
                {
                    string sErr = string.Format("Value: {0}", e);
                    LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting Surname");
                }
                try
                {
                    if ((contact.Generation != null) && contact.Generation.Length > 0)
                    {
                        mapiNameInfo.Generation = contact.Generation;
                    }
                }
                catch (Exception e)
                {
                    string sErr = string.Format("Value: {0}", e);
                    LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting Generation");
                }

                try
                {
                    if ((contact.DisplayName != null) && contact.DisplayName.Length > 0)
                    {
                        mapiNameInfo.DisplayName = contact.DisplayName;
                    }
                }
                catch (Exception e)
                {
                    string sErr = string.Format("Value: {0}", e);
                    LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting DisplayName");
                }
                try
                {
                    // Graph's FileAs value is stored in the MAPI FileUnder property.
                    if ((contact.FileAs != null) && contact.FileAs.Length > 0)
                    {
                        mapiNameInfo.FileUnder = contact.FileAs;
                    }
                }
                catch (Exception e)
                {
                    string sErr = string.Format("Value: {0}", e);
                    LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting FileUnder");
                }

                try
                {
                    if ((contact.Initials != null) && contact.Initials.Length > 0)
                    {
                        mapiNameInfo.Initials = contact.Initials;
                    }
                }
                catch (Exception e)
                {
                    string sErr = string.Format("Value: {0}", e);
                    LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting Initials");
                }
                try
                {
                    if ((contact.NickName != null) && contact.NickName.Length > 0)
                    {
                        mapiNameInfo.Nickname = contact.NickName;
                    }
                }
                catch (Exception e)
                {
                    string sErr = string.Format("Value: {0}", e);
                    LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting Nickname");
                }
                try
                {
                    // Assigns the completed name set in a single step, which replaces any NameInfo
                    // the contact held before this call.
                    mapiContact.NameInfo = mapiNameInfo;
                }
                catch (Exception e)
                {
                    string sErr = string.Format("Value: {0}", e);
                    LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting name block");
                }

                // Home, business and mobile numbers all go into this one telephone set, which is
                // attached after the mobile number has been copied.
                MapiContactTelephonePropertySet mapiPhones = new MapiContactTelephonePropertySet();

                try
                {
                    // Reset so that the first home number is handled as slot 0 and not as a
                    // leftover count from the email loop.
                    iCount = 0;
                    // If HomePhones is null, the foreach throws and the catch below logs "Error
                    // reading HomePhones". The business and mobile numbers are still processed,
                    // because they have their own try blocks.
                    foreach (string sHomePhones in contact.HomePhones)
                    {
                        try
                        {
                            if ((sHomePhones != null) && sHomePhones.Length > 0)
                            {
                                // Only two home slots exist. Index 0 goes to HomeTelephoneNumber
                                // and index 1 to Home2TelephoneNumber, and any later entries are
                                // ignored.
                                if (iCount == 0)
                                {
                                    mapiPhones.HomeTelephoneNumber = sHomePhones;
                                }

                                if (iCount == 1)
                                {
                                    mapiPhones.Home2TelephoneNumber = sHomePhones;
                                }

                            }
                        }
                        catch (Exception e)
                        {
                            string sErr = string.Format("Value: {0}", e);
                            LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting HomePhones");

                            // When copying fails, the slot for the current index is set to an
                            // empty string so that it holds a defined value.
                            if (iCount == 0)
                            {
                                mapiPhones.HomeTelephoneNumber = "";
                            }

                            if (iCount == 1)
                            {
                                mapiPhones.Home2TelephoneNumber = "";
                            }
                        }

                        // The counter moves on for every entry, including null or empty ones that
                        // were skipped. So ["", "555"] leaves HomeTelephoneNumber unset and puts
                        // 555 into Home2TelephoneNumber.
                        iCount += 1;
                    }
                }
                catch (Exception e)
                {
                    string sErr = string.Format("Value: {0}", e);
                    LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error reading HomePhones");
                }

                try
                {
                    iCount = 0;
                    // Same two-slot mapping as the home numbers, but the counter is handled
                    // differently; see the increments below.
                    foreach (string sBusinessPhones in contact.BusinessPhones)
                    {
                        try
                        {
                            if ((sBusinessPhones != null) && (sBusinessPhones.Length > 0))
                            {
                                if (iCount == 0)
                                {
                                    mapiPhones.BusinessTelephoneNumber = sBusinessPhones;
                                }

                                if (iCount == 1)
                                {
                                    mapiPhones.Business2TelephoneNumber = sBusinessPhones;
                                }

                                // Here the counter moves on only after a non-empty number, or in
                                // the catch, so empty entries do not use up a slot. ["", "555"]
                                // therefore puts 555 into BusinessTelephoneNumber, unlike the home
                                // loop, where the same input ends up in the second slot.
                                iCount += 1;
                            }
                        }
                        catch (Exception e)
                        {
                            string sErr = string.Format("Value: {0}", e);
                            LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting BusinessPhones");

                            if (iCount == 0)
                            {
                                mapiPhones.BusinessTelephoneNumber = "";
                            }

                            if (iCount == 1)
                            {
                                mapiPhones.Business2TelephoneNumber = "";
                            }

                            iCount += 1;
                        }
                    }
                }
                catch (Exception e)
                {
                    string sErr = string.Format("Value: {0}", e);
                    LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error reading BusinessPhones");
                }

                try
                {
                    if ((contact.MobilePhone != null) && contact.MobilePhone.Length > 0)
                    {
                        // Graph holds a single mobile number, so no counter is involved and the
                        // value goes straight into MobileTelephoneNumber.
                        mapiPhones.MobileTelephoneNumber = contact.MobilePhone;
                    }
                }
                catch (Exception e)
                {
                    string sErr = string.Format("Value: {0}", e);
                    LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting MobilePhone");
                }

                try
                {
                    // Attaches the telephone set after the home, business and mobile numbers are
                    // all in it, replacing any earlier Telephones value on the contact.
                    mapiContact.Telephones = mapiPhones;
                }
                catch (Exception e)
                {
                    string sErr = string.Format("Value: {0}", e);
                    LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting telephone numbers");
                }

                // Postal addresses are written into the WorkAddress, HomeAddress and OtherAddress
                // objects of this new set, then the set is attached as a whole after all three are
                // filled.
                MapiContactPhysicalAddressPropertySet mapiAddresses = new MapiContactPhysicalAddressPropertySet();

                {
                    //Business Address first
                    try
                    {
                        // If BusinessAddress itself is null, each of the five business field
                        // blocks throws on its own, so one missing address writes five error log
                        // entries. The home and other addresses are still copied.
                        if ((contact.BusinessAddress.Street != null) && (contact.BusinessAddress.Street.Length > 0))
                        {
                            mapiAddresses.WorkAddress.Street = contact.BusinessAddress.Street;
                        }
                    }
                    catch (Exception e)
                    {
                        string sErr = string.Format("Value: {0}", e);
                        LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting Work Address");
                    }

                    try
                    {

                        if ((contact.BusinessAddress.City != null) && (contact.BusinessAddress.City.Length > 0))
                        {
                            mapiAddresses.WorkAddress.City = contact.BusinessAddress.City;
                        }
                    }
                    catch (Exception e)
                    {
                        string sErr = string.Format("Value: {0}", e);
                        LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting Work Address City");
                    }

                    try
                    {

                        if ((contact.BusinessAddress.CountryOrRegion != null) && (contact.BusinessAddress.CountryOrRegion.Length > 0))
                        {
                            // Graph's CountryOrRegion goes to the MAPI Country property, and State
                            // goes to StateOrProvince. The home and other addresses below use the
                            // same mapping.
                            mapiAddresses.WorkAddress.Country = contact.BusinessAddress.CountryOrRegion;
                        }
                    }
                    catch (Exception e)
                    {
                        string sErr = string.Format("Value: {0}", e);
                        LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting Work Address CountryOrRegion");
                    }

                    try
                    {
                        if ((contact.BusinessAddress.State != null) && (contact.BusinessAddress.State.Length > 0))
                        {
                            mapiAddresses.WorkAddress.StateOrProvince = contact.BusinessAddress.State;
                        }
                    }
                    catch (Exception e)
                    {
                        string sErr = string.Format("Value: {0}", e);
                        LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting Work Address State");
                    }

                    try
                    {
                        if ((contact.BusinessAddress.PostalCode != null) && (contact.BusinessAddress.PostalCode.Length > 0))
                        {
                            mapiAddresses.WorkAddress.PostalCode = contact.BusinessAddress.PostalCode;
                        }
                    }
                    catch (Exception e)
                    {
                        string sErr = string.Format("Value: {0}", e);
                        LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting Work Address PostalCode");
                    }
                    // Home
                    try
                    {
                        // The home address follows the same five-field pattern as the business
                        // address. Each field is checked and logged on its own, so a partial
                        // address keeps the fields that are present.
                        if ((contact.HomeAddress.Street != null) && (contact.HomeAddress.Street.Length > 0))
                        {
                            mapiAddresses.HomeAddress.Street = contact.HomeAddress.Street;
                        }
                    }
                    catch (Exception e)
                    {
                        string sErr = string.Format("Value: {0}", e);
                        LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting home Address Street");
                    }

                    try
                    {
                        if ((contact.HomeAddress.City != null) && (contact.HomeAddress.City.Length > 0))
                        {
                            mapiAddresses.HomeAddress.City = contact.HomeAddress.City;
                        }
                    }
                    catch (Exception e)
                    {
                        string sErr = string.Format("Value: {0}", e);
                        LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting home Address City");
                    }

                    try
                    {

                        if ((contact.HomeAddress.CountryOrRegion != null) && (contact.HomeAddress.CountryOrRegion.Length > 0))
                        {
                            mapiAddresses.HomeAddress.Country = contact.HomeAddress.CountryOrRegion;
                        }
                    }
                    catch (Exception e)
                    {
                        string sErr = string.Format("Value: {0}", e);
                        LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting Home Address CountryOrRegion");
                    }
                    try
                    {
                        if ((contact.HomeAddress.State != null) && (contact.HomeAddress.State.Length > 0))
                        {
                            mapiAddresses.HomeAddress.StateOrProvince = contact.HomeAddress.State;
                        }
                    }
                    catch (Exception e)
                    {
                        string sErr = string.Format("Value: {0}", e);
                        LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting Home Address State");
                    }
                    try
                    {
                        if ((contact.HomeAddress.PostalCode != null) && (contact.HomeAddress.PostalCode.Length > 0))
                        {
                            mapiAddresses.HomeAddress.PostalCode = contact.HomeAddress.PostalCode;
                        }
                    }
                    catch (Exception e)
                    {
                        string sErr = string.Format("Value: {0}", e);
                        LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting Home Address PostalCode");
                    }

                    // Other Address
                    try
                    {
                        // The other address uses the same pattern. A null OtherAddress again
                        // produces one log entry per field.
                        if ((contact.OtherAddress.Street != null) && (contact.OtherAddress.Street.Length > 0))
                        {
                            mapiAddresses.OtherAddress.Street = contact.OtherAddress.Street;
                        }
                    }
                    catch (Exception e)
                    {
                        string sErr = string.Format("Value: {0}", e);
                        LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting Other Address Street");
                    }
                    try
                    {
                        if ((contact.OtherAddress.City != null) && (contact.OtherAddress.City.Length > 0))
                        {
                            mapiAddresses.OtherAddress.City = contact.OtherAddress.City;
                        }
                    }
                    catch (Exception e)
                    {
                        string sErr = string.Format("Value: {0}", e);
                        LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting Other Address City");
                    }
                    try
                    {
                        if ((contact.OtherAddress.CountryOrRegion != null) && (contact.OtherAddress.CountryOrRegion.Length > 0))
                        {
                            mapiAddresses.OtherAddress.Country = contact.OtherAddress.CountryOrRegion;
                        }
                    }
                    catch (Exception e)
                    {
                        string sErr = string.Format("Value: {0}", e);
                        LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting Other Address CountryOrRegion");

                    }
                    try
                    {

                        if ((contact.OtherAddress.State != null) && (contact.OtherAddress.State.Length > 0))
                        {
                            mapiAddresses.OtherAddress.StateOrProvince = contact.OtherAddress.State;
                        }

                    }
                    catch (Exception e)
                    {
                        string sErr = string.Format("Value: {0}", e);
                        LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting Other Address State");
                    }
                    try
                    {

                        if ((contact.OtherAddress.PostalCode != null) && (contact.OtherAddress.PostalCode.Length > 0))
                        {
                            mapiAddresses.OtherAddress.PostalCode = contact.OtherAddress.PostalCode;
                        }

                    }
                    catch (Exception e)
                    {
                        string sErr = string.Format("Value: {0}", e);
                        LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting Other Address PostalCode");
                    }

                    try
                    {
                        // Attaches the address set only after all three addresses have been
                        // filled, replacing any earlier PhysicalAddresses value.
                        mapiContact.PhysicalAddresses = mapiAddresses;
                    }
                    catch (Exception e)
                    {
                        string sErr = string.Format("Value: {0}", e);
                        LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting physical Address block");
                    }

                    try
                    {
                        if ((contact.AssistantName != null) && (contact.AssistantName.Length > 0))
                        {
                            // Professional fields are written directly onto the contact's existing
                            // ProfessionalInfo object rather than into a new set. If that object
                            // were null, each of these assignments would throw and be logged
                            // separately.
                            mapiContact.ProfessionalInfo.Assistant = contact.AssistantName;
                        }
                    }
                    catch (Exception e)
                    {
                        string sErr = string.Format("Value: {0}", e);
                        LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting Assistant");
                    }

                    try
                    {
                        // The nested null and length checks act the same as the combined presence
                        // check used above: only a non-empty CompanyName is copied. Department,
                        // Manager, OfficeLocation, Profession and Title follow the same form.
                        if (contact.CompanyName != null)
                        {
                            if (contact.CompanyName.Length > 0)
                            {
                                mapiContact.ProfessionalInfo.CompanyName = contact.CompanyName;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        string sErr = string.Format("Value: {0}", e);
                        LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting Company");
                    }

                    try
                    {
                        if (contact.Department != null)
                        {
                            if (contact.Department.Length > 0)
                            {
                                mapiContact.ProfessionalInfo.DepartmentName = contact.Department;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        string sErr = string.Format("Value: {0}", e);
                        LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting Department");
                    }

                    try
                    {
                        if (contact.Manager != null)
                        {
                            if (contact.Manager.Length > 0)
                            {
                                mapiContact.ProfessionalInfo.ManagerName = contact.Manager;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        string sErr = string.Format("Value: {0}", e);
                        LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting Manager");
                    }

                    try
                    {
                        if (contact.OfficeLocation != null)
                        {
                            if (contact.OfficeLocation.Length > 0)
                            {
                                mapiContact.ProfessionalInfo.OfficeLocation = contact.OfficeLocation;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        string sErr = string.Format("Value: {0}", e);
                        LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting OfficeLocation");
                    }

                    try
                    {
                        if (contact.Profession != null)
                        {
                            if (contact.Profession.Length > 0)
                            {
                                mapiContact.ProfessionalInfo.Profession = contact.Profession;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        string sErr = string.Format("Value: {0}", e);
                        LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting Profession");
                    }

                    try
                    {
                        if (contact.Title != null)
                        {
                            if (contact.Title.Length > 0)
                            {
                                mapiContact.ProfessionalInfo.Title = contact.Title;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        string sErr = string.Format("Value: {0}", e);
                        LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting Title");
                    }

                    // Children, spouse name, business home page, instant messaging addresses and
                    // notes are collected here, and the set is attached after the notes.
                    MapiContactPersonalInfoPropertySet mapiPersonalPropertySet = new MapiContactPersonalInfoPropertySet();
                    {
                        // The array is sized to the full number of Graph children, or zero when
                        // the list is null, before it is known how many entries are non-empty.
                        string[] sChildren = new string[contact.Children?.Count ?? 0];

                        iCount = 0;

                        // Falling back to an empty list means a null Children collection simply
                        // skips the loop instead of throwing.
                        foreach (string sChild in contact.Children ?? new System.Collections.Generic.List<string>())
                        {
                            try
                            {
                                if ((sChild != null) && sChild.Length > 0)
                                {
                                    // Null or empty entries are not written, but the index still
                                    // moves on, so they leave null holes. ["Ann", "", "Bo"]
                                    // becomes ["Ann", null, "Bo"].
                                    sChildren[iCount] = sChild;
                                }
                            }
                            catch (Exception e)
                            {
                                string sErr = string.Format("Value: {0}", e);
                                LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error transfering child");
                            }

                            iCount += 1;
                        }
                        try
                        {
                            // The check is on the array's length, not on how many entries were
                            // filled. A list made only of empty names still assigns an array that
                            // holds only nulls, while an empty or null list assigns nothing.
                            if (sChildren.Length > 0)
                            {
                                mapiPersonalPropertySet.Children = sChildren;
                            }
                        }
                        catch (Exception e)
                        {
                            string sErr = string.Format("Value: {0}", e);
                            LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting Children");
                        }

                        try
                        {
                            if (contact.SpouseName != null)
                            {
                                if (contact.SpouseName.Length > 0)
                                {
                                    mapiPersonalPropertySet.SpouseName = contact.SpouseName;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            string sErr = string.Format("Value: {0}", e);
                            LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting SpouseName");
                        }

                        try
                        {
                            if (contact.BusinessHomePage != null)
                            {
                                if (contact.BusinessHomePage.Length > 0)
                                {
                                    mapiPersonalPropertySet.BusinessHomePage = contact.BusinessHomePage;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            string sErr = string.Format("Value: {0}", e);
                            LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting BusinessHomePage");
                        }

                        // All instant messaging addresses are joined into one semicolon-separated
                        // string, because the personal set takes a single InstantMessagingAddress
                        // value.
                        string sInstantMesagingAddress = string.Empty;
                        {

                            iCount = 0;

                            foreach (string sImAddress in contact.ImAddresses ?? new System.Collections.Generic.List<string>())
                            {
                                try
                                {
                                    if ((sImAddress != null) && sImAddress.Length > 0)
                                    {
                                        // iCount is 0 only for the first entry in the list, not
                                        // for the first non-empty one. ["a", "b"] gives "a;b", but
                                        // ["", "a"] takes the else branch for "a" and gives ";a".
                                        if (iCount == 0)
                                        {
                                            sInstantMesagingAddress = sImAddress;
                                        }
                                        else
                                        {
                                            sInstantMesagingAddress = sInstantMesagingAddress + ";" + sImAddress;
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    string sErr = string.Format("Value: {0}", e);
                                    LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting ImAddresses");
                                }

                                iCount += 1;
                            }

                            try
                            {
                                // The property is set only when at least one address was
                                // collected, so with no usable addresses it keeps its default.
                                if (sInstantMesagingAddress.Length > 0)
                                {
                                    mapiPersonalPropertySet.InstantMessagingAddress = sInstantMesagingAddress;
                                }
                            }
                            catch (Exception e)
                            {
                                string sErr = string.Format("Value: {0}", e);
                                LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting InstantMessagingAddress");
                            }

                            try
                            {
                                // Unlike the other fields, the notes are copied with no presence
                                // check, so a null or empty PersonalNotes is assigned as it is.
                                mapiPersonalPropertySet.Notes = contact.PersonalNotes;
                            }
                            catch (Exception e)
                            {
                                string sErr = string.Format("Value: {0}", e);
                                LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting Notes");
                            }

                            try
                            {
                                // Attaches the personal set after children, spouse name, home
                                // page, instant messaging and notes have all been filled,
                                // replacing any earlier PersonalInfo value.
                                mapiContact.PersonalInfo = mapiPersonalPropertySet;
                            }
                            catch (Exception e)
                            {
                                string sErr = string.Format("Value: {0}", e);
                                LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting PersonalInfo");
                            }

                            {
                                // Categories are built the same way as children: sized to the full
                                // count, with null or empty names left as null entries at their
                                // own index.
                                string[] sCategories = new string[contact.Categories?.Count ?? 0];

                                iCount = 0;

                                // The empty-list fallback lets a null Categories collection skip
                                // the loop, which leaves a zero-length array, and the assignment
                                // below is then skipped.
                                foreach (string sCategory in contact.Categories ?? new System.Collections.Generic.List<string>())
                                {
                                    try
                                    {
                                        if ((sCategory != null) && sCategory.Length > 0)
                                        {
                                            sCategories[iCount] = sCategory;
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        string sErr = string.Format("Value: {0}", e);
                                        LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error transfering categories");
                                    }

                                    iCount += 1;
                                }

                                try
                                {
                                    if (sCategories.Length > 0)
                                    {
                                        // Categories are set directly on the contact rather than
                                        // through the personal set, even though this block is
                                        // nested inside the personal-info code.
                                        mapiContact.Categories = sCategories;
                                    }
                                }
                                catch (Exception e)
                                {
                                    string sErr = string.Format("Value: {0}", e);
                                    LogDll.WriteErrorLog("CreateMapiContactFromGraph Error: " + sErr + " - Error setting MapiContact.Categories");
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
