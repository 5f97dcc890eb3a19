namespace BRASATEC.Desktop.WinForms.Core
{
    /// <summary>
    /// Checks the text of a box: the problem with it, or null or empty when it is fine.
    /// </summary>
    public delegate string TextBoxValidationHandler(string text);
}
