// Stand-in for the Redemption library: its enums, with the values the writer names.
namespace Redemption
{
    public enum rdoAttachmentType
    {
        olByValue = 1
    }

    public enum rdoDefaultFolders
    {
        olFolderInbox = 6,
        olFolderCalendar = 9,
        olFolderContacts = 10,
        olFolderJournal = 11,
        olFolderNotes = 12,
        olFolderTasks = 13
    }

    public enum rdoItemType
    {
        olMail = 0,
        olAppointmentItem = 1,
        olContactItem = 2,
        olTaskItem = 3,
        olJournalItem = 4,
        olNoteItem = 5,
        olDistListItem = 7
    }

    public enum rdoRecurrenceType
    {
        olRecursDaily = 0,
        olRecursWeekly = 1,
        olRecursMonthly = 2,
        olRecursMonthNth = 3,
        olRecursYearly = 5,
        olRecursYearNth = 6
    }

    public enum rdoSaveAsType
    {
        olMSG = 3,
        olRFC822
    }

    public enum rdoStoreType
    {
        olStoreDefault = 1,
        olStoreUnicode = 2
    }

    /// <summary>
    /// This enum has no members in this stub, unlike Redemption, which names the busy states; the
    /// enums below are likewise empty.
    /// </summary>
    public enum rdoBusyStatus { }

    public enum rdoMeetingStatus { }

    public enum rdoNetMeetingType { }

    public enum rdoFileUnderId { }

    public enum rdoGender { }

    public enum rdoMailingAddress { }

    public enum rdoNoteColor { }

    public enum rdoTaskDelegationState { }
}
