/*
 * Runs RedemptionWriter end to end and checks what it writes. Each test opens a writer through the
 * base class helpers, stores items of one kind, then loads the saved PST back as XML and compares
 * the elements, attributes and fields it finds. Helpers such as Items, Item, Data, EmbeddedItem
 * and Field locate stored items and read attachment contents from that XML. Reported outcomes are
 * gathered in m_succeeded and m_failed, and logged errors are read from log.txt beside the PST.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PSTWriter;
using Redemption;
using RedemptionCommon;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using Xunit;

namespace PSTWriterTests
{
    /// <summary>
    /// One test for each job of the writer
    /// </summary>
    public class JobTests : WriterTestBase
    {
        /// <summary>
        /// Opening with no writes already yields a file whose first folder is IPM_SUBTREE, because
        /// opening the store adds that root and saves.
        /// </summary>
        [Fact]
        public void OpenCreatesANewPst()
        {
            Open();

            Assert.Equal("IPM_SUBTREE", (string)XDocument.Load(Pst()).Root.Element("folder").Attribute("name"));
        }

        [Fact]
        public void AddFolderCreatesEachPartWithTheLastOfItsType()
        {
            RedemptionWriter writer = Open();

            // Only the last part of the path gets the folder kind; "Top" is created as a plain
            // folder, with no kind attribute.
            Assert.True(writer.AddFolder(Folder("Top\\Calendar", FolderType.CalendarItems)));

            Assert.Null(FolderAt("Top").Attribute("kind"));
            Assert.Equal("olFolderCalendar", (string)FolderAt("Top\\Calendar").Attribute("kind"));
        }

        [Fact]
        public void MailsAreImportedFromTheirEmlOrBuiltFromTheirProperties()
        {
            RedemptionWriter writer = Open();
            // This mail has no EML path, so it takes the property route. An Importance of 2 lies
            // within 0 to 2 and a real SentOn is neither MinValue nor MaxValue, so both are
            // copied.
            Mail built = new Mail { Subject = "Built", Body = "Plain body", To = "ann@example.com", SenderName = "Bob", Importance = 2, SentOn = new DateTime(2026, 1, 2) };
            built.Attachments.Add(FileAttachment("notes.txt", "some notes"));

            // The stored item is looked up as "Imported", not "Model subject", which shows that
            // the import route takes subject, body, sender and attachment from the file WriteEml
            // wrote.
            Assert.True(Add(writer, "Mails", new Mail { Subject = "Model subject", m_strEMLFilePath = WriteEml("Imported") }));
            Assert.True(Add(writer, "Mails", built));

            XElement[] items = Items("Mails");
            XElement imported = Item(items, "Imported");
            // The imported body is trimmed because text read from the EML may carry line endings
            // around it.
            Assert.Equal("Body of Imported", ((string)imported.Element("Body")).Trim());
            Assert.Equal("bob@example.com", (string)imported.Element("SenderEmailAddress"));
            Assert.Equal("report text", Data(imported.Element("attachment")).Trim());
            XElement mail = Item(items, "Built");
            Assert.Equal("Plain body", (string)mail.Element("Body"));
            Assert.Equal("ann@example.com", (string)mail.Element("To"));
            Assert.Equal("2", (string)mail.Element("Importance"));
            Assert.Equal(new DateTime(2026, 1, 2), (DateTime)mail.Element("SentOn"));
            // The attachment bytes survive the round trip through the temporary file in the Attach
            // folder.
            Assert.Equal("some notes", Data(mail.Element("attachment")));
        }

        [Fact]
        public void ContactsKeepPropertiesAttachmentsAndPicture()
        {
            RedemptionWriter writer = Open();
            ContactItem ann = new ContactItem { Subject = "Ann", FullName = "Ann Lee", Email1Address = "ann@example.com", Birthday = new DateTime(1990, 5, 6) };
            ann.Attachments.Add(FileAttachment("cv.txt", "curriculum"));
            Attachment photo = FileAttachment("photo.jpg", "jpeg bytes");
            photo.AttachmentContactPhoto = true;
            ann.Attachments.Add(photo);

            Assert.True(Add(writer, "Contacts", ann));
            Assert.True(Add(writer, "Contacts", new ContactItem { Subject = "Bob", CompanyName = "Acme" }));
            // An empty folder path makes Add return false rather than throw.
            Assert.False(Add(writer, "", new ContactItem { Subject = "Nowhere" }));

            XElement[] items = Items("Contacts");
            XElement contact = Item(items, "Ann");
            Assert.Equal("Ann Lee", (string)contact.Element("FullName"));
            Assert.Equal("ann@example.com", (string)contact.Element("Email1Address"));
            Assert.Equal(new DateTime(1990, 5, 6), (DateTime)contact.Element("Birthday"));
            // Single passes only when the photo flagged AttachmentContactPhoto is stored as the
            // base64 photo element, not as a second attachment.
            Assert.Equal("curriculum", Data(contact.Elements("attachment").Single()));
            Assert.Equal("jpeg bytes", System.Text.Encoding.UTF8.GetString(Convert.FromBase64String((string)contact.Element("photo"))));
            Assert.Equal("Acme", (string)Item(items, "Bob").Element("CompanyName"));
        }

        [Fact]
        public void DistributionListsKeepMembersAttachmentsAndProperties()
        {
            RedemptionWriter writer = Open();
            DistListItem team = new DistListItem { Subject = "Team", DLName = "Team list", Flags = 4 };
            team.Members.Add(new DistListEntry { Name = "Ann", EmailID = "ann@example.com", Type = "SMTP" });
            team.Members.Add(new DistListEntry { Name = "Bob", EmailID = "bob@example.com", Type = "SMTP" });
            team.Attachments.Add(FileAttachment("rules.txt", "team rules"));

            Assert.True(Add(writer, "Lists", team));
            // SaveDistListToPST is called with a plain folder path here, unlike the helper Add.
            Assert.True(writer.SaveDistListToPST(new DistListItem { Subject = "Board", DLName = "Board list" }, "Lists"));

            XElement[] items = Items("Lists");
            XElement list = Item(items, "Team");
            Assert.Equal("Team list", (string)list.Element("DLName"));
            Assert.Equal(new[] { "ann@example.com", "bob@example.com" }, list.Elements("member").Select(member => (string)member.Attribute("address")));
            Assert.Equal("team rules", Data(list.Element("attachment")));
            // Flags 4 is expected in the field stored under the PR_MESSAGE_FLAGS tag.
            Assert.Equal("4", Field(list, Names.PR_MESSAGE_FLAGS));
            Assert.Equal("Board list", (string)Item(items, "Board").Element("DLName"));
        }

        [Fact]
        public void AppointmentsKeepPropertiesAttachmentsAndEmbeddedItems()
        {
            RedemptionWriter writer = Open();
            AppointmentItem review = new AppointmentItem { Subject = "Review", Location = "Room 1", Start = new DateTime(2026, 3, 1, 10, 0, 0), End = new DateTime(2026, 3, 1, 11, 0, 0) };
            review.Attachments.Add(FileAttachment("agenda.txt", "the agenda"));
            // The second attachment wraps a whole mail. It is expected back as an embedded item of
            // kind RDOMail that keeps its body.
            review.Attachments.Add(Embedded(new Mail { Subject = "Invitation", Body = "Please come" }, "invitation"));

            Assert.True(Add(writer, "Calendar", review));
            Assert.True(Add(writer, "Calendar", new AppointmentItem { Subject = "Lunch", AllDayEvent = true }));

            XElement[] items = Items("Calendar");
            XElement appointment = Item(items, "Review");
            Assert.Equal("Room 1", (string)appointment.Element("Location"));
            Assert.Equal(new DateTime(2026, 3, 1, 10, 0, 0), (DateTime)appointment.Element("Start"));
            XElement[] attachments = appointment.Elements("attachment").ToArray();
            Assert.Equal("the agenda", Data(attachments[0]));
            // Attachments keep their order, so index 0 is the file and index 1 is the embedded
            // mail.
            XElement invitation = EmbeddedItem(attachments[1]);
            Assert.Equal("RDOMail", (string)invitation.Attribute("kind"));
            Assert.Equal("Please come", (string)invitation.Element("Body"));
            Assert.Equal("true", (string)Item(items, "Lunch").Element("AllDayEvent"), ignoreCase: true);
        }

        [Fact]
        public void TasksKeepPropertiesAttachmentsAndRecurrence()
        {
            RedemptionWriter writer = Open();
            TaskItem report = new TaskItem { Subject = "Report", PercentComplete = 50, Owner = "Ann", DueDate = new DateTime(2026, 4, 1) };
            report.Attachments.Add(FileAttachment("draft.txt", "first draft"));
            TaskItem backup = new TaskItem { Subject = "Backup", IsRecurring = true };
            // RecType.Weekly is expected to map to olRecursWeekly, with Interval 2 carried over.
            backup.ObjectRecurrence = new Recurrence { RecurrencePattern = RecType.Weekly, RecurrenceStartDate = new DateTime(2026, 1, 5), WeeklyRecurrence = new WeeklyRecurrence { Interval = 2, NoEndDate = true } };

            Assert.True(Add(writer, "Tasks", report));
            Assert.True(Add(writer, "Tasks", backup));

            XElement[] items = Items("Tasks");
            XElement task = Item(items, "Report");
            Assert.Equal("50", (string)task.Element("PercentComplete"));
            Assert.Equal("Ann", (string)task.Element("Owner"));
            Assert.Equal(new DateTime(2026, 4, 1), (DateTime)task.Element("DueDate"));
            Assert.Equal("first draft", Data(task.Element("attachment")));
            XElement recurrence = Item(items, "Backup").Element("recurrence");
            Assert.Equal("olRecursWeekly", (string)recurrence.Element("RecurrenceType"));
            Assert.Equal("2", (string)recurrence.Element("Interval"));
        }

        [Fact]
        public void StickyNotesKeepColourSizePositionAndAttachments()
        {
            RedemptionWriter writer = Open();
            NoteItem yellow = new NoteItem { Subject = "Yellow", Body = "Call Ann", Color = 3, Height = 200, Left = 10, Top = 20 };
            yellow.Attachments.Add(FileAttachment("number.txt", "555-0100"));

            // AddFolderItems also accepts bare items here, not just CreateParams, and stores both
            // notes in one call.
            Assert.True(writer.AddFolderItems(Folder("Notes"), new GenericMessageItem[] { yellow, new NoteItem { Subject = "Blue", Color = 0, Height = 100 } }));

            XElement[] items = Items("Notes");
            XElement note = Item(items, "Yellow");
            Assert.Equal(new[] { "3", "200", "10", "20" }, new[] { "Color", "Height", "Left", "Top" }.Select(name => (string)note.Element(name)));
            // The note's MessageClass was never set, yet the stored class is expected to be
            // IPM.StickyNote.
            Assert.Equal("IPM.StickyNote", (string)note.Element("MessageClass"));
            Assert.Equal("555-0100", Data(note.Element("attachment")));
            Assert.Equal("100", (string)Item(items, "Blue").Element("Height"));
        }

        [Fact]
        public void JournalEntriesKeepPropertiesAndAttachments()
        {
            RedemptionWriter writer = Open();
            JournalItem call = new JournalItem { Subject = "Call", Type = "Phone call", Duration = 15, Start = new DateTime(2026, 2, 3, 9, 0, 0), FlagRequest = "Follow up" };
            call.Attachments.Add(FileAttachment("minutes.txt", "the minutes"));

            Assert.True(Add(writer, "Journal", call));
            Assert.True(Add(writer, "Journal", new JournalItem { Subject = "Visit", DocPrinted = true }));

            XElement[] items = Items("Journal");
            XElement entry = Item(items, "Call");
            Assert.Equal("Phone call", (string)entry.Element("Type"));
            Assert.Equal("15", (string)entry.Element("Duration"));
            Assert.Equal("Follow up", (string)entry.Element("FlagRequest"));
            // Journal entries are likewise expected to get IPM.Activity without it being set.
            Assert.Equal("IPM.Activity", (string)entry.Element("MessageClass"));
            Assert.Equal("the minutes", Data(entry.Element("attachment")));
            Assert.Equal("true", (string)Item(items, "Visit").Element("DocPrinted"), ignoreCase: true);
        }

        [Fact]
        public void EmbeddedItemsOfEachKindAreAttachedAsMsgWithTheirProperties()
        {
            RedemptionWriter writer = Open();
            Mail parent = new Mail { Subject = "Parent" };
            parent.Attachments.Add(Embedded(new Mail { Subject = "Inner mail" }, "m"));
            parent.Attachments.Add(Embedded(new ContactItem { Subject = "Inner contact", FullName = "Ann Lee" }, "c"));
            parent.Attachments.Add(Embedded(new AppointmentItem { Subject = "Inner appointment" }, "a"));
            parent.Attachments.Add(Embedded(new NoteItem { Subject = "Inner note", Color = 2 }, "n"));
            parent.Attachments.Add(Embedded(new TaskItem { Subject = "Inner task" }, "t"));
            parent.Attachments.Add(Embedded(new JournalItem { Subject = "Inner journal" }, "j"));
            parent.Attachments.Add(Embedded(new DistListItem { Subject = "Inner list", DLName = "Team" }, "d"));

            AppointmentItem meeting = new AppointmentItem { Subject = "Meeting" };
            meeting.Attachments.Add(Embedded(new TaskItem { Subject = "Prepare", Owner = "Ann" }, "p"));

            Assert.True(Add(writer, "Inbox", parent));
            Assert.True(Add(writer, "Inbox", meeting));

            // An embedded item inside an appointment, not just inside a mail, keeps its
            // properties.
            Assert.Equal("Ann", (string)EmbeddedItem(Item(Items("Inbox"), "Meeting").Element("attachment")).Element("Owner"));
            XElement[] embedded = Item(Items("Inbox"), "Parent").Elements("attachment").Select(EmbeddedItem).ToArray();
            // The seven kinds come back in the order they were attached, one of each.
            Assert.Equal(new[] { "RDOMail", "RDOContactItem", "RDOAppointmentItem", "RDONoteItem", "RDOTaskItem", "RDOJournalItem", "RDODistListItem" }, embedded.Select(item => (string)item.Attribute("kind")));
            Assert.Equal("Ann Lee", (string)embedded[1].Element("FullName"));
            Assert.Equal("2", (string)embedded[3].Element("Color"));
            Assert.Equal("Team", (string)embedded[6].Element("DLName"));
        }

        [Fact]
        public void ItemsPastTheMaximumSizeGoIntoNumberedSplitFiles()
        {
            // With a 1 GB limit the first item stays in the first PST. Each 1 GB item opens the
            // next numbered file, starting at out_0.pst, while the small third item stays in
            // out_0.pst with the second.
            RedemptionWriter writer = Open(maxSizeGB: 1);
            const long oneGB = 1L << 30;

            Add(writer, "Box", new NoteItem { Subject = "first" });
            Add(writer, "Box", new NoteItem { Subject = "second", Size = oneGB });
            Add(writer, "Box", new NoteItem { Subject = "third" });
            Add(writer, "Box", new NoteItem { Subject = "fourth", Size = oneGB });

            Assert.Equal(new[] { "first" }, Items("Box").Select(item => (string)item.Element("Subject")));
            Assert.Equal(new[] { "second", "third" }, Items("Box", "out_0.pst").Select(item => (string)item.Element("Subject")));
            Assert.Equal(new[] { "fourth" }, Items("Box", "out_1.pst").Select(item => (string)item.Element("Subject")));
        }

        [Fact]
        public void EachItemIsReportedWithItsInfo()
        {
            RedemptionWriter writer = Open();
            string eml = WriteEml("Reported");
            // Items passed as CreateParams are reported one by one, into m_succeeded or m_failed.
            CreateParams[] items = { new CreateParams { objGenericMsgItem = new Mail { Subject = "Reported", m_strEMLFilePath = eml } }, new CreateParams { objGenericMsgItem = new ContactItem { Subject = "Ann" } } };

            Assert.True(writer.AddFolderItems(Folder("Inbox"), items));

            Assert.Empty(m_failed);
            Assert.Equal(2, m_succeeded.Count);
            // Every report is expected to carry the folder path and the reader ID "reader" given
            // by the Folder helper.
            Assert.All(m_succeeded, info => Assert.Equal(("Inbox", "reader"), (info.FolderPath, info.ReaderID)));
            // The report for the mail carries the EML path it was given, and its type and subject.
            Assert.Equal((ItemType.MAIL, "Reported", eml), (m_succeeded[0].Type, m_succeeded[0].Subject, m_succeeded[0].EmlPath));
            Assert.Equal(ItemType.CONTACT, m_succeeded[1].Type);
        }

        [Fact]
        public void DistListItemToRDODistLstFillsTheGivenObject()
        {
            RedemptionWriter writer = Open();
            // The target lives in a second PST opened by its own session. The cast works because
            // Items.Add returns an RDODistListItem for olDistListItem.
            RDODistListItem target = (RDODistListItem)new RDOSessionClass().LogonPstStore(Pst("other.pst"), rdoStoreType.olStoreDefault).IPMRootFolder.Items.Add(rdoItemType.olDistListItem);
            DistListItem team = new DistListItem { Subject = "Team", DLName = "Team list", CheckSum = 7 };
            team.Members.Add(new DistListEntry { Name = "Ann", EmailID = "ann@example.com", Type = "SMTP" });
            team.Attachments.Add(FileAttachment("rules.txt", "team rules"));
            RDODistListItem none = null;

            Assert.True(writer.DistListItemToRDODistLst(team, ref target));
            Assert.False(writer.DistListItemToRDODistLst(null, ref target));
            // A null source or a null target makes the method return false.
            Assert.False(writer.DistListItemToRDODistLst(team, ref none));

            Assert.Equal(("Team", "Team list", 7), (target.Subject, target.DLName, target.CheckSum));
            // The item appears in the XML only after Save, so members and attachments can be
            // checked only from here on.
            target.Save();
            XElement list = XDocument.Load(Pst("other.pst")).Root.Element("folder").Element("item");
            Assert.Equal("ann@example.com", (string)list.Element("member").Attribute("address"));
            Assert.Equal("team rules", Data(list.Element("attachment")));
            // The temporary copy of the attachment is gone from the Attach folder beside the main
            // PST.
            Assert.False(File.Exists(Path.Combine(m_dir, "Attach", "rules.txt")));
            DistListItem broken = new DistListItem();
            broken.Members.Add(null);
            // A null member makes the conversion return false instead of throwing.
            Assert.False(writer.DistListItemToRDODistLst(broken, ref target));
        }

        [Fact]
        public void CaughtErrorsAreAppendedToTheLog()
        {
            RedemptionWriter writer = Open();

            // Each of the two calls fails and appends its own log line; the second does not
            // overwrite the first.
            writer.AddFolder(null);
            writer.AddFolder(null);

            string[] lines = File.ReadAllLines(Pst("log.txt")).Where(line => line.Contains(" RedemptionWriter.AddFolder ")).ToArray();
            Assert.Equal(2, lines.Length);
            // The logged line is expected to name the ObjectNull error code.
            Assert.Contains("ObjectNull", lines[0]);
        }
    }
}
