using System;

namespace Renlaza.Inventory
{
	/// <summary>
	/// Tests a value against a list of words separated by commas or spaces, ignoring case: "int"
	/// matches "int,currency", "nb" matches "no nb nn".
	/// </summary>
	public static class StringMatcher
	{
		public static bool IsValueMatching(string value, string list)
		{
			foreach (string word in list.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (string.Equals(word, value, StringComparison.OrdinalIgnoreCase))
					return true;
			}
			return false;
		}
	}
}
