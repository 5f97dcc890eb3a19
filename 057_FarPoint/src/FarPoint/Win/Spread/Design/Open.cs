using System.Runtime.CompilerServices;
namespace FarPoint.Win.Spread.Design
{
    /// <summary>
    /// The event that occurs when the custom Open dialog is created.
    /// </summary>
    /// <param name="sender">The SpreadDesigner instance that raised the event.</param>
    /// <param name="e">An OpenArgs that contains the event data.</param>
    /// <example>
    /// private void MyOpen(object sender, FarPoint.Win.Spread.OpenArgs e)
    /// {
    ///    FarPoint.Win.Spread.OpenArgs openArgs=e as FarPoint.Win.Spread.OpenArgs;
    ///    string fileName = openArgs.FileName;
    ///    FarPoint.Win.Spread.OpenFileType fileType = openArgs.FileType;
    ///    if(true)
    ///    {
    ///       openArgs.Cancel = true;
    ///    }
    /// }
    /// </example>
    public delegate void Open(object? sender, OpenArgs e);
}
