/*
 * Contract for items with title, creation time, note and an expiry that may be null.
 */
using System;

namespace App.DeviceTree
{
	public interface IDated
	{
		string Title { get; set; }

		DateTime Created { get; set; }

		DateTime? Expires { get; set; }

		string Note { get; set; }
	}
}
