/*
 * Reads a legacy respondent filter file through the IQalFile reader into RespondentFilter objects.
 * Read asks for the filter count, fetches the question index, comparison operator and value for
 * each filter, converts the operator, and closes the reader. Filters returns a new array built
 * from the private list on each call.
 */
using System.Collections.Generic;
using System.Linq;

using CoLegacyFileLib;

namespace BRASATEC.Data.Legacy
{
    public class LegacyRespondentFilterFile
    {
        public RespondentFilter[] Filters
        {
            get
            {
                return lstFilters.ToArray();
            }
        }

        public static LegacyRespondentFilterFile Read(string strFile)
        {
            // 1. Open the file for read and query the number of respondent filters.
            IQalFile qalFile = new CoQalFileClass();
            qalFile.OpenRead(strFile);

            LegacyRespondentFilterFile file = new LegacyRespondentFilterFile();

            // 2. Loop through each respondent filter, reading the filter fields, and populating the new Filters array.
            int iRows = qalFile.GetNumFilters();
            for (int i = 0; i < iRows; i++)
            {
                int iQuestion = 0;
                ENUM_LEGACY_FILE_FILTER_OP enumLegacyComparator = 0;
                double fValue = 0;

                // The three ref values start at zero and are filled by GetFilter for filter i.
                qalFile.GetFilter(i, ref iQuestion, ref enumLegacyComparator, ref fValue);
                file.lstFilters.Add(new RespondentFilter(iQuestion, ConvertComparator(enumLegacyComparator), fValue));
            }

            qalFile.Close();

            return file;
        }

        /// <summary>
        /// The three known operators map one-to-one, and any other value becomes Equal.
        /// </summary>
        private static RespondentFilterComparator ConvertComparator(ENUM_LEGACY_FILE_FILTER_OP enumOp)
        {
            switch (enumOp)
            {
                case ENUM_LEGACY_FILE_FILTER_OP.FILTER_EQUAL:
                    return RespondentFilterComparator.Equal;
                case ENUM_LEGACY_FILE_FILTER_OP.FILTER_LESS_THAN:
                    return RespondentFilterComparator.LessThan;
                case ENUM_LEGACY_FILE_FILTER_OP.FILTER_GREATER_THAN:
                    return RespondentFilterComparator.GreaterThan;
                default:
                    return RespondentFilterComparator.Equal;
            }
        }

        private List<RespondentFilter> lstFilters = new List<RespondentFilter>();
    }
}
