/*
 * Draws the sheet tabs of the tab strip with GDI+ and theme calls. DrawSheetTab paints one
 * trapezoid tab: it resolves fonts and colors from the owner's TabStrip, builds the outline
 * polygon, and lets the RaisePaintTabStripTab event claim the drawing. If the event does not, the
 * tab is drawn with a visual-style renderer, the native theme API or a flat filled polygon, and
 * then the name and optional image. DrawSheetTabBackground fills the sloped strip at the edge of
 * the tab row the same way, but returns early whenever visual styles are in use. PaintSheetTabItem
 * hands tab painting to InterfaceRenderer, temporarily changing a FlatInterfaceRenderer's
 * ActiveFontStyle and restoring it afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Drawing.Drawing2D;
using System.Windows.Forms.VisualStyles;
using FarPoint.Win;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Data;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
	{
		/// <summary>
		/// Paints the tab for sheetIndex in the box (x, y, width, height); clickedTab is the
		/// pressed tab index, or -1 for none.
		/// </summary>
		private void DrawSheetTab(Graphics g, int x, int y, int width, int height, int sheetIndex, int clickedTab)
		{
			// An out-of-range index draws nothing, so callers may pass any index.
			if(sheetIndex < 0 || sheetIndex >= this.sheetViews.Count)
				return;

			bool isEnabled = this.Owner.Enabled;
            SheetView sv = GetSheetView();

			bool isHorizontal = (this.tabPlacement == TabStripPlacement.Top);

			// A tab counts as clicked only while no row resize, drag or viewport drag is under
			// way, so those gestures never show a pressed tab.
			bool isClicked = clickedTab != -1 && sheetIndex == clickedTab && !this.isResizingRow && !this.isDragging && !this.isDraggingViewport;

			TabStrip tabStrip = this.Owner.TabStrip;

			bool isProtected = (sheetViews[sheetIndex].Worksheet).ProtectionMode != GrapeCity.Spreadsheet.ProtectionMode.None;

			bool sheetSelected;

			// Only the returned fonts are used; the second call at the font resolution below
			// overwrites sheetSelected.
			Font normalFont = tabStrip.GetTabFont(sheetIndex, isClicked, isProtected, out sheetSelected);
			// When the owner control is disabled, system colors replace the tab strip's colors for
			// the normal state.
			Color backColor = ( isEnabled ? tabStrip.GetTabBackColor(sheetIndex, true, isClicked, isProtected) : SystemColors.Control);
			Color borderColor = ( isEnabled ? tabStrip.GetTabForeColor(sheetIndex, true, isClicked, isProtected) : SystemColors.ControlDark);

			Font activeTabFont = tabStrip.ResolveTabFont(sheetIndex, isClicked, isProtected, out sheetSelected);
			Color activeBackColor = tabStrip.ResolveTabBackColor(sheetIndex, isClicked, isProtected);
			Color activeBorderColor = tabStrip.ResolveTabForeColor(sheetIndex, true, isClicked, isProtected);

			string name = sheetViews[sheetIndex].SheetName;

			bool isSelected = ((sheetViews[sheetIndex].Worksheet).Visible==GrapeCity.Spreadsheet.SheetVisibility.Visible 
							    && (sheetViews[sheetIndex].Worksheet).View.TabSelected);
			// A tab is drawn as active if it is the active sheet, or if its worksheet is visible
			// and marked TabSelected; this lets several selected tabs share the active look.
			bool isActive = sheetIndex == this.ActiveSheetIndex || isSelected;

			// Inactive tabs are drawn 2 pixels shorter than active ones, so the active tab stands
			// out from the row.
			if(!isActive)
				height -= 2;

			// An unnamed sheet shows a one-based default name; for example, index 0 gives
			// "Sheet1".
			if((name == null) || (name.Length == 0))
				name = "Sheet" + (sheetIndex + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);

			// Each slope is half the tab height wide. For example, with x=0, y=0, width=80 and
			// height=20 on a top strip, the points are (0,19), (9,0), (70,0) and (79,19).
			int halfWidth = height/2;
			Point[] points;

			if(isHorizontal)  
			{	
				
				points = new Point[]{	
									new Point	(   x,			        y + height-1	),	// Bottom Left
									new Point	(	x + halfWidth-1,    y			    ),  // Top Left Middle
									new Point   (   x + width-halfWidth, y			),  // Top Right Middle
									new Point	(   x + width-1,        y + height-1	)	// Bottom Right
								};

			}
			else
			{
				// For bottom placement the trapezoid is mirrored vertically, so its wide edge lies
				// along y.
				points = new Point[]{	
									new Point	(   x,				y				),  // Top Left
									new Point	(   x + halfWidth-1,y + height-1	),	// Bottom Left Middle
									new Point   (   x + width-halfWidth, y + height-1),	// Bottom Right Middle
									new Point	(   x + width-1,	y				)	// Top Right 
								};
			}

			bool useVisualStyle = false;  

			VisualStyles vsStyles = this.defaultVisualStyles;
			// The sheet's own VisualStyles setting overrides the view default unless it is Auto.
			if(sv != null && sv.VisualStyles != VisualStyles.Auto)
				vsStyles = sv.VisualStyles;

			GraphicsPath gp = new GraphicsPath();
			gp.AddPolygon(points) ; 

			// If a handler of the paint event reports it drew the tab, nothing else is drawn.
			if(this.spreadControl.RaisePaintTabStripTab(this, g, sheetIndex, new Rectangle(x, y, width, height), gp))
				return;

			IntPtr hdc = g.GetHdc();
			bool supportsVisualStyles = (VisualStyle.GetDeviceCaps(hdc, 2) == 1);
			// The device context is released right away, because the Graphics object cannot be
			// drawn on while its HDC is held.
			g.ReleaseHdc(hdc); 

			if(supportsVisualStyles)
				useVisualStyle = VisualStyle.UseVisualStyles(Application.VisualStyleState, vsStyles);

			if(useVisualStyle && supportsVisualStyles)
			{
				Rectangle tabRect = new Rectangle(x, y, width, height);
				bool pressed = false;
				// The tab uses the hot element when it is clicked or active, and the normal
				// element otherwise.
				VisualStyleElement element = pressed ? VisualStyleElement.Tab.TabItem.Pressed : ((isClicked || isActive) ? VisualStyleElement.Tab.TabItem.Hot	:  VisualStyleElement.Tab.TabItem.Normal);

				if(VisualStyleRenderer.IsElementDefined(element))
				{
					var vsr = new FpVisualStyleRenderer(element);
					
					// Horizontal tabs can be rendered directly
					if(isHorizontal)
					{
						vsr.DrawBackground(g, tabRect);
					}
					else
					{
						// Create a bitmap to draw VS tab 
						Bitmap bitmap = new Bitmap(width, height);

						// Draw visual style tab horizontally
						using (Graphics gBitmap = Graphics.FromImage(bitmap))
						{
							vsr.DrawBackground(gBitmap, new Rectangle(0, 0, width, height));
							bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
							g.DrawImage(bitmap, tabRect, new Rectangle(0, 0, tabRect.Width, tabRect.Height), GraphicsUnit.Pixel);
							gBitmap.Dispose();
						}
					}
					
				}
				else 
				{
					// Without a defined element the flat polygon drawing further down is used
					// instead.
					useVisualStyle = false;
				}
			}
			else if (Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version >= new Version( "5.1.2600.0" ) && ( vsStyles != VisualStyles.Off ) ) 
			{
				// XP theme
				const int TabItemPart = 1;
				const int TabItemNormal = 1;
				const int TabItemHot = 2;
				IntPtr theme = System.IntPtr.Zero;
				// The theme wrapper is created on first use and kept in tabTheme for later calls.
				if( tabTheme == null )
				{
					tabTheme = new VisualStyleTheme( "Tab" );
				}
				// Theme drawing is used only when a theme is active and the handle is non-zero;
				// otherwise useVisualStyle stays false and the flat path runs.
				useVisualStyle = tabTheme.IsThemeActive; 

				if (useVisualStyle)
				{
					theme = tabTheme.hTheme; 
					if (theme.Equals(IntPtr.Zero))
						useVisualStyle = false;
				}

				if (useVisualStyle)
				{
					VisualStyle.RECT pDrawRect;
					VisualStyle.RECT pClipRect;

					// The scale factors are truncated to integers; for example, 144 DPI gives 1
					// and 192 DPI gives 2.
					int resolutionFactor = (int)(g.DpiX / 96f);
					int resolutionFactorY = (int)(g.DpiY / 96f);

					if(isHorizontal)
					{
						pDrawRect.left = x;
						pDrawRect.top = y;
						pDrawRect.bottom = y+height;
						pDrawRect.right = x+width;
						pClipRect.left = x;
						pClipRect.top = y;
						pClipRect.bottom = y+height;
						pClipRect.right = x+width;
					}
					else
					{
						// A vertical tab is drawn at the bitmap origin, clipped to the current
						// clip bounds, and rotated afterwards.
						pDrawRect.left = 0;
						pDrawRect.top = 0;
						pDrawRect.bottom = height;
						pDrawRect.right = width;
						pClipRect.left = 0;
						pClipRect.top = 0;
						pClipRect.bottom = Convert.ToInt32(g.ClipBounds.Bottom);
						pClipRect.right = Convert.ToInt32(g.ClipBounds.Right);
					}

					pDrawRect.left = pDrawRect.left*resolutionFactor;
					pDrawRect.top = pDrawRect.top*resolutionFactorY;
					pDrawRect.bottom = pDrawRect.bottom*resolutionFactorY;
					pDrawRect.right = pDrawRect.right*resolutionFactor;

					pClipRect.left = pClipRect.left*resolutionFactor;
					pClipRect.top = pClipRect.top*resolutionFactorY;
					pClipRect.bottom = pClipRect.bottom*resolutionFactorY;
					pClipRect.right = pClipRect.right*resolutionFactor;

					Rectangle tabRect = new Rectangle(x, y, width, height);
					if(isHorizontal)
					{

						// VisualStyle Tab can be drawn directly when it is horizontal
						IntPtr ipGraphics = g.GetHdc();
						// Part 1 with state 2 (hot) for a clicked or active tab, otherwise state 1
						// (normal).
						VisualStyle.DrawThemeBackground(theme, ipGraphics, TabItemPart, (isClicked || isActive) ? TabItemHot : TabItemNormal, ref pDrawRect, ref pClipRect);
						g.ReleaseHdc(ipGraphics);
					}
					else
					{

						// For vertical tab, draw a horizontal tab in bitmap and 
						// rotate the bitmap and draw it
						Bitmap bitmap = new Bitmap(width, height);

						// Draw visual style tab horizontally 
						using(Graphics gBitmap = Graphics.FromImage(bitmap))
						{
							IntPtr ipGraphics = gBitmap.GetHdc();	
							VisualStyle.DrawThemeBackground(theme, ipGraphics, TabItemPart, (isClicked || isActive) ? TabItemHot : TabItemNormal, ref pDrawRect, ref pClipRect);
							gBitmap.ReleaseHdc(ipGraphics);
						
							// Rotate the bimap and draw it
							bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
							g.DrawImage(bitmap, tabRect, new Rectangle(0, 0, tabRect.Width, tabRect.Height), GraphicsUnit.Pixel);
							gBitmap.Dispose();
						}
					}
				} 
			}

			SolidBrush background;
			SolidBrush foreground;

			// Active colors apply only when the control is enabled and the tab is active.
			if(isEnabled && isActive)
			{
				background = new SolidBrush(activeBackColor);
				foreground = new SolidBrush(activeBorderColor);
			}
			else
			{
				background = new SolidBrush(backColor);
				foreground = new SolidBrush(borderColor);
			}

			// The flat look draws the left slope light, the top light (for top tabs) or dark (for
			// bottom tabs), and the right slope dark, giving a raised edge.
			if(!useVisualStyle)
			{
				g.FillPolygon(background, points);

                g.DrawLine( System.Drawing.SystemPens.ControlLightLight, points[0].X, points[0].Y, points[1].X, points[1].Y);
                g.DrawLine( isHorizontal ? System.Drawing.SystemPens.ControlLightLight : System.Drawing.SystemPens.ControlDark,
				            points[1].X, points[1].Y, points[2].X, points[2].Y);
                g.DrawLine( SystemPens.ControlDark, points[2].X, points[2].Y, points[3].X, points[3].Y);
			}

			StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;
			format.Trimming = StringTrimming.EllipsisCharacter;

			// The image lookup passes whether this tab is the active sheet, and is checked for
			// null before it is drawn.
			System.Drawing.Image image = this.spreadControl.TabStrip.GetTabImage(sheetIndex, sheetIndex == activeSheet, isClicked, isProtected);
			// The font falls back to the control's font when the tab strip supplies none.
			Font f = ((isEnabled && isActive) ? activeTabFont : normalFont) ?? this.spreadControl.Font;
			Font fontToUse = f;

			// On Windows versions before Vista the tab text is drawn at 9 points
			if((System.Environment.OSVersion.Version.Major < 6 && System.Environment.OSVersion.Platform == PlatformID.Win32NT))
			{
				// The font family is kept while the size is set to 9 points.
				fontToUse = new Font(fontToUse.FontFamily, 9);
				if (image != null)
				{	
					// A per-tab ImageAlign is used when that tab has its own settings, otherwise
					// the default tab's.
					System.Drawing.ContentAlignment align = (this.spreadControl.TabStrip[sheetIndex] != null) ? this.spreadControl.TabStrip[sheetIndex].ImageAlign : this.spreadControl.TabStrip.DefaultSheetTab.ImageAlign;
					Padding padding = TabLayoutBounds.GetIndicatorPadding(align);
					SizeF size = g.MeasureString(name, normalFont, new SizeF(width, height), format);

					// The image is placed against a text box centered in the tab, and the text
					// area then shrinks by the padding so the text clears the image.
					RectangleF imageRectangle = TabLayoutBounds.GetIndicatorBounds(align, GetCenteredTextBounds(size, padding, x, y, width, height));
					if (imageRectangle.Width > 0 && imageRectangle.Height > 0)
					{
						g.DrawImage(image, imageRectangle);
					}
					x += padding.Left;
					y += padding.Top;
					width -= padding.Left + padding.Right;
					height -= padding.Top + padding.Bottom;
				}

				RectangleF rect = new RectangleF(x, y, width, height);

				if (rect.Width > 0 && rect.Height > 0)
				{
					g.DrawString(name, fontToUse, foreground, rect, format);
				}				
			}
			else 
			{
				// The sloped sides are excluded from the text area; for example, height 20 and
				// width 80 give halfWidth 10, so x moves by 10 and width becomes 61.
				x += halfWidth;
				width -= 2 * halfWidth - 1;

				if (image != null)
				{
					// This path always takes the alignment from DefaultSheetTab.
					System.Drawing.ContentAlignment align = this.spreadControl.TabStrip.DefaultSheetTab.ImageAlign;
					Padding padding = TabLayoutBounds.GetIndicatorPadding(align);
					SizeF size = g.MeasureString(name, normalFont, new SizeF(width, height), format);

					RectangleF imageRectangle = TabLayoutBounds.GetIndicatorBounds(align, GetCenteredTextBounds(size, padding, x, y, width, height));
					if (imageRectangle.Width > 0 && imageRectangle.Height > 0)
					{					
						g.DrawImage(image, imageRectangle);
					}
					x += padding.Left;
					y += padding.Top;
					width -= padding.Left + padding.Right;
					height -= padding.Top + padding.Bottom;
				}

				RectangleF rect = new RectangleF(x, y, width, height);
				if (rect.Width > 0 && rect.Height > 0)
				{
					g.DrawString(name, fontToUse, foreground, rect, format);
				}			
			}
			
			// The format and brushes are created for each call, so they are disposed here.
			format.Dispose();
			
			background.Dispose();
			foreground.Dispose();

			if(!useVisualStyle)
			{
				// An active tab gets a white line (or a control-colored line when disabled) along
				// its base, inset by one pixel at each end, so it blends into the sheet; an
				// inactive tab keeps a dark base line.
				if(isActive)
				{
					g.DrawLine(isEnabled ? Pens.White : SystemPens.Control,
								points[0].X+1,points[0].Y,points[3].X-1,points[3].Y);					
				}
				else
				{
					g.DrawLine(SystemPens.ControlDark,
								points[0].X,points[0].Y,points[3].X,points[3].Y);					
				}		
			}
		}

		/// <summary>
		/// Centers a box of the measured text size plus padding, clamped to the tab size. For
		/// example, size 40x12, left padding 16 and a tab at x=10, y=0 of 80x20 give the box (22,
		/// 4, 56, 12).
		/// </summary>
		internal static RectangleF GetCenteredTextBounds(SizeF stringSize, Padding padding, int x, int y, int width, int height)
		{
			stringSize.Width += padding.Left + padding.Right;
			stringSize.Width = Math.Min(width, stringSize.Width);
			stringSize.Height += padding.Top + padding.Bottom;
			stringSize.Height = Math.Min(height, stringSize.Height);
			float middlewidth = (width - stringSize.Width) / 2;
			float middleheight = (height - stringSize.Height)/2;
			return new RectangleF(x +middlewidth, y + middleheight, stringSize.Width, stringSize.Height);
		}

		/// <summary>
		/// Fills the sloped piece at the edge of the tab row next to sheet, using the same colors
		/// and paint event as DrawSheetTab.
		/// </summary>
		private void	DrawSheetTabBackground( Graphics g, int x, int y, int width, int height, int sheet, int clickedTab)
			{
			bool isEnabled = this.Owner.Enabled;

			bool isHorizontal = (this.tabPlacement == TabStripPlacement.Top);

			bool isClicked = clickedTab != -1 && sheet == clickedTab && !this.isResizingRow && !this.isDragging && !this.isDraggingViewport;


			bool isProtected = (sheetViews[sheet].Worksheet).ProtectionMode != GrapeCity.Spreadsheet.ProtectionMode.None;
			Color backColor = ( isEnabled ? Owner.TabStrip.GetTabBackColor(sheet, true, isClicked, isProtected) : SystemColors.Control);
			Color activeBackColor = Owner.TabStrip.ResolveTabBackColor(sheet, isClicked, isProtected);

			SolidBrush background;
			// Unlike DrawSheetTab, only the active sheet index counts as active here.
			bool isActive = (sheet == ActiveSheetIndex);
			int halfWidth=height/2;
		
			// Left-to-right layouts use a triangle on the left edge; right-to-left layouts use a
			// quadrilateral at the right edge that reaches one pixel past x+width.
			if(IsLeftToRight())
			{
				Point[] points; 

				if(isHorizontal) 
				{	
					points = new Point[]{   new Point (x,              y+ height -1),	// Bottom Left
											new Point (x,              y	         ), // Top Left
											new Point (x+halfWidth-1,  y+ height -1)     // Bottom Left Middle
										};
				}
				else
				{	
					points = new Point[]{   new Point (x,              y	         ),	// Top Left
											new Point (x,              y+ height -1),  // Bottom Left
											new Point (x+halfWidth -1, y			 )  // Top Left Middle
										};
				}
			
				bool useVisualStyle = false; 

				VisualStyles vsStyles = this.defaultVisualStyles;
				SheetView sv = GetSheetView();
				if(sv != null && sv.VisualStyles != VisualStyles.Auto)
					vsStyles = sv.VisualStyles;

				GraphicsPath gp = new GraphicsPath();
				gp.AddPolygon(points) ; 

				if(this.spreadControl.RaisePaintTabStripTab(this, g, sheet, new Rectangle(x, y, width, height), gp))
					return;
				
				IntPtr hdc = g.GetHdc();
				bool supportsVisualStyles = (VisualStyle.GetDeviceCaps(hdc, 2) == 1);
				g.ReleaseHdc(hdc); 

				if(supportsVisualStyles)
					useVisualStyle = VisualStyle.UseVisualStyles(Application.VisualStyleState, vsStyles);

				// When visual styles are in use, nothing is filled here.
				if(useVisualStyle && supportsVisualStyles)
					return; 

					
				if(isEnabled && isActive)
				{
					background = new SolidBrush(activeBackColor);
				}
				else
				{
					background = new SolidBrush(backColor);
				}

				g.FillPolygon(background, points);

                // The dark line runs from the outer corner to the slope's end.
                g.DrawLine(SystemPens.ControlDark, points[1].X, points[1].Y, points[2].X, points[2].Y);
					
				if(isActive)
				{
					// An active tab's base is drawn light so it merges with the tab; otherwise the
					// base line is dark.
					g.DrawLine(isEnabled ? Pens.White : SystemPens.Control,
								points[0].X+1,points[0].Y,points[2].X-1,points[2].Y);
				}
				else
				{
					g.DrawLine(SystemPens.ControlDark, points[0].X, points[0].Y, points[2].X, points[2].Y);
				}
				background.Dispose();
			}
			else
			{
				Point[] points;

				if(isHorizontal)  
				{	
					// The right-to-left shape runs from the slope start at x+width-halfWidth to
					// the column at x+width.
					points = new Point[]{   
											new Point (x+width-halfWidth,y+height-1),// Bottom Right Middle
											new Point (x+width-1,  y       		 ),	// Top Right
											new Point (x+width,		y			 ),	// Top Right Outside
											new Point (x+width,y+height-1		 )	// Bottom Right Outside					
										};
				}
				else
				{
					points = new Point[]{	
											new Point (x+width-halfWidth,y		 ),	// Top Right Middle
											new Point (x+width-1,  y+height-1	 ),	// Bottom Right 
											new Point (x+width,	   y+height-1	 ),	// Bottom Right Outside	
											new Point (x+width,	   y			 )	// Top Right Outside
										};
				}
			
				bool useVisualStyle = false; 

				VisualStyles vsStyles = this.defaultVisualStyles;
				SheetView sv = GetSheetView();
				if(sv != null && sv.VisualStyles != VisualStyles.Auto)
					vsStyles = sv.VisualStyles;

				GraphicsPath gp = new GraphicsPath();
				gp.AddPolygon(points) ; 

				if(this.spreadControl.RaisePaintTabStripTab(this, g, sheet, new Rectangle(x, y, width, height), gp))
					return;

				IntPtr hdc= g.GetHdc();
				bool supportsVisualStyles = VisualStyle.GetDeviceCaps(hdc, 2) == 1;
				g.ReleaseHdc(hdc);

				if(supportsVisualStyles)
					useVisualStyle = VisualStyle.UseVisualStyles(Application.VisualStyleState, vsStyles);

				if(useVisualStyle && supportsVisualStyles )
					return; 

				if(isEnabled && isActive)
				{
					background = new SolidBrush(activeBackColor);
				}
				else
				{
					background = new SolidBrush(backColor);
				}

				g.FillPolygon(background, points);

                // A light line traces the slope, matching the left slope of a flat tab.
                g.DrawLine( System.Drawing.SystemPens.ControlLightLight, points[0].X, points[0].Y, points[1].X, points[1].Y);
					
				if(isActive)
				{
					g.DrawLine(isEnabled ? Pens.White : SystemPens.Control,
						points[0].X+1,points[0].Y,points[3].X-1,points[3].Y);
				}
				else
				{
					g.DrawLine(SystemPens.ControlDark,
						points[0].X,points[0].Y,points[3].X-1,points[3].Y);
				}
				background.Dispose();
			}
		}

		/// <summary>
		/// Paints one tab through InterfaceRenderer, adding the tab image when the default renderer
		/// is in use.
		/// </summary>
		private void PaintSheetTabItem(Graphics g, int sheetIndex, string sheetName, int x, int y, int width, int height, bool isEnabled, bool isClicked, bool isProtected, TabStripPlacement location, bool bottomTabEnabled, bool isNowSelectedTab, Font tabFont, Font activeTabFont, bool basefontActive, bool tabAfont)
		{
			System.Drawing.Image image;

            FlatInterfaceRenderer fir = this.InterfaceRenderer as FlatInterfaceRenderer;
			System.Drawing.FontStyle previousStyle  = System.Drawing.FontStyle.Regular;

			// For a flat renderer, the active font style is taken from the active tab font when
			// the sheet is protected and tabAfont is set, or from tabFont when it is not protected
			// and basefontActive is set.
			if(fir != null)
			{
				previousStyle  = fir.ActiveFontStyle ;
				if(isProtected)					
				{
					if(tabAfont)
						fir.ActiveFontStyle = activeTabFont.Style;					
				}
				else
				{
					if(basefontActive)
						fir.ActiveFontStyle = tabFont.Style;									
				}					
			}

			if(UsesDefaultRenderer())
			{
				if((image = this.spreadControl.TabStrip.GetTabImage(sheetIndex, sheetIndex == activeSheet, isEnabled, isClicked)) != null)
				{
					System.Drawing.ContentAlignment align = ( this.spreadControl.TabStrip[sheetIndex] != null) ? this.spreadControl.TabStrip[sheetIndex].ImageAlign : this.spreadControl.TabStrip.DefaultSheetTab.ImageAlign;
                    var r = (ITabStripLayout)this.InterfaceRenderer;
                    // The padding is set on the shared layout renderer so that both measuring and
                    // painting leave room for the image.
                    r.TabPadding = TabLayoutBounds.GetIndicatorPadding(align);

					// The text rectangle is measured before painting and then used to place the
					// image.
					RectangleF rect = r.MeasureTabText(g, sheetIndex, sheetName, x, y, width, height, isEnabled, isProtected, location, bottomTabEnabled, isNowSelectedTab, tabFont, activeTabFont);
					InterfaceRenderer.PaintSheetTab(g, sheetIndex, sheetName, x, y, width, height, isEnabled, isProtected, location, bottomTabEnabled, isNowSelectedTab, tabFont, activeTabFont);


					RectangleF imageRect = TabLayoutBounds.GetIndicatorBounds(align, rect);

					if (imageRect.Width > 0 && imageRect.Height > 0)
					{
						g.DrawImage(image, imageRect);
					}						

					// The padding is cleared so it does not carry over to tabs that have no image.
					r.TabPadding = Padding.Empty;
				}
				else
				{
                    InterfaceRenderer.PaintSheetTab(g, sheetIndex, sheetName, x, y, width, height, isEnabled, isProtected, location, bottomTabEnabled, isNowSelectedTab, tabFont, activeTabFont);
				}
			}
			else
			{
				// Other renderers paint the tab without an image.
				InterfaceRenderer.PaintSheetTab(g, sheetIndex, sheetName, x, y, width, height, isEnabled, isProtected, location, bottomTabEnabled, isNowSelectedTab, tabFont, activeTabFont);
			}

			// The saved font style is restored, so each call leaves the renderer as it found it.
			if(fir != null)			
				fir.ActiveFontStyle = previousStyle;			
		}
	}
}
