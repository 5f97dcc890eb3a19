/*
 * Holds one respondent's ID, a list of demographic values and the ordered choice tasks they
 * answered. The array properties hand out new arrays, so edits to those arrays do not reach the
 * lists. Tasks enter only through Create or AddTask.
 */
using System;
using System.Collections.Generic;

namespace BRASATEC.Data.CBC
{
    public class CBCRespondent
    {
        public string RespondentID { get; set; }

        public int NumDemographics { get { return lstDemographics.Count; } }
        public double[] Demographics
        {
            get { return lstDemographics.ToArray(); }
            set { lstDemographics = new List<double>(value); }
        }

        public int NumTasks { get { return lstTasks.Count; } }
        /// <summary>
        /// Read from the first task, so it throws when the respondent has zero tasks.
        /// </summary>
        public ChoiceTaskNoneOption NoneOption
        {
            get
            {
                if (lstTasks.Count >= 1)
                    return lstTasks[0].NoneOption;

                throw new Exception("The respondent has not been initialized.");
            }
        }
        public ChoiceTask[] Tasks { get { return lstTasks.ToArray(); } }

        public CBCRespondent() { }

        public static CBCRespondent Create(string strRespID, IEnumerable<ChoiceTask> tasks)
        {
            return new CBCRespondent() { RespondentID = strRespID, lstTasks = new List<ChoiceTask>(tasks) };
        }

        public void AddTask(ChoiceTask task)
        {
            lstTasks.Add(task);
        }

        List<double> lstDemographics = new List<double>();
        List<ChoiceTask> lstTasks = new List<ChoiceTask>();
    }
}
