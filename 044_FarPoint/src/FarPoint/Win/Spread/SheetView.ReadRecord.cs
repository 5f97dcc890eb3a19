/*
 * Decodes one typed record from a binary sheet stream and applies it to this sheet: cell borders,
 * colours, fonts, cell types, values, formulas, notes, spans, axis sizes, visibility, print
 * settings and sheet-wide options. The caller reads each record's type and total length, and this
 * method consumes the body from the BinaryReader through one large switch on the type. Cell
 * records store coordinates that count header rows and header columns as part of the grid. Each
 * one is therefore routed to the row header, the column header or the data area by comparing it
 * with headerRowSpan and headerColumnSpan, which a layout record (type 92) sets. Several fields
 * persist between calls: the font table, the unit mode in zoomPercent and the cell-type cache in
 * cachedRows/cachedColumns. A record that depends on them sees whatever earlier records in the
 * same stream left there.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
	public partial class SheetView
	{
		#region deserialize data


		/// <summary>
		/// Reads exactly one record body whose type and total length the caller has already taken
		/// from the stream. The default branch skips recordLength - 6 bytes, so the stream must sit
		/// just past a 6-byte record header. encoding selects how
		/// FormulaTokenHelpers.ReadEncodedString turns byte counts into strings, and svc is handed
		/// unchanged to ReadFormulaExpression. The method returns true whenever it finishes. A
		/// short stream or a failing conversion throws out of it, except inside the column-width
		/// record, which catches everything.
		/// </summary>
		internal bool ReadRecord( BinaryReader br, int recordType, int recordLength, byte encoding, SheetViewCollection svc)
		{                        
			// Null when DataModel is not a WorksheetDataModel. Every value record then falls back
			// to the three-argument DataModel.SetValue, instead of the five-argument overload that
			// passes two extra true flags.
			FarPoint.Win.Spread.Model.WorksheetDataModel wsdm = DataModel as FarPoint.Win.Spread.Model.WorksheetDataModel;
			// Lazily creates the two parallel lists that act as a cell-type cache for the whole
			// load. cachedRows holds cell type instances and cachedColumns holds the XML text of
			// the instance at the same index. Both are created together and only appended
			// together, so their indexes always line up; breaking that pairing would make the
			// reuse lookups cast the wrong object.
			if ( cachedRows == null )
			{
				cachedRows = new ArrayList();
				cachedColumns = new ArrayList();
			}
			// Each case must consume exactly the bytes its record holds; reading one byte too few
			// or too many shifts the caller onto a wrong record header. Cell cases share one
			// routing rule. With headerRowSpan 1 and headerColumnSpan 1: col 0,row 5 goes to
			// row-header row 4; col 3,row 0 goes to column-header column 2; col 3,row 5 goes to
			// data cell row 4, column 2; col 0,row 0 is the corner and is dropped. A -1 passes
			// through unshifted and addresses a whole row, a whole column or the default.
			switch (recordType)
			{
				// The body is one byte and two integers, read only to advance the stream; none of
				// the values is stored.
				case 1:
					{
						br.ReadByte();
						br.ReadInt32();
						br.ReadInt32();
						break;
					}
				// Single-style border record: one edge bitmask, one style code and one colour,
				// shared by every edge that is drawn.
				case 2:
					{
						int col = br.ReadInt32();
						int row = br.ReadInt32();
						// Edge bits map as 1 = left, 2 = right, 4 = top, 8 = bottom, while the
						// arrays below are ordered left, top, right, bottom. Bit 4 therefore fills
						// index 1 and bit 2 fills index 2. Example: flags 5 (1|4) draw the left
						// and top sides only; flags 15 draw all four.
						int edgeFlags = br.ReadInt32();
						int borderStyle = br.ReadInt32();
						int red = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int green = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int blue = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						// The fourth colour byte is read and discarded. Color.FromArgb with three
						// arguments builds a fully opaque colour from RGB only.
						br.ReadByte();
						System.Drawing.Color bColor = System.Drawing.Color.FromArgb(red, green, blue);

						// Indexes 0..3 mean left, top, right, bottom throughout this case,
						// matching the argument order of the ComplexBorder constructor used at the
						// end.
						bool[] bEdges = new bool[] {true,true,true,true};
						System.Drawing.Color[] bColors = new System.Drawing.Color[4];                        
                        System.Drawing.Drawing2D.DashStyle[] bStyles = new System.Drawing.Drawing2D.DashStyle[4];
                        float[][] dashValueLists = new float[4][];
                        int[] bThickness = new int[] {1,1,1,1};
                        // These WindowFrame defaults are overwritten by bColor a few lines below,
                        // so every side ends up in the record's colour.
                        bColors[0] = System.Drawing.SystemColors.WindowFrame;
                        bColors[1] = System.Drawing.SystemColors.WindowFrame;
                        bColors[2] = System.Drawing.SystemColors.WindowFrame;
                        bColors[3] = System.Drawing.SystemColors.WindowFrame;

                        bColors[0] = bColor;
						bColors[1] = bColor;
						bColors[2] = bColor;
                        bColors[3] = bColor;
						
                        // edgeFlags only decides which sides exist; the style switch below can
                        // still clear all four.
                        bEdges[0] = ((edgeFlags & 1) != 0);
                        bEdges[1] = ((edgeFlags & 4) != 0);
                        bEdges[2] = ((edgeFlags & 2) != 0);
                        bEdges[3] = ((edgeFlags & 8) != 0);

                        // The style code picks the pen for all four sides. Codes 0 and 6 remove
                        // every side by clearing its edge flag and zeroing its thickness. Codes
                        // 2–5 and 11 use custom dash arrays. Codes 12–15 map to built-in DashStyle
                        // values. Any other code, 1 included, leaves the zero-initialized array at
                        // DashStyle.Solid with thickness 1.
                        switch (borderStyle)
                        {
                            // Code 0 clears every side even when edgeFlags asked for it, so no
                            // ComplexBorderSide is created below and the border has four null
                            // sides.
                            case 0:
                                bEdges[0] = false;
                                bThickness[0] = 0;
                                bEdges[1] = false;
                                bThickness[1] = 0;
                                bEdges[2] = false;
                                bThickness[2] = 0;
                                bEdges[3] = false;
                                bThickness[3] = 0;
                                break;

                            case 2:
                                bStyles[0] = System.Drawing.Drawing2D.DashStyle.Custom;
                                // A custom dash array alternates drawn and gap lengths: {7, 3}
                                // draws 7 units, leaves 3 blank, and repeats. Each side receives
                                // its own array instance.
                                dashValueLists[0] = new float[2] { 7, 3 };

                                bStyles[1] = System.Drawing.Drawing2D.DashStyle.Custom;
                                dashValueLists[1] = new float[2] { 7, 3 };

                                bStyles[2] = System.Drawing.Drawing2D.DashStyle.Custom;
                                dashValueLists[2] = new float[2] { 7, 3 };

                                bStyles[3] = System.Drawing.Drawing2D.DashStyle.Custom;
                                dashValueLists[3] = new float[2] { 7, 3 };

                                break;

                            case 3:
                                // Equal 3-unit dashes and 3-unit gaps, a shorter rhythm than code
                                // 2.
                                bStyles[0] = System.Drawing.Drawing2D.DashStyle.Custom;
                                dashValueLists[0] = new float[2] { 3, 3 };

                                bStyles[1] = System.Drawing.Drawing2D.DashStyle.Custom;
                                dashValueLists[1] = new float[2] { 3, 3 };

                                bStyles[2] = System.Drawing.Drawing2D.DashStyle.Custom;
                                dashValueLists[2] = new float[2] { 3, 3 };

                                bStyles[3] = System.Drawing.Drawing2D.DashStyle.Custom;
                                dashValueLists[3] = new float[2] { 3, 3 };
                                break;

                            case 4:
                                // One long and one short dash per cycle: 7 on, 3 off, 3 on, 3 off,
                                // giving a 16-unit repeat.
                                bStyles[0] = System.Drawing.Drawing2D.DashStyle.Custom;
                                dashValueLists[0] = new float[4] { 7, 3, 3, 3 };

                                bStyles[1] = System.Drawing.Drawing2D.DashStyle.Custom;
                                dashValueLists[1] = new float[4] { 7, 3, 3, 3 };

                                bStyles[2] = System.Drawing.Drawing2D.DashStyle.Custom;
                                dashValueLists[2] = new float[4] { 7, 3, 3, 3 };

                                bStyles[3] = System.Drawing.Drawing2D.DashStyle.Custom;
                                dashValueLists[3] = new float[4] { 7, 3, 3, 3 };
                                break;

                            case 5:
                                // One long dash followed by two short ones: 7 on, then 3 off, 3 on
                                // twice, then a final 3 off, a 22-unit repeat.
                                bStyles[0] = System.Drawing.Drawing2D.DashStyle.Custom;
                                dashValueLists[0] = new float[6] { 7, 3, 3, 3, 3, 3 };

                                bStyles[1] = System.Drawing.Drawing2D.DashStyle.Custom;
                                dashValueLists[1] = new float[6] { 7, 3, 3, 3, 3, 3 };

                                bStyles[2] = System.Drawing.Drawing2D.DashStyle.Custom;
                                dashValueLists[2] = new float[6] { 7, 3, 3, 3, 3, 3 };

                                bStyles[3] = System.Drawing.Drawing2D.DashStyle.Custom;
                                dashValueLists[3] = new float[6] { 7, 3, 3, 3, 3, 3 };
                                break;

                            // Code 6 behaves exactly like code 0: all sides are removed.
                            case 6:
                                bEdges[0] = false;
                                bThickness[0] = 0;
                                bEdges[1] = false;
                                bThickness[1] = 0;
                                bEdges[2] = false;
                                bThickness[2] = 0;
                                bEdges[3] = false;
                                bThickness[3] = 0;
                                break;
                            case 11:
                                // 1-on, 1-off is the finest pattern in this table; with thickness
                                // 1 it alternates single units.
                                bStyles[0] = System.Drawing.Drawing2D.DashStyle.Custom;
                                dashValueLists[0] = new float[2] { 1, 1 };

                                bStyles[1] = System.Drawing.Drawing2D.DashStyle.Custom;
                                dashValueLists[1] = new float[2] { 1, 1 };

                                bStyles[2] = System.Drawing.Drawing2D.DashStyle.Custom;
                                dashValueLists[2] = new float[2] { 1, 1 };

                                bStyles[3] = System.Drawing.Drawing2D.DashStyle.Custom;
                                dashValueLists[3] = new float[2] { 1, 1 };
                                break;
                            case 12:
                                // Built-in dash styles need no dash array, so dashValueLists keeps
                                // null for these sides and ComplexBorderSide receives null.
                                bStyles[0] = System.Drawing.Drawing2D.DashStyle.Dash;
                                bStyles[1] = System.Drawing.Drawing2D.DashStyle.Dash;
                                bStyles[2] = System.Drawing.Drawing2D.DashStyle.Dash;
                                bStyles[3] = System.Drawing.Drawing2D.DashStyle.Dash;
                                break;
                            case 13:
                                bStyles[0] = System.Drawing.Drawing2D.DashStyle.Dot;
                                bStyles[1] = System.Drawing.Drawing2D.DashStyle.Dot;
                                bStyles[2] = System.Drawing.Drawing2D.DashStyle.Dot;
                                bStyles[3] = System.Drawing.Drawing2D.DashStyle.Dot;
                                break;

                            case 14:
                                bStyles[0] = System.Drawing.Drawing2D.DashStyle.DashDot;
                                bStyles[1] = System.Drawing.Drawing2D.DashStyle.DashDot;
                                bStyles[2] = System.Drawing.Drawing2D.DashStyle.DashDot;
                                bStyles[3] = System.Drawing.Drawing2D.DashStyle.DashDot;
                                break;
                            case 15:
                                bStyles[0] = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                                bStyles[1] = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                                bStyles[2] = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                                bStyles[3] = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                                break;
                        }

						NamedStyle ns;
				        ns = new NamedStyle();
				        // The name joins the stream position and the current tick count, so two
				        // border records never share a name even when they carry identical
				        // settings. The style is then passed through GetOrAddNamedStyle before
				        // being stored.
				        ns.Name = "border "+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
						ComplexBorderSide lSde = null;
						ComplexBorderSide tSde = null;
						ComplexBorderSide rSde = null;
						ComplexBorderSide bSde = null;
						// A side whose edge flag is off stays null and is passed to ComplexBorder
						// as null. Thickness and colour for that side are never looked at.
						if (bEdges[0])
						{
							lSde = new ComplexBorderSide(bColors[0],bThickness[0],
								bStyles[0], dashValueLists[0], null);
						}
						if (bEdges[1])
						{
							tSde = new ComplexBorderSide(bColors[1],bThickness[1],
								bStyles[1], dashValueLists[1], null);
						}

						if (bEdges[2])
						{
							rSde = new ComplexBorderSide(bColors[2],bThickness[2],
								bStyles[2], dashValueLists[2], null);
						}
						if (bEdges[3])
						{
							bSde = new ComplexBorderSide(bColors[3],bThickness[3],
								bStyles[3], dashValueLists[3], null);
						}
						ComplexBorder border = new ComplexBorder(lSde, tSde, rSde, bSde);
                        // A coordinate in both headers is the sheet corner. The border is built
                        // but dropped, and the same rule holds in every cell-level record below.
                        if (col < headerRowSpan && col != -1 && row < headerColumnSpan && row != -1)
                        {
                            break;
                        }
                        else if (col < headerRowSpan && col != -1)
                        {
                            // Row-header target: row -1 is kept as the whole-column marker,
                            // otherwise the column-header rows are subtracted. col needs no shift
                            // because row-header columns start at file column 0. The existing
                            // direct style is read into ns first so that only Border changes.
                            RowHeaderStyleModel.GetDirectInfo(((row == -1) ? row : row - headerColumnSpan), col, ns);
                            ns.Border = border;
                            RowHeaderStyleModel.SetDirectInfo(((row == -1) ? row : row - headerColumnSpan), col, GetOrAddNamedStyle(ns));
                        }
                        else if (row < headerColumnSpan && row != -1)
                        {
                            // Column-header target, mirroring the row-header case: row is used as
                            // read, and col drops the row-header columns unless it is -1.
                            ColumnHeaderStyleModel.GetDirectInfo(row, ((col == -1) ? col : col - headerRowSpan), ns);
                            ns.Border = border;
                            ColumnHeaderStyleModel.SetDirectInfo(row, ((col == -1) ? col : col - headerRowSpan), GetOrAddNamedStyle(ns));
                        }
                        else
                        {
                            // Data area: both coordinates lose their header offsets. -1 survives
                            // untouched, so a record for a whole row, a whole column or the
                            // default still reaches the matching entry.
                            if (col != -1)
                            {
                                col -= headerRowSpan;
                            }

                            if (row != -1)
                            {
                                row -= headerColumnSpan;
                            }

                            // A concrete cell is set through the Cells indexer. Any remaining -1
                            // instead updates the style model's row, column or default entry,
                            // reading its current direct style into ns first so that other
                            // properties survive.
                            if (row >= 0 && col >= 0)
                            {
                                this.Cells[row, col].Border = border;
                            }
                            else
                            {
                                StyleModel.GetDirectInfo(row, col, ns);
                                ns.Border = border;
                                StyleModel.SetDirectInfo(row, col, GetOrAddNamedStyle(ns)); 
                            }
                        }
						break;
					}
				// Drag-and-drop flag: only the second byte is consulted, and any non-zero value
				// enables it. A later type-64 record can overwrite the same field.
				case 3:
					{
						byte first = br.ReadByte();
						byte dModal = br.ReadByte();

						this.allowDragDrop = System.Convert.ToBoolean(dModal,CultureInfo.InvariantCulture);
						break;
					}
				case 4:
					// One byte, read to advance the stream and not applied.
					byte tmp = br.ReadByte();
					break;
				// Back and fore colour record. Each colour is RGB plus a mode byte. Mode 0 applies
				// the RGB; in the data area, mode 128 instead asks
				// FormulaTokenHelpers.GetSystemColor for a colour indexed by the red byte. Any
				// other mode leaves that colour untouched.
				case 5:
					{
						int col = br.ReadInt32();
						int row = br.ReadInt32();
						int red = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int green = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int blue = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int defaultForeground = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
                        int rred = System.Convert.ToInt32(br.ReadByte(), CultureInfo.InvariantCulture);
						int rgreen = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int rblue = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int rdefaultForeground = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);

						System.Drawing.Color bColor = System.Drawing.Color.FromArgb(red, green, blue);
                        System.Drawing.Color bfColor = System.Drawing.Color.FromArgb(rred, rgreen, rblue);
						NamedStyle ns;
						ns = new NamedStyle();
						// The name is made unique from the stream position and tick count, like
						// the border records, but it only matters on the header paths that pass ns
						// to GetOrAddNamedStyle.
						ns.Name = "Color" +br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
						// Header paths honour only mode 0; mode 128 has no effect on row- or
						// column-header colours.
						if ((col<headerRowSpan)&&(col!=-1)&&(row<headerColumnSpan)&&(row!=-1))
						{
							break;
						}
						else if ((col<headerRowSpan)&&(col!=-1))
						{
							// The header's current direct style is read into ns before either
							// colour is set, so a record that changes only the fore colour keeps
							// the existing back colour.
							RowHeaderStyleModel.GetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, ns);
                            if (defaultForeground == 0)
                            {
                                ns.BackColor = bColor;
                            }
                            if (rdefaultForeground == 0)
                            {
                                ns.ForeColor = bfColor;
                            }
                            RowHeaderStyleModel.SetDirectInfo(((row == -1) ? row : row - headerColumnSpan), col, GetOrAddNamedStyle(ns));
						}
						else if ((row<headerColumnSpan)&&(row!=-1))
						{
							ColumnHeaderStyleModel.GetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), ns);
                            if (defaultForeground == 0)
                            {
                                ns.BackColor = bColor;
                            }
                            if (rdefaultForeground == 0)
                            {
                                ns.ForeColor = bfColor;
                            }
                            ColumnHeaderStyleModel.SetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), GetOrAddNamedStyle(ns));
						}
						else
						{
                            // The flag stays false for the rest of this case, so the
                            // white-background and black-text comparisons below never stop an
                            // assignment.
                            bool bSpread7Pallette = false;
							if (col!=-1)
							{
								col -=  headerRowSpan;
							}

							if (row!=-1)
							{
								row -=  headerColumnSpan;
							}
							// Data cells with both coordinates non-negative go through Cells. Each
							// colour is handled on its own, so a record can set the back colour,
							// the fore colour, both, or neither.
							if (col >= 0 && row >= 0)
							{
                                if (defaultForeground == 0)
                                {
                                    if (!bSpread7Pallette || !bColor.Equals(System.Drawing.Color.FromArgb(255, 255, 255)))
                                    this.Cells[row, col].BackColor = bColor;
                                }
                                else if (defaultForeground == 128)
                                {
                                    // Mode 128 treats the red byte as a lookup key for
                                    // FormulaTokenHelpers.GetSystemColor; green and blue are
                                    // ignored in this mode.
                                    this.Cells[row, col].BackColor = FormulaTokenHelpers.GetSystemColor(red);
                                }
                                if (rdefaultForeground == 0)
                                {
                                    if (!bSpread7Pallette || !bfColor.Equals(System.Drawing.Color.FromArgb(0, 0, 0)))
                                        this.Cells[row, col].ForeColor = bfColor;
                                }
                                else if (rdefaultForeground == 128)
                                {
                                    this.Cells[row, col].ForeColor = FormulaTokenHelpers.GetSystemColor(rred);
                                }
							}
							else
							{
								// Whole row, whole column or default: the current direct style is
								// read first so that only the colour properties change. It is
								// stored back through GetOrAddNamedStyle, like the header paths.
								StyleModel.GetDirectInfo(row, col, ns);

                                if (defaultForeground == 0)
                                {
                                    if (!bSpread7Pallette || !bColor.Equals(System.Drawing.Color.FromArgb(255, 255, 255)))
                                        ns.BackColor = bColor;
                                }
                                else if (defaultForeground == 128)
                                {
                                    ns.BackColor = FormulaTokenHelpers.GetSystemColor(red);
                                }
                                if (rdefaultForeground == 0)
                                {
                                    if (!bSpread7Pallette || !bfColor.Equals(System.Drawing.Color.FromArgb(0, 0, 0)))
                                        ns.ForeColor = bfColor;
                                }
                                else if (rdefaultForeground == 128)
                                {
                                    ns.ForeColor = FormulaTokenHelpers.GetSystemColor(rred);
                                }

								StyleModel.SetDirectInfo(row, col, GetOrAddNamedStyle(ns));
							}
						}
						break;
					}			
				// Column width record. The stored size is interpreted by the unit mode that a
				// type-50 record put in zoomPercent, so the same number yields different pixel
				// widths depending on which unit record came earlier.
				case 6:
					{
						int col = br.ReadInt32();
						double size = br.ReadDouble();

						// A Graphics for the screen (window handle zero) supplies text measurement
						// and horizontal DPI. It is disposed as soon as those two values are
						// taken, before the size is computed.
						Graphics g = null;
						g = Graphics.FromHwnd(IntPtr.Zero);
						try
						{
							bool flag1 = false;
							// The reference font comes from the column header's composite style.
							// When that is null, it falls back to the owner of the first
							// SpreadView, or to Control.DefaultFont when no view is attached yet.
							Font f = this.ColumnHeaderStyleModel.GetCompositeInfo(0, 0, -1, null).Font;
							if (f == null)
							{
								flag1 = false;
								if (this.spreadViews.Count > 0) 
								{
									f = ((SpreadView)this.spreadViews[0]).Owner.Font;
								}
								else
								{
									f = Control.DefaultFont;
								}
							}
							// The measured width of the character "1" in that font is the unit for
							// mode 1; MeasureString includes a small padding, so the unit is a
							// little wider than the glyph.
							SizeF sf1 = g.MeasureString("1", f);
							float fDpi = g.DpiX;
							g.Dispose();

							// Conversion depends on the unit mode. Mode 1 counts character widths,
							// mode 0 multiplies by 8 and then by DPI/96, and mode 2 multiplies by
							// DPI/1440. In all three, a size below -1 divides the default instead
							// of multiplying. Any other mode passes the stored size through
							// unchanged.
							switch (zoomPercent)
							{
								case 1:
									if (size == -1)
									{
										// -1 selects a default of eight characters; with a 7-pixel
										// digit that is 56 pixels.
										size = System.Convert.ToDouble(sf1.Width * 8, System.Globalization.CultureInfo.InvariantCulture);
									}
									else if (size<-1)
									{
										// Negative sizes below -1 divide the eight-character
										// default: -2 with a 7-pixel digit gives 56 / 2 = 28
										// pixels.
										size = System.Convert.ToDouble(sf1.Width * 8, System.Globalization.CultureInfo.InvariantCulture) / -size;
									}
									else
									{
										// A positive or zero size counts digits: 10 with a 7-pixel
										// digit gives 70 pixels, and 0 gives a zero-width column.
										size = System.Convert.ToDouble(sf1.Width, System.Globalization.CultureInfo.InvariantCulture) * size;
									}
									break;
								case 0:
									if (size == -1)
									{
										// Trace at 96 DPI: -1 becomes 8, then 8 * 8 * 96 / 96 = 64
										// pixels. -2 becomes 8 / 2 = 4, then 32 pixels. A stored
										// 10 becomes 8 * 10 = 80 pixels.
										size = 8;
									}
									else if (size<=-1)
									{
										size = 8/(-1 * size);
									}
									size = 8 * size * System.Convert.ToDouble(fDpi, System.Globalization.CultureInfo.InvariantCulture) / 96;
									break;
								case 2:
									if (size == -1)
									{
										// Trace at 96 DPI: 1440 gives 1440 * 96 / 1440 = 96
										// pixels. -1 uses 950 and gives 63.33, which
										// Convert.ToInt32 rounds to 63. -2 gives 475 and then
										// 31.67, rounded to 32.
										size = 950;
									}
									else if (size<=-1)
									{
										size = 950/(-1 * size);
									}
									size = (size*fDpi/1440);
									break;
							}
							// Columns inside the row header set RowHeaderColumnAxisModel without a
							// shift. Every other column loses the header offset, and -1 sets the
							// default width. Convert.ToInt32 rounds half to even, so 70.5 becomes
							// 70.
							if ((col<headerRowSpan)&&(col!=-1))
							{
								RowHeaderColumnAxisModel.SetSize(col, System.Convert.ToInt32(size, System.Globalization.CultureInfo.InvariantCulture));
							}
							else
							{
								if (col!=-1)
								{
									col -=  headerRowSpan;
								}
								ColumnAxisModel.SetSize(col, System.Convert.ToInt32(size, System.Globalization.CultureInfo.InvariantCulture));

							}
							if( flag1 && f != null )
							{
								f.Dispose();
							}
						}
						catch
						{
						}
						break;
					}				
				// Six flag bytes. Only the first, third and fifth are applied, each being true
				// when non-zero; the even-numbered bytes only advance the stream.
				case 7:
					{
						byte col1 = br.ReadByte();
						byte col2 = br.ReadByte();
						byte col3 = br.ReadByte();
						byte col4 = br.ReadByte();
						byte col5 = br.ReadByte();
						byte col6 = br.ReadByte();

						this.DataAutoCellTypes = System.Convert.ToBoolean(col1,CultureInfo.InvariantCulture);
						this.DataAutoHeadings = System.Convert.ToBoolean(col3,CultureInfo.InvariantCulture);
						this.DataAutoSizeColumns = System.Convert.ToBoolean(col5,CultureInfo.InvariantCulture);
						break;
					}
				// Reads a column index, a flag byte and a length-counted run of characters only to
				// advance the stream; the title is not stored. ReadChar may consume more than one
				// byte per character depending on the reader's encoding, so len counts characters,
				// not bytes.
				case 8:
			        {
					    int col = br.ReadInt32();
					    byte sheetAutoCellTypes = br.ReadByte();
					    int len = br.ReadInt32();
					    StringBuilder sb = new StringBuilder();
					    for (int i=0;i<len;i++)
					    {
						    sb.Append(br.ReadChar());
					    }
					    string title = sb.ToString();
				        break;
			        }
				// Both lengths come first, then the two character runs back to back. The row and
				// column titles are assembled but not applied.
				case 9:
					{
						int len = br.ReadInt32();
						int len2= br.ReadInt32();
						StringBuilder sb = new StringBuilder();
						for (int i=0;i<len;i++)
						{
							sb.Append(br.ReadChar());
						}
						string rTitle = sb.ToString();
						sb = new StringBuilder();
						for (int i=0;i<len2;i++)
						{
							sb.Append(br.ReadChar());
						}
						string cTitle = sb.ToString();
						break;
					}
				case 10:
					{
						// Three 16-bit values, read and discarded.
						br.ReadInt16();
						br.ReadInt16();
						br.ReadInt16();
						break;
					}
				// Six bytes of list settings, read to keep the stream aligned but not applied.
				case 11:
					{
						byte visible = br.ReadByte();
						int itemWidth = br.ReadInt16();
						byte showType = br.ReadByte();
						byte showBlank=br.ReadByte();
						byte sorted=br.ReadByte();
						break;
					}
				// Selection settings. Only the multiple-block byte acts: when it is non-zero the
				// policy becomes MultiRange, and when it is zero the current policy is kept rather
				// than reset.
				case 12:
					{
						byte directionForward = br.ReadByte();
						byte multipleSelBlocks = br.ReadByte();
						byte allowDrag = br.ReadByte();
						byte allowExtend = br.ReadByte();
						short selBorderType=br.ReadInt16();
						byte selBorderR=br.ReadByte();
						byte selBorderG=br.ReadByte();
						byte selBorderB=br.ReadByte();
						byte selBorderdefaultcolor=br.ReadByte();
						byte selReserved=br.ReadByte();

						if (System.Convert.ToBoolean(multipleSelBlocks,CultureInfo.InvariantCulture))
						{
							this.SelectionModel.SelectionPolicy = SelectionPolicy.MultiRange;
						}
						break;
					}
				// Font assignment by index into fontCache, which a type-63 record fills. When the
				// table is missing or the index is outside either array, the record is dropped
				// after its fields have been read.
				case 13:
					{
						int col = br.ReadInt32();
						int row = br.ReadInt32();
						short fontIndex = br.ReadInt16();
						if (fontCache == null || heightCache == null || fontIndex < 0 || fontIndex >= fontCache.Length || fontIndex >= heightCache.Length)
						{
							break;
						}
						NamedStyle ns = new NamedStyle();
						// Name uniqueness again comes from the position and tick count; data cells
						// with concrete coordinates bypass ns entirely.
						ns.Name = "Font"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
						if ((col<headerRowSpan)&&(col!=-1)&&(row<headerColumnSpan)&&(row!=-1))
						{
							break;
						}
						else if ((col<headerRowSpan)&&(col!=-1))
						{
							// The header's direct style is read before Font is replaced, so
							// alignment, colour and other properties set by earlier records are
							// kept.
							RowHeaderStyleModel.GetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, ns);
							ns.Font = fontCache[fontIndex];
							// heightCache counts how many header cells took each font index. Only
							// the two header paths increment it; data cells leave the count
							// unchanged.
							heightCache[fontIndex]++;
							RowHeaderStyleModel.SetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, GetOrAddNamedStyle(ns));
						}
						else if ((row<headerColumnSpan)&&(row!=-1))
						{
							ColumnHeaderStyleModel.GetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), ns);
							ns.Font = fontCache[fontIndex];
							heightCache[fontIndex]++;
							ColumnHeaderStyleModel.SetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), GetOrAddNamedStyle(ns));
						}
						else
						{
							// Data-area coordinates lose the header offsets; a concrete cell goes
							// through Cells, and a -1 coordinate updates the row, column or
							// default style.
							if (col!=-1)
							{
								col -=  headerRowSpan;
							}

							if (row!=-1)
							{
								row -=  headerColumnSpan;
							}

							if (row >= 0 && col >= 0)
							{
                                this.Cells[row, col].Font = fontCache[fontIndex];
							}
							else
							{
								StyleModel.GetDirectInfo(row, col, ns);
								ns.Font = fontCache[fontIndex];
								StyleModel.SetDirectInfo(row, col, GetOrAddNamedStyle(ns));
							}
						}
						break;
					}
				// Reads numVisFormats entries. Each has four coordinates, 8 skipped bytes and a
				// counted encoded string, and everything is discarded after reading.
				case 14:
                    {
                        short numVisFormats = br.ReadInt16();
                        for (int k = 0; k < numVisFormats; k++)
                        {
                            int frNonVis1Col = br.ReadInt32();
                            int frNonVis1Row = br.ReadInt32();
                            int frNonVis2Col = br.ReadInt32();
                            int frNonVis2Row = br.ReadInt32();

                            br.ReadBytes(8);

                            int cnt = br.ReadInt32();
                            string strTemp = FormulaTokenHelpers.ReadEncodedString(br, cnt, encoding);
                        }
                        
                        break;
                    }
				// Formula text fills the rest of the record. The 6-byte header plus two 4-byte
				// coordinates account for 14 bytes, so the string is recordLength - 14 bytes long.
				// Only data cells accept formulas: any coordinate in either header drops the
				// record.
				case 15:
					{
						int col1 = br.ReadInt32();
						int row1 = br.ReadInt32();
						string formula = FormulaTokenHelpers.ReadEncodedString(br, recordLength - 14, encoding);
						if ((col1<headerRowSpan)&&(col1!=-1)||(row1<headerColumnSpan)&&(row1!=-1))
						{
							break;
						}
						else
						{
							if (col1!=-1)
							{
								col1 -=  headerRowSpan;
							}

							if (row1!=-1)
							{
								row1 -=  headerColumnSpan;
							}
                            // SetFormula receives -1 unchanged, so a whole-row or whole-column
                            // record reaches the matching row or column formula.
                            SetFormula(row1 , col1, formula);
                        }
                        break;
					}
				// Tokenized formula of len bytes, parsed by ReadFormulaExpression before routing.
				// The stream therefore advances past it even when the target is a header and the
				// expression is thrown away.
				case 16:
					{
						int col = br.ReadInt32();
						int row = br.ReadInt32();
						byte isValueEval = br.ReadByte();
						byte culture = br.ReadByte();
						int len = br.ReadInt32();
                        FarPoint.CalcEngine.Expression expression = ReadFormulaExpression(br, len, encoding, svc);
                        // The condition reduces to "col inside the row header or row inside the
                        // column header", because the first clause implies the second. As with
                        // type 15, only data cells accept an expression.
                        if (col < headerRowSpan && col != -1 && row < headerColumnSpan && row != -1 ||
							col < headerRowSpan && col != -1 || row < headerColumnSpan && row != -1)
						{
							break;
						}
						else
						{
							if (col!=-1)
							{
								col -=  headerRowSpan;
							}

							if (row!=-1)
							{
								row -=  headerColumnSpan;
							}
                            // SetExpression receives the shifted coordinates; -1 still addresses a
                            // whole row or column.
                            SetExpression(row, col, expression);
						}
						break;
					}
				// Frozen counts are applied as read, without subtracting header spans, unlike the
				// cell coordinates elsewhere in this method.
				case 17:
					{
						int frozenCols = br.ReadInt32();
						int frozenRows = br.ReadInt32();
                           
						this.FrozenColumnCount = frozenCols;
						this.FrozenRowCount = frozenRows;
						break;
					}
				// Gray-area colour. The second RGB block is read only to advance the stream, and a
				// non-zero first mode byte keeps the current colour.
				case 18:
					{
						int red = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int green = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int blue = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int defaultGrayArea = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int hred = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int hgreen = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int hblue = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int hdefaultGrayArea = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						if (defaultGrayArea != 0) break;
						System.Drawing.Color bColor = System.Drawing.Color.FromArgb(red, green, blue);
						this.GrayAreaBackColor = bColor;
						break;
					}
				// Grid lines: mask bit 1 turns on horizontal lines and bit 2 vertical lines, both
				// flat and in the same colour. A cleared bit installs GridLineType.None. The
				// fourth colour byte is read but never consulted. Example: mask 3 draws both, mask
				// 2 only vertical.
				case 19:
					{
						short brMask = br.ReadInt16();

						int red = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int green = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int blue = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int defaultgc = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);

						bool bgrid = ((brMask & 1)!=0);
						bool bgrid2 = ((brMask & 2)!=0);
						System.Drawing.Color bColor = System.Drawing.Color.FromArgb(red, green, blue);

						if (bgrid == true)
						{
							HorizontalGridLine = new GridLine(GridLineType.Flat, bColor);
						}
						else
						{
							HorizontalGridLine = new GridLine(GridLineType.None);

						}
						if (bgrid2 == true)
						{
							VerticalGridLine = new GridLine(GridLineType.Flat, bColor);
						}
						else
						{
							VerticalGridLine = new GridLine(GridLineType.None);
						}

						break;
					}
				// Header auto-text codes are cast straight to HeaderAutoText, with -1 mapped to
				// Blank. The starting numbers are applied as read.
				case 20:
					{
						short colAutoText=br.ReadInt16();
						short rowAutoText=br.ReadInt16();
						int colCount = br.ReadInt32();
						int rowCount =  br.ReadInt32();

						this.ColumnHeaderAutoText =((colAutoText!=(-1))? (HeaderAutoText)colAutoText : HeaderAutoText.Blank);
						this.RowHeaderAutoText = ((rowAutoText!=(-1))? (HeaderAutoText)rowAutoText : HeaderAutoText.Blank);
						this.StartingColumnNumber = colCount;
						this.StartingRowNumber = rowCount;
						break;
					}
				// Integer tag, routed like the other cell records and stored through each model's
				// SetTag. The string form is type 96.
				case 21:
					{
						int col = br.ReadInt32();
						int row = br.ReadInt32();
						int tag = br.ReadInt32();
						if ((col<headerRowSpan)&&(col!=-1)&&(row<headerColumnSpan)&&(row!=-1))
						{
							break;
						}
						else if ((col<headerRowSpan)&&(col!=-1))
						{
							RowHeaderDataModel.SetTag((row==-1)? row : row - headerColumnSpan , col, tag);
						}
						else if ((row<headerColumnSpan)&&(row!=-1))
						{
							ColumnHeaderDataModel.SetTag(row,  ((col==-1)? col : col - headerRowSpan), tag);
						}
						else
						{
							if (col!=-1)
							{
								col -=  headerRowSpan;
							}

							if (row!=-1)
							{
								row -=  headerColumnSpan;
							}
							DataModel.SetTag(row, col, tag);
						}
						break;
					}
				// Iteration settings: any non-zero byte enables iteration. The count and change
				// limit are applied as read, with no range check.
				case 22:
					{
						byte iterationByte=br.ReadByte();
						short maxIterations=br.ReadInt16();
						double maxChange = br.ReadDouble();

						this.Iteration = (iterationByte != 0);
						this.MaximumIterations = maxIterations;
						this.MaximumChange=maxChange;
						break;
					}
				// Locked flag. The header paths use Convert.ToBoolean, where any non-zero value
				// locks. The data paths compare with 1, so a stored 2 locks a header cell but
				// unlocks a data cell.
				case 23:
					{
						int col = br.ReadInt32();
						int row = br.ReadInt32();
						byte locked = br.ReadByte();
						NamedStyle ns = new NamedStyle();
						// ns is created before routing and used only by the header paths and the
						// whole-row, whole-column or default path.
						if ((col<headerRowSpan)&&(col!=-1)&&(row<headerColumnSpan)&&(row!=-1))
						{
							break;
						}
						else if ((col<headerRowSpan)&&(col!=-1))
						{
							RowHeaderStyleModel.GetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, ns);
							ns.Locked = System.Convert.ToBoolean(locked,CultureInfo.InvariantCulture);
							RowHeaderStyleModel.SetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, GetOrAddNamedStyle(ns));
						}
						else if ((row<headerColumnSpan)&&(row!=-1))
						{
							ColumnHeaderStyleModel.GetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), ns);
							ns.Locked = System.Convert.ToBoolean(locked,CultureInfo.InvariantCulture);
							ColumnHeaderStyleModel.SetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), GetOrAddNamedStyle(ns));
						}
						else
						{
							if (col!=-1)
							{
								col -=  headerRowSpan;
							}

							if (row!=-1)
							{
								row -=  headerColumnSpan;
							}

							if (row >= 0 && col >= 0)
							{
								// The comparison with 1 maps 0 to unlocked and 1 to locked; any
								// other byte also comes out unlocked here.
								this.Cells[row, col].Locked = (System.Convert.ToInt32(locked,CultureInfo.InvariantCulture) == 1 ? true : false);
							}
							else
							{
								StyleModel.GetDirectInfo(row, col, ns);
								ns.Locked = (System.Convert.ToInt32(locked,CultureInfo.InvariantCulture) == 1 ? true : false);
								StyleModel.SetDirectInfo(row, col, GetOrAddNamedStyle(ns));
							}
						}
					}
					// This break sits after the case's closing brace but still ends case 23. The
					// corner break inside the braces also exits the switch.
					break;
				// Locked-cell colours: two RGB blocks, each applied only when its mode byte is 0.
				// Convert.ToByte on a byte simply returns it.
				case 24:
					{
						byte locked1Red = System.Convert.ToByte(br.ReadByte(),CultureInfo.InvariantCulture);
						byte locked1Green = System.Convert.ToByte(br.ReadByte(),CultureInfo.InvariantCulture);
						byte locked1Blue = System.Convert.ToByte(br.ReadByte(),CultureInfo.InvariantCulture);
						byte locked1Default = System.Convert.ToByte(br.ReadByte(),CultureInfo.InvariantCulture);
						byte locked2Red = System.Convert.ToByte(br.ReadByte(),CultureInfo.InvariantCulture);
						byte locked2Green = System.Convert.ToByte(br.ReadByte(),CultureInfo.InvariantCulture);
						byte locked2Blue = System.Convert.ToByte(br.ReadByte(),CultureInfo.InvariantCulture);
						byte locked2Default = System.Convert.ToByte(br.ReadByte(),CultureInfo.InvariantCulture);

						if (locked1Default == 0)
						{
							this.LockBackColor = System.Drawing.Color.FromArgb(locked1Red, locked1Green, locked1Blue);
						}

						if (locked2Default == 0)
						{
							this.LockForeColor = System.Drawing.Color.FromArgb(locked2Red, locked2Green, locked2Blue);
						}
						break;
					}
				// Grid size is read as columns then rows and applied directly. These counts are
				// not reduced by the header spans.
				case 25:
					{
						int col = br.ReadInt32();
						int row = br.ReadInt32();
						this.ColumnCount = col;
						this.RowCount = row;
						break;
					}
				// Custom names: nameCode entries, each holding a name length, an expression
				// length, the encoded name and the tokenized expression. The total length len is
				// not consulted, and retVal never changes, so exactly nameCode entries are read.
				case 28:
					{
						short nameCode = br.ReadInt16();
						int len = br.ReadInt32();
						bool retVal = true;
                        // The array is replaced rather than extended. A second record of this type
                        // discards the names the first one recorded here, though AddCustomName has
                        // already registered them.
                        this.columnNames = new string[nameCode];
						for (int i=0;(i<nameCode) && retVal; i++ )
						{
							int tmp1 = br.ReadInt32();
							int tmp2 = br.ReadInt32();
                            string strTemp = FormulaTokenHelpers.ReadEncodedString(br, tmp1, encoding);
                            FarPoint.CalcEngine.Expression exp = ReadFormulaExpression(br, tmp2, encoding, svc); 
												
							// Each name is registered with its parsed expression before being
							// stored at index i, so columnNames keeps file order.
							AddCustomName(strTemp, exp);
							this.columnNames[i] = strTemp;
						}					
						break;
					}
				// The 16-bit code is cast straight to OperationMode, so a value outside that enum
				// is stored as an undefined member without error.
				case 29:
					{
						short opModeCode = br.ReadInt16();
						this.OperationMode = (OperationMode)opModeCode;
						break;
					}
				// Any non-zero byte protects the sheet.
				case 31:
					{
						byte protect = br.ReadByte();
						Protect = System.Convert.ToBoolean(protect , CultureInfo.InvariantCulture);
						break;
					}
				// Codes 0 and 1 both select A1 and code 2 selects R1C1; any other code keeps the
				// current reference style.
				case 32:
					{
						short style = br.ReadInt16();
						switch(style)
						{
							case 0:
								this.ReferenceStyle = ReferenceStyle.A1;
                                break;
							case 1:
								this.ReferenceStyle = ReferenceStyle.A1;
								break;
							case 2:
								this.ReferenceStyle = ReferenceStyle.R1C1;
								break;
							default:
								break;
						}
						break;
					}
				// Two flag bytes, each true when non-zero, for the column and row restrictions.
				case 33:
					{
						byte resCol = br.ReadByte();
						byte resRow = br.ReadByte();
                        RestrictColumns = System.Convert.ToBoolean(resCol, CultureInfo.InvariantCulture);
                        RestrictRows = System.Convert.ToBoolean(resRow, CultureInfo.InvariantCulture);
                        break;
					}
				// Row height, converted to a count and then scaled by vertical DPI / 1440. Units 0
				// and 1 multiply by 20 first, while unit 2 uses the value as is. A height of zero
				// or less, or any other unit, leaves the count at 0 and produces a zero height.
				case 34:
					{
						int row = br.ReadInt32();
						double height = br.ReadDouble();
						int cnt = 0;
						Graphics g = null;

						// A screen Graphics supplies vertical DPI only, and it is disposed before
						// the conversion.
						g = Graphics.FromHwnd(IntPtr.Zero);
						double dResY = System.Convert.ToDouble(g.DpiY, CultureInfo.InvariantCulture);
						g.Dispose();
						if (height > 0)
						{
							switch (zoomPercent)
							{
                                case 0:
									// Units 0 and 1 are multiplied by 20 and rounded. Example: 15
									// becomes 300, and 12.75 becomes 255.
									cnt = System.Convert.ToInt32(height*20,CultureInfo.InvariantCulture);
									break;
                                case 1:
									cnt = System.Convert.ToInt32(height*20,CultureInfo.InvariantCulture);
									break;
                                case 2:
									cnt = System.Convert.ToInt32(height, CultureInfo.InvariantCulture);
									break;
								default:
									break;
							}
						}
                        // Trace: a count of 300 at 96 DPI gives 300 * 96 / 1440 = 20 pixels, and
                        // at 120 DPI gives 25.
                        double size = cnt * dResY / 1440;
                        
                        // Rows inside the column header go to ColumnHeaderRowAxisModel without a
                        // shift. Other rows lose the header offset, and -1 sets the default
                        // height.
                        if ((row < headerColumnSpan) && (row != -1))
						{
							ColumnHeaderRowAxisModel.SetSize(row, System.Convert.ToInt32(size, System.Globalization.CultureInfo.InvariantCulture));
						}
						else
						{
							if (row !=-1)
							{
								row -=  headerColumnSpan;
							}
							RowAxisModel.SetSize(row, System.Convert.ToInt32(size, System.Globalization.CultureInfo.InvariantCulture));
						}
						break;
					}
				// Five font flag bytes, read and discarded.
				case 35:
					{
						byte fb = br.ReadByte();
						byte fi = br.ReadByte();
						byte fu = br.ReadByte();
						byte fs = br.ReadByte();
						byte fst = br.ReadByte();
                        break;

					}
				// A 16-bit colour index, read and discarded.
				case 36:
					{
						short colorIndex = br.ReadInt16();
						break;
					}
				// Header and footer colours come in four RGB-plus-mode blocks. Mode 0 keeps the
				// header back, header fore and footer back colours. The fourth block ignores its
				// mode byte: a red byte of 20 selects SystemColors.ControlLightLight, and anything
				// else is taken as RGB.
				case 37:
					{
						int bRed = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int bGreen = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int bBlue = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int bDefault = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int fRed = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int fGreen = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int fBlue = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int fDefault = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int lRed = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int lGreen = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int lBlue = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int lDefault = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int hoRed = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int hoGreen = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int hoBlue = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int hoDefault = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						if (bDefault == 0)
						{
                            this.headerBackColor = Color.FromArgb(bRed, bGreen, bBlue);
						}
						if (fDefault == 0)
						{
                            this.headerForeColor = Color.FromArgb(fRed, fGreen, fBlue);
						}
						if (lDefault == 0)
						{
                            this.footerBackColor = Color.FromArgb(lRed, lGreen, lBlue);
						}
						// The fore colour of the fourth block is always assigned, either from the
						// red-byte test or from RGB, so this field changes on every record of this
						// type.
						if (hoRed == 20)
						{
                            this.footerForeColor = System.Drawing.SystemColors.ControlLightLight;
						}
						else
						{
                            this.footerForeColor = Color.FromArgb(hoRed, hoGreen, hoBlue);
						}
						// The stored header colours are then pushed to the corner style and to
						// both header default styles. The two footer colours live only in fields,
						// where the static-text record (type 48) picks them up for its bevel
						// borders.
						if (bDefault == 0)
						{
							SheetCornerStyle.BackColor = this.headerBackColor;
							this.ColumnHeader.DefaultStyle.BackColor =  this.headerBackColor;
							this.RowHeader.DefaultStyle.BackColor =  this.headerBackColor;
						}
						if (fDefault == 0)
						{
                            this.ColumnHeader.DefaultStyle.ForeColor = headerForeColor;
                            this.RowHeader.DefaultStyle.ForeColor = headerForeColor;
							SheetCornerStyle.ForeColor =  this.headerForeColor;
						}
						break;
					}
				// Button cell: fixed fields, four colour blocks, then the caption and optional up
				// and down pictures. upFlags and downFlags decide whether each picture is present
				// and in which format it is stored.
				case 38:
					{
						System.Drawing.Bitmap tbup = null;
						System.Drawing.Bitmap tbdown = null;
						int col = br.ReadInt32();
						int row = br.ReadInt32();
						// state is read as a 32-bit integer and widened to long, so the bit tests
						// below see at most 32 significant bits.
						long state = br.ReadInt32();
						short upFlags = br.ReadInt16();
						short downFlags = br.ReadInt16();
						short twoState = br.ReadInt16();
						short shadowSize = br.ReadInt16();
						ButtonCellType bc = new ButtonCellType();

						int rb = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int gb = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int bb = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						br.ReadByte();
						// Pure white (255,255,255) counts as "not set", so the cell type keeps its
						// default colour. The same rule applies to the text, light and dark
						// colours.
						if (rb != 255 || gb != 255 || bb != 255)
						{
							bc.ButtonColor = System.Drawing.Color.FromArgb(rb, gb, bb);
						}
						rb = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						gb = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						bb = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						br.ReadByte();
						if (rb != 255 || gb != 255 || bb != 255)
						{
							bc.TextColor = System.Drawing.Color.FromArgb(rb, gb, bb);
						}
						rb = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						gb = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						bb = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						br.ReadByte();
						if (rb != 255 || gb != 255 || bb != 255)
						{
							bc.LightColor = System.Drawing.Color.FromArgb(rb, gb, bb);
						}
						// Four bytes between colour blocks are skipped so that each following
						// block starts on its own field.
						br.ReadBytes(4);
						rb = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						gb = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						bb = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						br.ReadByte();
						if (rb != 255 || gb != 255 || bb != 255)
						{
							bc.DarkColor = System.Drawing.Color.FromArgb(rb, gb, bb);
						}
						// Two more 4-byte gaps are skipped before the three length fields.
						br.ReadBytes(4);
						br.ReadBytes(4);
						int cbtext = br.ReadInt32();
						int cb2 = br.ReadInt32();
						int cb3 = br.ReadInt32();
                        // The caption is read before either picture, so picture bytes follow the
                        // string directly in the stream.
                        string sbText = FormulaTokenHelpers.ReadEncodedString(br, cbtext, encoding);
						// Up picture: with bit 4 set, bit 2 reads a DIB to the end via
						// ReadDibBitmapToEnd, and otherwise bit 1 reads a length-prefixed DIB.
						// Without bit 4 the cb2 bytes are skipped. With bit 4 but neither bit 2
						// nor bit 1, nothing is consumed.
						if (cb2 != 0)
						{
							if ((upFlags & (4)) != 0)
							{
								if ((upFlags & (2))!=0)
								{
                                    tbup = FormulaTokenHelpers.ReadDibBitmapToEnd(br);
								} 
								else if ((upFlags & (1))!=0)
								{
                                    tbup = FormulaTokenHelpers.ReadPrefixedDibBitmap(br);
								}
							}
							else
							{
								br.ReadBytes(cb2);
							}
                        }
						// Down picture: the same flag rules, using downFlags and cb3, read after
						// the up picture.
						if (cb3!=0)
						{
							if ((downFlags & 4)!=0)
							{
								if ((downFlags & (2))!=0)
								{
                                    tbdown = FormulaTokenHelpers.ReadDibBitmapToEnd(br);
								} 
								else if ((downFlags & 1)!=0)
								{
                                    tbdown = FormulaTokenHelpers.ReadPrefixedDibBitmap(br);
								}
							} 
							else
							{
								br.ReadBytes(cb3);
                            }
                        }

						bc.Text = sbText;
			            bc.ShadowSize = shadowSize;
						// State bits 2, 4, 8 and 16 each select a text-and-picture layout. The
						// checks run in ascending order, so the highest set bit wins: 2|8 ends as
						// TextLeftPictRight.
						if ((state & (2))!=0)
						{
							bc.TextAlign = ButtonTextAlign.TextTopPictBottom;
						}
			            if ((state & (4))!=0)
						{
							bc.TextAlign = ButtonTextAlign.TextBottomPictTop;
						}
			            if ((state & (8))!=0)
						{
							bc.TextAlign = ButtonTextAlign.TextLeftPictRight;
						}
			            if ((state & (16))!=0)
						{
							bc.TextAlign = ButtonTextAlign.TextRightPictLeft;
						}
						// Only a stored value of exactly 1 enables two-state mode; 2 or -1 leave
						// it off.
						bc.TwoState = (twoState ==1);
						if (tbup != null)
						{
							bc.Picture = tbup;
						}
						if (tbdown != null)
						{
							bc.PictureDown = tbdown;
						}
						// s carries only the cell type and the alignments. Compose later overlays
						// it onto whatever direct style the target already has.
						StyleInfo s = new StyleInfo();
                        // The XML serialization is the equality key. An earlier button whose XML
                        // matches is reused in place of bc, so identical buttons across many cells
                        // share one ButtonCellType instance. Only on a miss is bc appended to both
                        // lists, which keeps them index-aligned.
                        string objString = Serializer.GetObjectXml(bc, "root");
                        bool bReused = false;
                        int curCount = -1;
                        for (int jj = 0; jj < cachedRows.Count; jj++)
                        {
                            if (cachedRows[jj] is ButtonCellType && string.Compare(objString, cachedColumns[jj].ToString()) == 0)
                            {
                                bReused = true;
                                curCount = jj;
                                break;
                            }
                        }
                        if (!bReused)
                        {
                            cachedRows.Add(bc);
                            cachedColumns.Add(objString);
                        }
			            // Vertical alignment bits are tested top, then center, then bottom. The
			            // first hit wins, and with none set the alignment stays unset so the
			            // existing style shows through.
			            if ((state & 0x10000)!=0)
			            {
							s.VerticalAlignment = CellVerticalAlignment.Top;
						}
						else if ((state & 0x20000)!=0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Center;
						}
						else if ((state & 0x40000)!=0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Bottom;
						}
						// Horizontal alignment: 0x100000 means left; 0x200000 or bit 1 means
						// center; 0x400000 or bit 2 means right. Bit 2 also chose the text layout
						// above, so a state of 2 yields TextTopPictBottom together with right
						// alignment.
						if ((state & 0x100000)!=0)
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Left;
						}
						else if (((state & 0x200000)!=0) || ((state & 1) != 0))
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Center;
						}
						else if (((state & 0x400000)!=0)||((state & 2)!=0))
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Right;
                        }

						// Cell-type records route like the style records: corner dropped, headers
						// through a named style, data area through a plain StyleInfo.
						if ((col < headerRowSpan) && (col != -1) && (row < headerColumnSpan) && (row!=-1))
						{
							break;
						}
						else if ((col < headerRowSpan) && (col != -1))
						{
                            // A fresh NamedStyle receives the header cell's direct style.
                            // Compose(s, true) then overlays the chosen cell type and alignments
                            // before the style is named and registered.
                            NamedStyle tNs = new NamedStyle();
							RowHeaderStyleModel.GetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, tNs);
                            // curCount points at the cached instance whenever bReused is true, so
                            // the cast targets the object found by the XML lookup.
                            s.CellType = (bReused) ? (CellType.ButtonCellType)cachedRows[curCount] : bc;
							tNs.Compose(s, true);
							tNs.Name = "Button"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
							RowHeaderStyleModel.SetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, GetOrAddNamedStyle(tNs));
						}
						else if ((row < headerColumnSpan) && (row!=-1))
						{
                            NamedStyle tNs = new NamedStyle();
							ColumnHeaderStyleModel.GetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), tNs);
                            s.CellType = (bReused) ? (CellType.ButtonCellType)cachedRows[curCount] : bc;
							tNs.Compose(s, true);
							tNs.Name = "Button"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
							ColumnHeaderStyleModel.SetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), GetOrAddNamedStyle(tNs));
                        }
						else
						{
							// Data cells use a plain StyleInfo written back with SetDirectInfo,
							// without creating a named style; -1 coordinates still address whole
							// rows, columns or the default.
							StyleInfo tNs = new StyleInfo();
							if (col!=-1)
							{
								col -=  headerRowSpan;
							}

							if (row!=-1)
							{
								row -=  headerColumnSpan;
							}
							StyleModel.GetDirectInfo(row, col, tNs);
                            s.CellType = (bReused) ? (CellType.ButtonCellType)cachedRows[curCount] : bc;
                            tNs.Compose(s, true);
							StyleModel.SetDirectInfo(row, col, tNs);
						}
						break;
					}
				// Check box: a state word, nine picture flag words, the caption length, nine
				// picture lengths, the caption, then the pictures in stored order.
				case 39:
					{
                        int col = br.ReadInt32();
						int row = br.ReadInt32();
						int stateFlag = br.ReadInt32();
						short[] pictureFlags = new short[9];
						for (int i = 0; i < pictureFlags.Length; i++)
						{
							pictureFlags[i] = br.ReadInt16();
						}
						int namelen = br.ReadInt32();
						int[] pictureLengths = new int[9];
						for (int i = 0; i < pictureLengths.Length; i++)
						{
							pictureLengths[i] = br.ReadInt32();
						}
                        string name = FormulaTokenHelpers.ReadEncodedString(br, namelen, encoding);
						System.Drawing.Bitmap[] pictures = new System.Drawing.Bitmap[9];

                        for (int i = 0; i < pictures.Length; i++)
                        {
                            // A picture is read only when its length is non-zero and flag bit 4 is
                            // set. Bit 2 then reads a DIB to the end, or bit 1 reads a
                            // length-prefixed DIB. A picture without bit 4 consumes no bytes here.
                            if (pictureLengths[i] != 0 && (pictureFlags[i] & 4) != 0)
                            {
                                if ((pictureFlags[i] & 2) != 0)
                                {
                                    pictures[i] = FormulaTokenHelpers.ReadDibBitmapToEnd(br);
                                }
                                else if ((pictureFlags[i] & 1) != 0)
                                {
                                    pictures[i] = FormulaTokenHelpers.ReadPrefixedDibBitmap(br);
                                }
                            }
                        }
						StyleInfo s = new StyleInfo();
                        
						CheckBoxCellType cbt = new CheckBoxCellType();

						// Maps stored slots to cbt.Picture slots. Target 2 takes stored slot 3,
						// target 3 takes stored slot 4, and target 4 takes stored slot 2; the
						// other slots keep their index. A missing picture leaves the cell type's
						// default in that slot.
						int[] pictureOrder = new int[] { 0, 1, 3, 4, 2, 5, 6, 7, 8 };
						for (int i = 0; i < pictureOrder.Length; i++)
						{
							if (pictures[pictureOrder[i]] != null)
							{
								cbt.Picture[i] = pictures[pictureOrder[i]];
							}
						}
						cbt.Caption = name;
						// Both bits 2 and 4 (mask 6) must be set for three-state; either alone
						// leaves two states.
						if ( (stateFlag & (6)) == 6)
						{
							cbt.ThreeState = true;
						}
						// Bit 32 places the caption on the left of the box picture.
						if ( (stateFlag & (32))==(32))
						{
							cbt.TextAlign = ButtonTextAlign.TextLeftPictRight;
						}
						// Both bits of 768 (256 and 512) must be set to center. The general
						// alignment checks below run afterwards and can still override it.
						if ( (stateFlag & 768) ==  768)
						{
							s.HorizontalAlignment =CellHorizontalAlignment.Center;
						}
                        if ((stateFlag & 0x10000) != 0)
                        {
                            s.VerticalAlignment = CellVerticalAlignment.Top;
                        }
                        else if ((stateFlag & 0x20000) != 0)
                        {
                            s.VerticalAlignment = CellVerticalAlignment.Center;
                        }
                        else if ((stateFlag & 0x40000) != 0)
                        {
                            s.VerticalAlignment = CellVerticalAlignment.Bottom;
                        }

                        // As in the other cell types, bit 2 also counts as right alignment when no
                        // left or center bit is set. Bits 2 and 4, which together signal
                        // three-state, therefore right-align too.
                        if ((stateFlag & 0x100000) != 0)
                        {
                            s.HorizontalAlignment = CellHorizontalAlignment.Left;
                        }
                        else if (((stateFlag & 0x200000) != 0) || ((stateFlag & 1) != 0))
                        {
                            s.HorizontalAlignment = CellHorizontalAlignment.Center;
                        }
                        else if (((stateFlag & 0x400000) != 0) || ((stateFlag & 2) != 0))
                        {
                            s.HorizontalAlignment = CellHorizontalAlignment.Right;
                        }


                        // Same XML-keyed reuse as the button record: a matching CheckBoxCellType
                        // already in the cache replaces cbt for this cell.
                        string objString = Serializer.GetObjectXml(cbt, "root");
                        bool bReused = false;
                        int curCount = -1;
                        for (int jj = 0; jj < cachedRows.Count; jj++)
                        {
                            if (cachedRows[jj] is CheckBoxCellType && string.Compare(objString, cachedColumns[jj].ToString()) == 0)
                            {
                                bReused = true;
                                curCount = jj;
                                break;
                            }
                        }
                        if (!bReused)
                        {
                            cachedRows.Add(cbt);
                            cachedColumns.Add(objString);
                        }

						if ((col < headerRowSpan) && (col != -1) && (row < headerColumnSpan) && (row!=-1))
						{
							break;
						}
						else if ((col < headerRowSpan) && (col != -1))
						{
                            // Header check boxes go through a uniquely named style built from the
                            // existing direct style plus s.
                            NamedStyle tns = new NamedStyle();
							RowHeaderStyleModel.GetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, tns);
                            s.CellType = (bReused) ? (CellType.CheckBoxCellType)cachedRows[curCount] : cbt;
							tns.Compose(s, true);
							tns.Name = "CheckBox"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
							RowHeaderStyleModel.SetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, GetOrAddNamedStyle(tns));
                        }
						else if ((row < headerColumnSpan) && (row!=-1))
						{
                            NamedStyle tns = new NamedStyle();
							ColumnHeaderStyleModel.GetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), tns);
                            s.CellType = (bReused) ? (CellType.CheckBoxCellType)cachedRows[curCount] : cbt;
							tns.Compose(s, true);
							tns.Name = "CheckBox"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
							ColumnHeaderStyleModel.SetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), GetOrAddNamedStyle(tns));
						}
						else
						{
							StyleInfo tns = new StyleInfo();
							if (col!=-1)
							{
								col -=  headerRowSpan;
							}

							if (row!=-1)
							{
								row -=  headerColumnSpan;
							}

							StyleModel.GetDirectInfo(row, col, tns);
                            s.CellType = (bReused) ? (CellType.CheckBoxCellType)cachedRows[curCount] : cbt;
                            tns.Compose(s, true);
							StyleModel.SetDirectInfo(row, col, tns);
						}
						break;
					}
				// Combo box items stored as tab- or NUL-terminated character runs that fill the
				// record after three integers.
				case 40:
					{
						ArrayList itemText = new ArrayList();
						int col = br.ReadInt32();
						int row = br.ReadInt32();
						int mt = br.ReadInt32();
						// ii counts characters consumed, one per appended character plus one for
						// each terminator, and the loop stops at recordLength - 25. Trace with a
						// limit of 5: "ab" plus tab brings ii to 3, then "c" plus tab brings it to
						// 5, yielding two items.
						for (int ii = 0; ii < (recordLength-(25)); )
						{
							StringBuilder sb = new StringBuilder();
							char ch = br.ReadChar();

							// A terminator directly after the previous one produces an empty item,
							// which is kept in the list.
							while ((ch != '\t') && (ch != (char)0))
							{
								sb.Append(ch);
								ch = br.ReadChar();
								ii++;
							}
							itemText.Add(sb.ToString());
							ii++;
						}
						StyleInfo s = new StyleInfo();
						ComboBoxCellType c1 = new ComboBoxCellType();
						string[] text = new string[itemText.Count];
						for (int ii = 0; ii < itemText.Count; ii++)
						{
							text[ii] = itemText[ii].ToString();
						}
						// Items are set before serialization, so the cache key includes the whole
						// list. Two combos differing in one item are therefore kept apart.
						c1.Items = text;

						// Alignment uses the same bit layout as the other cell types, written here
						// as single-line branches.
						if ( (mt & 0x10000)!=0)s.VerticalAlignment = CellVerticalAlignment.Top;
						else if ( (mt & 0x20000)!=0) s.VerticalAlignment = CellVerticalAlignment.Center;
						else if ( (mt & 0x40000)!=0)s.VerticalAlignment = CellVerticalAlignment.Bottom;
						if ( (mt & 0x100000)!=0) s.HorizontalAlignment = CellHorizontalAlignment.Left;
						else if (((mt & 0x200000)!=0) || ((mt & 1)!=0)) s.HorizontalAlignment = CellHorizontalAlignment.Center;
						else if (((mt & 0x400000)!=0) || ((mt & 2)!=0)) s.HorizontalAlignment = CellHorizontalAlignment.Right;

                        // An identical combo box, items and alignment-free settings alike, is
                        // shared through the cache rather than duplicated per cell.
                        string objString = Serializer.GetObjectXml(c1, "root");
                        bool bReused = false;
                        int curCount = -1;
                        for (int jj = 0; jj < cachedRows.Count; jj++)
                        {
                            if (cachedRows[jj] is ComboBoxCellType && string.Compare(objString, cachedColumns[jj].ToString()) == 0)
                            {
                                bReused = true;
                                curCount = jj;
                                break;
                            }
                        }
                        if (!bReused)
                        {
                            cachedRows.Add(c1);
                            cachedColumns.Add(objString);
                        }
						

						if ((col < headerRowSpan) && (col != -1) && (row < headerColumnSpan) && (row!=-1))
						{
							break;
						}
						else if ((col < headerRowSpan) && (col != -1))
						{
                            // The row-header path composes onto the existing direct style and
                            // registers the result under a unique ComboBox name.
                            NamedStyle ns = new NamedStyle();
							RowHeaderStyleModel.GetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, ns);
                            s.CellType = (bReused) ? (CellType.ComboBoxCellType)cachedRows[curCount] : c1;
							ns.Compose(s, true);
							ns.Name = "ComboBox"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
							RowHeaderStyleModel.SetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, GetOrAddNamedStyle(ns));
						}
						else if ((row < headerColumnSpan) && (row!=-1))
						{                            
                            NamedStyle ns = new NamedStyle();
							ColumnHeaderStyleModel.GetDirectInfo(row,((col==-1)? col : col - headerRowSpan), ns);
                            s.CellType = (bReused) ? (CellType.ComboBoxCellType)cachedRows[curCount] : c1;
							ns.Compose(s, true);
							ns.Name = "ComboBox"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
							ColumnHeaderStyleModel.SetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), GetOrAddNamedStyle(ns));
						}
						else
						{
							// Data-area combos are written directly as a StyleInfo, with -1
							// reaching whole rows, columns or the default.
							StyleInfo ns = new StyleInfo();
							if (col!=-1)
							{
								col -=  headerRowSpan;
							}

							if (row!=-1)
							{
								row -=  headerColumnSpan;
							}

							StyleModel.GetDirectInfo(row, col, ns);
                            s.CellType = (bReused) ? (CellType.ComboBoxCellType)cachedRows[curCount] : c1;
                            ns.Compose(s, true);
							StyleModel.SetDirectInfo(row, col, ns);
						}
						break;
					}
				// Date cell: a validation range, a display format and a text layout, built into
				// one DateTimeCellType.
				case 41:
					{
						int col = br.ReadInt32();
						int row = br.ReadInt32();
						int styleMask1 = br.ReadInt32();
						byte valid = br.ReadByte();
						byte clientSideValid = br.ReadByte();
						short formatType = br.ReadInt16();
						short separator = br.ReadInt16();
						byte century = br.ReadByte();
						byte spinButton = br.ReadByte();
						short minYear = br.ReadInt16();
						short minMonth =  br.ReadInt16();
						short minDay = br.ReadInt16();
						short maxYear = br.ReadInt16();
						short maxMonth =  br.ReadInt16();
						short maxDay =  br.ReadInt16();

						StyleInfo s = new StyleInfo();
						DateTimeCellType dtc = new DateTimeCellType();
						dtc.SpinButton = System.Convert.ToBoolean(spinButton,CultureInfo.InvariantCulture);

						// The range applies only when clientSideValid is set. Bad months become 1,
						// and days outside 1..DaysInMonth become 1; for example 2023-02-30 becomes
						// 2023-02-01. The year is not clamped, so a year outside 1..9999 makes
						// DaysInMonth or the DateTime constructor throw.
						if (System.Convert.ToBoolean(clientSideValid,CultureInfo.InvariantCulture))
						{
							if (minMonth <1 || minMonth > 12)
							{
								minMonth = 1;
							}
							if (minDay <1 || minDay > System.DateTime.DaysInMonth(minYear,minMonth))
							{
								minDay = 1;
							}
							if (maxMonth <1 || maxMonth > 12)
							{
								maxMonth = 1;
							}
							if (maxDay <1 || maxDay > System.DateTime.DaysInMonth(maxYear,maxMonth))
							{
								maxDay = 1;
							}
							DateTime mind = new DateTime(minYear,minMonth,minDay);
							DateTime maxd = new DateTime(maxYear,maxMonth,maxDay);
							dtc.MaximumDate = maxd;
							dtc.MinimumDate = mind;
						}
						// ShortDate is the fallback when valid is 0 or when formatType matches
						// none of the codes below.
						dtc.DateTimeFormat = DateTimeFormat.ShortDate;
						// The low byte of the current culture's LCID decides whether explicit
						// patterns built around '/' are used. The resulting format therefore
						// depends on the machine doing the load, not only on the data.
						int lcid = System.Globalization.CultureInfo.CurrentCulture.LCID;
						if (System.Convert.ToBoolean(valid,CultureInfo.InvariantCulture))
						{
							switch(formatType)
							{
								// Codes 100–105 pick a field order, and the century byte selects
								// four- or two-digit years. In the branch where the LCID low byte
								// is 17 and the separator is not 0x3F, a literal pattern such as
								// dd/MMM/yyyy is used. Otherwise the pattern is the Description of
								// the FpDescriptionAttribute named by the key.
								case 100:
									if (System.Convert.ToBoolean(century,CultureInfo.InvariantCulture))
									{
										dtc.DateTimeFormat = DateTimeFormat.UserDefined;
										// Thirteen entries, twelve abbreviations and an empty last
										// one: the layout .NET month-name arrays expect.
										dtc.ShortMonthNames = new string[13]{"Jan","Feb","Mar","Apr","May","Jun","Jul","Aug","Sep", "Oct", "Nov", "Dec",String.Empty };
										FpDescriptionAttribute fpda = new FpDescriptionAttribute("DDMONYYYY");
										if ((lcid & 0xFF) == (17))
										{
											if (separator!=(0x3F))
											{
												// In a .NET custom date format, '/' is the
												// date-separator placeholder, so the separator
												// assigned further down replaces it when the date is
												// shown.
												dtc.UserDefinedFormat = "dd/MMM/yyyy";
											}
											else
											{
												dtc.UserDefinedFormat = fpda.Description;
											}
										}
										else
										{
											dtc.UserDefinedFormat = fpda.Description;
										}
									}
									else
									{
										dtc.DateTimeFormat = DateTimeFormat.UserDefined;
										dtc.ShortMonthNames = new string[13]{"Jan","Feb","Mar","Apr","May","Jun","Jul","Aug","Sep", "Oct", "Nov", "Dec",String.Empty };
										FpDescriptionAttribute fpda = new FpDescriptionAttribute("DDMONYY");
										if ((lcid & 0xFF) == (17))
										{
											if (separator!=(0x3F))
											{
												dtc.UserDefinedFormat = "dd/MMM/yy";
											}
											else
											{
												dtc.UserDefinedFormat = fpda.Description;
											}
										}
										else
										{
											dtc.UserDefinedFormat = fpda.Description;
										}
									}
									break;
								case 101:
									// Code 101 shares the same century and separator rules as code
									// 100, but with numeric months.
									if (System.Convert.ToBoolean(century,CultureInfo.InvariantCulture))
									{
										dtc.DateTimeFormat = DateTimeFormat.UserDefined;
										FpDescriptionAttribute fpda = new FpDescriptionAttribute("DDMMYYYY");
										if ((lcid & 0xFF) == (17))
										{
											if (separator!=(0x3F))
											{
												dtc.UserDefinedFormat = "dd/MM/yyyy";
											}
											else
											{
												dtc.UserDefinedFormat = fpda.Description;
											}
										}
										else
										{
											dtc.UserDefinedFormat = fpda.Description;
										}
									}
									else
									{
										dtc.DateTimeFormat = DateTimeFormat.UserDefined;
										FpDescriptionAttribute fpda = new FpDescriptionAttribute("DDMMYY");
										if ((lcid & 0xFF) == (17))
										{
											if (separator!=(0x3F))
											{
												dtc.UserDefinedFormat = "dd/MM/yy";
											}
											else
											{
												dtc.UserDefinedFormat = fpda.Description;
											}
										}
										else
										{
											dtc.UserDefinedFormat = fpda.Description;
										}
									}
									break;
								// Code 102 puts the month first.
								case 102:
									if (System.Convert.ToBoolean(century,CultureInfo.InvariantCulture))
									{
										dtc.DateTimeFormat = DateTimeFormat.UserDefined;
										FpDescriptionAttribute fpda = new FpDescriptionAttribute("MMDDYYYY");
										if ((lcid & 0xFF) == (17))
										{
											if (separator!=(0x3F))
											{
												dtc.UserDefinedFormat = "MM/dd/yyyy";
											}
											else
											{
												dtc.UserDefinedFormat = fpda.Description;
											}
										}
										else
										{
											dtc.UserDefinedFormat = fpda.Description;
										}
									}
									else
									{
										dtc.DateTimeFormat = DateTimeFormat.UserDefined;
										FpDescriptionAttribute fpda = new FpDescriptionAttribute("MMDDYY");
										if ((lcid & 0xFF) == (17))
										{
											if (separator!=(0x3F))
											{
												dtc.UserDefinedFormat = "MM/dd/yy";
											}
											else
											{
												dtc.UserDefinedFormat = fpda.Description;
											}
										}
										else
										{
											dtc.UserDefinedFormat = fpda.Description;
										}
									}
									break;
								// Code 103 puts the year first.
								case 103:
									if (System.Convert.ToBoolean(century,CultureInfo.InvariantCulture))
									{
										dtc.DateTimeFormat = DateTimeFormat.UserDefined;
										FpDescriptionAttribute fpda = new FpDescriptionAttribute("YYYYMMDD");
										if ((lcid & 0xFF) == (17))
										{
											if (separator!=(0x3F))
											{
												dtc.UserDefinedFormat = "yyyy/MM/dd";
											}
											else
											{
												dtc.UserDefinedFormat = fpda.Description;
											}
										}
										else
										{
											dtc.UserDefinedFormat = fpda.Description;
										}
									}
									else
									{
										dtc.DateTimeFormat = DateTimeFormat.UserDefined;
										FpDescriptionAttribute fpda = new FpDescriptionAttribute("YYMMDD");
										if ((lcid & 0xFF) == (17))
										{
											if (separator!=(0x3F))
											{
												dtc.UserDefinedFormat = "yy/MM/dd";
											}
											else
											{
												dtc.UserDefinedFormat = fpda.Description;
											}
										}
										else
										{
											dtc.UserDefinedFormat = fpda.Description;
										}
									}
									break;
								// Code 104 shows only year and month.
								case 104:
									if (System.Convert.ToBoolean(century,CultureInfo.InvariantCulture))
									{
										dtc.DateTimeFormat = DateTimeFormat.UserDefined;
										FpDescriptionAttribute fpda = new FpDescriptionAttribute("YYYYMM");
										if ((lcid & 0xFF) == (17))
										{
											if (separator!=(0x3F))
											{
												dtc.UserDefinedFormat = "yyyy/MM";
											}
											else
											{
												dtc.UserDefinedFormat = fpda.Description;
											}
										}
										else
										{
											dtc.UserDefinedFormat = fpda.Description;
										}
									}
									else
									{
										dtc.DateTimeFormat = DateTimeFormat.UserDefined;
										FpDescriptionAttribute fpda = new FpDescriptionAttribute("YYMM");
										if ((lcid & 0xFF) == (17))
										{
											if (separator!=(0x3F))
											{
												dtc.UserDefinedFormat = "yy/MM";
											}
											else
											{
												dtc.UserDefinedFormat = fpda.Description;
											}
										}
										else
										{
											dtc.UserDefinedFormat = fpda.Description;
										}
									}
									break;
								// Code 105 shows only month and day. It ignores the century byte
								// because it has no year.
								case 105:
									dtc.DateTimeFormat = DateTimeFormat.UserDefined;
									{
										FpDescriptionAttribute fpda = new FpDescriptionAttribute("MMDD");
										if ((lcid & 0xFF) == (17))
										{
											if (separator!=(0x3F))
											{
												dtc.UserDefinedFormat = "MM/dd";
											}
											else
											{
												dtc.UserDefinedFormat = fpda.Description;
											}
										}
										else
										{
											dtc.UserDefinedFormat = fpda.Description;
										}
									}
									break;
								// Codes 106–108 share an era-year format. In the branch where the
								// LCID low byte is 17, JapaneseCalendar is installed whatever the
								// separator, so "gg" renders an era name.
								case 106:
								case 107:
								case 108:
									dtc.DateTimeFormat = DateTimeFormat.UserDefined;
									{
										FpDescriptionAttribute fpda = new FpDescriptionAttribute("GGYYMMDD");
										if ((lcid & 0xFF) == (17))
										{
                                            dtc.Calendar = new System.Globalization.JapaneseCalendar();
											if (separator!=(0x3F))
											{
												dtc.UserDefinedFormat = "ggyy/MM/dd";
											}
											else
											{
												dtc.UserDefinedFormat = fpda.Description; 
											}
										}
										else
										{
											dtc.UserDefinedFormat = fpda.Description;
										}
									}
									break;
								case 99:
									// Code 99 explicitly keeps the ShortDate default.
									dtc.DateTimeFormat = DateTimeFormat.ShortDate;
									break;
								default:
									break;
							}
						}

						// The separator is applied as a one-character string in every case except
						// the LCID-17 branch with 0x3F. Other cultures set it even when it is
						// 0x3F.
						if ((lcid & 0xFF) == (17))
						{
							if (separator!=(0x3F))
							{
								dtc.DateSeparator = ((char)separator).ToString(CultureInfo.InvariantCulture);												
							}
						}
						else
						{
							dtc.DateSeparator = ((char)separator).ToString(CultureInfo.InvariantCulture);												
						}

						// Bit 0x800000 (8388608) turns on ellipsis trimming, the same bit every
						// cell-type record in this method tests.
						if ((styleMask1 & (0x800000))!=0)
						{
							dtc.StringTrim = StringTrimming.EllipsisCharacter;
						}
						if ((styleMask1 & (0x10000))!=0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Top;
						}
						else if ((styleMask1 & (0x20000))!=0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Center;
						}
						else if ((styleMask1 & (0x40000))!=0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Bottom;
						}
						if ((styleMask1 & (0x100000))!=0)
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Left;
						}
						else if (((styleMask1 & (0x200000))!=0) || ((styleMask1 & 1) != 0))
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Center;
						}
						else if (((styleMask1 & (0x400000))!=0) || ((styleMask1 & 2) != 0))
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Right;
                        }
                        // Orientation occupies bits 24–27: 251658240 is 0x0F000000, and the
                        // compared values 16777216 to 83886080 are 1 to 5 shifted left by 24.
                        // Values 1 and 5 also turn on word wrap, while 0 and 6–15 leave the
                        // default orientation.
                        if ((styleMask1 & 251658240) == 16777216)
                        {
                            dtc.TextOrientation = TextOrientation.TextTopDown;
                            dtc.WordWrap = true;
                        }
                        else if ((styleMask1 & 251658240) == 33554432)
                        {
                            dtc.TextOrientation = TextOrientation.TextVertical;
                        }
                        else if ((styleMask1 & 251658240) == 50331648)
                        {
                            dtc.TextOrientation = TextOrientation.TextVerticalFlipped;
                        }
                        else if ((styleMask1 & 251658240) == 67108864)
                        {
                            dtc.TextOrientation = TextOrientation.TextHorizontalFlipped;
                        }
                        else if ((styleMask1 & 251658240) == 83886080)
                        {
                            dtc.TextOrientation = TextOrientation.TextTopDownRTL;
                            dtc.WordWrap = true;
                        }
                        // DateTime types built by this record and the time record (type 49) share
                        // cache entries whenever their XML matches.
                        string objString = Serializer.GetObjectXml(dtc, "root");
                        bool bReused = false;
                        int curCount = -1;
                        for (int jj = 0; jj < cachedRows.Count; jj++)
                        {
                            if (cachedRows[jj] is DateTimeCellType && string.Compare(objString, cachedColumns[jj].ToString()) == 0)
                            {
                                bReused = true;
                                curCount = jj;
                                break;
                            }
                        }
                        if (!bReused)
                        {
                            cachedRows.Add(dtc);
                            cachedColumns.Add(objString);
                        }

						if ((col < headerRowSpan) && (col != -1) && (row < headerColumnSpan) && (row!=-1))
						{
							break;
						}
						else if ((col < headerRowSpan) && (col != -1))
						{
							NamedStyle ns;
							ns = new NamedStyle();
							RowHeaderStyleModel.GetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, ns);
                            s.CellType = (bReused) ? (CellType.DateTimeCellType)cachedRows[curCount] : dtc;
							ns.Compose(s, true);
							// Header date cells are registered under a unique DateTime name built
							// from the position and tick count.
							ns.Name = "DateTime"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
							RowHeaderStyleModel.SetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, GetOrAddNamedStyle(ns));
						}
						else if ((row < headerColumnSpan) && (row!=-1))
						{
							NamedStyle ns;
							ns = new NamedStyle();
							ColumnHeaderStyleModel.GetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), ns);
                            s.CellType = (bReused) ? (CellType.DateTimeCellType)cachedRows[curCount] : dtc;
							ns.Compose(s, true);
							ns.Name = "DateTime"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
							ColumnHeaderStyleModel.SetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), GetOrAddNamedStyle(ns));
						}
						else
						{
							// The data-area path composes onto the existing direct style without
							// naming it.
							StyleInfo ns;
							ns = new StyleInfo();
							if (col!=-1)
							{
								col -=  headerRowSpan;
							}

							if (row!=-1)
							{
								row -=  headerColumnSpan;
							}

							StyleModel.GetDirectInfo(row, col, ns);
                            s.CellType = (bReused) ? (CellType.DateTimeCellType)cachedRows[curCount] : dtc;
                            ns.Compose(s, true);
							StyleModel.SetDirectInfo(row, col, ns);
						}
						break;
					}
				// Text cell: flags, maximum length, character set and casing.
				case 42:
					{
						int col = br.ReadInt32();
						int row = br.ReadInt32();
						int cType = br.ReadInt32();
						int len = br.ReadInt32();
						short csType = br.ReadInt16();
						short casType = br.ReadInt16();
						StyleInfo s = new StyleInfo();
						TextCellType c1 = new TextCellType();

						// MaxLength is applied as read, with no range check.
						c1.MaxLength = len;
						// Bit 4 enables multiline and bit 32 masks input with '*'; both are
						// independent of the alignment bits.
						if ((cType & 4)!=0)
						{
							c1.Multiline = true;
						}
						if ((cType & 32)!=0)
						{
							c1.PasswordChar = '*';
						}
						// Codes 0–6 map to character sets; any other code keeps the default.
						switch(csType)
						{
							case 0:
								c1.CharacterSet = CharacterSet.Ascii;
								break;
							case 1:
								c1.CharacterSet = CharacterSet.Alpha;
								break;
							case 2:
								c1.CharacterSet = CharacterSet.AlphaNumeric;
								break;
							case 3:
								c1.CharacterSet = CharacterSet.Numeric;
								break;
							case 4:
								c1.CharacterSet = CharacterSet.KanjiOnly;
								break;
							case 5:
								c1.CharacterSet = CharacterSet.KanjiOnlyIME;
								break;
							case 6:
								c1.CharacterSet = CharacterSet.AllIME;
								break;
						}
						// Casing codes: 0 lower, 1 normal, 2 upper. Zero maps to Lower rather than
						// Normal, and any other code keeps the default.
						switch(casType)
						{
                            case 0:
                                c1.CharacterCasing = System.Windows.Forms.CharacterCasing.Lower;
                                break;
                            case 1:
                                c1.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
                                break;
                            case 2:
                                c1.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
                                break;
						}
                        // Ellipsis, alignment and orientation use the shared bit layout described
                        // for the date record.
                        if ((cType & 8388608) != 0)
                        {
                            c1.StringTrim = StringTrimming.EllipsisCharacter;
                        }
                        if ((cType & 0x10000) != 0)
                        {
                            s.VerticalAlignment = CellVerticalAlignment.Top;
                        }
                        else if ((cType & 0x20000) != 0)
                        {
                            s.VerticalAlignment = CellVerticalAlignment.Center;
                        }
                        else if ((cType & 0x40000) != 0)
                        {
                            s.VerticalAlignment = CellVerticalAlignment.Bottom;
                        }
                        if ((cType & 0x100000) != 0)
                        {
                            s.HorizontalAlignment = CellHorizontalAlignment.Left;
                        }
                        else if (((cType & 0x200000) != 0) || ((cType & 1) != 0))
                        {
                            s.HorizontalAlignment = CellHorizontalAlignment.Center;
                        }
                        else if (((cType & 0x400000) != 0) || ((cType & 2) != 0))
                        {
                            s.HorizontalAlignment = CellHorizontalAlignment.Right;
                        }

                        if ((cType & 251658240) == 16777216)
                        {
                            c1.TextOrientation = TextOrientation.TextTopDown;
                            c1.WordWrap = true;
                        }
                        else if ((cType & 251658240) == 33554432)
                        {
                            c1.TextOrientation = TextOrientation.TextVertical;
                        }
                        else if ((cType & 251658240) == 50331648)
                        {
                            c1.TextOrientation = TextOrientation.TextVerticalFlipped;
                        }
                        else if ((cType & 251658240) == 67108864)
                        {
                            c1.TextOrientation = TextOrientation.TextHorizontalFlipped;
                        }
                        else if ((cType & 251658240) == 83886080)
                        {
                            c1.TextOrientation = TextOrientation.TextTopDownRTL;
                            c1.WordWrap = true;
                        }

                        // Cache key for text cells. The static-text record (type 48) also produces
                        // TextCellType, and the two share entries only when their XML is
                        // identical.
                        string objString = Serializer.GetObjectXml(c1, "root");
                        bool bReused = false;
                        int curCount = -1;
                        for (int jj = 0; jj < cachedRows.Count; jj++)
                        {
                            if (cachedRows[jj] is TextCellType && string.Compare(objString, cachedColumns[jj].ToString()) == 0)
                            {
                                bReused = true;
                                curCount = jj;
                                break;
                            }
                        }
                        if (!bReused)
                        {
                            cachedRows.Add(c1);
                            cachedColumns.Add(objString);
                        }

                        if ((col < headerRowSpan) && (col != -1) && (row < headerColumnSpan) && (row!=-1))
						{
							break;
						}
						else if ((col < headerRowSpan) && (col != -1))
						{
							NamedStyle ns;
							ns = new NamedStyle();
							RowHeaderStyleModel.GetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, ns);
                            s.CellType = (bReused) ? (CellType.TextCellType)cachedRows[curCount] : c1;
							ns.Compose(s, true);
							// Header text cells are registered under a unique Text name.
							ns.Name = "Text"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
							RowHeaderStyleModel.SetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, GetOrAddNamedStyle(ns));
						}
						else if ((row < headerColumnSpan) && (row!=-1))
						{
							NamedStyle ns;
							ns = new NamedStyle();
							ColumnHeaderStyleModel.GetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), ns);
                            s.CellType = (bReused) ? (CellType.TextCellType)cachedRows[curCount] : c1;
							ns.Compose(s, true);
							ns.Name = "Text"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
							ColumnHeaderStyleModel.SetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), GetOrAddNamedStyle(ns));
						}
						else
						{
							// Data-area text cells are composed and written directly.
							StyleInfo ns;
							ns = new StyleInfo();

							if (col!=-1)
							{
								col -=  headerRowSpan;
							}

							if (row!=-1)
							{
								row -=  headerColumnSpan;
							}

							StyleModel.GetDirectInfo(row, col, ns);
                            s.CellType = (bReused) ? (CellType.TextCellType)cachedRows[curCount] : c1; 
							ns.Compose(s, true);
							StyleModel.SetDirectInfo(row, col, ns);
						}
						break;
					}                
                    
				// Currency cell with fixed-point display. The first short, dp, only advances the
				// stream, and the second, pad, becomes DecimalPlaces.
				case 43:
					{ 
                        int col = br.ReadInt32();
						int row = br.ReadInt32();
						int styleMask = br.ReadInt32();
						short dp = br.ReadInt16();
						short pad = br.ReadInt16();
						double minValue = br.ReadDouble();
						double maxValue = br.ReadDouble();
						byte valid = br.ReadByte();
						short curSym = br.ReadInt16();
						short sepSym = br.ReadInt16();
						short decSym = br.ReadInt16();

						StyleInfo s = new StyleInfo();
						CurrencyCellType c1 = new CurrencyCellType();

						c1.DecimalPlaces = pad;
						c1.FixedPoint = true;
						// Symbol characters override the defaults only when valid is set and each
						// code is non-zero. Each becomes a one-character string, so only
						// single-character symbols survive this record.
						if (System.Convert.ToBoolean(valid,CultureInfo.InvariantCulture))
						{
							if (decSym != 0)
							{
								c1.DecimalSeparator = ((char)decSym).ToString(System.Globalization.CultureInfo.InvariantCulture);
							}
							if (sepSym != 0)
							{
								c1.Separator = ((char)sepSym).ToString(System.Globalization.CultureInfo.InvariantCulture);
							}
							if (curSym != 0)
							{
								c1.CurrencySymbol = ((char)curSym).ToString(System.Globalization.CultureInfo.InvariantCulture);
							}
						}
						// A double outside decimal's range makes Convert.ToDecimal throw here; the
						// later currency record (type 97) catches that case instead.
						c1.MaximumValue = System.Convert.ToDecimal(maxValue,CultureInfo.InvariantCulture);
						c1.MinimumValue = System.Convert.ToDecimal(minValue,CultureInfo.InvariantCulture);
						// Bit 4096 shows the currency symbol and bit 8192 the group separator.
						// Both are set explicitly to false when clear, overwriting any default.
						if ((styleMask & (4096))!=0)
						{
							c1.ShowCurrencySymbol = true;
						}
						else
						{
							c1.ShowCurrencySymbol = false;
						}
						if ((styleMask & (8192))!=0)
						{
							c1.ShowSeparator = true;
						}
						else
						{
							c1.ShowSeparator = false;
						}
						if ((styleMask & (8388608))!=0)
						{
							c1.StringTrim = StringTrimming.EllipsisCharacter;
						}
						// Unlike most records, vertical alignment falls back to Top when neither
						// the center nor the bottom bit is set; bit 0x10000 is not consulted.
						if ((styleMask & (0x20000))!=0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Center;
						}
						else if ((styleMask & (0x40000))!=0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Bottom;
						}
						else
						{
							s.VerticalAlignment = CellVerticalAlignment.Top;
						}
						if ((styleMask & (0x100000))!=0)
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Left;
						}
						else if (((styleMask & (0x200000))!=0) || ((styleMask & 1) != 0))
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Center;
						}
						else if (((styleMask & (0x400000))!=0) || ((styleMask & 2) != 0))
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Right;
                        }

                        if ((styleMask & 251658240) == 16777216)
                        {
                            c1.TextOrientation = TextOrientation.TextTopDown;
                            c1.WordWrap = true;
                        }
                        else if ((styleMask & 251658240) == 33554432)
                        {
                            c1.TextOrientation = TextOrientation.TextVertical;
                        }
                        else if ((styleMask & 251658240) == 50331648)
                        {
                            c1.TextOrientation = TextOrientation.TextVerticalFlipped;
                        }
                        else if ((styleMask & 251658240) == 67108864)
                        {
                            c1.TextOrientation = TextOrientation.TextHorizontalFlipped;
                        }
                        else if ((styleMask & 251658240) == 83886080)
                        {
                            c1.TextOrientation = TextOrientation.TextTopDownRTL;
                            c1.WordWrap = true;
                        }

                        // Currency types from this record and from type 97 share the cache when
                        // their XML matches.
                        string objString = Serializer.GetObjectXml(c1, "root");
                        bool bReused = false;
                        int curCount = -1;
                        for (int jj = 0; jj < cachedRows.Count; jj++)
                        {
                            if (cachedRows[jj] is CurrencyCellType && string.Compare(objString, cachedColumns[jj].ToString()) == 0)
                            {
                                bReused = true;
                                curCount = jj;
                                break;
                            }
                        }
                        if (!bReused)
                        {
                            cachedRows.Add(c1);
                            cachedColumns.Add(objString);
                        }

						if ((col < headerRowSpan) && (col != -1) && (row < headerColumnSpan) && (row!=-1))
						{
							break;
						}
						else if ((col < headerRowSpan) && (col != -1))
						{
							NamedStyle ns;
							ns = new NamedStyle();
							RowHeaderStyleModel.GetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, ns);
                            s.CellType = (bReused) ? (CellType.CurrencyCellType)cachedRows[curCount] : c1;
							ns.Compose(s, true);
							// Header currency cells are registered under a unique Currency name.
							ns.Name = "Currency"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
							RowHeaderStyleModel.SetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, GetOrAddNamedStyle(ns));
						}
						else if ((row < headerColumnSpan) && (row!=-1))
						{
							NamedStyle ns;
							ns = new NamedStyle();
							ColumnHeaderStyleModel.GetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), ns);
                            s.CellType = (bReused) ? (CellType.CurrencyCellType)cachedRows[curCount] : c1;
							ns.Compose(s, true);
							ns.Name = "Currency"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
							ColumnHeaderStyleModel.SetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), GetOrAddNamedStyle(ns));
						}
						else
						{
							StyleInfo ns;
							ns = new StyleInfo();
							if (col!=-1)
							{
								col -=  headerRowSpan;
							}

							if (row!=-1)
							{
								row -=  headerColumnSpan;
							}
							StyleModel.GetDirectInfo(row, col, ns);
                            s.CellType = (bReused) ? (CellType.CurrencyCellType)cachedRows[curCount] : c1;
							ns.Compose(s, true);
							StyleModel.SetDirectInfo(row, col, ns);
						}
						break;
					}
				// Integer number cell: range and spin step applied as read; bit 4096 adds a spin
				// button and bit 0x800000 enables ellipsis.
				case 44:
					{
						int col = br.ReadInt32();
						int row = br.ReadInt32();
						int styleMask = br.ReadInt32();
						int minValue = br.ReadInt32();
						int maxValue = br.ReadInt32();
						int spinIncrement = br.ReadInt32();
						byte spinWrap = br.ReadByte();
						StyleInfo s = new StyleInfo();
						NumberCellType c1 = new NumberCellType();

						// The integer limits widen to the cell type's numeric properties without
						// checking that the minimum is below the maximum.
						c1.MaximumValue = maxValue;
						c1.MinimumValue = minValue;
						c1.SpinIntegerIncrement = spinIncrement;
						c1.SpinWrap = System.Convert.ToBoolean(spinWrap,CultureInfo.InvariantCulture);
						// SpinButton is only turned on here, never off, so a default of true would
						// survive a cleared bit.
						if ((styleMask & (4096))!=0)
						{
							c1.SpinButton = true;
						}
						if ((styleMask & (8388608))!=0)
						{
							c1.StringTrim = StringTrimming.EllipsisCharacter;
						}
						if ((styleMask & (0x10000))!=0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Top;
						}
						else if ((styleMask & (0x20000))!=0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Center;
						}
						else if ((styleMask & (0x40000))!=0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Bottom;
						}
						if ((styleMask & (0x100000))!=0)
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Left;
						}
						else if (((styleMask & (0x200000))!=0) || ((styleMask & 1) != 0))
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Center;
						}
						else if (((styleMask & (0x400000))!=0) || ((styleMask & 2) != 0))
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Right;
                        }
                        // Number types from this record and from type 98 share cache entries only
                        // when their XML matches.
                        string objString = Serializer.GetObjectXml(c1, "root");
                        bool bReused = false;
                        int curCount = -1;
                        for (int jj = 0; jj < cachedRows.Count; jj++)
                        {
                            if (cachedRows[jj] is CellType.NumberCellType && string.Compare(objString, cachedColumns[jj].ToString()) == 0)
                            {
                                bReused = true;
                                curCount = jj;
                                break;
                            }
                        }
                        if (!bReused)
                        {
                            cachedRows.Add(c1);
                            cachedColumns.Add(objString);
                        }

						if ((col < headerRowSpan) && (col != -1) && (row < headerColumnSpan) && (row!=-1))
						{
							break;
						}
						else if ((col < headerRowSpan) && (col != -1))
						{                            
							NamedStyle ns;
							ns = new NamedStyle();
							RowHeaderStyleModel.GetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, ns);
                            s.CellType = (bReused) ? (CellType.NumberCellType)cachedRows[curCount] : c1;
							ns.Compose(s,  true);
							// Header number cells are registered under a unique Number name.
							ns.Name = "Number"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
							RowHeaderStyleModel.SetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, GetOrAddNamedStyle(ns));
						}
						else if ((row < headerColumnSpan) && (row!=-1))
						{
							NamedStyle ns;
							ns = new NamedStyle();
							ColumnHeaderStyleModel.GetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), ns);
                            s.CellType = (bReused) ? (CellType.NumberCellType)cachedRows[curCount] : c1;
							ns.Compose(s, true);
							ns.Name = "Number"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
							ColumnHeaderStyleModel.SetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), GetOrAddNamedStyle(ns));
						}
						else
						{
							StyleInfo ns;
							ns = new StyleInfo();
							if (col!=-1)
							{
								col -=  headerRowSpan;
							}

							if (row!=-1)
							{
								row -=  headerColumnSpan;
							}

							StyleModel.GetDirectInfo(row, col, ns);
                            s.CellType = (bReused) ? (CellType.NumberCellType)cachedRows[curCount] : c1; 
							ns.Compose(s, true);
							StyleModel.SetDirectInfo(row, col, ns);
						}
						break;
					}
				// Mask cell: the stored mask string is rewritten character by character into
				// MaskCellType syntax before use.
				case 45:
					{
						int col = br.ReadInt32();
						int row = br.ReadInt32();
						int styleMask = br.ReadInt32();
						int formatLen = br.ReadInt32();
						string format = FormulaTokenHelpers.ReadEncodedString(br, formatLen, encoding);
						StringBuilder modBuf = new StringBuilder();
						for (int i=0;i<format.Length;i++)
						{
							// NUL characters are dropped, '9' becomes '#' unless escaped, the
							// listed letters pass through, and everything else is copied.
							switch(format[i])
							{
								case (char)0:
									break;
								case '9':
									// A '/' before '9' acts as an escape. The '/' already appended
									// is removed and "\9" is emitted instead. Trace: "99/9" gives
									// '#', '#', '/', and then the last '9' replaces '/' with "\9",
									// for "##\9".
									if (((i-1)>=0) && (format[i-1] == '/'))
									{
										modBuf.Remove(modBuf.Length-1,1);
										modBuf.Append("\\9");
									}
									else
									{
										modBuf.Append('#');
									}
									break;
								case 'A':
								case 'a':
								case 'N':
								case 'n':
								case 'X':
								case 'x':
								case 'L':
								case 'l':
								case 'U':
								case 'u':
								case 'H':
								case 'h':
									// Letters are escaped the same way, but the preceding '/' must
									// sit at index 1 or later. "x/A" becomes "x\A", while "/A"
									// stays "/A".
									if (((i-1)>0) && (format[i-1] == '/'))
									{
										modBuf.Remove(modBuf.Length-1,1);
										modBuf.Append("\\");
									}
									modBuf.Append(format[i]);
									break;
								default:
									modBuf.Append(format[i]);
									break;
							}
						}
						StyleInfo s = new StyleInfo();
						MaskCellType mc = new MaskCellType();
						// The rewritten mask is assigned before serialization, so the cache key
						// reflects the converted form.
						mc.Mask = modBuf.ToString();
                        if ((styleMask & (8388608)) != 0)
                        {
                            mc.StringTrim = StringTrimming.EllipsisCharacter;
                        }
						if ((styleMask & (0x10000))!=0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Top; 
						}
						else if ((styleMask & (0x20000))!=0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Center;
						}
						else if ((styleMask & (0x40000))!=0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Bottom;
						}
						if ((styleMask & (0x100000))!=0)
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Left; 
						}
						else if (((styleMask & (0x200000))!=0) || ((styleMask & 1) != 0))
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Center;
						}
						else if (((styleMask & (0x400000))!=0) || ((styleMask & 2) != 0))
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Right;
                        }

                        if ((styleMask & 251658240) == 16777216)
                        {
                            mc.TextOrientation = TextOrientation.TextTopDown;
                            mc.WordWrap = true;
                        }
                        else if ((styleMask & 251658240) == 33554432)
                        {
                            mc.TextOrientation = TextOrientation.TextVertical;
                        }
                        else if ((styleMask & 251658240) == 50331648)
                        {
                            mc.TextOrientation = TextOrientation.TextVerticalFlipped;
                        }
                        else if ((styleMask & 251658240) == 67108864)
                        {
                            mc.TextOrientation = TextOrientation.TextHorizontalFlipped;
                        }
                        else if ((styleMask & 251658240) == 83886080)
                        {
                            mc.TextOrientation = TextOrientation.TextTopDownRTL;
                            mc.WordWrap = true;
                        }

                        // Mask types are cached on their XML like the other cell types.
                        string objString = Serializer.GetObjectXml(mc, "root");
                        bool bReused = false;
                        int curCount = -1;
                        for (int jj = 0; jj < cachedRows.Count; jj++)
                        {
                            if (cachedRows[jj] is MaskCellType && string.Compare(objString, cachedColumns[jj].ToString()) == 0)
                            {
                                bReused = true;
                                curCount = jj;
                                break;
                            }
                        }
                        if (!bReused)
                        {
                            cachedRows.Add(mc);
                            cachedColumns.Add(objString);
                        }

                        if ((col < headerRowSpan) && (col != -1) && (row < headerColumnSpan) && (row!=-1))
						{
							break;
						}
						else if ((col < headerRowSpan) && (col != -1))
						{                            
							NamedStyle tns;
							tns = new NamedStyle();
							RowHeaderStyleModel.GetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, tns);
                            s.CellType = (bReused) ? (CellType.MaskCellType)cachedRows[curCount] : mc;
                            tns.Compose(s, true);
							// Header mask cells are registered under a unique Mask name.
							tns.Name = "Mask"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
							RowHeaderStyleModel.SetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, GetOrAddNamedStyle(tns));
						}
						else if ((row < headerColumnSpan) && (row!=-1))
						{
							NamedStyle tns;
							tns = new NamedStyle();
							ColumnHeaderStyleModel.GetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), tns);
                            s.CellType = (bReused) ? (CellType.MaskCellType)cachedRows[curCount] : mc;
                            tns.Compose(s, true);
							tns.Name = "Mask"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
							ColumnHeaderStyleModel.SetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), GetOrAddNamedStyle(tns));
						}
						else
						{
							StyleInfo ns;
							ns = new StyleInfo();
							if (col!=-1)
							{
								col -=  headerRowSpan;
							}

							if (row!=-1)
							{
								row -=  headerColumnSpan;
							}

							StyleModel.GetDirectInfo(row, col, ns);
                            s.CellType = (bReused) ? (CellType.MaskCellType)cachedRows[curCount] : mc;
							ns.Compose(s, true);
							StyleModel.SetDirectInfo(row, col, ns);
						}
						break;
					}
				// Empty cell carrying an optional background picture, or otherwise a text payload
				// of pttLen bytes.
				case 46:
					{
						int col = br.ReadInt32();
						int row = br.ReadInt32();
						int styleMask = br.ReadInt32();
						int pttLen = br.ReadInt32();
						System.Drawing.Bitmap patternPicture = null;
						RenderStyle rs = RenderStyle.Normal;
						// Bit 2 selects stretch and bit 4 tile. Tile wins when both are set;
						// otherwise the picture is drawn Normal.
						if ((styleMask & (0x0000002))!=0)
						{
							rs = RenderStyle.Stretch;
						}
						if ((styleMask & (0x0000004))!=0)
						{
							rs = RenderStyle.Tile;
						}
						// Bit 0x800 marks a picture payload. Bit 0x20 reads a DIB to the end when
						// pttLen is non-zero. Bit 0x1000 reads a length-prefixed DIB and rewinds
						// and skips on failure. Anything else skips pttLen bytes.
						if ((styleMask & (0x000800))!=0)
						{
							if ((styleMask & (0x000020))!=0)
							{
								if (pttLen != 0)
								{
									patternPicture = FormulaTokenHelpers.ReadDibBitmapToEnd(br);
								}
							}
							else if ((styleMask & (0x001000))!=0)
							{
								// If decoding throws, the position is restored and exactly pttLen
								// bytes are skipped, so the next record header still lines up.
								long origpos = br.BaseStream.Position;
								try
								{
									patternPicture = FormulaTokenHelpers.ReadPrefixedDibBitmap(br);
								}
								catch
								{
									br.BaseStream.Position = origpos;
									br.ReadBytes(pttLen);
								}
							}
							else
							{
								br.ReadBytes(pttLen);
							}

						}
						string ptTexttemp;
						// Without bit 0x800 the payload is text. It is read to advance the stream
						// and is not attached to the cell type.
						if ((styleMask & (0x000800))!=0)
						{
							ptTexttemp = null;
						}
						else
						{
							ptTexttemp = FormulaTokenHelpers.ReadEncodedString(br,pttLen,encoding);
						}
						StyleInfo s = new StyleInfo();
						EmptyCellType ect = new EmptyCellType();
						// h and v mirror s's alignment for positioning the picture, starting from
						// left and top when no bit is set.
						HorizontalAlignment h = HorizontalAlignment.Left;
						VerticalAlignment v = VerticalAlignment.Top;
						if ((styleMask & (0x10000))!=0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Top;
							v = VerticalAlignment.Top;
						}
						else if ((styleMask & (0x20000))!=0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Center;
							v = VerticalAlignment.Center;
						}
						else if ((styleMask & (0x40000))!=0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Bottom;
							v = VerticalAlignment.Bottom;
						}
						if ((styleMask & (0x100000))!=0)
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Left;
							h = HorizontalAlignment.Left;
						}
						else if (((styleMask & (0x200000))!=0) || ((styleMask & 1) != 0))
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Center;
							h = HorizontalAlignment.Center;
						}
						else if (((styleMask & (0x400000))!=0) || ((styleMask & 2) != 0))
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Right;
							h = HorizontalAlignment.Right;
                        }
                        // Either center bit, 0x200000 or 0x20000, forces centering on both axes
                        // and overrides the checks above. For example 0x200000 alone also centers
                        // vertically.
                        if (((styleMask & (0x200000 | 0x20000)) != 0))
                        {
                            s.VerticalAlignment = CellVerticalAlignment.Center;
                            s.HorizontalAlignment = CellHorizontalAlignment.Center;
                            h = HorizontalAlignment.Center;
                            v = VerticalAlignment.Center;
                        }

						// Without a picture, the EmptyCellType has no background image but is
						// still installed on the target.
						if (patternPicture != null)
						{
							ect.BackgroundImage = new Picture(patternPicture, rs , System.Drawing.Color.Empty, h, v);
						}

						if ((col < headerRowSpan) && (col != -1) && (row < headerColumnSpan) && (row!=-1))
						{
							break;
						}
						else if ((col < headerRowSpan) && (col != -1))
						{                            
							NamedStyle tttNs;
							tttNs = new NamedStyle();
							RowHeaderStyleModel.GetDirectInfo(((row==-1)? row : row - headerColumnSpan)  , col, tttNs);
							// EmptyCellType is not passed through the cache, so each record
							// installs its own instance.
							s.CellType = ect;
							tttNs.Compose(s, true);
							tttNs.Name = "Empty"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
							RowHeaderStyleModel.SetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, GetOrAddNamedStyle(tttNs));
						}
						else if ((row < headerColumnSpan) && (row!=-1))
						{
							NamedStyle tttNs;
							tttNs = new NamedStyle();
							ColumnHeaderStyleModel.GetDirectInfo(row ,((col==-1)? col : col - headerRowSpan), tttNs);
							s.CellType = ect;
							tttNs.Compose(s, true);
							tttNs.Name = "Empty"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
							ColumnHeaderStyleModel.SetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), GetOrAddNamedStyle(tttNs));
						}
						else
						{
							StyleInfo ss;
							ss = new StyleInfo();
							if (col!=-1)
							{
								col -=  headerRowSpan;
							}

							if (row!=-1)
							{
								row -=  headerColumnSpan;
							}

							StyleModel.GetDirectInfo(row, col, ss);
							s.CellType = ect;
							ss.Compose(s, true);
							StyleModel.SetDirectInfo(row, col, ss);
						}
						break;
					}
				// Reads the column, row and picture length; nothing is applied.
				case 47:
					{
						int col = br.ReadInt32();
						int row = br.ReadInt32();
						int picLen = br.ReadInt32();
						break;
					}
				// Static label cell: a TextCellType marked Static, with an optional hotkey prefix,
				// wrapping, and a bevel border drawn in the colours from the type-37 record.
				case 48:
					{
						int col = br.ReadInt32();
						int row = br.ReadInt32();
						int styleMask = br.ReadInt32();
						StyleInfo s = new StyleInfo();
						TextCellType c1 = new TextCellType();
						c1.Static = true;
						if ((styleMask & (256)) != 0)
						{
							c1.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
						}
						if ((styleMask & (64)) != 0)
						{
							c1.WordWrap = true;
						}
                        if ((styleMask & 8388608) != 0)
                        {
                            c1.StringTrim = StringTrimming.EllipsisCharacter;
                        }
						// Bit 128 gives a raised bevel and bit 512 a lowered one. Lowered wins
						// when both are set, because it is assigned second.
						if ((styleMask & (128))!=0)
						{
                            s.Border = new BevelBorder(BevelBorderType.Raised, footerForeColor, footerBackColor, 1, true, true, true, true);
						}
						if ((styleMask & (512))!=0)
						{
                            s.Border = new BevelBorder(BevelBorderType.Lowered, footerForeColor, footerBackColor, 1, true, true, true, true);
						}
						// This record uses its own low bits for alignment: 16 top, 8 center, 32
						// bottom; 1 left, 4 center, 2 right.
						if ((styleMask & (16))!=0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Top;
						}
						else if ((styleMask & (8))!=0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Center;
						}
						else if ((styleMask & (32))!=0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Bottom;
						}
						if ((styleMask & 1)!=0)
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Left;
						}
						else if (((styleMask & (4))!=0) || ((styleMask & 1)!=0))
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Center;
						}
						else if (((styleMask & (2))!=0) || ((styleMask & 2)!=0))
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Right;
                        }
                        if ((styleMask & 251658240) == 16777216)
                        {
                            c1.TextOrientation = TextOrientation.TextTopDown;
                            c1.WordWrap = true;
                        }
                        else if ((styleMask & 251658240) == 33554432)
                        {
                            c1.TextOrientation = TextOrientation.TextVertical;
                        }
                        else if ((styleMask & 251658240) == 50331648)
                        {
                            c1.TextOrientation = TextOrientation.TextVerticalFlipped;
                        }
                        else if ((styleMask & 251658240) == 67108864)
                        {
                            c1.TextOrientation = TextOrientation.TextHorizontalFlipped;
                        }
                        else if ((styleMask & 251658240) == 83886080)
                        {
                            c1.TextOrientation = TextOrientation.TextTopDownRTL;
                            c1.WordWrap = true;
                        }
                        string objString = Serializer.GetObjectXml(c1, "root");
                        bool bReused = false;
                        int curCount = -1;
                        for (int jj = 0; jj < cachedRows.Count; jj++)
                        {
                            if (cachedRows[jj] is TextCellType && string.Compare(objString, cachedColumns[jj].ToString()) == 0)
                            {
                                bReused = true;
                                curCount = jj;
                                break;
                            }
                        }
                        if (!bReused)
                        {
                            cachedRows.Add(c1);
                            cachedColumns.Add(objString);
                        }

						// Static text applies only to data cells; any coordinate in either header
						// drops it.
						if ((col < headerRowSpan) && (col != -1) && (row < headerColumnSpan) && (row!=-1) ||
							(col < headerRowSpan) && (col != -1) || (row < headerColumnSpan) && (row!=-1))
						{
							break;
						}
						else
						{
							if (col!=-1)
							{
								col -=  headerRowSpan;
							}

							if (row!=-1)
							{
								row  -= headerColumnSpan;
							}

							StyleInfo tns;
							tns = new StyleInfo();
							StyleModel.GetDirectInfo(row, col, tns);
                            s.CellType = (bReused) ? (CellType.TextCellType)cachedRows[curCount] : c1;
							tns.Compose(s, true);
							StyleModel.SetDirectInfo(row, col, tns);
						}
						break;
					}
				// Time cell, built as a DateTimeCellType in TimeOnly or user-defined mode.
				case 49:
					{
						int col = br.ReadInt32();
						int row = br.ReadInt32();
						int styleMask = br.ReadInt32();
						byte formatEnabled = br.ReadByte();
						byte spin = br.ReadByte();
						byte formatType = br.ReadByte();
						byte showSeconds = br.ReadByte();
						short sep = br.ReadInt16();
						byte spinButton = br.ReadByte();
						short minHour = br.ReadInt16();
						short minMinute = br.ReadInt16();
						short minSecond = br.ReadInt16();
						short maxHour = br.ReadInt16();
						short maxMinute = br.ReadInt16();
						short maxSecond = br.ReadInt16();

						// formatType selects the hour layout, and the showSeconds byte starts
						// wrapt, which adds seconds.
						int ft = System.Convert.ToInt16(formatType);
						bool wrapt = System.Convert.ToBoolean(showSeconds,CultureInfo.InvariantCulture);
						StyleInfo s = new StyleInfo();
						DateTimeCellType dtc = new DateTimeCellType();
						// Limits are set only when the spin byte is set. TimeSpan accepts
						// overflowing parts, so 25:00:00 becomes one day and one hour.
						if (System.Convert.ToBoolean(spin,CultureInfo.InvariantCulture))
						{
							dtc.MinimumTime = new TimeSpan(minHour,minMinute,minSecond);
							dtc.MaximumTime = new TimeSpan(maxHour,maxMinute,maxSecond);
						}
						// A separator of 0x3F keeps the default time separator; any other value
						// becomes a one-character string.
						if ((sep != 0x3F))
						{
							dtc.TimeSeparator = ((char)sep).ToString(System.Globalization.CultureInfo.InvariantCulture);
						}
						dtc.DateTimeFormat = DateTimeFormat.TimeOnly;
						dtc.SpinButton = System.Convert.ToBoolean(spinButton);
						
						// With formatting enabled, style bit 8192 forces the 24-hour layout when
						// the code is 0, and bit 16384 forces seconds on.
						if (System.Convert.ToBoolean(formatEnabled,CultureInfo.InvariantCulture))
						{
							dtc.DateTimeFormat = DateTimeFormat.UserDefined;
							if (((styleMask & (8192))!=0) && (ft==0))
							{
								ft = 1;
							}
							if (((styleMask & (16384))!=0) && !wrapt)
							{
								wrapt = true;
							}
							switch(ft)
							{
								// Code 0 uses literal lowercase am/pm strings, code 1 is 24-hour
								// with no designator, and codes 2 and 3 take the AM and PM strings
								// from FpDescriptionAttribute descriptions.
								case 0:
									if (wrapt)
									{
										FpDescriptionAttribute fpda = new FpDescriptionAttribute("hhmmsstt");
										if (sep!=(0x3F))
										{
											dtc.UserDefinedFormat = "hh:mm:ss tt";
										}
										else
										{ 
											dtc.UserDefinedFormat = fpda.Description; 
										}
										dtc.AMString = "am";
										dtc.PMString = "pm";
									}
									else
									{
										FpDescriptionAttribute fpda = new FpDescriptionAttribute("hhmmtt");
										if (sep!=(0x3F))
										{
											dtc.UserDefinedFormat = "hh:mm tt";
										}
										else
										{ 
											dtc.UserDefinedFormat = fpda.Description; 
										}
										dtc.AMString = "am";
										dtc.PMString = "pm";
									}
									break;
								case 1:
									if (wrapt)
									{
										FpDescriptionAttribute fpda = new FpDescriptionAttribute("HHmmss");
										if (sep!=(0x3F))
										{
											dtc.UserDefinedFormat = "HH:mm:ss";
										}
										else
										{ 
											dtc.UserDefinedFormat = fpda.Description; 
										}
									}
									else
									{
										FpDescriptionAttribute fpda = new FpDescriptionAttribute("HHmm");
										if (sep!=(0x3F))
										{
											dtc.UserDefinedFormat = "HH:mm";
										}
										else
										{ 
											dtc.UserDefinedFormat = fpda.Description; 
										}
									}
									break;
								case 2:
									if (wrapt)
									{
										FpDescriptionAttribute fpda = new FpDescriptionAttribute("hhmmsstt");
										if (sep!=(0x3F))
										{
											dtc.UserDefinedFormat = "hh:mm:ss tt";
										}
										else
										{ 
											dtc.UserDefinedFormat = fpda.Description; 
										}
										fpda = new FpDescriptionAttribute("AMString");
										dtc.AMString = fpda.Description;
										fpda = new FpDescriptionAttribute("PMString");
										dtc.PMString = fpda.Description;
									}
									else
									{
										FpDescriptionAttribute fpda = new FpDescriptionAttribute("hhmmtt");
										if (sep!=(0x3F))
										{
											dtc.UserDefinedFormat = "hh:mm tt";
										}
										else
										{ 
											dtc.UserDefinedFormat = fpda.Description; 
										}
										fpda = new FpDescriptionAttribute("AMString");
										dtc.AMString = fpda.Description;
										fpda = new FpDescriptionAttribute("PMString");
										dtc.PMString = fpda.Description;
									}
									break;
								// Code 3 puts the designator before the time, and its literal
								// patterns keep a trailing space as written.
								case 3:
									if (wrapt)
									{
										FpDescriptionAttribute fpda = new FpDescriptionAttribute("tthhmmss");
										if (sep!=(0x3F))
										{
											dtc.UserDefinedFormat ="tt hh:mm:ss ";
										}
										else
										{ 
											dtc.UserDefinedFormat = fpda.Description; 
										}
										fpda = new FpDescriptionAttribute("AMString");
										dtc.AMString = fpda.Description;
										fpda = new FpDescriptionAttribute("PMString");
										dtc.PMString = fpda.Description;
									}
									else
									{
										FpDescriptionAttribute fpda = new FpDescriptionAttribute("tthhmm");
										if (sep!=(0x3F))
										{
											dtc.UserDefinedFormat = "tt hh:mm ";
										}
										else
										{ 
											dtc.UserDefinedFormat = fpda.Description; 
										}
										fpda = new FpDescriptionAttribute("AMString");
										dtc.AMString = fpda.Description;
										fpda = new FpDescriptionAttribute("PMString");
										dtc.PMString = fpda.Description;
									}
									break;
								default:
									break;
							}
						}
						if ((styleMask & (8388608))!=0)
						{
							dtc.StringTrim = StringTrimming.EllipsisCharacter;
						}
						if ((styleMask & (0x10000))!=0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Top;
						}
						else if ((styleMask & (0x20000))!=0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Center;
						}
						else if ((styleMask & (0x40000))!=0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Bottom;
						}
						if ((styleMask & (0x100000))!=0)
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Left;
						}
						else if (((styleMask & (0x200000))!=0) || ((styleMask & 1) != 0))
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Center;
						}
						else if (((styleMask & (0x400000))!=0) || ((styleMask & 2) != 0))
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Right;
                        }

                        if ((styleMask & 251658240) == 16777216)
                        {
                            dtc.TextOrientation = TextOrientation.TextTopDown;
                            dtc.WordWrap = true;
                        }
                        else if ((styleMask & 251658240) == 33554432)
                        {
                            dtc.TextOrientation = TextOrientation.TextVertical;
                        }
                        else if ((styleMask & 251658240) == 50331648)
                        {
                            dtc.TextOrientation = TextOrientation.TextVerticalFlipped;
                        }
                        else if ((styleMask & 251658240) == 67108864)
                        {
                            dtc.TextOrientation = TextOrientation.TextHorizontalFlipped;
                        }
                        else if ((styleMask & 251658240) == 83886080)
                        {
                            dtc.TextOrientation = TextOrientation.TextTopDownRTL;
                            dtc.WordWrap = true;
                        }

                        // Time types share the DateTime cache entries with the date record, keyed
                        // on identical XML.
                        string objString = Serializer.GetObjectXml(dtc, "root");
                        bool bReused = false;
                        int curCount = -1;
                        for (int jj = 0; jj < cachedRows.Count; jj++)
                        {
                            if (cachedRows[jj] is DateTimeCellType && string.Compare(objString, cachedColumns[jj].ToString()) == 0)
                            {
                                bReused = true;
                                curCount = jj;
                                break;
                            }
                        }
                        if (!bReused)
                        {
                            cachedRows.Add(dtc);
                            cachedColumns.Add(objString);
                        }
						if ((col < headerRowSpan) && (col != -1) && (row < headerColumnSpan) && (row!=-1))
						{
							break;
						}
						else if ((col < headerRowSpan) && (col != -1))
						{
							NamedStyle ns;
							ns = new NamedStyle();
							RowHeaderStyleModel.GetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, ns);
                            s.CellType = (bReused) ? (CellType.DateTimeCellType)cachedRows[curCount] : dtc;
							ns.Compose(s, true);
							// Header time cells are registered under a unique Time name.
							ns.Name = "Time"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
							RowHeaderStyleModel.SetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, GetOrAddNamedStyle(ns));
						}
						else if ((row < headerColumnSpan) && (row!=-1))
						{
							NamedStyle ns;
							ns = new NamedStyle();
							ColumnHeaderStyleModel.GetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), ns);
                            s.CellType = (bReused) ? (CellType.DateTimeCellType)cachedRows[curCount] : dtc;
							ns.Compose(s, true);
							ns.Name = "Time"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
							ColumnHeaderStyleModel.SetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), GetOrAddNamedStyle(ns));
						}
						else
						{
							StyleInfo ns;
							ns = new StyleInfo();
							if (col!=-1)
							{
								col -=  headerRowSpan;
							}

							if (row!=-1)
							{
								row -=  headerColumnSpan;
							}
							
							StyleModel.GetDirectInfo(row, col, ns);
                            s.CellType = (bReused) ? (CellType.DateTimeCellType)cachedRows[curCount] : dtc;
							ns.Compose(s, true);
							StyleModel.SetDirectInfo(row, col, ns);
						}
						break;
					}
				// Stores the unit mode used later by the column-width (type 6) and row-height
				// (type 34) records; it affects only records that follow it.
				case 50:
					{
						short unitType = br.ReadInt16();
                        zoomPercent = unitType;
						break;
					}
				case 51:
					{
						// Resize code: 0 neither axis, 1 columns only, 2 rows only, 3 both. Index
						// -1 sets the default for every column or row; other codes change nothing.
						short iResize = br.ReadInt16();

						switch(iResize)
						{
							case 0:
								ColumnAxisModel.SetResizable(-1, false);
								RowAxisModel.SetResizable(-1, false);
								break;
									
							case 1:
								ColumnAxisModel.SetResizable(-1, true);
								RowAxisModel.SetResizable(-1, false);
								break;
							case 2:
								ColumnAxisModel.SetResizable(-1, false);
								RowAxisModel.SetResizable(-1, true);
								break;
							case 3:
								ColumnAxisModel.SetResizable(-1, true);
								RowAxisModel.SetResizable(-1, true);
                            break;
						}
						break;
					}				
				// Per-column resize: 0 keeps the current setting, 1 allows, 2 forbids. Columns
				// inside the row header are skipped.
				case 52:
					{
						int col = br.ReadInt32();
						short resizable = br.ReadInt16();

						if (col < headerRowSpan && col != -1)
						{
							break;
						}
						else
						{
							if (col!=-1)
							{
								col -=  headerRowSpan;
							}

							switch(resizable)
							{
								case 0:
									break;
								case 1:
									ColumnAxisModel.SetResizable(col, true);
									break;
								case 2:
									ColumnAxisModel.SetResizable(col, false);
                                    break;
							}
							break;
						}
					}
				// Per-row resize, mirroring the column record; rows inside the column header are
				// skipped.
				case 53:
					{
						int row = br.ReadInt32();
						short resizable = br.ReadInt16();
						if (row < headerColumnSpan && row != -1)
						{
							break;
						}
						else
						{
							if (row!=-1)
							{
								row -=  headerColumnSpan;
							}

							switch(resizable)
							{
								case 0:
									break;
								case 1:
									RowAxisModel.SetResizable(row, true);
									break;
								case 2:
									RowAxisModel.SetResizable(row, false);
                                    break;
							}
						}
						break;
					}
				// Integer value, routed like other cell records. On a WorksheetDataModel it goes
				// through the five-argument SetValue with both extra flags true.
				case 54:
					{
						int col = br.ReadInt32();
						int row = br.ReadInt32();
						int memberId = br.ReadInt32();
						if ((col<headerRowSpan)&&(col!=-1)&&(row<headerColumnSpan)&&(row!=-1))
						{
							break;
						}
						else if ((col<headerRowSpan)&&(col!=-1))
						{
							RowHeaderDataModel.SetValue((row==-1)? row : row - headerColumnSpan , col, memberId);
						}
						else if ((row<headerColumnSpan)&&(row!=-1))
						{
							ColumnHeaderDataModel.SetValue(row, ((col==-1)? col : col - headerRowSpan), memberId);
						}
						else
						{
							if (col!=-1)
							{
								col -=  headerRowSpan;
							}

							if (row!=-1)
							{
								row -=  headerColumnSpan;
							}
							if(wsdm != null)
								wsdm.SetValue(row, col, memberId, true,true);
							else DataModel.SetValue(row, col, memberId);
						}
						break;
					}
				// Double value with the same routing and SetValue choice as the integer record.
				case 55:
					{
							int col = br.ReadInt32();
							int row = br.ReadInt32();
							double value = br.ReadDouble();
							if ((col<headerRowSpan)&&(col!=-1)&&(row<headerColumnSpan)&&(row!=-1))
							{
								break;
							}
							else if ((col<headerRowSpan)&&(col!=-1))
							{
								RowHeaderDataModel.SetValue((row==-1)? row : row - headerColumnSpan , col, value);
							}
							else if ((row<headerColumnSpan)&&(row!=-1))
							{
								ColumnHeaderDataModel.SetValue(row, ((col==-1)? col : col - headerRowSpan), value);
							}
							else
							{
								if (col!=-1)
								{
									col -=  headerRowSpan;
								}

								if (row!=-1)
								{
									row -=  headerColumnSpan;
								}

								if(wsdm != null)
									wsdm.SetValue(row, col, value, true, true);
								else DataModel.SetValue(row, col, value);

							}
						break;
					}
				// Text value interpreted through the target's existing cell type. A cell-type
				// record must therefore come earlier for any conversion to happen; otherwise the
				// text is stored as is.
				case 56:
					{
						int col = br.ReadInt32();
						int row = br.ReadInt32();
                        string data = FormulaTokenHelpers.ReadEncodedString(br, recordLength - 14, encoding);
                        if (col < headerRowSpan && col != -1 && row < headerColumnSpan && row != -1)
						{
							break;
						}
						else if ((col < headerRowSpan)&&(col!=-1))
						{
							// In this branch, row < headerColumnSpan can only mean row -1, since
							// other small rows were caught by the corner check. Whole-column
							// values in the row header are therefore dropped.
							if (row < headerColumnSpan) break;                            
                            // Row-header cells with a DateTime type parse the text with the
                            // invariant culture; DateTime.Parse throws on text it cannot read.
                            ICellType dtc1 = RowHeader.Cells[((row==-1)? row : row - headerColumnSpan), col].CellType;
							if (dtc1 is DateTimeCellType)
							{
									RowHeaderDataModel.SetValue((row==-1)? row : row - headerColumnSpan, col, DateTime.Parse(data, CultureInfo.InvariantCulture));
									break;
							}
							else
							{
									RowHeaderDataModel.SetValue((row==-1)? row : row - headerColumnSpan, col, data);
							}

						}
						else if ((row<headerColumnSpan)&&(row!=-1))
						{

							// In this branch, col < headerRowSpan can only mean col -1, so
							// whole-row values in the column header are dropped.
							if (col < headerRowSpan) break;
							ICellType dtc1;
							dtc1 = ColumnHeader.Cells[row, ((col==-1)? col : col - headerRowSpan)].CellType;
							if (dtc1 is DateTimeCellType)
							{
								ColumnHeaderDataModel.SetValue(row, ((col==-1)? col : col - headerRowSpan), DateTime.Parse(data, CultureInfo.InvariantCulture));
								break;
							}
							else
							{
								ColumnHeaderDataModel.SetValue(row, ((col==-1)? col : col - headerRowSpan), data);
							}
						}
						else
						{
							if (col!=-1)
							{
								col -=  headerRowSpan;
							}

							if (row!=-1)
							{
								row -=  headerColumnSpan;
							}

							StyleInfo dict1 = new StyleInfo();
							// The composite style merges the cell's own style with inherited row,
							// column and default styles. A DateTime type set for a whole column
							// therefore drives the conversion here.
							StyleModel.GetCompositeInfo(row, col, -1, dict1);
							ICellType ct = dict1.CellType;
							if (ct is DateTimeCellType)
							{
								DateTime dt = DateTime.Now;
								DateTimeCellType dt1 = (DateTimeCellType)ct;
								
								// restore the era prefix when the era-based format lost it
								if ( dt1.DateTimeFormat == DateTimeFormat.UserDefined && dt1.UserDefinedFormat != null && dt1.UserDefinedFormat[0] == 'g')  
								{
									// If the first two characters differ from the era prefix,
									// ignoring case, the first character is replaced by the whole
									// prefix. For example, with prefix "XY", "Z5/01/02" becomes
									// "XY5/01/02".
									FpDescriptionAttribute fpda = new FpDescriptionAttribute("ERAPREFIX");
									string era = fpda.Description;
									if( string.Compare(data, 0, era, 0, 2, true) != 0 )
									{
										data = data.Remove(0, 1);
										data = data.Insert(0, era);
									}
								}
											    
								// The type's DefaultTimeFormat, cast to a MaskFormatter, parses
								// the text. On failure the value falls back to the current time
								// rather than being dropped.
								try
								{
									dt = (DateTime)((FarPoint.Win.SuperEdit.MaskFormatter)dt1.DefaultTimeFormat).FromFormattedString(data);
								}
								catch
								{
									dt = DateTime.Now;
								}
								
								if(wsdm != null)
									wsdm.SetValue(row, col, dt, true, true);
								else DataModel.SetValue(row, col, dt);
							}
							else if (ct is ButtonCellType)
							{
								// Button values must parse as integers under the invariant
								// culture, and anything else drops the record. The stored value is
								// the number's string, so "7" is stored as "7".
								double dresult=0;
								if (!double.TryParse(data , System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture ,out dresult) )
									break;
								if(wsdm != null)
									wsdm.SetValue(row, col, dresult.ToString(), true, true);
								else DataModel.SetValue(row, col, dresult.ToString());
							}
							else if (ct is MaskCellType)
							{
								object result;
											    
								// Mask values are converted from their displayed form by the
								// mask's formatter, and the result is stored as text.
								result = ((FarPoint.Win.SuperEdit.MaskFormatter)((MaskCellType)ct).maskCharacter).FromFormattedString(data);
											    
								if(wsdm != null)
									wsdm.SetValue(row, col, result.ToString(), true, true);
								else DataModel.SetValue(row, col, result.ToString());
							}
							else if (ct is CheckBoxCellType)
							{
								// Check-box text is parsed as an integer, and -1 is mapped to 1. A
								// parse failure silently drops the value.
								int rresult = 0;
								try
								{
									rresult = int.Parse(data , NumberStyles.Any , CultureInfo.InvariantCulture );
									if ( rresult == -1 )
									{
										rresult = 1 ;
									}
									if(wsdm != null)
										wsdm.SetValue(row, col, rresult, true, true);
									else DataModel.SetValue(row, col, rresult);
								}
								catch 
								{
								}
							}
							else 
							{
								// Any other cell type, or none, stores the text unchanged.
								if(wsdm != null)
									wsdm.SetValue(row, col, data, true, true);
								else DataModel.SetValue(row, col, data);
							}
						}
						break;
					}
				// Text layout settings, read in full and discarded.
				case 57:
					{
						byte wordWrap = br.ReadByte();
						byte kerningChars = br.ReadByte();
						int mRecol = br.ReadInt16();
						int mRecolRed = br.ReadInt32();
						int mRecolGreen = br.ReadInt32();
						int mRecolBlue = br.ReadInt32();
						int maxNumRecolored = br.ReadInt32();
						int altLineChar1 = br.ReadInt32();
						int altLineChar2 = br.ReadInt32();
						break;
					}
				// Row names: an array sized to the count replaces rowNames. For each entry only
				// len2 bytes are decoded as the name; the two coordinates and len1 just advance
				// the stream.
				case 58:
					{
						short referants = br.ReadInt16();
						int refLen = br.ReadInt32();
						this.rowNames = new string[referants];
						for (int i=0;i<referants; i++ )
						{
							short ax = br.ReadInt16();
							short ay = br.ReadInt16();
							int len1 = br.ReadInt32();
							int len2 = br.ReadInt32();
                            string strTemp = FormulaTokenHelpers.ReadEncodedString(br, len2, encoding);
							this.rowNames[i] = strTemp;
						}
						break;
					}
				// Column page break: any non-zero byte sets one. Row-header columns are skipped,
				// and -1 sets the default.
				case 59:
					{
						int col = br.ReadInt32();
						byte pageBreak = br.ReadByte();
						if (col < headerRowSpan && col != -1)
						{
							break;
						}
						else
						{
							if (col!=-1)
							{
								col -=  headerRowSpan;
							}
							this.ColumnAxisModel.SetPageBreak(col, System.Convert.ToBoolean(pageBreak,CultureInfo.InvariantCulture));
						}
						break;
					}
				// Row page break, mirroring the column record.
				case 60:
					{
						int row = br.ReadInt32();
						byte pageBreak = br.ReadByte();
						if (row < headerColumnSpan && row != -1)
						{
							break;
						}
						else
						{
							if (row!=-1)
							{
								row -=  headerColumnSpan;
							}
                            RowAxisModel.SetPageBreak(row, System.Convert.ToBoolean(pageBreak,CultureInfo.InvariantCulture));
						}
						break;
					}
				// Two layouts chosen by comparing recordLength with DefaultMinRowHeight: a short
				// form of two shorts, or a long form with four coordinates and two DIBs. Every
				// value is discarded.
				case 61:
					{
						short state;
						if (recordLength == DefaultMinRowHeight)
						{
							state = br.ReadInt16();
							short tmp1 = br.ReadInt16();
						}
						else
						{
							short tmp1 = br.ReadInt16();
							long dx1 = br.ReadInt32();
							long dy1 = br.ReadInt32();
							long dx2 = br.ReadInt32();
							long dy2 = br.ReadInt32();
                            System.Drawing.Bitmap imgup = FormulaTokenHelpers.ReadDibBitmapToEnd(br);
                            System.Drawing.Bitmap imgdown = FormulaTokenHelpers.ReadDibBitmapToEnd(br);
						}
						break;
					}
				// Four coordinates and two DIBs read to the end, all discarded; the DIB reads move
				// the stream as far as they consume.
				case 62:
					{
						short state = br.ReadInt16();
						long dx1 = br.ReadInt32();
						long dy1 = br.ReadInt32();
						long dx2 = br.ReadInt32();
						long dy2 = br.ReadInt32();
                        System.Drawing.Bitmap imgup = FormulaTokenHelpers.ReadDibBitmapToEnd(br);
                        System.Drawing.Bitmap imgdown = FormulaTokenHelpers.ReadDibBitmapToEnd(br);
						break; 
					}
				// Font table: replaces fontCache and heightCache with ft fresh slots. Later font
				// records (type 13) index into these arrays, and fonts assigned earlier keep their
				// objects.
				case 63:
					{
						short ft = br.ReadInt16();
						this.fontCache = new Font[ft];
						this.heightCache = new int[ft];
						for (int i=0;i<ft;i++)
						{
							int sb = br.ReadInt32();
							int ds = br.ReadInt32();
							int wd = br.ReadInt32();
							int wt = br.ReadInt32();
							byte it = br.ReadByte();
							byte un = br.ReadByte();
							byte st = br.ReadByte();
							byte cs = br.ReadByte();
							byte qlt = br.ReadByte();
							byte pf = br.ReadByte();
							byte as1 = br.ReadByte();
							byte as2 = br.ReadByte();
							int cl = br.ReadInt32();
                            string str = FormulaTokenHelpers.ReadEncodedString(br, cl, encoding);
							// Only a weight of exactly 700 becomes bold; 600 or 800 stay regular.
							// Italic, underline and strikeout are then OR-ed in from their bytes.
							FontStyle fStyle = (wt == 700) ? FontStyle.Bold : FontStyle.Regular;
							if (System.Convert.ToBoolean(it,CultureInfo.InvariantCulture)) fStyle |= FontStyle.Italic;
							if (System.Convert.ToBoolean(un,CultureInfo.InvariantCulture)) fStyle |= FontStyle.Underline;
							if (System.Convert.ToBoolean(st,CultureInfo.InvariantCulture)) fStyle |= FontStyle.Strikeout;
							// sb is divided by 100 in integer arithmetic before Abs: 1050 gives
							// 10, -1200 gives 12, and anything from -99 to 99 gives 0, which
							// leaves the slot null.
							float ptSize = Math.Abs(sb/100);
							if (ptSize > 0)
							{
								this.fontCache[i] = new Font(str, ptSize, fStyle);
							}
						}
						break;
					}
				// Only the second byte is used, and it overwrites the same drag-drop field as the
				// type-3 record; whichever record comes later wins.
				case 64:
					{
						byte bBlocking = br.ReadByte();
						byte bClip = br.ReadByte();
						this.allowDragDrop = System.Convert.ToBoolean(bClip,CultureInfo.InvariantCulture);
						byte ignore = br.ReadByte();
						break;
					}
				// Print settings in the older layout: flags, page range, integer margins,
				// orientation and four encoded strings.
				case 65:
					{
						byte showBorder = br.ReadByte();
						byte showColor = br.ReadByte();
						byte showShadows = br.ReadByte();
						byte showGrid = br.ReadByte();
						byte fUseSmartPrint = br.ReadByte();
						byte bTall = br.ReadByte();
						byte bWide = br.ReadByte();
						short printType = br.ReadInt16();
						short pageEnd = br.ReadInt16();
						short pageStart = br.ReadInt16();
						int leftMargin = br.ReadInt32();
						int rightMargin = br.ReadInt32();
						int bottomMargin = br.ReadInt32();
						int topMargin = br.ReadInt32();
						int orient = br.ReadInt16();
						int chlen = br.ReadInt32();
						int flen = br.ReadInt32();
						int hlen = br.ReadInt32();
						int mlen = br.ReadInt32();
                        string lpSAbortString = FormulaTokenHelpers.ReadEncodedString(br, chlen, encoding);
                        string pftr = FormulaTokenHelpers.ReadEncodedString(br, flen, encoding);
                        string phdr = FormulaTokenHelpers.ReadEncodedString(br, hlen, encoding);
                        string plob = FormulaTokenHelpers.ReadEncodedString(br, mlen, encoding);
						// "/time" and "/date" tokens in header and footer text are rewritten to
						// "/ts" and "/ds"; for example "Printed /date" becomes "Printed /ds".
						if (pftr != null)
						{
							pftr = pftr.Replace("/time", "/ts");
							pftr = pftr.Replace("/date", "/ds");
						}
						if (phdr != null)
						{
							phdr = phdr.Replace("/time", "/ts");
							phdr = phdr.Replace("/date", "/ds");
						}
                        PrintInfo.Header = phdr;
                        PrintInfo.Footer = pftr;
                        PrintInfo.AbortMessage = lpSAbortString;
                        PrintInfo.JobName = plob;
                        PrintInfo.ShowBorder = System.Convert.ToBoolean(showBorder);
                        PrintInfo.ShowColor = System.Convert.ToBoolean(showColor);
                        PrintInfo.ShowShadows = System.Convert.ToBoolean(showShadows);
                        PrintInfo.ShowGrid = System.Convert.ToBoolean(showGrid);
                        // The smart-print and tall flags go to m_m and m_o as read.
                        PrintInfo.m_m(System.Convert.ToBoolean(fUseSmartPrint));
                        PrintInfo.m_o(System.Convert.ToBoolean(bTall));
                        PrintInfo.UseMax = System.Convert.ToBoolean(bWide);
                        PrintInfo.PrintType = (PrintType)printType;
                        PrintInfo.PageEnd = pageEnd;
                        PrintInfo.PageStart = pageStart;
                        // The margins are read in left, right, bottom, top order but passed in
                        // left, right, top, bottom order; the last two arguments are 0.
                        PrintInfo.Margin = new PrintMargin(leftMargin, rightMargin, topMargin, bottomMargin,0,0);
                        PrintInfo.Orientation = (PrintOrientation)orient;
                        break;
					}
				case 66:
					{
						short cl = br.ReadInt16();
						break;
					}
				case 67:
					{
						// letMarker entries, each with five lengths, a separator and five counted
						// character runs. All of it is assembled and discarded.
						short letMarker = br.ReadInt16();
						int gable = br.ReadInt32();
						for (int jjj = 0; jjj < letMarker; jjj++)
						{
							int lenS = br.ReadInt32();
							int lenE = br.ReadInt32();
							int lenT = br.ReadInt32();
							int lenB = br.ReadInt32();
							int hackChars = br.ReadInt32();
							short sep = br.ReadInt16();
							StringBuilder sb = new StringBuilder();
							for (int ii = 0 ; ii < lenS; ii++)
							{
								sb.Append(br.ReadChar());
							}
							string pageString = sb.ToString();
							sb = new StringBuilder();
							for (int ii = 0 ; ii < lenE; ii++)
							{
								sb.Append(br.ReadChar());
							}
							string endString = sb.ToString();
							sb = new StringBuilder();
							for (int ii = 0 ; ii < lenT; ii++)
							{
								sb.Append(br.ReadChar());
							}
							string topString = sb.ToString();
							sb = new StringBuilder();
							for (int ii = 0 ; ii < lenB; ii++)
							{
								sb.Append(br.ReadChar());
							}
							string botString = sb.ToString();
							sb = new StringBuilder();
							for (int ii = 0 ; ii < hackChars; ii++)
							{
								sb.Append(br.ReadChar());
							}
							string repString = sb.ToString();
						}
						break;
					}
				// Per-side border: four style codes and four RGB-plus-mode colours, in left, top,
				// right, bottom order. Mode 0 applies a colour; any other mode keeps WindowFrame
				// for that side.
				case 68:
					{
                        int col = br.ReadInt32();
                        int row = br.ReadInt32();
                        short[] sides = new short[4];
                        sides[0] = br.ReadInt16();
                        sides[1] = br.ReadInt16();
                        sides[2] = br.ReadInt16();
						sides[3] = br.ReadInt16();
						bool[]bEdges = new bool[] {true,true,true,true};
						System.Drawing.Color[] bColors = new System.Drawing.Color[] { System.Drawing.SystemColors.WindowFrame, System.Drawing.SystemColors.WindowFrame, System.Drawing.SystemColors.WindowFrame, System.Drawing.SystemColors.WindowFrame };
                        System.Drawing.Drawing2D.DashStyle[] bStyles = new System.Drawing.Drawing2D.DashStyle[4];
                        float[][] dashValueLists = new float[4][];
                        int[] bThickness = new int[] {1,1,1,1};
                        byte red,green,blue,other;
						red = br.ReadByte();
						green = br.ReadByte();
						blue = br.ReadByte();
						other = br.ReadByte();
						if (other == 0)
						{
							bColors[0] = System.Drawing.Color.FromArgb(red, green, blue);
						}
						red = br.ReadByte();
						green = br.ReadByte();
						blue = br.ReadByte();
						other = br.ReadByte();
						if (other == 0)
						{
							bColors[1] = System.Drawing.Color.FromArgb(red, green, blue);
						}
						red = br.ReadByte();
						green = br.ReadByte();
						blue = br.ReadByte();
						other = br.ReadByte();
						if (other == 0)
						{
							bColors[2] = System.Drawing.Color.FromArgb(red, green, blue);
						}
						red = br.ReadByte();
						green = br.ReadByte();
						blue = br.ReadByte();
						other = br.ReadByte();
						if (other == 0)
						{
							bColors[3] = System.Drawing.Color.FromArgb(red, green, blue);
                        }


						// The same style table as the single-style border record, applied to each
						// side on its own. For example, sides {0, 12, 12, 0} draw dashed top and
						// right edges only.
						switch (sides[0])
						{
							case 0:
								bEdges[0] = false;
								bThickness[0] = 0;
								break;
							case 2:
								bStyles[0] = System.Drawing.Drawing2D.DashStyle.Custom;
								dashValueLists[0] = new float[2]{7, 3};
								break;
							case 3:
								bStyles[0] = System.Drawing.Drawing2D.DashStyle.Custom;
								dashValueLists[0] = new float[2]{3, 3};
                                    break;
							case 4:
								bStyles[0] = System.Drawing.Drawing2D.DashStyle.Custom;
								dashValueLists[0] = new float[4]{7, 3, 3, 3};
                                        break;
							case 5:
								bStyles[0] = System.Drawing.Drawing2D.DashStyle.Custom;
								dashValueLists[0] = new float[6]{7, 3, 3, 3 ,3,3};
                                            break;
							case 6:
								bEdges[0] = false;
								bThickness[0] = 0;
								break;
							case 11:
								bStyles[0] = System.Drawing.Drawing2D.DashStyle.Custom;
								dashValueLists[0] = new float[2]{1, 1};
                                    break;
							case 12:
								bStyles[0] = System.Drawing.Drawing2D.DashStyle.Dash;
                                        break;
							case 13:
								bStyles[0] = System.Drawing.Drawing2D.DashStyle.Dot;
                                            break;
							case 14:
								bStyles[0] = System.Drawing.Drawing2D.DashStyle.DashDot;
                                                break;
							case 15:
								bStyles[0] = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                                                break;
						}
						switch (sides[1])
						{
							case 0:
								bEdges[1] = false;
								bThickness[1] = 0;
								break;
							case 2:
								bStyles[1] = System.Drawing.Drawing2D.DashStyle.Custom;
								dashValueLists[1] = new float[2]{7, 3};
								break;
							case 3:
								bStyles[1] = System.Drawing.Drawing2D.DashStyle.Custom;
								dashValueLists[1] = new float[2]{3, 3};
                                    break;
							case 4:
								bStyles[1] = System.Drawing.Drawing2D.DashStyle.Custom;
								dashValueLists[1] = new float[4]{7, 3, 3, 3};
                                        break;
							case 5:
								bStyles[1] = System.Drawing.Drawing2D.DashStyle.Custom;
								dashValueLists[1] = new float[6]{7, 3, 3, 3 ,3,3};
                                            break;
							case 6:
								bEdges[1] = false;
								bThickness[1] = 0;
								break;
							case 11:
								bStyles[1] = System.Drawing.Drawing2D.DashStyle.Custom;
								dashValueLists[1] = new float[2]{1, 1};
                                    break;
							case 12:
								bStyles[1] = System.Drawing.Drawing2D.DashStyle.Dash;
                                        break;
							case 13:
								bStyles[1] = System.Drawing.Drawing2D.DashStyle.Dot;
                                            break;
							case 14:
								bStyles[1] = System.Drawing.Drawing2D.DashStyle.DashDot;
                                                break;
							case 15:
								bStyles[1] = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                                                break;
						}
						switch (sides[2])
						{
							case 0:
								bEdges[2] = false;
								bThickness[2] = 0;
								break;
							case 2:
								bStyles[2] = System.Drawing.Drawing2D.DashStyle.Custom;
								dashValueLists[2] = new float[2]{7, 3};
								break;
							case 3:
								bStyles[2] = System.Drawing.Drawing2D.DashStyle.Custom;
								dashValueLists[2] = new float[2]{3, 3};
                                    break;
							case 4:
								bStyles[2] = System.Drawing.Drawing2D.DashStyle.Custom;
								dashValueLists[2] = new float[4]{7, 3, 3, 3};
                                        break;
							case 5:
								bStyles[2] = System.Drawing.Drawing2D.DashStyle.Custom;
								dashValueLists[2] = new float[6]{7, 3, 3, 3 ,3,3};
                                            break;
							case 6:
								bEdges[2] = false;
								bThickness[2] = 0;
								break;
							case 11:
								bStyles[2] = System.Drawing.Drawing2D.DashStyle.Custom;
								dashValueLists[2] = new float[2]{1, 1};
                                    break;
							case 12:
								bStyles[2] = System.Drawing.Drawing2D.DashStyle.Dash;
                                        break;
							case 13:
								bStyles[2] = System.Drawing.Drawing2D.DashStyle.Dot;
                                            break;
							case 14:
								bStyles[2] = System.Drawing.Drawing2D.DashStyle.DashDot;
                                                break;
							case 15:
								bStyles[2] = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                                                break;
						}
						switch (sides[3])
						{
							case 0:
								bEdges[3] = false;
								bThickness[3] = 0;
								break;
							case 2:
								bStyles[3] = System.Drawing.Drawing2D.DashStyle.Custom;
								dashValueLists[3] = new float[2]{7, 3};
								break;
							case 3:
								bStyles[3] = System.Drawing.Drawing2D.DashStyle.Custom;
								dashValueLists[3] = new float[2]{3, 3};
                                    break;
							case 4:
								bStyles[3] = System.Drawing.Drawing2D.DashStyle.Custom;
								dashValueLists[3] = new float[4]{7, 3, 3, 3};
                                        break;
							case 5:
								bStyles[3] = System.Drawing.Drawing2D.DashStyle.Custom;
								dashValueLists[3] = new float[6]{7, 3, 3, 3 ,3,3};
                                            break;
							case 6:
								bEdges[3] = false;
								bThickness[3] = 0;
								break;
							case 11:
								bStyles[3] = System.Drawing.Drawing2D.DashStyle.Custom;
								dashValueLists[3] = new float[2]{1, 1};
                                    break;
							case 12:
								bStyles[3] = System.Drawing.Drawing2D.DashStyle.Dash;
                                        break;
							case 13:
								bStyles[3] = System.Drawing.Drawing2D.DashStyle.Dot;
                                            break;
							case 14:
								bStyles[3] = System.Drawing.Drawing2D.DashStyle.DashDot;
                                                break;
							case 15:
								bStyles[3] = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                                                break;
						}

						NamedStyle ns;
						ns = new NamedStyle();
						// The name again combines position and ticks, so several per-side borders
						// never collide.
						ns.Name = "BorderEx"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
						ComplexBorderSide lSde = null;
						ComplexBorderSide tSde = null;
						ComplexBorderSide rSde = null;
						ComplexBorderSide bSde = null;
						if (bEdges[0])
						{
							lSde = new ComplexBorderSide(bColors[0],bThickness[0],
								bStyles[0], dashValueLists[0], null);
						}
						if (bEdges[1])
						{
							tSde = new ComplexBorderSide(bColors[1],bThickness[1],
								bStyles[1], dashValueLists[1], null);
						}

						if (bEdges[2])
						{
							rSde = new ComplexBorderSide(bColors[2],bThickness[2],
								bStyles[2], dashValueLists[2], null);
						}
						if (bEdges[3])
						{
							bSde = new ComplexBorderSide(bColors[3],bThickness[3],
								bStyles[3], dashValueLists[3], null);
						}
						ComplexBorder border = new ComplexBorder(lSde, tSde, rSde, bSde);
						
						if (col < headerRowSpan && col != -1 && row < headerColumnSpan && row!=-1)
						{
							break;
						}
						else if (col < headerRowSpan && col != -1)
						{
							RowHeaderStyleModel.GetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, ns);
							ns.Border = border;
							RowHeaderStyleModel.SetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, GetOrAddNamedStyle(ns));
						}
						else if (row < headerColumnSpan && row!=-1)
						{
							ColumnHeaderStyleModel.GetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), ns);
							ns.Border = border;
							ColumnHeaderStyleModel.SetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), GetOrAddNamedStyle(ns));
						}
						else
						{
							if (col!=-1)
							{
								col -=  headerRowSpan;
							}

							if (row!=-1)
							{
								row -=  headerColumnSpan;
							}

							// Concrete data cells take the border through Cells; -1 coordinates
							// update the row, column or default style after reading its current
							// direct style.
							if (row >= 0 && col >= 0)  
							{
								this.Cells[row, col].Border = border;
							}
							else
							{
								StyleModel.GetDirectInfo(row, col, ns);
								ns.Border = border;
								StyleModel.SetDirectInfo(row, col, GetOrAddNamedStyle(ns)); 
							}
						}
						break;
					}
				// Three integers, read and discarded.
				case 69:
					{
						int[] aa = new int[3];
						aa[0] = br.ReadInt32();
						aa[1] = br.ReadInt32();
						aa[2] = br.ReadInt32();
                        break;
					}
				// Alternating row colours: slot 0 takes the first pair and slot 1 the second. Each
				// of the four colours applies only when its own mode byte is 0.
				case 70:
					{
						int a1Red = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int a1Green = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int a1Blue = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int a1Default = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int a1fRed = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int a1fGreen = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int a1fBlue = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int a1fDefault = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int a2Red = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int a2Green = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int a2Blue = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int a2Default = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int a2fRed = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int a2fGreen = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int a2fBlue = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int a2fDefault = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						System.Drawing.Color colorAlt1 = System.Drawing.Color.FromArgb(a1Red, a1Green, a1Blue);
						System.Drawing.Color colorAlt2 = System.Drawing.Color.FromArgb(a2Red, a2Green, a2Blue);
						System.Drawing.Color fColorAlt1 = System.Drawing.Color.FromArgb(a1fRed, a1fGreen, a1fBlue);
						System.Drawing.Color fColorAlt2 = System.Drawing.Color.FromArgb(a2fRed, a2fGreen, a2fBlue);
						if (a2Default == 0)
						{
							this.AlternatingRows[1].BackColor = colorAlt2;
						}
						if (a1Default == 0)
						{
							this.AlternatingRows[0].BackColor = colorAlt1;
						}
						if (a2fDefault == 0)
						{
							this.AlternatingRows[1].ForeColor =  fColorAlt2;
						}
						if (a1fDefault == 0)
						{
							this.AlternatingRows[0].ForeColor = fColorAlt1;
						}
						break;
					}
				// One fill byte, read and discarded.
				case 71:
					{
						byte bFill = br.ReadByte();
						break;
					}
				case 72:
					{
						// The body is skipped by length: the record size minus its 6-byte header.
						br.ReadBytes(recordLength - 6);
						break;
					}
				// Tracking and tip-type bytes, read and discarded.
				case 73:
					{
						byte bTracking = br.ReadByte();
						byte bTipType = br.ReadByte();
						break;
					}
				case 74:
					{
						byte bTracking = br.ReadByte();
						break;
					}
				case 75:
					{
						// Column visibility. A column inside the row header toggles the whole row
						// header. Otherwise, a state equal to the default column visibility,
						// GetVisible(-1), is skipped, so only columns that differ get their own
						// entry.
						int col = br.ReadInt32();
						byte isZero = br.ReadByte();
						if (col < headerRowSpan && col != -1)
						{
							this.RowHeader.Visible = !System.Convert.ToBoolean(isZero);
							break;
						}
						else
						{
							if (col!=-1)
							{
								col -=  headerRowSpan;
							}
							bool isVisible = !System.Convert.ToBoolean(isZero,CultureInfo.InvariantCulture);
							if (isVisible == ColumnAxisModel.GetVisible(-1))
							{
                                break;
							}
                            ColumnAxisModel.SetVisible(col, !System.Convert.ToBoolean(isZero,CultureInfo.InvariantCulture));
						}
						break;
					}
				case 76:
					{
						// Row visibility, mirroring the column record. A row inside the column
						// header toggles the whole column header.
						int row = br.ReadInt32();
						byte isZero = br.ReadByte();
						if (row < headerColumnSpan && row != -1)
						{
							this.ColumnHeader.Visible = !System.Convert.ToBoolean(isZero);
							break;
						}
						else
						{
							if (row!=-1)
							{
								row -=  headerColumnSpan;
							}
							bool isVisible = !System.Convert.ToBoolean(isZero,CultureInfo.InvariantCulture);
							if (isVisible == RowAxisModel.GetVisible(-1))
							{
								break;
							}
                            RowAxisModel.SetVisible(row, !System.Convert.ToBoolean(isZero,CultureInfo.InvariantCulture));
						}
						break;
					}
				// Combo box with extended settings. The items are tab-separated text filling the
				// record after 24 bytes: a 6-byte header, three integers and three shorts. Split
				// is capped at 10000 parts.
				case 77:
					{
						int col = br.ReadInt32();
						int row = br.ReadInt32();
						int idMask = br.ReadInt32();
						short maxValues = br.ReadInt16();
						short maxChars = br.ReadInt16();
						short listWidth = br.ReadInt16();
                        string text2 = FormulaTokenHelpers.ReadEncodedString(br, recordLength - 24, encoding);
						char[] seps = {'\t'};
						string[] strs = null;
						// Empty or null text leaves strs null, so the combo box receives no items.
						if ((text2 != null) && (text2.Length != 0))
						{
							strs = text2.Split(seps, 10000);
						}
						StyleInfo s = new StyleInfo();
						ComboBoxCellType c1 = new ComboBoxCellType();
						c1.Items =  strs;
						c1.MaxDrop = maxValues;
						c1.MaxLength = maxChars;
						// List width mapping: 0 becomes -1 and 1 becomes 0; any other value is
						// kept as read.
						if (listWidth == 0)
						{
							listWidth = -1;
						}
						else if (listWidth == 1)
						{
							listWidth = 0;
						}
						c1.ListWidth = listWidth;
						// Bit 2 makes the combo editable and, when no left or center bit is set,
						// also right-aligns it through the shared alignment rule.
						if ((idMask & (2))!=0)
						{
							c1.Editable = true;
						}
						if ( (idMask & 0x10000)!=0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Top;
						}
						else if ( (idMask & 0x20000)!=0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Center;
						}
						else if ( (idMask & 0x40000)!=0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Bottom;
						}
						if ( (idMask & 0x100000)!=0)
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Left;
						}
						else if (((idMask & 0x200000)!=0) || ((idMask & 1)!=0))
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Center;
						}
						else if (((idMask & 0x400000)!=0) || ((idMask & 2)!=0))
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Right;
                        }

                        // These combos share the cache with the type-40 combo boxes when their XML
                        // is identical.
                        string objString = Serializer.GetObjectXml(c1, "root");
                        bool bReused = false;
                        int curCount = -1;
                        for (int jj = 0; jj < cachedRows.Count; jj++)
                        {
                            if (cachedRows[jj] is ComboBoxCellType && string.Compare(objString, cachedColumns[jj].ToString()) == 0)
                            {
                                bReused = true;
                                curCount = jj;
                                break;
                            }
                        }
                        if (!bReused)
                        {
                            cachedRows.Add(c1);
                            cachedColumns.Add(objString);
                        }

						if (col < headerRowSpan && col != -1 && row < headerColumnSpan && row!=-1)
						{
							break;
						}
						else if (col < headerRowSpan && col != -1)
						{
							NamedStyle ns;
							ns = new NamedStyle();
							RowHeaderStyleModel.GetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, ns);
                            s.CellType = (bReused) ? (CellType.ComboBoxCellType)cachedRows[curCount] : c1;
							ns.Compose(s, true);
							// Header combos are registered under a unique ComboEx name.
							ns.Name = "ComboEx"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
							RowHeaderStyleModel.SetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, GetOrAddNamedStyle(ns));
						}
						else if (row < headerColumnSpan && row!=-1)
						{
							NamedStyle ns;
							ns = new NamedStyle();
							ColumnHeaderStyleModel.GetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), ns);
                            s.CellType = (bReused) ? (CellType.ComboBoxCellType)cachedRows[curCount] : c1;
							ns.Compose(s, true);
							ns.Name = "ComboEx"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
							ColumnHeaderStyleModel.SetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), GetOrAddNamedStyle(ns));
						}
						else
						{
							StyleInfo ns;
							ns = new StyleInfo();
							if (col!=-1)
							{
								col -=  headerRowSpan;
							}

							if (row!=-1)
							{
								row -=  headerColumnSpan;
							}

							StyleModel.GetDirectInfo(row, col, ns);
                            s.CellType = (bReused) ? (CellType.ComboBoxCellType)cachedRows[curCount] : c1;
							ns.Compose(s, true);
							StyleModel.SetDirectInfo(row, col, ns);
						}
						break;
					}
				// Print order settings. The page order code is cast straight to PrintPageOrder,
				// and the first page number is applied as read.
				case 78:
					{
						byte useSmartPrint = br.ReadByte();
						short printOrder = br.ReadInt16();
						long fPageNum = br.ReadInt32();
						this.PrintInfo.UseSmartPrint = System.Convert.ToBoolean(useSmartPrint);
						this.PrintInfo.PageOrder = (PrintPageOrder)printOrder;
						this.PrintInfo.FirstPageNumber = System.Convert.ToInt32(fPageNum, CultureInfo.InvariantCulture);

						break;
					}
				// Selection colours. The back colour applies when its mode byte is 0; a non-zero
				// fore mode exits before the fore colour is set.
				case 79:
				{
						int red = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int green = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int blue = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int blueDefault = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int fRed = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int fGreen = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int fBlue = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int defaultFore = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						if (blueDefault == 0)
						{
							SelectionBackColor = System.Drawing.Color.FromArgb(red, green, blue);
						}
						if (defaultFore != 0) break;
						SelectionForeColor = System.Drawing.Color.FromArgb(fRed, fGreen, fBlue);
				}
					break;
				case 80:
					{
						short i = br.ReadInt16();
                        break;
					}
				// Cell note text filling the rest of the record after the coordinates
				// (recordLength - 14 bytes), routed like the other cell records.
				case 82:
				{
					int col = br.ReadInt32();
					int row = br.ReadInt32();
                    string data = FormulaTokenHelpers.ReadEncodedString(br, recordLength - 14, encoding);
					if (col < headerRowSpan && col != -1 && row < headerColumnSpan && row!=-1)
					{
							break;
                    }
					else if (col < headerRowSpan && col != -1)
					{
						RowHeaderDataModel.SetNote(((row==-1)? row : row - headerColumnSpan), col, data);
					}
					else if (row < headerColumnSpan && row!=-1)
					{
						ColumnHeaderDataModel.SetNote(row, ((col==-1)? col : col - headerRowSpan), data);
					}
					else
					{
						if (col!=-1)
						{
							col -=  headerRowSpan;
						}

						if (row!=-1)
						{
							row -=  headerColumnSpan;
						}

                        DataModel.SetNote(row, col, data);
					}
					break;
				}
				// A 16-bit flag, read and discarded.
				case 83:
					{
						short bpfShowCB = br.ReadInt16();
						break;
					}
				// A 16-bit flag, read and discarded.
				case 84:
					{
						short bpfShowErrCB = br.ReadInt16();
						break;
					}
				// Auto-sort: 1 enables sorting with an indicator and 2 enables it without one.
				// Other values leave the column defaults unchanged.
				case 85:
					{
						short autoSortInit = br.ReadInt16();
						if (autoSortInit == 1)
						{
							this.Columns.Default.AllowAutoSort = true;
							this.Columns.Default.ShowSortIndicator = true;
						}
						else if (autoSortInit == 2)
						{
							this.Columns.Default.AllowAutoSort = true;
							this.Columns.Default.ShowSortIndicator = false;
						}
						break;
					}
				// Sort indicator per column: 0 none, 1 ascending, 2 descending, 3 and other codes
				// unchanged. Row-header columns are skipped.
				case 86:
					{
						int col = br.ReadInt32();
						short index = br.ReadInt16();
						if (col < headerRowSpan && col != -1)
						{
							break;
						}
						else
						{
							if (col!=-1)
							{
								col -=  headerRowSpan;
							}

							switch(index)
							{
								case 3:
									break;
									case 0:
									ColumnAxisModel.SetSortIndicator(col, SortIndicator.None);
									break;
									case 1:
										ColumnAxisModel.SetSortIndicator(col, SortIndicator.Ascending);
										break;
									case 2:
										ColumnAxisModel.SetSortIndicator(col, SortIndicator.Descending);
										break;
							}
						}
                        break;
					}
				// A column index, read and discarded.
				case 87:
					{
						int col = br.ReadInt32();
						break;
					}
				// Cell spans. Each entry is routed like a cell, and a span anchored in the corner
				// is skipped with continue so the loop keeps reading. The file stores the column
				// span before the row span, but Add takes the row span first.
				case 89:
					{
						short cellSpans = br.ReadInt16();
						for (int i=0;i<cellSpans;i++)
						{
							int ttcol = br.ReadInt32();
							int ttrow = br.ReadInt32();
							int colSpan = br.ReadInt32();
							int rowSpan = br.ReadInt32();
							if (ttcol < headerRowSpan && ttcol != -1 && ttrow < headerColumnSpan && ttrow!=-1)
							{
								continue;
							}
							else if (ttcol < headerRowSpan && ttcol != -1)
							{
								RowHeaderSpanModel.Add(((ttrow==-1)? ttrow : ttrow - headerColumnSpan), ttcol, rowSpan, colSpan);
							}
							else if (ttrow < headerColumnSpan && ttrow!=-1)
							{
								ColumnHeaderSpanModel.Add(ttrow, ((ttcol==-1)? ttcol : ttcol - headerRowSpan), rowSpan, colSpan);
							}
							else
							{
								if (ttcol!=-1)
								{
									ttcol -=  headerRowSpan;
								}

								if (ttrow!=-1)
								{
									ttrow -=  headerColumnSpan;
								}

                                SpanModel.Add(ttrow, ttcol, rowSpan, colSpan);
							}
						}
						break;
					}
				// Column merge policy: 0 None, 1 Always, 2 Restricted, anything else unchanged.
				// The inner break ends the case.
				case 90:
					{
						int col = br.ReadInt32();
						byte colMerge = br.ReadByte();
						if (col < headerRowSpan && col != -1)
						{
							break;
						}
						else
						{
							if (col!=-1)
							{
								col -=  headerRowSpan;
							}

							switch(colMerge)
							{
								case 0:
									SetColumnMerge(col, MergePolicy.None);
									break;
								case 1:
									SetColumnMerge(col, MergePolicy.Always);
									break;
								case 2:
									SetColumnMerge(col, MergePolicy.Restricted);
									break;
							}
                            break;
                        }
					}
				// A column tag string is read to advance the stream and not stored.
				case 91:
					{
						int col = br.ReadInt32();
                        string tag = FormulaTokenHelpers.ReadEncodedString(br, recordLength - DefaultMinRowHeight, encoding);
						if ((col < headerRowSpan)&&(col!=-1)||(col==-1)) break;                        
                        col -=  headerRowSpan;
						break;
					}
				// Header layout: sets headerRowSpan and headerColumnSpan, which every later
				// coordinate mapping subtracts. Records earlier in the stream were routed with
				// whatever spans were current then.
				case 92:
					{
						headerRowSpan = br.ReadInt32();
						int rowHeaderAutoText = br.ReadInt32();
						headerColumnSpan = br.ReadInt32();
						int colHeaderAutoText = br.ReadInt32();
						int colSorted = br.ReadInt32();
						RowHeaderColumnCount = headerRowSpan;
						this.RowHeader.AutoTextIndex = rowHeaderAutoText;
						ColumnHeaderRowCount = headerColumnSpan;
						this.ColumnHeader.AutoTextIndex = colHeaderAutoText;
						this.ColumnHeader.AutoSortIndex = colSorted;
						break;
					}
				// Row merge policy, mirroring the column merge record.
				case 93:
					{
						int row = br.ReadInt32();
						byte rowMerge = br.ReadByte();
						if (row < headerColumnSpan && row != -1)
						{
							break;
						}
						else
						{
							if (row!=-1)
							{
								row -=  headerColumnSpan;
							}

							switch(rowMerge)
							{
								case 0:
									SetRowMerge(row, MergePolicy.None);
									break;
								case 1:
									SetRowMerge(row, MergePolicy.Always);
									break;
								case 2:
									SetRowMerge(row, MergePolicy.Restricted);
									break;
							}
                            break;
                        }
					}
				// Combo auto-search. An existing ComboBoxCellType has its AutoSearch changed in
				// place; otherwise a new combo carrying only this setting replaces the cell type.
				// The byte is cast straight to AutoSearch.
				case 94:
					{
						int col = br.ReadInt32();
						int row = br.ReadInt32();
						byte bAutoSearch = br.ReadByte();
						StyleInfo s = new StyleInfo();
						ComboBoxCellType ccbt = new ComboBoxCellType();
						if (col < headerRowSpan && col != -1 && row < headerColumnSpan && row!=-1)
						{
							break;
						}
						else if (col < headerRowSpan && col != -1)
						{
							RowHeaderStyleModel.GetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, s);
							if (s.CellType is ComboBoxCellType)
							{
								((ComboBoxCellType)s.CellType).AutoSearch = (AutoSearch)bAutoSearch;
							}
							else
							{
								ccbt.AutoSearch = (AutoSearch)bAutoSearch;
								s.CellType = ccbt;
							}
							// The whole StyleInfo read from the model is written back, so the
							// other direct properties stay as they were.
							RowHeaderStyleModel.SetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, s);
						}
						else if (row < headerColumnSpan && row!=-1)
						{
							ColumnHeaderStyleModel.GetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), s);
							if (s.CellType is ComboBoxCellType)
							{
								((ComboBoxCellType)s.CellType).AutoSearch = (AutoSearch)bAutoSearch;
							}
							else
							{
								ccbt.AutoSearch = (AutoSearch)bAutoSearch;
								s.CellType = ccbt;
							}
							ColumnHeaderStyleModel.SetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), s);
							
						}
						else
						{
							if (col!=-1)
							{
								col -=  headerRowSpan;
							}

							if (row!=-1)
							{
								row -=  headerColumnSpan;
							}
							StyleModel.GetDirectInfo(row, col, s);
							if (s.CellType is ComboBoxCellType)
							{
								((ComboBoxCellType)s.CellType).AutoSearch = (AutoSearch)bAutoSearch;
							}
							else
							{
								ccbt.AutoSearch = (AutoSearch)bAutoSearch;
								s.CellType = ccbt;
							}
							StyleModel.SetDirectInfo(row, col, s);

						}
						break;
					}
				// One byte, read and discarded.
				case 95:
					{
						byte rowIdConvention = br.ReadByte();
						break;
					}
				// String tag filling the rest of the record. In the data area, -1/-1 tags the
				// sheet itself, row -1 a column, col -1 a row, and anything else a single cell.
				case 96:
					{
						int col = br.ReadInt32();
						int row = br.ReadInt32();
                        string value = FormulaTokenHelpers.ReadEncodedString(br, recordLength - 14, encoding);

						if (col < headerRowSpan && col != -1 && row < headerColumnSpan && row!=-1)
						{
							break;
						}
						else if (col < headerRowSpan && col != -1)
						{
							RowHeaderDataModel.SetTag(((row==-1)? row : row - headerColumnSpan), col, value);
						}
						else if (row < headerColumnSpan && row!=-1)
						{
							ColumnHeaderDataModel.SetTag(row , ((col==-1)? col : col - headerRowSpan), value);
						}
						else
						{
							if (col!=-1)
							{
								col -=  headerRowSpan;
							}

							if (row!=-1)
							{
								row -=  headerColumnSpan;
							}
							if (row == -1 && col == -1)
							{
								Tag = value;
							}
							else if (row == -1)
							{
								ColumnAxisModel.SetTag(col, value);
							}
							else if (col == -1)
							{
								RowAxisModel.SetTag(row, value);
							}
							else
							{
							    DataModel.SetTag(row, col, value);
                            }
                        }
						break;
					}
				// Currency cell in the extended layout, with separators and symbol stored as
				// byte-counted strings.
				case 97:
					{
						int col = br.ReadInt32();
						int row = br.ReadInt32();
						int styleMask = br.ReadInt32();
						double minValue = br.ReadDouble();
						double maxValue = br.ReadDouble();
						byte decimalDigits = br.ReadByte();
						byte leadingZero = br.ReadByte();
						byte orderSign = br.ReadByte();
						byte currency = br.ReadByte();
						byte showSep = br.ReadByte();
						byte showCurrency = br.ReadByte();
						byte spinOnField = br.ReadByte();
						byte spinWrap = br.ReadByte();
						double increment = br.ReadDouble();
						byte reserved = br.ReadByte();
						byte reserved2 = br.ReadByte();
						byte reserved3 = br.ReadByte();
						string formater1str = null;
						string formater2str= null;
						string formater3str= null;
						// Up to three optional strings whose byte lengths are the three reserved
						// bytes. Trailing NULs are trimmed, and a zero length leaves the string
						// null.
						if (reserved > 0)
						{
							formater1str = FormulaTokenHelpers.ReadEncodedString(br, reserved, encoding);
							char []Trimmingrange = {'\0'};
							formater1str = formater1str.TrimEnd(Trimmingrange);
						}
						if (reserved2 > 0)
						{
							formater2str = FormulaTokenHelpers.ReadEncodedString(br, reserved2, encoding);
							char []Trimmingrange = {'\0'};
							formater2str = formater2str.TrimEnd(Trimmingrange);
						}
						if (reserved3 > 0)
						{
							formater3str = FormulaTokenHelpers.ReadEncodedString(br, reserved3, encoding);
							char []Trimmingrange = {'\0'};
							formater3str = formater3str.TrimEnd(Trimmingrange);
						}

						StyleInfo s = new StyleInfo();
						CurrencyCellType c1 = new CurrencyCellType();
						c1.DecimalSeparator = formater1str;
						c1.Separator = formater2str;
						c1.CurrencySymbol = formater3str;
						// A maximum outside decimal's range falls back to 99999999999999. A
						// failing minimum keeps the cell type's default.
						try
						{
							c1.MaximumValue = System.Convert.ToDecimal(maxValue,CultureInfo.InvariantCulture);
						}
						catch 
						{
							c1.MaximumValue = 99999999999999m;
						}
						try
						{
							c1.MinimumValue = System.Convert.ToDecimal(minValue,CultureInfo.InvariantCulture);
						}
						catch 
						{
						}

						c1.DecimalPlaces = System.Convert.ToInt32(decimalDigits,CultureInfo.InvariantCulture);
						// Bit 0x10000000 shows negative values in red.
						if ((styleMask & (0x10000000))!=0)
						{
							c1.NegativeRed = true;
						}
						c1.FixedPoint = true;
						c1.ShowSeparator = System.Convert.ToBoolean(showSep,CultureInfo.InvariantCulture);
						c1.SpinButton = System.Convert.ToBoolean(spinOnField,CultureInfo.InvariantCulture);
						c1.ShowCurrencySymbol = System.Convert.ToBoolean(showCurrency);
						c1.SpinWrap = System.Convert.ToBoolean(spinWrap,CultureInfo.InvariantCulture);
						// The increment splits into integer and fractional parts with Math.Round's
						// round-half-to-even: 2.5 gives 2 and 0.5, while 1.75 gives 2 and -0.25.
						c1.SpinIntegerIncrement = System.Convert.ToSingle(Math.Round(increment,0));
						c1.SpinDecimalIncrement =  System.Convert.ToSingle(increment - Math.Round(increment, 0));
						c1.LeadingZero =  (LeadingZero)leadingZero;
						// Positive-format codes 0–4; any other code keeps the default.
						switch ((byte)currency)
						{
							case (0) :
								c1.PositiveFormat = CurrencyPositiveFormat.UseRegional;
								break;
							case (1) :
								c1.PositiveFormat = CurrencyPositiveFormat.CurrencySymbolBefore;
								break;

							case (2) :
								c1.PositiveFormat = CurrencyPositiveFormat.CurrencySymbolAfter;
								break;
									
							case (3) :
								c1.PositiveFormat = CurrencyPositiveFormat.CurrencySymbolBeforeWithSpace;
								break;
									
							case (4) :
								c1.PositiveFormat = CurrencyPositiveFormat.CurrencySymbolAfterWithSpace;
								break;
						}
						// Negative-format codes 0–16 map one to one; any other code keeps the
						// default.
						switch ((byte)orderSign)
						{
							case (0) :
								c1.NegativeFormat = CurrencyNegativeFormat.UseRegional;
								break;
							case (1) :
								c1.NegativeFormat = CurrencyNegativeFormat.ParenthesesSymbolBefore;
								break;
							case (2) :
								c1.NegativeFormat = CurrencyNegativeFormat.SignSymbolBefore;
								break;
							case (3) :
								c1.NegativeFormat = CurrencyNegativeFormat.SymbolSignBefore;
								break;
							case (4) :
								c1.NegativeFormat = CurrencyNegativeFormat.SymbolBeforeSignAfter;
								break;
							case (5) :
								c1.NegativeFormat = CurrencyNegativeFormat.ParenthesesSymbolAfter;
								break;
							case (6) :
								c1.NegativeFormat = CurrencyNegativeFormat.SignBeforeSymbolAfter;
								break;
							case (7) :
								c1.NegativeFormat = CurrencyNegativeFormat.SignSymbolAfter;
								break;
							case (8) :
								c1.NegativeFormat = CurrencyNegativeFormat.SymbolSignAfter;
								break;
							case (9) :
								c1.NegativeFormat = CurrencyNegativeFormat.SignBeforeSpaceSymbolAfter;
								break;
							case (10) :
								c1.NegativeFormat = CurrencyNegativeFormat.SignSymbolSpaceBefore;
								break;
							case (11) :
								c1.NegativeFormat = CurrencyNegativeFormat.SpaceSymbolSignAfter;
								break;
							case (12) :
								c1.NegativeFormat = CurrencyNegativeFormat.SymbolSpaceBeforeSignAfter;
								break;
							case (13) :
								c1.NegativeFormat = CurrencyNegativeFormat.SymbolSpaceSignBefore;
								break;
							case (14) :
								c1.NegativeFormat = CurrencyNegativeFormat.SignSpaceSymbolAfter;
								break;
							case (15) :
								c1.NegativeFormat = CurrencyNegativeFormat.ParenthesesSymbolSpaceBefore;
								break;
							case (16) :
								c1.NegativeFormat = CurrencyNegativeFormat.ParenthesesSpaceSymbolAfter;
								break;
						}
                        if ((styleMask & (8388608)) != 0)
                        {
                            c1.StringTrim = StringTrimming.EllipsisCharacter;
                        }
						// As in the older currency record, vertical alignment falls back to Top
						// when neither center nor bottom is set.
						if ((styleMask & (0x20000)) != 0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Center;
						}
						else if ((styleMask & (0x40000))!=0)
						{
							s.VerticalAlignment =  CellVerticalAlignment.Bottom;
						}
						else 
						{
							s.VerticalAlignment = CellVerticalAlignment.Top;
						}
						if ((styleMask & (0x100000))!=0)
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Left;
						}
						else if (((styleMask & (0x200000))!=0) || ((styleMask & 1) != 0))
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Center;
						}
						else if (((styleMask & (0x400000))!=0) || ((styleMask & 2) != 0))
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Right;
                        }

                        if ((styleMask & 251658240) == 16777216)
                        {
                            c1.TextOrientation = TextOrientation.TextTopDown;
                            c1.WordWrap = true;
                        }
                        else if ((styleMask & 251658240) == 33554432)
                        {
                            c1.TextOrientation = TextOrientation.TextVertical;
                        }
                        else if ((styleMask & 251658240) == 50331648)
                        {
                            c1.TextOrientation = TextOrientation.TextVerticalFlipped;
                        }
                        else if ((styleMask & 251658240) == 67108864)
                        {
                            c1.TextOrientation = TextOrientation.TextHorizontalFlipped;
                        }
                        else if ((styleMask & 251658240) == 83886080)
                        {
                            c1.TextOrientation = TextOrientation.TextTopDownRTL;
                            c1.WordWrap = true;
                        }

                        string objString = Serializer.GetObjectXml(c1, "root");
                        bool bReused = false;
                        int curCount = -1;
                        for (int jj = 0; jj < cachedRows.Count; jj++)
                        {
                            if (cachedRows[jj] is CurrencyCellType && string.Compare(objString, cachedColumns[jj].ToString()) == 0)
                            {
                                bReused = true;
                                curCount = jj;
                                break;
                            }
                        }
                        if (!bReused)
                        {
                            cachedRows.Add(c1);
                            cachedColumns.Add(objString);
                        }

						if (col < headerRowSpan && col != -1 && row < headerColumnSpan && row!=-1)
						{
							break;
						}
						else if (col < headerRowSpan && col != -1)
						{
							NamedStyle ns;
							ns = new NamedStyle();
							RowHeaderStyleModel.GetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, ns);
                            s.CellType = (bReused) ? (CellType.CurrencyCellType)cachedRows[curCount] : c1;
							ns.Compose(s, true);
							// Header currency cells are registered under a unique Currency name,
							// shared with the older currency record.
							ns.Name = "Currency"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
							RowHeaderStyleModel.SetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, GetOrAddNamedStyle(ns));
						}
						else if (row < headerColumnSpan && row!=-1)
						{
							NamedStyle ns;
							ns = new NamedStyle();
							ColumnHeaderStyleModel.GetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), ns);
                            s.CellType = (bReused) ? (CellType.CurrencyCellType)cachedRows[curCount] : c1;
							ns.Compose(s, true);
							ns.Name = "Currency"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
							ColumnHeaderStyleModel.SetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), GetOrAddNamedStyle(ns));
						}
						else
						{
							StyleInfo ns;
							ns = new StyleInfo();
							if (col!=-1)
							{
								col -=  headerRowSpan;
							}

							if (row!=-1)
							{
								row -=  headerColumnSpan;
							}
							StyleModel.GetDirectInfo(row, col, ns);
                            s.CellType = (bReused) ? (CellType.CurrencyCellType)cachedRows[curCount] : c1;
							ns.Compose(s, true);
							StyleModel.SetDirectInfo(row, col, ns);
						}
						break;
					}
				// Decimal number cell, with limits outside ±99999999999999 clamped before
				// assignment.
				case 98:
					{
						int col = br.ReadInt32();
						int row = br.ReadInt32();
						int styleMask = br.ReadInt32();
						double minValue = br.ReadDouble();
						// An out-of-range minimum becomes 0, and the maximum is checked the same
						// way just below but becomes 99999999999999; for example a minimum of
						// -1e20 becomes 0.
						if (minValue > 99999999999999d || minValue < -99999999999999d)
						{
							minValue = 0;
						}
						double maxValue = br.ReadDouble();
						if (maxValue > 99999999999999d || maxValue < -99999999999999d)
						{
							maxValue = 99999999999999d;
						}
						byte decDigits = br.ReadByte();
						byte leadingZero = br.ReadByte();
						byte orderSign = br.ReadByte();
						byte showSep = br.ReadByte();
						byte spinOnField = br.ReadByte();
						byte spinWrap = br.ReadByte();
						double increment = br.ReadDouble();
						byte reserved = br.ReadByte();
						byte reserved2 = br.ReadByte();
						string formater1str = null;
						string formater2str = null;
                        // Decimal and group separators arrive as byte-counted strings, with
                        // trailing NULs trimmed; a zero length leaves null.
                        if (reserved > 0)
						{
							formater1str = FormulaTokenHelpers.ReadEncodedString(br, reserved, encoding);
							char []Trimmingrange = {'\0'};
							formater1str = formater1str.TrimEnd(Trimmingrange);
						}
						if (reserved2 > 0)
						{
							formater2str = FormulaTokenHelpers.ReadEncodedString(br, reserved2, encoding);
							char []Trimmingrange = {'\0'};
							formater2str = formater2str.TrimEnd(Trimmingrange);
						}
						StyleInfo s = new StyleInfo();
						NumberCellType c1 = new NumberCellType();
						c1.DecimalSeparator = formater1str;
						c1.DecimalPlaces = System.Convert.ToInt32(decDigits,CultureInfo.InvariantCulture);
						c1.Separator = formater2str;
						c1.MaximumValue = maxValue;
						c1.MinimumValue = minValue;
						c1.FixedPoint = true;
						if ((styleMask & (0x10000000))!=0)
						{
							c1.NegativeRed = true;
						}
						c1.ShowSeparator = System.Convert.ToBoolean(showSep,CultureInfo.InvariantCulture);
						c1.SpinButton = System.Convert.ToBoolean(spinOnField,CultureInfo.InvariantCulture);
						c1.SpinWrap = System.Convert.ToBoolean(spinWrap,CultureInfo.InvariantCulture);
						c1.SpinIntegerIncrement =  System.Convert.ToSingle(Math.Round(increment,0));
						c1.SpinDecimalIncrement = System.Convert.ToSingle(increment - Math.Round(increment, 0));
						c1.LeadingZero = (LeadingZero)leadingZero;
						// Negative-format codes 0–5; any other code keeps the default.
						switch ((byte)orderSign)
						{
							case (0) :
								c1.NegativeFormat = NegativeFormat.UseRegional;
								break;
							case (1) :
								c1.NegativeFormat = NegativeFormat.Parentheses;
								break;
							case (2) :
								c1.NegativeFormat = NegativeFormat.NegativeSignBefore;
								break;
							case (3) :
								c1.NegativeFormat = NegativeFormat.NegativeSignBeforeWithSpace;
								break;

							case (4) :
								c1.NegativeFormat = NegativeFormat.NegativeSignAfter;
								break;
								
							case (5) :
								c1.NegativeFormat = NegativeFormat.NegativeSignAfterWithSpace;
								break;

						}
                        if ((styleMask & (8388608)) != 0)
                        {
                            c1.StringTrim = StringTrimming.EllipsisCharacter;
                        }
						// Vertical alignment falls back to Top when neither center nor bottom is
						// set.
						if ((styleMask & (0x20000))!=0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Center;
						}
						else if ((styleMask & (0x40000))!=0)
						{
							s.VerticalAlignment =  CellVerticalAlignment.Bottom;
						}
						else
						{
							s.VerticalAlignment = CellVerticalAlignment.Top;
						}
						if ((styleMask & (0x100000))!=0)
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Left;
						}
						else if (((styleMask & (0x200000))!=0) || ((styleMask & 1) != 0))
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Center;
						}
						else if (((styleMask & (0x400000))!=0) || ((styleMask & 2) != 0))
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Right;
                        }

                        if ((styleMask & 251658240) == 16777216)
                        {
                            c1.TextOrientation = TextOrientation.TextTopDown;
                            c1.WordWrap = true;
                        }
                        else if ((styleMask & 251658240) == 33554432)
                        {
                            c1.TextOrientation = TextOrientation.TextVertical;
                        }
                        else if ((styleMask & 251658240) == 50331648)
                        {
                            c1.TextOrientation = TextOrientation.TextVerticalFlipped;
                        }
                        else if ((styleMask & 251658240) == 67108864)
                        {
                            c1.TextOrientation = TextOrientation.TextHorizontalFlipped;
                        }
                        else if ((styleMask & 251658240) == 83886080)
                        {
                            c1.TextOrientation = TextOrientation.TextTopDownRTL;
                            c1.WordWrap = true;
                        }


                        string objString = Serializer.GetObjectXml(c1, "root");
                        bool bReused = false;
                        int curCount = -1;
                        for (int jj = 0; jj < cachedRows.Count; jj++)
                        {
                            if (cachedRows[jj] is NumberCellType && string.Compare(objString, cachedColumns[jj].ToString()) == 0)
                            {
                                bReused = true;
                                curCount = jj;
                                break;
                            }
                        }
                        if (!bReused)
                        {
                            cachedRows.Add(c1);
                            cachedColumns.Add(objString);
                        }


						if (col < headerRowSpan && col != -1 && row < headerColumnSpan && row!=-1)
						{
							break;
						}
						else if (col < headerRowSpan && col != -1)
						{
							NamedStyle ns;
							ns = new NamedStyle();
							RowHeaderStyleModel.GetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, ns);
                            s.CellType = (bReused) ? (CellType.NumberCellType)cachedRows[curCount] : c1;
							ns.Compose(s, true);
							ns.Name = "Number"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
							RowHeaderStyleModel.SetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, GetOrAddNamedStyle(ns));
						}
						else if (row < headerColumnSpan && row!=-1)
						{
							NamedStyle ns;
							ns = new NamedStyle();
							ColumnHeaderStyleModel.GetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), ns);
                            s.CellType = (bReused) ? (CellType.NumberCellType)cachedRows[curCount] : c1;
							ns.Compose(s, true);
							ns.Name = "Number"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
							ColumnHeaderStyleModel.SetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), GetOrAddNamedStyle(ns));
						}
						else
						{
							StyleInfo ns;
							ns = new StyleInfo();
							if (col!=-1)
							{
								col -=  headerRowSpan;
							}

							if (row!=-1)
							{
								row -=  headerColumnSpan;
							}
							StyleModel.GetDirectInfo(row, col, ns);
                            s.CellType = (bReused) ? (CellType.NumberCellType)cachedRows[curCount] : c1;
							ns.Compose(s, true);
							StyleModel.SetDirectInfo(row, col, ns);
						}
						break;
					}                   
				// Percent cell. Both limits are clamped as in the number record, here after both
				// doubles have been read; four bytes are skipped before the separator length.
				case 99:
					{
						int col = br.ReadInt32();
						int row = br.ReadInt32();
						int styleMask = br.ReadInt32();
						double minValue = br.ReadDouble();
						double maxValue = br.ReadDouble();
						if (minValue > 99999999999999d || minValue < -99999999999999d)
						{
							minValue = 0;
						}
						if (maxValue > 99999999999999d || maxValue < -99999999999999d)
						{
							maxValue = 99999999999999d;
						}
						byte decDigits = br.ReadByte();
						byte percentFormat = br.ReadByte();
						byte spinOnField = br.ReadByte();
						byte spinWrap = br.ReadByte();
						double increment = br.ReadDouble();
						byte leadingZero = br.ReadByte();
						br.ReadBytes(4);
						byte reserved = br.ReadByte();
						string formater1str = null;
						if (reserved > 0)
						{
							formater1str = FormulaTokenHelpers.ReadEncodedString(br, reserved, encoding);
							char []Trimmingrange = {'\0'};
							formater1str = formater1str.TrimEnd(Trimmingrange);
						}
						StyleInfo s = new StyleInfo();
						PercentCellType c1 = new PercentCellType();
						c1.DecimalSeparator = formater1str;
						c1.DecimalPlaces = System.Convert.ToInt32(decDigits);
						c1.MaximumValue = maxValue;
						c1.MinimumValue = minValue;
						if ((styleMask & (0x10000000))!=0)
						{
							c1.NegativeRed = true;
						}
						c1.SpinButton = System.Convert.ToBoolean(spinOnField,CultureInfo.InvariantCulture);
						c1.SpinWrap = System.Convert.ToBoolean(spinWrap,CultureInfo.InvariantCulture);
						c1.SpinIntegerIncrement =  System.Convert.ToSingle(Math.Round(increment,0));
						c1.SpinDecimalIncrement = System.Convert.ToSingle(increment - Math.Round(increment, 0));
						c1.FixedPoint = true;
						c1.LeadingZero = (LeadingZero)leadingZero;
						// percentFormat: 0 sets only the negative format; 1, 3 and 4 put the sign
						// after with regional negatives; 2 sets only the positive format; 5 adds a
						// space; 6–8 add a space with regional negatives.
						switch (percentFormat)
						{
							case 0:
								c1.NegativeFormat = PercentNegativeFormat.UseRegional;
								break;
							case 1:
								c1.NegativeFormat = PercentNegativeFormat.UseRegional;
								c1.PositiveFormat = PercentPositiveFormat.PercentAfter;
								break;
							case 2:
								c1.PositiveFormat = PercentPositiveFormat.PercentAfter;
								break;
							case 3:
							case 4:
								c1.PositiveFormat = PercentPositiveFormat.PercentAfter;
								c1.NegativeFormat = PercentNegativeFormat.UseRegional;
								break;
							case 5:
								c1.PositiveFormat = PercentPositiveFormat.PercentAfterWithSpace;
								break;
							case 6:
							case 7:
							case 8:
								c1.NegativeFormat = PercentNegativeFormat.UseRegional;
								c1.PositiveFormat = PercentPositiveFormat.PercentAfterWithSpace;
								break;
						}
                        if ((styleMask & (8388608)) != 0)
                        {
                            c1.StringTrim = StringTrimming.EllipsisCharacter;
                        }
						// Percent cells use the shared alignment rules, with no Top fallback.
						if ((styleMask & (0x10000))!=0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Top;
						}
						else if ((styleMask & (0x20000))!=0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Center;
						}
						else if ((styleMask & (0x40000))!=0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Bottom;
						}
						if ((styleMask & (0x100000))!=0)
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Left;
						}
						else if (((styleMask & (0x200000))!=0) || ((styleMask & 1) != 0))
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Center;
						}
						else if (((styleMask & (0x400000))!=0) || ((styleMask & 2) != 0))
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Right;
                        }

                        if ((styleMask & 251658240) == 16777216)
                        {
                            c1.TextOrientation = TextOrientation.TextTopDown;
                            c1.WordWrap = true;
                        }
                        else if ((styleMask & 251658240) == 33554432)
                        {
                            c1.TextOrientation = TextOrientation.TextVertical;
                        }
                        else if ((styleMask & 251658240) == 50331648)
                        {
                            c1.TextOrientation = TextOrientation.TextVerticalFlipped;
                        }
                        else if ((styleMask & 251658240) == 67108864)
                        {
                            c1.TextOrientation = TextOrientation.TextHorizontalFlipped;
                        }
                        else if ((styleMask & 251658240) == 83886080)
                        {
                            c1.TextOrientation = TextOrientation.TextTopDownRTL;
                            c1.WordWrap = true;
                        }

                        string objString = Serializer.GetObjectXml(c1, "root");
                        bool bReused = false;
                        int curCount = -1;
                        for (int jj = 0; jj < cachedRows.Count; jj++)
                        {
                            if (cachedRows[jj] is PercentCellType && string.Compare(objString, cachedColumns[jj].ToString()) == 0)
                            {
                                bReused = true;
                                curCount = jj;
                                break;
                            }
                        }
                        if (!bReused)
                        {
                            cachedRows.Add(c1);
                            cachedColumns.Add(objString);
                        }

						if (col < headerRowSpan && col != -1 && row < headerColumnSpan && row!=-1)
						{
							break;
						}
						else if (col < headerRowSpan && col != -1)
						{
							NamedStyle ns;
							ns = new NamedStyle();
							RowHeaderStyleModel.GetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, ns);
                            s.CellType = (bReused) ? (CellType.PercentCellType)cachedRows[curCount] : c1;
							ns.Compose(s, true);
							// Header percent cells are registered under a unique Percent name.
							ns.Name = "Percent"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
							RowHeaderStyleModel.SetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, GetOrAddNamedStyle(ns));
						}
						else if (row < headerColumnSpan && row!=-1)
						{
							NamedStyle ns;
							ns = new NamedStyle();
							ColumnHeaderStyleModel.GetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), ns);
                            s.CellType = (bReused) ? (CellType.PercentCellType)cachedRows[curCount] : c1;
							ns.Compose(s, true);
							ns.Name = "Percent"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
							ColumnHeaderStyleModel.SetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), GetOrAddNamedStyle(ns));
						}
						else
						{
							StyleInfo ns;
							ns = new StyleInfo();
							if (col!=-1)
							{
								col -=  headerRowSpan;
							}

							if (row!=-1)
							{
								row -=  headerColumnSpan;
							}
							StyleModel.GetDirectInfo(row, col, ns);
                            s.CellType = (bReused) ? (CellType.PercentCellType)cachedRows[curCount] : c1;
							ns.Compose(s, true);
							StyleModel.SetDirectInfo(row, col, ns);
						}
						break;
					}
				// Scientific display: a GeneralCellType with a fresh NumberFormatInfo and the
				// fixed format "0.00E+00". The digit count and decimal separator go into that
				// format info.
				case 105:
					{
						int col = br.ReadInt32();
						int row = br.ReadInt32();
						int styleMask = br.ReadInt32();
						double minValue = br.ReadDouble();
						double maxValue = br.ReadDouble();
						byte decDigits = br.ReadByte();
						byte reserved = br.ReadByte();
						string formater1str = null;
						if (reserved > 0)
						{
							formater1str = FormulaTokenHelpers.ReadEncodedString(br, reserved, encoding);
							char []Trimmingrange = {'\0'};
							formater1str = formater1str.TrimEnd(Trimmingrange);
						}
						StyleInfo s = new StyleInfo();
						GeneralCellType c1 = new GeneralCellType();
						c1.NumberFormat = new NumberFormatInfo();
						c1.NumberFormat.NumberDecimalDigits = System.Convert.ToInt32(decDigits,CultureInfo.InvariantCulture);
						// With a zero length, formater1str is still null, and the
						// NumberDecimalSeparator setter rejects null with ArgumentNullException.
						c1.NumberFormat.NumberDecimalSeparator = formater1str;
						// The fixed pattern always shows two decimals in the mantissa, whatever
						// decDigits holds.
						c1.FormatString = "0.00E+00";
						if((styleMask & (0x10000000))!=0)
						{
							c1.NegativeRed = true;
						}
                        if ((styleMask & (8388608)) != 0)
                        {
                            c1.StringTrim = StringTrimming.EllipsisCharacter;
                        }
						if ((styleMask & (0x20000)) != 0)
						{
							s.VerticalAlignment = CellVerticalAlignment.Center;
						}
						else if ((styleMask & (0x40000))!=0)
						{
							s.VerticalAlignment =  CellVerticalAlignment.Bottom;
						}
						else
						{
							s.VerticalAlignment = CellVerticalAlignment.Top;
						}
						if ((styleMask & (0x100000))!=0)
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Left;
						}
						else if (((styleMask & (0x200000))!=0) || ((styleMask & 1) != 0))
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Center;
						}
						else if (((styleMask & (0x400000))!=0) || ((styleMask & 2) != 0))
						{
							s.HorizontalAlignment = CellHorizontalAlignment.Right;
                        }

                        if ((styleMask & 251658240) == 16777216)
                        {
                            c1.TextOrientation = TextOrientation.TextTopDown;
                            c1.WordWrap = true;
                        }
                        else if ((styleMask & 251658240) == 33554432)
                        {
                            c1.TextOrientation = TextOrientation.TextVertical;
                        }
                        else if ((styleMask & 251658240) == 50331648)
                        {
                            c1.TextOrientation = TextOrientation.TextVerticalFlipped;
                        }
                        else if ((styleMask & 251658240) == 67108864)
                        {
                            c1.TextOrientation = TextOrientation.TextHorizontalFlipped;
                        }
                        else if ((styleMask & 251658240) == 83886080)
                        {
                            c1.TextOrientation = TextOrientation.TextTopDownRTL;
                            c1.WordWrap = true;
                        }

                        // General types are cached on their XML like the others.
                        string objString = Serializer.GetObjectXml(c1, "root");
                        bool bReused = false;
                        int curCount = -1;
                        for (int jj = 0; jj < cachedRows.Count; jj++)
                        {
                            if (cachedRows[jj] is GeneralCellType && string.Compare(objString, cachedColumns[jj].ToString()) == 0)
                            {
                                bReused = true;
                                curCount = jj;
                                break;
                            }
                        }
                        if (!bReused)
                        {
                            cachedRows.Add(c1);
                            cachedColumns.Add(objString);
                        }

						if (col < headerRowSpan && col != -1 && row < headerColumnSpan && row!=-1)
						{
							break;
						}
						else if (col < headerRowSpan && col != -1)
						{
							NamedStyle ns;
							ns = new NamedStyle();
							RowHeaderStyleModel.GetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, ns);
                            s.CellType = (bReused) ? (CellType.GeneralCellType)cachedRows[curCount] : c1;
							ns.Compose(s, true);
							ns.Name = "Scientific"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
							RowHeaderStyleModel.SetDirectInfo(((row==-1)? row : row - headerColumnSpan), col, GetOrAddNamedStyle(ns));
						}
						else if (row < headerColumnSpan && row!=-1)
						{
							NamedStyle ns;
							ns = new NamedStyle();
							ColumnHeaderStyleModel.GetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), ns);
                            s.CellType = (bReused) ? (CellType.GeneralCellType)cachedRows[curCount] : c1;
							ns.Compose(s, true);
							ns.Name = "Scientific"+br.BaseStream.Position.ToString()+DateTime.Now.Ticks.ToString();
							ColumnHeaderStyleModel.SetDirectInfo(row, ((col==-1)? col : col - headerRowSpan), GetOrAddNamedStyle(ns));
						}
						else
						{
							StyleInfo ns;
							ns = new StyleInfo();
							if (col!=-1)
							{
								col -=  headerRowSpan;
							}

							if (row!=-1)
							{
								row -=  headerColumnSpan;
							}
							StyleModel.GetDirectInfo(row, col, ns);
                            s.CellType = (bReused) ? (CellType.GeneralCellType)cachedRows[curCount] : c1;
							ns.Compose(s, true);
							StyleModel.SetDirectInfo(row, col, ns);
						}
						break;
					}
				// A 16-bit value, read and discarded.
				case 100:
					{
						short height = br.ReadInt16();
						break;
					}
				// A 16-bit value, read and discarded.
				case 101:
					{
						short height = br.ReadInt16();
						break;
					}
				// A 16-bit margin, read and discarded.
				case 102:
					{
						short leftMargin = br.ReadInt16();
						break;
					}
				case 103:
					{
						// The sheet name fills the whole body: recordLength - 6 bytes.
						string title = FormulaTokenHelpers.ReadEncodedString(br, recordLength - 6, encoding);
						this.SheetName = title;
                        break;
					}
				// A short, a double and a short, read and discarded.
				case 104:
					{
						short p = br.ReadInt16();
						double fontSize = br.ReadDouble();
						short attackTime = br.ReadInt16();
                        break;
					}
				// Two shorts and two colour blocks, read and discarded.
				case 106:
					{
						short ri = br.ReadInt16();
						short mdb = br.ReadInt16();
						int red = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int green = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int blue = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						byte res = br.ReadByte();
						int fRed = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int fGreen = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						int fBlue = System.Convert.ToInt32(br.ReadByte(),CultureInfo.InvariantCulture);
						byte fRes = br.ReadByte();
						break;
					}
				case 109:
					{
                        // Abort message and job name, each a byte-counted encoded string read in
                        // that order.
                        long len1 = br.ReadInt32();
                        long len2 = br.ReadInt32();
                        string lpSAbortString = FormulaTokenHelpers.ReadEncodedString(br, (int)len1, encoding);
                        string lpSjobString = FormulaTokenHelpers.ReadEncodedString(br, (int)len2, encoding);
                        this.PrintInfo.JobName = lpSjobString;
                        this.PrintInfo.AbortMessage = lpSAbortString;
                        break;
					}
				// Only the fourth byte sets sheet visibility; any non-zero value shows the sheet.
				case 107:
					{
						byte vc = br.ReadByte();
						byte vo = br.ReadByte();
						byte vw = br.ReadByte();
						byte vt = br.ReadByte();

						Visible = System.Convert.ToBoolean(vt);
					}
					break;
				// Print settings in the newer layout, with float margins, a print range,
				// smart-print sizing and header flags.
				case 108:
					{
						byte showBorder = br.ReadByte();
						byte showColor = br.ReadByte();
						byte showShadows = br.ReadByte();
						byte showGrid = br.ReadByte();
						byte bVCentered = br.ReadByte();
						byte bHCentered = br.ReadByte();
						byte bUseMax = br.ReadByte();
						short printType = br.ReadInt16();
						short pageEnd = br.ReadInt16();
						short pageStart = br.ReadInt16();
						float leftMargin = br.ReadSingle();
						float topMargin = br.ReadSingle();
						float bottomMargin = br.ReadSingle();
						float rightMargin = br.ReadSingle();
						int orientation = br.ReadInt16();
						int rowStart = br.ReadInt32();
						int colStart = br.ReadInt32();
						int rowEnd = br.ReadInt32();
						int colEnd = br.ReadInt32();
						long footerLen = br.ReadInt32();
						long headerLen = br.ReadInt32();
						byte useSmartPrint = br.ReadByte();
						short pageOrder = br.ReadInt16();
						int firstPageNumber = br.ReadInt32();
						short delayColumnEnd = br.ReadInt16();
						double zoomFactor = br.ReadDouble();
						short smartPrintPagesWide = br.ReadInt16();
						short smartPrintPagesTall = br.ReadInt16();
						bool bPrintRowHeaders = System.Convert.ToBoolean(br.ReadInt32());
						bool bPrintColHeaders = System.Convert.ToBoolean(br.ReadInt32());
                        // The footer is read before the header, matching the order of their
                        // lengths.
                        string footer = FormulaTokenHelpers.ReadEncodedString(br, (int)footerLen, encoding);
                        string header = FormulaTokenHelpers.ReadEncodedString(br, (int)headerLen, encoding);
						// The same "/time" and "/date" token rewrite as the older print record,
						// skipped for empty text.
						if (footer != null && footer.Length > 0 )
						{
							footer = footer.Replace("/time", "/ts");
							footer = footer.Replace("/date", "/ds");
						}
						if (header != null && header.Length > 0 )
						{
							header = header.Replace("/time", "/ts");
							header = header.Replace("/date", "/ds");
						}
                        PrintInfo.ShowBorder = System.Convert.ToBoolean(showBorder);
                        PrintInfo.ShowColor = System.Convert.ToBoolean(showColor);
                        PrintInfo.ShowShadows = System.Convert.ToBoolean(showShadows);
                        PrintInfo.ShowGrid = System.Convert.ToBoolean(showGrid);
                        // The vertical and horizontal centering bytes go to m_m and m_o as read.
                        PrintInfo.m_m(System.Convert.ToBoolean(bVCentered));
                        PrintInfo.m_o(System.Convert.ToBoolean(bHCentered));
                        PrintInfo.UseMax = System.Convert.ToBoolean(bUseMax);
                        // Each margin is divided by 1440 and rounded half to even: 720 gives 0.5,
                        // which becomes 0; 2160 gives 1.5, which becomes 2. The results are
                        // assigned to the existing Margin's fields.
                        PrintInfo.Margin.Left =  System.Convert.ToInt32(leftMargin / 1440f);
                        PrintInfo.Margin.Right =  System.Convert.ToInt32(rightMargin / 1440f);
                        PrintInfo.Margin.Bottom =  System.Convert.ToInt32(bottomMargin / 1440f);
                        PrintInfo.Margin.Top =  System.Convert.ToInt32(topMargin / 1440f);
                        PrintInfo.Header = header;
                        PrintInfo.Footer = footer;
                        PrintInfo.UseSmartPrint = System.Convert.ToBoolean(useSmartPrint);
                        // The zoom factor narrows from double to float.
                        PrintInfo.ZoomFactor = System.Convert.ToSingle(zoomFactor);
                        PrintInfo.Orientation = (PrintOrientation)orientation;
                        PrintInfo.PageOrder = (PrintPageOrder)pageOrder;
                        PrintInfo.PrintType = (PrintType)printType;
                        PrintInfo.PageStart = pageStart;
                        PrintInfo.PageEnd = pageEnd;
                        PrintInfo.FirstPageNumber = firstPageNumber;
                        PrintInfo.ColStart = colStart;
                        PrintInfo.ColEnd = colEnd;
                        PrintInfo.RowStart = rowStart;
                        PrintInfo.RowEnd = rowEnd;
                        PrintInfo.SmartPrintPagesTall = smartPrintPagesTall;
                        PrintInfo.SmartPrintPagesWide = smartPrintPagesWide;
						// The header print flags map to Centering: both set gives Both, rows only
						// Horizontal, columns only Vertical, and neither None.
						if (bPrintRowHeaders & bPrintColHeaders)
						{
							PrintInfo.Centering = Centering.Both;
						}
						else if (bPrintRowHeaders)
						{
							PrintInfo.Centering = Centering.Horizontal;
						}
						else if (bPrintColHeaders)
						{
							PrintInfo.Centering = Centering.Vertical;
						}
						else
						{
							PrintInfo.Centering = Centering.None;
						}
						break;
					}
				// These types consume nothing here, whereas the default branch skips a body by
				// length.
				case 26:
				case 27:
				case 30:
					break;
				// Unknown types skip recordLength - 6 bytes so the stream stays aligned. A length
				// under 6 makes ReadBytes throw.
				default:
					br.ReadBytes(recordLength - 6);
					break;
			}
			// Reached on every completed path, including dropped and skipped records; errors
			// surface only as exceptions.
			return true;
		}
		#endregion        
	}
}
