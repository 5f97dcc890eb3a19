using System.Runtime.CompilerServices;
namespace FarPoint.Win.Spread.Design
{
    /// <summary>
    /// The event that occurs when the custom Save dialog is created.
    /// </summary>
    /// <param name="sender">The SpreadDesigner instance that raised the event.</param>
    /// <param name="e">A SaveArgs that contains the event data.</param>
    /// <example>
    /// private void MySave(object sender, FarPoint.Win.Spread.SaveArgs e)
    /// {
    ///    FarPoint.Win.Spread.SaveArgs saveArgs=e as FarPoint.Win.Spread.SaveArgs;
    ///    string fileName = saveArgs.FileName;
    ///    FarPoint.Win.Spread.SaveFileType fileType = saveArgs.FileType;
    ///    if(true)
    ///    {
    ///       saveArgs.Cancel = true;
    ///    }
    /// }
    /// </example>
    public delegate void Save(object? sender, SaveArgs e);
}
