/*
 * Converts an embedded message inside a source item's attachment into a Redemption attachment on
 * an RDO parent item that already exists, and checks a source mail for OLE attachments. The
 * conversion uses the caller type string to find the parent item's folder. It creates a new item
 * of the embedded message's kind in that folder, fills it through the matching mapper method of
 * this partial class, and saves it as a .msg file under a relative Attachments directory. It then
 * attaches that file to the parent. A finally block removes the temporary .msg file and releases
 * the new COM item whether or not the conversion succeeded. Both methods log errors through
 * m_objLogFile and do not rethrow them.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Runtime.CompilerServices;
using Redemption;
namespace PSTWriter
{
	public partial class RedemptionWriter: PSTWriter
	{		
		/// <summary>
		/// Builds p_rdoAttach for one embedded-message attachment. iCallerType must be the
		/// lowercased full type name of the source item that owns attach, and p_ParentObject must
		/// be the RDO item created for that source item. The matching case decides which cast is
		/// made and which Attachments collection receives the file. On success, p_rdoAttach holds
		/// the new, saved attachment. On any exception, the error is only logged and the method
		/// returns normally.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void MapToRDOEmbeddedAttachmentObject(string iCallerType, ref object p_ParentObject, ref RDOAttachment p_rdoAttach, TORTEZA.SysMessagingItems.Attachment attach)
		{
			// Declared before the try so the finally block can delete whatever file path was
			// built, even after a failure.
			string strTempFileName=null;
			// A null parent leaves nothing to attach to, so the method returns before any file or
			// directory work.
			if(p_ParentObject == null)
			{
				return;
			}
			// A null or empty file name falls back to "Untitled", so the saved .msg still gets a
			// base name.
			if(!string.IsNullOrEmpty(attach.FileName))
			{
				strTempFileName=attach.FileName;
			}
			else
			{
				strTempFileName="Untitled";
			}
			// The name passes through removeInvalidChar before it becomes part of a file path.
			strTempFileName=removeInvalidChar(strTempFileName);
			// Attachments is a relative path, so it resolves against the process's current working
			// directory; it is created only when missing.
			if(! Directory.Exists("Attachments"))
			{
				Directory.CreateDirectory("Attachments");
			}
			// Example: a cleaned name of Report gives Attachments\Report.msg. The extension is
			// always appended, so a cleaned name of Report.msg would give
			// Attachments\Report.msg.msg.
			strTempFileName="Attachments\\"+ strTempFileName +".msg";
			// The first switch sets at most one of these typed parent references. The chained null
			// checks in each case below rely on that to pick the collection to add to.
			RDOMail redEmailObject=null;
			RDOContactItem contactItemObject=null;
			RDOAppointmentItem appointmentItemObject=null;
			RDONoteItem noteItemObject=default(RDONoteItem);
			RDOTaskItem taskItemObject=null;
			RDOJournalItem journalItemObject=null;
			RDODistListItem distListItemObject=null;
			RDOFolder parentFolder=null;
			// These hold the item created for the embedded message; the finally block releases
			// whichever one is non-null.
			RDOMail newRedEmailItem=null;
			RDOContactItem newContItem=null;
			RDOAppointmentItem newApptItem=null;
			RDONoteItem newNoteItem=null;
			RDOTaskItem newTaskItem=null;
			RDOJournalItem newJrnlItem=null;
			RDODistListItem newDistlstItem=null;
			try
			{
				// Case labels are lowercased full type names, built the same way as
				// embeddedMessageType below. An unmatched caller type leaves parentFolder null, so
				// any case of the second switch then throws and ends in the catch block.
				switch(iCallerType)
				{
					case "torteza.sysmessagingitems.mail":
						redEmailObject=(RDOMail)p_ParentObject;
						// The parent item's Parent is cast to RDOFolder; the embedded copy is
						// created in that same folder before being written out as a file.
						parentFolder=(RDOFolder)redEmailObject.Parent;
						break;
					case "torteza.sysmessagingitems.contactitem":
						contactItemObject=(RDOContactItem)p_ParentObject;
						parentFolder=(RDOFolder)contactItemObject.Parent;
						break;
					case "torteza.sysmessagingitems.appointmentitem":
						appointmentItemObject=(RDOAppointmentItem)p_ParentObject;
						parentFolder=(RDOFolder)appointmentItemObject.Parent;
						break;
					case "torteza.sysmessagingitems.noteitem":
						noteItemObject=(RDONoteItem)p_ParentObject;
						parentFolder=(RDOFolder)noteItemObject.Parent;
						break;
					case "torteza.sysmessagingitems.taskitem":
						taskItemObject=(RDOTaskItem)p_ParentObject;
						parentFolder=(RDOFolder)taskItemObject.Parent;
						break;
					case "torteza.sysmessagingitems.journalitem":
						journalItemObject=(RDOJournalItem)p_ParentObject;
						parentFolder=(RDOFolder)journalItemObject.Parent;
						break;
					case "torteza.sysmessagingitems.distlistitem":
						distListItemObject=(RDODistListItem)p_ParentObject;
						parentFolder=(RDOFolder)distListItemObject.Parent;
						break;
				}
				// GetType().ToString() yields the namespace-qualified runtime type name; for
				// example, TORTEZA.SysMessagingItems.Mail becomes torteza.sysmessagingitems.mail
				// after ToLower. A null EmbeddedMessage throws here and is logged by the catch
				// block.
				string embeddedMessageType=attach.EmbeddedMessage.GetType().ToString().ToLower();
				switch(embeddedMessageType)
				{
					case "torteza.sysmessagingitems.mail":
						// The new mail is passed to EmailItemToRDOMail with false as an extra
						// third argument, unlike the other mappers, which take only the source and
						// target.
						newRedEmailItem=parentFolder.Items.Add(rdoItemType.olMail);
						EmailItemToRDOMail((TORTEZA.SysMessagingItems.Mail)attach.EmbeddedMessage, ref newRedEmailItem,false);
						// SaveAs writes the filled item to the temporary path in MSG format. The
						// attachment below is created from that path, so this write must come
						// first.
						newRedEmailItem.SaveAs(strTempFileName, rdoSaveAsType.olMSG);
						// The single non-null parent reference receives the file at
						// attach.Position, with attach.FileName as the display name argument;
						// every case repeats this chain.
						if (redEmailObject!=null)
						{
							p_rdoAttach=redEmailObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (contactItemObject!=null)
						{
							p_rdoAttach=contactItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (appointmentItemObject!=null)
						{
							p_rdoAttach=appointmentItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (noteItemObject!=null)
						{
							p_rdoAttach=noteItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (taskItemObject!=null)
						{
							p_rdoAttach=taskItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (journalItemObject!=null)
						{
							p_rdoAttach=journalItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (distListItemObject!=null)
						{
							// Distribution list parents receive attach.DisplayName instead of
							// attach.FileName; this difference recurs in every case.
							p_rdoAttach=distListItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.DisplayName);
						}
						break;
					// Each remaining case follows the mail pattern: create the item in
					// parentFolder, map it from the source item, save it as MSG, and attach it to
					// the parent.
					case "torteza.sysmessagingitems.contactitem":
						// Items.Add returns a generic item, which is cast to the concrete RDO type
						// that the mapper expects.
						newContItem=(RDOContactItem)parentFolder.Items.Add(rdoItemType.olContactItem);
						ContactItemToRDOCont((TORTEZA.SysMessagingItems.ContactItem)attach.EmbeddedMessage, ref newContItem);
						newContItem.SaveAs(strTempFileName, rdoSaveAsType.olMSG);
						if (redEmailObject!=null)
						{
							p_rdoAttach=redEmailObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (contactItemObject!=null)
						{
							p_rdoAttach=contactItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (appointmentItemObject!=null)
						{
							p_rdoAttach=appointmentItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (noteItemObject!=null)
						{
							p_rdoAttach=noteItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (taskItemObject!=null)
						{
							p_rdoAttach=taskItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (journalItemObject!=null)
						{
							p_rdoAttach=journalItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (distListItemObject!=null)
						{
							p_rdoAttach=distListItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.DisplayName);
						}
						break;
					case "torteza.sysmessagingitems.appointmentitem":
						newApptItem=(RDOAppointmentItem)parentFolder.Items.Add(rdoItemType.olAppointmentItem);
						AppointmentItemToRDOAppt((TORTEZA.SysMessagingItems.AppointmentItem)attach.EmbeddedMessage, ref newApptItem);
						newApptItem.SaveAs(strTempFileName, rdoSaveAsType.olMSG);
						if (redEmailObject!=null)
						{
							p_rdoAttach=redEmailObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (contactItemObject!=null)
						{
							p_rdoAttach=contactItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (appointmentItemObject!=null)
						{
							p_rdoAttach=appointmentItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (noteItemObject!=null)
						{
							p_rdoAttach=noteItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (taskItemObject!=null)
						{
							p_rdoAttach=taskItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (journalItemObject!=null)
						{
							p_rdoAttach=journalItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (distListItemObject!=null)
						{
							p_rdoAttach=distListItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.DisplayName);
						}
						break;
					case "torteza.sysmessagingitems.noteitem":
						newNoteItem=(RDONoteItem)parentFolder.Items.Add(rdoItemType.olNoteItem);
						NoteItemToRDONote((TORTEZA.SysMessagingItems.NoteItem)attach.EmbeddedMessage, ref newNoteItem);
						newNoteItem.SaveAs(strTempFileName, rdoSaveAsType.olMSG);
						if (redEmailObject!=null)
						{
							p_rdoAttach=redEmailObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (contactItemObject!=null)
						{
							p_rdoAttach=contactItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (appointmentItemObject!=null)
						{
							p_rdoAttach=appointmentItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (noteItemObject!=null)
						{
							p_rdoAttach=noteItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (taskItemObject!=null)
						{
							p_rdoAttach=taskItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (journalItemObject!=null)
						{
							p_rdoAttach=journalItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (distListItemObject!=null)
						{
							p_rdoAttach=distListItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.DisplayName);
						}
						break;
					case "torteza.sysmessagingitems.taskitem":
						newTaskItem=(RDOTaskItem)parentFolder.Items.Add(rdoItemType.olTaskItem);
						TaskItemToRDOTask((TORTEZA.SysMessagingItems.TaskItem)attach.EmbeddedMessage, ref newTaskItem);
						newTaskItem.SaveAs(strTempFileName, rdoSaveAsType.olMSG);
						if (redEmailObject!=null)
						{
							p_rdoAttach=redEmailObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (contactItemObject!=null)
						{
							p_rdoAttach=contactItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (appointmentItemObject!=null)
						{
							p_rdoAttach=appointmentItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (noteItemObject!=null)
						{
							p_rdoAttach=noteItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (taskItemObject!=null)
						{
							p_rdoAttach=taskItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (journalItemObject!=null)
						{
							p_rdoAttach=journalItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (distListItemObject!=null)
						{
							p_rdoAttach=distListItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.DisplayName);
						}
						break;
					case "torteza.sysmessagingitems.journalitem":
						newJrnlItem=(RDOJournalItem)parentFolder.Items.Add(rdoItemType.olJournalItem);
						JournalItemToRDOJrnl((TORTEZA.SysMessagingItems.JournalItem)attach.EmbeddedMessage, ref newJrnlItem);
						newJrnlItem.SaveAs(strTempFileName, rdoSaveAsType.olMSG);
						if (redEmailObject!=null)
						{
							p_rdoAttach=redEmailObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (contactItemObject!=null)
						{
							p_rdoAttach=contactItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (appointmentItemObject!=null)
						{
							p_rdoAttach=appointmentItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (noteItemObject!=null)
						{
							p_rdoAttach=noteItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (taskItemObject!=null)
						{
							p_rdoAttach=taskItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (journalItemObject!=null)
						{
							p_rdoAttach=journalItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (distListItemObject!=null)
						{
							p_rdoAttach=distListItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.DisplayName);
						}
						break;
					case "torteza.sysmessagingitems.distlistitem":
						newDistlstItem=(RDODistListItem)parentFolder.Items.Add(rdoItemType.olDistListItem);
						DistListItemToRDODistLst((TORTEZA.SysMessagingItems.DistListItem)attach.EmbeddedMessage, ref newDistlstItem);
						newDistlstItem.SaveAs(strTempFileName, rdoSaveAsType.olMSG);
						if (redEmailObject!=null)
						{
							p_rdoAttach=redEmailObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (contactItemObject!=null)
						{
							p_rdoAttach=contactItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (appointmentItemObject!=null)
						{
							p_rdoAttach=appointmentItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (noteItemObject!=null)
						{
							p_rdoAttach=noteItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (taskItemObject!=null)
						{
							p_rdoAttach=taskItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (journalItemObject!=null)
						{
							p_rdoAttach=journalItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.FileName);
						}
						else if (distListItemObject!=null)
						{
							p_rdoAttach=distListItemObject.Attachments.Add(strTempFileName,null,attach.Position,attach.DisplayName);
						}
						break;
					// An unrecognised embedded type creates nothing, and p_rdoAttach keeps the
					// value it had on entry for the Save call below.
					default:
						break;
				}
				// Save persists the attachment on the parent. If p_rdoAttach is null here, the
				// exception is caught and logged like any other failure.
				p_rdoAttach.Save();
			}
			catch(Exception ex)
			{
				// Only the message and stack trace are logged; the exception is not rethrown, so
				// control returns to the caller normally.
				m_objLogFile.LogInformation(ex.Message);
				m_objLogFile.LogInformation(ex.StackTrace);
			}
			finally
			{
				// The temporary .msg is removed after success or failure, so this call leaves no
				// file behind in Attachments.
				if(File.Exists(strTempFileName))
				{
					File.Delete(strTempFileName);
				}
				// Only the items created in this method are released. The typed parent references
				// all point at p_ParentObject, which belongs to the caller.
				if(newRedEmailItem!=null)
				{
					if (Marshal.IsComObject(newRedEmailItem)) Marshal.ReleaseComObject(newRedEmailItem);
				}
				newRedEmailItem=null;
				if(newContItem!=null)
				{
					if (Marshal.IsComObject(newContItem)) Marshal.ReleaseComObject(newContItem);
				}
				newContItem=null;
				if(newApptItem!=null)
				{
					if (Marshal.IsComObject(newApptItem)) Marshal.ReleaseComObject(newApptItem);
				}
				newApptItem=null;
				if(newNoteItem!=null)
				{
					if (Marshal.IsComObject(newNoteItem)) Marshal.ReleaseComObject(newNoteItem);
				}
				newNoteItem=null;
				if(newTaskItem!=null)
				{
					if (Marshal.IsComObject(newTaskItem)) Marshal.ReleaseComObject(newTaskItem);
				}
				newTaskItem=null;
				if(newJrnlItem!=null)
				{
					if (Marshal.IsComObject(newJrnlItem)) Marshal.ReleaseComObject(newJrnlItem);
				}
				newJrnlItem=null;
				if(newDistlstItem!=null)
				{
					if (Marshal.IsComObject(newDistlstItem)) Marshal.ReleaseComObject(newDistlstItem);
				}
				newDistlstItem=null;
				// Setting the folder reference to null does not release its COM object; it only
				// drops this method's reference.
				parentFolder=null;
			}
		}
		/// <summary>
		/// Reports whether the source mail has at least one attachment flagged IsOLEObject. A null
		/// mail, null Attachments or an empty collection returns false at once, and an exception
		/// outside the loop is logged and also yields false.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool IsOLEObjectPresent(TORTEZA.SysMessagingItems.Mail p_objMail)
		{
			bool blnOLEObjectFound=false;
			// CURRENT_METHOD and the class-level CLASS_NAME identify the source of each LogError
			// entry.
			string CURRENT_METHOD="IsOLEObjectPresent";
			try
			{
				if(p_objMail==null || p_objMail.Attachments==null || p_objMail.Attachments.Count==0)
				{
					return blnOLEObjectFound;
				}
				Int16 intCounter;
				TORTEZA.SysMessagingItems.Attachment attach;
				int intAttachmentCount=p_objMail.Attachments.Count;
				// The scan stops at the first OLE attachment. An exception on one entry is logged
				// and the loop moves on to the next index, so one unreadable attachment does not
				// end the search.
				for(intCounter=0;intCounter<intAttachmentCount;intCounter++)
				{
					try
					{
						attach=p_objMail.Attachments[intCounter];
						// Null entries are skipped rather than treated as failures.
						if(attach!=null && attach.IsOLEObject)
						{
							blnOLEObjectFound=true;
							break;
						}
					}
					catch(Exception loopEx)
					{
						m_objLogFile.LogInformation("In loop");
						m_objLogFile.LogError(CLASS_NAME,CURRENT_METHOD,loopEx);
					}
				}//end for
			}
			catch(Exception ex)
			{
				m_objLogFile.LogError(CLASS_NAME,CURRENT_METHOD,ex);
			}
			// Reached after the loop completes, after the break, or after a logged outer
			// exception.
			return blnOLEObjectFound;
		}
	}
}
