/*
 * Paints two parts of the sheet tab strip: the navigation buttons beside the tabs and the extra
 * tab labelled "New*" that follows the sheet tabs. Both methods take the sheet's VisualStyles
 * setting unless it is Auto and check through GetDeviceCaps whether the Graphics targets a raster
 * display. On a display with styles enabled they use the .NET VisualStyleRenderer. Otherwise they
 * try native theme calls through the VisualStyle class, using a VisualStyleTheme cached in a field
 * (tabButtonTheme or tabTheme). Whenever the theme path leaves useVisualStyles false, the shapes
 * are hand-drawn with system pens and brushes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView
	{
		/// <summary>
		/// Draws one navigation button inside the given rectangle and draws nothing when width or
		/// height is zero or negative. Themed states are chosen in a fixed order: disabled, then
		/// pressed, then hot, then normal.
		/// </summary>
		private void DrawScrollButton(System.Drawing.Graphics g, int left, int top, int width, int height, TabStripButton button)
		{
			// These are the index and value compared through VisualStyle.GetDeviceCaps to tell a
			// raster display apart from other device types.
			const int technologyIndex = 2;
			const int rasterDisplay = 1;
			// isRTL holds IsLeftToRight() as returned. When it is true, the Home/Previous and
			// End/Next roles swap in every branch below, so each arrow shape is mirrored.
			bool isRTL = IsLeftToRight();
			// A button counts as pressed only when a button is active, it is hot, and it is the
			// hovered one.
			bool pressed = isButtonActive && isButtonHot && button == HoveredTabButton;
			// When pressed, both edge pens are Control, so the raised classic border becomes flat.
			Pen topPen = (pressed ? SystemPens.Control : SystemPens.ControlLightLight);
			Pen bottomPen = (pressed ? SystemPens.Control : SystemPens.ControlDark);
			// The arrow is a third of the smaller inner dimension. For example, a 16 x 17 button
			// gives min(14/3, 15/3) = min(4, 5) = 4. A button under 5 pixels in either direction
			// gets 0, so the arrow loops draw nothing.
			int arrowHeight = Math.Min((width - 2) / 3, (height - 2) / 3);
			// Without a spreadControl, the button is treated as enabled.
			bool containerEnabled = spreadControl != null ? spreadControl.Enabled : true;
			Color arrowColor = Color.Black;
			SheetView sheetView = GetSheetView();

			// The sheet's own setting wins unless it is Auto, in which case defaultVisualStyles
			// applies.
			VisualStyles visualStyles = defaultVisualStyles;
			if (sheetView != null && sheetView.VisualStyles != VisualStyles.Auto)
			{
				visualStyles = sheetView.VisualStyles;
			}

			if (width > 0 && height > 0)
			{
				bool useVisualStyles = false;
				bool mouseover = false;

				Rectangle tabButtonRec = new Rectangle(left, top, width, height);
				// Hover is found by hit-testing the current cursor position, converted to client
				// coordinates, against the layout. mouseover is true only when the hit button is
				// this one.
				Point p = spreadControl.PointToClient(System.Windows.Forms.Control.MousePosition);
				TabStripLayout layout = GetColumnHeaderPane();
				if (layout != null)
				{
					TabStripButtonLayout hit = layout.HitTestButton(p.X, p.Y);
					if (hit != null)
					{
						mouseover = hit.Button == button;
					}
				}

				// The HDC is released at once so the Graphics can be used again for the managed
				// drawing that follows.
				IntPtr gHdc = g.GetHdc();
				bool isDisplay = VisualStyle.GetDeviceCaps(gHdc, technologyIndex) == rasterDisplay;
				g.ReleaseHdc(gHdc);
				if (isDisplay)
				{
					useVisualStyles = VisualStyle.UseVisualStyles(System.Windows.Forms.Application.VisualStyleState, visualStyles);
				}
				// This branch runs only on a raster display with styles enabled. Every other case,
				// including non-display devices, goes to the native theme branch below.
				if (useVisualStyles & isDisplay)
				{
					VisualStyleElement element;

					// Left-arrow elements go to End/Next in normal order, and to Home/Previous
					// when isRTL is true.
					if (isRTL ? (button == TabStripButton.Home || button == TabStripButton.Previous) : (button == TabStripButton.End || button == TabStripButton.Next))
					{
						if (!containerEnabled)
						{
							element = VisualStyleElement.ScrollBar.ArrowButton.LeftDisabled;
						}
						else if (pressed)
						{
							element = VisualStyleElement.ScrollBar.ArrowButton.LeftPressed;
						}
						else if (mouseover)
						{
							element = VisualStyleElement.ScrollBar.ArrowButton.LeftHot;
						}
                        else if (System.Environment.OSVersion.Version.Major >= 6)
                        {
                            // On OS major version 6 or later, the normal state uses this element
                            // instead of the stock LeftNormal one.
                            element = LeftArrowElementVista;
						}
						else
						{
							element = VisualStyleElement.ScrollBar.ArrowButton.LeftNormal;
						}
					}
					else
					{
						if (!containerEnabled)
						{
							element = VisualStyleElement.ScrollBar.ArrowButton.RightDisabled;
						}
						else if (pressed)
						{
							element = VisualStyleElement.ScrollBar.ArrowButton.RightPressed;
						}
						else if (mouseover)
						{
							element = VisualStyleElement.ScrollBar.ArrowButton.RightHot;
						}
                        else if (System.Environment.OSVersion.Version.Major >= 6)
                        {
                            element = LeftArrowNormalSmallStyle;
						}
						else
						{
							element = VisualStyleElement.ScrollBar.ArrowButton.RightNormal;
						}
					}

                    // If the current theme does not define the element, useVisualStyles is cleared
                    // so the classic border and arrow are drawn instead.
                    if (VisualStyleRenderer.IsElementDefined(element))
					{
						FpVisualStyleRenderer renderer = new FpVisualStyleRenderer(element);
						renderer.DrawBackground(g, tabButtonRec);
					}
					else
					{
						useVisualStyles = false;
					}

					// The color scheme name sets arrowColor, which is used for the Home/End bar
					// drawn later. NormalColor gets a fixed RGB value, HomeStead white, and
					// Metallic or any unknown scheme black.
					switch (System.Windows.Forms.VisualStyles.VisualStyleInformation.ColorScheme)
					{
						case "NormalColor":
							arrowColor = Color.FromArgb(77, 97, 133);
							break;
						case "HomeStead":
							arrowColor = Color.White;
							break;
						case "Metallic":
						default:
							arrowColor = Color.Black;
							break;
					}
				}
				else
				{
					PlatformID platformId = System.Environment.OSVersion.Platform;
					Version osVersion = System.Environment.OSVersion.Version;
					Version compareVersion = new Version(5, 1, 2600, 0);

					// Native theme drawing is tried only on Win32NT at version 5.1.2600 or later,
					// and only when styles are not forced Off.
					if (osVersion >= compareVersion && platformId == PlatformID.Win32NT && visualStyles != FarPoint.Win.Spread.VisualStyles.Off)
					{
						IntPtr htheme = IntPtr.Zero;
						// The Scrollbar theme is opened once and kept in tabButtonTheme for later
						// paints.
						if (tabButtonTheme == null)
						{
							tabButtonTheme = new VisualStyleTheme("Scrollbar");
						}

						// Theming goes on only if the theme is active and its handle is non-zero.
						useVisualStyles = tabButtonTheme.IsThemeActive;

						if (useVisualStyles)
						{
							if (useVisualStyles)
							{
								htheme = tabButtonTheme.hTheme;
								if (htheme.Equals(IntPtr.Zero))
								{
									useVisualStyles = false;
								}
							}
						}

						if (useVisualStyles)
						{
							VisualStyle.RECT tabButtonRec1 = new VisualStyle.RECT();
							VisualStyle.RECT tabButtonRec2 = new VisualStyle.RECT();

							// The scale factors are truncated integers: 96 dpi gives 1, 144 dpi
							// gives 1 (1.5 truncated) and 192 dpi gives 2. Both RECTs are
							// multiplied by them.
							int multiDPIX = (int)(g.DpiX / 96);
							int multiDPIY = (int)(g.DpiY / 96);

							tabButtonRec1.left = left;
							tabButtonRec1.top = top;
							tabButtonRec1.bottom = top + height;
							tabButtonRec1.right = left + width;

							// The second RECT runs from the button's top-left corner to the
							// bottom-right of the current clip bounds. It is passed to
							// DrawThemeBackground as the clip rectangle.
							tabButtonRec2.left = left;
							tabButtonRec2.top = top;
							tabButtonRec2.bottom = Convert.ToInt32(g.ClipBounds.Bottom);
							tabButtonRec2.right = Convert.ToInt32(g.ClipBounds.Right);

							IntPtr themeHdc = g.GetHdc();

							tabButtonRec1.left = tabButtonRec1.left * multiDPIX;
							tabButtonRec1.top = tabButtonRec1.top * multiDPIY;
							tabButtonRec1.bottom = tabButtonRec1.bottom * multiDPIY;
							tabButtonRec1.right = tabButtonRec1.right * multiDPIX;
							tabButtonRec2.left = tabButtonRec2.left * multiDPIX;
							tabButtonRec2.top = tabButtonRec2.top * multiDPIY;
							tabButtonRec2.bottom = tabButtonRec2.bottom * multiDPIY;
							tabButtonRec2.right = tabButtonRec2.right * multiDPIX;

							// Part 1 is drawn with its state picked in the same disabled, pressed,
							// hot, normal order as the managed path.
							if (isRTL ? (button == TabStripButton.Home || button == TabStripButton.Previous) : (button == TabStripButton.End || button == TabStripButton.Next))
							{
								VisualStyle.DrawThemeBackground(htheme, themeHdc, 1, !containerEnabled ? (int)ScrollBarArrowButtonState.LeftDisabled : pressed ? (int)ScrollBarArrowButtonState.LeftPressed : mouseover ? (int)ScrollBarArrowButtonState.LeftHot : (int)ScrollBarArrowButtonState.LeftNormal, ref tabButtonRec1, ref tabButtonRec2);
							}
							else
							{
								VisualStyle.DrawThemeBackground(htheme, themeHdc, 1, !containerEnabled ? (int)ScrollBarArrowButtonState.RightDisabled : pressed ? (int)ScrollBarArrowButtonState.RightPressed : mouseover ? (int)ScrollBarArrowButtonState.RightHot : (int)ScrollBarArrowButtonState.RightNormal, ref tabButtonRec1, ref tabButtonRec2);
							}

							g.ReleaseHdc(themeHdc);

							// GetCurrentThemeName fills three 1000-character buffers, but only the
							// color scheme name is used, to pick arrowColor. An unmatched name
							// leaves arrowColor black.
							StringBuilder themeFile = new StringBuilder(1000);
							StringBuilder color = new StringBuilder(1000);
							StringBuilder size = new StringBuilder(1000);
							VisualStyle.GetCurrentThemeName(themeFile, 1000, color, 1000, size, 1000);
							if (string.Compare(color.ToString(), "NormalColor") == 0)
							{
								arrowColor = Color.FromArgb(77, 97, 133);
							}
							else if (string.Compare(color.ToString(), "HomeStead") == 0)
							{
								arrowColor = Color.White;
							}
							else if (string.Compare(color.ToString(), "Metallic") == 0)
							{
								arrowColor = Color.Black;
							}
						}
					}
				}

				// Classic rendering draws a one-pixel 3D border and a Control fill, then builds
				// the arrow column by column with FillRectangle.
				if (!useVisualStyles)
				{
					// The origin centers the triangle across the button and puts its tip row at
					// mid-height. Pressed shifts it one pixel right and down. With left 0, top 0,
					// width 16, height 17 and arrowHeight 4, arrowL = 6 and arrowT = 8.
					int arrowL = left + (width - arrowHeight) / 2 + ((pressed) ? 1 : 0);
					int arrowT = top + (height - 1) / 2 + ((pressed) ? 1 : 0);

					g.DrawLine(topPen, left, top, left + width - 1, top);
					g.DrawLine(topPen, left, top, left, top + height - 1);
					g.DrawLine(bottomPen, left, top + height - 1, left + width - 1, top + height - 1);
					g.DrawLine(bottomPen, left + width - 1, top, left + width - 1, top + height - 1);
					// Buttons 2 pixels or less in either direction have no interior, so they keep
					// only the border.
					if (width > 2 && height > 2)
					{
						g.FillRectangle(SystemBrushes.Control, left + 1, top + 1, width - 2, height - 2);

						Brush arrowDark   = SystemBrushes.ControlText;
						Brush arrowLight  = SystemBrushes.ControlLightLight;
						Brush arrowShadow = SystemBrushes.ControlDark;
						if (isRTL ? button == TabStripButton.Home : button == TabStripButton.End)
						{
							if (containerEnabled)
							{
								// Column i is 2i+1 pixels tall and centered on arrowT, so the tip
								// is one pixel at arrowL and the triangle widens to the right.
								// With arrowHeight 4, the columns are 1, 3, 5 and 7 tall. The bar
								// two pixels left of the tip spans 2*arrowHeight-1 rows, matching
								// the widest column.
								for (int i = 0; i < arrowHeight; i++)
								{
									g.FillRectangle(arrowDark, arrowL + i, arrowT - i, 1, 2 * i + 1);
								}
								g.FillRectangle(arrowDark, arrowL - 2, arrowT - arrowHeight + 1, 1, 2 * arrowHeight - 1);
							}
							else
							{
								// Disabled arrows look embossed. A ControlLightLight copy, offset
								// one pixel right and down, is drawn first, then the ControlDark
								// copy at the normal position on top.
								for (int i = 0; i < arrowHeight; i++)
								{
									g.FillRectangle(arrowLight, arrowL + i + 1, arrowT - i + 1, 1, 2 * i + 1);
								}
								g.FillRectangle(arrowLight, arrowL - 1, arrowT - arrowHeight + 2, 1, 2 * arrowHeight - 1);
								for (int i = 0; i < arrowHeight; i++)
								{
									g.FillRectangle(arrowShadow, arrowL + i, arrowT - i, 1, 2 * i + 1);
								}
								g.FillRectangle(arrowShadow, arrowL - 2, arrowT - arrowHeight + 1, 1, 2 * arrowHeight - 1);
							}
						}
						else if (isRTL ? button == TabStripButton.Previous : button == TabStripButton.Next)
						{
							if (containerEnabled)
							{
								// This is the same triangle as the End case, without the bar.
								for (int i = 0; i < arrowHeight; i++)
								{
									g.FillRectangle(arrowDark, arrowL + i, arrowT - i, 1, 2 * i + 1);
								}
							}
							else
							{
								for (int i = 0; i < arrowHeight; i++)
								{
									g.FillRectangle(arrowLight, arrowL + i + 1, arrowT - i + 1, 1, 2 * i + 1);
								}
								for (int i = 0; i < arrowHeight; i++)
								{
									g.FillRectangle(arrowShadow, arrowL + i, arrowT - i, 1, 2 * i + 1);
								}
							}
						}
						else if (isRTL ? button == TabStripButton.Next : button == TabStripButton.Previous)
						{
							if (containerEnabled)
							{
								for (int i = 0; i < arrowHeight; i++)
								{
									// Columns are placed leftward from arrowL + arrowHeight - 1,
									// so the tip is on the right and the triangle widens to the
									// left.
									g.FillRectangle(arrowDark, arrowL + arrowHeight - 1 - i, arrowT - i, 1, 2 * i + 1);
								}
							}
							else
							{
								for (int i = 0; i < arrowHeight; i++)
								{
									// Using arrowHeight - 0 puts the light copy one pixel right of
									// the shadow copy, matching its one-pixel drop.
									g.FillRectangle(arrowLight, arrowL + arrowHeight - 0 - i, arrowT - i + 1, 1, 2 * i + 1);
								}
								for (int i = 0; i < arrowHeight; i++)
								{
									g.FillRectangle(arrowShadow, arrowL + arrowHeight - 1 - i, arrowT - i, 1, 2 * i + 1);
								}
							}
						}
						else if (isRTL ? button == TabStripButton.End : button == TabStripButton.Home)
						{
							if (containerEnabled)
							{
								for (int i = 0; i < arrowHeight; i++)
								{
									g.FillRectangle(arrowDark, arrowL + arrowHeight - 1 - i, arrowT - i, 1, 2 * i + 1);
								}
								// The bar sits two pixels right of the rightmost column, next to
								// the tip.
								g.FillRectangle(arrowDark, arrowL + arrowHeight + 1, arrowT - arrowHeight + 1, 1, 2 * arrowHeight - 1);
							}
							else
							{
								for (int i = 0; i < arrowHeight; i++)
								{
									g.FillRectangle(arrowLight, arrowL + arrowHeight - 0 - i, arrowT - i + 1, 1, 2 * i + 1);
								}
								g.FillRectangle(arrowLight, arrowL + arrowHeight + 2, arrowT - arrowHeight + 2, 1, 2 * arrowHeight - 1);
								for (int i = 0; i < arrowHeight; i++)
								{
									g.FillRectangle(arrowShadow, arrowL + arrowHeight - 1 - i, arrowT - i, 1, 2 * i + 1);
								}
								g.FillRectangle(arrowShadow, arrowL + arrowHeight + 1, arrowT - arrowHeight + 1, 1, 2 * arrowHeight - 1);
							}
						}
					}
				}
				else
				{
					// The theme background already supplies the arrow, so only Home and End add a
					// bar in arrowColor, and no pressed offset is applied.
					int arrowL = left + (width - arrowHeight) / 2;
					int arrowT = top + (height - 1) / 2;
					Brush arrowDark = new SolidBrush(arrowColor);
					Brush arrowLight = new SolidBrush(Color.FromArgb(100, SystemColors.ControlDark.R, SystemColors.ControlDark.G, SystemColors.ControlDark.B)); // dark gray arrow with some transprency
					Brush arrowShadow = new SolidBrush(Color.FromArgb(100, SystemColors.ControlLightLight.R, SystemColors.ControlLightLight.G, SystemColors.ControlLightLight.B)); // light gray arrow with some transprency

					if (isRTL ? button == TabStripButton.Home : button == TabStripButton.End)
					{
						if (containerEnabled)
						{
							// Here the bar sits four pixels left of arrowL, against two in the
							// classic path.
							g.FillRectangle(arrowDark, arrowL - 4, arrowT - arrowHeight + 1, 1, 2 * arrowHeight - 1);
						}
						else
						{
							g.FillRectangle(arrowShadow, arrowL - 2, arrowT - arrowHeight + 2, 1, 2 * arrowHeight - 1);
							g.FillRectangle(arrowLight, arrowL - 3, arrowT - arrowHeight + 1, 1, 2 * arrowHeight - 1);
						}
					}
					else if (isRTL ? button == TabStripButton.End : button == TabStripButton.Home)
					{
						if (containerEnabled)
						{
							g.FillRectangle(arrowDark, arrowL + arrowHeight + 2, arrowT - arrowHeight + 1, 1, 2 * arrowHeight - 1);
						}
						else
						{
							g.FillRectangle(arrowShadow, arrowL + arrowHeight + 2, arrowT - arrowHeight + 2, 1, 2 * arrowHeight - 1);
							g.FillRectangle(arrowLight, arrowL + arrowHeight + 1, arrowT - arrowHeight + 1, 1, 2 * arrowHeight - 1);
						}
					}

					// These brushes are created on each call, so they are disposed here.
					arrowDark.Dispose();
					arrowShadow.Dispose();
					arrowLight.Dispose();
				}
			}
		}

		/// <summary>
		/// Draws the "New*" tab as a trapezoid and lets a handler raised through
		/// RaisePaintTabStripTab take over the painting.
		/// </summary>
		private void DrawTab(System.Drawing.Graphics g, int left, int top, int width, int height, bool focus, bool selected)
		{
			const int technologyIndex = 2;
			const int rasterDisplay = 1;
			bool containerEnabled = Owner.Enabled;
			// fold is true for Top placement. The trapezoid and theme image are then drawn
			// upright; otherwise they are flipped vertically.
			bool fold = tabStripPlacement == FarPoint.Win.Spread.TabStripPlacement.Top;
			bool defaultFont;
			// When GetSheetFont returns null, spreadControl.Font is used to place and draw the
			// text.
			System.Drawing.Font tabButtonFont = Owner.TabStrip.GetSheetFont(0, focus, selected, out defaultFont);
			Color tabButtonBackColor = ((containerEnabled) ? SystemColors.Window : SystemColors.Control);
			Color tabButtonForeColor = containerEnabled ? SystemColors.WindowText : SystemColors.ControlDark;
			System.Drawing.Font tabButtonNewFont = Owner.TabStrip.GetNewTabFont(0, focus, selected, out defaultFont);
			System.Drawing.Color drawColor = Owner.TabStrip.GetNewTabForeground(0, focus, selected);
			Color tabButtonDrawColor = Owner.TabStrip.GetNewTabBackground(0, true, focus, selected);

			System.Drawing.Drawing2D.GraphicsState gs = g.Save();
			string text = "New*";
			bool useTabColors = false;
			// Two pixels come off the height, and the slant width path is half of what remains.
			// For example, height 20 becomes 18, with path 9.
			height -= 2;
			int path = height / 2;
			// Trace with left 0, top 0, width 60, height 18 and path 9: fold gives (0,17), (8,0),
			// (51,0), (59,17), a trapezoid wide at the bottom. Otherwise the shape is mirrored,
			// with the wide edge at the top.
			Point[] points = (fold ? new Point[] { new Point(left, top + height - 1), new Point(left + path - 1, top), new Point(left + width - path, top), new Point(left + width - 1, top + height - 1) } : new Point[] { new Point(left, top), new Point(left + path - 1, top + height - 1), new Point(left + width - path, top + height - 1), new Point(left + width - 1, top) });
			bool useVisualStyles = false;
			SheetView sheetView = GetSheetView();
			VisualStyles visualStyles = defaultVisualStyles;
			if (sheetView != null && sheetView.VisualStyles != FarPoint.Win.Spread.VisualStyles.Auto)
			{
				visualStyles = sheetView.VisualStyles;
			}
			GraphicsPath gPath = new GraphicsPath();
			gPath.AddPolygon(points);
			// The tab index passed is sheetViews.Count, one past the last sheet. A true result
			// means the handler painted the tab, so nothing more is drawn.
			if (spreadControl.RaisePaintTabStripTab(this, g, sheetViews.Count, new Rectangle(left, top, width, height), gPath))
			{
				return;
			}
			IntPtr gHdc = g.GetHdc();
			bool isDisplay = VisualStyle.GetDeviceCaps(gHdc, technologyIndex) == rasterDisplay;
			g.ReleaseHdc(gHdc);

			if (isDisplay)
			{
				useVisualStyles = VisualStyle.UseVisualStyles(System.Windows.Forms.Application.VisualStyleState, visualStyles);
			}
			if (useVisualStyles & isDisplay)
			{
				Rectangle tabButtonRec = new Rectangle(left, top, width, height);
				VisualStyleElement element = VisualStyleElement.Tab.TabItem.Normal;
				if (VisualStyleRenderer.IsElementDefined(element))
				{
					FpVisualStyleRenderer renderer = new FpVisualStyleRenderer(element);
					if (fold)
					{
						renderer.DrawBackground(g, tabButtonRec);
					}
					else
					{
						// For bottom placement, the themed tab is rendered into a bitmap of the
						// tab's size. Rotate180FlipX then flips it vertically so the tab opens
						// downward, and it is copied into place.
						Bitmap img = new Bitmap(width, height);
						using (Graphics imgG = Graphics.FromImage(img))
						{
							renderer.DrawBackground(imgG, new Rectangle(0, 0, width, height));
							img.RotateFlip(RotateFlipType.Rotate180FlipX);
							g.DrawImage(img, tabButtonRec, new Rectangle(0, 0, tabButtonRec.Width, tabButtonRec.Height), GraphicsUnit.Pixel);
							imgG.Dispose();
						}
					}
				}
				else
				{
					useVisualStyles = false;
				}
            }
			else
			{
                // The native path uses the same OS and style conditions as for the buttons, with a
                // "Tab" theme cached in tabTheme.
                if (Environment.OSVersion.Version >= new Version(5, 1, 2600, 0) && Environment.OSVersion.Platform == PlatformID.Win32NT && visualStyles != FarPoint.Win.Spread.VisualStyles.Off)
                {
                    IntPtr htheme = IntPtr.Zero;

					if (tabTheme == null)
					{
						tabTheme = new VisualStyleTheme("Tab");
					}
                    useVisualStyles = tabTheme.IsThemeActive;

					if (useVisualStyles)
					{
						if (useVisualStyles)
						{
							htheme = tabTheme.hTheme;
							if (htheme.Equals(IntPtr.Zero))
							{
								useVisualStyles = false;
							}
						}
					}

					if (useVisualStyles)
					{
						VisualStyle.RECT rec1 = new VisualStyle.RECT();
						VisualStyle.RECT rec2 = new VisualStyle.RECT();

						int multiDPIX = (int)(g.DpiX / 96);
						int multiDPIY = (int)(g.DpiY / 96);

						// For top placement the RECTs use the tab's own coordinates on g. For
						// bottom placement they start at 0,0 because drawing goes into the bitmap.
						if (fold)
						{
							rec1.left = left;
							rec1.top = top;
							rec1.bottom = top + height;
							rec1.right = left + width;
							rec2.left = left;
							rec2.top = top;
							rec2.bottom = top + height;
							rec2.right = left + width;
						}
						else
						{
							rec1.left = 0;
							rec1.top = 0;
							rec1.bottom = height;
							rec1.right = width;
							rec2.left = 0;
							rec2.top = 0;
							rec2.bottom = Convert.ToInt32(g.ClipBounds.Bottom);
							rec2.right = Convert.ToInt32(g.ClipBounds.Right);
						}

						rec1.left = rec1.left * multiDPIX;
						rec1.top = rec1.top * multiDPIY;
						rec1.bottom = rec1.bottom * multiDPIY;
						rec1.right = rec1.right * multiDPIX;
						rec2.left = rec2.left * multiDPIX;
						rec2.top = rec2.top * multiDPIY;
						rec2.bottom = rec2.bottom * multiDPIY;
						rec2.right = rec2.right * multiDPIX;

						System.Drawing.Rectangle tabButtonRec = new System.Drawing.Rectangle(left, top, width, height);
						if (fold)
						{
							IntPtr zero = g.GetHdc();
							// Part 1, state 1 is drawn straight onto the device context of g.
							VisualStyle.DrawThemeBackground(htheme, zero, 1, 1, ref rec1, ref rec2);
							g.ReleaseHdc(zero);
						}
						else
						{
							Bitmap img = new Bitmap(width, height);
							using (Graphics imgG = Graphics.FromImage(img))
							{
								IntPtr zero = imgG.GetHdc();
								VisualStyle.DrawThemeBackground(htheme, zero, 1, 1, ref rec1, ref rec2);
								imgG.ReleaseHdc(zero);
								img.RotateFlip(RotateFlipType.Rotate180FlipX);
								g.DrawImage(img, tabButtonRec, new Rectangle(0, 0, tabButtonRec.Width, tabButtonRec.Height), GraphicsUnit.Pixel);
								imgG.Dispose();
							}
						}
					}
				}
			}

			Brush backBrush;
			Brush foreBrush;
			if (containerEnabled & useTabColors)
			{
				backBrush = new SolidBrush(drawColor);
				foreBrush = new SolidBrush(tabButtonDrawColor);
			}
			else
			{
				backBrush = new SolidBrush(tabButtonBackColor);
				foreBrush = new SolidBrush(tabButtonForeColor);
			}

			if (!useVisualStyles)
			{

				// The classic tab is the filled polygon with edges drawn over it: a light first
				// slant, a long edge that is light when fold and dark otherwise, and a dark second
				// slant.
				g.FillPolygon(backBrush, points);

				g.DrawLine(SystemPens.ControlLightLight, points[0].X, points[0].Y, points[1].X, points[1].Y);
				g.DrawLine(fold ? SystemPens.ControlLightLight : SystemPens.ControlDark, points[1].X, points[1].Y, points[2].X, points[2].Y);
				g.DrawLine(SystemPens.ControlDark, points[2].X, points[2].Y, points[3].X, points[3].Y);
			}


			// The label is centered and kept on one line, ending in an ellipsis when it does not
			// fit.
			StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
			format.Alignment = StringAlignment.Center;
			format.Trimming = StringTrimming.EllipsisCharacter;
			// The text starts after the left slant and is narrower by 2*path-1. Its top is
			// centered by font height: height 18 and font height 13 give top + 9 - 6 = top + 3. If
			// the rectangle has no area, the text is skipped.
			RectangleF rect = new RectangleF(left + path, (float)(top + (height / 2 - ((tabButtonFont == null) ? (this.spreadControl.Font.Height / 2) : (tabButtonFont.Height / 2)))), (float)(width - (2 * path - 1)), (float)height);
			if (rect.Width > 0 && rect.Height > 0)
			{
				g.DrawString(text, (tabButtonFont == null) ? this.spreadControl.Font : tabButtonFont, foreBrush, rect, format);
			}
			format.Dispose();

			
			backBrush.Dispose();
			foreBrush.Dispose();

			if (!useVisualStyles)
			{

				// In classic mode, the base edge between the two outer points is drawn last, over
				// the text area.
				g.DrawLine(SystemPens.ControlDark, points[0].X, points[0].Y, points[3].X, points[3].Y);
			}
			// This restores the Graphics state saved near the start of the method.
			g.Restore(gs);
		}
	}
}
