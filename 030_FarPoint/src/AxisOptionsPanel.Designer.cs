using System;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using FarPoint.Win.Chart;

internal partial class AxisOptionsPanel : UserControl
{
    Axis axis;
    Series m_Series;
    bool suppressTextChanged;
    double customValue;
    bool updateText = true;

    private System.ComponentModel.IContainer components;
    private SeparatedLabel lbAxisCross;
    private System.Windows.Forms.RadioButton rbNear;
    private System.Windows.Forms.RadioButton rbFar;
    private System.Windows.Forms.RadioButton rbAutomatic;
    private System.Windows.Forms.RadioButton rbCustom;
    private System.Windows.Forms.TextBox txtLocationCustomValue;
    private System.Windows.Forms.RadioButton rbMaximum;
    private System.Windows.Forms.RadioButton rbMinimum;
    private System.Windows.Forms.Panel plPositionAxis;
    private System.Windows.Forms.RadioButton rbBetweenTickMark;
    private System.Windows.Forms.RadioButton rbOnTickMark;
    private SeparatedLabel lbPositionAxis;
    private System.Windows.Forms.Panel plAxisType;
    private System.Windows.Forms.RadioButton rbDateAxis;
    private System.Windows.Forms.RadioButton rbTextAxis;
    private SeparatedLabel lbAxisType;
    private System.Windows.Forms.Panel plAxisCrosses;
    private System.Windows.Forms.RadioButton rbAutomaticAxis;
    private BorderedPanel plBin;
    private SeparatedLabel lbBin;
    private System.Windows.Forms.CheckBox chkUnderflowBin;
    private System.Windows.Forms.CheckBox chkOverflowBin;
    private System.Windows.Forms.RadioButton rdNumberOfBins;
    private System.Windows.Forms.RadioButton rdBinWidth;
    private System.Windows.Forms.RadioButton rdAutomatic;
    private System.Windows.Forms.RadioButton rdByCategory;
    private System.Windows.Forms.Button btnResetUnderflowBin;
    private System.Windows.Forms.Button btnResetOverflowBin;
    private System.Windows.Forms.Label lbAutoOverflowBin;
    private System.Windows.Forms.Label lbAutoUnderflowBin;
    private BoundedMaskedTextBox txtUnderflowBin;
    private BoundedMaskedTextBox txtOverflowBin;
    private BoundedMaskedTextBox txtBinCount;
    private BoundedMaskedTextBox txtBinSize;

    public AxisOptionsPanel()
    {
        InitializeComponent();
    }

    public AxisOptionsPanel(AxisInfo.AxisType axisType)
        : this()
    {
        setLabelText(axisType);
    }

