using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread.CellType.BarCode;

namespace FarPoint.Win.Spread.CellType
{
  /// <summary>Represents a barcode cell.</summary>
  [Serializable, Description("Represents a barcode cell.")]
  public class BarCodeCellType : BaseCellType, ICellType, IEditor, IRenderer, IFormatter, IEditFormula, IFormulaEditor, ICloneable, ISerializeSupport, ISerializable, IPdfSupport, IReuseEditorControl, IFormulaEditingSupport, GrapeCity.Spreadsheet.ICellType, GrapeCity.CalcEngine.ICloneable<GrapeCity.Spreadsheet.ICellType>, GrapeCity.Spreadsheet.ICellRenderer, GrapeCity.Spreadsheet.IFormatter
  {
    private const int DefaultDpi = 96;
    private const int MinBarWidthInPx = 240;
    private const int MinBarHeightInPx = 80;

    private BarCodeSettings msdcType;
    private bool mbAutoStretch = true;
    private BarSize moldBarSize;
    private bool mbRestorePreviousBarSize;
    private BarCodeDisplayMode displayMode;
    internal BarCodeSettings.BarCodeValueEditor editorControl;
    private BarCodeType mobjBarCodeType;

    /// <summary>
    /// Initializes a new instance of the BarCodeCellType class.
    /// </summary>
    public BarCodeCellType()
    {
      msdcType = new BarCodeSettings();
      mobjBarCodeType = new FarPoint.Win.Spread.CellType.BarCode.UPC();
      msdcType.Value = "";
    }

    GrapeCity.Spreadsheet.IFormatter GrapeCity.Spreadsheet.ICellType.GetFormatter(CultureInfo culture)
    {
      return this;
    }

    GrapeCity.Spreadsheet.NumberFormat GrapeCity.Spreadsheet.ICellType.ToNumberFormat()
    {
      return GrapeCity.Spreadsheet.NumberFormat.General;
    }

    /// <summary>
    /// Initializes a new instance of the BarCodeCellType class from serialized data.
    /// </summary>
    /// <param name="info">The serialized data.</param>
    /// <param name="context">The streaming context.</param>
    protected BarCodeCellType(SerializationInfo info, StreamingContext context)
    {
      msdcType = (BarCodeSettings)info.GetValue("barcode", typeof(BarCodeSettings));
      mbAutoStretch = info.GetBoolean("autoStretch");
      displayMode = (BarCodeDisplayMode)info.GetValue("displayMode", typeof(BarCodeDisplayMode));
      // The Type setter is used rather than the field so the settings and fixed length are brought
      // into line with the type after loading.
      Type = (BarCodeType)info.GetValue("type", typeof(BarCodeType));
    }

    public bool Serialize(XmlTextWriter w)
    {
      if (msdcType != null)
      {
        if (msdcType != null)
        {
          Serializer.SerializeObject(msdcType, "BarCode", w);
        }
      }
      // Only non-default values are written: AutoStretch only when false, and DisplayMode only
      // when it is not Image. Deserialize relies on this and sets the opposite value when it
      // merely sees the element.
      if (!mbAutoStretch)
      {
        Serializer.SerializeObject(mbAutoStretch, "AutoStretch", w);
      }
      if (displayMode != BarCodeDisplayMode.Image)
      {
        Serializer.SerializeEnum(displayMode, "DisplayMode", w);
      }
      Serializer.SerializeObject(mobjBarCodeType, "Type", w);
      return true;
    }

    public bool Deserialize(XmlNodeReader r)
    {
      bool c = true;
      // After the nested deserializer for BarCode has consumed its subtree, the reader already
      // sits on the next node, so c = false skips one Read to avoid losing that node.
      while (!c || r.Read())
      {
        c = true;
        if (r.NodeType == XmlNodeType.Element)
        {
          if (r.Name.Equals("BarCode"))
          {
            Type t = typeof (BarCodeSettings);
            msdcType = (BarCodeSettings)Serializer.CreateObjectInstanceAndDeserialize(r, t, typeof (ISerializeSupport));
            c = false;
          }
          if (r.Name.Equals("AutoStretch"))
          {
            mbAutoStretch = false;
          }
          if (r.Name.Equals("DisplayMode"))
          {
            displayMode = BarCodeDisplayMode.Text;
          }
          if (r.Name.Equals("Type"))
          {
            Type t = typeof(BarCodeType);
            Type[] implementedInterfaceTypes = { typeof(ISerializable) };
            Type = (BarCodeType)Serializer.CreateObjectInstanceAndDeserialize(r, t);
          }
        }
      }
      return true;
    }

    /// <overload>
    /// Gets a value indicating whether the cell type overlaps with an adjacent cell's display area.
    /// </overload>
    /// <summary>
    /// Gets a value indicating whether the cell type overlaps with an adjacent cell's display area.
    /// </summary>
    /// <returns>False.</returns>
    public override bool CanOverflow()
    {
      return false;
    }
    /// <summary>
    /// Gets a value indicating whether the next cell type overlaps with this cell type's display area. 
    /// </summary>
    /// <returns>False.</returns>
    public override bool CanBeOverflown()
    {
      return false;
    }

    /// <summary>
    /// Gets the preferred width and height of a cell.
    /// </summary>
    /// <param name="editor">The control to use as an editor.</param>
    /// <returns>The preferred width and height of a cell.</returns>
    public override Size GetPreferredSize(Control editor)
    {
      return (new Size(0, 0));
    }

    /// <summary>
    /// Gets the cursor displayed when the cell type is rendered.
    /// </summary>
    /// <param name="o">Ignored.</param>
    /// <returns>The cursor displayed when the cell type is rendered.</returns>
    public override Cursor GetReservedCursor(object o)
    {
      return Cursors.Arrow;
    }


    /// <overload>
    /// Determines if a value is reserved.
    /// </overload>
    /// <summary>
    /// Determines whether the specified Point is at the active location on the cell.
    /// </summary>
    /// <param name="g">The Graphics object for the cell.</param>
    /// <param name="x">The x-coordinate of the mouse's position within the cell.</param>
    /// <param name="y">The y-coordinate of the mouse's position within the cell.</param>
    /// <param name="rc">The cell's display area.</param>
    /// <param name="appearance">The cell's appearance.</param>
    /// <param name="value">The cell's value object.</param>
    /// <param name="zoomFactor">The zoom factor that affects the width, height, and font point size.</param>
    /// <returns>null as nothing is active in the cell.</returns>
    public override object IsReservedLocation(Graphics g, int x, int y, Rectangle rc, Appearance appearance, object value, float zoomFactor)
    {
      return null;
    }


