using System;
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// An object that tells when one of its properties changed.
    /// </summary>
    public interface IPropertyChangedNotification
    {
        event PropertyChangedEventHandler PropertyChanged;
    }
}
