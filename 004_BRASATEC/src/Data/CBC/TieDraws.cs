using System;
using System.Linq;
using CoTieDrawsLib;

namespace BRASATEC.Data.CBC
{
    /// <summary>
    /// Runs a Tie Draws analysis.
    /// </summary>
    public abstract class TieDraws
    {
        /// <summary>
        /// Runs the tie draws.
        /// </summary>
        /// <param name="strHbu">The HBU file to use</param>
        /// <param name="strDra">The DRA file to use</param>
        /// <param name="bUseConstraints">Indicates if constraints should be used in computing
        /// tie draws results</param>
        /// <param name="IConstraints">Pointer to the constraint list, can be NULL</param>
        /// <param name="strResults">OutPut-String that combines the 3 output files (
        ///					appended together by the method )</param>
        /// <returns>False for failure, True for success</returns>
        public static bool DoTieDraws(string strHbu, string strDra, bool bUseConstraints, 
            ICBCConstraintInfo IConstraints, CoTieDrawsLib.IProgressWindow progress, ref string strResults)
        {
            // A new analysis object is made per call, so constraints added here never carry over
            // to another run.
            CoTieDrawsLib.ITieDraws objTieDraws = new CoTieDrawsLib.TieDraws();

            // IConstraints is used only when constraints are requested; with bUseConstraints true
            // a null IConstraints throws.
            if (bUseConstraints)
            {
                // set the constraints from the list in the constraint info
                int iNumConstraints = IConstraints.GetConstraintCount();
                for (int i = 0; i < iNumConstraints; i++)
                {
                    switch (IConstraints.GetConstraintType(i))
                    {
                        case ConstraintType.Level:
                            int iAtt = 0;
                            int iLvl1 = 0;
                            int iLvl2 = 0;

                            // The level constraint values come back through ref parameters, so the
                            // zero starting values are placeholders.
                            IConstraints.GetLevelConstraint(i, ref iAtt, ref iLvl1, ref iLvl2);

                            // Add the constraint into the calling objects constraint list
                            try
                            {
                                // Attribute and level indices are narrowed to short without a
                                // range check; values outside the short range wrap.
                                objTieDraws.AddLevelConstraint((short)iAtt, (short)iLvl1, (short)iLvl2);
                            }
                            catch (Exception e)
                            {
                                // quit
                                strResults = e.Message;
                                // On the first rejected constraint the run stops, and strResults
                                // carries the exception message instead of a report.
                                return false;
                            }
                            break;
                        case ConstraintType.LinearZero:
                            int nAtt = 0;
                            ConstraintComparator compLinearZero = ConstraintComparator.GreaterThan;

                            IConstraints.GetLinearZeroConstraint(i, ref nAtt, ref compLinearZero);

                            // Add the constraint into the calling objects constraint list
                            try
                            {
                                objTieDraws.AddLinearZeroConstraint((short)nAtt, compLinearZero);
                            }
                            catch (Exception e)
                            {
                                // quit
                                strResults = e.Message;
                                return false;
                            }
                            // Constraint types other than these three fall through the switch and
                            // are skipped.
                            break;
                        case ConstraintType.TwoLinears:
                            int iAtt1 = 0;
                            int iAtt2 = 0;
                            ConstraintComparator compTwolin = ConstraintComparator.GreaterThan;

                            IConstraints.GetTwoLinearsConstraint(i, ref iAtt1, ref compTwolin, ref iAtt2);

                            // Add the constraint into the calling objects constraint list
                            try
                            {
                                objTieDraws.AddTwoLinearsConstraint((short)iAtt1, compTwolin, (short)iAtt2);
                            }
                            catch (Exception e)
                            {
                                // quit
                                strResults = e.Message;
                                return false;
                            }
                            break;
                    }
                }
            }

            // Success and results come from the analysis library; strResults is overwritten with
            // its output.
            return objTieDraws.DoTieDraws(strHbu, strDra, progress, ref strResults);
        }
    }
}
