// Stand-in for the Aspose.Email library (paid licence, not served here). An Outlook data file
// can't be read or written without it, so a storage is kept in a plain format of this stand-in's
// own: an XML document of nested Folder elements (DisplayName, EntryIdString) holding Message
// elements (MessageClass, Subject, SenderEmailAddress, DeliveryTime, and the body as text).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Aspose.Email.Formats.Mbox;

namespace Aspose.Email.Outlook.Pst
{
    public enum FileFormatVersion { Unicode }

    public enum FileFormat { Pst }

    public delegate void StorageProcessedEventHandler(object sender, StorageProcessedEventArgs e);

    public delegate void ItemMovedEventHandler(object sender, ItemMovedEventArgs e);

    public class StorageProcessedEventArgs : EventArgs
    {
        internal StorageProcessedEventArgs(string fileName) { FileName = fileName; }

        public string FileName { get; }
    }

    public class ItemMovedEventArgs : EventArgs
    {
    }

    public class PersonalStorage : IDisposable
    {
        readonly string path;
        internal readonly XElement Root;

        PersonalStorage(string path, XElement root)
        {
            this.path = path;
            Root = root;
        }

        public event StorageProcessedEventHandler StorageProcessed;

        public event ItemMovedEventHandler ItemMoved;

        public FolderInfo RootFolder => new FolderInfo(Root, this);

        public static PersonalStorage FromFile(string path)
        {
            XElement root = XElement.Load(path);
            foreach (XElement folder in root.DescendantsAndSelf("Folder").Where(f => f.Attribute("EntryIdString") == null))
                folder.SetAttributeValue("EntryIdString", Guid.NewGuid().ToString("N"));
            return new PersonalStorage(path, root);
        }

        /// <summary>A new storage holds an empty "Deleted Items" folder, as Outlook's do.</summary>
        public static PersonalStorage Create(string path, FileFormatVersion version)
        {
            PersonalStorage storage = new PersonalStorage(path, NewFolder("Root"));
            storage.RootFolder.AddSubFolder("Deleted Items");
            return storage;
        }

        internal static XElement NewFolder(string name) =>
            new XElement("Folder", new XAttribute("DisplayName", name), new XAttribute("EntryIdString", Guid.NewGuid().ToString("N")));

        /// <summary>Every change is written at once, so nothing is lost when the storage is not disposed.</summary>
        internal void Save() => Root.Save(path);

        public void SaveAs(string fileName, FileFormat format) => Root.Save(fileName);

        /// <summary>
        /// Copies the folders and messages into files of at most chunkSize bytes in folder, each
        /// message under the same folder path. A message larger than a chunk on its own gets a
        /// file of its own.
        /// </summary>
        public void SplitInto(long chunkSize, string folder)
        {
            int number = 1;
            XElement chunk = NewFolder("Root");
            foreach (XElement source in Root.DescendantsAndSelf("Folder"))
            {
                XElement target = FolderPath(chunk, source);
                foreach (XElement message in source.Elements("Message"))
                {
                    target.Add(new XElement(message));
                    if (Size(chunk) > chunkSize && chunk.Descendants("Message").Count() > 1)
                    {
                        target.Elements("Message").Last().Remove();
                        WriteChunk(chunk, folder, number++);
                        chunk = NewFolder("Root");
                        target = FolderPath(chunk, source);
                        target.Add(new XElement(message));
                    }
                    ItemMoved?.Invoke(this, new ItemMovedEventArgs());
                }
            }
            WriteChunk(chunk, folder, number);
        }

        static XElement FolderPath(XElement chunk, XElement source)
        {
            XElement target = chunk;
            foreach (XElement step in source.AncestorsAndSelf("Folder").Reverse().Skip(1))
            {
                string name = (string)step.Attribute("DisplayName");
                XElement next = target.Elements("Folder").FirstOrDefault(f => (string)f.Attribute("DisplayName") == name);
                if (next == null)
                    target.Add(next = new XElement("Folder", step.Attributes()));
                target = next;
            }
            return target;
        }

        static long Size(XElement chunk)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                chunk.Save(stream);
                return stream.Length;
            }
        }

        void WriteChunk(XElement chunk, string folder, int number)
        {
            string file = Path.Combine(folder, Path.GetFileNameWithoutExtension(path) + "_" + number + ".pst");
            chunk.Save(file);
            StorageProcessed?.Invoke(this, new StorageProcessedEventArgs(file));
        }

        public void Dispose()
        {
        }
    }

    public class FolderInfo
    {
        readonly XElement element;
        readonly PersonalStorage storage;

        internal FolderInfo(XElement element, PersonalStorage storage)
        {
            this.element = element;
            this.storage = storage;
        }

        public string DisplayName => (string)element.Attribute("DisplayName");

        public string EntryIdString => (string)element.Attribute("EntryIdString");

        public int ContentCount => element.Elements("Message").Count();

        public bool HasSubFolders => element.Elements("Folder").Any();

        public List<FolderInfo> GetSubFolders() => EnumerateFolders().ToList();

        public IEnumerable<FolderInfo> EnumerateFolders() => element.Elements("Folder").Select(f => new FolderInfo(f, storage));

        public FolderInfo GetSubFolder(string name) => EnumerateFolders().FirstOrDefault(f => f.DisplayName == name);

        public FolderInfo AddSubFolder(string name)
        {
            if (GetSubFolder(name) != null)
                throw new InvalidOperationException("A folder named '" + name + "' is already there.");
            XElement folder = PersonalStorage.NewFolder(name);
            element.Add(folder);
            storage?.Save();
            return new FolderInfo(folder, storage);
        }

        public void AddMessage(MapiMessage message)
        {
            element.Add(message.ToXml());
            storage?.Save();
        }

        public List<MapiMessage> GetContents() => element.Elements("Message").Select(MapiMessage.FromXml).ToList();

        public IEnumerable<MapiMessage> EnumerateMapiMessages() => GetContents();
    }

    public static class MailboxConverter
    {
        public static void ConvertPersonalStorageToMbox(PersonalStorage storage, MboxStorageWriter writer, object options)
        {
            foreach (XElement message in storage.Root.Descendants("Message"))
            {
                MapiMessage mapi = MapiMessage.FromXml(message);
                writer.WriteMessage(MailMessageInterpretorFactory.Instance.GetIntepretor(mapi.MessageClass).Interpret(mapi));
            }
        }
    }
}
