using System;
using System.Collections;
using System.IO;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// The shared formulas of the sheet being read from a BIFF file. A cell of a shared range
	/// names the range by its first cell and gets the tokens back from here. The first cell
	/// itself is read before the range's record, so its reference is kept as unfound and its
	/// formula is set once the record arrives.
	/// </summary>
	internal class SharedFormulaList
	{
		private class SharedFormula
		{
			internal int RowFirst, RowLast, ColFirst, ColLast;
			internal byte[] Formula, Extra;

			internal bool Contains(int row, int col)
			{
				return row >= RowFirst && row <= RowLast && col >= ColFirst && col <= ColLast;
			}
		}

		private RalraNo spread;
		private SheetView sheet;
		private ArrayList formulas = new ArrayList();
		private ArrayList unfound = new ArrayList();

		public SharedFormulaList(RalraNo spread)
		{
			this.spread = spread;
		}

		public SharedFormulaList(SheetView sheet)
		{
			this.sheet = sheet;
		}

		public void Clear()
		{
			formulas.Clear();
			unfound.Clear();
		}

		/// <summary>
		/// The tokens of the shared formula whose range holds the cell; false when none does.
		/// </summary>
		public bool GetSharedFormula(int row, int col, ref byte[] formula, ref byte[] extra)
		{
			foreach (SharedFormula f in formulas)
			{
				if (f.Contains(row, col))
				{
					formula = f.Formula;
					extra = f.Extra;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Keeps a cell whose shared formula has not been read yet.
		/// </summary>
		public void AddUnfoundFormulaReference(int sheet, int row, int col)
		{
			foreach (int[] cell in unfound)
				if (cell[0] == sheet && cell[1] == row && cell[2] == col)
					return;
			unfound.Add(new int[] { sheet, row, col });
		}

		/// <summary>
		/// Records a shared formula and sets it on the unfound cells of its range.
		/// </summary>
		public void AddSharedFormula(int sheetIndex, int rowFirst, int rowLast, short colFirst, short colLast, byte[] formula, byte[] extra,
			ArrayList externNames, ArrayList customNames, ArrayList sources, ExcelWarningList warnings)
		{
			SharedFormula shared = new SharedFormula();
			shared.RowFirst = rowFirst;
			shared.RowLast = rowLast;
			shared.ColFirst = colFirst;
			shared.ColLast = colLast;
			shared.Formula = formula;
			shared.Extra = extra;
			formulas.Add(shared);

			for (int i = unfound.Count - 1; i >= 0; i--)
			{
				int[] cell = (int[])unfound[i];
				if (cell[0] != sheetIndex || !shared.Contains(cell[1], cell[2]))
					continue;
				unfound.RemoveAt(i);
				SetFormula(sheetIndex, cell[1], cell[2], shared, externNames, customNames, sources, warnings);
			}
		}

		private SheetView GetSheet(int sheetIndex)
		{
			if (spread != null)
				return sheetIndex >= 0 && sheetIndex < spread.Sheets.Count ? spread.Sheets[sheetIndex] : null;
			return sheet;
		}

		private void SetFormula(int sheetIndex, int row, int col, SharedFormula shared,
			ArrayList externNames, ArrayList customNames, ArrayList sources, ExcelWarningList warnings)
		{
			SheetView view = GetSheet(sheetIndex);
			if (view == null || shared.Formula == null)
				return;
			BinaryReader reader = new BinaryReader(new MemoryStream(shared.Formula));
			BinaryReader extraReader = shared.Extra == null ? null : new BinaryReader(new MemoryStream(shared.Extra));
			ExcelFormula tokens = new ExcelFormula(reader, extraReader, sheetIndex, row, col, view.ReferenceStyle != ReferenceStyle.R1C1);
			CalcError error = null;
			Expression expr = tokens.ToSpreadExpression(externNames, customNames, this, sources, false, ref error);
			if (warnings != null && tokens.WarningMessages != null)
				warnings.AddWarnings(tokens.WarningMessages);
			if (expr != null && view.DataModel is IExpressionSupport)
				((IExpressionSupport)view.DataModel).SetExpression(row, col, expr);
			else if (expr == null && error != null)
				view.SetValue(row, col, error);
			reader.Close();
			if (extraReader != null)
				extraReader.Close();
		}
	}
}
