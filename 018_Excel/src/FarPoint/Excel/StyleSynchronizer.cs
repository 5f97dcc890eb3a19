/*
 * Converts between a list of JalneFenXF cell formats and the Open XML stylesheet entity classes,
 * in both directions. On export, ToObject has helpers pool fonts, fills, borders and number
 * formats into deduplicated tables, each with an index array parallel to the input list, then
 * emits one cellXfs entry per format pointing into those tables. On import, ToSpread decodes the
 * stylesheet's tables into arrays indexed by id, merges each cell or named style xf over its
 * parent style xf, and passes each result to the reader. The static DefaultFont is rewritten in
 * both directions, and DefaultFontCharWidth is reset whenever it changes.
 */
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Xml.Serialization;
using CT_NumFmt = FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_NumFmt;
using CT_Color = FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Color;
using CT_FontScheme = FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_FontScheme;
using ItemsChoiceType = FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ItemsChoiceType;

namespace FarPoint.Excel
{
	/// <summary>
	/// Reads/writes styles from/to Excel Open XML file
	/// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
	public class StyleSynchronizer
	{
		/// <summary>
		/// Convert Styles to the entity class of Excel Open XML
		/// </summary>
		/// <param name="cellFormatList">Styles</param>
		/// <returns>Entity class of Excel Open XML</returns>
		public static CT_Stylesheet ToObject(ArrayList cellFormatList)
		{
			// A null or empty list yields null rather than an empty stylesheet, so callers must
			// handle a null result.
			if (cellFormatList == null || cellFormatList.Count == 0)
				return null;

			ArrayList fonts;
			int[] fontIds;
			ArrayList fills;
			int[] fillIds;
			ArrayList borders;
			int[] borderIds;
			ArrayList numFmts;
			int[] numFmtIds;

			CT_Stylesheet stylesheet = new CT_Stylesheet();

			// Each helper returns a table plus an int array parallel to cellFormatList, so
			// fontIds[i] is the position in fonts of the font for format i; the same holds for
			// fills, borders and number formats.
			m_GetFonts(cellFormatList, out fonts, out fontIds);
			m_GetFills(cellFormatList, out fills, out fillIds);
			m_GetBorders(cellFormatList, out borders, out borderIds);
			m_GetNumberFormats(cellFormatList, out numFmts, out numFmtIds);

			//cellXfs
			stylesheet.cellXfs = new CT_CellXfs();
			// There is one xf per input format, in list order, so a format's position in
			// cellFormatList becomes its style index in the written file.
			stylesheet.cellXfs.xf = new CT_Xf[cellFormatList.Count];
			stylesheet.cellXfs.countSpecified = true;
			stylesheet.cellXfs.count = (UInt32)cellFormatList.Count;

			for (int i = 0; i < cellFormatList.Count; i++)
			{
				int index = i;
				JalneFenXF style = (JalneFenXF)cellFormatList[index];

				stylesheet.cellXfs.xf[i] = new CT_Xf();
				CT_CellAlignment ct_ca = new CT_CellAlignment();

				//alignment
				if (style.AlignHorz != 0)
				{
					// The number is cast straight to the enum, so each AlignHorz value maps to the
					// ST_HorizontalAlignment member with the same underlying value; zero leaves
					// the attribute out.
					ct_ca.horizontal = (ST_HorizontalAlignment)style.AlignHorz;
					ct_ca.horizontalSpecified = true;
				}
				// Each optional alignment attribute is written only when it holds a non-default
				// value (non-zero or true), and its Specified flag is set so the serializer emits
				// it.
				if (style.Indent != 0)
				{
					ct_ca.indent = style.Indent;
					ct_ca.indentSpecified = true;
				}
				if (style.JustLast)
				{
					ct_ca.justifyLastLine = style.JustLast;
					ct_ca.justifyLastLineSpecified = true;
				}
				if (style.ReadingOrder != 0)
				{
					ct_ca.readingOrder = style.ReadingOrder;
					ct_ca.readingOrderSpecified = true;
				}
				if (style.ShrinkToFit)
				{
					ct_ca.shrinkToFit = style.ShrinkToFit;
					ct_ca.shrinkToFitSpecified = true;
				}
				if (style.Rotation != 0)
				{
					ct_ca.textRotation = style.Rotation;
					ct_ca.textRotationSpecified = true;
				}
				// Unlike the other attributes, vertical alignment is always written, so an
				// AlignVert of 0 still emits the enum member whose underlying value is 0.
				ct_ca.vertical = (ST_VerticalAlignment)style.AlignVert;
				ct_ca.verticalSpecified = true;
				if (style.Wrap)
				{
					ct_ca.wrapText = style.Wrap;
					ct_ca.wrapTextSpecified = true;
				}
				// applyAlignment is set on every xf, even when ct_ca ends up with no attributes.
				stylesheet.cellXfs.xf[i].alignment = ct_ca;
				stylesheet.cellXfs.xf[i].applyAlignment = true;
				stylesheet.cellXfs.xf[i].applyAlignmentSpecified = true;

				//font
				stylesheet.cellXfs.xf[i].fontId = (uint)fontIds[index];
				// The font, fill and border ids are always written with their apply flags true, so
				// each cell format overrides its parent style in all three groups.
				stylesheet.cellXfs.xf[i].fontIdSpecified = true;
				stylesheet.cellXfs.xf[i].applyFont = true;
				stylesheet.cellXfs.xf[i].applyFontSpecified = true;

				//fill
				stylesheet.cellXfs.xf[i].fillId = (uint)fillIds[index];
				stylesheet.cellXfs.xf[i].fillIdSpecified = true;
				stylesheet.cellXfs.xf[i].applyFill = true;
				stylesheet.cellXfs.xf[i].applyFillSpecified = true;

				//border
				stylesheet.cellXfs.xf[i].borderId = (uint)borderIds[index];
				stylesheet.cellXfs.xf[i].borderIdSpecified = true;
				stylesheet.cellXfs.xf[i].applyBorder = true;
				stylesheet.cellXfs.xf[i].applyBorderSpecified = true;

				//Number format
				stylesheet.cellXfs.xf[i].numFmtId = (UInt32)numFmtIds[index];
				if (stylesheet.cellXfs.xf[i].numFmtId>=0)
				{
					stylesheet.cellXfs.xf[i].numFmtIdSpecified = true;
					// numFmtId is written for every format, but applyNumberFormat is set only when
					// the format carries a Format string.
					if (style.Format != null)
					{
						stylesheet.cellXfs.xf[i].applyNumberFormat = true;
						stylesheet.cellXfs.xf[i].applyNumberFormatSpecified = true;
					}
				}
				//Protect format
				if (!style.Locked)
				{
					// Only unlocked formats get a protection element; locked ones rely on the
					// SpreadsheetML default of locked cells.
					stylesheet.cellXfs.xf[i].applyProtectionSpecified = true;
					stylesheet.cellXfs.xf[i].applyProtection = true;
					stylesheet.cellXfs.xf[i].protection = new CT_CellProtection();
					stylesheet.cellXfs.xf[i].protection.lockedSpecified = true;
					stylesheet.cellXfs.xf[i].protection.locked = style.Locked;
				}
				// Every cell xf points at style xf 0, the single cellStyleXfs entry built below.
				stylesheet.cellXfs.xf[i].xfId = 0;
				stylesheet.cellXfs.xf[i].xfIdSpecified = true;
			}

			//cellStyleXfs
			if (stylesheet.cellXfs != null && stylesheet.cellXfs.xf != null && stylesheet.cellXfs.xf.Length != 0)
			{
				stylesheet.cellStyleXfs = new CT_CellStyleXfs();
				stylesheet.cellStyleXfs.xf = new CT_Xf[1];
				stylesheet.cellStyleXfs.countSpecified = true;
				stylesheet.cellStyleXfs.count = 1;
				// The single style xf is the same CT_Xf object as cellXfs[0], not a copy, so the
				// first format also serves as the base of the Normal style.
				stylesheet.cellStyleXfs.xf[0] = stylesheet.cellXfs.xf[0];
			}

			//cellStyles
			stylesheet.cellStyles = new CT_CellStyles();
			// Only one named style is written, Normal, bound to style xf 0.
			stylesheet.cellStyles.cellStyle = new CT_CellStyle[1];
			stylesheet.cellStyles.countSpecified = true;
			stylesheet.cellStyles.count = 1;
			stylesheet.cellStyles.cellStyle[0] = new CT_CellStyle();
			stylesheet.cellStyles.cellStyle[0].xfId = 0;
			stylesheet.cellStyles.cellStyle[0].name = "Normal";

			//fonts
			stylesheet.fonts = new CT_Fonts();
			// Each table is turned into a typed array in the order its helper built it, which is
			// the order the id arrays refer to.
			stylesheet.fonts.font = (CT_Font[])fonts.ToArray(typeof(CT_Font));
			stylesheet.fonts.countSpecified = true;
			stylesheet.fonts.count = (uint)fonts.Count;

			//fills
			stylesheet.fills = new CT_Fills();
			stylesheet.fills.fill = (CT_Fill[])fills.ToArray(typeof(CT_Fill));
			stylesheet.fills.countSpecified = true;
			stylesheet.fills.count = (uint)fills.Count;

			//borders
			stylesheet.borders = new CT_Borders();
			stylesheet.borders.border = (CT_Border[])borders.ToArray(typeof(CT_Border));
			stylesheet.borders.countSpecified = true;
			stylesheet.borders.count = (uint)borders.Count;

			//numFmts
			stylesheet.numFmts = new CT_NumFmts();
			stylesheet.numFmts.numFmt = (CT_NumFmt[])numFmts.ToArray(typeof(CT_NumFmt));
			stylesheet.numFmts.countSpecified = true;
			stylesheet.numFmts.count = (uint)numFmts.Count;

			// An empty dxfs collection is attached; this method writes no differential formats.
			stylesheet.dxfs = new CT_Dxfs();
			return stylesheet;
		}

