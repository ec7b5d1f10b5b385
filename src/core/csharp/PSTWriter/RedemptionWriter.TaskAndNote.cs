/*
 * Builds task and sticky-note items inside a PST file through Redemption RDO objects and reports
 * success as a bool. Each save method casts the incoming GenericMessageItem, gets the target
 * folder from CreateFolderIfNotPresent, adds a new RDO item of the matching type and fills it
 * through its converter method. It then adds attachments by writing each one to a temporary file
 * in an "Attach" directory beside the PST (m_pstFileName), and finally calls Save. The task path
 * also copies a recurrence pattern after the attachments. Errors are logged through m_objLogFile
 * under CLASS_NAME and turned into a false result rather than rethrown.
 */
using System;
using TORTEZA.SysMessagingItems;
using System.IO;

using Attachment = TORTEZA.SysMessagingItems.Attachment;


using Redemption;
using System.Runtime.CompilerServices;

namespace PSTWriter
{
    public partial class RedemptionWriter : PSTWriter
    {
        #region Member Functions

        #region SaveTaskItemToPST
        /// <summary>
        /// Create a Task item & save to PST FILE.
        /// </summary>
        /// <param name="f_messageItem">Task item to save.</param>
        /// <param name="FolderPath">Path of the target folder in the PST.</param>
        /// <returns>false if the item could not be saved.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SaveTaskItemToPST(GenericMessageItem f_messageItem, string FolderPath)
        {
            #region Constants
            // Label passed to every LogError call in this method, so log entries from the task
            // path carry this text rather than the method's own name.
            const string methodName = "createTaskItem";
            #endregion
            #region Variables
            RDOFolder pstFolder = null;
            TaskItem tskItem = null;
            RDOTaskItem newTaskItem = null;
            RDORecurrencePattern rdoRecPattern = null;
            #endregion
            try
            {
                // Folder resolution runs before the cast, so a missing folder is created even when
                // the item later turns out not to be a TaskItem.
                pstFolder = CreateFolderIfNotPresent(FolderPath);
                // An item that is not a TaskItem throws InvalidCastException here, which the outer
                // catch logs before returning false.
                tskItem = (TaskItem)f_messageItem;
                // The folder's Items.Add returns a generic item that is cast to RDOTaskItem, so
                // the new item lives in pstFolder from this point.
                newTaskItem = (RDOTaskItem)pstFolder.Items.Add(rdoItemType.olTaskItem);
                try
                {
                    // Properties are copied before attachments and recurrence; if the copy fails
                    // the method returns false without calling Save, and the finally block still
                    // clears the locals.
                    if (!TaskItemToRDOTask(tskItem, ref newTaskItem))
                    {
                        return false;
                    }
                    #region Attachments
                    // A null or empty attachment list skips the whole block, so such tasks go
                    // straight to recurrence handling.
                    if (tskItem.Attachments != null && tskItem.Attachments.Count > 0)
                    {
                        for (int i = 0; i < tskItem.Attachments.Count; i++)
                        {
                            // Each attachment has its own try, so one bad attachment is logged and
                            // the loop moves on to the next index instead of aborting the task.
                            try
                            {
                                Attachment attachment = tskItem.Attachments[i];

                                // Temporary files go into an "Attach" subdirectory of the folder
                                // that holds the PST; for a PST at out/user.pst the directory is
                                // out/Attach.
                                string tempFilePath = Path.GetDirectoryName(this.m_pstFileName);
                                tempFilePath = tempFilePath + Path.DirectorySeparatorChar + "Attach";

                                if (!Directory.Exists(tempFilePath))
                                {
                                    Directory.CreateDirectory(tempFilePath);
                                }
                                // NUL, CR and LF characters are removed from the source
                                // attachment's FileName itself, so the cleaned name is used both
                                // for the temp path and as the display name in Attachments.Add;
                                // for example "a\r\nb.txt" becomes "ab.txt".
                                attachment.FileName = attachment.FileName.Replace("\0", "");
                                attachment.FileName = attachment.FileName.Replace("\r", "");
                                attachment.FileName = attachment.FileName.Replace("\n", "");
                                // Path.GetFileName keeps only the last path segment, so a name
                                // such as "docs/report.txt" is written as Attach/report.txt
                                // directly inside the temp directory.
                                tempFilePath = tempFilePath + Path.DirectorySeparatorChar + Path.GetFileName(attachment.FileName);

                                byte[] WriteData = attachment.AsArray;

                                // WriteAllBytes replaces any existing file of the same name;
                                // attachments that share a name reuse the same temp path in turn,
                                // which works because each file is deleted before the next
                                // iteration.
                                File.WriteAllBytes(tempFilePath, WriteData);
                                try
                                {
                                    // Redemption reads the temp file from disk and embeds it by
                                    // value at position i, with the cleaned FileName as the
                                    // display name.
                                    newTaskItem.Attachments.Add(tempFilePath, rdoAttachmentType.olByValue, i, attachment.FileName);
                                }
                                finally
                                {
                                    // Runs even when Attachments.Add throws, so the temp file is
                                    // removed on both paths; the Attach directory itself is left
                                    // in place.
                                    if (File.Exists(tempFilePath))
                                    {
                                        File.Delete(tempFilePath);
                                    }
                                }
                                attachment = null;
                            }
                            catch (Exception exAttch)
                            {
                                m_objLogFile.LogError(CLASS_NAME, methodName, "While adding attachment :: "
                                    , exAttch);
                            }
                        }
                    }
                    #endregion
                    #region Recurrence
                    // Recurrence is applied only when IsRecurring is set, using the pattern object
                    // that Redemption returns for the new task.
                    if (tskItem.IsRecurring)
                    {
                        rdoRecPattern = newTaskItem.GetRecurrencePattern();
                        Recurrence recurrence = tskItem.ObjectRecurrence;
                        // Only the listed RecType values are mapped; any other value leaves the
                        // pattern as Redemption returned it. Each case also needs its own
                        // sub-object to be non-null, otherwise nothing is set for that case.
                        switch (tskItem.ObjectRecurrence.RecurrencePattern)
                        {
                            case RecType.Daily:
                                if (recurrence.DailyRecurrence != null)
                                {
                                    rdoRecPattern.RecurrenceType = rdoRecurrenceType.olRecursDaily;
                                    // For daily patterns a zero or negative Interval is skipped so
                                    // the pattern keeps its existing interval. Weekly copies
                                    // Interval without this check, and monthly and yearly do not
                                    // copy it.
                                    if (recurrence.DailyRecurrence.Interval > 0)
                                    {
                                        rdoRecPattern.Interval = recurrence.DailyRecurrence.Interval;
                                    }
                                    // The end date is set only when NoEndDate is false; otherwise
                                    // only the occurrence count and start date describe the range.
                                    rdoRecPattern.Occurrences = recurrence.DailyRecurrence.Occurrence;
                                    rdoRecPattern.PatternStartDate = recurrence.RecurrenceStartDate;
                                    if (recurrence.DailyRecurrence.NoEndDate == false)
                                    {
                                        rdoRecPattern.PatternEndDate = recurrence.RecurrenceEndDate;
                                    }
                                }
                                break;
                            case RecType.Weekly:
                                if (tskItem.ObjectRecurrence.WeeklyRecurrence != null)
                                {
                                    rdoRecPattern.RecurrenceType = rdoRecurrenceType.olRecursWeekly;
                                    // Weekly copies the interval directly, so a zero value is
                                    // passed through unchanged.
                                    rdoRecPattern.Interval = recurrence.WeeklyRecurrence.Interval;
                                    rdoRecPattern.Occurrences = recurrence.WeeklyRecurrence.Occurrence;
                                    rdoRecPattern.PatternStartDate = recurrence.RecurrenceStartDate;
                                    if (recurrence.WeeklyRecurrence.NoEndDate == false)
                                    {
                                        rdoRecPattern.PatternEndDate = recurrence.RecurrenceEndDate;
                                    }
                                }
                                break;
                            case RecType.Monthly:
                            case RecType.MonthlyNth:
                                if (tskItem.ObjectRecurrence.MonthlyRecurrence != null)
                                {
                                    // Monthly and MonthlyNth share this branch and both read
                                    // MonthlyRecurrence; only the RecurrenceType differs,
                                    // olRecursMonthNth for MonthlyNth and olRecursMonthly
                                    // otherwise.
                                    rdoRecPattern.RecurrenceType = recurrence.RecurrencePattern == RecType.MonthlyNth ? rdoRecurrenceType.olRecursMonthNth : rdoRecurrenceType.olRecursMonthly;
                                    rdoRecPattern.Occurrences = recurrence.MonthlyRecurrence.Occurrence;
                                    rdoRecPattern.PatternStartDate = recurrence.RecurrenceStartDate;
                                    if (recurrence.MonthlyRecurrence.NoEndDate == false)
                                    {
                                        rdoRecPattern.PatternEndDate = recurrence.RecurrenceEndDate;
                                    }
                                }
                                break;
                            case RecType.rtYearly:
                                if (tskItem.ObjectRecurrence.YearlyRecurrence != null)
                                {
                                    rdoRecPattern.RecurrenceType = rdoRecurrenceType.olRecursYearly;
                                    rdoRecPattern.Occurrences = recurrence.YearlyRecurrence.Occurrence;
                                    rdoRecPattern.PatternStartDate = recurrence.RecurrenceStartDate;
                                    if (recurrence.YearlyRecurrence.NoEndDate == false)
                                    {
                                        rdoRecPattern.PatternEndDate = recurrence.RecurrenceEndDate;
                                    }
                                }
                                break;
                        }
                    }
                    #endregion
                }
                catch (Exception objEx)
                {
                    // The error is only logged here, so control falls through to Save: a task
                    // whose attachments or recurrence failed partway is still saved with what was
                    // set, and the method returns true.
                    m_objLogFile.LogError(CLASS_NAME, methodName, " Exception :" + objEx);
                }
                // Save commits the item to the PST; if it throws, the outer catch logs the error
                // and returns false.
                newTaskItem.Save();
            }
            catch (Exception objEx)
            {
                // Reached by a failed folder lookup, cast, Items.Add or Save; each of these yields
                // false.
                m_objLogFile.LogError(CLASS_NAME, methodName, " Exception :" + objEx);
                return false;
            }
            finally
            {
                // Clears the local references on every exit path, including the early return after
                // a failed property copy.
                pstFolder = null;
                tskItem = null;
                newTaskItem = null;
            }

            // True means Save completed; failures of individual attachments or of the recurrence
            // copy are not reflected in the result.
            return true;
        }
        #endregion

