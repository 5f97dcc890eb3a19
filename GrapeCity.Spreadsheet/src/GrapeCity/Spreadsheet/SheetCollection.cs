using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>Sheets of a workbook as <see cref="ISheets"/>: all of them, or a chosen few (the selected sheets).</summary>
    internal sealed class SheetCollection : ISheets
    {
        private readonly Workbook workbook;
        private readonly IList<Worksheet> only;

        internal SheetCollection(Workbook workbook, IList<Worksheet> only = null)
        {
            this.workbook = workbook;
            this.only = only;
        }

        private IList<Worksheet> Items => only ?? (IList<Worksheet>)new List<Worksheet>(workbook.Worksheets);

        public int Count => only?.Count ?? workbook.Worksheets.Count;

        public ISheet this[int index] => Items[index];

        public ISheet this[string name]
        {
            get
            {
                foreach (var s in Items)
                    if (string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase)) return s;
                return null;
            }
        }

        /// <summary>The sheets named, in the order given (null when one is missing).</summary>
        public ISheets this[string[] names]
        {
            get
            {
                var list = new List<Worksheet>();
                foreach (var n in names)
                {
                    if (!(this[n] is Worksheet s)) return null;
                    list.Add(s);
                }
                return new SheetCollection(workbook, list);
            }
        }

        public ISheets this[int[] indexes]
        {
            get
            {
                var list = new List<Worksheet>();
                foreach (var i in indexes) list.Add(Items[i]);
                return new SheetCollection(workbook, list);
            }
        }

        public WorkbookSet WorkbookSet => workbook.WorkbookSet;

        /// <summary>Copies these sheets before the sheet at <paramref name="index"/>.</summary>
        public void Copy(int index)
        {
            foreach (var s in new List<Worksheet>(Items))
                s.Copy(index++);
        }

        /// <summary>Selects these sheets (their tabs); <paramref name="replace"/> unselects the other sheets first.</summary>
        public void Select(bool replace)
        {
            bool first = true;
            foreach (var s in new List<Worksheet>(Items))
            {
                s.Select(replace && first);
                first = false;
            }
        }

        public IEnumerator<ISheet> GetEnumerator()
        {
            foreach (var s in Items) yield return s;
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
