/*
 * Edits the histogram bin settings of the series handed to SetAxisAndSeries, which shows this bin
 * section only for a HistogramSeries on an IndexAxis. Each handler writes one change into the
 * series' binOptionInternal and then calls UpdateBinOptionUI, which redraws every bin control from
 * the series' BinOption. The updatingBinOptions flag is raised during that redraw so the
 * programmatic Checked and Text changes do not re-enter the handlers. Handlers also return while
 * axis is null, which LoadAxis sets while it loads.
 */
using System;
using System.Windows.Forms;



using FarPoint.Win.Chart;

internal partial class AxisOptionsPanel
{
    /// <summary>
    /// Sets the input limits of the two bin text boxes from BinOption's constants. Convert.ToInt16
    /// throws OverflowException if a bin count constant falls outside the short range.
    /// </summary>
    private void SetBinColor()
    {
        txtBinCount.SetIntRange(typeof(int), Convert.ToInt16(BinOption.MaxBinCount), true, Convert.ToInt16(BinOption.MinBinCount), true);
        txtBinSize.SetDoubleMinimum(BinOption.MinBinSize, false);
    }

    /// <summary>
    /// True only while UpdateBinOptionUI runs; every handler that edits the series checks it.
    /// </summary>
    bool updatingBinOptions;
    private void rbByCategory_CheckedChanged(object sender, EventArgs e)
    {
        if (this.axis == null || updatingBinOptions)
            return;
        if (this.rdByCategory.Checked )
        {
            HistogramSeries tempSeries = m_Series as HistogramSeries;
            BinOption opt = tempSeries.binOptionInternal;
            opt.BinType = BinOption.HistogramBinType.ByCategory;
            UpdateBinOptionUI(tempSeries.BinOption);

        }
    }

    private void rdAutomatic_CheckedChanged(object sender, EventArgs e)
    {
        if (this.axis == null || updatingBinOptions)
            return;
        if (this.rdAutomatic.Checked)
        {
            HistogramSeries tempSeries = m_Series as HistogramSeries;
            BinOption opt = tempSeries.binOptionInternal;
            opt.BinType = BinOption.HistogramBinType.Automatic;
            UpdateBinOptionUI(tempSeries.BinOption);
        }
    }

    /// <summary>
    /// Reads the width from txtBinSize before switching the type, so the option has a size when the
    /// type becomes BinSize. double.Parse throws FormatException if the box text is not a number in
    /// the current culture.
    /// </summary>
    private void rbBinWidth_CheckedChanged(object sender, EventArgs e)
    {
        if (this.axis == null || updatingBinOptions)
            return;
        if (this.rdBinWidth.Checked)
        {
            HistogramSeries tempSeries = m_Series as HistogramSeries;
            this.txtBinSize.Enabled = true;
            BinOption opt = tempSeries.binOptionInternal;
            opt.BinSize = double.Parse(txtBinSize.Text);
            opt.BinType = BinOption.HistogramBinType.BinSize;
            UpdateBinOptionUI(tempSeries.BinOption);
        }
    }

    /// <summary>
    /// The parsed count is written to both the option and txtBinCount so the two agree before the
    /// type changes to BinCount.
    /// </summary>
    private void rdNumberOfBins_CheckedChanged(object sender, EventArgs e)
    {
        if (this.axis == null || updatingBinOptions)
            return;
        if (this.rdNumberOfBins.Checked)
        {
            HistogramSeries tempSeries = m_Series as HistogramSeries;
            this.txtBinCount.Enabled = true;
            int binCount = BinOption.MinBinCount;
            int.TryParse(this.txtBinCount.Text,out binCount);
            BinOption opt = tempSeries.binOptionInternal;
            opt.BinCountValue = binCount;
            this.txtBinCount.Text = binCount.ToString();
            opt.BinType = BinOption.HistogramBinType.BinCount;
            UpdateBinOptionUI(tempSeries.BinOption);

        }

    }

