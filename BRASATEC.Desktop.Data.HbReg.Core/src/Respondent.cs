namespace BRASATEC.Desktop.Data.HbReg.Core
{
    /// <summary>
    /// One respondent of the data file: its ID and one row of variable values per task.
    /// </summary>
    public class Respondent
    {
        public string RespondentID { get; set; }

        public Task[] Tasks { get; set; }

        public class Task
        {
            /// <summary>
            /// One value per variable; double.Epsilon marks a missing value.
            /// </summary>
            public double[] Variables { get; set; }
        }
    }
}
