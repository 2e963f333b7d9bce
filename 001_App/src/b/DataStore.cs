using System;
using System.Collections.Generic;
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
        /// Makes the store the program's settings service (Singleton&lt;DataStore&gt;) before the
        /// other services are set up, so settings can be read first. AppBootstrap.RunWithMode sets
        /// the same store up again. (006 calls it B.AppContext.b.)
        /// </summary>
        public static void Register()
        {
            if (!Singleton<DataStore>.IsCreated)
            {
                Singleton<DataStore>.SetFactory(() => new DataStore(StringTable.bb(), StringTable.gg()));
            }
        }

        /// <summary>
        /// The settings live in the product folder under the sub-folder given as location.
        /// </summary>
        public DataStore(string productName, string location)
        {
            directory = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), productName), location);
        }

        /// <summary>
        /// Returns null when a text setting was never stored; a setting of a value type or of a type
        /// with a default constructor that was never stored is a new instance of its type.
        /// </summary>
        public object GetSetting(string key, Type type)
        {
            string file = GetSettingFile(key);
            if (!File.Exists(file))
            {
                return type.IsValueType || type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : null;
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
        /// A setting as the 002 pages read it: one never stored reads as a new default value of its
        /// type (they read its members at once), a string as null.
        /// </summary>
        public object GetProperty(string key, Type type)
        {
            object value = GetSetting(key, type);
            if (value == null && type != typeof(string))
            {
                value = Activator.CreateInstance(type);
            }
            return value;
        }

        /// <summary>
        /// Stores the setting; null removes it, so it reads as never stored.
        /// </summary>
        public void SetProperty(string key, object value)
        {
            if (value != null)
            {
                SetSetting(key, value);
            }
            else if (File.Exists(GetSettingFile(key)))
            {
                File.Delete(GetSettingFile(key));
            }
        }

        /// <summary>
        /// Whether the web interface's server runs embedded in the program, where its remote
        /// access users are set. Here it runs under mono-fastcgi-server4 behind nginx, set up
        /// outside the program, so it is not.
        /// </summary>
        public static bool IsEmbedded()
        {
            return false;
        }

        /// <summary>
        /// The program folders of this machine. The custom-command editor (002 EntryEditorForm)
        /// stores a program path under one of them with the folder replaced by the marker
        /// StringTable.GetString85(), so that the command runs where the folder is named otherwise.
        /// </summary>
        public static IList<string> GetProgramFolders()
        {
            List<string> folders = new List<string>();
            foreach (Environment.SpecialFolder folder in new Environment.SpecialFolder[] { Environment.SpecialFolder.ProgramFilesX86, Environment.SpecialFolder.ProgramFiles, Environment.SpecialFolder.CommonProgramFilesX86, Environment.SpecialFolder.CommonProgramFiles })
            {
                string path = Environment.GetFolderPath(folder);
                if (!string.IsNullOrEmpty(path) && !folders.Contains(path))
                {
                    folders.Add(path);
                }
            }
            return folders;
        }

        /// <summary>
        /// A stored program path as it is run (003's custom commands): a leading program-folder
        /// marker becomes the first program folder that holds the rest of the path (else the
        /// first one), a leading StringTable.GetString87() the folder in the environment variable
        /// StringTable.GetString86(), and %name% variables are expanded.
        /// </summary>
        public static string ExpandPath(string path)
        {
            if (path.StartsWith(StringTable.GetString85()))
            {
                string rest = path.Substring(StringTable.GetString85().Length);
                IList<string> folders = GetProgramFolders();
                string expanded = folders.Count > 0 ? folders[0] + rest : rest;
                foreach (string folder in folders)
                {
                    if (File.Exists(folder + rest))
                    {
                        expanded = folder + rest;
                        break;
                    }
                }
                path = expanded;
            }
            else if (path.StartsWith(StringTable.GetString87()))
            {
                path = Environment.GetEnvironmentVariable(StringTable.GetString86()) + path.Substring(StringTable.GetString87().Length);
            }
            return Environment.ExpandEnvironmentVariables(path);
        }

        /// <summary>
        /// Checks a program path as the custom-command editor takes it: throws when the expanded
        /// path is no valid path.
        /// </summary>
        public static void CheckPath(string path)
        {
            Path.GetFullPath(ExpandPath(path));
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
