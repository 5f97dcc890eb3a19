/*
 * Holds one predictive model for a dependent variable: an ordered list of variable specifications,
 * each tying one independent variable, or a labelled group of them, to a coding method and to the
 * predicted categories, plus constraint, Logit and HB settings. Editing methods check the index,
 * change the list, then call SetDirty and raise ModelChanged, and the sub-settings forward their
 * own dirty notices into the same flag. The model is saved through its Xml properties and renders
 * an HTML report. It adjusts specs when a variable's type or off-state changes, and reports
 * problems through QueryErrors, including a cycle search over normalised constraints.
 */
using System;
using System.Text;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Windows.Forms;

using FarPoint.Win.Spread;

using BRASATEC;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;
using BRASATEC.Data.MBC;
using BRASATEC.Application;
using BRASATEC.MBC.HB;
using BRASATEC.MBC.Logit;

using MBCHTML = BRASATEC.MBC.Build;

namespace BRASATEC.MBC.Models
{
    /// <summary>
    /// The order of lstVariables matters. Index-based methods address specs by position,
    /// CollapseVariables and UncollapseVariables append their results at the end, and the report
    /// lists specs in this order. Each spec also carries a string ID, which the ID-based lookups
    /// use. A new ID appears whenever a spec is rebuilt rather than edited in place.
    /// </summary>
    public class Model : IModel, IConstraintDataProvider, MBCHTML.IBuildModelInfoProvider, ISupportDirtyEvents, ISupportErrorQueries
    {
        #region Storage class definitions

        /// <summary>
        /// One row of the model. A spec with exactly one independent variable is a single spec, and
        /// DependentCategories lists the categories it predicts. A spec with two or more is a
        /// group, and CategoryMapping gives, position by position, the category each member
        /// variable predicts. The value -1 in the variable list marks a placeholder that has not
        /// been chosen yet.
        /// </summary>
        public class VariableSpec : IEqualityComparer<VariableSpec>
        {
            #region Private members

            /// <summary>
            /// Backing store for both IndependentVariable and IndependentVariables. Its count alone
            /// decides IsGroup, so writing a one-element array through IndependentVariables turns a
            /// group into a single spec.
            /// </summary>
            private List<int> lstIVs = new List<int>();
            /// <summary>
            /// Shared by DependentCategories and CategoryMapping, so a single spec's predicted
            /// categories and a group's mapping use the same storage and the same XML elements.
            /// </summary>
            private List<int> lstDVCats = new List<int>();

            #endregion

            #region Constructors

            /// <summary>
            /// Used by XML deserialisation and by UncollapseVariables. It leaves the variable list
            /// empty, so IndependentVariable cannot be read until a variable is assigned, while
            /// IndependentVariables returns an empty array.
            /// </summary>
            public VariableSpec()
            {
                // Each new spec gets a fresh GUID string. On load the stored ID is written back
                // through the ID setter, so IDs survive a save and reload.
                ID = System.Guid.NewGuid().ToString();

                Label = string.Empty;
                Coding = AttributeCodingMethod.Linear;
            }
            /// <summary>
            /// Builds a single spec. Null categories leave the category list empty, which is how
            /// AddVariableSpec(int) creates its unchosen placeholders with variable -1.
            /// </summary>
            public VariableSpec(int var, AttributeCodingMethod coding, int[] categories)
            {
                ID = System.Guid.NewGuid().ToString();

                Label = string.Empty;
                IndependentVariable = var;
                Coding = coding;
                DependentCategories = categories;
            }
            /// <summary>
            /// Builds a group spec. mapping[i] is the category predicted by vars[i], and
            /// CollapseVariables and the report pair them that way.
            /// </summary>
            public VariableSpec(string label, int[] vars, AttributeCodingMethod coding, int[] mapping)
            {
                ID = System.Guid.NewGuid().ToString();

                Label = label;
                IndependentVariables = vars;
                Coding = coding;
                CategoryMapping = mapping;
            }

            #endregion

            #region Properties

            public string ID { get; set; }
            public string Label { get; set; }
            public AttributeCodingMethod Coding { get; set; }

            /// <summary>
            /// True only for two or more variables. An empty spec and a one-variable spec both
            /// count as non-groups, which matters because most Model accessors throw when the group
            /// kind does not match.
            /// </summary>
            public bool IsGroup
            {
                get
                {
                    return lstIVs.Count > 1;
                }
            }

            /// <summary>
            /// Single-variable view, excluded from XML. Reading returns the first entry and throws
            /// on an empty list. Writing replaces the whole list with one element, so assigning it
            /// on a group turns that group into a single spec.
            /// </summary>
            [XmlIgnore]
            public int IndependentVariable
            {
                get
                {
                    return lstIVs[0];
                }
                set
                {
                    lstIVs.Clear();
                    lstIVs.Add(value);
                }
            }

            /// <summary>
            /// Serialised as one repeated IndependentVariable element per entry. The getter hands
            /// out a copy, so editing the returned array does not change the spec. Assigning null
            /// empties the list.
            /// </summary>
            [XmlElement("IndependentVariable")]
            public int[] IndependentVariables
            {
                get
                {
                    return lstIVs.ToArray();
                }
                set
                {
                    lstIVs.Clear();
                    if (value != null)
                    {
                        lstIVs.AddRange(value);
                    }
                }
            }

            /// <summary>
            /// Serialised as repeated DependentCategory elements and copied in both directions, as
            /// IndependentVariables is.
            /// </summary>
            [XmlElement("DependentCategory")]
            public int[] DependentCategories
            {
                get
                {
                    return lstDVCats.ToArray();
                }
                set
                {
                    lstDVCats.Clear();
                    if (value != null)
                    {
                        lstDVCats.AddRange(value);
                    }
                }
            }

            /// <summary>
            /// Alias of DependentCategories used for groups. It is ignored by XML, so the values
            /// are written once under DependentCategory.
            /// </summary>
            [XmlIgnore]
            public int[] CategoryMapping
            {
                get
                {
                    return DependentCategories;
                }
                set
                {
                    DependentCategories = value;
                }
            }
            #endregion

            #region Equality methods

            /// <summary>
            /// Field-by-field comparison: ID, label and coding must match, and both lists are
            /// compared with the Compare extension. Two specs with the same content but different
            /// GUIDs are therefore not equal.
            /// </summary>
            public bool Equals(VariableSpec x, VariableSpec y)
            {
                if (string.Compare(x.ID, y.ID) != 0) { return false; }
                if (string.Compare(x.Label, y.Label) != 0) { return false; }
                if (x.Coding != y.Coding) { return false; }

                if (!x.lstIVs.Compare(y.lstIVs)) { return false; }
                if (!x.lstDVCats.Compare(y.lstDVCats)) { return false; }

                return true;
            }
            public int GetHashCode(VariableSpec obj)
            {
                return obj.GetHashCode();
            }

            #endregion
        }

        #endregion

        #region Private types

        /// <summary>
        /// The ordered specification list that all index- and ID-based members read.
        /// XmlVariableSpecs and CollapseVariables replace it with a new list rather than editing
        /// it.
        /// </summary>
        private List<VariableSpec> lstVariables = new List<VariableSpec>();
        /// <summary>
        /// The constructor forwards this list's DirtyChanged to SetDirty. XmlConstraints does the
        /// same again whenever it assigns a new instance.
        /// </summary>
        private ConstraintInfo oConstraintList = new ConstraintInfo();
        /// <summary>
        /// Estimation settings for the Logit and HB generators. Like the constraints, their dirty
        /// notices feed this model's dirty flag, and HtmlReport and QueryErrors read them.
        /// </summary>
        private LogitProjectSettings oLogitSettings = new LogitProjectSettings();
        private HBProjectSettings oHBSettings = new HBProjectSettings();

