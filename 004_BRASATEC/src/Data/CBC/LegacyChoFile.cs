/*
 * Wraps the legacy file library's choice file reader. OpenFile opens the file and caches its none
 * option; ReadNextRespondent is then called repeatedly to turn each respondent's flat per-task
 * arrays into CBCRespondent objects, and Close ends the read. The cached none option is applied to
 * every task the file yields. GetQuickNoneOption runs the open and close pair just to fetch it.
 */
using System.Collections.Generic;
using System.Globalization;

using CoLegacyFileLib;
using BRASATEC.Data.CBC.Design;

namespace BRASATEC.Data.CBC
{
    /// <summary>
    /// Reads a legacy choice data file (.cho, or the constant sum .chs) respondent by respondent.
    /// Each respondent's values in the file become its demographics.
    /// </summary>
    public class LegacyChoFile
    {
        public static readonly string ChoFileFilter = "Choice Data File (*.cho)|*.cho";
        public static readonly string ChsFileExtension = ".chs";

        public bool IsOpen { get; private set; }

        public static LegacyChoFile OpenFile(string strFile)
        {
            LegacyChoFile file = new LegacyChoFile();
            // If opening throws, the exception leaves OpenFile and no file object is returned.
            file.cho.OpenRead(strFile);
            file.enumNoneOption = ConvertNoneOption(file.cho.GetNoneOption());
            file.IsOpen = true;
            return file;
        }

        /// <summary>
        /// The file's none option, read without keeping the file open.
        /// </summary>
        public static ChoiceTaskNoneOption GetQuickNoneOption(string strFile)
        {
            LegacyChoFile file = OpenFile(strFile);
            try
            {
                return file.enumNoneOption;
            }
            finally
            {
                // The finally block closes the file after the return value has been taken, so the
                // quick read never leaves it open.
                file.Close();
            }
        }

        /// <summary>
        /// False, with resp null, at the end of the file.
        /// </summary>
        public bool ReadNextRespondent(out CBCRespondent resp)
        {
            resp = null;
            int iRespNum = 0, iTasks = 0, iAttributes = 0;
            double[] adValues = null;
            // iAttributes from this call is passed by ref into each GetTask call below, which may
            // overwrite it.
            if (!cho.ReadNextRespondent(ref iRespNum, ref adValues, ref iTasks, ref iAttributes)) return false;

            List<ChoiceTask> lstTasks = new List<ChoiceTask>();
            for (int i = 0; i < iTasks; i++)
            {
                int iConcepts = 0, iSubClass = 0, iGroup = 0;
                double[] adLevels = null, adResponses = null;
                ENUM_LEGACY_DUAL_NONE_RESPONSE enumDual = ENUM_LEGACY_DUAL_NONE_RESPONSE.No;
                cho.GetTask(i, ref iConcepts, ref iAttributes, ref adLevels, ref adResponses, ref enumDual, ref iSubClass, ref iGroup);

                // adLevels is flat and read concept by concept: with 3 concepts and 4 attributes,
                // concept 1 attribute 2 is element 1*4+2 = 6.
                double[,] adDesign = new double[iConcepts, iAttributes];
                for (int c = 0; c < iConcepts; c++)
                    for (int a = 0; a < iAttributes; a++)
                        adDesign[c, a] = adLevels[c * iAttributes + a];
                lstTasks.Add(ChoiceTask.Create(new ConjointTask(adDesign), enumNoneOption, adResponses));
            }

            // The respondent number becomes its ID as culture-invariant text.
            resp = CBCRespondent.Create(iRespNum.ToString(CultureInfo.InvariantCulture), lstTasks);
            // The respondent's flat values array is stored as its demographics as is.
            resp.Demographics = adValues;
            return true;
        }

        public void Close()
        {
            cho.Close();
            IsOpen = false;
        }

        /// <summary>
        /// Any legacy value other than Present and DualResponse maps to NotPresent.
        /// </summary>
        private static ChoiceTaskNoneOption ConvertNoneOption(ENUM_LEGACY_NONE_OPTION enumOption)
        {
            switch (enumOption)
            {
                case ENUM_LEGACY_NONE_OPTION.Present: return ChoiceTaskNoneOption.Present;
                case ENUM_LEGACY_NONE_OPTION.DualResponse: return ChoiceTaskNoneOption.DualResponse;
                default: return ChoiceTaskNoneOption.NotPresent;
            }
        }

        private readonly CoChoiceFileClass cho = new CoChoiceFileClass();
        private ChoiceTaskNoneOption enumNoneOption;
    }
}
