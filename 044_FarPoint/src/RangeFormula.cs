/*
 * RangeFormula holds a formula expression together with a SpreadSheetContext and an index, plus a
 * FormulaRangeContext built from the same two and an initially empty list of external-reference
 * lists. Setting Formula classifies it through the context and resets the cached range elements.
 */
using FarPoint.CalcEngine;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using System.Collections.Generic;

internal class RangeFormula
{
    private FormulaRangeContext handleIntersectionArgs;
    private int dependsOnRange;
    private Expression m_localCellFormula;
    private SpreadSheetContext calCellSheetProject;
    private List<RangeElement<Expression>> intersectionFormulaList;
    private List<List<ExternalReferenceExpression>> externalReferenceList;
    private bool isCalReferenceRel;
    public List<List<ExternalReferenceExpression>> ExternalReferences
    {
        get
        {
            return this.externalReferenceList;
        }
    }
    /// <summary>
    /// Returns the sheetIndex passed to the constructor.
    /// </summary>
    public int Position
    {
        get
        {
            return this.dependsOnRange;
        }
    }
    public Expression Formula
    {
        get
        {
            return this.m_localCellFormula;
        }
        set
        {
            this.m_localCellFormula = value;
            FormulaContextType formulaType = this.Context.gmw._be(this.m_localCellFormula);
            // Relative only when the RelativeReference flag is set without SemiRelativeReference;
            // a type with both flags gives false.
            this.isCalReferenceRel = ((formulaType & FormulaContextType.RelativeReference
                                            ) == FormulaContextType.RelativeReference &&
                                           !((formulaType & FormulaContextType.SemiRelativeReference
                                             ) == FormulaContextType.SemiRelativeReference));
            // Any earlier range elements are discarded whenever the formula changes.
            this.intersectionFormulaList = null;
        }
    }
    public SpreadSheetContext Context
    {
        get
        {
            return this.calCellSheetProject;
        }
    }
    public FormulaRangeContext ElementInfo
    {
        get
        {
            return this.handleIntersectionArgs;
        }
    }
    public RangeFormula(SpreadSheetContext helper, int sheetIndex, Expression cellFormula)
    {
        this.calCellSheetProject = helper;
        this.dependsOnRange = sheetIndex;
        // Context must be assigned before this line, because the Formula setter reads Context.
        this.Formula = cellFormula;
        this.handleIntersectionArgs = new FormulaRangeContext(helper, sheetIndex);
        this.externalReferenceList = new List<List<ExternalReferenceExpression>>();
    }
    public List<RangeElement<Expression>> GetRangeElements()
    {
        // A null formula always yields null; otherwise the cached list is returned, which the
        // Formula setter resets to null.
        if (this.m_localCellFormula == null)
        {
            return null;
        }
        return this.intersectionFormulaList;
    }
}
