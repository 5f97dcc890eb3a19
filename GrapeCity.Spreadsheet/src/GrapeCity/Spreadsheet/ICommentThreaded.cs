using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A threaded comment on a cell, with its replies.</summary>
    public interface ICommentThreaded
    {
        int Row { get; }

        int Column { get; }

        Person Author { get; }

        DateTime? Date { get; }

        bool Resolved { get; set; }

        /// <summary>The comment a reply answers, or null.</summary>
        ICommentThreaded Parent { get; }

        IList<ICommentThreaded> Replies { get; }

        int Count { get; }

        /// <summary>The text of the comment.</summary>
        string Text();

        /// <summary>Sets the text (at <paramref name="start"/>, replacing all when <paramref name="overwrite"/>); gives the new text.</summary>
        string Text(string text, int start, bool overwrite);

        ICommentThreaded AddReply(string text, string author);

        int CompareTo(ICommentThreaded other);

        void Delete();
    }
}
