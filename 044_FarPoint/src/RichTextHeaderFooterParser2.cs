/*
 * Parses header or footer text into three rich-text editors, one per section, writing literal text
 * at the current editor's caret and turning formatting codes into font changes. OnStartSection
 * picks the editor that later calls write into. Style codes toggle or set fields on one shared
 * _font and apply it to the one-character range starting at the caret, while field codes such as
 * page number, date or file name go to the base parser. _font is not reset between sections, so
 * formatting left on at the end of the left section still holds when the center section starts.
 */
using System;
using System.Globalization;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Printing;

internal sealed class RichTextHeaderFooterParser2 : TextHeaderFooterParser
{
  private DropDownFormulaTextBox _currentEditor;
  private DropDownFormulaTextBox _leftEditor;
  private DropDownFormulaTextBox _centerEditor;
  private DropDownFormulaTextBox _rightEditor;
  /// <summary>
  /// Running font state, seeded from the workbook's normal style and changed by each style code and
  /// each color, font or size call.
  /// </summary>
  private Font _font;
  private Workbook _workbook;

  public RichTextHeaderFooterParser2(Workbook workbook, DropDownFormulaTextBox left, DropDownFormulaTextBox center, DropDownFormulaTextBox right, string text, bool limitTotalLength = true) : base(workbook, text, limitTotalLength)
  {
    _workbook = workbook;
    _leftEditor = left;
    _centerEditor = center;
    _rightEditor = right;
    _font = workbook.Styles.NormalStyle.Font;
  }
  protected override void OnStartSection(HeaderFooterParser.Section section)
  {
    // A section value other than Left, Center or Right leaves the previously selected editor in
    // place.
    switch (section)
    {
      case HeaderFooterParser.Section.Left:
        _currentEditor = _leftEditor;
        break;
      case HeaderFooterParser.Section.Center:
        _currentEditor = _centerEditor;
        break;
      case HeaderFooterParser.Section.Right:
        _currentEditor = _rightEditor;
        break;
    }

    base.OnStartSection(section);
  }

  protected override void Append(Codes code)
  {
    // Style codes toggle, so a second Bold code sets Bold back to false. Underline and
    // DoubleUnderline share the Underline field, so Underline after DoubleUnderline switches to
    // Single rather than off; Superscript and Subscript share VerticalAlign the same way.
    switch (code)
    {
      case Codes.DoubleUnderline:
        if (_font.Underline == UnderlineStyle.Double)
        {
          _font.Underline = UnderlineStyle.None;
        }
        else
        {
          _font.Underline = UnderlineStyle.Double;
        }

        ((IRichTextEditor)_currentEditor).ApplyFont(_font, this._currentEditor.CaretPosition, this._currentEditor.CaretPosition + 1);
        break;
      case Codes.Superscript:
        if (_font.VerticalAlign == VerticalTextAlignment.Superscript)
        {
          _font.VerticalAlign = VerticalTextAlignment.Normal;
        }
        else
        {
          _font.VerticalAlign = VerticalTextAlignment.Superscript;
        }

        ((IRichTextEditor)_currentEditor).ApplyFont(_font, this._currentEditor.CaretPosition, this._currentEditor.CaretPosition + 1);
        break;
      case Codes.Subscript:
        if (_font.VerticalAlign == VerticalTextAlignment.Subscript)
        {
          _font.VerticalAlign = VerticalTextAlignment.Normal;
        }
        else
        {
          _font.VerticalAlign = VerticalTextAlignment.Subscript;
        }

        ((IRichTextEditor)_currentEditor).ApplyFont(_font, this._currentEditor.CaretPosition, this._currentEditor.CaretPosition + 1);
        break;
      case Codes.Bold:
        _font.Bold = !_font.Bold;
        ((IRichTextEditor)_currentEditor).ApplyFont(_font, this._currentEditor.CaretPosition, this._currentEditor.CaretPosition + 1);
        break;
      case Codes.Italic:
        _font.Italic = !_font.Italic;
        ((IRichTextEditor)_currentEditor).ApplyFont(_font, this._currentEditor.CaretPosition, this._currentEditor.CaretPosition + 1);
        break;
      case Codes.Underline:
        if (_font.Underline == UnderlineStyle.Single)
        {
          _font.Underline = UnderlineStyle.None;
        }
        else
        {
          _font.Underline = UnderlineStyle.Single;
        }

        ((IRichTextEditor)_currentEditor).ApplyFont(_font, this._currentEditor.CaretPosition, this._currentEditor.CaretPosition + 1);
        break;
      case Codes.Strikethrough:
        // Strikethrough flips the font state and applies it at the caret like the other style codes.
        _font.Strikethrough = !_font.Strikethrough;
        ((IRichTextEditor)_currentEditor).ApplyFont(_font, this._currentEditor.CaretPosition, this._currentEditor.CaretPosition + 1);
        break;
      // Field codes go to the base parser unchanged; any code not listed here falls to the default
      // branch and is dropped.
      case Codes.Ampersand:
      case Codes.SheetName:
      case Codes.Date:
      case Codes.FileName:
      case Codes.Picture:
      case Codes.TotalPageCount:
      case Codes.PageNumber:
      case Codes.Time:
      case Codes.FilePath:
        base.Append(code);
        break;
      default:
        break;
    }
  }

