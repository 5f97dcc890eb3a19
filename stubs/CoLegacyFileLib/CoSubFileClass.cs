// Stand-in for the legacy file COM library's task filter file class. The stand-in's layout: the
// 1-based numbers of the choice tasks to include, whitespace- or line-separated.
using System.Collections.Generic;
using System.Linq;

namespace CoLegacyFileLib
{
    public class CoSubFileClass : ISubFile
    {
        private int[] aiTasks;

        public void OpenRead(string strFile)
        {
            LegacyTextReader reader = new LegacyTextReader(strFile);
            try
            {
                List<int> lstTasks = new List<int>();
                string[] fields;
                while ((fields = reader.NextFields()) != null) lstTasks.AddRange(fields.Select(reader.ToInt));
                aiTasks = lstTasks.ToArray();
            }
            finally
            {
                reader.Close();
            }
        }

        public void GetFilters(ref int[] aiIncludedTasks)
        {
            aiIncludedTasks = (int[])aiTasks.Clone();
        }

        public void Close()
        {
        }
    }
}
