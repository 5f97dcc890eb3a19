/*
 * Provides a right-click menu for a chart hosted in a RalraNo sheet, built from static item
 * factories and routed by each item's Name. The constructor attaches a chart, adds items in a
 * fixed order and picks up the skin renderer. OnItemClicked handles clipboard, delete and
 * format-area items directly and passes the rest to DispatchMenuClick. DispatchMenuClick also
 * serves other ContextMenuStrip instances by calling the static helpers. Chart changes go through
 * SpreadChartUndoAction, either through the view's UndoManager or applied directly. Dialogs are
 * created by overridable factory methods and disable the chart's tooltip while they are shown.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;

using System.Drawing;
using FarPoint.Win.Chart;
using FarPoint.Win.Chart.Design;
using System.Reflection.Emit;
using System.Security;
using System.Collections.Generic;
using DataSeries = FarPoint.Win.Chart.Series;

using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread.Controls;

namespace FarPoint.Win.Spread.Chart
{
  /// <summary>
  ///   The right-click context menu for charts in spreadsheets.
  /// </summary>
  /// <seealso cref="SpreadChart"/>
  [ToolboxItem(false)]
  [ToolboxBitmap(typeof(SpreadChartContextMenuStrip), "SpreadChartContextMenuStrip.ico")]
  [DesignerAttribute("System.ComponentModel.Design.ComponentDesigner, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
  public partial class SpreadChartContextMenuStrip : ContextMenuStripEx
  {

    #region "fields"

    /// <summary>
    /// Null until Attach succeeds; handlers dereference it without checks, so they assume the menu
    /// was attached to a chart hosted in an RalraNo.
    /// </summary>
    SpreadChart attachedChart;
    /// <summary>
    /// Starts at -1 so the first OnPaint never matches the real scale and always triggers
    /// UpdateScale.
    /// </summary>
    float dpiScale = -1;

    /// <summary>
    /// Set by OnRendererChanged; once it is true, Attach keeps the current renderer and no longer
    /// takes the renderer from the host's skin.
    /// </summary>
    bool rendererChanged;
    internal static Size IconSize = new Size(16, 16);
    /// <summary>
    /// Static, so one value is shared by every menu: ShowSelectDataDialog saves the chart's
    /// IsSelectingData here and OnSelectDataFormClosed writes it back.
    /// </summary>
    static bool previousSelectingData;

    #endregion

    #region "properties"

    /// <summary>
    /// Hidden from the property grid; it only forwards to the base property.
    /// </summary>
    [Browsable(false)]
    public override System.Drawing.Image BackgroundImage
    {
      get { return base.BackgroundImage; }
      set { base.BackgroundImage = value; }
    }

    /// <summary>
    /// The scale is read from the paint surface's DPI relative to 96, so 144 DPI gives 1.5 and 96
    /// DPI gives 1.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      UpdateScale(e.Graphics.DpiX / 96f);
      base.OnPaint(e);
    }

    /// <summary>
    /// Does nothing unless the scale changed. The Switch image follows the same rule as
    /// CreateChartMenuItems: the 2D image when no chart is attached or the chart is 3D, otherwise
    /// the 3D image. PerformLayout then resizes the items to fit the new image.
    /// </summary>
    private void UpdateScale(float scale)
    {
      if (dpiScale != scale)
      {
        dpiScale = scale;
        var asm = typeof(SpreadChartContextMenuStrip).Assembly;
        UpdateItemImage(asm, "Switch", "FarPoint.Win.Spread.SpreadResources." + (attachedChart == null || attachedChart.ViewType == ChartViewType.View3D ? "Chart.Chart2D.gif" : "Chart.Chart3D.gif"));
        PerformLayout();
      }
    }

    private void UpdateItemImage(Assembly assembly, string itemName, string resourceName)
    {
      // Looks the item up by Name, so the item must exist; the only caller passes "Switch", which
      // the constructor always adds.
      var item = Items[itemName];
      if (item.Image != null)
      {
        // The old image is disposed before it is replaced, because the menu owns its item images,
        // as Dispose also shows.
        item.Image.Dispose();
      }
      item.Image = DPIUtils.GetImage(assembly, resourceName, dpiScale);
    }
    #endregion

    #region ctors

    /// <summary>
    /// Leaves the menu unattached; Attach must be called before any click handler runs.
    /// </summary>
    public SpreadChartContextMenuStrip() : this(null)
    { }

    /// <summary>
    /// Attach runs before the items are built so CreateChartMenuItems can read the chart's view
    /// type. A renderer passed in is applied after Attach, so it replaces the skin renderer Attach
    /// may have set. Resulting order: Delete, sep1, the four series items, a separator, then the
    /// seven chart items.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public SpreadChartContextMenuStrip(SpreadChart spreadChart, ToolStripRenderer renderer = null)
    {
      if (spreadChart != null)
        Attach(spreadChart);
      if (renderer != null)
        Renderer = renderer;

      float s = DPIUtils.ScaleFactor;
      Assembly asm = typeof(SpreadChartContextMenuStrip).Assembly;
      ResourceManager rm = SpreadResources.ResourceStrings2;

      Items.Add(new DropDownMenuItemEx(rm.GetString("RalraNo.ChartContextMenu.Delete"), DPIUtils.GetImage(asm, "FarPoint.Win.Spread.SpreadResources.Chart.Delete.gif", s), null, "Delete"));
      var sep1 = new ToolStripSeparator();
      sep1.Name = "sep1";
      Items.Add(sep1);

      Items.AddRange(CreateSeriesMenuItems());
      Items.Add(new ToolStripSeparator());
      // attachedChart is null if no chart was passed or it had no RalraNo, and the Switch item
      // then defaults to the 2D choice.
      Items.AddRange(CreateChartMenuItems(attachedChart));

      // Runs last, after every item has been added.
      UpdateContextMenuItems();
    }

    /// <summary>
    /// Builds four items whose Names, Cut, Copy, Paste and Delete, match the cases in
    /// OnItemClicked; images are scaled by the current DPIUtils factor.
    /// </summary>
    internal static ToolStripItem[] CreateCutCopyPasteItems(bool a = true)
    {
      Assembly asm = typeof(SpreadChartContextMenuStrip).Assembly;
      float s = DPIUtils.ScaleFactor;
      var rm = SpreadResources.ResourceStrings2;
      return new ToolStripItem[]
      {
        new DropDownMenuItemEx(rm.GetString("RalraNo.ChartContextMenu.Cut"), DPIUtils.GetImage(asm, "FarPoint.Win.Spread.SpreadResources.Chart.Cut.gif", s), null, "Cut"),
        new ToolStripMenuItem(rm.GetString("RalraNo.ChartContextMenu.Copy2"), DPIUtils.GetImage(asm, "FarPoint.Win.Spread.SpreadResources.Chart.Copy.gif", s), null, "Copy"),
        new ToolStripMenuItem(rm.GetString("RalraNo.ChartContextMenu.Paste"), DPIUtils.GetImage(asm, "FarPoint.Win.Spread.SpreadResources.Chart.Paste.gif", s), null, "Paste"),
        new ToolStripMenuItem(rm.GetString("RalraNo.ChartContextMenu.Delete"), DPIUtils.GetImage(asm, "FarPoint.Win.Spread.SpreadResources.Chart.Delete.gif", s), null, "Delete")
      };
    }

    /// <summary>
    /// With b false it returns seven items: FormatChart, FormatDataLabel, FormatDataPoint,
    /// SetTotalPoint, ChartDesigner, a separator and Switch. With b true it returns four items,
    /// FormatChart (titled as chart area), ChartDesigner, a separator and Switch, so the last three
    /// are indexed from the end.
    /// </summary>
    internal static ToolStripItem[] CreateChartMenuItems(SpreadChart a, bool b = false)
    {
      float s = DPIUtils.ScaleFactor;
      Assembly asm = typeof(SpreadChartContextMenuStrip).Assembly;
      ResourceManager rm = SpreadResources.ResourceStrings2;

      var items = new ToolStripItem[b ? 4 : 7];
      // This image is shared by the FormatChart item and the FormatDataPoint item.
      Image image = DPIUtils.GetImage(asm, "FarPoint.Win.Spread.SpreadResources.Chart.ChangeProperties.gif", s);
      items[0] = new ToolStripMenuItem(rm.GetString(b ? "RalraNo.ChartContextMenu.FormatChartArea" : "RalraNo.ChartContextMenu.FormatChart"), image, null, "FormatChart");
      if (!b)
      {
        items[1] = new ToolStripMenuItem(rm.GetString("RalraNo.ChartContextMenu.FormatDataLabel"), DPIUtils.GetImage(asm, "FarPoint.Win.Spread.SpreadResources.Chart.ChartFormatLabel.png", s), null, "FormatDataLabel");
        items[2] = new ToolStripMenuItem(rm.GetString("RalraNo.ChartContextMenu.FormatDataPoint"), image, null, "FormatDataPoint");
        items[3] = new ToolStripMenuItem(rm.GetString("RalraNo.ChartContextMenu.SetTotalPoint"), DPIUtils.GetImage(asm, "FarPoint.Win.Spread.SpreadResources.Chart.total_icon.gif", s), null, "SetTotalPoint");
      }
      items[items.Length - 3] = new ToolStripMenuItem(rm.GetString("RalraNo.ChartContextMenu.ChartDesigner"), DPIUtils.GetImage(asm, "FarPoint.Win.Spread.SpreadResources.Chart.ChartDesigner.png", s), null, "ChartDesigner");
      items[items.Length - 2] = new ToolStripSeparator();

      // The Switch item names the target view. For example, a 3D chart gives the 2D label and
      // image and a Tag of View3D; a 2D chart gives the 3D label; a null chart behaves like a 3D
      // one.
      bool twoD = a == null || a.ViewType == ChartViewType.View3D;
      items[items.Length - 1] = new ToolStripMenuItem(rm.GetString(twoD ? "RalraNo.ChartContextMenu.2DView" : "RalraNo.ChartContextMenu.3DView"), DPIUtils.GetImage(asm, "FarPoint.Win.Spread.SpreadResources." + (twoD ? "Chart.Chart2D.gif" : "Chart.Chart3D.gif"), s), null, "Switch") { Tag = (a == null ? ChartViewType.View3D : a.ViewType) };
      return items;
    }

    /// <summary>
    /// These four Names have no case of their own in OnItemClicked, so their clicks reach
    /// DispatchMenuClick through the default branch.
    /// </summary>
    internal static ToolStripMenuItem[] CreateSeriesMenuItems()
    {
      float s = DPIUtils.ScaleFactor;
      Assembly asm = typeof(SpreadChartContextMenuStrip).Assembly;
      ResourceManager rm = SpreadResources.ResourceStrings2;
      return new ToolStripMenuItem[]
      {
        new ToolStripMenuItem(rm.GetString("RalraNo.ChartContextMenu.ChangeChartType"), DPIUtils.GetImage(asm, "FarPoint.Win.Spread.SpreadResources.Chart.ChartType.gif", s), null, "ChangeChartType"),
        new ToolStripMenuItem(rm.GetString("RalraNo.ChartContextMenu.SelectData"), DPIUtils.GetImage(asm, "FarPoint.Win.Spread.SpreadResources.Chart.ChartSelectData.gif", s), null, "SelectData"),
        new ToolStripMenuItem(rm.GetString("RalraNo.ChartContextMenu.SwitchRowCol"), DPIUtils.GetImage(asm, "FarPoint.Win.Spread.SpreadResources.Chart.ChartSwitch.gif", s), null, "SwitchRowColumn"),
        new ToolStripMenuItem(rm.GetString("RalraNo.ChartContextMenu.MoveChart"), DPIUtils.GetImage(asm, "FarPoint.Win.Spread.SpreadResources.Chart.ChartMove.gif", s), null, "MoveChart"),
      };
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void Attach(SpreadChart chart)
    {
      // Re-attaching the same chart is a no-op; a chart with no sheet or RalraNo is ignored and
      // the previous chart stays attached.
      if (attachedChart != chart)
      {
        // The chart is taken only when its sheet view belongs to a RalraNo, because every handler
        // later casts the chart's Parent to RalraNo.
        RalraNo w = chart.SheetView?.RalraNo;
        if (w != null)
        {
          attachedChart = chart;
          if (!rendererChanged)
          {
            // Any skin renderer that is not a SpreadMenuRenderer switches the menu to default
            // rendering and resets the item fonts before it is applied.
            ToolStripRenderer r = w.ActiveSkin.ContextMenuRenderer;
            IsDefaultRendering = !(r is SpreadMenuRenderer);
            if (IsDefaultRendering)
            {
              ResetItemFonts();
            }
            Renderer = r;
          }
        }
      }
    }

    /// <summary>
    /// Called when the renderer changed.
    /// </summary>
    /// <param name="e">Standard event argument for this event.</param>
    protected override void OnRendererChanged(System.EventArgs e)
    {
      base.OnRendererChanged(e);
      // Marks the renderer as chosen, so later Attach calls do not replace it.
      rendererChanged = true;
    }
    #endregion

    #region "properties"
    /// <summary>
    /// Hidden from the property grid but serialized by content, so the designer writes out the
    /// items themselves rather than the collection reference.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [MergableProperty(false)]
    public override ToolStripItemCollection Items
    {
      get
      {
        return base.Items;
      }
    }
    #endregion

    #region dispose
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Each item image came from DPIUtils.GetImage for this menu, so it is disposed here before
        // the base class disposes the items.
        foreach (ToolStripItem item in Items)
        {
          if (item.Image != null)
          {
            item.Image.Dispose();
          }
        }
      }
      base.Dispose(disposing);
    }
    #endregion "dispose"


    #region "methods"

    /// <summary>
    /// Called when GotFocus.
    /// </summary>
    /// <param name="e">Standard event argument for this event.</param>
    protected override void OnGotFocus(System.EventArgs e)
    {
      base.OnGotFocus(e);
      // If the chart no longer has focus when the menu gains it, the menu closes as though the
      // user clicked elsewhere in the app.
      if (!attachedChart.HasFocus())
      {
        Close(ToolStripDropDownCloseReason.AppClicked);
      }
    }

    protected virtual void OnCopyItemClicked(ToolStripItemClickedEventArgs e)
    {
      // Copy is done by sending a Ctrl+C key down and key up to the host's active view, so the
      // sheet's own key handling does the work. The cast needs the chart's Parent to be the
      // RalraNo; if it is not, the exception is swallowed in OnItemClicked.
      var v = ((RalraNo)attachedChart.Parent).ActiveView;
      v.HandleKeyDown(new KeyEventArgs(Keys.Control | Keys.C));
      v.HandleKeyUp(new KeyEventArgs(Keys.Control | Keys.C));
    }

    protected virtual void OnCutItemClicked(ToolStripItemClickedEventArgs e)
    {
      // Same as copy, with Ctrl+X.
      var v = ((RalraNo)attachedChart.Parent).ActiveView;
      v.HandleKeyDown(new KeyEventArgs(Keys.Control | Keys.X));
      v.HandleKeyUp(new KeyEventArgs(Keys.Control | Keys.X));
    }

    protected virtual void OnPasteItemClicked(ToolStripItemClickedEventArgs e)
    {
      // Same as copy, with Ctrl+V.
      var v = ((RalraNo)attachedChart.Parent).ActiveView;
      v.HandleKeyDown(new KeyEventArgs(Keys.Control | Keys.V));
      v.HandleKeyUp(new KeyEventArgs(Keys.Control | Keys.V));
    }

    protected virtual void OnDeleteItemClicked(ToolStripItemClickedEventArgs e)
    {
      // With no sub-object selected, the whole chart is deleted through its undoable delete.
      // Otherwise the selection is removed either by the enhanced shape engine's annotation
      // handler or by a Delete key sent to the active view.
      if (attachedChart.SelectedObject == null)
      {
        attachedChart.DeleteChartWithUndo();
      }
      else
      {
        RalraNo ralraNo = (RalraNo)attachedChart.Parent;
        if (ralraNo.Features.EnhancedShapeEngine)
        {
          ralraNo.AnnotationHandler.HandleContextMenuClick(attachedChart, e);
        }
        else
        {
          // this is only do for chart selected via shape selection.
          ralraNo.ActiveView.HandleKeyDown(new KeyEventArgs(Keys.Delete));
        }
      }
    }

    protected virtual void OnSwitchRowColumnItemClicked(ToolStripItemClickedEventArgs e)
    {
      SwitchRowColumn(attachedChart);
    }

    /// <summary>
    /// Acts only when the adapter can combine in at least one orientation; otherwise the click does
    /// nothing. With undo allowed, the action goes through the UndoManager so it can be undone;
    /// without it, PerformAction(null) applies it directly.
    /// </summary>
    private static void SwitchRowColumn(SpreadChart a)
    {
      SpreadView v = ((RalraNo)a.Parent).ActiveView;
      var adapter = new ChartIndicatorAdapter(a);
      if (adapter.CanCombine(true) || adapter.CanCombine(false))
      {
        SpreadChartUndoAction action = new SpreadChartUndoAction(a, SpreadChartUndoAction.ActionType.SwitchRowColumn);
        if (v.AllowUndoInternal)
        {
          v.UndoManager.PerformUndoAction(action);
        }
        else
        {
          action.PerformAction(null);
        }
      }
    }

    protected virtual void OnMoveChartItemClicked(ToolStripItemClickedEventArgs e)
    {
      ShowMoveChartDialog(attachedChart, this);
    }

    /// <summary>
    /// The dialog comes from the overridable CreateMoveChartForm when the menu is this type, and
    /// from the built-in factory for any other strip.
    /// </summary>
    private static void ShowMoveChartDialog(SpreadChart a, ContextMenuStrip b)
    {
      // The dialog is shown only for a chart hosted directly in an RalraNo.
      if (a != null && a.Parent is RalraNo w)
      {
        Form f = b is SpreadChartContextMenuStrip c ? c.CreateMoveChartForm(w, a) : FarPoint.Win.Spread.Dialogs.BuiltInDialogs.CreateMoveChartForm(w, a);
        try
        {
          a.DisableTooltip();
          Point pt = Cursor.Position;
          // Centers the dialog on the cursor but keeps its top-left corner at 0 or more. With the
          // cursor at (600,400) and a 400x300 form, the offset is (-200,-150) and the form lands
          // at (400,250). With the cursor at (100,50), the offset is limited to (-100,-50) and the
          // form lands at (0,0).
          pt.Offset(Math.Max(-pt.X, -f.Width / 2), Math.Max(-pt.Y, -f.Height / 2));
          f.StartPosition = FormStartPosition.Manual;
          f.Location = pt;
          f.ShowDialog(b.SourceControl);
          a.EnableTooltip();
          ActivateForm(a);
        }
        finally
        {
          // The form is disposed even if showing it throws; in that case the tooltip re-enable and
          // the form activation above are skipped.
          if (f != null)
          {
            f.Dispose();
          }
        }
      }
    }

    /// <summary>
    /// Overridable hook used by ShowMoveChartDialog and DispatchMenuClick when the menu is this
    /// type.
    /// </summary>
    protected virtual Form CreateMoveChartForm(RalraNo spread, SpreadChart chart)
    {
      return FarPoint.Win.Spread.Dialogs.BuiltInDialogs.CreateMoveChartForm(spread, chart);
    }

    private void ActivateOwnerForm()
    {
      ActivateForm(attachedChart);
    }

    private static void ActivateForm(SpreadChart a)
    {
      // Activates the window that holds the chart's parent control so focus returns there after a
      // dialog; if the chart has no parent, nothing is activated.
      var f = a.Parent?.FindForm();
      if (f != null)
      {
        f.Activate();
      }
    }

    protected virtual void OnChangeChartTypeItemClicked(ToolStripItemClickedEventArgs e)
    {
      ShowChangeChartTypeDialog(attachedChart, e, SourceControl);
    }

    /// <summary>
    /// Shows InsertChart repeatedly until the user either cancels or makes an acceptable choice. A
    /// clicked item with a null Tag changes the whole chart's type; any Tag changes only the
    /// selected series, which uses a different dialog title.
    /// </summary>
    private static void ShowChangeChartTypeDialog(SpreadChart a, ToolStripItemClickedEventArgs b, Control c)
    {
      if (a == null || !(a.Parent is RalraNo))
      {
        return;
      }

      RalraNo spread = (RalraNo)a.Parent;
      SpreadView v = spread.ActiveView;
      using (var insertChart = new InsertChart())
      {
        // Subscribed before ShowDialog so the handler can clear the host's mouse capture once the
        // dialog appears; the Tag set next is what the handler reads.
        insertChart.Shown += ReleaseSpreadCapture;
        // spread need to take focus back when dialog is completed closed, since
        // chart design will mess up the focus
        insertChart.Tag = spread;
        var item = (ToolStripMenuItem)b.ClickedItem;
        insertChart.Text = item.Tag == null ? SpreadResources.ResourceStrings2.GetString("RalraNo.InsertChartDialog.Title.ChangeChartType") : SpreadResources.ResourceStrings2.GetString("RalraNo.InsertChartDialog.Title.ChangeSeriesChartType");
        insertChart.HelpButton = false;
        while (insertChart.ShowDialog(c, -1) == DialogResult.OK)
        {
          Type type = insertChart.GetType();
          // ViewType and Model are read by reflection from the dialog's runtime type, matching on
          // each property's declared type.
          ChartViewType cv = (ChartViewType)type.GetProperty("ViewType", typeof(ChartViewType)).GetValue(insertChart, null);
          ChartModel m = (ChartModel)type.GetProperty("Model", typeof(ChartModel)).GetValue(insertChart, null);
          Type t = m.PlotAreas[0].Series[0].GetType();
          SpreadChartUndoAction action = null;
          if (item.Tag == null)
          {
            // Whole-chart change: one undo action replaces the chart's model with the chosen model
            // and view type.
            action = new SpreadChartUndoAction(a, m, cv);
          }
          else
          {
            // Changing one series to another view type affects every series, so when there are
            // more series than one the user must confirm. Answering No shows the type dialog again
            // instead of leaving the loop.
            if (a.ViewType != insertChart.ViewType && a.GetSeriesCountInternal() > 1)
            {
              string msg = SpreadResources.ResourceStrings2.GetString("SpreadChartContextMenuStrip.ChangeViewTypeOfAllSeries");
              string caption = spread.MessageBoxCaption;
              if (a.ViewType == ChartViewType.View2D)
              {
                // The message gets the chart's current view as its first argument and the other
                // view as its second.
                msg = string.Format(msg, SpreadResources.ResourceStrings2.GetString("SpreadChartContextMenuStrip.ChangeViewType2D"), SpreadResources.ResourceStrings2.GetString("SpreadChartContextMenuStrip.ChangeViewType3D"));
              }
              else
              {
                msg = string.Format(msg, SpreadResources.ResourceStrings2.GetString("SpreadChartContextMenuStrip.ChangeViewType3D"), SpreadResources.ResourceStrings2.GetString("SpreadChartContextMenuStrip.ChangeViewType2D"));
              }
              if (MessageBox.Show(c, msg, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.No)
              {
                continue;
              }
            }

            cv = insertChart.ViewType;
            DataSeries ds = m.PlotAreas[0].Series[0];
            // A composite series is trimmed to exactly one inner series: an empty one gets a newly
            // created inner series, and extra ones are removed from the end.
            if (ds is ICompositeSeries)
            {
              var cs = (ICompositeSeries)ds;
              if (cs.Series.Count == 0)
              {
                cs.Series.Add(SpreadChartExtension.Instance.CreateInnerSeries(cs.GetType()));
              }
              else
              {
                while (cs.Series.Count > 1)
                {
                  cs.Series.RemoveAt(cs.Series.Count - 1);
                }
              }
            }

            // The series change needs a selected SeriesInfo; without one the method returns before
            // any action is applied and before the form is activated.
            if (!(a.SelectedObject is SeriesInfo))
            {
              return;
            }
            action = new SpreadChartUndoAction(a, ((SeriesInfo)a.SelectedObject).Series, m, cv);
          }
          if (v.AllowUndoInternal)
          {
            v.UndoManager.PerformUndoAction(action);
          }
          else
          {
            action.PerformAction(null);
          }

          // Leaves the loop after one change has been applied.
          break;
        }
        ActivateForm(a);
      }
    }

    // the show dialog may cause design mode to find all open view hence shift the focus away from spread
    // which cause spread to loss focus. This is only needed for char version
    // but do a simple fix that affect everyone
    private static void ReleaseSpreadCapture(object sender, EventArgs e)
    {
      // The dialog's Tag carries the RalraNo, set before ShowDialog, so this handler needs no
      // closure.
      var dlg = (Form)sender;
      // Unsubscribes at once so the handler runs a single time for each dialog.
      dlg.Shown -= ReleaseSpreadCapture;
      var ss = (RalraNo)dlg.Tag;
      // Clearing capture releases the mouse from the RalraNo while the dialog is open.
      if (ss.Capture)
      {
        ss.Capture = false;
      }
    }

    protected virtual void OnSelectDataItemClicked(ToolStripItemClickedEventArgs e)
    {
      ShowSelectDataDialog(attachedChart, this);
    }

    /// <summary>
    /// The data-source dialog is modeless, so this method returns at once. The chart stays in
    /// selecting-data mode until OnSelectDataFormClosed restores the saved flag; that handler casts
    /// the sender to ChartSelectDataSource, so the created form must be of that type.
    /// </summary>
    private static void ShowSelectDataDialog(SpreadChart a, ContextMenuStrip b)
    {
      Form f = b is SpreadChartContextMenuStrip c ? c.CreateChartSelectDataSourceForm((RalraNo)a.Parent, a) : FarPoint.Win.Spread.Dialogs.BuiltInDialogs.CreateChartDataSourceForm((RalraNo)a.Parent, a);
      previousSelectingData = a.IsSelectingData;
      a.IsSelectingData = true;
      f.FormClosed += OnSelectDataFormClosed;
      // Reflection calls the public instance Show declared on the form's own runtime type, not an
      // inherited one.
      f.GetType().GetMethod("Show", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Invoke(f, null);
    }

    protected virtual Form CreateChartSelectDataSourceForm(RalraNo spread, SpreadChart chart)
    {
      return FarPoint.Win.Spread.Dialogs.BuiltInDialogs.CreateChartDataSourceForm(spread, chart);
    }

    protected virtual void OnChangeChartViewTypeItemClicked(ToolStripItemClickedEventArgs e)
    {
      ToggleViewType(attachedChart);
    }

    /// <summary>
    /// A 2D chart becomes 3D and any other view becomes 2D, applied through undo when the view
    /// allows it.
    /// </summary>
    private static void ToggleViewType(SpreadChart a)
    {
      SpreadView v = ((RalraNo)a.Parent).ActiveView;
      var action = new SpreadChartUndoAction(a, a.ViewType == ChartViewType.View2D ? ChartViewType.View3D : ChartViewType.View2D);
      if (v.AllowUndoInternal)
      {
        v.UndoManager.PerformUndoAction(action);
      }
      else
      {
        action.PerformAction(null);
      }
    }

    protected virtual void OnChartDesignerItemClicked(ToolStripItemClickedEventArgs e)
    {
      ShowChartDesigner(attachedChart);
    }

    private static void ShowChartDesigner(SpreadChart a)
    {
      // The chart shows its own designer; the menu does nothing more.
      a.ShowChartDesigner();
    }

    protected override void OnItemClicked(ToolStripItemClickedEventArgs e)
    {
      // need this check else will crash under design mode
      if (DesignMode)
      {
        // Returns before the base class raises ItemClicked, so in design mode no handler runs at
        // all.
        return;
      }

      base.OnItemClicked(e);
      try
      {
        // Only ToolStripMenuItem instances are routed; separators and other item types are
        // ignored. Every exception from a handler is swallowed by the empty catch below.
        if (e.ClickedItem is ToolStripMenuItem)
        {
          switch (e.ClickedItem.Name)
          {
            case "Copy":
              OnCopyItemClicked(e);
              break;
            case "Cut":
              OnCutItemClicked(e);
              break;
            case "Paste":
              OnPasteItemClicked(e);
              break;
            case "Delete":
              OnDeleteItemClicked(e);
              break;
            case "FormatChart":
              // The FormatChart item's Tag selects a dialog for the selected part. A null Tag, or
              // a string that matches no case, falls through to the general chart-format dialog; a
              // Tag that is not a string throws, and the exception is swallowed.
              switch ((string)e.ClickedItem.Tag)
              {
                case "PlotArea":
                  OnFormatPlotAreaItemClicked(e);
                  return;
                case "Legend":
                  OnFormatLegendAreaItemClicked(e);
                  return;
                case "Label":
                  OnFormatLabelAreaItemClicked(e);
                  return;
                case "Series":
                  OnFormatSeriesItemClicked(e);
                  return;
                case "Axis":
                  OnFormatAxisItemClicked(e);
                  return;
              }
              DispatchMenuClick(this, attachedChart, e);
              break;
            case "FormatDataLabel":
              OnFormatDataLabelItemClicked(e);
              break;
            case "FormatDataPoint":
              OnFormatDataPointItemClicked(e);
              break;
            case "SetTotalPoint":
              OnSetTotalPointItemClicked(e);
              break;
            default:
              // Switch, MoveChart, ChangeChartType, SelectData, SwitchRowColumn and ChartDesigner
              // are all handled in DispatchMenuClick.
              DispatchMenuClick(this, attachedChart, e);
              break;
          }
        }
      }
      catch
      { }
    }

    /// <summary>
    /// Lets any ContextMenuStrip reuse the chart commands. A menu of this type is routed to its
    /// overridable On handlers. Any other strip calls the static helpers with chart b and returns
    /// true even when the Name matches nothing. The method returns false for this type or when an
    /// exception is swallowed.
    /// </summary>
    internal static bool DispatchMenuClick(ContextMenuStrip a, SpreadChart b, ToolStripItemClickedEventArgs c)
    {
      try
      {
        if (a is SpreadChartContextMenuStrip d)
        {
          switch (c.ClickedItem.Name)
          {
            case "Switch":
              d.OnChangeChartViewTypeItemClicked(c);
              break;
            case "MoveChart":
              d.OnMoveChartItemClicked(c);
              break;
            case "ChangeChartType":
              d.OnChangeChartTypeItemClicked(c);
              break;
            case "SelectData":
              d.OnSelectDataItemClicked(c);
              break;
            case "SwitchRowColumn":
              d.OnSwitchRowColumnItemClicked(c);
              break;
            case "FormatChart":
              d.OnFormatChartItemClicked(c);
              break;
            case "ChartDesigner":
              d.OnChartDesignerItemClicked(c);
              break;
          }
        }
        else
        {
          switch (c.ClickedItem.Name)
          {
            case "Switch":
              ToggleViewType(b);
              break;
            case "MoveChart":
              ShowMoveChartDialog(b, a);
              break;
            case "ChangeChartType":
              // The other strip's SourceControl becomes the owner of the type dialog and any
              // confirmation box.
              ShowChangeChartTypeDialog(b, c, a.SourceControl);
              break;
            case "SelectData":
              ShowSelectDataDialog(b, a);
              break;
            case "SwitchRowColumn":
              SwitchRowColumn(b);
              break;
            case "FormatChart":
              ShowFormatChartDialog(b, a);
              break;
            case "ChartDesigner":
              ShowChartDesigner(b);
              break;
          }
          return true;
        }
      }
      catch
      { }
      return false;
    }

    #region format

    protected virtual void OnFormatPlotAreaItemClicked(ToolStripItemClickedEventArgs e)
    {
      // SelectedObject must be a PlotArea here, as OnItemClicked routes this only for the
      // "PlotArea" tag. The dialog is modal, with the default cursor and the chart tooltip off
      // while it is open; afterward the owner form is reactivated.
      using (Form form = CreateFormatPlotAreaForm(attachedChart.Model, attachedChart.ViewType, (PlotArea)attachedChart.SelectedObject))
      {
        Cursor.Current = Cursors.Default;
        attachedChart.DisableTooltip();
        form.ShowDialog(SourceControl);
        attachedChart.EnableTooltip();
        ActivateOwnerForm();
      }
    }

    /// <summary>
    /// Overridable factory for the plot-area format dialog.
    /// </summary>
    protected virtual Form CreateFormatPlotAreaForm(ChartModel model, ChartViewType viewType, PlotArea plotArea)
    {
      return new FormatPlotArea(model, viewType, plotArea);
    }

    protected virtual void OnFormatLegendAreaItemClicked(ToolStripItemClickedEventArgs e)
    {
      // Same pattern as the plot-area dialog, for a LegendArea selection.
      using (Form form = CreateFormatLegendAreaForm(attachedChart.Model, attachedChart.ViewType, (LegendArea)attachedChart.SelectedObject))
      {
        Cursor.Current = Cursors.Default;
        attachedChart.DisableTooltip();
        form.ShowDialog(SourceControl);
        attachedChart.EnableTooltip();
        ActivateOwnerForm();
      }
    }

    protected virtual Form CreateFormatLegendAreaForm(ChartModel model, ChartViewType viewType, LegendArea legendArea)
    {
      return new FormatLegendArea(model, viewType, legendArea);
    }

    protected virtual void OnFormatLabelAreaItemClicked(ToolStripItemClickedEventArgs e)
    {
      // Same pattern, for a LabelArea selection.
      using (Form form = CreateLabelAreaForm(attachedChart.Model, attachedChart.ViewType, (LabelArea)attachedChart.SelectedObject))
      {
        Cursor.Current = Cursors.Default;
        attachedChart.DisableTooltip();
        form.ShowDialog(SourceControl);
        attachedChart.EnableTooltip();
        ActivateOwnerForm();
      }
    }

    protected virtual Form CreateLabelAreaForm(ChartModel model, ChartViewType viewType, LabelArea labelArea)
    {
      return new FormatLabelArea(model, viewType, labelArea);
    }

    protected virtual void OnFormatSeriesItemClicked(ToolStripItemClickedEventArgs e)
    {
      SeriesInfo info = (SeriesInfo)attachedChart.SelectedObject;
      // The series group is passed as composite only when it implements ICompositeSeries,
      // otherwise null. Unlike the area dialogs, this one does not reactivate the owner form.
      using (Form form = CreateFormatSeriesForm(attachedChart.Model, attachedChart.ViewType, (info.SeriesGroup is ICompositeSeries) ? (ICompositeSeries)info.SeriesGroup : null, info.Series))
      {
        Cursor.Current = Cursors.Default;
        attachedChart.DisableTooltip();
        form.ShowDialog(SourceControl);
        attachedChart.EnableTooltip();
      }
    }

    protected virtual void OnFormatAxisItemClicked(ToolStripItemClickedEventArgs e)
    {
      AxisInfo info = (AxisInfo)attachedChart.SelectedObject;
      // The selected AxisInfo gives both the axis and its type to the dialog; the owner form is
      // not reactivated afterward.
      using (Form form = CreateFormatAxisForm(attachedChart.Model, attachedChart.ViewType, info.Axis, info.Type))
      {
        Cursor.Current = Cursors.Default;
        attachedChart.DisableTooltip();
        form.ShowDialog(SourceControl);
        attachedChart.EnableTooltip();
      }
    }

    protected virtual Form CreateFormatSeriesForm(ChartModel model, ChartViewType viewType, ICompositeSeries compositeSeries, DataSeries series)
    {
      return new FormatSeries(model, viewType, compositeSeries, series);
    }

    protected virtual Form CreateFormatAxisForm(ChartModel model, ChartViewType viewType, Axis axis, AxisInfo.AxisType type)
    {
      return new FormatAxis(model, viewType, axis, type);
    }

    protected virtual void OnFormatChartItemClicked(ToolStripItemClickedEventArgs e)
    {
      Cursor.Current = Cursors.Default;
      // Uses the overridable CreateFormatChartAreaForm because this menu is passed in as the
      // strip.
      ShowFormatChartDialog(attachedChart, this);
    }

    private static void ShowFormatChartDialog(SpreadChart a, ContextMenuStrip b)
    {
      // As in ShowMoveChartDialog, a menu of this type supplies the form through its virtual
      // factory, and any other strip uses the built-in one.
      Form f = b is SpreadChartContextMenuStrip c ? c.CreateFormatChartAreaForm(a.Model, a.ViewType) : FarPoint.Win.Spread.Dialogs.BuiltInDialogs.CreateFormatChartAreaForm(a.Model, a.ViewType);
      try
      {
        a.DisableTooltip();
        f.ShowDialog(b.SourceControl);
        a.EnableTooltip();
        ActivateForm(a);
      }
      finally
      {
        if (f != null)
        {
          f.Dispose();
        }
      }
    }

    protected virtual Form CreateFormatChartAreaForm(ChartModel model, ChartViewType viewType)
    {
      return FarPoint.Win.Spread.Dialogs.BuiltInDialogs.CreateFormatChartAreaForm(model, viewType);
    }
    protected virtual void OnFormatDataLabelItemClicked(ToolStripItemClickedEventArgs e)
    {
      // The selected object must be a SeriesInfo; its series is passed to the data-label dialog.
      using (Form form = CreateFormatDataLabelForm(attachedChart.Model, attachedChart.ViewType, ((SeriesInfo)attachedChart.SelectedObject).Series))
      {
        Cursor.Current = Cursors.Default;
        attachedChart.DisableTooltip();
        form.ShowDialog(SourceControl);
        attachedChart.EnableTooltip();
        ActivateOwnerForm();
      }
    }

    protected virtual Form CreateFormatDataLabelForm(ChartModel model, ChartViewType viewType, DataSeries series)
    {
      return new FormatDataLabel(model, viewType, series);
    }

    protected virtual void OnSetTotalPointItemClicked(ToolStripItemClickedEventArgs e)
    {
      SeriesInfo info = (SeriesInfo)attachedChart.SelectedObject;
      // Only waterfall series have total points; for any other series the click does nothing.
      if (info.Series is WaterfallSeries)
      {
        WaterfallSeries sr = info.Series as WaterfallSeries;
        // UpdateChartMenuItems checks the item while the point is a total, so a click on a checked
        // item clears the total. An unchecked item compares its text to the "Set Total Point"
        // string: matching text sets the point as total, any other text clears it.
        bool isTotal = e.ClickedItem is ToolStripMenuItem item && item.Checked
          ? false
          : e.ClickedItem.Text.Equals(SpreadResources.ResourceStrings2.GetString("RalraNo.ChartContextMenu.SetTotalPoint"));
        // The point is taken from the selected SeriesInfo's PointIndex.
        sr.SetTotal(info.PointIndex, isTotal);
      }
    }

    protected virtual Form CreateFormatDataPointForm(ChartModel model, ChartViewType viewType, DataSeries series, int pointIndex)
    {
      return new FormatDataPoint(model, viewType, series, pointIndex);
    }
    #endregion format

    private static void OnSelectDataFormClosed(object sender, FormClosedEventArgs e)
    {
      // Restores the flag saved when the dialog opened, applies the data source only when the
      // dialog ended with OK, then disposes the form.
      var form = (ChartSelectDataSource)sender;
      form.FormClosed -= OnSelectDataFormClosed;
      form.chart.IsSelectingData = previousSelectingData;
      if (form.DialogResult == DialogResult.OK)
      {
        form.chart.ApplyDataSource();
      }
      form.Dispose();
    }

    protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
    {
      base.OnClosed(e);
      // Closing the menu turns the chart tooltip back on, whichever way the menu was closed.
      if (attachedChart != null)
      {
        attachedChart.EnableTooltip();
      }
    }
    #endregion
  }
}
