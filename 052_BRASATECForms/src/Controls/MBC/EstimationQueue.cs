/*
 * Shows each choice-set-dependent variable as two owner-drawn rows, one Logit and one HB, and lets
 * the user queue, watch and cancel their estimations. Initialize binds an IVariableInfo and
 * rebuilds the rows whenever a variable's type or label changes. Clicking a row's Progress cell,
 * or using a context-menu item, sets the row to Queued and passes the row itself to the
 * LogitEstimationItemClicked or HBEstimationItemClicked subscribers. Each row is also the progress
 * sink for its run: the estimator calls its ILogitProgress or IHBProgress methods, which write a
 * percentage or message into the row through Invoke and keep the latest report, utilities and
 * graph. OnDrawSubItem turns a numeric Progress text into a bar with a Cancel label, and the mouse
 * handlers use the stored hover row and Cancel width to decide what a click does.
 */
namespace BRASATEC.Forms.Controls.MBC
{
    #region Using Directives
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Linq;
    using EventHandler = System.EventHandler;

    using BRASATEC.Analysis;
    using BRASATEC.Analysis.HB;
    using BRASATEC.Data;
    using BRASATEC.Data.MBC;
    using BRASATEC.MBC;
    using BRASATEC.MBC.Logit;
    using BRASATEC.MBC.HB;
    using BRASATEC.MBCWin;

    using Properties = BRASATEC.MBCWin.Properties;
    #endregion

    public partial class EstimationQueue : ListView
    {
        /// <summary>
        /// Index of the Progress sub-item, SubItems[1]. Its text is either a command word or a
        /// whole-number percentage, and OnDrawSubItem paints the two differently.
        /// </summary>
        private const int iProgressColumn = 1;

        #region Events
        /// <summary>
        /// The custom add accessor ignores a handler already in the invocation list, so a
        /// subscriber attached twice still gets one call per queued row.
        /// </summary>
        private EstimationView.LogitEstimationItemClickedHandler eventLogit = null;
        public event EstimationView.LogitEstimationItemClickedHandler LogitEstimationItemClicked
        {
            add
            {
                if (eventLogit == null || !eventLogit.GetInvocationList().Contains(value))
                {
                    eventLogit += value;
                }
            }
            remove { eventLogit -= value; }
        }

        /// <summary>
        /// Same duplicate-ignoring add as the Logit event, for HB rows.
        /// </summary>
        private EstimationView.HBEstimationItemClickedHandler eventHB = null;
        public event EstimationView.HBEstimationItemClickedHandler HBEstimationItemClicked
        {
            add
            {
                if (eventHB == null || !eventHB.GetInvocationList().Contains(value))
                {
                    eventHB += value;
                }
            }
            remove { eventHB -= value; }
        }
        #endregion Events

        #region Properties
        /// <summary>
        /// Set by Initialize. PopulateModels, the menu handlers and the click logging all read it,
        /// so none of them may run before Initialize.
        /// </summary>
        private IVariableInfo VariableInfo { get; set; }

        /// <summary>
        /// Hidden from the designer. The setter discards the given value and keeps Details view,
        /// which the columns and the sub-item painting rely on.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new View View
        {
            get { return base.View; }
            set { base.View = View.Details; }
        }

        /// <summary>
        /// Hidden from the designer so rows are not serialized. Every row is a QueueListItem, which
        /// the casts throughout the control assume.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new ListView.ListViewItemCollection Items
        {
            get { return base.Items; }
        }

        /// <summary>
        /// Counts rows that are Queued or Estimating. Rows flagged Canceled still count until their
        /// run reports back and sets them Available.
        /// </summary>
        public int NumEstimatingRuns
        {
            get { return Items.Cast<QueueListItem>().Where(q => q.Status == EstimationStatus.Estimating || q.Status == EstimationStatus.Queued).Count(); }
        }
        #endregion Properties

        #region Columns
        /// <summary>
        /// Rows are split into a Logit group and an HB group. The constructor adds Logit first.
        /// </summary>
        private ListViewGroup listViewGroupHB = new ListViewGroup("HB", HorizontalAlignment.Left);
        private ListViewGroup listViewGroupLogit = new ListViewGroup("Logit", HorizontalAlignment.Left);

