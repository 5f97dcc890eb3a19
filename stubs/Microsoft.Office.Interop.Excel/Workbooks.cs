// Stand-in for Excel's Workbooks collection: the workbooks open in one Application, numbered from 1.
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Excel
{
    public class Workbooks
    {
        private readonly List<Workbook> _books = new List<Workbook>();

        internal Workbooks()
        {
        }

        public int Count => _books.Count;

        public Workbook this[int index] => _books[index - 1];

        /// <summary>Adds a new workbook with one empty worksheet; the template argument is not used.</summary>
        public Workbook Add(object Template)
        {
            var book = new Workbook();
            _books.Add(book);
            return book;
        }

        internal void Clear()
        {
            _books.Clear();
        }
    }
}
