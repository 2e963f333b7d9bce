using System.Runtime.InteropServices;

namespace Renlaza.Inventory
{
	/// <summary>
	/// The snap-in's about object, named in its registration by its class id (the number between
	/// RxInventoryComponentData's and RxInventoryDataObject's).
	/// </summary>
	[ComVisible(true)]
	[Guid("AC71B82F-8E7C-0001-0001-000000000002")]
	public class RxInventoryAbout
	{
	}
}