    /// <summary>
    /// Cancels the editing in the contents of a cell by hiding the control containing the cell value.
    /// </summary>
    public override void CancelEditing()
    {
      FireEditingCanceled();
      if (editorControl != null)
        editorControl.Visible = false;
    }

    /// <summary>
    /// Tells the cell to stop editing.
    /// </summary>
    /// <remarks>Hides the control containing the cell's value.</remarks>
    /// <returns>True, as the editing can be stopped.</returns>
    public override bool StopEditing()
    {
      FireEditingStopped();
      if (editorControl != null)
        editorControl.Visible = false;
      return true;
    }

    /// <summary>
    /// Determines whether the specified KeyEventArgs is an acceptable key for editing the cell.
    /// </summary>
    /// <param name="e">The KeyEventArgs to evaluate.</param>
    /// <returns>False, as KeyEventArgs are not considered acceptable.</returns>
    public override bool IsReservedKey(KeyEventArgs e)
    {
      return false;
    }


    /// <summary>
    /// Takes any action appropriate when a sub editor is opened (e.g. launching a modal dialog).
    /// </summary>
    public override void ShowSubEditor()
    {
    }

    /// <summary>
    /// Determines whether a value is valid for editing the cell.
    /// </summary>
    /// <param name="value">The value to evaluate.</param>
    /// <returns>True, if the value is valid; false, if it is not.</returns>
    public override bool IsValid(object value)
    {
      if (value == null)
        return true;

      // The current value is saved because validation renders a trial image with the candidate
      // value on the shared settings. The finally block always puts the saved value back.
      string strValueOrg = msdcType.Value;
      byte[] byteValueOrg = msdcType.ValueBinary;
      // If the settings have never been rendered, one render is forced with a placeholder value so
      // the renderer exists. Failures there are ignored, and only the trial render below decides
      // validity.
      if (!msdcType.IsRendered)
      {
        try
        {
          if (msdcType.Value == null && msdcType.ValueBinary == null)
          {
            msdcType.Value = "123";
          }
          msdcType.GetRenderer();
        }
        catch
        {
        }
      }
      if (value is byte[])
        msdcType.ValueBinary = (byte[])value;
      else
        msdcType.Value = value.ToString();
      RefreshBarCode();
      try
      {
        if (editorControl != null)
          msdcType.MessageFont = editorControl.Font;
        // Any exception while building the image counts as invalid input. The image is disposed
        // because only success matters here.
        Image img = msdcType.CreateImage();
        if (img != null)
          img.Dispose();
        return true;
      }
      catch
      {
        return false;
      }
      finally
      {
        msdcType.Value = strValueOrg;
        msdcType.ValueBinary = byteValueOrg;
        RefreshBarCode();
      }
    }


    /// <overload>
    /// Starts editing a cell.
    /// </overload>
    /// <summary>
    /// Starts the editing on a cell.
    /// </summary>
    /// <param name="e">The event arguments used to start the editing process.</param>
    /// <param name="selectAll">The value that determines whether the active cell's contents are selected automatically when the cell receives focus.</param>
    /// <param name="autoClipboard">The value that determines whether the selected cells' contents are placed on the Clipboard automatically when the cell receives focus.</param>
    public override void StartEditing(EventArgs e, bool selectAll, bool autoClipboard)
    {
      if (editorControl == null)
        return;

      editorControl.ReadOnly = autoClipboard;
      editorControl.UseContextMenu = autoClipboard;

      if (selectAll)
      {
        editorControl.EditBox.SelectAll();
      }
      else
      {
        int length = editorControl.EditBox.Text.Length;
        editorControl.EditBox.Select(length, 0);
      }
    }

    /// <summary>
    /// Gets the control used to edit a cell that uses this cell type.
    /// </summary>
    /// <param name="appearance">The cell appearance information (used by the edit control).</param>
    /// <param name="zoomFactor">The zoom factor (used with the width, height and font point size).</param>
    /// <returns>The control used to edit a cell that uses this cell type.</returns>
    public override Control GetEditorControl(Appearance appearance, float zoomFactor)
    {
      // The editor gets its own copy, so changes made while editing do not touch this cell type's
      // settings.
      var clone = (BarCodeSettings)msdcType.CloneSettings();
      editorControl = new BarCodeSettings.BarCodeValueEditor(clone, appearance, zoomFactor);
      return editorControl;
    }
    /// <summary>
    /// Gets a control, set to the correct state, for editing a cell.
    /// </summary>
    /// <param name="parent">The parent control to place the editor into.</param>
    /// <param name="appearance">The cell appearance information (used by the edit control).</param>
    /// <param name="zoomFactor">The zoom factor (used with the width, height and font point size).</param>
    /// <returns>A control.</returns>
    public virtual Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor)
    {
      return GetReusableEditorControl(this, parent, appearance, zoomFactor);
    }

    /// <summary>
    /// Initializes the state of a recycled control with the proper state and values for this cell type.
    /// </summary>
    /// <param name="control">The recyclable control.</param>
    /// <param name="appearance">The cell appearance information (used by the edit control).</param>
    /// <param name="zoomFactor">The zoom factor (used with the width, height and font point size).</param>
    public virtual void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
    {
      if (control is BarCodeSettings.BarCodeValueEditor)
      {
        var clone = (BarCodeSettings)msdcType.CloneSettings();
        ((BarCodeSettings.BarCodeValueEditor)control).ApplySettings(clone, appearance, zoomFactor);
      }
      // This is a direct cast. A control of another type passes the check above but throws here.
      editorControl = (BarCodeSettings.BarCodeValueEditor)control;
    }

