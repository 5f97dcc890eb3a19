/*
 * Event data that carries one string key, passed to the constructor and read back through Name.
 */
using System;

internal class CustomNameChangedEventArgs2 : EventArgs
{
    private string _docKey;

    public CustomNameChangedEventArgs2(string docKey)
    {
        this._docKey = docKey;
    }

    public string Name
    {
        get
        {
            return this._docKey;
        }
    }
}
