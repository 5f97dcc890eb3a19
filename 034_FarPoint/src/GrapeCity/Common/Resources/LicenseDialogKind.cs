using System.ComponentModel;

namespace GrapeCity.Common.Resources
{
  /// <summary>
  /// 定义授权对话框的种类。
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public enum LicenseDialogKind
  {
    /// <summary>
    /// 表示对话框用于提供信息。
    /// </summary>
    Info,
    /// <summary>
    /// 表示对话框用于提供警告信息。
    /// </summary>
    Warning,
    /// <summary>
    /// 表示对话框用于提供错误信息。
    /// </summary>
    Error,
  }
}
