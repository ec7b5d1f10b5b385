// Stand-in for the Redemption library: the MAPI objects that hold properties and fields (items and
// attachments), an item's attachments and recurrence pattern. An item enters its folder, written as
// XML with every property that holds a value, when it is saved.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using MimeKit;

namespace Redemption
{
    public abstract class RDOProps
    {
        public Dictionary<object, object> Fields { get; } = new Dictionary<object, object>();

        public void set_Fields(object key, object value)
        {
            Fields[key] = value;
        }

        public virtual void Save()
        {
        }

        /// <summary>
        /// An element holding each public settable property of the source that holds an enum or a value other than its type's default, and the source's fields
        /// </summary>
        internal static XElement Write(string name, object source)
        {
            XElement element = new XElement(name);
            foreach (PropertyInfo property in source.GetType().GetProperties())
            {
                object value = property.GetSetMethod() != null ? property.GetValue(source) : null;
                if (value != null && (value.GetType().IsEnum || !(value.GetType().IsValueType && value.Equals(Activator.CreateInstance(value.GetType())))))
                {
                    element.Add(new XElement(property.Name, Text(value)));
                }
            }
            if (source is RDOProps props)
            {
                foreach (KeyValuePair<object, object> field in props.Fields)
                {
                    element.Add(new XElement("field", new XAttribute("key", Text(field.Key)), Text(field.Value)));
                }
            }
            return element;
        }

        private static string Text(object value)
        {
            return value is DateTime date ? date.ToString("o") : Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    public class RDOMail : RDOProps
    {
        private XElement m_saved;
        internal RDORecurrencePattern m_recurrencePattern;

        public RDOAttachments Attachments { get; } = new RDOAttachments();

        public object Parent { get; internal set; }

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

        /// <summary>
        /// Writes the item into its folder, or again in its place when it was saved before
        /// </summary>
        public override void Save()
        {
            RDOFolder folder = (RDOFolder)Parent;
            XElement element = ToXml();
            if (m_saved == null)
            {
                folder.m_element.Add(element);
            }
            else
            {
                m_saved.ReplaceWith(element);
            }
            m_saved = element;
            folder.m_store.Save();
        }

        /// <summary>
        /// Writes the item alone to a file
        /// </summary>
        public void SaveAs(string path, object type)
        {
            // The type argument is ignored and the item is always written as XML, unlike
            // Redemption, whose SaveAs writes the format that type names, such as MSG or EML.
            new XDocument(ToXml()).Save(path);
        }

        /// <summary>
        /// Reads an EML file into the item
        /// </summary>
        public void Import(string path, object type)
        {
            // The type argument is ignored and every file is parsed as a MIME message, unlike
            // Redemption, whose Import reads the file according to the type given.
            MimeMessage message = MimeMessage.Load(path);
            Subject = message.Subject;
            Body = message.TextBody;
            HTMLBody = message.HtmlBody;
            foreach (MailboxAddress sender in message.From.Mailboxes)
            {
                SenderName = sender.Name;
                SenderEmailAddress = sender.Address;
            }
            To = message.To.ToString();
            CC = message.Cc.ToString();
            SentOn = message.Date.LocalDateTime;
            foreach (MimeEntity entity in message.Attachments)
            {
                if (entity is MimePart part)
                {
                    using MemoryStream content = new MemoryStream();
                    part.Content.DecodeTo(content);
                    Attachments.Add(content.ToArray(), rdoAttachmentType.olByValue, Attachments.m_attachments.Count + 1, part.FileName).FileName = part.FileName;
                }
            }
        }

        internal virtual XElement ToXml()
        {
            XElement element = Write("item", this);
            element.Add(new XAttribute("kind", GetType().Name));
            foreach (RDOAttachment attachment in Attachments.m_attachments)
            {
                element.Add(attachment.ToXml());
            }
            if (m_recurrencePattern != null)
            {
                element.Add(Write("recurrence", m_recurrencePattern));
            }
            return element;
        }
    }

    public class RDOAttachments
    {
        internal readonly List<RDOAttachment> m_attachments = new List<RDOAttachment>();

        /// <summary>
        /// Adds an attachment from a file path, whose bytes are read now, or from a byte array
        /// </summary>
        public RDOAttachment Add(object Source, object Type, object Position, object DisplayName)
        {
            // The Type argument is ignored and every attachment keeps a copy of its bytes, unlike
            // Redemption, where the type chooses how the attachment is stored, for example by
            // value or by reference.
            RDOAttachment attachment = new RDOAttachment();
            if (Source is string path)
            {
                attachment.m_data = File.ReadAllBytes(path);
                attachment.FileName = Path.GetFileName(path);
            }
            else
            {
                attachment.m_data = (byte[])Source;
            }
            attachment.Position = Convert.ToInt32(Position);
            attachment.DisplayName = Convert.ToString(DisplayName);
            m_attachments.Add(attachment);
            return attachment;
        }
    }

    public class RDOAttachment : RDOProps
    {
        internal byte[] m_data;

        public string DisplayName { get; set; }
        public string FileName { get; set; }
        public bool Hidden { get; set; }
        public string PathName { get; set; }
        public int Position { get; set; }

        internal XElement ToXml()
        {
            XElement element = Write("attachment", this);
            element.Add(new XElement("data", Convert.ToBase64String(m_data ?? new byte[0])));
            return element;
        }
    }

    public class RDORecurrencePattern
    {
        public rdoRecurrenceType RecurrenceType { get; set; }
        public int Interval { get; set; }
        public int Occurrences { get; set; }
        public DateTime PatternStartDate { get; set; }
        public DateTime PatternEndDate { get; set; }
        public bool NoEndDate { get; set; }
        public int DayOfWeekMask { get; set; }
        public int DayOfMonth { get; set; }
        public int Instance { get; set; }
        public int MonthOfYear { get; set; }
    }
}
