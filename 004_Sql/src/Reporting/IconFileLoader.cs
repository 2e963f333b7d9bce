using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace Reporting
{
    /// <summary>
    /// Takes an icon out of a program or library by its index among the icon resources, as in
    /// "file.dll,3"; a file that is no program or library is read as an icon file itself.
    /// </summary>
    public class IconFileLoader : IDisposable
    {
        private const int LOAD_LIBRARY_AS_DATAFILE = 2;
        private static readonly IntPtr RT_ICON = (IntPtr)3;
        private static readonly IntPtr RT_GROUP_ICON = (IntPtr)14;

        private string fileName;
        private IntPtr module;

        public IconFileLoader(string fileName)
        {
            this.fileName = fileName;
            module = LoadLibraryEx(fileName, IntPtr.Zero, LOAD_LIBRARY_AS_DATAFILE);
        }

        /// <summary>
        /// Returns the icon with all its frames, or null when there is no icon at that index.
        /// </summary>
        public Icon Get(int index)
        {
            if (module == IntPtr.Zero)
                return new Icon(fileName);
            Icon icon = null;
            int position = 0;
            // Resource names are valid only during the enumeration, so the icon is read there.
            EnumResourceNames(module, RT_GROUP_ICON, delegate(IntPtr hModule, IntPtr type, IntPtr name, IntPtr param)
            {
                if (position++ < index)
                    return true;
                icon = ReadGroup(name);
                return false;
            }, IntPtr.Zero);
            return icon;
        }

        /// <summary>
        /// Builds an icon file from a group resource: its entries are 14 bytes long and end with the
        /// id of the image resource, where the file has the 4-byte offset of the image.
        /// </summary>
        private Icon ReadGroup(IntPtr name)
        {
            byte[] group = ReadResource(name, RT_GROUP_ICON);
            int count = BitConverter.ToUInt16(group, 4);
            byte[][] images = new byte[count][];
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(group, 0, 6);
            int offset = 6 + 16 * count;
            for (int index = 0; index < count; index++)
            {
                images[index] = ReadResource((IntPtr)BitConverter.ToUInt16(group, 6 + 14 * index + 12), RT_ICON);
                writer.Write(group, 6 + 14 * index, 8);
                writer.Write(images[index].Length);
                writer.Write(offset);
                offset += images[index].Length;
            }
            foreach (byte[] image in images)
                writer.Write(image);
            stream.Position = 0;
            return new Icon(stream);
        }

        private byte[] ReadResource(IntPtr name, IntPtr type)
        {
            IntPtr info = FindResource(module, name, type);
            byte[] data = new byte[SizeofResource(module, info)];
            Marshal.Copy(LockResource(LoadResource(module, info)), data, 0, data.Length);
            return data;
        }

        public void Dispose()
        {
            FreeLibrary(module);
        }

        private delegate bool EnumResNameProc(IntPtr hModule, IntPtr type, IntPtr name, IntPtr param);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibraryEx(string fileName, IntPtr file, int flags);

        [DllImport("kernel32.dll")]
        private static extern bool FreeLibrary(IntPtr module);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern bool EnumResourceNames(IntPtr module, IntPtr type, EnumResNameProc callback, IntPtr param);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindResource(IntPtr module, IntPtr name, IntPtr type);

        [DllImport("kernel32.dll")]
        private static extern IntPtr LoadResource(IntPtr module, IntPtr info);

        [DllImport("kernel32.dll")]
        private static extern IntPtr LockResource(IntPtr data);

        [DllImport("kernel32.dll")]
        private static extern int SizeofResource(IntPtr module, IntPtr info);
    }
}
