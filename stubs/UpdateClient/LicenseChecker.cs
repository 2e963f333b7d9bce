using System.Reflection;

namespace d
{
	/// <summary>
	/// Stand-in for the vendor's update client and its update server, which cannot be had: it
	/// answers every check that no update exists, so nothing is ever downloaded or patched.
	/// </summary>
	public class LicenseChecker
	{
		private readonly string package;

		/// <summary>
		/// The client for the named update package.
		/// </summary>
		public LicenseChecker(string package)
		{
			this.package = package;
		}

		/// <summary>
		/// Whether the server offers a newer version of the package than the given assembly: never.
		/// </summary>
		public bool CheckForUpdateAvailable(Assembly installed)
		{
			return false;
		}

		/// <summary>
		/// Downloads and starts the update; with no update on offer there is nothing to start.
		/// </summary>
		public void DoPatch()
		{
		}
	}
}