		#region Create Entity Class

		/// <summary>
		/// Builds the custom number format table and each format's numFmtId. A non-negative
		/// FormatID is used as given; a negative one reuses the id of an earlier table entry with
		/// the same format string, or else takes the next generated id. An entry is added only when
		/// it carries a non-empty format code. Example: three formats with FormatID -1 and codes
		/// "0.00", "0.00", "#,##0" get ids 1000, 1000 and 1001, and the table gets two entries.
		/// </summary>
		private static void m_GetNumberFormats(ArrayList cellFormats, out ArrayList numFmts, out int[] numFmtIds)
		{
			numFmts = new ArrayList();
			numFmtIds = new int[cellFormats.Count];
			if (cellFormats == null)
				return;
			// Generated ids start at 1000 and go up by one for each format string not already in
			// the table.
			int nId = 1000;
			for (int i = 0; i < cellFormats.Count; i++)
			{
				JalneFenXF xf = (JalneFenXF)cellFormats[i];
				if (xf != null)
				{
					CT_NumFmt numFmt = new CT_NumFmt();
					if (xf.FormatID >= 0)
					{
						numFmt.numFmtId = (uint)xf.FormatID;
						numFmt.formatCode = xf.Format;
						numFmtIds[i] = xf.FormatID;
					}
					else
					{
						bool isFound = false;
						int j;
						for (j = 0; j < numFmts.Count; j++)
						{
							CT_NumFmt item = (CT_NumFmt)numFmts[j];
							// A match needs a non-empty Format, so formats with a null or empty
							// string never match and each takes a fresh id; having no code, they
							// add no table entry.
							if (!string.IsNullOrEmpty(xf.Format) && xf.Format.Equals(item.formatCode))
							{
								isFound = true;
								break;
							}
						}
						if (isFound)
							numFmtIds[i] = (int)((CT_NumFmt)numFmts[j]).numFmtId;
						else
						{
							numFmt.numFmtId = (uint)nId;
							numFmt.formatCode = xf.Format;
							numFmtIds[i] = nId;
							nId++;
						}
					}
					if (!string.IsNullOrEmpty(numFmt.formatCode))
					{
						numFmts.Add(numFmt);
					}
				}
			}
		}

		/// <summary>
		/// Static state shared across every use in the process: DefaultFont is set by both export
		/// and import, DefaultFontCharWidth is reset to -1 each time DefaultFont changes, and
		/// DefaultChartFontName is set during import from a minor-scheme font.
		/// </summary>
		public static Font DefaultFont = null;
		public static int DefaultFontCharWidth = -1;
		public static string DefaultChartFontName = null;

