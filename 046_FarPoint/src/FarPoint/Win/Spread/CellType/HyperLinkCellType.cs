using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Text;
using System.Xml;

namespace FarPoint.Win.Spread.CellType
{
    [FpDescription("HyperLinkCellType")]
    [Serializable()]
    public class HyperLinkCellType : BaseCellType, ISerializeSupport, ISerializable, IReuseEditorControl, IReuseEditorControl2, GrapeCity.Spreadsheet.ICellType, GrapeCity.Spreadsheet.ICellRenderer
    {
        internal FpHyperlink EditorControl = null;

        // imageIndex == -1 none exists
        private int imageIndex = -1;
        private Color linkColor = SystemColors.HotTrack;
        private Color visitedColor = SystemColors.Highlight;

        private string mtext = null;

        private Picture backgroundPict = null;

        // this was modified to hold an array of walues to handle the multiple link area scenario
        private LinkArea[] mlinkAreas = new LinkArea[0];

        // this has been modified to hold an arry of values to handle the multiple link scenario
        private string[] mlinks = new string[0];

        // this arraylist is used to keep track of the tooltips for where we show multiple links
        private string[] linkToolTips = new string[0];

        private StringTrimming trimming = StringTrimming.None;

        // this keeps track of which links have been visited already
        private bool[] visitedLinks = null;

        private const int saveVersion = 3;
        private bool useModelValueAsText = false;

        /// <summary>
        /// Determines whether overflow can be applied by this cell.
        /// </summary>
        /// <returns>If overflow can be applied by this cell, returns true; otherwise, returns false.</returns>
        public override bool CanBeOverflown()
        {
            return true;
        }

        /// <summary>
        /// Returns a copy of the cell type.
        /// </summary>
        /// <returns>The copied cell type.</returns>
        public override object Clone()
        {
            // If base.Clone returns this same instance, the deep-copy steps below must not run, or
            // the instance would overwrite its own state.
            HyperLinkCellType obj = base.Clone() as HyperLinkCellType;
            if (obj == this) {
                return this;
            }
            if (this.BackgroundImage != null)
            {
                obj.BackgroundImage = (Picture)BackgroundImage.Clone();
            }
            // base.Clone gives a shallow copy, so the clone gets its own link array and a new
            // area array, which the loop below fills; it no longer shares them with this instance.
            obj.mlinks = mlinks == null ? null : (string[])mlinks.Clone();
            obj.mlinkAreas = new LinkArea[mlinkAreas.Length];
            for (int i = 0; i < mlinkAreas.Length; i++)
            {
                if (!mlinkAreas[i].IsEmpty)
                {
                    obj.LinkAreas[i] = new LinkArea(mlinkAreas[i].Start, mlinkAreas[i].Length);
                }
            }

            return obj;
        }

        /// <summary>
        /// Instantiates a new instance of the HyperLinkCellType class.
        /// </summary>
        public HyperLinkCellType()
        {
        }

        /// <summary>
        /// Instantiates a new instance of the HyperLinkCellType class with the specified settings.
        /// This constructor performs a deep copy.
        /// </summary>
        /// <param name="c">The cell type based on this instance.</param>
        public HyperLinkCellType(HyperLinkCellType c)
        {
            linkColor = c.linkColor;
            this.imageIndex = c.imageIndex;
            visitedColor = c.visitedColor;
            mtext = c.mtext;
            // The picture is shared by reference and not cloned, unlike in Clone.
            backgroundPict = c.backgroundPict;
            mlinkAreas = (LinkArea[])c.mlinkAreas.Clone();
            mlinks = (string[])c.mlinks.Clone();
            linkToolTips = (string[])c.linkToolTips.Clone();
            trimming = c.trimming;
            useModelValueAsText = c.useModelValueAsText;
            visitedLinks = c.visitedLinks != null ? (bool[])c.visitedLinks.Clone() : null;
        }

        // for serialize
        protected HyperLinkCellType(SerializationInfo info, StreamingContext context)
        {
            // Determine the saveVersion used to serialize this variable
            int sv = info.GetInt32("HyperLinkCellType_saveVersion");
            LinkColor = (Color)info.GetValue("mlinkColor", typeof(Color));
            imageIndex = info.GetInt32("imageIndex");
            VisitedLinkColor = (Color)info.GetValue("visitedColor", typeof(Color));
            Text = (string)info.GetValue("mtext", typeof(string));
            BackgroundImage = (Picture)info.GetValue("backgroundPict", typeof(Picture));
            // this is for backwards compatibility, with only one link
            if (sv > 0)
            {
                mlinkAreas = (LinkArea[])info.GetValue("mlinkAreas", typeof(LinkArea[]));
                mlinks = (string[])info.GetValue("mlinks", typeof(string[]));
            }
            else
            {
                // Older streams hold one link and one area. They are wrapped into one-element
                // arrays so the rest of the class can index [0].
                mlinks = new string[] { (string)info.GetValue("mlink", typeof(string)) };
                mlinkAreas = new LinkArea[] { (LinkArea)info.GetValue("mlinkArea", typeof(LinkArea)) };
            }
            // link tooltips were not saved until sv > 1
            if (sv > 1)
            {
                linkToolTips = (string[])info.GetValue("linkToolTips", typeof(string[]));
            }
            // string trimming was not saved until sv > 1
            if (sv > 1)
            {
                this.trimming = (StringTrimming)info.GetValue("trimming", typeof(System.Drawing.StringTrimming));
            }
            // Previous versions of Spread do not have the useModelValueAsText setting 
            // It deafults to false for backwards compatibility
            
            if (sv > 2)
            {                
                useModelValueAsText = info.GetBoolean("useModelValueAsText");
                visitedLinks = (bool[])info.GetValue("visitedLinks", typeof(bool[]));
            }
        }

        bool GrapeCity.Spreadsheet.ICellRenderer.Draw(GrapeCity.Spreadsheet.Printing.PrintingContext context, ref GrapeCity.Spreadsheet.CfExecutedResult cfResult, object value, GrapeCity.Drawing.Rectangle clipBounds)
        {
            PaintCellToBitmap(context, ref cfResult, value, clipBounds, null);
            return true;
        }
        #region ISerialize Implementation
        /// <summary>
        /// Prepares object data to be serialized.
        /// </summary>
        /// <param name="info">Data variables to be serialized.</param>
        /// <param name="context">A streaming context.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true), SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            //Serialize the data variables.
            info.AddValue("HyperLinkCellType_saveVersion", saveVersion);
            info.AddValue("mlinkColor", linkColor);
            info.AddValue("imageIndex", imageIndex);
            info.AddValue("visitedColor", visitedColor);
            info.AddValue("mtext", mtext);
            info.AddValue("backgroundPict", backgroundPict);
            info.AddValue("mlinks", mlinks);
            info.AddValue("mlinkAreas", mlinkAreas);
            info.AddValue("linkToolTips", linkToolTips);
            info.AddValue("trimming", trimming);
            info.AddValue("useModelValueAsText", useModelValueAsText);
            info.AddValue("visitedLinks", visitedLinks);            
        }
        #endregion

