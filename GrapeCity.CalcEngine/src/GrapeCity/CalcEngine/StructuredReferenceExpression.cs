using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// A structured reference ("Table1[Col]", "Table1[[#Headers],[A]:[B]]", "[@Col]"): the parts of a table
    /// <see cref="Specifiers"/> names (none: its data) of columns <see cref="FirstColumn"/>..<see cref="LastColumn"/>
    /// (null: all), found when evaluated through the table of that name (no name: the table holding the formula's cell).
    /// </summary>
    [Serializable]
    public sealed class StructuredReferenceExpression : Expression
    {
        public StructuredReferenceExpression(string tableName, StructuredItemSpecifiers specifiers, string firstColumn, string lastColumn)
        {
            TableName = tableName;
            Specifiers = specifiers;
            FirstColumn = firstColumn;
            LastColumn = lastColumn;
        }

        public string TableName { get; }

        public StructuredItemSpecifiers Specifiers { get; }

        public string FirstColumn { get; }

        public string LastColumn { get; }

        public override Expression Rewrite(Func<ReferenceExpression, Expression> map) => this;

        /// <summary>The cells named, through the table; #REF! when the table or a column is missing, #VALUE! for this row outside its data.</summary>
        internal object Resolve(IEvaluationContext ctx)
        {
            var table = (ctx.ReferenceSource as IStructuredReferenceSource)?.FindTable(TableName, ctx.ContextRow, ctx.ContextColumn);
            if (table == null) return CalcError.Reference;
            int first = FirstColumn == null ? -1 : table.GetColumnIndex(FirstColumn);
            int last = LastColumn == null ? first : table.GetColumnIndex(LastColumn);
            if (FirstColumn != null && (first < 0 || last < 0)) return CalcError.Reference;
            if (table.TryGetRange(Specifiers, Math.Min(first, last), Math.Max(first, last), ctx.ContextRow, out var range)) return range;
            return Specifiers == StructuredItemSpecifiers.ThisRow ? CalcError.Value : CalcError.Reference;
        }

        /// <summary>The reference as formula text.</summary>
        public override string ToString()
        {
            string columns = FirstColumn == null ? null : "[" + Escape(FirstColumn) + "]" + (LastColumn == null ? string.Empty : ":[" + Escape(LastColumn) + "]");
            if (Specifiers == StructuredItemSpecifiers.ThisRow)
                return TableName + "[@" + (LastColumn == null && FirstColumn != null && Regex.IsMatch(FirstColumn, @"^\w+$") ? FirstColumn : columns) + "]";
            var parts = new List<string>();
            if (Specifiers == StructuredItemSpecifiers.All) parts.Add("[#All]");
            else
            {
                if ((Specifiers & StructuredItemSpecifiers.ThisRow) != 0) parts.Add("[#This Row]");
                if ((Specifiers & StructuredItemSpecifiers.Headers) != 0) parts.Add("[#Headers]");
                if ((Specifiers & StructuredItemSpecifiers.Data) != 0) parts.Add("[#Data]");
                if ((Specifiers & StructuredItemSpecifiers.Totals) != 0) parts.Add("[#Totals]");
            }
            if (parts.Count == 0 && LastColumn == null && FirstColumn != null) return TableName + "[" + Escape(FirstColumn) + "]";
            if (columns != null) parts.Add(columns);
            return TableName + "[" + string.Join(",", parts) + "]";
        }

        /// <summary>A column name with the characters a structured reference escapes ([ ] # ') escaped by '.</summary>
        private static string Escape(string name) => Regex.Replace(name ?? string.Empty, @"([\[\]#'])", "'$1");
    }
}
