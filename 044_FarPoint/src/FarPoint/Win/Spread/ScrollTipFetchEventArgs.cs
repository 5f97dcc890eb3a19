/*
 * Carries a scroll tip's view, row, column, text and show flag to event handlers; only TipText and
 * ShowTip have setters, so a handler can replace the text or hide the tip.
 */
using System;

namespace FarPoint.Win.Spread
{
 public class ScrollTipFetchEventArgs:EventArgs
 {
  private SpreadView _spreadView;
  private int _row;
  private int _column;
  private string _tipText;
  private bool _showTip;

  /// <summary>
  /// Stores each argument unchecked, so null text or negative indexes pass through as given.
  /// </summary>
  public ScrollTipFetchEventArgs(SpreadView view, string text, int row,
   int column, bool showTip)
  {
   _spreadView = view;
   _tipText = text;
   _row = row;
   _column = column;
   _showTip = showTip;
  }
  public SpreadView View
  {
   get { return _spreadView; }
  }
  public int Row
  {
   get { return _row; }
  }
  public int Column
  {
   get { return _column; }
  }
  public string TipText
  {
   get { return _tipText; }
   set { _tipText = value; }
  }
  public bool ShowTip
  {
   get { return _showTip; }
   set { _showTip = value; }
  }
 
 }
}
