// Stand-in for the Windows management console (MMC 3.0), which cannot run here. It plays the
// console's part for the Inventory snap-in and no more: it creates RxInventoryComponentData, calls
// Initialize and CreateComponent, the component's Initialize and SetControlbar, and then drives
// the snap-in the way the console does (QueryDataObject, Notify for expand / select / show /
// rename / delete, GetDisplayInfo, GetResultViewType2, AddMenuItems / Command, ControlbarNotify).
// It implements only the console interfaces the snap-in calls back (ConsoleServices).
using System;
using System.Windows.Forms;

namespace ConsoleHost
{
	public static class Program
	{
		[STAThread]
		public static void Main()
		{
			Application.Run(Start());
		}

		/// <summary>
		/// Opens a console window, starts the snap-in in it and returns the window. Runs on the
		/// UI (STA) thread.
		/// </summary>
		public static ConsoleWindow Start()
		{
			ConsoleWindow window = new ConsoleWindow();
			window.Show();
			window.LoadSnapIn();
			return window;
		}
	}
}
