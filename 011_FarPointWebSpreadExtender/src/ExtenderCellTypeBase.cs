/*
 * Base for cell types that edit a cell through a web control wrapped by AJAX Control Toolkit
 * extenders. PaintCell decides per cell whether to emit encoded text or call GetEditorControl.
 * GetEditorControl wraps the editor and extenders in an ExtenderContainer, first cloning the cell
 * type when each cell needs its own instances. Clone round-trips the object through Serialize and
 * Deserialize, so both must handle the same elements in the same order: ShowEditor, CssClass,
 * Converters, Editor, Extenders. Converters are restored before the editor because they decide
 * whether the editor was written at all.
 */
using System;
using FarPoint.Web.Spread.Model;
using FarPoint.Web.Spread.Renderer;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.ComponentModel;
using System.Xml;
using System.IO;
using System.Reflection;

namespace FarPoint.Web.Spread.Extender
{
    [Serializable]
    public abstract class ExtenderCellTypeBase : BaseCellType, ICloneable, ISerializeSupport, ICSSClassSupport, IRenderer2, IRenderer
    {
        /// <summary>
        /// Survives binary serialization, unlike the three NonSerialized fields below, which come
        /// back null; the lazy getters then rebuild empty lists, and Editor stays null unless a
        /// subclass getter recreates it.
        /// </summary>
        private bool showEditor = false;
        [NonSerialized]
        private WebControl editor;
        [NonSerialized]
        private IList<ExtenderControlBase> extenders;
        [NonSerialized]
        private IList<JavaScriptConverter> converters;
        private string cssClass;

        [FpDescriptionAttribute("ExtenderCellTypeBase.ShowEditor")]
        public virtual bool ShowEditor
        {
            get { return this.showEditor; }
            set { this.showEditor = value; }
        }

        [Browsable(false)]
        [FpDescriptionAttribute("ExtenderCellTypeBase.Editor")]
        public virtual WebControl Editor
        {
            get { return this.editor; }
            set { this.editor = value; }
        }

        /// <summary>
        /// Created empty on first read; subclasses add their extenders here, and GetEditorControl
        /// attaches every entry in it to the rendered editor.
        /// </summary>
        [FpDescriptionAttribute("ExtenderCellTypeBase.Extenders")]
        [Browsable(false)]
        public virtual IList<ExtenderControlBase> Extenders
        {
            get
            {
                if (this.extenders == null)
                {
                    this.extenders = new List<ExtenderControlBase>();
                }
            
                return this.extenders;
            }
        }

        /// <summary>
        /// Registered with the JavaScriptSerializer when the editor is written or read as JSON; an
        /// empty list means the editor is not serialized at all.
        /// </summary>
        [FpDescriptionAttribute("ExtenderCellTypeBase.Converters")]
        [Browsable(false)]
        public virtual IList<JavaScriptConverter> Converters
        {
            get
            {
                if (this.converters == null)
                {
                    this.converters = new List<JavaScriptConverter>();
                }

                return this.converters;
            }
        }
        
