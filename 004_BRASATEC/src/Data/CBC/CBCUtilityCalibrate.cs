/*
 * Rescales each respondent's part-worth utilities so that the utility of calibration concepts
 * lines up with the responses stated for them. Calibrate drives the run: ReadUtilityFile loads the
 * header and respondents into the shared fields and dictionary, ReadDataFile attaches each
 * respondent's concepts, and then each respondent is calibrated and written to a new utility file.
 * GetUtilitySums and GetUtilitySum total a concept's utilities, including interaction cells.
 * CreateDefaultConcepts supplies two synthetic concepts when a respondent has none. The header
 * fields must be filled by ReadUtilityFile before any other method runs, because every index walk
 * depends on them.
 */
using System;
using System.Collections.Generic;
using CoLegacyFileLib;
using CoUtilCalibrateLib;
using BRASATEC.Application;
using BRASATEC.Data.Legacy;

namespace BRASATEC.Data.CBC
{
    public class CBCUtilityCalibrate
    {
        /// <summary>
        /// One calibration concept: a 1-based level number per attribute, in attribute order, and
        /// the raw response given to it.
        /// </summary>
        internal class CalibrationInfo
        {
            public int[] Levels { get; set; }
            public double Response { get; set; }
        }
        internal class RespondentInfo
        {
            public int RespNum { get; set; }
            public int InterviewDuration { get; set; }
            public double[] MergedVariables { get; set; }
            public CalibrationInfo[] CalibrationInfo { get; set; }
            public double[] Utilities { get; set; }
            /// <summary>
            /// Builds a new array on every call, so the normalising in Calibrate changes only that
            /// copy and never the stored responses. Returns null when the respondent has no
            /// concepts.
            /// </summary>
            public double[] Responses
            {
                get
                {
                    if (CalibrationInfo == null) return null;
                    double[] adResponses = new double[CalibrationInfo.Length];
                    for (int i = 0; i < CalibrationInfo.Length; i++)
                    {
                        adResponses[i] = CalibrationInfo[i].Response;
                    }
                    return adResponses;
                }
            }
        }
        /// <summary>
        /// Keyed by respondent number. ReadUtilityFile fills it and ReadDataFile attaches the
        /// concepts. Calibrate never clears it, so its contents carry over between calls on the
        /// same instance.
        /// </summary>
        private Dictionary<int, RespondentInfo> dicRespondents = new Dictionary<int, RespondentInfo>();
        /// <summary>
        /// Becomes true once any respondent has at least one concept. Calibrate never resets it.
        /// </summary>
        private bool bAnyCalibrationData;

        private int iNumAttributes;
        /// <summary>
        /// Level count per attribute, with constructed attributes forced to 1. It sets how many
        /// utility slots each attribute takes in every index walk, and the same array is written
        /// back to the output header.
        /// </summary>
        private int[] aiNumLevels;
        private ENUM_LEGACY_FILE_ATT_CODING[] aenumAttCodings;
        /// <summary>
        /// Flat list of attribute-index pairs: entries 2p and 2p+1 form interaction p. Its utility
        /// block follows the main effects in pair order.
        /// </summary>
        private int[] aiInteractions;
        private string[] astrLabels;
        private bool bNoneOption;
        private int iMinGroups, iMaxGroups;

