using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Text;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using System.Reflection;
using FarPoint.Win.DPISupporting;

/// <summary>
/// Create menu when mouse down on a chart shape when designing form on runtime it will shot up and have 3 commands Move,Copy,Cancel
/// </summary>
internal class ChartContextMenu : ContextMenuStrip
{
    // Fields
    private ChartShape _shape;
    private Size _BaseMenuSize;
    // This value is updated when the menu is painted at a new DPI
    private float _lastDpiFactor = -1;

    // Methods
    public ChartContextMenu(ChartShape shape, bool isMove)
    {
        // The shape is read on every item click and is never replaced, so one menu serves only the
        // chart it was built for.
        this._shape = shape;
        this.Renderer = new MenuRenderer();

        // Unscaled icon size; UpdateImageScale multiplies it by the DPI factor, e.g. 16x16 at 144
        // DPI (factor 1.5) becomes 24x24.
        _BaseMenuSize = SpreadChartContextMenuStrip.DefaultIconSize;
        // Items are found later by their Name ("Move", "Copy", "Cancel"), not by the localized
        // text, so these names must stay in step with OnItemClicked and UpdateItemImage.
        this.Items.Add(new ToolStripMenuItem(isMove ? SpreadResources.ResourceManager.GetString("RalraNo.ChartContextMenu.Move") : SpreadResources.ResourceManager.GetString("RalraNo.ChartContextMenu.Resize"), null, null, "Move"));        //RalraNo.ChartContextMenu.Move
        this.Items.Add(new ToolStripMenuItem(SpreadResources.ResourceManager.GetString("RalraNo.ChartContextMenu.Copy"), null, null, "Copy"));         //RalraNo.ChartContextMenu.Copy
        this.Items.Add(new ToolStripSeparator());     //  -
        this.Items.Add(new ToolStripMenuItem(SpreadResources.ResourceManager.GetString("RalraNo.ChartContextMenu.Cancel"), null, null, "Cancel"));      //RalraNo.ChartContextMenu.Cancel
    }

    /// <summary>
    /// OnPaint
    /// </summary>
    /// <param name="e"></param>
    protected override void OnPaint(PaintEventArgs e)
    {
        // 96 DPI is the 100% baseline, so the factor is 1.0 there and 1.25 at 120 DPI.
        var dpiXFactor = e.Graphics.DpiX / 96.0f;
        UpdateImageScale(dpiXFactor);
        base.OnPaint(e);
    }

    /// <summary>
    /// Based on the DPI scale factor, updates the image scale size.
    /// </summary>
    /// <param name="dpiFactor">The DPI scale factor.</param>
    private void UpdateImageScale(float dpiFactor)
    {
        // Starts at -1 so the first paint always loads images; later paints reload only when the
        // DPI changes.
        if (_lastDpiFactor != dpiFactor)
        {
            _lastDpiFactor = dpiFactor;

            // Update the image scale size factor.
            ImageScalingSize = new Size((int)(dpiFactor * _BaseMenuSize.Width), (int)(dpiFactor * _BaseMenuSize.Height));

            // Update all the tool strip images.
            var assembly = typeof(ChartContextMenu).Assembly;
            UpdateItemImage(assembly, "Move", "FarPoint.Win.Spread.SpreadResources.Chart.Move.gif");
            UpdateItemImage(assembly, "Copy", "FarPoint.Win.Spread.SpreadResources.Chart.Copy.gif");

            // Apply the layout again, to apply the scaled image sizes.
            PerformLayout();
        }
    }

    /// <summary>
    /// Updates the tool strip image for the specified item.
    /// </summary>
    /// <param name="assembly">The assembly name.</param>
    /// <param name="itemName">Name of the item.</param>
    /// <param name="resourceName">Name of the resource.</param>
    private void UpdateItemImage(Assembly assembly, string itemName, string resourceName)
    {
        var toolStripItem = Items[itemName];
        // Dispose the old image and update with a new image.
        if (toolStripItem.Image != null)
        {
            // Each reload creates a new image, so the previous one is released here to avoid
            // leaking GDI handles.
            toolStripItem.Image.Dispose();
        }
        toolStripItem.Image = DPIUtils.GetImage(assembly, resourceName, _lastDpiFactor);
    }

