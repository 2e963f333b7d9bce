using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using App.Storage.Xml;
using DataAccess;
using Microsoft.Win32;
using Sql;

namespace b
{
    /// <summary>
    /// The application's store: typed settings and saved list layouts kept as XML files in a
    /// folder of the user's application data named after the product, the paths of the data and
    /// log files in that folder, the embedded resources, and the installation values in the
    /// registry.
    /// </summary>
    public class DataStore : PathResolver
    {
        public enum MessageKind
        {
            DataFile,
            LogFile
        }

        private string directory;

        /// <summary>
        /// The settings live in the product folder under the sub-folder given as location.
        /// </summary>
        public DataStore(string productName, string location)
        {
            directory = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), productName), location);
        }

        /// <summary>
        /// Returns null when the setting was never stored.
        /// </summary>
        public object GetSetting(string key, Type type)
        {
            string file = GetSettingFile(key);
            if (!File.Exists(file))
            {
                return null;
            }
            using (XmlReader reader = XmlReader.Create(file))
            {
                return GetSerializer(type).Deserialize(reader);
            }
        }

        public void SetSetting(string key, object value)
        {
            string file = GetSettingFile(key);
            Directory.CreateDirectory(directory);
            using (XmlWriter writer = XmlWriter.Create(file))
            {
                GetSerializer(value.GetType()).Serialize(writer, value);
            }
        }

        /// <summary>
        /// A path in the product folder; the folder is created when it is missing.
        /// </summary>
        public string GetPath(MessageKind kind, string name)
        {
            Directory.CreateDirectory(directory);
            return Path.Combine(directory, name);
        }

        /// <summary>
        /// Returns null when no layout was saved under these names.
        /// </summary>
        public XmlElement GetLayout(string section, string key, string name)
        {
            string file = GetLayoutFile(section, key, name);
            if (!File.Exists(file))
            {
                return null;
            }
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(file);
            return document.DocumentElement;
        }

        public void SetLayout(string section, string key, string name, XmlElement layout)
        {
            string file = GetLayoutFile(section, key, name);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            XmlDocument document = new XmlDocument();
            document.AppendChild(document.ImportNode(layout, true));
            document.Save(file);
        }

        /// <summary>
        /// Drops the saved layout, so the stored definition shows again.
        /// </summary>
        public void ResetLayout(string section, string key, string name)
        {
            string file = GetLayoutFile(section, key, name);
            if (File.Exists(file))
            {
                File.Delete(file);
            }
        }

        public Stream OpenResource(string name, Assembly assembly)
        {
            return assembly.GetManifestResourceStream(name);
        }

        public RegistryKey OpenRegistryKey(string keyName)
        {
            return Registry.LocalMachine.OpenSubKey(keyName);
        }

        /// <summary>
        /// Null for a missing key or value.
        /// </summary>
        public static string GetRegistryValue(RegistryKey key, string valueName)
        {
            return key == null ? null : key.GetValue(valueName) as string;
        }

        /// <summary>
        /// Makes sure the store's folder exists before the program reads or writes its settings
        /// (the snap-in calls it ConnectionStore.Prepare at its start).
        /// </summary>
        public static void Prepare()
        {
            Directory.CreateDirectory(Singleton<DataStore>.GetInstance().directory);
        }

        /// <summary>
        /// Whether the program's installation is known to be fully updated. No record of a
        /// completed update is kept, so it never is, and the snap-in's licence notice shows
        /// whenever a restriction applies.
        /// </summary>
        public bool FullyUpdated()
        {
            return false;
        }

        /// <summary>
        /// True when the program runs without an interactive user, as a service does.
        /// </summary>
        public bool IsSystemMode()
        {
            return !Environment.UserInteractive;
        }

        private string GetSettingFile(string key)
        {
            return Path.Combine(directory, Helpers.ReplaceInvalidFileNameChars(key, '_') + ".xml");
        }

        private string GetLayoutFile(string section, string key, string name)
        {
            return Path.Combine(Path.Combine(Path.Combine(directory, Helpers.ReplaceInvalidFileNameChars(section, '_')), Helpers.ReplaceInvalidFileNameChars(key, '_')), Helpers.ReplaceInvalidFileNameChars(name, '_') + ".xml");
        }
    }
}
