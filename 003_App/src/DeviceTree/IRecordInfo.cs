/*
 * Contract for records with a Guid id plus name, title, description and summary.
 */
using System;

namespace App.DeviceTree
{
	public interface IRecordInfo
	{
		Guid Id { get; set; }

		string Name { get; set; }

		string Title { get; set; }

		string Description { get; set; }

		string Summary { get; set; }
	}
}
