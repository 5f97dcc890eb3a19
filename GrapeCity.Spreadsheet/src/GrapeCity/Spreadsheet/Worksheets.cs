using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The sheets of a <see cref="Workbook"/>, in tab order.</summary>
    public sealed class Worksheets : IWorksheets, IEnumerable<Worksheet>
    {
        private readonly List<Worksheet> items = new List<Worksheet>();
        private readonly Workbook owner;

        internal Worksheets(Workbook owner) { this.owner = owner; }

        public int Count => items.Count;

        public Worksheet this[int index] => items[index];

        public Worksheet this[string name] => owner.FindSheet(name);

        public int IndexOf(Worksheet sheet) => items.IndexOf(sheet);

        public Worksheet Add() => Add(NextName());

        /// <summary>Adds a sheet at the end; the name must be new in the workbook.</summary>
        public Worksheet Add(string name)
        {
            if (string.IsNullOrEmpty(name))
                name = NextName();
            if (owner.FindSheet(name) != null)
                throw new ArgumentException("A sheet named '" + name + "' already exists.", nameof(name));
            return Insert(items.Count, name);
        }

        /// <summary>Adds a sheet at <paramref name="index"/> (made by the set's factory).</summary>
        public Worksheet Insert(int index, string name) => Insert(index, name, WorksheetType.Worksheet);

        /// <summary>
        /// Adds a sheet of <paramref name="type"/> at <paramref name="index"/> (made by the set's factory) and tells the
        /// workbook it was created (a chart sheet gets no chart data when <paramref name="createChartData"/> is false).
        /// </summary>
        public Worksheet Insert(int index, string name, WorksheetType type, bool initializeStyles = true, bool createChartData = true)
        {
            if (string.IsNullOrEmpty(name))
                name = NextName();
            if (owner.FindSheet(name) != null)
                throw new ArgumentException("A sheet named '" + name + "' already exists.", nameof(name));
            var factory = owner.WorkbookSet?.Factory ?? DefaultSpreadsheetFactory.Instance;
            var sheet = factory.NewWorksheet(name, type, owner);
            sheet.Type = type;
            InsertCore(index, sheet);
            owner.RaiseWorksheetCreated(sheet, initializeStyles, createChartData);
            return sheet;
        }

        /// <summary>Puts a sheet made for this workbook at <paramref name="index"/> (the workbook is not told of a creation).</summary>
        public void Insert(int index, Worksheet sheet)
        {
            InsertCore(index, sheet);
        }

        private void InsertCore(int index, Worksheet sheet)
        {
            if (sheet == null || items.Contains(sheet)) return;
            items.Insert(Math.Max(0, Math.Min(index, items.Count)), sheet);
            owner.Invalidate();
        }

        /// <summary>Moves a sheet to <paramref name="index"/> in the tab order; the workbook is told of the move.</summary>
        public void Move(Worksheet sheet, int index)
        {
            int oldIndex = items.IndexOf(sheet);
            if (oldIndex < 0) return;
            items.RemoveAt(oldIndex);
            items.Insert(Math.Max(0, Math.Min(index, items.Count)), sheet);
            owner.Invalidate();
            if (items.IndexOf(sheet) != oldIndex)
                owner.RaiseWorksheetMoved(sheet, oldIndex);
        }

        /// <summary>Removes a sheet; formulas naming it then give #REF!. The workbook is told of the removal.</summary>
        public void Remove(Worksheet sheet)
        {
            if (items.Remove(sheet))
            {
                owner.Invalidate();
                owner.OnWorksheetRemoved(sheet);
            }
        }

        private string NextName()
        {
            int n = items.Count + 1;
            while (owner.FindSheet("Sheet" + n.ToString(CultureInfo.InvariantCulture)) != null) n++;
            return "Sheet" + n.ToString(CultureInfo.InvariantCulture);
        }

        public IEnumerator<Worksheet> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();

        IWorksheet IWorksheets.this[int index] => this[index];

        IWorksheet IWorksheets.this[string name] => this[name];

        IWorksheet IWorksheets.Add() => Add();

        IWorksheet IWorksheets.Add(string name) => Add(name);

        IEnumerator<IWorksheet> IEnumerable<IWorksheet>.GetEnumerator()
        {
            foreach (var s in items) yield return s;
        }
    }
}
