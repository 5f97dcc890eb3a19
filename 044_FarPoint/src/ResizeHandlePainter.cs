/*
 * Draws a selection frame of eight square handles at the corners and edge midpoints just outside a
 * drawing object's rectangle, and widens the selection bounds to make room for them. Handle size
 * scales with the surface DPI, and each handle is filled and then outlined.
 */
using GrapeCity.Spreadsheet.Drawing;
using System;
using System.Drawing;

internal class ResizeHandlePainter : SelectionRenderer2
{
  /// <summary>
  /// Half of HandleSize, given to the base class.
  /// </summary>
  private protected override int HandleHalfSize => 3;
  private const int HandleSize = 6;

  public override void DrawSelection(
    SpreadDrawingContext graphics,
    DrawingObject drawingObject,
    GrapeCity.Drawing.Rectangle drawRect,
    bool isFocused,
    double angle,
    bool unscaled,
    bool drawMask)
  {
    System.Drawing.Graphics surface = graphics.DrawingSurface;
    float left = (float) drawRect.X - 1f;
    float top = (float) drawRect.Y - 1f;
    float right = (float) drawRect.Right + 1f;
    float bottom = (float) drawRect.Bottom + 1f;
    float centerX = (float) ((double) drawRect.X + (double) drawRect.Width / 2.0);
    float centerY = (float) ((double) drawRect.Y + (double) drawRect.Height / 2.0);
    System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(-7237231));
    System.Drawing.Brush brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(-1));
    // The scale is relative to 96 DPI, and 6 × scale is rounded away from zero: 144 DPI gives 9,
    // and 120 DPI gives 7.5, which rounds to 8.
    float dpiScale = surface.DpiX / 96f;
    int size = (int) Math.Round((double) (HandleSize * dpiScale), MidpointRounding.AwayFromZero);
    // Corner handles sit wholly outside the rect after it is grown by one pixel. Edge handles are
    // centred using size/2 with integer division, so a size of 9 offsets them by 4.
    surface.FillRectangle(brush, left - (float) size, top - (float) size, (float) size, (float) size);
    surface.DrawRectangle(pen, left - (float) size, top - (float) size, (float) size, (float) size);
    surface.FillRectangle(brush, centerX - (float) (size / 2), top - (float) size, (float) size, (float) size);
    surface.DrawRectangle(pen, centerX - (float) (size / 2), top - (float) size, (float) size, (float) size);
    surface.FillRectangle(brush, right, top - (float) size, (float) size, (float) size);
    surface.DrawRectangle(pen, right, top - (float) size, (float) size, (float) size);
    surface.FillRectangle(brush, right, centerY - (float) (size / 2), (float) size, (float) size);
    surface.DrawRectangle(pen, right, centerY - (float) (size / 2), (float) size, (float) size);
    surface.FillRectangle(brush, right, bottom, (float) size, (float) size);
    surface.DrawRectangle(pen, right, bottom, (float) size, (float) size);
    surface.FillRectangle(brush, centerX - (float) (size / 2), bottom, (float) size, (float) size);
    surface.DrawRectangle(pen, centerX - (float) (size / 2), bottom, (float) size, (float) size);
    surface.FillRectangle(brush, left - (float) size, bottom, (float) size, (float) size);
    surface.DrawRectangle(pen, left - (float) size, bottom, (float) size, (float) size);
    surface.FillRectangle(brush, left - (float) size, centerY - (float) (size / 2), (float) size, (float) size);
    surface.DrawRectangle(pen, left - (float) size, centerY - (float) (size / 2), (float) size, (float) size);
    pen.Dispose();
    brush.Dispose();
  }

  public override void GetSelectionBounds(
    DrawingObject drawingObject,
    ref GrapeCity.Drawing.Rectangle bounds,
    GrapeCity.Drawing.Rectangle rcSheet,
    bool isFocused,
    float dpiScale)
  {
    // Grows the bounds by 6 × dpiScale on every side to cover the handles; the base class is not
    // called.
    bounds.Inflate(6f * dpiScale, 6f * dpiScale);
  }

  /// <summary>
  /// Passes every argument straight through to the base class.
  /// </summary>
  public override void GetRotatedCorners(
    DrawingObject drawingObj,
    GrapeCity.Drawing.Rectangle rect,
    float dpiScale,
    out bool horzCrossed,
    out bool vertCrossed,
    out System.Drawing.Point pt1,
    out System.Drawing.Point pt2,
    out System.Drawing.Point pt3,
    out System.Drawing.Point pt4) =>
    base.GetRotatedCorners(drawingObj, rect, dpiScale, out horzCrossed, out vertCrossed, out pt1, out pt2, out pt3, out pt4);
}
