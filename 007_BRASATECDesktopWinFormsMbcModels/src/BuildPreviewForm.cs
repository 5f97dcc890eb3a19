/*
 * Shows the design matrix the build step makes for one respondent at a time: each task's X rows
 * with its Y column appended, stacked task after task under the design-variable headers and a
 * final Response column. Initialize must run before the buttons are used; it keeps the data
 * sources, lays out columns and group borders, opens the Build, and shows the first respondent the
 * filter does not reject. Next and Previous move an index through two caches keyed by display
 * position, and Next reads a new respondent from the Build only past the cached range, within the
 * licensed respondent count. FpGroupLink is a separate control that draws a labelled bracket with
 * a red close box inside a sheet.
 */
namespace BRASATEC.Desktop.WinForms.Mbc.Models
{
  using FarPoint.Win;
  using FarPoint.Win.Spread;
  using FarPoint.Win.Spread.CellType;
  using FarPoint.Win.Spread.Model;
  using BRASATEC.Analysis.Build.Mbc;
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Drawing;
  using System.Linq;
  using System.Windows.Forms;

  using BRASATEC.Desktop.Data.Mbc.Core;
  using BRASATEC.Desktop.Data.Mbc.Models;
  using BRASATEC.Desktop.Data.RespondentFilterInfo;
  using BRASATEC.Desktop.Data.RespondentWeightInfo;
  using BRASATEC.Desktop.Data.AlphaMatrixInfo;
  using BRASATEC.Desktop.Licensing.LicenseManager;
  using BRASATEC.Desktop.Legacy.Demographics;
  using BRASATEC.Extensions.Core;

  [ExcludeFromCodeCoverage]
  public partial class BuildPreviewForm : Form
  {
    /// <summary>
    /// Respondent IDs keyed by display position, 0 being the first shown; dicRespData holds that
    /// respondent's matrix under the same key, and both are always written together.
    /// </summary>
    private Dictionary<Int32, String> dicRespIDs = new Dictionary<Int32, String>();
    private Dictionary<Int32, Double[][]> dicRespData = new Dictionary<Int32, Double[][]>();

    private IData Data;
    private IVariableInfo VariableInfo;
    private IModel Model;
    private Build Build;

    /// <summary>
    /// Position now shown; every failed Next puts it back, so it always names a cached entry.
    /// </summary>
    private Int32 iRespondentIdx;
    private Int32 iNumLicensedRespondents;
    /// <summary>
    /// Rows per task: one row for each category of the dependent variable, set in Initialize.
    /// </summary>
    private Int32 iItemsPerTask;
    private String[] astrDependentCategories;

    public BuildPreviewForm()
    {
      this.InitializeComponent();

      this.sheetData.GrayAreaBackColor = SystemColors.AppWorkspace;
      // The corner sits over both row-header columns, which LoadData fills with the task number
      // and the alternative label.
      this.sheetData.SheetCorner.Cells[0, 0].Text = "Task/Alternative";
    }

