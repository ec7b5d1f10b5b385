// Stand-in for the Redemption library: a session, its PST store and the store's folders.
// The store is a plain XML file, rewritten whole at each new folder and each saved item.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Redemption
{
    public class RDOSession
    {
        private RDOPstStore m_store;

        public bool LoggedOn { get; private set; }

        /// <summary>
        /// Opens the PST at the path, creating it when it is missing
        /// </summary>
        public RDOPstStore LogonPstStore(object path, object storeType, object displayName = null, object password = null, object encryption = null)
        {
            m_store = new RDOPstStore((string)path, displayName);
            LoggedOn = true;
            return m_store;
        }

        public void Logoff()
        {
            m_store = null;
            LoggedOn = false;
        }

        /// <summary>
        /// The folder at a path of names separated by '\' below the IPM root; throws when there is none
        /// </summary>
        public RDOFolder GetFolderFromPath(string path)
        {
            RDOFolder folder = m_store.IPMRootFolder;
            foreach (string name in path.Split('\\', StringSplitOptions.RemoveEmptyEntries))
            {
                folder = folder.Folders.Find(name) ?? throw new DirectoryNotFoundException("No folder " + path);
            }
            return folder;
        }
    }

    public class RDOSessionClass : RDOSession
    {
    }

    public class RDOPstStore
    {
        private readonly string m_path;
        private readonly XDocument m_document;

        internal RDOPstStore(string path, object displayName)
        {
            m_path = path;
            m_document = File.Exists(path) ? XDocument.Load(path) : new XDocument(new XElement("pst", new XAttribute("name", displayName ?? Path.GetFileName(path))));
            ValidateIPMTree();
        }

        public RDOFolder IPMRootFolder => new RDOFolder(this, m_document.Root.Element("folder"));

        public void ValidateIPMTree()
        {
            if (m_document.Root.Element("folder") == null)
            {
                m_document.Root.Add(new XElement("folder", new XAttribute("name", "IPM_SUBTREE")));
            }
            Save();
        }

        internal void Save()
        {
            m_document.Save(m_path);
        }
    }

    public class RDOFolder
    {
        internal readonly RDOPstStore m_store;
        internal readonly XElement m_element;

        internal RDOFolder(RDOPstStore store, XElement element)
        {
            m_store = store;
            m_element = element;
        }

        public string Name => (string)m_element.Attribute("name");

        public RDOFolders Folders => new RDOFolders(this);

        public RDOItems Items => new RDOItems(this);
    }

    public class RDOFolders : IEnumerable
    {
        private readonly RDOFolder m_parent;

        internal RDOFolders(RDOFolder parent)
        {
            m_parent = parent;
        }

        /// <summary>
        /// Adds a subfolder of a kind (an rdoDefaultFolders, its number, or null); throws when one of that name is there
        /// </summary>
        public RDOFolder Add(string Name, object Type)
        {
            if (Find(Name) != null)
            {
                throw new IOException("Folder " + Name + " exists already");
            }
            XElement element = new XElement("folder", new XAttribute("name", Name));
            if (Type != null)
            {
                element.Add(new XAttribute("kind", (rdoDefaultFolders)Convert.ToInt32(Type)));
            }
            m_parent.m_element.Add(element);
            m_parent.m_store.Save();
            return new RDOFolder(m_parent.m_store, element);
        }

        internal RDOFolder Find(string name)
        {
            return this.Cast<RDOFolder>().FirstOrDefault(folder => string.Equals(folder.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator GetEnumerator()
        {
            return m_parent.m_element.Elements("folder").Select(element => new RDOFolder(m_parent.m_store, element)).GetEnumerator();
        }
    }

    public class RDOItems
    {
        private readonly RDOFolder m_folder;

        internal RDOItems(RDOFolder folder)
        {
            m_folder = folder;
        }

        /// <summary>
        /// A new item of the kind an rdoItemType asks for; it enters the folder when it is saved
        /// </summary>
        public RDOMail Add(object Type)
        {
            RDOMail item;
            switch ((rdoItemType)Convert.ToInt32(Type))
            {
                case rdoItemType.olAppointmentItem:
                    item = new RDOAppointmentItem();
                    break;
                case rdoItemType.olContactItem:
                    item = new RDOContactItem();
                    break;
                case rdoItemType.olTaskItem:
                    item = new RDOTaskItem();
                    break;
                case rdoItemType.olJournalItem:
                    item = new RDOJournalItem();
                    break;
                case rdoItemType.olNoteItem:
                    item = new RDONoteItem();
                    break;
                case rdoItemType.olDistListItem:
                    item = new RDODistListItem();
                    break;
                default:
                    item = new RDOMail();
                    break;
            }
            item.Parent = m_folder;
            return item;
        }
    }
}
