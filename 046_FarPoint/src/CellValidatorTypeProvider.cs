/*
 * Supplies the set of data-validator types that the validator collection editor can create, keyed
 * by short type name.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Design;
using System;
using System.Collections.Generic;

internal class CellValidatorTypeProvider : ComponentTypeProvider<BaseDataValidator>
{
    public CellValidatorTypeProvider() : base(){}
    #region ComponentTypeProvider Members

    /// <summary>
    /// Registers 14 validator types under `Type.Name`, so a combo or list entry such as
    /// "RangeValidator" resolves to its type. `Dictionary.Add` throws if two types share a short
    /// name.
    /// </summary>
    public override Dictionary<string, Type> GetTypeRegistry()
    {
        Dictionary<string, Type> valTypeMapping = new Dictionary<string, Type>();
        Type[] validatorList = { typeof(RangeValidator), typeof(IncludeListValidator), typeof(RequiredTypeValidator),
                                 typeof(RequiredFieldValidator), typeof(ExcludeListValidator), typeof(CompareValueValidator),typeof(CompareCellValidator),
                                 typeof(PairCharValidator), typeof(SurrogateCharValidator),typeof(RegularExpressionValidator),
                                 typeof(CompareStringValidator),typeof(TextLengthValidator),typeof(EncodingValidator),typeof(CharFormatValidator)};
        foreach (Type type in validatorList)
        {
            valTypeMapping.Add(type.Name, type);
        }
        return valTypeMapping;
    }
    #endregion
}
