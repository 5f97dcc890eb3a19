using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The workbooks of a <see cref="WorkbookSet"/>.</summary>
    public sealed class Workbooks : IEnumerable<Workbook>
    {
        private readonly List<Workbook> items = new List<Workbook>();
        private readonly WorkbookSet owner;

        internal Workbooks(WorkbookSet owner) { this.owner = owner; }

        public int Count => items.Count;

        public Workbook this[int index] => items[index];

        public Workbook this[string name] => items.Find(w => string.Equals(w.Name, name, System.StringComparison.OrdinalIgnoreCase));

        /// <summary>Adds a new workbook with one empty sheet.</summary>
        public Workbook Add()
        {
            return Add("Book" + (items.Count + 1).ToString(CultureInfo.InvariantCulture));
        }

        public Workbook Add(string name)
        {
            var wb = owner.CreateWorkbook(name);
            items.Add(wb);
            if (wb.Worksheets.Count == 0)
                wb.Worksheets.Add();
            return wb;
        }

        public void Remove(Workbook workbook, bool dispose = false)
        {
            if (items.Remove(workbook))
                owner.RaiseWorkbookRemoved(workbook, dispose);
        }

        public IEnumerator<Workbook> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}
