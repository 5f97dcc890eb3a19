/*
 * Binds the LegacyBehaviors enum to the shared FlagsEnumUITypeEditor base.
 */
namespace FarPoint.Win.Spread.Design
{
    class LegacyBehaviorsEditor : FlagsEnumUITypeEditor
    {
        public LegacyBehaviorsEditor()
            : base(typeof(FarPoint.Win.Spread.LegacyBehaviors))
        { }
    }
}
