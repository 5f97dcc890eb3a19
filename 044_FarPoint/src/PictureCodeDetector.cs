/*
 * Reports through HasPicture whether Append ever received the Picture code; other codes go to the
 * base parser, and Picture does too unless ignoreBitmaps was set.
 */
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Printing;

internal class PictureCodeDetector : TextHeaderFooterParser
{
  private bool _hasPicture = false;
  private bool _ignoreBitmaps = false;
  public bool HasPicture
  {
    get {
      return _hasPicture;
    }
  }
  public PictureCodeDetector(Workbook workbook, string text, bool ignoreBitmaps = false) : base(workbook, text, false)
  {
    _ignoreBitmaps = ignoreBitmaps; 
  }

  protected override void Append(Codes code)
  {
    if(code == Codes.Picture)
    {
      _hasPicture = true;
      if(!_ignoreBitmaps)
      {
        base.Append(code);
        return;
      }
              
    }
    else
    {
      base.Append(code);
    }        
  }
}
