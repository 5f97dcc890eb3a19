/*
 * Rewrites formula references when a block of cells moves from one position or sheet to another,
 * and keeps the named formulas and the custom function table in step. AdjustExpression walks an
 * expression tree and returns new nodes only along paths whose references moved.
 * ApplyRowColumnShift applies one RowColumnShift to every named formula, then empties the queues
 * of dirty cells, rows and columns. Named formulas are linked to their dependents by
 * RegisterNameReferences and unlinked by ResolveNameReferences. A name that is used but not
 * defined is held as a placeholder in sheetNames until SetNameExpression promotes it.
 * RowColumnShift holds the source and target blocks and tests whether a range lies inside either
 * one.
 */
using System;
using System.Collections;
using System.Globalization;

using FarPoint.CalcEngine;

namespace FarPoint.Win.Spread.Model
{
public partial class DefaultSheetDataModel {

internal partial class CalcSettings {
private enum RangeKind : int {
None, Row, Column, Both
}

/// <summary>
/// Returns expr itself when no reference in the tree moves, so callers find a change by comparing
/// references. A relative reference is first made absolute by adding the host cell's row and
/// column, then shifted, then made relative again. Example: a shift from row 2 to row 5 (offset 3)
/// covers 3 rows and all columns on the same sheet. An absolute reference to row 3, held by a host
/// at row 20, lies in the source block and becomes row 6.
/// </summary>
internal Expression AdjustExpression ( DefaultSheetDataModel model, int row, int column, Expression expr, RowColumnShift shift ) {
Expression expression = expr;
if ( expr is ReferenceExpression ) {
ReferenceExpression referenceExpression = ( ReferenceExpression )expr;
DefaultSheetDataModel sheet = model;
bool rowRelative = referenceExpression.RowRelative;
bool colRelative = referenceExpression.ColumnRelative;
// Both coordinates can be resolved here: each one is either absolute or has a non-negative host
// coordinate to add. ApplyRowColumnShift passes a host of -1,-1 for names, so only references
// absolute in both row and column reach this branch for a name.
if ( ( row >= 0 || ! rowRelative ) && ( column >= 0 || ! colRelative ) ) {
int num = referenceExpression.Row + ( rowRelative ? row : 0 );
int num2 = referenceExpression.Column + ( colRelative ? column : 0 );
int rowCount = referenceExpression.RowCount;
int columnCount = referenceExpression.ColumnCount;
// When the host cell lies in the target block, its relative parts are resolved from the matching
// source position by subtracting the offset. When the host lies in the source block, they are
// resolved from the target position. The target test runs first.
if ( shift.IsWithinTargetRange ( model, row, column, 1, 1 ) ) {
num -= ( rowRelative ? shift.RowOffset : 0 );
num2 -= ( colRelative ? shift.ColumnOffset : 0 );
}
else if ( shift.IsWithinSourceRange ( model, row, column, 1, 1 ) ) {
num += ( rowRelative ? shift.RowOffset : 0 );
num2 += ( colRelative ? shift.ColumnOffset : 0 );
}
// The referenced block moves by the offset only if it lies wholly inside the source block, and
// moves back only if it lies wholly inside the target block. A reference that is only partly
// inside either block keeps its position. The source test wins when both blocks match.
if ( shift.IsWithinSourceRange ( sheet, num, num2, rowCount, columnCount ) ) {
num += shift.RowOffset;
num2 += shift.ColumnOffset;
}
else if ( shift.IsWithinTargetRange ( sheet, num, num2, rowCount, columnCount ) ) {
num -= shift.RowOffset;
num2 -= shift.ColumnOffset;
}
// Turns the result back into host-relative form, while absolute parts keep their shifted values.
num -= ( rowRelative ? row : 0 );
num2 -= ( colRelative ? column : 0 );
// A new node is built only when the origin changed. Counts and relative flags are copied as they
// are, and any other ReferenceExpression subtype is returned unchanged.
if ( num != referenceExpression.Row || num2 != referenceExpression.Column ) {
if ( expr is CellExpression ) {
expression = new CellExpression ( num, num2, rowRelative, colRelative );
}
else if ( expr is RangeExpression ) {
expression = new RangeExpression ( num, num2, rowCount, columnCount, rowRelative, colRelative );
}
}
}
else if ( ( row >= 0 || ! rowRelative ) && column == -1 ) {
int num = referenceExpression.Row + ( rowRelative ? row : 0 );
int rowCount = referenceExpression.RowCount;
if ( shift.IsWithinTargetRange ( model, row, -1, 1, -1 ) ) {
num -= ( rowRelative ? shift.RowOffset : 0 );
}
else if ( shift.IsWithinSourceRange ( model, row, -1, 1, -1 ) ) {
num += ( rowRelative ? shift.RowOffset : 0 );
}
if ( shift.IsWithinSourceRange ( sheet, num, -1, rowCount, -1 ) ) {
num += shift.RowOffset;
}
else if ( shift.IsWithinTargetRange ( sheet, num, -1, rowCount, -1 ) ) {
num -= shift.RowOffset;
}
num -= ( rowRelative ? row : 0 );
if ( num != referenceExpression.Row ) {
if ( expr is CellExpression ) {
expression = new CellExpression ( num, referenceExpression.Column, rowRelative, referenceExpression.ColumnRelative );
}
else if ( expr is RangeExpression ) {
expression = new RangeExpression ( num, referenceExpression.Column, rowCount, referenceExpression.ColumnCount, rowRelative, referenceExpression.ColumnRelative );
}
}
}
else if ( row == -1 && ( column >= 0 || ! colRelative ) ) {
int num2 = referenceExpression.Column + ( colRelative ? column : 0 );
int columnCount = referenceExpression.ColumnCount;
if ( shift.IsWithinTargetRange ( model, -1, column, -1, 1 ) ) {
num2 -= ( colRelative ? shift.ColumnOffset : 0 );
}
else if ( shift.IsWithinSourceRange ( model, -1, column, -1, 1 ) ) {
num2 += ( colRelative ? shift.ColumnOffset : 0 );
}
if ( shift.IsWithinSourceRange ( sheet, -1, num2, -1, columnCount ) ) {
num2 += shift.ColumnOffset;
}
else if ( shift.IsWithinTargetRange ( sheet, -1, num2, -1, columnCount ) ) {
num2 -= shift.ColumnOffset;
}
num2 -= ( colRelative ? column : 0 );
if ( num2 != referenceExpression.Column ) {
if ( expr is CellExpression ) {
expression = new CellExpression ( referenceExpression.Row, num2, referenceExpression.RowRelative, colRelative );
}
else if ( expr is RangeExpression ) {
expression = new RangeExpression ( referenceExpression.Row, num2, referenceExpression.RowCount, columnCount, referenceExpression.RowRelative, colRelative );
}
}
}
}
else if ( expr is ExternalReferenceExpression ) {
ExternalReferenceExpression externalReferenceExpression = ( ExternalReferenceExpression )expr;
DefaultSheetDataModel defaultSheetDataModel = this.ToSheet ( externalReferenceExpression.Source );
if ( defaultSheetDataModel != null ) {
bool rowRelative2 = externalReferenceExpression.RowRelative;
bool colRelative2 = externalReferenceExpression.ColumnRelative;
if ( ( row >= 0 || ! rowRelative2 ) && ( column >= 0 || ! colRelative2 ) ) {
int num3 = externalReferenceExpression.Row + ( rowRelative2 ? row : 0 );
int num4 = externalReferenceExpression.Column + ( colRelative2 ? column : 0 );
int rowCount2 = externalReferenceExpression.RowCount;
int columnCount2 = externalReferenceExpression.ColumnCount;
if ( shift.IsWithinTargetRange ( model, row, column, 1, 1 ) ) {
num3 -= ( rowRelative2 ? shift.RowOffset : 0 );
num4 -= ( colRelative2 ? shift.ColumnOffset : 0 );
}
else if ( shift.IsWithinSourceRange ( model, row, column, 1, 1 ) ) {
num3 += ( rowRelative2 ? shift.RowOffset : 0 );
num4 += ( colRelative2 ? shift.ColumnOffset : 0 );
}
if ( shift.IsWithinSourceRange ( defaultSheetDataModel, num3, num4, rowCount2, columnCount2 ) ) {
num3 += shift.RowOffset;
num4 += shift.ColumnOffset;
}
else if ( shift.IsWithinTargetRange ( defaultSheetDataModel, num3, num4, rowCount2, columnCount2 ) ) {
num3 -= shift.RowOffset;
num4 -= shift.ColumnOffset;
}
num3 -= ( rowRelative2 ? row : 0 );
num4 -= ( colRelative2 ? column : 0 );
if ( num3 != externalReferenceExpression.Row || num4 != externalReferenceExpression.Column ) {
if ( expr is ExternalCellExpression ) {
expression = new ExternalCellExpression ( externalReferenceExpression.Source, num3, num4, rowRelative2, colRelative2 );
}
else if ( expr is ExternalRangeExpression ) {
expression = new ExternalRangeExpression ( externalReferenceExpression.Source, num3, num4, rowCount2, columnCount2, rowRelative2, colRelative2 );
}
}
}
else if ( ( row >= 0 || ! rowRelative2 ) && column == -1 ) {
int num3 = externalReferenceExpression.Row + ( rowRelative2 ? row : 0 );
int rowCount2 = externalReferenceExpression.RowCount;
if ( shift.IsWithinTargetRange ( model, row, -1, 1, -1 ) ) {
num3 -= ( rowRelative2 ? shift.RowOffset : 0 );
}
else if ( shift.IsWithinSourceRange ( model, row, -1, 1, -1 ) ) {
num3 += ( rowRelative2 ? shift.RowOffset : 0 );
}
if ( shift.IsWithinSourceRange ( defaultSheetDataModel, num3, -1, rowCount2, -1 ) ) {
num3 += shift.RowOffset;
}
else if ( shift.IsWithinTargetRange ( defaultSheetDataModel, num3, -1, rowCount2, -1 ) ) {
num3 -= shift.RowOffset;
}
num3 -= ( rowRelative2 ? row : 0 );
if ( num3 != externalReferenceExpression.Row ) {
if ( expr is ExternalCellExpression ) {
expression = new ExternalCellExpression ( externalReferenceExpression.Source, num3, externalReferenceExpression.Column, rowRelative2, externalReferenceExpression.ColumnRelative );
}
else if ( expr is ExternalRangeExpression ) {
expression = new ExternalRangeExpression ( externalReferenceExpression.Source, num3, externalReferenceExpression.Column, rowCount2, externalReferenceExpression.ColumnCount, rowRelative2, externalReferenceExpression.ColumnRelative );
}
}
}
else if ( row == -1 && ( column >= 0 || ! colRelative2 ) ) {
int num4 = externalReferenceExpression.Column + ( colRelative2 ? column : 0 );
int columnCount2 = externalReferenceExpression.ColumnCount;
if ( shift.IsWithinTargetRange ( model, -1, column, -1, 1 ) ) {
num4 -= ( colRelative2 ? shift.ColumnOffset : 0 );
}
else if ( shift.IsWithinSourceRange ( model, -1, column, -1, 1 ) ) {
num4 += ( colRelative2 ? shift.ColumnOffset : 0 );
}
if ( shift.IsWithinSourceRange ( defaultSheetDataModel, -1, num4, -1, columnCount2 ) ) {
num4 += shift.ColumnOffset;
}
else if ( shift.IsWithinTargetRange ( defaultSheetDataModel, -1, num4, -1, columnCount2 ) ) {
num4 -= shift.ColumnOffset;
}
num4 -= ( colRelative2 ? column : 0 );
if ( num4 != externalReferenceExpression.Column ) {
if ( expr is ExternalCellExpression ) {
expression = new ExternalCellExpression ( externalReferenceExpression.Source, externalReferenceExpression.Row, num4, externalReferenceExpression.RowRelative, colRelative2 );
}
else if ( expr is ExternalRangeExpression ) {
expression = new ExternalRangeExpression ( externalReferenceExpression.Source, externalReferenceExpression.Row, num4, externalReferenceExpression.RowCount, columnCount2, externalReferenceExpression.RowRelative, colRelative2 );
}
}
}
}
}
else if ( expr is ParenthesesExpression ) {
ParenthesesExpression parenthesesExpression = ( ParenthesesExpression )expr;
// Adjusts the child recursively and rebuilds the wrapper only when the child comes back as a
// different instance.
Expression arg = this.AdjustExpression ( model, row, column, parenthesesExpression.Arg, shift );
if ( ( object )arg != parenthesesExpression.Arg ) {
expression = new ParenthesesExpression ( arg );
}
}
else if ( expr is UnaryOperatorExpression ) {
UnaryOperatorExpression unaryOperatorExpression = ( UnaryOperatorExpression )expr;
Expression arg2 = this.AdjustExpression ( model, row, column, unaryOperatorExpression.Arg, shift );
if ( ( object )arg2 != unaryOperatorExpression.Arg ) {
expression = new UnaryOperatorExpression ( unaryOperatorExpression.Operator, arg2 );
}
}
else if ( expr is BinaryOperatorExpression ) {
BinaryOperatorExpression binaryOperatorExpression = ( BinaryOperatorExpression )expr;
Expression arg3 = this.AdjustExpression ( model, row, column, binaryOperatorExpression.Arg0, shift );
Expression arg4 = this.AdjustExpression ( model, row, column, binaryOperatorExpression.Arg1, shift );
// If either operand changed, the node is rebuilt with the same operator and the unchanged operand
// instance.
if ( ( object )arg3 != binaryOperatorExpression.Arg0 || ( object )arg4 != binaryOperatorExpression.Arg1 ) {
expression = new BinaryOperatorExpression ( binaryOperatorExpression.Operator, arg3, arg4 );
}
}
else if ( expr is MultiRangeExpression ) {
MultiRangeExpression multiRangeExpression = ( MultiRangeExpression )expr;
Expression firstReference = this.AdjustExpression ( model, row, column, multiRangeExpression.FirstReference, shift );
Expression lastReference = this.AdjustExpression ( model, row, column, multiRangeExpression.LastReference, shift );
if ( ( object )firstReference != multiRangeExpression.FirstReference || ( object )lastReference != multiRangeExpression.LastReference ) {
expression = new MultiRangeExpression ( firstReference, lastReference );
}
}
else if ( expr is FunctionExpression ) {
FunctionExpression functionExpression = ( FunctionExpression )expr;
Expression [ ] array = null;
// Searches for the first argument that changes, so no array is allocated while the arguments stay
// the same.
for ( int argIndex = 0; argIndex < functionExpression.ArgCount; argIndex++ ) {
Expression expression2 = this.AdjustExpression ( model, row, column, functionExpression.GetArg ( argIndex ), shift );
if ( ( object )expression2 != functionExpression.GetArg ( argIndex ) ) {
array = new Expression [ functionExpression.ArgCount ];
array [ argIndex ] = expression2;
break;
}
}
if ( array != null ) {
// Fills the other slots by adjusting those arguments. Earlier arguments are adjusted a second time
// and give back their original instances. Later ones may change as well.
for ( int argIndex = 0; argIndex < functionExpression.ArgCount; argIndex++ ) {
if ( array [ argIndex ] == null ) {
array [ argIndex ] = this.AdjustExpression ( model, row, column, functionExpression.GetArg ( argIndex ), shift );
}
}
// Keeps the bound FunctionInfo when there is one, and otherwise rebuilds the node from the
// function name alone.
if ( functionExpression.Function == null ) {
expression = new FunctionExpression ( functionExpression.FunctionName, array );
}
else {
expression = new FunctionExpression ( functionExpression.Function, array );
}
}
}
return expression;
}

/// <summary>
/// The shift takes sheet, sheetRow and sheetColumn as the source and rangeSheet, rangeRow and
/// rangeColumn as the target. The block is rangeRowCount by rangeColumnCount. Named formulas are
/// adjusted with a null model and a host of -1,-1, so only their absolute coordinates can move.
/// </summary>
internal void ApplyRowColumnShift(DefaultSheetDataModel sheet, int sheetRow, int sheetColumn, DefaultSheetDataModel rangeSheet, int rangeRow, int rangeColumn, int rangeRowCount, int rangeColumnCount)
{
RowColumnShift arrayUpdater = new RowColumnShift(sheet, sheetRow, sheetColumn, rangeSheet, rangeRow, rangeColumn, rangeRowCount, rangeColumnCount);
foreach (DictionaryEntry definedName in NamedFormulas)
{
DefinedName2 vnew = (DefinedName2)definedName.Value;
Expression formula = this.AdjustExpression(null, -1, -1, vnew.Expression, arrayUpdater);
// A different instance means some reference moved. Only then is SetFormulaAndRelink called;
// unchanged names are left untouched.
if ((object)formula != vnew.Expression)
{
this.SetFormulaAndRelink(vnew, formula);
}
}

foreach (DefinedName2 item in ChildNamedExpressions)
{
Expression expression2 = this.AdjustExpression(null, -1, -1, item.Expression, arrayUpdater);
if ((object)expression2 != item.Expression)
{
this.SetFormulaAndRelink(item, expression2);
}
}

// Empties the dirty cell queue from its head. The loop ends only when UnlinkDirtyCell leaves
// cellQueue null, so every pass has to unlink the entry it just handled.
while (this.cellQueue != null)
{
DefaultSheetDataModel dependentSheet = this.cellQueue.SheetModel;
int dependentSheetRow = this.cellQueue.Row;
int dependentSheetColumn = this.cellQueue.Column;
Expression expression3 = (Expression)dependentSheet.cellFormulas2[dependentSheetRow, dependentSheetColumn];
if (expression3 != null)
{
dependentSheet.SetCellExpression(dependentSheetRow, dependentSheetColumn, this.AdjustExpression(dependentSheet, dependentSheetRow, dependentSheetColumn, expression3, arrayUpdater));
}
else if (dependentSheet.rowFormulas3[dependentSheetRow] != null || dependentSheet.columnFormulas2[dependentSheetColumn] != null)
{
dependentSheet.NotifyRangeRemoving(dependentSheetRow, dependentSheetColumn, 1, 1);
}

this.UnlinkDirtyCell(this.cellQueue);
}

// The row queue, and after it the column queue, are emptied the same way. Each adjusts its row or
// column formula with -1 for the coordinate it lacks.
while (rowQueue != null)
{
DefaultSheetDataModel dependentSheet2 = rowQueue.Sheet;
int dependentSheetRow2 = rowQueue.Row;
Expression expression4 = (Expression)dependentSheet2.rowFormulas3[dependentSheetRow2];
if (expression4 != null)
{
dependentSheet2.SetRowExpression(dependentSheetRow2, this.AdjustExpression(dependentSheet2, dependentSheetRow2, -1, expression4, arrayUpdater));
}

this.UnlinkDirtyRow(rowQueue);
}

while (this.columnQueue != null)
{
DefaultSheetDataModel dependentSheet3 = this.columnQueue.SheetModel;
int dependentSheetColumn2 = this.columnQueue.Column;
Expression expression5 = (Expression)dependentSheet3.columnFormulas2[dependentSheetColumn2];
if (expression5 != null)
{
dependentSheet3.SetColumnExpression(dependentSheetColumn2, this.AdjustExpression(dependentSheet3, -1, dependentSheetColumn2, expression5, arrayUpdater));
}

this.UnlinkDirtyColumn(this.columnQueue);
}
}

/// <summary>
/// Stores the function under FunctionInfo.Name and replaces any function already held under that
/// key. A null argument throws before the table changes.
/// </summary>
public void AddFunction ( FunctionInfo functionInfo ) {
if ( functionInfo == null ) {
throw new ArgumentNullException ( "functionInfo" );
}
this.functions [ functionInfo.Name ] = functionInfo;
}

/// <summary>
/// Keys each incoming name by its own Name, not by the key it had in the given table. Names already
/// in NamedFormulas keep their existing entries.
/// </summary>
internal void AddMissingNames(Hashtable definedNames)
{
foreach (DictionaryEntry definedName in definedNames)
{
DefinedName2 name = (DefinedName2)definedName.Value;
if (!NamedFormulas.Contains(name.Name))
{
NamedFormulas.Add(name.Name, name);
}
}
}

/// <summary>
/// Existing functions win, unlike in AddFunction. A null value throws partway through the loop, and
/// the entries added before it stay in the table.
/// </summary>
internal void MergeFunctions(Hashtable functionHash)
{
foreach (DictionaryEntry item in functionHash)
{
FunctionInfo functionInfo = (FunctionInfo)item.Value;
if (functionInfo == null)
{
throw new ArgumentNullException("functionInfo");
}

if (!functions.Contains(functionInfo.Name))
{
functions.Add(functionInfo.Name, functionInfo);
}
}
}

/// <summary>
/// Adds the source name's cell, column, row and name dependents to target and leaves the source
/// lists as they are. A null list is skipped, and passing the same instance twice does nothing.
/// </summary>
private void CopyNameContents(DefinedName2 source, DefinedName2 target)
{
if (source != target)
{
if (source.CellDependents != null)
{
foreach (CellCalc item in source.CellDependents)
{
target.AddCellDependent(item);
}
}
if (source.ColumnDependents != null)
{
foreach (ColumnCalc item2 in source.ColumnDependents)
{
target.AddColumnDependent(item2);
}
}
if (source.RowDependents != null)
{
foreach (RowCalc item3 in source.RowDependents)
{
target.AddRowDependent(item3);
}
}
if (source.NameDependents != null)
{
foreach (DefinedName2 item4 in source.NameDependents)
{
target.AddNameDependent(item4);
}
}
}
}

/// <summary>
/// Merges names by Name. A name that is neither a placeholder nor defined is added as a
/// placeholder. A defined name receives the incoming dependents and is refreshed, and Recalculate2
/// runs after each such name when AutoRecalc is on. A name already held as a placeholder only gains
/// the dependents.
/// </summary>
internal void MergeNameTable(Hashtable definedNames)
{
foreach (DictionaryEntry definedName in definedNames)
{
DefinedName2 name = (DefinedName2)definedName.Value;
if (!sheetNames.Contains(name.Name))
{
if (!NamedFormulas.Contains(name.Name))
{
sheetNames.Add(name.Name, name);
continue;
}

DefinedName2 existing = (DefinedName2)NamedFormulas[name.Name];
existing.ClearEvaluatedFlags();
this.CopyNameContents(name, existing);
existing.ClearDirtyFlags();
existing.UpdateDependents();
if (AutoRecalc)
{
this.Recalculate2();
}
}
else
{
DefinedName2 target = (DefinedName2)sheetNames[name.Name];
this.CopyNameContents(name, target);
}
}
}

public void RemoveFunction ( string name ) {
this.functions.Remove ( name );
}

public void ClearFunctions ( ) {
this.functions.Clear();
}

/// <summary>
/// Returns null for an unknown name, because the Hashtable indexer gives null for a missing key.
/// </summary>
public FunctionInfo GetFunction ( string name ) {
return ( FunctionInfo )this.functions [ name ];
}

/// <summary>
/// Enumerates the live key collection, so changing the function table while enumerating makes the
/// enumerator throw.
/// </summary>
public IEnumerator GetFunctionNames ( ) {
return this.functions.Keys.GetEnumerator();
}

/// <summary>
/// Row and column values below 0 are clamped to 0 and used as the base for relative references. The
/// R1C1 choice follows referenceStyle. SetNameExpression then throws if the name is reserved.
/// </summary>
public void ParseAndSetName ( string name, string formula, int row, int column ) {
Parser localSupport = Parser.LocalSupport;
Expression expression = localSupport.Parse ( formula, ( row <= 0 ) ? 0 : row, ( column <= 0 ) ? 0 : column, this.referenceStyle == ReferenceStyle.R1C1, this.functions, this.NamedFormulas, this.Sheets, this.reservedNames );
this.SetNameExpression ( name, expression );
}

/// <summary>
/// Does the reverse of RegisterNameReferences by removing targetName from the dependents of every
/// name that expr refers to. A name is looked up among defined formulas first, then among
/// placeholders in sheetNames. For a name on another sheet, the lookup tries FindModelScopeName,
/// then FindCustomNameEntry, then nameCommentTable. Arguments flagged by IgnoresValues are skipped
/// in both walks, so linking and unlinking visit the same names.
/// </summary>
internal void ResolveNameReferences ( Expression expr, DefinedName2 targetName ) {
if ( expr is NameExpression ) {
NameExpression nameExpression = ( NameExpression )expr;
DefinedName2 definedName = this.FindName ( nameExpression.Name );
if ( definedName == null ) {
definedName = ( DefinedName2 )this.sheetNames [ nameExpression.Name ];
}
if ( definedName != null ) {
definedName.RemoveNameDependent ( targetName );
}
}
else if ( expr is ExternalNameExpression ) {
ExternalNameExpression externalNameExpression = ( ExternalNameExpression )expr;
DefaultSheetDataModel defaultSheetDataModel = this.ToSheet ( externalNameExpression.Source );
DefinedName2 externalName = null;
if ( defaultSheetDataModel != null ) {
externalName = defaultSheetDataModel.FindModelScopeName ( externalNameExpression.Name );
if ( externalName == null ) {
externalName = defaultSheetDataModel.FindCustomNameEntry ( externalNameExpression.Name );
if ( externalName == null ) {
externalName = ( DefinedName2 )defaultSheetDataModel.nameCommentTable [ externalNameExpression.Name ];
}
}
if ( externalName != null ) {
externalName.RemoveNameDependent ( targetName );
}
}
}
else if ( expr is UnaryOperatorExpression ) {
UnaryOperatorExpression unaryOperatorExpression = ( UnaryOperatorExpression )expr;
this.ResolveNameReferences ( unaryOperatorExpression.Arg, targetName );
}
else if ( expr is BinaryOperatorExpression ) {
BinaryOperatorExpression binaryOperatorExpression = ( BinaryOperatorExpression )expr;
this.ResolveNameReferences ( binaryOperatorExpression.Arg0, targetName );
this.ResolveNameReferences ( binaryOperatorExpression.Arg1, targetName );
}
else if ( expr is MultiRangeExpression ) {
MultiRangeExpression multiRangeExpression = ( MultiRangeExpression )expr;
this.ResolveNameReferences ( multiRangeExpression.FirstReference, targetName );
this.ResolveNameReferences ( multiRangeExpression.LastReference, targetName );
}
else if ( expr is FunctionExpression ) {
FunctionExpression functionExpression = ( FunctionExpression )expr;
FunctionInfo function = functionExpression.Function;
for ( int i = 0; i < functionExpression.ArgCount; i++ ) {
// A function with no bound FunctionInfo has all its arguments walked.
if ( function == null || ! function.IgnoresValues ( i ) ) {
this.ResolveNameReferences ( functionExpression.GetArg ( i ), targetName );
}
}
}
}

/// <summary>
/// Adds targetName as a dependent of every name that expr refers to. A local name that is not yet
/// defined gets a placeholder in sheetNames, which SetNameExpression later promotes with its
/// dependents already attached. An undefined name on another sheet gets a placeholder in that
/// sheet's nameCommentTable. A null expr matches no branch.
/// </summary>
internal void RegisterNameReferences ( Expression expr, DefinedName2 targetName ) {
if ( expr is NameExpression ) {
NameExpression nameExpression = ( NameExpression )expr;
DefinedName2 definedName = this.FindName ( nameExpression.Name );
if ( definedName == null ) {
definedName = ( DefinedName2 )this.sheetNames [ nameExpression.Name ];
if ( definedName == null ) {
definedName = new DefinedName2 ( this, nameExpression.Name );
this.sheetNames.Add ( nameExpression.Name, definedName );
}
}
if ( definedName != null ) {
definedName.AddNameDependent ( targetName );
}
}
else if ( expr is ExternalNameExpression ) {
ExternalNameExpression externalNameExpression = ( ExternalNameExpression )expr;
DefaultSheetDataModel defaultSheetDataModel = this.ToSheet ( externalNameExpression.Source );
DefinedName2 externalName = null;
if ( defaultSheetDataModel != null ) {
externalName = defaultSheetDataModel.FindModelScopeName ( externalNameExpression.Name );
if ( externalName == null ) {
externalName = defaultSheetDataModel.FindCustomNameEntry ( externalNameExpression.Name );
if ( externalName == null ) {
externalName = ( DefinedName2 )defaultSheetDataModel.nameCommentTable [ externalNameExpression.Name ];
if ( externalName == null ) {
externalName = new DefinedName2 ( defaultSheetDataModel, externalNameExpression.Name );
defaultSheetDataModel.nameCommentTable.Add ( externalNameExpression.Name, externalName );
}
}
}
if ( externalName != null ) {
externalName.AddNameDependent ( targetName );
}
}
}
else if ( expr is UnaryOperatorExpression ) {
UnaryOperatorExpression unaryOperatorExpression = ( UnaryOperatorExpression )expr;
this.RegisterNameReferences ( unaryOperatorExpression.Arg, targetName );
}
else if ( expr is BinaryOperatorExpression ) {
BinaryOperatorExpression binaryOperatorExpression = ( BinaryOperatorExpression )expr;
this.RegisterNameReferences ( binaryOperatorExpression.Arg0, targetName );
this.RegisterNameReferences ( binaryOperatorExpression.Arg1, targetName );
}
else if ( expr is MultiRangeExpression ) {
MultiRangeExpression multiRangeExpression = ( MultiRangeExpression )expr;
this.RegisterNameReferences ( multiRangeExpression.FirstReference, targetName );
this.RegisterNameReferences ( multiRangeExpression.LastReference, targetName );
}
else if ( expr is FunctionExpression ) {
FunctionExpression functionExpression = ( FunctionExpression )expr;
FunctionInfo function = functionExpression.Function;
for ( int i = 0; i < functionExpression.ArgCount; i++ ) {
if ( function == null || ! function.IgnoresValues ( i ) ) {
this.RegisterNameReferences ( functionExpression.GetArg ( i ), targetName );
}
}
}
}

/// <summary>
/// Returns true only when the rename happens. It returns false when the two names differ only in
/// case, when newName is already defined, or when oldName is not defined. After the case test, a
/// reserved newName throws.
/// </summary>
public bool RenameName(string oldName, string newName)
{
if (string.Compare(oldName, newName, ignoreCase: true) != 0)
{
if (reservedNames[newName] != null)
{
throw new ArgumentException(SpreadResources.Strings.GetString("ITableModelSupport.NameExist"));
}

DefinedName2 a = (DefinedName2)NamedFormulas[newName];
if (a == null)
{
DefinedName2 a2 = (DefinedName2)NamedFormulas[oldName];
if (a2 != null)
{
a2.ClearEvaluatedFlags();
a2.Name = newName;
// Re-keys the entry by removing the old key before adding the new one.
NamedFormulas.Remove(oldName);
NamedFormulas.Add(newName, a2);
// A placeholder under newName holds formulas that already referred to that name. It is resolved
// against the sheets and passed to ReleaseFromSheets, then removed from sheetNames.
if (sheetNames[newName] is DefinedName2 a3)
{
a3.AdjustAllExpressions();
a3.ResolveAgainstSheets(Sheets);
a2.ReleaseFromSheets(a3, Sheets);
sheetNames.Remove(newName);
}

a2.RecalculateAll();
a2.ClearDirtyFlags();
a2.UpdateDependents();
if (AutoRecalc)
{
Recalculate2();
}

return true;
}
}
}

return false;
}

/// <summary>
/// Takes the entry from NamedFormulas, or else promotes it from its sheetNames placeholder so that
/// existing users keep their links, or else creates it. Links for the old expression are removed
/// before the assignment and links for the new one are added after it, so the two walks must stay
/// on either side of it.
/// </summary>
public void SetNameExpression ( string name, Expression expression ) {
// A reserved name throws before any table changes.
if ( this.reservedNames [ name ] != null ) {
throw new ArgumentException ( SpreadResources.Strings.GetString ( "ITableModelSupport.NameExist" ) );
}
DefinedName2 definedName = ( DefinedName2 )this.NamedFormulas [ name ];
if ( definedName == null ) {
definedName = ( DefinedName2 )this.sheetNames [ name ];
if ( definedName == null ) {
definedName = new DefinedName2 ( this, name );
this.NamedFormulas.Add ( name, definedName );
}
else {
this.sheetNames.Remove ( name );
this.NamedFormulas.Add ( name, definedName );
}
}
definedName.AdjustAllExpressions();
definedName.ResolveAgainstSheets ( this.Sheets );
definedName.ClearEvaluatedFlags();
this.ResolveNameReferences ( definedName.Expression, definedName );
definedName.Expression = expression;
this.RegisterNameReferences ( definedName.Expression, definedName );
definedName.ClearDirtyFlags();
definedName.UpdateDependents();
if ( this.AutoRecalc ) {
this.Recalculate2();
}
}

/// <summary>
/// Turns a defined name back into a placeholder. Its outgoing links are removed and its expression
/// is cleared, but the entry moves into sheetNames together with its dependents, so formulas that
/// use it stay attached. Recalculate2 runs under AutoRecalc even when the name was not found.
/// </summary>
public void ClearNameExpression ( string name ) {
DefinedName2 definedName = ( DefinedName2 )this.NamedFormulas [ name ];
if ( definedName != null ) {
definedName.ClearEvaluatedFlags();
this.ResolveNameReferences ( definedName.Expression, definedName );
definedName.Expression = null;
this.NamedFormulas.Remove ( name );
this.sheetNames.Add ( name, definedName );
definedName.AdjustAllExpressions();
definedName.Rebind();
definedName.UpdateDependents();
}
if ( this.AutoRecalc ) {
this.Recalculate2();
}
}

/// <summary>
/// Loops over a clone of NamedFormulas because the loop removes entries, which would break
/// enumeration of the live table. Every name goes through the same steps as in ClearNameExpression.
/// </summary>
public void ClearAllNames ( ) {
Hashtable hashtable = new Hashtable ( StringComparer.Create ( CultureInfo.CurrentCulture, true ) );
hashtable = ( Hashtable )this.NamedFormulas.Clone();
foreach ( string name in hashtable.Keys ) {
DefinedName2 definedName = ( DefinedName2 )this.NamedFormulas [ name ];
if ( definedName != null ) {
definedName.ClearEvaluatedFlags();
this.ResolveNameReferences ( definedName.Expression, definedName );
definedName.Expression = null;
this.sheetNames.Add ( name, definedName );
this.NamedFormulas.Remove ( definedName.Name );
definedName.AdjustAllExpressions();
definedName.Rebind();
definedName.UpdateDependents();
}
}
this.NamedFormulas.Clear();
if ( this.AutoRecalc ) {
this.Recalculate2();
}
}

/// <summary>
/// Row and column values below 0 are clamped to 0 as the base for relative references, and the
/// style follows ActiveReferenceStyle. An undefined name passes a null expression to Unparse.
/// </summary>
public string FormatNameFormula ( string name, int row, int column ) {
Parser localSupport = Parser.LocalSupport;
Expression expression = this.GetNameExpression ( name );
return localSupport.Unparse ( expression, ( row <= 0 ) ? 0 : row, ( column <= 0 ) ? 0 : column, ( this.ActiveReferenceStyle == ReferenceStyle.R1C1 ) );
}

/// <summary>
/// Only defined names are searched, so a placeholder in sheetNames gives null, just as an unknown
/// name does.
/// </summary>
public Expression GetNameExpression ( string name ) {
DefinedName2 definedName = ( DefinedName2 )this.NamedFormulas [ name ];
if ( definedName == null ) {
return null;
}
return definedName.Expression;
}

public bool SetNameDescription ( string name, string description ) {
DefinedName2 definedName = this.FindName ( name );
if ( definedName != null ) {
definedName.Comment = description;
return true;
}
return false;
}

/// <summary>
/// Gives an empty string for an unknown name, which looks the same as a defined name whose Comment
/// is empty.
/// </summary>
public string GetNameDescription ( string name ) {
DefinedName2 definedName = this.FindName ( name );
if ( definedName != null ) {
return definedName.Comment;
}
return string.Empty;
}

/// <summary>
/// Searches NamedFormulas only, so placeholders in sheetNames are not found.
/// </summary>
internal DefinedName2 FindName ( string name ) {
return ( DefinedName2 )this.NamedFormulas [ name ];
}

public IEnumerator GetNameKeys ( ) {
return this.NamedFormulas.Keys.GetEnumerator();
}

}

internal class SheetCellEnumerator : ICellCursor {
public int CurrentColumn {
get {
return this.currentColumn;
}
set {
this.currentColumn = value;
}
}

public int CurrentRow {
get {
return this.currentRow;
}
set {
this.currentRow = value;
}
}

/// <summary>
/// The row argument is not used. The next column comes from columnFormulas2.m_aj called with
/// lastColumn, and it is also kept as CurrentColumn.
/// </summary>
public int NextColumnInRow ( int row, int lastColumn ) {
this.currentColumn = this.model.columnFormulas2.m_aj ( lastColumn );
return this.currentColumn;
}

/// <summary>
/// Moves to the next row while one exists and gives -1 past the end. Example: with RowCount 5,
/// lastRow 3 gives 4 and lastRow 4 gives -1. The result is kept as CurrentRow.
/// </summary>
public int NextRow ( int lastRow ) {
if ( lastRow < this.model.RowCount - 1 ) {
this.currentRow = lastRow + 1;
}
else {
this.currentRow = -1;
}
return this.currentRow;
}

public SheetCellEnumerator ( DefaultSheetDataModel model ) {
this.model = model;
}

DefaultSheetDataModel model ;
int currentRow ;
int currentColumn ;
}

/// <summary>
/// A block of rowCount3 by columnCount3 cells, moved from a source position on one model to a
/// target position on another model or the same one. A row or column of -1 stands for every row or
/// column.
/// </summary>
internal class RowColumnShift {
public ISheetDataModel SourceModel {
get {
return this.sourceModel;
}
}

public ISheetDataModel TargetModel {
get {
return this.targetModel;
}
}

public int SourceRow {
get {
return this.sourceRow;
}
}

public int SourceColumn {
get {
return this.sourceColumn;
}
}

public int TargetRow {
get {
return this.targetRow;
}
}

public int TargetColumn {
get {
return this.targetColumn;
}
}

public int RowCount2 {
get {
return this.rowCount3;
}
}

public int ColumnCount2 {
get {
return this.columnCount3;
}
}

/// <summary>
/// Target minus source, so source row 2 and target row 5 give 3. It is added to references inside
/// the source block and subtracted from references inside the target block.
/// </summary>
public int RowOffset {
get {
return this.targetRow - this.sourceRow;
}
}

public int ColumnOffset {
get {
return this.targetColumn - this.sourceColumn;
}
}

/// <summary>
/// True when model is the source model (compared by reference) and the block at row, column with
/// the given counts fits wholly inside the source block. A source row or column of -1 accepts any
/// value. Example: sourceRow 2 with rowCount3 3 covers rows 2 to 4. Row 3 with count 2 fits (5
/// &lt;= 5), but row 4 with count 2 does not (6 &gt; 5).
/// </summary>
public Boolean IsWithinSourceRange ( ISheetDataModel model, int row, int column, int rowCount, int columnCount ) {
if ( this.sourceModel == model ) {
if ( this.sourceRow == -1 || this.sourceRow <= row && row + rowCount <= this.sourceRow + this.rowCount3 ) {
if ( this.sourceColumn == -1 || this.sourceColumn <= column && ! ( column + columnCount > this.sourceColumn + this.columnCount3 ) ) {
return true;
}
}
}
return false;
}

/// <summary>
/// Runs the same test against the target model and target position, using the shared block size.
/// </summary>
public Boolean IsWithinTargetRange ( ISheetDataModel model, int row, int column, int rowCount, int columnCount ) {
if ( this.targetModel == model ) {
if ( this.targetRow == -1 || this.targetRow <= row && row + rowCount <= this.targetRow + this.rowCount3 ) {
if ( this.targetColumn == -1 || this.targetColumn <= column && ! ( column + columnCount > this.targetColumn + this.columnCount3 ) ) {
return true;
}
}
}
return false;
}

/// <summary>
/// Returns null unless model is the target model. Otherwise it intersects the given block with a
/// block of the same counts placed at the shift's source position. Both blocks are sized against
/// model.
/// </summary>
public CellRange GetIntersection ( ISheetDataModel model, int row, int column, int rowCount, int columnCount ) {
if ( this.targetModel != model ) {
return null;
}
CellRange range = this.CreateRange ( model, row, column, rowCount, columnCount );
CellRange sourceRange = this.CreateRange ( model, this.sourceRow, this.sourceColumn, rowCount, columnCount );
return sourceRange.IntersectWith ( range );
}

/// <summary>
/// A row or column of -1 starts at 0 and spans the model's full count. A count of -1 also takes the
/// full count but keeps the given start. Example: row 3 with rowCount -1 gives start 3 and count
/// model.RowCount.
/// </summary>
private CellRange CreateRange ( ISheetDataModel model, int row, int column, int rowCount, int columnCount ) {
int startRow = ( row == -1 ) ? 0 : row;
int count = ( row == -1 || rowCount == -1 ) ? model.RowCount : rowCount;
int startColumn = ( column == -1 ) ? 0 : column;
int columnTotal = ( column == -1 || columnCount == -1 ) ? model.ColumnCount : columnCount;
return new CellRange ( startRow, startColumn, count, columnTotal );
}

/// <summary>
/// Stores the arguments without checking them.
/// </summary>
public RowColumnShift ( ISheetDataModel sourceModel, int sourceRow, int sourceColumn, ISheetDataModel targetModel, int targetRow, int targetColumn, int rowCount, int columnCount ) {
this.sourceModel = sourceModel;
this.sourceRow = sourceRow;
this.sourceColumn = sourceColumn;
this.targetModel = targetModel;
this.targetRow = targetRow;
this.targetColumn = targetColumn;
this.rowCount3 = rowCount;
this.columnCount3 = columnCount;
}

ISheetDataModel sourceModel ;
int sourceRow ;
int sourceColumn ;
ISheetDataModel targetModel ;
int targetRow ;
int targetColumn ;
/// <summary>
/// Block size shared by the source and the target.
/// </summary>
int rowCount3 ;
int columnCount3 ;
}
}
}
