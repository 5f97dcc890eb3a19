/*
 * Supplies the right-click menu for a SpreadChart hosted in a RalraNo sheet. It builds its items
 * from shared static factories, and each item's Name string is the key that dispatches a click.
 * Clicks go first through OnItemClicked, which handles edit and formatting items itself.
 * Everything else goes through DispatchItemClick, which either calls this strip's virtual handlers
 * or runs the static helpers for a plain ContextMenuStrip. Handlers run commands through the
 * active view's undo manager or show dialogs built by overridable factory methods. Every modal
 * dialog disables the chart's tooltip while it is open, and closing the menu enables it again.
 */
namespace FarPoint.Win.Spread.Chart
{
    using FarPoint.Win;
    using FarPoint.Win.Chart;
    using FarPoint.Win.Chart.Design;
    using FarPoint.Win.DPISupporting;
    using FarPoint.Win.Spread.Dialogs;
    using FarPoint.Win.Spread.Controls;
    using FarPoint.Win.Spread;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;
    using System.Reflection;

    /// <summary>
    /// Keeps the strip out of the toolbox, gives it an embedded icon and uses the plain component
    /// designer.
    /// </summary>
    [ToolboxItem(false), ToolboxBitmap(typeof(SpreadChartContextMenuStrip), "SpreadChartContextMenuStrip.ico"), Designer("System.ComponentModel.Design.ComponentDesigner, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public class SpreadChartContextMenuStrip : ContextMenuStripEx
    {
        /// <summary>
        /// Scale factor (DpiX / 96) last used to load the switch icon. It starts at -1 so the first
        /// paint always loads the icon.
        /// </summary>
        private float _dpiXPrev = -1f;
        /// <summary>
        /// The chart the menu acts on. Only Attach sets it, and only when the chart belongs to a
        /// sheet with a RalraNo.
        /// </summary>
        private SpreadChart _spreadChart;
        /// <summary>
        /// A 16 by 16 pixel icon size made available to other code in the assembly.
        /// </summary>
        internal static Size DefaultIconSize = new System.Drawing.Size(0x10, 0x10);
        /// <summary>
        /// Becomes true once the Renderer has been assigned, through OnRendererChanged. After that,
        /// Attach stops replacing the renderer with the skin's one.
        /// </summary>
        private bool m_autoRenderer;
        /// <summary>
        /// Holds the chart's IsSelectingData value from before SelectData forced it to true, so
        /// OnSelectDataSourceClosed can restore it. It is static and holds a single value, so each
        /// SelectData call overwrites it.
        /// </summary>
        private static bool _savedSelectingData;

        /// <summary>
        /// Hidden from the property grid; the getter and setter only pass through to the base
        /// property.
        /// </summary>
        [Browsable(false)]
        public override System.Drawing.Image BackgroundImage
        {
            get
            {
                return base.BackgroundImage;
            }
            set
            {
                base.BackgroundImage = value;
            }
        }

        /// <summary>
        /// Reloads the switch icon for the DPI of the surface being painted before the base paint
        /// runs. For example, a 144 DPI graphics object gives a factor of 1.5.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            this.SetImages((float)(e.Graphics.DpiX / 96f));
            base.OnPaint(e);
        }

        /// <summary>
        /// Does work only when the scale factor has changed since the last call, so repeated paints
        /// at the same DPI reuse the current image. The icon shows the view the item switches to: a
        /// null chart or a 3D chart gets the 2D image, and a 2D chart gets the 3D image.
        /// PerformLayout runs afterwards because the new image can have a different size.
        /// </summary>
        private void SetImages(float dpiX)
        {
            SpreadChart spreadChart = this._spreadChart;
            if (this._dpiXPrev != dpiX)
            {
                this._dpiXPrev = dpiX;
                Assembly assembly = typeof(SpreadChartContextMenuStrip).Assembly;
                string str = "Chart.Chart" + (((spreadChart == null) || (spreadChart.ViewType == ChartViewType.View3D)) ? "2D.gif" : "3D.gif");
                this.CustomSetImage(assembly, "Switch", "FarPoint.Win.Spread.SpreadResources." + str);
                base.PerformLayout();
            }
        }

        /// <summary>
        /// Looks the item up by its Name in the strip's Items. The old image is disposed before it
        /// is replaced, because the strip owns the images it loads.
        /// </summary>
        private void CustomSetImage(Assembly assembly, string itemName, string imageName)
        {
            ToolStripItem item = base.Items[itemName];
            if (item.Image != null)
            {
                item.Image.Dispose();
            }
            item.Image = DPIUtils.GetImage(assembly, imageName, this._dpiXPrev);
        }

        /// <summary>
        /// Builds a menu with no chart and the default renderer; Attach can bind a chart later.
        /// </summary>
        public SpreadChartContextMenuStrip()
            : this((SpreadChart)null, (ToolStripRenderer)null)
        {
        }

        /// <summary>
        /// Attaches first, so _spreadChart is already set when CreateFormatItems picks the switch
        /// item's text and icon. An explicit renderer is assigned after Attach, so it replaces any
        /// skin renderer Attach chose. The result has sixteen entries: four edit items, "sep1",
        /// four chart items, a separator, then the six format entries.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public SpreadChartContextMenuStrip(SpreadChart spreadChart, ToolStripRenderer renderer = null)
        {
            ToolStripItem[] toolStripItemArray;
            if (spreadChart != null)
            {
                this.Attach(spreadChart);
            }
            if (renderer != null)
            {
                this.Renderer = renderer;
            }
            float scaleFactor = DPIUtils.ScaleFactor;
            Assembly assembly = typeof(SpreadChartContextMenuStrip).Assembly;
            ResourceManager manager = SpreadResources.ResourceManager;
            base.Items.AddRange(CreateEditItems(true));
            ToolStripSeparator separator = new ToolStripSeparator {
                Name = "sep1"
            };
            base.Items.Add(separator);
            ToolStripItemCollection items = base.Items;
            toolStripItemArray = CreateChartItems();
            items.AddRange(toolStripItemArray);
            base.Items.Add(new ToolStripSeparator());
            base.Items.AddRange(CreateFormatItems(this._spreadChart, false));
            this.UpdateContextMenuItems();
        }

        /// <summary>
        /// Returns Cut, Copy, Paste and Delete with images scaled to the current DPI. The fourth
        /// constructor argument becomes each item's Name, which OnItemClicked matches against. Cut
        /// is a ChartContextMenuItem; the other three are plain ToolStripMenuItem objects.
        /// </summary>
        internal static ToolStripItem[] CreateEditItems(bool addCopyItem = true)
        {
            ToolStripItem[] itemArray;
            Assembly assembly;
            float scaleFactor;
            ResourceManager manager;
            assembly = typeof(SpreadChartContextMenuStrip).Assembly;
            scaleFactor = DPIUtils.ScaleFactor;
            manager = SpreadResources.ResourceManager;
            itemArray = new ToolStripItem[] { new ChartContextMenuItem(manager.GetString("RalraNo.ChartContextMenu.Cut"), DPIUtils.GetImage(assembly, "FarPoint.Win.Spread.SpreadResources.Chart.Cut.gif", scaleFactor), null, "Cut"), new ToolStripMenuItem(manager.GetString("RalraNo.ChartContextMenu.Copy2"), DPIUtils.GetImage(assembly, "FarPoint.Win.Spread.SpreadResources.Chart.Copy.gif", scaleFactor), null, "Copy"), new ToolStripMenuItem(manager.GetString("RalraNo.ChartContextMenu.Paste"), DPIUtils.GetImage(assembly, "FarPoint.Win.Spread.SpreadResources.Chart.Paste.gif", scaleFactor), null, "Paste"), new ToolStripMenuItem(manager.GetString("RalraNo.ChartContextMenu.Delete"), DPIUtils.GetImage(assembly, "FarPoint.Win.Spread.SpreadResources.Chart.Delete.gif", scaleFactor), null, "Delete") };
            return itemArray;
        }

        /// <summary>
        /// With axis false, the array holds six slots: FormatChart, FormatDataLabel,
        /// FormatDataPoint, SetTotalPoint, a separator and Switch. With axis true it holds three:
        /// FormatChart (with the chart-area text), a separator and Switch. The separator and Switch
        /// are always written to the last two slots, whichever length was chosen.
        /// </summary>
        internal static ToolStripItem[] CreateFormatItems(SpreadChart spreadChart, bool axis = false)
        {
            float scaleFactor;
            Assembly assembly;
            ResourceManager manager;
            scaleFactor = DPIUtils.ScaleFactor;
            assembly = typeof(SpreadChartContextMenuStrip).Assembly;
            manager = SpreadResources.ResourceManager;
            // Three slots in axis mode (indices 0 to 2), six otherwise (indices 0 to 5).
            ToolStripItem[] itemArray = new ToolStripItem[axis ? 3 : 6];
            System.Drawing.Image image = DPIUtils.GetImage(assembly, "FarPoint.Win.Spread.SpreadResources.Chart.ChangeProperties.gif", scaleFactor);
            // The same ChangeProperties image object is shared by FormatChart and FormatDataPoint.
            itemArray[0] = new ToolStripMenuItem(manager.GetString(axis ? "RalraNo.ChartContextMenu.FormatChartArea" : "RalraNo.ChartContextMenu.FormatChart"), image, null, "FormatChart");
            if (!axis)
            {
                itemArray[1] = new ToolStripMenuItem(manager.GetString("RalraNo.ChartContextMenu.FormatDataLabel"), DPIUtils.GetImage(assembly, "FarPoint.Win.Spread.SpreadResources.Chart.ChartFormatLabel.png", scaleFactor), null, "FormatDataLabel");
                itemArray[2] = new ToolStripMenuItem(manager.GetString("RalraNo.ChartContextMenu.FormatDataPoint"), image, null, "FormatDataPoint");
                itemArray[3] = new ToolStripMenuItem(manager.GetString("RalraNo.ChartContextMenu.SetTotalPoint"), DPIUtils.GetImage(assembly, "FarPoint.Win.Spread.SpreadResources.Chart.total_icon.gif", scaleFactor), null, "SetTotalPoint");
            }
            // Index 1 when axis is true, index 4 otherwise.
            itemArray[itemArray.Length - 2] = new ToolStripSeparator();
            // A null chart is treated like a 3D chart, so the item offers the 2D view. A 2D chart
            // gets the 3D text and icon.
            bool flag = (spreadChart == null) || (spreadChart.ViewType == ChartViewType.View3D);
            ToolStripMenuItem item = new ToolStripMenuItem(manager.GetString(flag ? "RalraNo.ChartContextMenu.2DView" : "RalraNo.ChartContextMenu.3DView"), DPIUtils.GetImage(assembly, "FarPoint.Win.Spread.SpreadResources." + (flag ? "Chart.Chart2D.gif" : "Chart.Chart3D.gif"), scaleFactor), null, "Switch") {
                // The Tag records the view type at build time; with no chart it is View3D.
                Tag = (spreadChart != null) ? spreadChart.ViewType : ChartViewType.View3D
            };
            itemArray[itemArray.Length - 1] = item;
            return itemArray;
        }

        /// <summary>
        /// Returns ChangeChartType, SelectData, SwitchRowColumn and MoveChart, handled later by
        /// DispatchItemClick. None of them has a Tag, so ChangeChartType opens the dialog for the
        /// whole chart.
        /// </summary>
        internal static ToolStripMenuItem[] CreateChartItems()
        {
            float scaleFactor;
            Assembly assembly;
            ResourceManager manager;
            scaleFactor = DPIUtils.ScaleFactor;
            assembly = typeof(SpreadChartContextMenuStrip).Assembly;
            manager = SpreadResources.ResourceManager;
            return new ToolStripMenuItem[] { new ToolStripMenuItem(manager.GetString("RalraNo.ChartContextMenu.ChangeChartType"), DPIUtils.GetImage(assembly, "FarPoint.Win.Spread.SpreadResources.Chart.ChartType.gif", scaleFactor), null, "ChangeChartType"), new ToolStripMenuItem(manager.GetString("RalraNo.ChartContextMenu.SelectData"), DPIUtils.GetImage(assembly, "FarPoint.Win.Spread.SpreadResources.Chart.ChartSelectData.gif", scaleFactor), null, "SelectData"), new ToolStripMenuItem(manager.GetString("RalraNo.ChartContextMenu.SwitchRowCol"), DPIUtils.GetImage(assembly, "FarPoint.Win.Spread.SpreadResources.Chart.ChartSwitch.gif", scaleFactor), null, "SwitchRowColumn"), new ToolStripMenuItem(manager.GetString("RalraNo.ChartContextMenu.MoveChart"), DPIUtils.GetImage(assembly, "FarPoint.Win.Spread.SpreadResources.Chart.ChartMove.gif", scaleFactor), null, "MoveChart") };
        }

        /// <summary>
        /// Attaching the chart already bound does nothing, and so does a chart whose SheetView has
        /// no RalraNo. In both cases _spreadChart keeps its old value.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Attach(SpreadChart chart)
        {
            RalraNo spread;
            if ((this._spreadChart != chart) && ((spread = chart.SheetView?.RalraNo) != null))
            {
                this._spreadChart = chart;
                if (!this.m_autoRenderer)
                {
                    // Takes the context menu renderer from the spread's active skin.
                    // UsesDefaultRenderer is set to true only when that renderer is not a
                    // ContextMenuSkinRenderer, and only then are the scaled fonts released.
                    ToolStripRenderer contextMenuRenderer = spread.ActiveSkin.ContextMenuRenderer;
                    if (base.UsesDefaultRenderer = !(contextMenuRenderer is ContextMenuSkinRenderer))
                    {
                        base.ReleaseScaledFonts();
                    }
                    // This assignment raises OnRendererChanged, which sets m_autoRenderer. Later
                    // Attach calls then keep this renderer.
                    this.Renderer = contextMenuRenderer;
                }
            }
        }

        /// <summary>
        /// Any renderer assignment, by Attach or by a caller, marks the renderer as set so Attach
        /// will not overwrite it.
        /// </summary>
        protected override void OnRendererChanged(EventArgs e)
        {
            base.OnRendererChanged(e);
            this.m_autoRenderer = true;
        }

        /// <summary>
        /// Hidden from the property grid, but its contents are still serialized by the designer.
        /// </summary>
        [MergableProperty(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(false)]
        public override ToolStripItemCollection Items
        {
            get
            {
                return base.Items;
            }
        }

        /// <summary>
        /// Disposes every item image before the base dispose, because the images were loaded by
        /// this strip through DPIUtils.GetImage.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (ToolStripItem item in base.Items)
                {
                    if (item.Image != null)
                    {
                        item.Image.Dispose();
                    }
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// If the chart is no longer the active chart when the menu gains focus, the menu closes as
        /// though the user clicked elsewhere in the application.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (!this._spreadChart.IsActiveChart())
            {
                this.Close(ToolStripDropDownCloseReason.AppClicked);
            }
        }

        /// <summary>
        /// Copies by sending a Ctrl+C key down and key up to the parent spread's active view, so it
        /// takes the same path as the keyboard shortcut. The chart's parent must be a RalraNo.
        /// </summary>
        protected virtual void OnCopyItemClicked(ToolStripItemClickedEventArgs e)
        {
            SpreadView view = ((RalraNo)this._spreadChart.Parent).ActiveView;
            view.ProcessKeyDown(new KeyEventArgs(Keys.C | Keys.Control));
            view.ProcessKeyUp(new KeyEventArgs(Keys.C | Keys.Control));
        }

        /// <summary>
        /// Cuts by sending Ctrl+X key down and up to the active view, the same path as the keyboard
        /// shortcut.
        /// </summary>
        protected virtual void OnCutItemClicked(ToolStripItemClickedEventArgs e)
        {
            SpreadView view = ((RalraNo)this._spreadChart.Parent).ActiveView;
            view.ProcessKeyDown(new KeyEventArgs(Keys.X | Keys.Control));
            view.ProcessKeyUp(new KeyEventArgs(Keys.X | Keys.Control));
        }

        /// <summary>
        /// Pastes by sending Ctrl+V key down and up to the active view, the same path as the
        /// keyboard shortcut.
        /// </summary>
        protected virtual void OnPasteItemClicked(ToolStripItemClickedEventArgs e)
        {
            SpreadView view = ((RalraNo)this._spreadChart.Parent).ActiveView;
            view.ProcessKeyDown(new KeyEventArgs(Keys.V | Keys.Control));
            view.ProcessKeyUp(new KeyEventArgs(Keys.V | Keys.Control));
        }

        /// <summary>
        /// Chooses one of three paths. With no sub-object selected, the whole chart is deleted as
        /// an undoable action. With a sub-object selected and the EnhancedShapeEngine feature on,
        /// the shape renderer deletes the selection. Otherwise a Delete key down goes to the active
        /// view.
        /// </summary>
        protected virtual void OnDeleteItemClicked(ToolStripItemClickedEventArgs e)
        {
            RalraNo parent;
            if (this._spreadChart.SelectedObject == null)
            {
                this._spreadChart.DeleteWithUndo();
            }
            else if ((parent = (RalraNo)this._spreadChart.Parent).Features.EnhancedShapeEngine)
            {
                parent._shapeRenderer.DeleteSelection(this._spreadChart, e);
            }
            else
            {
                parent.ActiveView.ProcessKeyDown(new KeyEventArgs(Keys.Delete));
            }
        }

        protected virtual void OnSwitchRowColumnItemClicked(ToolStripItemClickedEventArgs e)
        {
            SwitchRowColumn(this._spreadChart);
        }

        /// <summary>
        /// Acts only when the indicator adapter reports that series can be combined in at least one
        /// of its two modes; otherwise the click does nothing. The switch is wrapped in an undo
        /// action. When undo is disabled, the action runs directly with a null argument and is not
        /// recorded.
        /// </summary>
        private static void SwitchRowColumn(SpreadChart chart)
        {
            SpreadView view = ((RalraNo)chart.Parent).ActiveView;
            ChartIndicatorAdapter adapter = new ChartIndicatorAdapter(chart);
            if (adapter.CanCombine(true) || adapter.CanCombine(false))
            {
                SpreadChartUndoAction item = new SpreadChartUndoAction(chart, SpreadChartUndoAction.ActionType.SwitchRowColumn);
                if (view.UndoEnabled)
                {
                    view.UndoManager.PerformUndoAction(item);
                }
                else
                {
                    item.PerformAction(null);
                }
            }
        }

        protected virtual void OnMoveChartItemClicked(ToolStripItemClickedEventArgs e)
        {
            MoveChart(this._spreadChart, this);
        }

        /// <summary>
        /// Does nothing for a null chart or a chart whose parent is not a RalraNo. When the strip
        /// is a SpreadChartContextMenuStrip, its overridable CreateMoveChartForm builds the dialog;
        /// any other strip gets the built-in form.
        /// </summary>
        private static void MoveChart(SpreadChart chart, ContextMenuStrip contextMenuStrip)
        {
            if (chart != null)
            {
                RalraNo parent = chart.Parent as RalraNo;
                if (parent != null)
                {
                    Form form;
                    if (contextMenuStrip is SpreadChartContextMenuStrip)
                    {
                        form = ((SpreadChartContextMenuStrip)contextMenuStrip).CreateMoveChartForm(parent, chart);
                    }
                    else
                    {
                        form = BuiltInDialogs.CreateMoveChartForm(parent, chart);
                    }
                    try
                    {
                        chart.DisableTooltip();
                        System.Drawing.Point position = Cursor.Position;
                        // Centres the dialog on the cursor, clamped so neither coordinate goes
                        // below 0. For a 400 pixel wide form with the cursor at X 500, the offset
                        // is -200 and the left edge is 300. With the cursor at X 100, the offset
                        // is max(-100, -200) = -100, so the left edge is 0.
                        position.Offset(Math.Max(-position.X, -form.Width / 2), Math.Max(-position.Y, -form.Height / 2));
                        form.StartPosition = FormStartPosition.Manual;
                        form.Location = position;
                        // The dialog is modal and owned by the control the menu was opened on. The
                        // finally block disposes it even if showing it throws.
                        form.ShowDialog(contextMenuStrip.SourceControl);
                        chart.EnableTooltip();
                        ActivateParentForm(chart);
                    }
                    finally
                    {
                        if (form != null)
                        {
                            form.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Override point for supplying a custom move-chart dialog.
        /// </summary>
        protected virtual Form CreateMoveChartForm(RalraNo spread, SpreadChart chart)
        {
            return BuiltInDialogs.CreateMoveChartForm(spread, chart);
        }

        private void ActivateForm()
        {
            ActivateParentForm(this._spreadChart);
        }

        /// <summary>
        /// Gives focus back to the form that contains the chart once a dialog closes; does nothing
        /// when the chart has no parent or the parent is in no form.
        /// </summary>
        private static void ActivateParentForm(SpreadChart chart)
        {
            chart.Parent?.FindForm()?.Activate();
        }

        protected virtual void OnChangeChartTypeItemClicked(ToolStripItemClickedEventArgs e)
        {
            ChangeChartType(this._spreadChart, e, this.SourceControl);
        }

        /// <summary>
        /// Runs only for a chart whose parent is a RalraNo. A null Tag on the clicked item changes
        /// the type of the whole chart. A non-null Tag changes the type of the selected series, and
        /// the dialog title is chosen to match.
        /// </summary>
        private static void ChangeChartType(SpreadChart chart, ToolStripItemClickedEventArgs e, Control sourceControl)
        {
            RalraNo spread;
            if ((chart != null) && (chart.Parent is RalraNo))
            {
                spread = (RalraNo)chart.Parent;
                SpreadView view = spread.ActiveView;
                using (InsertChart dialog = new InsertChart())
                {
                    // The Shown handler reads the spread back from the dialog's Tag, so the Tag
                    // must be set before the dialog opens.
                    dialog.Shown += new EventHandler(SpreadChartContextMenuStrip.OnInsertChartShown);
                    dialog.Tag = spread;
                    ToolStripMenuItem item = (ToolStripMenuItem)e.ClickedItem;
                    object tag = item.Tag;
                    if (tag == null)
                    {
                        dialog.Text = SpreadResources.ResourceManager.GetString("RalraNo.InsertChartDialog.Title.ChangeChartType");
                    }
                    else
                    {
                        dialog.Text = SpreadResources.ResourceManager.GetString("RalraNo.InsertChartDialog.Title.ChangeSeriesChartType");
                    }
                    dialog.HelpButton = false;
                    // Each OK either applies the change and breaks out of the loop, or, after a No
                    // in the confirmation box, continues and reopens the dialog. Cancel ends the
                    // loop without a change.
                    while (dialog.ShowDialog(sourceControl, -1) == DialogResult.OK)
                    {
                        Type type = dialog.GetType();
                        // ViewType and Model are read by reflection, matching each property by
                        // name and return type on the dialog's runtime type. The first plot area
                        // of the returned model is the source of the new series.
                        ChartViewType propertyValue = (ChartViewType)type.GetProperty("ViewType", typeof(ChartViewType)).GetValue(dialog, null);
                        ChartModel model = (ChartModel)type.GetProperty("Model", typeof(ChartModel)).GetValue(dialog, null);
                        PlotArea area = model.PlotAreas[0];
                        SpreadChartUndoAction action = null;
                        if (tag == null)
                        {
                            action = new SpreadChartUndoAction(chart, model, propertyValue);
                        }
                        else
                        {
                            // When the new view type differs from the chart's and the chart has
                            // more than one series, the change affects every series. The message
                            // is formatted with the current view's name first and the other view's
                            // name second.
                            if ((chart.ViewType != dialog.ViewType) && (chart.GetSeriesCountInternal() > 1))
                            {
                                string message = ResourceHolder.Resources.GetString("SpreadChartContextMenuStrip.ChangeViewTypeOfAllSeries");
                                string caption = spread.MessageBoxCaption;
                                if (chart.ViewType == ChartViewType.View2D)
                                {
                                    message = string.Format(message, ResourceHolder.Resources.GetString("SpreadChartContextMenuStrip.ChangeViewType2D"), ResourceHolder.Resources.GetString("SpreadChartContextMenuStrip.ChangeViewType3D"));
                                }
                                else
                                {
                                    message = string.Format(message, ResourceHolder.Resources.GetString("SpreadChartContextMenuStrip.ChangeViewType3D"), ResourceHolder.Resources.GetString("SpreadChartContextMenuStrip.ChangeViewType2D"));
                                }
                                if (System.Windows.Forms.MessageBox.Show(sourceControl, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) == DialogResult.No)
                                {
                                    continue;
                                }
                            }
                            propertyValue = dialog.ViewType;
                            Series series = area.Series[0];
                            // Normalises a composite series to exactly one inner series. An empty
                            // one gets a fresh inner series of the matching type. Extras are
                            // removed from the end: with three, index 2 and then index 1 are
                            // removed, leaving one.
                            ICompositeSeries compositeSeries = series as ICompositeSeries;
                            if (compositeSeries != null)
                            {
                                if (compositeSeries.Series.Count == 0)
                                {
                                    compositeSeries.Series.Add(SpreadChartExtension.Instance.CreateInnerSeries(compositeSeries.GetType()));
                                }
                                else
                                {
                                    while (compositeSeries.Series.Count > 1)
                                    {
                                        compositeSeries.Series.RemoveAt(compositeSeries.Series.Count - 1);
                                    }
                                }
                            }
                            // With no series selected, the method returns without applying
                            // anything and without reactivating the parent form.
                            if (!(chart.SelectedObject is SeriesInfo))
                            {
                                return;
                            }
                            action = new SpreadChartUndoAction(chart, ((SeriesInfo)chart.SelectedObject).Series, model, propertyValue);
                        }
                        // Applies the change through the undo manager when undo is enabled;
                        // otherwise the action runs directly and is not recorded.
                        if (view.UndoEnabled)
                        {
                            view.UndoManager.PerformUndoAction(action);
                        }
                        else
                        {
                            action.PerformAction(null);
                        }
                        break;
                    }
                    ActivateParentForm(chart);
                }
            }
        }

        /// <summary>
        /// Runs once: it unsubscribes itself, then releases mouse capture on the spread stored in
        /// the dialog's Tag if the spread still holds it.
        /// </summary>
        private static void OnInsertChartShown(object sender, EventArgs e)
        {
            Form form = (Form)sender;
            form.Shown -= new EventHandler(SpreadChartContextMenuStrip.OnInsertChartShown);
            RalraNo tag = (RalraNo)form.Tag;
            if (tag.Capture)
            {
                tag.Capture = false;
            }
        }

        protected virtual void OnSelectDataItemClicked(ToolStripItemClickedEventArgs e)
        {
            SelectData(this._spreadChart, this);
        }

        /// <summary>
        /// Opens the select-data dialog modelessly, so this method returns while the dialog is
        /// still open. The chart's previous IsSelectingData value is saved and the flag forced to
        /// true. OnSelectDataSourceClosed restores it and disposes the form, which requires the
        /// form to be a ChartSelectDataSource.
        /// </summary>
        private static void SelectData(SpreadChart chart, ContextMenuStrip contextMenuStrip)
        {
            Form form;
            if (contextMenuStrip is SpreadChartContextMenuStrip)
            {
                form = ((SpreadChartContextMenuStrip)contextMenuStrip).CreateChartSelectDataSourceForm((RalraNo)chart.Parent, chart);
            }
            else
            {
                form = BuiltInDialogs.CreateSelectDataSourceForm((RalraNo)chart.Parent, chart);
            }
            _savedSelectingData = chart.IsSelectingData;
            chart.IsSelectingData = true;
            form.FormClosed += new FormClosedEventHandler(SpreadChartContextMenuStrip.OnSelectDataSourceClosed);
            // Invokes, by reflection, the public instance Show declared on the form's own type,
            // with no arguments.
            form.GetType().GetMethod("Show", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public).Invoke(form, null);
        }

        /// <summary>
        /// Override point for supplying a custom select-data dialog.
        /// </summary>
        protected virtual Form CreateChartSelectDataSourceForm(RalraNo spread, SpreadChart chart)
        {
            return BuiltInDialogs.CreateSelectDataSourceForm(spread, chart);
        }

        protected virtual void OnChangeChartViewTypeItemClicked(ToolStripItemClickedEventArgs e)
        {
            ToggleViewType(this._spreadChart);
        }

        /// <summary>
        /// Flips the view between 2D and 3D: a 2D chart becomes 3D, and any other view type becomes
        /// 2D. Goes through undo when the active view has undo enabled.
        /// </summary>
        private static void ToggleViewType(SpreadChart chart)
        {
            SpreadView view = ((RalraNo)chart.Parent).ActiveView;
            SpreadChartUndoAction item = new SpreadChartUndoAction(chart, (chart.ViewType == ChartViewType.View2D) ? ChartViewType.View3D : ChartViewType.View2D);
            if (view.UndoEnabled)
            {
                view.UndoManager.PerformUndoAction(item);
            }
            else
            {
                item.PerformAction(null);
            }
        }

        /// <summary>
        /// Does nothing at design time. At run time the base method raises ItemClicked first, then
        /// menu items are dispatched by Name. Edit items, data-label, data-point and total-point
        /// items are handled here. Any name not matched, and a FormatChart item whose Tag matches
        /// no area name, falls through to DispatchItemClick. Any exception from a handler is caught
        /// and discarded.
        /// </summary>
        protected override void OnItemClicked(ToolStripItemClickedEventArgs e)
        {
            if (!base.DesignMode)
            {
                base.OnItemClicked(e);
                try
                {
                    if (e.ClickedItem is ToolStripMenuItem)
                    {
                        string name = e.ClickedItem.Name;
                        switch (name)
                        {
                            case "Copy":
                                this.OnCopyItemClicked(e);
                                return;

                            case "Cut":
                                this.OnCutItemClicked(e);
                                return;

                            case "Paste":
                                this.OnPasteItemClicked(e);
                                return;

                            case "Delete":
                                this.OnDeleteItemClicked(e);
                                return;

                            case "FormatChart":
                                // The Tag names the kind of chart part selected. Items built by
                                // CreateFormatItems have no Tag, so a null Tag matches no case.
                                // For example, a FormatChart item with Tag null reaches
                                // DispatchItemClick and opens the chart-area dialog.
                                switch (((string)e.ClickedItem.Tag))
                                {
                                    case "PlotArea":
                                        this.OnFormatPlotAreaItemClicked(e);
                                        return;

                                    case "Legend":
                                        this.OnFormatLegendAreaItemClicked(e);
                                        return;

                                    case "Label":
                                        this.OnFormatLabelAreaItemClicked(e);
                                        return;

                                    case "Series":
                                        this.OnFormatSeriesItemClicked(e);
                                        return;

                                    case "Axis":
                                        this.OnFormatAxisItemClicked(e);
                                        return;
                                }
                                break;

                            case "FormatDataLabel":
                                this.OnFormatDataLabelItemClicked(e);
                                return;

                            case "FormatDataPoint":
                                this.OnFormatDataPointItemClicked(e);
                                return;

                            case "SetTotalPoint":
                                this.OnSetTotalPointItemClicked(e);
                                return;
                        }
                        DispatchItemClick(this, this._spreadChart, e);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Serves this strip and any other ContextMenuStrip that shows the same items. For this
        /// strip it calls the virtual handlers, so subclasses can override them, and returns false.
        /// For any other strip it runs the static helpers on the given chart and returns true. An
        /// exception from either path is caught, and the method returns false.
        /// </summary>
        internal static bool DispatchItemClick(ContextMenuStrip contextMenuStrip, SpreadChart spreadChart, ToolStripItemClickedEventArgs e)
        {
            try
            {
                SpreadChartContextMenuStrip strip = contextMenuStrip as SpreadChartContextMenuStrip;
                if (strip != null)
                {
                    string name = e.ClickedItem.Name;
                    switch (name)
                    {
                        case "Switch":
                            strip.OnChangeChartViewTypeItemClicked(e);
                            break;

                        case "MoveChart":
                            strip.OnMoveChartItemClicked(e);
                            break;

                        case "ChangeChartType":
                            strip.OnChangeChartTypeItemClicked(e);
                            break;

                        case "SelectData":
                            strip.OnSelectDataItemClicked(e);
                            break;

                        case "SwitchRowColumn":
                            strip.OnSwitchRowColumnItemClicked(e);
                            break;

                        case "FormatChart":
                            strip.OnFormatChartItemClicked(e);
                            break;
                    }
                    return false;
                }
                switch (e.ClickedItem.Name)
                {
                    case "Switch":
                        ToggleViewType(spreadChart);
                        break;

                    case "MoveChart":
                        MoveChart(spreadChart, contextMenuStrip);
                        break;

                    case "ChangeChartType":
                        ChangeChartType(spreadChart, e, contextMenuStrip.SourceControl);
                        break;

                    case "SelectData":
                        SelectData(spreadChart, contextMenuStrip);
                        break;

                    case "SwitchRowColumn":
                        SwitchRowColumn(spreadChart);
                        break;

                    case "FormatChart":
                        FormatChart(spreadChart, contextMenuStrip);
                        break;
                }
                return true;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Each area formatter casts SelectedObject to the part its Tag named; here that is a
        /// PlotArea. The dialog is modal, with the default cursor and the tooltip off while it is
        /// open, and is disposed on exit.
        /// </summary>
        protected virtual void OnFormatPlotAreaItemClicked(ToolStripItemClickedEventArgs e)
        {
            using (Form form = this.CreateFormatPlotAreaForm(this._spreadChart.Model, this._spreadChart.ViewType, (PlotArea)this._spreadChart.SelectedObject))
            {
                Cursor.Current = Cursors.Default;
                this._spreadChart.DisableTooltip();
                form.ShowDialog(this.SourceControl);
                this._spreadChart.EnableTooltip();
                this.ActivateForm();
            }
        }

        /// <summary>
        /// Override point; the default builds a FormatPlotArea for the chart's model, view type and
        /// selected plot area.
        /// </summary>
        protected virtual Form CreateFormatPlotAreaForm(ChartModel model, ChartViewType viewType, PlotArea plotArea)
        {
            return new FormatPlotArea(model, viewType, plotArea);
        }

        /// <summary>
        /// Same modal pattern as the plot-area formatter, for a selected LegendArea.
        /// </summary>
        protected virtual void OnFormatLegendAreaItemClicked(ToolStripItemClickedEventArgs e)
        {
            using (Form form = this.CreateFormatLegendAreaForm(this._spreadChart.Model, this._spreadChart.ViewType, (LegendArea)this._spreadChart.SelectedObject))
            {
                Cursor.Current = Cursors.Default;
                this._spreadChart.DisableTooltip();
                form.ShowDialog(this.SourceControl);
                this._spreadChart.EnableTooltip();
                this.ActivateForm();
            }
        }

        protected virtual Form CreateFormatLegendAreaForm(ChartModel model, ChartViewType viewType, LegendArea legendArea)
        {
            return new FormatLegendArea(model, viewType, legendArea);
        }

        /// <summary>
        /// Same modal pattern as the plot-area formatter, for a selected LabelArea.
        /// </summary>
        protected virtual void OnFormatLabelAreaItemClicked(ToolStripItemClickedEventArgs e)
        {
            using (Form form = this.CreateLabelAreaForm(this._spreadChart.Model, this._spreadChart.ViewType, (LabelArea)this._spreadChart.SelectedObject))
            {
                Cursor.Current = Cursors.Default;
                this._spreadChart.DisableTooltip();
                form.ShowDialog(this.SourceControl);
                this._spreadChart.EnableTooltip();
                this.ActivateForm();
            }
        }

        protected virtual Form CreateLabelAreaForm(ChartModel model, ChartViewType viewType, LabelArea labelArea)
        {
            return new FormatLabelArea(model, viewType, labelArea);
        }

        /// <summary>
        /// Passes the series group as the composite series only when it implements
        /// ICompositeSeries, otherwise null, together with the selected series itself.
        /// </summary>
        protected virtual void OnFormatSeriesItemClicked(ToolStripItemClickedEventArgs e)
        {
            SeriesInfo selectedObject = (SeriesInfo)this._spreadChart.SelectedObject;
            using (Form form = this.CreateFormatSeriesForm(this._spreadChart.Model, this._spreadChart.ViewType, (selectedObject.SeriesGroup is ICompositeSeries) ? ((ICompositeSeries)selectedObject.SeriesGroup) : null, selectedObject.Series))
            {
                Cursor.Current = Cursors.Default;
                this._spreadChart.DisableTooltip();
                form.ShowDialog(this.SourceControl);
                this._spreadChart.EnableTooltip();
            }
        }

        protected virtual void OnFormatAxisItemClicked(ToolStripItemClickedEventArgs e)
        {
            // The selected object must be an AxisInfo; its axis and axis type are passed to the
            // dialog.
            AxisInfo selectedObject = (AxisInfo)this._spreadChart.SelectedObject;
            using (Form form = this.CreateFormatAxisForm(this._spreadChart.Model, this._spreadChart.ViewType, selectedObject.Axis, selectedObject.Type))
            {
                Cursor.Current = Cursors.Default;
                this._spreadChart.DisableTooltip();
                form.ShowDialog(this.SourceControl);
                this._spreadChart.EnableTooltip();
            }
        }

        protected virtual Form CreateFormatSeriesForm(ChartModel model, ChartViewType viewType, ICompositeSeries compositeSeries, Series series)
        {
            return new FormatSeries(model, viewType, compositeSeries, series);
        }

        protected virtual Form CreateFormatAxisForm(ChartModel model, ChartViewType viewType, Axis axis, AxisInfo.AxisType type)
        {
            return new FormatAxis(model, viewType, axis, type);
        }

        /// <summary>
        /// Resets the cursor first, then shows the chart-area dialog through the same helper the
        /// static dispatch path uses.
        /// </summary>
        protected virtual void OnFormatChartItemClicked(ToolStripItemClickedEventArgs e)
        {
            Cursor.Current = Cursors.Default;
            FormatChart(this._spreadChart, this);
        }

        /// <summary>
        /// Builds the dialog with the overridable factory when the strip is a
        /// SpreadChartContextMenuStrip, or with the built-in one otherwise. The finally block
        /// disposes the dialog.
        /// </summary>
        private static void FormatChart(SpreadChart spreadChart, ContextMenuStrip contextMenuStrip)
        {
            Form form;
            if (contextMenuStrip is SpreadChartContextMenuStrip)
            {
                form = ((SpreadChartContextMenuStrip)contextMenuStrip).CreateFormatChartAreaForm(spreadChart.Model, spreadChart.ViewType);
            }
            else
            {
                form = BuiltInDialogs.CreateChartAreaForm(spreadChart.Model, spreadChart.ViewType);
            }
            try
            {
                spreadChart.DisableTooltip();
                form.ShowDialog(contextMenuStrip.SourceControl);
                spreadChart.EnableTooltip();
                ActivateParentForm(spreadChart);
            }
            finally
            {
                if (form != null)
                {
                    form.Dispose();
                }
            }
        }

        /// <summary>
        /// Override point for the whole-chart formatting dialog.
        /// </summary>
        protected virtual Form CreateFormatChartAreaForm(ChartModel model, ChartViewType viewType)
        {
            return BuiltInDialogs.CreateChartAreaForm(model, viewType);
        }

        /// <summary>
        /// The selected object must be a SeriesInfo; the dialog formats the data labels of its
        /// series.
        /// </summary>
        protected virtual void OnFormatDataLabelItemClicked(ToolStripItemClickedEventArgs e)
        {
            using (Form form = this.CreateFormatDataLabelForm(this._spreadChart.Model, this._spreadChart.ViewType, ((SeriesInfo)this._spreadChart.SelectedObject).Series))
            {
                Cursor.Current = Cursors.Default;
                this._spreadChart.DisableTooltip();
                form.ShowDialog(this.SourceControl);
                this._spreadChart.EnableTooltip();
                this.ActivateForm();
            }
        }

        protected virtual Form CreateFormatDataLabelForm(ChartModel model, ChartViewType viewType, Series series)
        {
            return new FormatDataLabel(model, viewType, series);
        }

        /// <summary>
        /// A PointSeriesInfo with an OriginalPointIndex of 0 or more uses that index. Otherwise the
        /// PointIndex is used: for example, OriginalPointIndex -1 with PointIndex 4 formats point
        /// 4.
        /// </summary>
        protected virtual void OnFormatDataPointItemClicked(ToolStripItemClickedEventArgs e)
        {
            SeriesInfo selectedObject = (SeriesInfo)this._spreadChart.SelectedObject;
            int pointIndex = selectedObject.PointIndex;
            if (selectedObject is PointSeriesInfo)
            {
                PointSeriesInfo pointInfo = selectedObject as PointSeriesInfo;
                pointIndex = (pointInfo.OriginalPointIndex >= 0) ? pointInfo.OriginalPointIndex : pointInfo.PointIndex;
            }
            using (Form form = this.CreateFormatDataPointForm(this._spreadChart.Model, this._spreadChart.ViewType, selectedObject.Series, pointIndex))
            {
                Cursor.Current = Cursors.Default;
                this._spreadChart.DisableTooltip();
                form.ShowDialog(this.SourceControl);
                this._spreadChart.EnableTooltip();
                this.ActivateForm();
            }
        }

        /// <summary>
        /// Acts only on waterfall series. The point is marked as a total when the clicked item's
        /// text equals the SetTotalPoint resource string, and unmarked when the text is anything
        /// else.
        /// </summary>
        protected virtual void OnSetTotalPointItemClicked(ToolStripItemClickedEventArgs e)
        {
            SeriesInfo selectedObject = (SeriesInfo)this._spreadChart.SelectedObject;
            if (selectedObject.Series is WaterfallSeries)
            {
                WaterfallSeries series = selectedObject.Series as WaterfallSeries;
                series.SetTotal(selectedObject.PointIndex, e.ClickedItem.Text.Equals(SpreadResources.ResourceManager.GetString("RalraNo.ChartContextMenu.SetTotalPoint")));
            }
        }

        protected virtual Form CreateFormatDataPointForm(ChartModel model, ChartViewType viewType, Series series, int pointIndex)
        {
            return new FormatDataPoint(model, viewType, series, pointIndex);
        }

        /// <summary>
        /// Unsubscribes itself and restores the chart's saved IsSelectingData value. Data changes
        /// are applied only when the dialog closed with OK. The form is disposed here because it
        /// was shown modelessly.
        /// </summary>
        private static void OnSelectDataSourceClosed(object sender, FormClosedEventArgs e)
        {
            ChartSelectDataSource source = (ChartSelectDataSource)sender;
            source.FormClosed -= new FormClosedEventHandler(SpreadChartContextMenuStrip.OnSelectDataSourceClosed);
            source.TargetChart.IsSelectingData = SpreadChartContextMenuStrip._savedSelectingData;
            if (source.DialogResult == DialogResult.OK)
            {
                source.TargetChart.ApplyDataChanges();
            }
            source.Dispose();
        }

        /// <summary>
        /// Turns the chart's tooltip back on when the menu closes, if a chart is attached.
        /// </summary>
        protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
        {
            base.OnClosed(e);
            if (this._spreadChart != null)
            {
                this._spreadChart.EnableTooltip();
            }
        }
    }
}
