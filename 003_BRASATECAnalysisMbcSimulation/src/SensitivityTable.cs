/*
 * Holds sensitivity table settings as a three-level structure that XML serialization can
 * round-trip: a set owns an ordered list of tables, each table owns an ordered list of items, and
 * each item names either a dependent variable or a netted variable by label, plus the independent
 * variables to vary. The private lists are the real storage. The array-typed Xml properties let
 * XmlSerializer read and write them, while the IEnumerable and indexer members expose the same
 * lists to code. Equality is structural, going from set to table to item to independent-variable
 * entries, and the set's Clone relies on the serialized form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;

using BRASATEC.Extensions.Core;
using BRASATEC.Data.XmlSerializers.Core;

namespace BRASATEC.Analysis.Mbc.Simulation
{
	#region SensitivityTable

	public class SensitivityTable
	{
		#region Constructor

		/// <summary>
		/// Backing store for the table's items; the XmlItems setter replaces its contents rather
		/// than the list itself.
		/// </summary>
		private List<SensitivityTableItem> lstItems = new List<SensitivityTableItem>();
		public SensitivityTable()
		{
		}

		#endregion
		#region Properties

		public int ItemCount
		{
			get { return lstItems.Count; }
		}

		/// <summary>
		/// Reads or replaces an item in place; an index outside 0 to ItemCount-1 throws from the
		/// list.
		/// </summary>
		public SensitivityTableItem this[int idx]
		{
			get { return lstItems[idx]; }
			set { lstItems[idx] = value; }
		}

		/// <summary>
		/// Returns the underlying list itself, not a snapshot, so adding or removing items while
		/// enumerating it throws from List&lt;T&gt;.
		/// </summary>
		public IEnumerable<SensitivityTableItem> Items
		{
			get { return lstItems; }
		}

		/// <summary>
		/// Serialization view in which each item becomes an Item element. The getter builds a new
		/// array on every call, so changing that array does not change the table; the setter
		/// discards existing items and treats null as an empty table.
		/// </summary>
		[XmlElement("Item")]
		public SensitivityTableItem[] XmlItems
		{
			get { return lstItems.ToArray(); }
			set
			{
				lstItems.Clear();
				if (value != null)
					lstItems.AddRange(value);
			}
		}

		#endregion
		#region Functions

        public void AddItem(SensitivityTableItem item)
        {
            lstItems.Add( item );
        }

        public void InsertItem(int idx, SensitivityTableItem item)
        {
            lstItems.Insert(idx, item);
        }

        public void RemoveItem(int idx)
        {
            lstItems.RemoveAt(idx);
        }

        #endregion
        #region Object Overloads

        public override bool Equals(object obj)
        {
            return (obj is SensitivityTable && Equals(obj as SensitivityTable));
        }

        /// <summary>
        /// Delegates the list comparison to the CompareTo extension; the null test on this table's
        /// list only matters if the field were cleared, since the initializer sets it.
        /// </summary>
        public bool Equals(SensitivityTable table)
        {
            if (lstItems != null && !lstItems.CompareTo(table.lstItems))
                return false;
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion
    }

    #endregion
    #region SensitivityTableItem

    public class SensitivityTableItem
    {
        #region Enumerations

        /// <summary>
        /// Number of interpolation steps applied to an independent variable; the Description texts
        /// are the display labels for each choice.
        /// </summary>
        public enum InterpolationSteps
        {
            [Description("No interpolation")]
            None,
            [Description("Two steps")]
            Two,
            [Description("Four steps")]
            Four,
            [Description("Five steps")]
            Five,
            [Description("Ten steps")]
            Ten,
            [Description("User-specified values")]
            Custom
        }

        #endregion
        #region IV Structure

        /// <summary>
        /// Settings for one independent variable in an item: its variable index, how its range is
        /// stepped, and an explicit list of step values serialized as repeated Step elements.
        /// </summary>
        public class IVInfo
        {
            public IVInfo()
            {
            }
            #region Properties

            public int Variable
            {
                get;
                set;
            }

            public InterpolationSteps InterpolationStep
            {
                get;
                set;
            }

            [XmlElement("Step")]
            public double[] CustomSteps
            {
                get;
                set;
            }

            #endregion
            #region Object Overloads

            public override bool Equals(object obj)
            {
                return (obj is IVInfo && Equals(obj as IVInfo));
            }

            /// <summary>
            /// Variable and InterpolationStep must match; CustomSteps are compared only when this
            /// instance has some.
            /// </summary>
            public bool Equals(IVInfo info)
            {
                if (Variable != info.Variable)
                    return false;
                if (InterpolationStep != info.InterpolationStep)
                    return false;
                if (CustomSteps != null && !CustomSteps.CompareTo(info.CustomSteps))
                    return false;
                return true;
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            #endregion
        }

        #endregion
        #region Public

        public int DependentVariable
        {
            get;
            set;
        }

        /// <summary>
        /// Categories of the dependent variable, serialized as repeated DependentCategory elements.
        /// </summary>
        [XmlElement("DependentCategory")]
        public int[] DependentCategories
        {
            get;
            set;
        }

        public string NettedVariableLabel
        {
            get;
            set;
        }

        [XmlElement("IndependentVariable")]
        public IVInfo[] IndependentVariables
        {
            get;
            set;
        }

        /// <summary>
        /// An item counts as netted whenever NettedVariableLabel is non-null and non-empty; setting
        /// the label to empty switches it back to the DependentVariable form.
        /// </summary>
        public bool IsNettedVariable
        {
            get { return !String.IsNullOrEmpty(NettedVariableLabel); }
        }

        #endregion
        #region Object Overloads

        public override bool Equals(object obj)
        {
            return (obj is SensitivityTableItem && Equals(obj as SensitivityTableItem));
        }

        /// <summary>
        /// Items are compared only on the fields their kind uses. A netted item is matched by
        /// label, using String.Compare, which is culture-aware and case-sensitive. A plain item is
        /// matched by DependentVariable and DependentCategories, so a netted item's leftover
        /// dependent fields never affect equality. Example: two netted items labelled "Total" with
        /// different DependentVariable values are equal. Independent variables are compared in both
        /// cases.
        /// </summary>
        public bool Equals(SensitivityTableItem item)
        {
            if (IsNettedVariable != item.IsNettedVariable)
                return false;
            if (!IsNettedVariable)
            {
                if (DependentVariable != item.DependentVariable)
                    return false;
                if (DependentCategories != null && !DependentCategories.CompareTo(item.DependentCategories))
                    return false;
            }
            else if (String.Compare(NettedVariableLabel, item.NettedVariableLabel) != 0)
                return false;
            if (IndependentVariables != null && !IndependentVariables.CompareTo(item.IndependentVariables))
                return false;
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion
    }

    #endregion
    #region SensitivityTableSet

    public class SensitivityTableSet
    {
        #region Constructor

        /// <summary>
        /// Ordered storage for the tables; positions in it are what the indexer, InsertTable and
        /// RemoveAt address.
        /// </summary>
        private List<SensitivityTable> lstTables = new List<SensitivityTable>();

        /// <summary>
        /// These defaults also apply when deserializing, because XmlSerializer calls this
        /// constructor before assigning any elements present in the XML.
        /// </summary>
        public SensitivityTableSet()
        {
            RowLabel = RowLabels.Values;
            ColumnLabel = ColumnLabels.Both;
        }

        #endregion
        #region Enumerations

        public enum RowLabels
        {
            Values,
            Labels
        }

        public enum ColumnLabels
        {
            DependentVariable,
            IndependentVariable,
            Both
        }

        #endregion
        #region Properties

        public int TableCount
        {
            get { return lstTables.Count; }
        }

        public SensitivityTable this[int idx]
        {
            get { return lstTables[idx]; }
            set { lstTables[idx] = value; }
        }

        public IEnumerable<SensitivityTable> Tables
        {
            get { return lstTables; }
        }

        /// <summary>
        /// Serialization view of the tables as Table elements, with the same copy-on-get and
        /// replace-on-set behavior as SensitivityTable.XmlItems.
        /// </summary>
        [XmlElement("Table")]
        public SensitivityTable[] XmlTables
        {
            get { return lstTables.ToArray(); }
            set
            {
                lstTables.Clear();
                if (value != null)
                    lstTables.AddRange(value);
            }
        }

        public RowLabels RowLabel
        {
            get;
            set;
        }

        public ColumnLabels ColumnLabel
        {
            get;
            set;
        }

        #endregion
        #region Functions

        public void AddTable(SensitivityTable table)
        {
            lstTables.Add(table);
        }

        public void InsertTable(int idx, SensitivityTable table)
        {
            lstTables.Insert(idx, table);
        }

        public void RemoveAt(int idx)
        {
            lstTables.RemoveAt(idx);
        }

        /// <summary>
        /// Drops every table that has no items and keeps the relative order of the rest.
        /// </summary>
        public void RemoveEmptyTables()
        {
            lstTables.RemoveAll(t => t.ItemCount == 0);
        }

        /// <summary>
        /// Copies the set by writing it to an XML string and reading it back through the
        /// XmlSerializer helper, so the copy has new table and item objects and carries only what
        /// the XML form stores: the tables, their items and both label settings.
        /// </summary>
        public SensitivityTableSet Clone()
        {
            return XmlSerializer<SensitivityTableSet>.ReadFromString(XmlSerializer<SensitivityTableSet>.WriteToString(this, ""), "");
        }

        #endregion
        #region Object Overloads

        public override bool Equals(object obj)
        {
            return (obj is SensitivityTableSet && Equals(obj as SensitivityTableSet));
        }

        /// <summary>
        /// The label settings are compared before the table lists, which go through the CompareTo
        /// extension.
        /// </summary>
        public bool Equals(SensitivityTableSet set)
        {
            if (RowLabel != set.RowLabel)
                return false;
            if (ColumnLabel != set.ColumnLabel)
                return false;
            if (lstTables != null && !lstTables.CompareTo(set.lstTables))
                return false;
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion
    }

    #endregion
}
