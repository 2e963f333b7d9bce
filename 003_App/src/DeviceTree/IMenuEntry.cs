/*
 * Contract for menu entries with settable caption and read-only hint and enabled state.
 */
namespace App.DeviceTree
{
	public interface IMenuEntry
	{
		string Caption { get; set; }

		string Hint { get; }

		bool IsEnabled { get; }
	}
}
