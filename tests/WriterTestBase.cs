/*
 * Shared setup for the writer tests. Each test instance gets its own temporary folder, a static
 * exception logger pointed into it, and writers whose success and failure events are recorded in
 * lists. The helpers build folders, items and attachments, and read the written PST back as XML by
 * folder path, item subject, field key or attachment data. Tests run one at a time, because every
 * instance replaces the one static logger.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Logger;
using PSTWriter;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PSTWriterTests
{
    /// <summary>
    /// A writer on a PST in a temporary folder, with the logger set and its events recorded,
    /// and readers of the PST's XML.
    /// </summary>
    public abstract class WriterTestBase : IDisposable
    {
        /// <summary>
        /// xUnit creates one instance per test, so every test writes into a fresh directory.
        /// Dispose removes it afterward.
        /// </summary>
        protected readonly string m_dir = Directory.CreateTempSubdirectory("pstwriter").FullName;
        /// <summary>
        /// Filled by the writer's OnExportSuccess event. Tests compare these entries' types and
        /// counts.
        /// </summary>
        protected readonly List<ItemInfo> m_succeeded = new List<ItemInfo>();
        protected readonly List<ItemInfo> m_failed = new List<ItemInfo>();

        protected WriterTestBase()
        {
            // The logger is static on RedemptionWriter, so each new test replaces it with one in
            // its own folder.
            RedemptionWriter.m_objLogFile = new ExceptionLogger(Pst("log.txt"));
        }

        public void Dispose()
        {
            Directory.Delete(m_dir, true);
        }

        protected string Pst(string name = "out.pst")
        {
            return Path.Combine(m_dir, name);
        }

        protected RedemptionWriter Open(string name = "out.pst", Mode mode = Mode.NEW, long maxSizeGB = 20)
        {
            // maxSizeGB defaults to 20, high enough that no test splits unless it lowers the
            // limit.
            RedemptionWriter writer = new RedemptionWriter(mode, Pst(name), maxSizeGB);
            // Each writer a test opens reports into the same two lists, so events from several
            // writers collect together.
            writer.OnExportSuccess += m_succeeded.Add;
            writer.OnExportFailure += m_failed.Add;
            return writer;
        }

        protected static Folder Folder(string path, FolderType type = FolderType.Inbox)
        {
            Folder folder = new Folder { m_folderPath = path, m_FolderType = type };
            // Every folder gets the reader ID "reader" on its nested mailbox ID.
            folder.m_objFolderID.m_objMailboxId.m_strReaderID = "reader";
            return folder;
        }

        protected static bool Add(RedemptionWriter writer, string folderPath, GenericMessageItem item)
        {
            // Each call builds a new Folder object, so reuse across calls rests only on the path
            // text.
            return writer.AddItem(Folder(folderPath), new CreateParams { objGenericMsgItem = item });
        }

        protected static Attachment FileAttachment(string name, string text)
        {
            // The same text serves as both file name and display name. Tests can then see how each
            // one is handled.
            return new Attachment { FileName = name, DisplayName = name, AsArray = Encoding.UTF8.GetBytes(text) };
        }

        protected static Attachment Embedded(GenericMessageItem item, string name)
        {
            return new Attachment { FileName = name, IsEmbeded = true, EmbeddedMessage = item };
        }

        /// <summary>
        /// The folder at a path below the IPM root of a PST
        /// </summary>
        protected XElement FolderAt(string path, string pstName = "out.pst")
        {
            // The walk starts at the root's first folder element, the IPM root, so paths are given
            // below it.
            XElement folder = XDocument.Load(Pst(pstName)).Root.Element("folder");
            foreach (string part in path.Split('\\'))
            {
                // Names must match exactly and be unique. Single() throws on zero or several
                // matches, which also catches duplicate folders.
                folder = folder.Elements("folder").Single(child => (string)child.Attribute("name") == part);
            }
            return folder;
        }

        protected XElement[] Items(string path, string pstName = "out.pst")
        {
            // Only direct item children count, not items in subfolders.
            return FolderAt(path, pstName).Elements("item").ToArray();
        }

        protected static XElement Item(XElement[] items, string subject)
        {
            // Single() throws if two items share the subject, so tests with repeated subjects
            // filter by hand.
            return items.Single(item => (string)item.Element("Subject") == subject);
        }

        protected static string Data(XElement attachment)
        {
            // Attachment bytes are stored as Base64 and read here as UTF-8 text.
            return Encoding.UTF8.GetString(Convert.FromBase64String((string)attachment.Element("data")));
        }

        /// <summary>
        /// The item an attachment holds as a .msg
        /// </summary>
        protected static XElement EmbeddedItem(XElement attachment)
        {
            // A leading byte-order mark in the decoded text would make XElement.Parse fail, so it
            // is trimmed first.
            return XElement.Parse(Data(attachment).TrimStart('\uFEFF'));
        }

        protected static string Field(XElement item, object key)
        {
            // The key is compared as text, so any object whose ToString matches the stored key
            // attribute works.
            return (string)item.Elements("field").Single(field => (string)field.Attribute("key") == key.ToString());
        }

        protected string WriteEml(string subject)
        {
            // The subject also names the file, so two EMLs with different subjects do not
            // overwrite each other.
            string path = Pst(subject + ".eml");
            string eml = "From: Bob Smith <bob@example.com>\r\nTo: ann@example.com\r\nSubject: " + subject +
                "\r\nDate: Tue, 01 Dec 2026 10:00:00 +0000\r\nMIME-Version: 1.0\r\nContent-Type: multipart/mixed; boundary=\"b1\"\r\n\r\n" +
                "--b1\r\nContent-Type: text/plain\r\n\r\nBody of " + subject + "\r\n" +
                "--b1\r\nContent-Type: application/octet-stream\r\nContent-Disposition: attachment; filename=\"report.txt\"\r\n\r\nreport text\r\n--b1--\r\n";
            // The message has a plain-text body part and a report.txt attachment, and its subject
            // differs from the item's. Tests can then tell whether the writer used the EML or the
            // item's properties.
            File.WriteAllText(path, eml);
            return path;
        }
    }
}
