/*
 * Modal dialog that lets the user choose an oblique, orthogonal or perspective chart projection
 * and, for perspective, an angle. The caller assigns CurrentProjection before ShowDialog; the
 * setter checks the matching radio button, fills the angle box and shows the angle panel only for
 * perspective. On OK a new projection object is built only when the chosen kind or angle differs
 * from the one passed in, so an unchanged choice hands back the same instance; Cancel leaves
 * CurrentProjection as assigned.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Chart;

class ProjectionDialog : Form
{
    /// <summary>
    /// Angle shown in the box when the incoming projection is oblique or orthogonal; if the user
    /// then switches to perspective and accepts without editing, the new PerspectiveProjection gets
    /// 15.
    /// </summary>
    const float defaultPerspectiveAngle = 15;

    Projection _projection;
    private System.ComponentModel.IContainer components;
    private RadioButton radioButtonOblique;
    private RadioButton radioButtonOrthogonal;
    private Panel panelPerspective;
    private RadioButton radioButtonPerspective;
    private Label labelAngle;
    private Button buttonOK;
    private Button buttonCancel;
    private BoundedMaskedTextBox txtAngle;
    private Panel panelProjection;

    public ProjectionDialog()
    {
        // Must run first, because InitLocalization and the range call below touch controls that
        // InitializeComponent creates and would otherwise hit null fields.
        InitializeComponent();
        InitLocalization();
        this.txtAngle.SetFloatRange(typeof(float), 100, true, 0, false);
    }

    /// <summary>
    /// Replaces the literal texts set by InitializeComponent with resource strings, so it must run
    /// after it.
    /// </summary>
    private void InitLocalization()
    {
        this.buttonCancel.Text = DefaultResources.ProjectionDialog_ButtonCancel_Text;
        this.buttonOK.Text = DefaultResources.ProjectionDialog_ButtonOK_Text;
        this.labelAngle.Text = DefaultResources.ProjectionDialog_LabelAngle_Text;
        this.radioButtonOblique.Text = DefaultResources.ProjectionDialog_RadioButtonOblique_Text;
        this.radioButtonOrthogonal.Text = DefaultResources.ProjectionDialog_RadioButtonOrthogonal_Text;
        this.radioButtonPerspective.Text = DefaultResources.ProjectionDialog_RadioButtonPerspective_Text;
        this.Text = DefaultResources.ProjectionTitle;
    }

    /// <summary>
    /// A null value, or a Projection subclass other than the three tested, matches no branch: the
    /// setter checks no radio button and the angle box keeps its previous contents.
    /// </summary>
    public Projection CurrentProjection
    {
        get { return this._projection; }
        set 
        {
            this._projection = value;

            if (this._projection is ObliqueProjection)
            {
                this.radioButtonOblique.Checked = true;
                this.txtAngle.NumericValue = double.Parse(defaultPerspectiveAngle.ToString());
            }
            else if (this._projection is OrthogonalProjection)
            {
                this.radioButtonOrthogonal.Checked = true;
                this.txtAngle.NumericValue = double.Parse(defaultPerspectiveAngle.ToString());
            }
            else if (this._projection is PerspectiveProjection)
            {
                PerspectiveProjection p = (PerspectiveProjection)this._projection;
                this.txtAngle.NumericValue = double.Parse(p.PerspectiveAngle.ToString());
                this.radioButtonPerspective.Checked = true;
            }

            // Called directly because setting Checked to a value it already holds raises no
            // CheckedChanged event, which would leave the angle panel's visibility stale.
            this.OnCheckedChanged();
        }
    }

    private void OnCheckedChanged()
    {
        if (this.radioButtonOblique.Checked)
        {
            this.panelPerspective.Visible = false;
        }
        else if (this.radioButtonOrthogonal.Checked)
        {
            this.panelPerspective.Visible = false;
        }
        else if (this.radioButtonPerspective.Checked)
        {
            this.panelPerspective.Visible = true;
        }
    }

    /// <summary>
    /// CheckedChanged fires for the button being cleared as well as the one being checked, so one
    /// switch runs OnCheckedChanged twice; it reads only the current state, so the second run gives
    /// the same result.
    /// </summary>
    private void radioButtonOblique_CheckedChanged(object sender, EventArgs e)
    {
        this.OnCheckedChanged();
    }

    private void radioButtonOrthogonal_CheckedChanged(object sender, EventArgs e)
    {
        this.OnCheckedChanged();
    }

    private void radioButtonPerspective_CheckedChanged(object sender, EventArgs e)
    {
        this.OnCheckedChanged();
    }

    /// <summary>
    /// Example: an incoming PerspectiveProjection with angle 15 and the box still reading 15 keeps
    /// the same object, while changing the box to 30 replaces it with new
    /// PerspectiveProjection(30). Choosing the same oblique or orthogonal kind that was passed in
    /// also keeps the original instance, and with no radio button checked, _projection is returned
    /// as it was.
    /// </summary>
    private void buttonOK_Click(object sender, EventArgs e)
    {
        if (this.radioButtonOblique.Checked && !(this._projection is ObliqueProjection))
        {
            this._projection = new ObliqueProjection();
        }
        else if (this.radioButtonOrthogonal.Checked && !(this._projection is OrthogonalProjection))
        {
            this._projection = new OrthogonalProjection();
        }
        else if (this.radioButtonPerspective.Checked)
        {
            float angle = Convert.ToSingle(this.txtAngle.NumericValue);
            if (this._projection is PerspectiveProjection)
            {
                if (angle != ((PerspectiveProjection)this._projection).PerspectiveAngle)
                {
                    this._projection = new PerspectiveProjection(angle);
                }
            }
            else
            {
                this._projection = new PerspectiveProjection(angle);
            }
        }
        // buttonOK is given DialogResult.Cancel in InitializeComponent, so this explicit
        // assignment is what makes ShowDialog return OK.
        this.DialogResult = DialogResult.OK;
        this.Close();
    }

    private void buttonCancel_Click(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.Cancel;
        this.Close();
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Disposes the designer's component container, when one exists, before the form's own
    /// resources.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Layout is suspended on both panels and the form while controls are added, then resumed
    /// starting with the innermost panel, so positions are computed once at the end.
    /// </summary>
    private void InitializeComponent()
    {
        this.radioButtonOrthogonal = new System.Windows.Forms.RadioButton();
        this.radioButtonPerspective = new System.Windows.Forms.RadioButton();
        this.panelPerspective = new System.Windows.Forms.Panel();
        this.labelAngle = new System.Windows.Forms.Label();
        this.buttonOK = new System.Windows.Forms.Button();
        this.buttonCancel = new System.Windows.Forms.Button();
        this.panelProjection = new System.Windows.Forms.Panel();
        this.radioButtonOblique = new System.Windows.Forms.RadioButton();
        this.txtAngle = new BoundedMaskedTextBox();
        this.panelPerspective.SuspendLayout();
        this.panelProjection.SuspendLayout();
        this.SuspendLayout();
        //
        //radioButtonOrthogonal
        //
        this.radioButtonOrthogonal.AutoSize = true;
        this.radioButtonOrthogonal.Location = new System.Drawing.Point(0, 25);
        this.radioButtonOrthogonal.Name = "radioButtonOrthogonal";
        this.radioButtonOrthogonal.Size = new System.Drawing.Size(77, 17);
        this.radioButtonOrthogonal.TabIndex = 1;
        this.radioButtonOrthogonal.TabStop = true;
        this.radioButtonOrthogonal.Text = "Or&thogonal";
        this.radioButtonOrthogonal.UseVisualStyleBackColor = true;
        this.radioButtonOrthogonal.CheckedChanged += new System.EventHandler(this.radioButtonOrthogonal_CheckedChanged);
        //
        //radioButtonPerspective
        //
        this.radioButtonPerspective.AutoSize = true;
        this.radioButtonPerspective.Location = new System.Drawing.Point(0, 48);
        this.radioButtonPerspective.Name = "radioButtonPerspective";
        this.radioButtonPerspective.Size = new System.Drawing.Size(81, 17);
        this.radioButtonPerspective.TabIndex = 2;
        this.radioButtonPerspective.TabStop = true;
        this.radioButtonPerspective.Text = "&Perspective";
        this.radioButtonPerspective.UseVisualStyleBackColor = true;
        this.radioButtonPerspective.CheckedChanged += new System.EventHandler(this.radioButtonPerspective_CheckedChanged);
        //
        //panelPerspective
        //
        this.panelPerspective.Controls.Add(this.txtAngle);
        this.panelPerspective.Controls.Add(this.labelAngle);
        this.panelPerspective.Location = new System.Drawing.Point(0, 71);
        this.panelPerspective.Name = "panelPerspective";
        this.panelPerspective.Size = new System.Drawing.Size(145, 40);
        this.panelPerspective.TabIndex = 3;
        //
        //labelAngle
        //
        this.labelAngle.AutoSize = true;
        this.labelAngle.Location = new System.Drawing.Point(3, 10);
        this.labelAngle.Name = "labelAngle";
        this.labelAngle.Size = new System.Drawing.Size(37, 13);
        this.labelAngle.TabIndex = 0;
        this.labelAngle.Text = "&Angle:";
        //
        // buttonOK
        //
        this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.buttonOK.Location = new System.Drawing.Point(51, 152);
        this.buttonOK.Name = "buttonOK";
        this.buttonOK.Size = new System.Drawing.Size(75, 25);
        this.buttonOK.TabIndex = 1;
        this.buttonOK.Text = "OK";
        this.buttonOK.UseVisualStyleBackColor = true;
        this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
        //
        //buttonCancel
        //
        this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.buttonCancel.Location = new System.Drawing.Point(132, 152);
        this.buttonCancel.Name = "buttonCancel";
        this.buttonCancel.Size = new System.Drawing.Size(75, 25);
        this.buttonCancel.TabIndex = 2;
        this.buttonCancel.Text = "Cancel";
        this.buttonCancel.UseVisualStyleBackColor = true;
        this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
        //
        //panelProjection
        //
        this.panelProjection.Controls.Add(this.radioButtonOblique);
        this.panelProjection.Controls.Add(this.radioButtonOrthogonal);
        this.panelProjection.Controls.Add(this.panelPerspective);
        this.panelProjection.Controls.Add(this.radioButtonPerspective);
        this.panelProjection.Location = new System.Drawing.Point(12, 13);
        this.panelProjection.Name = "panelProjection";
        this.panelProjection.Size = new System.Drawing.Size(195, 133);
        this.panelProjection.TabIndex = 0;
        //
        //radioButtonOblique
        //
        this.radioButtonOblique.AutoSize = true;
        this.radioButtonOblique.Location = new System.Drawing.Point(0, 3);
        this.radioButtonOblique.Name = "radioButtonOblique";
        this.radioButtonOblique.Size = new System.Drawing.Size(61, 17);
        this.radioButtonOblique.TabIndex = 0;
        this.radioButtonOblique.TabStop = true;
        this.radioButtonOblique.Text = "&Oblique";
        this.radioButtonOblique.UseVisualStyleBackColor = true;
        this.radioButtonOblique.CheckedChanged += new System.EventHandler(this.radioButtonOblique_CheckedChanged);
        //
        //txtAngle
        //
        this.txtAngle.StoredText = null;
        this.txtAngle.Location = new System.Drawing.Point(58, 7);
        this.txtAngle.Name = "txtAngle";
        this.txtAngle.Size = new System.Drawing.Size(64, 20);
        this.txtAngle.TabIndex = 1;
        this.txtAngle.ValidatingType = typeof(double);
        //
        //ProjectionDialog
        //
        this.AcceptButton = this.buttonOK;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.CancelButton = this.buttonCancel;
        this.ClientSize = new System.Drawing.Size(216, 189);
        this.Controls.Add(this.panelProjection);
        this.Controls.Add(this.buttonOK);
        this.Controls.Add(this.buttonCancel);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "ProjectionDialog";
        this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Projection";
        this.panelPerspective.ResumeLayout(false);
        this.panelPerspective.PerformLayout();
        this.panelProjection.ResumeLayout(false);
        this.panelProjection.PerformLayout();
        this.ResumeLayout(false);
   }
    #endregion
}