        /// <summary>
        /// Copies the properties of a Task item onto the RDOTaskItem.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool TaskItemToRDOTask(TaskItem tskItem, ref RDOTaskItem newTaskItem)
        {
            const string methodName = "TaskItemToRDOTask";
            // Records whether an HTML body was written so that the later RTF branch does not
            // replace it. The resulting BodyFormat is 1 for plain text only, 2 when HTMLBody is
            // present, and 3 when RTFBody is present without HTML; for example a task with Body
            // and RTFBody but no HTMLBody ends with BodyFormat 3.
            bool htmlSet = false;
            try
            {
                newTaskItem.ActualWork = tskItem.ActualWork;
                newTaskItem.AlternateRecipientAllowed =
                                                    tskItem.AlternateRecipientAllowed;
                newTaskItem.AutoForwarded = tskItem.AutoForwarded;
                newTaskItem.BCC = tskItem.BCC;
                newTaskItem.BillingInformation = tskItem.BillingInformation;
                // Body and BodyFormat are written only for a non-empty plain body; otherwise the
                // RDO item keeps its own defaults for both.
                if (!string.IsNullOrEmpty(tskItem.Body))
                {
                    newTaskItem.Body = tskItem.Body;
                    newTaskItem.BodyFormat = 1;
                }
                newTaskItem.CardData = tskItem.CardData;
                // Categories get their own try so a failure is logged as information and the rest
                // of the copy carries on.
                try
                {
                    newTaskItem.Categories = tskItem.Categories;
                }
                catch (Exception categoryEx)
                {
                    m_objLogFile.LogInformation(categoryEx.Message);
                    m_objLogFile.LogInformation(categoryEx.StackTrace);
                }
                newTaskItem.CC = tskItem.CC;
                newTaskItem.Companies = tskItem.Companies;
                newTaskItem.Complete = tskItem.Complete;
                newTaskItem.ConversationTopic = tskItem.ConversationTopic;
                // DateTime.MinValue and DateTime.MaxValue are treated as "no date" here and for
                // the other date fields below, leaving that field unset on the RDO item.
                if (tskItem.DateCompleted != DateTime.MinValue && tskItem.DateCompleted != DateTime.MaxValue)
                {
                    newTaskItem.DateCompleted = tskItem.DateCompleted;
                }
                if (tskItem.DeferredDeliveryTime != DateTime.MinValue && tskItem.DeferredDeliveryTime != DateTime.MaxValue)
                {
                    newTaskItem.DeferredDeliveryTime = tskItem.DeferredDeliveryTime;
                }
                // Cast between the two delegation-state enums, so the numeric value is carried
                // over unchanged.
                newTaskItem.DelegationState = (rdoTaskDelegationState)tskItem.DelegationState;
                newTaskItem.DeleteAfterSubmit = tskItem.DeleteAfterSubmit;
                newTaskItem.DownloadPictures = tskItem.DownloadPictures;
                if (tskItem.ExpiryTime != DateTime.MinValue && tskItem.ExpiryTime != DateTime.MaxValue)
                {
                    newTaskItem.ExpiryTime = tskItem.ExpiryTime;
                }
                if (tskItem.FlagDueBy != DateTime.MinValue && tskItem.FlagDueBy != DateTime.MaxValue)
                {
                    newTaskItem.FlagDueBy = tskItem.FlagDueBy;
                }
                newTaskItem.FlagIcon = tskItem.FlagIcon;
                newTaskItem.FlagRequest = tskItem.FlagRequest;
                newTaskItem.FlagStatus = tskItem.FlagStatus;
                newTaskItem.HidePaperClip = tskItem.HidePaperClip;
                // HTML is applied after the plain body, so when both are present the HTML body and
                // BodyFormat 2 win.
                if (!string.IsNullOrEmpty(tskItem.HTMLBody) && !htmlSet)
                {
                    newTaskItem.HTMLBody = tskItem.HTMLBody;
                    newTaskItem.BodyFormat = 2;
                    htmlSet = true;
                }
                newTaskItem.Importance = tskItem.Importance;
                newTaskItem.InternetCodepage = tskItem.InternetCodepage;
                // The message class is fixed to "IPM.Task" whatever the source item carried.
                newTaskItem.MessageClass = "IPM.Task";
                newTaskItem.Mileage = tskItem.Mileage;
                newTaskItem.NoAging = tskItem.NoAging;
                newTaskItem.Ordinal = tskItem.Ordinal;
                newTaskItem.OriginatorDeliveryReportRequested = tskItem.OriginatorDeliveryReportRequested;
                newTaskItem.Owner = tskItem.Owner;
                newTaskItem.PercentComplete = tskItem.PercentComplete;
                newTaskItem.ReadReceiptRequested = tskItem.ReadReceiptRequested;
                newTaskItem.ReceivedByEntryID = tskItem.ReceivedByEntryID;
                newTaskItem.ReceivedByName = tskItem.ReceivedByName;
                newTaskItem.ReceivedOnBehalfOfEntryID = tskItem.ReceivedOnBehalfOfEntryID;
                newTaskItem.ReceivedOnBehalfOfName = tskItem.ReceivedOnBehalfOfName;
                if (tskItem.ReceivedTime != DateTime.MinValue && tskItem.ReceivedTime != DateTime.MaxValue)
                {
                    newTaskItem.ReceivedTime = tskItem.ReceivedTime;
                }
                newTaskItem.RecipientReassignmentProhibited = tskItem.RecipientReassignmentProhibited;
                // ReminderOverrideDefault is copied whether or not a reminder is set; the other
                // reminder fields below are copied only when ReminderSet is true.
                newTaskItem.ReminderOverrideDefault = tskItem.ReminderOverrideDefault;
                // When no reminder is set, sound, flag and time keep the RDO item's defaults.
                if (tskItem.ReminderSet)
                {
                    newTaskItem.ReminderPlaySound = tskItem.ReminderPlaySound;
                    newTaskItem.ReminderSet = tskItem.ReminderSet;
                    newTaskItem.ReminderSoundFile = tskItem.ReminderSoundFile;
                    if (tskItem.ReminderTime != DateTime.MinValue && tskItem.ReminderTime != DateTime.MaxValue)
                    {
                        newTaskItem.ReminderTime = tskItem.ReminderTime;
                    }
                }
                newTaskItem.Role = tskItem.Role;
                // RTF is written only when no HTML body was set in this call, and it switches
                // BodyFormat to 3.
                if (!string.IsNullOrEmpty(tskItem.RTFBody) && !htmlSet)
                {
                    newTaskItem.RTFBody = tskItem.RTFBody;
                    newTaskItem.BodyFormat = 3;
                }
                newTaskItem.SchedulePlusPriority = tskItem.SchedulePlusPriority;
                newTaskItem.SenderEmailAddress = tskItem.SenderEmailAddress;
                newTaskItem.SenderEmailType = tskItem.SenderEmailType;
                newTaskItem.SenderEntryID = tskItem.SenderEntryID;
                newTaskItem.SenderName = tskItem.SenderName;
                newTaskItem.Sensitivity = tskItem.Sensitivity;
                newTaskItem.Sent = tskItem.Sent;
                if (tskItem.SentOn != DateTime.MinValue && tskItem.SentOn != DateTime.MaxValue)
                {
                    newTaskItem.SentOn = tskItem.SentOn;
                }
                newTaskItem.SentOnBehalfOfEmailAddress = tskItem.SentOnBehalfOfEmailAddress;
                newTaskItem.SentOnBehalfOfEmailType = tskItem.SentOnBehalfOfEmailType;
                newTaskItem.SentOnBehalfOfEntryID = tskItem.SentOnBehalfOfEntryID;
                newTaskItem.SentOnBehalfOfName = tskItem.SentOnBehalfOfName;
                if (tskItem.StartDate != DateTime.MinValue && tskItem.StartDate != DateTime.MaxValue)
                {
                    newTaskItem.StartDate = tskItem.StartDate;
                }

                // StartDate and DueDate each use the same sentinel check, so a task may end up
                // with only one of them set.
                if (tskItem.DueDate != DateTime.MinValue && tskItem.DueDate != DateTime.MaxValue)
                {
                    newTaskItem.DueDate = tskItem.DueDate;
                }
                newTaskItem.Status = tskItem.Status;
                newTaskItem.StatusOnCompletionRecipients = tskItem.StatusOnCompletionRecipients;
                newTaskItem.StatusUpdateRecipients = tskItem.StatusUpdateRecipients;
                newTaskItem.TeamTask = tskItem.TeamTask;
                newTaskItem.TotalWork = tskItem.TotalWork;
                newTaskItem.Subject = tskItem.Subject;
                newTaskItem.To = tskItem.To;
                newTaskItem.UnRead = tskItem.UnRead;
                newTaskItem.VotingOptions = tskItem.VotingOptions;
                newTaskItem.VotingResponse = tskItem.VotingResponse;
            }
            catch (Exception objEx)
            {
                // Any assignment other than Categories that throws stops the copy here; fields
                // assigned before it stay on the item, and false makes the caller return without
                // saving.
                m_objLogFile.LogError(CLASS_NAME, methodName, " Exception :" + objEx);
                return false;
            }
            return true;
        }
        #region SaveNoteItemToPST
        /// <summary>
        /// Saves Note item if received from application to user PST
        /// </summary>
        /// <param name="f_messageItem">Note item to save.</param>
        /// <param name="p_FolderPath">Path of the target folder in the PST.</param>
        /// <returns>false if the item could not be saved.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SaveNoteItemToPST(GenericMessageItem f_messageItem, string p_FolderPath)
        {
            // Label used for the log entries of this method.
            const string methodName = "SaveNoteItemToPST";
            NoteItem nt = null;
            RDONoteItem newNoteItem = null;
            RDOFolder pstFolder = null;
            try
            {
                // Unlike the task path, the cast happens before the folder lookup, so a wrong item
                // type returns false before any folder is created or item added.
                nt = (NoteItem)f_messageItem;
                pstFolder = CreateFolderIfNotPresent(p_FolderPath);
                newNoteItem = (RDONoteItem)pstFolder.Items.Add(rdoItemType.olNoteItem);

                // Property copy and attachments share one try: an exception here logs and returns
                // false without calling Save, so a single failing attachment also skips the
                // remaining attachments and the save.
                try
                {
                    if (!NoteItemToRDONote(nt, ref newNoteItem))
                    {
                        return false;
                    }
                    #region Attachments
                    if (nt.Attachments != null && nt.Attachments.Count > 0)
                    {

                        // Attachments are written to the same "Attach" directory beside the PST as
                        // in the task path and added by value at position i.
                        for (int i = 0; i < nt.Attachments.Count; i++)
                        {
                            Attachment attachment = nt.Attachments[i];
                            string tempFilePath = Path.GetDirectoryName(this.m_pstFileName);
                            tempFilePath = tempFilePath + Path.DirectorySeparatorChar + "Attach";
                            if (!Directory.Exists(tempFilePath))
                            {
                                Directory.CreateDirectory(tempFilePath);
                            }
                            // The FileName is used as given here, without removing NUL, CR or LF,
                            // and only its last path segment becomes the temp file name.
                            tempFilePath = tempFilePath + Path.DirectorySeparatorChar + Path.GetFileName(attachment.FileName);
                            //Persist attachment to temp file
                            byte[] WriteData = attachment.AsArray;
                            File.WriteAllBytes(tempFilePath, WriteData);
                            try
                            {
                                newNoteItem.Attachments.Add(tempFilePath, rdoAttachmentType.olByValue, i, attachment.FileName);
                            }
                            finally
                            {
                                // The temp file is deleted whether or not Attachments.Add
                                // succeeded, so a failed add leaves no file behind before the
                                // exception reaches the outer handler.
                                if (File.Exists(tempFilePath))
                                {
                                    File.Delete(tempFilePath);
                                }
                            }
                            attachment = null;
                        }
                    }
                    #endregion
                }
                catch (Exception newNoteItemEx)
                {
                    m_objLogFile.LogError(CLASS_NAME, methodName, " Exception while setting property :"
                        + newNoteItemEx);
                    return false;
                }
                // Save is reached only when the property copy and every attachment succeeded.
                newNoteItem.Save();
            }
            catch (Exception saveItemEx)
            {
                m_objLogFile.LogError(CLASS_NAME, methodName, " Exception :" + saveItemEx);
                return false;
            }
            finally
            {
                // Clears the local references on every exit path, including the early returns.
                nt = null;
                newNoteItem = null;
            }
            return true;
        }

