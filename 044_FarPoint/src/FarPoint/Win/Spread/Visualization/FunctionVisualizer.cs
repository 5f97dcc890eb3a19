using System;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Drawing;
using FarPoint.Win.Spread.CellType;
using Color = System.Drawing.Color;

namespace FarPoint.Win.Spread.Visualization
{
    /// <summary>
    /// Base class for visualizers that paint function results in cells.
    /// </summary>
    /// <seealso cref="GrapeCity.CalcEngine.IFunctionVisualizer" />
    public abstract class FunctionVisualizer : IFunctionVisualizer
    {
        /// <summary>
        /// Gets a value indicating whether Visual data.
        /// </summary>
        /// <value><c>true</c> if Visual data; otherwise, <c>false</c>.</value>
        public virtual bool IsVisual => true;

        /// <summary>
        /// Gets a value indicating whether the background of cell is supported.
        /// </summary>
        public virtual bool IsBackgroundSupported => true;

        /// <summary>
        /// Determines whether [is visual cell text] [the specified value].
        /// </summary>
        /// <param name="cellValue">The cell value.</param>
        /// <returns>
        /// <c>true</c> if [is visual cell text] [the specified value]; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsShowCell(object cellValue)
        {
            // A cell whose value is VisualizationData hides its text so the painted result shows
            // alone; any other value keeps its text.
            return !(cellValue is VisualizationData);
        }

        /// <summary>
        /// Applies the format.
        /// </summary>
        /// <param name="cellValue">The cell value.</param>
        /// <param name="styleFormat">The style format.</param>
        public virtual void ApplyFormat(object cellValue, ref StyleFormat styleFormat)
        {
        }

        /// <summary>
        /// Paints the cell.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        /// <param name="rect">The rectangle.</param>
        /// <param name="cellValue">The cell value.</param>
        /// <param name="styleFormat">The style format.</param>
        protected internal virtual void PaintCell(Graphics graphics, Rectangle rect, object cellValue, ref StyleFormat styleFormat, IWorksheet worksheet)
        {
        }

        /// <summary>
        /// Paints the cell.
        /// </summary>
        /// <param name="context">The drawing context.</param>
        /// <param name="rect">The rectangle.</param>
        /// <param name="cellValue">The cell value.</param>
        /// <param name="styleFormat">The style format.</param>
        protected internal virtual void PaintCell(IPaintingContext context, Rectangle rect, object cellValue, ref StyleFormat styleFormat)
        {
            // Forwards to the Graphics overload using the context's graphics and worksheet, so
            // subclasses that only override that overload still paint.
            PaintCell(context.Graphics, rect, cellValue, ref styleFormat, context.Worksheet);
        }

        /// <summary>
        /// Creates the painting context.
        /// </summary>
        protected IPaintingContext CreatePaintingContext(Graphics graphics,IWorksheet worksheet)
        {
            var sheetView = (worksheet as SpreadWorksheet2)?.SheetView;
            // Zoom with DPI support is enabled only when the worksheet is adapted to a view whose
            // spread uses ScaleMode.ZoomDpiSupport; any other worksheet gets a null view and is
            // painted at the zoom of its own worksheet view.
            return new SpreadCellPainter(null, graphics, sheetView, sheetView != null && sheetView.RalraNo.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false)
            {
                ZoomFactorIncludeDpi = sheetView?.ZoomFactor ?? (float)worksheet.View.Zoom
            };
        }

