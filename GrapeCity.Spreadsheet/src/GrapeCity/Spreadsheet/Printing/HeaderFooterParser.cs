/*
 * Turns the code text of a header or footer into calls on overridable Append methods, one section
 * at a time. ParseSection cuts each chosen section out of the whole text with PageSetup.Split,
 * pins it and walks its characters. Plain runs go to AppendText and text codes go to Append.
 * Format codes first update a running font, then report it through AppendFont, AppendFontSize or
 * AppendColor. The base class writes only text and the ampersand, so a derived parser decides what
 * the other codes produce.
 */
using System;
using System.Globalization;

namespace GrapeCity.Spreadsheet.Printing
{
    /// <summary>
    /// Reads the code text of a header or footer: &amp;L, &amp;C and &amp;R start the sections; &amp;P, &amp;N, &amp;D, &amp;T, &amp;F,
    /// &amp;Z, &amp;A and &amp;G stand for the page, pages, date, time, file, path, sheet and picture; &amp;"font,style",
    /// &amp;nn (size), &amp;Kcolor and &amp;B &amp;I &amp;U &amp;E &amp;S &amp;X &amp;Y set the text format; &amp;&amp; is an ampersand.
    /// A derived parser writes out what it reads through the Append methods.
    /// </summary>
    public abstract class HeaderFooterParser
    {
        [Flags]
        public enum Section
        {
            None = 0,
            Left = 1,
            Center = 2,
            Right = 4,
            All = Left | Center | Right,
        }

        public enum Codes
        {
            Ampersand,
            PageNumber,
            Pages,
            CurrentDate,
            CurrentTime,
            FileName,
            FilePath,
            SheetName,
            Picture,
            Bold,
            Italic,
            Underline,
            DoubleUnderline,
            Strikethrough,
            Superscript,
            Subscript,
            QuestionMark,
        }

        private readonly string text;
        /// <summary>
        /// The running font of the section being read; each format code changes it in place before
        /// AppendFont sees it.
        /// </summary>
        private Font font;

        protected HeaderFooterParser(IWorkbook workbook, string text)
        {
            Workbook = workbook;
            this.text = text ?? string.Empty;
        }

        public IWorkbook Workbook { get; }

        /// <summary>The font the text of the current section is in (changed by the font codes).</summary>
        protected Font CurrentFont => font;

        /// <summary>Reads the sections asked for, in order, calling the Append methods for each.</summary>
        public unsafe void ParseSection(Section sections)
        {
            // The fixed array keeps the order left, center, right, whatever order the flags were
            // combined in.
            foreach (var s in new[] { Section.Left, Section.Center, Section.Right })
            {
                if ((sections & s) == 0) continue;
                // Starting each section from Font.Empty keeps bold, size or color set in one
                // section from carrying into the next.
                font = Font.Empty;
                OnStartSection(s);
                // An absent section comes back as an empty string, so OnStartSection is still
                // called and Parse sees nothing; fixed pins the string so the pointer stays valid
                // through Parse.
                string body = Body(s);
                fixed (char* p = body)
                    Parse(p, body.Length);
            }
        }

        private string Body(Section s)
        {
            PageSetup.Split(text, out string l, out string c, out string r);
            return (s == Section.Left ? l : s == Section.Center ? c : r) ?? string.Empty;
        }

