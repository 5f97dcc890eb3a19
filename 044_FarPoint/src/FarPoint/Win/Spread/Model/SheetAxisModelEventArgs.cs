/*
 * Immutable record of an axis change: the first affected index, how many entries it covers, and
 * the kind of change, all fixed in the constructor.
 */
namespace FarPoint.Win.Spread.Model
{
  public class SheetAxisModelEventArgs : System.EventArgs
  {
    private int _index;
    private int _count;
    private SheetAxisModelEventType _type;
    public SheetAxisModelEventArgs(int index, int count, SheetAxisModelEventType type)
    {
      _index = index;
      _count = count;
      _type = type;
    }
    public int Index
    {
      get
      {
        return _index;
      }
    }
    public int Count
    {
      get
      {
        return _count;
      }
    }
    public SheetAxisModelEventType Type
    {
      get
      {
        return _type;
      }
    }
    /// <summary>
    /// GetType reports the runtime subclass name, and the enum prints its member name, e.g. index 3
    /// and count 2 give "...(index=3,count=2,type=Name)".
    /// </summary>
    public override string ToString()
    {
      return this.GetType().FullName + "(index=" + _index.ToString() + ",count=" + _count.ToString() + ",type=" + _type.ToString() + ")";
    }
  }
}
