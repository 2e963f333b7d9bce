/*
 * Contract for objects with a name, key, column data type binding and payload.
 */
namespace App.DeviceTree
{
	public interface IBindable
	{
		string Name { get; set; }

		string Key { get; set; }

		Expressions.ColumnDataType Binding { get; set; }

		object Payload { get; set; }
	}
}
