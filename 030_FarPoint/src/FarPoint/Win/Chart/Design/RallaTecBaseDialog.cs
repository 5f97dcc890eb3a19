/*
 * Base form for chart formatting dialogs, with a property list on the left, a bordered content
 * area on the right and a Close button. Derived dialogs register one BorderedPanel per property
 * with AddPropertyPanel, which copies the hidden basePanel's bounds and look, and switch between
 * panels with ShowPanel when the list selection changes. The chart model's Changed event is
 * subscribed in the constructor and forwarded to ProcessChartModelChanged; the listener is removed
 * on close and again on disposal. The Apply helpers give an editor control the collection item at
 * an index, or a default when the index is past the end.
 */
namespace FarPoint.Win.Chart.Design
{
    using FarPoint.Win;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class RallaTecBaseDialog : Form
    {
        internal const string ControlNamePrefix = "uc_";
        private ChartModel _chartModel;
        private ChartViewType _viewType;
        private IContainer components;
        internal GradientListBox propertyList;
        private Button closeButton;
        internal BorderedPanel basePanel;

        public ChartModel ChartModel
        {
            get
            {
                return _chartModel;
            }
            set
            {
                _chartModel = value;
            }
        }

        public ChartViewType ViewType
        {
            get
            {
                return _viewType;
            }
            set
            {
                _viewType = value;
            }
        }

        /// <summary>
        /// Creates no controls and subscribes to nothing, so every control field stays null.
        /// </summary>
        protected RallaTecBaseDialog()
        {
        }

        protected RallaTecBaseDialog(ChartModel chartModel, ChartViewType viewType)
        {
            _chartModel = chartModel;
            _viewType = viewType;
            InitializeComponent();
            InitializeLocalizedText();
            // basePanel serves only as a size and style template for the property panels, so it is
            // hidden.
            basePanel.Visible = false;
            propertyList.ShowImages = false;
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            if ((chartModel != null) && (_chartModel != null))
            {
                _chartModel.Changed += new EventHandler(OnChartModelChanged);
            }
            base.Disposed += new EventHandler(OnDialogDisposed);
        }

        private void InitializeLocalizedText()
        {
            closeButton.Text = DefaultResources.btnClose;
        }

        private void OnDialogDisposed(object sender, EventArgs e)
        {
            UninstallEventListeners();
        }

        /// <summary>
        /// Removing a handler that is not subscribed does nothing, so running this on both close
        /// and disposal is harmless.
        /// </summary>
        protected virtual void UninstallEventListeners()
        {
            if (_chartModel != null)
            {
                _chartModel.Changed -= new EventHandler(OnChartModelChanged);
            }
        }

        protected virtual void InstallEventListeners()
        {
        }

        protected virtual void InitializeFormatDialog()
        {
        }

        protected virtual void ProcessChartModelChanged(EventArgs e)
        {
        }

        private void OnChartModelChanged(object sender, EventArgs e)
        {
            ProcessChartModelChanged(e);
        }

        internal void ApplyMarker(MarkerControl control, int index, MarkerCollection markers, Marker defaultMarker)
        {
            // An index at or past Count selects the default, for example index 3 with 2 markers.
            // If the control then reports no current marker, the default is applied.
            control.SetMarker(((index < markers.Count) ? markers[index] : defaultMarker));
            if (control.CurrentMarker == null)
            {
                control.SetMarker(defaultMarker);
            }
        }

        internal void ApplyFill(FillControl control, int index, FillCollection fills, Fill defaultFill)
        {
            control.LoadFill(((index < fills.Count) ? fills[index] : defaultFill));
        }

        internal void ApplyLine(BorderControl control, int index, LineCollection lines, Line defaultLine)
        {
            control.LoadLine(((index < lines.Count) ? lines[index] : defaultLine));
        }

        internal void ApplyOutline(BorderControl2 control, int index, LineCollection lines, Line defaultLine)
        {
            control.ShowLine(((index < lines.Count) ? lines[index] : defaultLine));
        }

        internal void ApplyBevel(BevelEditor control, int index, BevelCollection bevels, Bevel defaultBevel)
        {
            control.SetBevel(((index < bevels.Count) ? bevels[index] : defaultBevel));
        }

        internal void ApplySeries(GeneralSeriesControl control, int index, Series series)
        {
            control.SetSeries(series, index);
        }

        internal void AddPropertyPanel(BorderedPanel panel, System.Windows.Forms.UserControl content, string name)
        {
            // Nothing happens if a direct child of the form already has this name, so repeated
            // calls for the same property add only one panel.
            Control[] ctArray = Controls.Find(name, false);
            if (ctArray.Length == 0)
            {
                panel.Name = name;
                panel.Location = basePanel.Location;
                panel.Size = basePanel.Size;
                panel.BorderStyle = basePanel.BorderStyle;
                panel.BackColor = basePanel.BackColor;
                panel.TabIndex = 1;
                SuspendLayout();
                if (!Controls.Contains(content))
                {
                    panel.Controls.Add(content);
                }
                // Docked to the top, the content keeps its own height inside the panel.
                content.Dock = DockStyle.Top;
                if (!Controls.Contains(panel))
                {
                    Controls.Add(panel);
                }
                ResumeLayout();
            }
        }

        internal void ShowPanel(string name)
        {
            SuspendLayout();
            // Each BorderedPanel child is shown only when its name matches. basePanel is included,
            // so an unknown name hides them all. Layout is suspended so the toggles cause a single
            // layout pass.
            foreach (Control ct in Controls)
            {
                if (ct is BorderedPanel)
                {
                    if (ct.Name.Equals(name))
                    {
                        ct.Visible = true;
                    }
                    else
                    {
                        ct.Visible = false;
                    }
                }
            }
            ResumeLayout();
        }

        internal void SetPanelsEnabled(bool enabled)
        {
            // Affects only direct BorderedPanel children; other controls keep their state.
            foreach (Control ct in Controls)
            {
                if (ct is BorderedPanel)
                {
                    ct.Enabled = enabled;
                }
            }
        }

        protected virtual void OnPropertySelectedChanged(EventArgs e)
        {
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private void PropertyList_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnPropertySelectedChanged(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Only a modeless dialog, opened with Show rather than ShowDialog, installs its extra
            // listeners here.
            if (!base.Modal)
            {
                InstallEventListeners();
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            UninstallEventListeners();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the Close button, the owner-drawn property list and the basePanel template; the
        /// Close button serves as both AcceptButton and CancelButton and returns Cancel. Setting
        /// MinimumSize and MaximumSize to the current Size fixes the dialog's size, and
        /// AutoScaleMode Dpi with 96 dimensions scales the layout with screen DPI.
        /// </summary>
        private void InitializeComponent()
        {
            closeButton = new System.Windows.Forms.Button();
            propertyList = new GradientListBox();
            basePanel = new BorderedPanel();
            SuspendLayout();
            propertyList.SuspendLayout();
            // 
            // btnClose
            // 
            closeButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            closeButton.Location = new System.Drawing.Point(426, 512);
            closeButton.Name = "btnClose";
            closeButton.Size = new System.Drawing.Size(75, 24);
            closeButton.TabIndex = 100;
            closeButton.Text = "Close";
            closeButton.UseVisualStyleBackColor = true;
            closeButton.Click += new System.EventHandler(CloseButton_Click);
            // 
            // listBoxProperties
            // 
            propertyList.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            propertyList.FormattingEnabled = true;
            propertyList.ShowImages = true;
            propertyList.Images = null;
            propertyList.Location = new System.Drawing.Point(7, 7);
            propertyList.Name = "listBoxProperties";
            propertyList.Size = new System.Drawing.Size(154, 500);
            propertyList.TabIndex = 0;
            propertyList.TextColor = System.Drawing.Color.FromArgb(0, 0, 0);
            propertyList.ItemFont = new System.Drawing.Font("Tahoma", 8.25F);
            propertyList.SelectedIndexChanged += new System.EventHandler(PropertyList_SelectedIndexChanged);
            // 
            // panelBase
            // 
            basePanel.Anchor = ((System.Windows.Forms.AnchorStyles.Top 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right);
            basePanel.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            basePanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            basePanel.Location = new System.Drawing.Point(169, 7);
            basePanel.Name = "panelBase";
            basePanel.Size = new System.Drawing.Size(370, 500);
            basePanel.TabIndex = 1;
            // 
            // RallaTecBaseDialog
            // 
            AcceptButton = closeButton;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            CancelButton = closeButton;
            ClientSize = new System.Drawing.Size(514, 541);
            Controls.Add(closeButton);
            Controls.Add(propertyList);
            Controls.Add(basePanel);
            DoubleBuffered = true;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            HelpButton = true;
            MaximizeBox = false;
            MinimizeBox = false;
            MaximumSize = Size;
            MinimumSize = Size;
            Name = "RallaTecBaseDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            Text = "Format Chart Area";
            propertyList.ResumeLayout();
            ResumeLayout(false);
        }
    }
}
