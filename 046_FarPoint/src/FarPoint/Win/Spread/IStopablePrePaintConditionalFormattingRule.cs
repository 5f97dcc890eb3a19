/*
 * Adds a read-write StopIfTrue flag to a pre-paint conditional formatting rule that also notifies
 * property changes and can be cloned.
 */
using System;
using FarPoint.Win.Spread.Model;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel.Design;
using FarPoint.Win;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    public interface IStopablePrePaintConditionalFormattingRule : IPrePaintConditionalFormattingRule, IConditionalFormattingRule, INotifyPropertyChanged, ICloneable
    {
        bool StopIfTrue { get; set; }
    }
}
