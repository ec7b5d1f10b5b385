/*
 * Writes mail, contact, list, appointment, task, note and journal items into a PST store opened
 * through a Redemption RDO session, and starts a new numbered PST once the current file would
 * reach a size limit. The constructor opens or creates the store through CreatePST, which fills
 * the session, store and root-folder fields. Each public add method builds an ItemInfo and routes
 * every item through Add. Add first calls SplitPSTIfMaxSizeExceeded and then dispatches on the
 * item's IPM class to a per-type save method. Success or failure of each item is reported through
 * the export events, and errors are logged through the shared static logger rather than rethrown.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

using TORTEZA.PSTWriter;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

using Logger;

namespace PSTWriter
{
public partial class RedemptionWriter : PSTWriter
    {
        #region Declarations

        private const string CLASS_NAME = "RedemptionWriter";

        /// <summary>
        /// Shared by every instance and used in every catch block, so it must be assigned before
        /// any error path runs.
        /// </summary>
        public static ExceptionLogger m_objLogFile;

        /// <summary>
        /// Next suffix tried for split files; starts at zero and only grows, so split names are
        /// never reused within one writer.
        /// </summary>
        private int m_splitPstCount;
        /// <summary>
        /// Limit in gigabytes, since the split check multiplies it by 1024 three times.
        /// </summary>
        private long m_PSTMaxFileSize;
        /// <summary>
        /// Path of the PST currently being written; CreatePST can replace it with a numbered name
        /// and SplitPSTIfMaxSizeExceeded replaces it with each split file.
        /// </summary>
        public String m_pstFileName;
        /// <summary>
        /// Requested path as passed in, used as the directory and base name for split files even
        /// when CreatePST picked a numbered name.
        /// </summary>
        public String m_originalPSTFileName;
        private TORTEZA.Writer.SysWriterCommon.Mode m_pstFileMode;


        private Redemption.RDOSession m_RDOSessionForDest;
        private Redemption.RDOPstStore m_RDOPstStoreDest;
        private Redemption.RDOFolder m_RDOFolderDest;
        private Guid m_guid;

        #endregion Declarations

        #region PST_SPLITTER

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RedemptionWriter(TORTEZA.Writer.SysWriterCommon.Mode p_PSTFileMode, string p_filePath, long p_PSTMaxFileSize)
        {
            
            // This default is overwritten a few lines below by the caller's limit.
            m_PSTMaxFileSize = TORTEZA.PSTWriter.CommonMessageLiterals.PSTMaxFileSizeLimit;
            // Set before CreatePST so APPEND mode, which never assigns it, still writes to the
            // given path.
            m_pstFileName = p_filePath;
            // Runs before the original name and the caller's limit are stored; failures are logged
            // inside CreatePST, so the object can exist with null session, store and folder
            // fields.
            CreatePST(p_filePath, p_PSTFileMode);
            m_originalPSTFileName = p_filePath;
            m_PSTMaxFileSize = p_PSTMaxFileSize;
            m_guid = Guid.NewGuid();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreatePST(string p_fileName, TORTEZA.Writer.SysWriterCommon.Mode p_pstFileMode)
        {
            string functionName = "createPST";
            // Both branches log and swallow their own exceptions; the outer catch only handles
            // anything raised outside them.
            try
            {
                // APPEND opens the given file as a Unicode store; any other mode creates a new
                // file and never opens an existing one.
                if (p_pstFileMode == TORTEZA.Writer.SysWriterCommon.Mode.APPEND)
                {
                    try
                    {


                        if (p_fileName == null)
                        {
                            throw new PSTWriterException(PSTErrorCode.PathNull);
                        }

                        m_RDOSessionForDest = new Redemption.RDOSessionClass();

                        m_RDOPstStoreDest = m_RDOSessionForDest.LogonPstStore(p_fileName, Redemption.rdoStoreType.olStoreUnicode);
                        m_RDOFolderDest = m_RDOPstStoreDest.IPMRootFolder;


                        if (m_RDOSessionForDest == null)
                        {
                            throw new PSTWriterException(PSTErrorCode.SessionNull);
                        }

                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError(RedemptionWriter.CLASS_NAME, functionName + ":::" + "p_pstFileMode == Mode.APPEND" + " ->", " Exception :" + ex);
                    }
                }
                else
                {

                    // In create mode the session is made outside the inner try, so a failure here
                    // reaches the outer catch instead.
                    m_RDOSessionForDest = new Redemption.RDOSessionClass();
                    int value = 1;
                    try
                    {
                        string filename = p_fileName;

                        // Picks the first free name by inserting a counter built from the
                        // requested base name each time: if C:\out\box.pst and C:\out\box(1).pst
                        // exist, the loop ends on C:\out\box(2).pst.
                        while (File.Exists(filename))
                        {
                            string name = Path.GetFileNameWithoutExtension(p_fileName);
                            name = name + "(" + value++ + ")" + ".pst";
                            filename = Path.GetDirectoryName(p_fileName);
                            filename = filename + Path.DirectorySeparatorChar + name;
                        }

                        if (m_RDOSessionForDest != null)
                        {
                            // The profile name is the text after the last backslash, which is the
                            // file name with its extension, e.g. box(2).pst.
                            string profileName = filename.Substring(filename.LastIndexOf('\\') + 1);
                            m_RDOPstStoreDest = m_RDOSessionForDest.LogonPstStore(filename, Redemption.rdoStoreType.olStoreDefault, profileName, null, null);
                            // ValidateIPMTree is called on the new store before its IPM root
                            // folder is read into the folder field.
                            m_RDOPstStoreDest.ValidateIPMTree();
                            m_RDOFolderDest = m_RDOPstStoreDest.IPMRootFolder;
                            // Only updated after the store opened, so on failure the field keeps
                            // the requested path.
                            m_pstFileName = filename;
                        }

                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError(RedemptionWriter.CLASS_NAME, functionName + ":::" + "else" + " ->", " Exception :" + ex);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(RedemptionWriter.CLASS_NAME, functionName, " Exception :" + ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool AddFolder(Folder p_objFolder)
        {
            string functionName = "AddFolder";
            bool itemCreated = false;
            // Returns true only when CreateRDOFolder gave back a folder; a null folder argument
            // raises an error that the outer catch logs, giving false.
            Redemption.RDOFolder Existingfolder = null;

            try
            {

                if (p_objFolder == null)
                {
                    throw new PSTWriterException(PSTErrorCode.ObjectNull);
                }
                try
                {
                    Existingfolder = CreateRDOFolder(p_objFolder);

                    if (Existingfolder != null)
                    {
                        itemCreated = true;
                    }
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError(RedemptionWriter.CLASS_NAME, functionName, " Exception :" + ex);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(RedemptionWriter.CLASS_NAME, functionName, ex);

            }
            finally
            {
                // Clearing locals in finally does not affect the caller's reference.
                Existingfolder = null;
                p_objFolder = null;
            }
            return itemCreated;
        }


        /// <summary>
        /// Processes items in order and raises a success or failure event for each one, including a
        /// failure event for a null entry, since itemCreated stays false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            string functionName = "AddFolderItems";
            bool itemCreated = false;
            string folderPath = string.Empty;
            string readerID = string.Empty;

            try
            {
                folderPath = p_objFolder.m_folderPath.ToString();
                // A null item array or folder makes the lines above or this loop throw, which the
                // outer catch logs, and no events are raised.
                foreach (GenericMessageItem messageItem in p_objItems)
                {
                    ItemInfo obj = new ItemInfo();
                    itemCreated = false;
                    readerID = p_objFolder.m_objFolderID.m_objMailboxId.m_strReaderID;
                    obj.FolderPath = folderPath;
                    obj.ReaderID = readerID;
                    try
                    {
                        if (messageItem != null)
                        {
                            // folderPath is passed by ref, so a system folder name rewritten by
                            // Add carries over to later items, while obj.FolderPath keeps the path
                            // read before the rewrite.
                            Add(ref itemCreated, ref folderPath, messageItem, ref obj);
                        }

                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError(RedemptionWriter.CLASS_NAME, functionName + " Outer", " Exception :" + ex);
                    }
                    finally
                    {
                        if (itemCreated)
                        {
                            RaiseOnExportSuccess(obj);
                        }
                        else
                        {
                            obj.ErrorMsg = "Fail To Export";
                            RaiseOnExportFailure(obj);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(RedemptionWriter.CLASS_NAME, functionName + " Inner", " Exception :" + ex);
            }
            finally
            {
                p_objFolder = null;
            }
            // Holds only the last item's result, so an earlier failure is reported by event but
            // not by this value; an empty array returns false.
            return itemCreated;
        }


        /// <summary>
        /// Unlike the other overload, returns true only if no item failed and nothing threw; a null
        /// or empty params array returns true with no events.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams)
        {
            string functionName = "AddFolderItems";
            bool itemCreated = false;
            string folderPath = string.Empty;
            string readerID = string.Empty;
            bool m_itemCreated = true;

            try
            {
                folderPath = p_objFolder.m_folderPath.ToString();
                if (p_objParams != null && p_objParams.Length > 0)
                {
                    for (int i = 0; i < p_objParams.Length; i++)
                    {
                        ItemInfo obj = new ItemInfo();
                        itemCreated = false;
                        readerID = p_objFolder.m_objFolderID.m_objMailboxId.m_strReaderID;
                        obj.FolderPath = folderPath;
                        obj.ReaderID = readerID;
                        try
                        {
                            // A null params entry throws on this access; the catch logs it and the
                            // finally still raises a failure event for that entry.
                            if (p_objParams[i].objGenericMsgItem != null)
                            {
                                Add(ref itemCreated, ref folderPath, p_objParams[i].objGenericMsgItem, ref obj);
                            }
                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.LogError(RedemptionWriter.CLASS_NAME, functionName + " Outer", " Exception :" + ex);
                        }
                        finally
                        {
                            if (itemCreated)
                            {
                                RaiseOnExportSuccess(obj);
                            }
                            else
                            {
                                m_itemCreated = false;
                                obj.ErrorMsg = "Fail To Export";
                                RaiseOnExportFailure(obj);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_itemCreated = false;
                m_objLogFile.LogError(RedemptionWriter.CLASS_NAME, functionName + " Inner", " Exception :" + ex);
            }
            finally
            {
                p_objFolder = null;
            }
            return m_itemCreated;
        }

        /// <summary>
        /// Called before every write so the item that would cross the limit lands in a new PST
        /// rather than the current one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SplitPSTIfMaxSizeExceeded(GenericMessageItem f_messageItem)
        {
            long itemSize = 0;

            // Item types outside this switch keep a size of zero, so only the current file length
            // decides whether to split.
            switch (f_messageItem.m_objIPMClassType)
            {
                case IPMClassType.MAIL:
                    Mail obj = (Mail)f_messageItem;
                    itemSize = obj.Size;
                    break;
                case IPMClassType.CONTACT:
                    ContactItem objCont = (ContactItem)f_messageItem;
                    itemSize = objCont.Size;
                    break;
                case IPMClassType.DISTLIST:
                    DistListItem objDist = (DistListItem)f_messageItem;
                    itemSize = objDist.Size;
                    break;
                case IPMClassType.APPOINTMENT:
                    AppointmentItem objApp = (AppointmentItem)f_messageItem;
                    itemSize = objApp.Size;
                    break;
                case IPMClassType.TASK:
                    TaskItem objTask = (TaskItem)f_messageItem;
                    itemSize = objTask.Size;
                    break;
                case IPMClassType.NOTE:
                    NoteItem objNote = (NoteItem)f_messageItem;
                    itemSize = objNote.Size;
                    break;
                case IPMClassType.JOURNAL:
                    JournalItem objJnl = (JournalItem)f_messageItem;
                    itemSize = objJnl.Size;
                    break;

            }
            FileInfo f2 = new FileInfo(m_pstFileName);
            // Refresh makes the length read the file on disk as it is now rather than any cached
            // state.
            f2.Refresh();
            // The limit is compared in bytes: a limit of 2 gives 2 * 1024^3 = 2147483648, so a
            // 2147000000-byte file plus a 500000-byte item splits.
            if (f2.Length + itemSize >= m_PSTMaxFileSize * 1024 * 1024 * 1024)  ///GB
            {
                try
                {
                    FileInfo f1 = new FileInfo(m_originalPSTFileName);
                    DirectoryInfo folder = f1.Directory;
                    string dir = folder.FullName;
                    string filenameWithoutExt = Path.GetFileNameWithoutExtension(m_originalPSTFileName);
                    // Skips existing files: for base box with box_0.pst already present, the new
                    // file becomes box_1.pst and the counter moves to 2.
                    while (File.Exists(Path.Combine(dir, filenameWithoutExt + "_" + m_splitPstCount + ".pst")))
                    {
                        m_splitPstCount++;
                    }

                    m_pstFileName = Path.Combine(dir, filenameWithoutExt + "_" + m_splitPstCount + ".pst");
                    m_splitPstCount++;
                    // m_pstFileName is updated before this call, so later size checks and mail
                    // saves use the new file even if the call fails and its error is logged.
                    splitNewPST(m_pstFileName);
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError(RedemptionWriter.CLASS_NAME, "SplitPSTIfMaxSizeExceeded::: Else" + " Splitting pst" + " ->", " Exception :" + ex);
                }
            }
        }


        /// <summary>
        /// Returning early on a null folder still passes through finally, so a failure event is
        /// raised with an ItemInfo that has no path or reader set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            bool itemCreated = false;
            string folderPath = string.Empty;
            string readerID = string.Empty;
            ItemInfo obj = new ItemInfo();

            try
            {
                if (p_objFolder == null)
                {
                    return false;
                }
                if (!string.IsNullOrEmpty(p_objFolder.m_folderPath))
                {
                    folderPath = p_objFolder.m_folderPath.ToString();
                }
                // A missing folder ID or mailbox ID is ignored here, leaving the path and reader
                // unset in the ItemInfo while the item is still written.
                try
                {
                    readerID = p_objFolder.m_objFolderID.m_objMailboxId.m_strReaderID;
                    obj.FolderPath = folderPath;
                    obj.ReaderID = readerID;

                }
                catch
                {
                }

                // A null params or message item is not an error; it leaves itemCreated false so
                // the failure event is raised.
                if (p_objParams != null && p_objParams.objGenericMsgItem != null)
                {
                    Add(ref itemCreated, ref folderPath, p_objParams.objGenericMsgItem, ref obj);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(RedemptionWriter.CLASS_NAME, "AddItem", ex);
            }
            finally
            {
                if (itemCreated)
                {
                    RaiseOnExportSuccess(obj);
                }
                else
                {
                    obj.ErrorMsg = "Fail To Export";
                    RaiseOnExportFailure(obj);
                }
            }
            return itemCreated;
        }
        #endregion PST_SPLITTER

        #region CORE

        /// <summary>
        /// Results go back through ref parameters: f_itemCreated for the caller's event choice,
        /// FolderPath with any rewrite, and f_InfoObj with subject, type and source file path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Add(ref bool f_itemCreated, ref string FolderPath, GenericMessageItem f_messageItem, ref ItemInfo f_InfoObj)
        {
            // Splitting may replace m_pstFileName before the mail save below reads it.
            SplitPSTIfMaxSizeExceeded(f_messageItem);
            switch (f_messageItem.m_objIPMClassType)
            {
                case IPMClassType.MAIL:
                    Mail mailObj = (Mail)f_messageItem;
                    string eMLPath = mailObj.m_strEMLFilePath;

                    string newfileName = null;
                    // Rewrites three bracketed system folder tokens to the usual store folder
                    // names, e.g. Mail/($Sent)/2020 becomes Mail/Sent Items/2020; other paths pass
                    // through unchanged.
                    if (!string.IsNullOrEmpty(FolderPath))
                    {
                        if (FolderPath.Contains("($Inbox)"))
                        {
                            FolderPath = FolderPath.Replace("($Inbox)", "Inbox");
                        }
                        if (FolderPath.Contains("($Sent)"))
                        {
                            FolderPath = FolderPath.Replace("($Sent)", "Sent Items");
                        }
                        if (FolderPath.Contains("($Drafts)"))
                        {
                            FolderPath = FolderPath.Replace("($Drafts)", "Drafts");
                        }
                    }

                    // Only the mail branch passes the PST path explicitly; the returned new file
                    // name is not used here.
                    f_itemCreated = saveSysEmailToPST(mailObj, eMLPath, FolderPath, m_pstFileName, out newfileName, false);
                    f_InfoObj.Subject = mailObj.Subject;
                    f_InfoObj.Type = ItemType.MAIL;
                    f_InfoObj.EmlPath = mailObj.m_strEMLFilePath;
                    break;
                case IPMClassType.CONTACT:
                    f_itemCreated = SaveContactToPST(f_messageItem, FolderPath);
                    f_InfoObj.Type = ItemType.CONTACT;

                    break;
                case IPMClassType.DISTLIST:
                    f_itemCreated = SaveDistListToPST(f_messageItem, FolderPath);
                    f_InfoObj.Type = ItemType.IPM_DISTLIST;
                    break;
                case IPMClassType.APPOINTMENT:
                    f_itemCreated = SaveAppointmentToPST(f_messageItem, FolderPath);
                    f_InfoObj.Type = ItemType.IPM_APPOINTMENT;
                    // For appointments the ItemInfo records the ICS path in the field mail uses
                    // for its EML path.
                    f_InfoObj.EmlPath = ((AppointmentItem)f_messageItem).ICSPath;

                    break;
                case IPMClassType.TASK:
                    f_itemCreated = SaveTaskItemToPST(f_messageItem, FolderPath);
                    f_InfoObj.Type = ItemType.IPM_TASK;

                    break;
                case IPMClassType.NOTE:
                    f_itemCreated = SaveNoteItemToPST(f_messageItem, FolderPath);
                    f_InfoObj.Type = ItemType.IPM_NOTE;
                    break;
                case IPMClassType.JOURNAL:
                    f_itemCreated = SaveJournalItemToPST(f_messageItem, FolderPath);
                    f_InfoObj.Type = ItemType.IPM_JOURNAL;
                    break;
            }
            // Clearing the parameter only drops this method's reference.
            f_messageItem = null;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseExistingSession()
        {
            // Logs off only a session that is still logged on, then releases the COM reference;
            // the store and folder are released after it whether or not the session was logged on.
            if (m_RDOSessionForDest != null && m_RDOSessionForDest.LoggedOn)
            {
                m_RDOSessionForDest.Logoff();
                // IsComObject guards ReleaseComObject, which throws for objects that are not
                // runtime-callable wrappers.
                if (System.Runtime.InteropServices.Marshal.IsComObject(m_RDOSessionForDest)) System.Runtime.InteropServices.Marshal.ReleaseComObject(m_RDOSessionForDest);
                m_RDOSessionForDest = null;
            }
            if (m_RDOPstStoreDest != null)
            {
                if (System.Runtime.InteropServices.Marshal.IsComObject(m_RDOPstStoreDest)) System.Runtime.InteropServices.Marshal.ReleaseComObject(m_RDOPstStoreDest);
                m_RDOPstStoreDest = null;
            }
            if (m_RDOFolderDest != null)
            {
                if (System.Runtime.InteropServices.Marshal.IsComObject(m_RDOFolderDest)) System.Runtime.InteropServices.Marshal.ReleaseComObject(m_RDOFolderDest);
                m_RDOFolderDest = null;
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SaveAppointmentToPST(GenericMessageItem p_messageItem, string FolderPath)
        {
            string functionName = "SaveAppointmentToPST";
            Redemption.RDOFolder folder = null;
            try
            {
                // Errors from resolving the folder or casting the item are logged and reported as
                // false rather than thrown.
                folder = CreateFolderIfNotPresent(FolderPath);

                AppointmentItem appObj = (AppointmentItem)p_messageItem;
                // A false result from setProperties ends the save without logging here.
                if (!setProperties(appObj, folder))
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(RedemptionWriter.CLASS_NAME, functionName, " Exception :" + ex);
                return false;
            }
            return true;
        }
        #endregion CORE
    }
}
