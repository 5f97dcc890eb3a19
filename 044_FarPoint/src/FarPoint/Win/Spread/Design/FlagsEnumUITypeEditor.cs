/*
 * Declares small design-time editors, each of which passes one enum type to the shared
 * FlagsEnumUITypeEditor base constructor. None of the subclasses keeps state or adds methods.
 * Giving each enum its own parameterless constructor lets that editor be created from its type
 * alone.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;

namespace FarPoint.Win.Spread.Design
{
    /// <summary>
    /// To add an editor for another enum, derive from the same base and pass the enum's type.
    /// </summary>
    class AutoFitColumnOptionsEditor : FlagsEnumUITypeEditor
    {
        public AutoFitColumnOptionsEditor()
            : base(typeof(FarPoint.Win.Spread.PreferredSizeColumnOptions))
        {}
    }

    class AutoFitRowOptionsEditor : FlagsEnumUITypeEditor
    {
        public AutoFitRowOptionsEditor()
            : base(typeof(FarPoint.Win.Spread.PreferredSizeRowOptions))
        {}
    }

    class ClipboardOptionsEditor : FlagsEnumUITypeEditor
    {
        public ClipboardOptionsEditor()
            : base(typeof(FarPoint.Win.Spread.ClipboardOptions))
        {}
    }

    class SelectBlockOptionsEditor : FlagsEnumUITypeEditor
    {
        public SelectBlockOptionsEditor()
            : base(typeof(FarPoint.Win.Spread.SelectionBlockOptions))
        { }
    }

    class EnhancedShapeBehaviorsEditor : FlagsEnumUITypeEditor
    {
        public EnhancedShapeBehaviorsEditor()
            : base(typeof(FarPoint.Win.Spread.EnhancedShapeBehaviors))
        { }
    }

    class FlagArrowKeysEditor : FlagsEnumUITypeEditor
    {
        public FlagArrowKeysEditor()
            : base(typeof(FarPoint.Win.Spread.FlagArrowKeys))
        { }
    }

    /// <summary>
    /// Unlike its siblings, this editor binds a .NET framework enum,
    /// System.Text.RegularExpressions.RegexOptions, rather than an enum from the Spread namespace.
    /// </summary>
    class RegexOptionsEditor : FlagsEnumUITypeEditor
    {
        public RegexOptionsEditor()
            : base(typeof(System.Text.RegularExpressions.RegexOptions))
        { }
    }

    class ValidateReasonsEditor : FlagsEnumUITypeEditor
    {
        public ValidateReasonsEditor()
            : base(typeof(FarPoint.Win.Spread.ValidateReasons))
        { }
    }
}
