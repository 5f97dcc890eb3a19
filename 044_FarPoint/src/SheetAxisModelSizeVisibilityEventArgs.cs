/// <summary>
/// Holds size and visibility before and after a change, with no layout flag. It takes the same
/// seven constructor arguments as the size/visibility form of SheetAxisModelChangingEventArgs, but
/// it is internal to its assembly and declared outside any namespace.
/// </summary>
internal class SheetAxisModelSizeVisibilityEventArgs : FarPoint.Win.Spread.Model.SheetAxisModelEventArgs
{
  private int _newSize;
  private int _currentSize;
  private bool _newVisible;
  private bool _currentVisible;
  public SheetAxisModelSizeVisibilityEventArgs(int index, int count, FarPoint.Win.Spread.Model.SheetAxisModelEventType type, int currentSize, int newSize, bool currentVisible, bool newVisible) : base(index, count, type)
  {
    _newSize = newSize;
    _currentSize = currentSize;
    _newVisible = newVisible;
    _currentVisible = currentVisible;
  }
  public int NewSize
  {
    get
    {
      return _newSize;
    }
  }
  public int CurrentSize
  {
    get
    {
      return _currentSize;
    }
  }
  public bool NewVisible
  {
    get
    {
      return _newVisible;
    }
  }
  public bool CurrentVisible
  {
    get
    {
      return _currentVisible;
    }
  }
}
