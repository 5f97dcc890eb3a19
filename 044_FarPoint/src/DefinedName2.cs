/*
 * Keeps the dependency list for one defined name in the spreadsheet calc engine and keeps those
 * dependents in step when the name is renamed, rebound or moved between sheets. Cell, row, column,
 * other-name and expression-node dependents sit in separate sets that stay null until the first
 * Add call. A rename rewrites every dependent formula through the recursive GetUpdatedExpression.
 * Rebind, ReleaseFromSheets and ResolveAgainstSheets move dependents between this instance and
 * other DefinedName2 entries found by sheet-level or model-level lookups. After a move, the names
 * that received dependents are refreshed with ClearEvaluatedFlags, then ClearDirtyFlags, then
 * UpdateDependents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FarPoint.Win.Spread.Model;
using FarPoint.CalcEngine;

[Serializable]
internal class DefinedName2
{
	/// <summary>
	/// Set from the settings constructor, or from model.calcContext when the model constructor gets
	/// a non-null model; otherwise left null.
	/// </summary>
	DefaultSheetDataModel.CalcSettings calcSettings;
	string name;
	Expression expression;
	/// <summary>
	/// The four dependent sets below stay null until their Add method first runs, so every loop
	/// over them first checks for null.
	/// </summary>
	internal HashSet<CellCalc> CellDependents;
	internal HashSet<RowCalc> RowDependents;
	internal HashSet<ColumnCalc> ColumnDependents;
	/// <summary>
	/// Names whose expressions refer to this name; a rename rewrites their Expression, and the flag
	/// and update walks recurse into them.
	/// </summary>
	internal HashSet<DefinedName2> NameDependents;
	string comment = string.Empty;
	/// <summary>
	/// Holds the names that this instance is recursing into during ClearDirtyFlags,
	/// ClearEvaluatedFlags or UpdateDependents, so a cycle of names ends instead of recursing
	/// forever.
	/// </summary>
	List<DefinedName2> visiting = new List<DefinedName2>();
	/// <summary>
	/// Null when the settings constructor is used; Rebind, ReleaseFromSheets and
	/// ResolveAgainstSheets branch on whether it is set.
	/// </summary>
	DefaultSheetDataModel sheetModel;
	/// <summary>
	/// Calc nodes whose Owner and Index hold an expression that refers to this name; they are
	/// reached only through Owner members.
	/// </summary>
	internal HashSet<CalcNode> ExpressionDependents;

	/// <summary>
	/// Leaves sheetModel null, so this instance takes the no-sheet-model branches that look names
	/// up in each sheet's nameCommentTable.
	/// </summary>
	public DefinedName2(DefaultSheetDataModel.CalcSettings settings, string name)
	{
		this.calcSettings = settings;
		this.name = name;
	}

	public string Name
	{
		get { return name; }
		// The comparison ignores letter case, so a new value that differs only in case is dropped
		// and the stored name does not change. Any other value rewrites the dependents and then
		// stores the new name, with sheetModel passed as the source for external-name matching.
		set
		{
			if (String.Compare(name, value, true) != 0)
			{
				process_custom_name_changed(name, value, sheetModel);
			}
		}
	}

	internal DefaultSheetDataModel SheetModel
	{
		get { return sheetModel; }
	}

	/// <summary>
	/// A null model leaves both sheetModel and calcSettings null.
	/// </summary>
	public DefinedName2(DefaultSheetDataModel model, string name)
	{
		sheetModel = model;
		this.name = name;
		if(model != null)
			this.calcSettings = model.calcContext;
	}

    public string Comment
    {
        get { return comment; }
        set { comment = value; }
    }

	/// <summary>
	/// Evaluated flags are cleared on the dependents before the swap and dirty flags after it; the
	/// Expression setter below does neither step.
	/// </summary>
	public void SetExpression(Expression expr)
	{
		ClearEvaluatedFlags();
		expression = expr;
		ClearDirtyFlags();
	}
    public Expression Expression
	{
		get { return expression; }
		// Assigns only and touches no dependent flags; the rename path uses this setter for
		// dependent names.
		set { expression = value; }
	}

	/// <summary>
	/// Rebuilds an expression tree, replacing references to oldName with newName. The tree is
	/// walked recursively and a node is rebuilt only when one of its children came back as a
	/// different instance; otherwise the same object is returned, so callers can compare references
	/// to see whether anything changed. Example: renaming Rate to Tax in Rate+1 makes a new
	/// NameExpression for the left operand and keeps the constant, so a new
	/// BinaryOperatorExpression is built over both.
	/// </summary>
	private Expression GetUpdatedExpression(Expression expr, string newName, string oldName, object source)
	{
		if (expr is NameExpression)
		{
			if (string.Compare(((NameExpression)expr).Name, oldName, true) == 0)
			{
				return new NameExpression(newName);
			}
		}
		else if (expr is ExternalNameExpression)
		{
			// An external name matches only when the name compares equal ignoring case and its
			// Source is the same object reference as the source that was passed in.
			if (string.Compare(((ExternalNameExpression)expr).Name.ToLower(), oldName, true) == 0 && source == ((ExternalNameExpression)expr).Source)
			{
				ExternalNameExpression x = (ExternalNameExpression)expr;
				return new ExternalNameExpression(x.Source, newName);
			}
		}
		else if (expr is UnaryOperatorExpression)
		{
			UnaryOperatorExpression x = (UnaryOperatorExpression)expr;
			Expression z = GetUpdatedExpression(x.Arg, newName, oldName, source);
			// A reference check, not a structural one: an unchanged child comes back as the
			// identical instance.
			if (z != x.Arg)
			{
				return new UnaryOperatorExpression(x.Operator, z);
			}
		}
		else if (expr is BinaryOperatorExpression)
		{
			BinaryOperatorExpression x = (BinaryOperatorExpression)expr;
			Expression z = GetUpdatedExpression(x.Arg0, newName, oldName, source);
			Expression aa = GetUpdatedExpression(x.Arg1, newName, oldName, source);
			if (z != x.Arg0 || aa != x.Arg1)
			{
				return new BinaryOperatorExpression(x.Operator, z, aa);
			}
		}
        else if (expr is MultiRangeExpression) 
        {
            MultiRangeExpression x = (MultiRangeExpression)expr;
            Expression z = GetUpdatedExpression(x.FirstReference, newName, oldName, source);
            Expression aa = GetUpdatedExpression(x.LastReference, newName, oldName, source);
            // Both ends of a multi-range are rewritten, and the range is rebuilt when either end
            // changed.
            if (z != x.FirstReference || aa != x.LastReference)
            {
                return new MultiRangeExpression(z, aa );
            }
        }
		else if (expr is FunctionExpression)
		{
			FunctionExpression x = (FunctionExpression)expr;
			bool y = false;
			FunctionInfo function = x.Function;
			Expression[] aa = new Expression[x.ArgCount];
			for (int i = 0; i < x.ArgCount; i++)
			{
				// Arguments whose values the function ignores are not rewritten and keep the
				// original in the new argument array; a function with unknown info has every
				// argument rewritten.
				if (function == null || !function.IgnoresValues(i))
				{
					Expression z = GetUpdatedExpression(x.GetArg(i), newName, oldName, source);
					if (z != x.GetArg(i)) y = true;
					aa[i] = z;
				}
				else aa[i] = x.GetArg(i);
			}
			// The rebuilt call keeps the resolved FunctionInfo when there is one, or else the bare
			// function name, so calls to unknown functions keep their name.
			if (y) return x.Function != null ? new FunctionExpression(x.Function, aa) : new FunctionExpression(x.FunctionName, aa);
		}
		else if (expr is ParenthesesExpression)
		{
			ParenthesesExpression x = (ParenthesesExpression)expr;
			Expression y = GetUpdatedExpression(x.Arg, newName, oldName, source);
			if (y != x.Arg) return new ParenthesesExpression(y);
		}
		// Node kinds not handled above are returned unchanged, as are nodes whose children did not
		// change.
		return expr;
	}

	/// <summary>
	/// The rewritten formula is written back even when it is the same instance. UpdateSheetRow and
	/// UpdateSheetColumn follow the same read-rewrite-store pattern on the row and column formula
	/// arrays.
	/// </summary>
	private void UpdateSheetTableCell(CellCalc cell, string newName, string oldName, object source)
	{
		DefaultSheetDataModel x = cell.SheetModel;
		Expression y = (Expression)x.cellFormulas2[cell.Row, cell.Column];
		x.cellFormulas2[cell.Row, cell.Column] = GetUpdatedExpression(y, newName, oldName, source);
	}

	private void UpdateSheetRow(RowCalc row, string newName, string oldName, object source)
	{
		DefaultSheetDataModel x = row.Sheet;
		Expression z = (Expression)x.rowFormulas3[row.Row];
		x.rowFormulas3[row.Row] = GetUpdatedExpression(z, newName, oldName, source);
	}

	private void UpdateSheetColumn(ColumnCalc column, string newName, string oldName, object source)
	{
		DefaultSheetDataModel x = column.SheetModel;
		Expression z = (Expression)x.columnFormulas2[column.Column];
		x.columnFormulas2[column.Column] = GetUpdatedExpression(z, newName, oldName, source);
	}

	/// <summary>
	/// Runs the parser's AdjustExpressionByCustomName on the stored formula of every cell, row,
	/// column and expression dependent, each against the sheet model that owns it, and stores the
	/// result back. One Parser instance serves all dependents.
	/// </summary>
	internal void AdjustAllExpressions()
	{
		Parser par = new Parser();
		if (CellDependents != null)
		{
			foreach (CellCalc x in CellDependents)
			{
				DefaultSheetDataModel sdm = x.SheetModel;
				SparseMatrix table = sdm.cellFormulas2;
				Expression exp = (Expression)table[x.Row, x.Column];
				exp = par.AdjustExpressionByCustomName(exp, sdm);
				table[x.Row, x.Column] = exp;
			}
		}
		if (RowDependents != null)
		{
			foreach (RowCalc x in RowDependents)
			{
				DefaultSheetDataModel sdm = x.Sheet;
				SparseArray2 table = sdm.rowFormulas3;
				Expression exp = (Expression)table[x.Row];
				exp = par.AdjustExpressionByCustomName(exp, sdm);
				table[x.Row] = exp;
			}
		}
		if (ColumnDependents != null)
		{
			foreach (ColumnCalc x in ColumnDependents)
			{
				DefaultSheetDataModel sdm = x.SheetModel;
				SparseArray2 table = sdm.columnFormulas2;
				Expression exp = (Expression)table[x.Column];
				exp = par.AdjustExpressionByCustomName(exp, sdm);
				table[x.Column] = exp;
			}
		}
		if (ExpressionDependents != null)
		{
			foreach (CalcNode x in ExpressionDependents)
			{
				// The value from Owner.m_h at the node's Index is adjusted against Owner._b, and
				// the result is passed to Owner.m_k with the same Index.
				Expression exp = par.AdjustExpressionByCustomName(x.Owner.m_h(x.Index), x.Owner._b);
				x.Owner.m_k(x.Index, exp);
			}
		}
	}

	/// <summary>
	/// Rewrites every dependent's formula from oldName to newName, matching case-insensitively,
	/// then stores newName. Dependent names take the rewritten tree through the Expression setter,
	/// so their flags are not cleared here. The dependent sets themselves are not changed.
	/// </summary>
	private void process_custom_name_changed(string oldName, string newName, object source)
	{
		if (String.Compare(oldName, newName, true) != 0)
		{
			if (CellDependents != null)
			{
				foreach (CellCalc x in CellDependents)
				{
					UpdateSheetTableCell(x, newName, oldName, source);
				}
			}
			if (RowDependents != null)
			{
				foreach (RowCalc x in RowDependents)
				{
					UpdateSheetRow(x, newName, oldName, source);
				}
			}
			if (ColumnDependents != null)
			{
				foreach (ColumnCalc x in ColumnDependents)
				{
					UpdateSheetColumn(x, newName, oldName, source);
				}
			}
			if (NameDependents != null)
			{
				foreach (DefinedName2 x in NameDependents)
				{
					// Dependent names are rewritten once, with no visiting guard, because this
					// loop does not recurse into their own dependents.
					x.Expression = GetUpdatedExpression(x.Expression, newName, oldName, source);
				}
			}
			if (ExpressionDependents != null)
			{
				foreach (CalcNode x in ExpressionDependents) {
					x.Owner.m_k(x.Index, GetUpdatedExpression(x.Owner.m_h(x.Index), newName, oldName, source));
				}
			}
		}
		// Assigned on every call, including when the names compare equal.
		this.name = newName;
	}

	/// <summary>
	/// Creates the set when it is null and returns it. Callers that pass a non-null set can ignore
	/// the return value.
	/// </summary>
	private HashSet<DefinedName2> add_name_set(HashSet<DefinedName2> set, DefinedName2 item)
	{
		if (set == null)
		{
			set = new HashSet<DefinedName2>();
		}
		if (!set.Contains(item))
		{
			set.Add(item);
		}
		return set;
	}

	/// <summary>
	/// Hands each dependent to the DefinedName2 entry that should now own it. Dependents move off
	/// this instance only when the model-level entry from FindCustomNameEntry exists; those moves
	/// are recorded and removed from this instance after each loop. The rows, columns and
	/// expression nodes below repeat the cell logic with their own Add and Remove methods. The
	/// entries that received moved dependents are collected in x and refreshed at the end.
	/// </summary>
	public void Rebind()
	{
		HashSet<DefinedName2> x = new HashSet<DefinedName2>();
		if (CellDependents != null)
		{
			HashSet<CellCalc> sr = new HashSet<CellCalc>();
			foreach (CellCalc sref in CellDependents)
			{
				// A set sheetModel means the name belongs to a model, so the dependent may be on
				// that sheet or on another one.
				if (sheetModel != null)
				{
					if (sref.SheetModel != sheetModel)//not the same as the model of the name for custom names
					{
						DefaultSheetDataModel sheet = sref.SheetModel;
						// A dependent on another sheet first looks for a name of the same spelling
						// on its own sheet.
						DefinedName2 nameInfo = sheet.FindModelScopeName(this.Name);
						if (nameInfo == null)
						{
							// If there is no sheet-level name, the model's custom entry takes the
							// dependent. If that entry is gone, the calc context's sheetNames
							// table is tried instead; in that case the dependent is added there
							// but also stays on this instance.
							DefinedName2 ni = sheetModel.FindCustomNameEntry(this.name);
							if (ni == null)
							{   //The name may be removed from the model.
								//Try to find it in the sheet name table.
								ni = (DefinedName2)sheetModel.calcContext.sheetNames[this.name];

							}
							else
							{
								// Recorded for removal only after the loop, because removing from
								// CellDependents while it is being enumerated would throw.
								sr.Add(sref);
								add_name_set(x, ni);
							}
							if (ni != null)
								ni.AddCellDependent(sref);
						}
						else
						{
							// If the dependent's sheet has its own name, the dependent moves to
							// that sheet-level name, but only while the model still has the custom
							// entry; otherwise it goes to the sheetNames entry and stays here as
							// well.
							DefinedName2 ni = sheetModel.FindCustomNameEntry(this.name);
							if (ni != null)
							{
								nameInfo.AddCellDependent(sref);
								add_name_set(x, nameInfo);
								sr.Add(sref);
							}
							else
							{
								ni = (DefinedName2)sheetModel.calcContext.sheetNames[this.name];
								if (ni != null)
									ni.AddCellDependent(sref);
							}
						}
					}
					else
					{
						// A dependent on the name's own sheet goes to the model's custom entry, or
						// to the sheetNames fallback when that entry is missing.
						DefinedName2 ni = sheetModel.FindCustomNameEntry(this.name);
						if (ni == null)
						{
							//The name may be removed from the model.
							//Try to find it in the sheet name table.
							ni = (DefinedName2)sheetModel.calcContext.sheetNames[this.name];
						}
						else
						{
							add_name_set(x, ni);
							sr.Add(sref);
						}
						if (ni != null)
							ni.AddCellDependent(sref);
					}
				}
				else
				{
					// With no sheet model, the dependent is also registered on the
					// nameCommentTable entry of its own sheet when one exists, and it is not
					// removed from this instance.
					DefaultSheetDataModel sheet = sref.SheetModel;
					DefinedName2 s = (DefinedName2)sheet.nameCommentTable[Name];
					if (s != null)
						s.AddCellDependent(sref);
				}
			}
			// Deferred removal: sr holds only the dependents that were moved to a custom or
			// sheet-level entry.
			foreach (CellCalc sref in sr)
			{
				this.RemoveCellDependent(sref);
			}
		}
		// Same decision tree as for cells, applied to row dependents through RowCalc.Sheet.
		if (RowDependents != null)
		{
			HashSet<RowCalc> sr = new HashSet<RowCalc>();
			foreach (RowCalc cref in RowDependents)
			{
				if (sheetModel != null)
				{
					if (cref.Sheet != sheetModel)
					{
						DefaultSheetDataModel sheet = cref.Sheet;
						DefinedName2 nameInfo = sheet.FindModelScopeName(this.Name);
						if (nameInfo == null)
						{
							DefinedName2 ni = sheetModel.FindCustomNameEntry(this.name);
							if (ni == null)
							{   //The name may be removed from the model.
								//Try to find it in the sheet name table.
								ni = (DefinedName2)sheetModel.calcContext.sheetNames[this.name];
							}
							else
							{
								sr.Add(cref);
								add_name_set(x, ni);
							}
							if (ni != null)
								ni.AddRowDependent(cref);
						}
						else
						{
							DefinedName2 ni = sheetModel.FindCustomNameEntry(this.name);
							if (ni != null)
							{
								nameInfo.AddRowDependent(cref);
								add_name_set(x, nameInfo);
								sr.Add(cref);
							}
							else
							{
								ni = (DefinedName2)sheetModel.calcContext.sheetNames[this.name];
								if(ni != null)
									ni.AddRowDependent(cref);
							}
						}
					}
					else
					{
						DefinedName2 ni = sheetModel.FindCustomNameEntry(this.name);
						if (ni == null)
						{
							//The name may be removed from the model.
							//Try to find it in the sheet name table.
							ni = (DefinedName2)sheetModel.calcContext.sheetNames[this.name];
						}
						else
						{
							add_name_set(x, ni);
							sr.Add(cref);
						}
						if (ni != null)
							ni.AddRowDependent(cref);
					}
				}
				else
				{
					DefaultSheetDataModel sheet = cref.Sheet;
					DefinedName2 s = (DefinedName2)sheet.nameCommentTable[Name];
					if (s != null)
						s.AddRowDependent(cref);
				}
			}

			foreach (RowCalc cref in sr)
			{
				this.RemoveRowDependent(cref);
			}
		}
		// Same decision tree as for cells, applied to column dependents.
		if (ColumnDependents != null)
		{
			HashSet<ColumnCalc> sr = new HashSet<ColumnCalc>();
			foreach (ColumnCalc rref in ColumnDependents)
			{
				if (sheetModel != null)
				{
					if (rref.SheetModel != sheetModel)
					{
						DefaultSheetDataModel sheet = rref.SheetModel;
						DefinedName2 nameInfo = sheet.FindModelScopeName(this.Name);
						if (nameInfo == null)
						{
							DefinedName2 ni = sheetModel.FindCustomNameEntry(this.name);
							if (ni == null)
							{   //The name may be removed from the model.
								//Try to find it in the sheet name table.
								ni = (DefinedName2)sheetModel.calcContext.sheetNames[this.name];
							}
							else
							{
								sr.Add(rref);
								add_name_set(x, ni);
							}
							if (ni != null)
								ni.AddColumnDependent(rref);
						}
						else
						{
							DefinedName2 ni = sheetModel.FindCustomNameEntry(this.name);
							if (ni != null)
							{
								nameInfo.AddColumnDependent(rref);
								add_name_set(x, nameInfo);
								sr.Add(rref);
							}
							else
							{
								ni = (DefinedName2)sheetModel.calcContext.sheetNames[this.name];
								if (ni != null)
									ni.AddColumnDependent(rref);
							}
						}
					}
					else
					{
						DefinedName2 ni = sheetModel.FindCustomNameEntry(this.name);
						if (ni == null)
						{
							//The name may be removed from the model.
							//Try to find it in the sheet name table.
							ni = (DefinedName2)sheetModel.calcContext.sheetNames[this.name];
						}
						else
						{
							add_name_set(x, ni);
							sr.Add(rref);
						}
						if (ni != null)
							ni.AddColumnDependent(rref);
					}
				}
				else
				{
					DefaultSheetDataModel sheet = rref.SheetModel;
					DefinedName2 s = (DefinedName2)sheet.nameCommentTable[Name];
					if (s != null)
						s.AddColumnDependent(rref);
				}
			}
			foreach (ColumnCalc rref in sr)
			{
				this.RemoveColumnDependent(rref);
			}
		}
		// Same decision tree for expression nodes, where the owning sheet is Owner._b.
		if (ExpressionDependents != null) {
			HashSet<CalcNode> dialogidlist = new HashSet<CalcNode> ();
			foreach (CalcNode dlgref in ExpressionDependents) {
				if (sheetModel != null) {
					if (dlgref.Owner._b != sheetModel)//not the same as the model of the name for custom names
					{
						DefaultSheetDataModel sheet = dlgref.Owner._b;
						DefinedName2 nameInfo = sheet.FindModelScopeName (this.Name);
						if (nameInfo == null) {
							DefinedName2 ni = sheetModel.FindCustomNameEntry (this.name);
							if (ni == null) {   //The name may be removed from the model.
								//Try to find it in the sheet name table.
								ni = (DefinedName2)sheetModel.calcContext.sheetNames [this.name];

							} else {
								dialogidlist.Add (dlgref);
								add_name_set (x, ni);
							}
							if (ni != null)
								ni.AddExpressionDependent (dlgref);
						} else {
							DefinedName2 ni = sheetModel.FindCustomNameEntry (this.name);
							if (ni != null) {
								nameInfo.AddExpressionDependent (dlgref);
								add_name_set (x, nameInfo);
								dialogidlist.Add (dlgref);
							} else {
								ni = (DefinedName2)sheetModel.calcContext.sheetNames [this.name];
								if (ni != null)
									ni.AddExpressionDependent (dlgref);
							}
						}
					} else {
						DefinedName2 ni = sheetModel.FindCustomNameEntry (this.name);
						if (ni == null) {
							//The name may be removed from the model.
							//Try to find it in the sheet name table.
							ni = (DefinedName2)sheetModel.calcContext.sheetNames [this.name];
						} else {
							add_name_set (x, ni);
							dialogidlist.Add (dlgref);
						}
						if (ni != null)
							ni.AddExpressionDependent (dlgref);
					}
				} else {
					DefaultSheetDataModel sheet = dlgref.Owner._b;
					DefinedName2 s = (DefinedName2)sheet.nameCommentTable [Name];
					if (s != null)
						s.AddExpressionDependent (dlgref);
				}
			}
			foreach (CalcNode dlgref in dialogidlist) {
				this.RemoveExpressionDependent (dlgref);
			}
		}
		// Each entry that gained dependents is refreshed in a fixed order: evaluated flags are
		// cleared, then dirty flags, then its dependents are updated.
		foreach (DefinedName2 ni in x)
		{
			ni.ClearEvaluatedFlags();
			ni.ClearDirtyFlags();
			ni.UpdateDependents();
		}
	}

    /// <summary>
    /// Moves dependents from model into this instance. With a sheet model, every dependent is taken
    /// when both names belong to the same sheet model; otherwise only dependents on this sheet are
    /// taken, and they are removed from model afterwards. Without a sheet model, each dependent of
    /// model is first detached from the nameCommentTable entry with this name in every sheet of
    /// list, then added here. The list is expected to hold only DefaultSheetDataModel objects,
    /// since each element is cast to one. A null model does nothing.
    /// </summary>
    public void ReleaseFromSheets(DefinedName2 model, System.Collections.ArrayList list)
    {
        // One set of moved items is shared across all four kinds; the row, column and node
        // removals pick out their own kind with OfType.
        HashSet<object> sm = new HashSet<object>();
        if (model != null)
        {
            if (sheetModel != null)
            {
                if (model.CellDependents != null)
                {
                    foreach (CellCalc x in model.CellDependents)
                    {
                        if (model.SheetModel == sheetModel)
                        {
                            AddCellDependent(x);
                            sm.Add(x);
                        }
                        else if (x.SheetModel == sheetModel)
                        {
                            AddCellDependent(x);
                            sm.Add(x);
                        }
                    }
                    // This loop casts every element to CellCalc, which works only because the cell
                    // block runs first while sm holds nothing but cells; moving it after another
                    // block would throw an InvalidCastException.
                    foreach (CellCalc x in sm)
                    {
                        model.RemoveCellDependent(x);
                    }
                }
                if (model.RowDependents != null)
                {
                    foreach (RowCalc x in model.RowDependents)
                    {
                        if (model.SheetModel == sheetModel)
                        {
                            AddRowDependent(x);
                            sm.Add(x);
                        }
                        else if (x.Sheet == sheetModel)
                        {
                            AddRowDependent(x);
                            sm.Add(x);
                        }
                    }
                    foreach (RowCalc x in sm.OfType<RowCalc>())
                    {
                        model.RemoveRowDependent(x);
                    }
                }
                if (model.ColumnDependents != null)
                {
                    foreach (ColumnCalc x in model.ColumnDependents)
                    {
                        if (model.SheetModel == sheetModel)
                        {
                            AddColumnDependent(x);
                            sm.Add(x);
                        }
                        else if (x.SheetModel == sheetModel)
                        {
                            AddColumnDependent(x);
                            sm.Add(x);
                        }
                    }
                    foreach (ColumnCalc x in sm.OfType<ColumnCalc>())
                    {
                        model.RemoveColumnDependent(x);
                    }
                }

                if (model.ExpressionDependents != null)
                {
                    foreach (CalcNode x in model.ExpressionDependents)
                    {
                        if (model.SheetModel == sheetModel || x.Owner._b == sheetModel)
                        {
                            AddExpressionDependent(x);
                            sm.Add(x);
                        }
                    }
                    foreach (CalcNode x in sm.OfType<CalcNode>())
                    {
                        model.RemoveExpressionDependent(x);
                    }
                }
            }
            else
            {
                // No sheet model: every dependent is taken over, not only those on one sheet.
                if (model.CellDependents != null)
                {
                    foreach (CellCalc x in model.CellDependents)
                    {
                        foreach (DefaultSheetDataModel sheet in list)
                        {

                            DefinedName2 nd = (DefinedName2)sheet.nameCommentTable[this.Name];
                            if (nd != null)
                                nd.RemoveCellDependent(x);
                        }
                        AddCellDependent(x);
                    }
                    // The emptied cell, row and column sets are set to null rather than cleared.
                    model.CellDependents = null;
                }
                if (model.RowDependents != null)
                {
                    foreach (RowCalc x in model.RowDependents)
                    {
                        foreach (DefaultSheetDataModel sheet in list)
                        {

                            DefinedName2 nd = (DefinedName2)sheet.nameCommentTable[this.Name];
                            if (nd != null)
                                nd.RemoveRowDependent(x);
                        }
                        AddRowDependent(x);
                    }
                    model.RowDependents = null;
                }
                if (model.ColumnDependents != null)
                {
                    foreach (ColumnCalc x in model.ColumnDependents)
                    {
                        foreach (DefaultSheetDataModel sheet in list)
                        {

                            DefinedName2 nd = (DefinedName2)sheet.nameCommentTable[this.Name];
                            if (nd != null)
                                nd.RemoveColumnDependent(x);
                        }
                        AddColumnDependent(x);
                    }
                    model.ColumnDependents = null;
                }

                if (model.ExpressionDependents != null)
                {
                    foreach (CalcNode x in model.ExpressionDependents)
                    {
                        foreach (DefaultSheetDataModel sheet in list)
                        {
                            DefinedName2 nd = (DefinedName2)sheet.nameCommentTable[this.Name];
                            if (nd != null)
                                nd.RemoveExpressionDependent(x);
                        }
                        AddExpressionDependent(x);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Pulls dependents into the right owners for each of the four kinds in turn. With a sheet
    /// model, if the model has no custom entry for the name, this name's dependents are detached
    /// from the sheetNames entry and stay here; if it has one, that entry's dependents on this
    /// sheet move here. Without a sheet model, each dependent whose sheet has a sheet-level name
    /// moves to that name, and in every case it is detached from the same-named nameCommentTable
    /// entry of each sheet in sheet_list. Only names found in the no-sheet-model branch are
    /// refreshed at the end.
    /// </summary>
    public void ResolveAgainstSheets(System.Collections.ArrayList sheet_list)
    {
        HashSet<DefinedName2> x = new HashSet<DefinedName2>();
        if (sheetModel != null)
        {
            // Looked up again at the start of each kind's block, so all four blocks use the same
            // lookup.
            DefinedName2 nameinfo = sheetModel.FindCustomNameEntry(this.name);
            DefinedName2 nd = null;
            if (nameinfo == null)
            {
                // The dependents are taken off the sheetNames entry, but this instance keeps them.
                if (CellDependents != null)
                {
                    nd = (DefinedName2)sheetModel.calcContext.sheetNames[this.name];
                    if (nd != null)
                    {
                        foreach (CellCalc sref in CellDependents)
                        {
                            nd.RemoveCellDependent(sref);
                        }
                    }
                }
            }
            else
            {
                // Only the custom entry's dependents whose sheet is this name's sheet move here.
                if (nameinfo.CellDependents != null)
                {
                    HashSet<CellCalc> sr = new HashSet<CellCalc>();
                    foreach (CellCalc sref in nameinfo.CellDependents)
                    {
                        DefaultSheetDataModel sdm = sref.SheetModel;
                        if (sdm == sheetModel)
                        {
                            AddCellDependent(sref);
                            sr.Add(sref);
                        }
                    }
                    foreach (CellCalc sref in sr)
                    {
                        nameinfo.RemoveCellDependent(sref);
                    }
                }
            }
        }
        else
        {
            // No sheet model: each dependent is matched against the sheet-level names of its own
            // sheet.
            if (CellDependents != null)
            {
                HashSet<CellCalc> sr = new HashSet<CellCalc>();
                foreach (CellCalc sref in CellDependents)
                {
                    DefaultSheetDataModel sheet = sref.SheetModel;
                    DefinedName2 n = sheet.FindModelScopeName(this.Name);
                    if (n != null)
                    {
                        n.AddCellDependent(sref);
                        sr.Add(sref);
                        x = add_name_set(x, n);
                    }
                    // Runs whether or not a sheet-level name was found, so the dependent is
                    // detached from every listed sheet's entry with this name.
                    foreach (DefaultSheetDataModel sdm in sheet_list)
                    {
                        DefinedName2 nd = (DefinedName2)sdm.nameCommentTable[this.Name];
                        if (nd != null)
                        {
                            nd.RemoveCellDependent(sref);
                        }
                    }
                }
                foreach (CellCalc sref in sr)
                {
                    this.RemoveCellDependent(sref);
                }
            }
        }
        // The row block repeats the cell logic through RowCalc.Sheet.
        if (sheetModel != null)
        {
            DefinedName2 nameinfo = sheetModel.FindCustomNameEntry(this.name);
            DefinedName2 nd = null;
            if (nameinfo == null)
            {
                if (RowDependents != null)
                {
                    nd = (DefinedName2)sheetModel.calcContext.sheetNames[this.name];
                    if (nd != null)
                    {
                        foreach (RowCalc sref in RowDependents)
                        {
                            nd.RemoveRowDependent(sref);
                        }
                    }
                }
            }
            else
            {
                if (nameinfo.RowDependents != null)
                {
                    HashSet<RowCalc> sr = new HashSet<RowCalc>();
                    foreach (RowCalc sref in nameinfo.RowDependents)
                    {
                        DefaultSheetDataModel sdm = sref.Sheet;
                        if (sdm == sheetModel)
                        {
                            AddRowDependent(sref);
                            sr.Add(sref);
                        }
                    }
                    foreach (RowCalc sref in sr)
                    {
                        nameinfo.RemoveRowDependent(sref);
                    }
                }
            }
        }
        else
        {
            if (RowDependents != null)
            {
                HashSet<RowCalc> sr = new HashSet<RowCalc>();
                foreach (RowCalc sref in RowDependents)
                {
                    DefaultSheetDataModel sheet = sref.Sheet;
                    DefinedName2 n = sheet.FindModelScopeName(this.Name);
                    if (n != null)
                    {
                        n.AddRowDependent(sref);
                        sr.Add(sref);
                        x = add_name_set(x, n);
                    }
                    foreach (DefaultSheetDataModel sdm in sheet_list)
                    {
                        DefinedName2 nd = (DefinedName2)sdm.nameCommentTable[this.Name];
                        if (nd != null)
                        {
                            nd.RemoveRowDependent(sref);
                        }
                    }
                }
                foreach (RowCalc sref in sr)
                {
                    this.RemoveRowDependent(sref);
                }
            }
        }
        if (sheetModel != null)
        {
            DefinedName2 nameinfo = sheetModel.FindCustomNameEntry(this.name);
            DefinedName2 nd = null;
            if (nameinfo == null)
            {
                if (ColumnDependents != null)
                {
                    nd = (DefinedName2)sheetModel.calcContext.sheetNames[this.name];
                    if (nd != null)
                    {
                        foreach (ColumnCalc sref in ColumnDependents)
                        {
                            nd.RemoveColumnDependent(sref);
                        }
                    }
                }
            }
            else
            {
                if (nameinfo.ColumnDependents != null)
                {
                    HashSet<ColumnCalc> sr = new HashSet<ColumnCalc>();
                    foreach (ColumnCalc sref in nameinfo.ColumnDependents)
                    {
                        DefaultSheetDataModel sdm = sref.SheetModel;
                        if (sdm == sheetModel)
                        {
                            AddColumnDependent(sref);
                            sr.Add(sref);
                        }
                    }
                    foreach (ColumnCalc sref in sr)
                    {
                        nameinfo.RemoveColumnDependent(sref);
                    }
                }
            }
        }
        else
        {
            if (ColumnDependents != null)
            {
                HashSet<ColumnCalc> sr = new HashSet<ColumnCalc>();
                foreach (ColumnCalc sref in ColumnDependents)
                {
                    DefaultSheetDataModel sheet = sref.SheetModel;
                    DefinedName2 n = sheet.FindModelScopeName(this.Name);
                    if (n != null)
                    {
                        n.AddColumnDependent(sref);
                        sr.Add(sref);
                        x = add_name_set(x, n);
                    }
                    foreach (DefaultSheetDataModel sdm in sheet_list)
                    {
                        DefinedName2 nd = (DefinedName2)sdm.nameCommentTable[this.Name];
                        if (nd != null)
                        {
                            nd.RemoveColumnDependent(sref);
                        }
                    }
                }
                foreach (ColumnCalc sref in sr)
                {
                    this.RemoveColumnDependent(sref);
                }
            }
        }
        if (sheetModel != null)
        {
            DefinedName2 nameinfo = sheetModel.FindCustomNameEntry(this.name);
            DefinedName2 nd = null;
            if (nameinfo == null)
            {
                if (ExpressionDependents != null)
                {
                    nd = (DefinedName2)sheetModel.calcContext.sheetNames[this.name];
                    if (nd != null)
                    {
                        foreach (CalcNode sref in ExpressionDependents)
                        {
                            nd.RemoveExpressionDependent(sref);
                        }
                    }
                }
            }
            else
            {
                if (nameinfo.ExpressionDependents != null)
                {
                    HashSet<CalcNode>  sr = new HashSet<CalcNode>();
                    foreach (CalcNode sref in nameinfo.ExpressionDependents)
                    {
                        DefaultSheetDataModel sdm = sref.Owner._b;
                        if (sdm == sheetModel)
                        {
                            AddExpressionDependent(sref);
                            sr.Add(sref);
                        }
                    }
                    foreach (CalcNode sref in sr)
                    {
                        nameinfo.RemoveExpressionDependent(sref);
                    }
                }
            }
        }
        else
        {
            if (ExpressionDependents != null)
            {
                HashSet<CalcNode> sr = new HashSet<CalcNode>();
                foreach (CalcNode sref in ExpressionDependents)
                {
                    DefaultSheetDataModel sheet = sref.Owner._b;
                    DefinedName2 n = sheet.FindModelScopeName(this.Name);
                    if (n != null)
                    {
                        n.AddExpressionDependent(sref);
                        sr.Add(sref);
                        x = add_name_set(x, n);
                    }
                    foreach (DefaultSheetDataModel sdm in sheet_list)
                    {
                        DefinedName2 nd = (DefinedName2)sdm.nameCommentTable[this.Name];
                        if (nd != null)
                        {
                            nd.RemoveExpressionDependent(sref);
                        }
                    }
                }
                foreach (CalcNode sref in sr)
                {
                    this.RemoveExpressionDependent(sref);
                }
            }
        }
        // Populated only from the no-sheet-model branches, so with a set sheet model nothing is
        // refreshed here.
        foreach (DefinedName2 ni in x)
        {
            ni.ClearEvaluatedFlags();
            ni.ClearDirtyFlags();
            ni.UpdateDependents();
        }
    }

    /// <summary>
    /// Only expression-node dependents are reached, through Owner.m_c; cells, rows, columns and
    /// names are left as they are.
    /// </summary>
    public void RecalculateAll()
    {
        if(ExpressionDependents != null)
        {
            foreach (CalcNode sref in ExpressionDependents)
            {
                sref.Owner.m_c();
            }
        }

    }

	/// <summary>
	/// Passes false to each dependent kind's setter and recurses into dependent names.
	/// ClearEvaluatedFlags and UpdateDependents walk the graph the same way.
	/// </summary>
	public void ClearDirtyFlags()
	{
		if (CellDependents != null)
		{
		    foreach (CellCalc sref in CellDependents)
			{
				sref.InvalidateCell(false);
			}
		}
		if (RowDependents != null)
		{
            foreach (RowCalc cref in RowDependents)
			{
				cref.SetRowLocked(false);
			}
		}
		if (ColumnDependents != null)
		{
            foreach (ColumnCalc rref in ColumnDependents)
			{
				rref.SetColumnDirty(false);
			}
		}
		if (NameDependents != null)
		{
            foreach (DefinedName2 dref in NameDependents)
			{
                // Guards against cycles. If A depends on B and B on A: A adds B to its visiting
                // list and recurses; B adds A to its own list and recurses; A then finds B already
                // in its list and stops, so the walk ends after two levels.
                if (!visiting.Contains(dref))
                {
                    visiting.Add(dref);
                    dref.ClearDirtyFlags();
                    visiting.Remove(dref);
                }
			}
		}
		if (ExpressionDependents != null)
		{
			foreach (CalcNode dlgref in ExpressionDependents) {
				dlgref.Owner.m_p (dlgref.Index, false);
			}
		}
	}

	/// <summary>
	/// Mirrors ClearDirtyFlags but calls each kind's other setter with false, and uses the same
	/// visiting guard for dependent names.
	/// </summary>
	public void ClearEvaluatedFlags()
	{
		if (CellDependents != null)
		{
			foreach (CellCalc sref in CellDependents)
			{
				sref.RefreshCell(false);
			}
		}
		if (RowDependents != null)
		{
			foreach (RowCalc cref in RowDependents)
			{
				cref.SetRowHidden(false);
			}
		}
		if (ColumnDependents != null)
		{
			foreach (ColumnCalc rref in ColumnDependents)
			{
				rref.SetColumnLocked(false);
			}
		}
		if (NameDependents != null)
		{
			foreach (DefinedName2 dref in NameDependents)
			{
                if (!visiting.Contains(dref))
                {
                    visiting.Add(dref);
                    dref.ClearEvaluatedFlags();
                    visiting.Remove(dref);
                }
			}
		}
		if (ExpressionDependents != null)
		{
			foreach (CalcNode dlgref in ExpressionDependents) {
				dlgref.Owner.m_r (dlgref.Index, false);
			}
		}
	}

	// CalcNode
	public void AddExpressionDependent(CalcNode dlgref)
	{
		// Created on first use; HashSet.Add ignores a node that is already present.
		if (ExpressionDependents == null)
		{
			ExpressionDependents = new HashSet<CalcNode>();
		}
		ExpressionDependents.Add(dlgref);
	}
	public void RemoveExpressionDependent(CalcNode dlgref)
	{
		if (ExpressionDependents != null)
			ExpressionDependents.Remove(dlgref);
	}

	/// <summary>
	/// Calls RemoveFromOwner on each expression dependent; this set itself is not changed here.
	/// </summary>
	public void PrepareExpressions()
	{
		if (ExpressionDependents != null)
		{
			foreach (CalcNode dlgref in ExpressionDependents)
			{
				dlgref.RemoveFromOwner();
			}
		}
	}

	// CellCalc
	public void AddCellDependent(CellCalc sRef)
	{
		if (CellDependents == null)
		{
			CellDependents = new HashSet<CellCalc>();
		}
		// The set is created lazily. The row and column Add methods follow the same pattern, and a
		// duplicate leaves the set unchanged.
		if (!CellDependents.Contains(sRef))
		{
			CellDependents.Add(sRef);
		}
	}
	public void RemoveCellDependent(CellCalc sref)
	{
		if (CellDependents != null)
			CellDependents.Remove(sref);
	}

	// RowCalc
	public void AddRowDependent(RowCalc cref)
	{
		if (RowDependents == null)
		{
			RowDependents = new HashSet<RowCalc>();
		}
		if (!RowDependents.Contains(cref))
		{
			RowDependents.Add(cref);
		}
	}

	public void RemoveRowDependent(RowCalc cref)
	{
		if (RowDependents != null)
			RowDependents.Remove(cref);
	}

	// ColumnCalc
	public void AddColumnDependent(ColumnCalc rref)
	{
		if (ColumnDependents == null)
		{
			ColumnDependents = new HashSet<ColumnCalc>();
		}
		if (!ColumnDependents.Contains(rref))
		{
			ColumnDependents.Add(rref);
		}
	}
	public void RemoveColumnDependent(ColumnCalc rref)
	{
		if (ColumnDependents != null)
			ColumnDependents.Remove(rref);
	}

	// DefinedName2
	public void AddNameDependent(DefinedName2 dref)
	{
		if (NameDependents == null)
		{
			NameDependents = new HashSet<DefinedName2>();
		}
		// No guard here stops a name from being added as a dependent of itself; the walks rely on
		// the visiting list to stop.
		NameDependents.Add(dref);
	}

	public void RemoveNameDependent(DefinedName2 dref)
	{
		if (NameDependents != null)
			NameDependents.Remove(dref);
	}

	/// <summary>
	/// Walks every dependent kind in a fixed order: cells, rows, columns, names (recursively, with
	/// the visiting guard), then expression nodes, which are queued for recalculation.
	/// </summary>
	public void UpdateDependents()
	{
		if (CellDependents != null)
		{
			foreach (CellCalc sref in CellDependents)
			{
				sref.UnregisterCalc();
			}
		}
		if (RowDependents != null)
		{
			foreach (RowCalc cref in RowDependents)
			{
				cref.Calculate();
			}
		}
		if (ColumnDependents != null)
		{
			foreach (ColumnCalc rref in ColumnDependents)
			{
				rref.UnregisterCalc();
			}
		}
		if (NameDependents != null)
		{
			foreach (DefinedName2 dref in NameDependents)
			{
                if (!visiting.Contains(dref))
                {
                    visiting.Add(dref);
                    dref.UpdateDependents();
                    visiting.Remove(dref);
                }
			}
		}
		if (ExpressionDependents != null)
		{
			foreach (CalcNode dlgref in ExpressionDependents) {
				dlgref.QueueForRecalc();
			}
		}
	}
}
