/*
 * Declares the editable model for one dependent variable. It holds an ordered list of variable
 * specs addressed by index, which can be added, removed, swapped, read and changed one part at a
 * time. Several independent variables can be collapsed under a label. It also gives access to
 * constraint, logit and HB settings. Judged by the overloads, a spec is either one independent
 * variable with coding and categories, or a labelled set of independent variables with coding and
 * a mapping.
 */
using System.Collections.Generic;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Analysis.Build.Mbc;

namespace BRASATEC.Desktop.Data.Mbc.Models
{
    public interface IModel : IConstraintDataProvider, IBuildModelInfoProvider
    {
        /// <summary>
        /// ModelManager keys its stored models by this value when they are loaded through
        /// XmlModels, and sets it when it creates a new model for a dependent variable.
        /// </summary>
        int DependentVariable { get; set; }
        bool IncludeAlternativeSpecificConstant { get; set; }
        int NumVariableSpecs { get; }

        bool AddVariableSpec(int iNumToAdd = 1);
        bool AddVariableSpec(int iIndependentVariable, AttributeCodingMethod enumCoding, int[] aiCategories);
        bool AddVariableSpec(string strLabel, int[] aiIndependentVariables, AttributeCodingMethod enumCoding, int[] aiMapping);
        bool RemoveVariableSpec(int idx);
        bool RemoveEmptyVariableSpecs();
        bool SwapVariableSpec(int a, int b);
        bool IsGroup(int idx);

        /// <summary>
        /// Results come back through the ref arguments; the second overload is the labelled,
        /// multi-variable form.
        /// </summary>
        void GetVariableSpec(int idx, ref int iIndependentVariable, ref AttributeCodingMethod enumCoding, ref int[] aiCategories);
        void GetVariableSpec(int idx, ref string strLabel, ref int[] aiIndependentVariables, ref AttributeCodingMethod enumCoding, ref int[] aiMapping);
        string GetVariableSpecLabel(int idx);
        /// <summary>
        /// ModelManager.IsModelValid reads this for spec 0: a value of -1, together with an empty
        /// array from GetVariableSpecCategories(0), makes a lone spec count as no model at all.
        /// </summary>
        int GetVariableSpecVariable(int idx);
        int[] GetVariableSpecVariables(int idx);
        AttributeCodingMethod GetVariableSpecCoding(int idx);
        int[] GetVariableSpecCategories(int idx);
        int[] GetVariableSpecMapping(int idx);

        bool SetVariableSpec(int idx, int iIndependentVariable, AttributeCodingMethod enumCoding, int[] aiCategories);
        bool SetVariableSpec(int idx, string strLabel, int[] aiIndependentVariables, AttributeCodingMethod enumCoding, int[] aiMapping);
        bool SetVariableSpecVariable(int idx, int iIndependentVariable);
        bool SetVariableSpecVariable(int idx, int[] aiIndependentVariables);
        bool SetVariableSpecVariable(int idx, int iIndependentVariable, AttributeCodingMethod enumCoding);
        bool SetVariableSpecVariable(int idx, int[] aiIndependentVariables, AttributeCodingMethod enumCoding);
        bool SetVariableSpecCoding(int idx, AttributeCodingMethod enumCoding);
        bool SetVariableSpecCategories(int idx, int[] aiCategories);
        bool SetVariableSpecMapping(int idx, int[] aiMapping);

        IEnumerable<string> GetVariableSpecLabels(bool bIncludeNonGroups = false);
        string CanCollapseVariables(IVariableInfo varinfo, params int[] aiVariables);
        string CanCollapseVariables(IVariableInfo varinfo, string strLabel, params int[] aiVariables);
        bool CanChangeCollapsedCoding(IVariableInfo varinfo, int idx, AttributeCodingMethod coding);
        bool CollapseVariables(IVariableInfo varinfo, string strLabel, params int[] aiVariables);
        bool UncollapseVariables(string strLabel);

        IConstraintInfo ConstraintInfo { get; }

        ILogitProjectSettings LogitSettings { get; }
        IHBProjectSettings HBSettings { get; }

        string SerializeModel();
    }
}
