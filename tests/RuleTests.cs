/*
 * Tests for RedemptionWriter's rules: file numbering and size splits, append mode, folder path
 * reuse and kinds, system folder names, recurrence patterns, failure reporting and attachment
 * names. Each test opens writers through the base class and adds items through the real write
 * path. It then checks the result by reading the finished PST back as XML, or by checking the
 * success and failure events the base class recorded.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PSTWriter;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Xunit;

namespace PSTWriterTests
{
    /// <summary>
    /// The rules, branches and error paths the jobs rest on
    /// </summary>
    public class RuleTests : WriterTestBase
    {
        [Fact]
        public void ATakenNameGetsTheNextNumberWhichIsTheFileMeasuredForTheSplit()
        {
            // The first writer takes out.pst and fills it with a 20000-character body, so that
            // file is no longer small.
            Add(Open(), "Box", new NoteItem { Subject = "large", Body = new string('x', 20000) });
            // out.pst is taken, so this writer gets out(1).pst and a 1 GB limit.
            RedemptionWriter second = Open(maxSizeGB: 1);
            // This third writer takes out(2).pst, so that file exists before the add below.
            Open();

            // The item alone is 10000 bytes under 2^30. If the writer measured out.pst, the
            // 20000-character body there would push the total past the limit. Measuring its own
            // near-empty out(1).pst keeps the item in that file.
            Add(second, "Box", new NoteItem { Subject = "fits", Size = (1L << 30) - 10000 });

            Assert.True(File.Exists(Pst("out(2).pst")));
            // The item landing in out(1).pst shows that no split happened, so the writer measured
            // out(1).pst and not out.pst.
            Assert.Equal("fits", (string)Items("Box", "out(1).pst").Single().Element("Subject"));
        }

        [Fact]
        public void AppendKeepsTheItemsAlreadyInThePst()
        {
            Add(Open(), "Box", new NoteItem { Subject = "old" });

            // A second writer on the same file in APPEND mode must add to the existing folder
            // rather than recreate the PST.
            Add(Open(mode: Mode.APPEND), "Box", new NoteItem { Subject = "new" });

            // The order checks that the old item stays first and the new one follows it.
            Assert.Equal(new[] { "old", "new" }, Items("Box").Select(item => (string)item.Element("Subject")));
        }

        [Fact]
        public void ExistingFolderPartsAreReusedCaseAside()
        {
            RedemptionWriter writer = Open();

            // Each later path spells the same parts in another case. The tree must still hold one
            // Top and one Cal, keeping the spelling first used.
            Assert.True(writer.AddFolder(Folder("Top\\Cal", FolderType.CalendarItems)));
            Assert.True(writer.AddFolder(Folder("top\\CAL\\Sub", FolderType.CalendarItems)));
            // AddItem creates a missing last part under the reused folders, just as AddFolder
            // does.
            Assert.True(Add(writer, "TOP\\cal\\New", new NoteItem { Subject = "note" }));

            XElement root = XDocument.Load(Pst()).Root.Element("folder");
            // Single() fails if the case-differing paths made a second top-level folder.
            Assert.Equal("Top", (string)root.Elements("folder").Single().Attribute("name"));
            // Sub and New both sit under the first Cal, in the order they were added.
            Assert.Equal(new[] { "Sub", "New" }, FolderAt("Top\\Cal").Elements("folder").Select(folder => (string)folder.Attribute("name")));
            Assert.Equal("note", (string)Items("Top\\Cal\\New").Single().Element("Subject"));
        }

        [Fact]
        public void TheLastPartIsOfTheKindItsFolderTypeNames()
        {
            RedemptionWriter writer = Open();
            // Each pair gives a folder type and the Outlook folder kind expected for it. Several
            // types share a kind: DistributionList maps to contacts, and SystemFolder and
            // StickyNote map to inbox.
            var kinds = new[]
            {
                (FolderType.Contacts, "olFolderContacts"), (FolderType.DistributionList, "olFolderContacts"), (FolderType.JournalItems, "olFolderJournal"),
                (FolderType.Notes, "olFolderNotes"), (FolderType.TasksItems, "olFolderTasks"), (FolderType.Inbox, "olFolderInbox"),
                (FolderType.SystemFolder, "olFolderInbox"), (FolderType.StickyNote, "olFolderInbox")
            };

            foreach (var (type, kind) in kinds)
            {
                // The enum's ToString value becomes the folder name, so each type gets its own
                // sibling under the one Parent folder.
                Assert.True(writer.AddFolder(Folder("Parent\\" + type, type)));
                Assert.Equal(kind, (string)FolderAt("Parent\\" + type).Attribute("kind"));
            }
        }

        [Fact]
        public void AddFolderIsFalseForANullFolderOrAnEmptyPath()
        {
            RedemptionWriter writer = Open();

            Assert.False(writer.AddFolder(null));
            // An empty path has no part to create, so AddFolder reports false instead of throwing.
            Assert.False(writer.AddFolder(Folder("")));
        }

        [Fact]
        public void SystemFolderNamesBecomeOutlookNames()
        {
            RedemptionWriter writer = Open();

            // Only the bracketed system part is renamed. Here ($Inbox) becomes Inbox and Work
            // stays below it.
            Add(writer, "($Inbox)\\Work", new Mail { Subject = "in" });
            Add(writer, "($Sent)", new Mail { Subject = "sent" });
            Add(writer, "($Drafts)", new Mail { Subject = "draft" });

            Assert.Equal("in", (string)Items("Inbox\\Work").Single().Element("Subject"));
            Assert.Equal("sent", (string)Items("Sent Items").Single().Element("Subject"));
            Assert.Equal("draft", (string)Items("Drafts").Single().Element("Subject"));
        }

        [Fact]
        public void MailsWithEmbeddedItemsOrOleObjectsAreBuiltFromPropertiesDespiteTheirEml()
        {
            RedemptionWriter writer = Open();
            // The EML file carries a different subject, "Eml one". The assert on "Embedding" below
            // shows that the item comes from its properties and not from the EML.
            Mail withEmbedded = new Mail { Subject = "Embedding", m_strEMLFilePath = WriteEml("Eml one") };
            withEmbedded.Attachments.Add(Embedded(new NoteItem { Subject = "Inner" }, "inner"));
            Mail withOle = new Mail { Subject = "Ole", m_strEMLFilePath = WriteEml("Eml two") };
            // An OLE attachment with three bytes; "AQID" below is the Base64 of bytes 1, 2, 3.
            withOle.Attachments.Add(new Attachment { IsOLEObject = true, DisplayName = "chart", AsArray = new byte[] { 1, 2, 3 } });

            Add(writer, "Mails", withEmbedded);
            Add(writer, "Mails", withOle);

            XElement[] items = Items("Mails");
            // The embedded note must survive as a readable item inside the attachment's data.
            Assert.Equal("Inner", (string)EmbeddedItem(Item(items, "Embedding").Element("attachment")).Element("Subject"));
            XElement ole = Item(items, "Ole").Element("attachment");
            Assert.Equal(("chart", "AQID"), ((string)ole.Element("DisplayName"), (string)ole.Element("data")));
        }

        private static AppointmentItem Recurring(string subject, Recurrence recurrence)
        {
            // Every pattern gets the same start date, so only the pattern fields differ between
            // items.
            recurrence.RecurrenceStartDate = new DateTime(2026, 1, 1);
            return new AppointmentItem { Subject = subject, IsRecurring = true, RecurrenceObject = recurrence };
        }

        private static string[] Pattern(XElement item, params string[] names)
        {
            // A pattern field the writer did not emit comes back as null, so asserts can check
            // that a field is absent.
            return names.Select(name => (string)item.Element("recurrence").Element(name)).ToArray();
        }

        [Fact]
        public void EachAppointmentRecurrenceKindSetsItsPattern()
        {
            RedemptionWriter writer = Open();

            Add(writer, "Cal", Recurring("daily", new Recurrence { RecurrencePattern = RecType.rtDaily, DailyRecurrence = new DailyRecurrence { EveryWeekDay = true, Interval = 1, NoEndDate = true } }));
            Add(writer, "Cal", Recurring("weekly", new Recurrence { RecurrencePattern = RecType.rtWeekly, RecurrenceEndDate = new DateTime(2026, 6, 1), WeeklyRecurrence = new WeeklyRecurrence { Interval = 1, WeekDays = "1;3;5" } }));
            Add(writer, "Cal", Recurring("monthly", new Recurrence { RecurrencePattern = RecType.rtMonthly, MonthlyRecurrence = new MonthlyRecurrence { RecSubType = RecSubType.Absolute, DayOfMonth = 15, Interval = 2 } }));
            Add(writer, "Cal", Recurring("nth", new Recurrence { RecurrencePattern = RecType.rtMonthly, MonthlyRecurrence = new MonthlyRecurrence { RecSubType = RecSubType.Relative, Week_Day = "2.1;4.5" } }));
            Add(writer, "Cal", Recurring("yearly", new Recurrence { RecurrencePattern = RecType.rtYearly, YearlyRecurrence = new YearlyRecurrence { RecSubType = RecSubType.Absolute, MonthOfYearEnum = MonthsOfYear.March } }));
            Add(writer, "Cal", Recurring("yearly nth", new Recurrence { RecurrencePattern = RecType.rtYearly, YearlyRecurrence = new YearlyRecurrence { RecSubType = RecSubType.Relative, WeekEnum = Weeks.Last, WeekDaysEnum = WeekDays.Weekday } }));

            XElement[] items = Items("Cal");
            // EveryWeekDay yields mask 62, which is Monday through Friday in Outlook's day flags
            // (2+4+8+16+32). NoEndDate is compared without case, so "True" passes as well.
            Assert.Equal(new[] { "olRecursDaily", "62", "true" }, Pattern(Item(items, "daily"), "RecurrenceType", "DayOfWeekMask", "NoEndDate"), StringComparer.OrdinalIgnoreCase);
            // WeekDays "1;3;5" gives mask 42 = 2+8+32, the flags for Monday, Wednesday and Friday.
            Assert.Equal(new[] { "olRecursWeekly", "42" }, Pattern(Item(items, "weekly"), "RecurrenceType", "DayOfWeekMask"));
            Assert.Equal(new DateTime(2026, 6, 1), (DateTime)Item(items, "weekly").Element("recurrence").Element("PatternEndDate"));
            Assert.Equal(new[] { "olRecursMonthly", "15", "2" }, Pattern(Item(items, "monthly"), "RecurrenceType", "DayOfMonth", "Interval"));
            // The relative monthly string holds two week.day pairs, and each pair yields its own
            // item, so Item() with its Single() cannot be used here.
            XElement[] nth = items.Where(item => (string)item.Element("Subject") == "nth").ToArray();
            // "2.1" becomes Instance 2 with mask 2 (Monday), and "4.5" below becomes Instance 4
            // with mask 32 (Friday).
            Assert.Equal(new[] { "olRecursMonthNth", "2", "2" }, Pattern(nth[0], "RecurrenceType", "Instance", "DayOfWeekMask"));
            Assert.Equal(new[] { "olRecursMonthNth", "4", "32" }, Pattern(nth[1], "RecurrenceType", "Instance", "DayOfWeekMask"));
            // MonthsOfYear.March is written as month number 3.
            Assert.Equal(new[] { "olRecursYearly", "3" }, Pattern(Item(items, "yearly"), "RecurrenceType", "MonthOfYear"));
            // Weeks.Last is written as Instance 5, and WeekDays.Weekday as the Monday-to-Friday
            // mask 62.
            Assert.Equal(new[] { "olRecursYearNth", "5", "62" }, Pattern(Item(items, "yearly nth"), "RecurrenceType", "Instance", "DayOfWeekMask"));
        }

        [Fact]
        public void AnAppointmentWithRecurrenceStateWritesItsFieldsInstead()
        {
            RedemptionWriter writer = Open();

            // With RecurrenceState set, the writer copies the raw state and type into named
            // properties and builds no pattern.
            Add(writer, "Cal", new AppointmentItem { Subject = "kept", IsRecurring = true, RecurrenceState = "state", RecurrenceType = 2 });

            XElement item = Items("Cal").Single();
            Assert.Equal("2", Field(item, "http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82310003"));
            Assert.Equal("state", Field(item, "http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82160102"));
            // No recurrence element may appear when the raw state was written.
            Assert.Null(item.Element("recurrence"));
        }

        [Fact]
        public void EachTaskRecurrenceKindSetsItsPattern()
        {
            RedemptionWriter writer = Open();
            // Every task pattern gets both dates, so a missing PatternEndDate can only come from
            // NoEndDate.
            Recurrence Starting(RecType type) => new Recurrence { RecurrencePattern = type, RecurrenceStartDate = new DateTime(2026, 1, 1), RecurrenceEndDate = new DateTime(2026, 12, 31) };
            Recurrence daily = Starting(RecType.Daily);
            daily.DailyRecurrence = new DailyRecurrence { Interval = 3 };
            Recurrence monthly = Starting(RecType.Monthly);
            monthly.MonthlyRecurrence = new MonthlyRecurrence { Occurrence = 6, NoEndDate = true };
            Recurrence nth = Starting(RecType.MonthlyNth);
            nth.MonthlyRecurrence = new MonthlyRecurrence { Occurrence = 4 };
            // The yearly task uses the rtYearly value, while the other tasks use the task-style
            // RecType names.
            Recurrence yearly = Starting(RecType.rtYearly);
            yearly.YearlyRecurrence = new YearlyRecurrence { Occurrence = 5 };

            Add(writer, "Tasks", new TaskItem { Subject = "daily", IsRecurring = true, ObjectRecurrence = daily });
            Add(writer, "Tasks", new TaskItem { Subject = "monthly", IsRecurring = true, ObjectRecurrence = monthly });
            Add(writer, "Tasks", new TaskItem { Subject = "nth", IsRecurring = true, ObjectRecurrence = nth });
            Add(writer, "Tasks", new TaskItem { Subject = "yearly", IsRecurring = true, ObjectRecurrence = yearly });

            XElement[] items = Items("Tasks");
            // The end date is written in round-trip form, with seven fractional digits.
            Assert.Equal(new[] { "olRecursDaily", "3", "2026-12-31T00:00:00.0000000" }, Pattern(Item(items, "daily"), "RecurrenceType", "Interval", "PatternEndDate"));
            // NoEndDate suppresses the end date even though one was set, so the field reads null.
            Assert.Equal(new[] { "olRecursMonthly", "6", null }, Pattern(Item(items, "monthly"), "RecurrenceType", "Occurrences", "PatternEndDate"));
            Assert.Equal(new[] { "olRecursMonthNth", "4" }, Pattern(Item(items, "nth"), "RecurrenceType", "Occurrences"));
            Assert.Equal(new[] { "olRecursYearly", "5" }, Pattern(Item(items, "yearly"), "RecurrenceType", "Occurrences"));
        }

        [Fact]
        public void AFailingItemIsReportedAndMakesAddFolderItemsFalse()
        {
            RedemptionWriter writer = Open();
            DistListItem broken = new DistListItem { Subject = "broken" };
            // A null member makes the distribution list fail while it is being built.
            broken.Members.Add(null);
            CreateParams[] items = { new CreateParams { objGenericMsgItem = broken }, new CreateParams { objGenericMsgItem = new NoteItem { Subject = "fine" } } };

            // The batch returns false as a whole, even though the note after the broken list is
            // exported.
            Assert.False(writer.AddFolderItems(Folder("Lists"), items));
            // A null folder fails the call. The failure is reported as MAIL, even for a note item.
            Assert.False(writer.AddItem(null, items[1]));

            // Failures appear in call order: the list's own type first, then the null-folder call.
            Assert.Equal(new[] { ItemType.IPM_DISTLIST, ItemType.MAIL }, m_failed.Select(info => info.Type));
            Assert.All(m_failed, info => Assert.Equal("Fail To Export", info.ErrorMsg));
            Assert.Equal(ItemType.IPM_NOTE, m_succeeded.Single().Type);
        }

        [Fact]
        public void AFailureAfterASuccessInABatchIsReportedAsAFailure()
        {
            RedemptionWriter writer = Open();
            NoteItem fine = new NoteItem { Subject = "fine" };

            // The return value is not checked. This call only adds to the event counts asserted at
            // the end.
            writer.AddFolderItems(Folder("Notes"), new GenericMessageItem[] { fine, null });
            // An empty CreateParams after a good item makes the whole batch return false.
            Assert.False(writer.AddFolderItems(Folder("Notes"), new[] { new CreateParams { objGenericMsgItem = fine }, new CreateParams() }));
            Assert.False(writer.AddFolderItems(Folder(null), new[] { new CreateParams { objGenericMsgItem = fine } }));

            // Across the three calls, two successes and two failures are reported in total.
            Assert.Equal((2, 2), (m_succeeded.Count, m_failed.Count));
        }

        [Fact]
        public void AttachmentFileNamesAreCleanedOfCharactersAFileCannotHoldAndAnEmptyOneFailsItsItem()
        {
            RedemptionWriter writer = Open();
            Mail mail = new Mail { Subject = "mail" };
            // The slash cannot appear in a file name, so FileName gets an underscore while
            // DisplayName keeps the original text.
            mail.Attachments.Add(FileAttachment("a/b.txt", "mail part"));
            JournalItem entry = new JournalItem { Subject = "entry" };
            entry.Attachments.Add(FileAttachment("c/d.txt", "journal part"));
            Mail unnamedMail = new Mail { Subject = "unnamed mail" };
            unnamedMail.Attachments.Add(FileAttachment("", "unnamed"));
            JournalItem unnamedEntry = new JournalItem { Subject = "unnamed entry" };
            unnamedEntry.Attachments.Add(FileAttachment("", "unnamed"));

            Add(writer, "Box", mail);
            Add(writer, "Box", entry);
            // An empty attachment name fails the whole item, for mails and journal entries alike.
            Assert.False(Add(writer, "Box", unnamedMail));
            Assert.False(Add(writer, "Box", unnamedEntry));

            XElement[] items = Items("Box");
            // Only the two items with named attachments reach the folder.
            Assert.Equal(2, items.Length);
            XElement mailPart = Item(items, "mail").Element("attachment");
            Assert.Equal(("a_b.txt", "a/b.txt", "mail part"), ((string)mailPart.Element("FileName"), (string)mailPart.Element("DisplayName"), Data(mailPart)));
            Assert.Equal("c_d.txt", (string)Item(items, "entry").Element("attachment").Element("FileName"));
        }
    }
}
