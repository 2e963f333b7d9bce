using System.Xml;

namespace App.Storage.Xml
{
	/// <summary>
	/// Helper methods to facilitate the writing of <see cref="System.Xml.Serialization.IXmlSerializable"/>.
	/// </summary>
	public static class XmlHelpers
	{
		/// <summary>
		/// Advances the reader to the next element, checks that its name is one of the permitted
		/// names (any name if none are given) and returns that name.
		/// </summary>
		public static string ReadExpectedElement(XmlReader xr, bool allowNull, params string[] names)
		{
			// The position is captured before reading, so every exception points at where the call
			// started.
			int lineNumber = 0, linePosition = 0;
			XmlTextReader xtr = xr as XmlTextReader;
			if (xtr != null)
			{
				lineNumber = xtr.LineNumber;
				linePosition = xtr.LinePosition;
			}

			for (; ; )
			{
				if (xr.NodeType == XmlNodeType.Element)
				{
					if (names.Length == 0)
						return xr.Name;
					foreach (string name in names)
						if (xr.Name == name)
							return xr.Name;
					// Names are compared with ordinal, case-sensitive equality.
					throw new XmlException(string.Format((StringTable.GetText364()), string.Join(StringTable.GetText365(), names), xr.Name), null,
						lineNumber, linePosition);
				}
				else if (xr.NodeType == XmlNodeType.EndElement)
				{
					// The end element is not consumed, so the caller still sees the parent's
					// closing tag.
					if (allowNull)
						return null;
					else
						throw new XmlException(string.Format((StringTable.GetText366()), string.Join((StringTable.GetText365()), names)), null, lineNumber, linePosition);
				}
				else if (xr.NodeType != XmlNodeType.ProcessingInstruction && xr.NodeType != XmlNodeType.Comment &&
					xr.NodeType != XmlNodeType.None && xr.NodeType != XmlNodeType.XmlDeclaration)
					throw new XmlException(string.Format((StringTable.GetText367()), xr.NodeType.ToString()), null, lineNumber, linePosition);
				if (!xr.Read())
					break;
			}
			throw new XmlException(string.Format((StringTable.GetText368()), string.Join((StringTable.GetText365()), names)));
		}

		public static string ReadNextExpectedElement(XmlReader xr, bool allowNull, params string[] names)
		{
			if (!xr.Read())
				throw new XmlException(string.Format((StringTable.GetText369())));
			return ReadExpectedElement(xr, allowNull, names);
		}

		/// <summary>
		/// Reads the string content of an element and advances the reader to the next element.
		/// </summary>
		public static string ReadElementText(XmlReader xr)
		{
			int lineNumber = 0, linePosition = 0;
			XmlTextReader xtr = xr as XmlTextReader;
			if (xtr != null)
			{
				lineNumber = xtr.LineNumber;
				linePosition = xtr.LinePosition;
			}

			string text = null;

			// An empty element such as <a/> returns null rather than an empty string.
			if (xr.NodeType != XmlNodeType.Element || !xr.IsEmptyElement)
			{
				if (xr.NodeType == XmlNodeType.Element)
					xr.Read();
				for (; ; )
				{
					// Adjacent text and CDATA pieces are concatenated. Comments between them are
					// skipped.
					if (xr.NodeType == XmlNodeType.Text || xr.NodeType == XmlNodeType.CDATA)
						text += xr.Value;
					else if (xr.NodeType != XmlNodeType.Comment)
					{
						if (xr.NodeType == XmlNodeType.EndElement)
							break;
						throw new XmlException(string.Format((StringTable.GetText367()), xr.NodeType.ToString()), null, lineNumber, linePosition);
					}
					if (!xr.Read())
						throw new XmlException(string.Format((StringTable.GetText369())));
				}
			}
			// Moves past the end element, or past the empty element, leaving the reader on the
			// following node.
			xr.Read();
			return text;
		}

		/// <summary>
		/// Replaces characters in the string that are invalid in an XML document according to the
		/// XML specification, with question marks.
		/// </summary>
		public static string SanitizeXmlString(string originalText)
		{
			System.Text.StringBuilder sb = null;
			for (int i = 0; i < originalText.Length; ++i)
			{
				char c = originalText[i];
				// A valid surrogate pair is kept and both halves are skipped. A lone surrogate
				// falls into the D800–DFFF range and is replaced.
				if (char.IsSurrogatePair(originalText, i))
				{
					++i;
					continue;
				}
				if ((c >= 0 && c <= 0x1f && c != '\t' && c != '\n' && c != '\r') || (c > 0xD7FF && c < 0xE000) || (c > 0xFFFD))
				{
					// The copy is made only on the first bad character, so clean input is returned
					// as the same instance.
					if (sb == null)
						sb = new System.Text.StringBuilder(originalText);
					sb[i] = '?';
				}
			}
			if (sb != null)
				return sb.ToString();
			else
				return originalText;
		}
	}
}
