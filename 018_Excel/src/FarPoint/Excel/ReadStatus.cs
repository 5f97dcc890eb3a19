using System.Runtime.InteropServices.ComTypes;

namespace FarPoint.Excel
{
  /// <summary>
  /// Outcome of reading a binary workbook. Only OK means success.
  /// </summary>
  internal enum ReadStatus
  {
    OK = 0,
    UnsupportedBIFFFormat = 1,
    BundleSheetNotWorksheet = 2,
    SharedFormulaNotFound = 3,
    PasswordProtected = 4,
    IncorrectPassword = 5
  }
}