    private void setLabelText(AxisInfo.AxisType axisType)
    {            
        System.Resources.ResourceManager rM = null;


        const string rsName = "FarPoint.Win.Chart.AxisOptions";

        rM = new System.Resources.ResourceManager(rsName, GetType().Assembly);


        if (rM != null)
        {
            if (axisType == AxisInfo.AxisType.X)
            {
                plAxisCrosses.Visible = plAxisType.Visible = plPositionAxis.Visible = true;
                lbAxisCross.Text = rM.GetString("lbAxisCross.Text.Horizontal");
                rbAutomatic.Text = rM.GetString("rbAutomatic.Text");
                rbCustom.Text = rM.GetString("rbCustom.Text");

                rbFar.Text = rM.GetString("rbFar.Text");
                rbNear.Text = rM.GetString("rbNear.Text");

                rbMinimum.Text = rM.GetString("rbMinimum.Text");
                rbMaximum.Text = rM.GetString("rbMaximum.Text");

                rbTextAxis.Text = rM.GetString("rbTextAxis.Text");
                rbDateAxis.Text = rM.GetString("rbDateAxis.Text");
                rbAutomaticAxis.Text = rM.GetString("rbAutomaticAxis.Text");

                plPositionAxis.Visible = false;
                plAxisType.Visible = true;

            }
            else if (axisType == AxisInfo.AxisType.Y)
            {

                plAxisCrosses.Visible = plAxisType.Visible = plPositionAxis.Visible = true;

                lbAxisCross.Text = rM.GetString("lbAxisCross.Text");
                rbAutomatic.Text = rM.GetString("rbAutomatic.Text");
                rbCustom.Text = rM.GetString("rbCustom.Text.Vertical");


                rbFar.Text = rM.GetString("rbFar.Text.Vertical");
                rbNear.Text = rM.GetString("rbNear.Text.Vertical");

                rbMinimum.Text = rM.GetString("rbMinimum.Text.Vertical");
                rbMaximum.Text = rM.GetString("rbMaximum.Text.Vertical");

                rbTextAxis.Text = rM.GetString("rbTextAxis.Text");
                rbDateAxis.Text = rM.GetString("rbDateAxis.Text");


                rbOnTickMark.Text = rM.GetString("rbOnTickMark.Text");
                rbBetweenTickMark.Text = rM.GetString("rbBetweenTickMark.Text");

                this.plPositionAxis.Visible = ((AxisInfo.AxisType.Y & axisType) == axisType);
                this.plAxisType.Visible = false;

            }
            else //Z axis
            {
                plPositionAxis.Visible = plAxisType.Visible = plAxisCrosses.Visible = false;
            }

            lbPositionAxis.Text = DefaultResources.ResourceManager.GetString("AxisOptions.PositionAxis");
            lbAxisType.Text = DefaultResources.ResourceManager.GetString("AxisOptions.AxisType");
            this.plBin.Visible = false;

            rdByCategory.Text = rM.GetString("rdByCategory.Text");
            rdAutomatic.Text = rM.GetString("rdAutomatic.Text");
            rdBinWidth.Text = rM.GetString("rdBinWidth.Text");
            rdNumberOfBins.Text = rM.GetString("rdNumberOfBins.Text");
            chkOverflowBin.Text = rM.GetString("chkOverflowBin.Text");
            chkUnderflowBin.Text = rM.GetString("chkUnderflowBin.Text");
            btnResetOverflowBin.Text = rM.GetString("btnResetOverflowBin.Text");
            btnResetUnderflowBin.Text = rM.GetString("btnResetUnderflowBin.Text");
            lbAutoOverflowBin.Text = rM.GetString("lbAutoOverflowBin.Text");
            lbAutoUnderflowBin.Text = rM.GetString("lbAutoUnderflowBin.Text");
            lbBin.Text = rM.GetString("lbBin.Text");

        }
    }

  
    public void LoadAxis(Axis axis)
    {
        this.axis = null;
        this.txtLocationCustomValue.Location = new System.Drawing.Point(this.rbCustom.Location.X + this.rbCustom.Width + 30, this.rbCustom.Location.Y);

       
        if (axis is IndexAxis)
        {
            IndexAxis tempAxis = (IndexAxis)axis;
            this.AxisCrossing = tempAxis.Location;
            this.CustomValue = tempAxis.LocationCustomValue;

            this.rbTextAxis.Checked = tempAxis.AxisType == IndexAxisType.Text;
            this.rbDateAxis.Checked = tempAxis.AxisType == IndexAxisType.Date;
            this.rbAutomaticAxis.Checked = tempAxis.AxisType == IndexAxisType.Automatic; // Automatic	
           
        }
        else if (axis is ValueAxis)	
        {
            ValueAxis tempAxis = (ValueAxis)axis;
            this.AxisCrossing = tempAxis.Location;
            this.CustomValue = tempAxis.LocationCustomValue;
            this.rbOnTickMark.Checked = tempAxis.Position == AxisPosition.OnTicks; //OnTicks
            this.rbBetweenTickMark.Checked = tempAxis.Position == AxisPosition.BetweenTicks; // BetweenTicks	
           
        }

        this.axis = axis;
    }

    public void SetAxisAndSeries(Axis axis,Series series)
    {           
        LoadAxis(axis);
        this.m_Series = series;

        if(m_Series is IChartDataHost )
        {
            plAxisType.Visible = false;
            plAxisCrosses.Visible = false;
            plPositionAxis.Visible = false;
        }
        if(m_Series is HistogramSeries && axis is IndexAxis)
        {
            plBin.Visible = true;
            SetBinColor();
            UpdateBinOptionUI((m_Series as HistogramSeries).BinOption);
        }
    }

    void txtLocationCustomValue_TextChanged(object sender, EventArgs e)
    {            
        if (suppressTextChanged) return;
        double d;
        if (!double.TryParse(txtLocationCustomValue.Text, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture.NumberFormat, out d))
        {
            if (string.IsNullOrEmpty(txtLocationCustomValue.Text))
                this.customValue = 0;
        }
        else
            customValue = d;   


        
        bool onlyTexboxChanged = updateText;
        updateText = false;
        CustomValue = customValue;
        updateText = onlyTexboxChanged;
    }

    #region property

    public double CustomValue
    {
        get
        {
            return this.customValue;
        }

        set
        {
            this.customValue = value;

            if (updateText)
            {
                suppressTextChanged = true;
                this.txtLocationCustomValue.Text = this.customValue.ToString(System.Globalization.CultureInfo.CurrentCulture.NumberFormat);
                suppressTextChanged = false;
            }

            if(axis is IndexAxis)
            {
                IndexAxis lAxis = (IndexAxis) axis;
                lAxis.LocationCustomValue = customValue;
            }
            else if(axis is ValueAxis)
            {
                ValueAxis lAxis = (ValueAxis)axis;
                lAxis.LocationCustomValue = customValue;
            }
        }
    }

