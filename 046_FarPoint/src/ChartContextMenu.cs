/*
 * Shows a small menu over a chart shape that is being moved or resized, offering to finish the
 * move or resize, copy, or cancel. Items are found by fixed Name keys ("Move", "Copy", "Cancel")
 * while their visible text comes from localized resources. Icons are rebuilt at paint time to
 * match the DPI of the graphics being drawn on. Closing the menu any way other than clicking an
 * item is routed through the same path as clicking Cancel, so the shape's pending change is
 * reverted.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread.Chart;

internal class ChartContextMenu : System.Windows.Forms.ContextMenuStrip
    {
        #region Fields (3) 

        private FarPoint.Win.Spread.Chart.ChartShape shape;
        /// <summary>
        /// -1 can never equal a DPI ratio, so the first paint always loads the icons.
        /// </summary>
        private float currentScale = -1; // to force an update
        private System.Drawing.Size iconSize;
        #endregion Fields 

        #region Constructors (1) 

        public ChartContextMenu(FarPoint.Win.Spread.Chart.ChartShape handler, bool moving)
        {
            shape = handler;
            base.Renderer = new MenuItemRenderer();
            iconSize = SpreadChartContextMenuStrip.IconSize;
            // The first item is named "Move" even when its text reads Resize, so OnItemClicked and
            // UpdateImage use one key for both modes.
            this.Items.Add(new ToolStripMenuItem((moving
                                                      ? SpreadResources.ResourceStrings2.GetString("RalraNo.ChartContextMenu.Move")
                                                      : SpreadResources.ResourceStrings2.GetString("RalraNo.ChartContextMenu.Resize")), null, null, "Move"));
            this.Items.Add(new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RalraNo.ChartContextMenu.Copy"), null, null, "Copy"));
            this.Items.Add(new ToolStripSeparator());
            this.Items.Add(new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RalraNo.ChartContextMenu.Cancel"), null, null, "Cancel"));
        }
        #endregion Constructors 

        #region Overridden Methods (4) 

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // 96 DPI gives a scale of 1; at 144 DPI the scale is 1.5, so a 16x16 icon size would
            // become 24x24.
            UpdateScale(e.Graphics.DpiX / 96);
            base.OnPaint(e);
        }
        private void UpdateScale(float scale)
        {
            // Images are reloaded only when the scale changes, not on every paint.
            if (currentScale != scale)
            {
                currentScale = scale;
                // The int casts truncate, so fractional pixel sizes round down.
                ImageScalingSize = new Size((int)(scale * iconSize.Width), (int)(scale * iconSize.Height));
                Assembly resource = typeof(ChartContextMenu).Assembly;
                // Only Move and Copy get icons; Cancel has none.
                UpdateImage(resource, "Move", "FarPoint.Win.Spread.SpreadResources.Chart.Move.gif");
                UpdateImage(resource, "Copy", "FarPoint.Win.Spread.SpreadResources.Chart.Copy.gif");
                // Item sizes depend on ImageScalingSize, so layout must be redone after it
                // changes.
                PerformLayout();
            }
        }

        private void UpdateImage(Assembly resource, string name, string path)
        {
            ToolStripItem button = this.Items[name];
            if (button.Image != null)
            {
                // The old image is disposed before it is replaced so its GDI resources are not
                // held until finalization.
                button.Image.Dispose();
            }
            button.Image = DPIUtils.GetImage(resource, path, currentScale);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (ToolStripItem item in this.Items)
                {
                    if (item.Image != null)
                    {
                        item.Image.Dispose();
                    }
                }
            }
            base.Dispose(disposing);
        }

        protected override void OnItemClicked(ToolStripItemClickedEventArgs e)
        {
            // With no active inner object the click does nothing here apart from the base
            // handling.
            if (shape.activeInnerObject != null)
            {
                // The rectangle is taken before any state is reset, because both the undo action
                // and the repaint region need the pre-change bounds.
                System.Drawing.Rectangle pos = shape.activeInnerObject.Rectangle;
                shape.IsDragging = false;
                switch (e.ClickedItem.Name)
                {
                    case "Move":
                        {
                            // A synthetic left-button mouse-up lets the shape commit the move or
                            // resize through its normal path; the drag flags are then cleared.
                            shape.DoMouseUp(this, new MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, 0, 0, 0));

                            shape._isMoving = shape._isMovingStarted = shape.resizingStarted = shape._isResizingSet = false;
                            shape.resizeHandle = -1;
                            ((FarPoint.Win.Spread.RalraNo)shape.Parent).MouseProcessingSkipped = true;
                            break;
                        }
                    case "Copy":
                    case "Cancel":
                        {
                            // Copy and Cancel both revert the in-progress change first; Copy then
                            // records a chart action using the saved rectangle.
                            shape.ChangingCancel();
                            FarPoint.Win.Spread.RalraNo spread = (FarPoint.Win.Spread.RalraNo)shape.Parent;
                            FarPoint.Win.Spread.SpreadView view = spread.ActiveView;
                            view.StopScrollTimer();
                            if (e.ClickedItem.Name.Equals("Copy"))
                            {
                                var oe = new FarPoint.Win.Spread.Chart.SpreadChartUndoAction(shape.SheetView, (FarPoint.Win.Spread.Chart.SpreadChart)shape, pos);
                                // With undo enabled the action goes through the undo manager so it
                                // can be undone; otherwise it is performed directly.
                                if (view.AllowUndoInternal)
                                    view.UndoManager.PerformUndoAction(oe);
                                else oe.PerformAction(this);
                            }
                            RefreshChart(pos);
                            break;
                        }
                }
            }
            base.OnItemClicked(e);
        }
        /// <summary>
        /// Escape, clicking elsewhere or losing focus all arrive here without an item click, and
        /// are handled as a Cancel click.
        /// </summary>
        protected override void OnClosing(ToolStripDropDownClosingEventArgs e)
        {
            // Make sure it really closed
            if (e.CloseReason != ToolStripDropDownCloseReason.ItemClicked)
            {
                var args = new ToolStripItemClickedEventArgs(Items["Cancel"]);
                OnItemClicked(args);
            }
            base.OnClosing(e);
        }
        #endregion Overridden Methods 

        #region Methods (1) 

        // Private Methods (1) 

        private void RefreshChart(System.Drawing.Rectangle pos)
        {
            Refresh();
            // The rectangle is shifted by the shape's paint offset before it is used to invalidate
            // the parent control.
            pos.Offset(shape.paintOffsetX, shape.paintOffsetY);
            shape.Parent.Invalidate(pos);
            // Update forces the invalidated area to repaint immediately rather than waiting for
            // the message queue.
            shape.Parent.Update();
        }
        #endregion Methods 
    }