    /// <summary>
    /// Gets the cell's edited value as it should be stored in the data model.
    /// </summary>
    /// <returns>The edited value, or null if empty. (A string.)</returns>
    public override object GetEditorValue()
    {
      if ((editorControl != null) && (!editorControl.IsDisposed) && (editorControl.Text.Length > 0))
        return AcceptsCheckDigit ? msdcType.StripCheckDigit(editorControl.Text) : editorControl.Text;
      return null;
    }
    /// <summary>
    /// Sets the value of the editor, appending a check digit when check digits are accepted.
    /// </summary>
    /// <param name="value">The value of the editor.</param>
    public override void SetEditorValue(object value)
    {
      if (value == null) return;
      // When the stored text has no check digit (stripping leaves its length unchanged), one is
      // computed and appended for display. The space is padding that StripCheckDigitWithChar
      // removes as the digit slot.
      if (msdcType.AcceptsCheckDigit)
      {
        string strValue = value.ToString();
        string tmp = msdcType.StripCheckDigit(strValue);
        if (tmp.Length == strValue.Length)
        {
          char checkDigit;
          msdcType.StripCheckDigitWithChar(strValue + " ", out checkDigit);
          value = strValue + checkDigit;
        }
      }
      if (editorControl != null)
        editorControl.Text = value == null ? "" : value.ToString();
    }

    private void PrepareBarCode(Rectangle rect, Appearance appearance, object value, float zoomFactor)
    {
      int height = (int)(rect.Height / zoomFactor);
      int width = (int)(rect.Width / zoomFactor);
      if (value is byte[])
      {
        byte[] bytes = value as byte[];
        // Reference comparison: the same byte array as the current one skips the clone, while any
        // other array instance, even with equal contents, is applied.
        if (bytes != msdcType.ValueBinary)
        {
          // Settings are cloned before each value change, so the renderer state built from an
          // earlier value is not reused.
          msdcType = (BarCodeSettings)msdcType.CloneSettings();
          msdcType.Value = null;
          msdcType.ValueBinary = bytes;
        }
      }
      else if (value != null)
      {
        string text = Format(value);
        msdcType = (BarCodeSettings)msdcType.CloneSettings();
        msdcType.Value = text;
        msdcType.ValueBinary = null;
      }
      else
      {
        msdcType = (BarCodeSettings)msdcType.CloneSettings();
        if (msdcType.Value != null || msdcType.ValueBinary != null)
        {
          msdcType.Value = null;
          msdcType.ValueBinary = null;
        }
      }
      if (mbAutoStretch)
      {
        // The cell's pixel size is turned into thousandths of a millimetre at 96 DPI (25.4 mm per
        // inch times 1000). For example, 96 px gives 25400, which is then converted to the
        // settings' unit and resolution.
        string barWidth = BarCodeHelper.ConvertUnit(width * 25400 / 96, msdcType.Unit, ((Point)msdcType.Resolution).X);
        string barHeight = BarCodeHelper.ConvertUnit(height * 25400 / 96, msdcType.Unit, ((Point)msdcType.Resolution).Y);
        // At 90 or 270 degrees the bar's own width runs along the cell's height, so width and
        // height are swapped before BarSize is built.
        if (msdcType.Rotation == FarPoint.Win.Spread.CellType.BarCode.Rotation.Rotation0 ||
            msdcType.Rotation == FarPoint.Win.Spread.CellType.BarCode.Rotation.Rotation180)
        {
          msdcType.BarSize = new BarSize(barWidth, barHeight);
        }
        else
        {
          msdcType.BarSize = new BarSize(barHeight, barWidth);
        }
      }
      else
      {
        msdcType.BarSize.Width = BarCodeHelper.ConvertToNewUnit(msdcType.BarSize.Width, msdcType.Unit, ((Point)msdcType.Resolution).X);
        msdcType.BarSize.Height = BarCodeHelper.ConvertToNewUnit(msdcType.BarSize.Height, msdcType.Unit, ((Point)msdcType.Resolution).Y);
      }
      msdcType.MinimumHeight = BarCodeHelper.ConvertToNewUnit(msdcType.MinimumHeight, msdcType.Unit, ((Point)msdcType.Resolution).Y);
      msdcType.ModuleSize.Narrow = BarCodeHelper.ConvertToNewUnit(msdcType.ModuleSize.Narrow, msdcType.Unit, ((Point)msdcType.Resolution).X);
      msdcType.ModuleSize.Broad = BarCodeHelper.ConvertToNewUnit(msdcType.ModuleSize.Broad, msdcType.Unit, ((Point)msdcType.Resolution).X);
      msdcType.Quiet.Left = BarCodeHelper.ConvertToNewUnit(msdcType.Quiet.Left, msdcType.Unit, ((Point)msdcType.Resolution).X);
      msdcType.Quiet.Right = BarCodeHelper.ConvertToNewUnit(msdcType.Quiet.Right, msdcType.Unit, ((Point)msdcType.Resolution).X);
      // The first fixed-size paint records the user's BarSize. Once AutoStretch is turned off
      // after stretching, the next paint restores that saved size and clears the flag, so the
      // restore happens only once.
      if (!mbAutoStretch && !mbRestorePreviousBarSize)
      {
        moldBarSize = msdcType.BarSize;
      }
      if (!mbAutoStretch && mbRestorePreviousBarSize && moldBarSize != null)
      {
        msdcType.BarSize = moldBarSize;
        mbRestorePreviousBarSize = false;
      }
      // Setting null first makes the following assignment a change even when it is the same Font
      // instance as before.
      msdcType.MessageFont = null;
      msdcType.MessageFont = appearance.Font;
    }

