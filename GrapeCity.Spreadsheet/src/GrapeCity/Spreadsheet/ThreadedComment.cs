/*
 * A threaded comment holds its own text and author and a list of replies. Each reply is a
 * ThreadedComment on the same cell whose Parent points back to it. AddReply and RestoreReply set
 * that link, and the interface Delete uses it: a reply removes itself from its parent's list,
 * while a top comment is deleted through the base class.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A threaded comment on a cell: a text with an author and date, replies, and a resolved flag.</summary>
    public class ThreadedComment : CommentBase, ICommentThreaded
    {
        private readonly List<ICommentThreaded> replies = new List<ICommentThreaded>();
        private string text;

        public ThreadedComment(Worksheet worksheet, int row, int column, string text, Person author)
            : base(worksheet, row, column)
        {
            this.text = text ?? string.Empty;
            // Without an author, a Person is made from the workbook set's user name, and Author
            // takes that person's name.
            Person = author ?? new Person(worksheet?.WorkbookSet?.UserName);
            Author = Person.Name;
        }

        public Person Person { get; }

        Person ICommentThreaded.Author => Person;

        public bool Resolved { get; set; }

        public ICommentThreaded Parent { get; private set; }

        /// <summary>
        /// Callers get a read-only view; the list changes only through AddReply, RestoreReply and
        /// Delete.
        /// </summary>
        public IList<ICommentThreaded> Replies => replies.AsReadOnly();

        /// <summary>The replies.</summary>
        public int Count => replies.Count;

        public string Text() => text;

        public string Text(string value, int start, bool overwrite)
        {
            value = value ?? string.Empty;
            // Overwriting, or a start of 0 or less, replaces the text; otherwise the text is cut
            // at start, clamped to its length, and value is appended: "hello" with "p!" at 3 gives
            // "help!".
            if (overwrite || start <= 0) text = value;
            else text = text.Substring(0, Math.Min(start, text.Length)) + value;
            return text;
        }

        public ICommentThreaded AddReply(string value, string author)
        {
            var r = new ThreadedComment(Worksheet, Row, Column, value, new Person(author ?? Worksheet?.WorkbookSet?.UserName)) { Parent = this };
            replies.Add(r);
            return r;
        }

        /// <summary>Puts a removed reply back at its place (an undo).</summary>
        internal void RestoreReply(int index, ThreadedComment reply)
        {
            reply.Parent = this;
            // The index is clamped to 0..Count, so an index past the end appends.
            replies.Insert(Math.Max(0, Math.Min(index, replies.Count)), reply);
        }

        /// <summary>Orders comments by date.</summary>
        public int CompareTo(ICommentThreaded other) => Nullable.Compare(Date, other?.Date);

        void ICommentThreaded.Delete()
        {
            if (Parent is ThreadedComment p) p.replies.Remove(this);
            else base.Delete();
        }

        public override bool IsLegacyComment() => false;

        public override string ToString() => text;
    }
}