		/// <summary>
		/// Builds a deduplicated font table and each format's index into it. Two formats share an
		/// entry when their Font objects are equal (or both null) and their ForeColor values are
		/// equal; a null Font is written using DefaultFont. Example: A (Arial 10, black), B (null
		/// font, black), C (Arial 10, black) give ids 0, 1, 0, because B's null font does not match
		/// A's stored font.
		/// </summary>
		private static void m_GetFonts(ArrayList cellFormatList, out ArrayList fonts, out int[] fontIds)
		{
			fonts = new ArrayList();
			ArrayList sourceFonts = new ArrayList();
			ArrayList fontColors = new ArrayList();
			fontIds = new int[cellFormatList.Count];

			if (cellFormatList.Count > 0)
			{
				// The first style's font is always font 0. It also becomes the shared DefaultFont
				// (Arial 10 when the style has none, as in the binary writer), and the char width is
				// reset to -1 so it is measured again.
				DefaultFont = ((JalneFenXF)cellFormatList[0]).Font ?? new Font("Arial", 10f);
				// sourceFonts keeps the original, possibly null, Font for later comparisons, while
				// fonts holds the CT_Font that is written.
				fonts.Add(m_GetFont(DefaultFont, ((JalneFenXF)cellFormatList[0]).ForeColor));
				sourceFonts.Add(((JalneFenXF)cellFormatList[0]).Font);
				fontColors.Add(((JalneFenXF)cellFormatList[0]).ForeColor);
				fontIds[0] = (short)(fonts.Count - 1);
				DefaultFontCharWidth = -1;
			}

			// The loop starts at 0 again, so format 0 just matches the entry seeded above; null
			// entries in the list keep id 0.
			for (int i = 0, cnt = cellFormatList.Count; i < cnt; i++)
			{
				JalneFenXF xf = (JalneFenXF)cellFormatList[i];
				bool isFind = false;
				if (xf != null)
				{
					int j;
					for (j = 0; j < fonts.Count; j++)
					{
						// Colors are compared with the System.Drawing Color operator, which also
						// compares name and known-color state, so Color.Black and an equal ARGB
						// value built with FromArgb count as different fonts.
						if (
							((xf.Font == null && sourceFonts[j] == null) || (xf.Font != null && xf.Font.Equals(sourceFonts[j]))) &&
							(xf.ForeColor == (Color)fontColors[j])
							)
						{
							isFind = true;
							break;
						}
					}
					if (!isFind)
					{
						//合致しない場合
						fonts.Add(m_GetFont(xf.Font ?? DefaultFont, xf.ForeColor));
						sourceFonts.Add(xf.Font);
						fontColors.Add(xf.ForeColor);
						fontIds[i] = fonts.Count - 1;
					}
					else
					{
						//合致した場合
						fontIds[i] = j;
					}
				}
			}
		}

		/// <summary>
		/// Builds the fill table and each format's fill id. Fills 0 and 1 are the none and gray125
		/// pattern fills that Excel expects at the head of the list. Formats with both back colors
		/// empty map to fill 0; the rest are deduplicated by their BackBackColor/BackForeColor pair
		/// and offset by those two fixed fills. Example: formats [no color, red, blue, red] get ids
		/// 0, 2, 3, 2.
		/// </summary>
		private static void m_GetFills(ArrayList cellFormatList, out ArrayList fills, out int[] fillIds)
		{
			fills = new ArrayList();
			fillIds = new int[cellFormatList.Count];

			CT_Fill fill0 = new CT_Fill();
			fill0.Item = new CT_PatternFill();
			((CT_PatternFill)fill0.Item).patternType = ST_PatternType.none;
			((CT_PatternFill)fill0.Item).patternTypeSpecified = true;
			fills.Add(fill0);

			CT_Fill fill1 = new CT_Fill();
			fill1.Item = new CT_PatternFill();
			((CT_PatternFill)fill1.Item).patternType = ST_PatternType.gray125;
			((CT_PatternFill)fill1.Item).patternTypeSpecified = true;
			fills.Add(fill1);

			ArrayList excelXFs = new ArrayList();
			for (int i = 0; i < cellFormatList.Count; i++)
			{
				JalneFenXF item = (JalneFenXF)cellFormatList[i];
				bool isDefineXF = false;
				int j = 0;
				// The check compares against Color.Empty, so a transparent or named color still
				// counts as set and gets its own fill.
				if (item.BackBackColor == Color.Empty && item.BackForeColor == Color.Empty)
				{
					fillIds[i] = 0;
					continue;
				}
				for (j = 0; j < excelXFs.Count; j++)
				{
					if ((((JalneFenXF)excelXFs[j]).BackBackColor == item.BackBackColor) && (((JalneFenXF)excelXFs[j]).BackForeColor == item.BackForeColor))
					{
						isDefineXF = true;
						break;
					}
				}
				if (!isDefineXF)
				{
					excelXFs.Add(cellFormatList[i]);
					// fills.Count is still 2 inside this loop because the color fills are appended
					// only after it, so the offset is constant.
					fillIds[i] = excelXFs.Count - 1 + fills.Count;
					continue;
				}
				fillIds[i] = j + fills.Count;
			}
			// The fills are appended in excelXFs order, which is the order the ids computed above
			// assume.
			for (int i = 0; i < excelXFs.Count; i++)
			{
				fills.Add(m_GetFill((JalneFenXF)excelXFs[i]));
			}
		}

		/// <summary>
		/// Deduplicates borders with no reserved entries, so the first format always gets border 0.
		/// Two formats share a border when colors and styles match on the first five sides; when
		/// the fifth (diagonal) style is non-zero, DiagonalStyle must match as well.
		/// </summary>
		private static void m_GetBorders(ArrayList cellFormatList, out ArrayList borders, out int[] borderIds)
		{
			borders = new ArrayList();
			borderIds = new int[cellFormatList.Count];

			ArrayList excelXFs = new ArrayList();
			for (int i = 0; i < cellFormatList.Count; i++)
			{
				JalneFenXF item = (JalneFenXF)cellFormatList[i];
				bool isDefineXF = false;
				int j;
				for (j = 0; j < excelXFs.Count; j++)
				{
					Color[] borderColor1 = ((JalneFenXF)excelXFs[j]).GetBorderColor();
					int[] borderStyle1 = ((JalneFenXF)excelXFs[j]).GetBorderStyle();
					Color[] borderColor2 = item.GetBorderColor();
					int[] borderStyle2 = item.GetBorderStyle();
					bool isSame = true;
					// Positions 0 to 4 are left, top, right, bottom and diagonal, the same order
					// CreateCtBorder reads.
					for (int k = 0; k < 5; k++)
					{
						if (borderColor1[k] != borderColor2[k] ||
							borderStyle1[k] != borderStyle2[k] ||
							(k == 4 && borderStyle1[k] != 0 && ((JalneFenXF)excelXFs[j]).DiagonalStyle != item.DiagonalStyle))
						{
							isSame = false;
							break;
						}
					}
					if (isSame)
					{
						isDefineXF = true;
						break;
					}
				}
				if (!isDefineXF)
				{
					excelXFs.Add(cellFormatList[i]);
					borderIds[i] = excelXFs.Count - 1;
				}
				else
				{
					borderIds[i] = j;
				}
			}
			for (int i = 0; i < excelXFs.Count; i++)
			{
				borders.Add(CreateCtBorder((JalneFenXF)excelXFs[i]));
			}
		}

