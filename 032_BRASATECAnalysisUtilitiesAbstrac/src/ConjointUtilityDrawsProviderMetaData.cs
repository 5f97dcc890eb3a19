/*
 * Adds an attribute model and a flag for whether a none parameter is included to the draw-based
 * metadata.
 */
using BRASATEC.Data.Conjoint.Attributes.Abstractions;

namespace BRASATEC.Analysis.Utilities.Abstractions;

public class ConjointUtilityDrawsProviderMetaData : UtilityDrawsProviderMetaData
{
    public IAttributeModel Model { get; set; }
    public bool ContainsNoneParameter { get; set; }
}
