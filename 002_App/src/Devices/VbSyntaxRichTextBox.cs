/*
 * Colors VB-style script in a Krypton rich text box as it is edited: keywords from a lookup table,
 * double-quoted strings and apostrophe comments each get their own color. The Text setter (whole
 * text) and OnTextChanged (the caret's line) both pass a character range to HighlightRange.
 * HighlightRange recolors that range by moving the selection and setting SelectionColor piece by
 * piece. The shared isHighlighting flag makes any call that arrives while a pass is running, or
 * while the Text setter is assigning, return without work.
 */
namespace App.Devices
{
    public class VbSyntaxRichTextBox : ComponentFactory.Krypton.Toolkit.KryptonRichTextBox
    {
        /// <summary>
        /// True while a highlight pass or a Text assignment is running, so that HighlightRange
        /// calls made in that time do nothing.
        /// </summary>
        private bool isHighlighting;
        /// <summary>
        /// Looked up with the lowercased word, so a key only ever matches if it is itself all
        /// lowercase. HighlightRange dereferences this table, so it must not be null once text is
        /// highlighted.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, System.Drawing.Color> keywordColors;
        private System.Drawing.Color stringColor;
        private System.Drawing.Color commentColor;
        /// <summary>
        /// Sets default colors and fills the keyword table; every entry uses the same color.
        /// </summary>
        public VbSyntaxRichTextBox()
        {
            StringColor = System.Drawing.Color.Brown;
            CommentColor = System.Drawing.Color.Green;

            System.Collections.Generic.Dictionary<string, System.Drawing.Color> keywords = 
            new System.Collections.Generic.Dictionary<string, System.Drawing.Color>();
            // Dictionary.Add throws on a duplicate key, so each word may appear only once in this
            // list.
            keywords.Add("null", System.Drawing.Color.Blue);
            keywords.Add("function", System.Drawing.Color.Blue);
            keywords.Add("sub", System.Drawing.Color.Blue);
            keywords.Add("paramarray", System.Drawing.Color.Blue);
            keywords.Add("end", System.Drawing.Color.Blue);
            keywords.Add("dim", System.Drawing.Color.Blue);
            keywords.Add("redim", System.Drawing.Color.Blue);
            keywords.Add("for", System.Drawing.Color.Blue);
            keywords.Add("to", System.Drawing.Color.Blue);
            keywords.Add("step", System.Drawing.Color.Blue);
            keywords.Add("next", System.Drawing.Color.Blue);
            keywords.Add("byval", System.Drawing.Color.Blue);
            keywords.Add("byref", System.Drawing.Color.Blue);
            keywords.Add("exit", System.Drawing.Color.Blue);
            keywords.Add("true", System.Drawing.Color.Blue);
            keywords.Add("false", System.Drawing.Color.Blue);
            keywords.Add("mod", System.Drawing.Color.Blue);
            keywords.Add("and", System.Drawing.Color.Blue);
            keywords.Add("or", System.Drawing.Color.Blue);
            keywords.Add("xor", System.Drawing.Color.Blue);
            keywords.Add("not", System.Drawing.Color.Blue);
            keywords.Add("if", System.Drawing.Color.Blue);
            keywords.Add("then", System.Drawing.Color.Blue);
            keywords.Add("else", System.Drawing.Color.Blue);
            keywords.Add("elseif", System.Drawing.Color.Blue);
            keywords.Add("do", System.Drawing.Color.Blue);
            keywords.Add("while", System.Drawing.Color.Blue);
            keywords.Add("until", System.Drawing.Color.Blue);
            keywords.Add("loop", System.Drawing.Color.Blue);
            keywords.Add("wend", System.Drawing.Color.Blue);
            keywords.Add("set", System.Drawing.Color.Blue);
            keywords.Add("each", System.Drawing.Color.Blue);
            keywords.Add("in", System.Drawing.Color.Blue);
            keywords.Add("const", System.Drawing.Color.Blue);
            keywords.Add("select", System.Drawing.Color.Blue);
            keywords.Add("case", System.Drawing.Color.Blue);
            keywords.Add("is", System.Drawing.Color.Blue);
            keywords.Add("nothing", System.Drawing.Color.Blue);
            keywords.Add("public", System.Drawing.Color.Blue);
            keywords.Add("private", System.Drawing.Color.Blue);
            keywords.Add("on", System.Drawing.Color.Blue);
            keywords.Add("error", System.Drawing.Color.Blue);
            keywords.Add("resume", System.Drawing.Color.Blue);
            keywords.Add("goto", System.Drawing.Color.Blue);
            keywords.Add("like", System.Drawing.Color.Blue);
            keywords.Add("env", System.Drawing.Color.Blue);
            keywords.Add("isempty", System.Drawing.Color.Blue);
            keywords.Add("isnumeric", System.Drawing.Color.Blue);
            keywords.Add("isarray", System.Drawing.Color.Blue);
            keywords.Add("msgbox", System.Drawing.Color.Blue);
            keywords.Add("cdate", System.Drawing.Color.Blue);
            keywords.Add("cstr", System.Drawing.Color.Blue);
            keywords.Add("clng", System.Drawing.Color.Blue);
            keywords.Add("cdbl", System.Drawing.Color.Blue);
            keywords.Add("hex", System.Drawing.Color.Blue);
            keywords.Add("split", System.Drawing.Color.Blue);
            keywords.Add("join", System.Drawing.Color.Blue);
            keywords.Add("now", System.Drawing.Color.Blue);
            keywords.Add("chr", System.Drawing.Color.Blue);
            keywords.Add("asc", System.Drawing.Color.Blue);
            keywords.Add("len", System.Drawing.Color.Blue);
            keywords.Add("mid", System.Drawing.Color.Blue);
            keywords.Add("left", System.Drawing.Color.Blue);
            keywords.Add("right", System.Drawing.Color.Blue);
            keywords.Add("trim", System.Drawing.Color.Blue);
            keywords.Add("ucase", System.Drawing.Color.Blue);
            keywords.Add("lcase", System.Drawing.Color.Blue);
            keywords.Add("replace", System.Drawing.Color.Blue);
            keywords.Add("instr", System.Drawing.Color.Blue);
            keywords.Add("instrrev", System.Drawing.Color.Blue);
            keywords.Add("ubound", System.Drawing.Color.Blue);
            keywords.Add("lbound", System.Drawing.Color.Blue);
            keywords.Add("iif", System.Drawing.Color.Blue);
            keywords.Add("dateserial", System.Drawing.Color.Blue);
            keywords.Add("timeserial", System.Drawing.Color.Blue);
            keywords.Add("newdictionary", System.Drawing.Color.Blue);
            KeywordColors = keywords;
        }
        
