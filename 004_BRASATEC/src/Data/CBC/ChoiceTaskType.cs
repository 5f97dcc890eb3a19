namespace BRASATEC.Data.CBC
{
    /// <summary>
    /// Random tasks come from the experimental design; fixed ones (holdouts) are the same for
    /// every respondent. The names are shown as they are in the task list.
    /// </summary>
    public enum ChoiceTaskType
    {
        Random,
        Fixed
    }
}
