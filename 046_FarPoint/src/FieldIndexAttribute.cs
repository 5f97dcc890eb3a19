/*
 * Attribute that tags a field with an integer index, read through Index; it cannot be repeated and
 * is not inherited.
 */
using System;

[AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
sealed class FieldIndexAttribute : Attribute
{
    private int _index;

    public FieldIndexAttribute(int index)
    {
        _index = index;
    }


    public int Index => _index;
}
