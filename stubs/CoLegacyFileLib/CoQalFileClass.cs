// Stand-in for the legacy file COM library's respondent filter file class. The stand-in's layout:
// one filter a line, "<question number> <= or < or >> <value>".
using System.Collections.Generic;

namespace CoLegacyFileLib
{
    public class CoQalFileClass : IQalFile
    {
        private class FilterRecord
        {
            public int Question;
            public ENUM_LEGACY_FILE_FILTER_OP Op;
            public double Value;
        }

        private readonly List<FilterRecord> lstFilters = new List<FilterRecord>();

        public void OpenRead(string strFile)
        {
            LegacyTextReader reader = new LegacyTextReader(strFile);
            try
            {
                string[] fields;
                while ((fields = reader.NextFields()) != null)
                {
                    if (fields.Length != 3) throw reader.Malformed(string.Join(" ", fields));
                    FilterRecord filter = new FilterRecord { Question = reader.ToInt(fields[0]), Value = reader.ToDouble(fields[2]) };
                    switch (fields[1])
                    {
                        case "=": filter.Op = ENUM_LEGACY_FILE_FILTER_OP.FILTER_EQUAL; break;
                        case "<": filter.Op = ENUM_LEGACY_FILE_FILTER_OP.FILTER_LESS_THAN; break;
                        case ">": filter.Op = ENUM_LEGACY_FILE_FILTER_OP.FILTER_GREATER_THAN; break;
                        default: throw reader.Malformed(fields[1]);
                    }
                    lstFilters.Add(filter);
                }
            }
            finally
            {
                reader.Close();
            }
        }

        public int GetNumFilters()
        {
            return lstFilters.Count;
        }

        public void GetFilter(int iFilter, ref int iQuestion, ref ENUM_LEGACY_FILE_FILTER_OP enumOp, ref double dValue)
        {
            iQuestion = lstFilters[iFilter].Question;
            enumOp = lstFilters[iFilter].Op;
            dValue = lstFilters[iFilter].Value;
        }

        public void Close()
        {
        }
    }
}
