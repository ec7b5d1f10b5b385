/*
 * Saves a mail into a folder of the open PST through Redemption, either by importing its EML file
 * or by copying its properties and attachments one by one. saveSysEmailToPST takes the folder from
 * CreateFolderIfNotPresent, adds an empty mail item and chooses the route; the item is saved only
 * when that route succeeds. EmailItemToRDOMail sends plain file attachments through
 * SaveAttachToFile, which writes their bytes into an Attach folder beside m_pstFileName, and
 * deletes each file once Redemption has added it. splitNewPST closes the current session and goes
 * on in a new PST. Errors are written to m_objLogFile; the save methods then return false, while
 * SaveAttachToFile rethrows.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using TORTEZA.SysMessagingItems;
using Redemption;
using Attachment = TORTEZA.SysMessagingItems.Attachment;

namespace PSTWriter
{
    public partial class RedemptionWriter : PSTWriter
    {
        #region Mail

        /// <summary>
        /// Saves a mail into its PST folder: imported from its EML file when it has one and holds
        /// no embedded items or OLE objects, else built from its properties and attachments.
        /// </summary>
        /// <param name="p_objMail">Mail to save</param>
        /// <param name="p_strEMLPath">Path of the mail's EML file, if any</param>
        /// <param name="p_strFolderPath">Destination folder</param>
        /// <param name="p_strPSTFileName">PST file being written</param>
        /// <param name="p_strNewFileName">PST file the mail went into</param>
        /// <param name="p_blnReserved">Not used; false at its call</param>
        /// <returns>Status</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool saveSysEmailToPST(Mail p_objMail, string p_strEMLPath, string p_strFolderPath, string p_strPSTFileName, out string p_strNewFileName, bool p_blnReserved)
        {
            // Names the method in each log line it writes.
            string functionName = "saveSysEmailToPST";
            RDOFolder folder = null;
            RDOMail rdoMail = null;
            // The out parameter is assigned first so it is set on every path, including the early
            // returns; nothing later changes it.
            p_strNewFileName = p_strPSTFileName;
            try
            {
                // A failure to find or create the folder lands in the catch before any item
                // exists.
                folder = CreateFolderIfNotPresent(p_strFolderPath);
                // The new item is written only by the Save further down, so the early return below
                // leaves it unsaved.
                rdoMail = folder.Items.Add(rdoItemType.olMail);

                // File.Exists gives false for a null or empty path, so a mail without an EML file
                // takes the property route. A mail with embedded items or OLE objects takes that
                // route even when its file exists.
                if (File.Exists(p_strEMLPath) && !IsEmbeddedItemsPresent(p_objMail) && !IsOLEObjectPresent(p_objMail))
                {
                    // On this route the item is filled from the file alone; none of the Mail's own
                    // properties are copied, so a Subject set on the Mail is ignored.
                    rdoMail.Import(p_strEMLPath, rdoSaveAsType.olRFC822);
                }
                else if (!EmailItemToRDOMail(p_objMail, ref rdoMail, false))
                {
                    return false;
                }

                // Reached on both routes; this Save is what writes the item into the folder.
                rdoMail.Save();
            }
            catch (Exception ex)
            {
                // The whole exception, stack trace included, goes into the log.
                m_objLogFile.LogError(RedemptionWriter.CLASS_NAME, functionName, " Exception :" + ex);
                return false;
            }
            finally
            {
                folder = null;
                rdoMail = null;
            }
            return true;
        }

        /// <summary>
        /// Convert data from Mail to Redemption's RDOMail
        /// </summary>
        /// <param name="p_objMail">Mail holding the source data</param>
        /// <param name="p_rdoMail">RDOMail that needs to be filled in</param>
        /// <param name="p_blnReserved">Not used; false at its calls</param>
        /// <returns>True if operation successful</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool EmailItemToRDOMail(Mail p_objMail, ref RDOMail p_rdoMail, bool p_blnReserved)
        {
            string functionName = "EmailItemToRDOMail";
            // Returns false without writing to the log when either side is missing.
            if (p_objMail == null || p_rdoMail == null)
            {
                return false;
            }

            try
            {
                // An empty MessageClass is skipped, so the item keeps the class it got when
                // Items.Add created it.
                if (!string.IsNullOrEmpty(p_objMail.MessageClass))
                    p_rdoMail.MessageClass = p_objMail.MessageClass;
                p_rdoMail.Subject = p_objMail.Subject;
                // Each body is copied only when it is not empty. A Mail holding all three bodies
                // sets all three, in this order, before BodyFormat.
                if (!string.IsNullOrEmpty(p_objMail.Body))
                    p_rdoMail.Body = p_objMail.Body;
                if (!string.IsNullOrEmpty(p_objMail.HTMLBody))
                    p_rdoMail.HTMLBody = p_objMail.HTMLBody;
                if (!string.IsNullOrEmpty(p_objMail.RTFBody))
                    p_rdoMail.RTFBody = p_objMail.RTFBody;
                p_rdoMail.BodyFormat = p_objMail.BodyFormat;
                // Unlike the bodies, recipients and sender fields are copied as they are, even
                // when null or empty.
                p_rdoMail.To = p_objMail.To;
                p_rdoMail.CC = p_objMail.CC;
                p_rdoMail.BCC = p_objMail.BCC;
                p_rdoMail.SenderName = p_objMail.SenderName;
                p_rdoMail.SenderEmailAddress = p_objMail.SenderEmailAddress;
                p_rdoMail.SenderEmailType = p_objMail.SenderEmailType;
                p_rdoMail.SenderEntryID = p_objMail.SenderEntryID;
                p_rdoMail.SentOnBehalfOfName = p_objMail.SentOnBehalfOfName;
                p_rdoMail.SentOnBehalfOfEmailAddress = p_objMail.SentOnBehalfOfEmailAddress;
                p_rdoMail.SentOnBehalfOfEmailType = p_objMail.SentOnBehalfOfEmailType;
                p_rdoMail.SentOnBehalfOfEntryID = p_objMail.SentOnBehalfOfEntryID;
                p_rdoMail.ReceivedByName = p_objMail.ReceivedByName;
                p_rdoMail.ReceivedByEntryID = p_objMail.ReceivedByEntryID;
                p_rdoMail.ReceivedOnBehalfOfName = p_objMail.ReceivedOnBehalfOfName;
                p_rdoMail.ReceivedOnBehalfOfEntryID = p_objMail.ReceivedOnBehalfOfEntryID;
                // DateTime.MinValue and DateTime.MaxValue both mean "not set" and are skipped. A
                // Mail whose SentOn was never assigned holds MinValue, so the item keeps its own
                // SentOn.
                if (p_objMail.SentOn != DateTime.MinValue && p_objMail.SentOn != DateTime.MaxValue)
                    p_rdoMail.SentOn = p_objMail.SentOn;
                if (p_objMail.ReceivedTime != DateTime.MinValue && p_objMail.ReceivedTime != DateTime.MaxValue)
                    p_rdoMail.ReceivedTime = p_objMail.ReceivedTime;
                if (p_objMail.DeferredDeliveryTime != DateTime.MinValue && p_objMail.DeferredDeliveryTime != DateTime.MaxValue)
                    p_rdoMail.DeferredDeliveryTime = p_objMail.DeferredDeliveryTime;
                if (p_objMail.ExpiryTime != DateTime.MinValue && p_objMail.ExpiryTime != DateTime.MaxValue)
                    p_rdoMail.ExpiryTime = p_objMail.ExpiryTime;
                // Only 0, 1 and 2 are copied. An Importance of 2 is kept, while -1 or 3 leaves the
                // item's own value.
                if (p_objMail.Importance >= 0 && p_objMail.Importance <= 2)
                    p_rdoMail.Importance = p_objMail.Importance;
                p_rdoMail.Sensitivity = p_objMail.Sensitivity;
                p_rdoMail.Categories = p_objMail.Categories;
                p_rdoMail.ConversationTopic = p_objMail.ConversationTopic;
                p_rdoMail.InternetCodepage = p_objMail.InternetCodepage;
                p_rdoMail.FlagIcon = p_objMail.FlagIcon;
                p_rdoMail.FlagRequest = p_objMail.FlagRequest;
                p_rdoMail.FlagStatus = p_objMail.FlagStatus;
                if (p_objMail.FlagDueBy != DateTime.MinValue && p_objMail.FlagDueBy != DateTime.MaxValue)
                    p_rdoMail.FlagDueBy = p_objMail.FlagDueBy;
                // When ReminderSet is false, neither ReminderSet nor ReminderTime is assigned at
                // all.
                if (p_objMail.ReminderSet)
                {
                    p_rdoMail.ReminderSet = p_objMail.ReminderSet;
                    if (p_objMail.ReminderTime != DateTime.MinValue && p_objMail.ReminderTime != DateTime.MaxValue)
                        p_rdoMail.ReminderTime = p_objMail.ReminderTime;
                }
                p_rdoMail.ReadReceiptRequested = p_objMail.ReadReceiptRequested;
                p_rdoMail.OriginatorDeliveryReportRequested = p_objMail.OriginatorDeliveryReportRequested;
                p_rdoMail.Sent = p_objMail.Sent;
                p_rdoMail.UnRead = p_objMail.UnRead;

                if (p_objMail.Attachments != null)
                {
                    // Declared once outside the loop and passed by ref to each embedded call, so
                    // every call can see what the previous one left in it.
                    RDOAttachment rdoAttach = null;
                    for (int count = 0; count < p_objMail.Attachments.Count; count++)
                    {
                        Attachment attach = p_objMail.Attachments[count];
                        if (attach.IsEmbeded && attach.EmbeddedMessage != null)
                        {
                            // The mail is passed through an object local because the parameter is
                            // a ref object; if the callee reassigns wrapObj, p_rdoMail is not
                            // changed.
                            object wrapObj = p_rdoMail;
                            MapToRDOEmbeddedAttachmentObject("torteza.sysmessagingitems.mail", ref wrapObj, ref rdoAttach, attach);
                        }
                        else if (attach.IsOLEObject)
                        {
                            // OLE objects are added straight from their bytes, with their own
                            // type, position and display name, and each is saved at once.
                            p_rdoMail.Attachments.Add(attach.AsArray, attach.Type, attach.Position, attach.DisplayName).Save();
                        }
                        else
                        {
                            // SaveAttachToFile throws when it cannot write. The outer catch then
                            // returns false, and the attachments added before it stay on the item.
                            string localPath = SaveAttachToFile(null, attach);
                            try
                            {
                                // The loop index is the position, so the third attachment gets
                                // position 2; FileName becomes the display name.
                                p_rdoMail.Attachments.Add(localPath, rdoAttachmentType.olByValue, count, attach.FileName);
                            }
                            finally
                            {
                                // The file is removed whether Add succeeds or throws, so the
                                // Attach folder does not keep copies.
                                File.Delete(localPath);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(RedemptionWriter.CLASS_NAME, functionName, " Exception :" + ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes an attachment's bytes into the Attach folder beside the PST
        /// </summary>
        /// <param name="p_strPreviousPath">Path returned for the previous attachment; the caller has deleted it</param>
        /// <param name="p_objAttachment">Attachment to write</param>
        /// <returns>Path of the written file, which the caller deletes; throws when it can't be written</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string SaveAttachToFile(string p_strPreviousPath, Attachment p_objAttachment)
        {
            string functionName = "SaveAttachToFile";
            string localPath = null;
            try
            {
                // For m_pstFileName "C:\out\a.pst" the folder is "C:\out\Attach", and a file
                // "notes.txt" is written to "C:\out\Attach\notes.txt".
                localPath = Path.GetDirectoryName(m_pstFileName) + Path.DirectorySeparatorChar + "Attach";
                if (!Directory.Exists(localPath))
                {
                    Directory.CreateDirectory(localPath);
                }
                // Two attachments with the same cleaned name map to the same path. This works
                // because each file is deleted before the next one is written.
                localPath = localPath + Path.DirectorySeparatorChar + removeInvalidChar(p_objAttachment.FileName);
                // WriteAllBytes replaces any file already at that path.
                File.WriteAllBytes(localPath, p_objAttachment.AsArray);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(RedemptionWriter.CLASS_NAME, functionName, " Exception :" + ex);
                // The rethrow keeps the stack trace, and the caller catches and logs the error a
                // second time.
                throw;
            }
            return localPath;
        }
        #endregion Mail

        #region PST_SPLITTER

        /// <summary>
        /// Ends the current session and goes on in a new PST file
        /// </summary>
        /// <param name="p_strNewPSTPath">Path of the new PST file</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void splitNewPST(string p_strNewPSTPath)
        {
            string functionName = "splitNewPST";
            try
            {
                // The current session is closed before CreatePST opens the new file in Mode.NEW. A
                // failure in either step is only logged; the caller gets no sign of it.
                CloseExistingSession();
                CreatePST(p_strNewPSTPath, TORTEZA.Writer.SysWriterCommon.Mode.NEW);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(RedemptionWriter.CLASS_NAME, functionName, " Exception :" + ex);
            }
        }
        #endregion PST_SPLITTER
    }
}
