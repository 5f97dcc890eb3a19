/*
 * Gives a sheet axis model default answers for every per-index property, plus the wiring for its
 * Changed and Changing notifications. Each getter returns a fixed value whatever the index, and
 * each setter discards its input. A subclass must supply Count and overrides only the properties
 * it actually stores. Subclasses report edits through FireChanged and FireChanging, which wrap
 * their arguments in event-args objects and hand them to OnChanged or OnChanging, which invoke any
 * subscribed handlers.
 */
using System;
namespace FarPoint.Win.Spread.Model
{
  [System.Serializable]
  public abstract class BaseSheetAxisModel : ISheetAxisModel, IAutoFilterIndexSupport, IAutoSortIndexSupport, INotifySheetAxisModelChanging
  {
    /// <summary>
    /// Handlers are not serialized with the model, so after deserialization both fields start as
    /// null and raising either event does nothing until handlers subscribe again.
    /// </summary>
    [System.NonSerialized]
    private SheetAxisModelEventHandler _changed;
    [System.NonSerialized]
    private SheetAxisModelChangingEventHandler _changing;
    /// <summary>
    /// No state is set up here; the event fields simply start null.
    /// </summary>
    protected BaseSheetAxisModel()
    {
    }
    public abstract int Count { get; }
    public virtual bool IsEmpty()
    {
      return false;
    }
    /// <summary>
    /// Every index reports 60, even an index outside Count, because no sizes are stored at this
    /// level.
    /// </summary>
    public virtual int GetSize(int index)
    {
      return 60;
    }
    /// <summary>
    /// Like every setter here, this ignores the value and raises no event, so a subclass that
    /// stores the property must override both the getter and the setter.
    /// </summary>
    public virtual void SetSize(int index, int value)
    {
    }
    public virtual bool GetVisible(int index)
    {
      return true;
    }
    public virtual void SetVisible(int index, bool value)
    {
    }
    public virtual bool GetResizable(int index)
    {
      return true;
    }
    public virtual void SetResizable(int index, bool value)
    {
    }
    public virtual bool GetPageBreak(int index)
    {
      return false;
    }
    public virtual void SetPageBreak(int index, bool value)
    {
    }
    public virtual MergePolicy GetMergePolicy(int index)
    {
      return MergePolicy.None;
    }
    public virtual void SetMergePolicy(int index, MergePolicy value)
    {
    }
    public virtual object GetTag(int index)
    {
      return null;
    }
    public virtual void SetTag(int index, object value)
    {
    }
    public virtual SortIndicator GetSortIndicator(int index)
    {
      return SortIndicator.None;
    }
    public virtual void SetSortIndicator(int index, SortIndicator value)
    {
    }
    /// <summary>
    /// -1 is the default for every index and means no auto-filter index is held; GetAutoSortIndex
    /// uses the same convention.
    /// </summary>
    public virtual int GetAutoFilterIndex(int index)
    {
      return -1;
    }
    public virtual void SetAutoFilterIndex(int index, int value)
    {
    }
    public virtual int GetAutoSortIndex(int index)
    {
      return -1;
    }
    public virtual void SetAutoSortIndex(int index, int value)
    {
    }
    /// <summary>
    /// Nothing is stored at this level, so every property reports as unset, and ResetProperty has
    /// nothing to clear.
    /// </summary>
    public virtual bool IsPropertySet(int index, SheetAxisProperty prop)
    {
      return false;
    }
    public virtual void ResetProperty(int index, SheetAxisProperty prop)
    {
    }
    public event SheetAxisModelEventHandler Changed
    {
      // Synchronized makes add and remove lock on this instance, so two concurrent subscriptions
      // cannot lose a delegate during the combine step.
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      add
      {
        _changed += value;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      remove
      {
        _changed -= value;
      }
    }
    /// <summary>
    /// Handlers run synchronously on the caller's thread; a subclass can override this to intercept
    /// or suppress the notification.
    /// </summary>
    protected virtual void OnChanged(SheetAxisModelEventArgs e)
    {
      if (_changed != null)
      {
        _changed(this, e);
      }
    }
    /// <summary>
    /// Explicit interface implementation, so Changing can be subscribed only through an
    /// INotifySheetAxisModelChanging reference, not through the class itself.
    /// </summary>
    event SheetAxisModelChangingEventHandler INotifySheetAxisModelChanging.Changing
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      add
      {
        _changing += value;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      remove
      {
        _changing -= value;
      }
    }
    protected virtual void OnChanging(SheetAxisModelChangingEventArgs e)
    {
      if (_changing != null)
      {
        _changing(this, e);
      }
    }
    protected virtual void FireChanged(int index, int count, SheetAxisModelEventType type)
    {
      OnChanged(new SheetAxisModelEventArgs(index, count, type));
    }
    /// <summary>
    /// Carries old and new size and visibility; the overload below carries only a layout flag, and
    /// the fields it does not set read as 0 or false.
    /// </summary>
    protected virtual void FireChanging(int index, int count, SheetAxisModelEventType type, int currentSize, int newSize, bool currentVisible, bool newVisible)
    {
      OnChanging(new SheetAxisModelChangingEventArgs(index, count, type, currentSize, newSize, currentVisible, newVisible));
    }
    protected virtual void FireChanging(int index, int count, SheetAxisModelEventType type, bool layoutChanged)
    {
      OnChanging(new SheetAxisModelChangingEventArgs(index, count, type, layoutChanged));
    }
  }
}
