/*
 * Holds one model definition: a dependent variable, an ordered list of variable specifications
 * that tie independent variables to dependent categories, and constraint, logit and HB settings. A
 * spec is either a single variable that predicts a set of categories or a labelled group whose
 * variables map one to one onto categories. CollapseVariables and UncollapseVariables convert
 * between the two kinds. Mutating methods mark the model dirty and raise ModelChanged, and dirty
 * edits inside the constraint list or either settings object are forwarded into the same flag.
 * Index-based accessors check the range first and then whether the spec is a group, and throw when
 * the other overload is called. QueryErrors validates completeness and searches the constraints
 * for cycles, and HtmlReport renders the model as HTML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Desktop.Data.Mbc.Core;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using BRASATEC.Extensions.Core;
using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Data.XmlSerializers.Core;
using BRASATEC.Desktop.Data.AlphaMatrixInfo;

namespace BRASATEC.Desktop.Data.Mbc.Models
{
    /// <summary>
    /// Serialized with XmlSerializer, so each public read-write property not marked XmlIgnore is
    /// written to the saved XML, including DependentVariable and
    /// IncludeAlternativeSpecificConstant; IsDirty and the IModel views are excluded.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Model : IModel, IConstraintDataProvider, BRASATEC.Analysis.Build.Mbc.IBuildModelInfoProvider, ISupportDirtyEvents, ISupportErrorQueries
    {
        /// <summary>
        /// The constant is on by default. The constructor subscribes to the three initial child
        /// objects so that an edit in any of them marks this model dirty. Only changes to dirty are
        /// forwarded, so a child that clears its own flag leaves the model's flag alone, and
        /// ClearDirty must be called on the model itself.
        /// </summary>
        public Model()
        {
            this.IncludeAlternativeSpecificConstant = true;
            this.oConstraintList.DirtyChanged += (sender, e) => { if (e.IsDirty) { this.SetDirty(); } };
            this.oLogitSettings.DirtyChanged += (sender, e) => { if (e.IsDirty) { this.SetDirty(); } };
            this.oHBSettings.DirtyChanged += (sender, e) => { if (e.IsDirty) { this.SetDirty(); } };
        }

        /// <summary>
        /// Index of the dependent variable as IVariableInfo understands it. HtmlReport and
        /// QueryErrors look up its label, and VariableOffstateChanged compares incoming variable
        /// indices against it.
        /// </summary>
        public int DependentVariable
        {
            get;
            set;
        }

        /// <summary>
        /// The constructor sets this to true. In this class it only selects the wording HtmlReport
        /// prints under General Settings.
        /// </summary>
        public bool IncludeAlternativeSpecificConstant
        {
            get;
            set;
        }

        /// <summary>
        /// Serialization view of the spec list, written as repeated VariableSpec elements. The
        /// getter drops placeholders, meaning any spec with no independent variable or one
        /// containing -1, so a fresh blank row or a group such as [3, -1] is not saved. The setter
        /// replaces the whole list, and null leaves it empty.
        /// </summary>
        [XmlElement("VariableSpec")]
        public VariableSpec[] XmlVariableSpecs
        {
            get
            {
                return this.lstVariables.Where(v => v.IndependentVariables.Length > 0 && !v.IndependentVariables.Contains(-1)).ToArray();
            }
            set
            {
                this.lstVariables.Clear();
                if (value != null)
                {
                    this.lstVariables.AddRange(value);
                }
            }
        }
        /// <summary>
        /// Replacing the constraint object subscribes the model to the new one, so that object's
        /// edits still reach SetDirty. Null becomes an empty ConstraintInfo, which lets later code
        /// use oConstraintList without a null check.
        /// </summary>
        [XmlElement("Constraints")]
        public ConstraintInfo XmlConstraints
        {
            get
            {
                return this.oConstraintList;
            }
            set
            {
                if (value != null)
                {
                    this.oConstraintList = value;
                }
                else
                {
                    this.oConstraintList = new ConstraintInfo();
                }
                this.oConstraintList.DirtyChanged += (sender, e) => { if (e.IsDirty) { this.SetDirty(); } };
            }
        }

        /// <summary>
        /// Counts every spec, placeholders included, unlike XmlVariableSpecs. The index-based
        /// methods accept 0 through NumVariableSpecs - 1.
        /// </summary>
        public int NumVariableSpecs
        {
            get
            {
                return this.lstVariables.Count;
            }
        }

        /// <summary>
        /// Assigning subscribes the model to the new object's DirtyChanged, so later edits to it
        /// mark the model dirty. A null value is stored and then throws NullReferenceException at
        /// the subscription.
        /// </summary>
        public LogitProjectSettings LogitSettings
        {
            get
            {
                return this.oLogitSettings;
            }
            set
            {
                this.oLogitSettings = value;
                this.oLogitSettings.DirtyChanged += (sender, e) => { if (e.IsDirty) { this.SetDirty(); } };
            }
        }

        /// <summary>
        /// Same subscription rule as LogitSettings: edits to the assigned object mark this model
        /// dirty, and a null value throws at the subscription.
        /// </summary>
        public HBProjectSettings HBSettings
        {
            get
            {
                return this.oHBSettings;
            }
            set
            {
                this.oHBSettings = value;
                this.oHBSettings.DirtyChanged += (sender, e) => { if (e.IsDirty) { this.SetDirty(); } };
            }
        }

        /// <summary>
        /// Raised after structural or value changes to the spec list. Changes inside the constraint
        /// or settings objects reach only DirtyChanged, not this event.
        /// </summary>
        private event EventHandler eventModelChanged;
        /// <summary>
        /// The custom add accessor keeps the backing delegate free of duplicates: a handler already
        /// in the invocation list is ignored, so subscribing the same handler twice still gives one
        /// call per change. Remove is plain delegate removal.
        /// </summary>
        public event EventHandler ModelChanged
        {
            add
            {
                if (this.eventModelChanged == null || !this.eventModelChanged.GetInvocationList().Contains(value))
                {
                    this.eventModelChanged += value;
                }
            }
            remove
            {
                this.eventModelChanged -= value;
            }

        }

        /// <summary>
        /// Ordered spec list. Position in this list is the idx used by the index-based methods and
        /// by CollapseVariables, so Swap, Remove, Collapse and Uncollapse can all shift positions
        /// that callers hold. Each spec also carries a GUID ID for lookups that do not depend on
        /// position.
        /// </summary>
        private List<VariableSpec> lstVariables = new List<VariableSpec>();
        /// <summary>
        /// The XmlConstraints setter can replace this object. The constructor's subscription
        /// applies only to this initial instance.
        /// </summary>
        private ConstraintInfo oConstraintList = new ConstraintInfo();
        private LogitProjectSettings oLogitSettings = new LogitProjectSettings();
        private HBProjectSettings oHBSettings = new HBProjectSettings();

        /// <summary>
        /// Appends iNumToAdd blank rows (independent variable -1, part-worth coding, no
        /// categories). Each row marks the model dirty and raises ModelChanged, so a count of 3
        /// raises three events. Zero or a negative count adds nothing and returns the current
        /// IsDirty. As with the other mutators, the return value is the model's dirty flag, which
        /// stays true after any earlier change, so it does not show whether this call changed
        /// anything.
        /// </summary>
        public bool AddVariableSpec(int iNumToAdd)
        {
            for (int a = 0; a < iNumToAdd; a++)
            {
                this.lstVariables.Add(new VariableSpec(-1, AttributeCodingMethod.PartWorth, null));
                this.SetDirty();
                if (eventModelChanged != null)
                {
                    eventModelChanged(this, EventArgs.Empty);
                }
            }
            return this.IsDirty;
        }

        /// <summary>
        /// Appends a single-variable spec with a fresh ID at the end of the list. The categories
        /// are copied into the spec, and null gives an empty category list.
        /// </summary>
        public bool AddVariableSpec(int iIndependentVariable, AttributeCodingMethod enumCoding, int[] aiCategories)
        {
            this.lstVariables.Add(new VariableSpec(iIndependentVariable, enumCoding, aiCategories));
            this.SetDirty();
            if (eventModelChanged != null)
            {
                eventModelChanged(this, EventArgs.Empty);
            }
            return this.IsDirty;
        }

        /// <summary>
        /// Appends a group-style spec. It only counts as a group when aiIndependentVariables has
        /// more than one entry, because IsGroup is derived from that count. aiMapping is stored as
        /// the spec's category list and pairs with the variables by position.
        /// </summary>
        public bool AddVariableSpec(string strLabel, int[] aiIndependentVariables, AttributeCodingMethod enumCoding, int[] aiMapping)
        {
            this.lstVariables.Add(new VariableSpec(strLabel, aiIndependentVariables, enumCoding, aiMapping));
            this.SetDirty();
            if (eventModelChanged != null)
            {
                eventModelChanged(this, EventArgs.Empty);
            }
            return this.IsDirty;
        }

        /// <summary>
        /// Throws ArgumentException for an index out of range. Every later spec moves up one
        /// position, so indices held past idx become stale.
        /// </summary>
        public bool RemoveVariableSpec(int idx)
        {
            if (idx < 0 || idx >= this.lstVariables.Count)
            {
                throw new ArgumentException();
            }
            this.lstVariables.RemoveAt(idx);
            this.SetDirty();
            if (eventModelChanged != null)
            {
                eventModelChanged(this, EventArgs.Empty);
            }
            return this.IsDirty;
        }

        /// <summary>
        /// Uses the same placeholder test as the XmlVariableSpecs getter, so afterwards the list
        /// matches what would be saved. Dirty and ModelChanged are raised even when nothing was
        /// removed.
        /// </summary>
        public bool RemoveEmptyVariableSpecs()
        {
            this.lstVariables.RemoveAll(v => v.IndependentVariables.Length == 0 || v.IndependentVariables.Contains(-1));
            this.SetDirty();
            if (eventModelChanged != null)
            {
                eventModelChanged(this, EventArgs.Empty);
            }
            return this.IsDirty;
        }

        /// <summary>
        /// Checks both positions before exchanging them. Passing the same index twice is allowed
        /// and still marks dirty and raises the event.
        /// </summary>
        public bool SwapVariableSpec(int a, int b)
        {
            if (a < 0 || a >= this.lstVariables.Count)
            {
                throw new ArgumentException();
            }
            if (b < 0 || b >= this.lstVariables.Count)
            {
                throw new ArgumentException();
            }
            VariableSpec oTemp = this.lstVariables[a];
            this.lstVariables[a] = this.lstVariables[b];
            this.lstVariables[b] = oTemp;
            this.SetDirty();
            if (eventModelChanged != null)
            {
                eventModelChanged(this, EventArgs.Empty);
            }
            return this.IsDirty;
        }

        /// <summary>
        /// True when the spec holds more than one independent variable. The range check matches the
        /// other index accessors.
        /// </summary>
        public bool IsGroup(int idx)
        {
            if (idx < 0 || idx >= this.lstVariables.Count)
            {
                throw new ArgumentException();
            }
            return this.lstVariables[idx].IsGroup;
        }

        /// <summary>
        /// Reads a single-variable spec into the ref parameters. A group at idx throws, so callers
        /// test IsGroup first. The category array is a fresh copy, so changing it does not alter
        /// the spec.
        /// </summary>
        public void GetVariableSpec(int idx, ref int iIndependentVariable, ref AttributeCodingMethod enumCoding, ref int[] aiCategories)
        {
            if (idx < 0 || idx >= this.lstVariables.Count)
            {
                throw new ArgumentException();
            }
            if (this.lstVariables[idx].IsGroup)
            {
                throw new Exception("Attempted to get variable spec for a group as a non-group.  Please contact Brightfield Labs.");
            }
            iIndependentVariable = this.lstVariables[idx].IndependentVariable;
            enumCoding = this.lstVariables[idx].Coding;
            aiCategories = this.lstVariables[idx].DependentCategories;
        }

        /// <summary>
        /// Group counterpart, which throws for a non-group. The variable and mapping arrays are
        /// fresh copies aligned by position: variable [i] predicts category mapping [i].
        /// </summary>
        public void GetVariableSpec(int idx, ref string strLabel, ref int[] aiIndependentVariables, ref AttributeCodingMethod enumCoding, ref int[] aiMapping)
        {
            if (idx < 0 || idx >= this.lstVariables.Count)
            {
                throw new ArgumentException();
            }
            if (!this.lstVariables[idx].IsGroup)
            {
                throw new Exception("Attempted to get variable spec for a non-group as a group.  Please contact Brightfield Labs.");
            }
            strLabel = this.lstVariables[idx].Label;
            aiIndependentVariables = this.lstVariables[idx].IndependentVariables;
            enumCoding = this.lstVariables[idx].Coding;
            aiMapping = this.lstVariables[idx].CategoryMapping;
        }

        /// <summary>
        /// Restricted to groups, so a non-group at idx throws even though it also has a Label
        /// property.
        /// </summary>
        public string GetVariableSpecLabel(int idx)
        {
            if (idx < 0 || idx >= this.lstVariables.Count)
            {
                throw new ArgumentException();
            }
            if (!this.lstVariables[idx].IsGroup)
            {
                throw new Exception("Attempted to get variable spec for a non-group as a group.  Please contact Brightfield Labs.");
            }
            return this.lstVariables[idx].Label;
        }

        /// <summary>
        /// Returns the first stored variable of a non-group. A spec with no variables is also a
        /// non-group, and reading it makes the underlying list indexer throw.
        /// </summary>
        public int GetVariableSpecVariable(int idx)
        {
            if (idx < 0 || idx >= this.lstVariables.Count)
            {
                throw new ArgumentException();
            }
            if (this.lstVariables[idx].IsGroup)
            {
                throw new Exception("Attempted to get variable spec for a group as a non-group.  Please contact Brightfield Labs.");
            }
            return this.lstVariables[idx].IndependentVariable;
        }

        public int[] GetVariableSpecVariables(int idx)
        {
            if (idx < 0 || idx >= this.lstVariables.Count)
            {
                throw new ArgumentException();
            }
            if (!this.lstVariables[idx].IsGroup)
            {
                throw new Exception("Attempted to get variable spec for a non-group as a group.  Please contact Brightfield Labs.");
            }
            return this.lstVariables[idx].IndependentVariables;
        }

        /// <summary>
        /// Coding exists on both kinds of spec, so this getter needs no group check.
        /// </summary>
        public AttributeCodingMethod GetVariableSpecCoding(int idx)
        {
            if (idx < 0 || idx >= this.lstVariables.Count)
            {
                throw new ArgumentException();
            }
            return this.lstVariables[idx].Coding;
        }

        public int[] GetVariableSpecCategories(int idx)
        {
            if (idx < 0 || idx >= this.lstVariables.Count)
            {
                throw new ArgumentException();
            }
            if (this.lstVariables[idx].IsGroup)
            {
                throw new Exception("Attempted to get variable spec for a group as a non-group.  Please contact Brightfield Labs.");
            }
            return this.lstVariables[idx].DependentCategories;
        }

        public int[] GetVariableSpecMapping(int idx)
        {
            if (idx < 0 || idx >= this.lstVariables.Count)
            {
                throw new ArgumentException();
            }
            if (!this.lstVariables[idx].IsGroup)
            {
                throw new Exception("Attempted to get variable spec for a non-group as a group.  Please contact Brightfield Labs.");
            }
            return this.lstVariables[idx].CategoryMapping;
        }

        /// <summary>
        /// When the spec at idx is a group, it is replaced by a new single spec with a new ID, so
        /// ID lookups for the old group stop matching. Otherwise each field is compared and only
        /// the changed ones are written. Each change marks dirty and raises ModelChanged on its
        /// own, so one call can raise up to three events. A null category array keeps the current
        /// categories instead of clearing them.
        /// </summary>
        public bool SetVariableSpec(int idx, int iIndependentVariable, AttributeCodingMethod enumCoding, int[] aiCategories)
        {
            if (idx < 0 || idx >= this.lstVariables.Count)
            {
                throw new ArgumentException();
            }
            if (this.lstVariables[idx].IsGroup)
            {
                this.lstVariables[idx] = new VariableSpec(iIndependentVariable, enumCoding, aiCategories);
                this.SetDirty();
                if (eventModelChanged != null)
                {
                    eventModelChanged(this, EventArgs.Empty);
                }
            }
            else
            {
                if (iIndependentVariable != this.lstVariables[idx].IndependentVariable)
                {
                    this.lstVariables[idx].IndependentVariable = iIndependentVariable;
                    this.SetDirty();
                    if (eventModelChanged != null)
                    {
                        eventModelChanged(this, EventArgs.Empty);
                    }
                }
                if (enumCoding != this.lstVariables[idx].Coding)
                {
                    this.lstVariables[idx].Coding = enumCoding;
                    this.SetDirty();
                    if (eventModelChanged != null)
                    {
                        eventModelChanged(this, EventArgs.Empty);
                    }
                }
                // The assignment runs only when the incoming array compares as different from the
                // stored copy, so resending identical categories raises no event.
                if (aiCategories != null && !aiCategories.CompareTo(this.lstVariables[idx].DependentCategories))
                {
                    this.lstVariables[idx].DependentCategories = aiCategories;
                    this.SetDirty();
                    if (eventModelChanged != null)
                    {
                        eventModelChanged(this, EventArgs.Empty);
                    }
                }
            }
            return this.IsDirty;
        }

        /// <summary>
        /// Mirror of the single-variable overload. A non-group at idx is replaced by a new group
        /// spec with a new ID; otherwise label, variables, coding and mapping are updated field by
        /// field. Null variable or mapping arrays keep the stored values. The label is compared by
        /// string value, and a null label is stored if it differs.
        /// </summary>
        public bool SetVariableSpec(int idx, string strLabel, int[] aiIndependentVariables, AttributeCodingMethod enumCoding, int[] aiMapping)
        {
            if (idx < 0 || idx >= this.lstVariables.Count)
            {
                throw new ArgumentException();
            }
            if (!this.lstVariables[idx].IsGroup)
            {
                this.lstVariables[idx] = new VariableSpec(strLabel, aiIndependentVariables, enumCoding, aiMapping);
                this.SetDirty();
                if (eventModelChanged != null)
                {
                    eventModelChanged(this, EventArgs.Empty);
                }
            }
            else
            {
                if (strLabel != this.lstVariables[idx].Label)
                {
                    this.lstVariables[idx].Label = strLabel;
                    this.SetDirty();
                    if (eventModelChanged != null)
                    {
                        eventModelChanged(this, EventArgs.Empty);
                    }
                }
                if (aiIndependentVariables != null && !aiIndependentVariables.CompareTo(this.lstVariables[idx].IndependentVariables))
                {
                    this.lstVariables[idx].IndependentVariables = aiIndependentVariables;
                    this.SetDirty();
                    if (eventModelChanged != null)
                    {
                        eventModelChanged(this, EventArgs.Empty);
                    }
                }
                if (enumCoding != this.lstVariables[idx].Coding)
                {
                    this.lstVariables[idx].Coding = enumCoding;
                    this.SetDirty();
                    if (eventModelChanged != null)
                    {
                        eventModelChanged(this, EventArgs.Empty);
                    }
                }
                if (aiMapping != null && !aiMapping.CompareTo(this.lstVariables[idx].CategoryMapping))
                {
                    this.lstVariables[idx].CategoryMapping = aiMapping;
                    this.SetDirty();
                    if (eventModelChanged != null)
                    {
                        eventModelChanged(this, EventArgs.Empty);
                    }
                }
            }
            return this.IsDirty;
        }

        /// <summary>
        /// Changes the variable of a single spec in place and keeps its ID, coding and categories.
        /// An unchanged value raises nothing.
        /// </summary>
        public bool SetVariableSpecVariable(int idx, int iIndependentVariable)
        {
            if (idx < 0 || idx >= this.lstVariables.Count)
            {
                throw new ArgumentException();
            }
            if (this.lstVariables[idx].IsGroup)
            {
                throw new Exception("Attempted to get variable spec for a group as a non-group.  Please contact Brightfield Labs.");
            }
            if (iIndependentVariable != this.lstVariables[idx].IndependentVariable)
            {
                this.lstVariables[idx].IndependentVariable = iIndependentVariable;
                this.SetDirty();
                if (eventModelChanged != null)
                {
                    eventModelChanged(this, EventArgs.Empty);
                }
            }
            return this.IsDirty;
        }

        /// <summary>
        /// Replaces a group's variable list, and null is ignored. A list of one or zero entries
        /// makes IsGroup false afterwards, because that property is derived from the count.
        /// </summary>
        public bool SetVariableSpecVariable(int idx, int[] aiIndependentVariables)
        {
            if (idx < 0 || idx >= this.lstVariables.Count)
            {
                throw new ArgumentException();
            }
            if (!this.lstVariables[idx].IsGroup)
            {
                throw new Exception("Attempted to get variable spec for a non-group as a group.  Please contact Brightfield Labs.");
            }
            if (aiIndependentVariables != null && !aiIndependentVariables.CompareTo(this.lstVariables[idx].IndependentVariables))
            {
                this.lstVariables[idx].IndependentVariables = aiIndependentVariables;
                this.SetDirty();
                if (eventModelChanged != null)
                {
                    eventModelChanged(this, EventArgs.Empty);
                }
            }
            return this.IsDirty;
        }

        /// <summary>
        /// Combined in-place update of a single spec's variable and coding. Each changed field
        /// raises its own dirty mark and event.
        /// </summary>
        public bool SetVariableSpecVariable(int idx, int iIndependentVariable, AttributeCodingMethod enumCoding)
        {
            if (idx < 0 || idx >= this.lstVariables.Count)
            {
                throw new ArgumentException();
            }
            if (this.lstVariables[idx].IsGroup)
            {
                throw new Exception("Attempted to get variable spec for a group as a non-group.  Please contact Brightfield Labs.");
            }
            if (iIndependentVariable != this.lstVariables[idx].IndependentVariable)
            {
                this.lstVariables[idx].IndependentVariable = iIndependentVariable;
                this.SetDirty();
                if (eventModelChanged != null)
                {
                    eventModelChanged(this, EventArgs.Empty);
                }
            }
            if (enumCoding != this.lstVariables[idx].Coding)
            {
                this.lstVariables[idx].Coding = enumCoding;
                this.SetDirty();
                if (eventModelChanged != null)
                {
                    eventModelChanged(this, EventArgs.Empty);
                }
            }
            return this.IsDirty;
        }

        /// <summary>
        /// Group form of the combined update. A null variable array keeps the current variables,
        /// while the coding is still compared and applied.
        /// </summary>
        public bool SetVariableSpecVariable(int idx, int[] aiIndependentVariables, AttributeCodingMethod enumCoding)
        {
            if (idx < 0 || idx >= this.lstVariables.Count)
            {
                throw new ArgumentException();
            }
            if (!this.lstVariables[idx].IsGroup)
            {
                throw new Exception("Attempted to get variable spec for a non-group as a group.  Please contact Brightfield Labs.");
            }
            if (aiIndependentVariables != null && !aiIndependentVariables.CompareTo(this.lstVariables[idx].IndependentVariables))
            {
                this.lstVariables[idx].IndependentVariables = aiIndependentVariables;
                this.SetDirty();
                if (eventModelChanged != null)
                {
                    eventModelChanged(this, EventArgs.Empty);
                }
            }
            if (enumCoding != this.lstVariables[idx].Coding)
            {
                this.lstVariables[idx].Coding = enumCoding;
                this.SetDirty();
                if (eventModelChanged != null)
                {
                    eventModelChanged(this, EventArgs.Empty);
                }
            }
            return this.IsDirty;
        }

        /// <summary>
        /// Applies to singles and groups alike and changes the coding in place, so the spec keeps
        /// its ID.
        /// </summary>
        public bool SetVariableSpecCoding(int idx, AttributeCodingMethod enumCoding)
        {
            if (idx < 0 || idx >= this.lstVariables.Count)
            {
                throw new ArgumentException();
            }
            if (enumCoding != this.lstVariables[idx].Coding)
            {
                this.lstVariables[idx].Coding = enumCoding;
                this.SetDirty();
                if (eventModelChanged != null)
                {
                    eventModelChanged(this, EventArgs.Empty);
                }
            }
            return this.IsDirty;
        }

        /// <summary>
        /// Null is ignored rather than clearing the categories; pass an empty array to clear them.
        /// </summary>
        public bool SetVariableSpecCategories(int idx, int[] aiCategories)
        {
            if (idx < 0 || idx >= this.lstVariables.Count)
            {
                throw new ArgumentException();
            }
            if (this.lstVariables[idx].IsGroup)
            {
                throw new Exception("Attempted to get variable spec for a group as a non-group.  Please contact Brightfield Labs.");
            }
            if (aiCategories != null && !aiCategories.CompareTo(this.lstVariables[idx].DependentCategories))
            {
                this.lstVariables[idx].DependentCategories = aiCategories;
                this.SetDirty();
                if (eventModelChanged != null)
                {
                    eventModelChanged(this, EventArgs.Empty);
                }
            }
            return this.IsDirty;
        }

        /// <summary>
        /// Inside VariableSpec the mapping shares storage with DependentCategories, so this writes
        /// the same list that SetVariableSpecCategories writes for singles.
        /// </summary>
        public bool SetVariableSpecMapping(int idx, int[] aiMapping)
        {
            if (idx < 0 || idx >= this.lstVariables.Count)
            {
                throw new ArgumentException();
            }
            if (!this.lstVariables[idx].IsGroup)
            {
                throw new Exception("Attempted to get variable spec for a non-group as a group.  Please contact Brightfield Labs.");
            }
            if (aiMapping != null && !aiMapping.CompareTo(this.lstVariables[idx].CategoryMapping))
            {
                this.lstVariables[idx].CategoryMapping = aiMapping;
                this.SetDirty();
                if (eventModelChanged != null)
                {
                    eventModelChanged(this, EventArgs.Empty);
                }
            }
            return this.IsDirty;
        }

        /// <summary>
        /// With bIncludeNonGroups, every spec contributes its label, and single specs built by the
        /// constructors here carry string.Empty. Without it, only group labels are returned, in
        /// list order. The result is a deferred query over the live list, so enumerating it after
        /// an edit reflects that edit.
        /// </summary>
        public IEnumerable<string> GetVariableSpecLabels(bool bIncludeNonGroups)
        {
            if (bIncludeNonGroups)
            {
                return this.lstVariables.Select(v => v.Label);
            }
            return this.lstVariables.Where(v => v.IsGroup).Select(v => v.Label);
        }

        /// <summary>
        /// Puts a label-uniqueness check in front of the structural checks: any existing spec with
        /// the same label, group or not, blocks the collapse. Returns an empty string when
        /// collapsing is allowed, otherwise a message for the user.
        /// </summary>
        public string CanCollapseVariables(IVariableInfo varinfo, string strLabel, params int[] aiVariables)
        {
            if (this.lstVariables.Where(g => g.Label == strLabel).Count() > 0)
            {
                return "A group with this label already exists.";
            }
            return CanCollapseVariables(varinfo, aiVariables);
        }
        
        /// <summary>
        /// aiVariables are list positions, not variable numbers. Positions outside the list are
        /// skipped, and a repeated position selects its spec once. The checks run in order and the
        /// first failure is returned. With no valid positions the coding check already fails,
        /// because zero distinct codings is not one, so lstVars[0] below is never read from an
        /// empty array.
        /// </summary>
        public string CanCollapseVariables(IVariableInfo varinfo, params int[] aiVariables)
        {
            // Sorting by variable number gives the same order that CollapseVariables uses to build
            // the group.
            var lstVars = this.lstVariables.Where((s, i) => aiVariables.Contains(i)).OrderBy(s => s.IndependentVariable).ToArray();

            if (lstVars.Select(s => s.Coding).Distinct().Count() != 1)
            {
                return "All variables in the group must have the same coding.";
            }
            // Category counts only have to match for part-worth coding. For example, two
            // part-worth specs whose variables have 3 and 4 categories are rejected, but the same
            // two with continuous coding pass this step.
            if (lstVars[0].Coding == AttributeCodingMethod.PartWorth && lstVars.Select(s => varinfo.GetVariableCategoryCount(s.IndependentVariable)).Distinct().Count() != 1)
            {
                return "All variables in the group must have the same number of categories.";
            }
            // Each member must predict exactly one dependent category, because that category
            // becomes the member's entry in the group's mapping.
            if (lstVars.Where(s => s.DependentCategories.Length != 1).Count() > 0)
            {
                return "All variables must predict a single category.";
            }
            // Comparing the distinct count with the length finds duplicates: predicted categories
            // [1, 2, 1] give 2 distinct values against 3 specs and fail.
            if (lstVars.Select(s => s.DependentCategories[0]).Distinct().Count() != lstVars.Length)
            {
                return "Variables in the group cannot predict the same categories.";
            }
            return string.Empty;
        }

        /// <summary>
        /// Only a change to part-worth can be refused, when the group's variables do not all have
        /// the same category count according to varinfo; any other coding returns true.
        /// Out-of-range and non-group positions throw as elsewhere.
        /// </summary>
        public bool CanChangeCollapsedCoding(IVariableInfo varinfo, int idx, AttributeCodingMethod coding)
        {
            if (idx < 0 || idx >= this.lstVariables.Count)
            {
                throw new ArgumentException();
            }
            if (!this.lstVariables[idx].IsGroup)
            {
                throw new Exception("Attempted to get variable spec for a non-group as a group.  Please contact Brightfield Labs.");
            }
            if (coding == AttributeCodingMethod.PartWorth && this.lstVariables[idx].IndependentVariables.Select(v => varinfo.GetVariableCategoryCount(v)).Distinct().Count() != 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates first and throws the message as an Exception on failure. The chosen specs are
        /// sorted by variable number, and the group stores the variables and their single predicted
        /// categories in that order. Example: position 0 is variable 5 predicting [2] and position
        /// 2 is variable 3 predicting [1], so the group gets variables [3, 5] and mapping [1, 2].
        /// The group gets a new ID and is appended at the end.
        /// </summary>
        public bool CollapseVariables(IVariableInfo varinfo, string strLabel, params int[] aiVariables)
        {
            string strError = CanCollapseVariables(varinfo, strLabel, aiVariables);
            if (!string.IsNullOrEmpty(strError))
            {
                throw new Exception(strError);
            }
            // Same selection and order as in CanCollapseVariables, so the mapping lines up with
            // the specs that were validated.
            var lstVars = this.lstVariables.Where((s, i) => aiVariables.Contains(i)).OrderBy(s => s.IndependentVariable).ToArray();
            int[] aiMapping = new int[lstVars.Length];
            for (int a = 0; a < aiMapping.Length; a++)
            {
                aiMapping[a] = lstVars[a].DependentCategories[0];
            }
            VariableSpec newVar = new VariableSpec(strLabel
                , lstVars.Select(s => s.IndependentVariable).ToArray(), lstVars[0].Coding, aiMapping);
            // Rebuilds the list by position, so the removal uses the same indices that selected
            // lstVars. Removing one index at a time would shift later positions between removals.
            // This assigns a new list object to the field.
            this.lstVariables = this.lstVariables.Where((s, i) => !aiVariables.Contains(i)).ToList();
            this.lstVariables.Add(newVar);
            this.SetDirty();
            if (eventModelChanged != null)
            {
                eventModelChanged(this, EventArgs.Empty);
            }
            return this.IsDirty;
        }

        /// <summary>
        /// Finds the group by label. Throws ArgumentException when no spec matches and a plain
        /// Exception when several do. Each variable becomes a single spec with the group's coding
        /// and one category taken from the same position in the mapping, appended in group order.
        /// Example: group [3, 5] with mapping [1, 2] yields variable 3 predicting [1] and variable
        /// 5 predicting [2].
        /// </summary>
        public bool UncollapseVariables(string strLabel)
        {
            List<VariableSpec> lstVariablesToBeRemoved = this.lstVariables.Where(v => v.Label == strLabel).ToList();
            if (lstVariablesToBeRemoved.Count == 0)
            {
                throw new ArgumentException();
            }
            if (lstVariablesToBeRemoved.Count > 1)
            {
                throw new Exception("There are two grouped variable specifications with the same label.");
            }
            for (int a = 0; a < lstVariablesToBeRemoved[0].IndependentVariables.Length; a++)
            {
                var newVar = new VariableSpec();
                newVar.IndependentVariable = lstVariablesToBeRemoved[0].IndependentVariables[a];
                newVar.Coding = lstVariablesToBeRemoved[0].Coding;
                // Reads the mapping at the variable's position, so the mapping must be at least as
                // long as the variable list; a shorter one throws IndexOutOfRangeException.
                newVar.DependentCategories = new int[] { lstVariablesToBeRemoved[0].CategoryMapping[a] };
                this.lstVariables.Add(newVar);
            }
            // The group is removed after the loop, so specs before it keep their positions and the
            // new singles follow everything else.
            this.lstVariables.Remove(lstVariablesToBeRemoved[0]);
            this.SetDirty();
            if (eventModelChanged != null)
            {
                eventModelChanged(this, EventArgs.Empty);
            }
            return this.IsDirty;
        }

        /// <summary>
        /// Read-only interface view of the same object that XmlConstraints exposes.
        /// </summary>
        public IConstraintInfo ConstraintInfo
        {
            get
            {
                return this.oConstraintList;
            }
        }

        [XmlIgnore]
        ILogitProjectSettings IModel.LogitSettings
        {
            get
            {
                return this.LogitSettings;
            }
        }

        [XmlIgnore]
        IHBProjectSettings IModel.HBSettings
        {
            get
            {
                return this.oHBSettings;
            }
        }

        /// <summary>
        /// Serializes this model to an XML string through XmlSerializer&lt;Model&gt;, so only the
        /// XML-visible members such as XmlVariableSpecs appear.
        /// </summary>
        string IModel.SerializeModel()
        {
            return XmlSerializer<Model>.WriteToString(this, string.Empty);
        }

        /// <summary>
        /// ID lookups match the GUID string each spec gets at construction, which is saved with the
        /// spec. The first match wins, and no match throws.
        /// </summary>
        public bool IsGroup(string id)
        {
            var lstMatching = this.lstVariables.Where(s => s.ID == id);
            if (lstMatching.Count() == 0)
            {
                throw new Exception("Could not find variable specification.");
            }
            return lstMatching.Select(s => s.IsGroup).First();
        }

        /// <summary>
        /// Same as the index overload, but by ID. A group throws here, just as a non-group throws
        /// in the group overload below.
        /// </summary>
        public void GetVariableSpec(string id, ref int iIndependentVariable, ref AttributeCodingMethod enumCoding, ref int[] aiCategories)
        {
            var lstMatching = this.lstVariables.Where(s => s.ID == id);
            if (lstMatching.Count() == 0)
            {
                throw new Exception("Could not find variable specification.");
            }
            var x = lstMatching.First();
            if (x.IsGroup)
            {
                throw new Exception("Attempted to get variable spec for a group as a non-group.  Please contact Brightfield Labs.");
            }
            iIndependentVariable = x.IndependentVariable;
            enumCoding = x.Coding;
            aiCategories = x.DependentCategories;
        }

        public void GetVariableSpec(string id, ref string strLabel, ref int[] aiIndependentVariables, ref AttributeCodingMethod enumCoding, ref int[] aiMapping)
        {
            var lstMatching = this.lstVariables.Where(s => s.ID == id);
            if (lstMatching.Count() == 0)
            {
                throw new Exception("Could not find variable specification.");
            }
            var x = lstMatching.First();
            if (!x.IsGroup)
            {
                throw new Exception("Attempted to get variable spec for a non-group as a group.  Please contact Brightfield Labs.");
            }
            strLabel = x.Label;
            aiIndependentVariables = x.IndependentVariables;
            enumCoding = x.Coding;
            aiMapping = x.CategoryMapping;
        }

        /// <summary>
        /// Bridges the two lookup styles: turns a current list position into the stable ID.
        /// </summary>
        public string GetVariableSpecID(int idx)
        {
            if (idx < 0 || idx >= this.lstVariables.Count)
            {
                throw new ArgumentException();
            }
            return this.lstVariables[idx].ID;
        }

        public AttributeCodingMethod GetVariableSpecCoding(string id)
        {
            var lstMatching = this.lstVariables.Where(s => s.ID == id);
            if (lstMatching.Count() == 0)
            {
                throw new Exception("Could not find variable specification.");
            }
            return lstMatching.Select(s => s.Coding).First();
        }

        /// <summary>
        /// Check to call before the ID-based getters, which throw when the ID is not found.
        /// </summary>
        public bool ContainsVariableSpec(string id)
        {
            return this.lstVariables.Where(s => s.ID == id).Count() > 0;
        }

        /// <summary>
        /// One row of the model. Two integer lists back every property: lstIVs holds the
        /// independent variables and lstDVCats the categories, which a single spec reads as its
        /// predicted categories and a group reads as its mapping. Array getters return copies and
        /// setters copy in, so changing a returned array leaves the spec unchanged.
        /// </summary>
        public class VariableSpec : IEqualityComparer<VariableSpec>
        {
            /// <summary>
            /// XmlSerializer needs this parameterless constructor, and UncollapseVariables uses it.
            /// Both lists start empty, so the spec is not a group and has no variable until one is
            /// set.
            /// </summary>
            public VariableSpec()
            {
                this.ID = Guid.NewGuid().ToString();
                this.Label = string.Empty;
                this.Coding = AttributeCodingMethod.PartWorth;
            }

            /// <summary>
            /// The variable is stored as a one-element list. Null categories leave the category
            /// list empty.
            /// </summary>
            public VariableSpec(int var, AttributeCodingMethod coding, int[] categories)
            {
                this.ID = Guid.NewGuid().ToString();
                this.Label = string.Empty;
                this.IndependentVariable = var;
                this.Coding = coding;
                this.DependentCategories = categories;
            }

            /// <summary>
            /// Group form. vars and mapping are copied in, and null gives an empty list.
            /// </summary>
            public VariableSpec(string label, int[] vars, AttributeCodingMethod coding, int[] mapping)
            {
                this.ID = Guid.NewGuid().ToString();
                this.Label = label;
                this.IndependentVariables = vars;
                this.Coding = coding;
                this.CategoryMapping = mapping;
            }

            /// <summary>
            /// Each constructor assigns a new GUID string. The public setter lets XmlSerializer
            /// restore the saved ID on load.
            /// </summary>
            public string ID
            {
                get;
                set;
            }
            public string Label
            {
                get;
                set;
            }
            public AttributeCodingMethod Coding
            {
                get;
                set;
            }
            /// <summary>
            /// Derived from the variable count: two or more variables make a group, and zero or one
            /// does not, whatever the Label holds.
            /// </summary>
            public bool IsGroup
            {
                get
                {
                    return this.lstIVs.Count > 1;
                }
            }
            /// <summary>
            /// XmlIgnore because the same data is saved through IndependentVariables. The getter
            /// reads the first variable and throws on an empty list. The setter replaces the whole
            /// list with that one value, so using it on a group turns the group into a single.
            /// </summary>
            [XmlIgnore]
            public int IndependentVariable
            {
                get
                {
                    return this.lstIVs[0];
                }
                set
                {
                    this.lstIVs.Clear();
                    this.lstIVs.Add(value);
                }
            }
            /// <summary>
            /// Saved as repeated IndependentVariable elements. The getter returns a copy of the
            /// list.
            /// </summary>
            [XmlElement("IndependentVariable")]
            public int[] IndependentVariables
            {
                get
                {
                    return this.lstIVs.ToArray();
                }
                set
                {
                    this.lstIVs.Clear();
                    if (value != null)
                    {
                        this.lstIVs.AddRange(value);
                    }
                }
            }
            /// <summary>
            /// Saved as repeated DependentCategory elements for singles and groups alike.
            /// </summary>
            [XmlElement("DependentCategory")]
            public int[] DependentCategories
            {
                get
                {
                    return this.lstDVCats.ToArray();
                }
                set
                {
                    this.lstDVCats.Clear();
                    if (value != null)
                    {
                        this.lstDVCats.AddRange(value);
                    }
                }
            }

            /// <summary>
            /// Alias of DependentCategories, not separate storage, so a group's mapping is saved as
            /// DependentCategory elements and restored into the same list.
            /// </summary>
            [XmlIgnore]
            public int[] CategoryMapping
            {
                get
                {
                    return this.DependentCategories;
                }
                set
                {
                    this.DependentCategories = value;
                }
            }

            private List<int> lstIVs = new List<int>();
            private List<int> lstDVCats = new List<int>();

            /// <summary>
            /// Compares ID, label, coding and then both lists, in that order, and returns false at
            /// the first difference. Because IDs are per-instance GUIDs, two specs can only be
            /// equal when they share an ID. A null variable list on x counts as unequal.
            /// </summary>
            public bool Equals(VariableSpec x, VariableSpec y)
            {
                if (string.Compare(x.ID, y.ID) != 0)
                {
                    return false;
                }
                if (string.Compare(x.Label, y.Label) != 0)
                {
                    return false;
                }
                if (x.Coding != y.Coding)
                {
                    return false;
                }
                if (!(x.lstIVs?.CompareTo(y.lstIVs) ?? false))
                {
                    return false;
                }
                if (!x.lstDVCats.CompareTo(y.lstDVCats))
                {
                    return false;
                }
                return true;
            }

            public int GetHashCode(VariableSpec obj)
            {
                return obj.GetHashCode();
            }
        }

        /// <summary>
        /// Raised every time SetDirty or ClearDirty runs, even when the flag already had that
        /// value.
        /// </summary>
        public event DirtyEventHandler DirtyChanged;

        bool bIsDirty = false;

        [XmlIgnore]
        public bool IsDirty
        {
            get
            {
                return this.bIsDirty;
            }
        }

        /// <summary>
        /// Sets the flag and sends the Dirty argument. Mutators call this before raising
        /// ModelChanged, so ModelChanged handlers see IsDirty as true.
        /// </summary>
        public void SetDirty()
        {
            this.bIsDirty = true;
            if (DirtyChanged != null)
            {
                DirtyChanged(this, (this.bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty));
            }
        }

        /// <summary>
        /// Resets only this model's flag. The constraint and settings objects keep their own flags.
        /// </summary>
        public void ClearDirty()
        {
            this.bIsDirty = false;
            if (DirtyChanged != null)
            {
                DirtyChanged(this, (this.bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty));
            }
        }

        /// <summary>
        /// Reacts to a category of the dependent variable being switched off by removing that
        /// category number from each single spec's predicted categories. Groups keep their
        /// mappings. Switching a category back on, or a change to another variable, does nothing.
        /// Example: with category 2 switched off, [0, 2, 3] becomes [0, 3].
        /// </summary>
        public void VariableOffstateChanged(int iVariable, int iCategory, bool bOffstate)
        {
            if (iVariable == this.DependentVariable && bOffstate)
            {
                //dependent category off state
                for (int a = 0; a < this.lstVariables.Count; a++)
                {
                    if (!this.lstVariables[a].IsGroup)
                    {
                        this.lstVariables[a].DependentCategories = this.lstVariables[a].DependentCategories.Where(c => c != iCategory).ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Brings the specs in line with a variable's new role, then marks dirty and raises
        /// ModelChanged once at the end if anything changed. Group loops run backwards because
        /// UncollapseVariables removes the group at position a and appends its members at the end,
        /// which leaves every position below a unchanged.
        /// </summary>
        public void VariableTypeChanged(int iVariable, MbcVariableType enumType)
        {
            bool bChanged = false;
            switch (enumType)
            {
                // A variable that becomes dependent cannot stay a predictor. Its groups are split
                // first, and then each single spec using it is removed, including those produced
                // by the split. RemoveVariableSpec and UncollapseVariables also raise their own
                // events along the way.
                case MbcVariableType.Dependent:
                    for(int a = this.lstVariables.Count - 1; a >= 0; a--)
                    {
                        if (this.lstVariables[a].IsGroup && this.lstVariables[a].IndependentVariables.Contains(iVariable))
                        {
                            this.UncollapseVariables(this.lstVariables[a].Label);
                            bChanged = true;
                        }
                    }
                    // Runs backwards so that RemoveVariableSpec shifting later positions does not
                    // make the loop skip a spec.
                    for(int a = this.lstVariables.Count - 1; a >= 0; a--)
                    {
                        if (!this.lstVariables[a].IsGroup && this.lstVariables[a].IndependentVariable == iVariable)
                        {
                            this.RemoveVariableSpec(a);
                            bChanged = true;
                        }
                    }
                    break;
                // For a variable that becomes categorical, continuous groups containing it are
                // split. Its continuous single specs, including split members that inherited
                // continuous coding, change to part-worth. Specs with other codings are left
                // alone.
                case MbcVariableType.Independent:
                    for (int a = this.lstVariables.Count - 1; a >= 0; a--)
                    {
                        if (this.lstVariables[a].IsGroup && this.lstVariables[a].IndependentVariables.Contains(iVariable) && this.lstVariables[a].Coding == AttributeCodingMethod.Continuous)
                        {
                            this.UncollapseVariables(this.lstVariables[a].Label);
                            bChanged = true;
                        }
                    }
                    // Forward order is fine here because only the coding changes and the list
                    // length stays the same.
                    for (int a = 0; a < this.lstVariables.Count; a++)
                    {
                        if (!this.lstVariables[a].IsGroup && this.lstVariables[a].IndependentVariable == iVariable && this.lstVariables[a].Coding == AttributeCodingMethod.Continuous)
                        {
                            this.lstVariables[a].Coding = AttributeCodingMethod.PartWorth;
                            bChanged = true;
                        }
                    }
                    break;
                // The opposite case: non-continuous groups containing the variable are split, and
                // its single specs of any other coding become continuous.
                case MbcVariableType.IndependentContinuous:
                    for (int a = this.lstVariables.Count - 1; a >= 0; a--)
                    {
                        if (this.lstVariables[a].IsGroup && this.lstVariables[a].IndependentVariables.Contains(iVariable) && this.lstVariables[a].Coding != AttributeCodingMethod.Continuous)
                        {
                            this.UncollapseVariables(this.lstVariables[a].Label);
                            bChanged = true;
                        }
                    }
                    for (int a = 0; a < this.lstVariables.Count; a++)
                    {
                        if (!this.lstVariables[a].IsGroup && this.lstVariables[a].IndependentVariable == iVariable && this.lstVariables[a].Coding != AttributeCodingMethod.Continuous)
                        {
                            this.lstVariables[a].Coding = AttributeCodingMethod.Continuous;
                            bChanged = true;
                        }
                    }
                    break;
            }

            if (bChanged)
            {
                this.SetDirty();
                if (eventModelChanged != null)
                {
                    eventModelChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Builds an HTML summary of the model. With bIncludeHeader false only the body content is
        /// produced, without html, head or body tags. Variable and category names come from
        /// varinfo. strGenerator chooses which estimation section is printed: exactly "Logit" or
        /// "HB", and any other value prints neither.
        /// </summary>
        public string HtmlReport(bool bIncludeHeader, string strProject, string strArchive, string strGenerator, DateTime dtCreated, IVariableInfo varinfo)
        {
            StringBuilder oSB = new StringBuilder();
            if (bIncludeHeader)
            {
                oSB.AppendLine("<html>");
                oSB.AppendLine("<head>");
                oSB.AppendLine("<style type=\"text/css\">");
                oSB.AppendLine("   body {font-family:arial; font-size:10pt;}");
                oSB.AppendLine("   h1 {font-size:14pt; margin-bottom:3px;}");
                oSB.AppendLine("   p.subtitle {margin-left:10px; margin-top:0px;}");
                oSB.AppendLine("   table {margin-left:10px; margin-top:0px;border-collapse: collapse;}");
                oSB.AppendLine("   th,td {font-size:10pt;vertical-align:text-top;padding:3px;}");
                oSB.AppendLine("   table,th,td {border: 1px solid black;}");
                oSB.AppendLine("</style>");
                oSB.AppendLine("</head>");
                oSB.AppendLine("<body>");
            }

            oSB.AppendLine("<h1>{0}</h1>", strArchive);
            oSB.AppendLine("<p class=\"subtitle\">Created {0} with {1}</p>", dtCreated.ToString("f"), strGenerator);
            oSB.AppendLine("<h1>Dependent Variable: {0}</h1>", varinfo.GetVariableLabel(this.DependentVariable));
            // Category labels indexed by category number; the specs store numbers that index into
            // this array.
            var strDVCats = varinfo.GetVariableCategoryLabels(this.DependentVariable).ToArray();

            oSB.AppendLine("<h1>Variables</h1>");
            oSB.AppendLine("<table><tr><th>Independent Variable</th><th>Coding</th><th>Dependent Variable Categories Predicted</th></tr>");
            foreach (var oSpec in this.lstVariables)
            {
                if (!oSpec.IsGroup)
                {
                    oSB.Append("<tr>");
                    oSB.AppendFormat("<td>{0}</td>", varinfo.GetVariableLabel(oSpec.IndependentVariable));
                    oSB.AppendFormat("<td>{0}</td>", oSpec.Coding.ToDescription());
                    // Picks the labels whose index is among the predicted categories, in label
                    // order: labels [Yes, No, Maybe] with categories [2, 0] print "Yes,Maybe".
                    oSB.AppendFormat("<td>{0}</td>", string.Join(",", strDVCats.Where((s, i) => oSpec.DependentCategories.Contains(i))));
                    oSB.AppendLine("</tr>");
                }
                else
                {
                    oSB.Append("<tr>");
                    oSB.AppendFormat("<td>{0}</td>", oSpec.Label);
                    oSB.AppendFormat("<td>{0}</td>", oSpec.Coding.ToDescription());
                    oSB.Append("<td>");
                    // One line per member, pairing its variable label with the label of the
                    // category at the same position in the mapping.
                    for (int a = 0; a < oSpec.CategoryMapping.Length; a++)
                    {
                        oSB.AppendFormat("{0} => {1}<br>", varinfo.GetVariableLabel(oSpec.IndependentVariables[a]), strDVCats[oSpec.CategoryMapping[a]]);
                    }
                    oSB.Append("</td>");
                    oSB.AppendLine("</tr>");
                }
            }
            oSB.AppendLine("</table>");

            oSB.AppendLine("<h1>General Settings</h1>");

            if (this.IncludeAlternativeSpecificConstant)
            {
                oSB.AppendLine("<p class=\"subtitle\">Alternative-specific constant included</p>");
            }
            else
            {
                oSB.AppendLine("<p class=\"subtitle\">No alternative-specific constant</p>");
            }
            // Constraints are listed only when the constraint list is enabled. Each one renders
            // itself using varinfo and this model.
            if (this.ConstraintInfo.Enabled)
            {
                oSB.AppendLine("<h1>Constraints</h1>");

                oSB.AppendLine("<p class=\"subtitle\">");
                foreach(var oConstraint in oConstraintList.Constraints)
                {
                    oSB.AppendLine("{0}<br>", oConstraint.ToString(varinfo, this));
                }
                oSB.AppendLine("</p>");
            }

            if (strGenerator == "Logit")
            {
                oSB.AppendLine("<h1>Logit Settings</h1>");
                oSB.AppendLine("<p class=\"subtitle\">");
                oSB.AppendLine("Step value: {0}<br>", this.LogitSettings.StepValue.ToFriendlyString());
                oSB.AppendLine("Max iterations: {0}<br>", this.LogitSettings.MaxIterations);
                oSB.AppendLine("Convergence limit: {0}<br>", this.LogitSettings.ConvergenceLimit.ToFriendlyString());
                oSB.AppendLine("Use respondent weights: {0}<br>", this.LogitSettings.UseRespondentWeights);
                oSB.AppendLine("</p>");
            }

            if (strGenerator == "HB")
            {
                oSB.AppendLine("<h1>HB Settings</h1>");
                oSB.AppendLine("<p class=\"subtitle\">");
                oSB.AppendLine("Number of iterations before using results: {0}<br>", this.HBSettings.BurnInIterations);
                oSB.AppendLine("Number of draws to be used for each respondent: {0}<br>", this.HBSettings.SavedDraws);
                oSB.AppendLine("Skip factor for saving random draws: {0}<br>", this.HBSettings.SkipDraws);
                oSB.AppendLine("Skip factor for printing in log file: {0}<br>", this.HBSettings.SkipLog);
                oSB.AppendLine("</p>");
                oSB.AppendLine("<p class=\"subtitle\">");
                oSB.AppendLine("Prior degrees of freedom: {0}<br>", this.HBSettings.PriorDegreesOfFreedom);
                oSB.AppendLine("Prior variance: {0}<br>", this.HBSettings.PriorVariance.ToFriendlyString());
                oSB.AppendLine("Target acceptance: {0}<br>", this.HBSettings.TargetAcceptance.ToFriendlyString());
                oSB.AppendLine("Starting seed (0 = use random): {0}<br>", this.HBSettings.RandomSeed);
                oSB.AppendLine("</p>");

                oSB.AppendLine("<p class=\"subtitle\">");
                // In covariate mode only covariates marked Include are listed, with their type.
                // Any other alpha matrix type prints the no-covariate line.
                if (this.HBSettings.AlphaMatrixInfo.Type == AlphaMatrixInfo.AlphaMatrixType.Covariates)
                {
                    oSB.AppendLine("Using alpha matrix with the following covariates:<br>");
                    foreach (var oCVI in this.HBSettings.AlphaMatrixInfo.CovariateInfo)
                    {
                        if (oCVI.Include)
                        {
                            oSB.AppendLine("&nbsp;&nbsp;{0} [{1}]<br>", oCVI.Label, oCVI.Type);
                        }
                    }
                }
                else
                {
                    oSB.AppendLine("Using alpha matrix with no covariates");
                }
                oSB.AppendLine("</p>");
            }

            if (bIncludeHeader)
            {
                oSB.AppendLine("</body>");
                oSB.AppendLine("</html>");
            }
            return oSB.ToString();
        }

        /// <summary>
        /// Collects validation results for this model; with no specs at all, nothing is checked and
        /// the list comes back empty. dependencies must hold an IVariableInfo under the key
        /// "VariableInfo", which names the model and constraints in messages. The checks run in
        /// order: some spec has a real variable; specs with a real variable and a coding other than
        /// None predict something; part-worth and linear constraints contain no cycle; then the
        /// logit and HB settings add their own errors.
        /// </summary>
        public IEnumerable<ErrorQueryResult> QueryErrors(IDictionary<string, object> dependencies)
        {
            ErrorQueryResultList results = new ErrorQueryResultList();

            if (NumVariableSpecs > 0)
            {
                IVariableInfo varinfo = (IVariableInfo)dependencies["VariableInfo"];
                bool bFull = false;
                // bFull becomes true once any spec has a real variable: a group needs one
                // non-negative entry, and a single needs anything other than -1. The loop stops at
                // the first hit.
                for (int a = 0; a < NumVariableSpecs && !bFull; a++)
                {
                    if (IsGroup(a))
                    {
                        bFull |= GetVariableSpecVariables(a).Where(iv => iv >= 0).Count() > 0;
                    }
                    else
                    {
                        bFull |= GetVariableSpecVariable(a) != -1;
                    }
                }

                if (!bFull)
                {
                    // A model holding exactly one blank row with no categories counts as untouched
                    // and is not reported. Any other model without a real variable is an error.
                    if (!(NumVariableSpecs == 1 && GetVariableSpecVariable(0) == -1 && GetVariableSpecCategories(0).Length == 0))
                    {
                        results.Add(ErrorQueryResultType.Error, "The model for '" + varinfo.GetVariableLabel(DependentVariable) + "' does not have an independent variable chosen.");
                    }
                }

                if (bFull)
                {
                    bool bError = false;
                    // Specs coded None are skipped, so they may have no categories. The loop stops
                    // at the first spec that has a real variable but nothing to predict.
                    for (int a = 0; a < NumVariableSpecs && !bError; a++)
                    {
                        if (GetVariableSpecCoding(a) != AttributeCodingMethod.None)
                        {
                            if (IsGroup(a))
                            {
                                bError |= (GetVariableSpecVariables(a).Where(iv => iv >= 0).Count() > 0 && GetVariableSpecMapping(a).Length == 0);
                            }
                            else
                            {
                                bError |= (GetVariableSpecVariable(a) != -1 && GetVariableSpecCategories(a).Length == 0);
                            }
                        }
                    }
                    if (bError)
                    {
                        results.Add(ErrorQueryResultType.Error, "The model for '" + varinfo.GetVariableLabel(DependentVariable) + "' has an independent variable with no predicting categories chosen.");
                    }
                }

                // Both cycle searches first rewrite each constraint into less-than form, so one
                // edge direction is enough: a GreaterThan b becomes b LessThan a, and any other
                // comparator is copied as LessThan. Only the first cyclic constraint of each kind
                // is reported, and then the loop breaks.
                if (this.oConstraintList.Enabled)
                {
                    var lstCompletePWC = new List<PartWorthConstraint>();
                    // Only PartWorthConstraint instances are taken here; other constraint types in
                    // the same list are handled by the linear check below or ignored.
                    foreach (var v in this.oConstraintList.Constraints.Where(c => c is PartWorthConstraint).Cast<PartWorthConstraint>())
                        {
                        if (v.Comparator == ConstraintComparator.GreaterThan)
                        {
                            lstCompletePWC.Add(new PartWorthConstraint()
                            {
                                Variable = v.Variable,
                                Comparator = ConstraintComparator.LessThan,
                                Category1 = v.Category2,
                                Category2 = v.Category1
                            });
                        }
                        else //LessThan
                        {
                            lstCompletePWC.Add(new PartWorthConstraint()
                            {
                                Variable = v.Variable,
                                Comparator = ConstraintComparator.LessThan,
                                Category1 = v.Category1,
                                Category2 = v.Category2
                            });
                        }
                    }
                    foreach (var w in lstCompletePWC)
                    {
                        // Looks for a path from Category2 back to Category1 on the same variable.
                        // Finding one means this constraint lies on a cycle.
                        if (this.PartWorthConstraintCycleCheck(lstCompletePWC, w.Variable, w.Category1, w.Category2))
                        {
                            results.Add(ErrorQueryResultType.Error, "The model for '" + varinfo.GetVariableLabel(DependentVariable) + "' has circular constraint logic involving constraint: " + w.ToString(varinfo, this));
                            break;
                        }
                    }

                    // Same normalisation for linear constraints, with Variable1 and Variable2
                    // swapped for GreaterThan.
                    var lstCompleteTLC = new List<TwoLinearsConstraint>();
                    foreach (var v in this.oConstraintList.Constraints.Where(c => c is TwoLinearsConstraint).Cast<TwoLinearsConstraint>())
                    {
                        if (v.Comparator == ConstraintComparator.GreaterThan)
                        {
                            lstCompleteTLC.Add(new TwoLinearsConstraint()
                            {
                                Variable1 = v.Variable2,
                                Comparator = ConstraintComparator.LessThan,
                                Variable2 = v.Variable1
                            });
                        }
                        else //LessThan
                        {
                            lstCompleteTLC.Add(new TwoLinearsConstraint()
                            {
                                Variable1 = v.Variable1,
                                Comparator = ConstraintComparator.LessThan,
                                Variable2 = v.Variable2
                            });
                        }
                    }
                    foreach (var w in lstCompleteTLC)
                    {
                        // Looks for a path from Variable2 back to Variable1 through the normalised
                        // linear constraints.
                        if (this.LinearConstraintCycleCheck(lstCompleteTLC, w.Variable1, w.Variable2))
                        {
                            results.Add(ErrorQueryResultType.Error, "The model for '" + varinfo.GetVariableLabel(DependentVariable) + "' has circular constraint logic involving constraint: " + w.ToString(varinfo, this));
                            break;
                        }
                    }
                }

                // Settings errors are included whenever there is at least one spec, whatever the
                // earlier checks found. The "Model" key passes the dependent variable's label for
                // the settings' messages.
                results.AddRange(this.oLogitSettings.QueryErrors(new Dictionary<string, object> { ["Model"] = varinfo.GetVariableLabel(DependentVariable) }));
                results.AddRange(this.oHBSettings.QueryErrors(new Dictionary<string, object> { ["Model"] = varinfo.GetVariableLabel(DependentVariable) }));
            }
            return results;
        }

        /// <summary>
        /// Depth-first search that follows each constraint starting at b on the same variable;
        /// reaching a closes a cycle. Each step recurses on the set minus the constraint just
        /// followed, so no constraint is used twice on one path and the depth is bounded by the
        /// constraint count. Example: 1&lt;2, 2&lt;3, 3&lt;1 checked from (1,2) follows 2&lt;3 and
        /// then 3&lt;1, whose Category2 is 1, so it returns true.
        /// </summary>
        private bool PartWorthConstraintCycleCheck(IEnumerable<PartWorthConstraint> constraints, string var, int a, int b)
        {
            foreach (var v in constraints.Where(x => x.Variable == var && x.Category1 == b))
            {
                if (v.Category2 == a || this.PartWorthConstraintCycleCheck(constraints.Where(y => y != v), var, a, v.Category2))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same search over variables instead of categories: starting from b, it follows each
        /// constraint whose Variable1 is b and returns true when one leads back to a.
        /// </summary>
        private bool LinearConstraintCycleCheck(IEnumerable<TwoLinearsConstraint> constraints, string a, string b)
        {
            foreach (var v in constraints.Where(x => x.Variable1 == b))
            {
                if (v.Variable2 == a || this.LinearConstraintCycleCheck(constraints.Where(y => y != v), a, v.Variable2))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
