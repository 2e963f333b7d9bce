/*
 * Builds and merges lists of localizable message records. ScanDirectory walks a directory tree and
 * reads every file whose extension is on its list. In those files it turns each text between the
 * localizer's open and close markers into a record key, and any marked key|text pairs that follow
 * it become that record's filtered texts. MergeRecords combines a freshly scanned list with an
 * existing one into a result list. It keeps old texts where filters match, marks new and dropped
 * texts, and appends the records found only in the existing list after a separator.
 */
using System;
using System.Data.Common;
using System.IO;
using System.Collections.Generic;
using Configuration;
using c;
using B;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Globalization;
using DataAccess;
using Expressions;
// The records are the messages of StringLocalizer's message files: a record is a message
// (ResourceGroup: Key, Values), a field one of its texts (ResourceValue: Filter, Text, Culture).
using RecordList = Expressions.NamedItemCollection;
using Record = Expressions.ResourceGroup;
using RecordField = Expressions.ResourceValue;

namespace Configuration
{
    /// <summary>
    /// Has no state of its own: both methods are static and the constructor does nothing.
    /// </summary>
    public class ScriptLoader
    {
        public ScriptLoader()
        {
        }

        /// <summary>
        /// Adds to records in place. A directory's own files are read before its subdirectories are
        /// visited, so a parent's records come first. An exception from a malformed pair leaves
        /// this method and stops the whole scan, but the records added up to that point stay in the
        /// list.
        /// </summary>
        public static void ScanDirectory(string directory, RecordList records)
        {
            Regex stripRegex = new Regex(StringTable.StringValue145(), RegexOptions.Compiled);
            var extensions = new List<string> { StringTable.StringValue146(), StringTable.StringValue147(), StringTable.StringValue148(), StringTable.StringValue149(), StringTable.StringValue150(), StringTable.StringValue151() };
            foreach (string file in Directory.GetFiles(directory))
            {
                // The extension is lowercased with the invariant culture before the lookup, so
                // only lowercase entries in the list can ever match.
                string extension = Path.GetExtension(file).ToLower(CultureInfo.InvariantCulture);
                // Reset for each file, so a header record is added at most once per file, just
                // before that file's first new record. A file with no markers, or with only keys
                // already known, gets no header.
                var firstEntry = true;
                if (extensions.Contains(extension))
                {
                    var reader = new StreamReader(file);
                    try
                    {
                        // token collects the characters after an open marker, capturing tells
                        // whether a marker is open, and pending holds a record whose next marked
                        // token must be a key|text pair.
                        var token = StringTable.StringValue004();
                        var capturing = false;
                        Record pending = null;
                        while (!reader.EndOfStream)
                        {
                            var ch = (char)reader.Read();
                            if (ch == StringLocalizer.CloseMarker)
                            {
                                // A close marker with no open capture is ignored.
                                if (capturing)
                                {
                                    // Only the first match of the pattern is looked for, but
                                    // Replace then removes every occurrence of that matched text
                                    // from the token.
                                    var match = stripRegex.Match(token);
                                    if (match.Success)
                                    {
                                        token = token.Replace(match.Value, StringTable.StringValue004());
                                    }
                                    // Only files with the first listed extension get these four
                                    // extra replacements. They run in order, so each later one
                                    // sees the result of the earlier ones.
                                    if (extension == StringTable.StringValue146())
                                    {
                                        token = token.Replace(StringTable.StringValue152(), StringTable.StringValue153());
                                        token = token.Replace(StringTable.StringValue154(), StringTable.StringValue005());
                                        token = token.Replace(StringTable.StringValue026(), StringTable.StringValue023());
                                        token = token.Replace(StringTable.StringValue155(), StringTable.StringValue156());
                                    }
                                    // Cleared before the append step at the bottom of the loop, so
                                    // the close marker itself never lands in the token.
                                    capturing = false;
                                    Record record;
                                    if (pending != null)
                                    {
                                        // For example, "x|Hello" gives key "x" and text "Hello".
                                        // "a|b|c", or a token with no bar, does not give exactly
                                        // two parts and throws with the file name.
                                        string[] parts = token.Split(new char[] { '|' });
                                        if (parts.Length != 2)
                                        {
                                            throw new Exception(
                                                string.Format(StringTable.StringValue157(), file));
                                        }
                                        var key = parts[0];
                                        string text = parts[1];
                                        bool exists = false;
                                        // A field is not added when NameComparer matches its key
                                        // to one already on the record, so a repeated key keeps
                                        // the first text.
                                        foreach (RecordField field in pending.Values)
                                        {
                                            if (NameComparer.AreEqual(field.Filter, key))
                                            {
                                                exists = true;
                                            }
                                        }
                                        if (!exists)
                                        {
                                            pending.Values.Add(new RecordField { Filter = key, Text = text, Culture = StringTable.StringValue004() });
                                        }
                                        record = pending;
                                        pending = null;
                                    }
                                    else if (records.Contains(token))
                                    {
                                        // A key already seen, in an earlier file or earlier in
                                        // this file, reuses its record, so pairs from several
                                        // places end up on one record.
                                        record = records[token];
                                    }
                                    else
                                    {
                                        if (firstEntry)
                                        {
                                            firstEntry = false;
                                            // The header key is StringValue058 plus the current
                                            // count. Count grows with every add, so headers from
                                            // one scan get different keys. The header's one field
                                            // holds the file name.
                                            var header = new Record(StringTable.StringValue058() + records.Count);
                                            header.Values.Add(new RecordField { Text = Path.GetFileName(file) });
                                            records.Add(header);
                                        }
                                        record = new Record(token);
                                        records.Add(record);
                                    }
                                    // Peek looks ahead without consuming. For example, with the
                                    // input open "Save" close open "x|Hi" close, the first close
                                    // creates record "Save" and sees an open marker next, so
                                    // pending is set. The second close then adds the field x/"Hi"
                                    // to that record and clears pending.
                                    if (reader.Peek() == StringLocalizer.OpenMarker)
                                    {
                                        pending = record;
                                    }
                                    // Runs only once no further pair follows, so the default field
                                    // with an empty filter is added after all of a record's pairs.
                                    // Its text is the key itself, and it is added only if the
                                    // record has no such field yet.
                                    if (pending == null)
                                    {
                                        bool hasDefault = false;
                                        foreach (RecordField field in record.Values)
                                        {
                                            if (string.IsNullOrEmpty(field.Filter))
                                            {
                                                hasDefault = true;
                                            }
                                        }
                                        if (!hasDefault)
                                        {
                                            record.Values.Add(new RecordField { Text = record.Key, Culture = StringTable.StringValue004() });
                                        }
                                    }
                                }
                            }
                            if (capturing)
                            {
                                token = token + ch;
                            }
                            // An open marker always starts a fresh token. Inside an open capture
                            // the marker was appended just above, but this reset discards it.
                            if (ch != StringLocalizer.OpenMarker)
                            {
                                continue;
                            }
                            capturing = true;
                            token = StringTable.StringValue004();
                            continue;
                        }
                    }
                    finally
                    {
                        // Also runs when a malformed pair throws, so the file is closed before the
                        // exception leaves the method.
                        if (reader != null)
                            reader.Dispose();
                    }
                }
            }
            foreach (string subDirectory in Directory.GetDirectories(directory))
            {
                ScanDirectory(subDirectory, records);
            }
            return;
        }