    /// <summary>
    /// Fires on StoredTextChanged, so it runs only when the box commits its stored text, not on
    /// every keystroke.
    /// </summary>
    private void txtBinSize_StoredTextChanged(object sender, EventArgs e)
    {
        if (this.axis == null || updatingBinOptions)
            return;
        HistogramSeries tempSeries = m_Series as HistogramSeries;
        BinOption opt = tempSeries.binOptionInternal;
        opt.BinSize = double.Parse(txtBinSize.Text);
        UpdateBinOptionUI(tempSeries.BinOption);

    }

    /// <summary>
    /// Although it is named Validated, it is wired to StoredTextChanged in InitializeComponent.
    /// </summary>
    private void txtOverflowBin_Validated(object sender, EventArgs e)
    {
        if (this.axis == null || updatingBinOptions)
            return;

        HistogramSeries tempSeries = m_Series as HistogramSeries;
        BinOption opt = tempSeries.binOptionInternal;
        opt.OverFlowValue = double.Parse(txtOverflowBin.Text);
        UpdateBinOptionUI(tempSeries.BinOption);
    }

    /// <summary>
    /// Sets BinCount, whereas rdNumberOfBins_CheckedChanged sets BinCountValue.
    /// </summary>
    private void txtBinCount_StoredTextChanged(object sender, EventArgs e)
    {
        if (this.axis == null || updatingBinOptions)
            return;
        HistogramSeries tempSeries = m_Series as HistogramSeries;
        BinOption opt = tempSeries.binOptionInternal;
        opt.BinCount = int.Parse(this.txtBinCount.Text);
        UpdateBinOptionUI(tempSeries.BinOption);
    }

    private void txtUnderflowBin_StoredTextChanged(object sender, EventArgs e)
    {
        if (this.axis == null || updatingBinOptions)
            return;
        HistogramSeries tempSeries = m_Series as HistogramSeries;
        BinOption opt = tempSeries.binOptionInternal;
        opt.UnderFlowValue = double.Parse(txtUnderflowBin.Text);
        UpdateBinOptionUI(tempSeries.BinOption);
    }

    private void chkOverflowBin_CheckedChanged(object sender, EventArgs e)
    {
        if (this.axis == null || updatingBinOptions)
            return;
        HistogramSeries tempSeries = m_Series as HistogramSeries;
        BinOption opt = tempSeries.binOptionInternal;
        opt.IsOverflowBin = this.chkOverflowBin.Checked;
        UpdateBinOptionUI(tempSeries.BinOption);
    }

    private void chkUnderflowBin_CheckedChanged(object sender, EventArgs e)
    {
        if (this.axis == null || updatingBinOptions)
            return;
        HistogramSeries tempSeries = m_Series as HistogramSeries;
        BinOption opt = tempSeries.binOptionInternal;
        opt.IsUnderflowBin = this.chkUnderflowBin.Checked;
        UpdateBinOptionUI(tempSeries.BinOption);
    }

    /// <summary>
    /// After ResetOverFlowValue the redraw reads AutoOverFlow again, and UpdateBinState uses it to
    /// swap the Reset button for the Auto label.
    /// </summary>
    private void btnResetOverflowBin_Click(object sender, EventArgs e)
    {
        if (this.axis == null)
            return;
        HistogramSeries tempSeries = m_Series as HistogramSeries;            
        tempSeries.ResetOverFlowValue();            
        UpdateBinOptionUI(tempSeries.BinOption);
        
    }

    private void btnResetUnderflowBin_Click(object sender, EventArgs e)
    {
        HistogramSeries tempSeries = m_Series as HistogramSeries; 
        tempSeries.ResetUnderFlowValue();            
        UpdateBinOptionUI(tempSeries.BinOption);
    }

