/*
 * Draws the filter-bar header edit icon, loading it from an embedded assembly resource at the size
 * of the first bounds drawn and reusing it until Dispose releases it.
 */
using FarPoint.Win.DPISupporting;
using System;
using System.Drawing;
using System.Reflection;

internal class FilterBarHeaderIcon : IDisposable {
  private Icon icon;

  public void DrawFilterIcon(Graphics graphics, Rectangle bounds) {
    if (icon == null) {
      icon = DPIUtils.GetIcon(typeof(FilterBarHeaderIcon).Assembly, "FarPoint.Win.Spread.SpreadResources.EnhancedFilter.FilterBarHeaderEditIcon.ico", bounds.Width, bounds.Height);
    }
    graphics.DrawIcon(icon, bounds);
  }

  public void Dispose() {
    if (icon != null) {
      icon.Dispose();
    }
  }
}