        #endregion

        #region Xml serialization
        
        /// <summary>
        /// Persisted view of the specs. On write, specs with no variable or with any -1 placeholder
        /// are dropped, so unfinished rows from AddVariableSpec(int) are not saved. On read, the
        /// list is replaced by the given array, or emptied for null.
        /// </summary>
        [XmlElement("VariableSpec")]
        public VariableSpec[] XmlVariableSpecs
        {
            get
            {
                return lstVariables.Where(v => v.IndependentVariables.Length > 0
                                            && !v.IndependentVariables.Contains(-1))
                                    .ToArray();
            }
            set
            {
                lstVariables.Clear();
                if (value != null)
                {
                    lstVariables.AddRange(value);
                }
            }
        }

        /// <summary>
        /// The setter swaps a null for a fresh ConstraintInfo, so ConstraintInfo and the report get
        /// an object. It then subscribes to the new instance so its changes mark this model dirty.
        /// Only transitions to dirty are forwarded; a clean notice does not clear this model.
        /// </summary>
        [XmlElement("Constraints")]
        public ConstraintInfo XmlConstraints
        {
            get { return oConstraintList; }
            set
            {
                if (null != value)
                { oConstraintList = value; }
                else
                { oConstraintList = new ConstraintInfo(); }

                oConstraintList.DirtyChanged += (sender, e) => { if (e.IsDirty) { SetDirty(); } };
            }
        }

        /// <summary>
        /// Assigning new settings subscribes to the new instance's DirtyChanged, so its dirty
        /// notices reach SetDirty.
        /// </summary>
        public LogitProjectSettings LogitSettings
        {
            get { return oLogitSettings; }
            set
            {
                oLogitSettings = value;
                oLogitSettings.DirtyChanged += (sender, e) => { if (e.IsDirty) { SetDirty(); } };
            }
        }
        /// <summary>
        /// Same wiring as LogitSettings, for the HB settings object.
        /// </summary>
        public HBProjectSettings HBSettings
        {
            get { return oHBSettings; }
            set
            {
                oHBSettings = value;
                oHBSettings.DirtyChanged += (sender, e) => { if (e.IsDirty) { SetDirty(); } };
            }
        }
            #endregion

        #region Events
        
