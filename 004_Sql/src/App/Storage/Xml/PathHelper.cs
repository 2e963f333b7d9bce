/*
 * String helpers for building separator-joined paths and query strings without doubling
 * separators.
 */
using System;
using System.Text;

namespace App.Storage.Xml
{
	public static class PathHelper
	{
		public static string TrimTrailingChar(string parent, char endchar)
		{
			// Removes at most one trailing character, so "a//" becomes "a/"; an empty string is
			// returned unchanged.
			if (parent.Length > 0 && parent[parent.Length - 1] == endchar)
				return parent.Substring(0, parent.Length - 1);
			return parent;
		}

		/// <summary>
		/// Each part's trailing separator is dropped, and a separator is added only when the part
		/// does not already start with one: JoinPath('/', "a/", "b", "/c/") gives "a/b/c", and an
		/// empty part leaves a trailing separator.
		/// </summary>
		public static string JoinPath(char sep, string first, params string[] parts)
		{
			StringBuilder sb = new StringBuilder(TrimTrailingChar(first, sep));
			foreach (string item in parts)
			{
				string workingvalue = TrimTrailingChar(item, sep);
				if (workingvalue.Length == 0 || workingvalue[0] != sep) sb.Append(sep);
				sb.Append(TrimTrailingChar(item, sep));
			}

			return sb.ToString();
		}

		public static string EnsureTrailingChar(string value, char endchar)
		{
			// Trims one trailing character and then adds one, so "a" and "a/" both give "a/".
			return TrimTrailingChar(value, endchar) + endchar;
		}

		public static string AddQueryParameter(string first, string paramname, string paramvalue, char refchar)
		{
			StringBuilder sb = new StringBuilder(first);
			// A '?' already in the string means a query exists, so the new pair is joined with
			// '&'; both name and value are URL-encoded.
			if (first.IndexOf('?') >= 0) sb.Append('&');
			else sb.Append('?');
			sb.Append(global::System.Web.HttpUtility.UrlEncode(paramname)).Append('=').Append(global::System.Web.HttpUtility.UrlEncode(paramvalue));

			return sb.ToString();
		}
	}
}
