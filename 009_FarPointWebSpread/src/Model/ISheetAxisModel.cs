/*
 * Per-index settings for one axis of a sheet: size, visibility, resizability, merge policy, tag
 * and sort indicator, each with a getter and a setter. IsPropertySet and ResetProperty test and
 * reset a property named by SheetAxisProperty. The Changed event carries SheetAxisModelEventArgs.
 */
using System;

namespace FarPoint.Web.Spread.Model
{
    [Serializable]
    public delegate void SheetAxisModelEventHandler(object sender, SheetAxisModelEventArgs e);

    public interface ISheetAxisModel
    {
        bool IsEmpty();

        int GetSize(int index);
        void SetSize(int index, int value);

        bool GetVisible(int index);
        void SetVisible(int index, bool value);

        bool GetResizable(int index);
        void SetResizable(int index, bool value);

        MergePolicy GetMergePolicy(int index);        
        void SetMergePolicy(int index, MergePolicy value);

        object GetTag(int index);
        void SetTag(int index, object value);

        SortIndicator GetSortIndicator(int index);        
        void SetSortIndicator(int index, SortIndicator value);

        bool IsPropertySet(int index, SheetAxisProperty prop);
        void ResetProperty(int index, SheetAxisProperty prop);

        event SheetAxisModelEventHandler Changed;
    }
}
