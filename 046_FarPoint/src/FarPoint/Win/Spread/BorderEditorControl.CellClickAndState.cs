/*
 * Turns clicks on the preview grid into the same handlers the border and preset buttons use, and
 * sets up and refreshes the editor around that preview. HandleCellClick switches on
 * PreviewControl.CurrentSelection, and RefreshBorderState is the method that sets it, choosing the
 * preview sheet and copying the selection's corner borders into it. DistanceToLine is the geometry
 * helper behind the diagonal hit tests. CreateImageLists must run before ApplyImageLists, which
 * reads the three scaling managers it creates. The remaining handlers keep the pending-preset
 * flags on PreviewControl consistent, track the chosen line style and colour, and draw the etched
 * rule after the group captions.
 */
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
   /// <summary>
   /// This class represents a control used to change cell border settings. 
   /// </summary>
   public partial class BorderEditorControl : UserControl
   {
      #region Handling a control

      /// <summary>
      /// Hit-tests a click on the preview sheet in a fixed order: header bands, then the outer row
      /// and column bands of the current layout, then 15-pixel margins inside the central cells,
      /// then the diagonals, then the inside lines. The first match calls its handler and stops, so
      /// moving a test changes which handler wins where regions overlap.
      /// </summary>
      void HandleCellClick(object sender, CellClickEventArgs e)
      {
         // Click coordinates are divided by DpiScale and truncated so they can be compared with
         // the sheet's row and column sizes; with DpiScale 1.5 a click at X 150 becomes 100.
         e = new CellClickEventArgs(e.View, e.Row, e.Column,
         (int)(e.X / DpiScale), (int)(e.Y / DpiScale), e.Button, e.ColumnHeader, e.RowHeader, e.ColumnFooter);
         // Rows 0 and 1 form the band above the preview cells in every layout, so a click there is
         // handled before the layout is even checked.
         if (e.Row <= 1)
         {
            OnVerticalToggled(sender, System.EventArgs.Empty);
            return;
         }
         // Columns 0 and 1 are the left band in every layout; a click in row 0 or 1 never reaches
         // this test.
         if (e.Column <= 1)
         {
            GridButtonClick(sender, System.EventArgs.Empty);
            return;
         }
         // A CurrentSelection value outside the four cases makes the click do nothing.
         switch (PreviewControl.CurrentSelection)
         {
            // Single-cell layout: the cell is preview cell (2,2), row 3 and below is the bottom
            // band, and column 3 and beyond is the right band.
            case Mode.Mode0:
               if (e.Row >= 3)
               {
                  OutlineButtonClick(sender, System.EventArgs.Empty);
                  return;
               }
               if (e.Column >= 3)
               {
                  SideButtonClick(sender, System.EventArgs.Empty);
                  return;
               }
               if ((e.Column == 2) &&
                   (e.Row == 2))
               {
                  // A click inside the cell but within 15 pixels of one of its edges counts as a
                  // click on that edge's band, so the edges are easier to hit than the bands
                  // alone.
                  if (e.X >= (PreviewSpread.Width - PreviewSpread.ActiveSheet.Columns[4].Width -
                            PreviewSpread.ActiveSheet.Columns[3].Width - 15))
                  {
                     SideButtonClick(sender, System.EventArgs.Empty);
                     return;
                  }
                  if (e.X <= (PreviewSpread.ActiveSheet.Columns[0].Width +
                            PreviewSpread.ActiveSheet.Columns[1].Width + 15))
                  {
                     GridButtonClick(sender, System.EventArgs.Empty);
                     return;
                  }
                  if (e.Y >= (PreviewSpread.Height - PreviewSpread.ActiveSheet.Rows[4].Height -
                           PreviewSpread.ActiveSheet.Rows[3].Height - 15))
                  {
                     OutlineButtonClick(sender, System.EventArgs.Empty);
                     return;
                  }
                  if (e.Y <= (PreviewSpread.ActiveSheet.Rows[0].Height +
                            PreviewSpread.ActiveSheet.Rows[1].Height + 15))
                  {
                     OnVerticalToggled(sender, System.EventArgs.Empty);
                     return;
                  }
                  // (x1,y1) and (x2,y2) are the cell's top-left and bottom-right corners, found by
                  // summing the widths and heights of the rows and columns before it.
                  float x1 = PreviewSpread.ActiveSheet.Columns[0].Width +
                                           PreviewSpread.ActiveSheet.Columns[1].Width;
                  float y1 = PreviewSpread.ActiveSheet.Rows[0].Height + PreviewSpread.ActiveSheet.Rows[1].Height;
                  float x2 = x1 + PreviewSpread.ActiveSheet.Columns[2].Width;
                  float y2 = y1 + PreviewSpread.ActiveSheet.Rows[2].Height;
                  // A click closer than 7.5 pixels to the top-left to bottom-right diagonal calls
                  // OnBottomChanged; the opposite diagonal, tested next, calls OnTopChanged. A
                  // click that hits neither does nothing in this layout.
                  if (DistanceToLine(e.X, e.Y, x1, y1, x2, y2) < 7.5)
                  {
                     OnBottomChanged(sender, System.EventArgs.Empty);
                     return;
                  }
                  if (DistanceToLine(e.X, e.Y, x1, y2, x2, y1) < 7.5)
                  {
                     OnTopChanged(sender, System.EventArgs.Empty);
                     return;
                  }
               }
               break;
            // Two-row layout: the cells are preview rows 2 and 4 in column 2, with rows 3 and 5
            // between and below them, and rows 6 and 7 forming the bottom band.
            case Mode.Mode1:
               if (e.Row >= 6)
               {
                  OutlineButtonClick(sender, System.EventArgs.Empty);
                  return;
               }
               if (e.Column >= 3)
               {
                  SideButtonClick(sender, System.EventArgs.Empty);
                  return;
               }
               if ((e.Column == 2) &&
                   ((e.Row >= 2) && (e.Row <= 5)))
               {
                  if (e.X >= (PreviewSpread.Width - PreviewSpread.ActiveSheet.Columns[4].Width -
                            PreviewSpread.ActiveSheet.Columns[3].Width - 15))
                  {
                     SideButtonClick(sender, System.EventArgs.Empty);
                     return;
                  }
                  if (e.X <= (PreviewSpread.ActiveSheet.Columns[0].Width +
                            PreviewSpread.ActiveSheet.Columns[1].Width + 15))
                  {
                     GridButtonClick(sender, System.EventArgs.Empty);
                     return;
                  }
                  if (e.Y >= (PreviewSpread.Height - PreviewSpread.ActiveSheet.Rows[7].Height -
                           PreviewSpread.ActiveSheet.Rows[6].Height - 15))
                  {
                     OutlineButtonClick(sender, System.EventArgs.Empty);
                     return;
                  }
                  if (e.Y <= (PreviewSpread.ActiveSheet.Rows[0].Height +
                            PreviewSpread.ActiveSheet.Rows[1].Height + 15))
                  {
                     OnVerticalToggled(sender, System.EventArgs.Empty);
                     return;
                  }
                  // flag records whether a diagonal was hit; it stays false for clicks in rows 3
                  // and 5, which then fall through to the inside line.
                  bool flag = false;
                  if (e.Row % 2 == 0)
                  {
                     float x1 = PreviewSpread.ActiveSheet.Columns[0].Width +
                                      PreviewSpread.ActiveSheet.Columns[1].Width;
                     float y1 = PreviewSpread.ActiveSheet.Rows[0].Height + PreviewSpread.ActiveSheet.Rows[1].Height;
                     float x2 = x1 + PreviewSpread.ActiveSheet.Columns[2].Width;
                     float y2 = y1 + PreviewSpread.ActiveSheet.Rows[2].Height;
                     if (e.Row == 4)
                     {
                        // For row 4 the diagonal box moves down past row 3, and its bottom edge
                        // also takes in row 5.
                        y1 = y2 + PreviewSpread.ActiveSheet.Rows[3].Height;
                        y2 = y1 + PreviewSpread.ActiveSheet.Rows[4].Height + 
                                PreviewSpread.ActiveSheet.Rows[5].Height;
                     }
                     if ((flag = DistanceToLine(e.X, e.Y, x1, y1, x2, y2) < 7.5) == true)
                     {
                        OnBottomChanged(sender, System.EventArgs.Empty);
                     }
                     else if ((flag = DistanceToLine(e.X, e.Y, x1, y2, x2, y1) < 7.5)
                             == true)
                     {
                        OnTopChanged(sender, System.EventArgs.Empty);
                     }
                  }
                  // Any click in the central column that hit no margin and no diagonal selects the
                  // inside line.
                  if (flag == false)
                  {
                     InsideButtonClick(sender, System.EventArgs.Empty);
                     return;
                  }
               }
               break;
            // Two-column layout, the mirror of the two-row case: the cells are preview columns 2
            // and 4, and columns 6 and 7 form the right band.
            case Mode.Mode2:
               if (e.Row >= 3)
               {
                  OutlineButtonClick(sender, System.EventArgs.Empty);
                  return;
               }
               if (e.Column >= 6)
               {
                  SideButtonClick(sender, System.EventArgs.Empty);
                  return;
               }
               if ((e.Row == 2) &&
                   ((e.Column >= 2) && (e.Column <= 5)))
               {
                  if (e.X >= (PreviewSpread.Width - PreviewSpread.ActiveSheet.Columns[7].Width -
                            PreviewSpread.ActiveSheet.Columns[6].Width - 15))
                  {
                     SideButtonClick(sender, System.EventArgs.Empty);
                     return;
                  }
                  if (e.X <= (PreviewSpread.ActiveSheet.Columns[0].Width + 
                            PreviewSpread.ActiveSheet.Columns[1].Width + 15))
                  {
                     GridButtonClick(sender, System.EventArgs.Empty);
                     return;
                  }
                  if (e.Y >= (PreviewSpread.Height - PreviewSpread.ActiveSheet.Rows[4].Height -
                           PreviewSpread.ActiveSheet.Rows[3].Height - 15))
                  {
                     OutlineButtonClick(sender, System.EventArgs.Empty);
                     return;
                  }
                  if (e.Y <= (PreviewSpread.ActiveSheet.Rows[0].Height + PreviewSpread.ActiveSheet.Rows[1].Height + 15))
                  {
                     OnVerticalToggled(sender, System.EventArgs.Empty);
                     return;
                  }
                  bool flag = false;
                  // Only columns 2 and 4 hold cells with diagonals; columns 3 and 5 skip straight
                  // to the horizontal toggle below.
                  if (e.Column % 2 == 0)
                  {
                     float x1 = PreviewSpread.ActiveSheet.Columns[0].Width + PreviewSpread.ActiveSheet.Columns[1].Width;
                     float y1 = PreviewSpread.ActiveSheet.Rows[0].Height + PreviewSpread.ActiveSheet.Rows[1].Height;
                     float x2 = x1 + PreviewSpread.ActiveSheet.Columns[2].Width;
                     float y2 = y1 + PreviewSpread.ActiveSheet.Rows[2].Height;
                     if (e.Column == 4)
                     {
                        // For column 4 the box moves right past column 3, and its right edge also
                        // takes in column 5.
                        x1 = x2 + PreviewSpread.ActiveSheet.Columns[3].Width;
                        x2 = x1 + PreviewSpread.ActiveSheet.Columns[4].Width + 
                                PreviewSpread.ActiveSheet.Columns[5].Width;
                     }
                     if ((flag = (DistanceToLine(e.X, e.Y, x1, y1, x2, y2) < 7.5)) == true)
                     {
                        OnBottomChanged(sender, System.EventArgs.Empty);
                     }
                     else if ((flag = (DistanceToLine(e.X, e.Y, x1, y2, x2, y1) < 7.5)) == true)
                     {
                        OnTopChanged(sender, System.EventArgs.Empty);
                     }
                  }
                  // In this layout a miss falls back to OnHorizontalToggled, not to
                  // InsideButtonClick.
                  if (flag == false)
                  {
                     OnHorizontalToggled(sender, System.EventArgs.Empty);
                     return;
                  }
               }
               break;
            // Two-by-two layout: cells at rows and columns 2 and 4, with rows 6 and up and columns
            // 6 and up forming the outer bands.
            case Mode.Mode3:
               if (e.Row >= 6)
               {
                  OutlineButtonClick(sender, System.EventArgs.Empty);
                  return;
               }
               if (e.Column >= 6)
               {
                  SideButtonClick(sender, System.EventArgs.Empty);
                  return;
               }
               if ((e.Row >= 2 && e.Row <= 5) &&
                   (e.Column >= 2 && e.Column <= 5))
               {
                  if (e.X >= (PreviewSpread.Width - PreviewSpread.ActiveSheet.Columns[7].Width -
                            PreviewSpread.ActiveSheet.Columns[6].Width - 15))
                  {
                     SideButtonClick(sender, System.EventArgs.Empty);
                     return;
                  }
                  if (e.X <= (PreviewSpread.ActiveSheet.Columns[0].Width 
                               + PreviewSpread.ActiveSheet.Columns[1].Width + 15))
                  {
                     GridButtonClick(sender, System.EventArgs.Empty);
                     return;
                  }
                  if (e.Y >= (PreviewSpread.Height - PreviewSpread.ActiveSheet.Rows[7].Height -
                           PreviewSpread.ActiveSheet.Rows[6].Height - 15))
                  {
                     OutlineButtonClick(sender, System.EventArgs.Empty);
                     return;
                  }
                  if (e.Y <= (PreviewSpread.ActiveSheet.Rows[0].Height + PreviewSpread.ActiveSheet.Rows[1].Height + 15))
                  {
                     OnVerticalToggled(sender, System.EventArgs.Empty);
                     return;
                  }
                  bool flag = false;
                  // The diagonal test runs when either the row or the column holds a cell, so row
                  // 3 with column 4 is still tested against the shifted column box.
                  if (e.Row % 2 == 0 || e.Column % 2 == 0)
                  {
                     float x1 = PreviewSpread.ActiveSheet.Columns[0].Width + PreviewSpread.ActiveSheet.Columns[1].Width;
                     float y1 = PreviewSpread.ActiveSheet.Rows[0].Height + PreviewSpread.ActiveSheet.Rows[1].Height;
                     float x2 = x1 + PreviewSpread.ActiveSheet.Columns[2].Width;
                     float y2 = y1 + PreviewSpread.ActiveSheet.Rows[2].Height;
                     if (e.Row == 4)
                     {
                        y1 = y2 + PreviewSpread.ActiveSheet.Rows[3].Height;
                        y2 = y1 + PreviewSpread.ActiveSheet.Rows[4].Height + 
                                PreviewSpread.ActiveSheet.Rows[5].Height;
                     }
                     if (e.Column == 4)
                     {
                        x1 = x2 + PreviewSpread.ActiveSheet.Columns[3].Width;
                        x2 = x1 + PreviewSpread.ActiveSheet.Columns[4].Width + 
                                PreviewSpread.ActiveSheet.Columns[5].Width;
                     }
                     if ((flag = DistanceToLine(e.X, e.Y, x1, y1, x2, y2) < 7.5) == true)
                     {
                        OnBottomChanged(sender, System.EventArgs.Empty);
                     }
                     else if ((flag = DistanceToLine(e.X, e.Y, x1, y2, x2, y1) < 7.5) == true)
                     {
                        OnTopChanged(sender, System.EventArgs.Empty);
                     }
                  }
                  // With no diagonal hit, a click within 15 pixels of the vertical middle selects
                  // the inside line. Failing that, a click within 15 pixels of the horizontal
                  // middle toggles the horizontal line; any other click does nothing.
                  if (flag == false)
                  {
                     if ((e.Y >= (PreviewSpread.Height / 2.0 - 15)) &&
                         (e.Y <= (PreviewSpread.Height / 2.0 + 15)))
                     {
                        InsideButtonClick(sender, System.EventArgs.Empty);
                        return;
                     }
                     if ((e.X >= (PreviewSpread.Width / 2.0 - 15)) &&
                         (e.X <= (PreviewSpread.Width / 2.0 + 15)))
                     {
                        OnHorizontalToggled(sender, System.EventArgs.Empty);
                     }
                  }
               }
               break;
         }
      }

      /// <summary>
      /// Perpendicular distance from (x, y) to the infinite line through the two points, using the
      /// normal form of the line. For the line (0,0) to (10,10) and the point (10,0), the numerator
      /// is -100 and the length is about 14.14, giving about 7.07. Equal end points give 0/0, which
      /// is NaN, so no caller's comparison with 7.5 succeeds.
      /// </summary>
      private float DistanceToLine(float x, float y, float x1, float y1, float x2, float y2)
      {
         return (float)System.Math.Abs((((y1 - y2) * x + (x2 - x1) * y + (x1 * y2 - x2 * y1)) / System.Math.Sqrt(System.Math.Pow(x2 - x1, 2) + System.Math.Pow(y2 - y1, 2))));
      }
      #endregion

      #region Building the editor

      /// <summary>
      /// The image lists of the editor, one resource set each: ImageList1 the side buttons (ten
      /// images), ImageList2 the preset buttons (four), ImageList3 the line styles of the list (one
      /// per style, LineStyleImageCount). Resources are named ImageListN.image&lt;index&gt;.png.
      /// </summary>
      private void CreateImageLists()
      {
         // Images are read as embedded resources from this control's own assembly.
         System.Reflection.Assembly assembly = typeof(BorderEditorControl).Assembly;
         // Unlike the other two managers, this one is created without an image size.
         ButtonImageScaling = new FarPoint.Win.DPISupporting.MultiScalingImageListResourcesManager(System.Windows.Forms.ColorDepth.Depth32Bit, false);
         for (int i = 0; i < 10; i++)
            ButtonImageScaling.AddImage(assembly, ImageList1Resource + i + ImageExtension);
         // The 32 by 32 set holds the four images loaded below.
         LabelImageScaling = new FarPoint.Win.DPISupporting.MultiScalingImageListResourcesManager(new System.Drawing.Size(32, 32), System.Windows.Forms.ColorDepth.Depth32Bit, false);
         for (int i = 0; i < 4; i++)
            LabelImageScaling.AddImage(assembly, ImageList2Resource + i + ImageExtension);
         ListImageScaling = new FarPoint.Win.DPISupporting.MultiScalingImageListResourcesManager(new System.Drawing.Size(64, 16), System.Windows.Forms.ColorDepth.Depth32Bit, false);
         for (int i = 0; i < LineStyleImageCount; i++)
            ListImageScaling.AddImage(assembly, ImageList3Resource + i + ImageExtension);
      }

      /// <summary>
      /// Gives the buttons and the style list the image lists of the current DpiScale (again after
      /// every scale change, see ScaleControl).
      /// </summary>
      private void ApplyImageLists()
      {
         // Each manager hands out an image list for the current DpiScale. The fields take them
         // crosswise by name: the button manager fills LineStyleImages, and the list manager fills
         // ColorImages.
         LineStyleImages = ButtonImageScaling.GetImageList(DpiScale);
         PresetImages = LabelImageScaling.GetImageList(DpiScale);
         ColorImages = ListImageScaling.GetImageList(DpiScale);
         // The eight side buttons share one list, so an image index means the same picture on each
         // of them.
         foreach (Button side in new Button[] { BorderLeftButton, ButtonTop, BorderTopButton, BorderRightButton, ButtonBottom, BorderBottomButton, BorderInsideHorizontalButton, BorderInsideVerticalButton })
            side.ImageList = LineStyleImages;
         foreach (Button preset in new Button[] { ButtonNone, ButtonHorizontal, ButtonVertical })
            preset.ImageList = PresetImages;
         // The list view gets the same list for small and large icons, so its view mode does not
         // change which images appear.
         LineStyleList.SmallImageList = ColorImages;
         LineStyleList.LargeImageList = ColorImages;
      }

      /// <summary>
      /// Fills the style list (one item per line style, None to SlantedDashDot, then the custom
      /// border entry at LineStyleImageCount), picks the thin line in black.
      /// </summary>
      private void InitializeControls()
      {
         // Clearing first lets the list be rebuilt without duplicating items.
         LineStyleList.Items.Clear();
         for (int i = 0; i < LineStyleImageCount; i++)
            LineStyleList.Items.Add(new ListViewItem(string.Empty, i));
         // The custom entry has no image and sits at index LineStyleImageCount, which
         // OnLineStyleChanged treats as the custom border.
         LineStyleList.Items.Add(new ListViewItem("Custom"));
         previewBox.BackColor = System.Drawing.Color.Black;
         // Selecting by the enum's integer value only works while ThinLine's value is below
         // LineStyleImageCount.
         LineStyleList.Items[(int)ComplexBorderSideStyle.ThinLine].Selected = true;
         selectedLineStyle = ComplexBorderSideStyle.ThinLine;
      }

      /// <summary>
      /// Shows the preview layout of the selection (one cell, two rows, two columns or two by two:
      /// the preview sheet of that index) with the borders of the selection's corner cells, and
      /// keeps the first cell's border for the custom border dialog.
      /// </summary>
      private void RefreshBorderState()
      {
         global::Mode mode;
         // More than one visible row and column gives Mode3, rows only Mode1, columns only Mode2,
         // otherwise Mode0.
         if (VisibleRowCount > 1)
            mode = VisibleColumnCount > 1 ? global::Mode.Mode3 : global::Mode.Mode1;
         else
            mode = VisibleColumnCount > 1 ? global::Mode.Mode2 : global::Mode.Mode0;
         PreviewControl.CurrentSelection = mode;
         // The preview sheet index is the mode's integer value, so the order of the Mode values
         // must match the order of the preview sheets.
         PreviewSpread.ActiveSheetIndex = (int)mode;
         // The layout is still switched when there is no Spread, but no borders are copied.
         if (Spread == null)
            return;
         SheetView sheet = Spread.ActiveSheet;
         // Negative selection starts are clamped to 0 so the cell lookups below stay in range.
         int firstRow = System.Math.Max(SelectionRow, 0);
         int firstColumn = System.Math.Max(SelectionColumn, 0);
         // The second preview row and column show the last row and column of the selection.
         int lastRow = selectionRowCount > 1 ? firstRow + selectionRowCount - 1 : firstRow;
         int lastColumn = selectionColumnCount > 1 ? firstColumn + selectionColumnCount - 1 : firstColumn;
         for (int r = 0; r < VisibleRowCount; r++)
         {
            for (int c = 0; c < VisibleColumnCount; c++)
            {
               IBorder border = sheet.Cells[r == 0 ? firstRow : lastRow, c == 0 ? firstColumn : lastColumn].Border;
               // Source cells map to preview cells 2 + 2 * index, so the first row and column go
               // to 2 and the next to 4, the cells the hit tests in HandleCellClick expect. Every
               // index past 0 reads the last row or column; with firstRow 3 and selectionRowCount
               // 4, row 6 is used.
               PreviewSpread.ActiveSheet.Cells[2 + 2 * r, 2 + 2 * c].Border = border;
            }
         }
         // Only the first cell's border is kept as the source border, whatever the layout.
         PreviewControl.SourceBorder = sheet.Cells[firstRow, firstColumn].Border;
      }

      #endregion

      #region Handling the editor's controls

      /// <summary>
      /// Shows which lines are on: each side button looks pressed while its line has a style.
      /// </summary>
      private void PushStateToPreview()
      {
         // Each button is paired with the style or split named in its call; these pairings are the
         // only link between button looks and styles, so after a style changes this must run again
         // for the buttons to show it.
         ShowPressed(BorderTopButton, LeftStyle != ComplexBorderSideStyle.None);
         ShowPressed(ButtonTop, StyleBottom != ComplexBorderSideStyle.None);
         ShowPressed(BorderRightButton, RightStyle != ComplexBorderSideStyle.None);
         ShowPressed(BorderBottomButton, BottomStyle != ComplexBorderSideStyle.None);
         ShowPressed(BorderLeftButton, InsideStyle != ComplexBorderSideStyle.None);
         ShowPressed(ButtonBottom, DiagonalStyle != ComplexBorderSideStyle.None);
         ShowPressed(BorderInsideHorizontalButton, IsHorizontalSplit);
         ShowPressed(BorderInsideVerticalButton, IsVerticalSplit);
      }

      private static void ShowPressed(Button button, bool pressed)
      {
         // A flat button stands for a line that is on; the standard look means it is off.
         button.FlatStyle = pressed ? FlatStyle.Flat : FlatStyle.Standard;
      }

      /// <summary>
      /// The outline preset: the outer lines of the preview take the selected style, and a custom
      /// border goes to the outline of the selection.
      /// </summary>
      private void ApplyToAllBorders(object sender, System.EventArgs e)
      {
         // The two flags are set as a pair before the preset runs, so after any of the three
         // presets at most one of them is true.
         PreviewControl.HasPendingClear = true;
         PreviewControl.HasPendingSelection = false;
         ApplyOuterBorders(sender, e);
      }

      /// <summary>
      /// The inside preset: the inner lines of the preview take the selected style, and a custom
      /// border goes to the inside lines of the selection.
      /// </summary>
      private void KeepCurrentBorder(object sender, System.EventArgs e)
      {
         // The mirror of the outline preset: the selection flag is on and the clear flag is off.
         PreviewControl.HasPendingSelection = true;
         PreviewControl.HasPendingClear = false;
         ApplySelectedBorders(sender, e);
      }

      /// <summary>
      /// The none preset: the preview loses its borders and no custom border is pending.
      /// </summary>
      private void ClearAllBorders(object sender, System.EventArgs e)
      {
         // Both flags are turned off, so no earlier preset stays pending after the borders are
         // cleared.
         PreviewControl.HasPendingClear = false;
         PreviewControl.HasPendingSelection = false;
         ClearBorders(sender, e);
      }

      /// <summary>
      /// A line style from the list becomes the style the side buttons set; any style other than
      /// the custom entry drops the border the custom dialog gave.
      /// </summary>
      private void OnLineStyleChanged(object sender, System.EventArgs e)
      {
         // Deselecting an item also raises the change with nothing selected; that case keeps the
         // current style.
         if (LineStyleList.SelectedIndices.Count == 0)
            return;
         int index = LineStyleList.SelectedIndices[0];
         // The custom entry, at index LineStyleImageCount, changes neither the style nor the
         // cached border, so a border from the custom dialog survives selecting it.
         if (index < LineStyleImageCount)
         {
            selectedLineStyle = (ComplexBorderSideStyle)index;
            PreviewControl.CachedBorder = null;
         }
      }

      /// <summary>
      /// Picks the line colour; the colour box shows it and the side buttons use it.
      /// </summary>
      private void OnColorButtonClick(object sender, System.EventArgs e)
      {
         // The dialog is disposed when the block ends, whichever button closed it.
         using (ColorDialog dialog = new ColorDialog())
         {
            // The dialog opens on the current colour, and Cancel leaves the colour box unchanged.
            dialog.Color = previewBox.BackColor;
            if (dialog.ShowDialog(this) == DialogResult.OK)
               previewBox.BackColor = dialog.Color;
         }
      }

      /// <summary>
      /// Group captions ("Presets", "Border") are followed by an etched line to the right edge.
      /// </summary>
      private void OnLabelPaint(object sender, PaintEventArgs e)
      {
         Label label = (Label)sender;
         // The text is measured with the label's own font so the rule starts just past the
         // caption.
         System.Drawing.Size text = TextRenderer.MeasureText(e.Graphics, label.Text, label.Font);
         int y = label.Height / 2;
         // Left to right, the rule runs from the text plus PaddingSmall to the right edge; right
         // to left, from 0 to just before the text. A 200-wide label with 60-wide text and padding
         // 4 gets a rule from 64 to 200.
         int x = IsRightToLeft ? 0 : text.Width + PaddingSmall;
         int right = IsRightToLeft ? label.Width - text.Width - PaddingSmall : label.Width;
         // A caption that fills the label leaves no room, and nothing is drawn.
         if (right <= x)
            return;
         // A dark line with a light line one pixel below gives the etched look.
         e.Graphics.DrawLine(System.Drawing.SystemPens.ControlDark, x, y, right, y);
         e.Graphics.DrawLine(System.Drawing.SystemPens.ControlLightLight, x, y + 1, right, y + 1);
      }

      #endregion
   }
}
