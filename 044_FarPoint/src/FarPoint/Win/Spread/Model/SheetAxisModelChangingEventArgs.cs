/*
 * Describes an axis change before it takes effect, in one of two forms chosen by the constructor:
 * either size and visibility before and after, or only a flag saying the layout changed. Fields
 * the chosen constructor does not set keep their defaults of 0 and false.
 */
namespace FarPoint.Win.Spread.Model
{
  public class SheetAxisModelChangingEventArgs : SheetAxisModelEventArgs
  {
    private int _currentSize;
    private int _newSize;
    private bool _currentVisible;
    private bool _newVisible;
    private bool _layoutChanged;
    /// <summary>
    /// In this form LayoutChanged always reads false.
    /// </summary>
    public SheetAxisModelChangingEventArgs(int index, int count, SheetAxisModelEventType type, int currentSize, int newSize, bool currentVisible, bool newVisible) : base(index, count, type)
    {
      _currentSize = currentSize;
      _newSize = newSize;
      _currentVisible = currentVisible;
      _newVisible = newVisible;
    }
    /// <summary>
    /// In this form CurrentSize and NewSize read 0 and both visibility flags read false, so a
    /// handler cannot tell these from real values without checking Type or LayoutChanged.
    /// </summary>
    public SheetAxisModelChangingEventArgs(int index, int count, SheetAxisModelEventType type, bool layoutChanged) : base(index, count, type)
    {
      _layoutChanged = layoutChanged;
    }
    public bool LayoutChanged
    {
      get
      {
        return _layoutChanged;
      }
    }
    public int CurrentSize
    {
      get
      {
        return _currentSize;
      }
    }
    public int NewSize
    {
      get
      {
        return _newSize;
      }
    }
    public bool CurrentVisible
    {
      get
      {
        return _currentVisible;
      }
    }
    public bool NewVisible
    {
      get
      {
        return _newVisible;
      }
    }
  }
}
