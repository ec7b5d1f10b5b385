/*
 * Stores journal items in a PST through the Redemption library, first finding or creating the
 * chain of folders named by a backslash-separated path below m_RDOFolderDest. SaveJournalItemToPST
 * gets its target from CreateFolderIfNotPresent, adds an RDOJournalItem, fills it through
 * JournalItemToRDOJrnl, attaches each attachment from a file written for the moment into an
 * "Attach" directory beside the PST, and only then saves the item. CreateRDOFolder walks a path
 * the same way, but it picks the default-folder kind of the last segment from the folder's type.
 * Errors are logged through m_objLogFile and turned into null, false or empty results instead of
 * being rethrown. removeInvalidChar cleans the attachment file names, and getCharSet pulls a
 * charset name out of an HTML body.
 */
using System;
using System.IO;
using TORTEZA.SysMessagingItems;
using Redemption;
using System.Runtime.CompilerServices;
using Attachment = TORTEZA.SysMessagingItems.Attachment;

namespace PSTWriter
{
    public partial class RedemptionWriter : PSTWriter
    {
        #region FolderCreation
        /// <summary>
        /// This function creates if the folder if the folder is not present.
        /// </summary>
        /// <param name="p_strSourceFolderPath">Path to destination folder</param>
        /// <returns>Output RDOFolder</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private RDOFolder CreateFolderIfNotPresent(string p_strSourceFolderPath)
        {
            // TestFolder becomes the result: the folder from the full-path lookup, or the last
            // folder created or matched while walking the segments. It stays null when the path is
            // empty or the destination root is null.
            RDOFolder TestFolder = null;
            RDOFolder parentFolder = null;
            string[] strArr = null;
            string strItem = null;
            string strItemPrev = null;

            try
            {
                if (!String.IsNullOrEmpty(p_strSourceFolderPath))
                {
                    // The raw path is split before the escapes are decoded, so an encoded "%5C"
                    // inside a name stays part of its segment. For example, "\Archive\Jan" gives
                    // ["", "Archive", "Jan"], and the empty first part is skipped in the loop.
                    strArr = p_strSourceFolderPath.Split('\\');
                    // The walk starts at the destination root. If m_RDOFolderDest is null, no
                    // lookup happens and the method returns null.
                    parentFolder = m_RDOFolderDest;
                }

                if (!String.IsNullOrEmpty(p_strSourceFolderPath))
                {
                    if (parentFolder != null)
                    {
                        // The three escapes are decoded with "%25" last, so "%252F" becomes the
                        // literal "%2F" and not "/".
                        p_strSourceFolderPath = p_strSourceFolderPath.Replace("%2F", "/").Replace("%5C", "\\").Replace("%25", "%");
                        try
                        {
                            // A lookup of the whole decoded path comes first. When it finds the
                            // folder, the segment walk is skipped. A failed lookup is logged and
                            // treated like a miss.
                            TestFolder = m_RDOSessionForDest.GetFolderFromPath(p_strSourceFolderPath);
                        }
                        catch (System.Exception GetFolderExcep)
                        {
                            m_objLogFile.LogError(CLASS_NAME, "CreateFolderIfNotPresent", " GetFolderFromPath:" + GetFolderExcep);
                        }

                        if (TestFolder == null)
                        {
                            // Each segment is created under parentFolder, which moves one level
                            // deeper after each successful step.
                            for (int i = 0; i < strArr.Length; i++)
                            {
                                try
                                {
                                    //Empty path parts are skipped
                                    if (strArr[i].Length == 0)
                                    {
                                        continue;
                                    }

                                    // strItemPrev also acts as a flag. It stays null after a
                                    // successful Add and becomes non-null only when Add threw and
                                    // the search for an existing child ran.
                                    strItemPrev = null;
                                    strItem = strArr[i];

                                    try
                                    {

                                        // Every segment, the last one included, is added with the
                                        // Inbox default-folder kind. When Add throws, the catch
                                        // below looks for an existing child with the same name.
                                        TestFolder = parentFolder.Folders.Add(strItem, (int)rdoDefaultFolders.olFolderInbox);

                                    }
                                    catch (Exception Ex)
                                    {
                                        // The decoded segment is compared with each child through
                                        // CheckIfFolderMatches. A match moves parentFolder onto
                                        // that child right away. With no match, parentFolder stays
                                        // where it is and TestFolder keeps its earlier value, so
                                        // the next segment is added one level higher than the path
                                        // asks.
                                        strItemPrev = strArr[i].Replace("%2F", "/").Replace("%5C", "\\").Replace("%25", "%");
                                        foreach (RDOFolder Folder in parentFolder.Folders)
                                        {
                                            try
                                            {
                                                bool folderFound = CheckIfFolderMatches(Folder,strItemPrev);
                                                if (folderFound)
                                                {
                                                    parentFolder = Folder;
                                                    TestFolder = parentFolder;
                                                    break;
                                                }
                                            }
                                            catch (Exception InnerEx)
                                            {
                                                m_objLogFile.LogError(CLASS_NAME, "CreateFolderIfNotPresent", " iteratung folders:" + Ex);
                                            }
                                        }
                                    }

                                    // A newly added folder becomes the parent only when Add
                                    // succeeded, because the fallback branch has already set
                                    // parentFolder itself.
                                    if (strItemPrev == null)
                                        parentFolder = TestFolder;
                                }
                                catch (Exception exc)
                                {
                                    // A failure in one segment is logged, and the loop goes on
                                    // with the next segment under the same parent.
                                    m_objLogFile.LogError(CLASS_NAME, "CreateFolderIfNotPresent", exc);
                                }
                            }
                        }
                    }
                }
            }

            catch (Exception Ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "CreateFolderIfNotPresent", Ex);
            }