        private unsafe void Parse(char* input, int length)
        {
            int start = 0;
            for (int i = 0; i < length; i++)
            {
                // A lone '&' as the last character is no code, so it stays in the pending text and
                // the final AppendText writes it as a literal.
                if (input[i] != '&' || i + 1 >= length) continue;
                if (i > start) AppendText(input, start, i - start);
                int codeStart = i;
                // i now points at the code character, matched in upper case, so "&b" and "&B" both
                // toggle bold.
                char c = input[++i];
                switch (char.ToUpperInvariant(c))
                {
                    case '&': Append(Codes.Ampersand); break;
                    case 'P': Append(Codes.PageNumber); break;
                    case 'N': Append(Codes.Pages); break;
                    case 'D': Append(Codes.CurrentDate); break;
                    case 'T': Append(Codes.CurrentTime); break;
                    case 'F': Append(Codes.FileName); break;
                    case 'Z': Append(Codes.FilePath); break;
                    case 'A': Append(Codes.SheetName); break;
                    case 'G': Append(Codes.Picture); break;
                    // Bold and italic flip a style bit, so "&Bx&By" gives a bold x and a plain y;
                    // the font is reported before the code itself.
                    case 'B': Toggle(FontStyle.Bold); Append(Codes.Bold); break;
                    case 'I': Toggle(FontStyle.Italic); Append(Codes.Italic); break;
                    // Underline and double underline share one field: "&U" after "&E" turns double
                    // into single, and a second "&U" turns it off.
                    case 'U': font.Underline = font.Underline == UnderlineStyle.Single ? UnderlineStyle.None : UnderlineStyle.Single; AppendFont(ref font); Append(Codes.Underline); break;
                    case 'E': font.Underline = font.Underline == UnderlineStyle.Double ? UnderlineStyle.None : UnderlineStyle.Double; AppendFont(ref font); Append(Codes.DoubleUnderline); break;
                    case 'S': font.Strikethrough = !font.Strikethrough; AppendFont(ref font); Append(Codes.Strikethrough); break;
                    case 'X': font.VerticalAlign = font.VerticalAlign == VerticalTextAlignment.Superscript ? VerticalTextAlignment.Normal : VerticalTextAlignment.Superscript; AppendFont(ref font); Append(Codes.Superscript); break;
                    case 'Y': font.VerticalAlign = font.VerticalAlign == VerticalTextAlignment.Subscript ? VerticalTextAlignment.Normal : VerticalTextAlignment.Subscript; AppendFont(ref font); Append(Codes.Subscript); break;
                    case '"':
                        {
                            // Looks for the closing quote of a spec like &"Arial,Bold"; without
                            // one, the rest of the section becomes the spec.
                            int end = i + 1;
                            while (end < length && input[end] != '"') end++;
                            string spec = new string(input, i + 1, Math.Max(0, end - i - 1));
                            ApplyFontSpec(spec);
                            AppendFont(ref font);
                            // Leaves i on the closing quote so text resumes right after it; the
                            // clamp keeps i inside the buffer when no quote was found.
                            i = Math.Min(end, length - 1);
                            break;
                        }
                    case 'K':
                        {
                            // A color needs six characters after K; with fewer left in the
                            // section, n is below 6 and the code is rejected.
                            int n = Math.Min(6, length - i - 1);
                            string hex = new string(input, i + 1, n);
                            if (n == 6 && int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int rgb))
                            {
                                // The hex digits give only red, green and blue; OR-ing in
                                // 0xFF000000 makes the color opaque, so "&KFF0000" yields opaque
                                // red.
                                var color = Color.FromArgb(unchecked((int)0xFF000000) | rgb);
                                font.Color = color;
                                AppendColor(ref color);
                                // Skips the six digits so they don't print; a rejected "&K" passes
                                // on just its two characters, and whatever follows stays ordinary
                                // text.
                                i += 6;
                            }
                            else AppendInvalidCode(Codes.QuestionMark, input, codeStart, 2);
                            break;
                        }
                    default:
                        // A run of digits sets the size: "&14Total" gives size 14, then the text
                        // "Total"; i is then put back one so the loop's step lands after the last
                        // digit.
                        if (char.IsDigit(c))
                        {
                            int end = i;
                            while (end < length && char.IsDigit(input[end])) end++;
                            int size = int.Parse(new string(input, i, end - i), CultureInfo.InvariantCulture);
                            font.Size = size;
                            AppendFontSize(size);
                            i = end - 1;
                        }
                        else
                            AppendInvalidCode(Codes.QuestionMark, input, codeStart, 2);
                        break;
                }
                start = i + 1;
            }
            if (start < length) AppendText(input, start, length - start);
        }

        private void Toggle(FontStyle s)
        {
            font.Style ^= s;
            AppendFont(ref font);
        }

        /// <summary>
        /// An empty first part or "-" keeps the current name; a second part replaces the whole
        /// style, so "Arial,Regular" clears bold and "Arial,Bold Italic" sets both.
        /// </summary>
        private void ApplyFontSpec(string spec)
        {
            var parts = spec.Split(',');
            if (parts.Length > 0 && parts[0].Length > 0 && parts[0] != "-") font.Name = parts[0];
            if (parts.Length > 1)
            {
                string style = parts[1].ToLowerInvariant();
                var fs = FontStyle.Regular;
                if (style.Contains("bold")) fs |= FontStyle.Bold;
                if (style.Contains("italic")) fs |= FontStyle.Italic;
                font.Style = fs;
            }
        }

        protected virtual void OnStartSection(Section section)
        {
        }

        /// <summary>A code that stands for text (page, date, file...).</summary>
        protected virtual void Append(Codes code)
        {
            // By default only "&&" produces output, a single '&'; the other text codes write
            // nothing unless a derived parser overrides this.
            if (code == Codes.Ampersand) AppendText('&');
        }

        protected virtual void AppendFont(ref Font font)
        {
        }

        protected virtual void AppendFontSize(int fontSize)
        {
        }

        protected virtual void AppendColor(ref Color color)
        {
        }

        protected virtual void AppendText(string value)
        {
        }

        protected virtual void AppendText(char value) => AppendText(value.ToString());

        /// <summary>
        /// The char and pointer overloads end in AppendText(string), so a parser that overrides
        /// only that one still receives every piece of text.
        /// </summary>
        protected virtual unsafe void AppendText(char* input, int startIndex, int length) => AppendText(new string(input, startIndex, length));

        /// <summary>A code the parser doesn't know; its characters as text by default.</summary>
        protected virtual unsafe void AppendInvalidCode(Codes code, char* input, int startIndex, int length) => AppendText(input, startIndex, length);

        protected virtual void AppendPageNumber(int pageNumber, bool isTotalPageCount) => AppendText(pageNumber.ToString(CultureInfo.CurrentCulture));

        protected void AppendPageNumber(int pageNumber) => AppendPageNumber(pageNumber, false);

        protected void AppendDate(DateTime date) => AppendText(date.ToString("d", CultureInfo.CurrentCulture));

        /// <summary>
        /// Adding the span to today's date lets the short time pattern "t" apply; a span of a day
        /// or more runs into a later date, of which only the time shows.
        /// </summary>
        protected void AppendTimeOfDay(TimeSpan time) => AppendText(DateTime.Today.Add(time).ToString("t", CultureInfo.CurrentCulture));
    }
}