		/// <summary>
		/// Builds a CT_Font whose Items and ItemsElementName are parallel arrays filled in the
		/// order b, charset, color, i, name, strike, sz, u. Charset, name and size are always
		/// written; the other elements appear only when set on the font or color.
		/// </summary>
		private static CT_Font m_GetFont(Font font, Color fontColor)
		{
			CT_Font ct_font = new CT_Font();

			ArrayList itemsames = new ArrayList();
			ArrayList items = new ArrayList();

			//b
			if (font.Bold)
			{
				CT_BooleanProperty ct_bool = new CT_BooleanProperty();
				ct_bool.val = font.Bold;
				itemsames.Add(ItemsChoiceType.b);
				items.Add(ct_bool);
			}
			//charset
			{
				CT_IntProperty ct_int = new CT_IntProperty();
				ct_int.val = font.GdiCharSet;
				itemsames.Add(ItemsChoiceType.charset);
				items.Add(ct_int);
			}
			//color
			if (!fontColor.IsEmpty)
			{
                // A color that is set but has zero alpha is made opaque with the same RGB before
                // conversion, e.g. ARGB (0,255,0,0) becomes (255,255,0,0).
                if (fontColor.A == 0)
                {
                    fontColor = Color.FromArgb(255, fontColor);
                }
				CT_Color ct_color = ExcelXMLHelpers.GetCT_ColorByColor(fontColor);
				itemsames.Add(ItemsChoiceType.color);
				items.Add(ct_color);
			}
			//i
			if (font.Italic)
			{
				CT_BooleanProperty ct_bool = new CT_BooleanProperty();
				ct_bool.val = font.Italic;
				itemsames.Add(ItemsChoiceType.i);
				items.Add(ct_bool);
			}
			//name
			{
				CT_FontName ct_fontName = new CT_FontName();
				ct_fontName.val = font.Name;
				itemsames.Add(ItemsChoiceType.name);
				items.Add(ct_fontName);
			}
			//strike
			if (font.Strikeout)
			{
				CT_BooleanProperty ct_boolean = new CT_BooleanProperty();
				ct_boolean.val = font.Strikeout;
				itemsames.Add(ItemsChoiceType.strike);
				items.Add(ct_boolean);
			}
			//sz
			{
				CT_FontSize ct_fontSize = new CT_FontSize();
				// The size is clamped to at least one point, so a 0.5 pt font is written as 1.
				ct_fontSize.val = font.Size > 1f ? font.Size : 1f;

				itemsames.Add(ItemsChoiceType.sz);
				items.Add(ct_fontSize);
			}

			//u
			if (font.Underline)
			{
				CT_UnderlineProperty ct_underline = new CT_UnderlineProperty();
				// Because this is inside the Underline check, the value is always single;
				// System.Drawing fonts carry no other underline kind.
				ct_underline.val = font.Underline ? ST_UnderlineValues.single : ST_UnderlineValues.none;
				itemsames.Add(ItemsChoiceType.u);
				items.Add(ct_underline);
			}

			ct_font.ItemsElementName = (ItemsChoiceType[])itemsames.ToArray(typeof(ItemsChoiceType));
			ct_font.Items = items.ToArray();
			
			return ct_font;
		}

		/// <summary>
		/// The differential format of a conditional rule's format: its font style and colour, its fill colour (a dxf keeps a
		/// solid fill's colour in bgColor) and its borders, each where the format sets it.
		/// </summary>
		internal static Dxf ToDxf(JalneFenXF style)
		{
			Dxf dxf = new Dxf();
			if (style.Font != null || !style.ForeColor.IsEmpty)
			{
				// When only a color is set, a 1 pt generic sans-serif placeholder font lets
				// m_GetFont run; its name, size and charset are dropped by the filter below.
				CT_Font font = m_GetFont(style.Font ?? new Font(FontFamily.GenericSansSerif, 1f), style.ForeColor);
				// Only bold, italic, strikeout, underline and color survive, so a differential
				// format never overrides a cell's font name, size or charset.
				ItemsChoiceType[] kept = { ItemsChoiceType.b, ItemsChoiceType.i, ItemsChoiceType.strike, ItemsChoiceType.u, ItemsChoiceType.color };
				int[] keep = Enumerable.Range(0, font.Items.Length).Where(i => kept.Contains(font.ItemsElementName[i])).ToArray();
				// If nothing survives, for example a regular font with an empty color, the dxf
				// gets no font element at all.
				if (keep.Length > 0)
					dxf.font = new CT_Font { Items = keep.Select(i => font.Items[i]).ToArray(), ItemsElementName = keep.Select(i => font.ItemsElementName[i]).ToArray() };
			}
			// Only BackForeColor is read here; BackBackColor plays no part in a dxf fill.
			if (!style.BackForeColor.IsEmpty && style.BackForeColor != Color.Transparent)
				dxf.fill = new CT_Fill { Item = new CT_PatternFill { patternType = ST_PatternType.solid, patternTypeSpecified = true, bgColor = ExcelXMLHelpers.GetCT_ColorByColor(style.BackForeColor) } };
			// Borders use the same builder as cell borders and are written only when the format
			// marks its borders as set.
			if (style.BorderSet)
				dxf.border = CreateCtBorder(style);
			return dxf;
		}

		/// <summary>
		/// Makes a solid pattern fill carrying both back colors when either is non-empty by ARGB;
		/// fgColor is the color Excel displays for a solid fill. Because Color.Empty has ARGB 0, a
		/// fully transparent black color also counts as empty here and yields pattern none.
		/// </summary>
		private static CT_Fill m_GetFill(JalneFenXF style)
		{
			CT_Fill fill = new CT_Fill();
			CT_PatternFill patternFill = new CT_PatternFill();

			if (style.BackBackColor.ToArgb() != Color.Empty.ToArgb() ||
				style.BackForeColor.ToArgb() != Color.Empty.ToArgb())
			{
				patternFill.bgColor = ExcelXMLHelpers.GetCT_ColorByColor(style.BackBackColor);
				patternFill.fgColor = ExcelXMLHelpers.GetCT_ColorByColor(style.BackForeColor);
				patternFill.patternType = ST_PatternType.solid; ;
			}
			else
			{
				patternFill.patternType = ST_PatternType.none; ;
			}
			patternFill.patternTypeSpecified = true;

			fill.Item = patternFill;

			return fill;
		}

