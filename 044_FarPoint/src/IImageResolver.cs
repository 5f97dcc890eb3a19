/*
 * Generic contract that maps names to column types, loads an image per type and looks up items by
 * name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal interface IImageResolver<T>
{
    Dictionary<string, Type> GetColumnTypes();

    Image LoadImage(Type type);

    T Lookup(string name);
}
