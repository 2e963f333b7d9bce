using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace Reporting
{
    /// <summary>
    /// The frames of an icon file (.ico), each of which can be taken as an Icon of its own.
    /// </summary>
    public class IconFile
    {
        private List<IconFrame> frames = new List<IconFrame>();

        /// <summary>
        /// Reads the whole file at once; the stream is not closed.
        /// </summary>
        public IconFile(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            // Skips the reserved word and the type.
            reader.ReadBytes(4);
            int count = reader.ReadUInt16();
            for (int index = 0; index < count; index++)
                frames.Add(new IconFrame(reader.ReadBytes(16)));
            foreach (IconFrame frame in frames)
            {
                stream.Position = frame.Offset;
                frame.Data = reader.ReadBytes(frame.Length);
            }
        }

        public IList<IconFrame> Infos
        {
            get { return frames; }
        }

        /// <summary>
        /// Returns the frame whose size is closest to the given one; of equally close frames the
        /// one with the higher bit depth.
        /// </summary>
        public int GetIndex(Size size)
        {
            int best = 0;
            for (int index = 1; index < frames.Count; index++)
            {
                int distance = Distance(frames[index], size);
                int bestDistance = Distance(frames[best], size);
                if (distance < bestDistance || (distance == bestDistance && frames[index].BitCount > frames[best].BitCount))
                    best = index;
            }
            return best;
        }

        /// <summary>
        /// Of the frames with the highest bit depth, returns the largest.
        /// </summary>
        public int GetIndexWithHighestBitDepth()
        {
            int best = 0;
            for (int index = 1; index < frames.Count; index++)
            {
                if (frames[index].BitCount > frames[best].BitCount ||
                    (frames[index].BitCount == frames[best].BitCount && frames[index].Width > frames[best].Width))
                    best = index;
            }
            return best;
        }

        /// <summary>
        /// Builds an icon file holding only the given frame.
        /// </summary>
        public Icon Get(int index)
        {
            IconFrame frame = frames[index];
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write((ushort)0);
            writer.Write((ushort)1);
            writer.Write((ushort)1);
            writer.Write(frame.Entry, 0, 12);
            writer.Write(22);
            writer.Write(frame.Data);
            stream.Position = 0;
            return new Icon(stream, frame.Width, frame.Height);
        }

        private static int Distance(IconFrame frame, Size size)
        {
            return Math.Abs(frame.Width - size.Width) + Math.Abs(frame.Height - size.Height);
        }
    }
}
