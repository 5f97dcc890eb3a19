/*
 * Part of the RalraNo spreadsheet control: it wires the Aggregate event and a print-image hook,
 * lazily builds the client-events and title objects, and creates the row-edit and preview-row
 * template containers as child controls. CreateChildControls rebuilds those containers from the
 * active sheet whenever ASP.NET creates child controls, and the Controls, RowEditTemplate and
 * PreviewRowTemplates getters each call EnsureChildControls so the containers exist before they
 * are read. The rest applies state sent back by the client: an XML node's short attribute codes
 * are copied onto a row-header, column-header or data cell, or onto the title, and a
 * designer-detection property copies request headers into thread-static flags.
 */
namespace FarPoint.Web.Spread 
{
    using System;
    using System.CodeDom;
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Reflection;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Runtime.Versioning;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Web.Configuration;
    using FarPoint.Web.Spread.Design;
    using FarPoint.Web.Spread.Model;
    using System.Xml;
    using System.ComponentModel.Design.Serialization;
	using System.Security.Permissions;

    /// <summary>Represents a Web control that displays spreadsheet data. </summary>    
    public partial class RalraNo : WebControl, IPostBackDataHandler, IPostBackEventHandler, INamingContainer, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation, IInternalCommunication
    {  
        /// <summary>
        /// Looks up localized strings under the base name "FarPoint.Web.Spread.Spread" in the
        /// assembly that holds RalraNo.
        /// </summary>
        internal static ResourceManager spreadRes = new ResourceManager("FarPoint.Web.Spread.Spread", typeof(RalraNo).Assembly);

        /// <summary>For internal use only.</summary>
        public static object Unchanged = new object();

        /// <summary>
        /// The seven scroll bar colors are all Color.Empty, which reads as no color set.
        /// </summary>
        private static readonly Color scrollBar3DLightColor = Color.Empty;

        private static readonly Color scrollBarArrowColor = Color.Empty;

        private static readonly Color scrollBarDarkShadowColor = Color.Empty;

        private static readonly Color scrollBarTrackColor = Color.Empty;

        private static readonly Color scrollBarFaceColor = Color.Empty;

        private static readonly Color scrollBarHighlightColor = Color.Empty;

        private static readonly Color scrollBarShadowColor = Color.Empty;

        private static License license = null;

        private static TitleInfo _DefaultTitleInfo = null;
  
        /// <exclude/>
        protected internal virtual void OnPrintExternalImage(PrintExternalImageEventArgs e)
        {
            if (null != this.PrintExternalImageHandler)
                PrintExternalImageHandler(this, e);
        }

        [Category("Action")]
        [FpDescription("RalraNo.Aggregate")]
        public event AggregateEventHandler Aggregate
        {
            // Synchronized on an instance accessor locks the control instance, so concurrent add
            // and remove calls on one control cannot lose a handler while combining delegates.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.aggregate = (AggregateEventHandler)
                        Delegate.Combine(this.aggregate, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.aggregate = (AggregateEventHandler)
                        Delegate.Remove(this.aggregate, value);
            }
        }

        /// <exclude/>
        protected internal virtual void OnAggregate(AggregateArgs e)
        {
            // Handlers receive this control as the sender and can change the AggregateArgs that
            // the caller reads back.
            if (null != this.aggregate)
                aggregate(this, e);
        }

