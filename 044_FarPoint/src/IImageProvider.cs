/*
 * Contract providing a string-to-type map, images per type and key lookups.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal interface IImageProvider<U>
{
    #region Methods

    Dictionary<string, Type> GetTypeMap();
    Image GetImage(Type type);
    U Lookup(string key);
    #endregion Methods
}
