/*
 * Converts a keyword definition text file into an XML document and dumps a per-character
 * classification table. ConvertFileToXml reads the file line by line: lines with the keyword
 * prefix carry a backslash-separated path and become elements, registered by their full path so
 * that later paths nest under their nearest registered ancestor, while lines containing '=' add
 * display-text children to the most recent keyword element. DumpCharacterTable asks
 * CharacterConversion.A about each of the 65536 UTF-16 code units and writes two formatted lines
 * for each one with a non-empty result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using E;

namespace Configuration
{
	/// <summary>
	/// マネージドSQLからキーワードの定義を行うソースコードを作る
	/// </summary>
	internal class SqlTextTools
	{
		public SqlTextTools()
		{
		}

		private static string trimDoubleQuote( string str )
		{
			// Both ends must be quotes and the length at least 2: "\"en\"" gives "en", while a
			// lone quote throws.
			if ( str.Length < 2 || str[ 0 ] != '\"' || str[ str.Length - 1 ] != '\"' ) {
				throw new Exception( string.Format( StringTable.StringValue000(), str ) );
			}
			return str.Substring( 1, str.Length - 2 );
		}

		/// <summary>
		/// マネージドSQLのキーワードファイルをスキーマファイルに変換する
		/// </summary>
		/// <param name="srcPath">マネージドSQLのキーワードファイルのパス</param>
		/// <param name="dstPath">スキーマファイルの出力パス</param>
		public static void ConvertFileToXml( string srcPath, string dstPath )
		{
			// The whole document is built in memory and written only after every line has been
			// read.
			using ( StreamReader sr = new StreamReader( srcPath ) ) {
				XmlDocument doc = new XmlDocument();
				XmlElement root = doc.CreateElement( StringTable.StringValue001() );
				doc.AppendChild( root );

				// Maps each keyword's full path to its element; a repeated path makes Add below
				// throw.
				Dictionary<string, XmlElement> table = new Dictionary<string, XmlElement>();
				// Set by each keyword line; the '=' lines that follow attach to it.
				XmlElement last = null;

				while ( !sr.EndOfStream ) {
					string line = sr.ReadLine();

					if ( line == StringTable.StringValue002() ) continue;

					if ( line.StartsWith( StringTable.StringValue003() ) ) {
						// Drops the first and last characters of the line, for example "xA\B\Cy"
						// gives "A\B\C".
						string lineText = line.Substring( 1, line.Length - 2 );
						// The group is the part before the first backslash; a path with no
						// backslash makes Substring throw.
						string groupStr = lineText.Substring( 0, lineText.IndexOf( '\\' ) );

						string keywordStr = lineText.Substring( lineText.IndexOf( '\\' ) + 1 );

						System.Xml.XmlElement parent = root;
						string path = lineText;
						string fullName = StringTable.StringValue004();

						// Walks the path from its right end, building the dotted tail name; the
						// first (longest) prefix found in the table wins, so the element nests under
						// its nearest registered ancestor.
						while ( path.IndexOf( '\\' ) >= 0 ) {
							// Tracing "A\B\C": with "A\B" registered, the first step finds it and
							// the keyword becomes "C" under that element. With only "A"
							// registered, the second step gives "B", the separator, then "C". With
							// neither registered, the parent stays the root and the keyword stays
							// "B\C".
							int index = path.LastIndexOf( '\\' );

							if ( fullName.Length > 0 ) {
								fullName = StringTable.StringValue005() + fullName;
							}
							fullName = path.Substring( index + 1 ) + fullName;
							path = path.Substring( 0, index );

							if ( table.ContainsKey( path ) ) {
								keywordStr = fullName;
								parent = table[path];
								break;
							}
						}

						XmlElement elm = doc.CreateElement( StringTable.StringValue006() );
						XmlAttribute att = doc.CreateAttribute( StringTable.StringValue007() );
						att.Value = StringTable.StringValue008();
						elm.Attributes.Append( att );

						// Only top-level elements get the group-derived attribute, and their group
						// must be one of the two recognised values or the conversion throws.
						if ( parent == root ) {
							string defaultLangAttValue = null;
							if ( groupStr == StringTable.StringValue009() ) {
								defaultLangAttValue = StringTable.StringValue010();
							} else if ( groupStr == StringTable.StringValue011() ) {
								defaultLangAttValue = StringTable.StringValue012();
							} else {
								throw new Exception();
							}
							att = doc.CreateAttribute( StringTable.StringValue013() );
							att.Value = defaultLangAttValue;
							elm.Attributes.Append( att );
						}

						att = doc.CreateAttribute( StringTable.StringValue014() );
						att.Value = keywordStr;
						elm.Attributes.Append( att );

						parent.AppendChild( elm );

						// Registered under its full path, nested or not, so deeper paths can find
						// it as a parent.
						table.Add( lineText, elm );

						last = elm;
					} else {
						// Lines without '=' are ignored. For "\"en\"=\"Select\"" the language is
						// en and the display text is Select; one special left-hand value means no
						// language attribute.
						int index = line.IndexOf( '=' );
						if ( index >= 0 ) {
							string languageStr = line.Substring( 0, index );
							string displayStr = line.Substring( index + 1 );

							if ( languageStr == StringTable.StringValue015() ) {
								languageStr = null;
							} else {
								languageStr = trimDoubleQuote( languageStr );
							}
							displayStr = trimDoubleQuote( displayStr );

							XmlElement elm = doc.CreateElement( StringTable.StringValue016() );
							XmlAttribute att = doc.CreateAttribute( StringTable.StringValue007() );
							att.Value = StringTable.StringValue017();
							elm.Attributes.Append( att );

							if ( !string.IsNullOrEmpty( languageStr ) ) {
								att = doc.CreateAttribute( StringTable.StringValue018() );
								att.Value = languageStr;
								elm.Attributes.Append( att );
							}

							att = doc.CreateAttribute( StringTable.StringValue019() );
							att.Value = StringTable.StringValue020();
							elm.Attributes.Append( att );

							att = doc.CreateAttribute( StringTable.StringValue021() );
							att.Value = displayStr;
							elm.Attributes.Append( att );

							last.AppendChild( elm );
						}
					}
				}

				// Written as indented UTF-8.
				using ( XmlTextWriter wr = new XmlTextWriter( dstPath, Encoding.UTF8 ) ) {
					wr.Formatting = Formatting.Indented;
					doc.WriteTo( wr );
					wr.Flush();
				}
			}
		}

		/// <summary>
		/// 全ての文字の種類の一覧をソースコードとして出力する
		/// </summary>
		/// <param name="dstPath">出力先のパス（nullの場合は標準出力）</param>
		public static void DumpCharacterTable( string dstPath )
		{
			TextWriter w = null;

			// A null path writes to Console.Out, which is not closed at the end.
			if ( dstPath != null ) {
				w = new StreamWriter( dstPath );
			} else {
				w = Console.Out;
			}

			// Covers every UTF-16 code unit from 0 to 0xFFFF.
			for ( int i = 0 ; i < 0x10000 ; i++ ) {

				string str = CharNameStr( i );

				if ( str != null && str.Length > 0 ) {
					// For example "A,B," loses its trailing comma and is written as "A | B".
					str = str.Replace( "LF,", "," );

					if ( str.EndsWith( "," ) ) {
						str = str.Remove( str.Length - 1 ); // remove last ,
					}
					string usageStr = str;

					w.WriteLine( StringTable.StringValue024(), i );
					w.WriteLine( StringTable.StringValue025(), usageStr.Replace( ",", " | " ) );
				}
			}

			if ( dstPath != null ) {
				w.Close();
			}
		}

		private static string CharNameStr( int c )
		{
			int w = 256;
			int otherW = 4096 | 512;

			string str = StringTable.StringValue004();

			int type = w | otherW;

			// The flag values combine to 4864 as the type argument; a zero return means no entry,
			// and the method then returns null.
			int ret = CharacterConversion.A( type, 0, c, 0, ref str, 255, 0 );

			if ( ret == 0 ) return null;

			return str;
		}
	}

}
