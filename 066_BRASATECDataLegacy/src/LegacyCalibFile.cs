/*
 * Reads a calibration data file into a dictionary of respondents keyed by number, which the
 * indexer then looks up. OpenFile reads the whole file and splits each line into fields. It then
 * walks the lines header by header, taking exactly as many concept lines as each header announces.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace BRASATEC.Data.Legacy
{
    /// <summary>
    /// Holds each respondent's calibration concepts read from a whitespace-separated calibration
    /// data file: per respondent a line "respondent-number concept-count", then one line per concept
    /// with the 1-based level of each attribute followed by the respondent's rating.
    /// </summary>
    public class LegacyCalibFile
    {
        public class CalibrationInfo
        {
            public int[] Levels { get; set; }
            public double Response { get; set; }
        }

        public class RespondentInfo
        {
            public int RespNum { get; set; }
            public CalibrationInfo[] CalibrationInfo { get; set; }
        }

        /// <summary>
        /// The respondent with this number, or null when the file does not hold it.
        /// </summary>
        public RespondentInfo this[int iRespNum]
        {
            get
            {
                RespondentInfo resp;
                // An unknown respondent number gives null rather than throwing, so callers must
                // check the result.
                return dicRespondents.TryGetValue(iRespNum, out resp) ? resp : null;
            }
        }

        public static LegacyCalibFile OpenFile(string strFile)
        {
            if (!File.Exists(strFile)) throw new Exception("The calibration data file does not exist.");
            // Blank and whitespace-only lines are dropped here, so every line position used below
            // counts non-blank lines only.
            string[][] lines = File.ReadAllLines(strFile)
                .Select(l => l.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                .Where(f => f.Length > 0).ToArray();

            LegacyCalibFile file = new LegacyCalibFile();
            int iLine = 0;
            try
            {
                while (iLine < lines.Length)
                {
                    string[] head = lines[iLine++];
                    if (head.Length != 2) throw new FormatException();
                    RespondentInfo resp = new RespondentInfo { RespNum = int.Parse(head[0], CultureInfo.InvariantCulture) };
                    // A negative count makes the array allocation throw OverflowException, which
                    // the catch below reports as a format error.
                    resp.CalibrationInfo = new CalibrationInfo[int.Parse(head[1], CultureInfo.InvariantCulture)];
                    for (int i = 0; i < resp.CalibrationInfo.Length; i++)
                    {
                        // If there are fewer concept lines than the header announced, this index
                        // throws and is reported as a format error.
                        string[] concept = lines[iLine++];
                        // Every field but the last is a level and the last is the rating: "3 1 2
                        // 6.5" gives levels {3,1,2} and response 6.5.
                        resp.CalibrationInfo[i] = new CalibrationInfo
                        {
                            Levels = concept.Take(concept.Length - 1).Select(f => int.Parse(f, CultureInfo.InvariantCulture)).ToArray(),
                            Response = double.Parse(concept[concept.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture)
                        };
                    }
                    // A repeated respondent number replaces the earlier entry.
                    file.dicRespondents[resp.RespNum] = resp;
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException || ex is OverflowException)
            {
                // iLine has already been advanced past the line being parsed, so for a bad field
                // it is that line's 1-based position among the non-blank lines.
                throw new Exception(string.Format("The calibration data file is not in the expected format near line {0}.", iLine));
            }
            return file;
        }

        private Dictionary<int, RespondentInfo> dicRespondents = new Dictionary<int, RespondentInfo>();
    }
}