    /// <summary>
    /// Draws the cell.
    /// </summary>
    /// <param name="g">The Graphics object needed to paint the cell.</param>
    /// <param name="r">The display area.</param>
    /// <param name="appearance">The cell's appearance.</param>
    /// <param name="value">The cell's value object.</param>
    /// <param name="isSelected">The value that determines if the cell is selected.</param>
    /// <param name="isLocked">The value that determines if the is cell locked.</param>
    /// <param name="zoomFactor">The zoom factor that affects the width, height, and font point size.</param>
    public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
    {
      GraphicsState state = g.Save();
      g.IntersectClip(r);
      // use Appearance's Color setttings to paint the Background
      Color selColor = appearance.BackColor;
      Color foreColor = appearance.ForeColor;

      if (isLocked)
      {
        if (!appearance.LockBackColor.IsEmpty)
          selColor = appearance.LockBackColor;
        if (!appearance.LockForeColor.IsEmpty)
          foreColor = appearance.LockForeColor;
      }

      if (isSelected)
      {
        if (!appearance.SelectionBackColor.IsEmpty)
          selColor = appearance.SelectionBackColor;

        if (!appearance.SelectionForeColor.IsEmpty)
          foreColor = appearance.SelectionForeColor;
      }
      bool usedForeColor = false;
      usedForeColor = ConditionalFormattingUtils.IsUsedForeColorFromConditionalFormatting(appearance, ExtraRendererSettings, value, ref foreColor);
      foreColor = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(foreColor) : foreColor;

      if (DisplayMode == BarCodeDisplayMode.Image)
      {
        // Right-to-left cells mark the settings for refresh.
        msdcType.NeedsRefresh = appearance.RightToLeft;
        using (Brush b = new SolidBrush(selColor))
        {
          g.FillRectangle(b, RectangleClamp.ClampRectangle(r));
        }
        // Padding can leave no room. The state is restored before the early return, so the clip
        // change does not leak to the caller.
        r = BaseCellType.GetInnerRectangle(appearance.CellPadding, r, zoomFactor);
        if (r == Rectangle.Empty)
        {
          g.Restore(state);
          return;
        }
        // The clip is saved before narrowing it to the padded area, and it is put back after
        // drawing. g.Restore at the end then undoes the outer IntersectClip.
        Region clip = g.Clip;
        g.IntersectClip(r);

        PrepareBarCode(r, appearance, value, zoomFactor);
        this.msdcType.BackColor = selColor;
        this.msdcType.ForeColor = foreColor;
        Image tBarCode = null;
        Font fontBack = this.msdcType.MessageFont;
        Font fontTarget = this.msdcType.MessageFont;
        //scale barcode font size if ZoomFactor is not 1
        if (zoomFactor != 1.0f)
        {
            float scaledFontSize = fontBack.Size * appearance.ScaleDimensionX;
            fontBack = new Font(fontBack.FontFamily, scaledFontSize, fontBack.Style);
            this.msdcType.MessageFont = fontBack;
        }
        try
        {
          // Render failures are swallowed: the cell keeps its background and no barcode is drawn.
          var barCodeCell = msdcType.GetRenderer();
          tBarCode = barCodeCell.RenderMetafile(true);
        }
        catch
        {
          tBarCode = null;
        }
        finally
        {
            if (zoomFactor != 1.0f)
            {
                fontBack.Dispose();
                fontBack = null;
                this.msdcType.MessageFont = fontTarget;
            }
        }

        if (tBarCode != null)
        {
          if (mbAutoStretch)
            g.DrawImage(tBarCode, r);
          else
          {
            // Without AutoStretch the metafile keeps its natural size and is only multiplied by
            // the zoom. It can be larger than r, which the clip then cuts off.
            Rectangle destRect = new Rectangle(r.X, r.Y, tBarCode.Width, tBarCode.Height);
            destRect.Width = (int)(destRect.Width * zoomFactor);
            destRect.Height = (int)(destRect.Height * zoomFactor);
            g.DrawImage(tBarCode, destRect);
          }
          tBarCode.Dispose();
        }
        g.Clip = clip;
      }
      else
      {
        using (Brush b = new SolidBrush(selColor))
        {
          g.FillRectangle(b, RectangleClamp.ClampRectangle(r));
        }
        r = GetInnerRectangle(appearance.CellPadding, r, zoomFactor);
        if (r == Rectangle.Empty)
        {
          g.Restore(state);
          return;
        }

        Font font = appearance.Font;

        // The scaled font is created here and disposed after drawing. appearance.Font itself is
        // never disposed.
        if (zoomFactor != 1.0f)
        {
          float scaledFontSize = font.Size * zoomFactor;
          font = new Font(font.FontFamily, scaledFontSize, font.Style);
        }
        var text = value == null ? "" : value.ToString();
        HorizontalAlignment horizontalAlignment;
        switch (appearance.HorizontalAlignment)
        {
          case CellHorizontalAlignment.Left:
            horizontalAlignment = HorizontalAlignment.Left;
            break;
          case CellHorizontalAlignment.Center:
            horizontalAlignment = HorizontalAlignment.Center;
            break;
          case CellHorizontalAlignment.Right:
            horizontalAlignment = HorizontalAlignment.Right;
            break;
          case CellHorizontalAlignment.Justify:
            horizontalAlignment = HorizontalAlignment.Justify;
            break;
          case CellHorizontalAlignment.Distributed:
            horizontalAlignment = HorizontalAlignment.Distributed;
            break;
          default:
            horizontalAlignment = HorizontalAlignment.Left;
            break;
        }
        VerticalAlignment verticalAlignment;
        switch (appearance.VerticalAlignment)
        {
          case CellVerticalAlignment.Top:
            verticalAlignment = VerticalAlignment.Top;
            break;
          case CellVerticalAlignment.Center:
            verticalAlignment = VerticalAlignment.Center;
            break;
          case CellVerticalAlignment.Bottom:
            verticalAlignment = VerticalAlignment.Bottom;
            break;
          case CellVerticalAlignment.Justify:
            verticalAlignment = VerticalAlignment.Justify;
            break;
          case CellVerticalAlignment.Distributed:
            verticalAlignment = VerticalAlignment.Distributed;
            break;
          default:
            verticalAlignment = VerticalAlignment.Top;
            break;
        }
        ElementWindowless.DrawRotatedText(g, text, font, foreColor, (RectangleF)r, horizontalAlignment, verticalAlignment,  TextOrientation.TextHorizontal, false, false, System.Drawing.Text.HotkeyPrefix.None, StringTrimming.None, r.Height, true, 0, appearance.TextIndent, appearance.RightToLeft);
        if (zoomFactor != 1.0f)
        {
          font.Dispose();
        }
      }
      g.Restore(state);
    }

