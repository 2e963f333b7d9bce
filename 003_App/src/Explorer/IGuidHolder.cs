/*
 * Contract exposing a settable Guid key and a read-only key that may be null.
 */
using System;

namespace App.Explorer
{
	public interface IGuidHolder
	{
		Guid Key { get; set; }

		Guid? OptionalKey { get; }
	}
}