		/// <summary>
		/// Builds a CT_Border from the format's border arrays. DiagonalStyle 3 sets both diagonals,
		/// 2 sets only up, 1 sets only down, and any other value sets neither. All five side
		/// elements are always created, so formats without borders still get empty left, right,
		/// top, bottom and diagonal elements. Array positions 0 to 6 map to left, top, right,
		/// bottom, diagonal, vertical and horizontal, and each style number is cast straight to
		/// ST_BorderStyle.
		/// </summary>
		internal static CT_Border CreateCtBorder(JalneFenXF style)
		{
			Color[] borderColor = style.GetBorderColor();
			int[] borderStyle = style.GetBorderStyle();

			CT_Border border = new CT_Border();

			if (style.DiagonalStyle == 0x03)
			{
				border.diagonalDownSpecified = border.diagonalDown = true;
				border.diagonalUpSpecified = border.diagonalUp = true;
			}
			else if (style.DiagonalStyle == 0x02)
			{
				border.diagonalUpSpecified = border.diagonalUp = true;
			}
			else if (style.DiagonalStyle == 0x01)
			{
				border.diagonalDownSpecified = border.diagonalDown = true;
			}

			border.left = new CT_BorderPr();
			border.right = new CT_BorderPr();
			border.top = new CT_BorderPr();
			border.bottom = new CT_BorderPr();
			border.diagonal = new CT_BorderPr();

			if (style.BorderSet)
			{
				border.left.color = ExcelXMLHelpers.GetCT_ColorByColor(borderColor[0]);
				border.left.style = (ST_BorderStyle)borderStyle[0];
				border.right.color = ExcelXMLHelpers.GetCT_ColorByColor(borderColor[2]);
				border.right.style = (ST_BorderStyle)borderStyle[2];
				border.top.color = ExcelXMLHelpers.GetCT_ColorByColor(borderColor[1]);
				border.top.style = (ST_BorderStyle)borderStyle[1];
				border.bottom.color = ExcelXMLHelpers.GetCT_ColorByColor(borderColor[3]);
				border.bottom.style = (ST_BorderStyle)borderStyle[3];
				border.diagonal.color = ExcelXMLHelpers.GetCT_ColorByColor(borderColor[4]);
				border.diagonal.style = (ST_BorderStyle)borderStyle[4];
				// Vertical and horizontal are written only when the format supplies longer arrays;
				// otherwise those elements stay absent.
				if (borderColor.Length > 5)
				{
					border.vertical = new CT_BorderPr();
					border.vertical.color = ExcelXMLHelpers.GetCT_ColorByColor(borderColor[5]);
					border.vertical.style = (ST_BorderStyle)borderStyle[5];
				}
				if (borderColor.Length > 6)
				{
					border.horizontal = new CT_BorderPr();
					border.horizontal.color = ExcelXMLHelpers.GetCT_ColorByColor(borderColor[6]);
					border.horizontal.style = (ST_BorderStyle)borderStyle[6];
				}
			}
			return border;
		}

		#endregion

		/// <summary>
		/// Converts Excel Open XML Styles to Styles
		/// </summary>
		/// <param name="spread">Book information</param>
		/// <param name="stylesheet">Excel Open XML Styles information</param>
		/// <param name="themes">Excel Open XML Themese information</param>
		/// <returns>Returns false when converting failed</returns>
		public static bool ToSpread(JalneFenRead spread, CT_Stylesheet stylesheet, CT_OfficeStyleSheet themes)
		{
			// Returns false only for a null reader or stylesheet; any other input runs to
			// completion and returns true.
			if (spread == null || stylesheet == null)
				return false;

			// The theme color list and the indexed palette, which stays null when the file has no
			// colors element, are passed to every color decode below.
			ArrayList themeColor = ExcelXMLHelpers.GetColorListFromTheme(themes);
			CT_RgbColor[] indexColor = null;
			if (stylesheet != null)
			{
				var colors = stylesheet.colors;
				if (colors != null)
				{
					indexColor = colors.indexedColors;
				}
			}

			// The tables are decoded before any xf is applied because xfs refer to them only by
			// id; m_GetCT_Fonts also replaces DefaultFont.
			Hashtable numFmtHash = m_GetCT_NumFmts(stylesheet);
			Font[] fonts;
			Color[] foreColors;
			m_GetCT_Fonts(stylesheet, themeColor, out fonts, out foreColors, indexColor, spread);
			PatternFillInfo[] fills = m_GetCT_Fills(stylesheet, themeColor, indexColor, spread);
			Border[] borders = m_GetCT_Borders(stylesheet, themeColor, indexColor, spread);

			m_SetCellStyleList(spread, stylesheet, numFmtHash, fonts, foreColors, fills, borders);

			// Table styles are handed over only for JalneFenTableXml readers, and only when the
			// stylesheet has a tableStyles element.
			if (spread is JalneFenTableXml && stylesheet.tableStyles != null)
			{
				if (stylesheet.dxfs != null && stylesheet.tableStyles.tableStyle != null && stylesheet.tableStyles.tableStyle.Length > 0)
				{
					Dxf[] dxfs = stylesheet.dxfs.dxf;
					foreach (CT_TableStyle tableStyle in stylesheet.tableStyles.tableStyle)
					{
						if (tableStyle.tableStyleElement != null && tableStyle.tableStyleElement.Length > 0)
						{
							foreach (var tableStyleElement in tableStyle.tableStyleElement)
							{
								if (tableStyleElement != null && tableStyleElement.dxfIdSpecified)
								{
									// Each element's dxfId is resolved by indexing into the dxfs
									// array, and the Dxf object itself is attached to the element
									// so later code needs no lookup.
									tableStyleElement.dxf = dxfs[(int)tableStyleElement.dxfId];
								}
							}
						}
					}
				}
				((JalneFenTableXml)spread).ExcelSetTableStyles(stylesheet.tableStyles.tableStyle, stylesheet.tableStyles.defaultTableStyle, stylesheet.tableStyles.defaultPivotStyle, themeColor, indexColor);
			}

			return true;
		}

		/// <summary>
		/// Overlays the settings of a child xf (defstyle) onto a clone of its parent style xf
		/// (style). A group is copied when its apply flag is absent or true and its id is present;
		/// alignment is copied when present or when applyAlignment is true. Example: a child with
		/// applyFont=false and fontId=3 keeps the parent's font, while a child with no applyFont
		/// attribute and fontId=3 takes font 3. Protection has no presence check, so a qualifying
		/// child with no protection element clears the parent's.
		/// </summary>
		private static void m_ApplySetting(CT_Xf style, CT_Xf defstyle)
		{
			if (defstyle.alignment != null || (defstyle.applyAlignmentSpecified && defstyle.applyAlignment))
			{
				style.alignment = defstyle.alignment;
			}
			if ((defstyle.applyBorderSpecified && defstyle.applyBorder) || !defstyle.applyBorderSpecified)
			{
				if (defstyle.borderIdSpecified)
				{
					style.applyBorder = defstyle.applyBorder;
					style.applyBorderSpecified = defstyle.applyBorderSpecified;
					style.borderIdSpecified = defstyle.borderIdSpecified;
					style.borderId = defstyle.borderId;
				}
			}
			if ((defstyle.applyFillSpecified && defstyle.applyFill) || !defstyle.applyFillSpecified)
			{
				if (defstyle.fillIdSpecified)
				{
					style.applyFillSpecified = defstyle.applyFillSpecified;
					style.applyFill = defstyle.applyFill;
					style.fillIdSpecified = defstyle.fillIdSpecified;
					style.fillId = defstyle.fillId;
				}
			}
			if ((defstyle.applyFontSpecified && defstyle.applyFont) || !defstyle.applyFontSpecified)
			{
				if (defstyle.fontIdSpecified)
				{
					style.applyFontSpecified = defstyle.applyFontSpecified;
					style.applyFont = defstyle.applyFont;
					style.fontIdSpecified = defstyle.fontIdSpecified;
					style.fontId = defstyle.fontId;
				}
			}
			if ((defstyle.applyNumberFormatSpecified && defstyle.applyNumberFormat) || !defstyle.applyNumberFormatSpecified)
			{
				if (defstyle.numFmtIdSpecified)
				{
					style.applyNumberFormatSpecified = defstyle.applyNumberFormatSpecified;
					style.applyNumberFormat = defstyle.applyNumberFormat;
					style.numFmtIdSpecified = defstyle.numFmtIdSpecified;
					style.numFmtId = defstyle.numFmtId;
				}
			}
			if ((defstyle.applyProtectionSpecified && defstyle.applyProtection) || !defstyle.applyProtectionSpecified)
			{
				style.applyProtectionSpecified = defstyle.applyProtectionSpecified;
				style.applyProtection = defstyle.applyProtection;
				style.protection = defstyle.protection;
			}
		}

