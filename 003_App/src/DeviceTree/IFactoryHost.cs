/*
 * Contract for objects holding a settable App.Import.RuleNode as their factory.
 */
namespace App.DeviceTree
{
	public interface IFactoryHost
	{
		App.Import.RuleNode Factory { get; set; }
	}
}
