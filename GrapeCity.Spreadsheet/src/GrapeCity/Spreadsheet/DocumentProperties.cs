/*
 * Holds a workbook's built-in document properties as settable values plus a keyword list. The
 * keywords convert to and from a single delimited text, and Clone copies everything.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The built-in document properties of a workbook (title, author, dates...).</summary>
    public class DocumentProperties
    {
        public string Title { get; set; }

        public string Subject { get; set; }

        public string Creator { get; set; }

        public string Manager { get; set; }

        public string Company { get; set; }

        public string Category { get; set; }

        public string Description { get; set; }

        public string ContentStatus { get; set; }

        public string HyperlinkBase { get; set; }

        public string Language { get; set; }

        public string LastModifiedBy { get; set; }

        public string Application { get; set; }

        public string ApplicationVersion { get; set; }

        public string Version { get; set; }

        public int Revision { get; set; }

        public DateTime Created { get; set; }

        public DateTime LastModified { get; set; }

        public List<string> Keywords { get; } = new List<string>();

        /// <summary>The keywords as one text, separated by "; ".</summary>
        public string GetKeywords() => string.Join("; ", Keywords);

        public void SetKeywords(string value)
        {
            // The list is cleared first, so a null or empty value leaves no keywords.
            Keywords.Clear();
            if (string.IsNullOrEmpty(value)) return;
            // Splits on either ';' or ',' and trims each piece, dropping the blank ones. For
            // example, "a; b,,c " gives a, b and c. GetKeywords joins them back with "; ", which
            // turns commas into semicolons.
            foreach (var k in value.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
                if (k.Trim().Length > 0) Keywords.Add(k.Trim());
        }

        public DocumentProperties Clone()
        {
            var k = new DocumentProperties();
            // Reflection copies each public property that has a setter. Keywords has only a
            // getter, so it is skipped here.
            foreach (var p in typeof(DocumentProperties).GetProperties())
                if (p.CanWrite) p.SetValue(k, p.GetValue(this));
            // The keywords are added to the copy's own list, so the two objects never share one
            // list.
            k.Keywords.AddRange(Keywords);
            return k;
        }
    }
}
