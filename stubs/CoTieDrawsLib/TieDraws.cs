// Stand-in for the tie draws COM library's analysis class. It reads a part worths file (.hbu, the
// layout of CoLegacyFileLib's utility file) and a random draws file (.dra), ties every draw to the
// constraints given (where a draw breaks a constraint, the values involved are set equal: to their
// mean, or to zero for a sign constraint), and writes three files beside the draws file:
//   <name>_tiedmeans.csv    each respondent's mean of the tied draws
//   <name>_tiedsd.csv       each respondent's standard deviation of the tied draws
//   <name>_tiedsummary.txt  counts, ties made and the distance to the part worths
// The report returned is the three files appended together.
//
// The stand-in's draws file layout, whitespace-separated, blank lines ignored:
//   for each respondent:
//     <respondent number> <draws> <utilities>
//     one line per draw: <utilities...>
// Utilities are laid out as in the part worths file: attribute after attribute, one per level. A
// constraint's attribute and level numbers are zero-based; the comparator arrives as the caller's
// comparator value (0 less than, 1 greater than).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using CoLegacyFileLib;

namespace CoTieDrawsLib
{
    public class TieDraws : ITieDraws
    {
        private const int iGreaterThan = 1;

        private class TieConstraint
        {
            public int Kind;        // 0 level, 1 linear zero, 2 two linears
            public int Attribute1;
            public int Attribute2;
            public int Level1;
            public int Level2;
            public bool GreaterThan;
        }

        private readonly List<TieConstraint> lstConstraints = new List<TieConstraint>();

        public void AddLevelConstraint(short iAttribute, short iPreferredLevel, short iOtherLevel)
        {
            lstConstraints.Add(new TieConstraint { Kind = 0, Attribute1 = iAttribute, Level1 = iPreferredLevel, Level2 = iOtherLevel });
        }

        public void AddLinearZeroConstraint(short iAttribute, object comparator)
        {
            lstConstraints.Add(new TieConstraint { Kind = 1, Attribute1 = iAttribute, GreaterThan = Convert.ToInt32(comparator) == iGreaterThan });
        }

        public void AddTwoLinearsConstraint(short iAttribute1, object comparator, short iAttribute2)
        {
            lstConstraints.Add(new TieConstraint { Kind = 2, Attribute1 = iAttribute1, Attribute2 = iAttribute2, GreaterThan = Convert.ToInt32(comparator) == iGreaterThan });
        }

        public bool DoTieDraws(string bstrHbu, string bstrDra, IProgressWindow progress, ref string bstrResults)
        {
            if (progress != null) progress.ShowProgress("Tie Draws");
            try
            {
                int[] aiNumLevels;
                Dictionary<int, double[]> dicPartWorths = ReadPartWorths(bstrHbu, out aiNumLevels);
                int[] aiOffsets = new int[aiNumLevels.Length];
                for (int i = 1; i < aiNumLevels.Length; i++) aiOffsets[i] = aiOffsets[i - 1] + aiNumLevels[i - 1];
                CheckConstraints(aiNumLevels);

                string strBase = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(bstrDra)), Path.GetFileNameWithoutExtension(bstrDra));
                string strMeansFile = strBase + "_tiedmeans.csv";
                string strSdFile = strBase + "_tiedsd.csv";
                string strSummaryFile = strBase + "_tiedsummary.txt";

                StringBuilder sbMeans = new StringBuilder();
                StringBuilder sbSd = new StringBuilder();
                int iRespondents = 0, iUtilities = 0;
                long lDraws = 0, lValues = 0, lTied = 0;
                double dDistance = 0;

