/*
 * Contract for any object exposing one settable string name.
 */
namespace App.Explorer
{
	public interface INamedValue
	{
		string Name { get; set; }
	}
}
