using System;

namespace App.Explorer
{
	/// <summary>
	/// Ties a document and profile to one identifier.
	/// </summary>
	public interface IEntityRecord
	{
		SoftwareRuleTable Document { get; set; }

		Guid Identifier { get; set; }

		e.Connector Profile { get; set; }
	}
}