        /// <summary>
        /// Backing delegate for ModelChanged. The editing methods invoke it directly, right after
        /// SetDirty.
        /// </summary>
        private event EventHandler eventModelChanged;
        /// <summary>
        /// The add accessor ignores a handler already in the invocation list, so subscribing the
        /// same delegate twice still gives one call per change. Remove works normally.
        /// </summary>
        public event EventHandler ModelChanged
        {
            add
            {
                if (eventModelChanged == null || eventModelChanged.GetInvocationList().Contains(value) == false)
                {
                    this.eventModelChanged += value;
                }
            }
            remove { this.eventModelChanged -= value; }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Index of the dependent variable this model predicts. VariableOffstateChanged compares
        /// against it, and the report and error messages use it to fetch the label and categories
        /// from IVariableInfo.
        /// </summary>
        public int DependentVariable { get; set; }
        /// <summary>
        /// Set to true by the constructor. Here only the report reads it, printing which constant
        /// setting applies.
        /// </summary>
        public bool IncludeAlternativeSpecificConstant { get; set; }
        public int NumVariableSpecs
        {
            get { return lstVariables.Count; }
        }
        /// <summary>
        /// Subscribes to the dirty events of the three default sub-objects. If the XML setters
        /// later replace them, those setters subscribe to the new instances.
        /// </summary>
        public Model()
        {
            IncludeAlternativeSpecificConstant = true;
            oConstraintList.DirtyChanged += (sender, e) => { if (e.IsDirty) { SetDirty(); } };
            oLogitSettings.DirtyChanged += (sender, e) => { if (e.IsDirty) { SetDirty(); } };
            oHBSettings.DirtyChanged += (sender, e) => { if (e.IsDirty) { SetDirty(); } };
        }
        #endregion

        #region Public methods to modify which variables can be chosen

        /// <summary>
        /// Appends iNumToAdd placeholder specs with variable -1, Linear coding and no categories,
        /// calling SetDirty and raising ModelChanged once per added spec. A count of zero or less
        /// adds nothing and returns the current dirty flag.
        /// </summary>
        public bool AddVariableSpec(int iNumToAdd)
        {
            for (int i = 0; i < iNumToAdd; i++)
            {
                lstVariables.Add(new VariableSpec(-1, AttributeCodingMethod.Linear, null));
                SetDirty();
                if (null != eventModelChanged)
                { eventModelChanged(this, EventArgs.Empty); }
            }

            return IsDirty;
        }
        /// <summary>
        /// Appends a single spec at the end, so its position equals the previous NumVariableSpecs.
        /// </summary>
        public bool AddVariableSpec(int iIndependentVariable, AttributeCodingMethod enumCoding, int[] aiCategories)
        {
            lstVariables.Add(new VariableSpec(iIndependentVariable, enumCoding, aiCategories));
            SetDirty();
            if (null != eventModelChanged)
            { eventModelChanged(this, EventArgs.Empty); }

            return IsDirty;
        }
        /// <summary>
        /// Appends a group spec directly. Unlike CollapseVariables it runs no checks and removes no
        /// existing single specs.
        /// </summary>
        public bool AddVariableSpec(string strLabel, int[] aiIndependentVariables, AttributeCodingMethod enumCoding,
            int[] aiMapping)
        {
            lstVariables.Add(new VariableSpec(strLabel, aiIndependentVariables, enumCoding, aiMapping));
            SetDirty();
            if (null != eventModelChanged)
            { eventModelChanged(this, EventArgs.Empty); }

            return IsDirty;
        }
        /// <summary>
        /// Removes by position, so every later spec moves down one index. An out-of-range index
        /// throws ArgumentException before anything changes.
        /// </summary>
        public bool RemoveVariableSpec(int idx)
        {
            if ((idx < 0) || (idx >= lstVariables.Count))
            { throw new ArgumentException(); }

            lstVariables.RemoveAt(idx);
            SetDirty();
            if (null != eventModelChanged)
            { eventModelChanged(this, EventArgs.Empty); }

            return IsDirty;
        }
        /// <summary>
        /// Removes specs that have no variable or contain a -1 placeholder, the same rule
        /// XmlVariableSpecs uses for what to save. It marks dirty and raises ModelChanged even when
        /// nothing was removed.
        /// </summary>
        public bool RemoveEmptyVariableSpecs()
        {
            lstVariables.RemoveAll(v => (v.IndependentVariables.Length == 0) || v.IndependentVariables.Contains(-1));

            SetDirty();
            if (null != eventModelChanged)
            { eventModelChanged(this, EventArgs.Empty); }

            return IsDirty;
        }
        /// <summary>
        /// Exchanges two positions after checking both. Swapping an index with itself is accepted
        /// and still marks dirty and raises ModelChanged.
        /// </summary>
        public bool SwapVariableSpec(int a, int b)
        {
            if ((a < 0) || (a >= lstVariables.Count))
            { throw new ArgumentException(); }
            if ((b < 0) || (b >= lstVariables.Count))
            { throw new ArgumentException(); }

            Model.VariableSpec sT = lstVariables[a];
            lstVariables[a] = lstVariables[b];
            lstVariables[b] = sT;

            SetDirty();
            if (null != eventModelChanged)
            { eventModelChanged(this, EventArgs.Empty); }

            return IsDirty;
        }
        /// <summary>
        /// Positional check that QueryErrors uses to choose between the single and group accessors,
        /// which throw when called for the wrong kind.
        /// </summary>
        public bool IsGroup(int idx)
        {
            if ((idx < 0) || (idx >= lstVariables.Count))
            { throw new ArgumentException(); }

            return lstVariables[idx].IsGroup;
        }
        /// <summary>
        /// Reads a single spec through ref parameters, and the arrays handed back are copies. On a
        /// group it throws rather than returning only the first variable.
        /// </summary>
        public void GetVariableSpec(int idx, ref int iIndependentVariable,
            ref AttributeCodingMethod enumCoding, ref int[] aiCategories)
        {
            if ((idx < 0) || (idx >= lstVariables.Count))
            { throw new ArgumentException(); }
            if (lstVariables[idx].IsGroup)
            { throw new Exception("Attempted to get variable spec for a group as a non-group.  Please contact technical support."); }

            iIndependentVariable = lstVariables[idx].IndependentVariable;
            enumCoding = lstVariables[idx].Coding;
            aiCategories = lstVariables[idx].DependentCategories;
        }
        /// <summary>
        /// Group counterpart of the previous overload; it throws for a single spec.
        /// </summary>
        public void GetVariableSpec(int idx, ref string strLabel, ref int[] aiIndependentVariables,
            ref AttributeCodingMethod enumCoding, ref int[] aiMapping)
        {
            if ((idx < 0) || (idx >= lstVariables.Count))
            { throw new ArgumentException(); }
            if (!lstVariables[idx].IsGroup)
            { throw new Exception("Attempted to get variable spec for a non-group as a group.  Please contact technical support."); }

            strLabel = lstVariables[idx].Label;
            aiIndependentVariables = lstVariables[idx].IndependentVariables;
            enumCoding = lstVariables[idx].Coding;
            aiMapping = lstVariables[idx].CategoryMapping;
        }
        /// <summary>
        /// Restricted to groups; a single spec throws even though it has a Label property.
        /// </summary>
        public string GetVariableSpecLabel(int idx)
        {
            if ((idx < 0) || (idx >= lstVariables.Count))
            { throw new ArgumentException(); }
            if (!lstVariables[idx].IsGroup)
            { throw new Exception("Attempted to get variable spec for a non-group as a group.  Please contact technical support."); }

            return lstVariables[idx].Label;
        }
        /// <summary>
        /// Single-spec accessor. It returns -1 for an unchosen placeholder, which QueryErrors
        /// checks for.
        /// </summary>
        public int GetVariableSpecVariable(int idx)
        {
            if ((idx < 0) || (idx >= lstVariables.Count))
            { throw new ArgumentException(); }
            if (lstVariables[idx].IsGroup)
            { throw new Exception("Attempted to get variable spec for a group as a non-group.  Please contact technical support."); }

            return lstVariables[idx].IndependentVariable;
        }
        /// <summary>
        /// Group accessor returning a copy of the member variables, in the order set when the group
        /// was built.
        /// </summary>
        public int[] GetVariableSpecVariables(int idx)
        {
            if ((idx < 0) || (idx >= lstVariables.Count))
            { throw new ArgumentException(); }
            if (!lstVariables[idx].IsGroup)
            { throw new Exception("Attempted to get variable spec for a non-group as a group.  Please contact technical support."); }

            return lstVariables[idx].IndependentVariables;
        }
        /// <summary>
        /// Works for both kinds, so QueryErrors can read the coding before deciding which accessor
        /// to call.
        /// </summary>
        public AttributeCodingMethod GetVariableSpecCoding(int idx)
        {
            if ((idx < 0) || (idx >= lstVariables.Count))
            { throw new ArgumentException(); }

            return lstVariables[idx].Coding;
        }
        /// <summary>
        /// Copy of a single spec's predicted categories; empty for a fresh placeholder.
        /// </summary>
        public int[] GetVariableSpecCategories(int idx)
        {
            if ((idx < 0) || (idx >= lstVariables.Count))
            { throw new ArgumentException(); }
            if (lstVariables[idx].IsGroup)
            { throw new Exception("Attempted to get variable spec for a group as a non-group.  Please contact technical support."); }

            return lstVariables[idx].DependentCategories;
        }
        /// <summary>
        /// Copy of a group's mapping; entry i belongs to the i-th member variable.
        /// </summary>
        public int[] GetVariableSpecMapping(int idx)
        {
            if ((idx < 0) || (idx >= lstVariables.Count))
            { throw new ArgumentException(); }
            if (!lstVariables[idx].IsGroup)
            { throw new Exception("Attempted to get variable spec for a non-group as a group.  Please contact technical support."); }

            return lstVariables[idx].CategoryMapping;
        }
        
        /// <summary>
        /// If the target is a group, it is replaced by a new single spec, which gets a new ID and
        /// raises one notification. Otherwise each changed field is written separately with its own
        /// SetDirty and ModelChanged, so one call can raise up to three ModelChanged events. A call
        /// that changes nothing raises none and returns the current flag.
        /// </summary>
        public bool SetVariableSpec(int idx, int iIndependentVariable, AttributeCodingMethod enumCoding, int[] aiCategories)
        {
            if ((idx < 0) || (idx >= lstVariables.Count))
            { throw new ArgumentException(); }

            if (lstVariables[idx].IsGroup)
            {
                lstVariables[idx] = new VariableSpec(iIndependentVariable, enumCoding, aiCategories);
                SetDirty();
                if (null != eventModelChanged)
                { eventModelChanged(this, EventArgs.Empty); }
            }
            else
            {
                if (iIndependentVariable != lstVariables[idx].IndependentVariable)
                {
                    lstVariables[idx].IndependentVariable = iIndependentVariable;
                    SetDirty();
                    if (null != eventModelChanged)
                    { eventModelChanged(this, EventArgs.Empty); }
                }
                if (enumCoding != lstVariables[idx].Coding)
                {
                    lstVariables[idx].Coding = enumCoding;
                    SetDirty();
                    if (null != eventModelChanged)
                    { eventModelChanged(this, EventArgs.Empty); }
                }
                if (!aiCategories.Compare(lstVariables[idx].DependentCategories))
                {
                    lstVariables[idx].DependentCategories = aiCategories;
                    SetDirty();
                    if (null != eventModelChanged)
                    { eventModelChanged(this, EventArgs.Empty); }
                }
            }

            return IsDirty;
        }
        /// <summary>
        /// Mirror of the single-spec overload. A single spec is replaced by a new group with a new
        /// ID. An existing group has its label, variables, coding and mapping updated one by one,
        /// each change raising its own notification.
        /// </summary>
        public bool SetVariableSpec(int idx, string strLabel, int[] aiIndependentVariables,
            AttributeCodingMethod enumCoding, int[] aiMapping)
        {
            if ((idx < 0) || (idx >= lstVariables.Count))
            { throw new ArgumentException(); }

            if (!lstVariables[idx].IsGroup)
            {
                lstVariables[idx] = new VariableSpec(strLabel, aiIndependentVariables, enumCoding, aiMapping);
                SetDirty();
                if (null != eventModelChanged)
                { eventModelChanged(this, EventArgs.Empty); }
            }
            else
            {
                if (strLabel != lstVariables[idx].Label)
                {
                    lstVariables[idx].Label = strLabel;
                    SetDirty();
                    if (null != eventModelChanged)
                    { eventModelChanged(this, EventArgs.Empty); }
                }
                if (!aiIndependentVariables.Compare(lstVariables[idx].IndependentVariables))
                {
                    lstVariables[idx].IndependentVariables = aiIndependentVariables;
                    SetDirty();
                    if (null != eventModelChanged)
                    { eventModelChanged(this, EventArgs.Empty); }
                }
                if (enumCoding != lstVariables[idx].Coding)
                {
                    lstVariables[idx].Coding = enumCoding;
                    SetDirty();
                    if (null != eventModelChanged)
                    { eventModelChanged(this, EventArgs.Empty); }
                }
                if (!aiMapping.Compare(lstVariables[idx].CategoryMapping))
                {
                    lstVariables[idx].CategoryMapping = aiMapping;
                    SetDirty();
                    if (null != eventModelChanged)
                    { eventModelChanged(this, EventArgs.Empty); }
                }
            }

            return IsDirty;
        }
        /// <summary>
        /// Changes only the variable of a single spec and notifies only if the value differs.
        /// Coding and predicted categories stay as they were.
        /// </summary>
        public bool SetVariableSpecVariable(int idx, int iIndependentVariable)
        {
            if ((idx < 0) || (idx >= lstVariables.Count))
            { throw new ArgumentException(); }
            if (lstVariables[idx].IsGroup)
            { throw new Exception("Attempted to get variable spec for a group as a non-group.  Please contact technical support."); }

            if (iIndependentVariable != lstVariables[idx].IndependentVariable)
            {
                lstVariables[idx].IndependentVariable = iIndependentVariable;
                SetDirty();
                if (null != eventModelChanged)
                { eventModelChanged(this, EventArgs.Empty); }
            }

            return IsDirty;
        }
        /// <summary>
        /// Group version. It replaces the member list but leaves the mapping untouched, so the
        /// mapping length must be kept in step with the member count for the report's pairing.
        /// </summary>
        public bool SetVariableSpecVariable(int idx, int[] aiIndependentVariables)
        {
            if ((idx < 0) || (idx >= lstVariables.Count))
            { throw new ArgumentException(); }
            if (!lstVariables[idx].IsGroup)
            { throw new Exception("Attempted to get variable spec for a non-group as a group.  Please contact technical support."); }

            if (!aiIndependentVariables.Compare(lstVariables[idx].IndependentVariables))
            {
                lstVariables[idx].IndependentVariables = aiIndependentVariables;
                SetDirty();
                if (null != eventModelChanged)
                { eventModelChanged(this, EventArgs.Empty); }
            }

            return IsDirty;
        }
        /// <summary>
        /// Sets variable and coding of a single spec in one call. Each field that differs raises
        /// its own notification.
        /// </summary>
        public bool SetVariableSpecVariable(int idx, int iIndependentVariable, AttributeCodingMethod enumCoding)
        {
            if ((idx < 0) || (idx >= lstVariables.Count))
            { throw new ArgumentException(); }
            if (lstVariables[idx].IsGroup)
            { throw new Exception("Attempted to get variable spec for a group as a non-group.  Please contact technical support."); }

            if (iIndependentVariable != lstVariables[idx].IndependentVariable)
            {
                lstVariables[idx].IndependentVariable = iIndependentVariable;
                SetDirty();
                if (null != eventModelChanged)
                { eventModelChanged(this, EventArgs.Empty); }
            }
            if (enumCoding != lstVariables[idx].Coding)
            {
                lstVariables[idx].Coding = enumCoding;
                SetDirty();
                if (null != eventModelChanged)
                { eventModelChanged(this, EventArgs.Empty); }
            }

            return IsDirty;
        }
        /// <summary>
        /// Group variant of the previous method, again leaving the mapping unchanged.
        /// </summary>
        public bool SetVariableSpecVariable(int idx, int[] aiIndependentVariables, AttributeCodingMethod enumCoding)
        {
            if ((idx < 0) || (idx >= lstVariables.Count))
            { throw new ArgumentException(); }
            if (!lstVariables[idx].IsGroup)
            { throw new Exception("Attempted to get variable spec for a non-group as a group.  Please contact technical support."); }

            if (!aiIndependentVariables.Compare(lstVariables[idx].IndependentVariables))
            {
                lstVariables[idx].IndependentVariables = aiIndependentVariables;
                SetDirty();
                if (null != eventModelChanged)
                { eventModelChanged(this, EventArgs.Empty); }
            }
            if (enumCoding != lstVariables[idx].Coding)
            {
                lstVariables[idx].Coding = enumCoding;
                SetDirty();
                if (null != eventModelChanged)
                { eventModelChanged(this, EventArgs.Empty); }
            }

            return IsDirty;
        }
        /// <summary>
        /// Applies to either kind without checking which codings are allowed.
        /// CanChangeCollapsedCoding is the separate test for a group switching to Dummy.
        /// </summary>
        public bool SetVariableSpecCoding(int idx, AttributeCodingMethod enumCoding)
        {
            if ((idx < 0) || (idx >= lstVariables.Count))
            { throw new ArgumentException(); }

            if (enumCoding != lstVariables[idx].Coding)
            {
                lstVariables[idx].Coding = enumCoding;
                SetDirty();
                if (null != eventModelChanged)
                { eventModelChanged(this, EventArgs.Empty); }
            }

            return IsDirty;
        }
        /// <summary>
        /// Replaces a single spec's predicted categories only when the Compare extension reports
        /// them different.
        /// </summary>
        public bool SetVariableSpecCategories(int idx, int[] aiCategories)
        {
            if ((idx < 0) || (idx >= lstVariables.Count))
            { throw new ArgumentException(); }
            if (lstVariables[idx].IsGroup)
            { throw new Exception("Attempted to get variable spec for a group as a non-group.  Please contact technical support."); }

            if (!aiCategories.Compare(lstVariables[idx].DependentCategories))
            {
                lstVariables[idx].DependentCategories = aiCategories;
                SetDirty();
                if (null != eventModelChanged)
                { eventModelChanged(this, EventArgs.Empty); }
            }

            return IsDirty;
        }
        /// <summary>
        /// Replaces a group's mapping by the same rule.
        /// </summary>
        public bool SetVariableSpecMapping(int idx, int[] aiMapping)
        {
            if ((idx < 0) || (idx >= lstVariables.Count))
            { throw new ArgumentException(); }
            if (!lstVariables[idx].IsGroup)
            { throw new Exception("Attempted to get variable spec for a non-group as a group.  Please contact technical support."); }

            if (!aiMapping.Compare(lstVariables[idx].CategoryMapping))
            {
                lstVariables[idx].CategoryMapping = aiMapping;
                SetDirty();
                if (null != eventModelChanged)
                { eventModelChanged(this, EventArgs.Empty); }
            }

            return IsDirty;
        }
        /// <summary>
        /// Returns a deferred LINQ query over the live list, so enumerating it later reflects later
        /// edits. With bIncludeNonGroups, the labels of single specs, normally empty, are included
        /// too.
        /// </summary>
        public IEnumerable<string> GetVariableSpecLabels(bool bIncludeNonGroups)
        {
            if (bIncludeNonGroups)
            {
                return lstVariables.Select(v => v.Label);
            }
            return lstVariables.Where(v => v.IsGroup).Select(v => v.Label);
        }


        /// <summary>
        /// Adds a label-uniqueness test before the structural checks. An empty return means the
        /// group can be built. Otherwise the string is the first failing rule's message, which
        /// CollapseVariables throws.
        /// </summary>
        public string CanCollapseVariables(IVariableInfo varinfo, string strLabel, params int[] aiVariables)
        {
            if (lstVariables.Where(g => g.Label == strLabel).Count() > 0)
            { return "A group with this label already exists."; }
            return CanCollapseVariables(varinfo, aiVariables);
        }

        /// <summary>
        /// aiVariables holds positions in the spec list, not variable numbers. The selected specs
        /// must share one coding, with Dummy also needing equal category counts. Each must predict
        /// exactly one category, all different: specs predicting 1 and 1 fail, 1 and 2 pass. An
        /// empty selection fails the first rule, since zero distinct codings is not one.
        /// </summary>
        public string CanCollapseVariables(IVariableInfo varinfo, params int[] aiVariables)
        {
            var grpVariables = lstVariables.Where((s, i) => aiVariables.Contains(i)).OrderBy(s => s.IndependentVariable).ToArray();
            if (grpVariables.Select(s => s.Coding).Distinct().Count() != 1)
            { return "All variables in the group must have the same coding."; }
            if (grpVariables[0].Coding == AttributeCodingMethod.Dummy)
            {
                if (grpVariables.Select(s => varinfo.GetVariableCategoryCount(s.IndependentVariable)).Distinct().Count() != 1)
                { return "All variables in the group must have the same number of categories."; }
            }
            if (grpVariables.Where(s => s.DependentCategories.Length != 1).Count() > 0)
            { return "All variables must predict a single category."; }
            if (grpVariables.Select(s => s.DependentCategories[0]).Distinct().Count() != grpVariables.Length)
            { return "Variables in the group cannot predict the same categories."; }

            return string.Empty;
        }
        /// <summary>
        /// Only a change to Dummy can fail: every member variable of the group must then have the
        /// same number of categories. Any other coding returns true without inspection.
        /// </summary>
        public bool CanChangeCollapsedCoding(IVariableInfo varinfo, int idx, AttributeCodingMethod coding)
        {
            if ((idx < 0) || (idx >= lstVariables.Count))
            { throw new ArgumentException(); }
            if (!lstVariables[idx].IsGroup)
            { throw new Exception("Attempted to get variable spec for a non-group as a group.  Please contact technical support."); }

            if (coding == AttributeCodingMethod.Dummy)
            {
                if (lstVariables[idx].IndependentVariables.Select(v => varinfo.GetVariableCategoryCount(v)).Distinct().Count() != 1)
                { return false; }
            }
            return true;
        }
        /// <summary>
        /// Builds a group from the specs at the given positions, sorted by variable number, with
        /// the mapping taken in that order. For example, positions 0 (variable 5, predicts 2) and 2
        /// (variable 3, predicts 1) give variables [3,5] and mapping [1,2]. The originals are
        /// removed, the rest keep their order, and the group is appended.
        /// </summary>
        public bool CollapseVariables(IVariableInfo varinfo, string strLabel, params int[] aiVariables)
        {
            string strErrors = CanCollapseVariables(varinfo, strLabel, aiVariables);
            if (!string.IsNullOrEmpty(strErrors))
            { throw new Exception(strErrors); }

            var grpVariables = lstVariables.Where((s, i) => aiVariables.Contains(i)).OrderBy(s => s.IndependentVariable).ToArray();
            int[] aiMapping = new int[grpVariables.Length];
            for (int i = 0; i < aiMapping.Length; i++)
            { aiMapping[i] = grpVariables[i].DependentCategories[0]; }

            Model.VariableSpec grpVariable = new VariableSpec(strLabel, grpVariables.Select(v => v.IndependentVariable).ToArray(),
                grpVariables[0].Coding, aiMapping);

            // Filtering by original index in one pass, before the append, keeps the positions in
            // aiVariables valid. Removing items one at a time would shift them.
            lstVariables = lstVariables.Where((s, i) => !aiVariables.Contains(i)).ToList();
            lstVariables.Add(grpVariable);

            SetDirty();
            if (null != eventModelChanged)
            { eventModelChanged(this, EventArgs.Empty); }

            return IsDirty;
        }
        public bool UncollapseVariables(string strLabel)
        {
            // Finds the group by label, the only key used here. No match throws ArgumentException,
            // and more than one match also throws.
            List<Model.VariableSpec> vMatching = lstVariables.Where(v => v.Label == strLabel).ToList();
            if (vMatching.Count == 0)
            { throw new ArgumentException(); }
            if (vMatching.Count > 1)
            { throw new Exception("There are two grouped variable specifications with the same label."); }

            // Each member becomes its own single spec with a new ID, the group's coding and a
            // one-element category list taken from the same mapping position. These specs are
            // appended at the end and the group is removed afterwards, so they do not take the
            // group's former place.
            for (int i = 0; i < vMatching[0].IndependentVariables.Length; i++)
            {
                Model.VariableSpec sT = new VariableSpec();
                sT.IndependentVariable = vMatching[0].IndependentVariables[i];
                sT.Coding = vMatching[0].Coding;
                sT.DependentCategories = new int[] { vMatching[0].CategoryMapping[i] };
                lstVariables.Add(sT);
            }
            lstVariables.Remove(vMatching[0]);

            SetDirty();
            if (null != eventModelChanged)
            { eventModelChanged(this, EventArgs.Empty); }

            return IsDirty;
        }
        #endregion

        #region IModel Members

        /// <summary>
        /// Exposes the same constraint instance that XmlConstraints stores, typed as the interface.
        /// </summary>
        public IConstraintInfo ConstraintInfo
        {
            get { return oConstraintList; }
        }

        /// <summary>
        /// Interface views of the settings objects; they return the same instances as the public
        /// properties.
        /// </summary>
        [XmlIgnore]
        BRASATEC.MBC.Logit.ILogitProjectSettings IModel.LogitSettings
        {
            get { return this.LogitSettings; }
        }
        [XmlIgnore]
        BRASATEC.MBC.HB.IHBProjectSettings IModel.HBSettings
        {
            get { return oHBSettings; }
        }

        /// <summary>
        /// Explicit IModel member that returns the model as an XML string through the
        /// XmlSerializer&lt;Model&gt; helper.
        /// </summary>
        string IModel.SerializeModel()
        {
            return XmlSerializer<Model>.WriteToString(this, "");
        }

        /// <summary>
        /// ID-based lookup. An unknown ID throws; otherwise the first spec with that ID answers.
        /// </summary>
        public bool IsGroup(string id)
        {
            IEnumerable<VariableSpec> vars = lstVariables.Where(s => s.ID == id);
            if (vars.Count() == 0)
            { throw new Exception("Could not find variable specification."); }
            return vars.Select(s => s.IsGroup).First();
        }
        /// <summary>
        /// ID-keyed version of the single-spec reader; it throws for an unknown ID or a group.
        /// </summary>
        public void GetVariableSpec(string id, ref int iIndependentVariable, ref AttributeCodingMethod enumCoding, ref int[] aiCategories)
        {
            IEnumerable<VariableSpec> vars = lstVariables.Where(s => s.ID == id);
            if (vars.Count() == 0)
            { throw new Exception("Could not find variable specification."); }
            VariableSpec var = vars.First();            
            
            if (var.IsGroup)
            { throw new Exception("Attempted to get variable spec for a group as a non-group.  Please contact technical support."); }

            iIndependentVariable = var.IndependentVariable;
            enumCoding = var.Coding;
            aiCategories = var.DependentCategories;
        }
        /// <summary>
        /// ID-keyed group reader; it throws for an unknown ID or a single spec.
        /// </summary>
        public void GetVariableSpec(string id, ref string strLabel, ref int[] aiIndependentVariables,
            ref AttributeCodingMethod enumCoding, ref int[] aiMapping)
        {
            IEnumerable<VariableSpec> vars = lstVariables.Where(s => s.ID == id);
            if (vars.Count() == 0)
            { throw new Exception("Could not find variable specification."); }
            VariableSpec var = vars.First();
            
            if (!var.IsGroup)
            { throw new Exception("Attempted to get variable spec for a non-group as a group.  Please contact technical support."); }

            strLabel = var.Label;
            aiIndependentVariables = var.IndependentVariables;
            enumCoding = var.Coding;
            aiMapping = var.CategoryMapping;
        }

        /// <summary>
        /// Maps a position to an ID. The ID stays valid across swaps and removals of other specs,
        /// but not when SetVariableSpec changes the kind or when collapsing or ungrouping rebuild
        /// specs.
        /// </summary>
        public string GetVariableSpecID(int idx)
        {
            if ((idx < 0) || (idx >= lstVariables.Count))
            { throw new ArgumentException(); }

            return lstVariables[idx].ID;
        }

        /// <summary>
        /// Coding by ID, for either kind.
        /// </summary>
        public AttributeCodingMethod GetVariableSpecCoding(string id)
        {
            IEnumerable<VariableSpec> vars = lstVariables.Where(s => s.ID == id);
            if (vars.Count() == 0)
            { throw new Exception("Could not find variable specification."); }

            return vars.Select(s => s.Coding).First();
        }

        /// <summary>
        /// Existence test that does not throw, so callers can avoid the exceptions of the other
        /// ID-based lookups.
        /// </summary>
        public bool ContainsVariableSpec(string id)
        {
            return lstVariables.Where(s => s.ID == id).Count() > 0;
        }

        #endregion

        #region Dirty functionality

        public event DirtyEventHandler DirtyChanged;

        /// <summary>
        /// The dirty state is not serialised and starts false. The editing methods set it, and only
        /// ClearDirty resets it.
        /// </summary>
        private bool bIsDirty;
        [XmlIgnore]
        public bool IsDirty
        {
            get { return bIsDirty; }
        }

        /// <summary>
        /// Sets the flag and notifies DirtyChanged. Since the flag was just set, listeners receive
        /// the Dirty argument, even if the model was already dirty.
        /// </summary>
        public void SetDirty()
        {
            bIsDirty = true;

            if (null != DirtyChanged)
            { DirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty); }
        }
        /// <summary>
        /// Clears the flag and notifies listeners with NotDirty. The sub-settings' own dirty flags
        /// are not touched here.
        /// </summary>
        public void ClearDirty()
        {
            bIsDirty = false;

            if (null != DirtyChanged)
            { DirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty); }
        }
        #endregion

