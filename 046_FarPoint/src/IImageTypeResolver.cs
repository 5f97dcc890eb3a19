using System;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// What a collection editor of the designer asks the provider of the item kinds it can add:
/// the kinds by name, the toolbox image of a kind, and a new item of the kind with a given name.
/// </summary>
internal interface IImageTypeResolver<T>
{
    Dictionary<string, Type> GetTypeNameMap();

    Image GetTypeImage(Type type);

    T ResolveValue(string itemId);
}
