using System;

namespace Reporting
{
    /// <summary>
    /// One image of an icon file: its directory entry and its data.
    /// </summary>
    public class IconFrame
    {
        internal IconFrame(byte[] entry)
        {
            Entry = entry;
        }

        /// <summary>
        /// The 16-byte directory entry as it stands in the file.
        /// </summary>
        internal byte[] Entry { get; private set; }

        internal byte[] Data { get; set; }

        /// <summary>
        /// A width or height of 0 in the file stands for 256.
        /// </summary>
        public int Width
        {
            get { return (Entry[0] == 0) ? 256 : Entry[0]; }
        }

        public int Height
        {
            get { return (Entry[1] == 0) ? 256 : Entry[1]; }
        }

        public int BitCount
        {
            get { return BitConverter.ToUInt16(Entry, 6); }
        }

        internal int Length
        {
            get { return BitConverter.ToInt32(Entry, 8); }
        }

        internal int Offset
        {
            get { return BitConverter.ToInt32(Entry, 12); }
        }
    }
}
