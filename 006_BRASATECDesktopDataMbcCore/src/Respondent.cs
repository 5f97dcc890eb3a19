/*
 * Holds one respondent's ID, optional demographic values and tasks, each task being an array of
 * variable values; the setters are private, so the Create factories and AddDemographics are how
 * these get set.
 */
using System.Linq;

namespace BRASATEC.Desktop.Data.Mbc.Core
{
    public class Respondent
    {
        public string RespondentID { get; private set; }

        public double[] Demographics { get; private set; }

        public Task[] Tasks { get; private set; }

        public static Respondent Create(string strRespID, System.Collections.Generic.IEnumerable<Task> colTasks)
        {
            // The task sequence is copied into a new array, while Demographics stays null until
            // AddDemographics is called.
            return new Respondent { RespondentID = strRespID, Tasks = colTasks.ToArray() };
        }

        public static Respondent Create(string strRespID, double[] adDemographics, System.Collections.Generic.IEnumerable<Task> colTasks)
        {
            // Demographic arrays are stored as passed, not copied.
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
                return new Task() { Variables = adVariables };
            }
        }
    }
}