        /// <summary>
        /// Gets or sets the picture to display in the background of the hyperlink.
        /// </summary>
        /// <value>The picture to display in the background of the hyperlink.</value>
        [FpDescription("HyperLinkCellType.BackgroundImage")]
        public Picture BackgroundImage
        {
            get
            {
                return backgroundPict;
            }
            set
            {
                backgroundPict = value;
                // update the control if one exists
                if (EditorControl != null)
                {
                    EditorControl.Picture = backgroundPict;
                }
            }
        }

        private bool ShouldSerializeBackgroundImage()
        {
            if (backgroundPict == null)
            {
                return false;
            }
            return ShouldSerializeFarPointPicture(backgroundPict);
        }

        /// <summary>
        /// get backing store for the collection of links (Obsolete) Must remain around for serialization compatibility.
        /// </summary>
        [Browsable(false), DefaultValue(null)]
        [FpDescription("HyperLinkCellType.Link")]
        public string Link
        {
            get
            {
                if (mlinks.Length > 0)
                    return mlinks[0];
                else
                    return null;
            }
            set
            {
                // A visited flag is cleared only when the new URL differs from the old one,
                // ignoring case. Re-setting the same link keeps its visited state.
                if (value != null && mlinks != null && mlinks.Length > 0 && visitedLinks != null && visitedLinks.Length > 0 &&!value.Equals(mlinks[0], StringComparison.OrdinalIgnoreCase))
                {
                    visitedLinks[0] = false;
                }
                
                // An empty array grows to one element, so this setter is enough to turn an unset
                // cell into a single-link cell.
                if (mlinks.Length > 0)
                    mlinks[0] = value;
                else
                    mlinks = new string[] { value };
                if (EditorControl != null)
                {
                    if (EditorControl.Links.Length != 0)
                        EditorControl.Links[0] = value;
                    else
                        EditorControl.Links = new string[] { value };
                }
            }
        }
        /// <summary>
        /// Gets or sets the area of the FpHyperlink object that contains the hyperlink.
        /// </summary>
        /// <value>The area of the FpHyperlink object that contains the hyperlink</value>
        /// <exception cref="System.ArgumentException">Negative link area start or length</exception>
        /// <remarks>The value of a LinkArea must never be negative. The link length must not extend past the end of the
        /// current text, nor can a link be defined using a zero length string.
        /// <para>The link area defines the portion of the current text that is underlined and colored to specify of a link. This
        /// portion can be set programmatically, or can be set in the Links tab of the Hyperlink Editor at design time.</para></remarks>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [FpDescription("HyperLinkCellType.LinkArea")]
        public LinkArea LinkArea
        {
            get
            {
                if (mlinkAreas.Length > 0)
                    return mlinkAreas[0];
                else
                    return new LinkArea(0, 0);
            }
            set
            {
                if (value.Start < 0)
                    throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.NegativeLinkAreaStart"));
                if (value.Length < 0)
                    throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.NegativeLinkLength"));
                // check to see if the value.Start is greater than the size of the mtext
                if (!useModelValueAsText && mtext != null && value.Start + value.Length > mtext.Length)
                    throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.LinkLengthExceedTextLength"));
                if (mlinkAreas.Length > 0)
                    mlinkAreas[0] = value;
                else
                    mlinkAreas = new LinkArea[] { value };

                if (EditorControl != null)
                {
                    if (EditorControl.LinkAreas.Length != 0)
                        EditorControl.LinkAreas[0] = mlinkAreas[0];
                    else
                        EditorControl.LinkAreas = new LinkArea[] { value };
                }
            }
        }
        /// <summary>
        /// Returns true if any link is non-empty. All-null or all-empty arrays are not written, and
        /// the loop stops at the first real link.
        /// </summary>
        private bool ShouldSerializeLinks()
        {
            bool returnValue = (mlinks != null && mlinks.Length > 0);
            for (int i = 0; mlinks != null && i < mlinks.Length; i++)
            {
                if ((mlinks[i] == null || mlinks[i].Length == 0))
                {
                    returnValue = false;
                }
                else
                {
                    returnValue = true;
                    break;
                }
            }

            return returnValue;

        }

        /// <summary>
        /// Gets or sets the URL location of the hyperlink.
        /// </summary>
        [FpDescription("HyperLinkCellType.Link")]
        public string[] Links
        {
            get
            {
                return mlinks;
            }
            set
            {
                // Only indexes present in the old links, the new links and the visited array are
                // compared. Visited states beyond those indexes are left unchanged.
                if (value != null && mlinks != null && visitedLinks!= null)
                {
                    for (int i=0; i < value.Length; i++)
                    {
                        if (i < mlinks.Length && i < visitedLinks.Length && value[i] != null && !value[i].Equals(mlinks[i], StringComparison.OrdinalIgnoreCase))
                        {
                            visitedLinks[i] = false;
                        }
                    }
                }
                // The caller's array is stored as is, not copied, so later changes to it show
                // through.
                mlinks = value;
                if (EditorControl != null)
                {
                    EditorControl.Links = mlinks;
                }
            }
        }

        /// <summary>
        /// Gets or sets an array of tooltips that is used when multiple links are set up in the control.
        /// </summary>
        [FpDescription("HyperLinkCellType.LinkToolTips")]
        public string[] LinkToolTips
        {
            get
            {
                return linkToolTips;
            }
            set
            {
                linkToolTips = value;
            }
        }


        private bool ShouldSerializeLinkToolTips()
        {
            bool returnValue = (linkToolTips != null && linkToolTips.Length > 0);
            for (int i = 0; i < linkToolTips.Length; i++)
            {
                if (linkToolTips[i] == null)
                {
                    returnValue = false;
                }
                else
                {
                    returnValue = true;
                    break;
                }
            }

            return returnValue;

        }
        /// <summary>
        /// Gets or sets the StringTrimming setting.
        /// </summary>
        /// <value>The StringTrimming setting.</value>
        [FpDescription("EditBaseCellType.StringTrim"), DefaultValue(StringTrimming.None)]
        public StringTrimming StringTrim
        {
            get
            {
                return trimming;
            }
            set
            {
                trimming = value;
            }
        }