    /// <summary>
    /// Returns true once the first respondent is shown; any exception inside, including the ones
    /// thrown here, is shown in a message box, both buttons are disabled and false is returned.
    /// </summary>
    public Boolean Initialize(ILicenseManager licenseManager, IModel model, IData datainfo, IVariableInfo varinfo,
      IDemographicData demoinfo, ITaskListInfo taskfilter, IRespondentFilterInfo respfilters, IRespondentWeightInfo respweights)
    {
      try
      {
        this.Data = datainfo;
        this.VariableInfo = varinfo;
        this.Model = model;

        // Check to see if the license allows this operation
        var nMaxRespondents = licenseManager.GetLicenseLimit(ProductCode.MBC, LicenseComponent.Respondents);
        this.iNumLicensedRespondents = nMaxRespondents;

        // LoadData splits rows into tasks by this count and labels each row from these category
        // labels.
        this.iItemsPerTask = this.VariableInfo.GetVariableCategoryCount(this.Model.DependentVariable);
        this.astrDependentCategories = this.VariableInfo.GetVariableCategoryLabels(this.Model.DependentVariable).ToArray();

        var cellTypeDecimal = new NumberCellType();
        cellTypeDecimal.DecimalPlaces = 3;
        cellTypeDecimal.FixedPoint = false;

        var astrDesignVariableLabels = Build.CreateVariableLabelList(this.VariableInfo, this.Model);

        // One column per design label plus Response; with 4 labels there are 5 columns, 0 to 3 for
        // the design and 4 for Response.
        this.sheetData.ColumnCount = astrDesignVariableLabels.Length + 1;
        for (var i = 0; i < astrDesignVariableLabels.Length; i++)
        {
          this.sheetData.Columns[i].CellType = cellTypeDecimal;
          this.sheetData.ColumnHeader.Cells.Get(0, i).Value = astrDesignVariableLabels[i];
          // Preferred width is clamped to 100..150, so 80 becomes 100 and 200 becomes 150.
          this.sheetData.Columns[i].Width = Math.Max(Math.Min(this.sheetData.Columns[i].GetPreferredWidth(), 150.0F), 100.0F);
        }
        this.sheetData.Columns[astrDesignVariableLabels.Length].CellType = cellTypeDecimal;
        this.sheetData.ColumnHeader.Cells.Get(0, astrDesignVariableLabels.Length).Value = "Response";
        this.sheetData.Columns[astrDesignVariableLabels.Length].Width = Math.Max(Math.Min(this.sheetData.Columns[astrDesignVariableLabels.Length].GetPreferredWidth(), 150.0F), 100.0F);
        
        var lblInner = new LineBorder(Color.Black, 1, false, false, true, false);
        var lblRightOuter = new LineBorder(Color.Black, 1, true, false, false, false);
        var lblBoth = new LineBorder(Color.Black, 1, true, false, true, false);

        // Adding up the group sizes gives, each pass, the index one past the group's last column.
        // With groups [3, 1]: pass one puts lblInner on column 2 and lblRightOuter on column 3;
        // pass two overwrites column 3 with lblBoth and puts lblRightOuter on column 4, the
        // Response column. The group sizes must not add up to more than the label count, or the
        // index runs past the sheet.
        var iEndColumn = 0;
        foreach (var iGroupSize in Build.CreateVariableGroupList(this.VariableInfo, this.Model))
        {
          iEndColumn += iGroupSize;
          if (iGroupSize > 1)
          {
            this.sheetData.Columns[iEndColumn - 1].Border = lblInner;
          }
          else
          {
            this.sheetData.Columns[iEndColumn - 1].Border = lblBoth;
          }
          this.sheetData.Columns[iEndColumn].Border = lblRightOuter;
        }

        // No alpha matrix is passed; a null Build is turned into an exception so the catch below
        // handles it.
        this.Build = Build.Open(this.Data, demoinfo, taskfilter, respfilters, respweights, (IAlphaMatrixInfo)null, this.VariableInfo, this.Model);

        if (this.Build == null)
        {
          throw new Exception("The data file could not be opened.");
        }

        var result = this.Build.GetNextRespondent();
        // Respondents the filter rejects (no design is built for them) are skipped rather than shown. Any status other than OK
        // after them ends the search.
        while (result.Status == BuildRespondentResultStatus.RejectedByRespFilter)
        {
          result = this.Build.GetNextRespondent();
        }
        if (result.Status != BuildRespondentResultStatus.OK)
        {
          throw new Exception("The data file did not contain any respondents.");
        }

        // Throws ArgumentException when the respondent has no tasks, which also ends in the catch
        // below.
        var aadDesign = this.GetRespondentDesign(result.Respondent);

        // Seeds the cache at position 0; Previous stays off because nothing lies before it.
        this.dicRespIDs[0] = result.Respondent.ID;
        this.dicRespData[0] = aadDesign;

        this.tsbtPrevious.Enabled = false;
        this.tsbtNext.Enabled = true;
        this.LoadData(result.Respondent.ID, aadDesign);

        return true;
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, "Build Preview", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        this.tslRespondent.Text = "No respondent selected";
        this.tsbtPrevious.Enabled = false;
        this.tsbtNext.Enabled = false;

        return false;
      }
    }
    /// <summary>
    /// A null or empty matrix clears the rows and marks the respondent as having no qualifying
    /// data. Otherwise row i belongs to task i / iItemsPerTask and alternative i % iItemsPerTask;
    /// with 3 per task, rows 3 to 5 are task 2, shaded Azure because 3 / 3 = 1 is odd, and row 4
    /// gets category label 1.
    /// </summary>
    private void LoadData(String strRespID, Double[][] aadData)
    {
      if (aadData != null && aadData.RowCount() > 0)
      {
        this.tslRespondent.Text = String.Format("Respondent: {0}", strRespID);

        this.sheetData.RowCount = aadData.RowCount();
        for (var i = 0; i < this.sheetData.RowCount; i++)
        {
          if ((i / this.iItemsPerTask) % 2 == 1)
          {
            this.sheetData.Rows[i].BackColor = Color.Azure;
          }
          this.sheetData.RowHeader.Cells.Get(i, 0).Value = String.Format("{0}", (i / this.iItemsPerTask) + 1);
          this.sheetData.RowHeader.Cells.Get(i, 1).Value = this.astrDependentCategories[i % this.iItemsPerTask];

          // Cells are filled up to the matrix's own column count, which from GetRespondentDesign
          // is the design columns plus the Y column.
          for (var j = 0; j < aadData.ColumnCount(); j++)
          {
            this.sheetData.Cells[i, j].Value = aadData[i][j];
          }
        }
      }
      else
      {
        this.tslRespondent.Text = String.Format("Respondent: {0} - No qualifying data found", strRespID);

        this.sheetData.RowCount = 0;
      }
    }