            // This can be an intermediate folder when later segments failed, so callers get the
            // deepest folder actually reached, not always the full path.
            return TestFolder;
        }

        /// <summary>
        /// This function checks if the Redemption Folder matches given folder string taking into account URL encoding.
        /// </summary>
        /// <param name="OutlookFolder">RDOFolder that needs validation, typically an item of RDOFolder's Folders property</param>
        /// <param name="FolderToCheck">String value to match against</param>
        /// <returns>True if the folder name matches</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckIfFolderMatches(RDOFolder OutlookFolder, string FolderToCheck)
        {
            string Value = null;
            bool result = false;
            try
            {
                // Matching is case-insensitive through ToLower on both sides. The stored name is
                // tried as is, then with %2F, %5C and %25 decoded. For example, a child named
                // "Q1%2F2" matches "q1/2".
                Value = OutlookFolder.Name;
                if (Value.ToLower() == FolderToCheck.ToLower())
                {
                    result = true;
                }
                else
                {
                    Value = Value.Replace("%2F", "/").Replace("%5C", "\\").Replace("%25", "%");
                    if (Value.ToLower() == FolderToCheck.ToLower())
                    {
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // A null folder name or a null FolderToCheck throws inside ToLower, and the method
                // then returns false after logging.
                m_objLogFile.LogError(CLASS_NAME, "CheckIfFolderMatches", ex);
            }
            return result;
        }

        /// <summary>
        /// Resolves p_Folder.m_folderPath below m_RDOFolderDest one segment at a time. Intermediate
        /// segments are added with no default-folder kind, and only the last gets a kind chosen
        /// from m_FolderType. When a segment can't be added, an existing child with the decoded
        /// name is reused. The method returns the deepest folder created or matched, or null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private RDOFolder CreateRDOFolder(Folder p_Folder) // This function Helps the recursive creation of the folders in the existing tree
        {
            string FTitle = "AddFolder";
            RDOFolder lAddedFolder = null;
            RDOFolder ToFolder = null;
            string[] ArrayOfFolders = null;
            string FolderPart = null;
            string PrevFolderPart = null;
            try
            {
                try
                {

                    // For a null or empty path, ArrayOfFolders stays null. The loop header then
                    // throws into the outer catch, which logs it, and the method returns null.
                    if (!string.IsNullOrEmpty(p_Folder.m_folderPath))
                    {
                        ArrayOfFolders = p_Folder.m_folderPath.Split('\\');
                        ToFolder = this.m_RDOFolderDest;
                    }
                    for (int i = 0; i < ArrayOfFolders.Length; i++)
                    {
                        try
                        {
                            if (ArrayOfFolders[i].Length == 0)
                            {
                                continue;
                            }

                            // PrevFolderPart is cleared for each segment. It is non-null only
                            // after the fallback search ran, and in that case the step after the
                            // catch does not move ToFolder.
                            PrevFolderPart = null;
                            FolderPart = ArrayOfFolders[i];

                            // Only the segment where i equals the last index gets a typed kind.
                            // For "\Archive\Journal" with JournalItems, "Archive" is added with
                            // null and "Journal" with olFolderJournal. A type with no case here
                            // adds nothing for the segment, and lAddedFolder keeps its previous
                            // value.
                            switch (p_Folder.m_FolderType)
                            {
                                case FolderType.CalendarItems:
                                    if (i == ArrayOfFolders.Length - 1)//Calendar
                                    {
                                        lAddedFolder = ToFolder.Folders.Add(FolderPart, rdoDefaultFolders.olFolderCalendar);
                                    }
                                    else
                                    {
                                        lAddedFolder = ToFolder.Folders.Add(FolderPart, null);
                                    }
                                    break;

                                case FolderType.Contacts:
                                    if (i == ArrayOfFolders.Length - 1) //Contacts
                                    {
                                        lAddedFolder = ToFolder.Folders.Add(FolderPart, rdoDefaultFolders.olFolderContacts);
                                    }
                                    else
                                    {
                                        lAddedFolder = ToFolder.Folders.Add(FolderPart, null);
                                    }
                                    break;

                                // Distribution lists use the same Contacts folder kind as
                                // contacts.
                                case FolderType.DistributionList:
                                    if (i == ArrayOfFolders.Length - 1) //Contacts
                                    {
                                        lAddedFolder = ToFolder.Folders.Add(FolderPart, rdoDefaultFolders.olFolderContacts);
                                    }
                                    else
                                    {
                                        lAddedFolder = ToFolder.Folders.Add(FolderPart, null);
                                    }
                                    break;

                                case FolderType.JournalItems:
                                    if (i == ArrayOfFolders.Length - 1) //Journal
                                    {
                                        lAddedFolder = ToFolder.Folders.Add(FolderPart, rdoDefaultFolders.olFolderJournal);
                                    }
                                    else
                                    {
                                        lAddedFolder = ToFolder.Folders.Add(FolderPart, null);
                                    }
                                    break;

                                // System folders are created with the Inbox folder kind, the same
                                // as the Inbox and StickyNote cases.
                                case FolderType.SystemFolder:
                                    if (i == ArrayOfFolders.Length - 1)  // Sys Folders Should be under Inbox Folder
                                    {
                                        lAddedFolder = ToFolder.Folders.Add(FolderPart, rdoDefaultFolders.olFolderInbox);
                                    }
                                    else
                                    {
                                        lAddedFolder = ToFolder.Folders.Add(FolderPart, null);
                                    }
                                    break;

                                case FolderType.Notes:
                                    if (i == ArrayOfFolders.Length - 1) //Notes
                                    {
                                        lAddedFolder = ToFolder.Folders.Add(FolderPart, rdoDefaultFolders.olFolderNotes);
                                    }
                                    else
                                    {
                                        lAddedFolder = ToFolder.Folders.Add(FolderPart, null);
                                    }
                                    break;

                                case FolderType.TasksItems:
                                    if (i == ArrayOfFolders.Length - 1)  //Task
                                    {
                                        lAddedFolder = ToFolder.Folders.Add(FolderPart, rdoDefaultFolders.olFolderTasks);
                                    }
                                    else
                                    {
                                        lAddedFolder = ToFolder.Folders.Add(FolderPart, null);
                                    }
                                    break;

                                // Sticky notes go into an Inbox-kind folder, not one made with
                                // olFolderNotes as in the Notes case.
                                case FolderType.StickyNote:
                                    if (i == ArrayOfFolders.Length - 1) //Note folder
                                    {
                                        lAddedFolder = ToFolder.Folders.Add(FolderPart, rdoDefaultFolders.olFolderInbox);
                                    }
                                    else
                                    {
                                        lAddedFolder = ToFolder.Folders.Add(FolderPart, null);
                                    }
                                    break;

                                case FolderType.Inbox:
                                    if (i == ArrayOfFolders.Length - 1) // Inbox
                                    {
                                        lAddedFolder = ToFolder.Folders.Add(FolderPart, rdoDefaultFolders.olFolderInbox);
                                    }
                                    else
                                    {
                                        lAddedFolder = ToFolder.Folders.Add(FolderPart, null);
                                    }
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            // The fallback compares the decoded segment with each child name
                            // directly, case-insensitively. Unlike CheckIfFolderMatches, it does
                            // not decode the child's own name, so a child stored with escapes in
                            // its name is not matched here.
                            PrevFolderPart = ArrayOfFolders[i].Replace("%2F", "/").Replace("%5C", "\\").Replace("%25", "%");
                            foreach (RDOFolder lFolder in ToFolder.Folders)
                            {
                                try
                                {
                                    if (lFolder.Name.ToLower() == PrevFolderPart.ToLower())
                                    {
                                        ToFolder = lFolder;
                                        lAddedFolder = ToFolder;
                                        break;
                                    }
                                }
                                catch (Exception Innerex)
                                {
                                    // An error reading one child is logged, and the search moves
                                    // on to the next child.
                                    m_objLogFile.LogError(CLASS_NAME, FTitle, " Iterating folder array :" + ex);
                                }
                            }
                        }


                        // After a successful Add the new folder becomes the parent for the next
                        // segment. After the fallback, ToFolder was already moved to the matched
                        // child, or it stays put when nothing matched.
                        if (PrevFolderPart == null)
                            ToFolder = lAddedFolder;

                    }
                }
                catch (System.Exception ex)
                {
                    m_objLogFile.LogError(CLASS_NAME, FTitle, " Exception :" + ex);
                }
            }
            finally
            {
                // The locals are cleared on every exit path before the result is returned.
                FolderPart = null;
                PrevFolderPart = null;
                ArrayOfFolders = null;
            }

            // This is null when the first real segment could neither be added nor matched.
            return lAddedFolder;
        }
        #endregion

        /// <summary>
        /// This function stores the message class into redemption pstwriter
        /// </summary>
        /// <param name="f_messageItem">Input Item</param>
        /// <param name="FolderPath">Destination folder</param>
        /// <returns>Status</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SaveJournalItemToPST(GenericMessageItem f_messageItem, string FolderPath)
        {
            string FTITLE = "createJournalItem";
            // The cast runs outside every try block, so an item that is not a JournalItem throws
            // InvalidCastException to the caller instead of being logged.
            JournalItem l_journalItem = (JournalItem)f_messageItem;
            RDOFolder folder = null;
            RDOJournalItem journalMI = null;

            try
            {
                try
                {
                    // A null folder from the lookup makes Items.Add throw below, and the inner
                    // catch then returns false.
                    folder = CreateFolderIfNotPresent(FolderPath);

                    try
                    {
                        // The item exists in the folder from this point, but it is saved only at
                        // the end. Every early return false skips Save.
                        journalMI = (RDOJournalItem)folder.Items.Add(rdoItemType.olJournalItem);

                        if (!JournalItemToRDOJrnl(l_journalItem, ref journalMI))
                        {
                            return false;
                        }

                        #region Attachments

                        if (f_messageItem.Attachments != null)
                        {
                            if (f_messageItem.Attachments.Count > 0)
                            {
                                // Attachments.Add is given a file path here, so each attachment's
                                // bytes are first written to a file of their own. Files are
                                // written and deleted one at a time, so two attachments with the
                                // same name don't clash.
                                for (var count = 0; count < f_messageItem.Attachments.Count; count++)
                                {
                                    Attachment attach = f_messageItem.Attachments[count];

                                    //Create Directory Attach
                                    string localPath = Path.GetDirectoryName(m_pstFileName);
                                    // The "Attach" directory sits next to the PST file. It is
                                    // created when missing and is not removed afterwards.
                                    localPath = localPath + Path.DirectorySeparatorChar + "Attach";
                                    if (!Directory.Exists(localPath))
                                    {
                                        Directory.CreateDirectory(localPath);
                                    }

                                    // An empty attachment name makes removeInvalidChar return
                                    // null, which leaves a path ending in the separator. The write
                                    // then fails, and the catch below returns false.
                                    localPath = localPath + Path.DirectorySeparatorChar + removeInvalidChar(attach.FileName);
                                    byte[] content = attach.AsArray;

                                    File.WriteAllBytes(localPath, content);
                                    try
                                    {
                                        // count is passed as the position, and the unchanged
                                        // FileName is used as the display name, while the cleaned
                                        // name is used only on disk.
                                        journalMI.Attachments.Add(localPath, rdoAttachmentType.olByValue, count, attach.FileName);
                                    }
                                    finally
                                    {
                                        // The finally deletes the file even when Add throws, so no
                                        // attachment file is left behind on that path.
                                        if (File.Exists(localPath))
                                        {
                                            File.Delete(localPath);
                                        }
                                    }

                                    attach = null;
                                }
                            }
                        }
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        // Any failure while creating the item, copying fields or attaching returns
                        // false before Save, so the item is not saved by this method.
                        m_objLogFile.LogError(CLASS_NAME, FTITLE, " Exception while setting property :" + ex);
                        return false;
                    }

                    // Save comes after all attachments are added. An exception from Save reaches
                    // the outer catch, which logs it and returns false.
                    journalMI.Save();
                }
                catch (Exception objGeneralException)
                {
                    m_objLogFile.LogError(CLASS_NAME, FTITLE, objGeneralException);
                    return false;
                }
            }
            finally
            {
                #region cleanup
                // This cleanup also runs on the early returns inside the try blocks.
                journalMI = null;
                folder = null;
                l_journalItem = null;

                #endregion
            }

            return true;
        }

        /// <summary>
        /// Copies the properties of a journal item onto Redemption's RDOJournalItem
        /// </summary>
        /// <param name="l_journalItem">Journal item holding the source data</param>
        /// <param name="journalMI">RDOJournalItem that needs to be filled in</param>
        /// <returns>True if operation successful</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool JournalItemToRDOJrnl(JournalItem l_journalItem, ref RDOJournalItem journalMI)
        {
            // Properties are copied in order. The first uncaught failure stops the copy and
            // returns false, leaving later properties unset. Categories and Type each have their
            // own try, so a failure there is only logged.
            string FTITLE = "JournalItemToRDOJrnl";
            try
            {
                #region Properties
                journalMI.AlternateRecipientAllowed = l_journalItem.AlternateRecipientAllowed;
                journalMI.AutoForwarded = l_journalItem.AutoForwarded;
                journalMI.BCC = l_journalItem.BCC;
                journalMI.BillingInformation = l_journalItem.BillingInformation;

                // A body is copied only when it is non-empty, so an empty source does not
                // overwrite the target's body. HTMLBody and RTFBody follow the same rule.
                if (!String.IsNullOrEmpty(l_journalItem.Body))
                {
                    journalMI.Body = l_journalItem.Body;
                }

                journalMI.BodyFormat = l_journalItem.BodyFormat;

                try
                {
                    journalMI.Categories = l_journalItem.Categories;
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError(CLASS_NAME, FTITLE, "error in setting categories", ex);
                }
                journalMI.CC = l_journalItem.CC;

                journalMI.Companies = l_journalItem.Companies;
                journalMI.ConversationTopic = l_journalItem.ConversationTopic;

                // DateTime.MinValue and DateTime.MaxValue mean "not set" here. Such dates are
                // skipped, and the target keeps its own value. Every date property below follows
                // the same rule.
                if (l_journalItem.DeferredDeliveryTime != DateTime.MinValue && l_journalItem.DeferredDeliveryTime != DateTime.MaxValue)
                {
                    journalMI.DeferredDeliveryTime = l_journalItem.DeferredDeliveryTime;
                }

                journalMI.DeleteAfterSubmit = l_journalItem.DeleteAfterSubmit;
                journalMI.DocPosted = l_journalItem.DocPosted;
                journalMI.DocPrinted = l_journalItem.DocPrinted;
                journalMI.DocRouted = l_journalItem.DocRouted;
                journalMI.DocSaved = l_journalItem.DocSaved;
                journalMI.DownloadPictures = l_journalItem.DownloadPictures;

                if (l_journalItem.End != DateTime.MinValue && l_journalItem.End != DateTime.MaxValue)
                {
                    journalMI.End = l_journalItem.End;
                }

                if (l_journalItem.ExpiryTime != DateTime.MinValue && l_journalItem.ExpiryTime != DateTime.MaxValue)
                {
                    journalMI.ExpiryTime = l_journalItem.ExpiryTime;
                }

                if (l_journalItem.FlagDueBy != DateTime.MinValue && l_journalItem.FlagDueBy != DateTime.MaxValue)
                {
                    journalMI.FlagDueBy = l_journalItem.FlagDueBy;
                }

                journalMI.FlagIcon = l_journalItem.FlagIcon;

                journalMI.FlagRequest = l_journalItem.FlagRequest;
                journalMI.FlagStatus = l_journalItem.FlagStatus;
                journalMI.HidePaperClip = l_journalItem.HidePaperClip;

                if (!string.IsNullOrEmpty(l_journalItem.HTMLBody))
                {
                    journalMI.HTMLBody = l_journalItem.HTMLBody;
                }

                journalMI.Importance = l_journalItem.Importance;
                journalMI.InternetCodepage = l_journalItem.InternetCodepage;
                // The message class is always set to "IPM.Activity", whatever the source item
                // holds.
                journalMI.MessageClass = "IPM.Activity";
                journalMI.Mileage = l_journalItem.Mileage;
                journalMI.NoAging = l_journalItem.NoAging;
                journalMI.OriginatorDeliveryReportRequested = l_journalItem.OriginatorDeliveryReportRequested;
                journalMI.ReadReceiptRequested = l_journalItem.ReadReceiptRequested;
                journalMI.ReceivedByEntryID = l_journalItem.ReceivedByEntryID;
                journalMI.ReceivedByName = l_journalItem.ReceivedByName;
                journalMI.ReceivedOnBehalfOfEntryID = l_journalItem.ReceivedOnBehalfOfEntryID;
                journalMI.ReceivedOnBehalfOfName = l_journalItem.ReceivedOnBehalfOfName;

                if (l_journalItem.ReceivedTime != DateTime.MinValue && l_journalItem.ReceivedTime != DateTime.MaxValue)
                {
                    journalMI.ReceivedTime = l_journalItem.ReceivedTime;
                }

                journalMI.RecipientReassignmentProhibited = l_journalItem.RecipientReassignmentProhibited;

                // Reminder fields are copied only when the source has a reminder set. Otherwise
                // the target's reminder settings are left as they are.
                if (l_journalItem.ReminderSet == true)
                {
                    journalMI.ReminderOverrideDefault = l_journalItem.ReminderOverrideDefault;
                    journalMI.ReminderPlaySound = l_journalItem.ReminderPlaySound;
                    journalMI.ReminderSet = l_journalItem.ReminderSet;
                    journalMI.ReminderSoundFile = l_journalItem.ReminderSoundFile;

                    if (l_journalItem.ReminderTime != DateTime.MaxValue && l_journalItem.ReminderTime != DateTime.MinValue)
                    {
                        journalMI.ReminderTime = l_journalItem.ReminderTime;
                    }
                }

                if (!string.IsNullOrEmpty(l_journalItem.RTFBody))
                {
                    journalMI.RTFBody = l_journalItem.RTFBody;
                }

                journalMI.SenderEmailAddress = l_journalItem.SenderEmailAddress;
                journalMI.SenderEmailType = l_journalItem.SenderEmailType;
                journalMI.SenderEntryID = l_journalItem.SenderEntryID;
                journalMI.SenderName = l_journalItem.SenderName;
                journalMI.Sensitivity = l_journalItem.Sensitivity;

                if (l_journalItem.SentOn != DateTime.MinValue && l_journalItem.SentOn != DateTime.MaxValue)
                {
                    journalMI.SentOn = l_journalItem.SentOn;
                }

                journalMI.SentOnBehalfOfEmailAddress = l_journalItem.SentOnBehalfOfEmailAddress;
                journalMI.SentOnBehalfOfEmailType = l_journalItem.SentOnBehalfOfEmailType;
                journalMI.SentOnBehalfOfEntryID = l_journalItem.SentOnBehalfOfEntryID;
                journalMI.SentOnBehalfOfName = l_journalItem.SentOnBehalfOfName;

                if (l_journalItem.Start != DateTime.MinValue && l_journalItem.Start != DateTime.MaxValue)
                {
                    journalMI.Start = l_journalItem.Start;
                }

                journalMI.Subject = l_journalItem.Subject;
                journalMI.To = l_journalItem.To;

                try
                {
                    // A null Type falls back to the source's EntryID as the journal type.
                    if (l_journalItem.Type != null)
                    {
                        journalMI.Type = l_journalItem.Type;
                    }
                    else if (l_journalItem.EntryID != null)
                    {
                        journalMI.Type = l_journalItem.EntryID;
                    }
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError(CLASS_NAME, FTITLE, " Exception while setting type :" + ex);
                }
                journalMI.UnRead = l_journalItem.UnRead;
                journalMI.VotingOptions = l_journalItem.VotingOptions;
                journalMI.VotingResponse = l_journalItem.VotingResponse;

                // A negative Duration is skipped, and the target keeps its own value.
                if (l_journalItem.Duration >= 0)
                {
                    journalMI.Duration = l_journalItem.Duration;
                }

                #endregion
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, FTITLE, " Exception while setting property :" + ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// To remove invalid character in the input string
        /// </summary>
        /// <param name="fileName">Input string</param>
        /// <returns>Output string</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string removeInvalidChar(string fileName)
        {

            try
            {

                // Each character the platform forbids in file names is replaced with '_'. On
                // Windows, "a:b?.txt" becomes "a_b_.txt".
                char[] invalidFileNameChars = Path.GetInvalidFileNameChars();

                // Null or empty input gives null, not an empty string, so callers that join paths
                // must expect null.
                if (string.IsNullOrEmpty(fileName))
                {
                    return null;
                }

                foreach (char c in invalidFileNameChars)
                {

                    fileName = fileName.Replace(c, '_');
                }

                return fileName;

            }

            catch (Exception)
            {

                // Any exception while replacing also gives null.
                return null;

            }

        }

        /// <summary>
        /// This function returns the charset of body present in folder.
        /// </summary>
        /// <param name="p_strHtmlBody">Body</param>
        /// <returns>Charset name</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected string getCharSet(string p_strHtmlBody)
        {
            // The empty string is the result whenever no charset can be found.
            string strCharSet = "";
            string strSearchCharSet = "charset=";
            try
            {
                if (p_strHtmlBody != null)
                {
                    // Only the first "charset=" is used, found without regard to case.
                    int intBodyStartIndex = p_strHtmlBody.IndexOf(strSearchCharSet, StringComparison.OrdinalIgnoreCase);
                    int intCharSetEndQuoteIndex = -1;
                    int intCharSetLength = 0;
                    if (intBodyStartIndex != -1)
                    {
                        // Worked example: in content="text/html; charset=utf-8", the start index
                        // moves past "charset=" to 'u'. The next '"' follows "utf-8", so the
                        // length is 5 and the result is "utf-8".
                        intBodyStartIndex = intBodyStartIndex + strSearchCharSet.Length;
                        // When "charset=" ends the string, this index is out of range. The
                        // exception is caught and logged, and "" is returned.
                        if (p_strHtmlBody[intBodyStartIndex] == '"')
                        {
                            intBodyStartIndex++;
                        }
                        // The search starts one past the value's start, so a value is at least one
                        // character long. The quote is looked for anywhere later in the body, and
                        // ";" and then " " are tried only when no later quote exists at all.
                        intCharSetEndQuoteIndex = p_strHtmlBody.IndexOf("\"", (intBodyStartIndex + 1));

                        if (intCharSetEndQuoteIndex == -1)
                        {
                            intCharSetEndQuoteIndex = p_strHtmlBody.IndexOf(";", (intBodyStartIndex + 1));
                        }

                        if (intCharSetEndQuoteIndex == -1)
                        {
                            intCharSetEndQuoteIndex = p_strHtmlBody.IndexOf(" ", (intBodyStartIndex + 1));
                        }

                        // An end that is missing or not past the start leaves the length at 0, and
                        // the result stays "".
                        if ((intCharSetEndQuoteIndex != -1) && (intCharSetEndQuoteIndex > intBodyStartIndex))
                        {
                            intCharSetLength = intCharSetEndQuoteIndex - intBodyStartIndex;
                        }

                        if (intCharSetLength > 0)
                        {
                            strCharSet = p_strHtmlBody.Substring(intBodyStartIndex, intCharSetLength);
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                // Failures are logged only as information, message and stack trace, and the caller
                // gets "".
                m_objLogFile.LogInformation(Ex.Message);
                m_objLogFile.LogInformation(Ex.StackTrace);
            }
            return strCharSet;
        }

    }
}
