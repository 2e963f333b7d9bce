using System.Collections.Generic;
using System.Drawing;
using Reporting;

namespace Renlaza.Inventory
{
	/// <summary>
	/// Collects the icons of a toolbar's buttons and draws them side by side into one strip, the
	/// form a console toolbar takes its images in. AddIcon returns the icon's index in the strip;
	/// a button without an icon keeps a blank place.
	/// </summary>
	public class ToolBarImageBuilder
	{
		private readonly List<KeyValuePair<ImageSource, bool>> icons = new List<KeyValuePair<ImageSource, bool>>();

		public int AddIcon(ImageSource icon, bool disabled)
		{
			icons.Add(new KeyValuePair<ImageSource, bool>(icon, disabled));
			return icons.Count - 1;
		}

		public Bitmap CreateBitmap(int width, int height, int bitDepth)
		{
			Bitmap strip = new Bitmap(width * icons.Count, height);
			using (Graphics graphics = Graphics.FromImage(strip))
			{
				graphics.Clear(Color.Black);
				for (int i = 0; i < icons.Count; i++)
				{
					if (icons[i].Key != null)
						icons[i].Key.Draw(graphics, i * width, 0, width, height, bitDepth, icons[i].Value);
				}
			}
			return strip;
		}
	}
}