    /// <summary>
    /// Gets width and the height needed for the maximum display of the cell.
    /// </summary>
    /// <param name="g">The Graphics object used to paint the cell.</param>
    /// <param name="size">The display area.</param>
    /// <param name="appearance">The cell's appearance.</param>
    /// <param name="value">The cell's value object.</param>
    /// <param name="zoomFactor">The zoom factor that affects the width, height, and font point size.</param>
    /// <returns>The width and the height needed for the maximum display of the cell.</returns>
    public override Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
    {
      // An empty rectangle is passed only to load the value and font into the settings, since the
      // measured size comes from the rendered metafile below.
      PrepareBarCode(new Rectangle(Point.Empty, Size.Empty), appearance, value, zoomFactor);
      // A missing or unrenderable value reports a zero size, which skips rotation, indent and
      // padding.
      if (msdcType == null || msdcType.Value == null || !IsValid(msdcType.Value)) 
      {
        size = new Size(0, 0);
        return size;
      }
      if (this.DisplayMode == BarCodeDisplayMode.Image)
      {
        var font = this.msdcType.MessageFont;
        var fontBak = this.msdcType.MessageFont;
        if (zoomFactor != 1.0f)
        {
            float scaledFontSize = font.Size * appearance.ScaleDimensionX;
            font = new Font(font.FontFamily, scaledFontSize, font.Style);
            this.msdcType.MessageFont = font;
        }
        using (var barCodeCell = msdcType.GetRenderer())
        {
          using (var tBarCode = barCodeCell.RenderMetafile(true))
          {
            size = tBarCode.Size;
          }
        }
        if (zoomFactor != 1.0f)
        {
            this.msdcType.MessageFont = fontBak;
        }
      }
      else
      {
        var font = appearance.Font;
        bool fontNeedsDispose = false;
        // With no font, an 8.5-point generic sans-serif font is used, scaled by zoom. It is
        // disposed below only when it was created here.
        float scaledFontSize = (font == null ? 8.5f : appearance.Font.Size) * zoomFactor;
        if (font == null)
        {
          font = new Font(FontFamily.GenericSansSerif, scaledFontSize);
          fontNeedsDispose = true;
        }
        else if (zoomFactor != 1.0f)
        {
          font = new Font(font.FontFamily, scaledFontSize, font.Style);
          fontNeedsDispose = true;
        }
        size = g.MeasureString(msdcType.Value, font).ToSize();        
        if (fontNeedsDispose)
          font.Dispose();
      }
      // For a quarter-turn rotation the measured width and height are swapped, matching the swap
      // in PrepareBarCode.
      if (msdcType.Rotation == FarPoint.Win.Spread.CellType.BarCode.Rotation.Rotation90 ||
          msdcType.Rotation == FarPoint.Win.Spread.CellType.BarCode.Rotation.Rotation270)
      {
        size = new Size(size.Height, size.Width);
      }
      if (appearance != null && appearance.TextIndent > 0)
      {
        size.Width += appearance.TextIndent;
      }
      if (appearance != null)
      {
          size = BaseCellType.GetSizeWithPadding(size, appearance.CellPadding, zoomFactor);
      }
      return size;
    }
    /// <summary>
    /// Formats a value (cell text) based on the cell type settings.
    /// </summary>
    /// <param name="obj">The value object to be rendered.</param>
    /// <returns>The formatted value.</returns>
    public override String Format(object obj)
    {
      if (obj != null)
      {
        return obj.ToString();
      }
      return string.Empty;
    }

    /// <summary>
    /// Parses (converts) text on which the cell type is being used into the correct data type.
    /// </summary>
    /// <param name="s">The string containing the data to parse.</param>
    /// <returns>The parsed data.</returns>
    public override object Parse(string s)
    {
      return s;
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue("barcode", this.msdcType);
      info.AddValue("autoStretch", this.mbAutoStretch);
      info.AddValue("displayMode", this.displayMode);
      info.AddValue("type", this.mobjBarCodeType);
    }

    /// <summary>
    /// Creates a new cell type object with settings identical to this object.
    /// </summary>
    /// <returns>
    /// A new <see cref="BarCodeCellType" /> instance with settings identical to this object instance.
    /// </returns>
    public override object Clone()
    {
      BarCodeCellType bct = (BarCodeCellType)base.Clone();
      // The base clone may return the same instance, and then the shared settings are kept.
      // Otherwise the settings are deep-copied so the clones do not share state.
      if (bct == this)
        return this;

      bct.msdcType = (BarCodeSettings)msdcType.CloneSettings();
      return bct;
    }
    /// <summary>
    /// Creates a <b>Metafile</b> that represents the specified object using this cell type and appearance information.
    /// When a type is reported invalid, Create_Metafile returns an empty image.
    /// </summary>
    /// <param name="value">The object used for creating the <b>Metafile</b>. (A string.)</param>
    /// <returns>A <b>Metafile</b> of the image.</returns>
    public Image CreateMetafile(object value)
    {
      ApplyValue(value);
      return msdcType.CreateImage();
    }

    /// <summary>
    /// Creates a <b>Metafile</b> that represents the specified object using this cell type and appearance information.
    /// When a type is reported invalid, Create_Metafile returns an empty image.
    /// </summary>
    /// <param name="dpi">The number of dots per inch. (An integer.)</param>
    /// <param name="value">The object used for creating the <b>Metafile</b>. (A string.)</param>
    /// <returns>A <b>Metafile</b> of the image.</returns>
    public Image CreateMetafile(int dpi, object value)
    {
      this.ApplyValue(value);
      return msdcType.CreateSquareImage(dpi);
    }

    /// <summary>
    /// Creates a <b>Metafile</b> that represents the specified object using this cell type and appearance information.
    /// When a type is reported invalid, Create_Metafile returns an empty image.
    /// </summary>
    /// <param name="dpiX">The number of horizontal dots per inch. (An integer.)</param>
    /// <param name="dpiY">The number of vertical dots per inch. (An integer.)</param>
    /// <param name="value">The object used for creating the <b>Metafile</b>. (A string.)</param>
    /// <returns>A <b>Metafile</b> of the image.</returns>
    public Image CreateMetafile(int dpiX, int dpiY, object value)
    {
      this.ApplyValue(value);
      return msdcType.CreateSizedImage(dpiX, dpiY);
    }

    /// <summary>
    /// Returns a bitmap that contains the specified object using this cell type and appearance information.
    /// When a type is reported invalid, Create_Bitmap returns an empty image.
    /// </summary>
    /// <param name="value">
    /// The object to render in the bitmap. (A string.)
    /// </param>
    /// <returns>A bitmap of the image.</returns>
    public Image CreateBitmap(object value)
    {
      ApplyValue(value);
      return msdcType.CreateResolutionImage();
    }

