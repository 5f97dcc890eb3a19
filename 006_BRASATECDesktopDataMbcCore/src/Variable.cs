/*
 * Describes a model variable: a label, a type and an ordered list of categories, each with a
 * label, a numeric value and an off-state flag. Categories is the array form used for XML; the
 * indexer, CategoryCount and CategoryValuesInitialized are XmlIgnore and work on the same list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BRASATEC.Desktop.Data.Mbc.Core
{
    public class VariableCategory
    {
        public string Label { get; set; }
        public double Value { get; set; }
        public bool Offstate { get; set; }

        public VariableCategory()
        {
            Label = string.Empty;
            Value = 0;
            Offstate = false;
        }
    }

    public class Variable
    {
        private List<VariableCategory> lstCategories = new List<VariableCategory>();

        public string Label { get; set; }

        public MbcVariableType VariableType { get; set; }

        public VariableCategory[] Categories
        {
            // Get and set both copy the list, but the VariableCategory objects inside are shared.
            get => lstCategories.ToArray();
            set => lstCategories = new List<VariableCategory>(value);
        }

        [XmlIgnore]
        public VariableCategory this[int iIndex]
        {
            get => lstCategories[iIndex];
            set => lstCategories[iIndex] = value;
        }

        [XmlIgnore]
        public int CategoryCount => lstCategories.Count;

        /// <summary>
        /// True once any category has a nonzero Value; with no categories, or all values 0, it
        /// returns false.
        /// </summary>
        [XmlIgnore]
        public bool CategoryValuesInitialized
        {
            get
            {
                for (var i = 0; i < CategoryCount; ++i)
                {
                    if (this[i].Value != 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public Variable()
        {
            Label = string.Empty;
            // A new variable defaults to the Independent type with no categories.
            VariableType = MbcVariableType.Independent;
        }

        public Variable(string strLabel, MbcVariableType enumVarType)
        {
            Label = strLabel;
            VariableType = enumVarType;
        }

        public Variable(string strLabel, MbcVariableType enumVarType, List<VariableCategory> lstCategories)
        {
            Label = strLabel;
            VariableType = enumVarType;
            // The caller's list becomes the backing list, so changes made through either reference
            // are seen by both.
            this.lstCategories = lstCategories;
        }

        public void AddCategory(VariableCategory cat)
        {
            lstCategories.Add(cat);
        }

        public void RemoveCategory(int iIndex)
        {
            lstCategories.RemoveAt(iIndex);
        }

        public void RemoveAllCategories()
        {
            lstCategories.Clear();
        }
    }
}
