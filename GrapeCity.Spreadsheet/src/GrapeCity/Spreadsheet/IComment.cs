namespace GrapeCity.Spreadsheet
{
    /// <summary>A note on a cell.</summary>
    public interface IComment
    {
        int Row { get; }

        int Column { get; }

        string Text { get; set; }

        string Author { get; set; }

        bool Visible { get; set; }

        /// <summary>The note shape that shows the comment.</summary>
        object Shape { get; }

        void Delete();
    }
}
