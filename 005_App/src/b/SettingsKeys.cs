using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace b
{
    /// <summary>
    /// The user settings PaletteSelector reads and writes: one XML element per key, kept in an XML
    /// file in the user's application data folder. (001 calls the program's settings store
    /// DataStore; that class is not in the build yet.)
    /// </summary>
    public class SettingsKeys
    {
        private readonly string fileName;
        private readonly XmlDocument document = new XmlDocument();

        public SettingsKeys()
            : this(Path.Combine(Application.UserAppDataPath, "settings.xml"))
        {
        }

        public SettingsKeys(string fileName)
        {
            this.fileName = fileName;
            if (File.Exists(fileName))
                document.Load(fileName);
            else
                document.AppendChild(document.CreateElement("settings"));
        }

        /// <summary>
        /// The element stored under the key, or null when there is none.
        /// </summary>
        public XmlElement a(string key)
        {
            foreach (XmlElement entry in document.DocumentElement.ChildNodes)
            {
                if (entry.GetAttribute("key") == key)
                    return (XmlElement)entry.FirstChild;
            }
            return null;
        }

        /// <summary>
        /// Stores a copy of the element under the key and writes the file.
        /// </summary>
        public void A(string key, XmlElement value)
        {
            XmlElement entry = null;
            foreach (XmlElement item in document.DocumentElement.ChildNodes)
            {
                if (item.GetAttribute("key") == key)
                    entry = item;
            }
            if (entry == null)
            {
                entry = document.CreateElement("entry");
                entry.SetAttribute("key", key);
                document.DocumentElement.AppendChild(entry);
            }
            entry.RemoveAll();
            entry.SetAttribute("key", key);
            entry.AppendChild(document.ImportNode(value, true));
            document.Save(fileName);
        }
    }
}
