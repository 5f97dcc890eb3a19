namespace GrapeCity.Spreadsheet
{
    /// <summary>A note on a cell: rich text shown in a box next to the cell (always, or when the mouse is over the cell).</summary>
    public class Comment : CommentBase, IComment
    {
        public Comment(Worksheet worksheet, int row, int column, RichText text)
            : base(worksheet, row, column)
        {
            RichText = text ?? new RichText();
        }

        public RichText RichText { get; set; }

        public string Text
        {
            get => RichText.Text;
            set => RichText = new RichText(value);
        }

        /// <summary>True when the note shows all the time.</summary>
        public bool Visible { get; set; }

        /// <summary>The note shape that shows the comment, when the sheet has one for it.</summary>
        public object Shape => Worksheet.Drawing?.FindNote(this);

        public override bool IsLegacyComment() => true;

        public override string ToString() => Text;
    }
}
