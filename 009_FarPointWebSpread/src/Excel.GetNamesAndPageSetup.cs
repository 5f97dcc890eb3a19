/*
 * Supplies workbook data to the FarPoint.Excel export interfaces and converts imported Excel
 * formats back into spread styles. Export callers pass a sheet index and receive values through
 * ref or list arguments, and most methods read a property of spread.Sheets[sheet]. When headers
 * are saved (IsSaveColumnHeaders, IsSaveRowHeaders), row and column positions are shifted by the
 * header sizes so that header cells become ordinary worksheet cells. ExcelGetNames keeps custom
 * names in the shared customNameList and substituteNames fields, so the list built on the first
 * call is reused by later calls. ParseToExcelHeaderFooter rewrites slash-coded header text into
 * Excel ampersand codes, and StyleFromXF builds a StyleInfo from an imported XF record.
 */
using System;
using System.Collections;
using FarPoint.Excel;
using System.Drawing;
using System.Web.UI.WebControls;
using FarPoint.CalcEngine;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
	#region Excel class

	/// <summary>
	/// Provides regular methods for the Excel interface.
	/// These methods can be used for excel import and export function.
	/// </summary>

	internal partial class Excel : FarPoint.Excel.JalneFenRead, FarPoint.Excel.JalneFenBiffRead, 
							FarPoint.Excel.JalneFenWrite, FarPoint.Excel.JalneFenXml, 
							FarPoint.Excel.JalneFenBiffWrite, IParseFormatHandler
	{
		#region JalneFenWrite Members

		/// <summary>
		/// Appends every span of the sheet to four parallel lists, one entry per span at the same
		/// index in each list, and adds one to count for each span. count is never reset, so the
		/// caller's starting value is accumulated. Header spans come first (column header, row
		/// header, then corner), followed by data spans, all in worksheet coordinates.
		/// </summary>
		public bool ExcelGetMergeCells( short sheetIndex,
			ref int count,
			ArrayList rowFirsts,
			ArrayList rowLasts,
			ArrayList colFirsts, 
			ArrayList colLasts ) 
		{

			SheetView sv = spread.Sheets[ sheetIndex ];
			ISheetSpanModel span = sv.SpanModel;
			IEnumerator iter = null;
			CellRange range = null;

			// Column header spans sit at the top of the worksheet, so their rows are not shifted,
			// but their columns move right past the row header when it is also saved.
			if( IsSaveColumnHeaders())
			{    
				span = sv.ColumnHeaderSpanModel;
				if( !span.IsEmpty() ) 
				{
					iter = span.GetEnumerator( 0, 0, sv.ColumnHeaderRowCount, sv.ColumnCount );
					iter.Reset();

					while( iter.MoveNext() ) 
					{
						int row = 0;
						int column = 0;
						count = count + 1;
						range = (CellRange)iter.Current;
						row = range.Row;
						column = range.Column +
							( IsSaveRowHeaders() ? sv.RowHeader.ColumnCount : 0 );
						rowFirsts.Add( row );
						colFirsts.Add( column ); 
						// The row extent is clamped to the header height, so a span reported
						// taller than the column header cannot run into the data rows.
						rowLasts.Add( row + System.Math.Min( sv.ColumnHeaderRowCount, range.RowCount ) - 1 );
						colLasts.Add( column + range.ColumnCount - 1);   
					} 
				}  
			}

			// Row header spans occupy the leftmost columns, so only their rows are shifted down
			// past a saved column header. Their column extent is clamped to the row header width.
			if( IsSaveRowHeaders() ) 
			{
				span = sv.RowHeaderSpanModel;
				if( !span.IsEmpty() ) 
				{   
					iter = span.GetEnumerator( 0, 0, sv.RowCount, sv.RowHeaderColumnCount );
					iter.Reset();

					while( iter.MoveNext() ) 
					{
						int row = 0;
						int column = 0;
						count = count + 1;
						range = (CellRange)iter.Current;
						row = range.Row + 
							( IsSaveColumnHeaders() ? sv.ColumnHeader.RowCount : 0 );
						column = range.Column;
						rowFirsts.Add( row );
						colFirsts.Add( column );
						rowLasts.Add( row + range.RowCount - 1 );
						colLasts.Add( column +
							System.Math.Min( sv.RowHeaderColumnCount, range.ColumnCount ) - 1 ); 
					} 
				} 
			}

			// Corner spans are exported only when both headers are written and the corner is
			// allowed. They need no offset because the corner is the worksheet origin, and both
			// extents are clamped to the header sizes.
			if ( IsSaveRowHeaders() && IsSaveColumnHeaders() && sv.AllowTableCorner ) 
			{    
				span = sv.SheetCornerSpanModel; 
				if( !span.IsEmpty() )
				{
					iter = span.GetEnumerator( 0, 0, sv.ColumnHeaderRowCount,
						sv.RowHeaderColumnCount );
					iter.Reset();

					while( iter.MoveNext() ) 
					{
						int row = 0;
						int column = 0;
						count = count + 1;
						range = (CellRange)iter.Current;
						row = range.Row;
						column = range.Column;
						rowFirsts.Add( row );
						colFirsts.Add( column );
						rowLasts.Add( row + System.Math.Min( sv.ColumnHeaderRowCount, range.RowCount ) - 1);
						colLasts.Add( column + System.Math.Min( sv.RowHeaderColumnCount, range.ColumnCount ) - 1);
					}
				}  
			}

			// An empty data span model ends the method early, but it still reports success with
			// only the header spans added.
			span = sv.SpanModel;
			if( span.IsEmpty() ) 
			{    
				return true;
			}
		     
			iter = span.GetEnumerator( 0, 0, sv.RowCount, sv.ColumnCount );
			iter.Reset();

			while( iter.MoveNext() )
			{
				int row = 0;
				int column = 0;
				count = count + 1;
				range = (CellRange)iter.Current;
				// Data spans shift by both header sizes. With one column header row and one row
				// header column, a 2x2 span at row 2, column 3 becomes rows 3 to 4 and columns 4
				// to 5.
				row = range.Row + 
					( IsSaveColumnHeaders() ? sv.ColumnHeader.RowCount : 0 );
				column = range.Column +
					( IsSaveRowHeaders() ? sv.RowHeader.ColumnCount : 0 );
				rowFirsts.Add( row );
				colFirsts.Add( column );
				rowLasts.Add( row + range.RowCount  - 1 );
				colLasts.Add( column + range.ColumnCount - 1);
			}

			return true;
		}

		/// <summary>
		/// gets the customnames from datamodels
		/// </summary>
		/// <returns></returns>

		public bool GetCustomNames() 
		{
			// Passing null for every list runs only the name-collecting pass of ExcelGetNames,
			// which fills customNameList without producing definitions.
			return ExcelGetNames( null, null, null, false);
		}

		/// <summary>
		/// This method is resonsible for getting the names array and the 
		/// definition of the names array
		/// </summary>
		/// <param name="names"></param>
		/// <param name="definitions"></param>
		/// <param name="uniqueSheets"></param>
		/// <param name="haveExternNames"></param>
		/// <returns></returns>

		public bool ExcelGetNames( ArrayList names, ArrayList definitions , ArrayList uniqueSheets, bool haveExternNames )
		{
			// Runs in two passes over the sheets: the first builds the custom name list once, and
			// the second converts each name's expression into an Excel token list. The requested
			// results are then copied out.
			int count = spread.Sheets.Count;
			ExcelFormula excelFormula = null;
			//get the datamodels
			ArrayList dataModels = new ArrayList();
			
			// The name list is built only while it is empty, so names found by an earlier call are
			// kept and not rebuilt.
			if ( customNameList.Count == 0 )
			{
				ArrayList columnHeaderRowCounts = new ArrayList();
				ArrayList rowHeaderColumnCounts = new ArrayList();

				for( short k = 0; k < count; k++ )
				{
					SheetView sheet = spread.Sheets[ k ];
					if( IsSaveColumnHeaders() )
					{
						columnHeaderRowCounts.Add( sheet.ColumnHeader.RowCount );
					}
					else
					{
						columnHeaderRowCounts.Add( 0 );
					}

					if( IsSaveRowHeaders() )
					{
						rowHeaderColumnCounts.Add( sheet.RowHeader.ColumnCount );
					}
					else
					{
						rowHeaderColumnCounts.Add( 0 );
					}
					dataModels.Add( sheet.DataModel );
				}

				for( short i = 0; i < count; i++ )
				{
					SheetView sheet = spread.Sheets[ i ];
					// Custom names are read only from DefaultSheetDataModel sheets, and only names
					// whose value is an Expression are exported.
					if( sheet.DataModel is DefaultSheetDataModel )
					{
						DefaultSheetDataModel dataModel = (FarPoint.Web.Spread.Model.DefaultSheetDataModel)sheet.DataModel;
						IEnumerator iter = dataModel.GetCustomNameEnumerator();
						if( iter == null )
						{
							continue;
						}
						while( iter.MoveNext() )
						{
							String name = (String)iter.Current;
							// A name already listed, either directly or as a substituted name, is
							// skipped, so a name defined on several sheets is added once.
							if( customNameList.IndexOf( name ) == -1 && substituteNames.IndexOf(name) == -1 )
							{
								Object obj = dataModel.GetCustomName( name );
								if( obj != null && obj is Expression )
								{
									excelFormula  = new ExcelFormula( i, 0, 0, columnHeaderRowCounts, rowHeaderColumnCounts, dataModels );
									excelFormula.NamedExpression = true;
									excelFormula.NamedExpressionList = customNameList;
									excelFormula.HasExternNames = haveExternNames;
								
									// In a multi-sheet workbook, a name whose expression contains
									// a 2D reference becomes one name per sheet. For example, with
									// three sheets, name X becomes X plus
									// sheetLevelCustomNameSuffix plus 1, 2 and 3, and X is
									// recorded in substituteNames.
									if( count > 1 )
									{
										bool substituteName = excelFormula.Contains2DReference( (Expression)obj );
										if( substituteName )
										{
											if( substituteNames == null )
											{
												substituteNames = new ArrayList();
											}
											substituteNames.Add( name );
											for(int k = 0; k < count; k++ )
											{
												customNameList.Add( name + sheetLevelCustomNameSuffix + ( k + 1 ).ToString() );
											}
										}
										else
										{
											customNameList.Add( name );
										}
									}
									else
									{
										customNameList.Add( name );
									}
								}
							}
						}
					}
				}
			}
			// definitions is padded with null so that each index matches customNameList. Each
			// token list is then written at the index of its name.
			if( definitions != null )
			{
				ArrayList columnHeaderRowCounts = new ArrayList();
				ArrayList rowHeaderColumnCounts = new ArrayList();
				while( definitions.Count < customNameList.Count)
				{
					definitions.Add( null );
				}
				for( short k = 0; k < count; k++ )
				{
					SheetView sheet = spread.Sheets[ k ];
					if( IsSaveColumnHeaders() )
					{
						columnHeaderRowCounts.Add( sheet.ColumnHeader.RowCount );
					}
					else
					{
						columnHeaderRowCounts.Add( 0 );
					}

					if( IsSaveRowHeaders() )
					{
						rowHeaderColumnCounts.Add( sheet.RowHeader.ColumnCount );
					}
					else
					{
						rowHeaderColumnCounts.Add( 0 );
					}
					// This appends the sheet models again when the first pass also ran. IndexOf
					// returns the first match, so the sheet's position is still found.
					dataModels.Add( sheet.DataModel );
				}
				for( short i = 0; i < count; i++ )
				{
					SheetView sheet = spread.Sheets[ i ];
					if( sheet.DataModel is DefaultSheetDataModel )
					{
						DefaultSheetDataModel dataModel = (FarPoint.Web.Spread.Model.DefaultSheetDataModel)sheet.DataModel;
						IEnumerator iter = dataModel.GetCustomNameEnumerator();
						if( iter == null )
						{
							continue;
						}

						while( iter.MoveNext() )
						{
							String name = (String)iter.Current;
							Object obj = dataModel.GetCustomName( name );
							if( obj != null && obj is Expression )
							{
								excelFormula  = new ExcelFormula( i, 0, 0, columnHeaderRowCounts, rowHeaderColumnCounts, dataModels );
								excelFormula.NamedExpression = true;
								excelFormula.NamedExpressionList = customNameList;
								excelFormula.SubstituteNames = substituteNames;
								excelFormula.HasExternNames = haveExternNames;
								ArrayList tokenList = excelFormula.ToExcelParsedFormula( i,  (Expression)obj,excelExternNames, externSheetSourceList );
								// A substituted name is not in customNameList under its own text,
								// so its slot is the per-sheet variant built from the current
								// sheet number i + 1.
								int dIdx = customNameList.IndexOf( name );
								if( dIdx == -1 )
								{
									dIdx = substituteNames.IndexOf( name );
									if( dIdx != -1 )
									{
										String nameWithSheet = name + sheetLevelCustomNameSuffix + ( i + 1).ToString();
										dIdx = customNameList.IndexOf( nameWithSheet );
									}
								}
                               
								definitions[ dIdx ] = tokenList;
							}
						}
					}
				}
			}
			if( names != null )
			{
				names.AddRange( customNameList.ToArray() );
				
			}
			// Each entry of externSheetSourceList is translated into its sheet position in
			// dataModels. If neither pass filled dataModels, every entry becomes -1.
			if( uniqueSheets != null )
			{
				foreach( Object obj in externSheetSourceList )
				{
					uniqueSheets.Add( (short)dataModels.IndexOf( obj ) );
				}
			
			}
       
			return true;
       
		}

		public bool ExcelGetRefMode( short sheet, /* MappingEnum */ ref int refMode ) 
		{
			// R1C1 style is reported as 0; every other style is reported as 1.
			ReferenceStyle refModeVal=spread.Sheets[ sheet ].ReferenceStyle;

			if ( refModeVal==ReferenceStyle.R1C1 ) 
			{
				refMode = 0;
			}
			else 
			{
				refMode = 1;
			}

			return true;
		}

		public Color ExcelGetRowColGridColor( short sheet ) 
		{
			Color color=spread.Sheets[ sheet ].GridLineColor;

			// The default skin's grid color is returned as Color.Empty. A transparent grid is
			// replaced by the skin's back color, or the sheet's back color when there is no active
			// skin.
			if (color.Equals(DefaultSkins.Default.GridLineColor)) return Color.Empty;
			if (color.Name.Equals("Transparent"))
			{
				if (spread.Sheets[ sheet ].ActiveSkin != null)
					return spread.Sheets[ sheet ].ActiveSkin.BackColor;
				else
					return spread.Sheets[ sheet ].BackColor;
            
			}

			return color;
		}

		public bool ExcelGetSelectionList( short sheet, ArrayList selectionList,
			ref System.Drawing.Point activeCell, ref byte paneIndex ) 
		{
			SheetView sv=spread.Sheets[ sheet ];
			ISheetSelectionModel selections = sv.SelectionModel;
			bool saveColHeader = IsSaveColumnHeaders();
			bool saveRowHeader = IsSaveRowHeaders();
			int frozenTopRows =0;
			int frozenSideCols =0;
			// Frozen counts include saved header rows and columns, because headers become
			// worksheet cells.
			frozenTopRows    = sv.FrozenRowCount + ( saveColHeader ? sv.ColumnHeader.RowCount : 0 );
			frozenSideCols   = sv.FrozenColumnCount +	( saveRowHeader ? sv.RowHeader.ColumnCount : 0 );

			bool actCellSet=false;
			// A pane is accepted only if it exists: pane 0 needs both frozen rows and columns,
			// pane 1 frozen columns, pane 2 frozen rows, and pane 3 is always accepted. Any other
			// case returns false with nothing written.
			if ( paneIndex == 0 && frozenTopRows > 0 && frozenSideCols > 0 ) 
			{
				actCellSet=true;
			} 
			else if ( paneIndex == 1 && frozenSideCols > 0 ) 
			{
				actCellSet=true;
			} 
			else if ( paneIndex == 2 && frozenTopRows > 0 ) 
			{
				actCellSet=true;
			}
			else if (paneIndex ==3 ) 
			{
				actCellSet=true;
			}
			else
			{
				return false;
			}

			if (actCellSet)
			{
				activeCell.X = sv.ActiveColumn + ( saveRowHeader ?	sv.RowHeader.ColumnCount : 0 );
				activeCell.Y = sv.ActiveRow + ( saveColHeader  ?	sv.ColumnHeader.RowCount : 0 );
				// This happens only when no header offset is added and the sheet has no active row
				// or column. Both coordinates are then reset to 0, 0.
				if( activeCell.X == -1 || activeCell.Y == -1 )
				{
					activeCell.X = activeCell.Y = 0;
				}
			}

			//passing selection list
			if(selectionList != null)
			{
				Rectangle rect;

				bool sameCell;
				sameCell = false;
           
				if(selections != null && selections.Count > 0)
				{
					foreach( CellRange range in selections )
					{

						// Each selection becomes a rectangle, shifted by the saved header sizes,
						// with the range's column and row counts as width and height.
						rect = new Rectangle(range.Column  + ( saveRowHeader ?	sv.RowHeader.ColumnCount : 0 ),
							range.Row + ( saveColHeader  ?	sv.ColumnHeader.RowCount : 0 ),
							range.ColumnCount, range.RowCount);
						selectionList.Add(rect);
						// sameCell is overwritten on every pass, so only the last range decides
						// whether the extra active cell rectangle below is added.
						sameCell = ((range.Row == activeCell.X) && (range.Column == activeCell.Y));
					}
				}
				else
				{
					// With no selections, the list holds a single 1x1 rectangle at the active
					// cell.
					rect = new Rectangle(activeCell.X, activeCell.Y, 1, 1);
					selectionList.Add(rect);
				}
				if(selections != null && selections.Count > 0 && (!sameCell))
				{
					rect = new Rectangle(activeCell.X, activeCell.Y, 1, 1);
					selectionList.Add(rect);
				}
			}

			return true;
		}

		public bool ExcelGetProtect( short sheet, ref bool isProtect ) 
		{
			SheetView sv=null;

			if (spread !=null)
			{
				// With a spread, the incoming index goes through IndexMap first. Without one, the
				// sheet field is used directly.
				sv=spread.Sheets[ IndexMap(sheet) ];
			}
			else
				sv = this.sheet;
			isProtect=sv.Protect;
			return true;
		}

		public bool ExcelGetSheetCount( ref short sheetCount ) 
		{
			sheetCount = (short)spread.Sheets.Count;
			return true;
		}

		public string ExcelGetSheetInfo( short sheet, ref bool hidden ) 
		{
			// hidden is the inverse of the sheet's Visible flag, and the sheet name is the return
			// value.
			hidden=!spread.Sheets[ sheet ].Visible;
			return spread.Sheets[ sheet ].SheetName;
		}

		public bool ExcelGetTopLeft( short sheet, ref int rwTop, ref int colLeft ) 
		{
			// Reports success without writing rwTop or colLeft, so the caller's values stay as
			// they were.
			return true;
		}

		public bool ExcelGetWindow( Rectangle rect, ref bool hidden, ref bool iconic ) 
		{
			// Only iconic is written; hidden and rect are left unchanged.
			iconic=false;
			return true;
		}

		public bool ExcelGetTabs( ref bool dispTabs, ref int tabCur,
			ref int tabFirst, ref int tabSel, ref int tabRatio ) 
		{
			TabControlPolicy tabControlPolicy = TabControlPolicy.Always;

			// Tabs are shown when the policy is Always or AsNeeded. tabSel is never written.
			tabControlPolicy= spread.Tab.TabControlPolicy;

			if ( tabControlPolicy==TabControlPolicy.Always || tabControlPolicy==TabControlPolicy.AsNeeded) 
			{
				dispTabs = true;
			}
			else 
			{
				dispTabs = false;
			}

			// The tab bar ratio is the fixed value 600. The current tab is the active sheet, and
			// -1 becomes 0 below.
			tabRatio = 600;
			tabCur = spread.ActiveSheetViewIndex;
			tabFirst = 0;
           
			// tabFirst becomes the index of the first visible sheet, or Sheets.Count if no sheet
			// is visible.
			while ( tabFirst < spread.Sheets.Count ) 
			{
				if ( spread.Sheets[ tabFirst ].Visible ) 
				{
					break;
				}
				tabFirst++;
			}
			if ( tabCur == -1 ) 
			{
				tabCur = 0;
			}

			return true;
		}

		public bool ExcelGetScroll( ref bool dispHScroll, ref bool dispVScroll) 
		{
			// Each scroll bar is reported as shown for the Always and AsNeeded policies, and
			// hidden otherwise.
			dispHScroll=false;
			dispVScroll=false;
           
			if ( spread.VerticalScrollBarPolicy==ScrollBarPolicy.Always || spread.VerticalScrollBarPolicy == ScrollBarPolicy.AsNeeded) 
			{
				dispVScroll=true;
			}

			if ( spread.HorizontalScrollBarPolicy==ScrollBarPolicy.Always || spread.HorizontalScrollBarPolicy == ScrollBarPolicy.AsNeeded) 
			{
				dispHScroll=true;
			}

			return true;
		}

		public bool ExcelGetZoom( short sheet, ref float zoom ) 
		{
			// Returns false without writing zoom.
			return false;
		}

		/// <summary>
		/// Converts slash-coded header or footer text into Excel codes. Sections /l, /c and /r
		/// become &amp;L, &amp;C and &amp;R, and text goes into whichever section is current. The
		/// three sections are joined left, center, right at the end, whatever order they appeared
		/// in. Example: "/cPage /p" yields "&amp;CPage &amp;P".
		/// </summary>
		internal string ParseToExcelHeaderFooter(string s)
		{

			//&amp;L : change to l
			//&amp;C : change to c
			//&amp;R : change to r

			int len;
			bool parsing = false;

			string str=null;
			string str1 = null;
			string str2 = null;
			string str3 = null;
			string strForeColor = null;
			string c = null;

			// Style flags are set by /f codes and used when the pending font string is written
			// out. The flag names stand as they are; see the /f handling below for which code sets
			// which flag.
			bool NC=false;
			bool format = false;
			bool foreColor = false;
			bool bold = false;
			bool italic = false;
			bool strikethrough = false;
			bool leftSectionAdded = false;
			bool centerSectionAdded = false;
			bool rightSectionAdded = false;
			bool dot = false;

			// h selects the section receiving output: 0 left (the default), 1 center, 2 right.
			int h = 0;   //footer type

			if (s == null) return null;

			len = s.Length;
			for (int k = 0; k < len; k++)
			{
				// A slash starts a code, and a second slash in a row gives a literal slash. A
				// slash also ends font-name and size collection. The escaped slash stays in str
				// and reaches a section with the next ordinary character.
				if (s[k] == '/')
				{
					if (foreColor) foreColor = false;
					if (format) format = false;
					if (parsing)
					{
						str += '/';   // escape '/'
						parsing = false;
					}
					else parsing = true;
                    
				}
				else if (foreColor)
				{

					// In font-name mode, each character up to the next slash is collected into
					// strForeColor, except quotes.
					if (s[k] != '\"') {strForeColor += s[k]; }
				}
				else if (format)
				{
					// In size mode, digits before a dot are collected and digits after it are
					// dropped. A closing quote writes "&" plus the digits, so "/fz\"12.5\"" gives
					// "&12".
					if (s[k] != '\"' )
					{
						if (Char.IsDigit(s[k])) 
						{
							if (!dot) c += s[k];
						}
						else if (s[k] == '.') dot = true;
						else 
						{
							format = false;
							// Any other character ends size mode, and k-- makes the loop read that
							// character again as normal text.
							k--;

						}
					}
					else if ( c!=null && c.Length>0)
					{
						str += "&" +c;
						c = null;
						dot = false;
					}
				}
				else
				{
					// A pending font name is written as &"name,style" before the next character
					// that is not an f. The style suffix comes from the flags, and bold clears
					// afterwards so it is written only once.
					if (bold  && s[k] != 'f' && strForeColor!=null && strForeColor.Length>0)
					{
						if ((  italic || strikethrough ) && (strForeColor!=null))
							strForeColor +=",";
						// The flag set by b1 yields "Bold", the flag set by i1 yields "Italic",
						// both together yield "Bold Italic", and the k1 flag adds "Strikethrough".
						if (italic && strikethrough !=false )
							strForeColor += "Bold Italic";
						else if (italic)
							strForeColor += "Bold";
						else if (strikethrough)
							strForeColor += "Italic";
						if (NC)
						{
							if (strForeColor!=null)
								strForeColor +=",";
							strForeColor +="Strikethrough";
						}
                        
						str += "&\"" + strForeColor + "\"";
						strForeColor = null;
						bold = false;
					}
					if (parsing)
					{
						switch (s[k])
						{
							// Each section marker is emitted only the first time. A later /l, /c
							// or /r only switches which section receives text.
							case 'l':
								if (!leftSectionAdded)
								{
									str += "&L";
									leftSectionAdded = true;
								}
								h = 0;
								break;
							case 'r':
								if (!rightSectionAdded)
								{
									str += "&R";
									rightSectionAdded = true;
								}
								h = 2;
								break;
							case 'c':
								if (!centerSectionAdded)
								{
									str += "&C";
									centerSectionAdded = true;
								}
								h = 1;
								break;
							// /pc gives the page count code &N, and any other /p gives the page
							// number &P. The bounds check stops /p at the end of the text from
							// reading past it.
							case 'p':
								if ((s.Length > (k+1)) && s[k+1] == 'c')
								{
									str += "&N";
									k++;
								}
								else
								{
									str += "&P";
								}
								break;
							case '/':
								str += '/';
								break;
							case 'n':
								// /n inserts a line feed character (code 10).
								str += Convert.ToChar(10, System.Globalization.CultureInfo.InvariantCulture);
								break;
							case 'd':
								// /d and /t use the following character. Only l or s produce &D or
								// &T, and any other character is consumed silently.
								k++;
								if (s[k] == 'l' || s[k] == 's') str += "&D";
								break;
							case 't':
								k++;
								if (s[k] == 'l' || s[k] == 's') str += "&T";
								break;
							// /f starts a font code. The next character selects font name (n),
							// size (z), or a flag letter followed by 1 to set it or 0 to skip it.
							// Only i, b and k set flags, and u is consumed without effect.
							case 'f':
								bold = true;
								k++;
								if (s[k] == 'n')
									foreColor = true;
								else if (s[k] == 'z')
									format = true;
								else if (s[k]== 'i' || s[k] == 'b' || s[k] == 'u' || s[k] == 'k')
								{
									if (s[k+1] == '1')
									{
										switch (s[k++])
										{
											case 'i':
												strikethrough = true;
												break;
											case 'b':
												italic = true;
												break;
											case 'k':
												NC = true;
												break;
										}
									}
									else if (s[k+1] == '0') k++;
								}
								else if (s[k+1] == '1' || s[k+1] == '0') k++;   //skip 2 for a single number
								break;
							default:
								// An unknown code is kept literally, including its slash.
								str += "/" + s[k];   //escape /b /i /u
								break;

						}
						parsing = false;
					}
					else
					{
						str += s[k];
						parsing = false;
					}
					// Whatever was built for this character goes to the current section, and str
					// is cleared for the next one.
					switch (h)
					{
						case 0:									//left section
							str1 += str;
							break;
						case 1:									//center section
							str2 += str;
							break;
						case 2:									//right section
							str3 += str;
							break;
					}
					str = null;
				}
			}

			// A null section counts as empty, so input with no text returns "" and only null input
			// returns null.
			str = (str1 == null ? "" : str1) + (str2 == null ? "" : str2) + (str3 == null ? "" : str3);
			return str;
		}

		/// <summary>
		/// These page setup getters return false without writing their arguments.
		/// </summary>
		public bool ExcelGetFooter( short sheet, System.Text.StringBuilder footer ) 
		{
			return false;
		}

		public bool ExcelGetHeader( short sheet, System.Text.StringBuilder header ) 
		{
			return false;
		}

		public bool ExcelGetRowPageBreaks( short sheet, ArrayList pageBreaks ) 
		{
			return false;
		}

		public bool ExcelGetColumnPageBreaks( short sheet, ArrayList pageBreaks ) 
		{
			return false;
		}

		public bool ExcelGetLeftMargin( short sheet, ref double margin ) 
		{
			return false;
		}

		public bool ExcelGetTopMargin( short sheet, ref double margin ) 
		{
			return false;
		}

		public bool ExcelGetRightMargin( short sheet, ref double margin ) 
		{
			return false;
		}

		public bool ExcelGetBottomMargin( short sheet, ref double margin ) 
		{    
			return false;
		}

		public bool ExcelGetPrintGridlines( short sheet, ref bool print ) 
		{
			return false;
		}

		public bool ExcelGetPrintHeaders( short sheet, ref bool print ) 
		{
			return false;
		}

		/// <summary>
		/// The centering getters report success but never write center, leaving the caller's value.
		/// </summary>
		public bool ExcelGetHCenter( short sheet, ref bool center ) 
		{
			// default
			return true;
		}

		public bool ExcelGetVCenter( short sheet, ref bool center ) 
		{			
			// default
			return true;
		}
       
		/// <summary>
		/// This overload, taking notes as a byte, returns false and writes nothing.
		/// </summary>
		public bool ExcelGetPageSetup( short sheet, ref short paperSize, ref short scale,
			ref short pageStart, ref short fitWidth, ref short fitHeight, ref bool leftToRight,
			ref bool isPortrait, ref bool noPls, ref bool noColor, ref bool draft,
			ref byte notes, ref bool noOrient, ref bool usePage, ref short printRes, 
			ref short vertPrintRes, ref double numHdr, ref double numFtr, ref short copies ) 
		{
			return false;
		}

		/// <summary>
		/// This overload writes only scale 100 and fitWidth and fitHeight 0; all other arguments
		/// keep the caller's values.
		/// </summary>
		public bool ExcelGetPageSetup(short sheet, ref short paperSize, ref short scale, ref short pageStart, ref short fitWidth, ref short fitHeight, 
			ref bool leftToRight, ref bool isPortrait, ref bool noPls, ref bool noColor, ref bool draft, ref bool notes, ref bool noOrient, 
			ref bool usePage, ref short printRes, ref short vertPrintRes, ref double numHdr, ref double numFtr, ref short copies)
		{
			scale = 100;
			fitWidth = 0;
			fitHeight = 0;

			return true;
		}

		#endregion
		#region JalneFenRead Members



		/// <summary>
		/// Maps a CalcError's text to a byte code and returns true. Values that are not CalcError
		/// return false and leave errorVal untouched.
		/// </summary>
		public bool ExcelIsCalcError( object value, ref short errorVal ) 
		{
			bool isCalcError = false;

			if ( value is CalcError ) 
			{
				// 0xff is a sentinel. Every recognized case overwrites it, so any known error text
				// returns true.
				errorVal = 0xff;

				switch ((value as CalcError).ToString())
				{
					case "#CIRCLE!": errorVal=0x00; break;
					case "#DIV/0!":	errorVal=0x07;  break;
					case "#NAME?":	errorVal=0x1d;  break;
					case "#N/A":	errorVal=0x2a;  break;
					case "#NULL!":	errorVal=0x00;  break;
					case "#NUM!":	errorVal=0x24;  break;
					case "#REF!":	errorVal=0x17;  break;
					case "#VALUE!":	errorVal=0x0f;  break;
					// Error text not in this table throws instead of returning false.
					default:		throw new ArgumentException("Unrecognized Error Value -- Sheet:" + value);
				}

				if ( errorVal!=0xff ) 
				{
					isCalcError = true;
				}
			}

			return isCalcError;
		}

		/// <summary>
		/// Builds a cell style from an imported XF record: colors, locking, format, borders, font,
		/// alignment and wrapping, each applied after Reset.
		/// </summary>
		private StyleInfo StyleFromXF(FarPoint.Excel.JalneFenXF xf)
		{

			StyleInfo currentStyle = new StyleInfo();
			BaseCellType cellType = new GeneralCellType();
			ParseExcelFormat pf = new ParseExcelFormat(this);
			currentStyle.Reset();   // reset first

			// Back color precedence: a non-transparent BackForeColor wins, then BackBackColor when
			// IsBackSet, otherwise Color.Empty.
			if (xf.BackForeColor.A != 0)
				currentStyle.BackColor = xf.BackForeColor;
			else if (xf.IsBackSet)
				currentStyle.BackColor = xf.BackBackColor;
			else
				currentStyle.BackColor = Color.Empty;

			if (!xf.ForeColor.IsEmpty)
				currentStyle.ForeColor = xf.ForeColor;

			currentStyle.Locked = xf.Locked;

			// pf.Parse receives both the record and the style. It runs before the wrap step, which
			// depends on currentStyle.CellType.
			pf.Parse(xf, currentStyle);

			if (xf.BorderSet)
			{
				Border border = new Border();

				BorderStyle tmpBorderStyle = BorderStyle.None;
				int tmpBorderSize = 0;
				int[] borderStyle = xf.GetBorderStyle();
				System.Drawing.Color[] borderColor = xf.GetBorderColor();
				// Sides are handled in the order left, top, right, bottom. Style codes not in the
				// switch keep None and size 0 from the reset at the end of each pass.
				for (short k = 0 ; k < 4 ; k ++)
				{
					switch (borderStyle[k])
					{
						// With no border, None is used when a back color is set, so the side is
						// drawn as none. Otherwise NotSet leaves the side's size and color unset.
						case 0: 
							//No Border: none when a back color is set, otherwise not set
							if (!currentStyle.BackColor.IsEmpty)
								tmpBorderStyle = BorderStyle.None;
							else
								tmpBorderStyle = BorderStyle.NotSet;
							break;
						case 1:				
							//thin line
							tmpBorderSize = 2;
							tmpBorderStyle = BorderStyle.Solid;
							break;
						case 2:				
							//medium line
							tmpBorderSize = 3;
							tmpBorderStyle = BorderStyle.Solid;
							break;
						case 5:				
							//thick line
							tmpBorderSize = 4;	
							tmpBorderStyle = BorderStyle.Solid;
							break;
						case 7:				
							//hairline
							tmpBorderSize = 1;	
							tmpBorderStyle = BorderStyle.Solid;
							break;
						case 3:				
							//dashed line short
							tmpBorderSize = 2;
							tmpBorderStyle = BorderStyle.Dashed;
							break;
						case 8:				
							//dashed line medium
							tmpBorderSize = 3;			
							tmpBorderStyle = BorderStyle.Dashed;
							break;
						case 9:				
							//dashed line dot short
							tmpBorderSize = 2;	
							tmpBorderStyle = BorderStyle.Dashed;
							break;
						case 10:
						case 13:		
							//dashed line dot medium
							tmpBorderSize = 3;			
							tmpBorderStyle = BorderStyle.Dashed;
							break;
						case 4:
						case 11:			
							//dotted line short
							tmpBorderSize = 2;	
							tmpBorderStyle = BorderStyle.Dotted;
							break;
						case 12:		
							//dotted line medium
							tmpBorderSize = 3;			
							tmpBorderStyle = BorderStyle.Dotted;
							break;
						case 6:				
							//double line
							tmpBorderSize = 3;			
							tmpBorderStyle = BorderStyle.Double;
							break;
					}

					if (k == 0)
					{
						border.BorderStyleLeft = tmpBorderStyle;
						if (tmpBorderStyle != BorderStyle.NotSet)
						{
							border.BorderSizeLeft = tmpBorderSize;
							// A side with a style but no color is drawn black.
							border.BorderColorLeft = (borderColor[k].IsEmpty) ? Color.Black : borderColor[k];
						}
					}
					else if (k == 1)
					{
						border.BorderStyleTop = tmpBorderStyle;
						if (tmpBorderStyle != BorderStyle.NotSet)
						{
							border.BorderSizeTop = tmpBorderSize;
							border.BorderColorTop = (borderColor[k].IsEmpty) ? Color.Black : borderColor[k];
						}
					}
					else if (k == 2)
					{
						border.BorderStyleRight = tmpBorderStyle;
						if (tmpBorderStyle != BorderStyle.NotSet)
						{
							border.BorderSizeRight = tmpBorderSize;
							border.BorderColorRight = (borderColor[k].IsEmpty) ? Color.Black : borderColor[k];
						}
					}
					else if (k == 3)
					{
						border.BorderStyleBottom = tmpBorderStyle;
						if (tmpBorderStyle != BorderStyle.NotSet)
						{
							border.BorderSizeBottom = tmpBorderSize;
							border.BorderColorBottom = (borderColor[k].IsEmpty) ? Color.Black : borderColor[k];
						}
					}

					// Resetting here keeps an unmatched style code on the next side from
					// inheriting this side's values.
					tmpBorderStyle = BorderStyle.None;
					tmpBorderSize = 0;
				}

				currentStyle.Border = border;
			}

			if (xf.Font != null)
			{
				Font f = xf.Font;
				FontInfo fi = currentStyle.Font;
				fi.Bold = f.Bold;
				fi.Italic = f.Italic;
				fi.Name = f.Name;
				fi.Strikeout = f.Strikeout;
				fi.Underline = f.Underline;
				// The font size is carried over as a point unit, e.g. 11 becomes 11pt.
				fi.Size = new System.Web.UI.WebControls.FontUnit(new System.Web.UI.WebControls.Unit(f.Size, System.Web.UI.WebControls.UnitType.Point));
			}


			// Codes 4 and above 6 fall to default and keep the alignment left by Reset.
			switch (xf.AlignHorz)
			{
				case 0:		// general
					currentStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.NotSet;
					break;
				case 1:		// left
					currentStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Left;
					break;
				case 2:		// center
					currentStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Center;
					break;
				case 3:		// right
					currentStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Right;
					break;
				case 5:		// justified
					currentStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Justify;
					break;
				case 6:		// center across selection
					currentStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Center;
					break;
				default:
					break;
			}

			// Vertical code 3 and unknown codes keep the alignment left by Reset.
			switch (xf.AlignVert)
			{
				case 0:		// top
					currentStyle.VerticalAlign = System.Web.UI.WebControls.VerticalAlign.Top;
					break;
				case 1:		// middle
					currentStyle.VerticalAlign = System.Web.UI.WebControls.VerticalAlign.Middle;
					break;
				case 2:		// bottom
					currentStyle.VerticalAlign = System.Web.UI.WebControls.VerticalAlign.Bottom;
					break;
				case 3:		// justified
				default:
					break;
			}

			// multiline
			if (xf.Wrap && currentStyle.CellType is TextCellType)
			{
				// Wrapping applies only when the parsed cell type is a TextCellType, and it turns
				// on both AllowWrap and Multiline.
				TextCellType tct = (TextCellType)currentStyle.CellType;
				tct.AllowWrap = true;
				tct.Multiline = true;
			}

			return currentStyle;
		}
		#endregion
	}

	#endregion
}