        /// <summary>
        /// Returns false and replaces strResults with the exception message on any failure. On
        /// success strResults holds a log with one line for each respondent that fell back to
        /// default concepts or had no data. dScaleMin and dScaleMax give the range of the raw
        /// responses.
        /// </summary>
        public bool Calibrate(string strCalibrationFile, string strHbu, string strOutput,
            double dScaleMin, double dScaleMax, bool bGenerateDefaultConcepts, IProgressMeter IProgress, ref string strResults)
        {
            strResults = "Utility Calibration\n=====================================================";
            strResults += string.Format("\nUtility file:  {0}", strHbu);
            strResults += string.Format("\nData file:     {0}", strCalibrationFile);
            strResults += string.Format("\nOutput file:   {0}", strOutput);

            bool bSuccess = true;
            try
            {
                if (IProgress != null) IProgress.Begin();

                // read in current utilities
                if (IProgress != null) IProgress.IncrementPosition("Reading utility file...");
                ReadUtilityFile(strHbu);

                // calibration file
                if (IProgress != null)
                {
                    // The range is respondent count plus 50: the bar is set to 25 after the
                    // utility file is read and to 50 before calibration starts, and then each
                    // respondent adds one step. For example, 200 respondents fill the 250 range
                    // exactly.
                    IProgress.SetParameters(0, dicRespondents.Count + 50);
                    IProgress.SetPosition(25, "Reading data file...");
                }
                ReadDataFile(strCalibrationFile);

                // calculate calibration as we read in the respondents
                if (IProgress != null) IProgress.SetPosition(50, "Calibrating respondents...");
                // Stops only when no respondent has concepts and defaults are not allowed. With
                // defaults allowed, every respondent may go through CreateDefaultConcepts.
                if ((!bAnyCalibrationData) && (!bGenerateDefaultConcepts))
                { // no calibration information was found
                    throw new Exception("There is no calibration concept information in the data file.");
                }

                // open output file and write all but utils
                IUtilityFile ioFile = new CoUtilityFileClass();
                ioFile.CreateNew(strOutput,
                    ENUM_LEGACY_FILE_ENCODING.LEGACY_FILE_ENCODING_CATEGORICAL,
                    ENUM_LEGACY_FILE_LINEFEED.LEGACY_FILE_LINEFEED_ANY_FORMAT);
                IUtilCalibrate ioCalibrator = new UtilCalibrateClass();

                // write header to utility file
                ioFile.WriteHeader(iNumAttributes, ref aiNumLevels, ref aenumAttCodings,
                    ref aiInteractions, ref astrLabels, bNoneOption, iMinGroups, iMaxGroups);

                foreach (RespondentInfo resp in dicRespondents.Values)
                {
                    if (IProgress != null) IProgress.IncrementPosition(string.Format("Calibrating respondent {0}...", resp.RespNum));

                    // perform calibration
                    double[] adUtilitySums = GetUtilitySums(resp);

                    double[] adResponses = resp.Responses;
                    double iScalingOffset = 0.0, iScalingScale = 1.0, dIntercept = 0.0;
                    bool bHasCalibrationData = false;

                    // At least two concepts are needed for calibrated data. A respondent with
                    // exactly one concept is handled like one with none.
                    if (adUtilitySums.Length > 1)
                    { // we have calibration data
                        // normalize the responses to [0,1]
                        for (int i = 0; i < adResponses.Length; ++i)
                        {
                            // Maps the raw scale onto [0,1]. For example, with a 0–100 scale a
                            // response of 75 becomes 0.75.
                            adResponses[i] = (adResponses[i] - dScaleMin) / (dScaleMax - dScaleMin);
                        }

                        ioCalibrator.Calibrate(ref adUtilitySums, ref adResponses, ref iScalingOffset, ref iScalingScale, ref dIntercept);
                        bHasCalibrationData = true;

                        // A negative intercept is written as 0 and any other value as its square,
                        // so the stored value is never negative.
                        if (dIntercept < 0.0)
                            dIntercept = 0.0;
                        else dIntercept = dIntercept * dIntercept;
                    }
                    else if (bGenerateDefaultConcepts)
                    { // construct calibration data from extreme utility sum values
                        strResults += string.Format("\nCalibrating using default calibration concepts for respondent {0}.", resp.RespNum);
                        // Both arrays are replaced with two synthetic concepts, at responses 0.05
                        // and 0.95. bHasCalibrationData stays false and the intercept is written
                        // as the calibrator returned it.
                        CreateDefaultConcepts(resp.Utilities, ref adUtilitySums, ref adResponses);
                        ioCalibrator.Calibrate(ref adUtilitySums, ref adResponses, ref iScalingOffset, ref iScalingScale, ref dIntercept);
                    }
                    else
                    {
                        // The scale stays 1 and the offset 0, so the utilities are written
                        // unchanged.
                        strResults += string.Format("\nNo calibration data is available for respondent {0}.", resp.RespNum);
                    }

                    // apply scaling to raw utilities
                    double[] adCalibratedUtilities = new double[resp.Utilities.Length];
                    int iMainEnd = 0;
                    // The utility array is laid out as main effects, then interaction cells, then
                    // any trailing values. For example, attributes with 3 and 4 levels and one
                    // interaction between them give iMainEnd = 7 and iInterEnd = 7 + 12 = 19.
                    for (int a = 0; a < iNumAttributes; ++a) iMainEnd += aiNumLevels[a];
                    int iInterEnd = iMainEnd;
                    for (int p = 0; p < aiInteractions.Length / 2; ++p)
                        iInterEnd += aiNumLevels[aiInteractions[p * 2]] * aiNumLevels[aiInteractions[p * 2 + 1]];
                    for (int i = 0; i < resp.Utilities.Length; ++i)
                    {
                        adCalibratedUtilities[i] = resp.Utilities[i] * iScalingScale;
                        // The offset is split evenly across attributes so that a concept, which
                        // sums one level per attribute, gains the whole offset; e.g. offset 3 with
                        // 3 attributes adds 1 per utility. Interaction cells, which a concept sums
                        // in addition, get no share.
                        if (i < iMainEnd || i >= iInterEnd)
                            adCalibratedUtilities[i] += iScalingOffset / iNumAttributes;
                    }

                    // write a respondent
                    double[] adMergedVars = resp.MergedVariables;
                    // Writes the scaled utilities together with the respondent's merged variables
                    // and interview duration, copied unchanged from the input file.
                    ioFile.AddRespondent(resp.RespNum, bHasCalibrationData, dIntercept, resp.InterviewDuration,
                        ref adMergedVars, ref adCalibratedUtilities);
                }

                // close utility file
                ioFile.Close();
                strResults += string.Format("\n\nPart worths have been calibrated for {0} respondents.", dicRespondents.Count);
            }
            catch (Exception ex)
            {
                // Overwrites the accumulated log, so the caller sees only the error message.
                strResults = ex.Message;
                bSuccess = false;
            }
            finally
            {
                if (IProgress != null) IProgress.End();
            }

            return bSuccess;
        }
        /// <summary>
        /// One sum per concept, in concept order. Returns an empty array when the respondent has no
        /// concepts, and Calibrate reads that as having no calibration data.
        /// </summary>
        private double[] GetUtilitySums(RespondentInfo resp)
        {
            if (resp.CalibrationInfo == null) return new double[0];

            double[] adResult = new double[resp.CalibrationInfo.Length];
            for (int i = 0; i < adResult.Length; i++)
            {
                adResult[i] = GetUtilitySum(resp.CalibrationInfo[i].Levels, resp.Utilities);
            }

            return adResult;
        }
        /// <summary>
        /// Adds the utility of each attribute's chosen level and then the utility of each
        /// interaction cell. The running index moves past each attribute's levels, and then past
        /// each interaction block, in the same layout Calibrate uses for iMainEnd and iInterEnd.
        /// </summary>
        private double GetUtilitySum(int [] aiLevels, double[] adUtilities)
        {
            double dResult = 0.0;
            int dwUtilCurrIdx = 0;
            for (int i = 0; i < iNumAttributes; ++i)
            {
                // Level numbers are 1-based. For example, level 2 of the second attribute, with
                // the first attribute having 3 levels, reads index 3 + 2 - 1 = 4.
                dResult += adUtilities[dwUtilCurrIdx + aiLevels[i] - 1];
                dwUtilCurrIdx += aiNumLevels[i];
            }
            if (aiInteractions.Length > 0)
            { // consider interactions
                for (int i = 0; i < aiInteractions.Length / 2; ++i)
                {
                    int index1 = aiInteractions[i * 2];
                    int index2 = aiInteractions[i * 2 + 1];
                    int level1 = aiLevels[index1] - 1;
                    int level2 = aiLevels[index2] - 1;
                    // Cells are in row-major order by the first attribute's level. For example,
                    // 0-based levels 1 and 2 with 4 levels on the second attribute read cell 1*4 +
                    // 2 = 6 of the block.
                    dResult += adUtilities[dwUtilCurrIdx + level1 * aiNumLevels[index2] + level2];
                    dwUtilCurrIdx += aiNumLevels[index1] * aiNumLevels[index2];
                }
            }
            return dResult;
        }