        /// <summary>
        /// Row and column under the mouse, set by OnMouseMove, with -1 meaning none. OnMouseDown
        /// treats iHoverRow as the clicked row, and OnDrawSubItem underlines the hovered Progress
        /// cell.
        /// </summary>
        private int iHoverRow = -1;
        private int iHoverCol = -1;

        /// <summary>
        /// Icons are added Logit first and then HB, giving them image indexes 0 and 1.
        /// </summary>
        private ImageList colIcons = new ImageList();
        private ColumnHeader colModel;
        private ColumnHeader colProgress;
        private ColumnHeader colStatus;

        private ContextMenuStrip menuContext;
        private ToolStripMenuItem menuItemEstimateLogit;
        private ToolStripMenuItem menuItemEstimateHB;
        private ToolStripMenuItem menuItemCancelAll;

        /// <summary>
        /// Width of the measured Cancel label plus two pixels, recomputed each time a percentage
        /// cell is painted. The mouse handlers treat the strip from the cell's right edge minus
        /// this width as the Cancel area.
        /// </summary>
        private int iCancelTextWidth;
        #endregion Columns

        #region ProblemSolvers
        /// <summary>
        /// Builds the three columns, the two groups, the icon list and the context menu in code.
        /// OwnerDraw sends painting through OnDrawColumnHeader and OnDrawSubItem.
        /// </summary>
        public EstimationQueue()
        {
            base.View = View.Details;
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
            // A width of -2 makes the last column fill the remaining width. The width is fixed at
            // the moment it is set, so OnResize applies it again.
            colStatus.Width = -2;

            Columns.AddRange(new ColumnHeader[] {
                colModel,
                colProgress,
                colStatus
            });

            Groups.AddRange(new ListViewGroup[] {
                listViewGroupLogit,
                listViewGroupHB
            });

            colIcons.ColorDepth = ColorDepth.Depth24Bit;
            colIcons.ImageSize = new Size(16, 16);
            colIcons.Images.Add(global::BRASATEC.MBCWin.Properties.Resources.Logit);
            colIcons.Images.Add(global::BRASATEC.MBCWin.Properties.Resources.HB);

            SmallImageList = colIcons;

            // 
            // menuContext
            // 
            this.menuContext = new System.Windows.Forms.ContextMenuStrip();
            this.menuItemEstimateLogit = new ToolStripMenuItem();
            this.menuItemEstimateHB = new ToolStripMenuItem();
            this.menuItemCancelAll = new ToolStripMenuItem();
            this.menuContext.Items.AddRange(new ToolStripItem[] {
                this.menuItemEstimateLogit,
                this.menuItemEstimateHB,
                this.menuItemCancelAll});
            this.menuContext.Name = "menuContext";
            this.menuContext.Size = new System.Drawing.Size(165, 92);
            // 
            // menuItemEstimateLogit
            // 
            this.menuItemEstimateLogit.Name = "menuItemEstimateLogit";
            this.menuItemEstimateLogit.Size = new System.Drawing.Size(164, 22);
            this.menuItemEstimateLogit.Text = "Estimate all Logit";
            // Queues each Available Logit row in list order and raises eventLogit for it. Without
            // a subscriber no row changes, so no row is left Queued with no run behind it.
            // Canceled is cleared first, so a flag left over from an earlier cancel does not stop
            // the new run at its first poll.
            this.menuItemEstimateLogit.Click += new EventHandler((o, e) =>
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    QueueListItem item = (QueueListItem)Items[i];
                    if (item.Status == EstimationStatus.Available && item.Type == EstimationType.Logit && eventLogit != null)
                    {
                        item.Canceled = false;
                        item.Status = EstimationStatus.Queued;
                        eventLogit(item.VariableIndex, item);
                        EventLogger.WriteEntry(string.Format("The model for {0} has been added to the queue.", VariableInfo.GetVariableLabel(item.VariableIndex)));
                    }
                }
            });