                List<KeyValuePair<int, double[][]>> lstDraws = ReadDraws(bstrDra);
                foreach (KeyValuePair<int, double[][]> resp in lstDraws)
                {
                    double[] adPartWorths;
                    if (!dicPartWorths.TryGetValue(resp.Key, out adPartWorths))
                        throw new Exception(string.Format("Respondent {0} of the draws file is not in the part worths file.", resp.Key));
                    iUtilities = adPartWorths.Length;
                    if (iRespondents == 0)
                    {
                        string strHeader = "RespondentNumber" + string.Concat(Enumerable.Range(1, iUtilities).Select(i => ",Utility" + i));
                        sbMeans.AppendLine(strHeader);
                        sbSd.AppendLine(strHeader);
                    }

                    double[] adSum = new double[iUtilities];
                    double[] adSumSq = new double[iUtilities];
                    foreach (double[] adDraw in resp.Value)
                    {
                        if (adDraw.Length != iUtilities)
                            throw new Exception(string.Format("A draw of respondent {0} has {1} utilities, the part worths file {2}.", resp.Key, adDraw.Length, iUtilities));
                        double[] adTied = (double[])adDraw.Clone();
                        foreach (TieConstraint con in lstConstraints) Tie(con, aiOffsets, adTied);
                        for (int u = 0; u < iUtilities; u++)
                        {
                            if (adTied[u] != adDraw[u]) lTied++;
                            adSum[u] += adTied[u];
                            adSumSq[u] += adTied[u] * adTied[u];
                        }
                    }

                    int iDraws = resp.Value.Length;
                    double[] adMean = adSum.Select(s => iDraws > 0 ? s / iDraws : 0.0).ToArray();
                    double[] adSd = adSumSq.Select((s, u) => iDraws > 0 ? Math.Sqrt(Math.Max(0, s / iDraws - adMean[u] * adMean[u])) : 0.0).ToArray();
                    for (int u = 0; u < iUtilities; u++) dDistance += Math.Abs(adMean[u] - adPartWorths[u]);

                    sbMeans.AppendLine(resp.Key.ToString(CultureInfo.InvariantCulture) + string.Concat(adMean.Select(v => "," + v.ToString("0.00000", CultureInfo.InvariantCulture))));
                    sbSd.AppendLine(resp.Key.ToString(CultureInfo.InvariantCulture) + string.Concat(adSd.Select(v => "," + v.ToString("0.00000", CultureInfo.InvariantCulture))));

                    iRespondents++;
                    lDraws += iDraws;
                    lValues += (long)iDraws * iUtilities;
                    if (progress != null)
                    {
                        progress.AddMessage(string.Format("Respondent {0}", resp.Key), (double)iRespondents / lstDraws.Count);
                        if (progress.PumpCheckIsCanceled())
                        {
                            bstrResults = "The tie draws run was canceled.";
                            return false;
                        }
                    }
                }

                StringBuilder sbSummary = new StringBuilder();
                sbSummary.AppendLine("Tie Draws");
                sbSummary.AppendLine(string.Format("Part worths file: {0}", bstrHbu));
                sbSummary.AppendLine(string.Format("Draws file:       {0}", bstrDra));
                sbSummary.AppendLine(string.Format("Respondents:      {0}", iRespondents));
                sbSummary.AppendLine(string.Format("Draws:            {0}", lDraws));
                sbSummary.AppendLine(string.Format("Constraints:      {0}", lstConstraints.Count));
                sbSummary.AppendLine(string.Format(CultureInfo.InvariantCulture, "Values tied:      {0} of {1}", lTied, lValues));
                sbSummary.AppendLine(string.Format(CultureInfo.InvariantCulture, "Mean distance of tied means to part worths: {0:0.00000}",
                    lValues > 0 ? dDistance / (iRespondents * (double)iUtilities) : 0.0));

                File.WriteAllText(strSummaryFile, sbSummary.ToString());
                File.WriteAllText(strMeansFile, sbMeans.ToString());
                File.WriteAllText(strSdFile, sbSd.ToString());

