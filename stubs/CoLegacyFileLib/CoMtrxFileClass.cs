// Stand-in for the legacy file COM library's matrix file class. The stand-in's layout: a first
// line "<rows> <columns>", then the values row by row, whitespace-separated.
using System.Collections.Generic;
using System.Linq;

namespace CoLegacyFileLib
{
    public class CoMtrxFileClass : IMtrxFile
    {
        private int iNumRows, iNumColumns;
        private double[] adMatrix;

        public void OpenRead(string strFile)
        {
            LegacyTextReader reader = new LegacyTextReader(strFile);
            try
            {
                string[] size = reader.NextFields();
                if (size == null || size.Length != 2) throw reader.Malformed(size == null ? "end of file" : string.Join(" ", size));
                iNumRows = reader.ToInt(size[0]);
                iNumColumns = reader.ToInt(size[1]);

                List<double> lstValues = new List<double>();
                string[] fields;
                while ((fields = reader.NextFields()) != null) lstValues.AddRange(fields.Select(reader.ToDouble));
                if (lstValues.Count != iNumRows * iNumColumns) throw reader.Malformed(string.Format("{0} values", lstValues.Count));
                adMatrix = lstValues.ToArray();
            }
            finally
            {
                reader.Close();
            }
        }

        /// <summary>
        /// The values come row after row in one flat array.
        /// </summary>
        public void GetMatrix(ref int iRows, ref int iColumns, ref double[] adValues)
        {
            iRows = iNumRows;
            iColumns = iNumColumns;
            adValues = (double[])adMatrix.Clone();
        }

        public void Close()
        {
        }
    }
}
