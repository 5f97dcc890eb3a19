using System;
using System.Windows.Forms;

namespace FarPoint.Win.Chart.Design
{
  /// <summary>
  /// The designer's tree of chart parts: a tree view that does not erase its background before
  /// painting, so it does not flicker while the tree is rebuilt on every change of the model.
  /// </summary>
  internal class NoEraseTreeView : TreeView
  {
    private const int WM_ERASEBKGND = 0x0014;

    protected override void WndProc(ref Message m)
    {
      if (m.Msg == WM_ERASEBKGND)
      {
        m.Result = (IntPtr)1;
        return;
      }
      base.WndProc(ref m);
    }
  }
}
