namespace BRASATEC.Data.Conjoint.Attributes.Abstractions
{
    /// <summary>
    /// The attributes and levels of a conjoint study that a set of utilities belongs to.
    /// </summary>
    public interface IAttributeModel
    {
    }
}
