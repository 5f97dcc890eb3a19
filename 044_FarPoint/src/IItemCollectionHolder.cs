/*
 * Disposable holder of a settable Collection of items of type T.
 */
using System;
using System.Collections.ObjectModel;

internal interface IItemCollectionHolder<T> : IDisposable
{
    Collection<T> Items { get; set; }
}
