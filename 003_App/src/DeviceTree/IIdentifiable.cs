/*
 * Contract for items with a Guid id, label and read-only active flag.
 */
using System;

namespace App.DeviceTree
{
	public interface IIdentifiable
	{
		Guid Id { get; set; }

		string Label { get; set; }

		bool IsActive { get; }
	}
}
