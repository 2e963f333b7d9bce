/*
 * Keeps an image as raw bytes and decodes it into a PdfSharp XImage only when Image or Size is
 * first read, then caches that result. LoadFrom and LoadBytes replace the bytes and drop the
 * cached image, so the next read decodes the new data. One of them must run before Image or Size
 * is read, since Data starts out null.
 */
using System.Linq;
using System.IO;
using System.Drawing;

namespace Reporting
{
    public class EmbeddedImage
    {
        private PdfSharp.Drawing.XImage image;
        private byte[] data;

        public EmbeddedImage()
        {
        }

        public byte[] Data
        {
            get
            {
                return data;
            }
            private set
            {
                data = value;
            }
        }

        public PdfSharp.Drawing.XImage Image
        {
            get
            {
                if (image == null)
                {
                    MemoryStream stream = new MemoryStream(Data);
                    image = PdfSharp.Drawing.XImage.FromStream(stream);
                }
                return image;
            }
        }

        public PdfSharp.Drawing.XSize Size
        {
            get
            {
                return Image.Size;
            }
        }

        public void LoadFrom(Stream stream)
        {
            MemoryStream buffer = new MemoryStream();
            App.Storage.Xml.Helpers.CopyStream(stream, buffer);
            LoadBytes(buffer.ToArray());
        }

        public void LoadBytes(byte[] bytes)
        {
            Data = bytes;
            image = null;
        }
    }
}