    public AxisLocation AxisCrossing
    {
        get
        {
            if (this.rbAutomatic.Checked)
            {
                return AxisLocation.Origin;
            }
            else if (this.rbCustom.Checked)
            {
                return AxisLocation.Value;
            }
            else if (this.rbFar.Checked)
            {
                return AxisLocation.Far;
            }
            else if (this.rbMinimum.Checked)
            {
                return AxisLocation.Minimum;
            }
            else if (this.rbMaximum.Checked)
            {
                return AxisLocation.Maximum;
            }
            else
            {
                return AxisLocation.Near;
            }
            

        }
        set
        {
            switch (value)
            {
                case AxisLocation.Far:
                    this.rbFar.Checked = true;
                    break;
                case AxisLocation.Origin:
                    this.rbAutomatic.Checked = true;
                    break;
                case AxisLocation.Value:
                    this.rbCustom.Checked = true;
                    break;
                case AxisLocation.Minimum:
                    this.rbMinimum.Checked = true;
                    break;
                case AxisLocation.Maximum:
                    this.rbMaximum.Checked = true;
                    break;
                default:
                    this.rbNear.Checked = true;
                    break;
            }

            if (axis is IndexAxis)
            {
                IndexAxis lAxis = (IndexAxis)axis;
                lAxis.Location = value;
            }
            else if (axis is ValueAxis)
            {
                ValueAxis lAxis = (ValueAxis)axis;
                lAxis.Location = value;
            }
        }
    }

    #endregion


    private void rbCustom_CheckedChanged(object sender, EventArgs e)
    {
        this.txtLocationCustomValue.Enabled = rbCustom.Checked;
        if (rbCustom.Checked)
        {
            this.AxisCrossing = AxisLocation.Value;
            txtLocationCustomValue_TextChanged(this.txtLocationCustomValue,EventArgs.Empty);
        }

    }

    private void rbNear_CheckedChanged(object sender, EventArgs e)
    {
        if (rbNear.Checked)
        {
            this.AxisCrossing = AxisLocation.Near;
        }
    }

    private void rbFar_CheckedChanged(object sender, EventArgs e)
    {
        if (rbFar.Checked)
        {
            this.AxisCrossing = AxisLocation.Far;
        }
    }

    private void rbAutomatic_CheckedChanged(object sender, EventArgs e)
    {
        if (rbAutomatic.Checked)
        {
            this.AxisCrossing = AxisLocation.Origin;
        }
    }

    private void rbMinimum_CheckedChanged(object sender, EventArgs e)
    {
        if (rbMinimum.Checked)
        {
            this.AxisCrossing = AxisLocation.Minimum;
        }
    }

    private void rbMaximum_CheckedChanged(object sender, EventArgs e)
    {
        if (rbMaximum.Checked)
        {
            this.AxisCrossing = AxisLocation.Maximum;
        }
    }

    private void rbCustom_Resize(object sender, EventArgs e)
    {
        this.txtLocationCustomValue.Location = new System.Drawing.Point(rbCustom.Right + 15, txtLocationCustomValue.Top);
    }

    private void rbOnTickMark_CheckedChanged(object sender, EventArgs e)
    {
        if (this.axis == null)
            return;

        if (this.rbOnTickMark.Checked)
            ((ValueAxis)axis).Position = AxisPosition.OnTicks;

    }

    private void rbBetweenTickMark_CheckedChanged(object sender, EventArgs e)
    {
        if (this.axis == null)
            return;

        if (this.rbBetweenTickMark.Checked)
            ((ValueAxis)axis).Position = AxisPosition.BetweenTicks;
    }

    private void rbTextAxis_CheckedChanged(object sender, EventArgs e)
    {
        if (this.axis == null)
            return;

        if (rbTextAxis.Checked)
        {
            ((IndexAxis)axis).AxisType = IndexAxisType.Text;
        }
    }

    private void rbDateAxis_CheckedChanged(object sender, EventArgs e)
    {
        if (this.axis == null)
            return;

        if (rbDateAxis.Checked)
        {
            ((IndexAxis)axis).AxisType = IndexAxisType.Date;
        }
    }

