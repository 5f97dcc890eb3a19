/*
 * Stores cell spans: add one by corner and size, remove or find one by cell, enumerate those
 * within a block, or clear all.
 */
using System.Collections;

namespace FarPoint.Web.Spread.Model
{
    public interface ISheetSpanModel
    {
        bool IsEmpty();
        IEnumerator GetEnumerator(int row, int column, int rowCount, int columnCount);

        bool Add(int row, int column, int rowCount, int columnCount);
        void Remove(int row, int column);

        CellRange Find(int row, int column);

        void Clear();
    }
}
