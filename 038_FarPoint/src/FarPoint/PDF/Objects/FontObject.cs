/*
 * Turns text into PDF font resources: a FontObject is written either as a simple TrueType font
 * with a Widths array, or as a Type0 font whose single descendant CIDFontType2 object carries the
 * CID system info, widths and a font descriptor. When a font is embedded, a ToUnicode CMap stream
 * and a FontFile2 stream are added. EncodeText walks a string one char at a time and takes the
 * first font in the fallback list that has a glyph for it. That list comes from the Windows
 * SystemLink registry key plus ":LINK" font files. For each fallback font it decides whether to
 * embed or to use a predefined Adobe CMap, then emits Tf/Tj operators with literal or hex strings.
 * GetGlyphIndex records each used char in m_UseChars, and Commit later reads that table to write
 * encoding, widths, ToUnicode and font file data. Calls must run in order: LoadFontData first,
 * because it creates the CID font that GetGlyphIndex uses, and SetFontData before Commit on
 * embedded fonts, because it creates m_ToUnicode.
 */
using FarPoint.PDF.Font;
using static FarPoint.PDF.Font.AdobeCmap;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace FarPoint.PDF.Objects
{
    /// <summary>
    /// Represents a Font object.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class FontObject : PDFObject
    {
        /// <summary>
        /// Flag set of CMap orderings, tested with bitwise AND; 0 means not chosen yet. EncodeText
        /// sets it on fallback fonts, and Commit narrows it to one flag.
        /// </summary>
        public OrderingType CurrentOrdering;
        PDFObjectCollection pdfObjects;
        /// <summary>
        /// Fallback font list, built once by GetLinkFonts and reused for every later EncodeText
        /// call on this object.
        /// </summary>
        FontObject[] fonts;
        protected string m_Name;
        protected string m_FontName;
        protected int m_BaseLine;
        protected int m_Descent;
        protected bool m_StandardFont;
        protected bool m_Embed;
        protected ToUnicodeObject m_ToUnicode;
        protected CIDFontType2Object m_CIDFontType2;
        /// <summary>
        /// Values are boxed uints. GetGlyphIndex adds entries, EncodeText removes entries for chars
        /// a rejected fallback font cached, and Commit prunes and sorts them.
        /// </summary>
        protected Hashtable m_UseChars;      //key=char  value=(ClusterIdx << 16 | GlyphIdx)
        /// <summary>
        /// Caches the font EncodeText chose for each char, so repeated chars skip the fallback
        /// search.
        /// </summary>
        protected Hashtable m_UseFonts;      //key=char  value=FontObject
        internal FontCmapReader fontReader;

        internal FontObject() {
        }

        /// <summary>
        /// The resource name is "F" plus the number, e.g. num 3 gives "F3", which is what Tf
        /// operators refer to. Names containing ":EUDC" reuse org's reader, so org must be non-null
        /// there; other names get their own reader, seeded with org's reader when org is given.
        /// </summary>
        internal FontObject(int num, string fontName, PDFObjectCollection objs, bool embed, FontObject org) {
            pdfObjects = objs;
            m_Embed = embed;
            m_Name = "F" + num.ToString();
            m_FontName = fontName;
            m_UseChars = new Hashtable();
            m_UseFonts = new Hashtable();
            if (fontName.IndexOf(":EUDC") != -1) {
                fontReader = org.fontReader;
            } else {
                fontReader = new FontCmapReader(m_FontName, org == null ? null : org.fontReader);
            }
        }

        /// <summary>
        /// Makes a second resource name over the same reader, embed flag and font name as org.
        /// Dictionary and CID font are still created only by LoadFontData.
        /// </summary>
        internal FontObject(string name, PDFObjectCollection objs, FontObject org) {
            pdfObjects = objs;
            m_Embed = org.m_Embed;
            m_Name = name;
            m_FontName = org.m_FontName;
            m_UseChars = new Hashtable();
            m_UseFonts = new Hashtable();
            fontReader = org.fontReader;
        }

        /// <summary>
        /// The reader may be the same instance another FontObject holds (see both constructors), so
        /// disposing here affects that font too.
        /// </summary>
        public override void Dispose() {
            fontReader.Dispose();
        }

        public override string ToString() {
            return base.ToString() + "(Font)";
        }

        bool loadedFontData = false;
        /// <summary>
        /// Runs only once per object; later calls return at once, whatever embed is passed.
        /// </summary>
        public void LoadFontData(bool embed) {
            if (loadedFontData) return;
            loadedFontData = true;
            // The embed argument can only turn embedding on, never off.
            m_Embed = m_Embed ? m_Embed : embed;
            fontReader.Load();
            // Metrics are scaled to 1000 units per em with integer division, e.g. ascender 1854 at
            // 2048 units per em gives 1854000 / 2048 = 905.
            m_BaseLine = fontReader.Hhea.Ascender * 1000 / fontReader.Head.UnitsPerEm;
            m_Descent = fontReader.Hhea.Descender * 1000 / fontReader.Head.UnitsPerEm;
            // The CID font constructor creates its font descriptor and adds it (and, when
            // embedding, the font file) to pdfObjects right away.
            m_CIDFontType2 = new CIDFontType2Object(fontReader, pdfObjects, m_Embed);
            m_StandardFont = false;
            // The dictionary is replaced here, so anything put into it before this call is lost.
            Dictionary = new DictionaryObject();
        }

        bool setFonts = false;
        /// <summary>
        /// Runs only once, so the standard-font or CID branch taken here is fixed. EncodeText
        /// therefore sets m_StandardFont before calling this for a fallback font.
        /// </summary>
        public void SetFontData() {
            if (setFonts) return;
            setFonts = true;
            if (m_StandardFont) {
                // The descriptor is stored directly in the dictionary, not as a reference, and is
                // not added to pdfObjects.
                Dictionary["FontDescriptor"] = new FontDescriptorObject(fontReader);
                return;
            }

            if (m_Embed) {
                // With Identity-H, each two-byte code in the text is the CID itself. This matches
                // the four-digit hex indexes EncodeText writes for embedded fonts.
                Dictionary["Encoding"] = "/Identity-H";
                m_ToUnicode = new ToUnicodeObject(fontReader, Name);
                pdfObjects.Add(m_ToUnicode);
                Dictionary["ToUnicode"] = new ReferenceObject(m_ToUnicode);
            }
            pdfObjects.Add(m_CIDFontType2);
            Dictionary["DescendantFonts"] = new ArrayObject(new object[] { new ReferenceObject(m_CIDFontType2) });
        }

        /// <summary>
        /// Non-embedded fonts take a predefined Unicode CMap, checked in the order Japan1, GB1,
        /// CNS1, Korea1. CurrentOrdering is reduced to the chosen flag so the CIDSystemInfo and
        /// widths below agree, e.g. Japan1|GB1 gives /UniJIS-UCS2-H and Japan1. Embedded fonts got
        /// their encoding in SetFontData.
        /// </summary>
        public override void Commit() {
            // Only the parameterless constructor leaves m_UseChars null; such objects get nothing
            // written.
            if (m_UseChars == null) return;
            Dictionary["Type"] = "/Font";
            Dictionary["Subtype"] = m_StandardFont ? "/TrueType" : "/Type0";
            Dictionary["Name"] = "/" + m_Name;
            Dictionary["BaseFont"] = "/" + fontReader.PostScriptName;
            if (m_Embed == false) {
                if ((CurrentOrdering & OrderingType.Japan1) != 0) {
                    Dictionary["Encoding"] = "/UniJIS-UCS2-H";
                    CurrentOrdering = OrderingType.Japan1;
                } else if ((CurrentOrdering & OrderingType.GB1) != 0) {
                    Dictionary["Encoding"] = "/UniGB-UCS2-H";
                    CurrentOrdering = OrderingType.GB1;
                } else if ((CurrentOrdering & OrderingType.CNS1) != 0) {
                    Dictionary["Encoding"] = "/UniCNS-UCS2-H";
                    CurrentOrdering = OrderingType.CNS1;
                } else if ((CurrentOrdering & OrderingType.Korea1) != 0) {
                    Dictionary["Encoding"] = "/UniKS-UCS2-H";
                    CurrentOrdering = OrderingType.Korea1;
                } else {
                    Dictionary["Encoding"] = "/WinAnsiEncoding";
                }
            }

            //Set Font
            if (m_StandardFont) {
                // from and to start inverted so the first byte sets both. FirstChar and LastChar
                // then span the lowest to highest code used, and Widths has one entry per code in
                // between, e.g. 'A' (65) and 'C' (67) give 65, 67 and three widths including 'B'.
                char from = (char)0xFFFF;
                char to = (char)0x0000;
                string str = "";
                foreach (char key in m_UseChars.Keys) {
                    str += key;
                }

                // ASCII encoding turns any non-ASCII char into '?' (63). EncodeText only makes a
                // font standard after a char round-trips through ASCII.
                foreach (var c in Encoding.ASCII.GetBytes(str)) {
                    if (c < from) from = (char)c;
                    if (c > to) to = (char)c;
                }
                Dictionary["FirstChar"] = (int)from;
                Dictionary["LastChar"] = (int)to;
                object[] array = new object[to - from + 1];
                var glyf = fontReader.Hmtx;
                var ch2gl = fontReader.Cmap;
                var upEm = fontReader.Head.UnitsPerEm;
                // Codes whose glyph has no advance width (-1) get the font's maximum advance
                // width, scaled to 1000 units per em.
                var defW = fontReader.Hhea.AdvanceWidthMax * 1000 / fontReader.Head.UnitsPerEm;
                int j = 0;
                for (var i = from; i <= to; i++) {
                    var w = glyf.GetAdvanceWidth(ch2gl.GetGlyph(Encoding.ASCII.GetString(new byte[] { (byte)i })[0]));
                    if (w == -1) { w = defW; } else { w = w * 1000 / upEm; };
                    array[j++] = w;
                }
                Dictionary["Widths"] = array;
                return;
            }

            // The CIDSystemInfo Ordering is "Identity" when embedded, otherwise the name of the
            // single flag chosen above.
            if (m_Embed) {
                m_CIDFontType2.SetOrdering("Identity");
            } else {
                m_CIDFontType2.SetOrdering(CurrentOrdering.ToString());
            }

            //check use chars
            Hashtable useIndexs = new Hashtable();
            // Walks a copy of the keys because entries are removed inside the loop. When a char's
            // code (upper 16 bits) was already recorded for another char, that earlier char is
            // removed from m_UseChars.
            foreach (char c in new ArrayList(m_UseChars.Keys)) {
                int index = (int)((uint)m_UseChars[c] >> 16);
                object useChar = useIndexs[index];
                if (useChar != null) {
                    m_UseChars.Remove(useChar);
                } else {
                    useIndexs.Add(index, c);
                }
            }

            // Sorting by char gives ToUnicode and the widths a fixed order. glyphIdxs holds the
            // code written in the text (upper half), not the glyph number.
            ArrayList keys = new ArrayList(m_UseChars.Keys);
            keys.Sort();
            char[] useChars = (char[])keys.ToArray(typeof(char));
            int[] glyphIdxs = new int[useChars.Length];
            int i2 = 0;
            foreach (char c in useChars) {
                glyphIdxs[i2++] = (int)((uint)m_UseChars[c] >> 16);
            }
            if (m_Embed) {
                // Only embedded fonts need the ToUnicode map; predefined UCS2 CMaps already tie
                // codes to Unicode.
                m_ToUnicode.Commit(useChars, glyphIdxs);
            }
            // WriteWidths also commits the font descriptor, which for embedded fonts hands the
            // chars to the font file stream.
            m_CIDFontType2.WriteWidths(useChars, glyphIdxs, CurrentOrdering);
        }

        /// <summary>
        /// Font name of this font object
        /// </summary>
        public string Name {
            get { return m_Name; }
        }

        /// <summary>
        /// Font name of this font object
        /// </summary>
        public string FontName {
            get { return m_FontName; }
        }

        /// <summary>
        /// Ascender which is the distance from the baseline of the text to the top of the text without diacritical marks or descending portions.
        /// </summary>
        public int BaseLine {
            get { return m_BaseLine; }
        }

        /// <summary>
        /// Descender which is the distance from the baseline of the text to the bottom of the descending portions of the text.
        /// </summary>
        public int Descent {
            get { return m_Descent; }
        }

        /// <summary>
        /// EncodeText reads other font objects' readers through this accessor for code pages and
        /// metrics.
        /// </summary>
        internal FontCmapReader FontReader {
            get { return fontReader; }
        }

        /// <summary>
        /// Is using standard font
        /// </summary>
        public bool IsStandardFont {
            get { return m_StandardFont; }
        }

        /// <summary>
        /// Is using embed font
        /// </summary>
        public bool Embed {
            get { return m_Embed; }
        }

        /// <summary>
        /// Return glyph index 
        /// </summary>
        public int GetGlyphIndex(char c, out int gidx) {
            gidx = -1;
            int index = -1;
            // On first use the CID font is asked and the result packed into one value. For
            // example, code 5 with glyph 0x123 is stored as 0x00050123; later calls unpack it with
            // >> 16 and & 0xFFFF.
            object obj = m_UseChars[c];
            if (obj == null) {
                index = m_CIDFontType2.GetGlyphIndex(c, out gidx);
                if (index != -1)
                {
                    // A -1 result is not cached, so a char this font lacks is looked up again on
                    // every call.
                    m_UseChars.Add(c, ((uint)(index << 16 | gidx)));
                }
            } else {
                index = (int)((uint)obj >> 16);
                gidx = (int)(uint)obj & 0xFFFF;
            }
            return index;
        }

        /// <summary>
        /// Guards the lazy build of the static linkFonts table, which all instances share.
        /// </summary>
        static object locker = new object();
        /// <summary>
        /// Maps a face name to a string array: that face first, then its linked faces.
        /// </summary>
        private static Hashtable linkFonts;

        /// <summary>
        /// Returns false for a null or empty array.
        /// </summary>
        static bool ArrayContain(int[] array, int i) {
            if (array == null || array.Length == 0)
                return false;
            for (int j = 0; j < array.Length; j++) {
                if (array[j] == i)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Convert text to pdf font string
        /// </summary>
        internal string BuildTextOperators(string text, ResourcesObject res) {
            // For non-empty text this returns e.g. "/F3 1 Tf (a\(b\)) Tj ". For null or empty text
            // it returns an empty string.
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrEmpty(text)) {
                sb.Append("/" + Name + " 1 Tf (");
                // Backslashes are escaped first, so the backslashes added for parentheses are not
                // doubled.
                sb.Append(text.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)"));
            }

            if (sb.Length > 0) {
                sb.Append(") Tj ");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Convert text to pdf font string
        /// </summary>
        internal string EncodeText(string text, ResourcesObject res, out int strLen) {
            // strLen sums each written char's advance in thousandths of the font size, e.g. 1229
            // at 2048 units per em adds 600.
            strLen = 0;
            StringBuilder sb = new StringBuilder();
            FontObject oldFont = null;
            FontObject useFont = null;

            // A copy of the fallback list, because embedded variants are inserted into it during
            // the loop while the cached array stays as it is.
            ArrayList al = new ArrayList();
            al.AddRange(GetLinkFonts(res.ResourceManager));
            foreach (char c in text.ToCharArray()) {
                // Control chars below 32 are neither written nor measured.
                if (c < 32) continue;

                useFont = (FontObject)m_UseFonts[c];
                int index2 = -1;
                int index = -1;
                index = useFont == null ? -1 : useFont.GetGlyphIndex(c, out index2);

                // Tries fallback fonts in list order. Each is loaded lazily, and embedded if this
                // font is embedded.
                if (index == -1) {
                    for (int i = 0; i < al.Count; i++) {
                        FontObject font = (FontObject)al[i];
                        font.LoadFontData(m_Embed);
                        index = font.GetGlyphIndex(c, out index2);
                        if (index == -1) { continue; }
                        // An embedded fallback that has the glyph is accepted at once; no encoding
                        // check is needed because codes go out through Identity-H.
                        if (font.m_Embed) {
                            font.SetFontData();
                            m_UseFonts.Add(c, font);
                            useFont = font;
                            break;
                        } else {
                            //Check Font Encording by OS
                            OrderingType ordering = 0;
                            // For a non-embedded font, the loop below looks for a predefined CMap
                            // that can encode c, using the code pages the font itself lists.
                            bool seccsess_charcode = false;
                            bool isCJK = false;
                            // For cp 932/936/949/950 the char is encoded with that code page, and
                            // for 1252 with ASCII. A lone '?' that is not c itself means the page
                            // cannot hold it. When the matched ordering maps c to CID 0, the
                            // ordering is reset, the cached char removed from the font, and the
                            // next code page tried.
                            foreach (int cp in font.FontReader.CodePages) {
                                if (!seccsess_charcode) {
                                    switch (cp) {
                                        case 932://Japanese Shift JIS
                                        case 936://Simplified Chinese GBK
                                        case 949://Korean Wansung
                                        case 950://Traditional Chinese Big5
                                        case 1252://Latin1
                                            Encoding enc = null;
                                            if (cp == 1252) {
                                                enc = Encoding.ASCII;
                                            } else {
                                                try {
                                                    // A code page the runtime cannot provide throws here
                                                    // and is skipped.
                                                    enc = Encoding.GetEncoding(cp);
                                                } catch { continue; }
                                            }
                                            //Check Code Page
                                            byte[] b = enc.GetBytes(new char[] { c });
                                            if (b.Length == 1 && b[0] == '?' && b[0] != c) break;
                                            switch (cp) {
                                                case 932://Japanese Shift JIS
                                                    ordering = OrderingType.Japan1;
                                                    break;
                                                case 936://Simplified Chinese GBK
                                                    ordering = OrderingType.GB1;
                                                    break;
                                                case 949://Korean Wansung
                                                    ordering = OrderingType.Korea1;
                                                    break;
                                                case 950://Traditional Chinese Big5
                                                    ordering = OrderingType.CNS1;
                                                    break;
                                                case 1252://Latin1
                                                    // On the 1252 path the char must round-trip through
                                                    // ASCII, otherwise the next code page is tried.
                                                    if (Encoding.ASCII.GetString(b)[0] != c) continue;
                                                    ordering = OrderingType.Ascii; break;
                                            }
                                            if (ordering != 0) {
                                                var mappedChar = AdobeCmap.GetCidForCode(c, ordering);
                                                if (mappedChar == 0) {
                                                    ordering = 0;
                                                    font.m_UseChars.Remove(c);
                                                    continue;
                                                }
                                            }
                                            // The first success stops further encoding checks, but
                                            // the loop keeps going so isCJK still sees every code
                                            // page.
                                            seccsess_charcode = true;
                                            break;
                                    }
                                }
                                // isCJK becomes true if the font lists any of the four CJK code
                                // pages, whether or not encoding succeeded.
                                switch (cp) {
                                    case 932://Japanese Shift JIS
                                    case 936://Simplified Chinese GBK
                                    case 949://Korean Wansung
                                    case 950://Traditional Chinese Big5
                                        //Confirmed font encording by intended CJK
                                        isCJK = true;
                                        break;
                                }
                            }
                            // A CJK font that matched c only as ASCII gets its ordering
                            // re-detected from Unicode. Then each CJK flag whose code page the
                            // font lacks is cleared; e.g. Japan1|GB1 on a font listing 932 but not
                            // 936 keeps only Japan1.
                            if (isCJK && ordering == OrderingType.Ascii) {
                                //Chack Font Encording by Unicode
                                if ((ordering = AdobeCmap.DetectOrderingType(c, true)) == 0) seccsess_charcode = false;
                                if (seccsess_charcode) {
                                    if ((ordering & OrderingType.Japan1) == OrderingType.Japan1) {
                                        if (!ArrayContain(font.FontReader.CodePages, 932)) {
                                            ordering &= ~OrderingType.Japan1;
                                        }
                                    }
                                    if ((ordering & OrderingType.GB1) == OrderingType.GB1) {
                                        if (!ArrayContain(font.FontReader.CodePages, 936)) {
                                            ordering &= ~OrderingType.GB1;
                                        }
                                    }
                                    if ((ordering & OrderingType.Korea1) == OrderingType.Korea1) {
                                        if (!ArrayContain(font.FontReader.CodePages, 949)) {
                                            ordering &= ~OrderingType.Korea1;
                                        }
                                    }
                                    if ((ordering & OrderingType.CNS1) == OrderingType.CNS1) {
                                        if (!ArrayContain(font.FontReader.CodePages, 950)) {
                                            ordering &= ~OrderingType.CNS1;
                                        }
                                    }
                                }
                            }

                            // No usable CMap: an embedded copy of the same font is tried instead,
                            // unless one is already in the list.
                            if (!seccsess_charcode) {
                                int j = 0;
                                for (; j < al.Count; j++) {
                                    if (((FontObject)al[j]).FontName == font.FontName && ((FontObject)al[j]).Embed == true)
                                        break;
                                }
                                // An embedded copy already in the list gets its own turn in the
                                // loop, so this font is skipped.
                                if (j < al.Count) continue;
                                font = res.ResourceManager.GetOrCreateFont(font.FontName, true, this);
                                // Inserted right after the current font. If it lacks the glyph,
                                // the loop moves on and reaches it next, and LoadFontData and
                                // SetFontData do nothing the second time.
                                al.Insert(i + 1, font);
                                font.LoadFontData(true);
                                font.SetFontData();
                                index = font.GetGlyphIndex(c, out index2);
                                if (index == -1) continue;
                                m_UseFonts.Add(c, font);
                                useFont = font;
                                break;
                            } else {
                                // Encoding worked but gave no ordering on a font without one: the
                                // ordering is detected from Unicode, CJK flags are dropped for
                                // non-CJK fonts, and an empty result rejects the font for this
                                // char.
                                if (font.CurrentOrdering == 0 && ordering == 0) {
                                    ordering = AdobeCmap.DetectOrderingType(c, true);
                                    if (!isCJK) ordering &= ~(OrderingType.Japan1 | OrderingType.GB1 | OrderingType.Korea1 | OrderingType.CNS1);
                                    if (ordering == 0) {
                                        font.m_UseChars.Remove(c);
                                        continue;
                                    }
                                }

                                // The first accepted char decides a non-embedded font's ordering.
                                // Later chars on that font skip these checks and are accepted with
                                // the ordering already set.
                                if (font.CurrentOrdering == 0) {
                                    //Replace Substitute Font
                                    if ((ordering & OrderingType.Mask_Substitute) != 0) {
                                        // Orderings in the substitute mask reject this font for
                                        // the char.
                                        font.m_UseChars.Remove(c);
                                        continue;
                                    }

                                    //Replace Ascii CMap to Standard Font
                                    if ((ordering & OrderingType.Ascii) != 0 && !isCJK) {
                                        // An ASCII char on a non-CJK font makes it a simple
                                        // TrueType standard font with the Ascii ordering alone.
                                        font.m_StandardFont = true;
                                        ordering = OrderingType.Ascii;
                                    }
                                    font.CurrentOrdering = ordering;
                                }
                                font.SetFontData();
                                m_UseFonts.Add(c, font);
                                useFont = font;
                                break;
                            }
                        }
                    }
                }

                // No fallback had the glyph: a face is chosen from the char's Unicode ordering and
                // used embedded, with its ordering set directly.
                if (index == -1) {
                    OrderingType ordering = AdobeCmap.DetectOrderingType(c, false);
                    string fn = AdobeCmap.GetFontName(ordering);
                    if (fn != null) {
                        int i = 0;
                        for (; i < al.Count; i++) {
                            if (((FontObject)al[i]).FontName == fn && ((FontObject)al[i]).Embed == true)
                                break;
                        }
                        // Here continue moves to the next char: an embedded font of that name is
                        // already in the list, so the char is dropped and not written.
                        if (i < al.Count) continue;
                        FontObject font2 = res.ResourceManager.GetOrCreateFont(fn, true, this);
                        font2.CurrentOrdering = ordering;
                        // Added at the end of this call's list copy only; the cached fallback
                        // array is unchanged.
                        al.Add(font2);
                        font2.LoadFontData(true);
                        font2.SetFontData();
                        index = font2.GetGlyphIndex(c, out index2);
                        if (index != -1) {
                            m_UseFonts.Add(c, font2);
                            useFont = font2;
                        }
                    }
                }

                // On a font change the previous string is closed with ")Tj " or ">Tj " and a new
                // one opened with Tf. Standard fonts use literal strings in parentheses, the
                // others hex strings in angle brackets.
                if (index != -1) {
                    if (oldFont != useFont) {
                        res.RegisterFont(useFont);
                        if (oldFont != null) {
                            sb.Append((oldFont.IsStandardFont ? ")" : ">") + "Tj ");
                        }
                        sb.Append("/" + useFont.Name + " 1 Tf " + (useFont.IsStandardFont ? "(" : "<"));
                        oldFont = useFont;
                    }
                    var glyf = useFont.FontReader.Hmtx;
                    var defW = useFont.FontReader.Hhea.AdvanceWidthMax;
                    var upEm = useFont.FontReader.Head.UnitsPerEm;
                    var w = glyf.GetAdvanceWidth(index2);
                    // A glyph with no advance width (negative) uses the font's maximum advance
                    // width, unscaled, before the scaling below.
                    if (w < 0) w = defW;

                    w = w * 1000 / upEm;
                    strLen += w;
                    // Standard fonts write the char escaped. Embedded fonts write the code from
                    // GetGlyphIndex as four hex digits, matching Identity-H and ToUnicode. Other
                    // CID fonts write the char's UTF-16 value, e.g. U+3042 as "3042", for the UCS2
                    // CMap to map.
                    if (useFont.IsStandardFont) {
                        if (c == '\\' || c == '(' || c == ')')
                            sb.Append('\\');
                        sb.Append(c);
                    } else if (useFont.m_Embed) {
                        sb.Append((index).ToString("X4"));

                    } else {
                        sb.Append(((int)c).ToString("X4"));
                    }
                }
            }

            // oldFont is set whenever anything was appended, since output only starts after a font
            // is chosen.
            if (sb.Length > 0) {
                sb.Append((oldFont.IsStandardFont ? ")" : ">") + "Tj ");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Built once. The registry-linked faces are fetched with this font's embed flag. Then this
        /// font's ":LINK" variant and the "SystemDefault:LINK" font are added, both embedded, when
        /// a linked font file exists for them.
        /// </summary>
        FontObject[] GetLinkFonts(ResourceManager res) {
            if (fonts == null) {
                ArrayList al = new ArrayList();

                foreach (string name in FontList(m_FontName)) {
                    string fn = name;
                    al.Add(res.GetFont(fn, m_Embed));
                }
                if (FontCmapReader.GetLinkedFontFile(m_FontName + ":LINK") != null) {
                    al.Add(res.GetOrCreateFont(m_FontName + ":LINK", true, this));
                }
                if (FontCmapReader.GetLinkedFontFile("SystemDefault:LINK") != null) {
                    al.Add(res.GetFont("SystemDefault:LINK", true));
                }

                fonts = (FontObject[])al.ToArray(typeof(FontObject));
            }
            return fonts;
        }

        /// <summary>
        /// Returns the name plus its linked faces from the SystemLink table, which is built on
        /// first use under the lock.
        /// </summary>
        static string[] FontList(string name) {
            var result = new List<string>();
            lock (locker) {
                if (linkFonts == null) {
                    linkFonts = new Hashtable();
                    // Each value name in this key is a face; its value lists entries of the form
                    // "file,face" or just "file".
                    Microsoft.Win32.RegistryKey fontLink = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\FontLink\\SystemLink");
                    if (fontLink != null) {
                        Hashtable fontFile = new Hashtable();
                        foreach (string rs in fontLink.GetValueNames()) {
                            string[] vblist = null;
                            try {
                                // Values that are not string arrays fail the cast and are skipped.
                                vblist = (string[])fontLink.GetValue(rs);
                            } catch (System.Exception) { }

                            if (vblist != null) {
                                var list = new List<string>();
                                System.Drawing.Font font = null;
                                // Every list starts seeded with "Microsoft Sans Serif".
                                list.Add("Microsoft Sans Serif");
                                foreach (string fl in vblist) {
                                    string[] wk = fl.Split(new char[] { ',' });
                                    if (wk.Length == 2) {
                                        // Face names are normalized through
                                        // System.Drawing.Font.Name and inserted in sorted position
                                        // when absent.
                                        using (font = new System.Drawing.Font(wk[1], 10)) {
                                            var en = font.Name;
                                            int i = list.BinarySearch(font.Name);
                                            if (i < 0) {
                                                i = ~i;
                                                list.Insert(i, en);
                                            }
                                        }
                                    } else if (wk[0].ToLower().IndexOf(".ttf") != -1) {
                                        //取得したファイルから第2フォント名を取得
                                        FontCmapReader fr2 = null;
                                        // For a bare ".ttf" entry the family name is read from the
                                        // file, cached per file in fontFile, and appended when
                                        // absent. A file that fails to load is skipped, and the
                                        // reader is disposed in finally.
                                        try {
                                            string n = (string)fontFile[wk[0]];
                                            if (n == null) {
                                                fr2 = new FontCmapReader(wk[0], null);
                                                fr2.Load();
                                                using (font = new System.Drawing.Font(fr2.DrawingFamilyName, 10)) {
                                                    n = font.Name;
                                                    fontFile.Add(wk[0], n);
                                                }
                                            }
                                            int i = list.BinarySearch(n);
                                            if (i < 0) {
                                                i = ~i;
                                                list.Add(n);
                                            }
                                        } catch { continue; } finally { if (fr2 != null) fr2.Dispose(); }
                                    }
                                }


                                //第1フォント名を追加
                                using (font = new System.Drawing.Font(rs, 10)) {
                                    var n = font.Name;

                                    // The key face goes first. If two registry names normalize to
                                    // the same face, the first one's list is kept.
                                    list.Insert(0, n);
                                    if (!linkFonts.Contains(n)) {
                                        linkFonts.Add(n, list.ToArray());
                                    }
                                }
                            }
                        }
                    }
                }

                // For a known face, the list's distinct names are returned in order, with
                // duplicates dropped.
                String[] fonts = (String[])linkFonts[name];
                if (fonts != null) {
                    Hashtable h = new Hashtable();
                    foreach (string fn in fonts) {
                        if (!h.Contains(fn)) {
                            h.Add(fn, fn);
                            result.Add(fn);
                        }
                    }
                } else {
                    // An unknown face returns itself, followed by the "MS UI Gothic" list when the
                    // table has one.
                    result.Add(name);
                    if (linkFonts.ContainsKey("MS UI Gothic")) {
                        result.AddRange((string[])linkFonts["MS UI Gothic"]);
                    }

                }
            }
            return result.ToArray();
        }


        /// <summary>
        /// Represents a ToUnicode object.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public class ToUnicodeObject : StreamObject
        {
            internal FontCmapReader m_FontReader;
            protected string m_FontName;
            protected char[] m_useChars;
            protected int[] m_glyphIdxs;

            internal ToUnicodeObject() {
            }

            internal ToUnicodeObject(FontCmapReader fontReader, string fontName) {
                m_FontReader = fontReader;
                m_FontName = fontName;
                Dictionary = new DictionaryObject();
                // Length starts as a placeholder of 0.
                Dictionary["Length"] = 0;
            }

            public override string ToString() {
                return base.ToString() + "(ToUnicode)";
            }

            /// <summary>
            /// Stores the sorted chars and their codes from FontObject.Commit; until this is
            /// called, GetStream falls back to the base stream.
            /// </summary>
            internal void Commit(char[] useChars, int[] glyphIdxs) {
                m_useChars = useChars;
                m_glyphIdxs = glyphIdxs;
            }

            byte[] m_Data;

            /// <summary>
            /// The CMap maps each character code written in the text (the index from
            /// GetGlyphIndex) back to its Unicode character.
            /// </summary>
            public override byte[] GetStream() {
                if (m_useChars == null) return base.GetStream();
                // Built once and cached, so a later Commit does not change the bytes already
                // produced.
                if (m_Data == null) {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("/CIDInit /ProcSet findresource begin\n12 dict begin\nbegincmap\n");
                    sb.Append("/CIDSystemInfo << /Registry (Adobe) /Ordering (UCS) /Supplement 0 >> def\n");
                    sb.Append("/CMapName /Adobe-Identity-UCS def\n/CMapType 2 def\n");
                    sb.Append("1 begincodespacerange\n<0000> <FFFF>\nendcodespacerange\n");
                    // Entries go in bfchar blocks of at most 100, e.g. 250 chars give blocks of
                    // 100, 100 and 50. Each maps a four-hex code to the char's UTF-16 value.
                    for (int i = 0; i < m_useChars.Length; i += 100) {
                        int n = System.Math.Min(100, m_useChars.Length - i);
                        sb.Append(n).Append(" beginbfchar\n");
                        for (int j = i; j < i + n; j++) {
                            sb.Append('<').Append(m_glyphIdxs[j].ToString("X4")).Append("> <")
                                .Append(((int)m_useChars[j]).ToString("X4")).Append(">\n");
                        }
                        sb.Append("endbfchar\n");
                    }
                    sb.Append("endcmap\nCMapName currentdict /CMap defineresource pop\nend\nend\n");
                    m_Data = Encoding.ASCII.GetBytes(sb.ToString());
                }
                return m_Data;
            }

            /// <summary>
            /// The length comes from the same cached bytes GetStream returns.
            /// </summary>
            public override int GetStreamLength() {
                if (m_useChars == null) return base.GetStreamLength();
                return GetStream().Length;
            }
        }

        /// <summary>
        /// Represents a CIDFontType2 object.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public class CIDFontType2Object : PDFObject
        {
            protected FontDescriptorObject m_FontDescriptor;
            internal FontCmapReader fontReader;

            internal CIDFontType2Object() {
            }

            internal CIDFontType2Object(FontCmapReader fontReader, PDFObjectCollection objs, bool embed) {
                this.fontReader = fontReader;
                // The descriptor is the embedding subclass when embed is set. It is added to objs
                // at once, so it is written even if this CID font is never committed.
                m_FontDescriptor = embed ? new FontEmbedDescriptorObject(fontReader, objs) : new FontDescriptorObject(fontReader);
                objs.Add(m_FontDescriptor);
                DictionaryObject cidsysinfo = new DictionaryObject();
                cidsysinfo["Registry"] = new StringObject("Adobe", Number);
                // "UCS2" is a default; FontObject.Commit replaces it through SetOrdering.
                cidsysinfo["Ordering"] = new StringObject("UCS2", Number);
                cidsysinfo["Supplement"] = 0;
                Dictionary = new DictionaryObject();
                Dictionary["Type"] = "/Font";
                Dictionary["Subtype"] = "/CIDFontType2";
                Dictionary["BaseFont"] = "/" + this.fontReader.PostScriptName;
                Dictionary["CIDSystemInfo"] = cidsysinfo;
                // DW is the maximum advance scaled to 1000 units per em; WriteWidths leaves out
                // every width equal to it.
                Dictionary["DW"] = this.fontReader.Hhea.AdvanceWidthMax * 1000 / this.fontReader.Head.UnitsPerEm;
                Dictionary["FontDescriptor"] = new ReferenceObject(m_FontDescriptor);
            }

            public override string ToString() {
                return base.ToString() + "(CIDFontType2)";
            }

            public void SetOrdering(string ordering) {
                ((DictionaryObject)Dictionary["CIDSystemInfo"])["Ordering"] = new StringObject(ordering, Number);
            }

            /// <summary>
            /// Widths come from each char's own cmap glyph, not from idxs. CJK orderings key
            /// entries by the Adobe CID for the char, others by the code in idxs. The result looks
            /// like "[5[600]7[500]]".
            /// </summary>
            internal void WriteWidths(char[] chars, int[] idxs, OrderingType ordering) {
                int defw = (int)Dictionary["DW"];
                var glyf = fontReader.Hmtx;
                var ch2gl = fontReader.Cmap;
                var upEm = fontReader.Head.UnitsPerEm;
                StringBuilder sb = new StringBuilder();
                sb.Append('[');
                for (int i = 0; i < chars.Length; i++) {
                    var gl = ch2gl.GetGlyph(chars[i]);

                    var w = glyf.GetAdvanceWidth(gl);
                    if (w != -1) {
                        w = w * 1000 / upEm;
                        if (w != defw) {
                            if ((ordering & OrderingType.Mask_CJK) != 0) {
                                sb.AppendFormat("{0}[{1}]", AdobeCmap.GetCidForCode(chars[i], ordering), w);
                            } else {
                                sb.AppendFormat("{0}[{1}]", idxs[i], w);
                            }
                        }
                    }
                }
                sb.Append(']');
                // When every width was missing or equal to DW, the string is just "[]" and no W
                // entry is set.
                if (sb.Length > 2) {
                    Dictionary["W"] = sb.ToString();
                }
                // The descriptor commit happens here, so the font file only learns which chars are
                // used once widths are written.
                m_FontDescriptor.Commit(chars, idxs);
            }

            /// <summary>
            /// Return glyph index 
            /// </summary>
            public int GetGlyphIndex(char c, out int gidx) {
                // The -1 assignment is overwritten by the descriptor call, which always sets gidx.
                gidx = -1;
                return m_FontDescriptor.GetGlyphIndex(c, out gidx);
            }

            /// <summary>
            /// Gets FontDescriptor object
            /// </summary>
            public FontDescriptorObject FontDescriptor {
                get { return m_FontDescriptor; }
            }
        }

        /// <summary>
        /// Represents a FontDescriptor object.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public class FontDescriptorObject : PDFObject
        {
            internal FontCmapReader fontReader;
            internal FontDescriptorObject() {
            }

            /// <summary>
            /// Metrics are scaled to 1000 units per em. CapHeight 500 and StemV 0 are fixed values.
            /// Flags 32 is the PDF Nonsymbolic bit.
            /// </summary>
            internal FontDescriptorObject(FontCmapReader fontReader) {
                this.fontReader = fontReader;
                var upEm = this.fontReader.Head.UnitsPerEm;
                var hr = this.fontReader.Head;
                Dictionary = new DictionaryObject();
                Dictionary["Type"] = "/FontDescriptor";
                Dictionary["FontFamily"] = new StringObject(this.fontReader.FamilyName, Number);
                Dictionary["FontName"] = "/" + this.fontReader.PostScriptName;
                Dictionary["Ascent"] = this.fontReader.Hhea.Ascender * 1000 / upEm;
                Dictionary["CapHeight"] = 500;
                Dictionary["Descent"] = this.fontReader.Hhea.Descender * 1000 / upEm;
                Dictionary["Flags"] = 32;
                // The bounding box comes from the head table's min/max values, each scaled with
                // integer division.
                Dictionary["FontBBox"] = new ArrayObject(new object[] { hr.XMin * 1000 / upEm, hr.YMin * 1000 / upEm, hr.XMax * 1000 / upEm, hr.YMax * 1000 / upEm });
                Dictionary["ItalicAngle"] = 0;
                Dictionary["StemV"] = 0;
            }

            public override string ToString() {
                return base.ToString() + "(FontDescriptor)";
            }

            /// <summary>
            /// commit data
            /// </summary>
            public virtual void Commit(char[] useChars, int[] glyphIdxs) {
            }

            /// <summary>
            /// Return glyph index 
            /// </summary>
            public virtual int GetGlyphIndex(char c, out int gidx) {
                // The public overload never filters private-use chars.
                return GetGlyphIndex(c, false, out gidx);
            }

            /// <summary>
            /// Returns the cmap glyph, or -1 when it is missing or treated as missing; the result
            /// is also passed out in gidx.
            /// </summary>
            protected int GetGlyphIndex(char c, bool chkEudc, out int gidx) {
                gidx = -1;
                // With chkEudc set, private-use chars U+E000 to U+F8FF are reported as missing.
                if (!chkEudc || c < '\uE000' || c > '\uF8FF') {
                    gidx = fontReader.Cmap.GetGlyph(c);
                    if (gidx != -1) {
                        // Chars other than U+0020, U+3000 and U+2000 to U+200A count as missing
                        // when their glyph has no outline data, so a fallback font gets tried. For
                        // example, equal loca offsets 400 and 400 give length 0.
                        if (c != ' ' && c != '\u3000') {
                            if (c < '\u2000' || c > '\u200A') {
                                var loca = fontReader.Loca;
                                if (loca.GetOffset(gidx + 1) - loca.GetOffset(gidx) == 0) {
                                    gidx = -1;
                                }
                            }
                        }
                    }
                }
                return gidx;
            }



        }

        /// <summary>
        /// Represents a FontEmbedDescriptor object.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public class FontEmbedDescriptorObject : FontDescriptorObject
        {
            protected FontFileObject m_FontFile;
            protected Hashtable m_UseChars;  //key=char  value=glyphIndex
            /// <summary>
            /// True below PDF 1.5; then glyphs keep their own numbers instead of new codes.
            /// </summary>
            protected bool m_DontOptimize;


            internal FontEmbedDescriptorObject(FontCmapReader fontReader, PDFObjectCollection objs)
                : base(fontReader) {
                // Flags 4 is the PDF Symbolic bit, replacing the base class's 32.
                m_DontOptimize = objs.VersionNumver < 1.5;
                m_FontFile = new FontFileObject(this.fontReader, m_DontOptimize);
                m_UseChars = new Hashtable();
                objs.Add(m_FontFile);
                Dictionary["Flags"] = 4;
                Dictionary["FontFile2"] = new ReferenceObject(m_FontFile);
            }

            public override void Commit(char[] useChars, int[] glyphIdxs) {
                m_FontFile.Commit(useChars, glyphIdxs);
            }

            /// <summary>
            /// Below PDF 1.5 the glyph number itself is the code. Otherwise codes are handed out in
            /// first-use order, and FontFileObject places the glyphs at those codes.
            /// </summary>
            public override int GetGlyphIndex(char c, out int gidx) {
                gidx = -1;
                if (m_DontOptimize) {
                    return base.GetGlyphIndex(c, out gidx);
                }

                // A char seen before returns its stored code without looking at the cmap again,
                // and gidx stays -1.
                object o = m_UseChars[c];
                if (o == null) {
                    int index = base.GetGlyphIndex(c, false, out gidx);
                    if (index == -1) {
                        return -1;
                    } else {
                        // Codes start at 2 and rise by one per new char: the first char gets 2,
                        // the second 3.
                        o = m_UseChars.Count + 2;
                        m_UseChars.Add(c, o);
                    }
                }
                return (int)o;
            }
        }

        /// <summary>
        /// Represents a FontFile2 object.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public class FontFileObject : StreamObject
        {
            internal FontCmapReader m_FontReader;
            protected char[] m_useChars;
            protected int[] m_glyphIdxs;
            protected bool m_DontOptimize;

            internal FontFileObject() {
            }

            /// <summary>
            /// dontOptimize is passed on to BuildFontFile and decides whether glyphs keep their own
            /// numbers.
            /// </summary>
            internal FontFileObject(FontCmapReader fontReader, bool dontOptimize) {
                m_FontReader = fontReader;
                m_DontOptimize = dontOptimize;
            }

            public override string ToString() {
                return base.ToString() + "(FontFile2)";
            }

            public void Commit(char[] useChars, int[] glyphIdxs) {
                m_useChars = useChars;
                m_glyphIdxs = glyphIdxs;
            }

            byte[] m_Data;

            /// <summary>
            /// The font program holds the glyphs of the used characters: at their own glyph
            /// numbers below PDF 1.5, otherwise at the indexes handed out in order of first use.
            /// </summary>
            public override byte[] GetStream() {
                // Until Commit has run the base stream is returned. After that the font program is
                // built once and cached.
                if (m_useChars == null) return base.GetStream();
                if (m_Data == null) {
                    // Length1 records the byte count of the font program.
                    m_Data = m_FontReader.BuildFontFile(m_useChars, m_glyphIdxs, m_DontOptimize);
                    Dictionary["Length1"] = m_Data.Length;
                }
                return m_Data;
            }

            /// <summary>
            /// Computing the length builds the stream, so Commit has to come before the length is
            /// read.
            /// </summary>
            public override int GetStreamLength() {
                if (m_useChars == null) return base.GetStreamLength();
                return GetStream().Length;
            }
        }
    }
}
