using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using CoLegacyFileLib;
using BRASATEC.Data.ConjointAttributes;

namespace BRASATEC.Data.Legacy
{
    /// <summary>
    /// Holds the per-attribute coding methods and pairwise interactions read from a
    /// whitespace-separated effects file.
    /// </summary>
    public class LegacyEffectsFile
    {
        public AttributeCodingMethod[] Codings { get; private set; }
        public AttributeInteraction[] Interactions { get; private set; }
        public bool EstimateNone { get; private set; }

        public static LegacyEffectsFile Read(string strFile)
        {
            // 1. If the file doesn't exist, throw an error, otherwise read all lines of ASCII text from the file.
            if (!File.Exists(strFile)) throw new Exception("The effects file does not exist.");
            string[] strLines = File.ReadAllLines(strFile);
            if (strLines == null || strLines.Length == 0) throw new Exception("The effects file is empty.");

            // 2. Parse the first line for attribute codings.  Determine the number of attributes based on the largest index specified.  Only estimate none if index -1 was specified.
            string[] strCodings = strLines[0].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            int iNumAttributes = 0;
            // The attribute count is the largest absolute index on the first line, so "3 -5 #2"
            // gives five attributes; "-" and "#" are stripped before converting.
            for (int i = 0; i < strCodings.Length; i++) iNumAttributes = Math.Max(iNumAttributes, Convert.ToInt32(strCodings[i].Replace("-", "").Replace("#", "")));

            LegacyEffectsFile effs = new LegacyEffectsFile();
            effs.Codings = new AttributeCodingMethod[iNumAttributes];
            effs.EstimateNone = false;
            // Attributes not listed on the first line stay Excluded, so gaps in the numbering are
            // kept as excluded slots.
            for (int i = 0; i < iNumAttributes; i++) effs.Codings[i] = AttributeCodingMethod.Excluded; // Start out assuming all attributes are excluded.

            for (int i = 0; i < strCodings.Length; i++)
            {
                string strCode = strCodings[i];
                // Indices are 1-based in the file; "-1" strips to 1 and lands at index 0 with
                // Dummy coding, so only a bare "0" reaches the EstimateNone branch as -1.
                int iIndex = Convert.ToInt32(strCode.Replace("-", "").Replace("#", "")) - 1;

                // Dummy is checked before ordered (Monotonic), so a token carrying both markers is coded
                // Dummy.
                if (strCode.Contains("-")) effs.Codings[iIndex] = AttributeCodingMethod.Dummy;
                else if (strCode.Contains("#")) effs.Codings[iIndex] = AttributeCodingMethod.Monotonic;
                else if (iIndex >= 0) effs.Codings[iIndex] = AttributeCodingMethod.Categorical;
                else if (iIndex == -1) effs.EstimateNone = true;
            }

            // 3. Parse remaining lines for interactions, ignoring blanks.  Don't include a filter.
            List<AttributeInteraction> lstInteractions = new List<AttributeInteraction>();

            for (int i = 1; i < strLines.Length; i++)
            {
                string strLine = strLines[i].Trim();
                if (string.IsNullOrEmpty(strLine)) continue;

                strCodings = strLine.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                // Each non-blank line after the first must hold exactly two attribute numbers;
                // anything else stops the whole read.
                if (strCodings.Length != 2) throw new Exception("The effects file has an invalid interaction specified.");

                // Interaction indices are converted to 0-based here and are not checked against
                // the attribute count.
                int iLeft = Convert.ToInt32(strCodings[0]) - 1;
                int iRight = Convert.ToInt32(strCodings[1]) - 1;
                lstInteractions.Add(new AttributeInteraction(iLeft, iRight));
            }

            effs.Interactions = lstInteractions.ToArray();
            return effs;
        }
    }
}