        /// <summary>
        /// Replacing the table or either color below does not recolor existing text; the new values
        /// apply from the next highlight pass on.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, System.Drawing.Color> KeywordColors
        {
            get
            {
                return keywordColors;
            }
            set
            {
                keywordColors = value;
            }
        }
        
        public System.Drawing.Color StringColor
        {
            get
            {
                return stringColor;
            }
            set
            {
                stringColor = value;
            }
        }
        
        public System.Drawing.Color CommentColor
        {
            get
            {
                return commentColor;
            }
            set
            {
                commentColor = value;
            }
        }
        
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // The flag makes the OnTextChanged raised by this assignment skip its single-line
                // pass, since the whole text is highlighted just below. For empty text the end
                // index is -1, and HighlightRange returns at once.
                isHighlighting = true;
                base.Text = value;
                isHighlighting = false;

                string text = base.Text;
                HighlightRange(text, 0, text.Length - 1);
            }
        }

        protected override void OnVScroll(System.EventArgs e)
        {
            base.OnVScroll(e);
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);

            // Finds the line holding the caret. For text "a\nbc\nd" with the caret at 3, IndexOf
            // gives 4 and LastIndexOf from 2 gives 1, so the range 1..4 includes the newlines on
            // both sides.
            string text = this.Text;
            int lineEnd = text.IndexOf('\n', base.SelectionStart);
            int lineStart = base.SelectionStart > 0 ? text.LastIndexOf('\n', base.SelectionStart - 1) : 0;

            // No newline after the caret means the caret's line is the last one, so the range runs
            // to the end of the text.
            if (lineEnd < 0)
            {
                lineEnd = text.Length - 1;
            }

            if (lineStart < 0)
            {
                lineStart = 0;
            }

            HighlightRange(text, lineStart, lineEnd);
        }

        /// <summary>
        /// Works on inclusive indexes start..end of text, which must match the control's content.
        /// It reads one extra virtual newline at end+1 so a trailing word or comment is still
        /// finished.
        /// </summary>
        private void HighlightRange(string text, int start, int end)
        {
            if (isHighlighting)
            {
                return;
            }

            // Also covers empty input, where end is -1.
            if (end < start || start < 0)
            {
                return;
            }

            isHighlighting = true;

            // The returned object is disposed when the block ends, after the selection has been
            // restored.
            using (Sql.Singleton<b.ErrorReporter>.GetInstance().CreateBusyCursor())
            {
                long startTicks = System.DateTime.Now.Ticks;
                // Sent here with 0 and again with 1 at the end, around all the selection changes
                // below.
                App.Grid.NativeMethods.SendMessage(this.Handle, 11, 0, 0);
                int savedSelectionStart = base.SelectionStart;
                base.SelectionStart = start;
                base.SelectionLength = end - start + 1;
                // Resets the whole range to black first; strings, comments and keywords are then
                // colored over it.
                base.SelectionColor = System.Drawing.Color.Black;
                // word collects the letters and digits of the identifier being read; it is reset
                // from the same call after each token.
                string word = global::StringTable.GetString16();
                int stringStart = -1;
                int commentStart = -1;

                for (int index = start; index <= end + 1; index++)
                {
                    // Indexes past end read as a newline, which closes any open string, comment or
                    // word at the end of the range.
                    char current = index <= end ? text[index] : '\n';

                    // A string never runs past a line end; an unclosed quote is simply dropped and
                    // left black.
                    if (current == '\n')
                    {
                        stringStart = -1;
                    }

                    // The first quote records where a string starts; the second colors from that
                    // quote to this one, both quotes included.
                    if (current == '"')
                    {
                        if (stringStart < 0)
                        {
                            stringStart = index;
                        }
                        else
                        {
                            base.SelectionStart = stringStart;
                            base.SelectionLength = index - stringStart + 1;
                            base.SelectionColor = StringColor;
                            stringStart = -1;
                        }

                        continue;
                    }

                    // Inside a string, apostrophes and letters are not checked.
                    if (stringStart >= 0)
                    {
                        continue;
                    }

                    // Only the first apostrophe counts; the comment runs from there up to and
                    // including the next newline.
                    if (current == '\'')
                    {
                        if (commentStart < 0)
                        {
                            commentStart = index;
                        }

                        continue;
                    }

                    if (commentStart >= 0)
                    {
                        if (current == '\n')
                        {
                            base.SelectionStart = commentStart;
                            base.SelectionLength = index - commentStart + 1;
                            base.SelectionColor = CommentColor;
                            commentStart = -1;
                        }

                        continue;
                    }

                    // A word must begin with a letter and may go on with letters or digits, so
                    // "x2" is one word and "2x" never starts one.
                    if (word.Length == 0 && char.IsLetter(current) || word.Length > 0 && char.IsLetterOrDigit(current))
                    {
                        word += current;
                        continue;
                    }

                    System.Drawing.Color keywordColor;

                    // Any other character ends the current word. For "dim x" at the space (index
                    // 3), "dim" is found and indexes 0..2 are colored, since the start is 3 minus
                    // the word length of 3.
                    if (KeywordColors.TryGetValue(word.ToLower(System.Globalization.CultureInfo.InvariantCulture), out keywordColor))
                    {
                        base.SelectionStart = index - word.Length;
                        base.SelectionLength = word.Length;
                        base.SelectionColor = keywordColor;
                    }

                    word = global::StringTable.GetString16();
                    // Ticks are 100 ns each, so 50,000,000 ticks ends the pass after about five
                    // seconds, leaving the rest of the range black.
                    if (System.DateTime.Now.Ticks - startTicks > 50000000L)
                    {
                        break;
                    }
                }

                // Puts the caret back with no selection and black as the typing color, so new text
                // does not take the last color used.
                base.SelectionStart = savedSelectionStart;
                base.SelectionLength = 0;
                base.SelectionColor = System.Drawing.Color.Black;
                App.Grid.NativeMethods.SendMessage(this.Handle, 11, 1, 0);
            }

            // Cleared only after the selection has been restored, so changes made during the pass
            // cannot start another one.
            isHighlighting = false;
            this.Refresh();
        }
    }
}
