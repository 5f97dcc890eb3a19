/*
 * Extends the base utility metadata with an attribute model and a flag for whether a none
 * parameter is present.
 */
using BRASATEC.Data.Conjoint.Attributes.Abstractions;

namespace BRASATEC.Analysis.Utilities.Abstractions;

public class ConjointUtilityProviderMetaData : UtilityProviderMetaData
{
    public IAttributeModel Model { get; set; }
    public bool ContainsNoneParameter { get; set; }
}
