using System;

using BRASATEC.Application;
using BRASATEC.Data;
using BRASATEC.Data.CBC;
using BRASATEC.Data.CBC.Design;
using BRASATEC.Data.IO;
using BRASATEC.Data.Legacy;

namespace BRASATEC.Data.CBC
{
    #region Choice Task
    /// <summary>
    /// Define <see cref="ChoiceTask"/> data. (Question, Task, Card, Observation...)
    /// </summary>
    public class ChoiceTask
    {
        /// <summary>
        /// Create a new <see cref="ChoiceTask"/> instance.
        /// </summary>
        public ChoiceTask()
        {
            this.TaskLabel = string.Empty;
            this.TaskType = ChoiceTaskType.Random;
            this.NoneOption = ChoiceTaskNoneOption.NotPresent;
            // Concepts and Responses start null; the size properties below return 0 in that case,
            // but the indexer needs Concepts set first.
            this.Concepts = null;
            this.Responses = null;
            // A weight of 1 leaves the task unscaled when nothing else sets it.
            this.TaskWeight = 1;
            this.ResponseTime = 0;
            // Missing marks that no dual-response answer was recorded, as distinct from chose both
            // or chose none.
            this.DualResponseChoice = DualNoneResponse.Missing;
            this.DualResponseTime = 0;
        }
        /// <summary>
        /// Define a question/task/card/observation for a choice (CBC, ACBC) study.
        /// </summary>
        /// <param name="enumNone">See <see cref="ChoiceTaskNoneOption"/> for details.</param>
        /// <param name="design">The design for a question (task) in CBC (or ACBC).</param>
        /// <param name="adResponses">There is a response for each concept.</param>
        public static ChoiceTask Create(ConjointTask design, ChoiceTaskNoneOption enumNone, double[] adResponses)
        {
            // Exactly one response per concept is required; for example a 3-concept design needs a
            // 3-element array, so chip allocations line up with concepts by index.
            if (design.NumConcepts != adResponses.Length)
                throw new Exception("The number of responses does not equal the number of concepts.");

            ChoiceTask oTask = new ChoiceTask();
            // The level values are copied into a new array, so later changes to the design do not
            // alter this task.
            oTask.Concepts = new double[design.NumConcepts, design.NumAttributes];
            for (int iCon = 0; iCon < design.NumConcepts; iCon++)
                for (int iAtt = 0; iAtt < design.NumAttributes; iAtt++)
                    oTask[iCon, iAtt] = design[iCon, iAtt];
            // The array is kept by reference, not copied, so a caller changing it afterwards
            // changes this task's responses.
            oTask.Responses = adResponses;
            oTask.NoneOption = enumNone;

            return oTask;
        }

        /// <summary>
        /// Convert the <see cref="ChoiceTask"/> to a <see cref="CBCData.ChoiceTaskListItem"/> for displaying.
        /// </summary>
        public static explicit operator CBCData.ChoiceTaskListItem(ChoiceTask oTask)
        {
            // The third argument is true only for Random tasks.
            return new CBCData.ChoiceTaskListItem(oTask.TaskLabel,
                oTask.TaskType, (oTask.TaskType == ChoiceTaskType.Random));
        }

        /// <summary>
        /// Get/set the label for this task.
        /// </summary>
        public string TaskLabel { get; set; }
        /// <summary>
        /// Get/set the type of this <see cref="ChoiceTask"/>.
        /// </summary>
        public ChoiceTaskType TaskType { get; set; }
        /// <summary>
        /// Get/set the display type for the None option for this <see cref="ChoiceTask"/>.
        /// </summary>
        public ChoiceTaskNoneOption NoneOption { get; set; }
        /// <summary>
        /// Indexer into the design.
        /// </summary>
        /// <param name="concept">Index of the concept.</param>
        /// <param name="att">Index of the attribute.</param>
        /// <returns>The level value in this card at the given indexes.</returns>
        public double this[int concept, int att]
        {
            // Throws if Concepts is null or an index lies outside its bounds.
            get { return this.Concepts[concept, att]; }
            set { this.Concepts[concept, att] = value; }
        }
        /// <summary>
        /// Get/set the concepts for this task.
        /// </summary>
        public double[,] Concepts { get; set; }
        /// <summary>
        /// Get/set the responses for each concept.
        /// </summary>
        public double[] Responses { get; set; }
        /// <summary>
        /// Get/set the task weight for this task.
        /// </summary>
        public double TaskWeight { get; set; }
        /// <summary>
        /// Get/set response time, measured in milliseconds.
        /// </summary>
        public int ResponseTime { get; set; }
        /// <summary>
        /// Dual response choice for the respondent - defaults to "Missing"; Chose both, Chose Neither (none).
        /// </summary>
        public DualNoneResponse DualResponseChoice { get; set; }
        /// <summary>
        /// Get/set response time, measured in milliseconds, for the second dual response choice (chose both, none, etc.).
        /// </summary>
        public int DualResponseTime { get; set; }
        #region Size properties
        /// <summary>
        /// Get the number of concepts in this task.
        /// </summary>
        public int NumConcepts
        {
            get
            {
                // Null concepts count as zero so callers can size loops before the design is set.
                if (Concepts == null)
                {
                    return 0;
                }
                return Concepts.GetLength(0);
            }
        }

        /// <summary>
        /// Get the number of attributes in this task.
        /// </summary>
        public int NumAttributes
        {
            get
            {
                if (Concepts == null)
                {
                    return 0;
                }
                // The second dimension holds attributes, matching the [concept, attribute] order
                // filled in Create.
                return Concepts.GetLength(1);
            }
        }

        /// <summary>
        /// Get the number of responses for this task.
        /// </summary>
        public int NumResponses
        {
            get
            {
                // Null responses count as zero; after Create this equals NumConcepts.
                if (Responses == null)
                {
                    return 0;
                }
                return Responses.Length;
            }
        }
        #endregion
    }
    #endregion
}