        private void ReadUtilityFile(string strHbu)
        {
            IUtilityFile ioFile = null;
            // read current hbu file
            ioFile = new CoUtilityFileClass();
            // The file is opened before the try block, so Close in finally runs only once the open
            // has succeeded.
            ioFile.OpenRead(strHbu);
            try
            {
                // common header data
                ioFile.ReadHeader(ref iNumAttributes, ref aiNumLevels,
                    ref aenumAttCodings, ref aiInteractions, ref astrLabels, ref bNoneOption, ref iMinGroups, ref iMaxGroups);

                // fix any levels for constructed attributes
                for (int i = 0; i < iNumAttributes; ++i)
                {
                    if ((aenumAttCodings[i] == ENUM_LEGACY_FILE_ATT_CODING.LEGACY_FILE_ATT_CODING_DUALCON) ||
                        (aenumAttCodings[i] == ENUM_LEGACY_FILE_ATT_CODING.LEGACY_FILE_ATT_CODING_CONSTRUCTED))
                    {
                        // Constructed and dual-coded attributes are treated as having one utility
                        // slot in every later index walk.
                        aiNumLevels[i] = 1;
                    }
                }

                while (true)
                {
                    int iRespNum = 0;
                    bool bConverged = false;
                    double dDelta = 0.0;
                    int iIntDur = 0;
                    double[] adVariables = null;
                    double[] adUtility = null;
                    if (!ioFile.ReadNextRespondent(ref iRespNum, ref bConverged,
                            ref dDelta, ref iIntDur, ref adVariables, ref adUtility))
                        break;

                    RespondentInfo resp = new RespondentInfo();
                    resp.RespNum = iRespNum;
                    resp.InterviewDuration = iIntDur;
                    resp.MergedVariables = adVariables;
                    resp.Utilities = adUtility;
                    // A repeated respondent number replaces the earlier entry.
                    dicRespondents[iRespNum] = resp;
                }
            }
            finally
            {
                ioFile.Close();
            }
        }
        /// <summary>
        /// Only respondents already loaded from the utility file are checked. Extra respondents in
        /// the calibration file are ignored, and any missing one raises an exception.
        /// </summary>
        private void ReadDataFile(string strCalibrationFile)
        {
            LegacyCalibFile ioFile = LegacyCalibFile.OpenFile(strCalibrationFile);

            // check that all respondents in utility calibration file are there
            foreach (int iRespNum in dicRespondents.Keys)
            {
                LegacyCalibFile.RespondentInfo respInfo = ioFile[iRespNum];
                if (respInfo == null)
                    throw new Exception("The utility file contains a respondent not present in the calibration file.");

                // Only the first concept's level count is compared with the attribute count.
                if ((respInfo.CalibrationInfo.Length >= 1) &&
                    (respInfo.CalibrationInfo[0].Levels.Length != iNumAttributes))
                    throw new Exception("The utility file contains a different number of attributes than the calibration file.");

                RespondentInfo respUtil = dicRespondents[iRespNum];
                // get all the calibration conjoint data;
                if (respInfo.CalibrationInfo.Length >= 1)
                {
                    respUtil.CalibrationInfo = new CalibrationInfo[respInfo.CalibrationInfo.Length];
                    for (int i = 0; i < respInfo.CalibrationInfo.Length; ++i)
                    {
                        respUtil.CalibrationInfo[i] = new CalibrationInfo();
                        // Every concept is copied using the first concept's level count.
                        respUtil.CalibrationInfo[i].Levels = new int[respInfo.CalibrationInfo[0].Levels.Length];
                        for (int j = 0; j < respInfo.CalibrationInfo[0].Levels.Length; ++j)
                        {
                            respUtil.CalibrationInfo[i].Levels[j] = respInfo.CalibrationInfo[i].Levels[j];
                        }
                        respUtil.CalibrationInfo[i].Response = respInfo.CalibrationInfo[i].Response;
                    }
                    bAnyCalibrationData = true;
                }
            }
        }
        /// <summary>
        /// Builds a worst and a best concept from main effects only: the sum of each attribute's
        /// minimum utility maps to 0.05 and the sum of each maximum maps to 0.95. Interaction
        /// utilities are not used.
        /// </summary>
        private void CreateDefaultConcepts(double[] adUtilities, ref double[] adUtilitySums, ref double[] adResponses)
        {
            // set response ticks
            adUtilitySums = new double[2];
            adResponses = new double[2];
            adResponses[0] = 0.05;
            adResponses[1] = 0.95;

            // compute extreme ticks
            int iUtilCurrIdx = 0;
            for (int i = 0; i < iNumAttributes; ++i)
            {
                double dMinUtility = adUtilities[iUtilCurrIdx];
                double dMaxUtility = adUtilities[iUtilCurrIdx];
                for (int j = 0; j < aiNumLevels[i]; ++j)
                {
                    dMinUtility = Math.Min(dMinUtility, adUtilities[iUtilCurrIdx + j]);
                    dMaxUtility = Math.Max(dMaxUtility, adUtilities[iUtilCurrIdx + j]);
                }
                // For example, attribute utilities {-1, 0, 2} and {-0.5, 0.5} give sums -1.5 and
                // 2.5.
                adUtilitySums[0] += dMinUtility;
                adUtilitySums[1] += dMaxUtility;
                iUtilCurrIdx += aiNumLevels[i];
            }
        }
    }
}