    private void rbAutomaticAxis_CheckedChanged(object sender, EventArgs e)
    {
        if (this.axis == null)
            return;

        if (rbAutomaticAxis.Checked)
        {
            ((IndexAxis)axis).AxisType = IndexAxisType.Automatic;
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.lbAxisCross = new SeparatedLabel();
        this.rbNear = new System.Windows.Forms.RadioButton();
        this.rbFar = new System.Windows.Forms.RadioButton();
        this.rbAutomatic = new System.Windows.Forms.RadioButton();
        this.rbCustom = new System.Windows.Forms.RadioButton();
        this.txtLocationCustomValue = new System.Windows.Forms.TextBox();
        this.rbMaximum = new System.Windows.Forms.RadioButton();
        this.rbMinimum = new System.Windows.Forms.RadioButton();
        this.plPositionAxis = new System.Windows.Forms.Panel();
        this.rbBetweenTickMark = new System.Windows.Forms.RadioButton();
        this.rbOnTickMark = new System.Windows.Forms.RadioButton();
        this.lbPositionAxis = new SeparatedLabel();
        this.plAxisType = new System.Windows.Forms.Panel();
        this.rbAutomaticAxis = new System.Windows.Forms.RadioButton();
        this.rbDateAxis = new System.Windows.Forms.RadioButton();
        this.rbTextAxis = new System.Windows.Forms.RadioButton();
        this.lbAxisType = new SeparatedLabel();
        this.plAxisCrosses = new System.Windows.Forms.Panel();
        this.plBin = new BorderedPanel();
        this.btnResetUnderflowBin = new System.Windows.Forms.Button();
        this.btnResetOverflowBin = new System.Windows.Forms.Button();
        this.lbAutoUnderflowBin = new System.Windows.Forms.Label();
        this.lbAutoOverflowBin = new System.Windows.Forms.Label();
        this.txtUnderflowBin = new BoundedMaskedTextBox();
        this.txtOverflowBin = new BoundedMaskedTextBox();
        this.txtBinCount = new BoundedMaskedTextBox();
        this.txtBinSize = new BoundedMaskedTextBox();
        this.chkUnderflowBin = new System.Windows.Forms.CheckBox();
        this.chkOverflowBin = new System.Windows.Forms.CheckBox();
        this.rdNumberOfBins = new System.Windows.Forms.RadioButton();
        this.rdBinWidth = new System.Windows.Forms.RadioButton();
        this.rdAutomatic = new System.Windows.Forms.RadioButton();
        this.rdByCategory = new System.Windows.Forms.RadioButton();
        this.lbBin = new SeparatedLabel();
        this.plPositionAxis.SuspendLayout();
        this.plAxisType.SuspendLayout();
        this.plAxisCrosses.SuspendLayout();
        this.plBin.SuspendLayout();
        this.SuspendLayout();
        // 
        // rbNear
        // 
        this.rbNear.AutoSize = true;
        this.rbNear.Checked = true;
        this.rbNear.Location = new System.Drawing.Point(4, 20);
        this.rbNear.Name = "rbNear";
        this.rbNear.Size = new System.Drawing.Size(48, 17);
        this.rbNear.TabIndex = 1;
        this.rbNear.TabStop = true;
        this.rbNear.Text = "Near";
        this.rbNear.UseVisualStyleBackColor = true;
        this.rbNear.CheckedChanged += new System.EventHandler(this.rbNear_CheckedChanged);
        // 
        // rbFar
        // 
        this.rbFar.AutoSize = true;
        this.rbFar.Location = new System.Drawing.Point(4, 43);
        this.rbFar.Name = "rbFar";
        this.rbFar.Size = new System.Drawing.Size(40, 17);
        this.rbFar.TabIndex = 2;
        this.rbFar.Text = "Far";
        this.rbFar.UseVisualStyleBackColor = true;
        this.rbFar.CheckedChanged += new System.EventHandler(this.rbFar_CheckedChanged);
        // 
        // rbAutomatic
        // 
        this.rbAutomatic.AutoSize = true;
        this.rbAutomatic.Location = new System.Drawing.Point(4, 66);
        this.rbAutomatic.Name = "rbAutomatic";
        this.rbAutomatic.Size = new System.Drawing.Size(72, 17);
        this.rbAutomatic.TabIndex = 3;
        this.rbAutomatic.Text = "Automatic";
        this.rbAutomatic.UseVisualStyleBackColor = true;
        this.rbAutomatic.CheckedChanged += new System.EventHandler(this.rbAutomatic_CheckedChanged);
        // 
        // rbCustom
        // 
        this.rbCustom.AutoSize = true;
        this.rbCustom.Location = new System.Drawing.Point(4, 89);
        this.rbCustom.Name = "rbCustom";
        this.rbCustom.Size = new System.Drawing.Size(60, 17);
        this.rbCustom.TabIndex = 4;
        this.rbCustom.Text = "Custom";
        this.rbCustom.UseVisualStyleBackColor = true;
        this.rbCustom.CheckedChanged += new System.EventHandler(this.rbCustom_CheckedChanged);
        this.rbCustom.Resize += new System.EventHandler(this.rbCustom_Resize);
        // 
        // txtLocationCustomValue
        // 
        this.txtLocationCustomValue.Enabled = false;
        this.txtLocationCustomValue.Location = new System.Drawing.Point(84, 88);
        this.txtLocationCustomValue.Name = "txtLocationCustomValue";
        this.txtLocationCustomValue.Size = new System.Drawing.Size(100, 20);
        this.txtLocationCustomValue.TabIndex = 5;
        this.txtLocationCustomValue.TextChanged += new System.EventHandler(this.txtLocationCustomValue_TextChanged);
        // 
        // rbMaximum
        // 
        this.rbMaximum.AutoSize = true;
        this.rbMaximum.Location = new System.Drawing.Point(4, 135);
        this.rbMaximum.Name = "rbMaximum";
        this.rbMaximum.Size = new System.Drawing.Size(69, 17);
        this.rbMaximum.TabIndex = 7;
        this.rbMaximum.Text = "Maximum";
        this.rbMaximum.UseVisualStyleBackColor = true;
        this.rbMaximum.CheckedChanged += new System.EventHandler(this.rbMaximum_CheckedChanged);
        // 
        // rbMinimum
        // 
        this.rbMinimum.AutoSize = true;
        this.rbMinimum.Location = new System.Drawing.Point(4, 112);
        this.rbMinimum.Name = "rbMinimum";
        this.rbMinimum.Size = new System.Drawing.Size(66, 17);
        this.rbMinimum.TabIndex = 6;
        this.rbMinimum.Text = "Minimum";
        this.rbMinimum.UseVisualStyleBackColor = true;
        this.rbMinimum.CheckedChanged += new System.EventHandler(this.rbMinimum_CheckedChanged);
        // 
        // plPositionAxis
        // 
        this.plPositionAxis.Controls.Add(this.rbBetweenTickMark);
        this.plPositionAxis.Controls.Add(this.rbOnTickMark);
        this.plPositionAxis.Controls.Add(this.lbPositionAxis);
        this.plPositionAxis.Dock = System.Windows.Forms.DockStyle.Top;
        this.plPositionAxis.Location = new System.Drawing.Point(0, 262);
        this.plPositionAxis.Name = "plPositionAxis";
        this.plPositionAxis.Size = new System.Drawing.Size(282, 70);
        this.plPositionAxis.TabIndex = 2;
        // 
        // rbBetweenTickMark
        // 
        this.rbBetweenTickMark.AutoSize = true;
        this.rbBetweenTickMark.Location = new System.Drawing.Point(6, 43);
        this.rbBetweenTickMark.Name = "rbBetweenTickMark";
        this.rbBetweenTickMark.Size = new System.Drawing.Size(118, 17);
        this.rbBetweenTickMark.TabIndex = 2;
        this.rbBetweenTickMark.Text = "Between tick marks";
        this.rbBetweenTickMark.UseVisualStyleBackColor = true;
        this.rbBetweenTickMark.CheckedChanged += new System.EventHandler(this.rbBetweenTickMark_CheckedChanged);
        // 
        // rbOnTickMark
        // 
        this.rbOnTickMark.AutoSize = true;
        this.rbOnTickMark.Location = new System.Drawing.Point(6, 20);
        this.rbOnTickMark.Name = "rbOnTickMark";
        this.rbOnTickMark.Size = new System.Drawing.Size(90, 17);
        this.rbOnTickMark.TabIndex = 1;
        this.rbOnTickMark.Text = "On tick marks";
        this.rbOnTickMark.UseVisualStyleBackColor = true;
        this.rbOnTickMark.CheckedChanged += new System.EventHandler(this.rbOnTickMark_CheckedChanged);
        // 
        // lbPositionAxis
        // 
        this.lbPositionAxis.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.lbPositionAxis.Location = new System.Drawing.Point(3, 2);
        this.lbPositionAxis.Name = "lbPositionAxis";
        this.lbPositionAxis.Size = new System.Drawing.Size(272, 13);
        this.lbPositionAxis.TabIndex = 0;
        this.lbPositionAxis.Text = "Position axis:";
        // 
        // plAxisType
        // 
        this.plAxisType.Controls.Add(this.rbAutomaticAxis);
        this.plAxisType.Controls.Add(this.rbDateAxis);
        this.plAxisType.Controls.Add(this.rbTextAxis);
        this.plAxisType.Controls.Add(this.lbAxisType);
        this.plAxisType.Dock = System.Windows.Forms.DockStyle.Top;
        this.plAxisType.Location = new System.Drawing.Point(0, 0);
        this.plAxisType.Name = "plAxisType";
        this.plAxisType.Size = new System.Drawing.Size(282, 94);
        this.plAxisType.TabIndex = 0;
        // 
        // rbAutomaticAxis
        // 
        this.rbAutomaticAxis.AutoSize = true;
        this.rbAutomaticAxis.Location = new System.Drawing.Point(3, 20);
        this.rbAutomaticAxis.Name = "rbAutomaticAxis";
        this.rbAutomaticAxis.Size = new System.Drawing.Size(183, 17);
        this.rbAutomaticAxis.TabIndex = 1;
        this.rbAutomaticAxis.Text = "Automaticlly select based on data";
        this.rbAutomaticAxis.UseVisualStyleBackColor = true;
        this.rbAutomaticAxis.CheckedChanged += new System.EventHandler(this.rbAutomaticAxis_CheckedChanged);
        // 
        // rbDateAxis
        // 
        this.rbDateAxis.AutoSize = true;
        this.rbDateAxis.Location = new System.Drawing.Point(4, 66);
        this.rbDateAxis.Name = "rbDateAxis";
        this.rbDateAxis.Size = new System.Drawing.Size(69, 17);
        this.rbDateAxis.TabIndex = 3;
        this.rbDateAxis.Text = "Date axis";
        this.rbDateAxis.UseVisualStyleBackColor = true;
        this.rbDateAxis.CheckedChanged += new System.EventHandler(this.rbDateAxis_CheckedChanged);
        // 
        // rbTextAxis
        // 
        this.rbTextAxis.AutoSize = true;
        this.rbTextAxis.Location = new System.Drawing.Point(4, 43);
        this.rbTextAxis.Name = "rbTextAxis";
        this.rbTextAxis.Size = new System.Drawing.Size(67, 17);
        this.rbTextAxis.TabIndex = 2;
        this.rbTextAxis.Text = "Text axis";
        this.rbTextAxis.UseVisualStyleBackColor = true;
        this.rbTextAxis.CheckedChanged += new System.EventHandler(this.rbTextAxis_CheckedChanged);
        // 
        // lbAxisType
        // 
        this.lbAxisType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.lbAxisType.Location = new System.Drawing.Point(1, 2);
        this.lbAxisType.Name = "lbAxisType";
        this.lbAxisType.Size = new System.Drawing.Size(272, 13);
        this.lbAxisType.TabIndex = 0;
        this.lbAxisType.Text = "AxisType:";
        // 
        // plAxisCrosses
        // 
        this.plAxisCrosses.Controls.Add(this.lbAxisCross);
        this.plAxisCrosses.Controls.Add(this.rbNear);
        this.plAxisCrosses.Controls.Add(this.rbFar);
        this.plAxisCrosses.Controls.Add(this.rbMaximum);
        this.plAxisCrosses.Controls.Add(this.rbAutomatic);
        this.plAxisCrosses.Controls.Add(this.rbMinimum);
        this.plAxisCrosses.Controls.Add(this.rbCustom);
        this.plAxisCrosses.Controls.Add(this.txtLocationCustomValue);
        this.plAxisCrosses.Dock = System.Windows.Forms.DockStyle.Top;
        this.plAxisCrosses.Location = new System.Drawing.Point(0, 94);
        this.plAxisCrosses.Name = "plAxisCrosses";
        this.plAxisCrosses.Size = new System.Drawing.Size(282, 168);
        this.plAxisCrosses.TabIndex = 1;
        // 
        // lbAxisCross
        // 
        this.lbAxisCross.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.lbAxisCross.Location = new System.Drawing.Point(1, 2);
        this.lbAxisCross.Name = "lbAxisCross";
        this.lbAxisCross.Size = new System.Drawing.Size(278, 13);
        this.lbAxisCross.TabIndex = 0;
        this.lbAxisCross.Text = "Vertical axis crosses:";
        // 
        // plBin
        // 
        this.plBin.Controls.Add(this.btnResetUnderflowBin);
        this.plBin.Controls.Add(this.btnResetOverflowBin);
        this.plBin.Controls.Add(this.lbAutoUnderflowBin);
        this.plBin.Controls.Add(this.lbAutoOverflowBin);
        this.plBin.Controls.Add(this.txtUnderflowBin);
        this.plBin.Controls.Add(this.txtOverflowBin);
        this.plBin.Controls.Add(this.txtBinCount);
        this.plBin.Controls.Add(this.txtBinSize);
        this.plBin.Controls.Add(this.chkUnderflowBin);
        this.plBin.Controls.Add(this.chkOverflowBin);
        this.plBin.Controls.Add(this.rdNumberOfBins);
        this.plBin.Controls.Add(this.rdBinWidth);
        this.plBin.Controls.Add(this.rdAutomatic);
        this.plBin.Controls.Add(this.rdByCategory);
        this.plBin.Controls.Add(this.lbBin);
        this.plBin.Dock = System.Windows.Forms.DockStyle.Top;
        this.plBin.Location = new System.Drawing.Point(0, 332);
        this.plBin.Name = "plBin";
        this.plBin.Size = new System.Drawing.Size(282, 160);
        this.plBin.TabIndex = 0;
        // 
        // btnResetUnderflowBin
        // 
        this.btnResetUnderflowBin.Location = new System.Drawing.Point(231, 131);
        this.btnResetUnderflowBin.Name = "btnResetUnderflowBin";
        this.btnResetUnderflowBin.Size = new System.Drawing.Size(47, 23);
        this.btnResetUnderflowBin.TabIndex = 12;
        this.btnResetUnderflowBin.Text = "Reset";
        this.btnResetUnderflowBin.UseVisualStyleBackColor = true;
        this.btnResetUnderflowBin.Click += new System.EventHandler(this.btnResetUnderflowBin_Click);
        // 
        // btnResetOverflowBin
        // 
        this.btnResetOverflowBin.Location = new System.Drawing.Point(231, 108);
        this.btnResetOverflowBin.Name = "btnResetOverflowBin";
        this.btnResetOverflowBin.Size = new System.Drawing.Size(47, 23);
        this.btnResetOverflowBin.TabIndex = 9;
        this.btnResetOverflowBin.Text = "Reset";
        this.btnResetOverflowBin.UseVisualStyleBackColor = true;
        this.btnResetOverflowBin.Click += new System.EventHandler(this.btnResetOverflowBin_Click);
        // 
        // lbAutoUnderflowBin
        // 
        this.lbAutoUnderflowBin.Location = new System.Drawing.Point(231, 132);
        this.lbAutoUnderflowBin.Name = "lbAutoUnderflowBin";
        this.lbAutoUnderflowBin.Size = new System.Drawing.Size(47, 20);
        this.lbAutoUnderflowBin.TabIndex = 12;
        this.lbAutoUnderflowBin.Text = "Auto";
        this.lbAutoUnderflowBin.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // lbAutoOverflowBin
        // 
        this.lbAutoOverflowBin.Location = new System.Drawing.Point(231, 109);
        this.lbAutoOverflowBin.Name = "lbAutoOverflowBin";
        this.lbAutoOverflowBin.Size = new System.Drawing.Size(47, 20);
        this.lbAutoOverflowBin.TabIndex = 12;
        this.lbAutoOverflowBin.Text = "Auto";
        this.lbAutoOverflowBin.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // txtUnderflowBin
        // 
        this.txtUnderflowBin.StoredText = null;
        this.txtUnderflowBin.Location = new System.Drawing.Point(185, 132);
        this.txtUnderflowBin.Name = "txtUnderflowBin";
        this.txtUnderflowBin.Size = new System.Drawing.Size(40, 20);
        this.txtUnderflowBin.TabIndex = 11;
        this.txtUnderflowBin.ValidatingType = typeof(double);
        this.txtUnderflowBin.StoredTextChanged += new System.EventHandler(this.txtUnderflowBin_StoredTextChanged);
        // 
        // txtOverflowBin
        // 
        this.txtOverflowBin.StoredText = null;
        this.txtOverflowBin.Location = new System.Drawing.Point(185, 109);
        this.txtOverflowBin.Name = "txtOverflowBin";
        this.txtOverflowBin.Size = new System.Drawing.Size(40, 20);
        this.txtOverflowBin.TabIndex = 8;
        this.txtOverflowBin.ValidatingType = typeof(double);
        this.txtOverflowBin.StoredTextChanged += new System.EventHandler(this.txtOverflowBin_Validated);
        // 
        // txtBinCount
        // 
        this.txtBinCount.StoredText = null;
        this.txtBinCount.Location = new System.Drawing.Point(185, 87);
        this.txtBinCount.Name = "txtBinCount";
        this.txtBinCount.Size = new System.Drawing.Size(40, 20);
        this.txtBinCount.TabIndex = 6;
        this.txtBinCount.ValidatingType = typeof(int);
        this.txtBinCount.StoredTextChanged += new System.EventHandler(this.txtBinCount_StoredTextChanged);
        // 
        // txtBinSize
        // 
        this.txtBinSize.StoredText = null;
        this.txtBinSize.Location = new System.Drawing.Point(185, 64);
        this.txtBinSize.Name = "txtBinSize";
        this.txtBinSize.Size = new System.Drawing.Size(40, 20);
        this.txtBinSize.TabIndex = 4;
        this.txtBinSize.ValidatingType = typeof(double);
        this.txtBinSize.StoredTextChanged += new System.EventHandler(this.txtBinSize_StoredTextChanged);
        // 
        // chkUnderflowBin
        // 
        this.chkUnderflowBin.AutoSize = true;
        this.chkUnderflowBin.Location = new System.Drawing.Point(6, 135);
        this.chkUnderflowBin.Name = "chkUnderflowBin";
        this.chkUnderflowBin.Size = new System.Drawing.Size(91, 17);
        this.chkUnderflowBin.TabIndex = 10;
        this.chkUnderflowBin.Text = "Underflow bin";
        this.chkUnderflowBin.UseVisualStyleBackColor = true;
        this.chkUnderflowBin.CheckedChanged += new System.EventHandler(this.chkUnderflowBin_CheckedChanged);
        // 
        // chkOverflowBin
        // 
        this.chkOverflowBin.AutoSize = true;
        this.chkOverflowBin.Location = new System.Drawing.Point(6, 112);
        this.chkOverflowBin.Name = "chkOverflowBin";
        this.chkOverflowBin.Size = new System.Drawing.Size(85, 17);
        this.chkOverflowBin.TabIndex = 7;
        this.chkOverflowBin.Text = "Overflow bin";
        this.chkOverflowBin.UseVisualStyleBackColor = true;
        this.chkOverflowBin.CheckedChanged += new System.EventHandler(this.chkOverflowBin_CheckedChanged);
        // 
        // rdNumberOfBins
        // 
        this.rdNumberOfBins.AutoSize = true;
        this.rdNumberOfBins.Location = new System.Drawing.Point(6, 88);
        this.rdNumberOfBins.Name = "rdNumberOfBins";
        this.rdNumberOfBins.Size = new System.Drawing.Size(96, 17);
        this.rdNumberOfBins.TabIndex = 5;
        this.rdNumberOfBins.Text = "Number of bins";
        this.rdNumberOfBins.UseVisualStyleBackColor = true;
        this.rdNumberOfBins.CheckedChanged += new System.EventHandler(this.rdNumberOfBins_CheckedChanged);
        // 
        // rdBinWidth
        // 
        this.rdBinWidth.AutoSize = true;
        this.rdBinWidth.Location = new System.Drawing.Point(6, 65);
        this.rdBinWidth.Name = "rdBinWidth";
        this.rdBinWidth.Size = new System.Drawing.Size(68, 17);
        this.rdBinWidth.TabIndex = 3;
        this.rdBinWidth.Text = "Bin width";
        this.rdBinWidth.UseVisualStyleBackColor = true;
        this.rdBinWidth.CheckedChanged += new System.EventHandler(this.rbBinWidth_CheckedChanged);
        // 
        // rdAutomatic
        // 
        this.rdAutomatic.AutoSize = true;
        this.rdAutomatic.Location = new System.Drawing.Point(6, 42);
        this.rdAutomatic.Name = "rdAutomatic";
        this.rdAutomatic.Size = new System.Drawing.Size(72, 17);
        this.rdAutomatic.TabIndex = 2;
        this.rdAutomatic.Text = "Automatic";
        this.rdAutomatic.UseVisualStyleBackColor = true;
        this.rdAutomatic.CheckedChanged += new System.EventHandler(this.rdAutomatic_CheckedChanged);
        // 
        // rdByCategory
        // 
        this.rdByCategory.AutoSize = true;
        this.rdByCategory.Location = new System.Drawing.Point(6, 19);
        this.rdByCategory.Name = "rdByCategory";
        this.rdByCategory.Size = new System.Drawing.Size(82, 17);
        this.rdByCategory.TabIndex = 1;
        this.rdByCategory.Text = "By Category";
        this.rdByCategory.UseVisualStyleBackColor = true;
        this.rdByCategory.CheckedChanged += new System.EventHandler(this.rbByCategory_CheckedChanged);
        // 
        // lbBin
        // 
        this.lbBin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.lbBin.Location = new System.Drawing.Point(3, 3);
        this.lbBin.Name = "lbBin";
        this.lbBin.Size = new System.Drawing.Size(272, 13);
        this.lbBin.TabIndex = 0;
        this.lbBin.Text = "Bin:";
        // 
        // AxisOptions
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.Controls.Add(this.plBin);
        this.Controls.Add(this.plPositionAxis);
        this.Controls.Add(this.plAxisCrosses);
        this.Controls.Add(this.plAxisType);
        this.Name = "AxisOptions";
        this.Size = new System.Drawing.Size(282, 659);
        this.plPositionAxis.ResumeLayout(false);
        this.plPositionAxis.PerformLayout();
        this.plAxisType.ResumeLayout(false);
        this.plAxisType.PerformLayout();
        this.plAxisCrosses.ResumeLayout(false);
        this.plAxisCrosses.PerformLayout();
        this.plBin.ResumeLayout(false);
        this.plBin.PerformLayout();
        this.ResumeLayout(false);
    }
}
