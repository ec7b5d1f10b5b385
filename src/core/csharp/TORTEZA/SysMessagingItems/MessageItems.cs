/*
 * Defines one class for each item kind, each derived from GenericMessageItem. The only logic is in
 * the constructors, which set m_objIPMClassType to the matching IPMClassType value; everything
 * else is a settable property or field with C# defaults. Appointments and tasks can point to a
 * Recurrence, distribution lists hold DistListEntry members, and a mail can name the EML file it
 * came from. Nothing here checks that fields agree, such as End falling after Start or Duration
 * matching them.
 */
using System;
using System.Collections.Generic;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// A mail, with the EML file it was read from when there is one
    /// </summary>
    public class Mail : GenericMessageItem
    {
        /// <summary>
        /// MAIL is already the default value 0 of the field, so this assignment only makes the kind
        /// explicit.
        /// </summary>
        public Mail()
        {
            m_objIPMClassType = IPMClassType.MAIL;
        }

        /// <summary>
        /// Null unless set. The example program fills it with an absolute path taken from its
        /// second argument.
        /// </summary>
        public string m_strEMLFilePath;
    }

    /// <summary>
    /// A contact
    /// </summary>
    public class ContactItem : GenericMessageItem
    {
        /// <summary>
        /// The constructor fixes the kind as CONTACT, so a ContactItem passed as a
        /// GenericMessageItem can still be recognised.
        /// </summary>
        public ContactItem()
        {
            m_objIPMClassType = IPMClassType.CONTACT;
        }

        /// <summary>
        /// An unknown anniversary or birthday stays DateTime.MinValue, not null.
        /// </summary>
        public DateTime Anniversary { get; set; }
        public DateTime Birthday { get; set; }
        /// <summary>
        /// These three are plain ints here, while RDOContactItem types them as rdoFileUnderId,
        /// rdoGender and rdoMailingAddress, so copying between the two needs a cast.
        /// </summary>
        public int FileUnderId { get; set; }
        public int Gender { get; set; }
        public int SelectedMailingAddress { get; set; }
        public bool Journal { get; set; }
        public string AssistantName { get; set; }
        public string AssistantTelephoneNumber { get; set; }
        public string Business2TelephoneNumber { get; set; }
        /// <summary>
        /// The whole address and its separate parts are independent strings; setting one does not
        /// update the others. The same holds for the home, mailing and other address groups below.
        /// </summary>
        public string BusinessAddress { get; set; }
        public string BusinessAddressCity { get; set; }
        public string BusinessAddressCountry { get; set; }
        public string BusinessAddressPostalCode { get; set; }
        public string BusinessAddressPostOfficeBox { get; set; }
        public string BusinessAddressState { get; set; }
        public string BusinessAddressStreet { get; set; }
        public string BusinessFaxNumber { get; set; }
        public string BusinessHomePage { get; set; }
        public string BusinessTelephoneNumber { get; set; }
        public string CallbackTelephoneNumber { get; set; }
        public string CarTelephoneNumber { get; set; }
        public string Children { get; set; }
        public string CompanyMainTelephoneNumber { get; set; }
        public string CompanyName { get; set; }
        public string ComputerNetworkName { get; set; }
        public string ContactAccount { get; set; }
        public string CustomerID { get; set; }
        public string Department { get; set; }
        /// <summary>
        /// The three addresses are unrelated strings with no format check. The example sets only
        /// Email1Address.
        /// </summary>
        public string Email1Address { get; set; }
        public string Email2Address { get; set; }
        public string Email3Address { get; set; }
        public string FileAs { get; set; }
        public string FirstName { get; set; }
        public string FTPSite { get; set; }
        public string FullName { get; set; }
        public string GovernmentIDNumber { get; set; }
        public string Hobby { get; set; }
        public string Home2TelephoneNumber { get; set; }
        public string HomeAddress { get; set; }
        public string HomeAddressCity { get; set; }
        public string HomeAddressCountry { get; set; }
        public string HomeAddressPostalCode { get; set; }
        public string HomeAddressPostOfficeBox { get; set; }
        public string HomeAddressState { get; set; }
        public string HomeAddressStreet { get; set; }
        public string HomeFaxNumber { get; set; }
        public string HomeTelephoneNumber { get; set; }
        public string IMAddress { get; set; }
        public string Initials { get; set; }
        public string InternetFreeBusyAddress { get; set; }
        public string ISDNNumber { get; set; }
        public string JobTitle { get; set; }
        public string Language { get; set; }
        public string LastName { get; set; }
        public string MailingAddress { get; set; }
        public string MailingAddressCity { get; set; }
        public string MailingAddressCountry { get; set; }
        public string MailingAddressPostalCode { get; set; }
        public string MailingAddressPostOfficeBox { get; set; }
        public string MailingAddressState { get; set; }
        public string MailingAddressStreet { get; set; }
        public string ManagerName { get; set; }
        public string MiddleName { get; set; }
        public string MobileTelephoneNumber { get; set; }
        public string NetMeetingAlias { get; set; }
        public string NetMeetingServer { get; set; }
        public string NickName { get; set; }
        public string OfficeLocation { get; set; }
        public string OrganizationalIDNumber { get; set; }
        public string OtherAddress { get; set; }
        public string OtherAddressCity { get; set; }
        public string OtherAddressCountry { get; set; }
        public string OtherAddressPostalCode { get; set; }
        public string OtherAddressPostOfficeBox { get; set; }
        public string OtherAddressState { get; set; }
        public string OtherAddressStreet { get; set; }
        public string OtherFaxNumber { get; set; }
        public string OtherTelephoneNumber { get; set; }
        public string PagerNumber { get; set; }
        public string PersonalHomePage { get; set; }
        public string PrimaryTelephoneNumber { get; set; }
        public string Profession { get; set; }
        public string RadioTelephoneNumber { get; set; }
        public string ReferredBy { get; set; }
        public string Spouse { get; set; }
        public string Suffix { get; set; }
        public string TelexNumber { get; set; }
        public string Title { get; set; }
        public string TTYTDDTelephoneNumber { get; set; }
        public string User1 { get; set; }
        public string User2 { get; set; }
        public string User3 { get; set; }
        public string User4 { get; set; }
        public string UserCertificate { get; set; }
        public string WebPage { get; set; }
        public string YomiCompanyName { get; set; }
        public string YomiFirstName { get; set; }
        public string YomiLastName { get; set; }
    }

    /// <summary>
    /// A distribution list and its members
    /// </summary>
    public class DistListItem : GenericMessageItem
    {
        /// <summary>
        /// The constructor fixes the kind as DISTLIST.
        /// </summary>
        public DistListItem()
        {
            m_objIPMClassType = IPMClassType.DISTLIST;
        }

        /// <summary>
        /// CheckSum and _Reserved4 have the same names and int type on RDODistListItem, so they can
        /// be copied across directly.
        /// </summary>
        public int CheckSum { get; set; }
        public int Flags { get; set; }
        public int _Reserved4 { get; set; }
        /// <summary>
        /// This string and the Members list are kept separately; neither is derived from the other.
        /// </summary>
        public string Contacts { get; set; }
        public string DLName { get; set; }
        /// <summary>
        /// The list starts empty, not null.
        /// </summary>
        public List<DistListEntry> Members { get; set; } = new List<DistListEntry>();
    }

    /// <summary>
    /// Name, EmailID and Type line up with the Name, Address and AddressType arguments of
    /// RDODistListItem.AddMemberEx.
    /// </summary>
    public class DistListEntry
    {
        public string Name { get; set; }
        public string EmailID { get; set; }
        public string Type { get; set; }
    }

    /// <summary>
    /// An appointment, with its recurrence
    /// </summary>
    public class AppointmentItem : GenericMessageItem
    {
        /// <summary>
        /// The constructor fixes the kind as APPOINTMENT.
        /// </summary>
        public AppointmentItem()
        {
            m_objIPMClassType = IPMClassType.APPOINTMENT;
        }

        public bool AllDayEvent { get; set; }
        public bool ConferenceServerAllowExternal { get; set; }
        public bool IsOnlineMeeting { get; set; }
        public bool NetMeetingAutoStart { get; set; }
        public bool ResponseRequested { get; set; }
        public bool SendAsICal { get; set; }
        /// <summary>
        /// IsRecurring, RecurrenceType, RecurrenceState and RecurrenceObject are all set
        /// independently. RDOAppointmentItem has no IsRecurring property and reaches its recurrence
        /// through GetRecurrencePattern instead.
        /// </summary>
        public bool IsRecurring { get; set; }
        /// <summary>
        /// These three are ints here, while RDOAppointmentItem types them as rdoBusyStatus,
        /// rdoMeetingStatus and rdoNetMeetingType.
        /// </summary>
        public int BusyStatus { get; set; }
        public int MeetingStatus { get; set; }
        public int NetMeetingType { get; set; }
        /// <summary>
        /// This is a plain int, whereas Recurrence.RecurrencePattern uses RecType; nothing here
        /// converts between the two.
        /// </summary>
        public int RecurrenceType { get; set; }
        public int ReminderMinutesBeforeStart { get; set; }
        /// <summary>
        /// The local, UTC and time-zone forms of End and Start are separate fields with no
        /// conversion between them. The example sets only Start and End (10:00 and 11:00 today),
        /// leaving the other forms at MinValue.
        /// </summary>
        public DateTime End { get; set; }
        public DateTime EndInEndTimeZone { get; set; }
        public DateTime EndUTC { get; set; }
        public DateTime ReplyTime { get; set; }
        public DateTime Start { get; set; }
        public DateTime StartInStartTimeZone { get; set; }
        public DateTime StartUTC { get; set; }
        public string ConferenceServerPassword { get; set; }
        public string GlobalAppointmentID { get; set; }
        public string Location { get; set; }
        public string MeetingWorkspaceURL { get; set; }
        public string NetMeetingDocPathName { get; set; }
        public string NetMeetingOrganizerAlias { get; set; }
        public string NetMeetingServer { get; set; }
        public string NetShowURL { get; set; }
        public string OptionalAttendees { get; set; }
        public string RequiredAttendees { get; set; }
        public string Resources { get; set; }
        /// <summary>
        /// RDOAppointmentItem has no matching property for ICSPath.
        /// </summary>
        public string ICSPath { get; set; }
        public string RecurrenceState { get; set; }
        /// <summary>
        /// Null unless set.
        /// </summary>
        public Recurrence RecurrenceObject { get; set; }
    }

    /// <summary>
    /// A task, with its recurrence
    /// </summary>
    public class TaskItem : GenericMessageItem
    {
        /// <summary>
        /// The constructor fixes the kind as TASK.
        /// </summary>
        public TaskItem()
        {
            m_objIPMClassType = IPMClassType.TASK;
        }

        public bool Complete { get; set; }
        public bool TeamTask { get; set; }
        /// <summary>
        /// The recurrence property is named ObjectRecurrence here, but RecurrenceObject on
        /// AppointmentItem, even though both hold a Recurrence.
        /// </summary>
        public bool IsRecurring { get; set; }
        public int ActualWork { get; set; }
        public int Ordinal { get; set; }
        /// <summary>
        /// There is no range check, so values outside 0 to 100 are kept as given.
        /// </summary>
        public int PercentComplete { get; set; }
        public int Status { get; set; }
        public int TotalWork { get; set; }
        /// <summary>
        /// This is an int here but rdoTaskDelegationState on RDOTaskItem.
        /// </summary>
        public int DelegationState { get; set; }
        public DateTime DateCompleted { get; set; }
        public DateTime DueDate { get; set; }
        public DateTime StartDate { get; set; }
        public string CardData { get; set; }
        public string Owner { get; set; }
        public string Role { get; set; }
        public string SchedulePlusPriority { get; set; }
        public string StatusOnCompletionRecipients { get; set; }
        public string StatusUpdateRecipients { get; set; }
        public Recurrence ObjectRecurrence { get; set; }
    }

    /// <summary>
    /// A sticky note
    /// </summary>
    public class NoteItem : GenericMessageItem
    {
        /// <summary>
        /// The constructor fixes the kind as NOTE.
        /// </summary>
        public NoteItem()
        {
            m_objIPMClassType = IPMClassType.NOTE;
        }

        /// <summary>
        /// Color is an int here but rdoNoteColor on RDONoteItem; the position and size values are
        /// stored as given.
        /// </summary>
        public int Color { get; set; }
        public int Height { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
    }

    /// <summary>
    /// A journal entry
    /// </summary>
    public class JournalItem : GenericMessageItem
    {
        /// <summary>
        /// The constructor fixes the kind as JOURNAL.
        /// </summary>
        public JournalItem()
        {
            m_objIPMClassType = IPMClassType.JOURNAL;
        }

        public bool DocPosted { get; set; }
        public bool DocPrinted { get; set; }
        public bool DocRouted { get; set; }
        public bool DocSaved { get; set; }
        /// <summary>
        /// Duration is not computed from Start and End; all three are kept as given.
        /// </summary>
        public int Duration { get; set; }
        public DateTime End { get; set; }
        public DateTime Start { get; set; }
        public string Type { get; set; }
    }
}
