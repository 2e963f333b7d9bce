using System;
using System.Windows.Forms;

namespace Renlaza.Inventory.Native
{
	/// <summary>
	/// The console's windows: its main window, given at Initialize, and the child frame of the view
	/// a component belongs to. Found through Windows Forms (the console's windows live in this
	/// process): the active MDI child of the main window, or the main window itself when it holds
	/// a single view.
	/// </summary>
	public static class NativeHandles
	{
		private static IntPtr mainWindow;

		public static void SetMainWindow(IntPtr window)
		{
			mainWindow = window;
		}

		/// <summary>
		/// The frame of the view being created; init is set while the first view is made.
		/// </summary>
		public static IntPtr FindFrame(bool init)
		{
			return FindActiveChild();
		}

		public static IntPtr FindActiveChild()
		{
			Form main = Control.FromHandle(mainWindow) as Form;
			if (main == null)
				return mainWindow;
			if (main.IsMdiContainer && main.ActiveMdiChild != null)
				return main.ActiveMdiChild.Handle;
			return main.Handle;
		}

		/// <summary>
		/// The first control of the given kind inside the window, depth first.
		/// </summary>
		internal static T FindControl<T>(IntPtr window) where T : Control
		{
			return FindControl<T>(Control.FromHandle(window));
		}

		private static T FindControl<T>(Control parent) where T : Control
		{
			if (parent == null)
				return null;
			foreach (Control child in parent.Controls)
			{
				T found = child as T ?? FindControl<T>(child);
				if (found != null)
					return found;
			}
			return null;
		}
	}
}
