/*
 * Maps Unicode code units to Adobe CIDs for four CJK character collections, and picks a script
 * category and a font family name for a character. Each collection's table is a compact string of
 * run entries, decoded by AdobeCmapBase, whose constructor builds an index by high byte so that
 * lookups start near the right entry. The four tables are created lazily behind one shared lock
 * the first time their properties are read, and both GetCidForCode and DetectOrderingType reach
 * them that way. MakeCMap writes text in the same run encoding from a CID range listing, and
 * TestCode and TestCodePage list installed fonts by what their cmap reports.
 */
using System;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Drawing;
using System.Text;
using FarPoint.PDF;

namespace FarPoint.PDF.Font
{
	/// <summary>
	///	AdobeCmap
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public partial class AdobeCmap
	{
		/// <summary>
		/// Decodes a run-encoded map held as pairs of chars: the first char's high byte counts
		/// unmapped codes before a run, its low byte is the run length minus one, and the second
		/// char is the CID of the run's first code, where 0 marks a filler entry that only advances
		/// the position.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public class AdobeCmapBase
		{
			/// <summary>
			/// Indexed by a code's high byte; column 0 holds the running code before the recorded
			/// entry's skip and column 1 that entry's char index in m_MapData, so a lookup can
			/// resume mid-table with a consistent position.
			/// </summary>
			internal ushort[,] SegmentTable;
			protected string m_MapData;

			internal AdobeCmapBase(string mapData)
			{
				m_MapData = mapData;

				// calc segment table
				this.SegmentTable = new ushort[256, 2];
				// charRange is the next code not yet covered; charRangePrev is the last code of
				// the most recently recorded run, starting at a value whose high byte is 255.
				int charRange = 0;
				int charRangePrev = ushort.MaxValue;
				for (int i=0; i < m_MapData.Length; i+=2)
				{
					// The position before this entry's skip is saved because GetCidForCode adds
					// the skip again itself.
					int charRange2 = charRange;
					int nonMapChars = m_MapData[i] >> 8;
					int hit = m_MapData[i] & 0xFF;

					charRange = charRange + nonMapChars;
					// Keyed by the high byte of the run's last code, so a lookup for a code in
					// that page starts at or before the run that contains it.
					int charRangeWord = (charRange + hit) >> 8;
					// Records only the first entry whose run ends in each new high byte. Rows
					// never written stay (0,0), so lookups for them scan from the start.
					if (charRangeWord != charRangePrev >> 8)
					{
						this.SegmentTable[charRangeWord, 0] = (ushort)charRange2;
						this.SegmentTable[charRangeWord, 1] = (ushort)i;
						charRangePrev = charRange + hit;
					}
					// Moves past the run; for a filler entry this adds hit+1 codes on top of its
					// skip of 0xFF.
					charRange += hit + 1;
				}
			}

			/// <summary>
			/// Walks entries from chr's page, adding each skip and run length to a running code,
			/// and returns hitValue plus chr's offset inside the matching run, or 0 when chr falls
			/// in a gap or past the table. Example: an entry with skip 0x20, hit 0x5E and CID 1
			/// covers 0x20..0x7E, so 0x41 gives 1 + 0x21 = 0x22.
			/// </summary>
			internal int GetCidForCode(ushort chr)
			{
				int cid = 0;
				int charRange = chr >> 8;
				int charRange2 = this.SegmentTable[charRange, 0];
				int i = this.SegmentTable[charRange, 1];

				for (; i < m_MapData.Length; i+=2)
				{
					int nonMapChars = m_MapData[i] >> 8;
					int hit = m_MapData[i] & 0xFF;
					int hitValue = m_MapData[i+1];

					charRange2 += nonMapChars;
					// Entries run in ascending code order, so once chr is below the current run's
					// start it lies in a gap and cannot match later.
					if (chr < charRange2)
						break;		// 見つからない

					// Filler entries with hitValue 0 are passed over, so the codes they span never
					// map.
					if (hitValue != 0 && chr >= charRange2 && chr <= charRange2 + hit)
					{
						// found
						cid = hitValue + (chr - charRange2);
						break;
					}
					charRange2 += hit + 1;
				}
				return cid;
			}
		}

		/// <summary>
		/// Get Cmap for CNS1(Traditional Chinese)
		/// </summary>
		public static AdobeCmapBase CNS1
		{
			get
			{
				// All four properties lock the same syncRoot, so the first read builds the table
				// inside the lock and later reads return that same instance.
				lock(syncRoot)
				{
					if (cns1Instance == null)
						cns1Instance = new AdobeCmapCns1();
					return cns1Instance;
				}
			}
		}

		/// <summary>
		/// Get Cmap for GB1(Simplified Chinese)
		/// </summary>
		public static AdobeCmapBase GB1
		{
			get
			{
				lock(syncRoot)
				{
					if (gb1Instance == null)
						gb1Instance = new AdobeCmapGb1();
					return gb1Instance;
				}
			}
		}

		/// <summary>
		/// Get Cmap for Japan1
		/// </summary>
		public static AdobeCmapBase Japan1
		{
			get
			{
				lock(syncRoot)
				{
					if (japan1Instance == null)
						japan1Instance = new AdobeCmapJapan1();
					return japan1Instance;
				}
			}
		}

		/// <summary>
		/// Get Cmap for Korea1
		/// </summary>
		public static AdobeCmapBase Korea1
		{
			get
			{
				lock(syncRoot)
				{
					if (korea1Instance == null)
						korea1Instance = new AdobeCmapKorea1();
					return korea1Instance;
				}
			}
		}

		/// <summary>
		/// Single lock guarding the lazy creation of all four cmap instances below.
		/// </summary>
		private static object syncRoot = new object();
		private static AdobeCmapBase cns1Instance;
		private static AdobeCmapBase gb1Instance;
		private static AdobeCmapBase japan1Instance;
		private static AdobeCmapBase korea1Instance;

		/// <summary>
		/// Get font name by ordering type
		/// </summary>
		/// <param name="type">ordering type</param>
		/// <returns>font name</returns>
		public static string GetFontName(AdobeCmap.OrderingType type)
		{
			// Types without a case, including the CJK ones and combined flags, leave strFont null,
			// as do Thai and Myanmar.
			string strFont = null;

			// list from http://msdn.microsoft.com/ja-jp/library/system.windows.documents.itextpointer.getfontfamilyfromcharacterposition.aspx
			switch (type)
			{
				case AdobeCmap.OrderingType.Armenian:
					strFont = "Sylfaen";
					break;
				case AdobeCmap.OrderingType.Hebrew:
					strFont = "Gisha";
					break;
				case AdobeCmap.OrderingType.Arabic:
					strFont = "Arabic Typesetting";
					break;
				case AdobeCmap.OrderingType.Devanagari:
					strFont = "Mangal";
					break;
				case AdobeCmap.OrderingType.Bengali:
					strFont = "Vrinda";
					break;
				case AdobeCmap.OrderingType.Gurmukhi:
					strFont = "Raavi";
					break;
				case AdobeCmap.OrderingType.Gujarati:
					strFont = "Shruti";
					break;
				case AdobeCmap.OrderingType.Oriya:
					strFont = "Kalinga";
					break;
				case AdobeCmap.OrderingType.Tamil:
					strFont = "Latha";
					break;
				case AdobeCmap.OrderingType.Telugu:
					strFont = "Gautami";
					break;
				case AdobeCmap.OrderingType.Kannada:
					strFont = "Tunga";
					break;
				case AdobeCmap.OrderingType.Malayalam:
					strFont = "Kartika";
					break;
				case AdobeCmap.OrderingType.Sinhala:
					strFont = "Iskoola Pota";
					break;
				case AdobeCmap.OrderingType.Thai:
					strFont = null;				// "Cordia New", "Cordia UPC", "Angsana New", "Angsana UPC" etc.
                    break;
				case AdobeCmap.OrderingType.Lao:
					strFont = "DokChampa";
					break;
				case AdobeCmap.OrderingType.Tibetan:
					strFont = "Microsoft Himalaya";
					break;
				case AdobeCmap.OrderingType.Myanmar:
					strFont = null;
					break;
				case AdobeCmap.OrderingType.Georgian:
					strFont = "Sylfaen";
					break;
				case AdobeCmap.OrderingType.Ethiopic:
					strFont = "Nyala";
					break;
				case AdobeCmap.OrderingType.Khmer:
					strFont = "DaunPenh";
					break;
				case AdobeCmap.OrderingType.Mongolian:
					strFont = "Mongolian Baiti";
					break;
				case AdobeCmap.OrderingType.Arabic_Urdu:
					strFont = "Traditional Arabic";
					break;
			}
			// A name is returned only if an installed family has exactly that name; otherwise, and
			// whenever strFont is null, the generic sans-serif family's name is returned.
			if (strFont != null)
			{
				foreach (FontFamily f in FontFamily.Families)
				{
					if (f.Name == strFont)
						return strFont;
				}
			}
			return FontFamily.GenericSansSerif.Name;
		}

		/// <summary>
		/// find CID
		/// </summary>
		/// <param name="chr"></param>
		/// <param name="lang"></param>
		/// <returns></returns>
		internal static int GetCidForCode(ushort chr, AdobeCmap.OrderingType lang)
		{
			// Collections are tried in a fixed order (Ascii, Japan1, CNS1, GB1, Korea1) and the
			// first nonzero CID wins, so with Japan1|GB1 a code present in both gets its Japan1
			// CID. Ascii returns the code itself, so code 0 yields 0 and falls through.
			int cid = 0;
			if (cid == 0 && (lang & OrderingType.Ascii) != 0)
				cid = chr;
			if (cid == 0 && (lang & OrderingType.Japan1) != 0)
				cid = Japan1.GetCidForCode(chr);
			if (cid == 0 && (lang & OrderingType.CNS1) != 0)
				cid = CNS1.GetCidForCode(chr);
			if (cid == 0 && (lang & OrderingType.GB1) != 0)
				cid = GB1.GetCidForCode(chr);
			if (cid == 0 && (lang & OrderingType.Korea1) != 0)
				cid = Korea1.GetCidForCode(chr);
			return cid;
		}

		/// <summary>
		/// Get Ordering type from unicode
		/// </summary>
		/// <param name="chr">unicode</param>
		/// <returns>OrderingType</returns>
		internal static AdobeCmap.OrderingType DetectOrderingType(ushort chr, bool asCJKchar)
		{
			// ref http://www.microsoft.com/typography/unicode/cs_45.htm
			// The Unicode Standard, Version 2.0 "Halfspace"
			//8.3 East Asian Scripts
			//Unicode 2.0 is additive with respect to ISO/IEC 10646-1. The scripts added in Unicode 2.0 are as follows. 

			//U+3400..U+4DB5 CJK Ideograph Extension A 
			//U+4E00..U+9FA5 CJK Ideograph 
			//U+D800..U+DBFF, U+DC00..U+DFFF CJK Ideograph Extension B (surrogate) 

			// Armenian
			if (chr >= 0x0530 && chr <= 0x058f)
				return AdobeCmap.OrderingType.Armenian;

			// Hebrew
			if (chr >= 0x0590 && chr <= 0x05ff)
				return AdobeCmap.OrderingType.Hebrew;

			// Arabic
			if (chr >= 0x0600 && chr <= 0x06ff)
				return AdobeCmap.OrderingType.Arabic;

			// Devanagari
			if (chr >= 0x0900 && chr <= 0x097f)
				return AdobeCmap.OrderingType.Devanagari;

			// Bengali
			if (chr >= 0x0980 && chr <= 0x09ff)
				return AdobeCmap.OrderingType.Bengali;

			// Gurmukhi
			if (chr >= 0x0a00 && chr <= 0x0a7f)
				return AdobeCmap.OrderingType.Gurmukhi;

			// Gujarati
			if (chr >= 0x0a80 && chr <= 0x0aff)
				return AdobeCmap.OrderingType.Gujarati;

			// Oriya
			if (chr >= 0x0b00 && chr <= 0x0b7f)
				return AdobeCmap.OrderingType.Oriya;

			// Tamil
			if (chr >= 0x0b80 && chr <= 0x0bff)
				return AdobeCmap.OrderingType.Tamil;

			// Telugu
			if (chr >= 0x0c00 && chr <= 0x0c7f)
				return AdobeCmap.OrderingType.Telugu;

			// Kannada
			if (chr >= 0x0c80 && chr <= 0x0cff)
				return AdobeCmap.OrderingType.Kannada;

			// Malayalam
			if (chr >= 0x0d00 && chr <= 0x0d7f)
				return AdobeCmap.OrderingType.Malayalam;

			// Sinhala
			if (chr >= 0x0d80 && chr <= 0x0dff)
				return AdobeCmap.OrderingType.Sinhala;

			// Thai
			if (chr >= 0x0e00 && chr <= 0x0e7f)
				return AdobeCmap.OrderingType.Thai;

			// Lao
			if (chr >= 0x0e80 && chr <= 0x0eff)
				return AdobeCmap.OrderingType.Lao;

			// Tibetan
			if (chr >= 0x0f00 && chr <= 0x0fff)
				return AdobeCmap.OrderingType.Tibetan;

			// Myanmar
			if (chr >= 0x1000 && chr <= 0x109f)
				return AdobeCmap.OrderingType.Myanmar;

			// Georgian
			if (chr >= 0x10a0 && chr <= 0x10ff)
				return AdobeCmap.OrderingType.Georgian;

			// Ethiopic
			if (chr >= 0x1200 && chr <= 0x137f)
				return AdobeCmap.OrderingType.Ethiopic;

			// Khmer
			if (chr >= 0x1780 && chr <= 0x17ff)
				return AdobeCmap.OrderingType.Khmer;

			// Mongolian
			if (chr >= 0x1800 && chr <= 0x18af)
				return AdobeCmap.OrderingType.Mongolian;

			// Arabic presentation forms are folded into Arabic. Script ranges are tested first, so
			// a code in any listed range never gets CJK or Ascii flags.
			if (chr >= 0xFB50 && chr <= 0xFDFF)
				return AdobeCmap.OrderingType.Arabic;
			if (chr >= 0xFE70 && chr <= 0xFEFF)
				return AdobeCmap.OrderingType.Arabic;

			// CJK
			AdobeCmap.OrderingType type = 0;
			// Each CJK table that maps chr adds its flag, so the result can combine several; this
			// also builds any table not yet loaded.
			if (asCJKchar == true)
			{
				if (Japan1.GetCidForCode(chr) != 0)
					type |= AdobeCmap.OrderingType.Japan1;
				if (CNS1.GetCidForCode(chr) != 0)
					type |= AdobeCmap.OrderingType.CNS1;
				if (GB1.GetCidForCode(chr) != 0)
					type |= AdobeCmap.OrderingType.GB1;
				if (Korea1.GetCidForCode(chr) != 0)
					type |= AdobeCmap.OrderingType.Korea1;
			}

			// Ascii
			//U+0000..U+00FF Basic Latin
			if (chr <= 0xFF)
				type |= AdobeCmap.OrderingType.Ascii;
			// Returns 0 when no range matched, no CJK flag was added and chr is above 0xFF.
			return type;
		}

		// utility prog for creating cmap
		/// <summary>
		/// MakeCMap
		/// </summary>
		/// <param name="flnm"></param>
		/// <param name="outFlnm"></param>
		public static void MakeCMap(string flnm, string outFlnm)
		{
			// lastDst holds the code just after the previous range, so the gap to the next range
			// is srcFrom - lastDst; input ranges must be ascending for that gap to be
			// non-negative.
			int nline = 0;
			int lastDst = 0;
			ushort[] u2c = new ushort[65537];
			StreamReader sr = new StreamReader(flnm);
			// Output is C# string-literal text in which each entry is two \x escapes of exactly
			// four hex digits, so a following escape is never read as part of the one before.
			StreamWriter sw = new StreamWriter(outFlnm);

			while (true)
			{
				// read line
				string srcLine = sr.ReadLine();
				if (srcLine == null)
					break;

				// <8103> <816B> 7840
				Match match = Regex.Match(srcLine, @"\<(.{4})\> \<(.{4})\> ([0-9]+)");
				// Lines that do not match the three-field pattern are ignored.
				if (match.Success)
				{
					// <srcFrom> <srdTo> dstFrom
					int srcFrom = Int32.Parse(match.Groups[1].Value, NumberStyles.HexNumber);
					int srcTo = Int32.Parse(match.Groups[2].Value, NumberStyles.HexNumber);
					int dstFrom = Int32.Parse(match.Groups[3].Value);

					// non-mapping
					int nonMapCount = srcFrom - lastDst;
					// A gap over 0xFF cannot fit in one skip byte, so filler entries with skip
					// 0xFF, hit = skip and CID 0 each consume 0xFF + skip + 1 codes. Example: a
					// gap of 336 gives skip 81, which is reduced to 80, so the entry consumes 255
					// + 81 = 336 and nonMapCount ends at 0.
					for (; nonMapCount > 0xFF; nonMapCount -= 0xFF)
					{
						int skip = nonMapCount - 0xFF;
						if (skip <= 0xFF)
						{
							skip--;
						}
						else
						{
							// A larger remainder takes a full 256 in hit plus 0xFF of skip, 511
							// codes per entry; for example, a gap of 1000 leaves 489 for the next
							// pass.
							skip = 0xFF;
						}
						nonMapCount -= skip + 1;
						sw.Write("\\xFF{0:X2}\\x0000", skip);
						// Every 150 entries the literal is closed and reopened with + on a new
						// line, giving concatenated literals.
						if (++nline % 150 == 0)
						{
							sw.Write("\"+\r\n\"");
						}
					}

					// A range is split into chunks of up to 256 codes because hit holds at most
					// 0xFF, and only the first chunk carries the gap. Example: 0x8140..0x827F
					// (diff 319) yields hit 0xFF at dstFrom, then hit 0x3F at dstFrom + 0x100.
					int diff = srcTo - srcFrom;
					while (diff >= 0)
					{
						sw.Write("\\x{0:X4}\\x{1:X4}", (nonMapCount << 8) | Math.Min(diff, 0xFF), dstFrom);
						if (++nline % 150 == 0)
						{
							sw.Write("\"+\r\n\"");
						}
						diff -= 0x100;
						nonMapCount = 0;
						dstFrom += 0x100;
					}
					lastDst = srcTo + 1;

					while (srcFrom <= srcTo)
					{
						u2c[srcFrom] = (ushort)(dstFrom);
						srcFrom++;
						dstFrom++;
					}
				}
			}
			sr.Close();
			sw.Close();
		}

		/// <summary>
		/// Test the characters
		/// </summary>
		/// <param name="c">char</param>
		/// <returns>font names that supporting the char</returns>
		public static string TestCode(char c)
		{
			// Returns the installed family names, one per line, whose cmap gives a glyph other
			// than -1 for c, or an empty string if none do; fonts whose reader throws
			// ArgumentException are skipped.
			string found = "";
			foreach (FontFamily f in FontFamily.Families)
			{
				try
				{
					using (FontCmapReader reader = new FontCmapReader(f.Name, null))
					{
						reader.Load();
						int cid = reader.Cmap.GetGlyph(c);		// glyph index
						if (cid != -1)
						{
							found += f.Name + "\n";
						}
					}
				}
				catch (ArgumentException)
				{
					// not available fonts
					continue;
				}
			}
			return found;
		}

		/// <summary>
		/// Test
		/// </summary>
		/// <param name="codePage"></param>
		/// <returns></returns>
		public static string TestCodePage(int codePage)
		{
			// Lists installed families whose reader reports codePage among its CodePages, one name
			// per line, stopping at the first match per font; fonts throwing ArgumentException are
			// skipped.
			string found = "";
			foreach (FontFamily f in FontFamily.Families)
			{
				try
				{
					using (FontCmapReader reader = new FontCmapReader(f.Name, null))
					{
						reader.Load();
						foreach (int i in reader.CodePages)
						{
							if (i == codePage)
							{
								found += f.Name + "\n";
								break;
							}
						}
					}
				}
				catch (ArgumentException)
				{
					// not available fonts
					continue;
				}
			}
			return found;
		}

	} // class
} // namespace
