/*
 * Wraps one image that comes from a bitmap, a multi-frame icon file, or an ordered list of other
 * sources layered over each other, and turns it into Icon or Bitmap objects of a requested size,
 * optionally grayed. ToIconFrame, ToBitmap4 and Draw call each other. Icon requests for non-icon
 * content go through ToBitmap4, and bitmap requests for icon content go through ToIconFrame.
 * Composites recurse into their parts' ToBitmap4 and Draw. Results are memoized per instance in
 * two dictionaries keyed by the requested size and options, so repeated calls hand back the same
 * shared objects; a negative width or height asks for no particular size.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using App.Storage.Xml;

namespace Reporting
{
    #region ImageSource

    /// <summary>
    /// Each content constructor sets just one of Image, MultiIcon or Images; the Transform
    /// constructor sets none and yields a marker that only matters inside a composite list.
    /// </summary>
    public class ImageSource
    {
        #region Fields

        /// <summary>
        /// Set only by the marker constructor; ToBitmap4 reads it on the parts of a composite to
        /// find Invert markers.
        /// </summary>
        private Transform transform;
        /// <summary>
        /// Keyed by width, height and the disabled flag as text joined by a separator.
        /// </summary>
        private Dictionary<string, Bitmap> bitmapCache = new Dictionary<string, Bitmap>();
        private Bitmap image;
        /// <summary>
        /// Shared by ToIconFrame, keyed by width, height and bit depth, and by ComposeIcon, keyed
        /// by width, height and the overlays.
        /// </summary>
        private Dictionary<string, System.Drawing.Icon> iconCache = new Dictionary<string, System.Drawing.Icon>();
        /// <summary>
        /// Static and built on first use, so every instance draws gray output through the same
        /// color matrix.
        /// </summary>
        private static ImageAttributes grayscaleAttributes;
        private IconFile iconFile;
        private IEnumerable<ImageSource> images;
        private string sourceName;

        #endregion

        #region Constructors

        public ImageSource(string name, Bitmap image)
        {
            SetSourceName(name);
            Image = image;
        }

        public ImageSource(string name, IconFile multiIcon)
        {
            SetSourceName(name);
            MultiIcon = multiIcon;
        }

        /// <summary>
        /// isMultiIcon decides whether the bytes are parsed as an icon file or handed to Bitmap as
        /// any bitmap format.
        /// </summary>
        public ImageSource(string name, byte[] bytes, bool isMultiIcon)
        {
            SetSourceName(name);
            if (isMultiIcon)
            {
                MultiIcon = new IconFile(new MemoryStream(bytes));
            }
            else
            {
                Image = new Bitmap(new MemoryStream(bytes));
            }
        }

        public ImageSource(string name, string fileName, int iconIndex)
        {
            SetSourceName(name);
            // Extracts one frame by index, saves it into memory and rewinds the stream so IconFile
            // reads from the start; the loader is disposed only after the copy is made.
            using (IconFileLoader fileIcon = new IconFileLoader(fileName))
            {
                MemoryStream ms = new MemoryStream();
                fileIcon.Get(iconIndex).Save(ms);
                ms.Seek(0, SeekOrigin.Begin);
                MultiIcon = new IconFile(ms);
            }
        }

        public ImageSource(string name, IEnumerable<ImageSource> images)
        {
            SetSourceName(name);
            // Copies the sequence so later changes to the caller's collection do not alter this
            // composite.
            List<ImageSource> imagesClone = new List<ImageSource>(images);
            Images = imagesClone;
        }

        /// <summary>
        /// Marker source with no name and no content; it has meaning only as an element of a
        /// composite list.
        /// </summary>
        public ImageSource(Transform specialImage)
        {
            transform = specialImage;
        }

        #endregion

        #region Properties

        #region HasIconFile

        public bool HasIconFile()
        {
            return MultiIcon != null;
        }

        #endregion

        #region Image

        private Bitmap Image
        {
            get
            {
                return image;
            }
            set
            {
                image = value;
            }
        }

        #endregion

        #region MultiIcon

        private IconFile MultiIcon
        {
            get
            {
                return iconFile;
            }
            set
            {
                iconFile = value;
            }
        }

        #endregion

        #region Images

        private IEnumerable<ImageSource> Images
        {
            get
            {
                return images;
            }
            set
            {
                images = value;
            }
        }

        #endregion

        #region Name

        public string GetSourceName()
        {
            return sourceName;
        }

        private void SetSourceName(string value)
        {
            sourceName = value;
        }

        #endregion

        #endregion

        #region Methods

        #region GetIcon

        public System.Drawing.Icon ToIcon()
        {
            return ToIconFrame(-1, -1, -1);
        }

        public System.Drawing.Icon ToIcon(int width, int height)
        {
            return ToIconFrame(width, height, -1);
        }

        /// <summary>
        /// With a positive bitDepth it looks for a frame matching width, height and depth exactly
        /// and falls back to GetIndex for the size; with both dimensions negative it takes the
        /// frame of highest bit depth; otherwise it picks by size alone.
        /// </summary>
        public System.Drawing.Icon ToIconFrame(int width, int height, int bitDepth)
        {
            string iconHashKey = width + StringTable.dN() + height + StringTable.dN() + bitDepth;
            System.Drawing.Icon icon;
            if (iconCache.TryGetValue(iconHashKey, out icon))
            {
                return icon;
            }
            else
            {
                if (MultiIcon != null)
                {
                    int index = 0;
                    if (bitDepth > 0)
                    {
                        bool found = false;
                        // index counts frames in Infos order, so on a match it equals that frame's
                        // position for MultiIcon.Get.
                        foreach (IconFrame info in MultiIcon.Infos)
                        {
                            if (info.BitCount == bitDepth && info.Width == width && info.Height == height)
                            {
                                found = true;
                                break;
                            }
                            index++;
                        }
                        if (!found)
                        {
                            index = MultiIcon.GetIndex(new Size(width, height));
                        }
                    }
                    else
                    {
                        if (width < 0 && height < 0)
                        {
                            index = MultiIcon.GetIndexWithHighestBitDepth();
                        }
                        else
                        {
                            index = MultiIcon.GetIndex(new Size(width, height));
                        }
                    }
                    icon = MultiIcon.Get(index);
                }
                else if (Image != null || Images != null)
                {
                    // Non-icon content is first rendered to a bitmap by ToBitmap4 and then turned
                    // into an icon handle.
                    icon = System.Drawing.Icon.FromHandle(ToBitmap4(width, height, bitDepth, false).GetHicon());
                }
                // When icon and MultiIcon are both null, as for a source with no content, nothing
                // is cached and null is returned.
                if (!object.ReferenceEquals(icon, MultiIcon))
                {
                    iconCache.Add(iconHashKey, icon);
                }
                return icon;
            }
        }

        #region GetIcon

        /// <summary>
        /// Draws each overlay at full size from the origin over a copy of this source's bitmap,
        /// then caches the icon under the size plus each overlay's string form.
        /// </summary>
        public System.Drawing.Icon ComposeIcon(int width, int height, ImageSource[] overImages)
        {
            //create hashtable key for caching
            string strOverImages = StringTable.GetText7();
            foreach (ImageSource overlay in overImages)
            {
                strOverImages += StringTable.dN() + overlay;
            }
            string iconHashKey = width.ToString() + StringTable.dN() + height.ToString() + strOverImages;
            //retrieve from cache if exist
            System.Drawing.Icon icon;
            if (iconCache.TryGetValue(iconHashKey, out icon))
            {
                return icon;
            }
            //create Icon
            System.Drawing.Bitmap bitmap = (System.Drawing.Bitmap)this.ToBitmap2(width, height).Clone();
            foreach (ImageSource overImage in overImages)
            {
                // Each overlay gets its own Graphics, disposed before the next overlay is drawn.
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap))
                    overImage.Draw(g, 0, 0, width, height);
            }
            icon = System.Drawing.Icon.FromHandle(bitmap.GetHicon());
            //cache and return
            iconCache.Add(iconHashKey, icon);
            return icon;
        }

        #endregion

        #endregion

        #region GetBitmap

        public System.Drawing.Bitmap ToBitmap3()
        {
            return ToBitmap2(-1, -1);
        }

        public System.Drawing.Bitmap ToBitmap2(int width, int height)
        {
            return ToBitmap4(width, height, -1, false);
        }

        public System.Drawing.Bitmap ToBitmap5(int width, int height, bool disabled)
        {
            return ToBitmap4(width, height, -1, disabled);
        }

        /// <summary>
        /// Icon or bitmap content is handled first, composite lists second; the gray version and
        /// caching are applied after either path.
        /// </summary>
        public System.Drawing.Bitmap ToBitmap4(int width, int height, int bitDepth, bool disabled)
        {
            string bitmapKey = width.ToString() + StringTable.dN() + height.ToString() + StringTable.dN() + (disabled ? StringTable.GetText353() : StringTable.GetText356());

            System.Drawing.Bitmap retval = null;
            if ((bitmapCache.TryGetValue(bitmapKey, out retval)))
            {
                return retval;
            }

            if (Image != null || MultiIcon != null)
            {
                if (MultiIcon != null)
                {
                    // The frame is chosen by ToIconFrame with the same size and depth, then
                    // converted to a bitmap.
                    retval = ToIconFrame(width, height, bitDepth).ToBitmap();
                }
                else
                {
                    retval = Image;
                }

                // Rescales when either width or height differs from the requested size.
                if (width >= 0 && height >= 0 && (retval.Width != width || retval.Height != height))
                {
                    // Example: a 32x32 bitmap asked for at 16x16 is drawn into a new 16x16 bitmap;
                    // asked for at -1x16 it is returned unscaled.
                    System.Drawing.Bitmap temp = new System.Drawing.Bitmap(width, height);
                    using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(temp))
                        g.DrawImage(retval, 0, 0, width, height);
                    retval = temp;
                }
            }
            else if (Images != null)
            {
                // Invert markers toggle gray drawing for the layers after them, and any marker at
                // all makes the first stretch start gray. Example: parts A, Invert, B: the first
                // loop sets inversed to true, A is drawn gray, the marker flips it to false, and B
                // is drawn in color.
                bool inversed = false;
                foreach (ImageSource subIco in Images)
                {
                    if (subIco.transform == Transform.Invert)
                    {
                        inversed = true;
                    }
                }
                foreach (ImageSource subIco in Images)
                {
                    if (subIco.transform == Transform.Invert)
                    {
                        inversed = !inversed;
                        continue;
                    }
                    if (retval == null)
                    {
                        // The first non-marker layer is cloned so that drawing later layers onto
                        // it leaves that part's cached bitmap or Image unchanged.
                        retval = (System.Drawing.Bitmap)subIco.ToBitmap4(width, height, bitDepth, inversed).Clone();
                    }
                    else
                    {
                        using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(retval))
                            subIco.Draw(g, 0, 0, width >= 0 ? width : retval.Width, height >= 0 ? height : retval.Height, bitDepth, inversed);
                    }
                }
            }

            if (disabled)
            {
                // The gray copy is drawn at the source's own size onto a new bitmap of the
                // requested size, or of the source's size for negative dimensions, so it is not
                // stretched.
                System.Drawing.Bitmap img = retval;
                retval = new System.Drawing.Bitmap(width >= 0 ? width : img.Width, height >= 0 ? height : img.Height);
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(retval))
                    Draw(g, img, 0, 0, System.Drawing.Color.White);
            }

            // Only a result that is the Image field itself stays out of the cache; rescaled, icon,
            // composite and gray results are stored, so callers receive shared bitmaps and copy
            // them before drawing on them, as ComposeIcon and the composite path do.
            if (!object.ReferenceEquals(retval, Image))
            {
                bitmapCache.Add(bitmapKey, retval);
            }

            return retval;
        }

        #endregion

        #region Draw

        public void Draw(System.Drawing.Graphics g, int x, int y, int width, int height)
        {
            Draw(g, x, y, width, height, -1, false);
        }

        /// <summary>
        /// Icon content is drawn as an icon frame stretched to the rectangle; bitmap content is
        /// drawn unscaled when the requested size is negative or already matches, scaled otherwise;
        /// the disabled case always draws ToBitmap4's gray bitmap, requested with bit depth -1.
        /// </summary>
        public void Draw(System.Drawing.Graphics g, int x, int y, int width, int height, int bitDepth, bool disabled)
        {
            if (!disabled)
            {
                if (MultiIcon != null)
                {
                    g.DrawIcon(ToIconFrame(width, height, bitDepth), new System.Drawing.Rectangle(x, y, width, height));
                }
                else
                {
                    System.Drawing.Bitmap imageTemp;
                    if (Image != null)
                        imageTemp = Image;
                    else
                        imageTemp = ToBitmap4(width, height, bitDepth, false);

                    if (width < 0 || imageTemp.Width == width)
                    {
                        if (height < 0 || imageTemp.Height == height)
                        {
                            g.DrawImageUnscaled(imageTemp, x, y);
                            return;
                        }
                    }
                    g.DrawImage(imageTemp, x, y, width, height);
                }
            }
            else
            {
                g.DrawImage(ToBitmap4(width, height, -1, true), x, y, width, height);
            }
        }

        private static void Draw(System.Drawing.Graphics g, System.Drawing.Image image, int x, int y, System.Drawing.Color background)
        {
            Draw(g, image, new System.Drawing.Rectangle(x, y, image.Width, image.Height), background, false);
        }

        /// <summary>
        /// Throws ArgumentNullException for a null Graphics or image before doing any work.
        /// </summary>
        private static void Draw(System.Drawing.Graphics g, System.Drawing.Image image, System.Drawing.Rectangle rectangle, System.Drawing.Color background, bool inverted)
        {
            if (g == null)
            {
                throw new ArgumentNullException(StringTable.dn());
            }
            if (image == null)
            {
                throw new ArgumentNullException(StringTable.GetText255());
            }

            System.Drawing.Size sz = image.Size;

            if (grayscaleAttributes == null)
            {

                // Each output red, green and blue is .2125 R + .2577 G + .0361 B + .38, so the
                // three channels end equal and the picture turns gray and lighter while alpha
                // passes through. Example: white (1,1,1) becomes about .886 in every channel,
                // black becomes .38.
                float[][] matrixItems = { 
               new float[] {.2125f, .2125f, .2125f, 0, 0},
               new float[] {.2577f, .2577f, .2577f, 0, 0},
               new float[] {.0361f, .0361f, .0361f, 0, 0},
               new float[] {0, 0, 0, 1, 0},
               new float[] {.38f, .38f, .38f, 0, 1}};

                System.Drawing.Imaging.ColorMatrix colorMatrix = new System.Drawing.Imaging.ColorMatrix(matrixItems);

                grayscaleAttributes = new System.Drawing.Imaging.ImageAttributes();
                // With no color key set, only the matrix changes the pixels.
                grayscaleAttributes.ClearColorKey();
                grayscaleAttributes.SetColorMatrix(colorMatrix);

            }

            // Both branches apply the same gray attributes; the inverted one renders into a
            // temporary bitmap of the image's size and draws it at the rectangle's position
            // without scaling, the other draws straight into the rectangle.
            if (inverted)
            {
                using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(image.Width, image.Height))
                {
                    using (System.Drawing.Graphics inplaceGraph = System.Drawing.Graphics.FromImage(bitmap))
                    {
                        inplaceGraph.DrawImage(image, new System.Drawing.Rectangle(0, 0, sz.Width, sz.Height), 0, 0, sz.Width, sz.Height, System.Drawing.GraphicsUnit.Pixel, grayscaleAttributes);
                    }
                    g.DrawImageUnscaled(bitmap, rectangle);
                }
            }
            else
            {
                g.DrawImage(image, rectangle, 0, 0, sz.Width, sz.Height, System.Drawing.GraphicsUnit.Pixel, grayscaleAttributes);
            }
        }

        #endregion

        #endregion

        #region Nested Types

        /// <summary>
        /// Identity is the default for every non-marker source; ToBitmap4 looks only for Invert.
        /// </summary>
        public enum Transform
        {
            Identity = 0,
            Invert = 1
        }

        #endregion
    }

    #endregion
}
