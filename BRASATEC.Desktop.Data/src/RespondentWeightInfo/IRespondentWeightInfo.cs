namespace BRASATEC.Desktop.Data.RespondentWeightInfo
{
    /// <summary>
    /// The respondent weighting of a project.
    /// </summary>
    public interface IRespondentWeightInfo
    {
        /// <summary>
        /// The 1-based demographic variable holding the weights; 0 for no weighting.
        /// </summary>
        int WeightingVariable { get; set; }

        /// <summary>
        /// The weight of a respondent with these demographic values.
        /// </summary>
        double GetRespondentWeight(double[] demographics);
    }
}
