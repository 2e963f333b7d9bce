/*
 * Contract for objects holding a settable LicensePack as their options.
 */
namespace App.Explorer
{
	public interface IOptionsHost
	{
		LicensePack Options { get; set; }
	}
}
