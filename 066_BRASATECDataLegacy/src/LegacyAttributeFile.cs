/*
 * Loads a legacy attribute (.att) file through the IAttFile reader into Attribute objects and a
 * choice task list. Read opens the file, builds one Attribute per stored attribute with its levels
 * and level values, then reads the question list into ChoiceTaskListItem entries before closing.
 * The two private lists are filled only by Read; the public array properties return new arrays
 * built from them on each call. The optional-section flags come from the reader as attributes are
 * read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CoLegacyFileLib;
using BRASATEC.Data.ConjointAttributes;
using Attribute = BRASATEC.Data.ConjointAttributes.Attribute;

namespace BRASATEC.Data.Legacy
{
    public class LegacyAttributeFile
    {
        public static readonly string FileFilter = "Attribute File (*.att)|*.att";
        public static readonly string FileExtension = ".att";

        /// <summary>
        /// Each call builds a new array, but the Attribute objects in it are the same instances
        /// held in the list.
        /// </summary>
        public Attribute[] Attributes
        {
            get
            {
                return lstAttributes.ToArray();
            }
        }

        public ChoiceTaskListItem[] TaskList
        {
            get
            {
                return lstTaskList.ToArray();
            }
        }

        /// <summary>
        /// These flags are set inside the attribute loop, so a file with zero attributes leaves all
        /// three false; otherwise the values from the last iteration are kept.
        /// </summary>
        public bool HasAttributeLabelSection { get; private set; }
        public bool HasQuestionListSection { get; private set; }
        public bool HasPriceTablesSection { get; private set; }

        public static LegacyAttributeFile Read(string strFile)
        {
            // 1. Open the file for read and query the number of attributes.
            IAttFile attFile = new CoAttFileClass();
            attFile.OpenRead(strFile);

            LegacyAttributeFile file = new LegacyAttributeFile();

            // 2. Loop through each attribute, reading the attribute name and level names, and populate new Attributes array.
            int iRows = attFile.GetNumAttributes();
            for (int i = 0; i < iRows; i++)
            {
                string strName = string.Empty;
                // The zero value is only a starting point for the ref argument and is overwritten
                // by GetAttribute.
                ENUM_LEGACY_RANK_ORDER enumLegacyRank = 0;
                string[] arrstrLevels = null;
                double[] arrfValues = null;

                // A false return aborts the whole read with an exception, so a partially read file
                // is never returned.
                if (!attFile.GetAttribute(i, ref strName, ref enumLegacyRank, ref arrstrLevels, ref arrfValues)) throw new Exception("The attribute could not be read.");

                bool bLabels = false;
                bool bQuestions = false;
                bool bPriceTables = false;
                attFile.HasOptionalSections(ref bLabels, ref bQuestions, ref bPriceTables);
                file.HasAttributeLabelSection = bLabels;
                file.HasQuestionListSection = bQuestions;
                file.HasPriceTablesSection = bPriceTables;

                // Every attribute starts with the default (Categorical) coding; effects-file codings are not applied
                // here.
                Attribute attr = new Attribute(strName, AttributeCodingMethod.Categorical, ConvertLegacyRankOrder(enumLegacyRank));
                // Level names and values are paired by index, so arrfValues must have at least as
                // many entries as arrstrLevels. For example, levels {"Low","High"} with values
                // {1.0, 2.0} give ("Low", 1.0) and ("High", 2.0).
                for (int j = 0; j < arrstrLevels.Length; j++) attr.AddLevel(new AttributeLevel(arrstrLevels[j], arrfValues[j]));
                file.lstAttributes.Add(attr);
            }

            // 3. Read the choice task list specifying all labels, fixed/random types, and which to include in the estimation model.
            string[] arrQuestionLabels = null;
            ENUM_LEGACY_CHOICE_TASK_TYPE[] arrLegacyTypes = null;
            attFile.GetQuestionList(ref arrQuestionLabels, ref arrLegacyTypes);
            // Labels and types are read as parallel arrays indexed by i, and every task starts
            // with IncludeTask set to true.
            for (int i = 0; i < arrQuestionLabels.Length; i++) file.lstTaskList.Add(new ChoiceTaskListItem(arrQuestionLabels[i], ConvertLegacyTaskType(arrLegacyTypes[i]), true));

            // 4. Close the attribute file and return the LegacyAttributeFile instance.
            attFile.Close();
            return file;
        }

        /// <summary>
        /// Descending and Ascending map directly; NONE and any unrecognised value both become
        /// AttributeRankOrder.None.
        /// </summary>
        private static AttributeRankOrder ConvertLegacyRankOrder(ENUM_LEGACY_RANK_ORDER enumRank)
        {
            switch (enumRank)
            {
                case ENUM_LEGACY_RANK_ORDER.LEGACY_RANK_ORDER_DESCENDING: return AttributeRankOrder.Descending;
                case ENUM_LEGACY_RANK_ORDER.LEGACY_RANK_ORDER_ASCENDING: return AttributeRankOrder.Ascending;
                case ENUM_LEGACY_RANK_ORDER.LEGACY_RANK_ORDER_NONE:
                default:
                    return AttributeRankOrder.None;
            }
        }

        /// <summary>
        /// Only FIXED maps to Fixed; RANDOM and any unrecognised value fall through to Random.
        /// </summary>
        private static ChoiceTaskType ConvertLegacyTaskType(ENUM_LEGACY_CHOICE_TASK_TYPE enumType)
        {
            switch (enumType)
            {
                case ENUM_LEGACY_CHOICE_TASK_TYPE.LEGACY_CHOICE_TASK_TYPE_FIXED: return ChoiceTaskType.Fixed;
                case ENUM_LEGACY_CHOICE_TASK_TYPE.LEGACY_CHOICE_TASK_TYPE_RANDOM:
                default: return ChoiceTaskType.Random;
            }
        }

        /// <summary>
        /// Backing stores for the Attributes and TaskList properties, populated only by Read.
        /// </summary>
        private List<Attribute> lstAttributes = new List<Attribute>();
        private List<ChoiceTaskListItem> lstTaskList = new List<ChoiceTaskListItem>();

        /// <summary>
        /// One entry of the question list: its label, whether it is fixed or random, and whether it
        /// is included.
        /// </summary>
        public class ChoiceTaskListItem
        {
            public string TaskLabel { get; set; }
            public ChoiceTaskType TaskType { get; set; }
            public bool IncludeTask { get; set; }

            public ChoiceTaskListItem() { }
            public ChoiceTaskListItem(string strLabel, ChoiceTaskType enumType, bool bInclude)
            {
                this.TaskLabel = strLabel;
                this.TaskType = enumType;
                this.IncludeTask = bInclude;
            }
        }

        /// <summary>
        /// Random is 0, so a default-initialised ChoiceTaskType is Random.
        /// </summary>
        public enum ChoiceTaskType
        {
            Random = 0,
            Fixed = 1
        }
    }
}