    /// <summary>
    /// Joins each task's Y as a last column onto its X, then stacks the tasks in order; two tasks
    /// of 3 rows with 4 X columns give a 6 by 5 matrix. Throws ArgumentException when Tasks is null
    /// or empty.
    /// </summary>
    public Double[][] GetRespondentDesign(BuildRespondent respondent)
    {
      if (respondent.Tasks != null && respondent.Tasks.Length > 0)
      {
        Double[][] aadDesign = null;
        foreach (var task in respondent.Tasks)
        {
          if (aadDesign == null)
          {
            aadDesign = task.X.ConcatColumn(task.Y);
          }
          else
          {
            aadDesign = aadDesign.ConcatRows(task.X.ConcatColumn(task.Y));
          }
        }
        return aadDesign;
      }

      throw new ArgumentException("The respondent has no tasks.");
    }

    /// <summary>
    /// Previous is disabled at position 0, so the decrement never goes below 0, and every lower
    /// position is already cached.
    /// </summary>
    private void tsbtPrevious_Click(object sender, EventArgs e)
    {
      this.iRespondentIdx--;
      this.LoadData(this.dicRespIDs[this.iRespondentIdx], this.dicRespData[this.iRespondentIdx]);
      this.tsbtPrevious.Enabled = this.iRespondentIdx > 0;
    }
    /// <summary>
    /// The index moves first; cached positions are shown again without touching the Build, and
    /// every path that fails to load undoes the step.
    /// </summary>
    private void tsbtNext_Click(object sender, EventArgs e)
    {
      this.iRespondentIdx++;
      if (this.dicRespIDs.ContainsKey(this.iRespondentIdx))
      {
        this.LoadData(this.dicRespIDs[this.iRespondentIdx], this.dicRespData[this.iRespondentIdx]);
      }
      else
      {
        // New respondents are read only while the cached count is not above the licensed limit.
        if (this.dicRespIDs.Count <= this.iNumLicensedRespondents)
        {
          try
          {
            var result = this.Build.GetNextRespondent();
            // As in Initialize, respondents the filter rejects are skipped and any status other
            // than OK stops the search.
            while (result.Status == BuildRespondentResultStatus.RejectedByRespFilter)
            {
              result = this.Build.GetNextRespondent();
            }
            if (result.Status == BuildRespondentResultStatus.OK)
            {
              var aadDesign = this.GetRespondentDesign(result.Respondent);

              // The new respondent is cached at the new position, so later Previous and Next
              // clicks reuse it.
              this.dicRespIDs[this.iRespondentIdx] = result.Respondent.ID;
              this.dicRespData[this.iRespondentIdx] = aadDesign;
              this.LoadData(result.Respondent.ID, aadDesign);
            }
            else
            {
              MessageBox.Show("There are no more respondents.", "Build Preview", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
              this.iRespondentIdx--;
            }
          }
          catch (Exception ex)
          {
            MessageBox.Show(ex.Message, "Build Preview", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            this.iRespondentIdx--;
          }
        }
        else
        {
          MessageBox.Show("Your license does not allow the loading of additional respondents.", "Build Preview", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          this.iRespondentIdx--;
        }
      }

      // Previous is enabled whenever the shown position is past the first.
      this.tsbtPrevious.Enabled = this.iRespondentIdx > 0;
    }
  }

  /// <summary>
  /// Summary description for FpGroupLink.
  /// </summary>
  [ExcludeFromCodeCoverage]
  public class FpGroupLink : System.Windows.Forms.Control, FarPoint.Win.Spread.DrawingSpace.IEmbeddedControlSupport
  {
    /// <summary>
    /// Close box in the top-right corner, placed once in the constructor from the starting width.
    /// </summary>
    private System.Drawing.Rectangle rectCloseGlyph;
    public event System.EventHandler CloseClicked;

    public FpGroupLink()
    {
      this.Name = "FpGroupLink";

      // Set optimized double buffer to reduce flickering
      SetStyle(System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
      this.BackColor = System.Drawing.SystemColors.Control;

      this.Size = new System.Drawing.Size(25, 100);

      // The box is 28% of the width: 25 * 0.28 = 7, giving a 7 by 7 box at x 17, y 0.
      int BoxWidthHeight = System.Convert.ToInt32(this.Width * .28);
      this.rectCloseGlyph = new Rectangle(this.Width - BoxWidthHeight - 1, 0, BoxWidthHeight, BoxWidthHeight);
    }

    /// <summary>
    /// Setting the label also sets Name to the same string.
    /// </summary>
    public String Text
    {
      set
      {
        base.Text = value;
        this.Name = value;
      }
      get
      {
        return base.Text;
      }
    }

    /// <summary>
    /// Draws a bracket: ticks along the top and bottom from the left edge to a quarter of the
    /// width, a vertical line at that quarter, and a stub out to half width at mid-height; with
    /// width 25 those are x 6 and x 12. The bold label is written vertically, centred on half the
    /// width, then the red box with its cross is drawn last so it sits on top.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      var g = e.Graphics;
      g.FillRectangle(new System.Drawing.SolidBrush(this.BackColor), this.ClientRectangle);

      var Outline = new System.Drawing.Pen(SystemColors.ControlText, 2);
      Outline.SetLineCap(System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.DashCap.Flat);

      g.DrawLine(Outline, 0, 1, this.Width / 4, 1);
      g.DrawLine(Outline, 0, this.Height - 1, this.Width / 4, this.Height - 1);
      g.DrawLine(Outline, this.Width / 4, 0, this.Width / 4, this.Height - 1);
      g.DrawLine(Outline, this.Width / 4, this.Height / 2, this.Width / 2, this.Height / 2);

      g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
      StringFormat SF = new StringFormat(StringFormatFlags.DirectionVertical);
      SF.Alignment = StringAlignment.Center;
      g.DrawString(this.Text, new Font(this.Font, FontStyle.Bold), SystemBrushes.ControlText, this.Width / 2 - 1, this.Height / 2, SF);

      g.FillRectangle(new System.Drawing.SolidBrush(this.BackColor), this.rectCloseGlyph);
      g.DrawRectangle(System.Drawing.Pens.Red, this.rectCloseGlyph);
      g.DrawLine(System.Drawing.Pens.Red, this.rectCloseGlyph.Left, this.rectCloseGlyph.Top, this.rectCloseGlyph.Right, this.rectCloseGlyph.Bottom);
      g.DrawLine(System.Drawing.Pens.Red, this.rectCloseGlyph.Right, this.rectCloseGlyph.Top, this.rectCloseGlyph.Left, this.rectCloseGlyph.Bottom);
    }

    /// <summary>
    /// Only a left click inside the close box raises CloseClicked, through Invoke on this control;
    /// any left click repaints.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);

      if (e.Button != MouseButtons.Left)
      {
        return;
      }

      if (this.rectCloseGlyph.Contains(e.Location) && this.CloseClicked != null)
      {
        this.Invoke(this.CloseClicked, this, System.EventArgs.Empty);
      }
      this.Invalidate();
    }
    /// <summary>
    /// The control is as tall as rows iFirstRow to iLastRow together, both included; three rows of
    /// 20 give 60. It is placed at iFirstRow in the sheet's last column and takes that column's
    /// width.
    /// </summary>
    public static void AddLink(SheetView sheet, int iFirstRow, int iLastRow, String strLabel, EventHandler handler)
    {
      float fHeight = 0F;
      for(int i=iFirstRow; i<=iLastRow; i++)
      {
        fHeight += sheet.Rows[i].Height;
      }

      var ctrl = new BRASATEC.Desktop.WinForms.Mbc.Models.FpGroupLink();
      ctrl.BackColor = sheet.GrayAreaBackColor;
      ctrl.Text = strLabel;
      ctrl.CloseClicked += handler;
      ctrl.Height = Convert.ToInt32(fHeight);
      var iColumn = sheet.ColumnCount;
      sheet.AddControl(ctrl, iFirstRow, iColumn - 1, Convert.ToInt32(sheet.Columns[iColumn - 1].Width), 0);
    }

    #region IEmbeddedControlSupport implementation
    /// <summary>
    /// These setters discard their value, so the control always activates on the first click and cannot be
    /// moved or sized.
    /// </summary>
    FarPoint.Win.Spread.DrawingSpace.ChildActivationPolicy FarPoint.Win.Spread.DrawingSpace.IEmbeddedControlSupport.ActivationPolicy
    {
      get
      {
        return FarPoint.Win.Spread.DrawingSpace.ChildActivationPolicy.Click;
      }
      set
      {
      }
    }
    FarPoint.Win.Spread.DrawingSpace.Moving FarPoint.Win.Spread.DrawingSpace.IEmbeddedControlSupport.CanMove
    {
      get
      {
        return FarPoint.Win.Spread.DrawingSpace.Moving.None;
      }
      set
      {
      }
    }
    FarPoint.Win.Spread.DrawingSpace.Sizing FarPoint.Win.Spread.DrawingSpace.IEmbeddedControlSupport.CanSize
    {
      get
      {
        return FarPoint.Win.Spread.DrawingSpace.Sizing.None;
      }
      set
      {
      }
    }
    /// <summary>
    /// Paints the same bracket and label into the rectangle the sheet passes in, with no close box,
    /// a regular font and a one-pixel pen; the bottom tick and mid-height stub are measured from
    /// this control's own Width and Height rather than from r.
    /// </summary>
    void FarPoint.Win.Spread.DrawingSpace.IEmbeddedControlSupport.ControlPaint(System.Drawing.Graphics g, System.Drawing.Rectangle r, FarPoint.Win.Spread.Appearance appearance, object value, bool bSelected, bool bLocked, float fZoomFactor)
    {
      g.FillRectangle(new System.Drawing.SolidBrush(this.BackColor), r);
      g.DrawLine(SystemPens.ControlText, r.Left, r.Top, r.Left + r.Width / 4, r.Top);
      g.DrawLine(SystemPens.ControlText, r.Left, r.Bottom - 1, r.Left + this.Width / 4, r.Bottom - 1);
      g.DrawLine(SystemPens.ControlText, r.Left + r.Width / 4, r.Top, r.Left + r.Width / 4, r.Bottom - 1);
      g.DrawLine(SystemPens.ControlText, r.Left + this.Width / 4, r.Top + this.Height / 2, r.Left + this.Width / 2, r.Top + this.Height / 2);

      g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
      StringFormat SF = new StringFormat(StringFormatFlags.DirectionVertical);
      SF.Alignment = StringAlignment.Center;
      g.DrawString(this.Text, this.Font, SystemBrushes.ControlText, r.Left + r.Width / 2 - 1, r.Top + r.Height / 2, SF);
    }
    #endregion
  }
}
