using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>What notes and threaded comments on a cell share: their cell, author and date.</summary>
    public abstract class CommentBase
    {
        protected CommentBase(Worksheet worksheet, int row, int column)
        {
            Worksheet = worksheet;
            Row = row;
            Column = column;
            Date = DateTime.Now;
        }

        public Worksheet Worksheet { get; }

        public int Row { get; internal set; }

        public int Column { get; internal set; }

        public string Author { get; set; }

        public DateTime? Date { get; set; }

        /// <summary>True for a note (the earlier kind of comment), false for a threaded comment.</summary>
        public abstract bool IsLegacyComment();

        public void Delete() => Worksheet.RemoveComment(this);
    }
}
