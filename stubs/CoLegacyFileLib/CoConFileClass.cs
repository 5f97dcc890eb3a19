// Stand-in for the legacy file COM library's constraint file class (.con). The stand-in's layout:
// one constraint a line, three whole numbers each, whose meaning the caller decides.
using System.Collections.Generic;

namespace CoLegacyFileLib
{
    public class CoConFileClass : IConFile
    {
        private readonly List<int[]> lstRows = new List<int[]>();

        public void OpenRead(string strFile)
        {
            LegacyTextReader reader = new LegacyTextReader(strFile);
            try
            {
                string[] fields;
                while ((fields = reader.NextFields()) != null)
                {
                    if (fields.Length != 3) throw reader.Malformed(string.Join(" ", fields));
                    lstRows.Add(new[] { reader.ToInt(fields[0]), reader.ToInt(fields[1]), reader.ToInt(fields[2]) });
                }
            }
            finally
            {
                reader.Close();
            }
        }

        public int GetNumConstraints()
        {
            return lstRows.Count;
        }

        public void GetConstraint(int iConstraint, ref int iField1, ref int iField2, ref int iField3)
        {
            iField1 = lstRows[iConstraint][0];
            iField2 = lstRows[iConstraint][1];
            iField3 = lstRows[iConstraint][2];
        }

        public void Close()
        {
        }
    }
}
