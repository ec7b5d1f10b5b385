/*
 * Creates a Redemption contact in a PST folder from a ContactItem and saves it, and checks a
 * Mail's attachments for an embedded message. SaveContactToPST finds or creates the folder by
 * path, adds a new RDOContactItem and fills its properties through ContactItemToRDOCont. It then
 * writes each attachment to an "Attach" directory beside the PST file, so it can be added by file
 * path as a picture or an attachment. The contact is saved only if the property copy succeeded,
 * and the "Attach" directory is removed afterwards. Errors are logged through m_objLogFile and
 * reported as a false return instead of being thrown.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;


namespace PSTWriter
{
    public partial class RedemptionWriter : PSTWriter
    {
        /// <summary>
        /// Returns true only when ContactItemToRDOCont succeeded and Save completed without
        /// throwing. A null folder, a non-contact item or any uncaught error gives false. A failed
        /// attachment is logged and skipped and does not change the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool SaveContactToPST(TORTEZA.SysMessagingItems.GenericMessageItem p_messageItem, string FolderPath)
        {
            const string FUNC_NAME = "SaveContactToPST";
            Redemption.RDOFolder objFolder = null;
            TORTEZA.SysMessagingItems.ContactItem msgItem = null;
            Redemption.RDOContactItem objContact = null;
            bool contactSaved = false;
            try
            {
                //Redemption folder is created differently from the CDO Folder. So should create according to that.
                objFolder = CreateFolderIfNotPresent(FolderPath);
                // When CreateFolderIfNotPresent returns null, no item is added, the cleanup below
                // is skipped and contactSaved stays false.
                if (objFolder != null)
                {
                    // An item that is not a ContactItem throws InvalidCastException here, which
                    // the outer catch logs before returning false. By then the folder may already
                    // have been created, but no item has been added to it.
                    msgItem = (TORTEZA.SysMessagingItems.ContactItem)p_messageItem; // its compulsory to type-cast the p_messageItem 
                    // The new item sits in the folder's Items collection; it is persisted only by
                    // the Save call further down.
                    objContact = (Redemption.RDOContactItem)objFolder.Items.Add(Redemption.rdoItemType.olContactItem);

                    try
                    {
                        // The result decides whether Save runs later. Attachments are still
                        // written and added even when the copy failed.
                        contactSaved = ContactItemToRDOCont(msgItem, ref objContact);

                        if (msgItem.Attachments!=null && msgItem.Attachments.Count > 0)
                        {
                            // The loop index also serves as the position argument of
                            // Attachments.Add below.
                            int i = 0;
                            for (i = 0; i < msgItem.Attachments.Count; i++)
                            {
                                try
                                {
                                    TORTEZA.SysMessagingItems.Attachment objAttachment = msgItem.Attachments[i];

                                    // Attachments go to disk first because AddPicture and
                                    // Attachments.Add both take a file path. The staging folder is
                                    // "Attach" in the directory that holds the PST file, and it is
                                    // created on demand.
                                    string outDir = Path.GetDirectoryName(m_pstFileName);
                                    outDir = outDir + Path.DirectorySeparatorChar + "Attach";

                                    if (!Directory.Exists(outDir))
                                    {
                                        Directory.CreateDirectory(outDir);
                                    }

                                    // Only the file-name part of FileName is kept, so every file
                                    // is written directly into Attach; for example "docs\a.pdf"
                                    // becomes Attach\a.pdf. A later attachment with the same name
                                    // overwrites the file, but the earlier one has already been
                                    // added by then.
                                    outDir = outDir + Path.DirectorySeparatorChar + Path.GetFileName(objAttachment.FileName);


                                    byte[] attachArray = objAttachment.AsArray;
                                    // If the bytes cannot be written, the error is logged and
                                    // continue moves on to the next attachment. That attachment
                                    // then becomes neither a picture nor an attachment of the
                                    // contact.
                                    try
                                    {
                                        File.WriteAllBytes(outDir, attachArray);
                                    }
                                    catch (Exception ex)
                                    {
                                        m_objLogFile.LogError(CLASS_NAME, FUNC_NAME, "Exception in write bytes", ex);
                                        continue;
                                    }

                                    // An attachment flagged as the contact photo becomes the
                                    // contact's picture. Every other attachment is attached by
                                    // value, with the original FileName as its display name.
                                    if (objAttachment.AttachmentContactPhoto)
                                    {
                                        objContact.AddPicture(outDir);
                                    }
                                    else
                                    {
                                        objContact.Attachments.Add(outDir, Redemption.rdoAttachmentType.olByValue, i, objAttachment.FileName);
                                    }

                                    objAttachment = null;
                                }
                                catch (Exception ex)
                                {
                                    // Any other failure while reading or adding this attachment is
                                    // logged, and the loop continues with the next one;
                                    // contactSaved is left as it was.
                                    m_objLogFile.LogError(CLASS_NAME, FUNC_NAME, "While adding attachment :: " + ex);
                                }
                            }
                        }

                        // The collection is requested after all attachments are processed and
                        // before the contact is saved.
                        UtilityCommon.InvokeGC();

                        // When the property copy failed, Save is not called and the added item is
                        // left unsaved.
                        if (contactSaved)
                        {
                            objContact.Save();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception in the copy, attachment or save steps clears contactSaved,
                        // so the caller sees a failure; the directory cleanup below still runs.
                        m_objLogFile.LogError(CLASS_NAME, FUNC_NAME," Exception :" + ex);
                        contactSaved = false;
                    }
                   
                    #region delete_attachment

                    // The Attach directory is deleted recursively after each contact, whether or
                    // not the save succeeded, so staged files do not carry over to the next call.
                    // If the delete throws, the outer catch returns false even though the contact
                    // may already have been saved.
                    string outDir1 = Path.GetDirectoryName(m_pstFileName);
                    outDir1 = outDir1 + Path.DirectorySeparatorChar + "Attach";
                    if (Directory.Exists(outDir1))
                    {
                        //If the directory exists, delete it:
                        Directory.Delete(outDir1, true);
                    }
                    #endregion delete_attachment
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, FUNC_NAME," Exception :" + ex);
                return false;
            }
            finally
            {
                objFolder = null;
                msgItem = null;
                objContact = null;
                p_messageItem = null;
            }
            return contactSaved;
        }

        /// <summary>
        /// Copies the properties of a ContactItem onto Redemption's RDOContactItem
        /// </summary>
        /// <param name="msgItem">Contact holding the source data</param>
        /// <param name="objContact">RDOContactItem that needs to be filled in</param>
        /// <returns>True if operation successful</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool ContactItemToRDOCont(TORTEZA.SysMessagingItems.ContactItem msgItem, ref Redemption.RDOContactItem objContact)
        {
            // Properties are copied one by one in a single try. The first setter that throws stops
            // the rest of the copy and returns false, except Categories, whose failure is logged
            // and skipped.
            const string FUNC_NAME = "ContactItemToRDOCont";
            try
            {
                objContact.AlternateRecipientAllowed = msgItem.AlternateRecipientAllowed;

                // DateTime.MinValue and DateTime.MaxValue both count as "not set", and the
                // property is then left untouched. The same check guards Birthday,
                // DeferredDeliveryTime, ExpiryTime, FlagDueBy, ReceivedTime, ReminderTime and
                // SentOn.
                if (msgItem.Anniversary != DateTime.MinValue && msgItem.Anniversary != DateTime.MaxValue)
                {
                    objContact.Anniversary = msgItem.Anniversary;
                }

                objContact.AssistantName = msgItem.AssistantName;
                objContact.AssistantTelephoneNumber = msgItem.AssistantTelephoneNumber;
                objContact.AutoForwarded = msgItem.AutoForwarded;
                objContact.BCC = msgItem.BCC;
                objContact.BillingInformation = msgItem.BillingInformation;

                if (msgItem.Birthday != DateTime.MinValue && msgItem.Birthday != DateTime.MaxValue)
                {
                    objContact.Birthday = msgItem.Birthday;
                }

                // A null or empty Body leaves the contact's body as it is instead of writing an
                // empty string.
                if (!string.IsNullOrEmpty(msgItem.Body))
                {
                    objContact.Body = msgItem.Body;
                }

                objContact.BodyFormat = msgItem.BodyFormat;
                objContact.Business2TelephoneNumber = msgItem.Business2TelephoneNumber;
                objContact.BusinessAddress = msgItem.BusinessAddress;
                objContact.BusinessAddressCity = msgItem.BusinessAddressCity;
                objContact.BusinessAddressCountry = msgItem.BusinessAddressCountry;
                objContact.BusinessAddressPostalCode = msgItem.BusinessAddressPostalCode;
                objContact.BusinessAddressPostOfficeBox = msgItem.BusinessAddressPostOfficeBox;
                objContact.BusinessAddressState = msgItem.BusinessAddressState;
                objContact.BusinessAddressStreet = msgItem.BusinessAddressStreet;
                objContact.BusinessFaxNumber = msgItem.BusinessFaxNumber;
                objContact.BusinessHomePage = msgItem.BusinessHomePage;
                objContact.BusinessTelephoneNumber = msgItem.BusinessTelephoneNumber;
                objContact.CallbackTelephoneNumber = msgItem.CallbackTelephoneNumber;
                objContact.CarTelephoneNumber = msgItem.CarTelephoneNumber;
                // Categories has its own try, so a failure here is logged and the remaining
                // properties are still copied.
                try
                {
                    objContact.Categories = msgItem.Categories;
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError(CLASS_NAME, FUNC_NAME, "error in setting categories", ex);
                }
                objContact.CC = msgItem.CC;
                objContact.Children = msgItem.Children;
                objContact.Companies = msgItem.Companies;
                objContact.CompanyMainTelephoneNumber = msgItem.CompanyMainTelephoneNumber;
                objContact.CompanyName = msgItem.CompanyName;
                objContact.ComputerNetworkName = msgItem.ComputerNetworkName;
                objContact.ContactAccount = msgItem.ContactAccount;
                objContact.ConversationTopic = msgItem.ConversationTopic;
                objContact.CustomerID = msgItem.CustomerID;

                if (msgItem.DeferredDeliveryTime != System.DateTime.MaxValue && msgItem.DeferredDeliveryTime != System.DateTime.MinValue)
                {
                    objContact.DeferredDeliveryTime = msgItem.DeferredDeliveryTime;
                }
                objContact.DeleteAfterSubmit = msgItem.DeleteAfterSubmit;
                objContact.Department = msgItem.Department;
                objContact.DownloadPictures = msgItem.DownloadPictures;
                objContact.Email1Address = msgItem.Email1Address;
                objContact.Email2Address = msgItem.Email2Address;
                objContact.Email3Address = msgItem.Email3Address;
                if (msgItem.ExpiryTime != System.DateTime.MaxValue && msgItem.ExpiryTime != System.DateTime.MinValue)
                {
                    objContact.ExpiryTime = msgItem.ExpiryTime;
                }

                objContact.FileAs = msgItem.FileAs;
                // The enum is converted by its numeric value, with no range check, so the source
                // numbering must match rdoFileUnderId. Gender and SelectedMailingAddress are
                // converted the same way.
                objContact.FileUnderId = (Redemption.rdoFileUnderId)msgItem.FileUnderId;
                objContact.FirstName = msgItem.FirstName;

                if (msgItem.FlagDueBy != System.DateTime.MinValue && msgItem.FlagDueBy != System.DateTime.MaxValue)
                {
                    objContact.FlagDueBy = msgItem.FlagDueBy;
                }

                objContact.FlagIcon = msgItem.FlagIcon;
                objContact.FlagRequest = msgItem.FlagRequest;
                objContact.FTPSite = msgItem.FTPSite;
                objContact.FullName = msgItem.FullName;
                objContact.Gender = (Redemption.rdoGender)msgItem.Gender;
                objContact.GovernmentIDNumber = msgItem.GovernmentIDNumber;
                objContact.HidePaperClip = msgItem.HidePaperClip;
                objContact.Hobby = msgItem.Hobby;
                objContact.Home2TelephoneNumber = msgItem.Home2TelephoneNumber;
                objContact.HomeAddress = msgItem.HomeAddress;
                objContact.HomeAddressCity = msgItem.HomeAddressCity;
                objContact.HomeAddressCountry = msgItem.HomeAddressCountry;
                objContact.HomeAddressPostalCode = msgItem.HomeAddressPostalCode;
                objContact.HomeAddressPostOfficeBox = msgItem.HomeAddressPostOfficeBox;
                objContact.HomeAddressState = msgItem.HomeAddressState;
                objContact.HomeAddressStreet = msgItem.HomeAddressStreet;
                objContact.HomeFaxNumber = msgItem.HomeFaxNumber;
                objContact.HomeTelephoneNumber = msgItem.HomeTelephoneNumber;

                // HTMLBody is written only when non-empty; when it is, it comes after Body in this
                // sequence.
                if (!string.IsNullOrEmpty(msgItem.HTMLBody))
                {
                    objContact.HTMLBody = msgItem.HTMLBody;
                }
                // RTFBody is used only when Body is exactly null. An empty-string Body also blocks
                // it: with Body "" and a non-empty RTFBody, neither Body nor RTFBody is set.
                if ((!string.IsNullOrEmpty(msgItem.RTFBody)) && (msgItem.Body == null))
                {
                    objContact.RTFBody = msgItem.RTFBody;
                }

                objContact.IMAddress = msgItem.IMAddress;
                // Importance is copied only when it is 2 or less; larger values leave the
                // contact's default in place.
                if (msgItem.Importance <= 2)
                {
                    objContact.Importance = msgItem.Importance;
                }
                objContact.Initials = msgItem.Initials;
                objContact.InternetCodepage = msgItem.InternetCodepage;
                objContact.InternetFreeBusyAddress = msgItem.InternetFreeBusyAddress;
                objContact.ISDNNumber = msgItem.ISDNNumber;
                objContact.JobTitle = msgItem.JobTitle;
                objContact.Journal = msgItem.Journal;
                objContact.Language = msgItem.Language;
                objContact.LastName = msgItem.LastName;
                objContact.MailingAddress = msgItem.MailingAddress;
                objContact.MailingAddressCity = msgItem.MailingAddressCity;
                objContact.MailingAddressCountry = msgItem.MailingAddressCountry;
                objContact.MailingAddressPostalCode = msgItem.MailingAddressPostalCode;
                objContact.MailingAddressPostOfficeBox = msgItem.MailingAddressPostOfficeBox;
                objContact.MailingAddressState = msgItem.MailingAddressState;
                objContact.MailingAddressStreet = msgItem.MailingAddressStreet;
                objContact.ManagerName = msgItem.ManagerName;
                // MessageClass is always set to "IPM.Contact", whatever the source item carries.
                objContact.MessageClass = "IPM.Contact";
                objContact.MiddleName = msgItem.MiddleName;
                objContact.Mileage = msgItem.Mileage;
                objContact.MobileTelephoneNumber = msgItem.MobileTelephoneNumber;
                objContact.NetMeetingAlias = msgItem.NetMeetingAlias;
                objContact.NetMeetingServer = msgItem.NetMeetingServer;
                objContact.NickName = msgItem.NickName;
                objContact.NoAging = msgItem.NoAging;
                objContact.OfficeLocation = msgItem.OfficeLocation;
                objContact.OrganizationalIDNumber = msgItem.OrganizationalIDNumber;
                objContact.OriginatorDeliveryReportRequested = msgItem.OriginatorDeliveryReportRequested;
                objContact.OtherAddress = msgItem.OtherAddress;
                objContact.OtherAddressCity = msgItem.OtherAddressCity;
                objContact.OtherAddressCountry = msgItem.OtherAddressCountry;
                objContact.OtherAddressPostalCode = msgItem.OtherAddressPostalCode;
                objContact.OtherAddressPostOfficeBox = msgItem.OtherAddressPostOfficeBox;
                objContact.OtherAddressState = msgItem.OtherAddressState;
                objContact.OtherAddressStreet = msgItem.OtherAddressStreet;
                objContact.OtherFaxNumber = msgItem.OtherFaxNumber;
                objContact.OtherTelephoneNumber = msgItem.OtherTelephoneNumber;
                objContact.PagerNumber = msgItem.PagerNumber;
                objContact.PersonalHomePage = msgItem.PersonalHomePage;
                objContact.PrimaryTelephoneNumber = msgItem.PrimaryTelephoneNumber;
                objContact.Profession = msgItem.Profession;
                objContact.RadioTelephoneNumber = msgItem.RadioTelephoneNumber;
                objContact.ReadReceiptRequested = msgItem.ReadReceiptRequested;
                objContact.ReceivedByEntryID = msgItem.ReceivedByEntryID;
                objContact.ReceivedByName = msgItem.ReceivedByName;
                objContact.ReceivedOnBehalfOfEntryID = msgItem.ReceivedOnBehalfOfEntryID;
                objContact.ReceivedOnBehalfOfName = msgItem.ReceivedOnBehalfOfName;

                if (msgItem.ReceivedTime != System.DateTime.MinValue && msgItem.ReceivedTime != System.DateTime.MaxValue)
                {
                    objContact.ReceivedTime = msgItem.ReceivedTime;
                }

                objContact.RecipientReassignmentProhibited = msgItem.RecipientReassignmentProhibited;

                objContact.ReferredBy = msgItem.ReferredBy;
                // Reminder properties are copied only when ReminderSet is true. Otherwise all of
                // them, ReminderSet included, keep the new item's defaults.
                if (msgItem.ReminderSet)
                {
                    objContact.ReminderOverrideDefault = msgItem.ReminderOverrideDefault;
                    objContact.ReminderPlaySound = msgItem.ReminderPlaySound;
                    objContact.ReminderSet = msgItem.ReminderSet;
                    objContact.ReminderSoundFile = msgItem.ReminderSoundFile;
                    if (msgItem.ReminderTime != System.DateTime.MaxValue && msgItem.ReminderTime != System.DateTime.MinValue)
                    {
                        objContact.ReminderTime = msgItem.ReminderTime;
                    }
                }

                objContact.SelectedMailingAddress = (Redemption.rdoMailingAddress)(msgItem.SelectedMailingAddress);
                objContact.SenderEmailAddress = msgItem.SenderEmailAddress;
                objContact.SenderEmailType = msgItem.SenderEmailType;
                objContact.SenderEntryID = msgItem.SenderEntryID;
                objContact.SenderName = msgItem.SenderName;
                objContact.Sensitivity = msgItem.Sensitivity;
                objContact.Sent = msgItem.Sent;
                if (msgItem.SentOn != System.DateTime.MaxValue && msgItem.SentOn != System.DateTime.MinValue)
                {
                    objContact.SentOn = msgItem.SentOn;
                }

                objContact.SentOnBehalfOfEmailAddress = msgItem.SentOnBehalfOfEmailAddress;
                objContact.SentOnBehalfOfEmailType = msgItem.SentOnBehalfOfEmailType;
                objContact.SentOnBehalfOfEntryID = msgItem.SentOnBehalfOfEntryID;
                objContact.SentOnBehalfOfName = msgItem.SentOnBehalfOfName;
                objContact.Spouse = msgItem.Spouse;
                objContact.Subject = msgItem.Subject;
                objContact.Suffix = msgItem.Suffix;
                objContact.TelexNumber = msgItem.TelexNumber;
                objContact.Title = msgItem.Title;
                objContact.To = msgItem.To;
                objContact.TTYTDDTelephoneNumber = msgItem.TTYTDDTelephoneNumber;
                objContact.UnRead = msgItem.UnRead;
                objContact.User1 = msgItem.User1;
                objContact.User2 = msgItem.User2;
                objContact.User3 = msgItem.User3;
                objContact.User4 = msgItem.User4;
                objContact.UserCertificate = msgItem.UserCertificate;
         
                objContact.VotingOptions = msgItem.VotingOptions;
                objContact.VotingResponse = msgItem.VotingResponse;
                objContact.WebPage = msgItem.WebPage;
                objContact.YomiCompanyName = msgItem.YomiCompanyName;
                objContact.YomiFirstName = msgItem.YomiFirstName;
                objContact.YomiLastName = msgItem.YomiLastName;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, FUNC_NAME, " Exception :" + ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true at the first attachment that is flagged embedded and has a non-null
        /// EmbeddedMessage. A null mail, a null attachment list or an empty one gives false, and so
        /// does an error thrown outside the loop.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IsEmbeddedItemsPresent(TORTEZA.SysMessagingItems.Mail p_objMail)
        {
            bool embedItemHere = false;
            const string FUNC_NAME = "IsOtherEmbeddedItemsPresent";
            try
            {
                // These checks make sure Attachments.Count below is read only on a non-null list
                // that has at least one entry.
                if (p_objMail == null || p_objMail.Attachments == null || p_objMail.Attachments.Count == 0)
                {
                    return embedItemHere;
                }

                int attachCount = p_objMail.Attachments.Count;

                for (short i = 0; i < attachCount; i++)
                {
                    try
                    {
                        TORTEZA.SysMessagingItems.Attachment objAttachment = p_objMail.Attachments[i];
                        // An attachment flagged embedded whose EmbeddedMessage is null does not
                        // count, and the search goes on.
                        if (objAttachment.IsEmbeded)
                        {
                            TORTEZA.SysMessagingItems.GenericMessageItem objEmbedItem = objAttachment.EmbeddedMessage;
                            if (objEmbedItem != null)
                            {
                                embedItemHere = true;
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An error on one attachment is logged and the loop moves on, so the
                        // remaining attachments can still produce true.
                        m_objLogFile.LogInformation("In loop");
                        m_objLogFile.LogError(CLASS_NAME, FUNC_NAME, ex);
                    }
                }
            }
            catch (Exception ex1)
            {
                m_objLogFile.LogError(CLASS_NAME, FUNC_NAME, ex1);
            }
            return embedItemHere;
        }
    }
}