        /// <summary>
        /// Gets or sets the text of the hyperlink.
        /// </summary>
        /// <value>The text of the hyperlink.</value>
        [FpDescription("HyperLinkCellType.Text"), DefaultValue(null)]
        public string Text
        {
            get
            {
                return mtext;
            }
            set
            {
                mtext = value;
                // update the control if one exists
                if (EditorControl != null)
                {
                    EditorControl.Text = mtext;
                }
            }
        }

        /// <overload>
        /// Gets or sets the color of text in the visited link.
        /// </overload>
        /// <summary>
        /// Gets or sets the color of text in the visited link.
        /// </summary>
        /// <value>The color of text in the visited link.</value>
        /// 
        [FpDescription("HyperLinkCellType.VisitedLinkColor")]
        [DefaultValue(typeof(Color), "Highlight")]
        public Color VisitedLinkColor
        {
            get
            {
                return visitedColor;
            }
            set
            {
                visitedColor = value;
                // update the control if one exists
                if (EditorControl != null)
                {
                    EditorControl.VisitedLinkColor = visitedColor;
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of text in the link.
        /// </summary> 
        /// <value>The color of text in the link.</value>
        [FpDescription("HyperLinkCellType.LinkColor")]
        [DefaultValue(typeof(Color), "HotTrack")]
        public Color LinkColor
        {
            get
            {
                return linkColor;
            }
            set
            {
                linkColor = value;
                // update the control if one exists
                if (EditorControl != null)
                {
                    EditorControl.LinkColor = linkColor;
                }
            }
        }

        /// <summary>
        /// Used internally to determine whether to serialize this value.
        /// </summary>
        private bool ShouldSerializeUseModelValueAsText()
        {
            return this.useModelValueAsText;
        }

        private bool ShouldSerializeLinkAreas()
        {
            bool returnValue = (mlinkAreas != null && mlinkAreas.Length > 0);
            for (int i = 0; mlinkAreas != null && i < mlinkAreas.Length; i++)
            {
                // An area of (0, 0) counts as unset. The arrays are saved only if at least one
                // area is not (0, 0).
                if (mlinkAreas[i].Start == 0 && mlinkAreas[i].Length == 0)
                {
                    returnValue = false;
                }
                else
                {
                    returnValue = true;
                    break;
                }
            }
            return returnValue;
        }
        /// <summary>
        /// Gets or sets link areas of the FpHyperlink object that contains the hyperlinks in an array.
        /// </summary>
        /// <value>An array of the link areas of the FpHyperlink object.</value>
        [FpDescription("HyperLinkCellType.LinkArea")]
        [Editor(typeof(FarPoint.Win.Spread.Design.CustomLinkAreaEditor), typeof(UITypeEditor))]
        public LinkArea[] LinkAreas
        {
            get
            {
                return this.mlinkAreas;
            }
            set
            {
                if (value != null)
                {
                    foreach (LinkArea area in value)
                    {
                        if (area.Start < 0)
                            throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.NegativeLinkAreaStart"));
                        if (area.Length < 0)
                            throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.NegativeLinkLength"));
                        // check to see if the value.Start is greater than the size of the mtext
                        if (!useModelValueAsText && mtext != null && area.Start + area.Length > mtext.Length)
                            throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.LinkLengthExceedTextLength"));
                    }
                }
                mlinkAreas = value;
                // also set it on the editor if one exists
                if (EditorControl != null) EditorControl.LinkAreas = mlinkAreas;
            }
        }

        /// <summary>
        /// Converts a value into a string.
        /// </summary>
        /// <param name="o">An object to convert.</param>
        /// <returns>A string that represents the converted value.</returns>
        public override string Format(object o)
        {
            // In model-value mode the cell value is the display text. Otherwise the value is the
            // array of visited flags, formatted as comma-separated "True" and "False".
            if (this.useModelValueAsText)
            {
                if (o is string)
                    return (string)o;
                if (o is GrapeCity.CalcEngine.CalcError)
                {
                    GrapeCity.CalcEngine.CalcError v = (GrapeCity.CalcEngine.CalcError)o;
                    return GrapeCity.CalcEngine.FormulaEngine.UnparseError(v);
                }
                if (o != null)
                    return o.ToString();

                return string.Empty;
            }
            if (o is bool[])
            {
                StringBuilder sb = new StringBuilder();
                bool[] boolValues = o as bool[];
                for (int i = 0; i < boolValues.Length; i++)
                {
                    sb.Append(boolValues[i].ToString());
                    if (i < boolValues.Length - 1)
                    {
                        sb.Append(",");
                    }
                }
                return sb.ToString();
            }
            return string.Empty;
        }
        /// <summary>
        /// Converts a value of type String to the value type of the cell type.
        /// </summary>
        /// <param name="s">A value to convert.</param>
        /// <returns>An object of the value type of the cell.</returns>
        public override object Parse(string s)
        {
            if (this.useModelValueAsText)
                return s;

            // Null or empty input gives a null value, meaning no link has been visited.
            if (s == null || s.Length == 0)
                return null;

            string[] strValues = s.Split(',');
            ArrayList list = new ArrayList();
            foreach (string str in strValues)
            {
                bool value;
                try
                {
                    value = Boolean.Parse(str);
                }
                catch (Exception)
                {
                    // One bad item makes the whole string parse to null instead of a partial
                    // array.
                    return null;
                }
                list.Add(value);
            }
            bool[] boolValues = new bool[list.Count];
            list.CopyTo(boolValues);
            return boolValues;
        }

        /// <summary>
        /// Converts a value from an enumerated type to a horizontal alignment.
        /// </summary>
        /// <param name="alignment">One of the enumeration values that specifies a cell's horizontal alignment.</param>
        /// <returns>The horizontal alignment of the hyperlink.</returns>
        protected internal virtual HorizontalAlignment ToHorizontalAlignment(CellHorizontalAlignment alignment)
        {
            switch (alignment)
            {
                case CellHorizontalAlignment.Left:
                    return HorizontalAlignment.Left;
                case CellHorizontalAlignment.Center:
                    return HorizontalAlignment.Center;
                case CellHorizontalAlignment.Right:
                    return HorizontalAlignment.Right;
                case CellHorizontalAlignment.Justify:
                    return HorizontalAlignment.Left;
                case CellHorizontalAlignment.Distributed:
                    return HorizontalAlignment.Left;
                default:
                    return HorizontalAlignment.Left;
            }
        }

        /// <summary>
        /// Converts a value from an enumerated type to a vertical alignment.
        /// </summary>
        /// <param name="alignment">One of the enumeration values that specifies a cell's vertical alignment.</param>
        /// <returns>The vertical alignment of the hyperlink.</returns>
        protected internal virtual VerticalAlignment ToVerticalAlignment(CellVerticalAlignment alignment)
        {
            switch (alignment)
            {
                case CellVerticalAlignment.Top:
                    return VerticalAlignment.Top;
                case CellVerticalAlignment.Center:
                    return VerticalAlignment.Center;
                case CellVerticalAlignment.Bottom:
                    return VerticalAlignment.Bottom;
                case CellVerticalAlignment.Justify:
                    return VerticalAlignment.Top;
                case CellVerticalAlignment.Distributed:
                    return VerticalAlignment.Top;
                default:
                    return VerticalAlignment.Top;
            }
        }

        /// <summary>
        /// Gets the control used to edit the value of the cell type.
        /// </summary>
        /// <param name="appearance">The cell's current appearance.</param>
        /// <param name="zoomFactor">The <see cref="FarPoint.Win.Spread.SheetView.ZoomFactor" /> property value.</param>
        /// <returns>A control used to edit the value of the cell type.</returns>
        public override Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            FpHyperlink editor = new FpHyperlink();
            InitializeEditorControl(editor, appearance, zoomFactor);
            return editor;
        }

        /// <summary>
        /// Retrieves the value being edited, in internal editor format, from the specified editor.
        /// </summary>
        /// <returns>A value representing the edited text, in <b>String</b> format.</returns>
        public override object GetEditorValue()
        {
            if (EditorControl != null && (!EditorControl.IsDisposed))
            {
                if (this.useModelValueAsText)
                {
                    // In model-value mode the visited states live on the cell type, because the
                    // cell value is taken up by the text.
                    visitedLinks = EditorControl.LinksVisited;
                    return EditorControl.Text;
                }
                return EditorControl.LinksVisited;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Sets the value to be displayed by the editor.
        /// </summary>
        /// <param name="value">An object that specifies the value being edited.</param>
        public override void SetEditorValue(object value)
        {
            if (EditorControl == null)
                return;

            int index = 0;
            if (this.useModelValueAsText)
            {
                EditorControl.Text = value != null ? Format(value) : null;
                // Makes sure at least one visited flag exists for the first link.
                if (EditorControl.LinksVisited == null || EditorControl.LinksVisited.Length == 0)
                {
                    EditorControl.LinksVisited = new bool[1];
                }
            }
            else
            {
                if (value is bool[])
                {
                    bool[] items = (bool[])value;
                    // The array is reallocated only when it is too short. Longer existing arrays
                    // keep their extra trailing entries.
                    if (EditorControl.LinksVisited == null || EditorControl.LinksVisited.Length < items.Length)
                        EditorControl.LinksVisited = new bool[items.Length];
                    foreach (bool bval in items)
                    {
                        EditorControl.LinksVisited[index++] = Convert.ToBoolean(bval, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                else if (value is bool)
                {
                    // This reads LinksVisited.Length without a null check, unlike the bool[]
                    // branch, so it relies on the editor always holding an array.
                    if (EditorControl.LinksVisited.Length > 0)
                    {
                       EditorControl.LinksVisited[0] = Convert.ToBoolean(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        EditorControl.LinksVisited = new bool[] { Convert.ToBoolean(value, System.Globalization.CultureInfo.InvariantCulture) };
                    }

                }
                else
                {
                    if (EditorControl.LinksVisited.Length > 0)
                    {
                        EditorControl.LinksVisited[0] = false;
                    }
                    else
                    {
                        EditorControl.LinksVisited = new bool[1];
                    }
                }
            }
        }
         /// <summary>
        /// Starts the editing mode at the specified location under the specified conditions.
        /// </summary>
        /// <param name="e">The mouse event.</param>
        /// <param name="selectAll">True to select all of the text in the control when editing starts, or false to place the insertion point at the beginning of the text.</param>
        /// <param name="autoClipboard">true to automatically copy and paste the selected cell's value <see cref="System.Windows.Forms.Clipboard" /> when editing starts; false to require that the user implicitly invoke the Clipboard copy-paste functionality.</param>
        /// <remarks>There is only one <see cref="System.Windows.Forms.MouseEventArgs" /> when mouse clicking. A double-click generates two <see cref="System.Windows.Forms.MouseEventArgs" />, one for the first click and another for the second click.
        /// <para class="caution"><b>Caution</b>   When overriding this method, than you must also call the StartEditing method of the base class with the same parameters. There is a reference for this class and the reference to this base class can be retrieved using the CellType property of the SheetView class.</para></remarks>
        public override void StartEditing(EventArgs e, bool selectAll, bool autoClipboard)
        {
        }

        /// <summary>
        /// Cancels the edit and resets the edited value.
        /// </summary>
        public override void CancelEditing()
        {
            FireEditingCanceled();
            if (EditorControl != null)
            {
                // If we have a background image, we need to unhook from the picture when changing focus.
                EditorControl.Picture = null;
                EditorControl = null;
            }
        }
         /// <summary>
        /// Determines whether the changes stick when the editor value is saved to the cell type.
        /// </summary>
        /// <returns>Returns true when successful; otherwise, returns false and the changes do not stick in internal modal form.</returns>
        public override bool StopEditing()
        {
            FireEditingStopped();
            if (EditorControl != null)
            {
                // If we have a background image, we need to unhook from the picture when changing focus.
                EditorControl.Picture = null;
                EditorControl = null;
            }
            return true;
        }

        /// <summary>
        /// Gets whether the key is reserved.
        /// </summary>
        /// <param name="e">The key event arguments.</param>
        /// <returns>Always returns false.</returns>
        public override bool IsReservedKey(KeyEventArgs e)
        {
            return false;
        }

        /// <summary>
        /// Gets the reserved location.
        /// </summary>
        /// <param name="g">A graphics object.</param>
        /// <param name="x">The mouse pointer's horizontal position.</param>
        /// <param name="y">The mouse pointer's vertical position.</param>
        /// <param name="rc">That available cell area.</param>
        /// <param name="appearance">The cell's current appearance.</param>
        /// <param name="value">The cell value.</param>
        /// <param name="zoomFactor">The <see cref="FarPoint.Win.Spread.SheetView.ZoomFactor" /> property value.</param>
        /// <returns>Returns the cell type object if the cell is a hyperlink; otherwise, returns null.</returns>
        public override object IsReservedLocation(Graphics g, int x, int y, Rectangle rc, Appearance appearance, object value, float zoomFactor)
        {
            // Hit-testing uses the area inside the padding, the same area PaintCell draws in, so
            // the hot spots match what is drawn.
            rc = GetInnerRectangle(appearance.CellPadding, rc, zoomFactor);
            if (rc == Rectangle.Empty)
                return null;
            string t = GetValueText(value);
            string text = null;
            // With no text and no background image, the first URL is shown as the text, the same
            // rule PaintCell and GetDisplayLink use.
            if (t == null || t.Length == 0)
            {
                if ((backgroundPict == null) || (backgroundPict.Image == null))
                {
                    text = ((this.mlinks != null) && (this.mlinks.Length > 0)) ? this.mlinks[0] : null;
                }
            }
            else
            {
                text = t;
            }
            Font f = appearance.Font;
            // A scaled font is made only when there is text to measure, so disposal depends on the
            // same condition.
            bool disposeFont = zoomFactor != 1f && !string.IsNullOrEmpty(text);
            if (disposeFont)
                f = FontScaler.Scale(f, zoomFactor);

            object result = null;
            // IsPointInLink returns -1 when the point is in no link. Any other index makes this
            // cell type handle the location.
            if (FpHyperlink.IsPointInLink(g, x, y, rc, text, f, ToHorizontalAlignment(appearance.HorizontalAlignment), ToVerticalAlignment(appearance.VerticalAlignment), this.mlinkAreas, backgroundPict, appearance.RightToLeft) != -1)
                result = this;

            // delete the font if we created it
            if (disposeFont)
            {
                f.Dispose();
                f = null;
            }
            return result;
        }

        /// <summary>
        /// Gets the reserved cursor.
        /// </summary>
        /// <param name="o">The cell value.</param>
        /// <returns>The current cursor being used.</returns>
        public override Cursor GetReservedCursor(object o)
        {
            return Cursors.Hand;
        }

        /// <summary>
        /// Paints a cell.
        /// </summary>
        /// <param name="g">The graphics surface.</param>
        /// <param name="r">The area used for drawing the text.</param>
        /// <param name="appearance">The cell's current appearance.</param>
        /// <param name="value">The value to use for drawing.</param>
        /// <param name="isSelected">true if the cell is being drawn and is selected; otherwise false.</param>
        /// <param name="isLocked">true indicates the cell is locked; otherwise, false.</param>
        /// <param name="zoomFactor">The <see cref="FarPoint.Win.Spread.SheetView.ZoomFactor" /> property value.</param>
        public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            // A string value is the stored form of the visited flags, so it is parsed back to
            // bool[] before painting.
            if (value is string)
            {
                value = Parse((string)value);
            }
            bool[] visitedLink = null;
            if (!useModelValueAsText)
            {
                if (value != null && value is bool[])
                {
                    visitedLink = (bool[])value;
                }
            }
            else
            {
                // In model-value mode the value holds the text, so the visited states come from
                // this cell type instead.
                visitedLink = this.visitedLinks;
            }
            // paint the background
            Color foreColor = appearance.ForeColor;
            Color backColor = appearance.BackColor;
            // get the lock colors if locked 
            if (isLocked)
            {
                if (!appearance.LockBackColor.IsEmpty)
                    backColor = appearance.LockBackColor;
                if (!appearance.LockForeColor.IsEmpty)
                    foreColor = appearance.LockForeColor;
            }
            // get the selection color if selected
            if (isSelected)
            {
                if (!appearance.SelectionBackColor.IsEmpty)
                    backColor = appearance.SelectionBackColor;
                if (!appearance.SelectionForeColor.IsEmpty)
                    foreColor = appearance.SelectionForeColor;
            }

            bool isUsedConditionalFormatField = false;
            // get the conditional formatting rule
            isUsedConditionalFormatField = (ConditionalFormattingUtils.IsUsedForeColorFromConditionalFormatting(appearance, ExtraRendererSettings, value, ref foreColor));

            using (SolidBrush brush = new SolidBrush(backColor))
                g.FillRectangle(brush, r);
            r = GetInnerRectangle(appearance.CellPadding, r, zoomFactor);
            if (r == Rectangle.Empty)
                return;
            // The clip is added to a saved state, so Restore below removes it. The early return
            // above happens before Save, so no unmatched state is left.
            GraphicsState state = g.Save();
            g.IntersectClip(r);

            // create a font for drawing the text
            Font f = appearance.Font;
            if (f == null)
                f = Control.DefaultFont;
            if (zoomFactor != 1f)
                f = FontScaler.Scale(f, zoomFactor);

            string text = null;

            if (this.backgroundPict != null) backgroundPict.Paint(g, r.X, r.Y, r.Width, r.Height, appearance.IsGrayscale);

            RectangleF clipRect = r;

            // Hyperlink type supports to the text format. So it can be affect to the behavior of painting.
            string sText = GetValueText(value);
            // A conditional format that paints its own content, such as data bars or icons, can
            // narrow clipRect. When it reports that it replaced the text, the link text is
            // suppressed.
            if (PaintEnhancedConditionalFormat(g, r, appearance, value, isSelected, isLocked, zoomFactor, ref clipRect))
                sText = null;

            r = Rectangle.Round(clipRect);

            if (sText == null || sText.Length == 0)
            {
                if ((backgroundPict == null) || (backgroundPict.Image == null))
                {
                    text = ((this.mlinks != null) && (this.mlinks.Length > 0)) ? this.mlinks[0] : null;
                }
            }
            else
            {
                text = sText;
            }
            // Visited flags are matched to links by index. A null array means no link is shown as
            // visited.
            FpHyperlink.DoPaint(g, r, text, Color.Empty, foreColor, f, ToHorizontalAlignment(appearance.HorizontalAlignment), ToVerticalAlignment(appearance.VerticalAlignment), this.mlinkAreas, linkColor, visitedColor, null, visitedLink, isLocked, appearance.RightToLeft, this.trimming, appearance.IsGrayscale);
            g.Restore(state);
            // delete the font if we created it
            if (zoomFactor != 1f)
            {
                f.Dispose();
                f = null;
            }
        }

        /// <summary>
        /// Measures the cell's minimum and maximum widths and heights.
        /// </summary>
        /// <param name="g">The graphics surface.</param>
        /// <param name="size">The size of the cell to measure.</param>
        /// <param name="appearance">The cell's current appearance.</param>
        /// <param name="value">The value to use for drawing.</param>
        /// <param name="zoomFactor">The <see cref="FarPoint.Win.Spread.SheetView.ZoomFactor" /> property value.</param>
        /// <returns>The size (width/height) of the cell.</returns>
        public override Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
        {
            size = GetPaddedRectangle(appearance.CellPadding, new Rectangle(Point.Empty, size), zoomFactor, false).Size;
            string t = GetValueText(value);
            string text = t;
            if (t == null || t.Length == 0)
            {
                text = (mlinks != null && mlinks.Length > 0) ? mlinks[0] : null;
            }
            if (text != null)
            {
                string[] a = FarPoint.Win.Spread.Model.SpreadSerializer.SplitTextRows(text.ToString(), "\r\n", null, null, -1);
                int lineNum = 0;

                int preferredWidth = 0;
                foreach (string str in a)
                {
                    // get the preferred width of each line int length
                    preferredWidth = Math.Max(preferredWidth, (int)(FpHyperlink.GetPreferredSize(g, appearance.Font, str).Width * zoomFactor)) + 1;
                    switch (ToHorizontalAlignment(appearance.HorizontalAlignment))
                    {
                        // Left and right alignment add 3 pixels per line for the underline. Center
                        // adds nothing.
                        case HorizontalAlignment.Left:
                        //add "dot" for underline space
                        case HorizontalAlignment.Right:
                            //add "dot" for underline space
                            preferredWidth += 3;
                            break;
                    }
                }
                // The height comes from a full text measurement, which takes wrapping and trimming
                // into account, while the width comes from the widest line.
                lineNum = GetHeightForText(g, size, appearance, zoomFactor, value).Height;
                size.Height = lineNum;
                size.Width = preferredWidth;
            }
            else
            {
                size = GetHeightForText(g, size, appearance, zoomFactor, value);
            }
            ExtraRendererSettings ers = ExtraRendererSettings;
            if (ers != null)
            {
                IPrePaintTextConditionalFormattingRule paintTextRule = ers.PrePaintTextDecorator;
                if (paintTextRule is PrePaintTextConditionalFormattingRule)
                {
                    size = ((PrePaintTextConditionalFormattingRule)paintTextRule).GetPreferredSize(g, size, appearance, value, zoomFactor, paintTextRule.ShowConditionalFormatOnly, ers.ExecutedResult);
                }
                else if (paintTextRule != null)
                {
                    size = paintTextRule.GetPreferredSize(g, size, appearance, value, zoomFactor, paintTextRule.ShowConditionalFormatOnly);
                }
            }
            size = GetSizeWithPadding(size, appearance.CellPadding, zoomFactor);
            return size;
        }

       private Size GetHeightForText(Graphics g, Size size, Appearance appearance, float zoomFactor, object value)
        {
            string t = GetValueText(value);
            String text = t;
            if (t == null || t.Length == 0)
            {
                text = (mlinks != null && mlinks.Length > 0) ? mlinks[0] : null;
            }

            // When the appearance has no font, a new "System" 10 font is created here and never
            // disposed.
            Font f = appearance.Font != null ? appearance.Font : new Font("System", 10);
            if (zoomFactor != 1f)
                f = FontScaler.Scale(f, zoomFactor);
            // The text is measured with the underlined font because links are drawn underlined.
            Font fActual = new Font(f, f.Style | FontStyle.Underline);
            FarPoint.Win.Text.DrawTextArgs d = new FarPoint.Win.Text.DrawTextArgs(g, text, fActual, Color.Empty, new RectangleF(0, 0, size.Width, size.Height))
            {
                HorizontalAlignment = this.ToHorizontalAlignment(appearance.HorizontalAlignment),
                VerticalAlignment = this.ToVerticalAlignment(appearance.VerticalAlignment),
                StringTrimming = this.trimming,
                RightToLeft = appearance.RightToLeft,
                GetPreferredSizeDirection = appearance.AutoSizeDirection
            };
            SizeF ns = FarPoint.Win.Text.TextHelper.Measure(d);
            fActual.Dispose();
            fActual = null;
            // Sizes are rounded up, so fractional text never gets clipped. For example, 40.2 x
            // 13.1 gives 41 x 14.
            size = new Size((int)Math.Ceiling(ns.Width), (int)Math.Ceiling(ns.Height));

            if (zoomFactor != 1f)
            {
                f.Dispose();
                f = null;
            }
            return size;
        }

        /// <summary>
        /// Writes the unique properties for this derived cell type to the specified XML stream.
        /// </summary>
        /// <param name="w">The XML stream to use when writing the derived cell type.</param>
        /// <returns>true if the write is successful; otherwise, false.</returns>
        public virtual bool Serialize(XmlTextWriter w)
        {
            if (backgroundPict != null)
                Serializer.SerializeObject(backgroundPict, "BackgroundImage", w);

            if (ShouldSerializeLinks())
            {
                w.WriteStartElement("Links");
                for (int i = 0; i < mlinks.Length; i++)
                {
                    // Empty entries are dropped, so link indexes after a gap shift down on reload
                    // and no longer line up with their areas.
                    if (mlinks[i] != null && mlinks[i].Length > 0)
                        Serializer.SerializeString(mlinks[i], "Link", w);
                }
                w.WriteEndElement();
            }

            if (ShouldSerializeLinkToolTips())
            {
                w.WriteStartElement("LinkToolTips");
                for (int i = 0; i < linkToolTips.Length; i++)
                {
                    if (linkToolTips[i] != null)
                        Serializer.SerializeString(linkToolTips[i], "LinkToolTip", w);
                }
                w.WriteEndElement();
            }

            if (mtext != null && mtext.Length > 0)
                Serializer.SerializeString(mtext, "Text", w);

             // The visited colour, trim and link colour are always written. The loader depends on
             // the LinkColor end tag to commit the links and areas.
             Serializer.SerializeColor(visitedColor, "VisitedLinkColor", w);

            if (ShouldSerializeLinkAreas())
            {
                w.WriteStartElement("LinkAreas");
                for (int i = 0; i < this.mlinkAreas.Length; i++)
                {
                    w.WriteStartElement("LinkArea");
                    w.WriteElementString("Start", this.mlinkAreas[i].Start.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    w.WriteElementString("Length", this.mlinkAreas[i].Length.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    w.WriteEndElement(); // LinkArea
                }
                w.WriteEndElement(); // LinkAreas
            }

            Serializer.SerializeEnum(this.trimming, "StringTrim", w);

            Serializer.SerializeColor(linkColor, "LinkColor", w);

            // useModelValueAsText
            if (ShouldSerializeUseModelValueAsText())
            {                
                w.WriteElementString("UseModelValueAsText", this.useModelValueAsText.ToString(System.Globalization.CultureInfo.InvariantCulture));
                if (visitedLinks != null && visitedLinks.Length > 0)
                {
                    string strBool = "";
                    for (int i = 0; i < visitedLinks.Length; i++)
                    {
                        strBool += "," + visitedLinks[i].ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                    // Each entry is written with a leading comma, so Substring(1) drops the first
                    // comma. For example, [true, false] becomes ",True,False" and then
                    // "True,False".
                    w.WriteElementString("visitedLinks", strBool.Substring(1));
                }
            }
            
            return true;
        }

        /// <summary>
        /// Sets unique derived cell type properties using the specified XML stream.
        /// </summary>
        /// <param name="r">The XML stream to use when reading the derived cell type.</param>
        /// <returns>true if the read is successful; otherwise, false.</returns>
        public virtual bool Deserialize(XmlNodeReader r)
        {
            // Parser state flags. isBackgroundImage marks being inside a LinkArea's Start element
            // and isLinkArea marks its Length element; neither flag concerns the background
            // picture.
            bool read = true;
            bool isVisitedLinkColor = false;
            bool isLinkColor = false;
            bool isItem = false;
            bool isStart = false;

            bool isBackgroundImage = false;
            bool isLinkArea = false;
            bool isLink = false;
            bool isLinkToolTip = false;
            bool isStringTrim = false;
            bool isUseModelValueAsText = false;
            bool isVisitedLinks = false;

            StringCollection strLinkToolTips = new StringCollection();
            StringCollection strLinks = new StringCollection();
            ArrayList linkAreaArray = new ArrayList();
            int valueStart = 0;
            int valueLength = 0;

            // An empty element has no children to read, so the defaults stay in place.
            if (r.IsEmptyElement)
                return true;

            // Take the XmlReader values and instantiate properties of this
            // control class.
            while (!read || r.Read())
            {
                read = true;
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("BackgroundImage"))
                        {
                            backgroundPict = (Picture)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Picture));
                            read = false;
                        }
                        else if (r.Name.Equals("Links"))
                        {
                            isLink = true;
                            strLinks.Clear();
                        }
                        else if (isLink && r.Name.Equals("Link"))
                        {
                            strLinks.Add(Serializer.DeserializeString(r));
                        }
                        else if (r.Name.Equals("LinkToolTips"))
                        {
                            isLinkToolTip = true;
                            strLinkToolTips.Clear();
                        }
                        else if (isLinkToolTip && r.Name.Equals("LinkToolTip"))
                        {
                            strLinkToolTips.Add(Serializer.DeserializeString(r));
                        }
                        else if (r.Name.Equals("Text"))
                        {
                            Text = Serializer.DeserializeString(r);
                        }
                        else if (r.Name.Equals("StringTrim"))
                        {
                            isStringTrim = true;
                        }
                        else if (r.Name.Equals("VisitedLinkColor"))
                        {
                            isVisitedLinkColor = true;
                        }
                        else if (r.Name.Equals("LinkColor"))
                        {
                            isLinkColor = true;
                        }
                        else if (r.Name.Equals("LinkAreas"))
                        {
                            isItem = true;
                            linkAreaArray.Clear();
                        }
                        else if (r.Name.Equals("LinkArea"))
                        {
                            isStart = true;
                        }
                        else if (isStart && r.Name.Equals("Start"))
                        {
                            isBackgroundImage = true;
                        }
                        else if (isStart && r.Name.Equals("Length"))
                        {
                            isLinkArea = true;
                        }
                        else if (r.Name.Equals("UseModelValueAsText"))
                        {
                           isUseModelValueAsText = true;
                        }
                        else if (r.Name.Equals("visitedLinks"))
                        {
                            isVisitedLinks = true;
                        }
                        break;
                    case XmlNodeType.Text:
                        if (isVisitedLinkColor) VisitedLinkColor = Serializer.DeserializeColorValue(r.Value);
                        // The else-if chain starts here and not at the visited colour check, so
                        // text inside VisitedLinkColor can still fall into a later branch if
                        // another flag is also set.
                        if (isStringTrim) StringTrim = (StringTrimming)Serializer.DeserializeEnumValue(r.Value, typeof(StringTrimming));
                        else if (isLinkColor) LinkColor = Serializer.DeserializeColorValue(r.Value);
                        else if (isBackgroundImage) valueStart = XmlConvert.ToInt32(r.Value);
                        else if (isLinkArea)
                        {
                            valueLength = XmlConvert.ToInt32(r.Value);
                            // A link area is added only when its Length text is read, using the
                            // Start value read last. For example, Start 4 then Length 6 gives
                            // LinkArea(4, 6).
                            LinkArea area = new LinkArea(valueStart, valueLength);
                            linkAreaArray.Add(area);
                        }
                        else if (isUseModelValueAsText)
                        {
                            // Lower-casing is needed because bool.ToString writes "True" and
                            // "False", while XmlConvert.ToBoolean accepts only lower-case "true",
                            // "false", "1" or "0".
                            UseModelValueAsText = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else if (isVisitedLinks)
                        {
                            
                            if (!string.IsNullOrEmpty(r.Value))
                            {
                                string[] strBools = r.Value.Split(',');
                                visitedLinks = new bool[strBools.Length];
                                for (int i = 0; i < strBools.Length; i++)
                                {
                                    // Each item is lower-cased for XmlConvert, which rejects the
                                    // capitalised "True" and "False" that Serialize writes.
                                    visitedLinks[i] = XmlConvert.ToBoolean(strBools[i].ToLower(System.Globalization.CultureInfo.InvariantCulture));
                                }
                            }
                            // The flag is cleared as soon as the text is read, because no
                            // EndElement branch resets it.
                            isVisitedLinks = false;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (isLink && r.Name.Equals("Links"))
                        {
                            isLink = false;
                        }
                        else if (isLinkToolTip && r.Name.Equals("LinkToolTips"))
                        {
                            if (strLinkToolTips.Count > 0)
                            {
                                this.linkToolTips = new string[strLinkToolTips.Count];
                                strLinkToolTips.CopyTo(this.linkToolTips, 0);
                            }
                            isLinkToolTip = false;
                        }
                        else if (isVisitedLinkColor && r.Name.Equals("VisitedLinkColor"))
                        {
                            isVisitedLinkColor = false;
                        }
                        else if (isStringTrim && r.Name.Equals("StringTrim"))
                        {
                            isStringTrim = false;
                        }
                        else if (isLinkColor && r.Name.Equals("LinkColor"))
                        {
                            // Links and link areas are committed to the fields only when the
                            // LinkColor element ends, so they are applied only if a LinkColor
                            // element follows them in the stream. Serialize always writes
                            // LinkColor after Links and LinkAreas.
                            isLinkColor = false;
                            if (strLinks.Count > 0)
                            {
                                this.mlinks = new string[strLinks.Count];
                                strLinks.CopyTo(this.mlinks, 0);
                            }
                            if (linkAreaArray.Count > 0)
                            {
                                this.mlinkAreas = new LinkArea[linkAreaArray.Count];
                                linkAreaArray.CopyTo(mlinkAreas, 0);
                            }
                        }
                        else if (isItem && r.Name.Equals("LinkAreas"))
                        {
                            isItem = false;
                            if (isStart)
                            {
                                isStart = false;
                                if (isBackgroundImage)
                                {
                                    isBackgroundImage = false;
                                }
                                if (isLinkArea)
                                {
                                    isLinkArea = false;
                                }
                            }
                        }
                        else if (isBackgroundImage && r.Name.Equals("Start"))
                        {
                            isBackgroundImage = false;
                        }
                        else if (isLinkArea && r.Name.Equals("Length"))
                        {
                            isLinkArea = false;
                        }
                        else if (isUseModelValueAsText)
                        {
                            if (r.Name.Equals("UseModelValueAsText"))
                            {
                                isUseModelValueAsText = false;
                            }
                        }
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Determines whether the specified control can be reused by the cell type when displaying a cell's cell editor.
        /// </summary>
        /// <param name="control">The control to check.</param>
        /// <returns>true if the control is reusable; otherwise, false.</returns>
        public bool IsReusable(Control control)
        {
            // Any FpHyperlink can be reused, because InitializeEditorControl resets all the state
            // this cell type sets.
            return control is FpHyperlink;
        }
        /// <summary>
        /// Sets the specified control to match the specified appearance and zoom factor, and displays the specified value.
        /// </summary>
        /// <param name="control">The control holding the editor value.</param>
     /// <param name="appearance">The cell' current appearance.</param>
        /// <param name="zoomFactor">The <see cref="FarPoint.Win.Spread.SheetView.ZoomFactor" /> property value.</param>
        public virtual void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
        {
            FpHyperlink hyperLink = control as FpHyperlink;
            if (hyperLink == null)
                return;

            // The arrays are passed by reference, so the editor and this cell type share them
            // while editing.
            hyperLink.LinkAreas = this.mlinkAreas;
            hyperLink.Links = this.mlinks;
            if (this.useModelValueAsText)
            {
                if (visitedLinks != null)
                    hyperLink.LinksVisited = visitedLinks;
            }            
            hyperLink.VisitedLinkColor = this.visitedColor;
            hyperLink.LinkColor = this.linkColor;
            hyperLink.Text = this.mtext;

            hyperLink.BackColor = appearance.BackColor;
            // A transparent fore colour returns the control to its default text colour instead of
            // drawing invisible text.
            if (appearance.ForeColor == Color.Transparent)
                hyperLink.ResetForeColor();
            else
                hyperLink.ForeColor = appearance.ForeColor;

            Font f = appearance.Font;
            if (zoomFactor != 1f)
                f = FontScaler.Scale(appearance.Font, zoomFactor);
            hyperLink.Font = f;

            hyperLink.VerticalAlignment = ToVerticalAlignment(appearance.VerticalAlignment);
            hyperLink.HorizontalAlignment = ToHorizontalAlignment(appearance.HorizontalAlignment);
            hyperLink.Picture = this.backgroundPict;

            // This is set last so that the property setters above do not push values into an
            // editor that is only partly set up.
            this.EditorControl = hyperLink;
        }
        /// <summary>
        /// Gets a reusable control used to edit the value of the cell type, matching the specified appearance and zoom factor.
        /// </summary>
        /// <param name="parent">The parent control.</param>
        /// <param name="appearance">The cell's current appearance.</param>
        /// <param name="zoomFactor">The <see cref="FarPoint.Win.Spread.SheetView.ZoomFactor" /> property value.</param>
        public virtual Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor)
        {
            return BaseCellType.GetReusableEditorControl(this, parent, appearance, zoomFactor);
        }

        /// <summary>
        /// Same text choice as painting, so the link the user follows matches the one that is
        /// drawn.
        /// </summary>
        internal string GetDisplayLink(object value)
        {
            string t = GetValueText(value);
            string text = null;
            if (t == null || t.Length == 0)
            {
                if ((backgroundPict == null) || (backgroundPict.Image == null))
                {
                    text = ((this.mlinks != null) && (this.mlinks.Length > 0)) ? this.mlinks[0] : null;
                }
            }
            else
            {
                text = t;
            }
            return text;
        }

        /// <summary>
        /// Retrieves or sets a value indicating whether to displays only the cell value or its text format when the cell ignores the text format applied to it.
        /// </summary>
        /// <value><b>false</b> if the cell value or its text format is displayed when the cell ignores the text format; otherwise <b>true</b> if only the cell value is displayed. The default is <b>false</b>.</value>
        [DefaultValue(false), FpDescription("HyperLinkCellType.UseModelValueAsText")]
        public bool UseModelValueAsText
        {
            get
            {
                return this.useModelValueAsText;
            }
            set
            {
                this.useModelValueAsText = value;
            }
        }

        /// <summary>
        /// In fixed-text mode the cell value never affects the shown text. Only the Text property
        /// does.
        /// </summary>
        internal string GetValueText(object value)
        {
            if (!this.useModelValueAsText)
                return this.mtext;
            return this.Format(value);
        }
    }
}
