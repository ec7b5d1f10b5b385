/*
 * Declares the item kinds, the per-item report and the request wrapper used by the writer's API.
 * ItemInfo is what OnExportSuccess and OnExportFailure hand to their handlers in the example, and
 * CreateParams wraps the single item that AddItem receives.
 */
using TORTEZA.SysMessagingItems;

namespace TORTEZA.Writer
{
    /// <summary>
    /// Both this enum and IPMClassType have seven values in the same order (MAIL 0 through journal
    /// 6), so a cast between them keeps the kind.
    /// </summary>
    public enum ItemType
    {
        MAIL,
        CONTACT,
        IPM_DISTLIST,
        IPM_APPOINTMENT,
        IPM_TASK,
        IPM_NOTE,
        IPM_JOURNAL
    }

    /// <summary>
    /// What the writer tells of each item it exports
    /// </summary>
    public class ItemInfo
    {
        public string FolderPath { get; set; }
        public string ReaderID { get; set; }
        public string Subject { get; set; }
        public ItemType Type { get; set; }
        public string EmlPath { get; set; }
        public string ErrorMsg { get; set; }
    }

    public class CreateParams
    {
        public GenericMessageItem objGenericMsgItem;
    }
}

namespace TORTEZA.Writer.SysWriterCommon
{
    public enum Mode
    {
        NEW,
        APPEND
    }
}
