// Writes a mail, an appointment and a contact into one folder of a new PST:
//   dotnet run --project example -- <path of a new .pst> [<a .eml file>]
using System;
using System.IO;
using Logger;
using PSTWriter;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

// With no arguments, args[0] throws IndexOutOfRangeException before anything is created; a
// relative path is resolved against the current directory.
string pstPath = Path.GetFullPath(args[0]);
// The log sits beside the PST with only the extension swapped, so out\a.pst gives out\a.log, and
// because ExceptionLogger only appends, each rerun adds to the same log.
RedemptionWriter.m_objLogFile = new ExceptionLogger(Path.ChangeExtension(pstPath, ".log"));
// The size limit passed is 20, which CommonMessageLiterals documents as the size in GB past which
// a PST is split.
RedemptionWriter writer = new RedemptionWriter(Mode.NEW, pstPath, TORTEZA.PSTWriter.CommonMessageLiterals.PSTMaxFileSizeLimit);
writer.OnExportSuccess += info => Console.WriteLine("Exported " + info.Type + " to " + info.FolderPath + " " + info.Subject);
writer.OnExportFailure += info => Console.WriteLine("Failed " + info.Type + " in " + info.FolderPath + ": " + info.ErrorMsg);

Folder folder = new Folder { m_folderPath = "Example", m_FolderType = FolderType.Inbox };
writer.AddFolder(folder);

Mail mail = new Mail { Subject = "Hello", Body = "Written by the PSTWriter example.", To = "ann@example.com" };
// The .eml argument is optional; without it the mail keeps a null m_strEMLFilePath and carries
// only the fields set above.
if (args.Length > 1)
{
    mail.m_strEMLFilePath = Path.GetFullPath(args[1]);
}
writer.AddItem(folder, new CreateParams { objGenericMsgItem = mail });
writer.AddItem(folder, new CreateParams { objGenericMsgItem = new AppointmentItem { Subject = "Review", Location = "Room 1", Start = DateTime.Today.AddHours(10), End = DateTime.Today.AddHours(11) } });
writer.AddItem(folder, new CreateParams { objGenericMsgItem = new ContactItem { FullName = "Ann Lee", Email1Address = "ann@example.com" } });
