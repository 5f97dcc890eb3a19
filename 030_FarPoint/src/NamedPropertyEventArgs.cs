using System;

/// <summary>
/// Carries the name and value of a property together with a flag telling whether it was handled.
/// </summary>
internal class NamedPropertyEventArgs : EventArgs
{
    private string propertyName;
    private object propertyValue;
    private bool handled;

    /// <summary>
    /// Name and value are fixed at construction; Handled starts false and is the only part a
    /// handler can change, to tell the raiser the property was dealt with.
    /// </summary>
    public NamedPropertyEventArgs(string name, object value)
    {
        this.propertyName = name;
        this.propertyValue = value;
        this.handled = false;
    }

    public string PropertyName
    {
        get
        {
            return this.propertyName;
        }
    }

    public object PropertyValue
    {
        get
        {
            return this.propertyValue;
        }
    }

    public bool Handled
    {
        get
        {
            return this.handled;
        }
        set
        {
            this.handled = value;
        }
    }
}
