namespace App.DeviceTree
{
	/// <summary>
	/// Lets a host receive or replace the command context it works with.
	/// </summary>
	public interface IFactoryHost
	{
		F.CommandContext Factory { get; set; }
	}
}
