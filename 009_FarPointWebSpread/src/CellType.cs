/*
 * Converts Spread cell type objects to and from the strings a property grid shows, and supplies
 * the list of standard cell types for a designer drop-down. Built-in types map through fixed name
 * tables in ConvertFrom and ConvertTo. Other types come from plugin setting-control objects that
 * GetPluginSettingControls loads by reflection, from assemblies named either by the selected
 * cell's sheet view or by a Plugins section in a design-time config file. Those objects are cached
 * in one static list that every plugin lookup shares, and each is asked by reflection for its
 * display name and its CellType value. DesignTimeCellTypeConverter builds edited cell types by
 * cloning the current value and reapplying the changed properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls.WebParts;
using System.Xml;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// Specifies the type of button.
    /// </summary>
    [Serializable]
    public enum ButtonType
    {
        /// <summary>
        /// The button is a link button.
        /// </summary>
        LinkButton = 0,

        /// <summary>
        /// The button is a push button.
        /// </summary>
        PushButton = 1,

        /// <summary>
        /// The button is an image button.
        /// </summary>
        ImageButton = 2
    }

    /// <summary>
    /// Gets or sets what constraint bits are set for a horizontal/vertical alignment centering setting.
    /// </summary>
    public enum Centering
    {
        /// <summary>
        /// No constraint is set.
        /// </summary>
        None = 0,

        /// <summary>
        /// A horizontal alignment constraint is set.
        /// </summary>
        Horizontal = 1 << 0,

        /// <summary>
        /// A vertical alignment constraint is set.
        /// </summary>
        Vertical = 1 << 1,

        /// <summary>
        /// A both horizontal and vertical alignment constraint is set.
        /// </summary>
        Both = Horizontal | Vertical
    }

    /// <summary>
    /// Class that allows the combination constants to be broken into their
    /// component flags to be displayed.
    /// </summary>
    public class CellTypeConverter : TypeConverter
    {
        /// <summary>
        /// Names used by the plugin lookups: an XPath into the config file, the attribute holding
        /// each assembly name, and the member names looked up by reflection on each plugin object.
        /// </summary>
        private const string ASSEMBLY_PLUGIN_SECTION_NAME = "Plugins";
        private const string ASSEMBLY_PLUGIN_NODE_NAME = @"/configuration/Plugins";
        private const string ASSEMBLY_NAME_ATTRIBUTE = "AssemblyName";
        private const string DLL_EXTENSION = ".dll";
        /// <summary>
        /// Interface name passed to Type.GetInterface when scanning exported types, so only types
        /// implementing this exact full name are instantiated as plugin setting controls.
        /// </summary>
        private const string IPLUGIN_INTERFACE = @"FarPoint.Win.Spread.CellType.IPluginCellTypeSetting";
        private const string GET_PROPERTY_METHOD_NAME = "GetProperty";
        private const string GET_PROPERTY_PARAM_NAME = "DisplayName";
        private const string CELL_TYPE_PROPERTY_NAME = "CellType";

        /// <summary>
        /// Static cache of plugin setting-control instances, shared by every converter instance.
        /// Once it holds at least one entry it is returned as is; while it is null or empty, each
        /// call to GetPluginSettingControls scans the plugin assemblies again.
        /// </summary>
        private static ArrayList _pSettingControl;

        ///<summary>
        /// Returns properties of the celltype.
        ///</summary>
        ///<returns>Returns PropertyDescriptorCollection</returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Cell type objects expose their own properties, filtered by the given attributes, so
            // the grid can expand a cell type and edit its settings in place.
            if (value is ICellType)
            {
                return TypeDescriptor.GetProperties(value, attributes);
            }
            else
            {
                // The attribute filter and context are not passed on here; the base TypeConverter
                // yields null by default, so non-cell-type values show no sub-properties.
                return base.GetProperties(value);
            }
        }

        /// <summary>
        /// Gets a celltype by name
        /// </summary>
        /// <param name="name">Cell type name.</param>
        /// <param name="context">Currently selected control instance.</param>
        /// <returns>Returns cell type object.</returns>

        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "value"),
            SuppressMessage("Microsoft.Naming", "CA2204:LiteralsShouldBeSpelledCorrectly", MessageId = "dllName"),
            SuppressMessage("Microsoft.Naming", "CA2204:LiteralsShouldBeSpelledCorrectly", MessageId = "methodName")]
        private static object GetPluginCellTypeByName(string name, ITypeDescriptorContext context)
        {
            // This call may load plugin assemblies and fill the shared cache as a side effect.
            ArrayList listControl = GetPluginSettingControls(context);
            if (listControl == null)
            {
                // Null means no plugin assembly names could be found at all.
                return null;
            }

            for (int i = 0; i < listControl.Count; i++)
            {
                object obj = listControl[i];
                Type type = obj.GetType();

                MethodInfo methodInfo = type.GetMethod(GET_PROPERTY_METHOD_NAME);
                // Each plugin object is asked for its display name by calling
                // GetProperty("DisplayName") by reflection; the first object whose result's string
                // form equals the requested name supplies the cell type.
                object value = methodInfo.Invoke(obj, new object[] { GET_PROPERTY_PARAM_NAME });
                if (value.ToString().Equals(name))
                {
                    PropertyInfo propertyInfo = type.GetProperty(CELL_TYPE_PROPERTY_NAME);
                    // The plugin's CellType property value is returned directly, so the caller
                    // gets whatever instance the plugin exposes.
                    return propertyInfo.GetValue(obj, null);
                }
            }
            // No plugin matched the name.
            return null;
        }

        /// <summary>
        /// Gets the names of Assembly usted to create PlugIns
        /// </summary>
        /// <returns>Returns list of dll names.</returns>
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "appSettings"),
            SuppressMessage("Microsoft.Naming", "CA2204:LiteralsShouldBeSpelledCorrectly", MessageId = "dllName")]
        private static ArrayList GetAssemblyNames()
        {
            // Stays null unless at least one child node carries an AssemblyName attribute, so
            // callers can treat null as "no plugins configured".
            ArrayList al = null;
            try
            {
                ConfigXmlDocument doc = new ConfigXmlDocument();
                // The config file is read from the Windows Forms startup folder of the running
                // process, which at design time is the host application's folder.
                doc.Load(System.Windows.Forms.Application.StartupPath + @"\FarPoint.Win.Spread.Design.dll.config");
                XmlNode node = doc.DocumentElement.SelectSingleNode(ASSEMBLY_PLUGIN_NODE_NAME);
                if (node != null && node.ChildNodes != null)
                {
                    // Every child of the Plugins node is examined; children without an
                    // AssemblyName attribute are skipped rather than ending the scan.
                    for (int i = 0; i < node.ChildNodes.Count; i++)
                    {
                        XmlNode child = node.ChildNodes[i];
                        if (child != null)
                        {
                            XmlAttribute attribute = child.Attributes[ASSEMBLY_NAME_ATTRIBUTE];
                            if (attribute != null)
                            {
                                string s = attribute.Value;
                                if (al == null)
                                {
                                    al = new ArrayList();
                                }
                                al.Add(s);
                            }
                        }
                    }
                }
                // Returns null, not an empty list, when the Plugins node is missing or has no
                // usable children.
                return al;
            }
            catch
            {
                // Any failure, such as a missing or malformed config file, is reported as no
                // plugin names.
                return null;
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "obj")]
        private static ArrayList GetPluginSettingControls(ITypeDescriptorContext context)
        {
            // A non-empty cache is reused; an empty one falls through and is filled again, so a
            // scan that found nothing is retried on the next call.
            if (_pSettingControl != null)
            {
                if (_pSettingControl.Count > 0)
                {
                    return _pSettingControl;
                }
            }
            else
            {
                _pSettingControl = new ArrayList();
            }

            // get the list of assembly used to create setting control
            ArrayList listName = null;
            // With a context but no selected instance, names come only from the config file.
            if (context != null && context.Instance == null)
            {
                listName = GetAssemblyNames();
            }
            else if (context != null)
            {
                Cell cell = null;
                if (listName == null)
                {
                    try
                    {
                        // When a Cell is selected, its sheet view may carry its own list of plugin
                        // assembly names, read below through a PluginAssemblyNames property found
                        // by reflection.
                        cell = context.Instance as Cell;
                    }
                    catch { }

                    if (cell != null)
                    {
                        object sheetView = cell.SheetView;

                        // get the plugin assembly names from the sheet view
                        PropertyInfo prop = sheetView.GetType().GetProperty("PluginAssemblyNames");
                        if (prop != null)
                        {
                            object value = prop.GetValue(sheetView, null);
                            // The property value is cast straight to ArrayList, so the sheet view
                            // must expose the names in that type.
                            listName = (ArrayList)value;
                        }
                    }
                }
            }

            // The config file is the fallback whenever neither the context nor the sheet view gave
            // a name list, including when context is null.
            if (listName == null)
            {
                listName = GetAssemblyNames();
                if (listName == null)
                {
                    // Null here tells every caller that no plugin source exists, as opposed to an
                    // empty cache.
                    return null;
                }
            }
            // loading the setting-control plugin
            for (int i = 0; i < listName.Count; i++)
            {
                string s = (string)listName[i];
                try
                {
                    // Each assembly is loaded by the name stored in the list; a load or type-scan
                    // failure on one assembly skips only that assembly because of the empty catch
                    // below.
                    Assembly asmb = Assembly.Load(s);
                    Type[] types = asmb.GetExportedTypes();
                    foreach (Type t in types)
                    {
                        Type inter = t.GetInterface(IPLUGIN_INTERFACE);
                        if (inter != null)
                        {
                            // The instance is created by assembly name and full type name, then
                            // unwrapped from its handle and added to the shared cache. Every
                            // exported type that implements the plugin interface gets one
                            // instance.
                            object obj = Activator.CreateInstance(s, t.FullName).Unwrap();
                            _pSettingControl.Add(obj);
                        }
                    }
                }
                catch { }
            }
            // May return an empty list when assemblies were named but none held a matching type.
            return _pSettingControl;
        }

        /// <summary>
        /// Collects the CellType property value of every cached plugin object, in cache order;
        /// returns null when there are no plugin sources or the cache is empty.
        /// </summary>
        private static ArrayList GetPluginCellTypes(ITypeDescriptorContext context)
        {
            ArrayList listCellType = null;

            ArrayList listControl = GetPluginSettingControls(context);
            if (listControl == null)
            {
                return null;
            }

            for (int i = 0; i < listControl.Count; i++)
            {
                object obj = listControl[i];
                Type type = obj.GetType();

                // The CellType property is read through reflection on the concrete plugin type, as
                // the plugin objects share no compile-time type with this code.
                PropertyInfo propertyInfo = type.GetProperty(CELL_TYPE_PROPERTY_NAME);
                object value = propertyInfo.GetValue(obj, null);
                if (listCellType == null)
                {
                    listCellType = new ArrayList();
                }
                listCellType.Add(value);
            }
            return listCellType;
        }

        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "obj")]
        private static object GetPluginSettingControlByCellType(object celltype, ITypeDescriptorContext context)
        {
            // Finds the plugin object whose CellType has the same full type name as the given cell
            // type, so any instance of a plugin cell type maps back to the control that defines
            // it.
            ArrayList listControl = GetPluginSettingControls(context);
            if (listControl == null)
            {
                return null;
            }
            for (int i = 0; i < listControl.Count; i++)
            {
                object obj = listControl[i];
                Type type = obj.GetType();
                PropertyInfo propertyInfo = type.GetProperty(CELL_TYPE_PROPERTY_NAME);

                object value = propertyInfo.GetValue(obj, null);
                // Comparison is by full type name only, not by instance, so a cloned cell type
                // still finds its plugin control.
                if (value.GetType().FullName.Equals(celltype.GetType().FullName))
                {
                    return obj;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a collection of standard values for Cell type 
        /// </summary>
        /// <param name="context">Currently selected control instance</param>
        /// <returns>Returns standard values for celltype.</returns>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Calling this fills the shared plugin cache before the designer lists values; its
            // result is not merged into the list below.
            GetPluginCellTypes(context);

            // Twenty slots: slot 0 is left null and slots 1 through 19 hold one new instance of
            // each built-in cell type, in the order the drop-down shows them.
            object[] TypeList = new object[20];

            // Null must be the first value
            TypeList.SetValue(new ButtonCellType(), 1);
            TypeList.SetValue(new CheckBoxCellType(), 2);
            TypeList.SetValue(new ComboBoxCellType(), 3);
            TypeList.SetValue(new CurrencyCellType(), 4);
            TypeList.SetValue(new DateTimeCellType(), 5);
            TypeList.SetValue(new DoubleCellType(), 6);
            TypeList.SetValue(new EmptyCellType(), 7);
            TypeList.SetValue(new GeneralCellType(), 8);
            TypeList.SetValue(new HyperLinkCellType(), 9);
            TypeList.SetValue(new ImageCellType(), 10);
            TypeList.SetValue(new IntegerCellType(), 11);
            TypeList.SetValue(new LabelCellType(), 12);
            TypeList.SetValue(new ListBoxCellType(), 13);
            TypeList.SetValue(new MultiColumnComboBoxCellType(), 14);
            TypeList.SetValue(new PercentCellType(), 15);
            TypeList.SetValue(new RadioButtonListCellType(), 16);
            TypeList.SetValue(new RegExpCellType(), 17);
            TypeList.SetValue(new TagCloudCellType(), 18);
            TypeList.SetValue(new TextCellType(), 19);

            // The null entry at index 0 is shown through ConvertTo as "(none)", so choosing it
            // clears the cell type.
            return new StandardValuesCollection(TypeList);
        }

        /// <summary>
        /// Indicates whether this object supports properties.
        /// </summary>
        /// <param name="context">Currently selected control instance.</param>
        /// <returns>Returns true if supports.</returns>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            // Needed so the grid calls GetProperties and shows the cell type as an expandable
            // entry.
            return true;
        }

        /// <summary>
        /// Indicates whether this object supports Standard values.
        /// </summary>
        /// <param name="context">Currently selected control instance.</param>
        /// <returns>Returns true if supports.</returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Turns the property into a drop-down filled from GetStandardValues.
            return true;
        }

        /// <summary>
        /// Indicates whether can convert from source type.
        /// </summary>
        /// <param name="context">Currently selected control instance.</param>
        /// <param name="sourceType">Source type</param>
        /// <returns>Returns true if can convert.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Only strings get special handling; other source types are left to the base
            // converter.
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Converts Object from value.
        /// </summary>
        /// <param name="context">Currently selected control instance.</param>
        /// <param name="culture">A CultureInfo that gets used in the converting.</param>
        /// <param name="value">Value to be converted.</param>
        /// <returns>Converted value.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A null value fails this type test and goes to the base converter at the end.
            if (value is String)
            {
                string s = (string)value;
                // Empty text and "(none)" both mean no cell type, matching what ConvertTo writes
                // for null.
                if (s == null || s.Length == 0 || s.Equals("(none)"))
                {
                    return null;
                }

                // Each built-in type accepts three spellings: the full type name, the short class
                // name, or a keyword compared in lower case with the invariant culture. For
                // example "CheckBox" lowercases to "checkbox" and yields a new CheckBoxCellType.
                if (s.Equals("FarPoint.Web.Spread.ButtonCellType") || s.Equals("ButtonCellType") || s.ToLower(CultureInfo.InvariantCulture).Equals("button"))
                {
                    return new ButtonCellType();
                }
                else if (s.Equals("FarPoint.Web.Spread.CheckBoxCellType") || s.Equals("CheckBoxCellType") || s.ToLower(CultureInfo.InvariantCulture).Equals("checkbox"))
                {
                    return new CheckBoxCellType();
                }
                else if (s.Equals("FarPoint.Web.Spread.ComboBoxCellType") || s.Equals("ComboBoxCellType") || s.ToLower(CultureInfo.InvariantCulture).Equals("combobox"))
                {
                    return new ComboBoxCellType();
                }
                else if (s.Equals("FarPoint.Web.Spread.CurrencyCellType") || s.Equals("CurrencyCellType") || s.ToLower(CultureInfo.InvariantCulture).Equals("currency"))
                {
                    return new CurrencyCellType();
                }
                else if (s.Equals("FarPoint.Web.Spread.DateTimeCellType") || s.Equals("DateTimeCellType") || s.ToLower(CultureInfo.InvariantCulture).Equals("datetime"))
                {
                    return new DateTimeCellType();
                }
                else if (s.Equals("FarPoint.Web.Spread.DoubleCellType") || s.Equals("DoubleCellType") || s.ToLower(CultureInfo.InvariantCulture).Equals("double"))
                {
                    return new DoubleCellType();
                }
                else if (s.Equals("FarPoint.Web.Spread.EmptyCellType") || s.Equals("EmptyCellType") || s.ToLower(CultureInfo.InvariantCulture).Equals("empty"))
                {
                    return new EmptyCellType();
                }
                else if (s.Equals("FarPoint.Web.Spread.GeneralCellType") || s.Equals("GeneralCellType") || s.ToLower(CultureInfo.InvariantCulture).Equals("general"))
                {
                    return new GeneralCellType();
                }
                else if (s.Equals("FarPoint.Web.Spread.HyperLinkCellType") || s.Equals("HyperLinkCellType") || s.ToLower(CultureInfo.InvariantCulture).Equals("hyperlink"))
                {
                    return new HyperLinkCellType();
                }
                else if (s.Equals("FarPoint.Web.Spread.ImageCellType") || s.Equals("ImageCellType") || s.ToLower(CultureInfo.InvariantCulture).Equals("image"))
                {
                    return new ImageCellType();
                }
                else if (s.Equals("FarPoint.Web.Spread.IntegerCellType") || s.Equals("IntegerCellType") || s.ToLower(CultureInfo.InvariantCulture).Equals("integer"))
                {
                    return new IntegerCellType();
                }
                else if (s.Equals("FarPoint.Web.Spread.LabelCellType") || s.Equals("LabelCellType") || s.ToLower(CultureInfo.InvariantCulture).Equals("label"))
                {
                    return new LabelCellType();
                }
                else if (s.Equals("FarPoint.Web.Spread.ListBoxCellType") || s.Equals("ListBoxCellType") || s.ToLower(CultureInfo.InvariantCulture).Equals("listbox"))
                {
                    return new ListBoxCellType();
                }
                else if (s.Equals("FarPoint.Web.Spread.MultiColumnComboBoxCellType") || s.Equals("MultiColumnComboBoxCellType") || s.ToLower(CultureInfo.InvariantCulture).Equals("multicolumncombobox"))
                {
                    return new MultiColumnComboBoxCellType();
                }
                else if (s.Equals("FarPoint.Web.Spread.PercentCellType") || s.Equals("PercentCellType") || s.ToLower(CultureInfo.InvariantCulture).Equals("percent"))
                {
                    return new PercentCellType();
                }
                else if (s.Equals("FarPoint.Web.Spread.RadioButtonListCellType") || s.Equals("RadioButtonListCellType") || s.ToLower(CultureInfo.InvariantCulture).Equals("radiobuttonlist"))
                {
                    return new RadioButtonListCellType();
                }
                else if (s.Equals("FarPoint.Web.Spread.RegExpCellType") || s.Equals("RegExpCellType") || s.ToLower(CultureInfo.InvariantCulture).Equals("regularexpression"))
                {
                    // The keyword here is "regularexpression", not "regexp", so the
                    // "RegularExpression" text written by ConvertTo converts back to a
                    // RegExpCellType.
                    return new RegExpCellType();
                }
                else if (s.Equals("FarPoint.Web.Spread.TagCloudCellType") || s.Equals("TagCloudCellType") || s.ToLower(CultureInfo.InvariantCulture).Equals("tagcloud"))
                {
                    return new TagCloudCellType();
                }
                else if (s.Equals("FarPoint.Web.Spread.TextCellType") || s.Equals("TextCellType") || s.ToLower(CultureInfo.InvariantCulture).Equals("text"))
                {
                    return new TextCellType();
                }
                else if (s.IndexOf("InputMan.") >= 0)
                {
                    // is plug-in
                    return GetPluginCellTypeByName(s, context);
                }
            }
            // Strings that match nothing, and non-string values, are handed to the base converter.
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Converts Object to destination tyope.
        /// </summary>
        /// <param name="context">Currently selected control instance.</param>
        /// <param name="culture">A CultureInfo that gets used in the converting.</param>
        /// <param name="value">Value to be converted.</param>
        /// <param name="destinationType">Destination Type.</param>
        /// <returns>Converted value.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes"),
            SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only string output is handled here; every other destination type goes to the base
            // converter.
            if (destinationType == typeof(string))
            {
                if (value == null)
                {
                    // Null becomes "(none)", which ConvertFrom turns back into null.
                    return "(none)";
                }
                else if (value is ButtonCellType)
                {
                    return "Button";
                }
                else if (value is CheckBoxCellType)
                {
                    return "CheckBox";
                }
                else if (value is ComboBoxCellType)
                {
                    return "ComboBox";
                }
                else if (value is CurrencyCellType)
                {
                    return "Currency";
                }
                else if (value is DateTimeCellType)
                {
                    return "DateTime";
                }
                else if (value is EmptyCellType)
                {
                    return "Empty";
                }
                else if (value is HyperLinkCellType)
                {
                    return "HyperLink";
                }
                else if (value is DoubleCellType)
                {
                    return "Double";
                }
                else if (value is ImageCellType)
                {
                    return "Image";
                }
                else if (value is IntegerCellType)
                {
                    return "Integer";
                }
                else if (value is LabelCellType)
                {
                    return "Label";
                }
                else if (value is ListBoxCellType)
                {
                    return "ListBox";
                }
                else if (value is MultiColumnComboBoxCellType)
                {
                    return "MultiColumnComboBox";
                }
                else if (value is PercentCellType)
                {
                    return "Percent";
                }
                else if (value is RadioButtonListCellType)
                {
                    return "RadioButtonList";
                }
                else if (value is RegExpCellType)
                {
                    // Written as "RegularExpression", which ConvertFrom accepts through its
                    // lower-case keyword.
                    return "RegularExpression";
                }
                else if (value is TagCloudCellType)
                {
                    return "TagCloud";
                }
                else if (value is TextCellType)
                {
                    return "Text";
                }
                else if (value is GeneralCellType)
                {
                    return "General";
                }
                else
                {
                    // Types that are not built in are looked up among the plugin controls by full
                    // type name, and the plugin's own display name becomes the text.
                    object obj = GetPluginSettingControlByCellType(value, context);
                    if (obj != null)
                    {
                        Type type = obj.GetType();
                        MethodInfo methodInfo = type.GetMethod(GET_PROPERTY_METHOD_NAME);
                        object returnVal = methodInfo.Invoke(obj, new object[] { GET_PROPERTY_PARAM_NAME });
                        // The display name comes from the same GetProperty("DisplayName") call
                        // used by GetPluginCellTypeByName, so the text converts back to the same
                        // plugin cell type.
                        return (string)returnVal;
                    }
                }
            }

			// Reached for non-string destinations and for unknown types with no matching plugin
			// control.
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

    /// <summary>
    /// Converter for use with design time. This is because the when
    /// CellType is set, the cell type is a clone of the default type
    /// gotten from the SheetView. This allows us to create an instance
    /// of the clone and apply the properties the user wants to set.
    /// </summary>
    public class DesignTimeCellTypeConverter : CellTypeConverter
    {
        /// <summary>
        /// Creates an instance of the CellType.
        /// </summary>
        /// <param name="context">Currently selected control instance.</param>
        /// <param name="propertyValues">A dictionary of new PropertyDescriptor values keyed by property name.</param>
        /// <returns>An object representing the CellType.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Returned as null when there is no context, so the grid has no instance to use.
            object obj = null;

            if (context != null)
            {
                // Reads the current cell type from the property being edited on the selected
                // object, then uses it as the template for the new value.
                object cellType = context.PropertyDescriptor.GetValue(context.Instance);

                if (cellType is ICloneable)
                {
                    // A clone is made so the changed values are applied to a new object rather
                    // than to the cell type already in use.
                    obj = ((ICloneable)cellType).Clone();

                    // Only browsable properties of the current cell type are matched, so entries
                    // for non-browsable names are ignored.
                    PropertyDescriptorCollection props = TypeDescriptor.GetProperties(cellType, new Attribute[] { new BrowsableAttribute(true) });
                    foreach (DictionaryEntry entry in propertyValues)
                    {
                        // Keys are cast to String; a key with no matching browsable property is
                        // skipped.
                        PropertyDescriptor property = props[(String)entry.Key];
                        if (property != null)
                        {
                            try
                            {
                                // A value rejected with ArgumentOutOfRangeException is dropped, so
                                // that property keeps the value copied from the original, and the
                                // other properties are still applied.
                                property.SetValue(obj, entry.Value);
                            }
                            catch (ArgumentOutOfRangeException)
                            {
                                // Swallow those exceptions
                            }
                        }
                    }
                }
                else
                {
                    // A cell type that cannot be cloned is returned unchanged and the new property
                    // values are not applied.
                    obj = cellType;
                }
            }
            return obj;
        }

        /// <summary>
        /// Returns true if CreateInstance should be called when property values are changed.
        /// </summary>
        /// <param name="context">Currently selected control instance.</param>
        /// <returns>Override to return true; always returns true.</returns>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            // Makes the grid rebuild the cell type through CreateInstance after each sub-property
            // edit, instead of changing the existing instance.
            return true;
        }
    }

}
