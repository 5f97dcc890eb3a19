// Stand-in for the legacy file COM library's attribute file class, which reads attribute files
// (.att): the attributes with their levels, and optional sections. The stand-in's layout:
//
//   <attributes>
//   for each attribute:
//     <rank order 0 none | 1 ascending | 2 descending> <levels> <attribute name>
//     one line per level: <level value> <level name>
//   optional sections, each opened by its name in brackets:
//     [Labels]        lines not read by the stand-in
//     [Questions]     one line per choice task: <0 random | 1 fixed> <task label>
//     [PriceTables]   lines not read by the stand-in
using System.Collections.Generic;

namespace CoLegacyFileLib
{
    public class CoAttFileClass : IAttFile
    {
        private class AttributeRecord
        {
            public string Name;
            public ENUM_LEGACY_RANK_ORDER Rank;
            public string[] Levels;
            public double[] Values;
        }

        private readonly List<AttributeRecord> lstAttributes = new List<AttributeRecord>();
        private readonly List<string> lstQuestions = new List<string>();
        private readonly List<ENUM_LEGACY_CHOICE_TASK_TYPE> lstQuestionTypes = new List<ENUM_LEGACY_CHOICE_TASK_TYPE>();
        private bool bLabels, bQuestions, bPriceTables;

        public void OpenRead(string strFile)
        {
            LegacyTextReader reader = new LegacyTextReader(strFile);
            try
            {
                string strLine = reader.NextLine();
                if (strLine == null) throw reader.Malformed("end of file");
                int iAttributes = reader.ToInt(strLine);
                for (int i = 0; i < iAttributes; i++)
                {
                    string[] head = SplitFirst(reader, reader.NextLine(), 3);
                    AttributeRecord attr = new AttributeRecord { Rank = (ENUM_LEGACY_RANK_ORDER)reader.ToInt(head[0]), Name = head[2] };
                    int iLevels = reader.ToInt(head[1]);
                    attr.Levels = new string[iLevels];
                    attr.Values = new double[iLevels];
                    for (int j = 0; j < iLevels; j++)
                    {
                        string[] level = SplitFirst(reader, reader.NextLine(), 2);
                        attr.Values[j] = reader.ToDouble(level[0]);
                        attr.Levels[j] = level[1];
                    }
                    lstAttributes.Add(attr);
                }

                string strSection = null;
                while ((strLine = reader.NextLine()) != null)
                {
                    if (strLine.StartsWith("[") && strLine.EndsWith("]"))
                    {
                        strSection = strLine.ToLowerInvariant();
                        if (strSection == "[labels]") bLabels = true;
                        else if (strSection == "[questions]") bQuestions = true;
                        else if (strSection == "[pricetables]") bPriceTables = true;
                        else throw reader.Malformed(strLine);
                    }
                    else if (strSection == "[questions]")
                    {
                        string[] question = SplitFirst(reader, strLine, 2);
                        lstQuestionTypes.Add((ENUM_LEGACY_CHOICE_TASK_TYPE)reader.ToInt(question[0]));
                        lstQuestions.Add(question[1]);
                    }
                    else if (strSection == null) throw reader.Malformed(strLine);
                }
            }
            finally
            {
                reader.Close();
            }
        }

        public int GetNumAttributes()
        {
            return lstAttributes.Count;
        }

        /// <summary>
        /// False for an attribute number outside the file's attributes.
        /// </summary>
        public bool GetAttribute(int iAttribute, ref string strName, ref ENUM_LEGACY_RANK_ORDER enumRank, ref string[] astrLevels, ref double[] adValues)
        {
            if (iAttribute < 0 || iAttribute >= lstAttributes.Count) return false;
            AttributeRecord attr = lstAttributes[iAttribute];
            strName = attr.Name;
            enumRank = attr.Rank;
            astrLevels = (string[])attr.Levels.Clone();
            adValues = (double[])attr.Values.Clone();
            return true;
        }

        public void HasOptionalSections(ref bool bLabelSection, ref bool bQuestionSection, ref bool bPriceTableSection)
        {
            bLabelSection = bLabels;
            bQuestionSection = bQuestions;
            bPriceTableSection = bPriceTables;
        }

        public void GetQuestionList(ref string[] astrLabels, ref ENUM_LEGACY_CHOICE_TASK_TYPE[] aenumTypes)
        {
            astrLabels = lstQuestions.ToArray();
            aenumTypes = lstQuestionTypes.ToArray();
        }

        public void Close()
        {
        }

        /// <summary>
        /// Splits off the first iParts - 1 whitespace-separated fields; the rest of the line, which
        /// may hold spaces, is the last part.
        /// </summary>
        private static string[] SplitFirst(LegacyTextReader reader, string strLine, int iParts)
        {
            if (strLine == null) throw reader.Malformed("end of file");
            string[] parts = strLine.Split(new[] { ' ', '\t' }, iParts, System.StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != iParts) throw reader.Malformed(strLine);
            parts[iParts - 1] = parts[iParts - 1].Trim();
            return parts;
        }
    }
}