                bstrResults = string.Format("{0}\n{1}:\n{2}\n{3}:\n{4}", sbSummary, Path.GetFileName(strMeansFile), sbMeans, Path.GetFileName(strSdFile), sbSd);
                if (progress != null) progress.SetFinalReport(bstrResults);
                return true;
            }
            catch (Exception ex)
            {
                bstrResults = ex.Message;
                return false;
            }
            finally
            {
                if (progress != null) progress.HideProgress();
            }
        }

        private void Tie(TieConstraint con, int[] aiOffsets, double[] adUtilities)
        {
            switch (con.Kind)
            {
                case 0:
                    TiePair(adUtilities, aiOffsets[con.Attribute1] + con.Level1, aiOffsets[con.Attribute1] + con.Level2);
                    break;
                case 1:
                    int iIdx = aiOffsets[con.Attribute1];
                    if (con.GreaterThan ? adUtilities[iIdx] < 0 : adUtilities[iIdx] > 0) adUtilities[iIdx] = 0;
                    break;
                case 2:
                    int iIdx1 = aiOffsets[con.Attribute1], iIdx2 = aiOffsets[con.Attribute2];
                    if (con.GreaterThan) TiePair(adUtilities, iIdx1, iIdx2);
                    else TiePair(adUtilities, iIdx2, iIdx1);
                    break;
            }
        }

        /// <summary>
        /// Where the value that should be preferred is the smaller one, both take their mean.
        /// </summary>
        private static void TiePair(double[] adUtilities, int iPreferred, int iOther)
        {
            if (adUtilities[iPreferred] < adUtilities[iOther])
            {
                double dMean = (adUtilities[iPreferred] + adUtilities[iOther]) / 2;
                adUtilities[iPreferred] = dMean;
                adUtilities[iOther] = dMean;
            }
        }

        private void CheckConstraints(int[] aiNumLevels)
        {
            foreach (TieConstraint con in lstConstraints)
            {
                bool bValid = con.Attribute1 >= 0 && con.Attribute1 < aiNumLevels.Length;
                if (bValid && con.Kind == 0)
                    bValid = con.Level1 >= 0 && con.Level1 < aiNumLevels[con.Attribute1] && con.Level2 >= 0 && con.Level2 < aiNumLevels[con.Attribute1];
                if (bValid && con.Kind == 2)
                    bValid = con.Attribute2 >= 0 && con.Attribute2 < aiNumLevels.Length;
                if (!bValid) throw new Exception("A constraint refers to an attribute or level the part worths file does not have.");
            }
        }

        private static Dictionary<int, double[]> ReadPartWorths(string strHbu, out int[] aiNumLevels)
        {
            IUtilityFile hbu = new CoUtilityFileClass();
            hbu.OpenRead(strHbu);
            try
            {
                int iNumAttributes = 0, iMinGroups = 0, iMaxGroups = 0;
                int[] aiLevels = null, aiInteractions = null;
                ENUM_LEGACY_FILE_ATT_CODING[] aenumCodings = null;
                string[] astrLabels = null;
                bool bNone = false;
                hbu.ReadHeader(ref iNumAttributes, ref aiLevels, ref aenumCodings, ref aiInteractions, ref astrLabels, ref bNone, ref iMinGroups, ref iMaxGroups);
                aiNumLevels = aiLevels;

                Dictionary<int, double[]> dicPartWorths = new Dictionary<int, double[]>();
                int iResp = 0, iDuration = 0;
                bool bConverged = false;
                double dFit = 0;
                double[] adVariables = null, adUtilities = null;
                while (hbu.ReadNextRespondent(ref iResp, ref bConverged, ref dFit, ref iDuration, ref adVariables, ref adUtilities))
                    dicPartWorths[iResp] = adUtilities;
                return dicPartWorths;
            }
            finally
            {
                hbu.Close();
            }
        }

        private static List<KeyValuePair<int, double[][]>> ReadDraws(string strDra)
        {
            if (!File.Exists(strDra)) throw new FileNotFoundException(string.Format("The file '{0}' does not exist.", strDra), strDra);
            string[][] lines = File.ReadAllLines(strDra)
                .Select(l => l.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                .Where(f => f.Length > 0).ToArray();

            List<KeyValuePair<int, double[][]>> lstResult = new List<KeyValuePair<int, double[][]>>();
            int iLine = 0;
            try
            {
                while (iLine < lines.Length)
                {
                    string[] head = lines[iLine++];
                    if (head.Length != 3) throw new FormatException();
                    int iResp = int.Parse(head[0], CultureInfo.InvariantCulture);
                    int iDraws = int.Parse(head[1], CultureInfo.InvariantCulture);
                    double[][] aadDraws = new double[iDraws][];
                    for (int d = 0; d < iDraws; d++)
                        aadDraws[d] = lines[iLine++].Select(f => double.Parse(f, NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray();
                    lstResult.Add(new KeyValuePair<int, double[][]>(iResp, aadDraws));
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException || ex is OverflowException)
            {
                throw new FormatException(string.Format("The draws file '{0}' is not in the expected format near line {1}.", strDra, iLine));
            }
            return lstResult;
        }
    }
}
