/*
 * Copies a calendar appointment from the source messaging model into a new Redemption appointment
 * inside a PST folder, then adds its attachments and its recurrence. setProperties is the entry
 * point: it creates the item in the given folder, calls AppointmentItemToRDOAppt to copy the
 * scalar properties, walks the attachments, and then either saves a plain item or builds a
 * recurrence pattern before saving. A monthly "Nth weekday" rule with several week-day entries is
 * handled by removing the first entry from the source object and calling setProperties again, so
 * each further entry becomes a separate appointment in the same folder. Failures are written to
 * m_objLogFile and reported through a false return value rather than thrown.
 */
namespace PSTWriter
{
    #region Using Directives
    using System;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Redemption;
    using TORTEZA.SysMessagingItems;
    #endregion
    public partial class RedemptionWriter : PSTWriter
    {

        #region Private Methods

        /// <summary>
        /// To set properties of AppointmentItem on RDOAppointmentItem
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool AppointmentItemToRDOAppt(AppointmentItem objMessagingItem, ref RDOAppointmentItem objCurRecMsg)
        {
            // Used only as the method label in log entries.
            string METHOD_NAME = "AppointmentItemToRDOAppt";
            // One outer try covers the whole property copy, so an exception on any property not
            // guarded below stops the copy and the method returns false.
            try
            {
                // The message class is set before anything else and does not depend on the source
                // item.
                objCurRecMsg.MessageClass = "IPM.Appointment";
                objCurRecMsg.AlternateRecipientAllowed = objMessagingItem.AlternateRecipientAllowed;
                objCurRecMsg.AutoForwarded = objMessagingItem.AutoForwarded;
                objCurRecMsg.BCC = objMessagingItem.BCC;
                objCurRecMsg.BillingInformation = objMessagingItem.BillingInformation;

                // A null body is skipped so the new item keeps whatever body it already has
                // instead of being given a null value.
                if (objMessagingItem.Body != null)
                    objCurRecMsg.Body = objMessagingItem.Body;
                objCurRecMsg.BodyFormat = objMessagingItem.BodyFormat;
                // The source busy status is cast by its numeric value into Redemption's enum, so
                // the two enums must share numbering; the casts to rdoMeetingStatus and
                // rdoNetMeetingType below work the same way.
                objCurRecMsg.BusyStatus = (rdoBusyStatus)objMessagingItem.BusyStatus;
                // Categories get their own try so a failure here is logged and the remaining
                // properties are still copied.
                try
                {
                    objCurRecMsg.Categories = objMessagingItem.Categories;
                }
                catch (System.Exception eCat)
                {
                    m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "error in setting categories", eCat);

                }
                objCurRecMsg.CC = objMessagingItem.CC;
                objCurRecMsg.Companies = objMessagingItem.Companies;
                objCurRecMsg.ConferenceServerAllowExternal = objMessagingItem.ConferenceServerAllowExternal;
                objCurRecMsg.ConferenceServerPassword = objMessagingItem.ConferenceServerPassword;
                objCurRecMsg.ConversationTopic = objMessagingItem.ConversationTopic;
                // DateTime.MinValue and DateTime.MaxValue are treated as "no value": the target
                // date is written only when the source date lies strictly between them, and the
                // same test guards every date below.
                if (objMessagingItem.DeferredDeliveryTime != DateTime.MaxValue && objMessagingItem.DeferredDeliveryTime != DateTime.MinValue)
                    objCurRecMsg.DeferredDeliveryTime = objMessagingItem.DeferredDeliveryTime;
                objCurRecMsg.DeleteAfterSubmit = objMessagingItem.DeleteAfterSubmit;
                objCurRecMsg.DownloadPictures = objMessagingItem.DownloadPictures;
                if (objMessagingItem.EndInEndTimeZone != DateTime.MinValue && objMessagingItem.EndInEndTimeZone != DateTime.MaxValue)
                    objCurRecMsg.EndInEndTimeZone = objMessagingItem.EndInEndTimeZone;
                if (objMessagingItem.EndUTC != DateTime.MinValue && objMessagingItem.EndUTC != DateTime.MaxValue)
                    objCurRecMsg.EndUTC = objMessagingItem.EndUTC;
                if (objMessagingItem.FlagDueBy != DateTime.MinValue && objMessagingItem.FlagDueBy != DateTime.MaxValue)
                    objCurRecMsg.FlagDueBy = objMessagingItem.FlagDueBy;
                objCurRecMsg.FlagIcon = objMessagingItem.FlagIcon;
                objCurRecMsg.FlagRequest = objMessagingItem.FlagRequest;
                objCurRecMsg.FlagStatus = objMessagingItem.FlagStatus;
                objCurRecMsg.GlobalAppointmentID = objMessagingItem.GlobalAppointmentID;
                objCurRecMsg.HidePaperClip = objMessagingItem.HidePaperClip;
                // As with Body, a null HTML body is not copied.
                if (objMessagingItem.HTMLBody != null)
                    objCurRecMsg.HTMLBody = objMessagingItem.HTMLBody;
                // Importance is copied only when it is 0, 1 or 2; any other value, for example 5
                // or -1, leaves the target's importance unchanged.
                if (objMessagingItem.Importance >= 0 && objMessagingItem.Importance <= 2)
                    objCurRecMsg.Importance = objMessagingItem.Importance;
                objCurRecMsg.InternetCodepage = objMessagingItem.InternetCodepage;
                objCurRecMsg.IsOnlineMeeting = objMessagingItem.IsOnlineMeeting;
                objCurRecMsg.Location = objMessagingItem.Location;
                objCurRecMsg.MeetingStatus = (rdoMeetingStatus)objMessagingItem.MeetingStatus;
                objCurRecMsg.MeetingWorkspaceURL = objMessagingItem.MeetingWorkspaceURL;
                objCurRecMsg.Mileage = objMessagingItem.Mileage;
                objCurRecMsg.NetMeetingAutoStart = objMessagingItem.NetMeetingAutoStart;
                objCurRecMsg.NetMeetingDocPathName = objMessagingItem.NetMeetingDocPathName;
                objCurRecMsg.NetMeetingOrganizerAlias = objMessagingItem.NetMeetingOrganizerAlias;
                objCurRecMsg.NetMeetingServer = objMessagingItem.NetMeetingServer;
                objCurRecMsg.NetMeetingType = (rdoNetMeetingType)objMessagingItem.NetMeetingType;
                objCurRecMsg.NetShowURL = objMessagingItem.NetShowURL;
                objCurRecMsg.NoAging = objMessagingItem.NoAging;
                objCurRecMsg.OptionalAttendees = objMessagingItem.OptionalAttendees;
                objCurRecMsg.OriginatorDeliveryReportRequested = objMessagingItem.OriginatorDeliveryReportRequested;
                objCurRecMsg.ReadReceiptRequested = objMessagingItem.ReadReceiptRequested;
                objCurRecMsg.ReceivedByEntryID = objMessagingItem.ReceivedByEntryID;
                objCurRecMsg.ReceivedByName = objMessagingItem.ReceivedByName;
                objCurRecMsg.ReceivedOnBehalfOfEntryID = objMessagingItem.ReceivedOnBehalfOfEntryID;
                objCurRecMsg.ReceivedOnBehalfOfName = objMessagingItem.ReceivedOnBehalfOfName;

                if (objMessagingItem.ReceivedTime != DateTime.MinValue && objMessagingItem.ReceivedTime != DateTime.MaxValue)
                    objCurRecMsg.ReceivedTime = objMessagingItem.ReceivedTime;
                objCurRecMsg.RecipientReassignmentProhibited = objMessagingItem.RecipientReassignmentProhibited;


                // Reminder fields are copied only when the source reminder is on, so an item with
                // ReminderSet false keeps the target's default reminder values, including
                // ReminderSet itself.
                if (objMessagingItem.ReminderSet == true)
                {
                    objCurRecMsg.ReminderMinutesBeforeStart = objMessagingItem.ReminderMinutesBeforeStart;
                    objCurRecMsg.ReminderOverrideDefault = objMessagingItem.ReminderOverrideDefault;
                    objCurRecMsg.ReminderPlaySound = objMessagingItem.ReminderPlaySound;
                    objCurRecMsg.ReminderSet = objMessagingItem.ReminderSet;
                    objCurRecMsg.ReminderSoundFile = objMessagingItem.ReminderSoundFile;
                    // Inside the reminder block the reminder time still gets the same
                    // MinValue/MaxValue guard as the other dates.
                    if (objMessagingItem.ReminderTime != DateTime.MinValue && objMessagingItem.ReminderTime != DateTime.MaxValue)
                        objCurRecMsg.ReminderTime = objMessagingItem.ReminderTime;
                }
                if (objMessagingItem.ReplyTime != DateTime.MinValue && objMessagingItem.ReplyTime != DateTime.MaxValue)
                    objCurRecMsg.ReplyTime = objMessagingItem.ReplyTime;
                objCurRecMsg.RequiredAttendees = objMessagingItem.RequiredAttendees;
                objCurRecMsg.Resources = objMessagingItem.Resources;
                objCurRecMsg.ResponseRequested = objMessagingItem.ResponseRequested;
                // A null RTF body is skipped, matching the Body and HTMLBody handling.
                if (objMessagingItem.RTFBody != null)
                    objCurRecMsg.RTFBody = objMessagingItem.RTFBody;
                objCurRecMsg.SendAsICal = objMessagingItem.SendAsICal;
                objCurRecMsg.SenderEmailAddress = objMessagingItem.SenderEmailAddress;
                objCurRecMsg.SenderEmailType = objMessagingItem.SenderEmailType;
                objCurRecMsg.SenderEntryID = objMessagingItem.SenderEntryID;
                objCurRecMsg.SenderName = objMessagingItem.SenderName;
                objCurRecMsg.Sensitivity = objMessagingItem.Sensitivity;
                if (objMessagingItem.SentOn != DateTime.MinValue && objMessagingItem.SentOn != DateTime.MaxValue)
                    objCurRecMsg.SentOn = objMessagingItem.SentOn;
                objCurRecMsg.SentOnBehalfOfEmailAddress = objMessagingItem.SentOnBehalfOfEmailAddress;
                objCurRecMsg.SentOnBehalfOfEmailType = objMessagingItem.SentOnBehalfOfEmailType;
                objCurRecMsg.SentOnBehalfOfEntryID = objMessagingItem.SentOnBehalfOfEntryID;
                objCurRecMsg.SentOnBehalfOfName = objMessagingItem.SentOnBehalfOfName;
                if (objMessagingItem.StartInStartTimeZone != DateTime.MinValue && objMessagingItem.StartInStartTimeZone != DateTime.MaxValue)
                    objCurRecMsg.StartInStartTimeZone = objMessagingItem.StartInStartTimeZone;
                if (objMessagingItem.StartUTC != DateTime.MinValue && objMessagingItem.StartUTC != DateTime.MaxValue)
                    objCurRecMsg.StartUTC = objMessagingItem.StartUTC;
                // Start and End are written after StartUTC, StartInStartTimeZone, EndUTC and
                // EndInEndTimeZone, so if the target links these values, the local Start and End
                // are the ones written last.
                if (objMessagingItem.Start != DateTime.MinValue && objMessagingItem.Start != DateTime.MaxValue)
                    objCurRecMsg.Start = objMessagingItem.Start;
                if (objMessagingItem.End != DateTime.MinValue && objMessagingItem.End != DateTime.MaxValue)
                    objCurRecMsg.End = objMessagingItem.End;
                objCurRecMsg.Duration = objCurRecMsg.Duration;
                // AllDayEvent is set after Start and End have been written.
                objCurRecMsg.AllDayEvent = objMessagingItem.AllDayEvent;
                objCurRecMsg.Subject = objMessagingItem.Subject;
                objCurRecMsg.To = objMessagingItem.To;
                objCurRecMsg.UnRead = objMessagingItem.UnRead;
                objCurRecMsg.VotingOptions = objMessagingItem.VotingOptions;
                objCurRecMsg.VotingResponse = objMessagingItem.VotingResponse;
            }
            catch (System.Exception ex)
            {
                // Properties assigned before the exception stay on the item; the false return
                // makes setProperties stop without saving it.
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, " Exception : in Propert assigning" + ex);
                return false;
            }
            // True is returned only when every assignment in the outer try completed.
            return true;
        }


        /// <summary>
        /// To set properties for AppointmentItem
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool setProperties(AppointmentItem p_AppointmentItem, RDOFolder p_RdoFolder)
        {
            // Used only as the method label in log entries.
            string METHOD_NAME = "setProperties";
            RDOAppointmentItem objCurRecMsg;
            AppointmentItem objMessagingItem;
            // Starts as true and becomes false when a recurrence branch or the outer catch fails;
            // it is the value returned on every path except the early return after a failed
            // property copy.
            bool retVal = true;
            try
            {
                objMessagingItem = p_AppointmentItem;

                // Every call creates a new appointment in the folder, including the recursive
                // calls made for relative monthly rules, so each call yields one more item.
                objCurRecMsg = (RDOAppointmentItem)p_RdoFolder.Items.Add(Redemption.rdoItemType.olAppointmentItem);

                // If the property copy fails, the new item is returned without Save being called
                // here.
                if (!AppointmentItemToRDOAppt(objMessagingItem, ref objCurRecMsg))
                    return false;
                // Attachments are processed only when the collection exists and has at least one
                // entry.
                if (objMessagingItem.Attachments != null && objMessagingItem.Attachments.Count > 0)
                {
                    // Shared across loop iterations so the release step after each iteration can
                    // free whichever attachment object the last branch produced.
                    RDOAttachment objRDOAttachment = null;
                    for (int indexCount = 0; indexCount < objMessagingItem.Attachments.Count; indexCount++)
                    {
                        // Each attachment has its own try, so one failing attachment is logged and
                        // the loop moves on to the next.
                        try
                        {
                            TORTEZA.SysMessagingItems.Attachment objCurAttachment = objMessagingItem.Attachments[indexCount];
                            if (objCurAttachment != null)
                            {
                                // An OLE object is added straight from its byte array, keeping its
                                // own type, position and display name, with no file on disk.
                                if (objCurAttachment.IsOLEObject)
                                {
                                    objRDOAttachment = objCurRecMsg.Attachments.Add(objCurAttachment.AsArray, objCurAttachment.Type,
                                       objCurAttachment.Position, objCurAttachment.DisplayName);
                                    objRDOAttachment.Save();
                                }
                                else if (!objCurAttachment.IsEmbeded)
                                {
                                    // The temporary files go into an "Attach" folder beside the
                                    // PST file named by m_pstFileName; the folder is created on
                                    // first use.
                                    string strAttachmentStore = System.IO.Path.GetDirectoryName(m_pstFileName);
                                    strAttachmentStore = strAttachmentStore + System.IO.Path.DirectorySeparatorChar + "Attach";
                                    if (!Directory.Exists(strAttachmentStore))
                                    {
                                        Directory.CreateDirectory(strAttachmentStore);
                                    }
                                    // NUL, carriage return and line feed characters are removed
                                    // from the source file name, and the cleaned name is written
                                    // back to the source attachment.
                                    if (objCurAttachment.FileName != null)
                                    {
                                        objCurAttachment.FileName = objCurAttachment.FileName.Replace("\0", "");
                                        objCurAttachment.FileName = objCurAttachment.FileName.Replace("\r", "");
                                        objCurAttachment.FileName = objCurAttachment.FileName.Replace("\n", "");
                                    }
                                    // The name is chosen in order: file name, then display name,
                                    // then "Sys_Recovered" plus the extension, then plain
                                    // "Sys_Recovered". Example: a null FileName, an empty
                                    // DisplayName and Extension ".pdf" give "Sys_Recovered.pdf".
                                    string attFileName = string.Empty;
                                    if (!string.IsNullOrEmpty(objCurAttachment.FileName))
                                    {
                                        attFileName = objCurAttachment.FileName;
                                    }
                                    else if (!string.IsNullOrEmpty(objCurAttachment.DisplayName))
                                    {
                                        attFileName = objCurAttachment.DisplayName;
                                    }
                                    else if (!string.IsNullOrEmpty(objCurAttachment.Extension))
                                    {
                                        attFileName = "Sys_Recovered" + objCurAttachment.Extension;
                                    }
                                    else
                                    {
                                        attFileName = "Sys_Recovered";
                                    }
                                    // The chosen name goes through removeInvalidChar before it
                                    // becomes part of the path.
                                    attFileName = removeInvalidChar(attFileName);
                                    // Every branch appends the same cleaned name to the Attach
                                    // folder path.
                                    if (!string.IsNullOrEmpty(objCurAttachment.FileName))
                                    {
                                        strAttachmentStore = strAttachmentStore + System.IO.Path.DirectorySeparatorChar + attFileName;
                                    }
                                    else if (!string.IsNullOrEmpty(objCurAttachment.DisplayName))
                                    {
                                        strAttachmentStore = strAttachmentStore + System.IO.Path.DirectorySeparatorChar + attFileName;
                                    }
                                    else
                                    {
                                        strAttachmentStore = strAttachmentStore + System.IO.Path.DirectorySeparatorChar + attFileName;
                                    }
                                    byte[] byteArray = objCurAttachment.AsArray;
                                    // Writes the raw bytes; an existing file with the same name in
                                    // the Attach folder is replaced.
                                    System.IO.File.WriteAllBytes(strAttachmentStore, byteArray);
                                    // The finally deletes the temporary file whether or not adding
                                    // and saving the attachment succeeded, so the Attach folder
                                    // keeps no copy.
                                    try
                                    {
                                        // The attachment is added by value at position indexCount,
                                        // and its display name is the cleaned FileName, which may
                                        // be empty when the file name came from one of the
                                        // fallbacks.
                                        objRDOAttachment = objCurRecMsg.Attachments.Add(strAttachmentStore, rdoAttachmentType.olByValue, indexCount, objCurAttachment.FileName);
                                        objRDOAttachment.Save();
                                    }
                                    finally
                                    {
                                        if (System.IO.File.Exists(strAttachmentStore))
                                        {
                                            System.IO.File.Delete(strAttachmentStore);
                                        }
                                    }
                                }
                                else
                                {
                                    // Embedded items are passed to
                                    // MapToRDOEmbeddedAttachmentObject with the target item
                                    // wrapped as an object and the source type given as a
                                    // lowercase type-name string.
                                    object wrapObj = objCurRecMsg;
                                    MapToRDOEmbeddedAttachmentObject("torteza.sysmessagingitems.appointmentitem", ref wrapObj, ref objRDOAttachment, objCurAttachment);
                                    wrapObj = null;
                                }
                            }
                            // Clears the loop's reference to the source attachment before the next
                            // iteration.
                            objCurAttachment = null;
                        }
                        catch (System.Exception ex)
                        {
                            m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "While adding attachment :: ", ex);
                        }
                        // Runs after the try/catch, so the COM attachment object is released after
                        // every iteration, including a failed one, and the variable is cleared so
                        // a later iteration cannot release it again.
                        if (objRDOAttachment != null)
                        {
                            if (Marshal.IsComObject(objRDOAttachment)) Marshal.ReleaseComObject(objRDOAttachment);
                            objRDOAttachment = null;
                        }
                    }
                }
                // Non-recurring items skip this whole block and are saved at the end of the
                // method.
                if (objMessagingItem.IsRecurring)
                {
                    // When the source has a raw recurrence state and a positive recurrence type,
                    // both are written directly as named MAPI properties and the method returns
                    // without building a recurrence pattern.
                    if (objMessagingItem != null && objMessagingItem.RecurrenceState != null
                        && objMessagingItem.RecurrenceType > 0)
                    {
                        // Each raw property has its own try, so a failure is logged and the item
                        // is still saved.
                        try
                        {
                            if (objMessagingItem.RecurrenceType > 0)
                                objCurRecMsg.set_Fields(@"http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82310003", objMessagingItem.RecurrenceType);
                        }
                        catch (System.Exception eCurRecState)
                        {
                            m_objLogFile.LogInformation("Error in setting recurrence type");
                            m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, eCurRecState);

                        }
                        try
                        {
                            // An empty recurrence state is not written, but the item is still
                            // saved with the type written above.
                            if (!string.IsNullOrEmpty(objMessagingItem.RecurrenceState))
                                objCurRecMsg.set_Fields(@"http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82160102", objMessagingItem.RecurrenceState);
                        }
                        catch (System.Exception eCurRecState)
                        {
                            m_objLogFile.LogInformation("Error in setting recurrence state");
                            m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, eCurRecState);
                        }
                        // The item is saved here and then returned, so none of the pattern
                        // branches below run for these items.
                        objCurRecMsg.Save();
                        return retVal;
                    }

                    RDORecurrencePattern objRecPattern = null;
                    // Otherwise the recurrence is rebuilt from the structured RecurrenceObject
                    // through the item's recurrence pattern, and the item is saved inside each
                    // branch.
                    objRecPattern = objCurRecMsg.GetRecurrencePattern();
                    TORTEZA.SysMessagingItems.Recurrence curRecurrence = objMessagingItem.RecurrenceObject;
                    // Each case sets up the pattern and returns from inside the switch. The daily
                    // and weekly cases always save; the monthly and yearly cases save only when
                    // their sub-object is present, and the default case returns without saving.
                    switch (objMessagingItem.RecurrenceObject.RecurrencePattern)
                    {
                        case RecType.rtDaily:
                            // In the daily case only, a pattern failure is caught here: retVal
                            // becomes false, but the item is still saved below.
                            try
                            {
                                if (curRecurrence.DailyRecurrence != null)
                                {
                                    objRecPattern.RecurrenceType = rdoRecurrenceType.olRecursDaily;
                                    // The interval is written only when it is positive, so 0 or a
                                    // negative value keeps the pattern's current interval.
                                    if (curRecurrence.DailyRecurrence.Interval > 0)
                                        objRecPattern.Interval = curRecurrence.DailyRecurrence.Interval;
                                    objRecPattern.Occurrences = curRecurrence.DailyRecurrence.Occurrence;
                                    // The start date uses the same MinValue/MaxValue guard as the
                                    // item dates; in every recurrence case, if the guard fails the
                                    // pattern keeps its own start date.
                                    if (curRecurrence.RecurrenceStartDate != DateTime.MinValue && curRecurrence.RecurrenceStartDate != DateTime.MaxValue)
                                        objRecPattern.PatternStartDate = curRecurrence.RecurrenceStartDate;
                                    // With an end date, a usable RecurrenceEndDate is written. If
                                    // it equals the start date, one millisecond is added so the
                                    // stored end is later than the start; for example, a start and
                                    // end both at 09:00:00.000 give an end of 09:00:00.001.
                                    // Without an end date, NoEndDate is set instead.
                                    if (!curRecurrence.DailyRecurrence.NoEndDate)
                                    {
                                        if (curRecurrence.RecurrenceEndDate != DateTime.MinValue && curRecurrence.RecurrenceEndDate != DateTime.MaxValue)
                                        {
                                            if (curRecurrence.RecurrenceEndDate == curRecurrence.RecurrenceStartDate)
                                            {
                                                objRecPattern.PatternEndDate = curRecurrence.RecurrenceEndDate.AddMilliseconds(1);
                                            }
                                            else
                                            {
                                                objRecPattern.PatternEndDate = curRecurrence.RecurrenceEndDate;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        objRecPattern.NoEndDate = true;
                                    }
                                    // "Every weekday" sets mask 62, the same value the yearly case
                                    // uses for WeekDays.Weekday.
                                    if (curRecurrence.DailyRecurrence.EveryWeekDay)
                                        objRecPattern.DayOfWeekMask = 62;
                                }
                            }
                            catch (System.Exception)
                            {
                                retVal = false;
                            }
                            objCurRecMsg.Save();
                            return retVal;
                        // The weekly case has no inner try, so an exception here reaches the outer
                        // catch and the item is not saved.
                        case RecType.rtWeekly:
                            if (objMessagingItem.RecurrenceObject.WeeklyRecurrence != null)
                            {
                                objRecPattern.RecurrenceType = rdoRecurrenceType.olRecursWeekly;
                                // Unlike the daily case, the weekly interval is copied without
                                // checking for a positive value.
                                objRecPattern.Interval = curRecurrence.WeeklyRecurrence.Interval;
                                objRecPattern.Occurrences = curRecurrence.WeeklyRecurrence.Occurrence;
                                if (curRecurrence.RecurrenceStartDate != DateTime.MinValue && curRecurrence.RecurrenceStartDate != DateTime.MaxValue)
                                    objRecPattern.PatternStartDate = curRecurrence.RecurrenceStartDate;
                                if (!curRecurrence.WeeklyRecurrence.NoEndDate)
                                {
                                    if (curRecurrence.RecurrenceEndDate != DateTime.MinValue && curRecurrence.RecurrenceEndDate != DateTime.MaxValue)
                                    {
                                        if (curRecurrence.RecurrenceEndDate == curRecurrence.RecurrenceStartDate)
                                        {
                                            objRecPattern.PatternEndDate = curRecurrence.RecurrenceEndDate.AddMilliseconds(1);
                                        }
                                        else
                                        {
                                            objRecPattern.PatternEndDate = curRecurrence.RecurrenceEndDate;
                                        }
                                    }
                                }
                                else
                                {
                                    objRecPattern.NoEndDate = true;
                                }
                                // WeekDays is a ';'-separated list of day numbers 0 to 6. Each
                                // matching token ORs that day's flag into the mask, and other
                                // tokens are ignored; for example, "1;3;5" sets the Monday,
                                // Wednesday and Friday flags.
                                string inDays = curRecurrence.WeeklyRecurrence.WeekDays;
                                string[] str = inDays.Split(new char[1] { ';' });
                                foreach (string s in str)
                                {
                                    switch (s)
                                    {
                                        case "0":
                                            objRecPattern.DayOfWeekMask |= (Int32)RecWeekDays.Sunday;
                                            break;
                                        case "1":
                                            objRecPattern.DayOfWeekMask |= (Int32)RecWeekDays.Monday;
                                            break;
                                        case "2":
                                            objRecPattern.DayOfWeekMask |= (Int32)RecWeekDays.Tuesday;
                                            break;
                                        case "3":
                                            objRecPattern.DayOfWeekMask |= (Int32)RecWeekDays.Wednesday;
                                            break;
                                        case "4":
                                            objRecPattern.DayOfWeekMask |= (Int32)RecWeekDays.Thursday;
                                            break;
                                        case "5":
                                            objRecPattern.DayOfWeekMask |= (Int32)RecWeekDays.Friday;
                                            break;
                                        case "6":
                                            objRecPattern.DayOfWeekMask |= (Int32)RecWeekDays.Saturday;
                                            break;
                                    }
                                }
                            }
                            // The weekly item is saved even when WeeklyRecurrence is null, in
                            // which case no pattern values were set.
                            objCurRecMsg.Save();
                            return retVal;

                        case RecType.rtMonthly:
                            if (objMessagingItem.RecurrenceObject.MonthlyRecurrence != null)
                            {
                                // An absolute rule repeats on a fixed day of the month; any other
                                // sub-type is handled below as an Nth-weekday rule.
                                if (curRecurrence.MonthlyRecurrence.RecSubType == RecSubType.Absolute)
                                {
                                    objRecPattern.RecurrenceType = rdoRecurrenceType.olRecursMonthly;
                                    objRecPattern.DayOfMonth = curRecurrence.MonthlyRecurrence.DayOfMonth;
                                    objRecPattern.Interval = curRecurrence.MonthlyRecurrence.Interval;
                                    objRecPattern.Occurrences = curRecurrence.MonthlyRecurrence.Occurrence;

                                    if (curRecurrence.RecurrenceStartDate != DateTime.MinValue && curRecurrence.RecurrenceStartDate != DateTime.MaxValue)
                                        objRecPattern.PatternStartDate = curRecurrence.RecurrenceStartDate;
                                    if (!curRecurrence.MonthlyRecurrence.NoEndDate)
                                    {
                                        if (curRecurrence.RecurrenceEndDate != DateTime.MinValue && curRecurrence.RecurrenceEndDate != DateTime.MaxValue)
                                        {
                                            if (curRecurrence.RecurrenceEndDate == curRecurrence.RecurrenceStartDate)
                                            {
                                                objRecPattern.PatternEndDate = curRecurrence.RecurrenceEndDate.AddMilliseconds(1);
                                            }
                                            else
                                            {
                                                objRecPattern.PatternEndDate = curRecurrence.RecurrenceEndDate;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        objRecPattern.NoEndDate = true;
                                    }
                                    objCurRecMsg.Save();
                                }
                                else
                                {
                                    // Week_Day holds ';'-separated "instance.day" entries, such as
                                    // "2.1;4.3". Only the first entry is applied to this item; the
                                    // rest is written back to the source and handled by a
                                    // recursive call.
                                    string[] strRecWeek;
                                    string strWeek;
                                    int Index;
                                    string val = string.Empty;
                                    string[] weekDay;

                                    try
                                    {
                                        strRecWeek = null;

                                        strWeek = curRecurrence.MonthlyRecurrence.Week_Day;
                                        // The list is split before Week_Day is shortened, so
                                        // strRecWeek[0] is always the entry this call applies.
                                        strRecWeek = strWeek.Split(new char[1] { ';' });
                                        // Example: "2.1;4.3" leaves "4.3" for the next call. An
                                        // entry with no ';' leaves an empty string, which ends the
                                        // recursion.
                                        if (strWeek.Contains(";"))
                                        {
                                            Index = strWeek.IndexOf(';');
                                            strWeek = strWeek.Substring((Index + 1));
                                            curRecurrence.MonthlyRecurrence.Week_Day = strWeek;
                                        }
                                        else
                                        {
                                            strWeek = "";
                                            curRecurrence.MonthlyRecurrence.Week_Day = strWeek;
                                        }
                                        objRecPattern.RecurrenceType = rdoRecurrenceType.olRecursMonthNth;
                                        objRecPattern.Interval = curRecurrence.MonthlyRecurrence.Interval;
                                        objRecPattern.Occurrences = curRecurrence.MonthlyRecurrence.Occurrence;
                                        if (curRecurrence.RecurrenceStartDate != DateTime.MinValue && curRecurrence.RecurrenceStartDate != DateTime.MaxValue)
                                            objRecPattern.PatternStartDate = curRecurrence.RecurrenceStartDate;
                                        if (!curRecurrence.MonthlyRecurrence.NoEndDate)
                                        {
                                            if (curRecurrence.RecurrenceEndDate != DateTime.MinValue && curRecurrence.RecurrenceEndDate != DateTime.MaxValue)
                                            {
                                                if (curRecurrence.RecurrenceEndDate == curRecurrence.RecurrenceStartDate)
                                                {
                                                    objRecPattern.PatternEndDate = curRecurrence.RecurrenceEndDate.AddMilliseconds(1);
                                                }
                                                else
                                                {
                                                    objRecPattern.PatternEndDate = curRecurrence.RecurrenceEndDate;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            objRecPattern.NoEndDate = true;
                                        }

                                        // The mask is cleared first because this branch sets
                                        // exactly one day from a single entry.
                                        objRecPattern.DayOfWeekMask = 0;
                                        if (strRecWeek.Length > 0)
                                        {
                                            val = strRecWeek[0];
                                            // The text before the '.' becomes the instance and the
                                            // text after it the day number. For "2.1" that is
                                            // instance 2 with the Monday flag, meaning the second
                                            // Monday. A missing '.' or a non-numeric instance
                                            // throws and is caught below, setting retVal to false.
                                            weekDay = val.Split(new char[1] { '.' });
                                            objRecPattern.Instance = Convert.ToInt32(weekDay[0]);
                                            switch (weekDay[1])
                                            {
                                                case "0":
                                                    objRecPattern.DayOfWeekMask |= (Int32)RecWeekDays.Sunday;
                                                    break;
                                                case "1":
                                                    objRecPattern.DayOfWeekMask |= (Int32)RecWeekDays.Monday;
                                                    break;
                                                case "2":
                                                    objRecPattern.DayOfWeekMask |= (Int32)RecWeekDays.Tuesday;
                                                    break;
                                                case "3":
                                                    objRecPattern.DayOfWeekMask |= (Int32)RecWeekDays.Wednesday;
                                                    break;
                                                case "4":
                                                    objRecPattern.DayOfWeekMask |= (Int32)RecWeekDays.Thursday;
                                                    break;
                                                case "5":
                                                    objRecPattern.DayOfWeekMask |= (Int32)RecWeekDays.Friday;
                                                    break;
                                                case "6":
                                                    objRecPattern.DayOfWeekMask |= (Int32)RecWeekDays.Saturday;
                                                    break;
                                            }
                                        }
                                        objRecPattern.RecurrenceType = rdoRecurrenceType.olRecursMonthNth;

                                        // The item for this entry is saved before recursing, so
                                        // each entry's appointment is kept even if a later entry
                                        // fails.
                                        objCurRecMsg.Save();
                                        // The source recurrence object was changed in place, so
                                        // the recursive call sees only the remaining entries.
                                        objMessagingItem.RecurrenceObject = curRecurrence;
                                        if (!String.IsNullOrEmpty(strWeek))
                                        {
                                            // The recursive call creates another appointment in
                                            // the same folder, copies all properties and
                                            // attachments again, and its result becomes this
                                            // call's result. Example: "2.1;4.3" produces two
                                            // items, one for the second Monday and one for the
                                            // fourth Wednesday.
                                            retVal = setProperties(objMessagingItem, p_RdoFolder);
                                        }
                                    }
                                    catch (System.Exception e)
                                    {
                                        m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, " Exception(relative) :" + e);
                                        retVal = false;
                                    }
                                }
                            }
                            // If MonthlyRecurrence is null, the method returns here without saving
                            // the item.
                            return retVal;
                        case RecType.rtYearly:
                            if (objMessagingItem.RecurrenceObject.YearlyRecurrence != null)
                            {
                                // Type, interval, occurrences and dates are set first; the
                                // sub-type then decides between a fixed month and an Nth weekday,
                                // and the type is set again for each.
                                objRecPattern.RecurrenceType = rdoRecurrenceType.olRecursYearly;
                                objRecPattern.Interval = curRecurrence.YearlyRecurrence.Interval;
                                objRecPattern.Occurrences = curRecurrence.YearlyRecurrence.Occurrence;
                                if (curRecurrence.RecurrenceStartDate != DateTime.MinValue && curRecurrence.RecurrenceStartDate != DateTime.MaxValue)
                                    objRecPattern.PatternStartDate = curRecurrence.RecurrenceStartDate;
                                if (!curRecurrence.YearlyRecurrence.NoEndDate)
                                {
                                    if (curRecurrence.RecurrenceEndDate != DateTime.MinValue && curRecurrence.RecurrenceEndDate != DateTime.MaxValue)
                                    {
                                        if (curRecurrence.RecurrenceEndDate == curRecurrence.RecurrenceStartDate)
                                        {
                                            objRecPattern.PatternEndDate = curRecurrence.RecurrenceEndDate.AddMilliseconds(1);
                                        }
                                        else
                                        {
                                            objRecPattern.PatternEndDate = curRecurrence.RecurrenceEndDate;
                                        }
                                    }
                                }
                                else
                                {
                                    objRecPattern.NoEndDate = true;
                                }
                                // For an absolute yearly rule only the month is written, taken
                                // from the enum's numeric value.
                                if (curRecurrence.YearlyRecurrence.RecSubType == RecSubType.Absolute)
                                {
                                    objRecPattern.RecurrenceType = rdoRecurrenceType.olRecursYearly;
                                    objRecPattern.MonthOfYear = (Int32)curRecurrence.YearlyRecurrence.MonthOfYearEnum;
                                }
                                else
                                {
                                    // Week enums map to instances 1 to 4, and Last maps to 5. Any
                                    // value not listed keeps the default of 1.
                                    int val = 1;
                                    objRecPattern.RecurrenceType = rdoRecurrenceType.olRecursYearNth;
                                    switch (curRecurrence.YearlyRecurrence.WeekEnum)
                                    {
                                        case Weeks.First: val = 1;
                                            break;
                                        case Weeks.Second: val = 2;
                                            break;
                                        case Weeks.Third: val = 3;
                                            break;
                                        case Weeks.Fourth: val = 4;
                                            break;
                                        case Weeks.Last: val = 5;
                                            break;
                                    }
                                    objRecPattern.Instance = val;
                                    // A single day sets that day's flag alone; the combined values
                                    // use 62 for weekdays, 65 for weekend days and 127 for every
                                    // day. The mask is assigned, not ORed, so it holds only this
                                    // value.
                                    switch (curRecurrence.YearlyRecurrence.WeekDaysEnum)
                                    {
                                        case WeekDays.Sunday:
                                            objRecPattern.DayOfWeekMask = (Int32)RecWeekDays.Sunday;
                                            break;
                                        case WeekDays.Monday:
                                            objRecPattern.DayOfWeekMask = (Int32)RecWeekDays.Monday;
                                            break;
                                        case WeekDays.Tuesday:
                                            objRecPattern.DayOfWeekMask = (Int32)RecWeekDays.Tuesday;
                                            break;
                                        case WeekDays.Wednesday:
                                            objRecPattern.DayOfWeekMask = (Int32)RecWeekDays.Wednesday;
                                            break;
                                        case WeekDays.Thursday:
                                            objRecPattern.DayOfWeekMask = (Int32)RecWeekDays.Thursday;
                                            break;
                                        case WeekDays.Friday:
                                            objRecPattern.DayOfWeekMask = (Int32)RecWeekDays.Friday;
                                            break;
                                        case WeekDays.Saturday:
                                            objRecPattern.DayOfWeekMask = (Int32)RecWeekDays.Saturday;
                                            break;
                                        case WeekDays.Weekday:
                                            objRecPattern.DayOfWeekMask = 62;
                                            break;
                                        case WeekDays.WeekendDay:
                                            objRecPattern.DayOfWeekMask = 65;
                                            break;
                                        case WeekDays.EveryDay:
                                            objRecPattern.DayOfWeekMask = 127;
                                            break;
                                    }
                                }
                                // The yearly item is saved only when YearlyRecurrence is present;
                                // otherwise the method returns without saving.
                                objCurRecMsg.Save();
                            }
                            return retVal;
                        // A recurrence pattern not handled above returns without the item being
                        // saved.
                        default:
                            return retVal;
                    }
                }
                // Only non-recurring items reach this save; every recurring path has already
                // returned.
                objCurRecMsg.Save();
            }
            catch (System.Exception ex)
            {
                // Any exception that reaches this point is logged, and the item is not saved by
                // this call.
                retVal = false;
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, " Exception :" + ex);
            }
            return retVal;
        }
        #endregion Private Methods
    }
}
