namespace BRASATEC.Data.CBC
{
    /// <summary>
    /// Whether a choice task offers a "none" alternative, either as a concept of its own or as a
    /// second (dual response) question after the choice.
    /// </summary>
    public enum ChoiceTaskNoneOption
    {
        NotPresent,
        Present,
        DualResponse
    }
}
