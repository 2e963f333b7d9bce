/*
 * Helpers for scan result codes: one decides whether a code counts as known for a given source,
 * the other turns a code into text, either its enum name or a formatted number.
 */
using System;
using System.ComponentModel;
namespace Reporting
{
	public static class CodeFormatter
	{
		/// <summary>
		/// Any non-null source not starting with StringTable.FD() counts as known; otherwise only
		/// the twelve listed codes do.
		/// </summary>
		public static bool IsKnownCode(ScanResult code, string source)
		{
			if ((((source != null)) && !source.StartsWith(StringTable.FD())))
			{
				return true;
			}
			ScanResult[] known = new ScanResult[]
			{
				ScanResult.InternalError,
				ScanResult.ScriptError,
				ScanResult.Assert,
				ScanResult.InvalidArgument,
				ScanResult.InvalidState,
				ScanResult.WmiFailure,
				ScanResult.UserException,
				ScanResult.InvalidOid,
				ScanResult.RegistryFail,
				ScanResult.UnsupportedAsType,
				ScanResult.TooManyNestedCalls,
				ScanResult.SnmpError
			};
			foreach (ScanResult candidate in known)
			{
				if ((code == candidate))
				{
					return true;
				}
			}
			return false;
		}
		public static string FormatCode(ScanResult code)
		{
			string text = (string) TypeDescriptor.GetConverter(typeof(ScanResult)).ConvertTo(code, typeof(string));
			if (((text.Length > 0) && char.IsLetter(text[0])))
			{
				return text;
			}
			// Unnamed values use StringTable.S(), or StringTable.Fd() from 65536 up; the checked
			// cast to uint throws OverflowException for negative codes.
			string format = StringTable.S();
			if (Math.Abs((long) checked((uint) ((long) code))) >= 65536)
			{
				format = StringTable.Fd();
			}
			return string.Format(format, checked((uint) ((long) code)));
		}
	}
}
