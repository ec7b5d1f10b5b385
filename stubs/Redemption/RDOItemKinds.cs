// Stand-in for the Redemption library: the item kinds, each an RDOMail with the properties of its kind.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace Redemption
{
    public class RDOAppointmentItem : RDOMail
    {
        public bool AllDayEvent { get; set; }
        public bool ConferenceServerAllowExternal { get; set; }
        public bool IsOnlineMeeting { get; set; }
        public bool NetMeetingAutoStart { get; set; }
        public bool ResponseRequested { get; set; }
        public bool SendAsICal { get; set; }
        /// <summary>
        /// In this stub, Duration, Start, End and their UTC and time-zone forms are independent
        /// auto-properties. In Redemption, as in Outlook, they describe the same times, so setting
        /// one changes the others.
        /// </summary>
        public int Duration { get; set; }
        public int ReminderMinutesBeforeStart { get; set; }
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
        public rdoBusyStatus BusyStatus { get; set; }
        public rdoMeetingStatus MeetingStatus { get; set; }
        public rdoNetMeetingType NetMeetingType { get; set; }

        public RDORecurrencePattern GetRecurrencePattern()
        {
            return m_recurrencePattern ??= new RDORecurrencePattern();
        }
    }

    public class RDOContactItem : RDOMail
    {
        private byte[] m_picture;

        public DateTime Anniversary { get; set; }
        public DateTime Birthday { get; set; }
        public bool Journal { get; set; }
        public rdoFileUnderId FileUnderId { get; set; }
        public rdoGender Gender { get; set; }
        public rdoMailingAddress SelectedMailingAddress { get; set; }
        public string AssistantName { get; set; }
        public string AssistantTelephoneNumber { get; set; }
        public string Business2TelephoneNumber { get; set; }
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

        /// <summary>
        /// Keeps the bytes of the picture file as the contact's photo
        /// </summary>
        public void AddPicture(string path)
        {
            // This stub only reads the file into memory, throwing at once if it cannot be read,
            // and writes the bytes as a base64 photo element in its XML. Redemption's AddPicture
            // instead stores the picture in the contact item itself.
            m_picture = File.ReadAllBytes(path);
        }

        internal override XElement ToXml()
        {
            XElement element = base.ToXml();
            if (m_picture != null)
            {
                element.Add(new XElement("photo", Convert.ToBase64String(m_picture)));
            }
            return element;
        }
    }

    public class RDODistListItem : RDOMail
    {
        private readonly List<XElement> m_members = new List<XElement>();

        public int CheckSum { get; set; }
        public int _Reserved4 { get; set; }
        public string DLName { get; set; }

        public void AddMemberEx(string Name, string Address, string AddressType)
        {
            m_members.Add(new XElement("member", new XAttribute("name", Name ?? ""), new XAttribute("address", Address ?? ""), new XAttribute("type", AddressType ?? "")));
        }

        internal override XElement ToXml()
        {
            XElement element = base.ToXml();
            element.Add(m_members);
            return element;
        }
    }

    public class RDOJournalItem : RDOMail
    {
        public bool DocPosted { get; set; }
        public bool DocPrinted { get; set; }
        public bool DocRouted { get; set; }
        public bool DocSaved { get; set; }
        public int Duration { get; set; }
        public DateTime End { get; set; }
        public DateTime Start { get; set; }
        public string Type { get; set; }
    }

    public class RDONoteItem : RDOMail
    {
        public rdoNoteColor Color { get; set; }
        public int Height { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
    }

    public class RDOTaskItem : RDOMail
    {
        public bool Complete { get; set; }
        public bool TeamTask { get; set; }
        public int ActualWork { get; set; }
        public int Ordinal { get; set; }
        public int PercentComplete { get; set; }
        public int Status { get; set; }
        public int TotalWork { get; set; }
        public DateTime DateCompleted { get; set; }
        public DateTime DueDate { get; set; }
        public DateTime StartDate { get; set; }
        public string CardData { get; set; }
        public string Owner { get; set; }
        public string Role { get; set; }
        public string SchedulePlusPriority { get; set; }
        public string StatusOnCompletionRecipients { get; set; }
        public string StatusUpdateRecipients { get; set; }
        public rdoTaskDelegationState DelegationState { get; set; }

        public RDORecurrencePattern GetRecurrencePattern()
        {
            return m_recurrencePattern ??= new RDORecurrencePattern();
        }
    }
}
