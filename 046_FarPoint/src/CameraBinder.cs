using System.Collections.Generic;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;

/// <summary>
/// Keeps the camera shapes of a sheet bound to the cells they show: when cells of a source
/// range change, the cameras over them lay out their picture again and repaint.
/// </summary>
internal class CameraBinder
{
    private readonly List<SpreadCameraShape> cameras = new List<SpreadCameraShape>();
    private SheetView sheetView;
    private bool enabled = true;

    public CameraBinder(SheetView sheetView)
    {
        this.sheetView = sheetView;
    }

    /// <summary>Gets or sets the sheet of the cameras.</summary>
    public SheetView SheetView
    {
        get { return this.sheetView; }
        set { this.sheetView = value; }
    }

    /// <summary>Starts following the camera.</summary>
    public void Register(SpreadCameraShape camera)
    {
        if (camera != null && !this.cameras.Contains(camera))
        {
            this.cameras.Add(camera);
        }
    }

    /// <summary>Stops following the camera.</summary>
    public void Unregister(SpreadCameraShape camera)
    {
        this.cameras.Remove(camera);
    }

    /// <summary>Turns the updates of the cameras on or off; turning them on refreshes the cameras.</summary>
    public void SetEnabled(bool enabled)
    {
        this.enabled = enabled;
        if (enabled)
        {
            this.Refresh();
        }
    }

    /// <summary>Lays the pictures of every camera out again and repaints them.</summary>
    public void Refresh()
    {
        if (!this.enabled)
        {
            return;
        }
        foreach (SpreadCameraShape camera in this.cameras.ToArray())
        {
            camera.RefreshSourceRange();
            camera.ResetLayout(true);
            camera.Refresh();
        }
    }

    /// <summary>Takes the source ranges of every camera again (after the sheet was restored).</summary>
    public void Restore()
    {
        foreach (SpreadCameraShape camera in this.cameras.ToArray())
        {
            camera.RefreshSourceRange();
        }
        this.Refresh();
    }

    /// <summary>Repaints every camera.</summary>
    public void Invalidate()
    {
        if (!this.enabled)
        {
            return;
        }
        foreach (SpreadCameraShape camera in this.cameras.ToArray())
        {
            camera.Refresh();
        }
    }

    /// <summary>
    /// Lays out again the cameras whose source is on the sheet and meets the range (all of them
    /// for a null range).
    /// </summary>
    public void InvalidateShapes(SheetView sheet, CellRange range, bool inOutline, bool force, bool recalculate)
    {
        if (!this.enabled && !force)
        {
            return;
        }
        foreach (SpreadCameraShape camera in this.cameras.ToArray())
        {
            SheetCellRange source = camera.DataSource;
            if (source == null || (source.SheetView != null && source.SheetView != sheet))
            {
                continue;
            }
            if (range == null || source.Intersects(range))
            {
                camera.UpdateLayoutIfNeeded(recalculate || inOutline, sheet,
                    range == null ? -1 : range.Row, range == null ? -1 : range.RowCount,
                    range == null ? -1 : range.Column, range == null ? -1 : range.ColumnCount);
                camera.Refresh();
            }
        }
    }

    /// <summary>Binds the cameras showing the range again after the formula of a camera changed.</summary>
    public void UpdateBinding(SheetCellRange source)
    {
        this.UpdateSource(source);
    }

    /// <summary>Takes the source again for the cameras whose source is the range.</summary>
    public void UpdateSource(SheetCellRange source)
    {
        foreach (SpreadCameraShape camera in this.cameras.ToArray())
        {
            if (source == null || source.Equals(camera.DataSource))
            {
                camera.RefreshSourceRange();
                camera.ResetLayout(true);
                camera.Refresh();
            }
        }
    }
}
