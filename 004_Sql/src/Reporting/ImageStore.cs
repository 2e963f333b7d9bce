/*
 * Keeps a name-keyed collection of ImageSource objects and turns image names into sources on
 * demand. Entries come from embedded assembly resources, from tar archives, or lazily from Find.
 * Find understands file-and-index references, registry class lookups and base64 icon data, each
 * marked by a prefix. It also asks caller-supplied resolver delegates, and turns '|'-separated
 * lists into layered composites. Every source Find builds is added to the collection, so a later
 * lookup of the same trimmed name is a plain keyed hit. GetImage answers unknown names with an
 * entry stored under a fixed fallback key.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using App.Storage.Xml;
using DataAccess;
using Sql;

namespace Reporting
{
    #region ImageStore

    public class ImageStore
    {
        #region Fields

        /// <summary>
        /// Keyed by each source's name through GetKey and compared with the comparer from
        /// ComparerFactory.A().
        /// </summary>
        private CloneableKeyedCollection<string, ImageSource> images;
        /// <summary>
        /// Multicast delegate; Find calls its members in turn until one returns bytes.
        /// </summary>
        private App.Storage.Xml.Converter<string, byte[]> resolvers;
        /// <summary>
        /// Static and shared by all stores; assigned during the first construction.
        /// </summary>
        private static CloneableKeyedCollection<string, ImageSource>.KeyExtractor keyExtractor;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an icon catolog with a missing icon.
        /// </summary>
        public ImageStore()
        {
            if (keyExtractor == null)
                keyExtractor = GetKey;
            images = new CloneableKeyedCollection<string, ImageSource>(keyExtractor, ComparerFactory.A());
            // Matches are stored under "_NamedImageInternal." plus the name segment, for example
            // "_NamedImageInternal.missing".
            LoadResources(typeof(ImageStore).Assembly, "_NamedImageInternal", "missing.ico");
        }

        /// <summary>
        /// The returned store also holds the entry added by the constructor; resources from the
        /// given assembly are added with no prefix.
        /// </summary>
        public static ImageStore FromAssembly(Assembly assembly, string fileName)
        {
            ImageStore store = new ImageStore();
            store.LoadResources(assembly, null, fileName);
            return store;
        }

        #endregion

        #region Methods

        #region Resolvers

        /// <summary>
        /// Lock-free add: combines against the value last read and retries if another thread
        /// swapped resolvers in between, so no concurrent add or remove is lost.
        /// </summary>
        public void AddResolver(App.Storage.Xml.Converter<string, byte[]> value)
        {
            App.Storage.Xml.Converter<string, byte[]> handler = resolvers;
            App.Storage.Xml.Converter<string, byte[]> handlerAssumed;

            do
            {
                handlerAssumed = handler;
                App.Storage.Xml.Converter<string, byte[]> handlerNew = (App.Storage.Xml.Converter<string, byte[]>)System.Delegate.Combine(handlerAssumed, value);
                handler = System.Threading.Interlocked.CompareExchange(ref resolvers, handlerNew, handlerAssumed);
            }
            while (handler != handlerAssumed);
        }

        public void RemoveResolver(App.Storage.Xml.Converter<string, byte[]> value)
        {
            App.Storage.Xml.Converter<string, byte[]> handler = resolvers;
            App.Storage.Xml.Converter<string, byte[]> handlerAssumed;

            do
            {
                handlerAssumed = handler;
                // Removing the last resolver yields null, which makes Find skip the resolver step.
                App.Storage.Xml.Converter<string, byte[]> handlerNew = (App.Storage.Xml.Converter<string, byte[]>)System.Delegate.Remove(handlerAssumed, value);
                handler = System.Threading.Interlocked.CompareExchange(ref resolvers, handlerNew, handlerAssumed);
            }
            while (handler != handlerAssumed);
        }

        #endregion

        /// <summary>
        /// resourceNames is a '|'-separated list of glob patterns. Each is tried against every
        /// manifest resource name, both as given and with a fixed prefix, and every match is
        /// loaded, so one pattern can add several entries.
        /// </summary>
        public void LoadResources(Assembly forAssembly, string ns, string resourceNames)
        {
            foreach (string resourceName in resourceNames.Split('|'))
            {
                //load resources
                foreach (string assemblyManifestResName in forAssembly.GetManifestResourceNames())
                {
                    if (Helpers.MatchGlobPattern(assemblyManifestResName, resourceName) || Helpers.MatchGlobPattern(assemblyManifestResName, StringTable.dO() + resourceName))
                    {
                        //load inner icon resources
                        if (forAssembly.GetManifestResourceStream(assemblyManifestResName) != null)
                        {
                            string[] assemblyResoureInfo = assemblyManifestResName.Split('.');
                            // The key is the second-to-last dot segment: "App.Res.open.ico" gives
                            // "open", and with ns "Icons" it becomes "Icons.open".
                            string assemblyResourcesName = assemblyResoureInfo[assemblyResoureInfo.Length - 2];
                            if (!string.IsNullOrEmpty(ns))
                                assemblyResourcesName = ns + '.' + assemblyResourcesName;
                            // The extension decides icon file versus bitmap, compared with
                            // string.Equals, which is case-sensitive.
                            if (Path.GetExtension(assemblyManifestResName).Equals(StringTable.@do()))
                                images.Add(new ImageSource(assemblyResourcesName, new IconFile(forAssembly.GetManifestResourceStream(assemblyManifestResName))));
                            else
                                images.Add(new ImageSource(assemblyResourcesName, new Bitmap(forAssembly.GetManifestResourceStream(assemblyManifestResName))));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds each file entry of the tar stream under its file name without directory or
        /// extension, skipping directory entries; error-level log entries are written before and
        /// after.
        /// </summary>
        public void LoadTar(Stream compressedStream)
        {
            Singleton<Logger>.GetInstance().LogError(StringTable.dP());

            ICSharpCode.SharpZipLib.Tar.TarInputStream tarInputStream =
               new ICSharpCode.SharpZipLib.Tar.TarInputStream(compressedStream);

            while (true)
            {
                ICSharpCode.SharpZipLib.Tar.TarEntry tarEntry = tarInputStream.GetNextEntry();
                if (tarEntry == null)
                    break;

                if (!tarEntry.IsDirectory)
                {
                    string fileName = Path.GetFileName(tarEntry.Name);
                    byte[] content;
                    using (MemoryStream entryStream = new MemoryStream())
                    {
                        // Copies in 4096-byte chunks until Read returns 0, which marks the end of
                        // the current entry.
                        byte[] buffer = new byte[4096];
                        int read;
                        while ((read = tarInputStream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            entryStream.Write(buffer, 0, read);
                        }
                        content = entryStream.ToArray();
                    }
                    // Entries whose extension matches under NameComparer.A are parsed as icon
                    // files, the rest as bitmaps.
                    bool isMultiIcon = NameComparer.A(Path.GetExtension(fileName), StringTable.@do());
                    images.Add(new ImageSource(Path.GetFileNameWithoutExtension(tarEntry.Name), content, isMultiIcon));
                }
            }
            Singleton<Logger>.GetInstance().LogError(StringTable.dp());
        }

        public bool ContainsImage(string name)
        {
            return Find(name) != null;
        }

        /// <summary>
        /// Unknown or blank names fall back to the entry under a fixed key instead of returning
        /// null.
        /// </summary>
        public ImageSource GetImage(string name)
        {
            ImageSource icon = Find(name);
            if (icon == null)
                return images[StringTable.dQ()];
            return icon;
        }

        /// <summary>
        /// Null or blank input gives null. The trimmed name is looked up first, so each form below
        /// is built at most once per store.
        /// </summary>
        private ImageSource Find(string name)
        {
            if (name == null) return null;
            name = name.Trim();
            if (name.Length == 0) return null;
            if (images.Contains(name)) return images[name];
            ImageSource icon = null;
            // A name without '|' is tried against the prefixes in order, and only a name matching
            // none of them reaches the resolvers.
            string[] names = name.Split('|');
            if (names.Length == 1)
            {
                //xml icon support
                if (name.StartsWith(StringTable.GetText109()))
                {
                    try
                    {
                        // Example: after the prefix character, "lib.dll, 2" gives file "lib.dll"
                        // and index 2, since int.Parse accepts the leading space; without a comma
                        // the rest is the file and the index is 0. Parse errors land in the catch
                        // and yield null.
                        int index = name.LastIndexOf(',');
                        string file = index >= 0 ? name.Substring(1, index - 1).Trim() : name.Substring(1).Trim();
                        int ind = index >= 0 ? int.Parse(name.Substring(index + 1)) : 0;
                        // One delimiter character is stripped from each end of the file part.
                        if (file.StartsWith(StringTable.dK())) file = file.Substring(1);
                        if (file.EndsWith(StringTable.dK())) file = file.Substring(0, file.Length - 1);
                        // A path failing IsSafeFilePath is resolved through PathResolver and must
                        // pass the check afterward, or null is returned.
                        if (!Helpers.IsSafeFilePath(file))
                        {
                            file = Singleton<PathResolver>.GetInstance().ResolveFile(file);
                        }
                        if (file != null && Helpers.IsSafeFilePath(file))
                        {
                            icon = new ImageSource(name, file, ind);
                        }
                        else
                            return null;
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
                else if (name.StartsWith(StringTable.GetText43()))
                {
                    try
                    {
                        // Follows the class-root key named by the whole name to its default value,
                        // then that class's fixed subkey, and resolves the stored text again as a
                        // file reference; any exception, such as from an absent subkey, is
                        // swallowed and Find returns null.
                        using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(name))
                        {
                            if (key != null)
                            {
                                string registry = key.GetValue(null) as string;
                                if (!string.IsNullOrEmpty(registry))
                                {
                                    using (Microsoft.Win32.RegistryKey subKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(registry))
                                    {
                                        if (subKey != null)
                                            using (Microsoft.Win32.RegistryKey keys = subKey.OpenSubKey(StringTable.dq()))
                                            {
                                                string icons = keys.GetValue(null) as string;
                                                // The recursive call caches the source under the
                                                // prefixed form, not under this name.
                                                return this.Find(StringTable.GetText109() + icons);
                                            }
                                    }
                                }
                            }
                        }
                    }
                    catch
                    { }
                }
                else if (name.StartsWith(StringTable.dR()))
                {
                    // Everything after the first character is decoded as base64 icon-file data.
                    MemoryStream ms = new MemoryStream(Convert.FromBase64CharArray(name.ToCharArray(), 1, name.Length - 1));
                    icon = new ImageSource(name, new IconFile(ms));
                }
                else if (resolvers != null)
                {
                    // Resolvers run in the order they were added; the first non-null byte array
                    // wins and is parsed as an icon file.
                    foreach (App.Storage.Xml.Converter<string, byte[]> ts in resolvers.GetInvocationList())
                    {
                        byte[] bits = ts(name);
                        if (bits != null)
                        {
                            icon = new ImageSource(name, new IconFile(new MemoryStream(bits)));
                            break;
                        }
                    }
                }
            }
            else
            {
                // Example: "a|b" becomes a composite of the sources for "a" and "b", and a part
                // equal to a fixed marker becomes an Invert marker. Parts go through GetImage, so
                // an unknown part becomes the fallback image rather than null.
                List<ImageSource> icons = new List<ImageSource>();
                foreach (string n in names)
                {
                    if (n == StringTable.dr())
                        icons.Add(new ImageSource(ImageSource.Transform.Invert));
                    else
                        icons.Add(GetImage(n));
                }

                icon = new ImageSource(name, icons);
            }

            // Storing under the full name makes the next lookup hit the Contains check at the top.
            if (icon != null)
                images.Add(icon);
            return icon;
        }

        private static string GetKey(ImageSource icon)
        {
            return icon.GetSourceName();
        }

        #endregion
    }

    #endregion
}
