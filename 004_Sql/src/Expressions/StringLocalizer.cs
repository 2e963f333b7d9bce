/*
 * Translates message keys of the form «key» into culture-specific text. The constructor loads the
 * message files for a culture and each of its parent cultures through LoadStrings, which merges
 * every value of a key, each tagged with a culture and an optional filter, into one ResourceGroup.
 * Translate strips the markers, keeps the values whose filter, parsed as a SQL condition, matches
 * the arguments, then picks a value along the culture's parent chain and formats it. SaveStrings
 * writes a collection back in the layout LoadStrings reads, and SetStringValue overrides texts in
 * memory while keeping the originals for restoring.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DataAccess;
using Reporting;
using Sql;

namespace Expressions {
    public class StringLocalizer {
        private System.Globalization.CultureInfo culture;
        /// <summary>
        /// Holds all loaded groups keyed by message key; LoadCulture fills it, and Translate and
        /// SetStringValue read it. Values from every loaded culture file share one group per key.
        /// </summary>
        private NamedItemCollection strings = new NamedItemCollection();

        /// <summary>
        /// Lädt die Meldungen der übergebenen Kultur und setzt die Kultur des Lokalisierers.
        /// </summary>
        public StringLocalizer(System.Globalization.CultureInfo a) {
            // Files are loaded for the culture as it was passed, and only afterwards is a neutral
            // culture made specific. For de, the de and invariant files are read and Culture
            // becomes de-DE, whose parent chain still reaches the de values.
            this.LoadCulture(a);
            if (a.IsNeutralCulture) {
                this.Culture = System.Globalization.CultureInfo.CreateSpecificCulture(a.Name);
            } else {
                this.Culture = a;
            }
        }

        public static char OpenMarker = '«';
        public static char CloseMarker = '»';
        /// <summary>
        /// Built once at type initialization from the value CloseMarker has at that time, which the
        /// earlier static initializers have already set; reassigning CloseMarker later does not
        /// change it.
        /// </summary>
        public static readonly string ClosingKeyPrefix = CloseMarker + "|";


        /// <summary>
        /// Die Kultur, in die der Lokalisierer übersetzt.
        /// </summary>
        public System.Globalization.CultureInfo Culture {
            get {
                return this.culture;
            }
            private set {
                this.culture = value;
            }
        }

        /// <summary>
        /// Any failure to resolve the culture name is rethrown as ResourceLoadException, carrying
        /// the name, the file path and the reader's current line.
        /// </summary>
        private static void ValidateCulture( string culture, System.Xml.XmlTextReader xmlReader, string filePath ) {
            // Zuerst sicherstellen, dass die Kultur auch gefunden wird.
            try {
                System.Globalization.CultureInfo.GetCultureInfo( culture );
            }
            catch( Exception ) {
                throw new ResourceLoadException( StringTable.GetText931(), new object[] { culture, filePath, xmlReader.LineNumber } );
            }
        }

        /// <summary>
        /// Ermittelt alle im Lokalisierungsverzeichnis vorhandenen Messages-Dateien
        /// </summary>
        public static Dictionary<System.Globalization.CultureInfo, string> GetMessageFiles() {
            // Maps each culture found in the localization folder to the path of its message file.
            Dictionary<System.Globalization.CultureInfo, string> list = new Dictionary<System.Globalization.CultureInfo, string>();
            string folder = Singleton<PathResolver>.GetInstance().GetDirectory( PathResolver.PathKind.Localization );
            // A fixed default file name, if present, is entered under a fixed culture.
            if( File.Exists( Path.Combine( folder, StringTable.GetText932() ) ) ) {
                list.Add( new System.Globalization.CultureInfo( StringTable.GetText933() ), Path.Combine( folder, StringTable.GetText932() ) );
            }

            foreach( string file in Directory.GetFiles( folder, StringTable.GetText934() ) ) {
                System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match( file, StringTable.GetText935(), System.Text.RegularExpressions.RegexOptions.IgnoreCase );
                // Only files whose path matches the pattern with a successful first group yield a
                // culture name, taken from that group.
                if( m.Groups[1].Success ) {
                    // Invalid culture names and cultures already in the dictionary throw
                    // ArgumentException from the CultureInfo constructor or Dictionary.Add and are
                    // skipped, so an earlier entry such as the default file is kept.
                    try {
                        list.Add( new System.Globalization.CultureInfo( m.Groups[1].Value ), Path.Combine( folder, file ) );
                    }
                    catch( ArgumentException ) {
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Reads message file a, merges its groups into b and returns b. The root element must have
        /// the expected name and a culture attribute that names a resolvable culture. Its children
        /// are comments, key elements and value elements, and each value belongs to the key element
        /// before it. Format errors throw ResourceLoadException.
        /// </summary>
        public static NamedItemCollection LoadStrings( string a, NamedItemCollection b ) {
            if ( Singleton<Logger>.IsCreated ) Singleton<Logger>.GetInstance().LogDebug( StringTable.GetText936(), new object[] { a } );
            System.Xml.XmlReaderSettings readerSettings = new System.Xml.XmlReaderSettings();
            readerSettings.CloseInput = true;
            // Ignore insignificant whitespace when reading the file.
            readerSettings.IgnoreWhitespace = true;
            // Create an XML reader for this file.
            System.Xml.XmlTextReader textReader = new System.Xml.XmlTextReader( a );
            // With no resolver, external resources such as DTDs or entities are not fetched.
            textReader.XmlResolver = null;
            // CloseInput makes disposing this reader close textReader as well; textReader stays in
            // use for line numbers in error messages.
            using( System.Xml.XmlReader reader = System.Xml.XmlReader.Create( textReader, readerSettings ) ) {
                // Skips every node before the root element, such as the XML declaration and
                // comments.
                while( reader.NodeType != System.Xml.XmlNodeType.Element ) {
                    reader.Read();
                }
                if( reader.Name != StringTable.GetText937() ) {
                    throw new ResourceLoadException( StringTable.GetText938(), new object[] { a } );
                }
                string culture = reader.GetAttribute( StringTable.GetText939() );
                if( culture == null ) {
                    throw new ResourceLoadException( StringTable.GetText940(), new object[] { a } );
                }
                // The root culture becomes the default culture of every value element that has no
                // culture attribute of its own.
                ValidateCulture( culture, textReader, a );
                reader.Read();
                ResourceGroup text2reader = null;
                // Stops at the first node that is neither an element nor a comment, normally the
                // root's end tag.
                while( reader.NodeType == System.Xml.XmlNodeType.Element || reader.NodeType == System.Xml.XmlNodeType.Comment ) {
                    if( reader.NodeType == System.Xml.XmlNodeType.Comment ) {
                        // Comments are kept as groups keyed by the comment prefix plus the current
                        // count, e.g. the prefix plus 3 when b holds three groups, so SaveStrings
                        // can recognise them by that prefix and write them back as comments.
                        text2reader = new ResourceGroup( StringTable.GetText941() + b.Count.ToString() );
                        text2reader.Values.Add( new ResourceValue() { Text = reader.Value} );
                        b.Add( text2reader );
                        reader.Read();
                        continue;
                    }
                    if( reader.Name == StringTable.GetText942() ) {
                        // An empty key element gets a default key text from StringTable.
                        string textId = StringTable.GetText7();
                        if( !reader.IsEmptyElement ) {
                            textId = reader.ReadString();
                        }
                        // A key that already exists, such as one read from another culture's file,
                        // is reused, so its values build up across files.
                        if( b.Contains( textId ) ) {
                            text2reader = b[textId];
                        }
                        else {
                            text2reader = new ResourceGroup( textId );
                            b.Add( text2reader );
                        }
                        // new text
                    }
                    else if( reader.Name == StringTable.GetText943() ) {
                        // new value
                        if( text2reader == null ) {
                            // A value element that comes before any key element has no group to
                            // join.
                            throw new ResourceLoadException( StringTable.GetText944(), new object[] { a } );
                        }
                        // Culture defaults to the root culture and Filter stays null unless the
                        // attributes below set them.
                        ResourceValue text2value = new ResourceValue() {
                            Culture = culture
                        };
                        if( reader.HasAttributes ) {
                            while( reader.MoveToNextAttribute() ) {
                                if( reader.Name == StringTable.GetText945() ) {
                                    text2value.Filter = reader.Value;
                                }
                                else if( reader.Name == StringTable.GetText939() ) {
                                    ValidateCulture( reader.Value, textReader, a );
                                    text2value.Culture = reader.Value;
                                }
                                else {
                                    // Attributes other than the filter and culture attributes are
                                    // rejected.
                                    throw new ResourceLoadException( StringTable.GetText946(), new object[] { reader.Name, textReader.LineNumber, a } );
                                }
                            }
                        }
                        // Culture plus filter must be unique within a key across all merged files;
                        // for example, a second unfiltered de value for the same key throws.
                        foreach( ResourceValue v in text2reader.Values ) {
                            // innerhalb einer Message kann die Kultur+Condition nur 1x vorkommen!
                            if( NameComparer.AreEqual( v.Culture, text2value.Culture ) && NameComparer.AreEqual( v.Filter, text2value.Filter ) ) {
                                throw new ResourceLoadException( StringTable.GetText947(), new object[] { text2reader.Key, text2value.Culture, text2value.Filter, a, textReader.LineNumber } );
                            }
                        }
                        text2value.Text = reader.ReadString();
                        text2reader.Values.Add( text2value );
                    }
                    else {
                        throw new ResourceLoadException( StringTable.GetText948(), new object[] { reader.Name, a, textReader.LineNumber } );
                    }
                    // After ReadString on a text-only element the reader sits on its end tag,
                    // which ReadEndElement consumes; an empty element has no end tag, so Read
                    // moves on.
                    if( !reader.IsEmptyElement ) {
                        reader.ReadEndElement();
                    }
                    else {
                        reader.Read();
                    }
                }
            }
            return b;
        }
        /// <summary>
        /// Erzeugt die xml-Datei für die übergebene Kultur mit den Messages aus der Collection. 
        /// </summary>
        /// <param name="a">Der Dateiname der zu erzeugenden Datei</param>
        /// <param name="b">Die Kultur, die in die Datei geschrieben werden soll (de, en, ...)</param>
        /// <param name="c">Die Collection mit allen Messages</param>
        public static void SaveStrings( string a, string b, NamedItemCollection c ) {
            // Writes the groups of c to file a in the layout LoadStrings reads, with b as the root
            // culture. The culture name is resolved before the writer creates the file, so an
            // unknown name throws before a is created or overwritten.
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.GetCultureInfo( b );
            using( System.Xml.XmlTextWriter xmlWriter = new System.Xml.XmlTextWriter( a, Encoding.UTF8 ) ) {
                xmlWriter.WriteStartElement( StringTable.GetText937() );
                xmlWriter.WriteAttributeString( StringTable.GetText939(), b );
                xmlWriter.WriteWhitespace( Environment.NewLine );
                foreach( ResourceGroup text in c ) {
                    // Groups with the comment key prefix, as LoadStrings creates them for
                    // comments, are written back as XML comments from their first value's text.
                    if( text.Key.StartsWith( StringTable.GetText941() ) ) {
                        // es handelt sich um einen Kommentar
                        xmlWriter.WriteWhitespace( Environment.NewLine );
                        xmlWriter.WriteComment( text.Values[0].Text );
                        xmlWriter.WriteWhitespace( Environment.NewLine );
                        xmlWriter.WriteWhitespace( Environment.NewLine );
                    }
                    else {
                        // Each ordinary group writes its key element, followed by one value
                        // element per value.
                        xmlWriter.WriteStartElement( StringTable.GetText942() );
                        WriteEscaped( xmlWriter, text.Key );
                        xmlWriter.WriteEndElement();
                        xmlWriter.WriteWhitespace( Environment.NewLine );
                        foreach( ResourceValue t in text.Values ) {
                            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.GetCultureInfo( t.Culture );
                            // ermitteln, ob es aktuelle oder eine übergeordnete Kultur ist
                            bool exactCulture = false;
                            System.Globalization.CultureInfo tmpCulture = ci;
                            while( tmpCulture != null ) {
                                if( NameComparer.AreEqual( tmpCulture.Name, t.Culture ) ) {
                                    exactCulture = true;
                                    break;
                                }
                                tmpCulture = ci.Parent;
                            }

                            if( exactCulture ) {
                                xmlWriter.WriteStartElement( StringTable.GetText943() );
                                // The culture attribute is written only when the value's culture
                                // differs from b, since LoadStrings restores the root culture for
                                // values without one; in a de file, for example, only the en
                                // values carry it.
                                if( !NameComparer.AreEqual( ci.Name, culture.Name ) ) {
                                    xmlWriter.WriteAttributeString( StringTable.GetText939(), t.Culture );
                                }
                                // Null and empty filters are both left out, and both are read back
                                // as null.
                                if( !string.IsNullOrEmpty( t.Filter ) ) {
                                    xmlWriter.WriteAttributeString( StringTable.GetText945(), t.Filter );
                                }
                                WriteEscaped( xmlWriter, t.Text );
                                xmlWriter.WriteEndElement();
                                xmlWriter.WriteWhitespace( Environment.NewLine );
                            }
                        }
                        xmlWriter.WriteWhitespace( Environment.NewLine );
                    }
                }
                xmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Zeilenumbrüche und Tabulatoren werden als xml-Zeichenreferenzen geschrieben.
        /// </summary>
        private static void WriteEscaped( System.Xml.XmlWriter textWriter, string newValue ) {
            // Writes newValue as text and turns line feeds, carriage returns and tabs into
            // character references, because an XML parser normalizes literal line breaks in text
            // while references keep the exact characters. For a, tab, b it writes a, then the
            // reference for the tab, then b. newValue must not be null.
            StringBuilder text = new StringBuilder();
            foreach( char ch in newValue ){
                switch( ch ) {
                    case '\n':
                    case '\r':
                    case '\u0009':
                        // Pending text is flushed before each reference so the characters stay in
                        // their original order.
                        textWriter.WriteString( text.ToString() );
                        text = new StringBuilder();
                        textWriter.WriteCharEntity( ch );
                    break;
                    default:
                        text.Append( ch );
                    break;
                }
            }
            if( text.Length > 0 ) {
                textWriter.WriteString( text.ToString() );
            }
        }

        /// <summary>
        /// Hilfsroutine, um zu ermitteln, ob es sich bei der message um einen message-key handelt. Diese haben das Format "«text»" oder enthalten
        /// eine Formatangabe wie: "«50001»|columns[1].[8D37653C64CE417499C008684461B6AE]"
        /// </summary>

        public static bool IsLocalizationKey( string a ) {
            // True for a string longer than two characters that starts with « and either ends with
            // » or contains »|. So «50001» and «50001»|x are keys, while «» and «abc are not.
            if( a != null && a.Length > 2 && a.StartsWith( OpenMarker.ToString() ) ) {
                if( a[a.Length - 1] == CloseMarker) {
                    return true;
                }
                else {
                    // Es ist möglich, dass es sich um eine Lokalisierungsmeldung handelt, aber dass das letzte Zeichen
                    // kein spitzes Anführungszeichen ist: »|...
                    if( a.Contains( ClosingKeyPrefix ) ) {
                        return true;
                    }
                }
            }
            return false;
        }

        public static string StripMarkers( string a ) {
            // Returns the text between the leading « and the first », so «50001» and «50001»|x
            // both give 50001. Strings without a leading «, or without any », come back unchanged;
            // a must not be null.
            if( a.StartsWith( Convert.ToString( StringLocalizer.OpenMarker ) ) ) {
                int i = a.IndexOf( CloseMarker );
                if( i >= 0 ) {
                    a = a.Substring( 1, i - 1 );
                }
            }
            return a;
        }
        public static string BuildKey( string format, params string[] args ) {
            StringBuilder sb = new StringBuilder();
            // format must itself be a key. Each argument is appended after a | separator, so
            // BuildKey(«50001», x, y) gives «50001»|x|y.
            if( !StringLocalizer.IsLocalizationKey( format ) ) {
                throw new ArgumentException( StringTable.GetText949() );
            }
            sb.Append( format );
            for( int i = 0; i < args.Length; i++ ) {
                sb.Append( '|' ).Append( args[i] );
            }
            return sb.ToString();
        }


        /// <summary>
        /// Lädt die Meldungsdateien der übergebenen Kultur und aller übergeordneten Kulturen.
        /// </summary>
        private void LoadCulture( System.Globalization.CultureInfo ci ) {
            // Die Schleife wird benötigt, um spezialisierte Kulturen zu finden, die evtl. keine eigene Messages-Datei haben.
            System.Globalization.CultureInfo ci2 = ci;
            // Visits ci and then each parent up to the invariant culture, loading each file that
            // exists into strings; for de-CH these are the de-CH, de and invariant files, in that
            // order.
            while(ci2!=null) {
                string ci3;
                // The invariant culture has an empty name, so it uses its own fixed file name
                // instead of the prefix plus a name.
                if( ci2.Name.Length > 0 ) {
                    ci3 = StringTable.GetText950() + ci2.Name;
                }
                else {
                    ci3 = StringTable.GetText951();
                }
                if( Singleton<Logger>.IsCreated ) Singleton<Logger>.GetInstance().LogDebug( StringTable.GetText952(), new object[] { ci3 } );
                string messageFile = Singleton<PathResolver>.GetInstance().ResolveFile( ci3 + StringTable.GetText953() );
                if( File.Exists( messageFile ) ) {
                    StringLocalizer.LoadStrings( messageFile, this.strings );
                }
                // The invariant culture ends the walk.
                if( ci2.Name.Length == 0 ) {
                    break;
                }
                ci2 = ci2.Parent;
            }
            if(this.strings == null) {
                this.strings = new NamedItemCollection();
            }
        }
        /// <summary>
        /// Returns formatStringKey unchanged unless it starts with «. A key ending in » is looked
        /// up in strings, a key followed by »| and arguments goes to TranslateComposite, and
        /// anything else is returned as it is.
        /// </summary>
        public string Translate(string formatStringKey,params object[] args)
        {
            string format;

            // Ist das Format eine gültige Lokalisierungsmeldung?
            if( string.IsNullOrEmpty( formatStringKey ) || formatStringKey[0] != OpenMarker ) {
                // Nein?
                return formatStringKey;
            }
            // Ja, es handelt sich um einen Meldungskey
            if( formatStringKey[formatStringKey.Length-1] != CloseMarker )	{
                // Dann folgen nach dem Key durch "|" getrennte Argumente, die einzeln übersetzt werden.
                if(formatStringKey.Contains(StringLocalizer.ClosingKeyPrefix)) {
                    return this.TranslateComposite( formatStringKey );
                }
                else {
                    return formatStringKey;
                }
            }
            formatStringKey = StringLocalizer.StripMarkers( formatStringKey );
                // Until a translation is chosen, format is the bare key, so an unknown key, or one
                // with no usable value, yields e.g. 50001 rather than «50001».
                format = formatStringKey;
                if( !this.strings.Contains( formatStringKey ) ) {
                    if( Singleton<Logger>.IsCreated ) Singleton<Logger>.GetInstance().LogDebug( StringTable.GetText954(), new object[] { formatStringKey } );
                }
                else {
                // Eine Übersetzung wird nur übernommen, wenn ihre Bedingung erfüllt ist.
                List<ResourceValue> availableTexts = new List<ResourceValue>();
                // Each value's filter is evaluated against the arguments; a value with a null
                // Filter, which is what LoadStrings leaves when there is no filter attribute, is
                // accepted without a check.
                foreach( ResourceValue t in strings[formatStringKey].Values ) {
                    bool conditionOk = true;
                    if( t.Filter != null ) {
                        //Nur dann loslegen, wenn auch Bedingungen vorhanden sind.
                        string conditionText = t.Filter.Replace( '{', '[' ).Replace( '}', ']' );
                        // With braces turned into brackets, a placeholder such as {0} reads as [0]
                        // and is found below as a ColumnRef named 0.
                        SqlCondition conditions = SqlStatementParser.CloneWhereClause( conditionText );
                        SqlNode[] ca = conditions.FindDescendants( typeof( ColumnRef ) );
                        // A one-row table with one column per distinct referenced name is the data
                        // the condition is matched against.
                        System.Data.DataTable dt = new System.Data.DataTable();
                        dt.Locale = System.Globalization.CultureInfo.InvariantCulture;
                        System.Data.DataRow msgArgs = dt.NewRow();
                        foreach( SqlNode o in ca ) {
                            ColumnRef v = (ColumnRef)o;
                            string k = v.ColumnName;
                            if( !dt.Columns.Contains( k ) ) {
                                // A name is an argument index, optionally followed by a colon and
                                // a format: 0 reads args[0], and 1:N2 reads args[1].
                                int p = k.IndexOf( ':' );
                                int index;
                                if( p >= 0 ) {
                                    index = Convert.ToInt32( k.Substring( 0, p ), System.Globalization.CultureInfo.InvariantCulture );
                                }
                                else {
                                    index = Convert.ToInt32( k, System.Globalization.CultureInfo.InvariantCulture );
                                }
                                // The column takes the runtime type of args[index], so every index
                                // a filter mentions must lie within args and point to a non-null
                                // argument. The cell receives args formatted, with the invariant
                                // culture, by a pattern built from k and two StringTable texts.
                                dt.Columns.Add( k, args[index].GetType() );
                                msgArgs[k] = string.Format( System.Globalization.CultureInfo.InvariantCulture, StringTable.GetText955() + k + StringTable.GetText85(), args );
                            }
                        }
                        dt.Rows.Add( msgArgs );
                        // The value is kept only if the condition matches this row.
                        conditionOk = conditions.Matches( dt.Rows[0] );
                    }
                    if( conditionOk ) {
                        availableTexts.Add( t );
                    }
                }
                if( availableTexts.Count == 0 && Singleton<Logger>.IsCreated ) {
                    Singleton<Logger>.GetInstance().LogDebug( StringTable.GetText956(), new object[] { formatStringKey } );
                }
                bool keyFound = false;
                System.Globalization.CultureInfo ci = this.Culture;
                // Walks from Culture through its parents down to the invariant culture and takes
                // the first accepted value, in list order, whose culture equals the current name.
                // For de-DE with accepted en and de values, de is chosen on the second step.
                while( ci != null ) {
                    foreach( ResourceValue av in availableTexts ) {
                        if( NameComparer.AreEqual( av.Culture, ci.Name ) ) {
                            format = av.Text;
                            keyFound = true;
                            break;
                        }
                    }
                    if( keyFound ) {
                        break;
                    }
                    if( ci.Name.Length == 0 ) {
                        break;
                    }
                    // Wurde die Meldung nicht gefunden, überprüfen, ob die übergeordnete Kultur einen entsprechenden Eintrag hat
                    ci = ci.Parent;
                }
            }

            // Arguments are formatted with Culture only when some are given; a chosen text with
            // braces that are not valid placeholders then throws FormatException.
            if( args.Length > 0 ) {
                return System.String.Format(this.Culture, format, args);
            }
            else {
                return format;
            }
        }

        /// <summary>
        /// Replaces the text of every value of key s with t, keeping each culture and filter, and
        /// on the first call stores the original values under a backup key. A null or empty t
        /// restores the stored values. For example, de Hallo and en Hello both become Hi after
        /// SetStringValue(s, Hi), and return to Hallo and Hello after SetStringValue(s, null).
        /// </summary>
        public void SetStringValue( string s, string t ) {
            System.Collections.Generic.List<ResourceValue> v = this.strings[s].Values;
            // Das Rollback-Object mit Daten füllen
            System.Collections.Generic.List<ResourceValue> backup = new System.Collections.Generic.List<ResourceValue>( v );
            v.Clear();
            string key = StringTable.GetText224() + s;
            // With an empty t, the stored originals take the place of the copy of the current
            // values.
            if( string.IsNullOrEmpty( t ) && this.strings.Contains( key ) ) {
                backup = new System.Collections.Generic.List<ResourceValue>( this.strings[key].Values );
            }
            foreach( ResourceValue x in backup ) {
                v.Add( new ResourceValue() { Culture = x.Culture, Filter = x.Filter, Text = (!string.IsNullOrEmpty( t )) ? t : x.Text } );
            }
            // The backup group is created only once, so later overrides keep the originals it
            // holds.
            if( !this.strings.Contains( key ) ) {
                ResourceGroup backupGroup = new ResourceGroup( StringTable.GetText224() + s );
                backupGroup.Values.AddRange( backup );
                this.strings.Add( backupGroup );
            }
        }

        /// <summary>
        /// Splits the composite at the separator characters from StringTable, translates on its own
        /// each argument segment that is itself a key, and formats the first segment's translation
        /// with the results. For the segments «50001», «Name» and 42, {0} receives the translation
        /// of «Name» and {1} receives 42.
        /// </summary>
        private string TranslateComposite(string formatStringKey) {
            string[] messages = formatStringKey.Split(StringTable.GetText957().ToCharArray());
            // formatStringKey ist immer «key»|..., d.h. es fehlt immer das abschließende ».
            List<string> args = new List<string>();
            for(int i = 1;i<messages.Length;i++) {
                // Nested keys are translated without arguments; other segments pass through as
                // plain text.
                args.Add(StringLocalizer.IsLocalizationKey(messages[i])?this.Translate(messages[i],new object[0]):messages[i].ToString()); 
            }
            return this.Translate(messages[0],args.ToArray() );
        }

    }

}
