namespace TORTEZA.SysMessagingItems
{
    public enum FolderType
    {
        Inbox,
        SystemFolder,
        CalendarItems,
        Contacts,
        DistributionList,
        JournalItems,
        Notes,
        StickyNote,
        TasksItems
    }

    /// <summary>
    /// A folder path of the source mailbox and the kind of items it holds
    /// </summary>
    public class Folder
    {
        public string m_folderPath;
        public FolderType m_FolderType;
        public FolderId m_objFolderID = new FolderId();
    }

    public class FolderId
    {
        public MailboxId m_objMailboxId = new MailboxId();
    }

    public class MailboxId
    {
        public string m_strReaderID;
    }
}
