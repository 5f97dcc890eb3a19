/*
 * Disposable contract that exposes a settable Collection<T> of items.
 */
using System;

internal interface ICollectionHost<T> : IDisposable
{
    #region Properties

    System.Collections.ObjectModel.Collection<T> Items {get; set;}
    
    #endregion Properties
}
