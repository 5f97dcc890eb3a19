/*
 * Holds one respondent's ID, optional demographics and tasks, where each Task is the array of
 * variable values from one data-file row. Create copies the task sequence into an array but keeps
 * the given variables and demographics arrays themselves. Demographics stays null unless it is
 * supplied through the second Create overload or AddDemographics.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BRASATEC.Data.MBC
{
    public class Respondent
    {
        public string RespondentID { get; private set; }
        public double[] Demographics { get; private set; }
        public Task[] Tasks { get; private set; }

        public static Respondent Create(string strRespID, IEnumerable<Task> colTasks)
        {
            return new Respondent { RespondentID = strRespID, Tasks = colTasks.ToArray() };
        }
        public static Respondent Create(string strRespID, double[] adDemographics, IEnumerable<Task> colTasks)
        {
            return new Respondent { RespondentID = strRespID, Demographics = adDemographics, Tasks = colTasks.ToArray() };
        }

        public void AddDemographics(double[] adDemographics)
        {
            Demographics = adDemographics;
        }

        public class Task
        {
            public double[] Variables { get; private set; }

            public static Task Create(double[] adVariables)
            {
                return new Task { Variables = adVariables };
            }

            public Task() { }
        }
    }
}