    /// <summary>
    /// Clean resource
    /// </summary>
    /// <param name="disp"></param>
    protected override void Dispose(bool disp)
    {
        if (disp)
        {
            // The separator has no image, so the null check skips it.
            foreach (var item in Items)
            {
                var toolItem = item as ToolStripItem;
                if (toolItem.Image != null)
                {
                    toolItem.Image.Dispose();
                }
            }
        }

        base.Dispose(disp);
    }
    /// <summary>
    /// On item clicked, choose Move, Copy or Cancel.
    /// If ctx menu gets closed not due to a selection, assume Cancel as well. Believe the ctx menu should handle the dropdown closing itself,
    /// but it doesn't...
    /// </summary>
    /// <param name="e"></param>
    protected override void OnItemClicked(ToolStripItemClickedEventArgs e)
    {
        // Both a click and a close that is not from a click come through here, so this may run
        // twice for one menu.
        if (_shape.actualRect != null)
        {
            Rectangle rect = _shape.actualRect.Rectangle;
            // Dragging stops before any choice so later mouse moves no longer move the shape.
            _shape.drag = false;

            switch (e.ClickedItem.Name)
            {
                case "Move":
                    // A synthetic left mouse-up at 0,0 commits the pending move or resize as if
                    // the user released the button.
                    _shape.DoMouseUp(this,
                        new MouseEventArgs(
                            System.Windows.Forms.MouseButtons.Left,
                            1,
                            0,
                            0,
                            0));

                    // Clears every edit mode together so the shape returns to idle whichever mode
                    // was active.
                    _shape.InsertMode
                        = _shape.ResizeMode
                        = _shape.MoveMode
                        = _shape.CopyMode = false;
                    _shape.ResizeHandle = -1;

                    ((RalraNo)_shape.Parent).isNoteVisible = true;
                    break;

                case "Copy":
                case "Cancel":
                    // Copy also restores the original shape first; the copy is then added at the
                    // rectangle saved before the cancel.
                    _shape.ChangingCancel();

                    RalraNo ralraNo = (RalraNo)_shape.Parent;
                    SpreadView spreadView = ralraNo.ActiveView;

                    // Stopped before the copy is inserted so auto-scroll during the drag cannot
                    // shift the view afterwards.
                    spreadView.StopScrollTimer();

                    if (e.ClickedItem.Name.Equals("Copy"))
                    {
                        SpreadChart copyChart = (SpreadChart)_shape.Clone();
                        // Gives the clone a placeholder name so it does not share the original
                        // chart's name.
                        copyChart.Name = FarPoint.Win.ElementWindowless.DYNAMICNAME;

                        var action = new SpreadChartUndoAction(_shape.SheetView, copyChart, rect);
                        // With undo on, the undo manager runs the action and records it; otherwise
                        // it runs directly and cannot be undone.
                        if (spreadView.UndoEnabled)
                        {
                            spreadView.UndoManager.PerformUndoAction(action);
                        }
                        else
                        {
                            action.PerformAction(this);
                        }
                    }

                    Cancel(rect);
                    break;
            }
        }
        base.OnItemClicked(e);
    }

    /// <summary>
    /// OnClosing (e.g. if they clicked outside ctx menu without choosing)
    /// </summary>
    /// <param name="e"></param>
    protected override void OnClosing(ToolStripDropDownClosingEventArgs e)
    {
        // Closing from a click was already handled in OnItemClicked; any other close is treated as
        // Cancel.
        if (e.CloseReason != ToolStripDropDownCloseReason.ItemClicked)
        {
            // Don't seem to be able to rely on ctx menu closing properly, so run cancel code if not closing from an item closed.

            var toolStripItem = Items["Cancel"];
            ToolStripItemClickedEventArgs tsce = new ToolStripItemClickedEventArgs(toolStripItem);
            OnItemClicked(tsce);
        }

        base.OnClosing(e);
    }

    /// <summary>
    /// Cancel
    /// </summary>
    /// <param name="rect"></param>
    private void Cancel(Rectangle rect)
    {
        Refresh();
        // The saved rectangle is offset by the activation offset so the repaint covers where the
        // shape was drawn.
        rect.Offset(_shape.ActivatingOffsetX, _shape.ActivatingOffsetY);
        _shape.Parent.Invalidate(rect);
        // Forces the repaint now instead of waiting for the next paint message.
        _shape.Parent.Update();
    }
}
