using System.Runtime.CompilerServices;
namespace FarPoint.Win.Spread.Design
{
    /// <summary>
    /// The event that occurs when the custom Print dialog is created.
    /// <example>
    /// private void MyPrint(object sender, FarPoint.Win.Spread.PrintArgs e)
    /// {
    ///    FarPoint.Win.Spread.PrintArgs printArgs=e as FarPoint.Win.Spread.PrintArgs;
    ///    bool useDefaultPrinting = printArgs.UseDefaultPrinting;
    ///    if(true)
    ///    {
    ///       printArgs.Cancel = true;
    ///       // should add code to print manually
    ///    }
    /// }
    /// </example>
    /// </summary>
    public delegate void Print(object? sender, PrintArgs e);
}
