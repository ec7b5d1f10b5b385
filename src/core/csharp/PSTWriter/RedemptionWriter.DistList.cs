/*
 * Copies a distribution-list record from the program's own DistListItem into a Redemption
 * RDODistListItem for a PST store, with two variants of the same property mapping.
 * DistListItemToRDODistLst fills an RDODistListItem the caller already holds and does not save it.
 * For each attachment it stages a disk file, adds that file, saves the attachment and then deletes
 * the file. SaveDistListToPST creates a new distribution-list item in the folder named by the
 * path, adds attachments straight from their byte arrays, copies the same fields, saves the item
 * and releases its COM object. Both methods skip empty strings, false flags, out-of-range numbers
 * and a shared sentinel date, so those target properties keep whatever value the Redemption item
 * already has.
 */
using TORTEZA.SysMessagingItems;
using Redemption;
using RedemptionCommon;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PSTWriter
{
    public partial class RedemptionWriter : PSTWriter
    {
        #region "Create PST record for Distribution List Item"

        /// <summary>
        /// Convert data from DistListItem to Redemption's RDODistListItem
        /// </summary>
        /// <param name="distListItem">
        /// Object of class DistListItem holding the source data
        /// </param>
        /// <param name="rdoDistLstObj">
        /// Object of RDODistListItem that needs to be filled in
        /// </param>
        /// <returns>
        /// True if operation successful
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DistListItemToRDODistLst(DistListItem distListItem, ref RDODistListItem rdoDistLstObj)
        {
            // A null source or target returns false before anything is touched or logged.
            if (distListItem == null || rdoDistLstObj == null)
            {
                return false;
            }

            // Any exception escaping the mapping below is logged and turns into false. Properties
            // already assigned to the target before the failure stay assigned, because nothing
            // here undoes them.
            try
            {
                // Only a positive value is copied; zero or a negative value leaves the target's
                // own value in place.
                if (distListItem._Reserved4 > 0)
                {
                    rdoDistLstObj._Reserved4 = distListItem._Reserved4;
                }

                // Boolean properties here are only ever set to true. A false source value leaves
                // the target as it was rather than clearing it.
                if (distListItem.AlternateRecipientAllowed == true)
                {
                    rdoDistLstObj.AlternateRecipientAllowed = distListItem.AlternateRecipientAllowed;
                }

                // A null or empty attachment collection skips attachment handling entirely.
                if (distListItem.Attachments != null && distListItem.Attachments.Count > 0)
                {
                    // Both locals are declared outside the loop so that each iteration's finally
                    // block can release and delete whatever that iteration produced.
                    string strSaveToFile = string.Empty;
                    RDOAttachment rdoObj = null;

                    /* Save attached files if any to disk, as Redemption does not support
                     * creating attachment from memory
                     */
                    foreach (Attachment attach in distListItem.Attachments)
                    {
                        try
                        {
                            // SaveAttachToFile returns the path of the file holding this
                            // attachment's content. The same variable is passed in on every
                            // iteration, and the finally block below deletes the file once the
                            // attachment has been added.
                            strSaveToFile = SaveAttachToFile(strSaveToFile, attach);
                            // The file is added by value at the attachment's own position and
                            // under its file name, so the content is copied into the item and the
                            // disk file is not needed afterwards.
                            rdoObj = rdoDistLstObj.Attachments.Add(strSaveToFile, rdoAttachmentType.olByValue, attach.Position, attach.FileName);
                            if (attach.AttachmentContactPhoto == true)
                            {
                                // The contact-photo property is written only when the source flag
                                // is true.
                                rdoObj.Fields[Names.PR_ATTACHMENT_CONTACTPHOTO] = attach.AttachmentContactPhoto;
                            }
                            // The link ID is written only for contact-photo attachments, and only
                            // when it is zero or more; a negative ID is skipped.
                            if (attach.AttachmentContactPhoto && attach.AttachmentLinkID >= 0)
                            {
                                rdoObj.Fields[Names.PR_ATTACHMENT_LINKID] = attach.AttachmentLinkID;
                            }
							// A non-empty content ID is always stored. The attachment is also
							// hidden when the HTML body contains that ID as a substring, e.g. a
							// body containing "cid:img1" hides the attachment whose ID is "img1".
							if (String.IsNullOrEmpty(attach.ContentID) == false)
							{
								rdoObj.Fields[Names.PR_ATTACH_CONTENT_ID] = attach.ContentID;
                                if (distListItem.HTMLBody != null && distListItem.HTMLBody.IndexOf(attach.ContentID) != -1)
								{
								    rdoObj.Hidden = true;
								}
							}
                            // Each attachment is saved on its own, so attachments added before a
                            // failing one remain on the item.
                            rdoObj.Save();
                        }
                        catch (Exception ex)
                        {
                            // A failing attachment is logged with its message and stack trace and
                            // then skipped. The loop goes on to the next attachment, and the
                            // method can still return true.
                            m_objLogFile.LogInformation("In Attachement loop");
                            m_objLogFile.LogInformation(ex.Message);
                            m_objLogFile.LogInformation(ex.StackTrace);
                        }
                        finally
                        {
                            // The COM reference is released after every attachment, whether it
                            // succeeded or not. The variable is reset so that a later iteration
                            // cannot release the same object twice.
                            if (rdoObj != null)
                            {
                                if (Marshal.IsComObject(rdoObj)) Marshal.ReleaseComObject(rdoObj);
                                rdoObj = null;
                            }
                            // The staged file is deleted whether adding it succeeded or failed. An
                            // empty path or a file that is no longer there is skipped.
                            if (String.IsNullOrEmpty(strSaveToFile) == false && System.IO.File.Exists(strSaveToFile) == true)
                            {
                                System.IO.File.Delete(strSaveToFile);
                            }
                        }
                    }
                }

                // Same true-only rule as the other flags: a false source value leaves the target's
                // value as it was.
                if (distListItem.AutoForwarded == true)
                {
                    rdoDistLstObj.AutoForwarded = distListItem.AutoForwarded;
                }

                // Strings are copied only when non-null and non-empty, so an empty source string
                // never blanks a value already on the target.
                if (!string.IsNullOrEmpty(distListItem.BCC))
                {
                    rdoDistLstObj.BCC = distListItem.BCC;
                }

                if (!string.IsNullOrEmpty(distListItem.BillingInformation))
                {
                    rdoDistLstObj.BillingInformation = distListItem.BillingInformation;
                }

                if (!string.IsNullOrEmpty(distListItem.Body))
                {
                    rdoDistLstObj.Body = distListItem.Body;
                }

                // Only 1 to 3 pass this check; e.g. a source value of 0 or 4 leaves the target's
                // body format unchanged.
                if (distListItem.BodyFormat > 0 && distListItem.BodyFormat < 4)
                {
                    rdoDistLstObj.BodyFormat = distListItem.BodyFormat;
                }

                if (!string.IsNullOrEmpty(distListItem.Categories))
                {
                    rdoDistLstObj.Categories = distListItem.Categories;
                }

                if (!string.IsNullOrEmpty(distListItem.CC))
                {
                    rdoDistLstObj.CC = distListItem.CC;
                }

                // Only a positive checksum is copied.
                if (distListItem.CheckSum > 0)
                {
                    rdoDistLstObj.CheckSum = distListItem.CheckSum;
                }

                if (!string.IsNullOrEmpty(distListItem.Companies))
                {
                    rdoDistLstObj.Companies = distListItem.Companies;
                }

                if (!string.IsNullOrEmpty(distListItem.ConversationTopic))
                {
                    rdoDistLstObj.ConversationTopic = distListItem.ConversationTopic;
                }

                // A date equal to the sentinel parsed here means "not set" and is skipped. Any
                // other date is copied, including DateTime.MinValue.
                if (distListItem.DeferredDeliveryTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    rdoDistLstObj.DeferredDeliveryTime = distListItem.DeferredDeliveryTime;
                }

                if (distListItem.DeleteAfterSubmit == true)
                {
                    rdoDistLstObj.DeleteAfterSubmit = distListItem.DeleteAfterSubmit;
                }

                if (!string.IsNullOrEmpty(distListItem.DLName))
                {
                    rdoDistLstObj.DLName = distListItem.DLName;
                }

                if (distListItem.DownloadPictures == true)
                {
                    rdoDistLstObj.DownloadPictures = distListItem.DownloadPictures;
                }

                if (distListItem.ExpiryTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    rdoDistLstObj.ExpiryTime = distListItem.ExpiryTime;
                }

                if (distListItem.FlagDueBy != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    rdoDistLstObj.FlagDueBy = distListItem.FlagDueBy;
                }

                // The accepted range is 1 to 6 inclusive, so both 0 and 7 are skipped.
                if (distListItem.FlagIcon > 0 && distListItem.FlagIcon <= 6)
                {
                    rdoDistLstObj.FlagIcon = distListItem.FlagIcon;
                }

                if (!string.IsNullOrEmpty(distListItem.FlagRequest))
                {
                    rdoDistLstObj.FlagRequest = distListItem.FlagRequest;
                }

                // Any positive status is copied, with no upper bound, unlike the icon check above.
                if (distListItem.FlagStatus > 0)
                {
                    rdoDistLstObj.FlagStatus = distListItem.FlagStatus;
                }

                if (distListItem.HidePaperClip == true)
                {
                    rdoDistLstObj.HidePaperClip = distListItem.HidePaperClip;
                }

                if (!string.IsNullOrEmpty(distListItem.HTMLBody))
                {
                    rdoDistLstObj.HTMLBody = distListItem.HTMLBody;
                }

                // Unlike the checks above, 0 is accepted here, so the range is 0 to 2.
                if (distListItem.Importance >= 0 && distListItem.Importance <= 2)
                {
                    rdoDistLstObj.Importance = distListItem.Importance;
                }

                // Only positive code pages are copied.
                if (distListItem.InternetCodepage > 0)
                {
                    rdoDistLstObj.InternetCodepage = distListItem.InternetCodepage;
                }

                // A null member list is skipped. Otherwise each entry is added with its name,
                // address and type in list order, and nothing here filters out duplicates.
                if (distListItem.Members != null)
                {
                    foreach (DistListEntry entry in distListItem.Members)
                    {
                        rdoDistLstObj.AddMemberEx(entry.Name, entry.EmailID, entry.Type);
                    }
                }

                if (!string.IsNullOrEmpty(distListItem.MessageClass))
                {
                    rdoDistLstObj.MessageClass = distListItem.MessageClass;
                }

                if (!string.IsNullOrEmpty(distListItem.Mileage))
                {
                    rdoDistLstObj.Mileage = distListItem.Mileage;
                }

                if (distListItem.NoAging == true)
                {
                    rdoDistLstObj.NoAging = distListItem.NoAging;
                }

                if (distListItem.OriginatorDeliveryReportRequested == true)
                {
                    rdoDistLstObj.OriginatorDeliveryReportRequested = distListItem.OriginatorDeliveryReportRequested;
                }

                if (distListItem.ReadReceiptRequested == true)
                {
                    rdoDistLstObj.ReadReceiptRequested = distListItem.ReadReceiptRequested;
                }

                if (!string.IsNullOrEmpty(distListItem.ReceivedByName))
                {
                    rdoDistLstObj.ReceivedByName = distListItem.ReceivedByName;
                }

                if (!string.IsNullOrEmpty(distListItem.ReceivedOnBehalfOfEntryID))
                {
                    rdoDistLstObj.ReceivedOnBehalfOfEntryID = distListItem.ReceivedOnBehalfOfEntryID;
                }

                if (!string.IsNullOrEmpty(distListItem.ReceivedOnBehalfOfName))
                {
                    rdoDistLstObj.ReceivedOnBehalfOfName = distListItem.ReceivedOnBehalfOfName;
                }

                if (distListItem.ReceivedTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    rdoDistLstObj.ReceivedTime = distListItem.ReceivedTime;
                }

                if (distListItem.RecipientReassignmentProhibited == true)
                {
                    rdoDistLstObj.RecipientReassignmentProhibited = distListItem.RecipientReassignmentProhibited;
                }

                if (distListItem.ReminderOverrideDefault == true)
                {
                    rdoDistLstObj.ReminderOverrideDefault = distListItem.ReminderOverrideDefault;
                }

                if (distListItem.ReminderPlaySound == true)
                {
                    rdoDistLstObj.ReminderPlaySound = distListItem.ReminderPlaySound;
                }

                // Unlike the other flags, ReminderSet is written in both branches, so a false
                // source value does clear it on the target.
                if (distListItem.ReminderSet == true)
                {
                    rdoDistLstObj.ReminderSet = true;
                }
                else
                {
                    rdoDistLstObj.ReminderSet = false;
                }

                if (!string.IsNullOrEmpty(distListItem.ReminderSoundFile))
                {
                    rdoDistLstObj.ReminderSoundFile = distListItem.ReminderSoundFile;
                }

                if (distListItem.ReminderTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    rdoDistLstObj.ReminderTime = distListItem.ReminderTime;
                }

                if (!string.IsNullOrEmpty(distListItem.RTFBody))
                {
                    rdoDistLstObj.RTFBody = distListItem.RTFBody;
                }

                if (!string.IsNullOrEmpty(distListItem.SenderEmailAddress))
                {
                    rdoDistLstObj.SenderEmailAddress = distListItem.SenderEmailAddress;
                }

                if (!string.IsNullOrEmpty(distListItem.SenderEmailType))
                {
                    rdoDistLstObj.SenderEmailType = distListItem.SenderEmailType;
                }

                if (!string.IsNullOrEmpty(distListItem.SenderEntryID))
                {
                    rdoDistLstObj.SenderEntryID = distListItem.SenderEntryID;
                }

                if (!string.IsNullOrEmpty(distListItem.SenderName))
                {
                    rdoDistLstObj.SenderName = distListItem.SenderName;
                }

                // The range is 0 to 3, with 0 allowed.
                if (distListItem.Sensitivity >= 0 && distListItem.Sensitivity < 4)
                {
                    rdoDistLstObj.Sensitivity = distListItem.Sensitivity;
                }

                // Marks a mail as sent
                rdoDistLstObj.Sent = true;

                // SentOn follows the same sentinel rule as the other dates, while Sent above is
                // set to true regardless of it.
                if (distListItem.SentOn != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    rdoDistLstObj.SentOn = distListItem.SentOn;
                }

                if (!string.IsNullOrEmpty(distListItem.SentOnBehalfOfEmailAddress))
                {
                    rdoDistLstObj.SentOnBehalfOfEmailAddress = distListItem.SentOnBehalfOfEmailAddress;
                }

                if (!string.IsNullOrEmpty(distListItem.SentOnBehalfOfEmailType))
                {
                    rdoDistLstObj.SentOnBehalfOfEmailType = distListItem.SentOnBehalfOfEmailType;
                }

                if (!string.IsNullOrEmpty(distListItem.SentOnBehalfOfEntryID))
                {
                    rdoDistLstObj.SentOnBehalfOfEntryID = distListItem.SentOnBehalfOfEntryID;
                }

                if (!string.IsNullOrEmpty(distListItem.SentOnBehalfOfName))
                {
                    rdoDistLstObj.SentOnBehalfOfName = distListItem.SentOnBehalfOfName;
                }

                if (!string.IsNullOrEmpty(distListItem.Subject))
                {
                    rdoDistLstObj.Subject = distListItem.Subject;
                }

                if (!string.IsNullOrEmpty(distListItem.To))
                {
                    rdoDistLstObj.To = distListItem.To;
                }

                if (!string.IsNullOrEmpty(distListItem.VotingOptions))
                {
                    rdoDistLstObj.VotingOptions = distListItem.VotingOptions;
                }

                if (!string.IsNullOrEmpty(distListItem.VotingResponse))
                {
                    rdoDistLstObj.VotingResponse = distListItem.VotingResponse;
                }

                // The message flags are written unconditionally as a long, even when zero,
                // replacing whatever flags value the target held.
                rdoDistLstObj.Fields[Names.PR_MESSAGE_FLAGS] = (long)distListItem.Flags;

                // The contacts property is written under its own try, so a failure here never
                // reaches the outer catch and the method can still return true. That exception is
                // discarded without logging.
                try
                {
                    if (!string.IsNullOrEmpty(distListItem.Contacts))
                    {
                        // The value goes into a named property addressed by the schema string, and
                        // only when the source string is non-empty.
                        rdoDistLstObj.Fields["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/853A101F"] = distListItem.Contacts;
                    }
                }
                catch (Exception)
                {
					// Not causing effect to migration
                }
            }
            catch (Exception objException)
            {
                // The failure is logged with its message and stack trace, and the method returns
                // false. The caller's target is left partly filled and unsaved by this method.
                m_objLogFile.LogInformation(objException.Message);
                m_objLogFile.LogInformation(objException.StackTrace);
                return false;
            }

            // True does not mean the item was saved; this method never saves the RDODistListItem
            // itself, only its attachments.
            return true;
        }

        /// <summary>
        /// Create Distribution List Item in the PST folder
        /// </summary>
        /// <param name="p_DistListItem">
        /// Message item holding the distribution list data
        /// </param>
        /// <param name="p_strFolderPath">
        /// Folder where the distribution list should be stored in PST
        /// </param>
        /// <returns>
        /// True if operation successful
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SaveDistListToPST(GenericMessageItem p_DistListItem, string p_strFolderPath)
        {
            // A null item returns false without logging.
            if (p_DistListItem == null)
            {
                return false;
            }

            // The cast sits outside the try, so a GenericMessageItem of another type throws
            // InvalidCastException to the caller instead of returning false.
            DistListItem distListItem = (DistListItem)p_DistListItem;
            // Declared before the try so that the finally block can release the item even if
            // creating or mapping it fails.
            RDODistListItem rdoDistLstObj = null;
            RDOAttachment rdoObj = null;

            try
            {
                // The folder is found or created from the path, and a new distribution-list item
                // is added to its Items. The Save near the end is the only Save of this item in
                // the method, so a failure before that point skips it.
                rdoDistLstObj = (RDODistListItem)CreateFolderIfNotPresent(p_strFolderPath).Items.Add(rdoItemType.olDistListItem);

                // Same positive-only rule for _Reserved4 as in DistListItemToRDODistLst.
                if (distListItem._Reserved4 > 0)
                {
                    rdoDistLstObj._Reserved4 = distListItem._Reserved4;
                }

                if (distListItem.AlternateRecipientAllowed == true)
                {
                    rdoDistLstObj.AlternateRecipientAllowed = distListItem.AlternateRecipientAllowed;
                }

                // Unlike the other method, attachments are added from their in-memory byte arrays,
                // so no temporary file is written or deleted.
                if (distListItem.Attachments != null && distListItem.Attachments.Count > 0)
                {
                    foreach (Attachment attach in distListItem.Attachments)
                    {
                        // Each attachment has its own try, so one failure is logged and the loop
                        // continues with the next attachment.
                        try
                        {
                            /* CDO 1.2.1 to Redemption attachment mapping, same value as rdoAttachmentType.olByValue */
                            rdoObj = rdoDistLstObj.Attachments.Add(attach.AsArray, attach.Type, attach.Position, attach.DisplayName);

                            // The display name already passed to Add is set again here, only when
                            // non-empty.
                            if (!string.IsNullOrEmpty(attach.DisplayName))
                            {
                                rdoObj.DisplayName = attach.DisplayName;
                            }

                            if (!string.IsNullOrEmpty(attach.FileName))
                            {
                                rdoObj.FileName = attach.FileName;
                            }

                            // Hidden is only ever set to true. Here it follows the source flag
                            // rather than a content-ID match against the HTML body.
                            if (attach.Hidden == true)
                            {
                                rdoObj.Hidden = attach.Hidden;
                            }

                            if (!string.IsNullOrEmpty(attach.PathName))
                            {
                                rdoObj.PathName = attach.PathName;
                            }

                            // Position was already passed to Add; it is set again here only when
                            // it is positive.
                            if (attach.Position > 0)
                            {
                                rdoObj.Position = attach.Position;
                            }

                            // The content ID, contact-photo flag and link ID follow the same rules
                            // as in DistListItemToRDODistLst, without the hide-on-HTML-match step.
                            if (!string.IsNullOrEmpty(attach.ContentID))
                            {
                                rdoObj.Fields[Names.PR_ATTACH_CONTENT_ID] = attach.ContentID;
                            }

                            if (attach.AttachmentContactPhoto == true)
                            {
                                rdoObj.Fields[Names.PR_ATTACHMENT_CONTACTPHOTO] = attach.AttachmentContactPhoto;
                            }

                            if (attach.AttachmentContactPhoto && attach.AttachmentLinkID >= 0)
                            {
                                rdoObj.Fields[Names.PR_ATTACHMENT_LINKID] = attach.AttachmentLinkID;
                            }

                            // Each attachment is saved before moving on, so earlier attachments
                            // remain on the item even if a later one fails.
                            rdoObj.Save();
                        }
                        catch (Exception ex)
                        {
                            // An attachment failure is logged and does not change the method's
                            // return value.
                            m_objLogFile.LogInformation("In Attachment loop");
                            m_objLogFile.LogInformation(ex.Message);
                            m_objLogFile.LogInformation(ex.StackTrace);
                        }
                        finally
                        {
                            // The reference is released after each attachment and reset, so no
                            // reference carries into the next iteration.
                            if (rdoObj != null)
                            {
                                if (Marshal.IsComObject(rdoObj)) Marshal.ReleaseComObject(rdoObj);
                                rdoObj = null;
                            }
                        }
                    }
                }

                if (distListItem.AutoForwarded == true)
                {
                    rdoDistLstObj.AutoForwarded = distListItem.AutoForwarded;
                }

                if (!string.IsNullOrEmpty(distListItem.BCC))
                {
                    rdoDistLstObj.BCC = distListItem.BCC;
                }

                if (!string.IsNullOrEmpty(distListItem.BillingInformation))
                {
                    rdoDistLstObj.BillingInformation = distListItem.BillingInformation;
                }

                if (!string.IsNullOrEmpty(distListItem.Body))
                {
                    rdoDistLstObj.Body = distListItem.Body;
                }

                // The ranges match the other method: body format 1 to 3, flag icon 1 to 6,
                // importance 0 to 2 and sensitivity 0 to 3.
                if (distListItem.BodyFormat > 0 && distListItem.BodyFormat < 4)
                {
                    rdoDistLstObj.BodyFormat = distListItem.BodyFormat;
                }

                if (!string.IsNullOrEmpty(distListItem.Categories))
                {
                    rdoDistLstObj.Categories = distListItem.Categories;
                }

                if (!string.IsNullOrEmpty(distListItem.CC))
                {
                    rdoDistLstObj.CC = distListItem.CC;
                }

                if (distListItem.CheckSum > 0)
                {
                    rdoDistLstObj.CheckSum = distListItem.CheckSum;
                }

                if (!string.IsNullOrEmpty(distListItem.Companies))
                {
                    rdoDistLstObj.Companies = distListItem.Companies;
                }

                if (!string.IsNullOrEmpty(distListItem.ConversationTopic))
                {
                    rdoDistLstObj.ConversationTopic = distListItem.ConversationTopic;
                }

                // The same sentinel-date skip as in the other method applies to every date field
                // below.
                if (distListItem.DeferredDeliveryTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    rdoDistLstObj.DeferredDeliveryTime = distListItem.DeferredDeliveryTime;
                }

                if (distListItem.DeleteAfterSubmit == true)
                {
                    rdoDistLstObj.DeleteAfterSubmit = distListItem.DeleteAfterSubmit;
                }

                if (!string.IsNullOrEmpty(distListItem.DLName))
                {
                    rdoDistLstObj.DLName = distListItem.DLName;
                }

                if (distListItem.DownloadPictures == true)
                {
                    rdoDistLstObj.DownloadPictures = distListItem.DownloadPictures;
                }

                if (distListItem.ExpiryTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    rdoDistLstObj.ExpiryTime = distListItem.ExpiryTime;
                }

                if (distListItem.FlagDueBy != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    rdoDistLstObj.FlagDueBy = distListItem.FlagDueBy;
                }

                if (distListItem.FlagIcon > 0 && distListItem.FlagIcon <= 6)
                {
                    rdoDistLstObj.FlagIcon = distListItem.FlagIcon;
                }

                if (!string.IsNullOrEmpty(distListItem.FlagRequest))
                {
                    rdoDistLstObj.FlagRequest = distListItem.FlagRequest;
                }

                if (distListItem.FlagStatus > 0)
                {
                    rdoDistLstObj.FlagStatus = distListItem.FlagStatus;
                }

                if (distListItem.HidePaperClip == true)
                {
                    rdoDistLstObj.HidePaperClip = distListItem.HidePaperClip;
                }

                if (!string.IsNullOrEmpty(distListItem.HTMLBody))
                {
                    rdoDistLstObj.HTMLBody = distListItem.HTMLBody;
                }

                if (distListItem.Importance >= 0 && distListItem.Importance <= 2)
                {
                    rdoDistLstObj.Importance = distListItem.Importance;
                }

                if (distListItem.InternetCodepage > 0)
                {
                    rdoDistLstObj.InternetCodepage = distListItem.InternetCodepage;
                }

                // Members are added in list order with no duplicate check; a null list adds none.
                if (distListItem.Members != null)
                {
                    foreach (DistListEntry entry in distListItem.Members)
                    {
                        rdoDistLstObj.AddMemberEx(entry.Name, entry.EmailID, entry.Type);
                    }
                }

                if (!string.IsNullOrEmpty(distListItem.MessageClass))
                {
                    rdoDistLstObj.MessageClass = distListItem.MessageClass;
                }

                if (!string.IsNullOrEmpty(distListItem.Mileage))
                {
                    rdoDistLstObj.Mileage = distListItem.Mileage;
                }

                if (distListItem.NoAging == true)
                {
                    rdoDistLstObj.NoAging = distListItem.NoAging;
                }

                if (distListItem.OriginatorDeliveryReportRequested == true)
                {
                    rdoDistLstObj.OriginatorDeliveryReportRequested = distListItem.OriginatorDeliveryReportRequested;
                }

                if (distListItem.ReadReceiptRequested == true)
                {
                    rdoDistLstObj.ReadReceiptRequested = distListItem.ReadReceiptRequested;
                }

                if (!string.IsNullOrEmpty(distListItem.ReceivedByName))
                {
                    rdoDistLstObj.ReceivedByName = distListItem.ReceivedByName;
                }

                if (!string.IsNullOrEmpty(distListItem.ReceivedOnBehalfOfEntryID))
                {
                    rdoDistLstObj.ReceivedOnBehalfOfEntryID = distListItem.ReceivedOnBehalfOfEntryID;
                }

                if (!string.IsNullOrEmpty(distListItem.ReceivedOnBehalfOfName))
                {
                    rdoDistLstObj.ReceivedOnBehalfOfName = distListItem.ReceivedOnBehalfOfName;
                }

                if (distListItem.ReceivedTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    rdoDistLstObj.ReceivedTime = distListItem.ReceivedTime;
                }

                if (distListItem.RecipientReassignmentProhibited == true)
                {
                    rdoDistLstObj.RecipientReassignmentProhibited = distListItem.RecipientReassignmentProhibited;
                }

                if (distListItem.ReminderOverrideDefault == true)
                {
                    rdoDistLstObj.ReminderOverrideDefault = distListItem.ReminderOverrideDefault;
                }

                if (distListItem.ReminderPlaySound == true)
                {
                    rdoDistLstObj.ReminderPlaySound = distListItem.ReminderPlaySound;
                }

                // Written in both branches, so a false source value clears the reminder.
                if (distListItem.ReminderSet == true)
                {
                    rdoDistLstObj.ReminderSet = true;
                }
                else
                {
                    rdoDistLstObj.ReminderSet = false;
                }

                if (!string.IsNullOrEmpty(distListItem.ReminderSoundFile))
                {
                    rdoDistLstObj.ReminderSoundFile = distListItem.ReminderSoundFile;
                }

                if (distListItem.ReminderTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    rdoDistLstObj.ReminderTime = distListItem.ReminderTime;
                }

                if (!string.IsNullOrEmpty(distListItem.RTFBody))
                {
                    rdoDistLstObj.RTFBody = distListItem.RTFBody;
                }

                if (!string.IsNullOrEmpty(distListItem.SenderEmailAddress))
                {
                    rdoDistLstObj.SenderEmailAddress = distListItem.SenderEmailAddress;
                }

                if (!string.IsNullOrEmpty(distListItem.SenderEmailType))
                {
                    rdoDistLstObj.SenderEmailType = distListItem.SenderEmailType;
                }

                if (!string.IsNullOrEmpty(distListItem.SenderEntryID))
                {
                    rdoDistLstObj.SenderEntryID = distListItem.SenderEntryID;
                }

                if (!string.IsNullOrEmpty(distListItem.SenderName))
                {
                    rdoDistLstObj.SenderName = distListItem.SenderName;
                }

                if (distListItem.Sensitivity >= 0 && distListItem.Sensitivity < 4)
                {
                    rdoDistLstObj.Sensitivity = distListItem.Sensitivity;
                }

                // Marks a mail as sent
                rdoDistLstObj.Sent = true;

                // Sent is forced to true above, while SentOn is copied only when it is not the
                // sentinel date.
                if (distListItem.SentOn != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    rdoDistLstObj.SentOn = distListItem.SentOn;
                }

                if (!string.IsNullOrEmpty(distListItem.SentOnBehalfOfEmailAddress))
                {
                    rdoDistLstObj.SentOnBehalfOfEmailAddress = distListItem.SentOnBehalfOfEmailAddress;
                }

                if (!string.IsNullOrEmpty(distListItem.SentOnBehalfOfEmailType))
                {
                    rdoDistLstObj.SentOnBehalfOfEmailType = distListItem.SentOnBehalfOfEmailType;
                }

                if (!string.IsNullOrEmpty(distListItem.SentOnBehalfOfEntryID))
                {
                    rdoDistLstObj.SentOnBehalfOfEntryID = distListItem.SentOnBehalfOfEntryID;
                }

                if (!string.IsNullOrEmpty(distListItem.SentOnBehalfOfName))
                {
                    rdoDistLstObj.SentOnBehalfOfName = distListItem.SentOnBehalfOfName;
                }

                if (!string.IsNullOrEmpty(distListItem.Subject))
                {
                    rdoDistLstObj.Subject = distListItem.Subject;
                }

                if (!string.IsNullOrEmpty(distListItem.To))
                {
                    rdoDistLstObj.To = distListItem.To;
                }

                if (!string.IsNullOrEmpty(distListItem.VotingOptions))
                {
                    rdoDistLstObj.VotingOptions = distListItem.VotingOptions;
                }

                if (!string.IsNullOrEmpty(distListItem.VotingResponse))
                {
                    rdoDistLstObj.VotingResponse = distListItem.VotingResponse;
                }

                // Written unconditionally, including zero, as in the other method.
                rdoDistLstObj.Fields[Names.PR_MESSAGE_FLAGS] = (long)distListItem.Flags;

                // This has its own try, so a failure setting the contacts property is logged here
                // and the item is still saved below.
                try
                {
                    if (!string.IsNullOrEmpty(distListItem.Contacts))
                    {
                        rdoDistLstObj.Fields["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/853A101F"] = distListItem.Contacts;
                    }
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogInformation(ex.Message);
                    m_objLogFile.LogInformation(ex.StackTrace);
                }

                // This is the single Save of the item. An exception in any step above jumps past
                // it to the catch, so the item is not saved and the method returns false.
                rdoDistLstObj.Save();
            }
            catch (Exception ex)
            {
                // The failure is logged with its message and stack trace and the method returns
                // false. The finally block below still releases the item.
                m_objLogFile.LogInformation(ex.Message);
                m_objLogFile.LogInformation(ex.StackTrace);
                return false;
            }
            finally
            {
                // Runs on both success and failure. It releases the item's COM reference and
                // clears the local so the reference is not used again.
                if (rdoDistLstObj != null)
                {
                    if (Marshal.IsComObject(rdoDistLstObj)) Marshal.ReleaseComObject(rdoDistLstObj);
                    rdoDistLstObj = null;
                }
            }

            // True means the item was saved; any attachment or contacts-property errors along the
            // way were only logged.
            return true;
        }

        #endregion
    }
}