        #region Update on various conditions

        /// <summary>
        /// When an off-state is turned on for a category of the dependent variable, that category
        /// is removed from every single spec's predicted list. Groups are left alone. Turning an
        /// off-state off, or a change on any other variable, does nothing. The method neither calls
        /// SetDirty nor raises ModelChanged.
        /// </summary>
        public void VariableOffstateChanged(int iVariable, int iCategory, bool bOffstate)
        {
            if (iVariable == this.DependentVariable)
            {
                if (bOffstate)
                {
                    // Remove the category from all non-group variable specifications
                    for (int i = 0; i < this.lstVariables.Count; i++)
                    {
                        if (!this.lstVariables[i].IsGroup)
                        {
                            this.lstVariables[i].DependentCategories = this.lstVariables[i].DependentCategories
                                .Where(c => c != iCategory).ToArray();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adjusts specs after an independent variable changes type. Text removes it completely:
        /// groups containing it are ungrouped, then its single specs are deleted. Integer ungroups
        /// its Categorical groups and switches its Categorical single specs to Linear. Categorical
        /// ungroups its other groups and switches its single specs to Categorical. A final SetDirty
        /// and ModelChanged follow if anything changed.
        /// </summary>
        public void VariableTypeChanged(int iVariable, VariableType enumType)
        {
            bool bChanged = false;
            switch (enumType)
            {
                case VariableType.Text:
                    // Remove this variable from any groups containing it
                    for (int i = this.lstVariables.Count - 1; i >= 0; i--)
                    {
                        if (this.lstVariables[i].IsGroup &&
                            this.lstVariables[i].IndependentVariables.Contains(iVariable))
                        {
                            UncollapseVariables(this.lstVariables[i].Label);
                            bChanged = true;
                        }
                    }
                    // Remove any model references of this variable as a single variable
                    for (int i = this.lstVariables.Count - 1; i >= 0; i--)
                    {
                        // This also catches single specs created by the ungrouping just above.
                        if (!this.lstVariables[i].IsGroup && this.lstVariables[i].IndependentVariable == iVariable)
                        {
                            RemoveVariableSpec(i);
                            bChanged = true;
                        }
                    }
                    break;

                case VariableType.Integer:
                    // Remove this variable from any groups containing it
                    for (int i = this.lstVariables.Count - 1; i >= 0; i--)
                    {
                        if (this.lstVariables[i].IsGroup &&
                            this.lstVariables[i].IndependentVariables.Contains(iVariable) &&
                            this.lstVariables[i].Coding == AttributeCodingMethod.Categorical)
                        {
                            UncollapseVariables(this.lstVariables[i].Label);
                            bChanged = true;
                        }
                    }
                    // Switch any single variables using it from Categorical to Linear
                    for (int i = 0; i < this.lstVariables.Count; i++)
                    {
                        if (!this.lstVariables[i].IsGroup &&
                            this.lstVariables[i].IndependentVariable == iVariable &&
                            this.lstVariables[i].Coding == AttributeCodingMethod.Categorical)
                        {
                            this.lstVariables[i].Coding = AttributeCodingMethod.Linear;
                            bChanged = true;
                        }
                    }
                    break;

                case VariableType.Categorical:
                    // Remove this variable from any groups containing it
                    for (int i = this.lstVariables.Count - 1; i >= 0; i--)
                    {
                        if (this.lstVariables[i].IsGroup &&
                            this.lstVariables[i].IndependentVariables.Contains(iVariable) &&
                            this.lstVariables[i].Coding != AttributeCodingMethod.Categorical)
                        {
                            UncollapseVariables(this.lstVariables[i].Label);
                            bChanged = true;
                        }
                    }
                    // Switch any linear or dummy single variables to Categorical, since a variable can only be linear
                    //   or dummy when it's integer
                    for (int i = 0; i < this.lstVariables.Count; i++)
                    {
                        if (!this.lstVariables[i].IsGroup &&
                            this.lstVariables[i].IndependentVariable == iVariable &&
                            this.lstVariables[i].Coding != AttributeCodingMethod.Categorical)
                        {
                            this.lstVariables[i].Coding = AttributeCodingMethod.Categorical;
                            bChanged = true;
                        }
                    }
                    break;
            }

            if (bChanged)
            {
                SetDirty();
                if (null != eventModelChanged)
                { eventModelChanged(this, EventArgs.Empty); }
            }
        }

        #endregion

        #region Report

        /// <summary>
        /// Builds the report with a StringBuilder. With bIncludeHeader the output is a full page
        /// with inline styles; without it, only the body content is produced. strGenerator picks
        /// the estimation section: exactly "Logit" or "HB", and any other value shows neither.
        /// </summary>
        public string HtmlReport(bool bIncludeHeader, string strProject, string strArchive, string strGenerator,
            DateTime dtCreated, IVariableInfo varinfo)
        {
            #region Create HTML report

            StringBuilder sb = new StringBuilder();

            if (bIncludeHeader)
            {
                sb.AppendLine("<html>");
                sb.AppendLine("<head>");
                sb.AppendLine("<style type=\"text/css\">");
                sb.AppendLine("   body {font-family:arial; font-size:10pt;}");
                sb.AppendLine("   h1 {font-size:14pt; margin-bottom:3px;}");
                sb.AppendLine("   p.subtitle {margin-left:10px; margin-top:0px;}");
                sb.AppendLine("   table {margin-left:10px; margin-top:0px;border-collapse: collapse;}");
                sb.AppendLine("   th,td {font-size:10pt;vertical-align:text-top;padding:3px;}");
                sb.AppendLine("   table,th,td {border: 1px solid black;}");
                sb.AppendLine("</style>");
                sb.AppendLine("</head>");
                sb.AppendLine("<body>");
            }
            sb.AppendLine("<h1>{0}</h1>", strArchive);
            // dtCreated is shown with the full date and short time pattern "f" of the current
            // culture.
            sb.AppendLine("<p class=\"subtitle\">Created {0} with {1}</p>", dtCreated.ToString("f"), strGenerator);
            sb.AppendLine("<h1>Dependent Variable: {0}</h1>", varinfo.GetVariableLabel(this.DependentVariable));
            // Category labels of the dependent variable, indexed by category number. Single-spec
            // category lists and group mappings are both looked up in this array.
            string[] strDVCats = varinfo.GetVariableCategoryLabels(this.DependentVariable).ToArray();

            sb.AppendLine("<h1>Variables</h1>");
            sb.AppendLine("<table><tr><th>Independent Variable</th><th>Coding</th><th>Dependent Variable Categories Predicted</th></tr>");
            foreach (VariableSpec spec in this.lstVariables)
            {
                if (!spec.IsGroup)
                {
                    sb.Append("<tr>");
                    sb.AppendFormat("<td>{0}</td>", varinfo.GetVariableLabel(spec.IndependentVariable));
                    sb.AppendFormat("<td>{0}</td>", spec.Coding.ToDescription());
                    // Lists labels whose index appears in the spec's categories, in label order
                    // rather than stored order, joined by commas. For example, categories [2,0]
                    // over labels A,B,C print "A,C".
                    sb.AppendFormat("<td>{0}</td>", string.Join(",",
                        strDVCats.Where((s, i) => spec.DependentCategories.Contains(i))));
                    sb.AppendLine("</tr>");
                }
                else
                {
                    sb.Append("<tr>");
                    sb.AppendFormat("<td>{0}</td>", spec.Label);
                    sb.AppendFormat("<td>{0}</td>", spec.Coding.ToDescription());
                    sb.Append("<td>");
                    // One line per member, pairing the i-th member variable with the label of the
                    // i-th mapping entry.
                    for (int i = 0; i < spec.CategoryMapping.Length; i++)
                    {
                        sb.AppendFormat("{0} => {1}<br>", varinfo.GetVariableLabel(spec.IndependentVariables[i]),
                            strDVCats[spec.CategoryMapping[i]]);
                    }
                    sb.Append("</td>");
                    sb.AppendLine("</tr>");
                }
            }
            sb.AppendLine("</table>");

            sb.AppendLine("<h1>General Settings</h1>");
            if (this.IncludeAlternativeSpecificConstant)
            {
                sb.AppendLine("<p class=\"subtitle\">Alternative-specific constant included</p>");
            }
            else
            {
                sb.AppendLine("<p class=\"subtitle\">No alternative-specific constant</p>");
            }
            // The constraint section appears only when constraints are enabled. Each constraint is
            // rendered by its own ToString, given the variable info and this model.
            if (this.ConstraintInfo.Enabled)
            {
                sb.AppendLine("<h1>Constraints</h1>");
                sb.AppendLine("<p class=\"subtitle\">");
                foreach (BRASATEC.Data.MBC.Constraint constraint in this.oConstraintList.Constraints)
                {
                    sb.AppendLine("{0}<br>", constraint.ToString(varinfo, this));
                }
                sb.AppendLine("</p>");
            }

            #region LOGIT settings

            if (strGenerator == "Logit")
            {
                sb.AppendLine("<h1>Logit Settings</h1>");
                sb.AppendLine("<p class=\"subtitle\">");
                // Values are printed with ten decimals, then trailing zeros and a trailing point
                // are trimmed (with a point as decimal separator): 0.0001 becomes 0.0001000000
                // then 0.0001, and 5 becomes 5.0000000000 then 5.
                sb.AppendLine("Step value: {0}<br>", this.LogitSettings.StepValue.ToString("F10").TrimEnd('0').TrimEnd('.'));
                sb.AppendLine("Max iterations: {0}<br>", this.LogitSettings.MaxIterations);
                sb.AppendLine("Convergence limit: {0}<br>", this.LogitSettings.ConvergenceLimit.ToString("F10").TrimEnd('0').TrimEnd('.'));
                sb.AppendLine("Use respondent weights: {0}<br>", this.LogitSettings.UseRespondentWeights);
                sb.AppendLine("</p>");
            }

            #endregion

            #region HB settings

            if (strGenerator == "HB")
            {
                sb.AppendLine("<h1>HB Settings</h1>");
                sb.AppendLine("<p class=\"subtitle\">");
                sb.AppendLine("Number of iterations before using results: {0}<br>", this.HBSettings.BurnInIterations);
                sb.AppendLine("Number of draws to be used for each respondent: {0}<br>", this.HBSettings.SavedDraws);
                sb.AppendLine("Skip factor for saving random draws: {0}<br>", this.HBSettings.SkipDraws);
                sb.AppendLine("Skip factor for printing in log file: {0}<br>", this.HBSettings.SkipLog);
                sb.AppendLine("</p>");
                sb.AppendLine("<p class=\"subtitle\">");
                sb.AppendLine("Prior degrees of freedom: {0}<br>", this.HBSettings.PriorDegreesOfFreedom);
                sb.AppendLine("Prior variance: {0}<br>", this.HBSettings.PriorVariance.ToString("F10").TrimEnd('0').TrimEnd('.'));
                sb.AppendLine("Target acceptance: {0}<br>", this.HBSettings.TargetAcceptance.ToString("F10").TrimEnd('0').TrimEnd('.'));
                sb.AppendLine("Starting seed (0 = use random): {0}<br>", this.HBSettings.RandomSeed);
                sb.AppendLine("</p>");
                sb.AppendLine("<p class=\"subtitle\">");
                // A hierarchical alpha matrix lists each covariate marked Include with its type.
                // Any other matrix type prints the no-covariate line.
                if (this.HBSettings.AlphaMatrixInfo.Type == BRASATEC.Data.HB.AlphaMatrixType.Hierarchical)
                {
                    sb.AppendLine("Using alpha matrix with the following covariates:<br>");
                    foreach (BRASATEC.Data.HB.CovariateVariableInfo varinfoCovar in this.HBSettings.AlphaMatrixInfo.CovariateInfo)
                    {
                        if (varinfoCovar.Include)
                        {
                            sb.AppendLine("&nbsp;&nbsp;{0} [{1}]<br>", varinfoCovar.Label, varinfoCovar.Type);

                        }
                    }
                }
                else
                {
                    sb.AppendLine("Using alpha matrix with no covariates");
                }
                sb.AppendLine("</p>");
            }
            #endregion

            if (bIncludeHeader)
            {
                sb.AppendLine("</body>");
                sb.AppendLine("</html>");
            }
            #endregion

            return sb.ToString();
        }

        #endregion

        #region Health check

        #region Constraint checks

        /// <summary>
        /// Depth-first search over normalised constraints on one variable, each read as Category1
        /// &lt; Category2, for a chain leading from category b back to a. Each step follows
        /// constraints starting at the current category, dropping the one just used before
        /// recursing. With 1&lt;2, 2&lt;3 and 3&lt;1, checking (1,2) follows 2&lt;3, then 3&lt;1
        /// reaches 1 and returns true.
        /// </summary>
        private bool PartWorthConstraintCycleCheck(IEnumerable<PartWorthConstraint> constraints, string var,
            int a, int b)
        {
            foreach (PartWorthConstraint x in constraints.Where(x => (x.Variable == var) && (x.Category1 == b)))
            {
                if (x.Category2 == a)
                { return true; }
                if (PartWorthConstraintCycleCheck(constraints.Where(y => y != x), var, a, x.Category2))
                { return true; }
            }
            return false;
        }
        /// <summary>
        /// Same search for constraints between two linear variables, keyed by variable name. It
        /// follows constraints whose first variable is b until one points back to a.
        /// </summary>
        private bool LinearConstraintCycleCheck(IEnumerable<TwoLinearsConstraint> constraints, string a, string b)
        {
            foreach (TwoLinearsConstraint x in constraints.Where(x => (x.Variable1 == b)))
            {
                if (x.Variable2 == a)
                { return true; }
                if (LinearConstraintCycleCheck(constraints.Where(y => y != x), a, x.Variable2))
                { return true; }
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Collects problems in the model. obj is cast to the IVariableInfo that supplies labels
        /// for the messages. A model with no specs yields no errors at all, not even from the Logit
        /// or HB settings. Otherwise the checks run in order: a chosen variable, categories for
        /// coded variables, constraint cycles, then the settings' own queries.
        /// </summary>
        public IEnumerable<ErrorQueryInfo> QueryErrors(object obj = null)
        {
            ErrorQueryList errs = new ErrorQueryList();

            if (this.NumVariableSpecs > 0)
            {
                BRASATEC.Data.MBC.IVariableInfo varinfo = obj as BRASATEC.Data.MBC.IVariableInfo;

                bool bHasIVChosen = false;
                // Stops at the first spec with a real variable. For a group, any non-negative
                // member counts.
                for (int i = 0; !bHasIVChosen && (i < this.NumVariableSpecs); i++)
                {
                    if (this.IsGroup(i))
                    {
                        bHasIVChosen |= (this.GetVariableSpecVariables(i).Where(iv => iv >= 0).Count() > 0);
                    }
                    else
                    {
                        bHasIVChosen |= (this.GetVariableSpecVariable(i) != -1);
                    }
                }
                if (!bHasIVChosen)
                {
                    // A missing variable is tolerated only in the untouched starting state:
                    // exactly one spec whose variable is -1 and which predicts nothing. Any other
                    // spec list without a chosen variable is reported.
                    if ((this.NumVariableSpecs != 1) || (this.GetVariableSpecVariable(0) != -1) ||
                        (this.GetVariableSpecCategories(0).Length != 0))
                    {
                        errs.Add(string.Format("The model for '{0}' does not have an independent variable chosen.",
                            varinfo.GetVariableLabel(this.DependentVariable)));
                    }
                }

                if (bHasIVChosen)
                {
                    bool bHasIVWithoutPredicts = false;
                    // Specs coded None are exempt. Otherwise a spec with a chosen variable, or a
                    // group with a non-negative member, must predict at least one category, and
                    // the first offender ends the loop.
                    for (int i = 0; !bHasIVWithoutPredicts && (i < this.NumVariableSpecs); i++)
                    {
                        if (this.GetVariableSpecCoding(i) != AttributeCodingMethod.None)
                        {
                            if (this.IsGroup(i))
                            {
                                bHasIVWithoutPredicts |= (this.GetVariableSpecVariables(i).Where(iv => iv >= 0).Count() > 0) &&
                                    (this.GetVariableSpecMapping(i).Length == 0);
                            }
                            else
                            {
                                bHasIVWithoutPredicts |= (this.GetVariableSpecVariable(i) != -1) &&
                                    (this.GetVariableSpecCategories(i).Length == 0);
                            }
                        }
                    }
                    if (bHasIVWithoutPredicts)
                    {
                        errs.Add(string.Format("The model for '{0}' has an independent variable with no predicting categories chosen.",
                            varinfo.GetVariableLabel(this.DependentVariable)));
                    }
                }

                if (oConstraintList.Enabled)
                {
                    // Normalised copies are built, so the constraints held by the constraint list
                    // are left as they are.
                    List<PartWorthConstraint> lstPartWorthConstraints = new List<PartWorthConstraint>();
                    // Normalize part worth constraints to use the same order and detect invalid ones
                    foreach (PartWorthConstraint pc in this.oConstraintList.Constraints
                        .Where(c => c is PartWorthConstraint).Cast<PartWorthConstraint>())
                    {
                        // GreaterThan constraints are flipped so every entry reads Category1 <
                        // Category2; for example, A > B becomes B < A. Any other comparator keeps
                        // its order, so the cycle search works in one direction only.
                        if (pc.Comparator == ConstraintComparator.GreaterThan)
                        {
                            lstPartWorthConstraints.Add(new PartWorthConstraint()
                            {
                                Variable = pc.Variable,
                                Comparator = ConstraintComparator.LessThan,
                                Category1 = pc.Category2,
                                Category2 = pc.Category1
                            });
                        }
                        else
                        {
                            lstPartWorthConstraints.Add(new PartWorthConstraint()
                            {
                                Variable = pc.Variable,
                                Comparator = ConstraintComparator.LessThan,
                                Category1 = pc.Category1,
                                Category2 = pc.Category2
                            });
                        }
                    }
                    // Each normalised constraint is tried as the start of a cycle. Only the first
                    // cycle found is reported, then the loop stops.
                    foreach (PartWorthConstraint pc in lstPartWorthConstraints)
                    {
                        if (this.PartWorthConstraintCycleCheck(lstPartWorthConstraints, pc.Variable, pc.Category1, pc.Category2))
                        {
                            errs.Add("The model for '{0}' has circular constraint logic involving constraint: {1}",
                                varinfo.GetVariableLabel(this.DependentVariable),
                                pc.ToString(varinfo, this));
                            break;
                        }
                    }

                    // Normalize linear constraints to use the same order and detect invalid ones
                    List<TwoLinearsConstraint> lstTwoLinearsConstraints = new List<TwoLinearsConstraint>();
                    foreach (TwoLinearsConstraint tc in this.oConstraintList.Constraints
                        .Where(c => c is TwoLinearsConstraint).Cast<TwoLinearsConstraint>())
                    {
                        // Same flip for constraints between two linear variables: Variable1 >
                        // Variable2 becomes Variable2 < Variable1.
                        if (tc.Comparator == ConstraintComparator.GreaterThan)
                        {
                            lstTwoLinearsConstraints.Add(new TwoLinearsConstraint()
                            {
                                Variable1 = tc.Variable2,
                                Comparator = ConstraintComparator.LessThan,
                                Variable2 = tc.Variable1
                            });
                        }
                        else
                        {
                            lstTwoLinearsConstraints.Add(new TwoLinearsConstraint()
                            {
                                Variable1 = tc.Variable1,
                                Comparator = ConstraintComparator.LessThan,
                                Variable2 = tc.Variable2
                            });
                        }
                    }
                    // At most one message for linear cycles too, whether or not a part-worth cycle
                    // was reported.
                    foreach (TwoLinearsConstraint tc in lstTwoLinearsConstraints)
                    {
                        if (this.LinearConstraintCycleCheck(lstTwoLinearsConstraints, tc.Variable1, tc.Variable2))
                        {
                            errs.Add("The model for '{0}' has circular constraint logic involving constraint: {1}",
                                varinfo.GetVariableLabel(this.DependentVariable),
                                tc.ToString(varinfo, this));
                            break;
                        }
                    }
                }

                #region LOGIT parameters queries

                // Settings errors are gathered whenever specs exist, whichever generator will run,
                // and each gets the dependent variable's label for its message.
                errs.AddRange(oLogitSettings.QueryErrors(varinfo.GetVariableLabel(this.DependentVariable)));

                #endregion

                #region HB parameters queries

                errs.AddRange(oHBSettings.QueryErrors(varinfo.GetVariableLabel(this.DependentVariable)));

                #endregion
            }


            return errs;
        }

        #endregion
    }
}