  protected override void AppendColor(ref Color color)
  {
    _font.Color = color;
    ((IRichTextEditor)_currentEditor).ApplyFont(_font, this._currentEditor.CaretPosition, this._currentEditor.CaretPosition + 1);
  }
  /// <summary>
  /// Copies style fields from the parsed font but not Size or Color, which keep the values last set
  /// by AppendFontSize, AppendColor or the normal style.
  /// </summary>
  protected override void AppendFont(ref Font font)
  {
    _font.Bold = font.Bold;
    _font.Italic = font.Italic;
    _font.Name = font.Name;
    _font.Strikethrough = font.Strikethrough;
    _font.Underline = font.Underline;
    _font.VerticalAlign = font.VerticalAlign;
    ((IRichTextEditor)_currentEditor).ApplyFont(_font, this._currentEditor.CaretPosition, this._currentEditor.CaretPosition + 1);
  }

  protected override void AppendFontSize(int size)
  {
    _font.Size = size;
    ((IRichTextEditor)_currentEditor).ApplyFont(_font, this._currentEditor.CaretPosition, this._currentEditor.CaretPosition + 1);
  }
  protected override void AppendText(string value)
  {
    // Carriage returns become line feeds, so "\r\n" turns into "\n\n", two line breaks.
    value = value.Replace('\r', '\n');
    // Widening the selection to the text's length before assigning SelectedText makes the new text
    // overwrite that many characters from the caret instead of being inserted before them.
    this._currentEditor.SelectionLength = value.Length;
    this._currentEditor.SelectedText = value;
    base.AppendText(value);
  }
  protected override void AppendPageNumber(int pageNumber, bool isTotalPageCount)
  {
    // Append routes both codes to the base parser; the number then follows as digits, page 12 as
    // "12", formatted with the invariant culture so the current culture does not change it.
    this.Append(isTotalPageCount ? HeaderFooterParser.Codes.TotalPageCount : HeaderFooterParser.Codes.PageNumber);
    this.AppendText(pageNumber.ToString(CultureInfo.InvariantCulture));
  }
  [CLSCompliant(false)]
  [System.Security.SecuritySafeCritical]
  unsafe protected override void AppendText(char* input, int startIndex, int length)
  {
    // Copies length characters starting at input[startIndex] into a string and reuses the string
    // overload.
    this.AppendText(new string(input, startIndex, length));
  }

  [CLSCompliant(false)]
  [System.Security.SecuritySafeCritical]
  unsafe protected override void AppendInvalidCode(Codes code, char* input, int startIndex, int length)
  {
    // An unrecognized code is not dropped: its raw source characters are written into the editor
    // as plain text.
    this.AppendText(input, startIndex, length);
  }

  protected override void AppendText(char value)
  {
    // Single characters go through the string overload so they get the same carriage-return
    // handling.
    this.AppendText(value.ToString());
  }
}
