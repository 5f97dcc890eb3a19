using System.Collections.Generic;
using System.Linq;

using CoLegacyFileLib;
using BRASATEC.Data.ConjointAttributes;

namespace BRASATEC.Data.Legacy
{
    /// <summary>
    /// Holds one label and one array of numeric level values per attribute, in file order.
    /// </summary>
    public class LegacyLevelValuesFile
    {
        public string[] AttributeLabels { get; private set; }
        public double[][] LevelValues { get; private set; }

        public static LegacyLevelValuesFile Read(string strFile)
        {
            // 1. Open the file for read and loop through each file line by line.
            IValFile valFile = new CoValFileClass();
            valFile.OpenRead(strFile);

            LegacyLevelValuesFile lvls = new LegacyLevelValuesFile();

            List<string> lstLabels = new List<string>();
            List<double[]> lstLevelValues = new List<double[]>();

            string strAttrLabel = string.Empty;
            double[] arrfLevelValues = null;

            // The label and values are passed by reference and appended each pass, so the lists
            // keep whatever objects each read returns.
            while (valFile.ReadNextAttribute(ref strAttrLabel, ref arrfLevelValues))
            {
                lstLabels.Add(strAttrLabel);
                lstLevelValues.Add(arrfLevelValues);
            }

            // Close is only reached when reading finishes without an exception.
            valFile.Close();

            // 2. Read the attribute labels and level values from the file and store all the values in a LegacyLevelValuesFile object.
            lvls.AttributeLabels = lstLabels.ToArray();
            lvls.LevelValues = lstLevelValues.ToArray();
            return lvls;
        }
    }
}
