using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace FarPoint.PDF.Font
{
	/// <summary>
	/// Reads a TrueType font: the character to glyph map, the metrics the PDF font dictionaries
	/// need, the code pages the font covers, its names, and the font program that embedding
	/// writes. A font is found by name among the installed font files, or opened by file path.
	/// </summary>
	internal class FontCmapReader : IDisposable
	{
		#region フィールド
		private byte[] m_Data;
		private int m_Face;
		private bool m_Loaded;
		private Dictionary<string, int[]> m_Tables;

		private int[] m_CodePages;
		private CmapTable m_Cmap;
		private HeadTable m_Head;
		private HheaTable m_Hhea;
		private HmtxTable m_Hmtx;
		private LocaTable m_Loca;
		private int m_NumGlyphs;
		private string m_Family;
		private string m_PostScriptName;
		private string m_TypoFamily;

		private static object s_Lock = new object();
		// 小文字のフォント名 → フォントファイル（パス, フェイス番号）
		private static Dictionary<string, FontFace> s_Faces;
		#endregion

		#region コンストラクタ
		/// <summary>
		/// Opens the font of the given name; a name ending in ":LINK" opens the font linked to the
		/// base name, and a path opens that file. Throws ArgumentException when the font is not
		/// available.
		/// </summary>
		internal FontCmapReader(string fontName, FontCmapReader org)
		{
			string path = null;
			int face = 0;
			if (fontName.EndsWith(":LINK", StringComparison.Ordinal))
			{
				path = GetLinkedFontFile(fontName);
			}
			else if (fontName.IndexOfAny(new char[] { '/', '\\' }) != -1 || File.Exists(fontName))
			{
				path = fontName;
			}
			else
			{
				FontFace ff = FindFace(fontName);
				if (ff == null)
				{
					// The system substitutes another family for a name it does not have; that
					// family's file is used, as text measured with the name is measured with it.
					string substitute = null;
					try
					{
						using (System.Drawing.Font f = new System.Drawing.Font(fontName, 10))
						{
							substitute = f.FontFamily.Name;
						}
					}
					catch (ArgumentException)
					{
					}
					if (substitute != null)
					{
						ff = FindFace(substitute);
					}
				}
				if (ff != null)
				{
					path = ff.Path;
					face = ff.Index;
				}
			}
			if (path == null || !File.Exists(path))
			{
				throw new ArgumentException("The font is not available: " + fontName, "fontName");
			}
			m_Data = File.ReadAllBytes(path);
			m_Face = face;
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// Gets the Windows code pages the font covers, from its OS/2 table.
		/// </summary>
		internal int[] CodePages
		{
			get { return m_CodePages; }
		}

		/// <summary>
		/// Gets the character to glyph map.
		/// </summary>
		internal CmapTable Cmap
		{
			get { return m_Cmap; }
		}

		/// <summary>
		/// Gets the font header: units per em and the glyph bounding box.
		/// </summary>
		internal HeadTable Head
		{
			get { return m_Head; }
		}

		/// <summary>
		/// Gets the horizontal header: ascender, descender and the largest advance width.
		/// </summary>
		internal HheaTable Hhea
		{
			get { return m_Hhea; }
		}

		/// <summary>
		/// Gets the advance widths of the glyphs.
		/// </summary>
		internal HmtxTable Hmtx
		{
			get { return m_Hmtx; }
		}

		/// <summary>
		/// Gets the glyph offsets.
		/// </summary>
		internal LocaTable Loca
		{
			get { return m_Loca; }
		}

		/// <summary>
		/// Gets the family name.
		/// </summary>
		internal string FamilyName
		{
			get { return m_Family; }
		}

		/// <summary>
		/// Gets the PostScript name, the BaseFont of the PDF font.
		/// </summary>
		internal string PostScriptName
		{
			get { return m_PostScriptName; }
		}

		/// <summary>
		/// Gets the family name to create a System.Drawing.Font with; the typographic family when
		/// the font names one.
		/// </summary>
		internal string DrawingFamilyName
		{
			get { return m_TypoFamily ?? m_Family; }
		}
		#endregion

		#region メソッド
		/// <summary>
		/// Reads the tables; later calls do nothing.
		/// </summary>
		internal void Load()
		{
			if (m_Loaded)
			{
				return;
			}
			int dir = 0;
			if (Tag(m_Data, 0) == "ttcf")
			{
				int count = (int)U32(m_Data, 8);
				if (m_Face >= count)
				{
					throw new ArgumentException("The font collection has no face " + m_Face + ".");
				}
				dir = (int)U32(m_Data, 12 + 4 * m_Face);
			}
			m_Tables = ReadTableDirectory(m_Data, dir);
			if (!m_Tables.ContainsKey("glyf") || !m_Tables.ContainsKey("loca"))
			{
				throw new ArgumentException("The font has no TrueType outlines.");
			}

			m_Head = new HeadTable(m_Data, Table("head"));
			m_Hhea = new HheaTable(m_Data, Table("hhea"));
			m_NumGlyphs = U16(m_Data, Table("maxp") + 4);
			m_Hmtx = new HmtxTable(m_Data, Table("hmtx"), m_Hhea.NumberOfHMetrics, m_NumGlyphs);
			m_Loca = new LocaTable(m_Data, Table("loca"), m_Head.IndexToLocFormat, m_NumGlyphs);
			m_Cmap = new CmapTable(m_Data, Table("cmap"));
			m_CodePages = ReadCodePages();
			ReadNames();
			m_Loaded = true;
		}

		/// <summary>
		/// Gets the file of the font linked to a name of the form "Face:LINK" or
		/// "SystemDefault:LINK" (the end-user-defined character font set for the face, or for the
		/// system), or null when none is set.
		/// </summary>
		internal static string GetLinkedFontFile(string name)
		{
			int i = name.LastIndexOf(':');
			string face = i < 0 ? name : name.Substring(0, i);
			string valueName = face == "SystemDefault" ? "SystemDefaultEUDCFont" : face;
			try
			{
				using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(
					"EUDC\\" + CultureInfo.CurrentCulture.TextInfo.ANSICodePage.ToString(CultureInfo.InvariantCulture)))
				{
					string file = key == null ? null : key.GetValue(valueName) as string;
					if (string.IsNullOrEmpty(file))
					{
						return null;
					}
					if (!Path.IsPathRooted(file))
					{
						file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), file);
					}
					return File.Exists(file) ? file : null;
				}
			}
			catch (System.Security.SecurityException)
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the font program to embed: a TrueType font holding the outlines of the given
		/// characters. With keepGlyphIds the glyphs keep their numbers (the others are left
		/// empty); otherwise the glyph of chars[i] is placed at number cids[i].
		/// </summary>
		internal byte[] BuildFontFile(char[] chars, int[] cids, bool keepGlyphIds)
		{
			Load();
			int glyf = Table("glyf");
			List<int> newToOld = new List<int>();
			if (keepGlyphIds)
			{
				for (int g = 0; g < m_NumGlyphs; g++)
				{
					newToOld.Add(-1);
				}
				newToOld[0] = 0;
				foreach (char c in chars)
				{
					int g = m_Cmap.GetGlyph(c);
					if (g > 0 && g < m_NumGlyphs)
					{
						newToOld[g] = g;
					}
				}
			}
			else
			{
				newToOld.Add(0);
				for (int i = 0; i < chars.Length; i++)
				{
					int cid = cids[i];
					while (newToOld.Count <= cid)
					{
						newToOld.Add(-1);
					}
					newToOld[cid] = m_Cmap.GetGlyph(chars[i]);
				}
			}

			// Composite glyphs name their parts by glyph number; the parts are added, and with new
			// numbers the references are rewritten.
			Dictionary<int, int> oldToNew = new Dictionary<int, int>();
			for (int n = 0; n < newToOld.Count; n++)
			{
				if (newToOld[n] >= 0 && !oldToNew.ContainsKey(newToOld[n]))
				{
					oldToNew[newToOld[n]] = n;
				}
			}
			for (int n = 0; n < newToOld.Count; n++)
			{
				int old = newToOld[n];
				if (old < 0)
				{
					continue;
				}
				foreach (int part in CompositeParts(glyf, old))
				{
					if (!oldToNew.ContainsKey(part))
					{
						if (keepGlyphIds)
						{
							newToOld[part] = part;
							oldToNew[part] = part;
						}
						else
						{
							oldToNew[part] = newToOld.Count;
							newToOld.Add(part);
						}
					}
				}
			}

			int count = newToOld.Count;
			MemoryStream glyfOut = new MemoryStream();
			byte[] loca = new byte[(count + 1) * 4];
			byte[] hmtx = new byte[count * 4];
			for (int n = 0; n < count; n++)
			{
				PutU32(loca, n * 4, (uint)glyfOut.Length);
				int old = newToOld[n];
				if (old < 0)
				{
					continue;
				}
				int start = m_Loca.GetOffset(old);
				int end = m_Loca.GetOffset(old + 1);
				if (end > start)
				{
					byte[] g = new byte[end - start];
					Array.Copy(m_Data, glyf + start, g, 0, g.Length);
					if (!keepGlyphIds)
					{
						RenumberParts(g, oldToNew);
					}
					glyfOut.Write(g, 0, g.Length);
					while (glyfOut.Length % 4 != 0)
					{
						glyfOut.WriteByte(0);
					}
				}
				PutU16(hmtx, n * 4, (ushort)Math.Max(0, m_Hmtx.GetAdvanceWidth(old)));
				PutU16(hmtx, n * 4 + 2, (ushort)m_Hmtx.LeftSideBearing(old));
			}
			PutU32(loca, count * 4, (uint)glyfOut.Length);

			SortedDictionary<string, byte[]> tables = new SortedDictionary<string, byte[]>(StringComparer.Ordinal);
			tables["glyf"] = glyfOut.ToArray();
			tables["loca"] = loca;
			tables["hmtx"] = hmtx;
			byte[] head = CopyTable("head");
			PutU32(head, 8, 0);
			PutU16(head, 50, 1);
			tables["head"] = head;
			byte[] hhea = CopyTable("hhea");
			PutU16(hhea, 34, (ushort)count);
			tables["hhea"] = hhea;
			byte[] maxp = CopyTable("maxp");
			PutU16(maxp, 4, (ushort)count);
			tables["maxp"] = maxp;
			foreach (string tag in new string[] { "cvt ", "fpgm", "prep", "OS/2", "name" })
			{
				if (m_Tables.ContainsKey(tag))
				{
					tables[tag] = CopyTable(tag);
				}
			}
			if (m_Tables.ContainsKey("post"))
			{
				// Glyph names would no longer match the glyph numbers, so only the header is kept,
				// marked as version 3 (no names).
				byte[] post = new byte[32];
				Array.Copy(m_Data, Table("post"), post, 0, Math.Min(32, m_Tables["post"][1]));
				PutU32(post, 0, 0x00030000);
				tables["post"] = post;
			}
			return BuildSfnt(tables);
		}

		public void Dispose()
		{
			m_Data = null;
			m_Tables = null;
		}
		#endregion

		#region 内部処理
		private int Table(string tag)
		{
			int[] entry;
			if (!m_Tables.TryGetValue(tag, out entry))
			{
				throw new ArgumentException("The font has no " + tag + " table.");
			}
			return entry[0];
		}

		private byte[] CopyTable(string tag)
		{
			int[] entry = m_Tables[tag];
			byte[] b = new byte[entry[1]];
			Array.Copy(m_Data, entry[0], b, 0, entry[1]);
			return b;
		}

		private int[] ReadCodePages()
		{
			int[] entry;
			// Without the code page fields the font is taken to cover Latin 1 only.
			if (!m_Tables.TryGetValue("OS/2", out entry) || U16(m_Data, entry[0]) < 1 || entry[1] < 86)
			{
				return new int[] { 1252 };
			}
			uint range = U32(m_Data, entry[0] + 78);
			int[] bitToCodePage = {
				1252, 1250, 1251, 1253, 1254, 1255, 1256, 1257, 1258, 0, 0, 0, 0, 0, 0, 0,
				874, 932, 936, 949, 950, 1361 };
			List<int> list = new List<int>();
			for (int bit = 0; bit < bitToCodePage.Length; bit++)
			{
				if (bitToCodePage[bit] != 0 && (range & (1u << bit)) != 0)
				{
					list.Add(bitToCodePage[bit]);
				}
			}
			return list.ToArray();
		}

		private void ReadNames()
		{
			Dictionary<int, string> names = ReadNameTable(m_Data, Table("name"));
			names.TryGetValue(1, out m_Family);
			names.TryGetValue(16, out m_TypoFamily);
			string ps;
			names.TryGetValue(6, out ps);
			if (string.IsNullOrEmpty(ps))
			{
				ps = m_Family ?? "Font";
			}
			// A PostScript name has no spaces and no PDF delimiters.
			StringBuilder sb = new StringBuilder();
			foreach (char c in ps)
			{
				if (c > 32 && c < 127 && "()<>[]{}/%#".IndexOf(c) < 0)
				{
					sb.Append(c);
				}
			}
			m_PostScriptName = sb.ToString();
			if (m_Family == null)
			{
				m_Family = m_PostScriptName;
			}
		}

		private IEnumerable<int> CompositeParts(int glyf, int glyph)
		{
			List<int> parts = new List<int>();
			int start = m_Loca.GetOffset(glyph);
			int end = m_Loca.GetOffset(glyph + 1);
			if (end - start < 10 || (short)U16(m_Data, glyf + start) >= 0)
			{
				return parts;
			}
			int p = glyf + start + 10;
			while (true)
			{
				int flags = U16(m_Data, p);
				int part = U16(m_Data, p + 2);
				if (part < m_NumGlyphs)
				{
					parts.Add(part);
					foreach (int sub in CompositeParts(glyf, part))
					{
						parts.Add(sub);
					}
				}
				p += 4 + ComponentArgsLength(flags);
				if ((flags & 0x20) == 0)
				{
					break;
				}
			}
			return parts;
		}

		private static void RenumberParts(byte[] g, Dictionary<int, int> oldToNew)
		{
			if (g.Length < 10 || (short)U16(g, 0) >= 0)
			{
				return;
			}
			int p = 10;
			while (p + 4 <= g.Length)
			{
				int flags = U16(g, p);
				int part = U16(g, p + 2);
				int n;
				if (oldToNew.TryGetValue(part, out n))
				{
					PutU16(g, p + 2, (ushort)n);
				}
				p += 4 + ComponentArgsLength(flags);
				if ((flags & 0x20) == 0)
				{
					break;
				}
			}
		}

		private static int ComponentArgsLength(int flags)
		{
			int len = (flags & 0x1) != 0 ? 4 : 2;
			if ((flags & 0x8) != 0)
			{
				len += 2;
			}
			else if ((flags & 0x40) != 0)
			{
				len += 4;
			}
			else if ((flags & 0x80) != 0)
			{
				len += 8;
			}
			return len;
		}

		private static byte[] BuildSfnt(SortedDictionary<string, byte[]> tables)
		{
			int numTables = tables.Count;
			int entrySelector = 0;
			while ((1 << (entrySelector + 1)) <= numTables)
			{
				entrySelector++;
			}
			int searchRange = (1 << entrySelector) * 16;
			int offset = 12 + 16 * numTables;
			MemoryStream ms = new MemoryStream();
			byte[] header = new byte[offset];
			PutU32(header, 0, 0x00010000);
			PutU16(header, 4, (ushort)numTables);
			PutU16(header, 6, (ushort)searchRange);
			PutU16(header, 8, (ushort)entrySelector);
			PutU16(header, 10, (ushort)(numTables * 16 - searchRange));
			int i = 0;
			int headOffset = 0;
			foreach (KeyValuePair<string, byte[]> t in tables)
			{
				int e = 12 + 16 * i;
				for (int k = 0; k < 4; k++)
				{
					header[e + k] = (byte)t.Key[k];
				}
				PutU32(header, e + 4, Checksum(t.Value));
				PutU32(header, e + 8, (uint)offset);
				PutU32(header, e + 12, (uint)t.Value.Length);
				if (t.Key == "head")
				{
					headOffset = offset;
				}
				offset += (t.Value.Length + 3) & ~3;
				i++;
			}
			ms.Write(header, 0, header.Length);
			foreach (KeyValuePair<string, byte[]> t in tables)
			{
				ms.Write(t.Value, 0, t.Value.Length);
				for (int pad = t.Value.Length; pad % 4 != 0; pad++)
				{
					ms.WriteByte(0);
				}
			}
			byte[] font = ms.ToArray();
			// The whole font sums to 0xB1B0AFBA once the adjustment is stored in head.
			PutU32(font, headOffset + 8, 0xB1B0AFBA - Checksum(font));
			return font;
		}

		private static uint Checksum(byte[] b)
		{
			uint sum = 0;
			for (int i = 0; i < b.Length; i += 4)
			{
				uint v = 0;
				for (int k = 0; k < 4; k++)
				{
					v = (v << 8) | (i + k < b.Length ? b[i + k] : (byte)0);
				}
				sum += v;
			}
			return sum;
		}

		private static Dictionary<string, int[]> ReadTableDirectory(byte[] data, int dir)
		{
			Dictionary<string, int[]> tables = new Dictionary<string, int[]>(StringComparer.Ordinal);
			int num = U16(data, dir + 4);
			for (int i = 0; i < num; i++)
			{
				int e = dir + 12 + 16 * i;
				tables[Tag(data, e)] = new int[] { (int)U32(data, e + 8), (int)U32(data, e + 12) };
			}
			return tables;
		}

		/// <summary>
		/// Reads the names of the font, preferring the Windows English (US) records, then any
		/// Windows Unicode record, then the Macintosh Roman ones.
		/// </summary>
		private static Dictionary<int, string> ReadNameTable(byte[] data, int name)
		{
			Dictionary<int, string> result = new Dictionary<int, string>();
			Dictionary<int, int> rank = new Dictionary<int, int>();
			int count = U16(data, name + 2);
			int strings = name + U16(data, name + 4);
			for (int i = 0; i < count; i++)
			{
				int r = name + 6 + 12 * i;
				int platform = U16(data, r);
				int encoding = U16(data, r + 2);
				int language = U16(data, r + 4);
				int id = U16(data, r + 6);
				int length = U16(data, r + 8);
				int offset = U16(data, r + 10);
				int score;
				string s;
				if (platform == 3 && (encoding == 1 || encoding == 0 || encoding == 10))
				{
					score = language == 0x409 ? 3 : 2;
					s = Encoding.BigEndianUnicode.GetString(data, strings + offset, length);
				}
				else if (platform == 1 && encoding == 0)
				{
					score = 1;
					s = Encoding.ASCII.GetString(data, strings + offset, length);
				}
				else
				{
					continue;
				}
				int old;
				if (!rank.TryGetValue(id, out old) || old < score)
				{
					rank[id] = score;
					result[id] = s;
				}
			}
			return result;
		}

		private static FontFace FindFace(string name)
		{
			lock (s_Lock)
			{
				if (s_Faces == null)
				{
					s_Faces = new Dictionary<string, FontFace>(StringComparer.OrdinalIgnoreCase);
					foreach (string dir in FontDirectories())
					{
						IndexDirectory(dir);
					}
				}
				FontFace face;
				return s_Faces.TryGetValue(name, out face) ? face : null;
			}
		}

		private static IEnumerable<string> FontDirectories()
		{
			List<string> dirs = new List<string>();
			string fonts = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
			if (!string.IsNullOrEmpty(fonts))
			{
				dirs.Add(fonts);
			}
			string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			if (!string.IsNullOrEmpty(local))
			{
				dirs.Add(Path.Combine(local, Path.Combine("Microsoft", Path.Combine("Windows", "Fonts"))));
			}
			string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
			if (!string.IsNullOrEmpty(home))
			{
				dirs.Add(Path.Combine(home, ".fonts"));
				dirs.Add(Path.Combine(home, Path.Combine(".local", Path.Combine("share", "fonts"))));
			}
			dirs.Add("/usr/share/fonts");
			dirs.Add("/usr/local/share/fonts");
			return dirs;
		}

		private static void IndexDirectory(string dir)
		{
			if (!Directory.Exists(dir))
			{
				return;
			}
			string[] files;
			try
			{
				files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
			}
			catch (IOException)
			{
				return;
			}
			catch (UnauthorizedAccessException)
			{
				return;
			}
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				string ext = Path.GetExtension(file).ToLowerInvariant();
				if (ext != ".ttf" && ext != ".ttc" && ext != ".otf")
				{
					continue;
				}
				try
				{
					IndexFile(file);
				}
				catch (System.Exception)
				{
					// A damaged or unreadable font file is left out of the index.
				}
			}
		}

		private static void IndexFile(string file)
		{
			byte[] data = File.ReadAllBytes(file);
			int faces = 1;
			bool collection = Tag(data, 0) == "ttcf";
			if (collection)
			{
				faces = (int)U32(data, 8);
			}
			for (int i = 0; i < faces; i++)
			{
				int dir = collection ? (int)U32(data, 12 + 4 * i) : 0;
				Dictionary<string, int[]> tables = ReadTableDirectory(data, dir);
				if (!tables.ContainsKey("glyf") || !tables.ContainsKey("name"))
				{
					continue;
				}
				Dictionary<int, string> names = ReadNameTable(data, tables["name"][0]);
				string family, style, full, ps, typo;
				names.TryGetValue(1, out family);
				names.TryGetValue(2, out style);
				names.TryGetValue(4, out full);
				names.TryGetValue(6, out ps);
				names.TryGetValue(16, out typo);
				// A family name goes to its regular face; the other faces are still found by full
				// or PostScript name.
				bool regular = style == null || style == "Regular" || style == "Book" || style == "Normal" || style == "Roman";
				FontFace face = new FontFace(file, i);
				if (family != null && (regular || !s_Faces.ContainsKey(family)))
				{
					s_Faces[family] = face;
				}
				if (typo != null && regular && !s_Faces.ContainsKey(typo))
				{
					s_Faces[typo] = face;
				}
				foreach (string n in new string[] { full, ps })
				{
					if (n != null && !s_Faces.ContainsKey(n))
					{
						s_Faces[n] = face;
					}
				}
			}
		}

		private static string Tag(byte[] data, int pos)
		{
			return Encoding.ASCII.GetString(data, pos, 4);
		}

		internal static int U16(byte[] data, int pos)
		{
			return (data[pos] << 8) | data[pos + 1];
		}

		internal static uint U32(byte[] data, int pos)
		{
			return (uint)((data[pos] << 24) | (data[pos + 1] << 16) | (data[pos + 2] << 8) | data[pos + 3]);
		}

		private static void PutU16(byte[] data, int pos, ushort v)
		{
			data[pos] = (byte)(v >> 8);
			data[pos + 1] = (byte)v;
		}

		private static void PutU32(byte[] data, int pos, uint v)
		{
			data[pos] = (byte)(v >> 24);
			data[pos + 1] = (byte)(v >> 16);
			data[pos + 2] = (byte)(v >> 8);
			data[pos + 3] = (byte)v;
		}
		#endregion

		#region テーブル
		private class FontFace
		{
			internal readonly string Path;
			internal readonly int Index;

			internal FontFace(string path, int index)
			{
				Path = path;
				Index = index;
			}
		}

		/// <summary>
		/// The font header ('head'): UnitsPerEm is the units per em, XMin to YMax the glyph bounding box
		/// (xMin, yMin, xMax, yMax).
		/// </summary>
		internal class HeadTable
		{
			internal int UnitsPerEm;
			internal int XMin;
			internal int YMin;
			internal int XMax;
			internal int YMax;
			internal int IndexToLocFormat;

			internal HeadTable(byte[] d, int p)
			{
				UnitsPerEm = U16(d, p + 18);
				XMin = (short)U16(d, p + 36);
				YMin = (short)U16(d, p + 38);
				XMax = (short)U16(d, p + 40);
				YMax = (short)U16(d, p + 42);
				IndexToLocFormat = (short)U16(d, p + 50);
			}
		}

		/// <summary>
		/// The horizontal header ('hhea'): Ascender is the ascender, Descender the descender (negative) and
		/// AdvanceWidthMax the largest advance width.
		/// </summary>
		internal class HheaTable
		{
			internal int Ascender;
			internal int Descender;
			internal int AdvanceWidthMax;
			internal int NumberOfHMetrics;

			internal HheaTable(byte[] d, int p)
			{
				Ascender = (short)U16(d, p + 4);
				Descender = (short)U16(d, p + 6);
				AdvanceWidthMax = U16(d, p + 10);
				NumberOfHMetrics = U16(d, p + 34);
			}
		}

		/// <summary>
		/// The horizontal metrics ('hmtx'). Glyphs past the last full entry share its advance.
		/// </summary>
		internal class HmtxTable
		{
			private byte[] m_Data;
			private int m_Pos;
			private int m_Metrics;
			private int m_NumGlyphs;

			internal HmtxTable(byte[] d, int p, int metrics, int numGlyphs)
			{
				m_Data = d;
				m_Pos = p;
				m_Metrics = metrics;
				m_NumGlyphs = numGlyphs;
			}

			/// <summary>
			/// Returns the advance width of a glyph in font units, or -1 for no such glyph.
			/// </summary>
			internal int GetAdvanceWidth(int glyph)
			{
				if (glyph < 0 || glyph >= m_NumGlyphs || m_Metrics == 0)
				{
					return -1;
				}
				return U16(m_Data, m_Pos + 4 * Math.Min(glyph, m_Metrics - 1));
			}

			internal int LeftSideBearing(int glyph)
			{
				if (glyph < m_Metrics)
				{
					return (short)U16(m_Data, m_Pos + 4 * glyph + 2);
				}
				return (short)U16(m_Data, m_Pos + 4 * m_Metrics + 2 * (glyph - m_Metrics));
			}
		}

		/// <summary>
		/// The glyph offsets ('loca') into the glyph data.
		/// </summary>
		internal class LocaTable
		{
			private byte[] m_Data;
			private int m_Pos;
			private bool m_Long;
			private int m_NumGlyphs;

			internal LocaTable(byte[] d, int p, int format, int numGlyphs)
			{
				m_Data = d;
				m_Pos = p;
				m_Long = format != 0;
				m_NumGlyphs = numGlyphs;
			}

			/// <summary>
			/// Returns the offset of a glyph; the offset after the last glyph ends the data.
			/// </summary>
			internal int GetOffset(int glyph)
			{
				glyph = Math.Max(0, Math.Min(glyph, m_NumGlyphs));
				return m_Long ? (int)U32(m_Data, m_Pos + 4 * glyph) : 2 * U16(m_Data, m_Pos + 2 * glyph);
			}
		}

		/// <summary>
		/// The character to glyph map ('cmap'), from the Unicode subtable; a symbol font maps its
		/// characters at U+F000 and up.
		/// </summary>
		internal class CmapTable
		{
			private byte[] m_Data;
			private int m_Sub = -1;
			private bool m_Symbol;

			internal CmapTable(byte[] d, int p)
			{
				m_Data = d;
				int best = 0;
				int count = U16(d, p + 2);
				for (int i = 0; i < count; i++)
				{
					int platform = U16(d, p + 4 + 8 * i);
					int encoding = U16(d, p + 6 + 8 * i);
					int sub = p + (int)U32(d, p + 8 + 8 * i);
					int format = U16(d, sub);
					if (format != 0 && format != 4 && format != 6 && format != 12)
					{
						continue;
					}
					int score;
					if (platform == 3 && encoding == 10) score = 5;
					else if (platform == 3 && encoding == 1) score = 4;
					else if (platform == 0) score = 3;
					else if (platform == 3 && encoding == 0) score = 2;
					else if (platform == 1 && encoding == 0) score = 1;
					else continue;
					if (score > best)
					{
						best = score;
						m_Sub = sub;
						m_Symbol = score == 2;
					}
				}
			}

			/// <summary>
			/// Returns the glyph of a character, or -1 when the font has none.
			/// </summary>
			internal int GetGlyph(char c)
			{
				int g = Lookup(c);
				if (g <= 0 && m_Symbol && c < 0x100)
				{
					g = Lookup(0xF000 | c);
				}
				return g <= 0 ? -1 : g;
			}

			private int Lookup(int c)
			{
				if (m_Sub < 0)
				{
					return 0;
				}
				byte[] d = m_Data;
				int s = m_Sub;
				switch (U16(d, s))
				{
					case 0:
						return c < 256 ? d[s + 6 + c] : 0;
					case 6:
						{
							int first = U16(d, s + 6);
							int n = U16(d, s + 8);
							return c >= first && c < first + n ? U16(d, s + 10 + 2 * (c - first)) : 0;
						}
					case 4:
						{
							int segX2 = U16(d, s + 6);
							int ends = s + 14;
							int starts = ends + segX2 + 2;
							int deltas = starts + segX2;
							int ranges = deltas + segX2;
							for (int i = 0; i < segX2; i += 2)
							{
								if (c > U16(d, ends + i))
								{
									continue;
								}
								int start = U16(d, starts + i);
								if (c < start)
								{
									return 0;
								}
								int delta = U16(d, deltas + i);
								int range = U16(d, ranges + i);
								if (range == 0)
								{
									return (c + delta) & 0xFFFF;
								}
								int gp = ranges + i + range + 2 * (c - start);
								int g = U16(d, gp);
								return g == 0 ? 0 : (g + delta) & 0xFFFF;
							}
							return 0;
						}
					case 12:
						{
							uint n = U32(d, s + 12);
							for (uint i = 0; i < n; i++)
							{
								int gp = s + 16 + (int)(12 * i);
								uint start = U32(d, gp);
								uint end = U32(d, gp + 4);
								if (c >= start && c <= end)
								{
									return (int)(U32(d, gp + 8) + (c - start));
								}
							}
							return 0;
						}
				}
				return 0;
			}
		}
		#endregion
	}
}
