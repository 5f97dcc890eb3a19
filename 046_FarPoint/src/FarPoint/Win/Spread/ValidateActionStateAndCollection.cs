/*
 * Pairs a validation action with the context it ran in, exposes that pair to rendering and styling
 * hosts, and defines the collection that holds a validator's actions. The Kind set by each
 * action's CreateActionState decides what a ValidateActionState reports: Format0 is an icon,
 * Format22 a style and Format1 an alternate. The collection keeps its owning validator and refuses
 * null actions.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using FarPoint.Win.Spread;

/// <summary>
/// Links a validate action to the context it runs in.
/// </summary>
internal class ValidateActionState : IEquatable<ValidateActionState>, IValidateActionHost, IInvalidCellStyleHost
{
    internal Format2 Kind;
    internal ValidateActionBase Action;
    internal ValidateActionContext ValidationContext;

    public bool IsIcon
    {
        get { return Kind == Format2.Format0; }
    }

    public bool IsStyle
    {
        get { return Kind == Format2.Format22; }
    }

    public bool IsAlternate
    {
        get { return Kind == Format2.Format1; }
    }

    /// <summary>
    /// Null when the action does not implement IValidateActionRenderer.
    /// </summary>
    IValidateActionRenderer IValidateActionHost.Renderer
    {
        get { return Action as IValidateActionRenderer; }
    }

    ValidateActionContext IValidateActionHost.ActionContext
    {
        get { return ValidationContext; }
    }

    /// <summary>
    /// Returns a provider only when the state is tagged as a style and the action implements the
    /// provider interface; otherwise it returns null.
    /// </summary>
    IInvalidCellStyleProvider IInvalidCellStyleHost.StyleProvider
    {
        get
        {
            if (Kind == Format2.Format22 && Action is IInvalidCellStyleProvider)
            {
                return (IInvalidCellStyleProvider)Action;
            }
            return null;
        }
    }

    /// <summary>
    /// Two states are equal when they wrap the same action object, whatever their contexts or
    /// kinds.
    /// </summary>
    bool IEquatable<ValidateActionState>.Equals(ValidateActionState other)
    {
        return ReferenceEquals(Action, other.Action);
    }
}

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents a collection of validate actions <see cref="ValidateActionBase"/>.
    /// </summary>
    [System.ComponentModel.ListBindable(false)]
    [Editor(typeof(StyleNamesEditor), typeof(UITypeEditor))]
    public class ValidateActionCollection : NamedObjectCollection<ValidateActionBase>
    {
        BaseDataValidator _validator;

        internal ValidateActionCollection(BaseDataValidator validator)
        {
            _validator = validator;
        }

        internal BaseDataValidator Owner2
        {
            get { return _validator ; }
        }

        /// <summary>
        /// Inserts an object to the collection.
        /// </summary>
        /// <param name="index">Index position.</param>
        /// <param name="item">Object to be added to the collection.</param>
        protected override void InsertItem(int index, ValidateActionBase item)
        {
            // Null is refused before the base collection stores anything.
            if (item == null) 
            {
                throw new ArgumentNullException("item");
            }
            base.InsertItem(index, item);
        }
    }
}