        /// <summary>
        /// Fills result in source order. existing is changed along the way: matched fields and
        /// matched records are removed from it, so after the first loop it holds only records whose
        /// keys source lacks. note becomes the Culture of every field that is new to the existing
        /// data.
        /// </summary>
        public static void MergeRecords(RecordList source, RecordList existing, RecordList result, string note)
        {
            foreach (Record entry in source)
            {
                var record = entry;
                // Keys that start with StringValue058, the prefix ScanDirectory gives its file
                // header records, skip merging and are copied below.
                if (!record.Key.StartsWith(StringTable.StringValue058()))
                {
                    var merged = new Record(record.Key);
                    result.Add(merged);
                    Record previous = null;
                    if (existing.Contains(record.Key))
                    {
                        previous = existing[record.Key];
                    }
                    foreach (RecordField field in record.Values)
                    {
                        bool found = false;
                        if (previous != null)
                        {
                            // Goes over a copy because matched fields are removed from
                            // previous.Values inside this loop. If several old fields match, all
                            // of them are added to the merged record.
                            foreach (RecordField oldField in previous.Values.ToArray())
                            {
                                if (NameComparer.AreEqual(oldField.Filter, field.Filter))
                                {
                                    // Keeps the old text and culture but takes the source's
                                    // filter, which may be spelled differently when NameComparer
                                    // treats the two as equal.
                                    merged.Values.Add(new RecordField
                                    {
                                        Text = oldField.Text,
                                        Culture = oldField.Culture,
                                        Filter = field.Filter
                                    });
                                    previous.Values.Remove(oldField);
                                    found = true;
                                }
                            }
                        }
                        if (!found)
                        {
                            // A source field with no old counterpart gets its text prefixed with
                            // StringValue158 and note as its Culture.
                            merged.Values.Add(new RecordField
                            {
                                Culture = note,
                                Filter = field.Filter,
                                Text = StringTable.StringValue158() + field.Text,
                            });
                        }
                    }
                    if (previous != null)
                    {
                        // Old fields that no source field matched are kept. Each text is prefixed
                        // with StringValue160 unless it already starts with the StringValue159
                        // text.
                        foreach (RecordField leftover in previous.Values)
                        {
                            string text = leftover.Text;
                            if (!text.StartsWith(StringTable.StringValue159()))
                            {
                                text = StringTable.StringValue160() + text;
                            }
                            merged.Values.Add(new RecordField { Text = text, Culture = leftover.Culture, Filter = leftover.Filter });
                        }
                        // Removing the matched record keeps it out of the trailing section after
                        // the separator.
                        existing.Remove(previous);
                    }
                }
                else
                {
                    var copy = new Record(record.Key);
                    result.Add(copy);
                    foreach (RecordField field in record.Values)
                    {
                        // Header fields are copied with their text only, so their filter and
                        // culture are left unset.
                        copy.Values.Add(new RecordField { Text = field.Text });
                    }
                }
            }
            {
                // The separator record is added even when no existing records remain to follow it.
                var separator = new Record(StringTable.StringValue161());
                result.Add(separator);
                separator.Values.Add(new RecordField { Text = StringTable.StringValue162() });
                foreach (Record remaining in existing)
                {
                    // Header records in existing are dropped rather than appended.
                    if (remaining.Key.StartsWith(StringTable.StringValue058()))
                    {
                        continue;
                    }
                    string name = remaining.Key;
                    var added = new Record(name);
                    result.Add(added);
                    foreach (RecordField field in remaining.Values)
                    {
                        added.Values.Add(new RecordField { Text = field.Text, Culture = field.Culture, Filter = field.Filter });
                    }
                }
            }
            return;
        }
    }
}