		/// <summary>
		/// Apply Excel Open XML Styles to the sheet
		/// </summary>
		/// <param name="spread">Sheet to applying styles information</param>
		/// <param name="stylesheet">Excel Open XML Styles information</param>
		/// <param name="numFmtHash">Number fomatting information</param>
		/// <param name="fonts">Font information of Excel Open XML</param>
		/// <param name="foreColors">Font color information of Excel Open XML</param>
		/// <param name="fills">Fill information of cell</param>
		/// <param name="borders">Border line information of cell</param>
		private static void m_SetCellStyleList(JalneFenRead spread, CT_Stylesheet stylesheet, Hashtable numFmtHash, Font[] fonts, Color[] foreColors, PatternFillInfo[] fills, Border[] borders)
		{
			// Named styles are registered only for the SpreadWin product, and before the cell
			// formats; hidden named styles are skipped.
			ISupportedProduct product = spread as ISupportedProduct;
			if (product != null && product.Product == SupportedProduct.SpreadWin && stylesheet.cellStyles != null && stylesheet.cellStyles.cellStyle != null)
			{
				foreach (CT_CellStyle style in stylesheet.cellStyles.cellStyle)
				{
					if (!style.hiddenSpecified || !style.hidden)
					{
						m_SetCellStyle(spread, stylesheet, style.name, (int)style.xfId, numFmtHash, fonts, foreColors, fills, borders);
					}
				}
			}

			if (stylesheet.cellXfs != null && stylesheet.cellXfs.xf != null)
			{
				// Each cellXfs entry is passed with its position, which is the style index cells
				// refer to.
				for (int i = 0; i < stylesheet.cellXfs.xf.Length; i++)
				{
					m_SetCellStyleXf(spread, stylesheet, i, numFmtHash, fonts, foreColors, fills, borders);
				}
			}
		}

		/// <summary>
		/// Registers one named style: takes its style xf, merges it over the xf its own xfId points
		/// to, and passes the result to the reader with id -1.
		/// </summary>
		private static void m_SetCellStyle(JalneFenRead spread, CT_Stylesheet stylesheet, string name, int xfId, Hashtable numFmtHash, Font[] fonts, Color[] foreColors, PatternFillInfo[] fills, Border[] borders)
		{
			// A named style whose xfId lies outside cellStyleXfs is skipped without error.
			if (stylesheet.cellStyleXfs == null || stylesheet.cellStyleXfs.xf == null || xfId >= stylesheet.cellStyleXfs.xf.Length) return;

			CT_Xf xf = stylesheet.cellStyleXfs.xf[xfId];
			ExcelXMLStyle style = new ExcelXMLStyle();

			CT_Xf xfTemp = xf;
			if (xf.xfIdSpecified && xf.xfId < stylesheet.cellStyleXfs.xf.Length)
			{
				xfTemp = stylesheet.cellStyleXfs.xf[(int)xf.xfId].Clone();
				m_ApplySetting(xfTemp, xf);
			}

			m_ImportCellStyle(fonts, foreColors, fills, borders, numFmtHash, xfTemp, style);
			// When two named styles share a name only the first is registered; namedStyleXfs keeps
			// the merged xf for later lookups by name.
			if (!stylesheet.namedStyleXfs.ContainsKey(name))
			{
				stylesheet.namedStyleXfs.Add(name, xfTemp);
				spread.ExcelSetStyle(style, name, -1);
			}
		}

		/// <summary>
		/// Applies one cell format: merges it over its parent style xf when that index is in range,
		/// or uses it unmerged otherwise, and passes the result with its own index and no name.
		/// </summary>
		private static void m_SetCellStyleXf(JalneFenRead spread, CT_Stylesheet stylesheet, int cellXfId, Hashtable numFmtHash, Font[] fonts, Color[] foreColors, PatternFillInfo[] fills, Border[] borders)
		{
			CT_Xf xf = stylesheet.cellXfs.xf[cellXfId];
			ExcelXMLStyle style = new ExcelXMLStyle();

			CT_Xf xfTemp = xf;
			if (stylesheet.cellStyleXfs != null && stylesheet.cellStyleXfs.xf != null && xf.xfIdSpecified && xf.xfId < stylesheet.cellStyleXfs.xf.Length)
			{
				xfTemp = stylesheet.cellStyleXfs.xf[(int)xf.xfId].Clone();
				m_ApplySetting(xfTemp, xf);
			}

			m_ImportCellStyle(fonts, foreColors, fills, borders, numFmtHash, xfTemp, style);
			spread.ExcelSetStyle(style, null, cellXfId);
		}

		/// <summary>
		/// Number fomatting information
		/// </summary>
		/// <param name="stylesheet">Excel Open XML Styles information</param>
		/// <returns>Number formats keyed by their id</returns>
		private static Hashtable m_GetCT_NumFmts(CT_Stylesheet stylesheet)
		{
			// Returns null when the file has no custom formats, so callers must check for null.
			// The first entry wins for a duplicate id, and keys are boxed int, so lookups must
			// cast the uint id to int as m_ImportCellStyle does.
			Hashtable numFmtHash = null;
			if (stylesheet.numFmts != null && stylesheet.numFmts.numFmt != null)
			{
				numFmtHash = new Hashtable();
				foreach (CT_NumFmt numFmt in stylesheet.numFmts.numFmt)
				{
					if (!numFmtHash.ContainsKey((int)numFmt.numFmtId))
					{
						numFmtHash.Add((int)numFmt.numFmtId, numFmt.formatCode);
					}
				}
			}
			return numFmtHash;
		}

		/// <summary>
		/// Border line information
		/// </summary>
		/// <param name="stylesheet">Excel Open XML Styles information</param>
		/// <param name="themeColor">Color information of theme</param>
		/// <param name="indexColor">Indexed colors</param>
		/// <param name="spread">Sheet to importing styles information</param>
		/// <returns>Stylesheet information to be set</returns>
		private static Border[] m_GetCT_Borders(CT_Stylesheet stylesheet, ArrayList themeColor, CT_RgbColor[] indexColor, object spread)
		{
			// The result is parallel to the file's border list, so a borderId indexes it directly;
			// it is null when the file has no borders.
			Border[] borders = null;
			if (stylesheet.borders != null && stylesheet.borders.border != null)
			{
				borders = new Border[stylesheet.borders.border.Length];
				int i = 0;
				foreach (CT_Border border in stylesheet.borders.border)
				{
					Border it = new Border();
					it.Left = ReadBorderSide(border.left, themeColor, indexColor, spread);
					it.Right = ReadBorderSide(border.right, themeColor, indexColor, spread);
					it.Top = ReadBorderSide(border.top, themeColor, indexColor, spread);
					it.Bottom = ReadBorderSide(border.bottom, themeColor, indexColor, spread);
					it.Diagonal = ReadBorderSide(border.diagonal, themeColor, indexColor, spread);
					// The diagonal flags are copied even when unspecified, in which case they keep
					// their default of false.
					it.diagonalUp = border.diagonalUp;
					it.diagonalDown = border.diagonalDown;
					borders[i] = it;
					i++;
				}
			}
			return borders;
		}