    /// <summary>
    /// Returns a bitmap that contains the specified object using this cell type and appearance information.
    /// When a type is reported invalid, Create_Bitmap returns an empty image.
    /// </summary>
    /// <param name="dpi">The number of dots per inch. (An integer.)</param>
    /// <param name="value">
    /// The object to render in the bitmap. (A string.)
    /// </param>
    /// <returns>A bitmap of the image.</returns>
    public Image CreateBitmap(int dpi, object value)
    {
      ApplyValue(value);
      return msdcType.CreateSquareBitmap(dpi);
    }

    /// <summary>
    /// Returns a bitmap that contains the specified object using this cell type and appearance information.
    /// When a type is reported invalid, Create_Bitmap returns an empty image.
    /// </summary>
    /// <param name="dpiX">The number of horizontal dots per inch. (An integer.)</param>
    /// <param name="dpiY">The number of vertical dots per inch. (An integer.)</param>
    /// <param name="value">
    /// The object to render in the bitmap. (A string.)
    /// </param>
    /// <returns>A bitmap of the image.</returns>
    public Image CreateBitmap(int dpiX, int dpiY, object value)
    {
      ApplyValue(value);
      return msdcType.CreateExactImage(dpiX, dpiY);
    }

    internal void ApplyValue(object value)
    {
      if (value != null)
      {
        // Only an exact byte[] is stored as binary, and the existing text value is left as it is.
        // Everything else goes through Format as text.
        if (value.GetType() == typeof(byte[]))
        {
          msdcType.ValueBinary = (byte[])value;
        }
        else
        {
          msdcType.Value = Format(value);
        }
      }
      else
      {
        msdcType.Value = null;
        msdcType.ValueBinary = null;
      }
      // The settings object is replaced by a fresh clone after a value change. Any reference held
      // to the old BarCode object stops tracking this cell type.
      RefreshBarCode();
    }

    private void RefreshBarCode()
    {
      msdcType = (BarCodeSettings)msdcType.CloneSettings();
    }

    bool GrapeCity.Spreadsheet.ICellRenderer.Draw(GrapeCity.Spreadsheet.Printing.PrintingContext context, ref GrapeCity.Spreadsheet.CfExecutedResult extraRendererSettings, object value, GrapeCity.Drawing.Rectangle cellRect)
    {
      if (this.DisplayMode == BarCodeDisplayMode.Image)
      {
        var resolution = context.Page.Paragraph.Document.Resolution;
        // The dpi is rounded and floored at 96, and cellRect is rescaled by dpi/resolution. At a
        // resolution of 72, the scale is 96/72, so a 72-unit wide cell becomes 96 pixels.
        int dpi = (int)Math.Round(resolution, MidpointRounding.AwayFromZero);
        dpi = Math.Max(DefaultDpi, dpi);
        double scale = dpi / resolution;
        int cellW = (int)Math.Round(cellRect.Width * scale, MidpointRounding.AwayFromZero);
        int cellH = (int)Math.Round(cellRect.Height * scale, MidpointRounding.AwayFromZero);
        // Increase bar code resolution if too small.
        cellW = Math.Max(cellW, 1);
        cellH = Math.Max(cellH, 1);
        double zoomFactor = Math.Max((double)MinBarWidthInPx / cellW, (double)MinBarHeightInPx / cellH);
        // The bitmap is only enlarged here, never shrunk. For example, a 60x20 cell gives max(4,
        // 4) = 4, so a 240x80 bitmap is drawn.
        if (zoomFactor > 1)
        {
          cellW = (int)Math.Round(cellW * zoomFactor, MidpointRounding.AwayFromZero);
          cellH = (int)Math.Round(cellH * zoomFactor, MidpointRounding.AwayFromZero);
        }
        var bmp = new Bitmap(cellW, cellH);
        bmp.SetResolution(dpi, dpi);
        PaintCellToBitmap(context, ref extraRendererSettings, value, cellRect, bmp);
        return true;
      }
      return false;
    }

    #region IFormatter
    string GrapeCity.Spreadsheet.IFormatter.FormatCode => "";

    int GrapeCity.Spreadsheet.IFormatter.SectionCount => 0;

    CultureInfo GrapeCity.Spreadsheet.IFormatter.Culture => null;

    bool GrapeCity.Spreadsheet.IFormatter.IsGeneral()
    {
      return false;
    }
    bool GrapeCity.Spreadsheet.IFormatter.ContainsDateFormat()
    {
      return false;
    }
    bool GrapeCity.Spreadsheet.IFormatter.ContainsTimeFormat()
    {
      return false;
    }
    bool GrapeCity.Spreadsheet.IFormatter.ContainsDateTimeFormat()
    {
      return false;
    }
    bool GrapeCity.Spreadsheet.IFormatter.ContainsFraction()
    {
      return false;
    }

    bool GrapeCity.Spreadsheet.IFormatter.ContainsCurrencyFormat(int section)
    {
      return false;
    }
    bool GrapeCity.Spreadsheet.IFormatter.ContainsPercentage(int section)
    {
      return false;
    }
    bool GrapeCity.Spreadsheet.IFormatter.ContainsScientificFormat(int section)
    {
      return false;
    }
    bool GrapeCity.Spreadsheet.IFormatter.ContainsGroupSeparator(int section)
    {
      return false;
    }

    bool GrapeCity.Spreadsheet.IFormatter.ContainsNumberFormat(int section)
    {
      return false;
    }

