/*
 * Paints a spreadsheet view's sheet tab strip in layers. The background goes first, then the
 * new-sheet tab while IsScrolling is set, then the inactive sheet tabs from last to first, the
 * active tab on top, the strip buttons, and finally a red drop marker while a tab is being
 * dragged. When an InterfaceRenderer is present, tabs go through it, and its ICustomizeColor and
 * ICustomizeActiveTabColor properties are overwritten per tab and put back afterwards. Otherwise
 * the built-in DrawTab, DrawSheetTab, DrawSheetTabEdge and DrawScrollButton helpers draw them.
 * Tabs are drawn under a horizontal shift of paintTickCount, which is undone before the buttons
 * are drawn.
 */
using System;
using System.Runtime.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Globalization;
using FarPoint.Win.Spread.Model;

#pragma warning disable CS1591
#pragma warning disable CS1572
#pragma warning disable CS1573

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, global::IFormulaContext
    {
		/// <summary>
		/// The layout from GetRowHeaderPane(true) supplies the strip rectangle, and its RightEdge
		/// and BottomEdge are passed as width and height throughout. The layout from
		/// GetColumnHeaderPane supplies the tab item bounds, the hit testing and the button bounds.
		/// </summary>
		private void PaintTabStrip(System.Drawing.Graphics g)
		{
			GridLayout layout = this.GetRowHeaderPane(true);
			TabStripLayout tabLayout = this.GetColumnHeaderPane();
			TabStrip tabstrip = Owner.TabStrip;
			// An unset (Empty) tab strip back color falls back to SystemColors.Control.
			Color backColor = (tabstrip.BackColor == Color.Empty) ? SystemColors.Control : tabstrip.BackColor;
			// The brush is disposed at the very end, outside the visibility test, so it is
			// released even when nothing is painted.
			Brush backBrush = new SolidBrush(backColor);

			TabItemBounds item;
			// The invalidated region, truncated to integers, is used to skip every tab and button
			// that doesn't touch it.
			Rectangle clip = Rectangle.Truncate(g.ClipBounds);
			// Both flags are out results overwritten by each font lookup below and then handed to
			// PaintSheetTabContent with the fonts they came from.
			bool resolvedFontCustom = false;
			bool tabFontCustom = false;

			// Nothing is drawn when the strip has no width or height, or when the clip region
			// misses it.
			if (layout.RightEdge > 0 && layout.BottomEdge > 0 && layout.IntersectsSelection(clip))
			{
				Point mousePoint = Point.Empty;
				TabItemBounds hotItem = null;
				// The hover state comes from the current cursor position in client coordinates at
				// paint time; hotIndex stays -1 when the cursor is over no tab.
				mousePoint = spreadControl.PointToClient(System.Windows.Forms.Control.MousePosition);
				hotItem = tabLayout.HitTestItem(mousePoint.X, mousePoint.Y);
				int hotIndex = (hotItem != null) ? hotItem.Index : -1;

				// The state is saved before clipping and translating, so that the Restore near the
				// end undoes the clip and any transform left in place.
				System.Drawing.Drawing2D.GraphicsState state = g.Save();
				g.IntersectClip(new Rectangle(layout.LeftEdge, layout.TopEdge, layout.RightEdge, layout.BottomEdge));

				if (this.InterfaceRenderer != null)
				{
					// The renderer paints the whole background itself; the height is one pixel
					// short of the strip.
					this.InterfaceRenderer.PaintTabStripBackground(g, layout.LeftEdge, layout.TopEdge, layout.RightEdge, layout.BottomEdge - 1, this.tabStripPlacement);
				}
				else if (this.tabStripPlacement == FarPoint.Win.Spread.TabStripPlacement.Top)
				{
					// With the strip on top, a one-pixel dark line runs along its bottom row and
					// the fill covers the rows above it. With the strip at the bottom, the line
					// sits on the top row and the fill starts one row lower.
					g.FillRectangle(System.Drawing.SystemBrushes.ControlDark, layout.LeftEdge, layout.TopEdge + layout.BottomEdge - 1, layout.RightEdge, 1);
					g.FillRectangle(backBrush, layout.LeftEdge, layout.TopEdge, layout.RightEdge, layout.BottomEdge - 1);
				}
				else
				{
					g.FillRectangle(System.Drawing.SystemBrushes.ControlDark, layout.LeftEdge, layout.TopEdge, layout.RightEdge, 1);
					g.FillRectangle(backBrush, layout.LeftEdge, layout.TopEdge + 1, layout.RightEdge, layout.BottomEdge - 1);
				}

				// Drawing shifts left by paintTickCount while the clip shifts right by the same
				// amount, so clip tests compare against unshifted item bounds. Example: with 10,
				// an item at X=15 is drawn at 5, and a clip of 0..100 becomes 10..110.
				g.TranslateTransform(-paintTickCount, 0);
				clip.Offset(paintTickCount, 0);

				// The event fires after the background and before any tab, and receives the
				// shifted graphics.
				spreadControl.RaisePaintTabStrip(this, g, new Rectangle(layout.LeftEdge, layout.TopEdge, layout.RightEdge, layout.BottomEdge - 1));

				bool hasActiveTabColor = false;
				bool hasCustomColor = false;
				System.Drawing.Color savedForeColor = System.Drawing.Color.Empty;
				System.Drawing.Color savedTopBorderColor = System.Drawing.Color.Empty;
				ICustomizeActiveTabColor activeTabColor = null;
				ICustomizeColor customColor = null;
				// The active-tab colors are saved here because the loop below may overwrite them
				// for selected tabs; they are restored only after the whole loop.
				if (this.InterfaceRenderer is ICustomizeActiveTabColor)
				{
					hasActiveTabColor = true;
					activeTabColor = (ICustomizeActiveTabColor) this.InterfaceRenderer;
					savedForeColor = activeTabColor.ActiveForeColor;
					savedTopBorderColor = activeTabColor.ActiveTopBorderColor;
				}
				if (this.InterfaceRenderer is ICustomizeColor)
				{
					hasCustomColor = true;
					customColor = (ICustomizeColor) this.InterfaceRenderer;
					// ForeColor is saved only when the active-tab interface supplied no fore
					// color, matching the restore after the loop, which prefers the active-tab
					// interface.
					if (savedForeColor == System.Drawing.Color.Empty)
					{
						savedForeColor = customColor.ForeColor;
					}
				}

				// While scrolling, the last item bound is the new-sheet tab, recognised by an
				// Index one past the last sheet (sheetViews.Count).
				if (IsScrolling)
				{
					item = tabLayout.GetItemBounds(tabLayout.ItemBoundsCount - 1);
					if (item.IntersectsWith(clip) && item.Index == sheetViews.Count)
					{
						if (this.InterfaceRenderer != null)
						{
							// 新しいシート用タブの描画
							int hoverIndex = -1;
							if (hotItem != null)
							{
								hoverIndex = hotItem.Index;
							}
							bool editable = false;
							// The new-sheet tab shows as hot only while hovered and while no edit,
							// filter, drag, cell edit or filter bar edit is under way and both
							// renderer flags are false.
							bool isHot = !EditMode && hoverIndex == sheetViews.Count && !isFiltering && !isDragging && !isEditingCell && !FilterBarEditMode && !spreadControl._shapeRenderer.p_l && !spreadControl._shapeRenderer.p_e;
							// The new-sheet tab uses the fonts for index 0 and is always treated
							// as not editable.
							Font font = spreadControl.TabStrip.GetTabFont(0, isHot, editable, out tabFontCustom);
							Font resolvedFont = spreadControl.TabStrip.ResolveTabFont(0, isHot, editable, out resolvedFontCustom);

							// タブストリップ操作時に色を変更させる
							System.Drawing.Color savedLowerActiveColor = System.Drawing.Color.Empty;
							System.Drawing.Color savedLowerNormalColor = System.Drawing.Color.Empty;
							System.Drawing.Color savedUpperNormalColor = System.Drawing.Color.Empty;
							System.Drawing.Color savedTabForeColor = System.Drawing.Color.Empty;
							System.Drawing.Color backColorOverride = System.Drawing.Color.Empty;
							System.Drawing.Color foreColorOverride = System.Drawing.Color.Empty;
							bool colorsChanged = false;
							// Overrides are applied only when the renderer implements
							// ICustomizeColor and the tab strip has an entry for this index.
							if (this.InterfaceRenderer != null & hasCustomColor && tabstrip[item.Index] != null)
							{
								// An Empty result means no override for that color; if neither
								// color is overridden, the renderer's colors are left untouched.
								backColorOverride = tabstrip.GetTabBackColor(item.Index, false, isHot, editable);
								foreColorOverride = tabstrip.GetTabForeColor(item.Index, false, isHot, editable);
								bool hasOverride = backColorOverride != System.Drawing.Color.Empty || foreColorOverride != System.Drawing.Color.Empty;
								colorsChanged = hasOverride;
								if (hasOverride)
								{
									savedLowerActiveColor = customColor.SheetTabLowerActiveColor;
									savedLowerNormalColor = customColor.SheetTabLowerNormalColor;
									savedUpperNormalColor = customColor.SheetTabUpperNormalColor;
									savedTabForeColor = customColor.ForeColor;
									if (foreColorOverride != System.Drawing.Color.Empty)
									{
										customColor.ForeColor = foreColorOverride;
									}
									if (backColorOverride != System.Drawing.Color.Empty)
									{
										customColor.SheetTabLowerActiveColor = backColorOverride;
										customColor.SheetTabLowerNormalColor = backColorOverride;
										// The upper normal color is derived from the back override
										// with ControlPaint.LightLight, while both lower colors
										// take the override directly.
										customColor.SheetTabUpperNormalColor = System.Windows.Forms.ControlPaint.LightLight(backColorOverride);
									}
								}
							}

							// The enhanced renderer also receives backgroundImage2; any other
							// renderer uses the shorter overload.
							if (this.InterfaceRenderer is IEnhancedInterfaceRenderer)
							{
								((IEnhancedInterfaceRenderer) this.InterfaceRenderer).PaintSpecialSheetTab(g, item.X, item.Y, item.Width, item.Height, isHot, this.tabStripPlacement, IsLeftToRight(), spreadControl.Enabled, font, resolvedFont, backgroundImage2);
							}
							else
							{
								InterfaceRenderer.PaintSpecialSheetTab(g, item.X, item.Y, item.Width, item.Height, isHot, this.tabStripPlacement, IsLeftToRight(), spreadControl.Enabled, font, resolvedFont);
							}

							// Restoring right after painting keeps one tab's overrides from
							// leaking into the next tab.
							if (colorsChanged == true)
							{
								customColor.SheetTabLowerActiveColor = savedLowerActiveColor;
								customColor.SheetTabLowerNormalColor = savedLowerNormalColor;
								customColor.SheetTabUpperNormalColor = savedUpperNormalColor;
								customColor.ForeColor = savedTabForeColor;
							}
						}
						else
						{
							// Without a renderer, the new-sheet tab is drawn by DrawTab as never
							// selected, with the same hover conditions.
							int hoverIndex = (hotItem != null) ? hotItem.Index : -1;

							// 新しいシート用タブの描画
							bool selected = false;
							bool isHot = !EditMode && hoverIndex == sheetViews.Count && !isFiltering && !isDragging && !isEditingCell && !FilterBarEditMode && !spreadControl._shapeRenderer.p_l && !spreadControl._shapeRenderer.p_e;
							DrawTab(g, item.X, item.Y, item.Width, item.Height, isHot, selected);
						}
					}
				}
				// 各シートタブの描画
				for (int i = tabLayout.ItemBoundsCount - 1; i >= 0; i--)
				{
					// The loop runs from the last tab to the first, so lower-indexed tabs are
					// painted over higher ones. The new-sheet tab, already drawn above while
					// scrolling, is skipped here.
					if (IsScrolling && i == tabLayout.ItemBoundsCount - 1)
					{
						// 新しいシート用タブはスキップ
					}
					else
					{
						item = tabLayout.GetItemBounds(i);
						if (item.IntersectsWith(clip))
						{
							if (this.InterfaceRenderer != null)
							{
								int hoverIndex = -1;
								if (hotItem != null)
								{
									hoverIndex = hotItem.Index;
								}  
								// An empty or null sheet name is shown as "Sheet" plus the
								// one-based index; for example, Index 2 becomes "Sheet3".
								string name = sheetViews[item.Index].SheetName;
								if (name == null || name.Length == 0)
								{
									name = "Sheet" + (item.Index + 1).ToString(CultureInfo.InvariantCulture);
								} 
								// Unlike the new-sheet tab, hover here ignores EditMode,
								// FilterBarEditMode and the renderer flags.
								bool isHot = hoverIndex == item.Index && !isFiltering && !isDragging && !isEditingCell;
								// A sheet counts as editable unless its protection mode is Full.
								bool editable = ((GrapeCity.Spreadsheet.Worksheet) this.sheetViews[item.Index].Worksheet).ProtectionMode != GrapeCity.Spreadsheet.ProtectionMode.Full;
								System.Drawing.Font font = spreadControl.TabStrip.GetTabFont(item.Index, isHot, editable, out tabFontCustom);
								System.Drawing.Font resolvedFont = spreadControl.TabStrip.ResolveTabFont(item.Index, isHot, editable, out resolvedFontCustom);
								// The active sheet is skipped here and drawn after the loop, so
								// that it sits on top of its neighbours.
								if (item.Index != ActiveSheetIndex)
								{
									// 操作に応じたタブストリップの色を設定
									System.Drawing.Color savedLowerActiveColor = System.Drawing.Color.Empty;
									System.Drawing.Color savedLowerNormalColor = System.Drawing.Color.Empty;
									System.Drawing.Color savedUpperNormalColor = System.Drawing.Color.Empty;
									System.Drawing.Color savedTabForeColor = System.Drawing.Color.Empty;
									System.Drawing.Color backColorOverride = System.Drawing.Color.Empty;
									System.Drawing.Color foreColorOverride = System.Drawing.Color.Empty;
									bool colorsChanged = false;
						
									// TabSelected is read from the worksheet view and lets a
									// non-active tab be drawn as selected.
									bool tabSelected = ((GrapeCity.Spreadsheet.Worksheet) sheetViews[item.Index].Worksheet).View.TabSelected;
									if (this.InterfaceRenderer != null & hasCustomColor && tabstrip[item.Index] != null)
									{
										backColorOverride = tabstrip.GetTabBackColor(item.Index, false, isHot, editable);
										foreColorOverride = tabstrip.GetTabForeColor(item.Index, false, isHot, editable);
										// For a selected non-active tab, the active-tab fore color
										// becomes the override, or ForeColor when there is none,
										// and the top border takes the left border color. These
										// changes persist through later tabs until the restore
										// after the loop.
										if (tabSelected & hasActiveTabColor)
										{
											activeTabColor.ActiveForeColor =  foreColorOverride == Color.Empty ? customColor.ForeColor : foreColorOverride;
                                            activeTabColor.ActiveTopBorderColor = activeTabColor.ActiveLeftBorderColor;
                                        }
										bool hasOverride = backColorOverride != System.Drawing.Color.Empty || foreColorOverride != System.Drawing.Color.Empty;
										colorsChanged = hasOverride;
										if (hasOverride)
										{
											savedLowerActiveColor = customColor.SheetTabLowerActiveColor;
											savedLowerNormalColor = customColor.SheetTabLowerNormalColor;
											savedUpperNormalColor = customColor.SheetTabUpperNormalColor;
											savedTabForeColor = customColor.ForeColor;
											// ForeColor takes the fore override whenever any
											// override exists, and is put back right after
											// PaintSheetTabContent.
											customColor.ForeColor = foreColorOverride;
											if (backColorOverride != System.Drawing.Color.Empty)
											{
												customColor.SheetTabLowerActiveColor = backColorOverride;
												customColor.SheetTabLowerNormalColor = backColorOverride;
												customColor.SheetTabUpperNormalColor = System.Windows.Forms.ControlPaint.LightLight(backColorOverride);
											}
										}
									}
									PaintSheetTabContent(g, item.Index, name, item.X, item.Y, item.Width, item.Height, isHot, editable, tabSelected, this.tabStripPlacement, IsLeftToRight(), spreadControl.Enabled, font, resolvedFont, tabFontCustom, resolvedFontCustom);

									if (colorsChanged == true)
                                    {
										customColor.SheetTabLowerActiveColor = savedLowerActiveColor;
										customColor.SheetTabLowerNormalColor = savedLowerNormalColor;
										customColor.SheetTabUpperNormalColor = savedUpperNormalColor;
                                        customColor.ForeColor = savedTabForeColor;
                                    }
								}
								// Hover is recomputed for the preceding sheet, because the partial
								// tab drawn next belongs to item.Index - 1.
								isHot = (hoverIndex == item.Index - 1) && !isFiltering && !isDragging && !isEditingCell;
								// When the first visible item isn't sheet 0, a partial edge of the
								// preceding, hidden sheet is drawn in the same bounds. Example:
								// for a first visible Index of 3, sheet 2 is drawn, named "Sheet3"
								// if its name is empty. The fonts passed are those looked up for
								// the visible tab.
								if (i == 0 && item.Index > 0)
								{
									name = sheetViews[item.Index - 1].SheetName;
									if (name == null || name.Length == 0)
									{
										name = "Sheet" + (item.Index).ToString(CultureInfo.InvariantCulture);
									}
									InterfaceRenderer.PaintSheetTabPartial(g, item.Index - 1, name, item.X, item.Y, item.Width, item.Height, isHot, (item.Index - 1) == ActiveSheetIndex, this.tabStripPlacement, IsLeftToRight(), spreadControl.Enabled, font, resolvedFont);
								}
							}
							else
							{
								// The built-in path follows the same rules: it skips the active
								// sheet and draws the preceding sheet's edge for the first visible
								// item.
								if (item.Index != ActiveSheetIndex)
								{
									DrawSheetTab(g, item.X, item.Y, item.Width, item.Height, item.Index, hotIndex);
								}
								if (i == 0 && item.Index > 0)
								{
									DrawSheetTabEdge(g, item.X, item.Y, item.Width, item.Height, item.Index - 1, hotIndex);
								} 
							} 
						} 
					} 
				}

				// This undoes the active-tab and fore color changes made inside the loop, using
				// the values captured before it.
				if (hasActiveTabColor)
				{
					activeTabColor.ActiveForeColor = savedForeColor; 
					activeTabColor.ActiveTopBorderColor = savedTopBorderColor;
				}
				else if (hasCustomColor)
				{
                    customColor.ForeColor = savedForeColor;
				}

				// アクティブなシートのタブを描画
				TabItemBounds activeItem = tabLayout.FindItemBounds(ActiveSheetIndex);
				// FindItemBounds yields null when the active sheet has no visible bounds; in that
				// case no active tab is drawn.
				item = activeItem;
                if (activeItem != null && item.IntersectsWith(clip))
				{
					int tabWidth = -1;
					int tabX = item.X;
					// A size of -1 keeps the layout width. Any other size has non-positive values
					// replaced by the layout width and then gains 2*(Height/2)+6. Example: a size
					// of 80 with Height 21 gives 80+20+6=106, since 21/2 is 10 in integer
					// division.
					tabWidth = spreadControl.TabStrip.GetActiveTabSize(ActiveSheetIndex);
					if (tabWidth == -1)
					{
						tabWidth = item.Width; 
					}
                    else
                    {
                        if (tabWidth <= 0)
                        {
                            tabWidth = item.Width;
                        }
                        tabWidth += 2 * (item.Height / 2) + 6;
                    }
						
					if (this.InterfaceRenderer!= null)
					{
						int hoverIndex = -1;
						if  (hotItem != null)
						{
							hoverIndex = hotItem.Index;
						}
						string name = sheetViews[item.Index].SheetName;
						bool isHot = hoverIndex == item.Index && !isFiltering && !isDragging && !isEditingCell;
						bool editable = ((GrapeCity.Spreadsheet.Worksheet) this.sheetViews[item.Index].Worksheet).ProtectionMode != GrapeCity.Spreadsheet.ProtectionMode.Full;
						System.Drawing.Font font = spreadControl.TabStrip.GetTabFont(item.Index, isHot, editable, out tabFontCustom);
						System.Drawing.Font resolvedFont = spreadControl.TabStrip.ResolveTabFont(item.Index, isHot, editable, out resolvedFontCustom);
						if (name == null || name.Length == 0)
						{
							name = "Sheet" + (item.Index + 1).ToString(CultureInfo.InvariantCulture);
						}

						// 操作に応じたタブストリップの色を設定
						System.Drawing.Color savedLowerActiveColor = System.Drawing.Color.Empty;
						System.Drawing.Color savedLowerNormalColor = System.Drawing.Color.Empty;
						System.Drawing.Color savedUpperNormalColor = System.Drawing.Color.Empty;
						System.Drawing.Color backColorOverride = System.Drawing.Color.Empty;
						System.Drawing.Color foreColorOverride = System.Drawing.Color.Empty;
						bool colorsChanged = false;
						// The active tab takes its colors from the Resolve variants rather than
						// from GetTabBackColor and GetTabForeColor.
						if (this.InterfaceRenderer != null & hasCustomColor && tabstrip[item.Index] != null)
						{
							backColorOverride = tabstrip.ResolveTabBackColor(item.Index, isHot, editable);
							foreColorOverride = tabstrip.ResolveTabForeColor(item.Index, false, isHot, editable);
							bool hasOverride = backColorOverride != System.Drawing.Color.Empty || foreColorOverride != System.Drawing.Color.Empty;
							colorsChanged = hasOverride;
							if (hasOverride)
							{
								savedLowerActiveColor = customColor.SheetTabLowerActiveColor;
								savedLowerNormalColor = customColor.SheetTabLowerNormalColor;
								savedUpperNormalColor = customColor.SheetTabUpperNormalColor;
								// The fore override goes to ActiveForeColor when the active-tab
								// interface exists and to ForeColor otherwise. savedForeColor can
								// be reused here because its earlier value was already restored
								// after the loop.
								if (hasActiveTabColor)
								{
									savedForeColor = activeTabColor.ActiveForeColor;
									if (foreColorOverride != System.Drawing.Color.Empty)
									{
										activeTabColor.ActiveForeColor = foreColorOverride;
									}
								}
								else
								{
									savedForeColor = customColor.ForeColor;
									if (foreColorOverride != System.Drawing.Color.Empty)
									{
										customColor.ForeColor = foreColorOverride;
									}
								} 
								if (backColorOverride != System.Drawing.Color.Empty)
								{
									customColor.SheetTabLowerActiveColor = backColorOverride;
									customColor.SheetTabLowerNormalColor = backColorOverride;
									customColor.SheetTabUpperNormalColor = System.Windows.Forms.ControlPaint.LightLight(backColorOverride);
								} 
							} 
						} 
						// The active tab is drawn at the widened width computed above and always
						// passes true as its selected flag.
						PaintSheetTabContent(g, item.Index, name, tabX, item.Y, tabWidth, item.Height, isHot, editable, (item.Index == ActiveSheetIndex), this.tabStripPlacement, IsLeftToRight(), spreadControl.Enabled, font, resolvedFont, tabFontCustom, resolvedFontCustom);

						if (colorsChanged == true)
						{
							customColor.SheetTabLowerActiveColor = savedLowerActiveColor; 
							customColor.SheetTabLowerNormalColor = savedLowerNormalColor; 
							customColor.SheetTabUpperNormalColor = savedUpperNormalColor;
							if (hasActiveTabColor)
							{
								activeTabColor.ActiveForeColor = savedForeColor;
							}
							else
							{
								customColor.ForeColor = savedForeColor;
							}
						}
					}
					else
					{
						// The built-in path draws the active tab with the same widened width.
						DrawSheetTab(g, tabX, item.Y, tabWidth, item.Height, item.Index, hotIndex);
					} 
				} 

				// The shift is undone before the buttons, so the buttons stay fixed while the tabs
				// scroll, and the clip returns to control coordinates.
				g.TranslateTransform(paintTickCount, 0);
				clip.Offset(-paintTickCount, 0);

				// Buttons are drawn under the Always policy, or under AsNeeded when the workbook
				// has more than one sheet.
				if (tabstrip.ButtonPolicy == TabStripButtonPolicy.Always || (Owner.Sheets.Count > 1 && tabstrip.ButtonPolicy == TabStripButtonPolicy.AsNeeded))
				{
					// 各ボタンの描画
					if (tabLayout != null)
					{
						foreach (TabStripButtonLayout button in tabLayout.GetButtons())
						{
							if (button.IntersectsWith(clip))
							{
								// Hit testing uses the unshifted mouse point, which matches the
								// unshifted button bounds.
								bool isHot = button.Contains(mousePoint.X, mousePoint.Y);
								// A button looks pressed only while a button is active, the hot
								// flag is set and this button is the hovered one.
								bool isPressed = this.isButtonActive && (this.isButtonHot && (button.Button == this.HoveredTabButton));
								
								if (this.InterfaceRenderer != null)
								{
									// With a renderer, the button is always painted by it.
									// Otherwise the event handler may paint it, and
									// DrawScrollButton runs only when RaisePaintTabStripButton
									// returns false.
									InterfaceRenderer.PaintButton(g, button.X, button.Y, button.Width, button.Height, button.Button, isHot, isPressed, IsLeftToRight(), button.Visible);
								}
								else if (!spreadControl.RaisePaintTabStripButton(this, g, new System.Drawing.Rectangle(button.X, button.Y, button.Width, button.Height), button.Button, this.isButtonActive && this.HoveredTabButton == button.Button))
								{
									DrawScrollButton(g, button.X, button.Y, button.Width, button.Height, button.Button);
								}
							}
						}
					}
				}

				// ドラッグ&ドロップによるタブストリップの移動 Save/Restoreの内部で始末しているので、この場所は Restore 前
				if (IsDirtyLayout && spreadControl.Cursor == CurrentCursor)
				{
					// タブストリップ移動時のマーカを描く
					TabItemBounds target = null;
					// The target stays null when DragTargetIndex lies beyond the laid-out items,
					// which selects the outside-viewport marker below.
					if (DragTargetIndex < tabLayout.ItemBoundsCount)
					{
						target = tabLayout.GetItemBounds(DragTargetIndex);
					}
					// When the insert tab is shown, the last item bound is the new-sheet tab and
					// is excluded; for example, with 5 bounds lastIndex is 4.
					int lastIndex = TabStripInsertTab == true ? tabLayout.ItemBoundsCount - 1 : tabLayout.ItemBoundsCount;

					// 要素数を超えている場合は表示要素数を返すようにする
					if (DragTargetIndex >= lastIndex)
					{
						// The stored DragTargetIndex itself is clamped, not just a local copy.
						DragTargetIndex = lastIndex;
					}

					// Dropping at the end marks the far edge of the last real tab instead of the
					// near edge of a target.
					bool atEnd = DragTargetIndex == lastIndex;
					if (atEnd)
					{
						target = tabLayout.GetItemBounds(DragTargetIndex - 1);
					}

					// The 3-pixel red pen is disposed once the marker is drawn.
					System.Drawing.Pen pen = new System.Drawing.Pen(Color.Red, 3);
					System.Drawing.Point[] points;
					// Left to right, the marker is a downward triangle 4 pixels wide and 4 tall.
					// It sits at the target's left edge, or, at the end, Height/2 in from the
					// right edge. Example: with X=100, Width=80 and Height=20, the apex is at
					// X=170.
					if (IsLeftToRight())
					{
						if (target != null)
						{
							// ビューポート内にタブが存在する場合
							// 落下位置の描画
							points = new System.Drawing.Point[] 
							{
								new System.Drawing.Point(target.X - 2, target.Y),
								new System.Drawing.Point(target.X + 2, target.Y),
								new System.Drawing.Point(target.X, target.Y + 4),
							};
							if (atEnd)
							{

								points = new System.Drawing.Point[] 
								{
									new System.Drawing.Point(target.X + target.Width - target.Height / 2 - 2, target.Y),
									new System.Drawing.Point(target.X + target.Width - target.Height / 2 + 2, target.Y),
									new System.Drawing.Point(target.X + target.Width - target.Height / 2, target.Y + 4),
								};
							}
						}
						else
						{
							// ビューポートの外の場合
							target = tabLayout.GetItemBounds(tabLayout.ItemBoundsCount - 1);
							points = new System.Drawing.Point[] 
							{
								new System.Drawing.Point(target.X + target.Width - 4, target.Y),
								new System.Drawing.Point(target.X + target.Width, target.Y),
								new System.Drawing.Point(target.X + target.Width - 2, target.Y + 4),
								new System.Drawing.Point(target.X + target.Width - 4, target.Y),
							};
						}

					}
					else
					{

						// Right to left mirrors the marker: it sits at the target's right edge,
						// or, at the end, Height/2 in from the left edge. The outside-viewport
						// case uses the last item's left edge.
						if (target != null)
						{
							// ビューポート内にタブが存在する場合
							// 落下位置の描画
							points = new System.Drawing.Point[] 
							{
								new System.Drawing.Point(target.X + target.Width - 2, target.Y),
								new System.Drawing.Point(target.X + target.Width + 2, target.Y),
								new System.Drawing.Point(target.X + target.Width, target.Y + 4),
								new System.Drawing.Point(target.X + target.Width - 2, target.Y),
							};
							if (atEnd)
							{
								points = new System.Drawing.Point[] 
								{
									new System.Drawing.Point(target.X + target.Height / 2 - 2, target.Y),
									new System.Drawing.Point(target.X + target.Height / 2 + 2, target.Y),
									new System.Drawing.Point(target.X + target.Height / 2, target.Y + 4),
								};
							}

						}
						else
						{
							// ビューポートの外の場合
							target = tabLayout.GetItemBounds(tabLayout.ItemBoundsCount - 1);
							points = new System.Drawing.Point[] 
							{
								new System.Drawing.Point(target.X - 2, target.Y),
								new System.Drawing.Point(target.X + 2, target.Y),
								new System.Drawing.Point(target.X, target.Y + 4),
								new System.Drawing.Point(target.X - 2, target.Y)
							};
						}
					}

					// The red outline is then framed in black, one pixel wider at the top and with
					// the apex 3 pixels lower.
					g.DrawPolygon(pen, points);
					g.DrawLine(Pens.Black, points[0].X - 1, points[0].Y, points[1].X + 1, points[1].Y);
					g.DrawLine(Pens.Black, points[1].X + 1, points[1].Y, points[2].X, points[2].Y + 3);
					g.DrawLine(Pens.Black, points[2].X, points[2].Y + 3, points[0].X - 1, points[0].Y);

					pen.Dispose();
				}

				// Restoring the saved state removes the strip clip, so the drag marker must be
				// drawn before this point.
				g.Restore(state);
			}

			// The background brush is released on both the painted and the skipped path.
			backBrush.Dispose();
		}
	}
}
