/*
 * Implements an empty sheet style model: getters return null, 0, false or -1, setters discard
 * their input, and IsEmpty reports true. Subclasses override only the members they back with
 * stored data.
 */
using System;

namespace FarPoint.Web.Spread.Model {
  [Serializable]
  public abstract class BaseSheetStyleModel : ISheetStyleModel, INonEmptyCells, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport {

    public virtual bool IsEmpty() {
      return true;
    }

    /// <summary>
    /// Returns null rather than destInfo, so the caller's object is left untouched.
    /// </summary>
    public virtual StyleInfo GetCompositeInfo(int row, int column, int altIndex, StyleInfo destInfo) {
      return null;
    }

    public virtual StyleInfo GetDirectInfo(int row, int column, StyleInfo destInfo) {
      return null;
    }

    public virtual StyleInfo GetDirectAltRowInfo(int index, StyleInfo destInfo) {
      return null;
    }

    /// <summary>
    /// The info is dropped, so a later GetDirectInfo still returns null.
    /// </summary>
    public virtual void SetDirectInfo(int row, int column, StyleInfo info) {
      // empty implementation
    }

    public virtual void SetDirectAltRowInfo(int index, StyleInfo info) {
      // empty implementation
    }

    public virtual int AltRowCount {
      get { return 0;  }
      // The assigned value is ignored, so AltRowCount stays 0.
      set { }
    }

    public virtual int NonEmptyColumnCount {
      get { return 0; }
    }

    public virtual int NonEmptyRowCount {
      get { return 0; }
    }

    public virtual bool IsRowUsed(int row) {
      return false;
    }

    /// <summary>
    /// -1 is never a valid index, so it signals that no non-empty column follows.
    /// </summary>
    public virtual int NextNonEmptyColumnInRow(int row, int column) {
      return -1;
    }

    public virtual int NextNonEmptyRow(int row) {
      return -1;
    }
  }
}