    bool GrapeCity.Spreadsheet.IFormatter.IsDateGeneral()
    {
      return false;
    }
    GrapeCity.Spreadsheet.FormatResult GrapeCity.Spreadsheet.IFormatter.Format(DateTime value, GrapeCity.Spreadsheet.FormatOptions options)
    {
      return GrapeCity.Spreadsheet.FormatResult.Create(Format(value));
    }
    GrapeCity.Spreadsheet.FormatResult GrapeCity.Spreadsheet.IFormatter.Format(TimeSpan value, GrapeCity.Spreadsheet.FormatOptions options)
    {
      return GrapeCity.Spreadsheet.FormatResult.Create(Format(value));
    }
    GrapeCity.Spreadsheet.FormatResult GrapeCity.Spreadsheet.IFormatter.Format(double value, GrapeCity.Spreadsheet.FormatOptions options)
    {
      return GrapeCity.Spreadsheet.FormatResult.Create(Format(value));
    }
    GrapeCity.Spreadsheet.FormatResult GrapeCity.Spreadsheet.IFormatter.Format(string value, GrapeCity.Spreadsheet.FormatOptions options)
    {
      return GrapeCity.Spreadsheet.FormatResult.Create(Format(value));
    }
    GrapeCity.Spreadsheet.FormatResult GrapeCity.Spreadsheet.IFormatter.Format(bool value, GrapeCity.Spreadsheet.FormatOptions options)
    {
      return GrapeCity.Spreadsheet.FormatResult.Create(Format(value));
    }
    GrapeCity.Spreadsheet.FormatResult GrapeCity.Spreadsheet.IFormatter.Format(object value, GrapeCity.Spreadsheet.FormatOptions options)
    {
      return GrapeCity.Spreadsheet.FormatResult.Create(Format(value));
    }
    int GrapeCity.Spreadsheet.IFormatter.GetDecimalPartLength(int section)
    {
      return 0;
    }

    bool GrapeCity.Spreadsheet.IFormatter.IsExportCustomizable()
    {
      return false;
    }

    bool GrapeCity.Spreadsheet.IFormatter.IsFormattedAsNumeric(double value)
    {
      return false;
    }
    bool GrapeCity.Spreadsheet.IFormatter.IsFormattedAsText(double value)
    {
      return true;
    }

    bool GrapeCity.Spreadsheet.IFormatter.IsFormattedAsText(object value)
    {
      return true;
    }

    bool GrapeCity.Spreadsheet.IFormatter.IsFormattedColorForNegativeValues()
    {
      return false;
    }
    bool GrapeCity.Spreadsheet.IFormatter.IsFormattedWithDBNum()
    {
      return false;
    }

    bool GrapeCity.Spreadsheet.IFormatter.IsFormattedWithParenthesesForPositiveValues()
    {
      return false;
    }

    object GrapeCity.Spreadsheet.IFormatter.ParseText(string value)
    {
      return Parse(value);
    }

    bool GrapeCity.Spreadsheet.IFormatter.Parse(string value, GrapeCity.Spreadsheet.NumberFormatConvertMode convertMode)
    {
      return false;
    }

    #endregion