        /// <summary>
        /// True only when a current HTTP request exists and its user agent contains SpreadDesigner.
        /// A missing request or a null user agent throws inside the try, which yields false.
        /// </summary>
        internal static bool InWebBasedDesigner
        {
            get
            {
                System.Web.HttpContext c = System.Web.HttpContext.Current;
                if (c == null)
                {
                    return false;
                }

                try
                {
                    if (c.Request.UserAgent.Contains("SpreadDesigner"))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Precondition check for Editor setters. A null value throws ArgumentNullException. A
        /// value whose runtime type is neither t nor derived from it throws ArgumentException, so a
        /// TextBox subclass passes a TextBox check.
        /// </summary>
        protected void EnsureEditorTypeValid(Type t, object value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value", "Editor can not be null");
            }

            if (!t.IsAssignableFrom(value.GetType()))
            {
                throw new System.ArgumentException("Invalid Editor type.", "value");
            }
        }

        /// <summary>
        /// Returns null when there is no RalraNo ancestor, in design mode or in the web designer;
        /// otherwise wraps the editor and extenders in a new ExtenderContainer marked
        /// FpEditor=ExtenderEditor.
        /// </summary>
        public override Control GetEditorControl(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
        {
            RalraNo spread = this.GetSpread(parent);
            //note, in the designer, the input object is the active object, so we must return an empty control
            //no ExtenderControlContiner.
            if (spread == null || (spread.Site != null && spread.Site.DesignMode) || InWebBasedDesigner)
            {
                return null;
            }

            // Read through the virtual getter, so a subclass that creates its editor lazily passes
            // this check.
            if (this.Editor == null)
            {
                throw new System.ArgumentNullException("Editor");
            }

            WebControl editor = this.Editor;
            IList<ExtenderControlBase> extenders = this.Extenders;

            // When the editor is shown per cell, client script is off, or the cell carries
            // CloneEditor=true, a fresh Clone supplies the editor and extenders, so this container
            // gets its own instances. Otherwise the instances held by this cell type are used
            // directly.
            if (this.ShowEditor || !spread.EnableClientScript || parent.Attributes["CloneEditor"] == "true")
            {
                //create our own instances in editors            
                ExtenderCellTypeBase newTypeObj = this.Clone() as ExtenderCellTypeBase;
                if (newTypeObj == null)
                {
                    throw new System.Runtime.Serialization.SerializationException("Failed to clone cell type");
                }

                editor = newTypeObj.Editor;
                extenders = newTypeObj.Extenders;
            }

            // A null id keeps the editor's current ID. ExtenderContainer then derives its IDs from
            // it: for example, id c1 gives container c1Ex and editor c1Ex_input.
            if (id != null)
            {
                editor.ID = id;
            }

            ExtenderContainer container = new ExtenderContainer(editor, extenders);
            container.Attributes.Add("FpEditor", "ExtenderEditor");
            if (!string.IsNullOrEmpty(this.cssClass))
            {
                container.Editor.CssClass = this.CssClass;
            }

            return container;
        }

        /// <summary>
        /// Tags the cell with CellType2 set to the runtime type name, then picks one output. In
        /// design mode or the web designer it shows the type name as read-only text; otherwise it
        /// shows HTML-encoded text, or the editor container when ShowEditor is set.
        /// </summary>
        public override Control PaintCell(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
        {
            parent.Attributes.Add("CellType2", this.GetType().Name);
            RalraNo spread = this.GetSpread(parent);

            //on client side, HttpContext.Current is set
            if (spread == null || (spread.Site != null && spread.Site.DesignMode) || InWebBasedDesigner)
            {
                parent.Attributes.Add("FpCellType", "readonly");
                return new System.Web.UI.LiteralControl(this.GetType().Name);
            }

            // Decoded here and encoded again on the text branches, so already encoded input is not
            // encoded twice: a&amp;b becomes a&b and is written back as a&amp;b.
            if (value != null)
            {
                value = System.Web.HttpUtility.HtmlDecode(value.ToString());
            }

            ApplyStyleTo(parent, style, margin, upperLevel);
            //for server side process, need it to know it has editors
            parent.Attributes.Add("FpCellType", "ExtenderCellType");
            // In ReadOnly operation mode the text branch is tried with ShowEditor forced off. An
            // InvalidOperationException there falls back to the editor container, and ShowEditor
            // is restored after either the try or the catch.
            if (spread != null && spread.ActiveSheetView != null && spread.ActiveSheetView.OperationMode == OperationMode.ReadOnly)
            {
                Control ret = null;
                bool origin = this.ShowEditor;
                try
                {
                    //use small toll to catch exception, this is the way to check if we are print mode/preview.
                    this.ShowEditor = false;
                    ret = new LiteralControl(System.Web.HttpUtility.HtmlEncode((string)value));
                }
                catch (System.InvalidOperationException)
                {
                    ret = this.GetEditorControl(id, parent, style, margin, value, upperLevel);
                }

                this.ShowEditor = origin;
                return ret;
            }
            else if (this.ShowEditor)
            {
                return this.GetEditorControl(id, parent, style, margin, value, upperLevel);
            }
            else
            {
                return new System.Web.UI.LiteralControl(System.Web.HttpUtility.HtmlEncode((string)value));
            }
        }

        /// <summary>
        /// Deep copy made by serializing this object to UTF-8 XML in memory, then deserializing a
        /// new instance of the same runtime type from the document's first node. Any failure
        /// surfaces as a SerializationException that wraps the original exception.
        /// </summary>
        public override object Clone()
        {
            MemoryStream ms = null;

            try
            {
                ms = new MemoryStream();
                XmlTextWriter w = new XmlTextWriter(ms, System.Text.Encoding.UTF8);
                FarPoint.Web.Spread.Model.Serializer.SerializeObject(this, this.GetType().Name, w);
                w.Flush();

                ms.Position = 0;
                XmlDocument doc = new XmlDocument();
                doc.Load(ms);
                XmlNodeReader r = new XmlNodeReader(doc.FirstChild);
                return FarPoint.Web.Spread.Model.Serializer.CreateObjectInstanceAndDeserialize(r, this.GetType()) as ExtenderCellTypeBase;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.Serialization.SerializationException("Exception in clone CellType", ex);
            }
            finally
            {
                if (ms != null)
                {
                    ms.Close();
                }
            }
        }

        /// <summary>
        /// Reads the posted value under id plus Ex_input, the ID ExtenderContainer gives the
        /// editor; for example, id c1 reads c1Ex_input.
        /// </summary>
        public override object GetEditorValue(System.Web.UI.Control owner, string id)
        {
            object ret = base.GetEditorValue(owner, id + "Ex_input");
            if (ret != null)
            {
                string watermark = Convert.ToString(ret);
                // Text equal to the WatermarkText of any TextBoxWatermarkExtender is treated as an
                // unfilled box and returned as an empty string.
                foreach (ExtenderControlBase ext in this.Extenders)
                {
                    //if it is a watermark extender and empty, return empty string
                    TextBoxWatermarkExtender wm = ext as AjaxControlToolkit.TextBoxWatermarkExtender;
                    if (wm != null && watermark == wm.WatermarkText)
                    {
                        return string.Empty;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Walks up the parents until the page; null if no RalraNo is found first.
        /// </summary>
        protected RalraNo GetSpread(System.Web.UI.Control c)
        {
            // Get the subsheet from the Control
            for (Control ctr = c; ctr != null && !(ctr is System.Web.UI.Page); ctr = ctr.Parent)
            {
                // Starts at c itself, so c may be the RalraNo; the walk stops at the Page without
                // testing it.
                if (ctr is RalraNo)
                {
                    return (RalraNo)ctr;
                }
            }

            return null;
        }

        /// <summary>
        /// Writes ShowEditor and CssClass, then Converters, Editor and Extenders as wrapper
        /// elements filled by the virtual helpers. The result is true only if every helper returns
        /// true.
        /// </summary>
        public virtual bool Serialize(System.Xml.XmlTextWriter w)
        {
            bool ret = true;
            w.WriteElementString("ShowEditor", Convert.ToString(this.ShowEditor));
            w.WriteElementString("CssClass", this.CssClass);
            w.WriteStartElement("Converters");
            ret &= this.SerializeConverters(w);
            w.WriteEndElement();

            w.WriteStartElement("Editor");
            ret &= this.SerializeEditor(w);
            w.WriteEndElement();

            w.WriteStartElement("Extenders");
            ret &= this.SerializeExtenders(w);
            w.WriteEndElement();

            return ret;
        }

        public virtual bool Deserialize(XmlNodeReader r)
        {
            bool ret = true;
            //move to top element
            r.Read();
            // Each call consumes its own element and leaves the reader on the next, so the order
            // must match Serialize. Converters come before the editor because DeserializeEditor
            // reads JSON only when converters exist.
            this.ShowEditor = Convert.ToBoolean(r.ReadElementString("ShowEditor"));
            this.CssClass = Convert.ToString(r.ReadElementString("CssClass"));
            ret &= this.DeserializeConverters(r);
            ret &= this.DeserializeEditor(r);
            ret &= this.DeserializeExtenders(r);
            return ret;
        }

        /// <summary>
        /// Records each converter only by type and assembly name, with no state, so a converter
        /// type must be creatable by name through a parameterless constructor.
        /// </summary>
        protected virtual bool SerializeConverters(System.Xml.XmlTextWriter w)
        {
            foreach (JavaScriptConverter c in this.Converters)
            {
                w.WriteStartElement("Converter");
                Type t = c.GetType();
                w.WriteAttributeString("class", t.FullName);
                w.WriteAttributeString("assembly", t.Assembly.FullName);
                w.WriteEndElement();
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the converter list from Converter elements. It stops at an Editor element, or
        /// after the closing Converters tag, which it reads past so the reader sits on the next
        /// node.
        /// </summary>
        protected virtual bool DeserializeConverters(XmlNodeReader r)
        {
            this.Converters.Clear();
            while (r.Read())
            {
                if (r.NodeType == XmlNodeType.Element)
                {
                    if (r.Name.Equals("Editor"))
                    {
                        break;
                    }
                    else if (r.Name.Equals("Converter"))
                    {
                        r.MoveToAttribute("class");
                        string cn = r.Value;
                        r.MoveToAttribute("assembly");
                        //the converters are under subfolder, otherwise, the assembly can not be loaded in our structure
                        try
                        {
                            Assembly a = Assembly.Load(r.Value);
                            JavaScriptConverter c = a.CreateInstance(cn) as JavaScriptConverter;
                            this.Converters.Add(c);
                        }
                        catch
                        {
                            //because bad cell type handling is in upper level, we can not throw here
                            if (InWebBasedDesigner)
                            {
                                // In the web designer a failed load only sets bad_extender in the
                                // request items and reading goes on; elsewhere the exception is
                                // rethrown to the caller.
                                try
                                {
                                    System.Web.HttpContext.Current.Items["bad_extender"] = true;
                                }
                                catch
                                {
                                }
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }
                }
                else if (r.NodeType == XmlNodeType.EndElement && r.Name.Equals("Converters"))
                {
                    r.Read();
                    break;
                }
            }

            return true;
        }


        /// <summary>
        /// With no converters the Editor element is left empty and DeserializeEditor leaves Editor
        /// untouched, so a lazy getter such as ExtenderCellType's supplies a new control.
        /// </summary>
        protected virtual bool SerializeEditor(System.Xml.XmlTextWriter w)
        {            
            //only serialize it when we have converters
            if (this.Converters.Count != 0)
            {
                // SimpleTypeResolver writes type names into the JSON, which lets DeserializeObject
                // recreate the concrete control type.
                JavaScriptSerializer s = new JavaScriptSerializer(new SimpleTypeResolver());            
                s.RegisterConverters(this.Converters);
                string json = s.Serialize(this.Editor);
                w.WriteElementString("Json", json);
            }

            return true;
        }

        protected virtual bool DeserializeEditor(XmlNodeReader r)
        {
            //move to top element
            r.Read();
            //only deserialize it when we have converters
            //the Editor property is readonly on the surface
            if (this.Converters.Count != 0)
            {
                string json = r.ReadElementString("Json");
                JavaScriptSerializer s = new JavaScriptSerializer(new SimpleTypeResolver());
                s.RegisterConverters(this.Converters); //converters registered
                // Assigned through the virtual setter, so a subclass check such as
                // ExtenderCellType's applies to the restored control.
                this.Editor = s.DeserializeObject(json) as WebControl;
            }
            return true;
        }

        /// <summary>
        /// Each extender becomes an Extender element naming its type and assembly. It holds one
        /// child per public property marked ExtenderControlProperty or ExtenderControlEvent whose
        /// value differs from its default; unchanged properties are left out and keep the fresh
        /// instance's default on read.
        /// </summary>
        protected virtual bool SerializeExtenders(System.Xml.XmlTextWriter w)
        {
            foreach (ExtenderControlBase e in this.Extenders)
            {
                w.WriteStartElement("Extender");
                Type t = e.GetType();
                w.WriteAttributeString("class", t.FullName);
                w.WriteAttributeString("assembly", t.Assembly.FullName);
                PropertyDescriptorCollection ps = TypeDescriptor.GetProperties(t);
                foreach (PropertyInfo p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public))
                {
                    PropertyDescriptor dsp = ps[p.Name];
                    if (dsp.Attributes[typeof(ExtenderControlPropertyAttribute)] != null
                        || dsp.Attributes[typeof(ExtenderControlEventAttribute)] != null)
                    {
                        object value = dsp.GetValue(e);
                        if (!Model.Serializer.IsDefaultValue(e, dsp.Name, value))
                        {
                            FarPoint.Web.Spread.Model.Serializer.SerializeObject(value, dsp.Name, w);
                        }
                    }
                }

                w.WriteEndElement();
            }

            return true;
        }

        /// <summary>
        /// Clears the list, then for each Extender element creates the named type, copies its
        /// serialized properties onto it by reflection and appends it, keeping document order.
        /// </summary>
        protected virtual bool DeserializeExtenders(XmlNodeReader r)
        {
            this.Extenders.Clear();
            while (r.Read())
            {
                if (r.NodeType == XmlNodeType.Element)
                {
                    while (r.Name.Equals("Extender"))
                    {
                        r.MoveToAttribute("class");
                        string cn = r.Value;
                        r.MoveToAttribute("assembly");
                        //the converters are under subfolder, otherwise, the assembly can not be loaded in our structure
                        Assembly a = Assembly.Load(r.Value);
                        ExtenderControlBase e = a.CreateInstance(cn) as ExtenderControlBase;
                        if (e == null)
                        {
                            throw new System.Runtime.Serialization.SerializationException("Failed to create extender : " + cn);
                        }

                        // ExtractNode supplies the separate reader walked to its end below; each
                        // child element other than Extender is read as a value and set on the
                        // property of the same name.
                        System.Xml.XmlNodeReader properties = FarPoint.Web.Spread.Model.Serializer.ExtractNode(r);
                        while (!properties.EOF)
                        {
                            if (properties.NodeType == XmlNodeType.Element && !properties.Name.Equals("Extender"))
                            {
                                //attribute
                                string pname = properties.Name;
                                // A value that fails to deserialize, or a property that cannot be
                                // set, is skipped, and the extender keeps its own default.
                                try
                                {
                                    object value = FarPoint.Web.Spread.Model.Serializer.CreateObjectInstanceAndDeserialize(properties, null);
                                    PropertyInfo p = e.GetType().GetProperty(pname);
                                    p.SetValue(e, value, null);
                                }
                                catch (Exception)
                                {
                                    //a bug could cause this exception, n/a
                                }                                
                            }
                            else
                            {
                                properties.Read();
                            }
                        }                        
                        this.Extenders.Add(e);
                    }
                }
            }

            return true;
        }

        #region ICSSClassSupport
        /// <summary>
        /// Applied to the editor inside the container by GetEditorControl and by the IRenderer2
        /// PaintCell; a null or empty value leaves the editor's class as it is.
        /// </summary>
        [FpDescriptionAttribute("ExtenderCellTypeBase.CssClass")]
        [DefaultValue(null)]
        public string CssClass
        {
            get { return this.cssClass; }
            set { this.cssClass = value; }
        }

        string IRenderer2.RendererClientScriptUrl2(RalraNo spread)
        {
            return null;
        }
        #endregion

        /// <summary>
        /// Server-side painting delegates to PaintCell and copies CssClass onto the container's
        /// editor. For a locked cell, or one not in edit mode, it disables the returned control and
        /// makes a Rating editor read-only.
        /// </summary>
        System.Web.UI.Control IRenderer2.PaintCell(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel, bool locked, bool print, bool editMode)
        {
            //this method should only be called on server
            Control c = this.PaintCell(id, parent, style, margin, value, upperLevel);
            ExtenderContainer container = c as ExtenderContainer;
            if (!string.IsNullOrEmpty(this.cssClass) && container != null && container.Editor != null)
            {
                container.Editor.CssClass = this.CssClass;
            }

            // Enabled=false covers any WebControl result, the container included; a LiteralControl
            // is not a WebControl and is returned unchanged.
            if (locked || !editMode)
            {
                WebControl ctrl = c as WebControl;
                if (ctrl != null)
                {
                    ctrl.Enabled = false;
                }

                if (container != null)
                {
                    Rating r = container.Editor as Rating;
                    if (r != null)
                    {
                        r.ReadOnly = true;
                    }
                }
            }

            return c;
        }
    }
}
