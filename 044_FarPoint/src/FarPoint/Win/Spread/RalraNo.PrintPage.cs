/*
 * Measures and paints header and footer text that carries slash escape codes, and works out the
 * total printed extent of a sheet. MeasureFormattedText walks the text one escape at a time. In
 * measuring mode it sums piece widths and line heights. In drawing mode it paints each piece at an
 * aligned offset inside the bounds, onto the PdfGraphics when one is given and otherwise onto the
 * Graphics. GetPrintBounds adds header and footer heights from LayoutHeaderFooterLines to header,
 * footer, column and row sizes scaled by the shared printScale field. The title helpers scale
 * title heights, SetPrintRegions writes two rectangles into the sheet's PrintInfo, and PrintPage
 * hands off to LayoutPrintArea.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using FarPoint.PDF;
using System.Runtime.CompilerServices;
using GrapeCity;
using GrapeCity.Spreadsheet;
using FarPoint.Win.Touch;

namespace FarPoint.Win.Spread
{
	public partial class RalraNo : Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2,
		ISerializePresentation, IInternalCommunication, ISupportInitialize, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, IHostChildControls, IManipulationEvents, ITouchEvents, ITouchStatusProvider, ISheetViewInitializer, ICustomTypeDescriptor
	{
		#region Draw Text
		/// <summary>
		/// When calculateoptimum is true this only measures: left grows by each piece's width and
		/// top by each line's tallest height. When it is false, each piece is drawn and left grows
		/// by its width plus one. The returned Size is (left, top); the fontTable field is shared
		/// across calls, with slot 0 reset to the given font each time.
		/// </summary>
		internal Size MeasureFormattedText(Graphics graphics,string text,RectangleF bounds,Font font,
			int RowHeight, int ColWidth, float zoom,bool calculateoptimum, Image[] images,
			Color[] colours, PdfGraphics globalgraphics)
		{
			int left=0;
			int top=0;
			// Width of the last drawn piece plus one pixel, used to right-align or center that
			// piece within cellWidth.
			int leftFudge=0;
			int x=0;
			int x1=0;

			int cellWidth=0;
			string displayString = null; // Strings to be displayed in current cell
			int indexChar = 0;
			string s;
			Font endfont;

			// Alignment codes used below: 0 is left, 1 is centered and 2 is right.
			short alignment = 0;
			short lastAlignment, oldalignment;

			// Flags for recognizing escape characters  
			bool newLine = false,pieceOut=false,boldOut=false;

			// Variable holding the measured size of the current piece of text or image
			SizeF size;

			// Variables holding current text properties for the current cell
			string fontName;
			float fontSize;
			float newFontSize;
			bool bold,italic,underline,strikethrough;
			int height = 0;
			// Once a /CL"n" token is read this stays true, so the chosen colour is reapplied after
			// every piece and carries on to later text.
			bool colorset=false;
			int imageIndex = -1;
			int colorIndex = -1;
			Color fcolor = Color.Black;
			bool imageOut = false;
			// Marks a Graphics created here, so that it is disposed before the final return.
			bool ourGraphics = false;

			// if the entire row string or columns widths are 0 then return without
			// drawing
			if ((text == null) || (text.Length == 0) || (bounds.Height == 0.0 && !calculateoptimum))
			{
				return new Size(0,0);
			}

			// see if we need to initialize graphics object
			if (graphics == null)
			{
				try 
				{
					// If no Graphics can be created for the control, the text is treated as having
					// no size.
					graphics = this.CreateGraphics();
					ourGraphics = true;
				}
				catch 
				{
					return new Size(0,0);
				}
			}

			// If the string holds an odd number of '/' characters, drop the last character
			char c=(char)47;
			if(_b.m_a(c,text) % 2 == 1)
			{
				text = text.Substring(0, text.Length - 1);
			}

			// Text starting with a null character skips parsing, and the method returns a zero
			// size.
			if (text.Length != 0 && text[0] != (char)'\0')
			{
				// Initialize current values to the font's values
				fontName = font.Name;
				fontSize = font.Size;
				bold = font.Bold;
				italic = font.Italic;
				underline = font.Underline;
				strikethrough = font.Strikeout;

				endfont=font;
				// Slot 0 always holds the caller's font; slots 1 to 9 are filled by /FS tokens and
				// read back by /F1 to /F9.
				fontTable[0]=endfont;
				StringBuilder sb = new StringBuilder(text);

				// Start at the beginning of the string 
				s = text;

				lastAlignment = alignment;

				// Only the drawing path uses cellWidth, for centered and right alignment.
				if (!calculateoptimum)
					cellWidth = (int)(bounds.Right - bounds.Left);

				// Loop until the string is completely parsed
				do
				{
					// See if there are any escape characters in the string
					indexChar = sb.ToString().IndexOf("/");

					if(indexChar != -1)
					{
						// Only the escape and the text after it stay in sb; s still holds the
						// pending text before the slash, which the code below outputs.
						sb.Remove(0,indexChar);
					}
					boldOut=false;

					// If no '/' characters were found then there is no text to process
					if (sb.Length !=0 && indexChar != -1)
					{
						// Counts the characters of s that lie before the slash. For example, with
						// s = "Page /N" and sb = "/N", x1 = 7 - 2 = 5.
						x1 = s.Length - sb.Length;

						// Skip the "/" 
						sb.Remove(0,1);

						// A slash at the very end ends parsing and returns the size gathered so
						// far.
						if (sb.Length == 0)
							return new Size(left, top);
						switch(sb[0])
						{
								// Newline and carriage return
							case 'N':
							case 'n':
								pieceOut=true;
								newLine = true;
								sb.Remove(0,1);
								alignment = 0;	
								break;
							case 'L':
							case 'l':
								pieceOut=true;
								sb.Remove(0,1);
								alignment = 0;	
								break;
							case 'R':
							case 'r':
								pieceOut=true;
								sb.Remove(0,1);
								alignment = 2;	
								break;
							case 'C':
							case 'c':
								sb.Remove(0,1);
								pieceOut=true;
								if(sb.Length != 0)
								{
									// /CL followed by a quoted number selects a colour index
									// rather than centering, so alignment stays unchanged on this
									// path. A missing closing quote leaves colorIndex and colorset
									// untouched.
									if(sb[0] == 'l' || sb[0] == 'L')
									{
										sb.Remove(0,1);
										if(sb.Length>0 && sb[0]=='\"')
										{
											sb.Remove(0,1);
											int index = sb.ToString().IndexOf("\"");
											if(index == -1)
												break;
											
											int.TryParse(sb.ToString().Substring(0,index), NumberStyles.None, CultureInfo.InvariantCulture, out colorIndex);
											colorset = true;

											sb.Remove(0,index+1);
										}
										break;
									}
								}
								alignment = 1;	
								break;
								// No paragraph formatting is done in this function
								// but the token cannot just be ignored
							case 'P':
							case 'p':
								// pieceOut stays false for /P, /T, /D and //, so s is not
								// advanced. The token stays inside the pending text that is later
								// passed to ExpandHeaderFooterCodes.
								pieceOut=false;
								sb.Remove(0,1);
								if(sb.Length == 0 || (sb[0] != 'c' && sb[0]!='C')){break;}
								sb.Remove(0,1);
								break;
							case 'T':
							case 't':
								pieceOut=false;
								sb.Remove(0,1);
								if(sb.Length == 0 || (sb[0] != 's' && sb[0] != 'S' && sb[0] != 'l' && sb[0] != 'L')){break;}
								sb.Remove(0,1);
								break;
							case 'D':
							case 'd':
								pieceOut=false;
								sb.Remove(0,1);
								if(sb.Length == 0 || (sb[0] != 's' && sb[0] != 'S' && sb[0] != 'l' && sb[0] != 'L')){break;}
								sb.Remove(0,1);
								break;
								// Treat / / as a single / for escape purposes
							case '/':
								pieceOut=false;
								sb.Remove(0,1);
								break;
							case 'G':
							case 'g':
							{
								pieceOut=true;
								sb.Remove(0,1);
								if(sb.Length==0 || sb[0]!='\"')break;
								sb.Remove(0,1);
							
								int index=sb.ToString().IndexOf("\"");
								if(index==-1)break;

								// The image is only output when the quoted index parses and falls
								// inside the images array. A bad index leaves imageOut false, and
								// the pending text is still output.
								if(!int.TryParse(sb.ToString().Substring(0,index), NumberStyles.None, CultureInfo.InvariantCulture, out imageIndex))
									imageOut = false;
								else
									if(images!=null)if(imageIndex>=0 && imageIndex<images.Length) imageOut = true;
								
								sb.Remove(0,index+1);
								break;
							}
							case 'F':
							case 'f':
							{
								alignment = 0;
								pieceOut=true;
								sb.Remove(0,1);

								if(sb.Length==0)break;

								// Every /F token first ends the current piece, which is output in
								// the old font. The new font is only built after that output, so a
								// font change affects only the text that follows.
								switch(sb[0])
								{
										// New font Name
									case 'N':
									case 'n':
										sb.Remove(0,1);
										if(sb.Length==0 || sb[0]!='\"')break;
										sb.Remove(0,1);
							
										int ndex=sb.ToString().IndexOf("\"");
										if(ndex==-1)break;

										fontName = sb.ToString().Substring(0,ndex);
										
										sb.Remove(0,ndex+1);
										boldOut=true;
										break;
										// New font size
									case 'Z':
									case 'z':
										sb.Remove(0,1);
										if(sb.Length==0 || sb[0]!='\"')break;
										sb.Remove(0,1);
							
										int zdex=sb.ToString().IndexOf("\"");
										if(zdex==-1)break;

										string sTemp = sb.ToString().Substring(0,zdex);
										// Sizes are parsed with the invariant culture, so "10.5"
										// means ten and a half. Zero, negative or unparsable sizes
										// are ignored.
										if(float.TryParse(sTemp, NumberStyles.Any, CultureInfo.InvariantCulture, out newFontSize) && newFontSize>0)
										{
											fontSize = newFontSize;
											boldOut=true;
										}
										
										sb.Remove(0,zdex+1);
										break;
									case 'B':
									case 'b':
									case 'I':
									case 'i':
									case 'K':
									case 'k':
									case 'U':
									case 'u':
										char ctmp2=sb[0];
										sb.Remove(0,1);
										// B, I, K and U need a following 0 or 1. Any other
										// character leaves the style unchanged and is not
										// consumed.
										if(sb.Length==0 || sb[0]<'0' || sb[0]>'1')break;
										bool temp= sb[0]=='0'? false:true;
										switch(ctmp2)
										{
											case 'U':
											case 'u':
												underline=temp;
												break;
											case 'B':
											case 'b':
												bold=temp;
												break;
											case 'I':
											case 'i':
												italic=temp;
												break;
											case 'K':
											case 'k':
												strikethrough=temp;
												break;
										}
										boldOut=true;

										sb.Remove(0,1);
										break;

									case 'S':
									case 's':
										sb.Remove(0,1);
										if(sb.Length==0)break;
										// store the current font in slot 1-9
										if(sb[0]>='1' && sb[0]<='9' )
										{
											// This stores the font in effect before the token,
											// which is the font built from earlier /F changes or
											// the caller's font.
											fontTable[Int32.Parse(sb[0].ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)]=endfont;
										}
										sb.Remove(0,1);
										break;

									default:
										// if it's a 1-9 use the stored font
										if(sb[0]>='1' && sb[0]<='9')
										{
											// A restore sets endfont directly but leaves fontName,
											// fontSize and the style flags unchanged. A later /FN,
											// /FZ or style token therefore rebuilds the font from
											// those tracked values, not from the restored one.
											int fi=Int32.Parse(sb[0].ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
											if(fontTable[fi] != null)
												endfont=fontTable[fi]; // if it doesn't exist  do nothing

											sb.Remove(0,1);
										}
										break;
								}	//switch sb[0]
								break;
							}

							default:
								// Escape character not recognized (don't throw exception)
								
								break;
						}
						

					}
					else
					{
						// No slash is left, so the whole remaining s is output as the last piece
						// and the loop ends.
						pieceOut=true;
						x1 = s.Length;
					}

					// Only need to calculate text's length if there's any
					if (pieceOut)
					{
						// The piece being output uses the alignment in effect before the token
						// that ended it; lastAlignment keeps the previous nonzero alignment.
						oldalignment=lastAlignment;

						if (alignment != 0)
							lastAlignment=alignment;

						if (x1 != 0 | imageOut)
						{
							StringFormat format = new StringFormat(StringFormatFlags.MeasureTrailingSpaces);

							size = new SizeF(0,0);

							if(calculateoptimum)
							{
								// In measuring mode an image adds its unscaled width to left. Its
								// height still counts towards the line height.
								if(imageIndex != -1 && imageOut)
								{
									size = images[imageIndex].Size;
									left+=images[imageIndex].Size.Width;
									displayString = null;
									height=Math.Max(height,(int)Math.Ceiling(size.Height));
								}
								else
								{
									displayString=ExpandHeaderFooterCodes(s,x1,RowHeight,ColWidth);
								}

								Font fonter = endfont;

								if(zoom!=1) 
								{
									// A zoomed font is created for this piece only and is disposed
									// below; endfont itself is never scaled.
									fonter=new Font(endfont.FontFamily,endfont.Size*zoom,endfont.Style);
								}

								if(displayString==null)
								{
									// Without text to measure, an "X" in the current font still
									// gives the line a height.
									size = graphics.MeasureString ("X", fonter);
								}
								else
								{
									size = graphics.MeasureString(displayString,fonter,PointF.Empty,format);
									left+=(int)size.Width;
								}

								height=Math.Max(height,(int)Math.Ceiling(size.Height));
								imageOut=false;
								if(fonter!=endfont) fonter.Dispose();
							}
							else if ((displayString=ExpandHeaderFooterCodes(s,x1,RowHeight,ColWidth))!=null) // if null then no space to put anything
							{
								// The expanded string can differ in length from the raw piece, so
								// x1 is reset to its length.
								x1=displayString.Length;

								Font fonter = endfont;

								if(zoom!=1) 
								{
									fonter=new Font(endfont.FontFamily,endfont.Size*zoom,endfont.Style);
								}

								size = x1==0? SizeF.Empty : graphics.MeasureString(displayString.Substring(0,x1),fonter,PointF.Empty,format);

								leftFudge = (int)size.Width+1;
                                    
								left = left + leftFudge;

								// The offset comes from this piece's width. For example, with
								// cellWidth 200 and leftFudge 61, centered text starts at x = 69
								// and right-aligned text at x = 139.
								switch(oldalignment)
								{
									case 1:
										x=(cellWidth-leftFudge)/2;
										break;
									case 2:
										x=cellWidth-leftFudge;
										break;
								}

								// The width passed is the accumulated left rather than the piece
								// width. The height runs from the current line to the bottom of
								// the bounds.
								RectangleF rect =  new RectangleF(bounds.Left+x,bounds.Top+top,left,bounds.Bottom-bounds.Top-top);

								StringFormat format2 = new StringFormat();
								format2.Alignment = StringAlignment.Near;
								format2.LineAlignment = StringAlignment.Near;
								format2.FormatFlags |= StringFormatFlags.NoWrap;

								SolidBrush brush = new SolidBrush(fcolor);

								if (x1>0)
								{
									if(globalgraphics != null)
										DrawingHelper.DrawWrappedText(globalgraphics,displayString.Substring(0,x1), fonter,format2, fcolor, rect, format2.HotkeyPrefix);
									else
										graphics.DrawString(displayString.Substring(0,x1),fonter,brush,rect,format2);
								}
								// The colour is reset after each piece; it comes back at the end
								// of the iteration only when a valid /CL colour is set.
								fcolor=Color.Black;

								brush.Dispose();
								format2.Dispose();
								
								// Determine the width of the text in default font and use this to
								// obtain the cell's baseline
								size = x1==0? SizeF.Empty : graphics.MeasureString (displayString.Substring(0,x1), fonter,PointF.Empty,format);
								// x moves past the drawn text, so an image that follows is placed
								// after it on the same line.
								x=x+((int)size.Width);

								size=graphics.MeasureString("X",fonter);
				
								height=Math.Max(height,(int)Math.Ceiling(size.Height));

								lastAlignment=alignment;
								if(fonter!=endfont) fonter.Dispose();
							}

							if(imageOut && !calculateoptimum)
							{
								if(imageIndex != -1 && imageOut)
								{
									size=images[imageIndex].Size;

									if(zoom!=1)
									{
										size = new SizeF(size.Width * zoom, size.Height * zoom);
									}
								}

								// where in the cell is it???
								RectangleF r =  new RectangleF(bounds.Left+x,bounds.Top+top,size.Width,size.Height);

								// adjust for alignment
								if(alignment==1)
								{
									// A centered image is shifted left by half its width so it
									// straddles x. A right-aligned image is shifted by its full
									// width so it ends at x.
									r.X -= size.Width/2;
								}
								else if(alignment==2)
								{
									r.X -= size.Width;
								}

								Picture p=new Picture(images[imageIndex],RenderStyle.Normal,Color.Empty) ;

								if(globalgraphics != null)
								{
									lock(p.Image) 
									{
										globalgraphics.DrawImage(p.Image,new Rectangle((int) (r.X),(int) (r.Y),(int) r.Width,(int) r.Height));
									}
								}
								else
								{
									p.Paint(graphics,(int) r.X,(int) r.Y,(int) r.Width,(int) r.Height);
								}

								x=x+(int)size.Width;
								height=Math.Max(height,(int)Math.Ceiling(size.Height));

								alignment=0;
								lastAlignment=alignment;
								imageOut=false;
							}
						}

						// The parsed token is dropped from s only after the output, so the next
						// piece starts right after the token.
						s = sb.ToString();
					}// end if else text need be determined

					if (colorset && colours != null && colorIndex >= 0 && colorIndex < colours.Length)
					{
						fcolor = colours[colorIndex];
					}

					// Set font if needed
					if (boldOut)
					{
						// Reset text properties and update current text properties
						Font temp = null;
						// The font is rebuilt from the accumulated name, size and style flags, not
						// from endfont.
						FontStyle newstyle=FontStyle.Regular;					
						if(bold) newstyle|= FontStyle.Bold;						
						if(italic) newstyle|= FontStyle.Italic;					
						if(underline) newstyle|= FontStyle.Underline;					
						if(strikethrough) newstyle|=FontStyle.Strikeout;										

						// set new font
						try 
						{
							// If the Font constructor rejects the name or size, endfont keeps its
							// previous value.
							temp = new Font(fontName, fontSize, newstyle);
							if (temp != null)
								endfont=temp;
						}
						catch (ArgumentException)
						{
							// The requested font could not be created, ignore the change
						}

					}

					if (newLine)
					{
						// A /N token moves down by the tallest piece on the finished line and
						// starts the next line at x = 0.
						top += height;

						// reset horizontal position
						x = 0;
			
						height = 0;
					}
					pieceOut=false;
					newLine = false;
				}
				while(indexChar != -1);
			}
			// The last line's height is added here, since it is not ended by a /N token.
			top+=height;
			if (ourGraphics)
			{
				graphics.Dispose();
				graphics=null;
			}
			return new Size(left, top); 

		}

		/// <summary>
		/// Builds a rectangle whose width and height add up every printed part of the sheet at
		/// print scale. The parts are header and footer text with their margins, the column header
		/// and footer rows, the row header columns, the cells, any ranges given by PrintInfo, an
		/// optional border and the fixed header and footer heights.
		/// </summary>
		private RectangleF GetPrintBounds(CellPaintingContext e, SheetView sheet)
		{
			// Header and footer text uses printScale, or sheet.PrintInfo.p_i when printScale is
			// zero, only when both conditions hold; otherwise it uses 1.
			bool excelprinting = this.Features.ExcelCompatiblePrinting ? sheet.PrintInfo.p_d : false;
			// DisplayFormulas true - force no zoom on spans for printing only
			bool DisplayFormulas=((Worksheet)sheet.Worksheet).View.DisplayFormulas;
			// With DisplayFormulas on, row header and non-best-fit column widths count double. For
			// example, a 64-wide column at printScale 0.5 adds 64 before ToPixels.
			int z=(DisplayFormulas?2:1); 
			
			Graphics graphics = e.Graphics;
			RectangleF rect = new Rectangle();
			rect.X = 0;
			rect.Y = 0;
			// A header margin is added only when a header is set, and the footer below follows the
			// same rule.
			rect.Height += LayoutHeaderFooterLines(graphics, sheet.PrintInfo.Header, sheet.PrintInfo.af, this.Font, 0, 0,
				(excelprinting ? (this.printScale != 0f ? this.printScale : sheet.PrintInfo.p_i) : 1f),
                true, sheet.PrintInfo.Images, sheet.PrintInfo.Colors, null,
				sheet.PrintInfo.ShowColor) + (sheet.PrintInfo.Header == null ? 0 : sheet.PrintInfo.Margin.Header);
			rect.Height += LayoutHeaderFooterLines(graphics, sheet.PrintInfo.Footer, sheet.PrintInfo.ag, this.Font, 0, 0,
				(excelprinting ? (this.printScale != 0f ? this.printScale : sheet.PrintInfo.p_i) : 1f), true,
				sheet.PrintInfo.Images, sheet.PrintInfo.Colors, null,sheet.PrintInfo.ShowColor) + (sheet.PrintInfo.Footer == null ? 0 : sheet.PrintInfo.Margin.Footer);
			
			int sheetIndex = sheet.RalraNo.Sheets.IndexOf(sheet);
			int printColCount, printRowCount;
			if (sheet.PrintInfo.m_l(sheet.EffectiveColumnHeaderVisible))
			{
				int rowHeight = ActiveSkin.DefaultColumnHeaderRowHeight;
				for (int j = 0; j < sheet.ColumnHeaderRowCount; ++j)
				{
					// Hidden header rows add nothing; visible ones use their own size, or the skin
					// default when that is not set.
					float height = (sheet.ColumnHeaderRowAxisModel.GetVisible(j) ? sheet.GetRowSizeOrDefault(j, rowHeight) : 0) * printScale;
					rect.Height += height;
				}
			}
			if (sheet.PrintInfo.m_j(sheet.ColumnFooterVisible))
			{
				int rowHeight = ActiveSkin.DefaultColumnFooterRowHeight;
				for (int j = 0; j < sheet.ColumnFooterRowCount; ++j)
				{
					float height = (sheet.ColumnFooterRowAxisModel.GetVisible(j) ? sheet.GetColumnSizeOrDefault(j, rowHeight) : 0) * printScale;
					rect.Height += height;
				}
			}
			if (sheet.PrintInfo.m_n(sheet.EffectiveRowHeaderVisible))
			{
				int colWidth = ActiveSkin.DefaultRowHeaderColumnWidth;
				for (int i = 0; i < sheet.RowHeaderColumnCount; ++i)
				{
					float width = (sheet.RowHeaderColumnAxisModel.GetVisible(i) ? sheet.GetAxisSizeOrDefault(i, colWidth) : 0)
						* printScale * z;
					rect.Width += width;
				}
			}
			// Both counts are capped by the sheet's own column and row counts.
			printColCount = Math.Min(LayoutCache.RowHeights[sheetIndex], sheet.ColumnCount);
			printRowCount = Math.Min(LayoutCache.ColumnWidths[sheetIndex], sheet.RowCount);

			if (printColCount > 0)
			{
				float width = 0;
				for (int i = 0; i < printColCount; i++)
				{
					// Best-fit widths are measured with the print Graphics and are not doubled by
					// z.
					if (sheet.PrintInfo.BestFitCols || sheet.PrintInfo.aw)
					{
						width += SpreadView.ToPixels(
							(sheet.GetColumnVisible(i) ? sheet.GetPreferredPrintColumnWidth(graphics,i) * printScale
							: 0));
					}
					else
					{
						width += SpreadView.ToPixels(
							(sheet.GetColumnVisible(i) ? sheet.ColumnAxisModel.GetSize(i) * printScale
							* z : 0));
					}
				}
				rect.Width += width;
			}

			if (printRowCount > 0)
			{
				float height = 0;
				for (int j = 0; j < printRowCount; ++j)
				{
					if (sheet.PrintInfo.BestFitRows)
					{
						height += SpreadView.ToPixels( (sheet.GetRowVisible(j) ? sheet.GetPreferredPrintRowHeight(graphics,j) * printScale
							: 0 ) );
					}
					else
					{
						height += SpreadView.ToPixels( (sheet.GetRowVisible(j) ? sheet.RowAxisModel.GetSize(j)
							* printScale : 0 ) );
					}
				}
				rect.Height += height;
			}

			m_cw(e, sheet);

			// Both range bounds are inclusive and are read after m_cw(e, sheet) has run. When the
			// start is greater than the end, nothing is added.
			for (int w = sheet.PrintInfo.aq; w <= sheet.PrintInfo.@as; w++)
			{
				if (sheet.PrintInfo.BestFitCols || sheet.PrintInfo.aw)
				{
					rect.Width += SpreadView.ToPixels((sheet.GetColumnVisible(w) ? sheet.GetPreferredPrintColumnWidth(graphics,w) * printScale : 0));
				}
				else
				{
					rect.Width += SpreadView.ToPixels((sheet.GetColumnVisible(w) ? sheet.ColumnAxisModel.GetSize(w) * printScale * z : 0));
				}
			}

			for (int h = sheet.PrintInfo.ap; h <= sheet.PrintInfo.ar; h++)
			{
				if (sheet.PrintInfo.BestFitRows)
				{
					rect.Height += SpreadView.ToPixels((sheet.GetRowVisible(h) ? sheet.GetPreferredPrintRowHeight(graphics,h) * printScale : 0));
				}
				else
				{
					rect.Height += SpreadView.ToPixels((sheet.GetRowVisible(h) ? sheet.RowAxisModel.GetSize(h) * printScale : 0));
				}
			}

			// The border adds two pixels to each dimension.
			if (sheet.PrintInfo.ShowBorder)
			{
				rect.Width += 2;
				rect.Height += 2;
			}
			int footerHeight = sheet.PrintInfo.FooterHeight;
			int headerHeight = sheet.PrintInfo.HeaderHeight;
			if (footerHeight < 0)
			{
				footerHeight = 0;
			}
			if (headerHeight < 0)
			{
				headerHeight = 0;
			}
			// Negative fixed header and footer heights count as zero.
			rect.Height = rect.Height + footerHeight + headerHeight;
			return rect;
		}

		private float GetTotalTitleHeight(SheetView sheet)
		{
			float titleHeight;
			float subtitleHeight;
			titleHeight = this.GetTitleHeight(sheet, false);
			subtitleHeight = this.GetTitleHeight(sheet, true);
			return titleHeight + subtitleHeight;
		}

		/// <summary>
		/// The document title (sheetTitle false) counts only for a sheet with no Parent and uses
		/// the control's TitleInfo with ShowTitle. The sheet subtitle uses sheet.TitleInfo with
		/// ShowSubtitle.
		/// </summary>
		private int GetTitleHeight(SheetView sheet, bool sheetTitle)
		{
			if (!sheetTitle && sheet.Parent != null)
			{
				return 0;
			}
			TitleInfo titleInfo = (!sheetTitle ? this.TitleInfo : sheet.TitleInfo);
			PrintTitle showTitle = (!sheetTitle ? sheet.PrintInfo.ShowTitle : sheet.PrintInfo.ShowSubtitle);
			bool visible = true;
			// Exception defers to the TitleInfo's own Visible flag, while Show and Hide override
			// it.
			if (showTitle == PrintTitle.Exception)
			{
				visible = titleInfo.Visible;
			}
			else if (showTitle == PrintTitle.Show)
			{
				visible = true;
			}
			else if (showTitle == PrintTitle.Hide)
			{
				visible = false;
			}
			if (!visible)
			{
				return 0;
			}
			// The height is scaled by printScale, or by the sheet's ZoomFactor when printScale is
			// zero. For example, a height of 30 at zoom 1.5 gives 45, truncated to an int.
			return (int)((float)titleInfo.Height * (this.printScale == 0 ? sheet.ZoomFactor : this.printScale));
		}

		/// <summary>
		/// Writes two rectangles into sheet.PrintInfo that share X and width, both inset by the
		/// left and right offsets. For example, bounds (0,0,800,1000) with offsets 10, 20, 50 and
		/// 40 give af = (10,50,770,950) and ag = (10,0,770,960).
		/// </summary>
		private void SetPrintRegions(RectangleF bounds, SheetView sheet, int leftOffset, int rightOffset, int headerOffset, int footerOffset)
		{
			sheet.PrintInfo.af.X = bounds.X + (float)leftOffset;
			sheet.PrintInfo.af.Width = bounds.Width - (float)leftOffset - (float)rightOffset;
			sheet.PrintInfo.af.Y = bounds.Y + (float)headerOffset;
			sheet.PrintInfo.af.Height = bounds.Height - (float)headerOffset;
			sheet.PrintInfo.ag.X = sheet.PrintInfo.af.X;
			sheet.PrintInfo.ag.Width = sheet.PrintInfo.af.Width;
			sheet.PrintInfo.ag.Y = bounds.Y;
			sheet.PrintInfo.ag.Height = bounds.Height - (float)footerOffset;
		}

		/// <summary>
		/// Printing a page only delegates to LayoutPrintArea with both flags false.
		/// </summary>
		private void PrintPage(Graphics graphics, RectangleF bounds, SheetView sheet)
		{
			this.LayoutPrintArea(graphics, bounds, sheet, false, false);
		}
		#endregion Draw Text
	}
}