            // 
            // menuItemEstimateHB
            // 
            this.menuItemEstimateHB.Name = "menuItemEstimateHB";
            this.menuItemEstimateHB.Size = new System.Drawing.Size(164, 22);
            this.menuItemEstimateHB.Text = "Estimate all HB";
            // Same as the Logit entry, but for HB rows and eventHB.
            this.menuItemEstimateHB.Click += new EventHandler((o, e) =>
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    QueueListItem item = (QueueListItem)Items[i];
                    if (item.Status == EstimationStatus.Available && item.Type == EstimationType.HB && eventHB != null)
                    {
                        item.Canceled = false;
                        item.Status = EstimationStatus.Queued;
                        eventHB(item.VariableIndex, item);
                        EventLogger.WriteEntry(string.Format("The model for {0} has been added to the queue.", VariableInfo.GetVariableLabel(item.VariableIndex)));
                    }
                }
            });

            // 
            // menuItemCancelAll
            // 
            this.menuItemCancelAll.Name = "menuItemCancelAll";
            this.menuItemCancelAll.Size = new System.Drawing.Size(164, 22);
            this.menuItemCancelAll.Text = "Cancel all";
            // Flags every Queued or Estimating row. Status is left unchanged, because each run
            // returns its own row to Available when it reports back.
            this.menuItemCancelAll.Click += new EventHandler((o, e) =>
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    QueueListItem item = (QueueListItem)Items[i];
                    // This only sets the flag. Runs stop when they next poll CheckForCancel, and
                    // queued rows keep the flag and stop once they begin estimating.
                    if (item.Status != EstimationStatus.Available)
                    {
                        item.Canceled = true;
                        EventLogger.WriteEntry(string.Format("The model for {0} has been canceled.", VariableInfo.GetVariableLabel(item.VariableIndex)));
                    }
                }
            });

            ContextMenuStrip = menuContext;
        }

        /// <summary>
        /// Call this once before the control is used. A second call would subscribe the same
        /// handlers another time.
        /// </summary>
        public void Initialize(IVariableInfo varinfo)
        {
            VariableInfo = varinfo;
            VariableInfo.VariableTypeChanged += new VariableTypeChangedHandler(VariableTypeChanged);
            VariableInfo.VariableLabelChanged += new EventHandler(VariableChanged);

            PopulateModels();
        }

        /// <summary>
        /// Rebuilds the rows from scratch, which discards the status, reports and graphs of the
        /// existing rows. Each ChoiceSetDependent variable gets a Logit row and an HB row that
        /// share its label and index. For example, with variables 0 to 4 where only 1 and 3
        /// qualify, Items becomes Logit 1, HB 1, Logit 3, HB 3.
        /// </summary>
        private void PopulateModels()
        {
            Items.Clear();

            for (int i = 0; i < VariableInfo.VariableCount; i++)
            {
                if (VariableInfo.GetVariableType(i) == VariableType.ChoiceSetDependent)
                {
                    string label = VariableInfo.GetVariableLabel(i);
                    Items.Add(new QueueListItem(label, i, EstimationType.Logit, listViewGroupLogit));
                    Items.Add(new QueueListItem(label, i, EstimationType.HB, listViewGroupHB));
                }
            }
        }

        /// <summary>
        /// Refuses to rebuild while any row is Queued or Estimating, because running estimators
        /// hold references to the current rows. The exception goes back to whoever raised the
        /// event.
        /// </summary>
        private void VariableTypeChanged(int iVariable, VariableType enumType)
        {
            if (Items.Cast<QueueListItem>().Where(q => q.Status == EstimationStatus.Estimating || q.Status == EstimationStatus.Queued).Count() > 0)
            {
                throw new System.Exception("Variable types cannot change during estimation.");
            }

            PopulateModels();
        }

        /// <summary>
        /// Same guard as VariableTypeChanged, applied when a variable label changes.
        /// </summary>
        private void VariableChanged(object sender, EventArgs e)
        {
            if (Items.Cast<QueueListItem>().Where(q => q.Status == EstimationStatus.Estimating || q.Status == EstimationStatus.Queued).Count() > 0)
            {
                throw new System.Exception("Variables cannot change during estimation.");
            }

            PopulateModels();
        }

        /// <summary>
        /// idx is a position in Items, not a variable index. Rows are added in pairs, so for the
        /// k-th qualifying variable row 2k is Logit and row 2k+1 is HB.
        /// </summary>
        public IEstimationQueueReport GetReport(int idx)
        {
            return (QueueListItem)Items[idx];
        }

        #region Private Class - QueueListItem
        private partial class QueueListItem : ListViewItem, IEstimationQueueReport, IEstimationQueueItem, ILogitProgress, IHBProgress
        {
            #region Properties
            public int VariableIndex { get; private set; }

            public string Model
            {
                // SubItems[0] is the row's own text, which is the variable label.
                get { return SubItems[0].Text; }
            }

            public EstimationType Type { get; private set; }

            private EstimationStatus enumCurrentStatus;
            public EstimationStatus Status
            {
                get { return enumCurrentStatus; }
                // Stores the status first, then updates the texts on the list's thread through
                // Invoke. Available shows Estimate as a click target, and Queued also clears the
                // message column. Callers already running inside Invoke on the UI thread have the
                // delegate run directly.
                set
                {
                    enumCurrentStatus = value;
                    ListView.Invoke(new MethodInvoker(() =>
                    {
                        switch (enumCurrentStatus)
                        {
                            case EstimationStatus.Available: SubItems[1].Text = "Estimate"; break;
                            case EstimationStatus.Queued: SubItems[1].Text = "Queued"; SubItems[2].Text = string.Empty; break;
                            // Entering Estimating keeps any cancel request made while the row was
                            // queued, so the run stops at its first CheckForCancel poll.
                            case EstimationStatus.Estimating: SubItems[1].Text = "Estimating"; break;
                        }
                    }));
                    // Pumps pending messages so the new text is painted before a long estimation
                    // step continues.
                    Application.DoEvents();
                }
            }

            /// <summary>
            /// Cancel request polled by the estimator through CheckForCancel. Only queuing the row
            /// again, from a click or a menu item, clears it.
            /// </summary>
            public bool Canceled { get; set; }

            public string LogitReport { get; private set; }

            private bool bResetDisplay;
            /// <summary>
            /// Read-once flag: the first read after a run starts returns true and clears it, so a
            /// display reset happens once per run.
            /// </summary>
            public bool ResetDisplay
            {
                get
                {
                    bool bReset = bResetDisplay;
                    bResetDisplay = false;
                    return bReset;
                }
            }

            public string HBStatistics { get; private set; }
            public string[] HBUtilityLabels { get; private set; }
            public double[] HBUtilities { get; private set; }

            /// <summary>
            /// Start creates a fresh graph for each HB run. bmpGraph caches its last rendering, and
            /// bGraphDirty records that new data has arrived since then.
            /// </summary>
            private BRASATEC.Analysis.HB.UtilityGraph graph;
            private Bitmap bmpGraph;
            private bool bGraphDirty
                ;
            /// <summary>
            /// Returns null before any HB run has started. It re-renders only when data has changed
            /// or the requested size differs. Otherwise repeated calls return the same Bitmap
            /// instance.
            /// </summary>
            public Bitmap GetHBGraph(Size size)
            {
                if (graph == null)
                {
                    return null;
                }

                if (bmpGraph == null || bGraphDirty || size != bmpGraph.Size)
                {
                    bmpGraph = graph.CreateGraph(size);
                    bGraphDirty = false;
                }

                return bmpGraph;
            }
            #endregion Properties

            /// <summary>
            /// Inside Invoke, sets Canceled so any further poll stops the run, writes the reason
            /// and returns the row to Available so it can be queued again.
            /// </summary>
            void ILogitProgress.Abort(string strReason)
            {
                ListView.Invoke(new MethodInvoker(() =>
                {
                    Canceled = true;
                    SubItems[2].Text = "Failure: " + strReason;
                    Status = EstimationStatus.Available;
                    Application.DoEvents();
                }));
            }

            /// <summary>
            /// Called when a Logit run begins. It marks the row Estimating, requests one display
            /// reset and empties the report that AddMessage appends to.
            /// </summary>
            void ILogitProgress.ShowProgress()
            {
                Status = EstimationStatus.Estimating;
                bResetDisplay = true;
                LogitReport = string.Empty;
            }

            /// <summary>
            /// dProgress is a fraction. For example, 0.375 gives 37.5, which Convert.ToInt32 rounds
            /// half to even to 38, and that numeric text makes OnDrawSubItem draw a bar. Each
            /// message is also appended to LogitReport with a newline.
            /// </summary>
            void ILogitProgress.AddMessage(string strText, double dProgress)
            {
                ListView.Invoke(new MethodInvoker(() =>
                {
                    SubItems[1].Text = Convert.ToInt32(dProgress * 100.0).ToString();
                    SubItems[2].Text = strText;
                    LogitReport += strText + "\n";
                    Application.DoEvents();
                }));
            }

            /// <summary>
            /// Pumps messages before reading the flag, so clicks already queued on this thread are
            /// handled and can set Canceled before the value is returned.
            /// </summary>
            bool ILogitProgress.CheckForCancel()
            {
                Application.DoEvents();
                return Canceled;
            }

            /// <summary>
            /// Replaces the streamed messages with the final report, and a false bCompleted shows
            /// Canceled. Status is set last, so Estimate replaces the percentage text.
            /// </summary>
            void ILogitProgress.SetFinalReport(bool bCompleted, string strReport)
            {
                ListView.Invoke(new MethodInvoker(() =>
                {
                    //Trim the trailing newline off option.
                    LogitReport = strReport.Trim();

                    SubItems[2].Text = bCompleted ? string.Format("Finished at {0}", DateTime.Now.ToShortTimeString()) : "Canceled";
                    Status = EstimationStatus.Available;
                    Application.DoEvents();
                }));
            }

            void IHBProgress.Abort(string strReason)
            {
                ListView.Invoke(new MethodInvoker(() =>
                {
                    Canceled = true;
                    SubItems[2].Text = "Failure: " + strReason;
                    Status = EstimationStatus.Available;
                    Application.DoEvents();
                }));
            }

            /// <summary>
            /// Resets per-run output. HBStatistics shows a wait message until SetGraphStatistics
            /// supplies the statistics, and the new graph drops the previous run's iterations.
            /// </summary>
            void IHBProgress.Start()
            {
                Status = EstimationStatus.Estimating;
                bResetDisplay = true;
                HBStatistics = "Please wait while the report is generated... ";
                HBUtilityLabels = null;
                HBUtilities = null;
                graph = new BRASATEC.Analysis.HB.UtilityGraph();
            }

            /// <summary>
            /// This and the other graph setters need Start to have created graph first. Each marks
            /// the cached bitmap dirty so GetHBGraph renders it again.
            /// </summary>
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

            void IHBProgress.SetGraphingSkipFactor(int lSkipFactor)
            {
            }

            /// <summary>
            /// Replaces the wait text set by Start.
            /// </summary>
            void IHBProgress.SetGraphStatistics(string bstrStats)
            {
                HBStatistics = bstrStats;
            }

            void IHBProgress.SetVariableLabels(string[] astrLabels)
            {
                HBUtilityLabels = astrLabels;
            }

            /// <summary>
            /// The first call clones the display array, and later calls copy into that same array
            /// in place, so a reader holding HBUtilities sees it update. Later arrays must be no
            /// longer than the first for CopyTo to succeed.
            /// </summary>
            void IHBProgress.SetGraphUtilities(int lIteration, double[] psadGraphUtils, double[] psadDisplayUtils)
            {
                if (HBUtilities == null)
                {
                    HBUtilities = (double[])psadDisplayUtils.Clone();
                }
                else
                {
                    psadDisplayUtils.CopyTo(HBUtilities, 0);
                }

                graph.AddIteration(lIteration, psadGraphUtils);

                bGraphDirty = true;
            }

            /// <summary>
            /// Works like the Logit AddMessage, converting the fraction to a whole percentage, but
            /// keeps no running report.
            /// </summary>
            void IHBProgress.SetStatusMessage(string bstrMsg, double dProgress)
            {
                ListView.Invoke(new MethodInvoker(() =>
                {
                    SubItems[1].Text = Convert.ToInt32(dProgress * 100.0).ToString();
                    SubItems[2].Text = bstrMsg;
                    Application.DoEvents();
                }));
            }

            /// <summary>
            /// Unlike the Logit version, this reads the flag without pumping messages first.
            /// </summary>
            bool IHBProgress.CheckForCancel()
            {
                return Canceled;
            }

            /// <summary>
            /// Failure leaves the message column as it is, such as the reason written by Abort.
            /// Every result ends with the row Available, ready to be queued again.
            /// </summary>
            void IHBProgress.Finished(EstimationResult result)
            {
                ListView.Invoke(new MethodInvoker(() =>
                {
                    switch (result)
                    {
                        case EstimationResult.Success: SubItems[2].Text = string.Format("Finished at {0}", DateTime.Now.ToShortTimeString()); break;
                        case EstimationResult.Canceled: SubItems[2].Text = "Canceled"; break;
                        case EstimationResult.Failure: break;
                    }
                    Status = EstimationStatus.Available;
                    Application.DoEvents();
                }));
            }
        }
        #endregion Private Class - QueueListItem
        #endregion ProblemSolvers

        #region Painting and Interaction
        /// <summary>
        /// Headers are drawn by the system, and only Progress cells are custom painted.
        /// </summary>
        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
        }

        /// <summary>
        /// Paints only the Progress column, and only the first selected row counts as selected. A
        /// selected row gets the highlight fill while the control has focus and a control-coloured
        /// fill otherwise. Numeric text is drawn as a bar with a Cancel label on its right, and
        /// other text such as Estimate or Queued is drawn as a label that is underlined while
        /// hovered.
        /// </summary>
        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            if (e.ColumnIndex == iProgressColumn)
            {
                bool bSelected = SelectedIndices.Count > 0 && SelectedIndices[0] == e.ItemIndex;
                Brush bru = Brushes.Blue;
                if (bSelected)
                {
                    if (Focused)
                    {
                        e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
                        bru = SystemBrushes.HighlightText;
                    }
                    else
                    {
                        e.Graphics.FillRectangle(SystemBrushes.Control, e.Bounds);
                        bru = SystemBrushes.ControlText;
                    }
                }
                else
                {
                    e.DrawBackground();
                }

                int iPercent = 0;
                if (int.TryParse(e.SubItem.Text, out iPercent))
                {
                    SizeF szf = e.Graphics.MeasureString("Cancel", Font);
                    iCancelTextWidth = szf.ToSize().Width + 2;
                    Rectangle rect = e.Bounds;
                    rect.Width -= iCancelTextWidth;
                    Rectangle rectPercent = rect;
                    rectPercent.Inflate(-2, -2);
                    // Example: a 150-pixel cell where Cancel measures 40 pixels (42 with the
                    // margin) leaves a 108-pixel bar. Inflating by -2 on each side gives 104, and
                    // at 38 percent the fill is Convert.ToInt32(39.52), which is 40 pixels.
                    rectPercent.Width = Convert.ToInt32((iPercent / 100.0) * rectPercent.Width);

                    // Uses visual styles when supported. Otherwise it draws a frame and a plain
                    // fill whose colours swap on a selected row.
                    if (ProgressBarRenderer.IsSupported)
                    {
                        ProgressBarRenderer.DrawHorizontalBar(e.Graphics, rect);
                        ProgressBarRenderer.DrawHorizontalChunks(e.Graphics, rectPercent);
                    }
                    else
                    {
                        rect.Height -= 1;
                        e.Graphics.DrawRectangle(bSelected ? SystemPens.HighlightText : SystemPens.WindowFrame, rect);
                        e.Graphics.FillRectangle(bSelected ? SystemBrushes.HighlightText : SystemBrushes.Highlight, rectPercent);
                    }

                    // The Cancel area starts one pixel right of the bar and is as wide as the part
                    // removed from the bar.
                    Rectangle rectCancel = new Rectangle(rect.Right + 1, rect.Top, e.Bounds.Width - rect.Width, rect.Height);

                    StringFormat frm = new StringFormat();
                    frm.Alignment = StringAlignment.Center;
                    frm.LineAlignment = StringAlignment.Center;
                    if (e.ItemIndex == iHoverRow && iHoverCol == iProgressColumn)
                    {
                        e.Graphics.DrawString("Cancel", new Font(Font, FontStyle.Underline), bru, rectCancel, frm);
                    }
                    else
                    {
                        e.Graphics.DrawString("Cancel", Font, bru, rectCancel, frm);
                    }
                }
                else
                {
                    // Non-numeric text is vertically centred and left-aligned across the whole
                    // cell, with no Cancel area.
                    StringFormat frm = new StringFormat();
                    frm.LineAlignment = StringAlignment.Center;
                    if (e.ItemIndex == iHoverRow && iHoverCol == iProgressColumn)
                    {
                        e.Graphics.DrawString(e.SubItem.Text, new Font(Font, FontStyle.Underline), bru, e.Bounds, frm);
                    }
                    else
                    {
                        e.Graphics.DrawString(e.SubItem.Text, Font, bru, e.Bounds, frm);
                    }
                }
            }
            else
            {
                e.DrawDefault = true;
            }
        }
        #endregion Painting and Interaction

        #region Events
        /// <summary>
        /// Keeps the Status column filling the remaining width after the control changes size.
        /// </summary>
        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            Columns[Columns.Count - 1].Width = -2;
        }

        /// <summary>
        /// Records the hovered row and whether the pointer is over the Progress cell, invalidating
        /// on each move so the underline follows the mouse. The hand cursor shows over the whole
        /// cell for rows that are not Estimating, but only over the Cancel area during estimation.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            ListViewHitTestInfo hit = HitTest(e.Location);

            if (hit != null && hit.Item != null)
            {
                iHoverRow = hit.Item.Index;
                Invalidate();
            }

            Cursor = Cursors.Default;
            iHoverCol = -1;
            if (hit.SubItem != null)
            {
                if (hit.Item.SubItems[1] == hit.SubItem)
                {
                    iHoverCol = iProgressColumn;

                    QueueListItem item = (QueueListItem)Items[iHoverRow];

                    if (item.Status != EstimationStatus.Estimating || e.X >= hit.SubItem.Bounds.Right - iCancelTextWidth)
                    {
                        Cursor = Cursors.Hand;
                    }
                }
            }
        }

        /// <summary>
        /// A left click on the Progress cell acts on iHoverRow, the row recorded by the last mouse
        /// move, and selects it. Available rows are queued to the subscriber for their type.
        /// Estimating rows set Canceled only when the click lands in the Cancel area, and Queued
        /// rows ignore the click.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.Button != MouseButtons.Left) return;

            ListViewHitTestInfo hit = HitTest(e.Location);
            if (hit.SubItem != null)
            {
                if (hit.Item.SubItems[1] == hit.SubItem)
                {
                    int iItem = iHoverRow;
                    Items[iItem].Selected = true;
                    QueueListItem item = (QueueListItem)Items[iItem];

                    switch (item.Status)
                    {
                        case EstimationStatus.Queued:
                            /* Cannot interact with this region of the list item */
                            break;
                        case EstimationStatus.Available:
                            if (item.Type == EstimationType.Logit && eventLogit != null)
                            {
                                item.Canceled = false;
                                item.Status = EstimationStatus.Queued;
                                eventLogit(item.VariableIndex, item);
                            }

                            if (item.Type == EstimationType.HB && eventHB != null)
                            {
                                item.Canceled = false;
                                item.Status = EstimationStatus.Queued;
                                eventHB(item.VariableIndex, item);
                            }
                            EventLogger.WriteEntry(string.Format("The model for {0} has been added to the queue.", VariableInfo.GetVariableLabel(item.VariableIndex)));
                            break;
                        case EstimationStatus.Estimating:
                            if (e.X >= hit.SubItem.Bounds.Right - iCancelTextWidth)
                            {
                                item.Canceled = true;
                                EventLogger.WriteEntry(string.Format("The model for {0} has been canceled.", VariableInfo.GetVariableLabel(item.VariableIndex)));
                            }
                            break;
                        default:
                            // Any status other than the three handled above raises an exception.
                            throw new System.Exception("Unknown status");
                    }
                }
            }
        }
        #endregion Events
    }
}