		/// <summary>
		/// Fill information of cell
		/// </summary>
		/// <param name="stylesheet">Excel Open XML Styles information</param>
		/// <param name="themeColor">Color information of theme</param>
		/// <param name="indexColor">Indexed colors</param>
		/// <param name="spread">Sheet to importing styles information</param>
		/// <returns>Stylesheet information to be set</returns>
		private static PatternFillInfo[] m_GetCT_Fills(CT_Stylesheet stylesheet, ArrayList themeColor, CT_RgbColor[] indexColor, object spread)
		{
			// Entries with no pattern fill, no pattern type or pattern none keep a default
			// PatternFillInfo, so fill ids still line up with the file's list.
			PatternFillInfo[] fills = null;
			if (stylesheet.fills != null && stylesheet.fills.fill != null)
			{
				fills = new PatternFillInfo[stylesheet.fills.fill.Length];
				int i = 0;
				foreach (CT_Fill fill in stylesheet.fills.fill)
				{
					PatternFillInfo cp = new PatternFillInfo();
					if (fill.Item != null)
					{
						CT_PatternFill item = fill.Item as CT_PatternFill;
						if (item != null && item.patternTypeSpecified && item.patternType != ST_PatternType.none)
						{
							cp.PatternType = item.patternType;
							if (item.bgColor != null)
							{
								cp.BackgroundColor = ExcelXMLHelpers.GetColorByCT_Color(item.bgColor, themeColor, indexColor, spread);
							}
							if (item.fgColor != null)
							{
								// The foreground color passes through GetPatternedColor with the
								// pattern type; m_ImportCellStyle uses only this value as the
								// cell's back color.
								cp.ForegroundColor = ExcelXMLHelpers.GetPatternedColor(ExcelXMLHelpers.GetColorByCT_Color(item.fgColor, themeColor, indexColor, spread), item.patternType);
							}
						}
					}
					fills[i] = cp;
					i++;
				}
			}
			return fills;
		}

		/// <summary>
		/// Font information of Excel Open XML
		/// </summary>
		/// <param name="stylesheet">Excel Open XML Styles information</param>
		/// <param name="themeColor">Color information of theme</param>
		/// <param name="fonts">Output of the font information of Excel Open XML</param>
		/// <param name="foreColors">Output of the font color information of Excel Open XML</param>
		/// <param name="indexColor">Indexed colors</param>
		/// <param name="spread">Sheet to importing styles information</param>
		private static void m_GetCT_Fonts(CT_Stylesheet stylesheet, ArrayList themeColor, out Font[] fonts, out Color[] foreColors, CT_RgbColor[] indexColor, object spread)
		{
			// Decodes each CT_Font by scanning its parallel arrays; a later element of the same
			// kind overrides an earlier one. The color defaults to SystemColors.WindowText and a
			// missing size becomes 8 points.
			fonts = null;
			foreColors = null;
			if (stylesheet.fonts != null && stylesheet.fonts.font != null)
			{
				fonts = new Font[stylesheet.fonts.font.Length];
				foreColors = new Color[stylesheet.fonts.font.Length];
				int i = 0;
				foreach (CT_Font font in stylesheet.fonts.font)
				{
					string name = null;
					float size = 0;
					FontStyle style = FontStyle.Regular;
					foreColors[i] = SystemColors.WindowText;
					byte charset = 0;
					if (font.Items != null && font.ItemsElementName != null)
					{
						for (int j = 0; j < font.Items.Length && j < font.ItemsElementName.Length; j++)
						{
							switch (font.ItemsElementName[j])
							{
								case ItemsChoiceType.name:
									CT_FontName fontName = font.Items[j] as CT_FontName;
									if (fontName != null)
									{
										name = fontName.val;
									}
									break;
								case ItemsChoiceType.sz:
									CT_FontSize fontSize = font.Items[j] as CT_FontSize;
									if (fontSize != null)
									{
										size = (float)fontSize.val;
									}
									break;
								case ItemsChoiceType.b:
									CT_BooleanProperty fontBold = font.Items[j] as CT_BooleanProperty;
									if (fontBold != null && fontBold.val == true)
									{
										style |= System.Drawing.FontStyle.Bold;
									}
									break;
								case ItemsChoiceType.u:
									CT_UnderlineProperty fontUnderline = font.Items[j] as CT_UnderlineProperty;
									if (fontUnderline != null && fontUnderline.val != ST_UnderlineValues.none)
									{
										style |= System.Drawing.FontStyle.Underline;
									}
									break;
								case ItemsChoiceType.strike:
									CT_BooleanProperty fontStrikeout = font.Items[j] as CT_BooleanProperty;
									if (fontStrikeout != null && fontStrikeout.val == true)
									{
										style |= System.Drawing.FontStyle.Strikeout;
									}
									break;
								case ItemsChoiceType.i:
									CT_BooleanProperty fontItalic = font.Items[j] as CT_BooleanProperty;
									if (fontItalic != null && fontItalic.val == true)
									{
										style |= System.Drawing.FontStyle.Italic;
									}
									break;
								case ItemsChoiceType.color:
									CT_Color fontColor = font.Items[j] as CT_Color;
									if (fontColor != null)
									{
										// Here the CT_Font itself is passed as the last argument,
										// where the fill and border decodes pass the reader.
										foreColors[i] = ExcelXMLHelpers.GetColorByCT_Color(fontColor, themeColor, indexColor, font);
									}
									break;
								case ItemsChoiceType.charset:
									CT_IntProperty intCharset = font.Items[j] as CT_IntProperty;
									if (intCharset != null)
									{
										charset = (byte)intCharset.val;
									}
									break;
								case ItemsChoiceType.scheme:
									CT_FontScheme scheme = font.Items[j] as CT_FontScheme;
									if (scheme.val == ST_FontScheme.minor)
									{
										// name is reset for each font, so this takes the font name
										// only when the name element came before the scheme
										// element in this font; otherwise it stores null.
										DefaultChartFontName = name;
									}
									break;
							}
						}
					}
					if (0 == size)
					{
						size = 8;
					}

					// The font name resolves in three steps: use it if installed, else use the
					// family DetectFontFamily returns, else fall back to Microsoft Sans Serif.
					bool isFontAvailable = FontNameValidator.IsFontInstalled(name);
					if (!isFontAvailable)
					{
						var detectedFontName = ExcelHelper.DetectFontFamily(name);
						isFontAvailable = !string.IsNullOrEmpty(detectedFontName);

						if (isFontAvailable)
						{
							name = detectedFontName;
						}
					}

					FontFamily family;
					if (isFontAvailable)
					{ family = new FontFamily(name); }
					else
					{ family = new FontFamily("Microsoft Sans Serif"); }

					// Adjusts the style to what the family offers: without Regular, Bold is added;
					// without Bold, Bold is removed, and Italic is added if Regular is also
					// missing. Example: a family offering only Italic ends up with Italic; one
					// offering only Bold ends up with Bold.
					bool isRegular = family.IsStyleAvailable(FontStyle.Regular);
					if (!isRegular)
					{
						style |= FontStyle.Bold;
					}
					if (!family.IsStyleAvailable(FontStyle.Bold))
					{
						style &= ~FontStyle.Bold;
						if (!isRegular)
						{
							style |= FontStyle.Italic;
						}
					}

					// Sizes are in points, and the charset read from the file is kept on the Font.
					fonts[i] = new Font(family, size, style, GraphicsUnit.Point, charset);
					i++;
				}
			}
			if (fonts != null && fonts.Length >= 1)
			{
				// The first font in the file becomes DefaultFont, and the character width is reset
				// so it is measured again.
				DefaultFont = fonts[0];
				DefaultFontCharWidth = -1;
			}
		}

