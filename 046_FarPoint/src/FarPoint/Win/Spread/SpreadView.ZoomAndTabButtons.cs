/*
 * Copies settings from a parent view, holds the zoom factor, invalidates layout and tab-strip
 * areas, and paints the tab-strip scroll buttons and a tab item. Zoom reads and writes go to the
 * sheet from GetSheetView when IsSheetViewMissing is true, and otherwise to lastZoomFactor, whose
 * change triggers ResetAllLayouts. ScaleDimensionX multiplies the zoom by the control's
 * BaseZoomFactor only when SpreadScaleMode is None, so a zoom of 1.5 with base 1.25 gives 1.875;
 * OwnerScaleDimension and ControlScaleDimension report the base factor or 1.0. The two painters
 * try a VisualStyleRenderer element first, then a raw theme handle drawn through
 * VisualStyle.DrawThemeBackground, and otherwise draw lines and pixel columns by hand.
 */
namespace FarPoint.Win.Spread
{
	using FarPoint.Win;

	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Runtime.Serialization;
	using System.Text;
	using System.Windows.Forms;
	using System.Windows.Forms.VisualStyles;

	public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
	{
		/// <summary>
		/// Makes this view start out matching Parent while resetting view-local state: the active
		/// sheet and left tab go to 0, and the scroll-bar and tab-strip policies are set to
		/// AsNeeded instead of being copied. The horizontal scroll bar is taken from parentView2,
		/// not from Parent.
		/// </summary>
		private void ApplyParentSettings()
		{
			ShowCellErrors = Parent.ShowCellErrors;
			ShowOutline = Parent.ShowOutline;
			ShowRowErrors = Parent.ShowRowErrors;
			ActiveSheetIndex = 0;
			AllowCellOverflow = Parent.AllowCellOverflow;
			AllowDragDrop = Parent.AllowDragDrop;
			AllowDragFill = Parent.AllowDragFill;
			EnableDragFillMenu = Parent.EnableDragFillMenu;
			AllowEditOverflow = Parent.AllowEditOverflow;
			AutoAdvance = Parent.AutoAdvance;
			AutoFitColumnOptions = Parent.AutoFitColumnOptions;
			AutoFitRowOptions = Parent.AutoFitRowOptions;
			RangeDragFillMode = Parent.RangeDragFillMode;
			DragFillDataOnly = Parent.DragFillDataOnly;
			this.dragFillKind = Parent.dragFillKind;
			SpreadScaleMode = Parent.SpreadScaleMode;
			AllowUserFormulas = Parent.AllowUserFormulas;
			AutoClipboard = Parent.AutoClipboard;
			this.BorderCollapse = Parent.BorderCollapse;
			ButtonDrawMode = Parent.ButtonDrawMode;
			CellNoteIndicatorVisible = Parent.CellNoteIndicatorVisible;
			this.ClipboardOptions = Parent.ClipboardOptions;

			ColumnSplitBoxAlignment = Parent.ColumnSplitBoxAlignment;
			ColumnSplitBoxPolicy = Parent.ColumnSplitBoxPolicy;
			EditModePermanent = Parent.EditModePermanent;
			EditModeReplace = Parent.EditModeReplace;
			// This policy and the vertical scroll-bar and tab-strip policies further down are
			// fixed values, so a parent set to another policy does not pass it on.
			HorizontalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
			LeftTab = 0;
			MoveActiveOnFocus = Parent.MoveActiveOnFocus;
			OperationModeInternal = Parent.OperationModeInternal;
			RetainSelectionBlock = Parent.RetainSelectionBlock;
			RowSplitBoxAlignment = Parent.RowSplitBoxAlignment;
			RowSplitBoxPolicy = Parent.RowSplitBoxPolicy;
			this.ScrollBarTrackPolicy = Parent.ScrollBarTrackPolicy;
			this.ScrollTipPolicy = Parent.ScrollTipPolicy;
			SelectionBlockOptions = Parent.SelectionBlockOptions;
			SelectionRenderer = Parent.SelectionRenderer;
			this.TabStripPlacement = Parent.TabStripPlacement;
			TabStripInsertTab = Parent.TabStripInsertTab;
			InterfaceRenderer = Parent.InterfaceRenderer;
			HorizontalScrollBar = parentView2.HorizontalScrollBar;
			VerticalScrollBar = Parent.VerticalScrollBar;
			ClipboardPasteToFill = Parent.ClipboardPasteToFill;
			this.TabStripPolicy = FarPoint.Win.Spread.TabStripPolicy.AsNeeded;
			TabStripRatio = Parent.TabStripRatio;
			VerticalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
			ZoomFactor = Parent.ZoomFactor;
			this.VisualStyles = Parent.VisualStyles;
			this.TextTipPolicy = Parent.TextTipPolicy;
			TextTipDelay = Parent.TextTipDelay;
			// Only the font and the two colors of the text-tip appearance carry over, each
			// assigned onto this view's own tipAppearance object rather than replacing it.
			this.tipAppearance.Font = Parent.TextTipAppearance.Font;
			this.tipAppearance.BackColor = Parent.TextTipAppearance.BackColor;
			this.tipAppearance.ForeColor = Parent.TextTipAppearance.ForeColor;
			spreadCursor = Parent.spreadCursor;
			horizontalSplitCursor = Parent.horizontalSplitCursor;
			ResizeCursor = Parent.ResizeCursor;
			rowOutResizeCursor = Parent.rowOutResizeCursor;
			EnhancedResizeCursor = Parent.EnhancedResizeCursor;
			lockedCellCursor = Parent.lockedCellCursor;
			colHeaderCursor = Parent.colHeaderCursor;
			colFooterCursor = Parent.colFooterCursor;
			defaultCursor3 = Parent.defaultCursor3;
			defaultCursor2 = Parent.defaultCursor2;
			rowHeaderCursor = Parent.rowHeaderCursor;
			dragOverrideCursor = Parent.dragOverrideCursor;
			cornerCursor = Parent.cornerCursor;
			defaultCursor = Parent.defaultCursor;
			NormalCursor = Parent.NormalCursor;
			FillCursor = Parent.FillCursor;
			this.rowhSplitBarCursor = Parent.rowhSplitBarCursor;
			rowSplitBarCursor = Parent.rowSplitBarCursor;
			this.columnSplitBarCursor = Parent.columnSplitBarCursor;
			rowSplitBoxCursor = Parent.rowSplitBoxCursor;
			columnSplitBoxCursor = Parent.columnSplitBoxCursor;
			tabSplitBoxCursor = Parent.tabSplitBoxCursor;
			AutoImeMode = Parent.AutoImeMode;
			rangeGroupCursor = Parent.rangeGroupCursor;


			// The current skin is detached from this view before it is replaced. It is then
			// replaced by the result of CloneWithRenderers(true) on the parent's skin, or by null
			// when the parent has no skin.
			if (Skin != null)
				Skin.RemoveView(this);

			if (Parent.Skin != null)
				Skin = Parent.Skin.CloneWithRenderers(true) as SpreadSkin;
			else
				Skin = null;
			titleBarCursor = Parent.titleBarCursor;

			DefaultCellCursor = Parent.DefaultCellCursor;
			fillRenderer.SetParameters();
			bitmapsByScale = Parent.bitmapsByScale;

			AllowCellContentFloat = Parent.AllowCellContentFloat;
			CellSpanSelectionPolicy = Parent.CellSpanSelectionPolicy;
		}

		/// <summary>
		/// When an InterfaceRenderer is set it paints the scroll box and nothing else is drawn;
		/// otherwise the area is filled with the system Control color.
		/// </summary>
		private void DrawScrollBoxBackground(Graphics g, int x, int y, int width, int height)
		{
			if (InterfaceRenderer != null)
			{
				InterfaceRenderer.PaintScrollBox(g, x, y, width, height);
				return;
			}

			g.FillRectangle(SystemBrushes.Control, x, y, width, height);

		}

		#region zooming

		#region ZoomFactor - The current zoom factor applied to this SpreadView.

		/// <summary>
		/// The current zoom factor applied to this SpreadView.
		/// </summary>
		/// 
		[System.ComponentModel.DefaultValue(1f)]
		internal float ZoomFactor
		{
			get
			{
				// When IsSheetViewMissing is true the value comes from the sheet returned by
				// GetSheetView, or is 1.0 if there is none; otherwise the view's own
				// lastZoomFactor is returned.
				if (IsSheetViewMissing())
				{
					SheetView sheet = GetSheetView();
					return (sheet == null) ? 1.0f : sheet.ZoomFactor;
				}
				return lastZoomFactor;
			}

			set
			{
				// Mirrors the getter: the value goes to the sheet (dropped when GetSheetView
				// returns null) or to lastZoomFactor. Only a changed value resets the layouts, so
				// assigning the same zoom twice does no relayout.
				if (IsSheetViewMissing())
				{
					SheetView sheet = GetSheetView();
					if (sheet != null)
						sheet.ZoomFactor = value;
				}
				else if (lastZoomFactor != value)
				{
					lastZoomFactor = value;
					ResetAllLayouts(false);
				}
			}
		}
		#endregion

		#region ScaleDimensionX - The x scale dimension.

		/// <summary>
		/// The x scale dimension. 
		/// </summary>
		internal float ScaleDimensionX { get { return (spreadControl != null && spreadControl.SpreadScaleMode == ScaleMode.None) ? ZoomFactor * spreadControl.BaseZoomFactor : ZoomFactor; } }
		#endregion

		#region OwnerScaleDimension - The scale dimensions of the parent spreadview.

		/// <summary>
		/// The scale dimensions of the parent spreadview.
		/// </summary>
		internal float OwnerScaleDimension { get { return (spreadControl != null && spreadControl.SpreadScaleMode == ScaleMode.None) ? spreadControl.BaseZoomFactor : 1.0f; } }
		#endregion

		#region ControlScaleDimension - The scale dimensions of the spreadview.

		/// <summary>
		/// The scale dimensions of the spreadview.
		/// </summary>
		private float ControlScaleDimension { get { return (spreadControl == null) ? 1.0f : spreadControl.BaseZoomFactor; } }
		#endregion


		#endregion

		/// <summary>Resets the cached state and calls <see cref="InvalidateAndEnsureTabVisible"/>.</summary>
		internal void InvalidateSheetLayout()
		{
			// Does nothing while layout is suspended or the view is being disposed; otherwise it
			// drops the cached activeWindowless reference before invalidating.
			if (LayoutSuspended || isDisposing)
				return;

			activeWindowless = null;
			InvalidateAndEnsureTabVisible();
		}

		/// <summary>Invalidates the bounds of this spreadview.</summary>
		internal void InvalidateAndEnsureTabVisible()
		{
			if (LayoutSuspended || isDisposing)
				return;

			// Work happens only when a control exists and is visible and a viewport layout exists;
			// in every other case leftTab keeps its value.
			if ((spreadControl != null) && spreadControl.Visible)
			{
				GridLayout2 work = viewportLayout;

				// invalidate the spread layout rectangles
				if (work != null)
				{
					// Only the body rectangle of the viewport layout is queued for repaint here.
					spreadControl.Invalidate(new Rectangle(work.BodyX, work.BodyY, work.BodyWidth, work.BodyHeight));

					int count = Sheets.Count;

					// leftTab is the first tab index in the strip. When IsSheetShown rejects that
					// sheet, the search moves forward to the next shown sheet, then backward if
					// none follows. Example: four sheets, with sheets 2 and 3 hidden and leftTab
					// at 2, make the forward pass fail and the backward pass stop at 1. With no
					// shown sheet, or with leftTab at or past Sheets.Count, the value stays as it
					// is.
					if (leftTab < count)
					{
						// make sure the left tab is visible
						if (!IsSheetShown(Sheets[leftTab]))
						{
							bool found = false;
							for (int i = leftTab; i < count; i++)
							{
								if (IsSheetShown(Sheets[i]))
								{
									leftTab = i;
									found = true;
									break;
								}
							}
							if (!found)
								for (int i = leftTab - 1; i >= 0; i--)
									if (IsSheetShown(Sheets[i]))
									{
										leftTab = i;
										break;
									}
						}
					}
				}
			}
		}



		/// <summary>
		/// Repaints only the hit area that the drawing layer reports for the given button; a button
		/// without a hit area causes no invalidation.
		/// </summary>
		private void InvalidateTabButton(TabStripButton noSheetTabButton)
		{
			if (LayoutSuspended || isDisposing)
				return;

			if (spreadControl == null)
				return;

			TabButtonHitArea invRect = GetDrawingLayer().FindButtonRingOfTheSameButton(noSheetTabButton);
			if (invRect != null)
				spreadControl.Invalidate(new Rectangle(invRect.RectX, invRect.RectY, invRect.RectWidth, invRect.RectHeight));
		}

		/// <summary>
		/// Draws one tab-strip scroll button (Home, Previous, Next or End) in its pressed, hot,
		/// disabled or normal state. rtl holds the result of IsLeftToRight and decides which
		/// buttons get which shape.
		/// </summary>
		private void PaintTabButtonArrow(Graphics g, int x, int y, int width, int height,
			TabStripButton buttonLoc)
		{
			bool rtl = IsLeftToRight();

			// A button counts as pressed only while a press is in progress and still armed, and
			// only for the button that was pressed. When pressed, both outline pens become the
			// Control color, which flattens the bevel.
			bool isPressedButton = buttonPressed && buttonArmed &&
				buttonLoc == pressedButton;

			// Button's outline
			Pen pen1 = isPressedButton ? SystemPens.Control : SystemPens.ControlLightLight;
			Pen pen2 = isPressedButton ? SystemPens.Control : SystemPens.ControlDark;

			// Compute arrow size.
			int arrowSize = Math.Min((width - 2) / 3, (height - 2) / 3);

			// arrowSize above is a third of the smaller inner side: a 16 by 14 button gives
			// min(14/3, 12/3) = 4, and a button narrower than 5 pixels gives 0, which draws no
			// arrow columns. Without a control the button is treated as enabled.
			bool btnEnabled = (spreadControl != null) ? spreadControl.Enabled : true;
			Color tempForeColor = Color.Black;

			SheetView sheet = GetSheetView();

			// check visual style
			VisualStyles actualVisualStyles = defaultVisualStyles;
			// A sheet's own VisualStyles overrides defaultVisualStyles unless the sheet's value is
			// Auto.
			if (sheet != null && (sheet.VisualStyles != VisualStyles.Auto))
				actualVisualStyles = sheet.VisualStyles;

			// Nothing is painted when the rectangle has no area.
			if (width > 0 && height > 0)
			{
				bool useVisualStyle = false;
				bool isHot = false;
				Rectangle buttonRect = new Rectangle(x, y, width, height);
				// The button is hot when the tab-strip hit test at the current mouse position,
				// converted to client coordinates, lands on this same button.
				Point p = spreadControl.PointToClient(Control.MousePosition);
				var tabHitter = GetDrawingLayer();
				if (tabHitter != null)
				{
					var hitVal = tabHitter.FindButtonRing(p.X, p.Y);
					if (hitVal != null)
						isHot = hitVal.FarPointButton == buttonLoc;
				}
				IntPtr ptrDevContext;
				bool isScreen;
				// The device context is queried for one capability and released at once. Only a
				// result of 1 marks the surface as a screen, and only then is UseVisualStyles
				// asked whether the renderer path applies.
				ptrDevContext = g.GetHdc();
				isScreen = (VisualStyle.GetDeviceCaps(ptrDevContext, 2) == 1);
				g.ReleaseHdc(ptrDevContext);
				// use current visual style
				if (isScreen)
					useVisualStyle = VisualStyle.UseVisualStyles(Application.VisualStyleState, actualVisualStyles);
				if (useVisualStyle & isScreen)
				{
					VisualStyleElement currentVisualStyle;
					// When rtl is true, Home and Previous take the left scroll-bar arrow elements;
					// otherwise End and Next do, and the remaining buttons take the right ones.
					// The state is checked in the order disabled, pressed, hot, normal. On OS
					// major version 6 or later, the normal state uses the cached
					// scrollArrowElement or scrollArrowElementLarge field.
					if (rtl ? buttonLoc == TabStripButton.Home || buttonLoc == TabStripButton.Previous :
						buttonLoc == TabStripButton.End || buttonLoc == TabStripButton.Next)
					{
						if (btnEnabled)
							if (isPressedButton)
								currentVisualStyle = VisualStyleElement.ScrollBar.ArrowButton.LeftPressed;
							else
								if (isHot)
								currentVisualStyle = VisualStyleElement.ScrollBar.ArrowButton.LeftHot;
							else
								currentVisualStyle = (Environment.OSVersion.Version.Major >= 6) ? scrollArrowElement :
									VisualStyleElement.ScrollBar.ArrowButton.LeftNormal;
						else
							currentVisualStyle = VisualStyleElement.ScrollBar.ArrowButton.LeftDisabled;
					}
					else
					{
						if (btnEnabled)
							if (isPressedButton)
								currentVisualStyle = VisualStyleElement.ScrollBar.ArrowButton.RightPressed;
							else
								if (isHot)
								currentVisualStyle = VisualStyleElement.ScrollBar.ArrowButton.RightHot;
							else
								currentVisualStyle = (Environment.OSVersion.Version.Major >= 6) ? scrollArrowElementLarge :
									VisualStyleElement.ScrollBar.ArrowButton.RightNormal;
						else
							currentVisualStyle = VisualStyleElement.ScrollBar.ArrowButton.RightDisabled;
					}

					// If the current theme does not define the element, useVisualStyle is cleared,
					// which sends drawing to the hand-drawn path further down.
					if (VisualStyleRenderer.IsElementDefined(currentVisualStyle))
					{
						FpVisualStyleRenderer renderer = new FpVisualStyleRenderer(currentVisualStyle);
						renderer.DrawBackground(g, buttonRect);
					}
					else
						useVisualStyle = false;
					// The color picked from the scheme name is later used for the bar beside the
					// themed Home and End arrows. Any scheme other than the two named ones gets
					// black.
					switch (VisualStyleInformation.ColorScheme)
					{
						case "NormalColor":
							tempForeColor = Color.FromArgb(77, 97, 133);
							break;
						case "HomeStead":
							tempForeColor = Color.White;
							break;
						default:
							tempForeColor = Color.Black;
							break;

					}
				}
				else
				{
					// This branch also runs for non-screen surfaces. It tries a raw theme handle
					// when the OS is Win32NT at or above the version constant and visual styles
					// are not Off. The "Scrollbar" theme object is created once and kept in
					// tabButtonTheme.
					PlatformID platformid = Environment.OSVersion.Platform;
					Version currentVer = Environment.OSVersion.Version;
					Version stopVer = new Version("5.1.2600.0");
					if (currentVer >= stopVer && platformid == PlatformID.Win32NT && actualVisualStyles != VisualStyles.Off)
					{
						IntPtr hTheme = IntPtr.Zero;
						IntPtr hwnd = new IntPtr(0);

						if (tabButtonTheme == null)
						{
							tabButtonTheme = new VisualStyleTheme("Scrollbar");

						}
						// An inactive theme, or a handle equal to IntPtr.Zero, turns theming off
						// for this paint.
						useVisualStyle = tabButtonTheme.IsThemeActive;
						if (useVisualStyle)
						{
							if (useVisualStyle)
							{
								hTheme = tabButtonTheme.hTheme;
								if (hTheme.Equals(IntPtr.Zero))
								{
									useVisualStyle = false;
								}
							}
						}
						if (useVisualStyle)
						{
							VisualStyle.RECT rectangle;
							VisualStyle.RECT exposedRectangle;
							// The DPI factor is truncated to an integer: 96, 120 and 144 DPI all
							// give 1 and 192 gives 2, so coordinates are scaled only at whole
							// multiples.
							int dpiI = (int)(g.DpiX / 96);
							int dpiJ = (int)(g.DpiY / 96);
							rectangle.left = x;
							rectangle.top = y;
							rectangle.bottom = y + height;
							rectangle.right = x + width;
							exposedRectangle.left = x;
							exposedRectangle.top = y;
							// The exposed rectangle runs from the button's top-left corner to the
							// bottom-right of the current clip bounds.
							exposedRectangle.bottom = Convert.ToInt32(g.ClipBounds.Bottom);
							exposedRectangle.right = Convert.ToInt32(g.ClipBounds.Right);
							IntPtr devContext = g.GetHdc();
							rectangle.left *= dpiI;
							rectangle.top *= dpiJ;
							rectangle.bottom *= dpiJ;
							rectangle.right *= dpiI;
							exposedRectangle.left *= dpiI;
							exposedRectangle.top *= dpiJ;
							exposedRectangle.bottom *= dpiJ;
							exposedRectangle.right *= dpiI;
							// The same side rule as the renderer path picks between two groups of
							// theme state numbers, each checked in the order disabled, pressed,
							// hot, normal. RowSelectorImageDisabled and SortUnsortedImageDisabled
							// supply two of those numbers.
							if (rtl ? buttonLoc == TabStripButton.Home || buttonLoc == TabStripButton.Previous :
								buttonLoc == TabStripButton.End || buttonLoc == TabStripButton.Next)
							{
								VisualStyle.DrawThemeBackground(hTheme, devContext, 1,
								!btnEnabled ? 12 : isPressedButton ? 11 : isHot ? 10 : 9, ref rectangle, ref exposedRectangle);
							}
							else
							{
								VisualStyle.DrawThemeBackground(hTheme, devContext, 1,
								!btnEnabled ? 16 : isPressedButton ? RowSelectorImageDisabled : isHot ? 14 : SortUnsortedImageDisabled, ref rectangle, ref exposedRectangle);
							}

							g.ReleaseHdc(devContext);
							// The glyph color follows the color name that GetCurrentThemeName
							// writes into 1000-character buffers. A name matching none of the
							// three keeps tempForeColor at its initial black.
							StringBuilder themeName = new StringBuilder(1000);
							StringBuilder colorName = new StringBuilder(1000);
							StringBuilder sizeName = new StringBuilder(1000);
							VisualStyle.GetCurrentThemeName(themeName, 1000, colorName, 1000, sizeName, 1000);
							if (String.Compare(colorName.ToString(), "NormalColor") == 0)
							{
								tempForeColor = Color.FromArgb(77, 97, 133);
							}
							else if (String.Compare(colorName.ToString(), "HomeStead") == 0)
							{
								tempForeColor = Color.White;
							}
							else if (String.Compare(colorName.ToString(), "Metallic") == 0)
							{
								tempForeColor = Color.Black;
							}

						}

					}
				}


				// Hand-drawn fallback, used when neither theme path drew: a bevelled outline, a
				// Control fill and a glyph built from one-pixel-wide columns.
				if (!useVisualStyle)
				{
					// Compute the arrow's position.
					int arX = x + (width - arrowSize) / 2 + (isPressedButton ? 1 : 0);
					// Example: x 0, y 0, width 16, height 14 and arrowSize 4 put arX at 6 and arY
					// at 6. A pressed button shifts both by one pixel, so the glyph moves down and
					// right.
					int arY = y + (height - 1) / 2 + (isPressedButton ? 1 : 0);


					// The top and left edges use pen1 and the bottom and right edges use pen2.
					g.DrawLine(pen1, x, y, x + width - 1, y);
					g.DrawLine(pen1, x, y, x, y + height - 1);
					g.DrawLine(pen2, x, y + height - 1, x + width - 1, y + height - 1);
					g.DrawLine(pen2, x + width - 1, y, x + width - 1, y + height - 1);

					// Fill button's rectangle (except the outline).
					if (width > 2 && height > 2)
					{
						// The fill and glyph need at least one pixel inside the outline, so
						// buttons 2 pixels or smaller in either direction show only the outline.
						g.FillRectangle(SystemBrushes.Control, x + 1, y + 1, width - 2, height - 2);

						// Set arrow's color, depending on button's state.
						Brush foreBrush = SystemBrushes.ControlText;
						Brush shadowBrush = SystemBrushes.ControlLightLight;
						Brush shadBrush = SystemBrushes.ControlDark;

						// Draw button's current content (Home, Previous, Next or End button).
						if (rtl ? buttonLoc == TabStripButton.Home : buttonLoc == TabStripButton.End)
						{
							// Right arrow with a bar.
							if (btnEnabled)
							{
								for (int i = 0; i < arrowSize; i++)
								{
									// Column i is 2i+1 pixels tall and centered on arY. With
									// arrowSize 4 the columns at arX through arX+3 are 1, 3, 5 and
									// 7 pixels tall, so the one-pixel point sits at arX.
									g.FillRectangle(foreBrush, arX + i, arY - i, 1, 2 * i + 1);
								}

								// Bar beside the arrow.
								g.FillRectangle(foreBrush, arX - 2, arY - arrowSize + 1, 1, 2 * arrowSize - 1);
							}
							else
							{
								// A disabled glyph is drawn twice: first a light copy offset one
								// pixel right and down, then the dark copy on top, which gives an
								// etched look.
								for (int i = 0; i < arrowSize; i++)
								{
									g.FillRectangle(shadowBrush, arX + i + 1, arY - i + 1, 1, 2 * i + 1);
								}

								// Bar beside the arrow.
								g.FillRectangle(shadowBrush, arX - 1, arY - arrowSize + 2, 1, 2 * arrowSize - 1);

								for (int i = 0; i < arrowSize; i++)
								{
									g.FillRectangle(shadBrush, arX + i, arY - i, 1, 2 * i + 1);
								}

								// Bar beside the arrow.
								g.FillRectangle(shadBrush, arX - 2, arY - arrowSize + 1, 1, 2 * arrowSize - 1);
							}
						}
						else if (rtl ? buttonLoc == TabStripButton.Previous : buttonLoc == TabStripButton.Next)
						{
							// Right arrow.
							if (btnEnabled)
							{
								for (int i = 0; i < arrowSize; i++)
								{
									g.FillRectangle(foreBrush, arX + i, arY - i, 1, 2 * i + 1);
								}
							}
							else
							{
								for (int i = 0; i < arrowSize; i++)
								{
									g.FillRectangle(shadowBrush, arX + i + 1, arY - i + 1, 1, 2 * i + 1);
								}

								for (int i = 0; i < arrowSize; i++)
								{
									g.FillRectangle(shadBrush, arX + i, arY - i, 1, 2 * i + 1);
								}
							}
						}
						else if (rtl ? buttonLoc == TabStripButton.Next : buttonLoc == TabStripButton.Previous)
						{
							// Left arrow.
							if (btnEnabled)
							{
								for (int i = 0; i < arrowSize; i++)
								{
									// Same columns in reverse order: the tallest column sits at
									// arX and the one-pixel point at arX+arrowSize-1.
									g.FillRectangle(foreBrush, arX + arrowSize - 1 - i, arY - i, 1, 2 * i + 1);
								}
							}
							else
							{
								for (int i = 0; i < arrowSize; i++)
								{
									g.FillRectangle(shadowBrush, arX + arrowSize - i, arY - i + 1, 1, 2 * i + 1);
								}

								for (int i = 0; i < arrowSize; i++)
								{
									g.FillRectangle(shadBrush, arX + arrowSize - 1 - i, arY - i, 1, 2 * i + 1);
								}

							}
						}
						else if (rtl ? buttonLoc == TabStripButton.End : buttonLoc == TabStripButton.Home)
						{
							// Left arrow with a bar.
							if (btnEnabled)
							{
								for (int i = 0; i < arrowSize; i++)
								{
									g.FillRectangle(foreBrush, arX + arrowSize - 1 - i, arY - i, 1, 2 * i + 1);
								}

								// Bar beside the arrow.
								g.FillRectangle(foreBrush, arX + arrowSize + 1, arY - arrowSize + 1, 1, 2 * arrowSize - 1);
							}
							else
							{
								for (int i = 0; i < arrowSize; i++)
								{
									g.FillRectangle(shadowBrush, arX + arrowSize - i, arY - i + 1, 1, 2 * i + 1);
								}

								// Bar beside the arrow.
								g.FillRectangle(shadowBrush, arX + arrowSize + 2, arY - arrowSize + 2, 1, 2 * arrowSize - 1);

								for (int i = 0; i < arrowSize; i++)
								{
									g.FillRectangle(shadBrush, arX + arrowSize - 1 - i, arY - i, 1, 2 * i + 1);
								}
								// Bar beside the arrow.
								g.FillRectangle(shadBrush, arX + arrowSize + 1, arY - arrowSize + 1, 1, 2 * arrowSize - 1);
							}
						}
					}
				}
				else
				{
					// The themed background already holds the arrow, so this branch only adds a
					// bar for the two barred buttons. It uses the same centering as the fallback
					// but without the pressed offset.
					int arX = x + (width - arrowSize) / 2 ;
					int arY = y + (height - 1) / 2 ;
					// These brushes are created for this paint and disposed at the end of the
					// branch. The disabled strokes use alpha-100 versions of ControlDark and
					// ControlLightLight.
					Brush foreBrush = new SolidBrush(tempForeColor);
					Brush shadowBrush = new SolidBrush(Color.FromArgb(100, SystemColors.ControlDark.R, SystemColors.ControlDark.G, SystemColors.ControlDark.B));
					Brush shadBrush = new SolidBrush(Color.FromArgb(100, SystemColors.ControlLightLight.R, SystemColors.ControlLightLight.G, SystemColors.ControlLightLight.B));
					if (rtl ? buttonLoc == TabStripButton.Home : buttonLoc == TabStripButton.End)
					{
						if (btnEnabled)
						{
							g.FillRectangle(foreBrush, arX - 4, arY - arrowSize + 1, 1, 2 * arrowSize - 1);
						}
						else
						{
							g.FillRectangle(shadBrush, arX - 2, arY - arrowSize + 2, 1, 2 * arrowSize - 1);
							g.FillRectangle(shadowBrush, arX - 3, arY - arrowSize + 1, 1, 2 * arrowSize - 1);
						}
					}
					else if (rtl ? buttonLoc == TabStripButton.End : buttonLoc == TabStripButton.Home)
					{
						if (btnEnabled)
						{
							g.FillRectangle(foreBrush, arX + arrowSize + 2, arY - arrowSize + 1, 1, 2 * arrowSize - 1);
						}
						else
						{
							g.FillRectangle(shadBrush, arX + arrowSize + 2, arY - arrowSize + 2, 1, 2 * arrowSize - 1);
							// Bar beside the arrow.
							g.FillRectangle(shadowBrush, arX + arrowSize + 1, arY - arrowSize + 1, 1, 2 * arrowSize - 1);
						}

					}
					foreBrush.Dispose();
					shadBrush.Dispose();
					shadowBrush.Dispose();
				}
			}
		}

		/// <summary>
		/// Paints one tab labelled with the fixed text "New*", after giving RaisePaintTabStripTab
		/// the chance to take over. It uses the renderer element, then a raw "Tab" theme handle, or
		/// a hand-drawn trapezoid.
		/// </summary>
		private void PaintTabItem(Graphics g, int x, int y, int width, int height,
			bool selected, bool pressed)
		{
			bool Enabled = Owner.Enabled;
			bool isTop = (tabPlacement == FarPoint.Win.Spread.TabStripPlacement.Top);
			bool boldFont;
			// Tab index 0 is passed to every TabStrip font and color lookup in this method.
			Font tabFont = Owner.TabStrip.GetTabFont((int)0, selected, pressed, out boldFont);

			Color btnColor1 = Enabled ? SystemColors.Window : SystemColors.Control;
			Color btnColor2 = Enabled ? SystemColors.WindowText : SystemColors.ControlDark;
			Font font1 = Owner.TabStrip.ResolveTabFont((int)0, selected, pressed, out boldFont);
			Color color1 = Owner.TabStrip.ResolveTabBackColor((int)0, selected, pressed);
			Color color2 = Owner.TabStrip.ResolveTabForeColor((int)0, true, selected, pressed);

			// The graphics state saved here is restored as the final step.
			GraphicsState state = g.Save();

			string tab = "New*";

			bool isPressedButton = false;

			// Example: height 20 becomes 18 and angleWidth 9. With x 0, y 0 and width 80, the
			// top-placed polygon is (0,17), (8,0), (71,0), (79,17). Bottom placement swaps the
			// rows, so the long edge is at the top.
			height -= 2;
			// The angle's width will be half of the tab,
			//so it's easier to compute points.
			int angleWidth = height / 2;

			Point[] locs;

			if (isTop)
			{
				locs = new Point[]{new Point(x, y + height - 1),
								   new Point(x + angleWidth - 1, y),
								   new Point(x + width - angleWidth, y),
								   new Point(x + width - 1, y + height - 1)};
			}
			else
			{
				locs = new Point[]{new Point(x, y),
								   new Point(x + angleWidth - 1, y + height - 1),
								   new Point(x + width - angleWidth, y + height - 1),
								   new Point(x + width - 1, y)};
			}

			bool visualStyle = false;

			SheetView sheet = GetSheetView();

			// check visual style
			VisualStyles actualVisualStyles = defaultVisualStyles;
			if (sheet != null && (sheet.VisualStyles != VisualStyles.Auto))
				actualVisualStyles = sheet.VisualStyles;

			GraphicsPath mouseLoc = new GraphicsPath();
			mouseLoc.AddPolygon(locs);

			// When the handler reports that it painted the tab, the method returns before any
			// default drawing. It receives sheetViews.Count, the tab rectangle and the polygon
			// path.
			if (spreadControl.RaisePaintTabStripTab(this, g, sheetViews.Count, new Rectangle(x, y, width, height), mouseLoc))
				return;
			IntPtr ptrDevContext = g.GetHdc();
			bool isScreen = (VisualStyle.GetDeviceCaps(ptrDevContext, 2) == 1);
			g.ReleaseHdc(ptrDevContext);
			if (isScreen)
				visualStyle = VisualStyle.UseVisualStyles(Application.VisualStyleState, actualVisualStyles);
			// use current visual style
			if (visualStyle & isScreen)
			{
				Rectangle buttonRect = new Rectangle(x, y, width, height);
				Point p = spreadControl.PointToClient(Control.MousePosition);
				// Only the Normal tab-item element is used, whatever the selected and pressed
				// flags are.
				var currentVisualStyle = VisualStyleElement.Tab.TabItem.Normal;
				if (VisualStyleRenderer.IsElementDefined(currentVisualStyle))
				{
					FpVisualStyleRenderer renderer = new FpVisualStyleRenderer(currentVisualStyle);
					if (isTop)
					{
						renderer.DrawBackground(g, buttonRect);
					}
					else
					{
						// For bottom placement the element is drawn into an off-screen bitmap and
						// flipped vertically before being copied, so it matches the mirrored
						// bottom polygon.
						using (Bitmap bmp = new Bitmap(width, height))
						using (Graphics co = Graphics.FromImage(bmp))
						{
							renderer.DrawBackground(co, new Rectangle(0, 0, width, height));
							bmp.RotateFlip(RotateFlipType.RotateNoneFlipY);
							g.DrawImage(bmp, buttonRect, new Rectangle(0, 0, buttonRect.Width, buttonRect.Height), GraphicsUnit.Pixel);
							co.Dispose();
						}
					}
				}
				else
					visualStyle = false;
			}
			else
			{
				// As with the scroll buttons, this raw-handle branch also runs for non-screen
				// surfaces. The "Tab" theme object is created once and kept in tabTheme.
				PlatformID platformid = Environment.OSVersion.Platform;
				Version currentVer = Environment.OSVersion.Version;
				Version stopVer = new Version("5.1.2600.0");

				if (currentVer >= stopVer && platformid == PlatformID.Win32NT && actualVisualStyles != VisualStyles.Off)
				{
					IntPtr hTheme = IntPtr.Zero;
					IntPtr hwnd = new IntPtr(0);

					if (tabTheme == null)
					{
						tabTheme = new VisualStyleTheme("Tab");
					}
					visualStyle = tabTheme.IsThemeActive;
					if (visualStyle)
					{
						if (visualStyle)
						{
							hTheme = tabTheme.hTheme;
							if (hTheme.Equals(IntPtr.Zero))
							{
								visualStyle = false;
							}
						}
					}
					if (visualStyle)
					{
						VisualStyle.RECT rectangle;
						VisualStyle.RECT exposedRectangle;
						int dpiI = (int)(g.DpiX / 96);
						int dpiJ = (int)(g.DpiY / 96);
						if (isTop)
						{
							rectangle.left = x;
							rectangle.top = y;
							rectangle.bottom = y + height;
							rectangle.right = x + width;
							exposedRectangle.left = x;
							exposedRectangle.top = y;
							exposedRectangle.bottom = y + height;
							exposedRectangle.right = x + width;
						}
						else
						{
							// In the bottom case the coordinates are relative to the bitmap's
							// origin, because the theme draws into the bitmap rather than into g.
							rectangle.left = 0;
							rectangle.top = 0;
							rectangle.bottom = height;
							rectangle.right = width;
							exposedRectangle.left = 0;
							exposedRectangle.top = 0;
							exposedRectangle.bottom = Convert.ToInt32(g.ClipBounds.Bottom);
							exposedRectangle.right = Convert.ToInt32(g.ClipBounds.Right);
						}
						rectangle.left *= dpiI;
						rectangle.top *= dpiJ;
						rectangle.bottom *= dpiJ;
						rectangle.right *= dpiI;
						exposedRectangle.left *= dpiI;
						exposedRectangle.top *= dpiJ;
						exposedRectangle.bottom *= dpiJ;
						exposedRectangle.right *= dpiI;
						Rectangle buttonRect = new Rectangle(x, y, width, height);
						if (isTop)
						{
							IntPtr devContext = g.GetHdc();
							VisualStyle.DrawThemeBackground(hTheme, devContext, 1, 1, ref rectangle, ref exposedRectangle);
							g.ReleaseHdc(devContext);
						}
						else
						{
							using (Bitmap bmp = new Bitmap(width, height))
							using (Graphics co = Graphics.FromImage(bmp))
							{
								IntPtr devContext = co.GetHdc();
								VisualStyle.DrawThemeBackground(hTheme, devContext, 1, 1, ref rectangle, ref exposedRectangle);
								co.ReleaseHdc(devContext);
								bmp.RotateFlip(RotateFlipType.RotateNoneFlipY);
								g.DrawImage(bmp, buttonRect, new Rectangle(0, 0, buttonRect.Width, buttonRect.Height), GraphicsUnit.Pixel);
								co.Dispose();
							}
						}
					}
				}
			}
			// Draw tabs' content.
			Brush backBrush;
			Brush foreBrush;
			// isPressedButton is set to false above and never changed, so the brushes come from
			// Window and WindowText when enabled, or from Control and ControlDark when not.
			if (Enabled && isPressedButton)
			{
				// Highlighted tab.
				backBrush = new SolidBrush(color1);
				foreBrush = new SolidBrush(color2);
			}
			else
			{
				// Normal tab.
				backBrush = new SolidBrush(btnColor1);
				foreBrush = new SolidBrush(btnColor2);
			}
			// The filled polygon and its three edges are drawn only when no theme painted the
			// background. The left edge is always light, the right edge dark, and the middle edge
			// light only for top placement.
			if (!visualStyle)
			{
				// Fill polygon.
				g.FillPolygon(backBrush, locs);

				// Draw polygon's outline

				// First (left) line.
				g.DrawLine(SystemPens.ControlLightLight, locs[0].X, locs[0].Y, locs[1].X, locs[1].Y);

				// Second (top or bottom) line.
				g.DrawLine(isTop ? SystemPens.ControlLightLight : SystemPens.ControlDark,
						   locs[1].X, locs[1].Y, locs[2].X, locs[2].Y);

				// Third (right) line.
				g.DrawLine(SystemPens.ControlDark, locs[2].X, locs[2].Y, locs[3].X, locs[3].Y);
			}

			// Draw text.
			StringFormat tabFormat = new StringFormat(StringFormatFlags.NoWrap);
			tabFormat.Alignment = StringAlignment.Center;
			tabFormat.Trimming = StringTrimming.EllipsisCharacter;
			// The text box leaves out the slanted ends and is centered vertically by font height.
			// With x 0, width 80, angleWidth 9 and height 18, it spans 9 to 72 (width 63), and a
			// 13-pixel font puts its top at 9 - 6 = 3. Without a tab font, the control's font is
			// used.
			RectangleF textRect = new RectangleF(x + angleWidth,
												  y + (height / 2 - (tabFont == null ? spreadControl.Font.Height / 2 : tabFont.Height / 2)), width - (2 * angleWidth - 1), height);

			// The text is skipped when the box has no area; the ellipsis trimming above shortens
			// text that does not fit.
			if ((textRect.Width > 0) && (textRect.Height > 0))
				g.DrawString(tab, ((tabFont == null) ? spreadControl.Font : tabFont),
					foreBrush, textRect, tabFormat);

			tabFormat.Dispose();
			backBrush.Dispose();
			foreBrush.Dispose();
			// Draw the closing line.
			if (!visualStyle)
				g.DrawLine(SystemPens.ControlDark, locs[0].X, locs[0].Y, locs[3].X, locs[3].Y);
			// The closing line above joins the two bottom-row corners of the polygon and is drawn
			// after the text, only when no theme painted the background.
			g.Restore(state);
		}
	}
}
