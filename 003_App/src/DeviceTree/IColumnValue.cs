/*
 * Contract exposing one settable value typed as Reporting.ScanRequest2.
 */
namespace App.DeviceTree
{
	public interface IColumnValue
	{
		Reporting.ScanRequest2 Value { get; set; }
	}
}
