/*
 * Cloneable, disposable label editor. It exposes text and its control, a formatter that can be set
 * or tried, text matching, and a LabelChanged event.
 */
using FarPoint.Win;
using System;
using System.Windows.Forms;

internal interface ILabelEditor : ICloneable, IDisposable
{
    string LabelText { get; }

    Control LabelControl { get; }

    string GetLabelText();

    string GetDisplayText();

    bool IsMatchingText(string text);

    /// <summary>
    /// This Clone returns ILabelEditor. ICloneable.Clone returns object, so an implementer must
    /// supply both, and at least one must be explicit.
    /// </summary>
    ILabelEditor Clone();

    event EventHandler LabelChanged;

    ILabelFormatter Formatter { get; }

    void SetFormatter(ILabelFormatter formatter);

    bool TryApplyFormatter(ILabelFormatter formatter);
}
