/*
 * Gives Cell objects a custom type descriptor so that a property grid shows a filtered property
 * list, and so that Text gets a multiline string editor when the cell type allows it.
 * GetTypeDescriptor hands out a new CellCustomTypeDescriptor on each call. That descriptor builds
 * its property collection on first request and caches it. It starts from the standard Cell
 * properties, wraps Text in CellTextPropertyDescriptor and drops the excluded names. While it
 * builds, the shared provider is detached from Cell and then attached again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

internal class CellDescriptionProvider : TypeDescriptionProvider
{
    #region Fields (1) 

    /// <summary>
    /// Backing field for Instance, assigned on the first read of that property.
    /// </summary>
    static CellDescriptionProvider instance;

    #endregion Fields 

    #region Methods (1) 

    // Public Methods (1) 

    public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
    {
        // A fresh descriptor is created per request, so each one builds and caches its own
        // property collection.
        return new CellCustomTypeDescriptor(objectType, instance);
    }

    #endregion Methods 

    #region Properties (1) 

    public static CellDescriptionProvider Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new CellDescriptionProvider();
            }
            return instance;
        }
    }

    #endregion Properties 

    #region Internal Classes (2) 

    /// <summary>
    /// Every member forwards to the wrapped Text descriptor except GetEditor, so values, reset and
    /// serialization behave exactly as for the plain Text property.
    /// </summary>
    private class CellTextPropertyDescriptor : PropertyDescriptor
    {
        #region Fields (3) 

        private System.ComponentModel.Design.MultilineStringEditor editor;
        private PropertyDescriptor innerDescriptor;
        private Cell cell;

        #endregion Fields 

        #region Constructors (1) 

        public CellTextPropertyDescriptor(PropertyDescriptor descriptor, Cell cell) : base(descriptor)
        {
            innerDescriptor = descriptor;
            this.cell = cell;
        }

        #endregion Constructors 

        #region Methods (9) 

        // Public Methods (6) 

        public override bool CanResetValue(object component)
        {
            return innerDescriptor.CanResetValue(component);
        }

        /// <summary>
        /// The editorBaseType argument is not checked, so the same editor object is returned
        /// whatever base type is asked for; the editor is created once per descriptor and reused.
        /// </summary>
        public override object GetEditor(Type editorBaseType)
        {
            // The multiline editor is used only when there is no cell type, a general cell type or a multiline text cell type.
            if (this.cell.CellType == null || (this.cell.CellType is GeneralCellType)
                || (this.cell.CellType is TextCellType && ((TextCellType)this.cell.CellType).Multiline))
            {
                if (editor == null)
                {
                    editor = new System.ComponentModel.Design.MultilineStringEditor();
                }
                return editor;
            }
            return null;
        }

        public override object GetValue(object component)
        {
            return innerDescriptor.GetValue(component);
        }

        public override void ResetValue(object component)
        {
            innerDescriptor.ResetValue(component);
        }

        public override void SetValue(object component, object value)
        {
            innerDescriptor.SetValue(component, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return innerDescriptor.ShouldSerializeValue(component);
        }
        // Public Properties (3) 

        public override Type ComponentType
        {
            get { return innerDescriptor.ComponentType; }
        }

        public override bool IsReadOnly
        {
            get { return innerDescriptor.IsReadOnly; }
        }

        public override Type PropertyType
        {
            get { return innerDescriptor.PropertyType; }
        }

        #endregion Methods 
    }

    // Filters the cell properties and overrides the editor of the Text property.
    private class CellCustomTypeDescriptor : CustomTypeDescriptor
    {
        #region Fields (3) 

        private object component;
        private PropertyDescriptorCollection properties;
        private Type componentType;

        #endregion Fields 

        #region Constructors (1) 

        public CellCustomTypeDescriptor(Type objectType, object instance)
        {
            componentType = objectType;
            component = instance;
        }

        #endregion Constructors 

        #region Methods (3) 

        // Public Methods (2) 

        public override PropertyDescriptorCollection GetProperties()
        {
            // BuildProperties calls TypeDescriptor.GetProperties for the component type. If this
            // provider stayed registered for Cell, that call would come back to this descriptor
            // and recurse, so it is removed for the build and re-added so later lookups see the
            // filtered view.
            if (properties == null)
            {
                // FB# 39695
                // Remove provider to avoid stack overflow in some .NET versions.
                TypeDescriptor.RemoveProvider(CellDescriptionProvider.Instance, typeof(Cell));
                properties = BuildProperties();
                TypeDescriptor.AddProvider(CellDescriptionProvider.Instance, typeof(Cell));
            }
            return properties;
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            if (properties == null)
            {
                // The attribute filter is ignored; the same cached collection is returned as for
                // the parameterless overload.
                GetProperties();
            }
            return properties;
        }
        // Private Methods (1) 

        private PropertyDescriptorCollection BuildProperties()
        {
            // Properties with these names are left out of the grid entirely.
            List<string> listOfExcludingProperties = new List<string>() { "Sparkline", "CellPadding" };
            ArrayList columns = new ArrayList(TypeDescriptor.GetProperties(componentType));
            ArrayList columns1 = new ArrayList();

            for (int i = 0; i <= columns.Count - 1; i++)
            {
                CellTextPropertyDescriptor textDescriptor = null;
                PropertyDescriptor property = (PropertyDescriptor)columns[i];

                // The component passed to the provider must be a Cell here, because the cast is
                // not guarded.
                if (property.Name == "Text")
                {
                    textDescriptor = new CellTextPropertyDescriptor(property, (Cell)component);
                    if (textDescriptor != null)
                        columns[i] = textDescriptor;
                }
                //FB# 39695 Checking list of properties to be excluded
                if (!listOfExcludingProperties.Contains(property.Name))
                {
                    // The exclusion check uses the original property name; the Text wrapper keeps
                    // that name. For example, from Text, Sparkline and Value the result holds the
                    // wrapped Text and Value.
                    columns1.Add(columns[i]);
                }
            }

            PropertyDescriptor[] result = new PropertyDescriptor[columns1.Count];
            columns1.CopyTo(result);
            // The collection is marked read-only, so callers cannot add or remove descriptors from
            // the cached set.
            return new PropertyDescriptorCollection(result, true);
        }

        #endregion Methods 
    }

    #endregion Internal Classes 

    #region Constructors (1) 

    public CellDescriptionProvider()
    {
    }

    #endregion Constructors 
}
