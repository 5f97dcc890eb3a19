namespace BRASATEC.Data.CBC
{
    /// <summary>
    /// One response per task (the choice) or one per concept (chip allocation).
    /// </summary>
    public enum ChoiceTaskResponseType
    {
        PerTask,
        PerConcept
    }
}
