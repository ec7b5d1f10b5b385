/*
 * Holds the fields that all kinds of message item share, as plain settable properties with no
 * logic, along with the Attachment record. Each class derived from GenericMessageItem sets
 * m_objIPMClassType in its constructor, so code that receives the base type can read that field to
 * tell the kind. Values never set keep the C# defaults: null strings, 0, false and
 * DateTime.MinValue.
 */
using System;
using System.Collections.Generic;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// There is one value for each derived class: Mail, ContactItem, DistListItem, AppointmentItem,
    /// TaskItem, NoteItem and JournalItem.
    /// </summary>
    public enum IPMClassType
    {
        MAIL,
        CONTACT,
        DISTLIST,
        APPOINTMENT,
        TASK,
        NOTE,
        JOURNAL
    }

    /// <summary>
    /// The properties all kinds of message items share
    /// </summary>
    public class GenericMessageItem
    {
        /// <summary>
        /// This is a public field, not a property. If no constructor sets it, it reads MAIL, the
        /// enum's value 0, so an item built as a plain GenericMessageItem counts as a mail.
        /// </summary>
        public IPMClassType m_objIPMClassType;

        /// <summary>
        /// It starts as an empty list, so attachments can be added at once; the setter can still
        /// replace it with null.
        /// </summary>
        public List<Attachment> Attachments { get; set; } = new List<Attachment>();
        public long Size { get; set; }
        /// <summary>
        /// Each DateTime property here that is never set reads DateTime.MinValue (0001-01-01), not
        /// null, so an unset date cannot be told apart from that value.
        /// </summary>
        public DateTime CreationTime { get; set; }
        public string EntryID { get; set; }

        public bool AlternateRecipientAllowed { get; set; }
        public bool AutoForwarded { get; set; }
        public bool DeleteAfterSubmit { get; set; }
        public bool DownloadPictures { get; set; }
        public bool HidePaperClip { get; set; }
        public bool NoAging { get; set; }
        public bool OriginatorDeliveryReportRequested { get; set; }
        public bool ReadReceiptRequested { get; set; }
        public bool RecipientReassignmentProhibited { get; set; }
        public bool ReminderOverrideDefault { get; set; }
        public bool ReminderPlaySound { get; set; }
        public bool ReminderSet { get; set; }
        public bool Sent { get; set; }
        public bool UnRead { get; set; }

        public int BodyFormat { get; set; }
        public int FlagIcon { get; set; }
        public int FlagStatus { get; set; }
        public int Importance { get; set; }
        public int InternetCodepage { get; set; }
        public int Sensitivity { get; set; }

        public DateTime DeferredDeliveryTime { get; set; }
        public DateTime ExpiryTime { get; set; }
        public DateTime FlagDueBy { get; set; }
        public DateTime ReceivedTime { get; set; }
        public DateTime ReminderTime { get; set; }
        public DateTime SentOn { get; set; }

        public string BCC { get; set; }
        public string BillingInformation { get; set; }
        public string Body { get; set; }
        public string Categories { get; set; }
        public string CC { get; set; }
        public string Companies { get; set; }
        public string ConversationIndex { get; set; }
        public string ConversationTopic { get; set; }
        public string FlagRequest { get; set; }
        public string HTMLBody { get; set; }
        public string MessageClass { get; set; }
        public string Mileage { get; set; }
        public string ReceivedByEntryID { get; set; }
        public string ReceivedByName { get; set; }
        public string ReceivedOnBehalfOfEntryID { get; set; }
        public string ReceivedOnBehalfOfName { get; set; }
        public string ReminderSoundFile { get; set; }
        public string RTFBody { get; set; }
        public string SenderEmailAddress { get; set; }
        public string SenderEmailType { get; set; }
        public string SenderEntryID { get; set; }
        public string SenderName { get; set; }
        public string SentOnBehalfOfEmailAddress { get; set; }
        public string SentOnBehalfOfEmailType { get; set; }
        public string SentOnBehalfOfEntryID { get; set; }
        public string SentOnBehalfOfName { get; set; }
        public string Subject { get; set; }
        public string To { get; set; }
        public string VotingOptions { get; set; }
        public string VotingResponse { get; set; }
    }

    /// <summary>
    /// Content can be carried as bytes in AsArray, as a PathName, or as a whole GenericMessageItem
    /// in EmbeddedMessage, whose own Attachments can nest further. Nothing here keeps these in
    /// agreement with IsEmbeded or Type.
    /// </summary>
    public class Attachment
    {
        public byte[] AsArray { get; set; }
        public bool AttachmentContactPhoto { get; set; }
        public int AttachmentLinkID { get; set; }
        public string ContentID { get; set; }
        public string DisplayName { get; set; }
        public GenericMessageItem EmbeddedMessage { get; set; }
        public string Extension { get; set; }
        public string FileName { get; set; }
        public bool Hidden { get; set; }
        public bool IsEmbeded { get; set; }
        public bool IsOLEObject { get; set; }
        public string PathName { get; set; }
        public int Position { get; set; }
        public int Type { get; set; }
    }
}
