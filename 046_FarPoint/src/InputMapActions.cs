using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using FarPoint.Win.Spread;

/// <summary>
/// The action names the input map editor lists: every action of <see cref="SpreadActions"/>, the
/// actions the built-in maps bind for a mode (or for a focused shape), their descriptions, and the
/// user actions added to an action map.
/// </summary>
internal static class InputMapActions
{
    /// <summary>The names of all public actions of <see cref="SpreadActions"/>, in declaration order.</summary>
    public static string[] GetAllActions()
    {
        FieldInfo[] fields = typeof(SpreadActions).GetFields(BindingFlags.Public | BindingFlags.Static);
        string[] names = new string[fields.Length];
        for (int i = 0; i < fields.Length; i++)
            names[i] = fields[i].Name;
        return names;
    }

    /// <summary>The actions the built-in input map binds while a shape has focus.</summary>
    public static List<string> GetFpActions()
    {
        return GetBoundActions(SpreadView.GetShapeBaseInputMap());
    }

    /// <summary>The actions the built-in input maps bind for the input map mode and operation mode.</summary>
    public static List<string> GetEffectiveActions(InputMapMode inputMapMode, OperationMode operationMode)
    {
        return GetBoundActions(SpreadView.GetInputMapForMode(inputMapMode, operationMode));
    }

    /// <summary>The description of the action from its <see cref="DescriptionAttribute"/>; empty when it has none.</summary>
    public static string GetDescriptionString(string actionName)
    {
        FieldInfo field = typeof(SpreadActions).GetField(actionName, BindingFlags.Public | BindingFlags.Static);
        if (field == null)
            return string.Empty;
        DescriptionAttribute description = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
        return description != null ? description.Description : string.Empty;
    }

    /// <summary>The keys of the action map that name no action of <see cref="SpreadActions"/> (the user's own actions).</summary>
    public static List<string> GetMappedUserSpreadActions(ActionMap actionMap)
    {
        List<string> names = new List<string>();
        if (actionMap == null)
            return names;
        foreach (object key in actionMap.AllKeys())
        {
            string name = key as string;
            if (name != null && !names.Contains(name)
                && typeof(SpreadActions).GetField(name, BindingFlags.Public | BindingFlags.Static) == null)
                names.Add(name);
        }
        return names;
    }

    /// <summary>The distinct action names the map and its parents bind, in the order the map lists its keys.</summary>
    private static List<string> GetBoundActions(InputMap map)
    {
        List<string> names = new List<string>();
        if (map == null)
            return names;
        foreach (Keystroke key in map.AllKeys())
        {
            object action = map.Get(key);
            string name = action != null ? action.ToString() : null;
            if (!string.IsNullOrEmpty(name) && !names.Contains(name))
                names.Add(name);
        }
        return names;
    }
}