		/// <summary>
		/// Imports a cell format of Excel Open XML into a style
		/// </summary>
		/// <param name="fonts">Font information of Excel Open XML</param>
		/// <param name="foreColors">Font color information of Excel Open XML</param>
		/// <param name="fills">Fill information of cell</param>
		/// <param name="borders">Border line information of cell</param>
		/// <param name="numFmtHash">Number fomatting information</param>
		/// <param name="xf">Cell format of Excel Open XML</param>
		/// <param name="style">Style to be set</param>
		private static void m_ImportCellStyle(Font[] fonts, Color[] foreColors, PatternFillInfo[] fills, Border[] borders, Hashtable numFmtHash, CT_Xf xf, ExcelXMLStyle style)
		{
			if (style == null)
			{
				style = new ExcelXMLStyle();
			}

			//alignment
			if (xf.alignment != null)
			{
				// Each alignment attribute is either copied or cleared; enum values become their
				// member names through ToString, e.g. ST_HorizontalAlignment.center gives
				// "center".
				if (xf.alignment.horizontalSpecified)
					style.HorizontalAlignment = xf.alignment.horizontal.ToString();
				else
					style.ClearHorizontalAlignment();

				if (xf.alignment.verticalSpecified)
					style.VerticalAlignment = xf.alignment.vertical.ToString();
				else
					style.ClearVerticalAlignment();

				if (xf.alignment.textRotationSpecified)
					style.Rotation = xf.alignment.textRotation.ToString();
				else
					style.ClearRotation();

				if (xf.alignment.wrapTextSpecified)
					style.Wrap = xf.alignment.wrapText;
				else
					style.ClearWrap();

				if (xf.alignment.indentSpecified)
					style.Indent = (int)xf.alignment.indent;
				else
					style.ClearIndent();

				if (xf.alignment.shrinkToFitSpecified)
					style.ShrinkToFit = xf.alignment.shrinkToFit;
				else
					style.ClearShrinkToFit();
			}
			else
			{
				// With no alignment element these five properties are cleared; ShrinkToFit is not
				// touched in this branch.
				style.ClearHorizontalAlignment();
				style.ClearVerticalAlignment();
				style.ClearRotation();
				style.ClearWrap();
				style.ClearIndent();
			}

			//border
			if ((xf.applyBorderSpecified && xf.applyBorder) || !xf.applyBorderSpecified)
			{
				// A missing or out-of-range borderId leaves the style's border as it was; only an
				// explicit applyBorder of false clears it.
				if (xf.borderIdSpecified && borders != null && xf.borderId < borders.Length)
				{
					style.Border = borders[(int)xf.borderId];
				}
			}
			else if (!xf.applyBorder)
			{
				style.ClearBorder();
			}

			//fill
			if ((xf.applyFillSpecified && xf.applyFill) || !xf.applyFillSpecified)
			{
				if (xf.fillIdSpecified && fills != null && xf.fillId < fills.Length)
				{
					// BackColor takes the fill's ForegroundColor; a fill with pattern none
					// supplies PatternFillInfo's default color.
					style.BackColor = fills[(int)xf.fillId].ForegroundColor;
				}
			}
			else if (!xf.applyFill)
			{
				style.ResetBackColor();
			}

			//font
			if ((xf.applyFontSpecified && xf.applyFont) || !xf.applyFontSpecified)
			{
				// An out-of-range fontId leaves font and color untouched, while an explicit
				// applyFont of false falls back to fonts[0], the file's first font.
				if (xf.fontIdSpecified && fonts != null && xf.fontId < fonts.Length)
				{
					style.Font = fonts[(int)xf.fontId];
					if (xf.fontId < foreColors.Length)
					{
						style.ForeColor = foreColors[(int)xf.fontId];
					}
				}
			}
			else
			{
				style.Font = fonts[0];
				style.ResetForeColor();
			}

			//Number format
			if ((xf.applyNumberFormatSpecified && xf.applyNumberFormat) || !xf.applyNumberFormatSpecified)
			{
				if (xf.numFmtIdSpecified)
				{
					// The id is stored as short; FormatCode is set only when the id is in the
					// custom table, so built-in ids leave it as it was.
					style.NumFormatId = (short)xf.numFmtId;
					if (numFmtHash != null && numFmtHash.Contains((int)xf.numFmtId))
					{
						style.FormatCode = (string)numFmtHash[(int)xf.numFmtId];
					}
				}
			}
			else if (!xf.applyNumberFormat)
			{
				style.ResetNumFormatId();
				style.ClearFormatCode();
			}

			//Protect format
			if ((xf.applyProtectionSpecified && xf.applyProtection) || !xf.applyProtectionSpecified)
			{
				// An explicit locked value is used when present; otherwise the style is protected,
				// matching the SpreadsheetML default of locked cells.
				if (xf.protection != null && xf.protection.lockedSpecified)
				{
					style.Protect = xf.protection.locked;
					return;
				}
				style.Protect = true;
				return;
			}
			if (!xf.applyProtection)
			{
				style.ResetProtect();
			}
		}

		/// <summary>
		/// Decodes one side of a border: a missing side gives null, the style is applied first, and
		/// the color is set only when the side has one.
		/// </summary>
		internal static Border.BorderSide ReadBorderSide(CT_BorderPr pr, ArrayList themeColor, CT_RgbColor[] indexColor, object spread)
		{
			if (pr == null)
				return null;
			Border.BorderSide bd = new Border.BorderSide();
			bd.ApplyStyle(pr.style);

			if (pr.color != null)
			{
				bd.Color = ExcelXMLHelpers.GetColorByCT_Color(pr.color, themeColor, indexColor, spread);
			}
			return bd;
		}
	}
}
