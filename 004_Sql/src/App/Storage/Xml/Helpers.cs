/*
 * Collects independent static helpers for the XML storage code: version and configuration strings,
 * writer-lock upgrade and downgrade on a ReaderWriterLock, case-insensitive wildcard matching,
 * DataTable synchronization, enum names that honour XmlEnumAttribute, block-cipher text encryption
 * to Base64, file and stream utilities, boolean parsing, emitted member getters and key/value text
 * parsing. MatchSqlPattern and MatchGlobPattern both delegate to one recursive matcher, and
 * SyncTableRows builds on GetActiveRows. ToBoolean and ConvertToBool route strings through
 * ParseBooleanString. EncryptText and DecryptText hash a password into the key used by the Base64
 * block routines. AcquireUpgradeableLock and ReleaseUpgradeableLock must be called as a pair,
 * passing along the returned token, and the only shared state is one cached type-lookup result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using DataAccess;
using Sql;

namespace App.Storage.Xml
{
	public static class Helpers
	{
		/// <summary>
		/// Cached result of the type lookup: null until IsTypeAvailable first runs, then fixed for
		/// the life of the process.
		/// </summary>
		static bool? typeAvailable;

		/// <summary>
		/// Resolves the type name only on the first call and answers later calls from the cache, so
		/// a type that becomes loadable afterwards is not seen.
		/// </summary>
		public static bool IsTypeAvailable()
		{
			if (typeAvailable == null)
				typeAvailable = Type.GetType(StringTable.GetText346()) != null;
			return typeAvailable.Value;
		}

		public static string GetAssemblyConfiguration(Assembly ftAssembly)
		{
			var ftAttr = (AssemblyConfigurationAttribute)Attribute.GetCustomAttribute(ftAssembly, typeof(AssemblyConfigurationAttribute));
			// An assembly with an empty configuration attribute reports its version instead,
			// including the build number when that number is positive.
			if (string.IsNullOrEmpty(ftAttr.Configuration))
			{
				var ftVer = ftAssembly.GetName().Version;
				return FormatVersion(ftVer, true);
			}
			return ftAttr.Configuration;
		}

		public static string FormatVersion(Version v, bool includeBuildNumber)
		{
			// The three-part format is chosen only when the build number is positive and the
			// caller asks for it; for 2.1.0 with includeBuildNumber true, Build is 0, so only
			// Major 2 and Minor 1 are formatted.
			if (v.Build > 0 && includeBuildNumber)
				return string.Format(StringTable.GetText347(), v.Major, v.Minor, v.Build);
			return string.Format(StringTable.GetText348(), v.Major, v.Minor);
		}

		/// <summary>
		/// Returns null when a fresh writer lock was taken and a token when a held reader lock was
		/// upgraded; both wait without a timeout (-1).
		/// </summary>
		public static LockToken AcquireUpgradeableLock(ReaderWriterLock rwLock)
		{
			if (rwLock == null)
				throw new ArgumentNullException(StringTable.GetText349());

			LockToken cookie = null;
			// Upgrading rather than acquiring is required here, because a thread holding a reader
			// lock that asks for the writer lock would wait on itself.
			if (rwLock.IsReaderLockHeld)
				cookie = new LockToken(rwLock.UpgradeToWriterLock(-1));
			else
				rwLock.AcquireWriterLock(-1);
			return cookie;
		}

		/// <summary>
		/// The token must be the one returned by AcquireUpgradeableLock, because its presence
		/// decides whether the thread goes back to its reader lock or gives up the writer lock.
		/// </summary>
		public static void ReleaseUpgradeableLock(ReaderWriterLock rwLock, LockToken cookie)
		{
			if (rwLock == null)
				throw new ArgumentNullException(StringTable.GetText349());

			if (cookie != null)
				rwLock.DowngradeFromWriterLock(ref cookie.lockCookie);
			else
				rwLock.ReleaseWriterLock();
		}

		/// <summary>
		/// Compares a character string against a pattern using the given single-character and
		/// multiple-character wildcards. The comparison is case-insensitive and the entire string must match.
		/// </summary>
		private static bool MatchPattern(string str, int posStr, string pattern, int posPattern, char escapeSingle, char escapeMultiple)
		{
			// Walks pattern and string together; a single-character wildcard consumes any one
			// character, and any other pattern character must equal the string character after
			// ToUpperInvariant.
			while (true)
			{
				// Exit conditions
				if (posStr >= str.Length && posPattern >= pattern.Length)
					return true;
				if (posPattern >= pattern.Length)
					return false;

				// For a multiple-character wildcard, tries matching the rest of the pattern at
				// each string position from the current one onward, so the wildcard can stand for
				// zero or more characters.
				if (pattern[posPattern] == escapeMultiple)
				{
					for (; ; )
					{
						// On success the loop breaks with posStr at the first position that
						// worked, and the outer loop then matches the rest again from there; for
						// "abc" against "a%c", position 1 fails ('c' vs 'b') and position 2
						// succeeds.
						if (MatchPattern(str, posStr, pattern, posPattern + 1, escapeSingle, escapeMultiple))
							break;

						// Running out of string before any suffix matched means the pattern cannot
						// match.
						if (str.Length <= posStr++)
							return false;
					}
				}
				else
				{
					// A literal or single wildcard needs one string character left, so a pattern
					// longer than the string fails here.
					if (posStr >= str.Length ||
						(pattern[posPattern] != escapeSingle && char.ToUpperInvariant(pattern[posPattern]) != char.ToUpperInvariant(str[posStr])))
						return false;

					++posStr;
				}

				++posPattern;
			}
		}

		/// <summary>
		/// Uses SQL LIKE wildcards, '_' for one character and '%' for any run; no escape syntax is
		/// recognised, so literal '_' or '%' cannot be matched.
		/// </summary>
		public static bool MatchSqlPattern(string str, string sqlLikePattern)
		{
			return MatchPattern(str, 0, sqlLikePattern, 0, '_', '%');
		}


		/// <summary>
		/// Similar to SQL LIKE, but using '*' instead of '%', and '?' instead of '_'. 
		/// </summary>
		public static bool MatchGlobPattern(string str, string searchPattern)
		{
			return MatchPattern(str, 0, searchPattern, 0, '?', '*');
		}


		/// <summary>
		/// Maps both null and DBNull to null; any other value is converted with the invariant
		/// culture, so numbers and dates do not depend on the thread culture.
		/// </summary>
		public static string ToNullableString(object objValue)
		{
			return objValue == null || Convert.IsDBNull(objValue) ? null : Convert.ToString(objValue, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Returns a collection of DataRows in which all rows have the RowState that is not Deleted or Detached.
		/// </summary>
		public static Collection<DataRow> GetActiveRows(DataTable table)
		{
			var result = new Collection<DataRow>();
			// Deleted and Detached rows are skipped because reading their current values would
			// throw, and SyncTableRows relies on this list holding only readable rows.
			foreach (DataRow row in table.Rows)
				if (row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached)
					result.Add(row);
			return result;
		}

		/// <summary>
		/// Modifies the schema as well as the data of targetTable so that they match those of sourceTable, without
		/// losing anything.
		/// </summary>
		public static void SyncTableRows(DataTable sourceTable, DataTable targetTable)
		{
			// Make sure all columns present in the source are present in the target
			foreach (DataColumn sourceColumn in sourceTable.Columns)
				if (!targetTable.Columns.Contains(sourceColumn.ColumnName))
					targetTable.Columns.Add(new DataColumn(sourceColumn.ColumnName, sourceColumn.DataType));

			// Remove columns from the target not present in the source
			for (int c = 0; c < targetTable.Columns.Count;)
			{
				// The index advances only when the column is kept, because RemoveAt shifts the
				// next column into the current slot.
				var sourceColumn = targetTable.Columns[c];
				if (!sourceTable.Columns.Contains(sourceColumn.ColumnName))
					targetTable.Columns.RemoveAt(c);
				else
					++c;
			}

			// Copy rows
			Collection<DataRow> sourceRows = GetActiveRows(sourceTable);
			// Rows are paired by position among active rows, not by key: source row i updates
			// target row i.
			Collection<DataRow> targetRows = GetActiveRows(targetTable);
			for (int i = 0; i < sourceRows.Count; ++i)
			{
				DataRow sourceRow = sourceRows[i];
				DataRow targetRow;
				bool rowAdded = false;
				// When the target has fewer active rows, a new row is created for each extra
				// source row and added to the table only after its values are filled in.
				if (i >= targetRows.Count)
				{
					targetRow = targetTable.NewRow();
					rowAdded = true;
				}
				else
					targetRow = targetRows[i];
				foreach (DataColumn sourceColumn in sourceTable.Columns)
				{
					object sourceValue = sourceRow[sourceColumn], targetValue = targetRow[sourceColumn.ColumnName];
					// A column is skipped when both values are DBNull; when exactly one of them is
					// DBNull, the source value is always written.
					if (!Convert.IsDBNull(sourceValue) || !Convert.IsDBNull(targetValue))
					{
						if (!Convert.IsDBNull(sourceValue) && !Convert.IsDBNull(targetValue))
						{
							// Equal values are left untouched so that unchanged rows keep their
							// RowState instead of becoming Modified.
							var sourceComparable = sourceValue as IComparable;
							if (sourceComparable != null && sourceComparable.CompareTo(targetValue) == 0)
								continue; // Avoid changing anything if they are equal
						}
						targetRow[sourceColumn.ColumnName] = sourceValue;
					}
				}
				// The new row also goes into targetRows so that the trimming loop below counts it.
				if (rowAdded)
				{
					targetRows.Add(targetRow);
					targetTable.Rows.Add(targetRow);
				}
			}

			// Make sure there are no extra rows in the target
			while (sourceRows.Count < targetRows.Count)
			{
				// Surplus target rows are deleted from the end; Delete marks rows that were
				// already stored as Deleted and removes rows that were newly added.
				targetRows[targetRows.Count - 1].Delete();
				targetRows.RemoveAt(targetRows.Count - 1);
			}
		}

		/// <summary>
		/// Parses the enum value using the name specified in <see cref="System.Xml.Serialization.XmlEnumAttribute"/>, if present.
		/// </summary>
		public static TEnum ParseEnumValue<TEnum>(string text) where TEnum : struct
		{
			// Matches the text against each constant's XmlEnum name, or its field name when the
			// attribute is absent, and returns the first match in field order.
			foreach (FieldInfo field in typeof(TEnum).GetFields())
			{
				// Skips the compiler-generated backing field of the enum, which is marked as a
				// special name and is not a constant.
				if (field.IsSpecialName)
					continue;

				string name = field.Name;
				var xmlEnumAttributes = field.GetCustomAttributes(typeof(XmlEnumAttribute), false);
				if (xmlEnumAttributes.Length > 0)
					name = ((XmlEnumAttribute)xmlEnumAttributes[0]).Name;

				if (NameComparer.A(name, text))
					return (TEnum)field.GetValue(null);
			}
			// Text that matches no constant throws ArgumentException naming the text and the enum
			// type.
			throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, StringTable.GetText37(), text, typeof(TEnum).ToString()));
		}

		/// <summary>
		/// Converts the enum value to a string using the name specified in <see cref="System.Xml.Serialization.XmlEnumAttribute"/>, if present.
		/// </summary>
		public static string GetXmlEnumName(object enumValue)
		{
			var type = enumValue.GetType();
			var valueMemInfo = type.GetField(Enum.GetName(type, enumValue));
			var xmlEnumAttributes = valueMemInfo.GetCustomAttributes(typeof(XmlEnumAttribute), false);
			if (xmlEnumAttributes.Length > 0)
				return ((XmlEnumAttribute)xmlEnumAttributes[0]).Name;
			// Without an XmlEnum attribute, the field name is returned in lower case using
			// invariant casing.
			return valueMemInfo.Name.ToLower(CultureInfo.InvariantCulture);
		}


		/// <summary>
		/// Hashes the UTF-8 password to derive the key, so the same password is needed in
		/// DecryptText.
		/// </summary>
		public static string EncryptText(string data, string pwd)
		{
			Encoding enc = new UTF8Encoding();
			byte[] key = Sha1.ComputeHash(enc.GetBytes(pwd));
			return EncryptToBase64(data, key);
		}

		public static string EncryptToBase64(string data, byte[] key)
		{
			var cs = new BlockCipher();
			cs.A(key);

			Encoding enc = new UTF8Encoding();
			byte[] clearBytes = enc.GetBytes(data);
			// Rounds the length up to whole 16-byte blocks; 20 bytes of UTF-8 give 32 output
			// bytes, and the last 12 encrypt zero padding.
			var encBytes = new byte[(clearBytes.Length + 15) / 16 * 16];
			for (int pos = 0; pos < clearBytes.Length; pos += 16)
			{
				byte[] inBytes = new byte[16], outBytes = new byte[16];
				// The final partial block is copied into a fresh zeroed buffer, which supplies the
				// padding.
				Array.Copy(clearBytes, pos, inBytes, 0, Math.Min(16, clearBytes.Length - pos));
				cs.A(inBytes, outBytes);
				Array.Copy(outBytes, 0, encBytes, pos, 16);
			}
			return Convert.ToBase64String(encBytes);
		}

		public static string DecryptText(string data, string pwd)
		{
			Encoding enc = new UTF8Encoding();
			byte[] key = Sha1.ComputeHash(enc.GetBytes(pwd));
			return DecryptFromBase64(data, key);
		}

		/// <summary>
		/// Reverses EncryptToBase64 with the same key, block by block, and then removes the zero
		/// padding.
		/// </summary>
		public static string DecryptFromBase64(string data, byte[] key)
		{
			var cs = new BlockCipher();
			cs.A(key);

			byte[] encBytes = Convert.FromBase64String(data);
			// The decoded length should already be a multiple of 16; otherwise the copy of the
			// last block throws because fewer than 16 bytes remain.
			var clrBytes = new byte[(encBytes.Length + 15) / 16 * 16];
			for (int pos = 0; pos < encBytes.Length; pos += 16)
			{
				var inBytes = new byte[16];
				var outBytes = new byte[16];
				Array.Copy(encBytes, pos, inBytes, 0, 16);
				cs.a(inBytes, outBytes);
				Array.Copy(outBytes, 0, clrBytes, pos, 16);
			}
			Encoding enc = new UTF8Encoding();
			string decrypted = enc.GetString(clrBytes);
			int len = decrypted.Length;
			// Strips trailing '\0' characters left by the padding; a plaintext that itself ended
			// in '\0' loses those characters as well.
			while (len > 0 && decrypted[len - 1] == '\0')
				--len;
			return decrypted.Substring(0, len);
		}

		public static string ReplaceInvalidFileNameChars(string fileName, char replacement)
		{
			// Each character that the platform reports as invalid in a file name is replaced, so
			// the result can still contain path separators only if the platform allows them in
			// names.
			foreach (char invalidChar in Path.GetInvalidFileNameChars())
				fileName = fileName.Replace(invalidChar, replacement);
			return fileName;
		}

		public static bool IsSafeFilePath(string pathToTest)
		{
			try
			{
				// Rejects angle brackets outright, then requires that the path names an existing
				// file.
				if (pathToTest.IndexOf('<') >= 0 || pathToTest.IndexOf('>') >= 0)
					return false;
				return File.Exists(pathToTest);
			}
			catch (Exception)
			{
				// Any exception, such as a null argument or a malformed path, is reported as false
				// rather than thrown.
				return false;
			}
		}
		/// <summary>
		/// Opens the file for reading and returns either the raw stream or a BZip2 decompressing
		/// stream, depending on its first bytes; the caller owns and must dispose the returned
		/// stream.
		/// </summary>
		public static Stream OpenPossiblyCompressedFile(string sMapPath)
		{
			var fsInput = new FileStream(sMapPath, FileMode.Open, FileAccess.Read);

			string header = StringTable.GetText7();
			// Appends one byte per pass, as a character, until the header text is longer than two
			// characters or the file ends.
			while (true)
			{
				int b = fsInput.ReadByte();
				if (b < 0 || header.Length > 2)
					break;
				header += Convert.ToChar(b);
			}

			// Rewinds so that both the raw stream and the decompressor start at the first byte,
			// including the signature bytes just read.
			fsInput.Seek(0, SeekOrigin.Begin);

			if (header == StringTable.GetText350())
				return new ICSharpCode.SharpZipLib.BZip2.BZip2InputStream(fsInput);
			else
				return fsInput;
		}

		public static bool ToBoolean(object objValue)
		{
			return ConvertToBool(objValue, false);
		}

		public static bool ConvertToBool(object objValue, bool defaultValue)
		{
			// Null and DBNull give the caller's default, bool values pass through, strings are
			// parsed, and any other type throws ArgumentException.
			if (objValue == null || Convert.IsDBNull(objValue))
				return defaultValue;
			if (objValue is bool)
				return (bool)objValue;
			if (objValue is string)
			{
				object result = ParseBooleanString((string)objValue);
				if (result is bool)
					return (bool)result;
				// ParseBooleanString returns its error instead of throwing it, so the exception is
				// thrown here.
				throw (Exception)result;
			}
			throw new ArgumentException(string.Format(StringTable.GetText351(), objValue.GetType().ToString()));
		}

		/// <summary>
		/// Returns a boxed bool for recognised words, or an ArgumentException object (not thrown)
		/// for anything else, so callers must test the result type.
		/// </summary>
		public static object ParseBooleanString(string StringValue)
		{
			// Null or empty text counts as false rather than as an error.
			if (string.IsNullOrEmpty(StringValue))
				return false;

			// Trimming and invariant lower-casing let a word match its set regardless of case or
			// surrounding spaces.
			string normalized = StringValue.Trim().ToLower(CultureInfo.InvariantCulture);
			if (normalized == StringTable.GetText352() ||
				normalized == StringTable.GetText353() ||
				normalized == StringTable.GetText157() ||
				normalized == StringTable.GetText354() ||
				normalized == StringTable.GetText355())
				return true;
			if (normalized == StringTable.GetText7() ||
				normalized == StringTable.GetText356() ||
				normalized == StringTable.GetText156() ||
				normalized == StringTable.GetText357() ||
				normalized == StringTable.GetText358())
				return false;
			return new ArgumentException(string.Format(StringTable.GetText359(), StringValue));
		}

		/// <summary>
		/// Copies all data from one stream to another. If any exception occurs, it is propagaged back
		/// from the function call but the target stream may have been partially written anyway.
		/// </summary>
		public static void CopyStreamWithProgress(Stream sourceStream, Stream targetStream, Action<long> progressCallback)
		{
			// Copies in chunks of at most 4096 bytes until Read returns 0.
			var buf = new byte[4096];
			// The callback receives 0 before the first read, the running total after every chunk,
			// and the final total once more after the loop.
			if (progressCallback != null)
				progressCallback(0);
			int numBytesRead;
			long totalBytesRead = 0;
			while ((numBytesRead = sourceStream.Read(buf, 0, buf.Length)) != 0)
			{
				targetStream.Write(buf, 0, numBytesRead);
				totalBytesRead += numBytesRead;
				if (progressCallback != null)
					progressCallback(totalBytesRead);
			}
			if (progressCallback != null)
				progressCallback(totalBytesRead);
		}

		/// <summary>
		/// Copies all data from one stream to another. If any exception occurs, it is propagaged back
		/// from the function call but the target stream may have been partially written anyway.
		/// </summary>
		public static void CopyStream(Stream sourceStream, Stream targetStream)
		{
			CopyStreamWithProgress(sourceStream, targetStream, null);
		}

		/// <summary>
		/// Formats a <see cref="System.DateTime"/> value using an invariant culture.
		/// </summary>
		public static string FormatDateTimeLong(DateTime ftDateTime)
		{
			return ftDateTime.ToString(StringTable.GetText344(), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Formats a <see cref="System.DateTime"/> value using an invariant culture, in a shorter format.
		/// </summary>
		public static string FormatDateTimeShort(DateTime ftDateTime)
		{
			return ftDateTime.ToString(StringTable.GetText360(), CultureInfo.InvariantCulture);
		}


		/// <summary>
		/// Builds a delegate that reads the named public property of T, or if there is none, the
		/// public field with that name, and returns the value boxed as object.
		/// </summary>
		public static Converter<T, object> CreatePropertyGetter<T>(string sMemberName)
		{
			PropertyInfo propInfo = typeof(T).GetProperty(sMemberName);
			var member = (MemberInfo)propInfo;
			FieldInfo fieldInfo = null;
			Type resultType;
			if (propInfo == null)
			{
				fieldInfo = typeof(T).GetField(sMemberName);
				member = fieldInfo;
				// When neither a property nor a field has this name, fieldInfo is null and this
				// line throws NullReferenceException.
				resultType = fieldInfo.FieldType;
			}
			else
				resultType = propInfo.PropertyType;
			// Associating the method with the member's declaring type lets the emitted code call a
			// non-public getter, which GetGetMethod(true) can return.
			var method = new DynamicMethod(StringTable.GetText361(), typeof(object), new[] { typeof(T) }, member.DeclaringType, false);
			var ilGenerator = method.GetILGenerator();
			ilGenerator.Emit(OpCodes.Ldarg_0);
			if (propInfo != null)
				ilGenerator.EmitCall(OpCodes.Callvirt, propInfo.GetGetMethod(true), null);
			else
				ilGenerator.Emit(OpCodes.Ldfld, fieldInfo);
			// Value-type results must be boxed because the delegate returns object.
			if (resultType.IsValueType)
				ilGenerator.Emit(OpCodes.Box, resultType);
			ilGenerator.Emit(OpCodes.Ret);

			return (Converter<T, object>)method.CreateDelegate(typeof(Converter<T, object>));
		}

		public static List<T> FilterList<T>(IEnumerable<T> source, Converter<T, bool> predicate)
		{
			var result = new List<T>();
			foreach (T obj in source)
				if (predicate(obj))
					result.Add(obj);
			return result;
		}

		/// <summary>
		/// Replaces each token written as start delimiter, name, end delimiter with
		/// conversionFunc(name); a null result keeps the token unchanged, delimiters included.
		/// </summary>
		public static string ReplaceDelimitedTokens(string originalText, char delimiterStart, char delimiterEnd, Converter<string, string> conversionFunc)
		{
			var sbResult = new StringBuilder();
			StringBuilder sbCurrentNode = null;
			foreach (char c in originalText)
			{
				// Only a start delimiter outside a token opens a new token, so start delimiters
				// met inside a token become part of its name.
				if (sbCurrentNode == null && c == delimiterStart)
				{
					sbCurrentNode = new StringBuilder();
					continue;
				}
				if (sbCurrentNode != null && c == delimiterEnd)
				{
					string strID = sbCurrentNode.ToString();
					// With identical delimiters, an empty token is an escape: "%%" becomes a
					// single "%" and conversionFunc is not called.
					if (strID.Length == 0 && delimiterStart == delimiterEnd)
					{
						// This is the only special case: two consecutive delimiters. This needs to be unescaped
						sbResult.Append(c);
						sbCurrentNode = null;
						continue;
					}
					string nodeConverted = conversionFunc(strID);
					if (nodeConverted != null)
						sbResult.Append(nodeConverted);
					else
						sbResult.Append(delimiterStart).Append(strID).Append(delimiterEnd);
					sbCurrentNode = null;
				}
				else if (sbCurrentNode != null)
					sbCurrentNode.Append(c);
				else
					sbResult.Append(c);
			}
			return sbResult.ToString();
		}

		/// <summary>
		/// Polls every 100 ms until the Stopped or Aborted flag is set and never times out, so it
		/// blocks as long as the thread runs.
		/// </summary>
		public static void WaitForThreadStop(Thread t)
		{
			while ((t.ThreadState & ThreadState.Stopped) == 0 && (t.ThreadState & ThreadState.Aborted) == 0)
				Thread.Sleep(100);
		}

		/// <summary>
		/// Splits at the last separator: "a.b.c" with '.' returns "c" and sets objidChain to "a.b";
		/// with no separator, the whole string is returned and objidChain is null.
		/// </summary>
		public static string SplitAtLast(string dbFile, char separator, out string objidChain)
		{
			objidChain = null;
			string dbName = dbFile;
			int iSep = dbFile.LastIndexOf(separator);
			if (iSep >= 0)
			{
				objidChain = dbFile.Substring(0, iSep);
				dbName = dbFile.Substring(iSep + 1);
			}

			return dbName;
		}

		/// <summary>
		/// Splits at the first separator: "a.b.c" with '.' returns "b.c" and sets objidChain to
		/// "a"; with no separator, the whole string is returned and objidChain is null.
		/// </summary>
		public static string SplitAtFirst(string dbFile, char separator, out string objidChain)
		{
			objidChain = null;
			string dbName = dbFile;
			int iSep = dbFile.IndexOf(separator);
			if (iSep >= 0)
			{
				objidChain = dbFile.Substring(0, iSep);
				dbName = dbFile.Substring(iSep + 1);
			}

			return dbName;
		}

		/// <summary>
		/// Returns true if the type is sbyte, byte, short, int, long, decimal, float or double
		/// (signed or unsigned); false otherwise.
		/// </summary>
		public static bool IsNumericValue(object value)
		{
			// Non-IConvertible values give false, and so do Boolean, Char, String and DateTime,
			// which fall through to the default case.
			var convertible = value as IConvertible;
			if (convertible != null)
				switch (convertible.GetTypeCode())
				{
					case TypeCode.SByte:
					case TypeCode.Byte:
					case TypeCode.Int16:
					case TypeCode.UInt16:
					case TypeCode.Int32:
					case TypeCode.UInt32:
					case TypeCode.Int64:
					case TypeCode.UInt64:
					case TypeCode.Single:
					case TypeCode.Double:
					case TypeCode.Decimal:
						return true;
					default:
						return false;
				}
			return false;
		}
		/// <summary>
		/// Creates a new dictionary from the content of a formatted text.
		/// </summary>
		/// <param name="pchParams">The formatted text.</param>
		/// <param name="separator">The character separating the entries.</param>
		/// <returns>The new dictionary</returns>
		/// <remarks>
		/// Keys and Values can be delimited with quotes. Double quote signs can be
		/// escaped with another double quote sign.
		/// </remarks>
		/// <code>
		/// "Key"="Value";"Key2"="Value 2";"Key3";"Key4"=""
		/// //Where Key4's value is empty string, but Key3 is interpreted as null
		/// </code>
		public static Dictionary<string, string> ParseKeyValuePairs(string pchParams, char separator = ',')
		{
			// Null input gives null rather than an empty dictionary; keys are compared ignoring
			// case, and a duplicate key throws from Dictionary.Add.
			if (pchParams == null)
				return null;

			var dictResult = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
			StringBuilder sbName = new StringBuilder();
			StringBuilder sbValue = new StringBuilder();
			bool seenEqual = false;
			bool quoting = false;
			bool valueQouted = false;
			bool escaping = false;

			// Runs one step past the end, with '\0' as the current character, so that the last
			// entry is completed just as if a separator followed it.
			for (int i = 0; i <= pchParams.Length; i++)
			{
				// c is a one-character look-ahead, used to tell a doubled quote (escape) from a
				// closing quote.
				char c = i + 1 < pchParams.Length ? pchParams[i + 1] : '\0';
				char cur = i < pchParams.Length ? pchParams[i] : '\0';
				if (seenEqual)
					if (escaping)
					{
						sbValue.Append(cur);
						escaping = false;
					}
					else if (quoting)
					{
						if (cur == '\0')
							throw new Exception(StringTable.GetText362());

						// A doubled quote sets escaping, so the next pass appends the second quote
						// literally: "x""y" gives x"y.
						if (cur == '\"')
							if (c == '\"')
								escaping = true;
							else
								quoting = false;
						else
							sbValue.Append(cur);
					}
					else if (cur == '"')
					{
						quoting = true;
						valueQouted = true;
					}
					else if (cur == separator || cur == '\0')
					{
						// An unquoted empty value becomes null while a quoted empty value stays an
						// empty string, so Key= gives null and Key="" gives an empty string.
						string sValue = !valueQouted && sbValue.Length == 0 ? null : sbValue.ToString();
						// A value equal to this table string is also stored as null.
						if (sValue == StringTable.GetText363())
							sValue = null;
						// Worked example: a="x""y",b yields a mapped to x"y and b mapped to null.
						dictResult.Add(sbName.ToString(), sValue);
						sbName = new StringBuilder();
						sbValue = new StringBuilder();
						valueQouted = false;
						seenEqual = false;
					}
					else
						sbValue.Append(cur);
				else
					if (escaping)
				{
					sbName.Append(cur);
					escaping = false;
				}
				else if (quoting)
				{
					if (cur == '\0')
						throw new Exception(StringTable.GetText362());

					if (cur == '\"')
						if (c == '\"')
							escaping = true;
						else
							quoting = false;
					else
						sbName.Append(cur);
				}
				else if (cur == '"')
					quoting = true;
				else if (cur == '\0' || cur == separator)
				{
					// A name with no '=' is stored with a null value; empty segments such as those
					// between two adjacent separators add nothing.
					if (sbName.Length > 0)
					{
						dictResult.Add(sbName.ToString(), null);
						sbName = new StringBuilder();
					}
				}
				else if (cur == '=')
				{
					// Starts a fresh value buffer and clears the quoted flag, ready for the value
					// that follows the '='.
					seenEqual = true;
					sbValue = new StringBuilder();
					valueQouted = false;
				}
				else
					sbName.Append(cur);
			}
			return dictResult;
		}
	}
}