    /// <summary>
    /// Gets or sets a value that determines whether the check digit is accepted.
    /// </summary>
    /// <value>true if a check digit(s) is accepted; otherwise, false. </value>
    [DefaultValue(true), FpDescription("BarCodeCellType.AcceptsCheckDigit")]
    public bool AcceptsCheckDigit { get { return msdcType.AcceptsCheckDigit; } set { msdcType.AcceptsCheckDigit = value; RefreshBarCode(); } }
    /// <summary>
    /// Obtains or sets a barcode type.
    /// </summary>
    /// <value>A barcode type. The default is UPC.</value>
    /// <exception cref="ArgumentNullException">A BarCodeType is null.</exception>
    /// <exception cref="BarCodeTypeUnsupportedException">An unsupported BarCodeType is set.</exception>
    /// <exception cref="System.IO.InvalidDataException">A barcode type and length are inconsistent.</exception>
    [FpDescription("BarCodeCellType.BarType"), DefaultValue(typeof(BarCodeType), "UPC")]
    [Editor(typeof(BarCodeSettings.BarCodeDropDownEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [TypeConverter(typeof(BarCodeSettings.BarCodeTypeConverter))]
    public BarCodeType Type
    {
      get { return mobjBarCodeType; }
      set
      {
        mobjBarCodeType = value;
        msdcType.SetFromBarCodeType(value);
        // Only Code39, ITF and PostNet keep a fixed length. PostNet is forced to 12 unless it is
        // already 5, 10 or 12, and every other type gets -1.
        switch (msdcType.Type)
        {
          case FarPoint.Win.Spread.CellType.BarCode.BarType.Code39:
          case FarPoint.Win.Spread.CellType.BarCode.BarType.ITF:
            break;
          case FarPoint.Win.Spread.CellType.BarCode.BarType.PostNet:
            if (msdcType.FixedLength != 5 && msdcType.FixedLength != 10 && msdcType.FixedLength != 12)
            {
              msdcType.FixedLength = 12;
            }
            break;
          default:
            msdcType.FixedLength = -1;
            break;
        }
        RefreshBarCode();
      }
    }

    /// <summary>
    /// Obtains or sets a value indicating the length of the barcode.
    /// </summary>
    /// <value>The length of the barcode. The default value is -1.</value>
    /// <exception cref="System.IO.InvalidDataException">A barcode type and length are inconsistent.</exception>
    [FpDescription("BarCodeCellType.FixedLength"), DefaultValue(-1)]
    public int FixedLength
    {
      get { return msdcType.FixedLength; }
      set
      {
        // Before the first render any length is stored as given. After it, PostNet rejects
        // anything but 5, 10 or 12, and other types silently store -1 and return without a
        // refresh.
        if (msdcType.IsRendered)
        {
          switch (msdcType.Type)
          {
            case FarPoint.Win.Spread.CellType.BarCode.BarType.Code39:
            case FarPoint.Win.Spread.CellType.BarCode.BarType.ITF:
              msdcType.FixedLength = value;
              break;
            case FarPoint.Win.Spread.CellType.BarCode.BarType.PostNet:
              switch (value)
              {
                case 5:
                case 10:
                case 12:
                  msdcType.FixedLength = value;
                  break;
                default:
                  throw new InvalidDataException(SpreadResources.ResourceStrings2.GetString("BarCodeCellType.FixedLength.ExMsg"));
              }
              break;
            default:
              msdcType.FixedLength = -1;
              return;
          }
        }
        else
        {
          msdcType.FixedLength = value;
        }
        RefreshBarCode();
      }
    }
    /// <summary>
    /// Gets and sets the value indicating the angle by which an image is rotated.
    /// </summary>
    /// <value>
    /// One of the <see cref="Rotation"/> values. The default is Rotation0.
    /// </value>
    [FpDescription("BarCodeCellType.Rotation"), DefaultValue(Rotation.Rotation0)]
    public Rotation Rotation { get { return msdcType.Rotation; } set { msdcType.Rotation = value; RefreshBarCode(); } }
    /// <summary>
    /// Obtains or sets the value indicating the position of a display message.
    /// </summary>
    /// <value>One of the <see cref="MessagePosition"/> values. The default is Default.</value>
    [FpDescription("BarCodeCellType.MessagePosition"), DefaultValue(MessagePosition.Default)]
    public MessagePosition MessagePosition { get { return msdcType.MessagePosition; } set { msdcType.MessagePosition = value; RefreshBarCode(); } }
    /// <summary>
    /// Obtains or sets the value of a display message.
    /// </summary>
    [FpDescription("BarCodeCellType.MessageValue"), DefaultValue("")]
    public string MessageValue { get { return msdcType.MessageValue; } set { msdcType.MessageValue = value; RefreshBarCode(); } }
    /// <summary>
    /// Obtains or sets the value indicating the display/non-display of a message.
    /// </summary>
    /// <value>
    /// True, to display a message; false, not to display a message. The default is true.
    /// </value>
    [FpDescription("BarCodeCellType.Message"), DefaultValue(true)]
    public bool Message { get { return msdcType.ShowMessage; } set { msdcType.ShowMessage = value; RefreshBarCode(); } }
    /// <summary>
    /// Obtains or sets the value indicating the display of a check digit.
    /// </summary>
    [FpDescription("BarCodeCellType.CheckDigit"), DefaultValue(true)]
    public bool DisplayCheckDigit { get { return msdcType.CheckDigit; } set { msdcType.CheckDigit = value; RefreshBarCode(); } }
    /// <summary>
    /// Obtains or sets the unit of length.
    /// </summary>
    /// <value>One of the <see cref="Unit"/> values. The default is Millimeter.</value>
    [DefaultValue(Unit.Millimeter),
    FpDescription("BarCodeCellType.Unit")]
    public Unit Unit { get { return msdcType.Unit; } set { msdcType.Unit = value; } }

    /// <summary>
    /// Gets or sets a value indicating whether a bar code image is scaled.
    /// </summary>
    [FpDescription("BarCodeCellType.AdjustSize"), DefaultValue(true)]
    public bool AdjustSize { get { return msdcType.AdjustSize; } set { msdcType.AdjustSize = value; RefreshBarCode(); } }
    /// <summary>
    /// Obtains or sets the value that determines the quiet size settings of a barcode.
    /// </summary>
    [DefaultValue("Standard"), Browsable(true), FpDescription("BarCodeCellType.BarCodePadding")]
    public Quiet BarCodePadding { get { return msdcType.Quiet; } set { msdcType.Quiet = value; RefreshBarCode(); } }
    /// <summary>
    /// Obtains or sets the size of a barcode stripe to be drawn.
    /// </summary>
    [Browsable(true), FpDescription("BarCodeCellType.BarSize"), DefaultValue(typeof(BarSize), "")]
    public BarSize BarSize { get { return msdcType.BarSize; } set { msdcType.BarSize = value; RefreshBarCode(); } }
    /// <summary>
    /// Obtains or sets the mode to adjust the barcode stripe size during bar code generation.
    /// </summary>
    [Browsable(true), FpDescription("BarCodeCellType.BarAdjust"), DefaultValue(typeof(BarAdjust), "Not Specified")]
    public BarAdjust BarAdjust { get { return msdcType.BarAdjust; } set { msdcType.BarAdjust = value; RefreshBarCode(); } }
    /// <summary>
    /// Obtains or sets the module size of the barcode drawn.
    /// </summary>
    [Browsable(true), FpDescription("BarCodeCellType.ModuleSize"), DefaultValue(typeof(ModuleSize), "Standard")]
    public ModuleSize ModuleSize { get { return msdcType.ModuleSize; } set { msdcType.ModuleSize = value; RefreshBarCode(); } }
    /// <summary>
    /// Obtains or sets the value indicating the resolution of an image to be displayed.
    /// </summary>
    [Browsable(true), FpDescription("BarCodeCellType.Resolution"), DefaultValue(typeof(Resolution), "Not Specified")]
    public Resolution Resolution { get { return msdcType.Resolution; } set { msdcType.Resolution = value; RefreshBarCode(); } }
    /// <summary>
    /// Obtains or sets the minimum height of a barcode stripe to be drawn.
    /// </summary>
    [Browsable(true), FpDescription("BarCodeCellType.MinimumHeight"), DefaultValue("")]
    public string MinimumHeight { get { return msdcType.MinimumHeight; } set { msdcType.MinimumHeight = value; RefreshBarCode(); } }
    /// <summary>
    /// Gets or sets a value indicating whether a bar code image is scaled.
    /// </summary>
    [Browsable(true), FpDescription("BarCodeCellType.AutoStretch"), DefaultValue(true)]
    public bool AutoStretch
    {
      get { return mbAutoStretch; }
      set
      {
        // This arms the one-time restore of the BarSize recorded while AutoStretch was off, but
        // only when switching from on to off after a size has been recorded.
        if (mbAutoStretch && !value && moldBarSize != null)
          mbRestorePreviousBarSize = true;

        mbAutoStretch = value;
        RefreshBarCode();
      }
    }
    /// <summary>
    /// Gets or sets the display mode used to display barcode
    /// </summary>
    [Browsable(true), FpDescription("BarCodeCellType.DisplayMode"), DefaultValue(typeof(BarCodeDisplayMode), "Image")]
    public BarCodeDisplayMode DisplayMode
    {
      get { return displayMode; }
      set { displayMode = value; }
    }
    internal BarCodeSettings BarCode
    {
      get { return msdcType; }
    }

    /// <summary>
    /// Gets a value indicating whether the contents of the cell is a formula.
    /// </summary>
    /// <returns>true if the contents of the cell is a formula; otherwise, false </returns>
    [
        FpDescription("BarCodeCellType.IsFormulaValue"),
        Browsable(false)
    ]
    public bool IsFormulaValue
    {
        get
        {
            if (editorControl != null)
            {
                object obj = null;
                try
                {
                    obj = GetEditorValue();
                }
                catch { }
                // A value counts as a formula only when the editor text, after any check digit is
                // stripped, starts with "=". Errors while reading it are treated as not a formula.
                return obj is string && ((string)obj).StartsWith("=");
            }
            return false;
        }
    }
  }
}
