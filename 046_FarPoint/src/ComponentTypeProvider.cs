/*
 * Base for type providers: subclasses fill `GetTypeRegistry` with name-to-type pairs. This class
 * builds a copy of that map, resolves a name to a new instance, and finds toolbox images for
 * types.
 */
using System.Collections.Generic;
using System;
using FarPoint.Win.Spread;
using System.Drawing;
using FarPoint.Win.Spread.Design;

internal abstract class ComponentTypeProvider<T> : IImageTypeResolver<T>
{
    public ComponentTypeProvider() { }
    /// <summary>
    /// Copies the registry into a fresh dictionary, so callers can change the result without
    /// touching it. A null registry yields an empty map.
    /// </summary>
    public virtual Dictionary<string, Type> GetTypeNameMap()
    {
        Dictionary<string, Type> obj = GetTypeRegistry();
        Dictionary<string, Type> retObj = new Dictionary<string, Type>();
        if (obj != null)
        {
            foreach (string key in obj.Keys)
            {
                retObj.Add(key, obj[key]);
            }
        }

        return retObj;
    }
    public virtual Dictionary<string, Type> GetTypeRegistry()
    {
        return null;
    }
    #region IImageTypeResolver Members

    public System.Drawing.Image GetTypeImage(Type type)
    {
        return GetImageHelper.GetInToolboxBitmapAttribute(type); 
    }

    /// <summary>
    /// Scans the map for an exact key match and creates an instance through the license provider
    /// helper. An unknown id returns `default(T)`.
    /// </summary>
    public T ResolveValue(string itemId)
    {
        foreach (KeyValuePair<string, Type> item in GetTypeNameMap())
        {
            if (item.Key == itemId)
            {
                return (T)GrapeCity.Licenses.PowerToolsLicenseProvider.CreateInstanceWithDesigntime(item.Value); 
            }
        }
        return default(T);
    }
    #endregion
}
