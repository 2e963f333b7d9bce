/*
 * Contract for toolbar entries with settable title and read-only tooltip and visibility.
 */
namespace App.DeviceTree
{
	public interface IToolbarEntry
	{
		string Title { get; set; }

		string Tooltip { get; }

		bool IsVisible { get; }
	}
}
