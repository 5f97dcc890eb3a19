/*
 * Keeps a set's workbooks in a list, finds them by position or by case-insensitive name, and names
 * new ones "BookN". Adding by name asks the owner set to create the workbook, lists it once and
 * gives it a sheet if it has none. Removing notifies the owner.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The workbooks of a <see cref="WorkbookSet"/>.</summary>
    public sealed class Workbooks : IWorkbooks, IEnumerable<Workbook>
    {
        private readonly List<Workbook> items = new List<Workbook>();
        private readonly WorkbookSet owner;

        internal Workbooks(WorkbookSet owner) { this.owner = owner; }

        public int Count => items.Count;

        public Workbook this[int index] => items[index];

        /// <summary>
        /// Returns the first match or null; "book1" finds "Book1".
        /// </summary>
        public Workbook this[string name] => items.Find(w => string.Equals(w.Name, name, System.StringComparison.OrdinalIgnoreCase));

        IWorkbook IWorkbooks.this[int index] => this[index];

        IWorkbook IWorkbooks.this[string name] => this[name];

        public int IndexOf(Workbook workbook) => items.IndexOf(workbook);

        /// <summary>Adds a new workbook with one empty sheet.</summary>
        public Workbook Add()
        {
            return Add(NextName());
        }

        private string NextName()
        {
            // Starts at count + 1 and skips names in use: with Book1 and Book3 listed (count 2),
            // it tries Book3, then returns Book4.
            int n = items.Count + 1;
            while (this["Book" + n.ToString(CultureInfo.InvariantCulture)] != null) n++;
            return "Book" + n.ToString(CultureInfo.InvariantCulture);
        }

        public Workbook Add(string name)
        {
            var wb = owner.CreateWorkbook(name);
            if (string.IsNullOrEmpty(wb.Name)) wb.Name = name;
            // The Contains check keeps the workbook from being listed twice.
            if (!items.Contains(wb)) items.Add(wb);
            if (wb.Worksheets.Count == 0)
                wb.Worksheets.Add();
            return wb;
        }

        /// <summary>Puts a workbook made for this set into it.</summary>
        public void Add(Workbook workbook)
        {
            if (workbook == null || items.Contains(workbook)) return;
            if (string.IsNullOrEmpty(workbook.Name)) workbook.Name = NextName();
            items.Add(workbook);
        }

        public void Remove(Workbook workbook, bool dispose = false)
        {
            // The owner is told only when the workbook was in the list, so removing an unlisted
            // one does nothing.
            if (items.Remove(workbook))
                owner.RaiseWorkbookRemoved(workbook, dispose);
        }

        public IEnumerator<Workbook> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}
