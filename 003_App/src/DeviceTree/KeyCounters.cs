/*
 * Static string-to-count dictionaries for tokens, arguments, actions and shortcuts; none is
 * initialized here, so each stays null until assigned.
 */
using System.Collections.Generic;

namespace App.DeviceTree
{
	internal class KeyCounters
	{
		internal static Dictionary<string, int> TokenCounts;

		internal static Dictionary<string, int> ArgumentCounts;

		internal static Dictionary<string, int> ActionCounts;

		internal static Dictionary<string, int> ShortcutCounts;
	}
}
