/*
 * Shows each dependent variable's Logit and HB estimation runs as rows of an owner-drawn list, and
 * lets the user queue or cancel them through the progress cell or a context menu. Queuing a row
 * sets its status to Queued and raises the Logit or HB event with the variable index and the row
 * itself, so the subscriber gets the row as its progress sink. The estimation then reports back
 * through the row's ILogitProgress or IHBProgress members, which update the row's cells on the UI
 * thread and store the report text, utilities and graph that GetReport hands out. Initialize must
 * run before any menu click or variable change, because those paths read VariableInfo.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Analysis.LegacyHb;
using BRASATEC.Analysis.Mbc.Hb;
using BRASATEC.Analysis.Mbc.Logit;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.WinForms.Mbc.App.Properties;
using BRASATEC.Diagnostics.Core;
using BRASATEC.Shared.OperationResult;

#endregion

namespace BRASATEC.Desktop.WinForms.Mbc.App
{
  /// <summary>
  /// A ListView whose rows are all QueueListItem instances; casts throughout rely on nothing else
  /// being added to Items.
  /// </summary>
  [ExcludeFromCodeCoverage]
  public class EstimationQueue : ListView
  {
    #region iProgressColumn

    /// <summary>
    /// Sub-item index of the Progress column: it holds "Estimate", "Queued", "Estimating" or a
    /// whole-number percentage, and is the only cell painted here and the only one that reacts to
    /// clicks.
    /// </summary>
    private const int iProgressColumn = 1;

    #endregion

    private ColumnHeader colModel;
    private ColumnHeader colProgress;
    private ColumnHeader colStatus;
    private ContextMenuStrip menuContext;
    private ToolStripMenuItem menuItemEstimateLogit;
    private ToolStripMenuItem menuItemEstimateHB;
    private ToolStripMenuItem menuItemCancelAll;

    #region Event Logit

    /// <summary>
    /// Backing delegate for LogitEstimationItemClicked; it is raised directly and checked for null
    /// before each raise, so queuing does nothing while no handler is attached.
    /// </summary>
    private event EstimationView.LogitEstimationItemClickedHandler eventLogit;

    public event EstimationView.LogitEstimationItemClickedHandler LogitEstimationItemClicked
    {
      add
      {
        // A handler already in the invocation list (same target and method) is not added again, so
        // one click never raises the same handler twice.
        if (null == eventLogit || !eventLogit.GetInvocationList().Contains(value))
        {
          eventLogit += value;
        }
      }
      remove => eventLogit -= value;
    }

    #endregion

    #region Event HB

    private event EstimationView.HBEstimationItemClickedHandler eventHB;

    public event EstimationView.HBEstimationItemClickedHandler HBEstimationItemClicked
    {
      add
      {
        // Same duplicate guard as the Logit event, applied to HB handlers.
        if (null == eventHB || !eventHB.GetInvocationList().Contains(value))
        {
          eventHB += value;
        }
      }
      remove => eventHB -= value;
    }

    #endregion

    /// <summary>
    /// Source of variable count, types and labels; set by Initialize and read when rows are built
    /// and when log entries name a variable.
    /// </summary>
    private IVariableInfo VariableInfo { get; set; }

    #region Browsable(false)

    /// <summary>
    /// Hidden from the designer and serialization so that no designer-chosen view can be stored for
    /// this control.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public new View View
    {
      get => base.View;
      // The assigned value is ignored and Details is always set, because the columns and the
      // owner-drawn progress cell only exist in Details view.
      set => base.View =
        View.Details;
    }

    #endregion

    #region Browsable(false)

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public new ListViewItemCollection Items => base.Items;

    #endregion

    #region NumEstimatingRuns

    /// <summary>
    /// Counts rows that are queued or running; a row that is Available, even after a cancel or
    /// failure, is not counted.
    /// </summary>
    public int NumEstimatingRuns => Items.Cast<QueueListItem>().Where(q => EstimationStatus.Estimating == q.Status || EstimationStatus.Queued == q.Status).Count();

    #endregion

    #region listViewGroupHB

    private ListViewGroup listViewGroupHB = new ListViewGroup("HB", HorizontalAlignment.Left);

    #endregion

    #region listViewGroupLogit

    private ListViewGroup listViewGroupLogit = new ListViewGroup("Logit", HorizontalAlignment.Left);

    #endregion

    #region iHoverRow

    /// <summary>
    /// Row index under the mouse, set in OnMouseMove and read when painting to underline that row's
    /// progress text.
    /// </summary>
    private int iHoverRow = -1;

    #endregion

    #region iHoverCol

    /// <summary>
    /// Either -1 or iProgressColumn, telling the painter whether the mouse is over the progress
    /// cell of the hovered row.
    /// </summary>
    private int iHoverCol = -1;

    #endregion

    #region colIcons

    /// <summary>
    /// Image order must match QueueListItem's image index: 0 for Logit, 1 for HB.
    /// </summary>
    private ImageList colIcons = new ImageList();

    #endregion

    #region iCancelTextWidth

    /// <summary>
    /// Pixel width kept free at the right of a progress bar for the "Cancel" link; written while
    /// painting and read by the mouse handlers, and zero until a bar has been painted.
    /// </summary>
    private int iCancelTextWidth;

    #endregion

    public EstimationQueue()
      : base()
    {
      View = View.Details;
      // Owner drawing makes OnDrawColumnHeader and OnDrawSubItem responsible for every header and
      // cell.
      OwnerDraw = true;
      DoubleBuffered = true;
      HideSelection = false;
      FullRowSelect = true;

      colModel = new ColumnHeader();
      colModel.Text = "Model";
      colModel.Width = 200;
      colProgress = new ColumnHeader();
      colProgress.Text = "Progress";
      colProgress.Width = 150;
      colStatus = new ColumnHeader();
      colStatus.Text = "Status";
      // A width of -2 tells the ListView to stretch the last column to the remaining width.
      colStatus.Width = -2;
      Columns.AddRange(new ColumnHeader[] { colModel, colProgress, colStatus });

      Groups.AddRange(new ListViewGroup[] { listViewGroupLogit, listViewGroupHB });

      colIcons.ColorDepth = ColorDepth.Depth24Bit;
      colIcons.ImageSize = new Size(16, 16);
      colIcons.Images.Add(Properties.Resources.Logit);
      colIcons.Images.Add(Properties.Resources.HB);
      SmallImageList = colIcons;

      #region contextMenu1

      menuContext = new ContextMenuStrip();
      menuItemEstimateLogit = new ToolStripMenuItem();
      menuItemEstimateHB = new ToolStripMenuItem();
      menuItemCancelAll = new ToolStripMenuItem();

      menuContext.Items.AddRange(
			new ToolStripItem[] {	
								this.menuItemEstimateLogit, 
								this.menuItemEstimateHB, 
								this.menuItemCancelAll});
      menuContext.Name = "menuContext";
      menuContext.Size = new Size(165, 92);

      // 
      // menuItemEstimateLogit
      // 
      menuItemEstimateLogit.Name = "menuItemEstimateLogit";
      menuItemEstimateLogit.Size = new Size(164, 22);
      menuItemEstimateLogit.Text = "Estimate all Logit";
      // Queues every Available Logit row at once; rows already queued or running are skipped, and
      // nothing happens without a subscriber.
      menuItemEstimateLogit.Click += delegate
                        {
                          for (int i = 0; i < Items.Count; i++)
                          {
                            QueueListItem q = (QueueListItem)Items[i];
                            if (EstimationStatus.Available == q.Status
                                && EstimationType.Logit == q.Type
                                && null != eventLogit)
                            {
                              // The cancel flag is cleared before queuing so that a cancel left
                              // from an earlier run does not stop the new one at its first poll.
                              q.Canceled = false;
                              q.Status = EstimationStatus.Queued;
                              eventLogit(q.VariableIndex, q);
                              EventLogger.WriteEntry(string.Format("The model for {0} has been added to the queue.", VariableInfo.GetVariableLabel(q.VariableIndex)));
                            }
                          }
                        };


      // 
      // menuItemEstimateHB
      // 
      menuItemEstimateHB.Name = "menuItemEstimateHB";
      menuItemEstimateHB.Size = new Size(164, 22);
      menuItemEstimateHB.Text = "Estimate all HB";
      // Same as the Logit menu item, but for HB rows and the HB event.
      menuItemEstimateHB.Click += delegate
                        {
                          for (int i = 0; i < Items.Count; i++)
                          {
                            QueueListItem q = (QueueListItem)Items[i];
                            if (EstimationStatus.Available == q.Status
                                && EstimationType.HB == q.Type
                                && null != eventHB)
                            {
                              q.Canceled = false;
                              q.Status = EstimationStatus.Queued;
                              eventHB(q.VariableIndex, q);
                              EventLogger.WriteEntry(string.Format("The model for {0} has been added to the queue.", VariableInfo.GetVariableLabel(q.VariableIndex)));
                            }
                          }
                        };

      // 
      // menuItemCancelAll
      // 
      menuItemCancelAll.Name = "menuItemCancelAll";
      menuItemCancelAll.Size = new Size(164, 22);
      menuItemCancelAll.Text = "Cancel all";
      // Only sets the cancel flag on queued and running rows; their status is left unchanged, and
      // the running estimation is expected to notice the flag through CheckForCancel and report
      // back.
      menuItemCancelAll.Click += delegate
                        {
                          for (int i = 0; i < Items.Count; i++)
                          {
                            QueueListItem q = (QueueListItem)Items[i];
                            if (EstimationStatus.Available != q.Status)
                            {
                              q.Canceled = true;
                              EventLogger.WriteEntry(string.Format("The model for {0} has been canceled.", VariableInfo.GetVariableLabel(q.VariableIndex)));
                            }
                          }
                        };
      #endregion

      ContextMenuStrip = menuContext;
    }

    /// <summary>
    /// Must be called once before use; it subscribes to variable changes and builds the rows.
    /// </summary>
    public void Initialize(IVariableInfo varinfo)
    {
      VariableInfo = varinfo;
      VariableInfo.VariableTypeChanged += VariableTypeChanged;
      VariableInfo.VariableLabelChanged += VariableChanged;

      PopulateModels();
    }

    /// <summary>
    /// Rebuilds every row from scratch, so statuses, reports and graphs of earlier runs are lost.
    /// Each dependent variable yields two adjacent rows: with dependents at indexes 2 and 5, Items
    /// holds 2-Logit, 2-HB, 5-Logit, 5-HB at positions 0 to 3.
    /// </summary>
    private void PopulateModels()
    {
      Items.Clear();
      for (int i = 0; i < VariableInfo.VariableCount; i++)
      {
        if (MbcVariableType.Dependent == VariableInfo.GetVariableType(i))
        {
          string strLabel = VariableInfo.GetVariableLabel(i);

          Items.Add(new QueueListItem(strLabel, i, EstimationType.Logit, listViewGroupLogit));
          Items.Add(new QueueListItem(strLabel, i, EstimationType.HB, listViewGroupHB));
        }
      
      }
    }

    private void VariableTypeChanged(int iVariable, MbcVariableType enumType)
    {
      // Rebuilding would discard the rows that running estimations still report into, so a type
      // change is refused with an exception while any row is queued or running.
      if (Items.Cast<QueueListItem>().Where(q => EstimationStatus.Estimating == q.Status || EstimationStatus.Queued == q.Status).Count() > 0)
      {
        throw new Exception("Variable types cannot change during estimation.");
      }
      PopulateModels();
    }

    private void VariableChanged(object sender, EventArgs e)
    {
      // The same guard for label changes; when nothing is pending, the rows are rebuilt to pick up
      // the new labels.
      if (Items.Cast<QueueListItem>().Where(q => EstimationStatus.Estimating == q.Status || EstimationStatus.Queued == q.Status).Count() > 0)
      {
        throw new Exception("Variables cannot change during estimation.");
      }
      PopulateModels();
    }

    /// <summary>
    /// idx is a position in Items, not a variable index; by the layout built in PopulateModels,
    /// position 3 is the HB row of the second dependent variable.
    /// </summary>
    public IEstimationQueueReport GetReport(int idx)
    {
      return (QueueListItem)Items[idx];
    }

    protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
    {
      // Headers use the standard look; without this, OwnerDraw would leave them blank.
      e.DrawDefault = true;
    }

    protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
    {
      // Every column except progress is drawn by the ListView itself.
      if (e.ColumnIndex != iProgressColumn)
      {
        e.DrawDefault = true;
        return;
      }

      // Only the first selected index counts as selected here, which matches the single row
      // selected by a click.
      bool bSelected = ((SelectedIndices.Count > 0) && (SelectedIndices[0] == e.ItemIndex));

      // Blue text makes "Estimate", "Queued" and "Cancel" look like links when the row is not
      // selected.
      Brush fg = Brushes.Blue;
      if (bSelected)
      {
        if (Focused)
        {
          e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
          fg = SystemBrushes.HighlightText;
        }
        else
        {
          e.Graphics.FillRectangle(SystemBrushes.Control, e.Bounds);
          fg = SystemBrushes.ControlText;
        }
      }
      else
      {
        e.DrawBackground();
      }

      int iProgress = 0;
      // A numeric cell means the run is reporting progress, so a bar and a "Cancel" link are
      // drawn; any other text is drawn as a link label.
      if (int.TryParse(e.SubItem.Text, out iProgress))
      {
        // Example: a 150-pixel cell with "Cancel" measuring 46 pixels gives a width of 48, leaving
        // a 102-pixel bar.
        iCancelTextWidth = e.Graphics.MeasureString("Cancel", Font).ToSize().Width + 2;

        Rectangle rOuter = e.Bounds;
        rOuter.Width -= iCancelTextWidth;

        Rectangle rInner = rOuter;
        rInner.Inflate(-2, -2);
        // Continuing the example, the inner area is 98 pixels wide after inflating by -2 on each
        // side, and 40 percent gives 39.2, which Convert.ToInt32 rounds to 39 pixels of chunks.
        rInner.Width = Convert.ToInt32((iProgress / 100.0) * (double)rInner.Width);

        // Visual styles draw a themed bar; without them a framed rectangle filled with the
        // highlight colour stands in.
        if (ProgressBarRenderer.IsSupported)
        {
          ProgressBarRenderer.DrawHorizontalBar(e.Graphics, rOuter);
          ProgressBarRenderer.DrawHorizontalChunks(e.Graphics, rInner);
        }
        else
        {
          rOuter.Height -= 1;
          e.Graphics.DrawRectangle(bSelected ? SystemPens.HighlightText : SystemPens.WindowFrame, rOuter);
          e.Graphics.FillRectangle(bSelected ? SystemBrushes.HighlightText : SystemBrushes.Highlight, rInner);
        }

        // The text area starts just right of the bar and is as wide as the reserved Cancel width,
        // since Bounds.Width minus rOuter.Width equals iCancelTextWidth.
        Rectangle rText = new Rectangle(rOuter.Right + 1, rOuter.Top, e.Bounds.Width - rOuter.Width, rOuter.Height);

        StringFormat sf = new StringFormat();
        sf.Alignment = StringAlignment.Center;
        sf.LineAlignment = StringAlignment.Center;
        // Underlined only when the mouse is over this row's progress cell, mimicking a hovered
        // link.
        if (e.ItemIndex == iHoverRow && iHoverCol == iProgressColumn)
        {
          e.Graphics.DrawString("Cancel", new Font(Font, FontStyle.Underline), fg, rText, sf);
        }
        else
        {
          e.Graphics.DrawString("Cancel", Font, fg, rText, sf);
        }
      }
      else
      {
        StringFormat sf = new StringFormat();
        sf.LineAlignment = StringAlignment.Center;
        if (e.ItemIndex == iHoverRow && iHoverCol == iProgressColumn)
        {
          e.Graphics.DrawString(e.SubItem.Text, new Font(Font, FontStyle.Underline), fg, e.Bounds, sf);
        }
        else
        {
          e.Graphics.DrawString(e.SubItem.Text, Font, fg, e.Bounds, sf);
        }
      }
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      // Keeps the Status column filling the remaining width after every resize.
      Columns[Columns.Count - 1].Width = -2;
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);

      // Redraws the whole control on each move over a row so the underline follows the mouse.
      ListViewHitTestInfo hitInfo = HitTest(e.Location);
      if (null != hitInfo && null != hitInfo.Item)
      {
        iHoverRow = hitInfo.Item.Index;
        Invalidate();
      }
      // The cursor goes back to the arrow by default and only becomes a hand over a clickable part
      // of the progress cell.
      Cursor = Cursors.Default;

      iHoverCol = -1;
      if (null != hitInfo.SubItem && hitInfo.Item.SubItems[iProgressColumn] == hitInfo.SubItem)
      {
        iHoverCol = iProgressColumn;
        QueueListItem q = (QueueListItem)Items[iHoverRow];
        // While a run is in progress only the Cancel area at the right of the cell is clickable;
        // for the other statuses the whole cell is.
        bool bCancelable =
          EstimationStatus.Estimating != q.Status ||
          e.X >= hitInfo.SubItem.Bounds.Right - iCancelTextWidth;
        if (bCancelable)
        {
          Cursor = Cursors.Hand;
        }
      }
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      // Only left clicks act; a right click opens the context menu instead.
      if (MouseButtons.Left != e.Button)
      {
        return;
      }
      ListViewHitTestInfo hitInfo = HitTest(e.Location);
      if (null != hitInfo.SubItem && hitInfo.Item.SubItems[iProgressColumn] == hitInfo.SubItem)
      {
        // The row comes from this hit test.
        int i = hitInfo.Item.Index;
        Items[i].Selected = true;
        QueueListItem q = (QueueListItem)Items[i];

        // Mirrors the hover rule: a queued row ignores the click, an Available row is queued for
        // its own type, and a running row is canceled only when the click falls in the Cancel
        // area.
        switch (q.Status)
        {
          case EstimationStatus.Queued: // In Queue
            break;
          case EstimationStatus.Available: // Available for estimation
            if (EstimationType.Logit == q.Type && null != eventLogit)
            {
              q.Canceled = false;
              q.Status = EstimationStatus.Queued;
              eventLogit(q.VariableIndex, q);
            }
            if (EstimationType.HB == q.Type && null != eventHB)
            {
              q.Canceled = false;
              q.Status = EstimationStatus.Queued;
              eventHB(q.VariableIndex, q);
            }
            // Logged even when no handler is attached and the row therefore stayed Available.
            EventLogger.WriteEntry(string.Format("The model for {0} has been added to the queue.", VariableInfo.GetVariableLabel(q.VariableIndex)));
            break;
          case EstimationStatus.Estimating: // Currently estimating
            if (e.X >= hitInfo.SubItem.Bounds.Right - iCancelTextWidth)
            {
              q.Canceled = true;
              EventLogger.WriteEntry(string.Format("The model for {0} has been canceled.", VariableInfo.GetVariableLabel(q.VariableIndex)));
            }
            break;
          default:
            // Reached only for a status value outside the three handled here.
            throw new Exception("Unknown status");
        }
      }
    }

    #region QueueListItem

    /// <summary>
    /// One row per variable and estimation type; it is both the display row and the progress sink
    /// the estimator calls back, and it keeps the run's results for GetReport.
    /// </summary>
    private class QueueListItem :
      ListViewItem,
      IEstimationQueueReport,
      IEstimationQueueItem,
      ILogitProgress,
      IHBProgress
    {
      #region Constructor

      private EstimationStatus enumCurrentStatus;
      private UtilityGraph graph;
      private Bitmap bmpGraph;
      private bool bGraphDirty;
      /// <summary>
      /// Starts true so the first reader of ResetDisplay is told to clear its display.
      /// </summary>
      private bool bResetDisplay = true;

      public QueueListItem(string strLabel, int iVariable, EstimationType enumType, ListViewGroup group)
        : base(new string[] { strLabel, "Estimate", string.Empty }, EstimationType.Logit == enumType ? 0 : 1)
      {
        VariableIndex = iVariable;
        Type = enumType;
        enumCurrentStatus = EstimationStatus.Available;
        Canceled = false;
        LogitReport = string.Empty;
        // Placeholder shown until the HB run supplies its statistics through SetGraphStatistics.
        HBStatistics = "Please wait while the report is generated... ";
        HBUtilityLabels = null;
        HBUtilities = null;
        Group = group;
      }

      #endregion

      #region VariableIndex

      public int VariableIndex { get; private set; }

      #endregion

      public string Model => SubItems[0].Text;

      #region Type

      public EstimationType Type { get; private set; }

      #endregion

      #region IEstimationQueueStatus Members

      public EstimationStatus Status
      {
        get => enumCurrentStatus;
        set
        {
          enumCurrentStatus = value;
          // The cell update is marshalled onto the UI thread, so a change made from the estimation
          // thread can update the row; it needs the row to be in a ListView with a created handle.
          ListView.Invoke(new MethodInvoker(() =>
                                   {
                                     switch (enumCurrentStatus)
                                     {
                                       case EstimationStatus.Available: // Available for estimation
                                         // The status message cell is kept here, so a finish time,
                                         // "Canceled" or failure text stays visible next to
                                         // "Estimate".
                                         SubItems[1].Text = "Estimate";
                                         break;
                                       case EstimationStatus.Queued: // In Queue
                                         SubItems[1].Text = "Queued";
                                         // Queuing clears the previous run's status message.
                                         SubItems[2].Text = string.Empty;
                                         break;
                                       // A cancel made while the item was queued is kept, so the run stops at its first CheckForCancel poll.
                                       case EstimationStatus.Estimating: // Currently estimating
                                         SubItems[1].Text = "Estimating";
                                         break;
                                     }

                                   }));

          // Pumps pending messages so the new cell text can be painted before the caller goes on.
          System.Windows.Forms.Application.DoEvents();
        }
      }

      #endregion

      #region Canceled

      public bool Canceled { get; set; }

      #endregion

      #region LogitReport

      public string LogitReport { get; private set; }

      #endregion

      #region ResetDisplay

      /// <summary>
      /// A read-once flag: the first read after construction or after a run starts returns true and
      /// later reads return false, until ShowProgress or Start sets it again.
      /// </summary>
      public bool ResetDisplay
      {
        get
        {
          bool bResetDisplay = this.bResetDisplay;
          this.bResetDisplay = false;
          return bResetDisplay;
        }
      }

      #endregion

      #region HBStatistics

      public string HBStatistics { get; private set; }

      #endregion

      #region HBUtilityLabels

      public string[] HBUtilityLabels { get; private set; }

      #endregion

      #region HBUtilities

      public double[] HBUtilities { get; private set; }

      #endregion

      #region GetHBGraph(...)

      /// <summary>
      /// Returns null until an HB run has started, and therefore always for Logit rows. The bitmap
      /// is rebuilt only when graph data changed or a different size is asked for; otherwise the
      /// same bitmap is returned.
      /// </summary>
      public Bitmap GetHBGraph(Size size)
      {
        if (null == graph)
        {
          return null;
        }

        if (null == bmpGraph || bGraphDirty || size != bmpGraph.Size)
        {
          bmpGraph = graph.CreateGraph(size);
          bGraphDirty = false;
        }

        return bmpGraph;
      }

      #endregion

      #region ILogitProgress Members

      /// <summary>
      /// Marks the row as canceled, shows the reason and returns it to Available so the user can
      /// queue it again.
      /// </summary>
      void ILogitProgress.Abort(string strReason)
      {
        ListView.Invoke(new MethodInvoker(() =>
                                 {
                                   Canceled = true;
                                   SubItems[2].Text = "Failure: " + strReason;
                                   Status = EstimationStatus.Available;
                                   System.Windows.Forms.Application.DoEvents();
                                 }));
      }

      #endregion

      #region ILogitProgress Members


      #region IProgress3 Members

      /// <summary>
      /// Starts a Logit run: the row shows "Estimating", the display is flagged for reset and the
      /// report is emptied before AddMessage appends to it.
      /// </summary>
      void ILogitProgress.ShowProgress()
      {
        Status = EstimationStatus.Estimating;
        bResetDisplay = true;
        LogitReport = string.Empty;
      }

      void ILogitProgress.AddMessage(string strText, double dProgress)
      {
        ListView.Invoke(new MethodInvoker(() =>
                                            {
                                              // dProgress is a fraction; 0.425 becomes 42.5, which
                                              // Convert.ToInt32 rounds to the even 42, and the
                                              // numeric text makes the painter draw a bar.
                                              SubItems[1].Text = Convert.ToInt32(100 * dProgress).ToString();
                                              SubItems[2].Text = strText;
                                              // Every message is kept, one per line, to build the
                                              // report shown while the run is in progress.
                                              LogitReport += strText + "\n";
                                              System.Windows.Forms.Application.DoEvents();
                                            }));
      }

      bool ILogitProgress.CheckForCancel()
      {
        // Pumps messages before reading the flag so a Cancel click waiting in the queue is handled
        // first.
        System.Windows.Forms.Application.DoEvents();
        return Canceled;
      }

      void ILogitProgress.SetFinalReport(bool bCompleted, string strReport)
      {
        ListView.Invoke(new MethodInvoker(() =>
                                 {
                                   // Replaces the accumulated messages with the estimator's final
                                   // report.
                                   LogitReport = strReport.Trim();
                                   SubItems[2].Text = bCompleted ? string.Format("Finished at {0}", DateTime.Now.ToShortTimeString()) : "Canceled";
                                   Status = EstimationStatus.Available;
                                   System.Windows.Forms.Application.DoEvents();
                                 }));
      }

      #endregion

      #endregion

      #region IHBProgress Members

      void IHBProgress.Abort(string strReason)
      {
        ListView.Invoke(new MethodInvoker(() =>
                                 {
                                   Canceled = true;
                                   SubItems[2].Text = "Failure: " + strReason;
                                   Status = EstimationStatus.Available;
                                   System.Windows.Forms.Application.DoEvents();
                                 }));
      }

      /// <summary>
      /// Starts an HB run and resets all results; a fresh UtilityGraph is created here, which the
      /// graph setters below depend on, so they must not be called before Start.
      /// </summary>
      void IHBProgress.Start()
      {
        Status = EstimationStatus.Estimating;
        bResetDisplay = true;
        HBStatistics = "Please wait while the report is generated... ";
        HBUtilityLabels = null;
        HBUtilities = null;
        graph = new UtilityGraph();
      }

      #region SetGraph functions

      void IHBProgress.SetGraphLegendText(string bstrLegend, string bstrHorzAxis, string bstrVertAxis)
      {
        graph.Title = bstrLegend;
        graph.HorizontalAxis = bstrHorzAxis;
        graph.VerticalAxis = bstrVertAxis;
        bGraphDirty = true;
      }

      void IHBProgress.SetGraphXScale(int lXConvergence, int lTotalIters)
      {
        graph.ConvergencePoint = lXConvergence;
        graph.TotalIterations = lTotalIters;
        bGraphDirty = true;
      }

      /// <summary>
      /// The skip factor is accepted and ignored.
      /// </summary>
      void IHBProgress.SetGraphingSkipFactor(int lSkipFactor)
      {}

      void IHBProgress.SetGraphStatistics(string bstrStats)
      {
        HBStatistics = bstrStats;
      }

      void IHBProgress.SetVariableLabels(string[] astrLabels)
      {
        HBUtilityLabels = astrLabels;
      }

      void IHBProgress.SetGraphUtilities(int lIteration, double[] psadGraphUtils, double[] psadDisplayUtils)
      {
        if (null == HBUtilities)
        {
          // The first call copies the display utilities into a new array; later calls overwrite it
          // in place, and Array.CopyTo throws if a later array is longer than the first.
          HBUtilities = (double[])psadDisplayUtils.Clone();
        }
        else
        {
          psadDisplayUtils.CopyTo(HBUtilities, 0);
        }

        graph.AddIteration(lIteration, psadGraphUtils);
        // The next GetHBGraph call will redraw the bitmap with this iteration.
        bGraphDirty = true;
      }

      #endregion

      void IHBProgress.SetStatusMessage(string bstrMsg, double dProgress)
      {
        ListView.Invoke(new MethodInvoker(() =>
                                 {
                                   SubItems[1].Text = Convert.ToInt32(100 * dProgress).ToString();
                                   SubItems[2].Text = bstrMsg;
                                   System.Windows.Forms.Application.DoEvents();
                                 }));
      }

      bool IHBProgress.CheckForCancel()
      {
        // Unlike the Logit check, this returns the flag without pumping messages.
        return Canceled;
      }

      void IHBProgress.Finished(OperationResultStatus result)
      {
        ListView.Invoke(new MethodInvoker(() =>
                                 {
                                   switch (result)
                                   {
                                     case OperationResultStatus.Success:
                                       SubItems[2].Text = string.Format("Finished at {0}", DateTime.Now.ToShortTimeString());
                                       break;
                                     case OperationResultStatus.Canceled:
                                       SubItems[2].Text = "Canceled";
                                       break;
                                     case OperationResultStatus.Failure:
                                       // A failure leaves the status message as it was, for
                                       // example the text set by Abort.
                                       break;
                                   }
                                   // Every outcome ends with the row Available, so it can be
                                   // queued again.
                                   Status = EstimationStatus.Available;
                                   System.Windows.Forms.Application.DoEvents();
                                 }));
      }

      #endregion
    }

    #endregion
  }
}
