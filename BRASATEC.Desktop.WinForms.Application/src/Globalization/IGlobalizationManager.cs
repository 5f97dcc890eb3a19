namespace BRASATEC.Desktop.WinForms.Application.Globalization
{
    /// <summary>
    /// Gives the texts of a user interface in the user's language, by the tag of a control and
    /// the name of the text.
    /// </summary>
    public interface IGlobalizationManager
    {
        string GetTagText(string tag, string name);
    }
}
