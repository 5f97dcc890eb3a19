// Stand-in for the legacy file COM library's level values file class (.val). The stand-in's
// layout: one attribute a line, its label, a tab, then the numeric value of each level.
using System.Linq;

namespace CoLegacyFileLib
{
    public class CoValFileClass : IValFile
    {
        private LegacyTextReader reader;

        public void OpenRead(string strFile)
        {
            reader = new LegacyTextReader(strFile);
        }

        /// <summary>
        /// False at the end of the file.
        /// </summary>
        public bool ReadNextAttribute(ref string strLabel, ref double[] adValues)
        {
            string strLine = reader.NextLine();
            if (strLine == null) return false;
            int iTab = strLine.LastIndexOf('\t');
            if (iTab < 0) throw reader.Malformed(strLine);
            strLabel = strLine.Substring(0, iTab).Trim();
            adValues = LegacyTextReader.Split(strLine.Substring(iTab + 1)).Select(reader.ToDouble).ToArray();
            return true;
        }

        public void Close()
        {
            if (reader != null) reader.Close();
            reader = null;
        }
    }
}
