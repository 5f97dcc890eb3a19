// Stand-in for the legacy file COM library's utility (part worths) file interface; see
// CoUtilityFileClass for the file layout.
namespace CoLegacyFileLib
{
    public interface IUtilityFile
    {
        void OpenRead(string strFile);
        void ReadHeader(ref int iNumAttributes, ref int[] aiNumLevels, ref ENUM_LEGACY_FILE_ATT_CODING[] aenumCodings,
            ref int[] aiInteractions, ref string[] astrLabels, ref bool bNoneOption, ref int iMinGroups, ref int iMaxGroups);
        bool ReadNextRespondent(ref int iRespNum, ref bool bConverged, ref double dFit, ref int iInterviewDuration,
            ref double[] adVariables, ref double[] adUtilities);
        void CreateNew(string strFile, ENUM_LEGACY_FILE_ENCODING enumEncoding, ENUM_LEGACY_FILE_LINEFEED enumLinefeed);
        void WriteHeader(int iNumAttributes, ref int[] aiNumLevels, ref ENUM_LEGACY_FILE_ATT_CODING[] aenumCodings,
            ref int[] aiInteractions, ref string[] astrLabels, bool bNoneOption, int iMinGroups, int iMaxGroups);
        void AddRespondent(int iRespNum, bool bFlag, double dFit, int iInterviewDuration,
            ref double[] adVariables, ref double[] adUtilities);
        void Close();
    }
}