    /// <summary>
    /// The flag must be set before any Checked or Text change. Otherwise the CheckedChanged and
    /// StoredTextChanged handlers would write the half-updated controls back into the series and
    /// start another redraw.
    /// </summary>
    private void UpdateBinOptionUI(BinOption opt)
    {
        this.updatingBinOptions = true;

        switch (opt.BinType)
        {
            case BinOption.HistogramBinType.ByCategory:
                this.rdByCategory.Checked = true;
                break;
            case BinOption.HistogramBinType.Automatic:
                this.rdAutomatic.Checked = true;
                break;
            case BinOption.HistogramBinType.BinCount:
                this.rdNumberOfBins.Checked = true;
                break;
            case BinOption.HistogramBinType.BinSize:
                this.rdBinWidth.Checked = true;
                break;
        }

        this.txtBinCount.Text = opt.BinCount.ToString();
        // StoredText is synced to Text so each box's committed value matches the option just
        // shown.
        this.txtBinCount.StoredText = this.txtBinCount.Text;

        this.txtBinSize.Text = opt.BinSize.ToString();
        this.txtBinSize.StoredText = this.txtBinSize.Text;

        this.chkOverflowBin.Checked = opt.IsOverflowBin;
        this.chkUnderflowBin.Checked = opt.IsUnderflowBin;

        // The thresholds go through NumericValue rather than Text, unlike the count and size boxes
        // above.
        this.txtOverflowBin.NumericValue = opt.OverflowThreshold.ToString();
        this.txtUnderflowBin.NumericValue = opt.UnderflowThreshold.ToString();

        // This runs after the checkboxes are set, because UpdateBinState reads chkOverflowBin and
        // chkUnderflowBin to decide what to enable.
        UpdateBinState(opt);

        this.updatingBinOptions = false;
    }

    /// <summary>
    /// First disables and hides every bin input, then enables only what the current state calls
    /// for. For example, BinType BinSize with IsOverflowBin true and AutoOverFlow false enables
    /// txtBinSize, txtOverflowBin and a visible Reset button, while the count box and all underflow
    /// controls stay disabled.
    /// </summary>
    private void UpdateBinState(BinOption opt)
    {
        this.txtBinCount.Enabled = false;
        this.txtBinSize.Enabled = false;
        this.txtOverflowBin.Enabled = false;
        this.txtUnderflowBin.Enabled = false;
        this.btnResetOverflowBin.Visible = false;
        this.btnResetUnderflowBin.Visible = false;

        this.btnResetOverflowBin.Enabled = false;
        this.btnResetUnderflowBin.Enabled = false;

        this.lbAutoOverflowBin.Visible = false;
        this.lbAutoUnderflowBin.Visible = false;

        this.lbAutoOverflowBin.Enabled = false;
        this.lbAutoUnderflowBin.Enabled = false;

        switch (opt.BinType)
        {
            case BinOption.HistogramBinType.ByCategory:
            case BinOption.HistogramBinType.Automatic:
                break;
            case BinOption.HistogramBinType.BinCount:
                this.txtBinCount.Enabled = true;
                break;              
            case BinOption.HistogramBinType.BinSize:

                this.txtBinSize.Enabled = true;
                break;
        }

        // The Reset button and the Auto label sit at almost the same spot, and exactly one of them
        // is visible for each side. Visibility follows AutoOverFlow, while being enabled follows
        // the checkbox.
        this.btnResetOverflowBin.Visible = !opt.AutoOverFlow;
        this.lbAutoOverflowBin.Visible = opt.AutoOverFlow;
        if (chkOverflowBin.Checked)
        {
            this.txtOverflowBin.Enabled = true;
            this.lbAutoOverflowBin.Enabled = true;
            this.btnResetOverflowBin.Enabled = true;
        }

        this.btnResetUnderflowBin.Visible = !opt.AutoUnderFlow;
        this.lbAutoUnderflowBin.Visible = opt.AutoUnderFlow;
        if (this.chkUnderflowBin.Checked)
        {
            this.txtUnderflowBin.Enabled = true;
            this.lbAutoUnderflowBin.Enabled = true;
            this.btnResetUnderflowBin.Enabled = true;
        }
    }

}
