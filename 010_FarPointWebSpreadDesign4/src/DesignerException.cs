namespace FarPoint.Web.Spread.Design4
{
    using System;

    /// <summary>
    /// A failure of a designer while it prepares its commands.
    /// </summary>
    internal class DesignerException : Exception
    {
        public DesignerException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
