namespace BRASATEC.Data.CBC.Design
{
    /// <summary>
    /// The design of one choice task: the level value of each attribute in each concept.
    /// </summary>
    public class ConjointTask
    {
        private readonly double[,] adLevels;

        /// <summary>
        /// The array is indexed [concept, attribute] and kept as given.
        /// </summary>
        public ConjointTask(double[,] adLevels)
        {
            this.adLevels = adLevels;
        }

        public int NumConcepts { get { return adLevels.GetLength(0); } }
        public int NumAttributes { get { return adLevels.GetLength(1); } }

        public double this[int iConcept, int iAttribute]
        {
            get { return adLevels[iConcept, iAttribute]; }
        }
    }
}
