using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Renlaza.Inventory
{
	/// <summary>
	/// The start-up splash window: the logo (an image resource of the given assembly, or a blank
	/// placeholder of 400 x 240 when the resource is missing) with the assembly's product name and
	/// version. It fades in over fadeIn ms, stays for the display duration (-1: until
	/// SetDisplayDuration is called) and fades out over fadeOut ms, then closes. SetDisplayDuration
	/// may be called from any thread; it counts from the call, and 0 closes at once.
	/// </summary>
	public class SplashForm : Form
	{
		private readonly int fadeIn;
		private readonly int fadeOut;
		private readonly Timer timer;
		private readonly DateTime shownAt;
		private volatile int displayDuration;
		private DateTime durationSetAt;
		private bool closing;

		public SplashForm(string logo, Assembly assembly, int fadeIn, int displayDuration, int fadeOut)
		{
			this.fadeIn = fadeIn;
			this.fadeOut = fadeOut;
			this.displayDuration = displayDuration;
			durationSetAt = DateTime.Now;
			shownAt = DateTime.Now;
			FormBorderStyle = FormBorderStyle.None;
			StartPosition = FormStartPosition.CenterScreen;
			ShowInTaskbar = false;
			TopMost = true;
			BackColor = Color.White;
			Image image = LoadLogo(logo, assembly);
			ClientSize = image.Size;
			BackgroundImage = image;
			Label label = new Label();
			label.Dock = DockStyle.Bottom;
			label.BackColor = Color.Transparent;
			label.TextAlign = ContentAlignment.MiddleCenter;
			object[] product = assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
			label.Text = (product.Length > 0 ? ((AssemblyProductAttribute)product[0]).Product + " " : "") + assembly.GetName().Version;
			Controls.Add(label);
			Opacity = fadeIn > 0 ? 0 : 1;
			timer = new Timer();
			timer.Interval = 50;
			timer.Tick += OnTick;
			timer.Start();
		}

		private static Image LoadLogo(string logo, Assembly assembly)
		{
			using (Stream stream = assembly.GetManifestResourceStream(logo))
			{
				if (stream != null)
					return new Bitmap(stream);
			}
			return new Bitmap(400, 240);
		}

		/// <summary>
		/// Time in ms from now until the splash starts fading out.
		/// </summary>
		public void SetDisplayDuration(int milliseconds)
		{
			durationSetAt = DateTime.Now;
			displayDuration = milliseconds;
		}

		private void OnTick(object sender, EventArgs e)
		{
			double shown = (DateTime.Now - shownAt).TotalMilliseconds;
			if (!closing && fadeIn > 0 && shown < fadeIn)
				Opacity = shown / fadeIn;
			int duration = displayDuration;
			if (duration < 0)
				return;
			double left = duration - (DateTime.Now - durationSetAt).TotalMilliseconds;
			// Closing is tried on every tick until the window is gone: a modal window of another
			// thread may hold this one disabled, and then the close is ignored.
			if (duration == 0 || left <= -fadeOut)
			{
				Close();
			}
			else if (left <= 0)
			{
				closing = true;
				Opacity = 1 + left / fadeOut;
			}
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			timer.Stop();
			base.OnFormClosed(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				timer.Dispose();
			base.Dispose(disposing);
		}
	}
}
