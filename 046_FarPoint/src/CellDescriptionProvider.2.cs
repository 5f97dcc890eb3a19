/*
 * Supplies a custom type description for Cell objects, so that anything listing a cell's
 * properties through TypeDescriptor sees an adjusted list. GetTypeDescriptor hands out a new
 * CellTypeDescriptor for each request. That descriptor builds its property list once from the
 * type's standard properties, leaves out Sparkline and CellPadding, and wraps Text so it can offer
 * a multiline string editor. While building, the shared provider is taken off typeof(Cell) and
 * then added back, so the inner property lookup returns the plain properties instead of coming
 * back here.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Collections.Generic;

internal class CellDescriptionProvider : TypeDescriptionProvider
{
    /// <summary>
    /// Created on the first read of Instance and reused afterwards, so the same object is removed
    /// and re-added in GetProperties.
    /// </summary>
    private static CellDescriptionProvider instance;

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

    /// <summary>
    /// Each call returns a new descriptor, so the cached property list lives only as long as the
    /// caller keeps that descriptor.
    /// </summary>
    public override ICustomTypeDescriptor GetTypeDescriptor(Type type, object instance)
    {
        return new CellTypeDescriptor(type, instance);
    }

    /// <summary>
    /// Stands in for the Text property of one cell; every member forwards to the wrapped descriptor
    /// except GetEditor, which depends on that cell's CellType.
    /// </summary>
    private class CellTextPropertyDescriptor : PropertyDescriptor
    {
        private PropertyDescriptor baseDescriptor;

        private Cell cell;

        private MultilineStringEditor editor;

        public CellTextPropertyDescriptor(PropertyDescriptor pd, Cell cell)
            : base(pd)
        {
            baseDescriptor = pd;
            this.cell = cell;
        }

        public override bool CanResetValue(object component)
        {
            return baseDescriptor.CanResetValue(component);
        }

        /// <summary>
        /// The editor is offered when the cell type is null, a GeneralCellType, or a TextCellType
        /// with Multiline set. A TextCellType with Multiline false gets null. The editorBaseType
        /// argument is not consulted.
        /// </summary>
        public override object GetEditor(Type editorBaseType)
        {
            object cellType = cell.CellType;
            if (cellType == null || cellType is GeneralCellType || (cellType is TextCellType && ((TextCellType)cellType).Multiline))
            {
                // One editor is created per descriptor and reused on later calls.
                if (editor == null)
                {
                    editor = new MultilineStringEditor();
                }
                return editor;
            }
            return null;
        }

        public override object GetValue(object component)
        {
            return baseDescriptor.GetValue(component);
        }

        public override void ResetValue(object component)
        {
            baseDescriptor.ResetValue(component);
        }

        public override void SetValue(object component, object value)
        {
            baseDescriptor.SetValue(component, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return baseDescriptor.ShouldSerializeValue(component);
        }

        public override Type ComponentType
        {
            get
            {
                return baseDescriptor.ComponentType;
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                return baseDescriptor.IsReadOnly;
            }
        }

        public override Type PropertyType
        {
            get
            {
                return baseDescriptor.PropertyType;
            }
        }
    }

    private class CellTypeDescriptor : CustomTypeDescriptor
    {
        private object instance;

        private PropertyDescriptorCollection properties;

        private Type type;

        public CellTypeDescriptor(Type type, object instance)
        {
            this.type = type;
            this.instance = instance;
        }

        /// <summary>
        /// Without removing the provider first, TypeDescriptor.GetProperties(type) inside
        /// BuildProperties would be answered by this same provider again and recurse without end.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties()
        {
            if (properties == null)
            {
                TypeDescriptor.RemoveProvider(CellDescriptionProvider.Instance, typeof(Cell));
                properties = BuildProperties();
                TypeDescriptor.AddProvider(CellDescriptionProvider.Instance, typeof(Cell));
            }
            return properties;
        }

        /// <summary>
        /// The attribute filter is not applied; this returns the same full list as the
        /// parameterless overload.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            if (properties == null)
            {
                GetProperties();
            }
            return properties;
        }

        /// <summary>
        /// Keeps the order of the type's properties, replaces Text with a wrapper bound to the
        /// described cell, and omits any name in the exclusion list.
        /// </summary>
        private PropertyDescriptorCollection BuildProperties()
        {
            List<string> list = new List<string>
            {
                "Sparkline",
                "CellPadding"
            };
            ArrayList arrayList = new ArrayList(TypeDescriptor.GetProperties(type));
            ArrayList arrayList2 = new ArrayList();
            int count = arrayList.Count;
            CellTextPropertyDescriptor textDescriptor;
            for (int i = 0; i <= count - 1; i++)
            {
                textDescriptor = null;
                PropertyDescriptor propertyDescriptor = (PropertyDescriptor)arrayList[i];
                if (propertyDescriptor.Name == "Text")
                {
                    // The described object must be a Cell, or null, for this cast to succeed.
                    textDescriptor = new CellTextPropertyDescriptor(propertyDescriptor, (Cell)instance);
                    if (textDescriptor != null)
                    {
                        arrayList[i] = textDescriptor;
                    }
                }
                // The exclusion check uses the unwrapped descriptor's name, which the Text wrapper
                // copies through its base constructor.
                if (!list.Contains(propertyDescriptor.Name))
                {
                    arrayList2.Add(arrayList[i]);
                }
            }
            PropertyDescriptor[] array = new PropertyDescriptor[arrayList2.Count];
            arrayList2.CopyTo(array);
            // Passing true makes the returned collection read-only.
            return new PropertyDescriptorCollection(array, true);
        }
    }
}
