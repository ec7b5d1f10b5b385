using System;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace PSTWriter
{
    /// <summary>
    /// Base of the PST writers: the folder and item calls, and one event for each item exported.
    /// </summary>
    public abstract class PSTWriter
    {
        public event Action<ItemInfo> OnExportSuccess;
        public event Action<ItemInfo> OnExportFailure;

        public abstract bool AddFolder(Folder p_objFolder);

        public abstract bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems);

        public abstract bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams);

        public abstract bool AddItem(Folder p_objFolder, CreateParams p_objParams);

        protected void RaiseOnExportSuccess(ItemInfo p_objInfo)
        {
            OnExportSuccess?.Invoke(p_objInfo);
        }

        protected void RaiseOnExportFailure(ItemInfo p_objInfo)
        {
            OnExportFailure?.Invoke(p_objInfo);
        }
    }
}
