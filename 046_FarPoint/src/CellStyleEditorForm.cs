/*
 * Two designer helpers: a resizable form whose Items collection of AppearanceStyleInfo is read and
 * replaced straight through a CellStyleListEditor made in its constructor, and a catalog mapping
 * validator type names to the fourteen BaseDataValidator types it offers. The form keeps no copy
 * of the items, so callers always see the editor's own collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using FarPoint.Win.Spread;


/// <summary>
/// A special form used for managing collections which take combined style as data type.
/// </summary>
/// 
internal class CellStyleEditorForm : CollectionEditorFormBase2, ICollectionEditor<AppearanceStyleInfo>
{
    public CellStyleEditorForm(System.ComponentModel.Design.ServiceContainer serviceContainer)
        : base(serviceContainer)
    {
        this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
        this.p_a = new CellStyleListEditor(serviceContainer);
        // The size at this point becomes the minimum, so the sizable form can be enlarged but
        // never shrunk below its starting layout.
        this.MinimumSize = this.Size;
        // Anchoring on all four sides makes the editor stretch with the form when it is resized.
        this.p_a.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
    }

    public override void UpdateTitle()
    {
        this.Text = SpreadResources.ResourceStrings2.GetString("CombinedCellStyleEditorForm:Text");
        base.UpdateTitle();
    }

    protected override string GetHelpKeyword()
    {

        return "GrapeCity.Win.MultiRow.UserGuide_DesignerWindows_Dialogs_CellStyleCollectionEditor_v70";
    }


    #region ICollectionEditor Members

    public Collection<AppearanceStyleInfo> Items
    {
        get
        {
            // Both accessors go through the editor's ICollectionEditor view, so reading or
            // assigning Items works directly on the editor's collection.
            var styleCollectionEditor = this.p_a as ICollectionEditor<AppearanceStyleInfo>;
            return styleCollectionEditor.Items;
        }
        set
        {
            var styleCollectionEditor = this.p_a as ICollectionEditor<AppearanceStyleInfo>;
            styleCollectionEditor.Items = value;
        }
    }

    #endregion
}

/// <summary>
/// A special form used for managing collections of base data validators.
/// </summary>
/// 
internal class ValidatorTypeProvider : ItemCatalogBase<FarPoint.Win.Spread.BaseDataValidator>
{
    public ValidatorTypeProvider() : base()
    {
    }

    #region ItemCatalogBase members
    /// <summary>
    /// A new map is built on each call, keyed by the short type name, e.g. "RangeValidator" maps to
    /// typeof(RangeValidator); Dictionary.Add throws if two listed types share a Name, so every
    /// entry must keep a distinct one.
    /// </summary>
    public override Dictionary<string, Type> BuildTypeMap()
    {
        Dictionary<string, Type> _availTypes = new Dictionary<string, Type>();
        Type[] _validators = new Type[]{typeof(RangeValidator),
	        typeof(IncludeListValidator),
	        typeof(RequiredTypeValidator),
	        typeof(RequiredFieldValidator),
	        typeof(ExcludeListValidator),
	        typeof(CompareValueValidator),
	        typeof(CompareCellValidator),
	        typeof(PairCharValidator),
            typeof(SurrogateCharValidator),
	        typeof(RegularExpressionValidator),
            typeof(CompareStringValidator),
	        typeof(TextLengthValidator),
            typeof(EncodingValidator),
            typeof(CharFormatValidator)
        };
        foreach (Type t in _validators)
        {
            _availTypes.Add(t.Name, t);
        }
        return _availTypes;
    }
    #endregion
}
