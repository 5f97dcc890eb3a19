/*
 * Supplies the nine validation action types the action editor can create, keyed by short type
 * name.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Spread;

internal class ValidateActionTypeProvider : ComponentTypeProvider<ValidateActionBase>
{
    public ValidateActionTypeProvider() : base() { }
    /// <summary>
    /// Registers each type under `Type.Name`; `Dictionary.Add` throws if two types share a name.
    /// </summary>
    public override Dictionary<string, Type> GetTypeRegistry()
    {
        Dictionary<string, Type> valTypeMapping = new Dictionary<string, Type>();
        Type[] validatorActionList = { typeof(CellStyleNotify), typeof(LineNotify), typeof(IconNotify), typeof(SoundNotify),
                        typeof(TipNotify), typeof(FocusProcess), typeof(ValueProcess), typeof(MessageBoxNotify),typeof(ThreeStateIconNotify)};
        foreach (Type type in validatorActionList)
        {
            valTypeMapping.Add(type.Name, type);
        }

        return valTypeMapping;
    }
}
