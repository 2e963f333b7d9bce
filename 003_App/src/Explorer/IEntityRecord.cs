/*
 * Contract linking a SoftwareRuleTable document, a Guid identifier and a DataNode profile.
 */
using System;

namespace App.Explorer
{
	public interface IEntityRecord
	{
		SoftwareRuleTable Document { get; set; }

		Guid Identifier { get; set; }

		App.Bootstrap.DataNode Profile { get; set; }
	}
}
