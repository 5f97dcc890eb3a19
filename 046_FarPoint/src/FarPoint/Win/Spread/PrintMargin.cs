using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using Gen=GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
  /// <summary>
  /// Specifies the printing margins for a sheet.
  /// </summary>
  [TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
  [Serializable()]
  [FpDescription("PrintMargin")]
  public class PrintMargin : ISerializeSupport, IEquatable<PrintMargin>
  {
    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="PrintMargin"/> class.
    /// </summary>
    public PrintMargin() {
      _left = 0;
      _top = 0;
      _right = 0;
      _bottom = 0;
      _header = 0;
      _footer = 0;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PrintMargin"/> class.
    /// </summary>
    /// <param name="left">left margin (in hundredths of an inch)</param>
    /// <param name="top">top margin (in hundredths of an inch)</param>
    /// <param name="right">right margin (in hundredths of an inch)</param>
    /// <param name="bottom">bottom margin (in hundredths of an inch)</param>
    /// <param name="header">header margin (in hundredths of an inch)</param>
    /// <param name="footer">footer margin (in hundredths of an inch)</param>
    public PrintMargin(int left, int top, int right, int bottom, int header, int footer) {
      _left = left;
      _top = top;
      _right = right;
      _bottom = bottom;
      _header = header;
      _footer = footer;
    }
#endregion

#region Fields - Private

      /// <summary>
      /// While set, the margin properties read and write this sheet's page setup instead of the
      /// private fields.
      /// </summary>
      [NonSerialized]
    internal Gen.Worksheet OwnerSheet;
    int _left;
    int _top;
    int _right;
    int _bottom;
    int _header;
    int _footer;
#endregion

#region Method - Internal

    /// <summary>
    /// Copies the sheet's current margins into the fields before dropping the sheet, so the values
    /// survive the detach.
    /// </summary>
    internal void DetachSheet() {
      if (OwnerSheet != null)
      {
        CaptureMargins();
        OwnerSheet = null;
      }
    }
 
    internal void CaptureMargins()
    {
      // Each property still reads the attached sheet here, so this pulls the sheet's values,
      // rounded to hundredths, into the fields.
      _top = this.Top;
      _left = this.Left;
      _right = this.Right;
      _bottom = this.Bottom;
      _header = this.Header;
      _footer = this.Footer;
    }
    
    /// <param name="applyValues">Apply each Margin property values to PrintMargin of <see cref="Gen.Worksheet"/>.</param>
    internal void AttachSheet(Gen.Worksheet worksheet, bool applyValues = false)
    {
      // Without applyValues the sheet keeps its own margins and they win on the next read, since
      // getters prefer the sheet.
      var ps = worksheet.PageSetup;
      if (applyValues)
      {
        // Page setup holds inches as doubles, so hundredths are divided by 100; for example 75
        // becomes 0.75.
        ps.TopMargin = _top / 100d;
        ps.LeftMargin = _left / 100d;
        ps.RightMargin = _right / 100d;
        ps.HeaderMargin = _header / 100d;
        ps.FooterMargin = _footer / 100d;
        ps.BottomMargin = _bottom / 100d;
      }
      OwnerSheet = worksheet;
    }
#endregion

#region Properties

    /// <summary>
    /// Gets or sets the <see cref="PrintMargin"/> value, the margin area outside the left boundary of the printed page.
    /// </summary>
    /// <value>The <see cref="PrintMargin"/> value, the margin area outside the left boundary of the printed page.</value>
    [DefaultValue(0)]
    [FpDescription("PrintMargin.Left")]
    public int Left {
      get 
      {
        var ws = OwnerSheet;
        // Converts sheet inches back to hundredths, rounding half away from zero; for example
        // 0.125 inches gives 12.5 and so returns 13.
        return ws == null ? _left : (int)Math.Round(ws.PageSetup.LeftMargin * 100, MidpointRounding.AwayFromZero); 
      }
      set {
        // Negative values are rejected before anything is written, so neither the sheet nor the
        // field changes.
        if (value < 0)
          throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.PositiveValueRequired"));

        var ws = OwnerSheet;
        if (ws != null)
          ws.PageSetup.LeftMargin = value / 100d;
        // The field is updated even when a sheet is attached, so it holds the last value set if
        // the sheet is later detached.
        _left = value;
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="PrintMargin"/> value, the margin area outside the top boundary of the printed page.
    /// </summary>
    /// <value>the <see cref="PrintMargin"/> value, the margin area outside the top boundary of the printed page.</value>
    [DefaultValue(0)]
    [FpDescription("PrintMargin.Top")]
    public int Top {
      get 
      { 
        var ws = OwnerSheet;
        // Same inch-to-hundredths conversion as Left; for example 1.005 inches reads back as 100
        // or 101 depending on how the double is stored.
        return ws == null ? _top : (int)Math.Round(ws.PageSetup.TopMargin * 100, MidpointRounding.AwayFromZero);
      }
      set {
        if (value < 0)
          throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.PositiveValueRequired"));

        var ws = OwnerSheet;
        if (ws != null)
          ws.PageSetup.TopMargin = value / 100d;
        _top = value;
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="PrintMargin"/> value, the margin area outside the right boundary of the printed page.
    /// </summary>
    /// <value>The <see cref="PrintMargin"/> value, the margin area outside the right boundary of the printed page.</value>
    [DefaultValue(0)]
    [FpDescription("PrintMargin.Right")]
    public int Right {
      get 
      {
        var ws = OwnerSheet;
        // Reads the sheet when attached, so a value set elsewhere on the sheet shows up here.
        return ws == null ? _right : (int)Math.Round(ws.PageSetup.RightMargin * 100, MidpointRounding.AwayFromZero); 
      }
      set {
        if (value < 0)
          throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.PositiveValueRequired"));

        var ws = OwnerSheet;
        if (ws != null)
          ws.PageSetup.RightMargin = value / 100d;
        _right = value;
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="PrintMargin"/> value, the margin area outside the bottom boundary of the printed page.
    /// </summary>
    /// <value>The <see cref="PrintMargin"/> value, the margin area outside the bottom boundary of the printed page.</value>
    [DefaultValue(0)]
    [FpDescription("PrintMargin.Bottom")]
    public int Bottom {
      get
      { 
        var ws = OwnerSheet;
        // Rounds the sheet value to whole hundredths; finer precision set on the sheet is not
        // kept.
        return ws == null ? _bottom : (int)Math.Round(ws.PageSetup.BottomMargin * 100, MidpointRounding.AwayFromZero); 
      }
      set {
        if (value < 0)
          throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.PositiveValueRequired"));

        var ws = OwnerSheet;
        if (ws != null)
          ws.PageSetup.BottomMargin = value / 100d;
        _bottom = value;
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="PrintMargin"/> value, the margin area above the top boundary of the header on each printed page.
    /// </summary>
    /// <value>The <see cref="PrintMargin"/> value, the margin area above the top boundary of the header on each printed page.</value>
    [DefaultValue(0)]
    [FpDescription("PrintMargin.Header")]
    public int Header {
      get 
      {
        var ws = OwnerSheet;
        // Header margin follows the same attached-sheet rule as the page margins.
        return ws == null ? _header : (int)Math.Round(ws.PageSetup.HeaderMargin * 100, MidpointRounding.AwayFromZero); 
      }
      set {
        if (value < 0)
          throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.PositiveValueRequired"));

        var ws = OwnerSheet;
        if (ws != null)
          ws.PageSetup.HeaderMargin = value / 100d;
        _header = value;
      }
    }
    
    /// <summary>
    /// Gets or sets the <see cref="PrintMargin"/> value, the margin area below the top boundary of the footer on each printed page.
    /// </summary>
    /// <value>The <see cref="PrintMargin"/> value, the margin area below the top boundary of the footer on each printed page.</value>
    [DefaultValue(0)]
    [FpDescription("PrintMargin.Footer")]
    public int Footer {
      get
      { 
        var ws = OwnerSheet;
        // Footer margin follows the same attached-sheet rule as the page margins.
        return ws == null ? _footer : (int)Math.Round(ws.PageSetup.FooterMargin * 100, MidpointRounding.AwayFromZero); 
      }
      set {
        if (value < 0)
          throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.PositiveValueRequired"));

        var ws = OwnerSheet;
        if (ws != null)
          ws.PageSetup.FooterMargin = value / 100d;
        _footer = value;
      }
    }
#endregion

#region Methods - public

    /// <summary>
    /// Returns a string representation of this <see cref="PrintMargin"/>.
    /// </summary>
    /// <returns>A string representation of this <see cref="PrintMargin"/>.</returns>
    public override string ToString() {
      return null;
    }
#endregion

#region ISerializeSupport メンバ

    bool ISerializeSupport.Serialize(XmlTextWriter xmlWriter) {
      // Values come from the public getters, so an attached sheet's margins are written, not the
      // cached fields.
      xmlWriter.WriteElementString("Top", Top.ToString(CultureInfo.InvariantCulture));
      xmlWriter.WriteElementString("Left", Left.ToString(CultureInfo.InvariantCulture));
      xmlWriter.WriteElementString("Right", Right.ToString(CultureInfo.InvariantCulture));
      xmlWriter.WriteElementString("Bottom", Bottom.ToString(CultureInfo.InvariantCulture));
      xmlWriter.WriteElementString("Header", Header.ToString(CultureInfo.InvariantCulture));
      xmlWriter.WriteElementString("Footer", Footer.ToString(CultureInfo.InvariantCulture));
      return true;
    }

    bool ISerializeSupport.Deserialize(XmlNodeReader xmlReader) {
      // The flag is never cleared in this method, so every loop pass calls Read.
      bool flag = true;
      bool topFlag = false;
      bool leftFlag = false;
      bool rightFlag = false;
      bool bottomFlag = false;
      bool headerFlag = false;
      bool footerFlag = false;

      // Reads until the reader runs out, so all following nodes are consumed, not only this
      // object's elements.
      while (true) {
        if (flag) {
          if (!xmlReader.Read()) {
            break;
          }
        } else {
          flag = true;
        }

        switch (xmlReader.NodeType) {
          // Element names only arm a flag; the value arrives with the next Text node.
          case XmlNodeType.Element:
            if (xmlReader.Name.Equals("Top")) {
              topFlag = true;
              continue;
            }
            if (xmlReader.Name.Equals("Left")) {
              leftFlag = true;
              continue;
            }
            if (xmlReader.Name.Equals("Right")) {
              rightFlag = true;
              continue;
            }
            if (xmlReader.Name.Equals("Bottom")) {
              bottomFlag = true;
              continue;
            }
            if (xmlReader.Name.Equals("Header")) {
              headerFlag = true;
              continue;
            }
            if (xmlReader.Name.Equals("Footer")) {
              footerFlag = true;
              continue;
            }
            continue;
          case XmlNodeType.Text:
            // Only the first raised flag is used, checked in this order; a missing element leaves
            // that margin unchanged.
            if (topFlag) {
              // Assigns through the property, so a negative value throws and an attached sheet is
              // updated too; bad text makes XmlConvert throw.
              Top = XmlConvert.ToInt32(xmlReader.Value);
              continue;
            }

            if (leftFlag) {
              Left = XmlConvert.ToInt32(xmlReader.Value);
              continue;
            }

            if (rightFlag) {
              Right = XmlConvert.ToInt32(xmlReader.Value);
              continue;
            }

            if (bottomFlag) {
              Bottom = XmlConvert.ToInt32(xmlReader.Value);
              continue;
            }

            if (headerFlag) {
              Header = XmlConvert.ToInt32(xmlReader.Value);
              continue;
            }

            if (footerFlag) {
              Footer = XmlConvert.ToInt32(xmlReader.Value);
              continue;
            }
            continue;

          case XmlNodeType.EndElement:
            // Each flag is cleared only by its own closing tag, so stray end tags leave it set.
            if (topFlag && xmlReader.Name.Equals("Top")) {
              topFlag = false;
            } else if (leftFlag && xmlReader.Name.Equals("Left")) {
              leftFlag = false;
            } else if (rightFlag && xmlReader.Name.Equals("Right")) {
              rightFlag = false;
            } else if (bottomFlag && xmlReader.Name.Equals("Bottom")) {
              bottomFlag = false;
            } else if (headerFlag && xmlReader.Name.Equals("Header")) {
              headerFlag = false;
            } else if (footerFlag) {
              if (xmlReader.Name.Equals("Footer")) {
                footerFlag = false;
              }
            }
            continue;

          default:
            continue;
        }

      }
      return true;
    }
#endregion

#region Comparing

    public override bool Equals(object obj) {
      // Non-PrintMargin objects and null compare unequal.
      var pm = (obj as PrintMargin);
      return pm != null && Equals(pm);
    }

    public bool Equals(PrintMargin target) {
      // Compares the property values, so attached margins are compared as rounded sheet values.
      return (target != null) &&
             (this.Left == target.Left) &&
             (this.Right == target.Right) &&
             (this.Top == target.Top) &&
             (this.Bottom == target.Bottom) &&
             (this.Header == target.Header) &&
             (this.Footer == target.Footer);
    }
#endregion
  }
}
