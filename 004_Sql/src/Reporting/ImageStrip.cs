/*
 * Lays out image sources side by side in one bitmap, each in its own cell of the given width, with
 * a per-item flag for gray rendering.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Reporting
{
  #region ImageStrip

  public class ImageStrip
  {
    private List<StripItem> items = new List<StripItem>();

    #region Constructors

    public ImageStrip()
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Returns the new item's position in the strip.
    /// </summary>
    public int Add(ImageSource image, bool inverted)
    {
      StripItem item = new StripItem();
      item.image = image;
      item.grayscale = inverted;
      items.Add(item);
      return items.Count - 1;
    }

    public int Add(ImageSource image)
    {
      return Add(image, false);
    }

    public Bitmap Render(int width, int height, int bitDepth)
    {
      Bitmap image = null;
      if (items.Count > 0)
      {
        // Example: three items at width 16 give a 48-pixel-wide bitmap with items at x 0, 16 and
        // 32; with no items the result is null.
        int totalWidth = width * items.Count;
        image = new Bitmap(totalWidth, height);
        using (Graphics g = Graphics.FromImage(image))
        {
          int x = 0;
          foreach (StripItem item in items)
          {
            item.image.Draw(g, x, 0, width, height, bitDepth, item.grayscale);
            x += width;
          }
        }
      }
      return image;
    }

    #endregion

    #region Nested Types

    private class StripItem
    {
      public ImageSource image;
      public bool grayscale;

      public StripItem()
      {
      }
    }

    #endregion

  }

  #endregion

}
