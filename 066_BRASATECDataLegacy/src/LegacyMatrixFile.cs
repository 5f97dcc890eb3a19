/*
 * Reads a legacy matrix file through the IMtrxFile reader and turns its flat value array into a
 * jagged array, one inner array per row.
 */
using CoLegacyFileLib;

namespace BRASATEC.Data.Legacy
{
    public class LegacyMatrixFile
    {
        public double[][] Matrix { get; private set; }

        public static LegacyMatrixFile Read(string strFile)
        {
            IMtrxFile mtrFile = new CoMtrxFileClass();
            mtrFile.OpenRead(strFile);

            LegacyMatrixFile mtr = new LegacyMatrixFile();

            int iRows = 0;
            int iColumns = 0;
            double[] arrfRaw = null;

            mtrFile.GetMatrix(ref iRows, ref iColumns, ref arrfRaw);
            mtr.Matrix = new double[iRows][];
            for (int i = 0, iCount = 0; i < iRows; i++)
            {
                mtr.Matrix[i] = new double[iColumns];
                // iCount keeps counting across rows, so the raw array is read in row-major order.
                // For example, with 2 rows and 3 columns, Matrix[1][0] comes from arrfRaw[3].
                for (int j = 0; j < iColumns; j++, iCount++) mtr.Matrix[i][j] = arrfRaw[iCount];
            }

            mtrFile.Close();
            return mtr;
        }
    }
}