        /// <summary>Sets a client version of an event. Client Events</summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Category("Behavior")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [TypeConverter(typeof (ExpandableObjectConverter))]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [FpDescription("RalraNo.ClientEvents")]
        public RalraNoClientEvents ClientEvents
        {
            get
            {
                // Created on first read and kept, so every later read returns the same
                // RalraNoClientEvents bound to this control.
                if (this.clientEvents == null)
                    this.clientEvents = new RalraNoClientEvents(this);
                return this.clientEvents;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Appearance")]
        [FpDescription("RalraNo.TitleInfo")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public TitleInfo TitleInfo
        {
            get
            {
                // Reading TitleInfo never returns null: the first read creates the title and gives
                // it the default style.
                if (this.title == null)
                {
                    this.title = new TitleInfo();
                    SetDefaultTitleInfoStyle(this.title);
                }
                return this.title;
            }
        }

        /// <summary>
        /// Defines the default title style: centered text, the sheet's default column-header back
        /// color and extra-large font. A null argument is ignored.
        /// </summary>
        private static void SetDefaultTitleInfoStyle(TitleInfo t)
        {
            if (t == null)
                return;
            t.HorizontalAlign = HorizontalAlign.Center;
            t.BackColor = SheetView.DefaultColumnHeaderBackColor;
            t.Font.Size = FontUnit.XLarge;
        }

        /// <summary>
        /// Returns false for null; otherwise compares the given title's style with a reference
        /// title styled by SetDefaultTitleInfoStyle.
        /// </summary>
        private bool IsDefaultTitleInfoStyle(TitleInfo t)
        {
            if (t == null)
                return false;

            // The reference instance is built once on first use and then shared by all RalraNo
            // instances.
            if (_DefaultTitleInfo == null)
            {
                _DefaultTitleInfo = new TitleInfo();
                SetDefaultTitleInfoStyle(_DefaultTitleInfo);
            }

            return t.IsStyleEquals(_DefaultTitleInfo);
        }

        [Browsable(false)]     
        public RowEditTemplateContainer RowEditTemplate 
        {

            // EnsureChildControls runs first so the container reflects the active sheet's current
            // template settings before it is returned.
            get { EnsureChildControls();  return this.rowEditTemplate;  } 
        }
         /// <summary>
         /// Clears the old children before rebuilding, so containers from an earlier pass are not
         /// left behind beside the new ones. Controls here goes through the override below, and
         /// ASP.NET's guard against re-entering child-control creation keeps that call from
         /// recursing.
         /// </summary>
         protected override void CreateChildControls() 
        {
            Controls.Clear();
            CreateTemplateContainers();

             if (rowEditTemplate != null) 
            {
                Controls.Add(rowEditTemplate);
            }
            PreviewRowTemplateContainer t;              
            // Entries that are not PreviewRowTemplateContainer are skipped; previewRowTemplates is
            // never null here because CreateTemplateContainers assigns a list on both branches.
            foreach (object ctrl in previewRowTemplates) 
            {
                t = ctrl as PreviewRowTemplateContainer;
                if (t != null) { Controls.Add(t); }
            }
            base.CreateChildControls();            
        }

         /// <summary>
         /// Builds containers only from ActiveSheetView; with no active sheet, both the edit
         /// container and the preview list end up empty.
         /// </summary>
         private void  CreateTemplateContainers() 
         {

             SheetView view = ActiveSheetView;
            
            //create the row edit template container for edit row
            if (view != null && view.EnableRowEditTemplate && view.RowEditTemplate != null)
            {
                RowEditTemplateContainer c = new RowEditTemplateContainer(view);
                c.ID = "RowEditTemplateContainer";
                view.RowEditTemplate.InstantiateIn(c);
                rowEditTemplate = c;
            }
            else
            {
                rowEditTemplate = null;
            }

            //create the PreviewRowTemplateContainer for each preview row
            if (view != null && view.PreviewRowVisible && view.PreviewRowTemplate != null)
            {
                this.previewRowTemplates = new ArrayList();
                for (int row = 0; row < view.RowCount; row ++)
                {
                    PreviewRowTemplateContainer t = new PreviewRowTemplateContainer(view, row);
                    // The row index makes each ID unique inside this naming container, for example
                    // row 3 gives "PreviewRowTemplateContainer3".
                    t.ID = "PreviewRowTemplateContainer" + row;
                    view.PreviewRowTemplate.InstantiateIn(t);
                    previewRowTemplates.Add(t);
                }
            }
            else
            {
                previewRowTemplates = new ArrayList();
            }
            

         }
        

         /// <summary>
         /// Any access to Controls first forces child creation, so callers never see the collection
         /// before the template containers have been added.
         /// </summary>
         public override ControlCollection Controls
        {
            get
            {
                EnsureChildControls();
                return base.Controls;
            }
        }
                
        /// <summary>
        /// EditRowHeight of -1 means the edit row gets no explicit height. For example, EditRow 5
        /// with EditRowHeight 40 sets row 5 to 40; with -1, row 5's size is reset to the axis
        /// default.
        /// </summary>
        private void SetEditRowHeight()
        {
            if (this.ActiveSheetView == null) return;
            ISheetAxisModel axisModel = this.ActiveSheetView.RowAxisModel;

            if (axisModel != null)
            {
                if (this.ActiveSheetView.EditRowHeight == -1)
                {
                    axisModel.ResetProperty(this.ActiveSheetView.EditRow, SheetAxisProperty.Size);
                }
                else
                {
                    axisModel.SetSize(this.ActiveSheetView.EditRow, this.ActiveSheetView.EditRowHeight);
                }
            }
            // Reset to -1 in both cases so a stored height is applied once and is not applied
            // again on the next call.
            this.ActiveSheetView.EditRowHeight = -1;
        }
         

        [Browsable(false)]   
        internal ArrayList PreviewRowTemplates
        {
            // Like RowEditTemplate, reading this list triggers child creation first.
            get { EnsureChildControls(); return this.previewRowTemplates; }
        }


        /// <summary>
        /// Uses the enum's integer value as an index, so the array order must match CursorType's
        /// values; a value past the last entry throws IndexOutOfRangeException.
        /// </summary>
        internal static string EnumConvorterToString(CursorType ct)
        {
 
            string[] strArray1 = new string[] { 
                "notset", "auto", "crosshair", "default", "move", "hand", "pointer", "text", "wait", "help", "n-resize", "s-resize", "w-resize", "e-resize", "nw-resize", "sw-resize",
                "ne-resize", "se-resize", "all-scroll", "col-resize", "row-resize", "no-drop", "not-allowed", "progress", "vertical-text"
             };
            return strArray1[(int)ct];
        }

        [ThreadStatic]
        internal static string FpDesignClientLocation = "fpdesign:res:";

        [ThreadStatic]
        internal static bool DisablePostData = false;
        [ThreadStatic]
        internal static bool OnlyPostData = false;

        /// <summary>
        /// This getter also writes the fields FpDesignClientLocation, DisablePostData and
        /// OnlyPostData whenever the user agent contains "SpreadDesigner". They are kept per
        /// thread, so one request's headers reach only the reads that follow this getter on the
        /// thread serving that request, not other requests.
        /// </summary>
        internal static bool InWebBasedDesigner
        {
            get
            {
                HttpContext context = HttpContext.Current;
                if (context != null)
                {
                    try
                    {
                        // A null user agent throws here; the catch below then makes the getter
                        // return false.
                        if (context.Request.UserAgent.Contains("SpreadDesigner"))
                        {
                            // A missing "fp_client" header keeps the default designer location.
                            FpDesignClientLocation = context.Request.Headers["fp_client"] ?? "fpdesign:res:";
                            string disablePostDataText = context.Request.Headers["disable_postdata"];
                            // Convert.ToBoolean returns false for a missing header. Text other
                            // than true or false throws FormatException; the getter then returns
                            // false, while values already written keep their new values.
                            RalraNo.DisablePostData = Convert.ToBoolean(disablePostDataText);
                            disablePostDataText = context.Request.Headers["only_postdata"];

                            RalraNo.OnlyPostData = Convert.ToBoolean(disablePostDataText);
                            return true;
                        }
                        return false;
                    }
                    catch
                    {
                    }
                }
                return false;

            }
        }

        /// <summary>
        /// Holds a style name with its prefix and a flag telling whether it is the default entry.
        /// </summary>
        internal struct CssName
        {
            public string Name;
            public string Prefix;
            public bool IsDefault;

            public CssName(string prefix, string name, bool isDefault)
            {
                 Name = name;
                 Prefix = prefix;
                 IsDefault = isDefault;
            }
        }


        internal static bool InWebBasedDesignerPrintPDF = false;

        #region Client Changed Properties

        /// <summary>
        /// pos picks the cell range: 1 for row header, 2 for column header and 3 for data cells;
        /// any other value leaves cell null and returns false. A node with no attributes returns
        /// true without touching anything.
        /// </summary>
        private bool LoadClientSideCellChanges(System.Xml.XmlNode cellNode, int r, int c, int pos)
        {
            if (cellNode.Attributes.Count <= 0)
                return true;

            bool ret = false;

            try
            {
                FarPoint.Web.Spread.Cell cell = null;
                switch (pos)
                {
                    case 1:
                        cell = ActiveSheetView.RowHeader.Cells[r, c];
                        break;
                    case 2:
                        cell = ActiveSheetView.ColumnHeader.Cells[r, c];
                        break;
                    case 3:
                        cell = ActiveSheetView.Cells[r, c];
                        break;
                }
                // Attributes with names not matched below are ignored.
                if (cell == null) return false;

                // Attributes are applied one at a time, so a bad value such as an unparsable color
                // throws into the catch and returns false, while attributes applied before it keep
                // their changes.
                foreach (XmlAttribute a in cellNode.Attributes)
                {
                    switch (a.Name)
                    {
                        case "bc":
                            string tmp = a.Value;
                            cell.BackColor = System.Drawing.ColorTranslator.FromHtml(tmp);
                            break;
                        case "fc":
                            string tmpfc = a.Value;
                            cell.ForeColor = System.Drawing.ColorTranslator.FromHtml(tmpfc);
                            break;
                        case "ts":
                            cell.TabStop = Convert.ToBoolean(a.Value);
                            break;
                        case "ha":
                            cell.HorizontalAlign = TranslateHorizontalAlign(a.Value);
                            break;
                        case "va":
                            cell.VerticalAlign = TranslateVerticalAlign(a.Value);
                            break;
                        case "lk":
                            cell.Locked = Convert.ToBoolean(a.Value);
                            break;
                        case "fn":
                            cell.Font.Name = a.Value;
                            break;
                        case "fs":
                            // The value is lowercased first. "notset" leaves the size alone, a
                            // plain integer such as "12" becomes 12 pixels, and anything else,
                            // such as "large" or "10pt", is parsed by FontUnit.
                            string tmpfs = a.Value.ToLowerInvariant();
                            if (tmpfs != "notset")
                            {
                                int s = 0;
                                if (int.TryParse(tmpfs, out s))
                                    cell.Font.Size = new FontUnit((double)s, UnitType.Pixel);
                                else
                                    cell.Font.Size = new FontUnit(tmpfs);
                            }
                            break;
                        case "fb":
                            cell.Font.Bold = Convert.ToBoolean(a.Value);
                            break;
                        case "fi":
                            cell.Font.Italic = Convert.ToBoolean(a.Value);
                            break;
                        case "fo":
                            cell.Font.Overline = Convert.ToBoolean(a.Value);
                            break;
                        case "fk":
                            cell.Font.Strikeout = Convert.ToBoolean(a.Value);
                            break;
                        case "fu":
                            cell.Font.Underline = Convert.ToBoolean(a.Value);
                            break;
                    }
                }

                ret = true;
            }
            catch
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Reading TitleInfo here creates the title with default style if none exists yet. Returns
        /// true when there are no attributes or all attributes applied, and false if any value
        /// fails to parse.
        /// </summary>
        private bool LoadClientSideTitleInfoChanges(XmlNode node)
        {
            if (node.Attributes.Count <= 0)
                return true;

            bool ret = false;

            try
            {
                if (this.TitleInfo == null)
                    return false;

                foreach (XmlAttribute a in node.Attributes)
                {
                    switch (a.Name)
                    {
                        case "tx":
                            this.TitleInfo.Text = a.Value;
                            break;
                        case "ht":
                            // Negative heights are clamped, so "-5" becomes 0 pixels; a
                            // non-integer such as "abc" throws and the method returns false.
                            int ht = Math.Max(int.Parse(a.Value), 0);
                            this.TitleInfo.Height = Unit.Pixel(ht);
                            break;
                        case "vs":
                            this.TitleInfo.Visible = Convert.ToBoolean(a.Value);
                            break;
                    }
                }
                ret = true;
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Matching ignores case, so "Center" and "CENTER" both give Center; any unknown text gives
        /// NotSet instead of throwing.
        /// </summary>
        private HorizontalAlign TranslateHorizontalAlign(string strAlign)
        {
            switch (strAlign.ToLowerInvariant())
            {
                case "notset":
                    return HorizontalAlign.NotSet;
                case "left":
                    return HorizontalAlign.Left;
                case "center":
                    return HorizontalAlign.Center;
                case "right":
                    return HorizontalAlign.Right;
                case "justify":
                    return HorizontalAlign.Justify;
            }

            return HorizontalAlign.NotSet;
        }

        /// <summary>
        /// Same rules as the horizontal mapping: case-insensitive, and unknown text gives NotSet.
        /// </summary>
        private VerticalAlign TranslateVerticalAlign(string strAlign)
        {
            switch (strAlign.ToLowerInvariant())
            {
                case "notset":
                    return VerticalAlign.NotSet;
                case "top":
                    return VerticalAlign.Top;
                case "middle":
                    return VerticalAlign.Middle;
                case "bottom":
                    return VerticalAlign.Bottom;
            }

            return VerticalAlign.NotSet;
        }

        #endregion
    }
}
