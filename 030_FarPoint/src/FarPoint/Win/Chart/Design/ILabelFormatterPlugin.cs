using System;
using FarPoint.Win.Chart;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// Provides creates user defined format.
    /// </summary>
    public interface ILabelFormatterPlugin : System.ICloneable, IDisposable
    {
        /// <summary>
        /// Name of the LabelFormatterPlugin
        /// </summary>
        string FormatterName { get; }
        /// <summary>
        /// This property will be used to Bind data to the editor.
        /// In LabelFormatter this will be textbox where the
        /// formatcode can be edited.
        /// </summary>
        System.Windows.Forms.Control EditingControl { get; } 

        /// <summary>
        /// This method is used to create the formatcode 
        /// based on the inputs on the EditingControl.
        /// </summary>
        string GetUIFormatCode();

        /// <summary>
        /// This method is used to get the format code based on
        /// the format string of the editor..
        /// </summary>
        /// <returns>Formatcode</returns>
        string GetFormatCode();

        /// <summary>
        /// This method is used to Parse the fCode and to find out
        /// if fCode is user defined format or not
        /// </summary>
        /// <param name="fCode"></param>
        /// <returns>Returns true if the format is user defined format else false</returns>
        bool SetFormatCode(string fCode);
        /// <summary>
        /// This method is used to clone the current instance of the LabelFormtter
        /// </summary>
        /// <returns>LabelFormatterPlugin object</returns>
        new ILabelFormatterPlugin Clone();
        /// <summary>
        /// This event will be fired when editingControl text has been changed.
        /// </summary>
        event EventHandler FormatCodeChanged;

        /// <summary>
        /// The formatter this plug-in was last set up with through Init.
        /// </summary>
        ILabelFormatter Formatter { get; }
        /// <summary>
        /// Binds the plug-in to an existing formatter so its settings can be shown in
        /// EditingControl; CanEdit is the check for whether this plug-in handles a given formatter.
        /// </summary>
        void Init(ILabelFormatter formatter);
        /// <summary>
        /// Returns false when the formatter belongs to another plug-in, so the caller can try the
        /// next one.
        /// </summary>
        bool CanEdit(ILabelFormatter formatter);

    }
}
