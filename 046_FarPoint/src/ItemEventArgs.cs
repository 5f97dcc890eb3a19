/*
 * Event data that carries one SheetModel in a public, writable field.
 */
using System;

internal class ItemEventArgs : EventArgs
{
    public SheetModel Model;

    public ItemEventArgs(SheetModel model)
    {
        Model = model;
    }
}
