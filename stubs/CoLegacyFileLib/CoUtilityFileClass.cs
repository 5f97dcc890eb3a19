// Stand-in for the legacy file COM library's utility file class, which reads and writes part worths
// files (.hbu): a header describing the attributes, then one record of utilities per respondent.
// The stand-in's layout, whitespace-separated, blank lines ignored:
//
//   <attributes> <none option 0 | 1> <minimum groups> <maximum groups>
//   <levels of each attribute...>
//   <coding of each attribute...>            (0 part worths; see ENUM_LEGACY_FILE_ATT_CODING)
//   <interaction pairs> <attribute indices, two per pair...>   (zero-based)
//   <labels>
//   one label per line
//   for each respondent:
//     <respondent number> <flag 0 | 1> <fit> <interview duration> <count of variables> <variables...>
//     <count of utilities> <utilities...>
//
// The respondent flag is read as "converged" and written as "has calibration data".
using System;
using System.Collections.Generic;
using System.Linq;

namespace CoLegacyFileLib
{
    public class CoUtilityFileClass : IUtilityFile
    {
        private LegacyTextReader reader;
        private LegacyTextWriter writer;

        public void OpenRead(string strFile)
        {
            reader = new LegacyTextReader(strFile);
        }

        public void ReadHeader(ref int iNumAttributes, ref int[] aiNumLevels, ref ENUM_LEGACY_FILE_ATT_CODING[] aenumCodings,
            ref int[] aiInteractions, ref string[] astrLabels, ref bool bNoneOption, ref int iMinGroups, ref int iMaxGroups)
        {
            string[] fields = Expect(4);
            iNumAttributes = reader.ToInt(fields[0]);
            bNoneOption = reader.ToInt(fields[1]) != 0;
            iMinGroups = reader.ToInt(fields[2]);
            iMaxGroups = reader.ToInt(fields[3]);

            aiNumLevels = Expect(iNumAttributes).Select(reader.ToInt).ToArray();
            aenumCodings = Expect(iNumAttributes).Select(f => (ENUM_LEGACY_FILE_ATT_CODING)reader.ToInt(f)).ToArray();

            string[] interactions = reader.NextFields();
            if (interactions == null) throw reader.Malformed("end of file");
            int iPairs = reader.ToInt(interactions[0]);
            if (interactions.Length != 1 + 2 * iPairs) throw reader.Malformed(string.Join(" ", interactions));
            aiInteractions = interactions.Skip(1).Select(reader.ToInt).ToArray();

            int iLabels = reader.ToInt(Expect(1)[0]);
            astrLabels = new string[iLabels];
            for (int i = 0; i < iLabels; i++)
            {
                astrLabels[i] = reader.NextLine();
                if (astrLabels[i] == null) throw reader.Malformed("end of file");
            }
        }

        public bool ReadNextRespondent(ref int iRespNum, ref bool bConverged, ref double dFit, ref int iInterviewDuration,
            ref double[] adVariables, ref double[] adUtilities)
        {
            string[] fields = reader.NextFields();
            if (fields == null) return false;
            if (fields.Length < 5 || fields.Length != 5 + reader.ToInt(fields[4])) throw reader.Malformed(string.Join(" ", fields));
            iRespNum = reader.ToInt(fields[0]);
            bConverged = reader.ToInt(fields[1]) != 0;
            dFit = reader.ToDouble(fields[2]);
            iInterviewDuration = reader.ToInt(fields[3]);
            adVariables = fields.Skip(5).Select(reader.ToDouble).ToArray();

            string[] utilities = reader.NextFields();
            if (utilities == null || utilities.Length != 1 + reader.ToInt(utilities[0])) throw reader.Malformed(utilities == null ? "end of file" : string.Join(" ", utilities));
            adUtilities = utilities.Skip(1).Select(reader.ToDouble).ToArray();
            return true;
        }

        public void CreateNew(string strFile, ENUM_LEGACY_FILE_ENCODING enumEncoding, ENUM_LEGACY_FILE_LINEFEED enumLinefeed)
        {
            writer = new LegacyTextWriter(strFile, enumEncoding, enumLinefeed);
        }

        public void WriteHeader(int iNumAttributes, ref int[] aiNumLevels, ref ENUM_LEGACY_FILE_ATT_CODING[] aenumCodings,
            ref int[] aiInteractions, ref string[] astrLabels, bool bNoneOption, int iMinGroups, int iMaxGroups)
        {
            writer.WriteFields(new object[] { iNumAttributes, bNoneOption, iMinGroups, iMaxGroups });
            writer.WriteFields(aiNumLevels.Cast<object>());
            writer.WriteFields(aenumCodings.Select(c => (object)(int)c));
            List<object> interactions = new List<object> { aiInteractions.Length / 2 };
            interactions.AddRange(aiInteractions.Cast<object>());
            writer.WriteFields(interactions);
            writer.WriteFields(new object[] { astrLabels.Length });
            foreach (string strLabel in astrLabels) writer.WriteLine(strLabel);
        }

        public void AddRespondent(int iRespNum, bool bFlag, double dFit, int iInterviewDuration,
            ref double[] adVariables, ref double[] adUtilities)
        {
            double[] adVars = adVariables ?? new double[0];
            List<object> fields = new List<object> { iRespNum, bFlag, dFit, iInterviewDuration, adVars.Length };
            fields.AddRange(adVars.Cast<object>());
            writer.WriteFields(fields);
            List<object> utilities = new List<object> { adUtilities.Length };
            utilities.AddRange(adUtilities.Cast<object>());
            writer.WriteFields(utilities);
        }

        public void Close()
        {
            if (writer != null) writer.Close();
            if (reader != null) reader.Close();
            writer = null;
            reader = null;
        }

        private string[] Expect(int iCount)
        {
            string[] fields = reader.NextFields();
            if (fields == null) throw reader.Malformed("end of file");
            if (fields.Length != iCount) throw reader.Malformed(string.Join(" ", fields));
            return fields;
        }
    }
}