        /// <summary>
        /// Copies the properties of a Note item onto the RDONoteItem.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool NoteItemToRDONote(NoteItem nt, ref RDONoteItem newNoteItem)
        {
            // Label used for the log entries of this method.
            const string methodName = "NoteItemToRDONote";
            try
            {
                newNoteItem.AlternateRecipientAllowed = nt.AlternateRecipientAllowed;
                newNoteItem.AutoForwarded = nt.AutoForwarded;
                newNoteItem.BCC = nt.BCC;
                // A null subject is stored as an empty string instead.
                if (nt.Subject == null)
                {
                    newNoteItem.Subject = string.Empty;
                }
                else
                {
                    newNoteItem.Subject = nt.Subject;
                }
                // The plain body is written only when non-empty; the RDO item otherwise keeps its
                // default body.
                if (!string.IsNullOrEmpty(nt.Body))
                {
                    newNoteItem.Body = nt.Body;
                }
                // BodyFormat is copied from the source as is rather than derived from which body
                // text is present, unlike the task converter.
                newNoteItem.BodyFormat = nt.BodyFormat;
                // A categories failure is logged as an error and the copy continues with the
                // remaining fields.
                try
                {
                    newNoteItem.Categories = nt.Categories;
                }
                catch (Exception catg)
                {
                    m_objLogFile.LogError(CLASS_NAME, methodName, "error in setting categories", catg);
                }
                newNoteItem.CC = nt.CC;
                // Numeric cast between the source colour value and rdoNoteColor, so the number is
                // carried over unchanged.
                newNoteItem.Color = (rdoNoteColor)nt.Color;
                newNoteItem.Companies = nt.Companies;
                newNoteItem.ConversationIndex = nt.ConversationIndex;
                newNoteItem.ConversationTopic = nt.ConversationTopic;
                // As in the task converter, MinValue and MaxValue mean "no date" and leave the
                // field unset.
                if (nt.DeferredDeliveryTime != DateTime.MinValue && nt.DeferredDeliveryTime != DateTime.MaxValue)
                {
                    newNoteItem.DeferredDeliveryTime = nt.DeferredDeliveryTime;
                }
                newNoteItem.DownloadPictures = nt.DownloadPictures;
                if (nt.ExpiryTime != DateTime.MaxValue && nt.ExpiryTime != DateTime.MinValue)
                {
                    newNoteItem.ExpiryTime = nt.ExpiryTime;
                }
                if (nt.FlagDueBy != DateTime.MinValue && nt.FlagDueBy != DateTime.MaxValue)
                {
                    newNoteItem.FlagDueBy = nt.FlagDueBy;
                }
                newNoteItem.FlagIcon = nt.FlagIcon;
                newNoteItem.FlagRequest = nt.FlagRequest;
                newNoteItem.FlagStatus = nt.FlagStatus;
                // Height, Left and Top carry the note window's size and position.
                newNoteItem.Height = nt.Height;
                newNoteItem.HidePaperClip = nt.HidePaperClip;
                if (!string.IsNullOrEmpty(nt.HTMLBody))
                {
                    newNoteItem.HTMLBody = nt.HTMLBody;
                }
                newNoteItem.Importance = nt.Importance;
                newNoteItem.InternetCodepage = nt.InternetCodepage;
                newNoteItem.Left = nt.Left;
                newNoteItem.Mileage = nt.Mileage;
                newNoteItem.NoAging = nt.NoAging;
                newNoteItem.OriginatorDeliveryReportRequested = nt.OriginatorDeliveryReportRequested;
                newNoteItem.ReadReceiptRequested = nt.ReadReceiptRequested;
                newNoteItem.ReceivedByEntryID = nt.ReceivedByEntryID;
                newNoteItem.ReceivedByName = nt.ReceivedByName;
                newNoteItem.ReceivedOnBehalfOfEntryID = nt.ReceivedOnBehalfOfEntryID;
                newNoteItem.ReceivedOnBehalfOfName = nt.ReceivedOnBehalfOfName;
                if (nt.ReceivedTime != DateTime.MaxValue && nt.ReceivedTime != DateTime.MinValue)
                {
                    newNoteItem.ReceivedTime = nt.ReceivedTime;
                }
                newNoteItem.RecipientReassignmentProhibited = nt.RecipientReassignmentProhibited;
                // For notes, ReminderOverrideDefault is copied only together with the other
                // reminder fields, when ReminderSet is true.
                if (nt.ReminderSet)
                {
                    newNoteItem.ReminderOverrideDefault = nt.ReminderOverrideDefault;
                    newNoteItem.ReminderPlaySound = nt.ReminderPlaySound;
                    newNoteItem.ReminderSet = nt.ReminderSet;
                    newNoteItem.ReminderSoundFile = nt.ReminderSoundFile;
                    if (nt.ReminderTime != DateTime.MinValue && nt.ReminderTime != DateTime.MaxValue)
                    {
                        newNoteItem.ReminderTime = nt.ReminderTime;
                    }
                }
                // Written after HTMLBody, so when both HTML and RTF are present the RTF assignment
                // comes last.
                if (!string.IsNullOrEmpty(nt.RTFBody))
                {
                    newNoteItem.RTFBody = nt.RTFBody;
                }
                newNoteItem.SenderEmailAddress = nt.SenderEmailAddress;
                newNoteItem.SenderEmailType = nt.SenderEmailType;
                newNoteItem.SenderEntryID = nt.SenderEntryID;
                newNoteItem.SenderName = nt.SenderName;
                newNoteItem.Sensitivity = nt.Sensitivity;
                newNoteItem.Sent = nt.Sent;
                if (nt.SentOn != DateTime.MaxValue && nt.SentOn != DateTime.MinValue)
                {
                    newNoteItem.SentOn = nt.SentOn;
                }
                newNoteItem.SentOnBehalfOfEmailAddress = nt.SentOnBehalfOfEmailAddress;
                newNoteItem.SentOnBehalfOfEmailType = nt.SentOnBehalfOfEmailType;
                newNoteItem.SentOnBehalfOfEntryID = nt.SentOnBehalfOfEntryID;
                newNoteItem.SentOnBehalfOfName = nt.SentOnBehalfOfName;
                newNoteItem.Top = nt.Top;
                // The message class is fixed to "IPM.StickyNote" whatever the source item carried.
                newNoteItem.MessageClass = "IPM.StickyNote";
                newNoteItem.To = nt.To;
                newNoteItem.UnRead = nt.UnRead;
                newNoteItem.VotingOptions = nt.VotingOptions;
                newNoteItem.VotingResponse = nt.VotingResponse;
            }
            catch (Exception objEx)
            {
                // Any assignment failure other than Categories ends the copy; fields already set
                // remain, and false makes the caller return without saving.
                m_objLogFile.LogError(CLASS_NAME, methodName, " Exception :" + objEx);
                return false;
            }
            return true;
        }
        #endregion
        #endregion
    }
}
