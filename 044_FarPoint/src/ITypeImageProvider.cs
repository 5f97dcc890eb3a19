/*
 * Maps names to types and supplies an image for each type and an item for each name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal interface ITypeImageProvider<T>
{
    Dictionary<string, Type> GetTypeMap();
    Image GetImage(Type type);
    T GetItem(string name);
}
