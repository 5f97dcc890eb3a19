using CoLegacyFileLib;

namespace BRASATEC.Data.Legacy
{
    /// <summary>
    /// Holds the list of choice tasks to keep, as read from a task filter file.
    /// </summary>
    public class LegacyTaskFilterFile
    {
    	/// <summary>
    	/// Task numbers here are 1-based, as the reader returns them.
    	/// </summary>
    	public int[] IncludedTasks { get; private set; }

        public static LegacyTaskFilterFile Read(string strFile)
        {
            ISubFile subFile = new CoSubFileClass();
            subFile.OpenRead(strFile);

            LegacyTaskFilterFile file = new LegacyTaskFilterFile();

            // Read only the choice tasks which are to be included (will be 1-based).
            int[] arrIncludes = null;
            subFile.GetFilters(ref arrIncludes);
            file.IncludedTasks = arrIncludes;

            subFile.Close();
            return file;
        }
     }
}
