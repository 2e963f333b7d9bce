/*
 * Contract for objects bound to a ScanResultModel source that can be reloaded.
 */
namespace App.DeviceTree
{
	public interface IItemSource
	{
		ScanGroups.ScanResultModel Source { get; set; }

		void Reload();
	}
}