        /// <summary>
        /// Exports as image.
        /// </summary>
        /// <param name="context">The export context.</param>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <param name="value">The value.</param>
        /// <param name="result">The result.</param>
        protected bool ExportAsImage(ExportContext context, int row, int column, object value, IPrimitiveValue result)
        {
            // When the export writes drawings, the image is not produced here and the caller keeps
            // its own handling.
            if ((context.Options & ExportOptions.Drawing) != 0)
            {
                return false;
            }

            VisualizationData data = value as VisualizationData;
            if (data != null)
            {
                IValue val2 = data.Value;
                // Only a plain value result is rendered; other value types fall through and return
                // false.
                if (val2.ValueType == GrapeCity.CalcEngine.ValueType.Object)
                {
                    Worksheet worksheet = (Worksheet)context.Worksheet;
                    LayoutManager layoutManager = worksheet.LayoutManager;
                    // A column width of zero or less falls back to the sheet default (index -1);
                    // if that is also non-positive there is nothing to draw, so export is skipped.
                    int defaultColumnWidth = layoutManager.GetColumnWidth(column);
                    if (defaultColumnWidth <= 0)
                    {
                        defaultColumnWidth = layoutManager.GetColumnWidth(-1);
                        if (defaultColumnWidth <= 0)
                        {
                            return false;
                        }
                    }
                    // Row height follows the same fallback as the column width.
                    int defaultRowHeight = layoutManager.GetRowHeight(row);
                    if (defaultRowHeight <= 0)
                    {
                        defaultRowHeight = layoutManager.GetRowHeight(-1);
                        if (defaultRowHeight <= 0)
                        {
                            return false;
                        }
                    }

                    AnchorPoint startAnchorPoint = new AnchorPoint(row, 0, column, 0);
                    AnchorPoint endAnchorPoint;
                    // ZoomScale is a percentage, so 150 gives a factor of 1.5 and a 100 by 20 cell
                    // becomes a 150 by 30 picture.
                    double scaleFactor = worksheet.View.ZoomScale / 100f;
                    int width;
                    int height;
                    // For a merged range the picture spans every column and row up to Column2 and
                    // Row2, summing their widths and heights before scaling.
                    if (layoutManager.FindMergedCell(row, column, out var mergedRange))
                    {
                        width = defaultColumnWidth;
                        height = defaultRowHeight;
                        int toColumn = mergedRange.Column2;

                        int curWidth = defaultColumnWidth;
                        for (int nextColumn = column + 1; nextColumn <= toColumn; nextColumn++)
                        {
                            curWidth = layoutManager.GetColumnWidth(nextColumn);
                            width += curWidth;
                        }
                        int toRow = mergedRange.Row2;
                        int curHeight = defaultRowHeight;
                        for (int nextRow = row + 1; nextRow <= toRow; nextRow++)
                        {
                            curHeight = layoutManager.GetRowHeight(nextRow);
                            height += curHeight;
                        }

                        width = (int)Utils.GetScaleSize(width, scaleFactor);
                        height = (int)Utils.GetScaleSize(height, scaleFactor);

                        // The end anchor sits in the last row and column at an offset equal to
                        // that cell's full scaled size, so the picture reaches its far edge; for a
                        // one-column merge curWidth stays the first column's width.
                        endAnchorPoint = new AnchorPoint(toRow, Utils.GetScaleSize(curHeight, scaleFactor), toColumn, Utils.GetScaleSize(curWidth, scaleFactor));
                    }
                    else
                    {
                        width = (int)Utils.GetScaleSize(defaultColumnWidth, scaleFactor);
                        height = (int)Utils.GetScaleSize(defaultRowHeight, scaleFactor);
                        // Unmerged cells end in the same cell, offset by the scaled width and
                        // height.
                        endAnchorPoint = new AnchorPoint(row, height, column, width);
                    }
                    Bitmap bmp;
                    using (CompatibleBitmap backBmp = CompatibleBitmap.Create(IntPtr.Zero, width, height))
                    {
                        Styles styles = worksheet.Workbook.Styles;
                        CfExecutedResult result2;
                        if (styles.GetRenderStyle(worksheet, row, column, CellRenderOptions.None, out result2))
                        {
                            // Normalizing only happens when a render style was found; otherwise
                            // the default result2 format is passed to PaintCell.
                            styles.Normalize(ref result2);
                        }

                        Graphics g = backBmp.Graphics;
                        // The bitmap is cleared to white first, so a background the visualizer
                        // leaves unpainted exports as white.
                        g.Clear(Color.White);
                        var paintingContext = CreatePaintingContext(g, worksheet);
                        PaintCell(paintingContext, new Rectangle(0, 0, width, height), data, ref result2.Format);
                        // The GDI bitmap is copied into a managed Bitmap before the using block
                        // disposes the compatible bitmap.
                        bmp = backBmp.ToBitmap();
                    }

                    var imgStream = new MemoryStream();
                    bmp.Save(imgStream, ImageFormat.Png);
                    bmp.Dispose();
                    // The stream is rewound so the picture reads the PNG from its start; the
                    // stream itself is handed to the picture and is not disposed here.
                    imgStream.Seek(0, SeekOrigin.Begin);

                    var pic = new GrapeCity.Spreadsheet.Drawing.Picture(imgStream, "image/png");
                    // Free placement keeps the picture from moving or resizing with the cells it
                    // covers.
                    pic.Placement = Placement.FreeFloating;
                    pic.StartAnchorPoint = startAnchorPoint;
                    pic.EndAnchorPoint = endAnchorPoint;
                    // A true return tells the caller the cell was exported as a picture.
                    result.SetValue((IEvaluationContext)null, (object)pic);
                    return true;
                }
            }
            return false;
        }
    }
}
