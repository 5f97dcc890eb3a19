using System.Collections.Generic;
using System.Globalization;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The workbook set of the grid: a worksheet-model workbook set whose workbooks and sheets the
    /// grid's factory makes, with the import context the grid reads files through, the evaluation
    /// context of its formulas, and one shared instance of each row and column formula.
    /// </summary>
    public class SpreadWorkbookSet : WorkbookSet
    {
        private readonly Dictionary<Expression, Expression> interned = new Dictionary<Expression, Expression>();
        private readonly Dictionary<Expression, int> internCounts = new Dictionary<Expression, int>();
        private SpreadWinEvaluationContext evaluationContext;

        public SpreadWorkbookSet(SpreadsheetFactoryBridge factory, CultureInfo culture, bool attachCulture)
            : base(factory, culture, attachCulture)
        {
        }

        /// <summary>The context the set's formulas are evaluated in (at the active sheet of the active workbook).</summary>
        public SpreadWinEvaluationContext EvaluationContext
        {
            get
            {
                if (evaluationContext == null)
                    evaluationContext = new SpreadWinEvaluationContext(ActiveWorkbook?.ActiveSheet);
                return evaluationContext;
            }
        }

        /// <summary>True when a UI manager is registered.</summary>
        internal bool IsUIManagerAvailable() => UIManager != null;

        /// <summary>The import context files are read into the set's workbooks with.</summary>
        internal virtual SpreadBaseImportContext CreateImportContext()
        {
            return null;
        }

        /// <summary>
        /// The one instance of a formula equal to <paramref name="expression"/> kept by the set (the
        /// formula itself when it is the first), counted once more.
        /// </summary>
        internal Expression InternExpression(Expression expression)
        {
            if (expression == null)
                return null;
            Expression kept;
            if (!interned.TryGetValue(expression, out kept))
            {
                interned[expression] = kept = expression;
                internCounts[kept] = 0;
            }
            internCounts[kept]++;
            return kept;
        }

        /// <summary>Counts a kept formula once less; it is forgotten when nothing uses it.</summary>
        internal void RemoveExpression(Expression expression)
        {
            Expression kept;
            if (expression == null || !interned.TryGetValue(expression, out kept))
                return;
            if (--internCounts[kept] <= 0)
            {
                interned.Remove(kept);
                internCounts.Remove(kept);
            }
        }
    }
}
