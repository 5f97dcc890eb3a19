using System;

/// <summary>
/// An object that tells when the data it shows changed (the conditional formatting manager).
/// </summary>
internal interface INotifyDataChanged
{
    event EventHandler Changed;
}
