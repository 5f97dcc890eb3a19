/*
 * Displays one or more hyperlinks inside a spreadsheet cell. It paints them, hit-tests the mouse
 * against them, and hosts an FpHyperlink control while the cell is being edited. The cell value
 * takes one of two forms: normally it is a bool array of per-link visited flags, but with
 * UseModelValueAsText set it is the displayed text itself, and the visited flags move to the
 * visitedLinks field. Link, area, color, text and picture settings live in private fields, and
 * their setters also push each change into editorControl, which the editor methods set and
 * StopEditing or CancelEditing clear. State is persisted both through versioned ISerializable keys
 * and through the XML Serialize/Deserialize pair, and each pair must stay in step with its
 * counterpart.
 */
namespace FarPoint.Win.Spread.CellType
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Security.Permissions;

	using FarPoint.Win.Spread;
	using FarPoint.Win;
	using FarPoint.Win.Text;
	using System.Windows.Forms;
	using FarPoint.Win.Chart;
	using Appearance = FarPoint.Win.Spread.Appearance;
	using HorizontalAlignment = FarPoint.Win.HorizontalAlignment;
	
	[Serializable]
	[FpDescription("HyperLinkCellType")]
	public class HyperLinkCellType : BaseCellType, ISerializeSupport, System.Runtime.Serialization.ISerializable, IReuseEditorControl2, IReuseEditorControl, GrapeCity.Spreadsheet.ICellType, GrapeCity.CalcEngine.ICloneable<GrapeCity.Spreadsheet.ICellType>, GrapeCity.Spreadsheet.ICellRenderer
	{

        /// <summary>
        /// Returns true for every instance, so this cell type always answers yes to the overflow
        /// query whatever its value or settings.
        /// </summary>
        public override bool CanBeOverflown() {
			return true;
		}

        /// <summary>
        /// Starts from base.Clone and then gives the copy its own background picture and link
        /// arrays. When base.Clone returns this same instance, nothing further is copied.
        /// </summary>
        public override object Clone() {
            HyperLinkCellType container = (HyperLinkCellType)base.Clone();
            if (container == this) {
                return this;
            }
            if (this.BackgroundImage != null) {
                container.BackgroundImage = (Picture)this.BackgroundImage.Clone();
            }
            // base.Clone gives a shallow copy, so the link and area arrays are copied here and
            // the clone no longer shares them with this instance. LinkArea is a struct, so the
            // copy has the same values either way.
            container.mlinks = mlinks == null ? null : (string[])mlinks.Clone();
            container.mlinkAreas = mlinkAreas == null ? null : (LinkArea[])mlinkAreas.Clone();
            // Rebuilds each non-empty area in the copy from its Start and Length, writing through
            // the copy's LinkAreas getter, which returns the copy's own array. Empty areas keep
            // the value that the array Clone already copied.
            for (int i = 0; i < mlinkAreas.Length; i++) {
                if (!mlinkAreas[i].IsEmpty) {
                    container.LinkAreas[i] = new LinkArea(mlinkAreas[i].Start, mlinkAreas[i].Length);
                }
            }
            return container;
        }
		// Methods

        public HyperLinkCellType() {
        }
        /// <summary>
        /// Copy constructor. Colors, image index, text, picture and trimming are assigned directly,
        /// so the picture object is shared with obj rather than cloned. The three arrays are
        /// cloned, so the new instance can change links, areas and tooltips without touching obj's.
        /// visitedLinks and useModelValueAsText are left at their defaults.
        /// </summary>
        public HyperLinkCellType(HyperLinkCellType obj) {
            this.mlinkColor = obj.mlinkColor;
            this.imageIndex = obj.imageIndex;
            this.visitedColor = obj.visitedColor;
            this.mtext = obj.mtext;
            this.backgroundPict = obj.backgroundPict;
            this.mlinkAreas = (LinkArea[])obj.mlinkAreas.Clone();
            this.mlinks = (string[])obj.mlinks.Clone();
            this.linkToolTips = (string[])obj.linkToolTips.Clone();
            this.mtrimming = obj.mtrimming;
        }

        /// <summary>
        /// Reads back what GetObjectData wrote, choosing keys by the stored version. A version 0
        /// stream holds a single mlink and mlinkArea, which are wrapped into one-element arrays
        /// here. Versions 1 and up hold the arrays directly.
        /// </summary>
        protected HyperLinkCellType(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            int version = info.GetInt32("HyperLinkCellType_saveVersion");
            mlinkColor = (Color)info.GetValue("mlinkColor", typeof(Color));
            imageIndex = info.GetInt32("imageIndex");
            visitedColor = (Color)info.GetValue("visitedColor", typeof(Color));
            mtext = info.GetString("mtext");
            backgroundPict = (Picture)info.GetValue("backgroundPict", typeof(Picture));
            if (version > 0)
            {
                mlinkAreas = (LinkArea[])info.GetValue("mlinkAreas", typeof(LinkArea[]));
                mlinks = (string[])info.GetValue("mlinks", typeof(string[]));
            }
            else
            {
                mlinks = new string[] { (string)info.GetValue("mlink", typeof(string)) };
                mlinkAreas = new LinkArea[] { (LinkArea)info.GetValue("mlinkArea", typeof(LinkArea)) };
            }

            // Tooltips and trimming exist only from version 2, so a version 1 stream leaves both
            // fields as they were before this body ran.
            if (version > 1)
            {
                linkToolTips = (string[])info.GetValue("linkToolTips", typeof(string[]));
            }

            if (version > 1)
            {
                mtrimming = (StringTrimming)info.GetValue("trimming", typeof(StringTrimming));
            }

            // Version 3, the one GetObjectData currently writes, adds the model-as-text switch and
            // the visited flags kept for that mode.
            if (version > 2)
            {
                useModelValueAsText = info.GetBoolean("useModelValueAsText");
                this.visitedLinks = (bool[])info.GetValue("visitedLinks", typeof(bool[]));
            }
        }

        /// <summary>
        /// Printing path: hands the value and bounds to RenderCellToBitmap with a null final
        /// argument and reports success unconditionally.
        /// </summary>
        bool GrapeCity.Spreadsheet.ICellRenderer.Draw(GrapeCity.Spreadsheet.Printing.PrintingContext context, ref GrapeCity.Spreadsheet.CfExecutedResult rule, object value, GrapeCity.Drawing.Rectangle bounds)
        {
            RenderCellToBitmap(context, ref rule, value, bounds, null);
            return true;
        }

        [SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true), SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, SerializationFormatter = true)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
            // The version written here must match the checks in the deserialization constructor.
            // It equals the saveVersion constant, so raising one means raising the other and
            // adding a matching branch there.
            info.AddValue("HyperLinkCellType_saveVersion", 3);

			info.AddValue("mlinkColor", mlinkColor);
			info.AddValue("imageIndex", imageIndex);
			info.AddValue("visitedColor", visitedColor);
			info.AddValue("mtext", mtext);
			info.AddValue("backgroundPict", backgroundPict);
            info.AddValue("mlinks", mlinks);
			info.AddValue("mlinkAreas", mlinkAreas);
            info.AddValue("linkToolTips", linkToolTips);
            info.AddValue("trimming", mtrimming);
            info.AddValue("useModelValueAsText", useModelValueAsText);
            info.AddValue("visitedLinks", visitedLinks);
        }

        // Properties

        [FpDescription("HyperLinkCellType.BackgroundImage"),]
        public Picture BackgroundImage {
            get {
                return backgroundPict;
            }
            // Also updates a live editor, so an open editor shows the new picture at once.
            set {
                backgroundPict = value;
                if (editorControl != null)
                    editorControl.Picture = backgroundPict;
            }
        }

        /// <summary>
        /// Designer serialization writes the picture only when one is set and the shared
        /// ShouldSerializeFarPointPicture check also accepts it.
        /// </summary>
        private bool ShouldSerializeBackgroundImage()
        {
            if (backgroundPict == null)
            {
                return false;
            }
            return ShouldSerializeFarPointPicture(backgroundPict);
        }

        [DefaultValue(null), FpDescription("HyperLinkCellType.Link"),
        Browsable(false)]
        public string Link {
            // Single-link view of the first element of mlinks. It returns null when the array is
            // empty.
            get {
                if (mlinks.Length > 0)
                    return mlinks[0];
                return null;
            }
            set {
                // Replacing the first link with a different string, compared ignoring case, clears
                // its visited flag so it paints in the unvisited color again. For example,
                // changing "a.htm" to "A.HTM" keeps the flag, while changing it to "b.htm" clears
                // it.
                if (value != null && mlinks != null && mlinks.Length > 0 && visitedLinks != null && visitedLinks.Length > 0 && !value.Equals(mlinks[0], StringComparison.OrdinalIgnoreCase))
                    visitedLinks[0] = false;
                // Writes into the existing array in place, so anyone holding the array returned by
                // Links sees the change. When the array is empty, a one-element array is created
                // instead.
                if (mlinks.Length > 0)
                    mlinks[0] = value;
                else
                    mlinks = new string[] { value };
                if (editorControl != null)
                {
                    if (editorControl.Links.Length > 0)
                        editorControl.Links[0] = value;
                    else
                        editorControl.Links = new string[] { value };
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), FpDescription("HyperLinkCellType.LinkArea"
         ), Browsable(false)]
        public LinkArea LinkArea
        {
            // Returns the first area, or an area of (0,0) when no areas are stored.
            get
            {
                if (this.mlinkAreas.Length > 0)
                {
                    return this.mlinkAreas[0];
                }
                return new LinkArea(0, 0);
            }
            set
            {
                // Start and length must both be non-negative. When the text is fixed
                // (model-as-text off) and non-null, the area must also fit inside it.
                if (value.Start < 0)
                {
                    throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.NegativeLinkAreaStart"));
                }
                if (value.Length < 0)
                {
                    throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.NegativeLinkLength"));
                }
                // Example with Text "Click here", which is 10 characters: area (6,4) passes
                // because 6+4 is 10, while (6,5) throws. The check uses the current Text, so set
                // Text before the area.
                if ((!this.useModelValueAsText && (this.mtext != null)) && ((value.Start + value.Length) > this.mtext.Length))
                {
                    throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.LinkLengthExceedTextLength"));
                }

                if (this.mlinkAreas.Length > 0)
                    this.mlinkAreas[0] = value;
                else
                    this.mlinkAreas = new LinkArea[] { value }; 
                // Keeps the editor's first area in step with the stored one.
                if (editorControl != null)
                {
                    if (editorControl.LinkAreas.Length > 0)
                        editorControl.LinkAreas[0] = this.mlinkAreas[0];
                    else
                        editorControl.LinkAreas = new LinkArea[] { value }; 
                }
            }
        }

        /// <summary>
        /// True when at least one link is non-null and non-empty; the loop stops at the first such
        /// entry. {"", "x"} gives true, while {"", null} gives false.
        /// </summary>
        private bool ShouldSerializeLinks()
        {
            bool result = mlinks != null && mlinks.Length > 0;
            for (int i = 0; i < mlinks.Length; i++)
            {
                if (mlinks[i] == null || mlinks[i].Length == 0)
                {
                    result = false;
                }
                else
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        [FpDescription("HyperLinkCellType.Link")]
        public string[] Links
        {
            // Returns the stored array itself, not a copy, so element writes by callers change
            // this cell type directly.
            get
            {
                return mlinks;
            }
            set {
                // For each index present in the old links, the new links and the visited flags, a
                // link that changes (ignoring case) loses its visited flag. Old {"a","b"}, new
                // {"a","c"} and flags {true,true} become {true,false}. Flags beyond the shorter
                // array are left as they are.
                if (value != null && mlinks != null && visitedLinks != null)
                {
                    for (int i = 0; i < value.Length; i++)
                    {
                        if (i < mlinks.Length && i < visitedLinks.Length && value[i] != null && !value[i].Equals(mlinks[i], StringComparison.OrdinalIgnoreCase))
                            visitedLinks[i] = false;
                    }
                }
                // Stores the caller's array reference and hands the same reference to a live
                // editor.
                mlinks = value;
                if (editorControl != null)
                    editorControl.Links = mlinks;
            }
        }

        /// <summary>
        /// Tooltip texts indexed like Links. Within this class they are only stored, copied and
        /// serialized, and they are not pushed into the editor.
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

        /// <summary>
        /// True when any tooltip is non-null. Unlike links, an empty string counts as worth
        /// writing.
        /// </summary>
        private bool ShouldSerializeLinkToolTips()
        {
            bool result = linkToolTips != null && linkToolTips.Length > 0;
            for (int i = 0; i < linkToolTips.Length; i++)
            {
                if (linkToolTips[i] == null)
                {
                    result = false;
                }
                else
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        [DefaultValue(StringTrimming.None), FpDescription("EditBaseCellType.StringTrim"),
        Browsable(false)]
        public StringTrimming StringTrim {
            get {
                return mtrimming;
            }
            set {
                mtrimming = value;
            }
        }

        /// <summary>
        /// Fixed display text, used only while UseModelValueAsText is false (see GetDisplayText).
        /// It also bounds the link areas checked by the LinkArea and LinkAreas setters.
        /// </summary>
        [DefaultValue(null), FpDescription("HyperLinkCellType.Text")]
        public string Text
        {
            get
            {
                return mtext;
            }
            set
            {
                mtext = value;
                if (editorControl != null)
                    editorControl.Text = mtext;
            }
        }

        /// <summary>
        /// Color of links whose visited flag is set. It is mirrored into a live editor.
        /// </summary>
        [DefaultValue(typeof(Color), "Highlight"), FpDescription("HyperLinkCellType.VisitedLinkColor"
            )]
        public Color VisitedLinkColor
        {
            get
            {
                return visitedColor;
            }
            set
            {
                visitedColor = value;
                if (editorControl != null)
                    editorControl.VisitedLinkColor = visitedColor;
            }
        }

        /// <summary>
        /// Color of links not yet visited. It is mirrored into a live editor.
        /// </summary>
        [DefaultValue(typeof(Color), "HotTrack"), FpDescription("HyperLinkCellType.LinkColor")]
        public Color LinkColor
        {
            get
            {
                return mlinkColor;
            }
            set
            {
                mlinkColor = value;
                if (editorControl != null)
                    editorControl.LinkColor = mlinkColor;
            }
        }

        /// <summary>
        /// The switch is written only when on, so the default of false needs no entry.
        /// </summary>
        private bool ShouldSerializeUseModelValueAsText()
        {
            return useModelValueAsText;
        }

        /// <summary>
        /// True when any area differs from (0,0). {(0,0),(3,4)} gives true, while {(0,0)} gives
        /// false, so an all-empty array is not written.
        /// </summary>
        private bool ShouldSerializeLinkAreas()
        {
            bool result = this.mlinkAreas != null && this.mlinkAreas.Length > 0;
            for (int i = 0; this.mlinkAreas != null && i < this.mlinkAreas.Length; i++)
            {
                if ((this.mlinkAreas[i].Start == 0) && (this.mlinkAreas[i].Length == 0))
                {
                    result = false;
                }
                else
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        [Editor(typeof(FarPoint.Win.Spread.Design.CustomLinkAreaEditor), typeof(System.Drawing.Design.UITypeEditor)), FpDescription("HyperLinkCellType.LinkArea")]
        public LinkArea[] LinkAreas
        {
            get
            {
                return this.mlinkAreas;
            }
            // Every area is checked against the same rules as the LinkArea setter before anything
            // is stored. One bad entry therefore throws and leaves the previous array in place. A
            // null array passes the checks and is stored as null.
            set
            {
                for (int i = 0; (value != null) && (i < value.Length); i++)
                {
                    System.Windows.Forms.LinkArea area = value[i];
                    if (area.Start < 0)
                    {
                        throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.NegativeLinkAreaStart"));
                    }
                    if (area.Length < 0)
                    {
                        throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.NegativeLinkLength"));
                    }
                    if ((!this.useModelValueAsText && (this.mtext != null)) && ((area.Start + area.Length) > this.mtext.Length))
                    {
                        throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.LinkLengthExceedTextLength"));
                    }
                }
                this.mlinkAreas = value;
                if (this.editorControl != null)
                {
                    this.editorControl.LinkAreas = this.mlinkAreas;
                }
            }
        }

        /// <summary>
        /// Turns a cell value into text in one of two modes. In model-as-text mode a string is
        /// returned as is, a CalcError becomes its formula error text, null becomes empty, and
        /// anything else uses ToString. Otherwise only a bool array produces text, joined with
        /// commas: {true,false,true} gives "True,False,True". Every other value gives an empty
        /// string.
        /// </summary>
        public override string Format(object value)
        {
            if (this.useModelValueAsText)
            {
                if (value is string)
                {
                    return (string)value;
                }
                else if (value is GrapeCity.CalcEngine.CalcError)
                {
                    GrapeCity.CalcEngine.CalcError ce = (GrapeCity.CalcEngine.CalcError)value;
                    return GrapeCity.CalcEngine.FormulaEngine.UnparseError(ce);
                }
                else
                {
                    if (value != null)
                    {
                        return value.ToString();
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }
            else
            {
                if (value is bool[])
                {
                    System.Text.StringBuilder builder = new System.Text.StringBuilder();
                    bool[] values = value as bool[];
                    for (int i = 0; i < values.Length; i++)
                    {
                        builder.Append(values[i].ToString());
                        if (i < values.Length - 1)
                        {
                            builder.Append(",");
                        }
                    }
                    return builder.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Inverse of Format. In model-as-text mode the input is returned unchanged, null included.
        /// Otherwise null or empty gives null, and each comma-separated part must pass bool.Parse.
        /// "True,false" gives {true,false}, while "True,x" gives null for the whole input rather
        /// than a partial array.
        /// </summary>
        public override object Parse(string s)
        {
            if (this.useModelValueAsText)
            {
                return s;
            }
            if ((s == null) || (s.Length == 0))
            {
                return null;
            }
            string[] strValues = s.Split(new char[] { ',' });
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            bool result;
            for (int i = 0; i < strValues.Length; i++)
            {
                try
                {
                    result = bool.Parse(strValues[i]);
                }
                catch (System.Exception)
                {
                    return null;
                }
                list.Add(result);
            }
            bool[] array = new bool[list.Count];
            list.CopyTo(array);
            return array;
        }

        /// <summary>
        /// Maps cell alignment to the drawing alignment. Justify, Distributed and any unlisted
        /// value fall back to Left.
        /// </summary>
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
            }
            return HorizontalAlignment.Left;
        }

        /// <summary>
        /// Maps cell vertical alignment to the drawing alignment. Justify, Distributed and any
        /// unlisted value fall back to Top.
        /// </summary>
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
            }
            return VerticalAlignment.Top;
        }

        public override Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            // A new FpHyperlink is created on every call. InitializeEditorControl loads it from
            // this cell type and stores it in editorControl, so property setters keep updating it
            // until editing ends.
            this.editorControl = new FpHyperlink();
            InitializeEditorControl(editorControl, appearance, zoomFactor);
            return editorControl;
        }

        /// <summary>
        /// Returns the edited cell value in the same form PaintCell reads. In model-as-text mode
        /// the value is the text, and the editor's visited flags are saved into visitedLinks
        /// because the text cannot carry them. Otherwise the flags array itself is the value.
        /// Returns null when no live editor exists.
        /// </summary>
        public override object GetEditorValue()
        {
            if ((editorControl != null) && (!editorControl.IsDisposed))
            {
                if (this.useModelValueAsText)
                {
                    this.visitedLinks = editorControl.LinksVisited;
                    return editorControl.Text;
                }
                return editorControl.LinksVisited;
            }
            return null;
        }

        public override void SetEditorValue(object value)
        {
            if (editorControl == null)
                return;
            int index = 0;
            if (this.useModelValueAsText)
            {
                // Text comes from Format, so a CalcError shows as its error text. The editor is
                // given at least one visited slot so index 0 can be used.
                this.editorControl.Text = value != null ? Format(value) : null;
                if (this.editorControl.LinksVisited == null || this.editorControl.LinksVisited.Length == 0)
                    this.editorControl.LinksVisited = new bool[1];
            }
            else
            {
                if (value is bool[])
                {
                    bool[] items = (bool[])value;
                    // The editor's flag array is replaced only when missing or shorter, and flags
                    // are then copied from index 0. Editor flags {true,true,true} with value
                    // {false} become {false,true,true}.
                    if (this.editorControl.LinksVisited == null || this.editorControl.LinksVisited.Length < items.Length)
                        editorControl.LinksVisited = new bool[items.Length];
                    foreach (bool visit in items)
                        editorControl.LinksVisited[index++] = Convert.ToBoolean(visit, System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (value is bool)
                {
                    // A single bool sets only the first link's flag, creating a one-element array
                    // when the editor has none.
                    if (this.editorControl.LinksVisited.Length > 0)
                        this.editorControl.LinksVisited[0] = Convert.ToBoolean(value, System.Globalization.CultureInfo.InvariantCulture);
                    else
                    editorControl.LinksVisited = new bool[] { Convert.ToBoolean(value, System.Globalization.CultureInfo.InvariantCulture) };
                }
                else
                {
            // Any other value, null included, marks the first link as not visited.
            if (this.editorControl.LinksVisited.Length > 0)
                this.editorControl.LinksVisited[0] = false;
            else
                editorControl.LinksVisited = new bool[1];
        }
            }
		}

		/// <summary>
		/// Nothing to do here; the editor is fully prepared by GetEditorControl and
		/// InitializeEditorControl.
		/// </summary>
		public override void StartEditing(System.EventArgs e, bool selectAll, bool autoClipboard)
		{
			return;
		}	

		/// <summary>
		/// Raises the canceled event before detaching, then drops the picture and the editor
		/// reference so later property setters no longer reach the closed control.
		/// </summary>
		public override void CancelEditing()
		{
			this.FireEditingCanceled();

			if (editorControl != null)
			{
                editorControl.Picture = null;
				editorControl = null;
			}
			return;
		}

		/// <summary>
		/// Same cleanup as CancelEditing, but raises the stopped event and always reports success.
		/// </summary>
		public override bool StopEditing()
		{
			this.FireEditingStopped();

			if (editorControl != null)
			{
                editorControl.Picture = null;
				editorControl = null;
			}
			return true;
		}

		/// <summary>
		/// No key is reserved, whatever is pressed.
		/// </summary>
		public override bool IsReservedKey(KeyEventArgs e)
		{
			return false;
		}

		/// <summary>
		/// Hit test. A non-null result, which is this instance, means the point lies on a link.
		/// Nothing is reserved when padding leaves an empty rectangle.
		/// </summary>
		public override object IsReservedLocation(Graphics g, int x, int y, Rectangle rc, Appearance appearance, object value, float zoomFactor)
		{
			rc = BaseCellType.ApplyCellPadding(appearance.CellPadding, rc, zoomFactor);
			if (rc == Rectangle.Empty)
			{
				return null;
			}
			// Same choice as ResolveLinkText: non-empty display text, else the first link only
			// when there is no background image, else null.
			string text = GetDisplayText( value );
			string link = null;
            if(text == null || text.Length == 0)
            {   
                if(backgroundPict == null || backgroundPict.Image == null)
                {
                    link = mlinks != null && mlinks.Length > 0 ? mlinks[0] : null;
                }
            }
            else
            {
                link = text;
            }
			Font font = appearance.Font;
			// The font is scaled only when zoomed and there is text to test. The scaled copy is
			// disposed afterwards, and only in that case, since otherwise the font belongs to the
			// appearance.
			bool applyZoomFactor = zoomFactor != 1f && !string.IsNullOrEmpty(link);
			if (applyZoomFactor)
			{
				font = FontScaler.Scale(font, zoomFactor);
			}
			object obj2 = null;
			// IsPointInLink gives -1 when no link area contains the point.
			if (FpHyperlink.IsPointInLink(g, x, y, rc, link, font, this.ToHorizontalAlignment(appearance.HorizontalAlignment), this.ToVerticalAlignment(appearance.VerticalAlignment), this.mlinkAreas, this.backgroundPict, appearance.RightToLeft) != -1)
			{
				obj2 = this;
			}
			if (applyZoomFactor)
			{
				font.Dispose();
				font = null;
			}
			return obj2;
		}

		public override Cursor GetReservedCursor(object value)
		{
			// The hand cursor is returned for any value.
			return Cursors.Hand;
		}

		public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
		{
			// A string value is parsed first, so "True,False" becomes visited flags. In
			// model-as-text mode Parse returns the string unchanged.
			if (value is string)
				value = this.Parse((string)value);
            bool[] visitedLinks;
            // In model-as-text mode the flags come from the field kept by GetEditorValue.
            // Otherwise they come from the cell value, and any non-array value means no flags.
            if (this.useModelValueAsText)
            {
                visitedLinks = this.visitedLinks;
            }
            else
            {
                if (value != null && value is bool[])
                {
                    visitedLinks = (bool[])value;
                }
                else
                {
                    visitedLinks = null;
                }
            }
			Color backColor = appearance.BackColor;
			Color foreColor = appearance.ForeColor;
			// Locked colors apply first, and selection colors then override them. An empty color
			// in either set leaves the earlier color in place.
			if (isLocked)
			{
				if (!appearance.LockBackColor.IsEmpty)
				{
					backColor = appearance.LockBackColor;
				}
				if (!appearance.LockForeColor.IsEmpty)
				{
					foreColor = appearance.LockForeColor;
				}
			}
			if (isSelected)
			{
				if (!appearance.SelectionBackColor.IsEmpty)
				{
					backColor = appearance.SelectionBackColor;
				}
				if (!appearance.SelectionForeColor.IsEmpty)
				{
					foreColor = appearance.SelectionForeColor;
				}
			}
            bool flag = false;
            // Conditional formatting may replace foreColor through the ref argument.
            flag = ConditionalFormattingUtils.IsUsedForeColorFromConditionalFormatting(appearance, this.ExtraRendererSettings, value, ref foreColor);
            // The whole cell, padding included, is filled before the padding is removed.
            using (SolidBrush brush = new SolidBrush(backColor)) {
                g.FillRectangle(brush, r);
            }

            r = BaseCellType.ApplyCellPadding(appearance.CellPadding, r, zoomFactor);
			
			if(r == Rectangle.Empty)
				return;

            // Drawing is clipped to the padded rectangle, and the saved state is restored at the
            // end so the clip does not leak to other cells.
            System.Drawing.Drawing2D.GraphicsState state = g.Save();
            g.IntersectClip(r);

            Font font = appearance.Font;

            if (font == null)
				font = Control.DefaultFont;			
			// The scaled font is owned here and disposed at the end. An unscaled font belongs to
			// the appearance or Control and is left alone.
			if(zoomFactor != 1.0f)
			    font = FontScaler.Scale(font, zoomFactor);
			
			string backgroundPicture = null;
			// The picture is painted first so the link text draws on top of it.
			if(backgroundPict != null)
				backgroundPict.Paint(g, r.X, r.Y, r.Width, r.Height, appearance.IsGrayscale);

            RectangleF clipRect = r;

            string text = GetDisplayText(value);
            // An enhanced conditional format can draw in place of the text, which suppresses it,
            // and can shrink clipRect. The text rectangle is then recomputed from clipRect.
            if (this.PaintEnhancedConditionalFormat(g, r, appearance, value, isSelected, isLocked, zoomFactor, ref clipRect))
            {
                text = null;
            }
            r = Rectangle.Round(clipRect);
			// backgroundPicture receives the text passed to DoPaint, chosen by the same rule as
			// ResolveLinkText.
			if(text == null || text.Length == 0)
			{   
				if(backgroundPict == null || backgroundPict.Image == null)
				{
					backgroundPicture = mlinks != null && mlinks.Length > 0 ? mlinks[0] : null;
				}
			}		
            else
            {
				backgroundPicture = text;
            }
            FpHyperlink.DoPaint(g, r, backgroundPicture, Color.Empty, 
				  foreColor,
                  font,
                  ToHorizontalAlignment(appearance.HorizontalAlignment),
                  ToVerticalAlignment(appearance.VerticalAlignment),
                  mlinkAreas, 
				  mlinkColor, 
				  visitedColor, 
				  null, 
				  visitedLinks, 
				  isLocked, 
                  appearance.RightToLeft,
				  mtrimming,
				  appearance.IsGrayscale);
			
			g.Restore(state);
			if(zoomFactor != 1.0f)
			{
			    font.Dispose();
			    font = null;
			}
		}


		/// <summary>
		/// Pads the available size inward, then sizes the display text, falling back to the first
		/// link. Unlike painting, the fallback ignores the background picture.
		/// </summary>
		public override Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
		{
			size = FarPoint.Win.Spread.CellType.BaseCellType.ApplyCellPaddingCore(appearance.CellPadding, new Rectangle(Point.Empty, size), zoomFactor, false).Size;
			string link = GetDisplayText( value );
            string priorLink = link;
            if(link == null || link.Length == 0)
            {   
                link = mlinks != null && mlinks.Length > 0 ? mlinks[0] : null;
            }		
			
			if(link != null)
            {
                string[] splits = FarPoint.Win.Spread.Model.SpreadSerializer.SplitTextFields(link.ToString(), "\r\n", null, null, -1);
                int height = 0;
                int width = 0;

                foreach(string part in splits)
                {
                    // Width accumulates per line: the running maximum plus 1, plus 3 more for Left
                    // or Right alignment. With lines of 50 and 40 pixels, left aligned at zoom 1:
                    // max(0,50)+1+3 gives 54, then max(54,40)+1+3 gives 58.
                    width = Math.Max(width, (int)(FpHyperlink.GetPreferredSize(g, appearance.Font, part).Width * zoomFactor)) + 1;
                    switch(this.ToHorizontalAlignment(appearance.HorizontalAlignment))
					{
                        case HorizontalAlignment.Left:
                        case HorizontalAlignment.Right:
							width += 3;
					        break;
					}
                }
                // Height comes from measuring the whole text at once, not from the individual
                // lines.
                height = GetTextSize(g, size, appearance, zoomFactor, value).Height;
                size.Height = height;
                size.Width = width;
            }
            else
            {
                // With neither text nor links, GetTextSize measures a null string.
                size = GetTextSize(g, size, appearance, zoomFactor, value);
            }

            // A conditional-format decorator may resize the result. The concrete
            // PrePaintTextConditionalFormattingRule takes an extra argument from the settings.
            ExtraRendererSettings settings = this.ExtraRendererSettings;
            if (settings != null)
            {
                IPrePaintTextConditionalFormattingRule prePaintTextDecorator = settings.PrePaintTextDecorator;
                if (prePaintTextDecorator is PrePaintTextConditionalFormattingRule)
                {
                    size = ((PrePaintTextConditionalFormattingRule)prePaintTextDecorator).GetPreferredSize(
                        g, size, appearance, value, zoomFactor, prePaintTextDecorator.ShowConditionalFormatOnly, settings.p_b);
                }
                else if (prePaintTextDecorator != null)
                {
                    size = prePaintTextDecorator.GetPreferredSize(g, size, appearance, value, zoomFactor, prePaintTextDecorator.ShowConditionalFormatOnly);
                }
            }

            // The padding removed at the start is added back.
            size = BaseCellType.AddCellPaddingToSize(size, appearance.CellPadding, zoomFactor);

			return size;
		}

		/// <summary>
		/// Measures the display text, falling back to the first link, using an underlined copy of
		/// the font. The fallback font is "System" at 10 points when the appearance has none.
		/// </summary>
		private Size GetTextSize(Graphics g, Size size, Appearance appearance, float zoomFactor, object value)
		{
			string link = GetDisplayText( value );
            string priorLink = link;
            if(link == null || link.Length == 0)
            {   
                link = mlinks != null && mlinks.Length > 0 ? mlinks[0] : null;
            }		

			Font font = appearance.Font != null ? appearance.Font:new Font("System", 10f);
			if (zoomFactor != 1.0f)
			{
				font = FontScaler.Scale(font, zoomFactor);
			}
			Font font2 = new Font(font, font.Style | FontStyle.Underline);
			DrawTextArgs args = new DrawTextArgs(g, link, font2, Color.Empty, new RectangleF(0,0, size.Width, size.Height))
			{
				HorizontalAlignment = ToHorizontalAlignment(appearance.HorizontalAlignment),
				VerticalAlignment = ToVerticalAlignment(appearance.VerticalAlignment),
				StringTrimming = mtrimming,
				RightToLeft = appearance.RightToLeft,
                GetPreferredSizeDirection = appearance.SizeDirection
			};
			SizeF ef = TextHelper.Measure(args);
			// The underlined copy is always disposed. The scaled font is disposed only when zoom
			// differs from 1, since otherwise it is the appearance's font.
			font2.Dispose();
            font2 = null;
			// Measured sizes are rounded up, so 50.2 x 13.1 becomes 51 x 14.
			size = new Size((int)Math.Ceiling((double)ef.Width),(int)Math.Ceiling((double)ef.Height));
			if (zoomFactor != 1.0f)
			{
				font.Dispose();
				font = null;
			}
			return size;
		}


		/// <summary>
		/// Writes the XML form. LinkColor must follow Links and LinkAreas, because Deserialize
		/// commits the collected links and areas when LinkColor closes.
		/// </summary>
		public virtual bool Serialize(System.Xml.XmlTextWriter xmlWriter)
		{
            if (backgroundPict != null)
                Serializer.SerializeObject(backgroundPict, ("BackgroundImage"), xmlWriter);

            if (ShouldSerializeLinks())
            {
                xmlWriter.WriteStartElement("Links");
                // Null or empty links are left out, so {"a","","b"} writes two Link elements and
                // reads back as {"a","b"}.
                for (int i = 0; i < mlinks.Length; i++)
                {
                    if (mlinks[i] != null && mlinks[i].Length > 0)
                    {
                        Serializer.SerializeString(mlinks[i], "Link", xmlWriter);
                    }
                }
                xmlWriter.WriteEndElement();
            }

            if (ShouldSerializeLinkToolTips())
            {
                xmlWriter.WriteStartElement("LinkToolTips");
                for (int i = 0; i < linkToolTips.Length; i++)
                {
                    // Null tooltips are left out; empty strings are kept.
                    if (linkToolTips[i] != null)
                    {
                        Serializer.SerializeString(linkToolTips[i], "LinkToolTip", xmlWriter);
                    }
                }
                xmlWriter.WriteEndElement();
            }

			if (mtext != null && mtext.Length > 0)
			{
				Serializer.SerializeString(mtext, "Text", xmlWriter);
			}

            Serializer.SerializeColor(visitedColor, "VisitedLinkColor", xmlWriter);

            if (ShouldSerializeLinkAreas())
            {
                xmlWriter.WriteStartElement("LinkAreas");
                // Once any area is non-empty, every area is written, the (0,0) ones included. Each
                // is written as Start then Length, the order Deserialize expects.
                for (int i = 0; i < mlinkAreas.Length; i++)
                {
                    xmlWriter.WriteStartElement("LinkArea");
                    xmlWriter.WriteElementString("Start", mlinkAreas[i].Start.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    xmlWriter.WriteElementString("Length", mlinkAreas[i].Length.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    xmlWriter.WriteEndElement();
                }
                xmlWriter.WriteEndElement();
            }

            Serializer.SerializeEnum(mtrimming, ("StringTrim"), xmlWriter);
            Serializer.SerializeColor(mlinkColor, "LinkColor", xmlWriter);


            // The mode switch and its visited flags are written only when the mode is on. In the
            // other mode the flags travel in the cell value.
            if (ShouldSerializeUseModelValueAsText())
            {
                xmlWriter.WriteElementString("UseModelValueAsText", useModelValueAsText.ToString(System.Globalization.CultureInfo.InvariantCulture));
                if (visitedLinks != null && visitedLinks.Length > 0)
                {
                    // Each flag is prefixed with a comma and Substring(1) drops the first one:
                    // {true,false} gives "True,False".
                    string s = "";

                    for (int i = 0; i < visitedLinks.Length; i++)
                    {
                        s += "," + visitedLinks[i].ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                    xmlWriter.WriteElementString("visitedLinks", s.Substring(1));
                }
            }

            return true;

		}

		/// <summary>
		/// Forward-only state machine. Each read flag records which element's text node is expected
		/// next. An empty element is accepted at once with no changes.
		/// </summary>
		public virtual bool Deserialize(System.Xml.XmlNodeReader xmlReader)
		{
			bool ok = true;
            bool readvisitedColor=false;
            bool readlinkColor = false;
            bool readLinkArea = false;
            bool readLinkAreaItem = false;
            bool readStart = false;
            bool readLength = false;
            bool readLinks = false;
            bool readLinkToolTips = false;
            bool readStringTrim = false;
            bool readUseModelValueAsText = false;
            bool readvisitedLinks = false;
            // Links, tooltips and areas are collected here and copied into the fields only at
            // their closing elements.
            StringCollection links = new StringCollection();
            StringCollection linkToolTips = new StringCollection();
            System.Collections.ArrayList linkAreaCollection = new System.Collections.ArrayList();
            System.Windows.Forms.LinkArea tempLinkArea;
            int start = 0;
            int length = 0;
            if (xmlReader.IsEmptyElement)
            { 
                return true; 
            }

			while (true)
			{
				if (ok)
				{
					if (!xmlReader.Read())
						break;
				}
				else
				{
					ok = true;
				}
				switch (xmlReader.NodeType)
				{
					case System.Xml.XmlNodeType.Element:
						if ( xmlReader.Name.Equals("BackgroundImage"))
						{
                            // The nested deserialization leaves the reader on the next node, so
                            // ok=false skips the following Read.
                            backgroundPict = (Picture)Serializer.CreateObjectInstanceAndDeserialize(xmlReader, typeof(Picture));
							ok = false;
						}
                        else if ( xmlReader.Name.Equals("Links"))
                        {
                            readLinks = true;
                            links.Clear();
                        }
                        else if (readLinks && xmlReader.Name.Equals("Link"))
                        {
                            links.Add( Serializer.DeserializeString(xmlReader));
                        }
                        else if (xmlReader.Name.Equals("LinkToolTips"))
                        {
                            readLinkToolTips = true;
                            linkToolTips.Clear();
                        }
                        else if (readLinkToolTips && xmlReader.Name.Equals("LinkToolTip"))
                        {
                            linkToolTips.Add(Serializer.DeserializeString(xmlReader));
                        }
						else if ( xmlReader.Name.Equals("Text"))
						{
							// Goes through the Text property, so a live editor is updated too.
							Text = Serializer.DeserializeString(xmlReader);	
						}
                        else if (xmlReader.Name.Equals("StringTrim"))
                        {
                            readStringTrim = true;
                        }
                        else if (xmlReader.Name.Equals("VisitedLinkColor"))
                        {
                            readvisitedColor = true; 
                        }
                        else if (xmlReader.Name.Equals("LinkColor"))
                        {
                            readlinkColor = true;
                        }
                        else if (xmlReader.Name.Equals("LinkAreas"))
                        {
                            readLinkArea = true;
                            linkAreaCollection.Clear();
                        }
                        else if (xmlReader.Name.Equals("LinkArea"))
                        {
                            readLinkAreaItem = true;
                        }
                        else if (readLinkAreaItem && xmlReader.Name.Equals("Start"))
                        {
                            readStart = true;
                        }
                        else if (readLinkAreaItem && xmlReader.Name.Equals("Length"))
                        {
                            readLength = true;
                        }
                        else if (xmlReader.Name.Equals("UseModelValueAsText"))
                        {
                            readUseModelValueAsText = true;
                        }
                        else if (xmlReader.Name.Equals("visitedLinks"))
                        {
                            readvisitedLinks = true;
                        }
						break;

					case System.Xml.XmlNodeType.Text:
                        // Visited link color is tested on its own, and the remaining flags form
                        // one chain where the first set flag wins.
                        if (readvisitedColor)
                        {
                            VisitedLinkColor = Serializer.DeserializeColorValue(xmlReader.Value);
                        }
                        if (readStringTrim)
                        {
                            StringTrim = (StringTrimming)Serializer.DeserializeEnumValue(xmlReader.Value, typeof(StringTrimming));
                        }
				        else if (readlinkColor)
				        {
					        LinkColor = Serializer.DeserializeColorValue(xmlReader.Value);
				        }
                        else if (readStart)
                        {
                            // Start is held until its Length arrives, and each Length completes
                            // one area, so Start must come first, as Serialize writes it.
                            start = System.Xml.XmlConvert.ToInt32 (xmlReader.Value);
                        }
                        else if (readLength)
                        {
                            length = System.Xml.XmlConvert.ToInt32 (xmlReader.Value);
                            tempLinkArea = new System.Windows.Forms.LinkArea(start, length);
                            linkAreaCollection.Add(tempLinkArea);
                        }
                        else if (readUseModelValueAsText)
                        {
                            // Lowercased because XmlConvert.ToBoolean accepts "true" but not
                            // "True", the form Serialize writes.
                            UseModelValueAsText = System.Xml.XmlConvert.ToBoolean(xmlReader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else if (readvisitedLinks)
                        {
                            // Replaces visitedLinks with a new array sized from the comma list.
                            // The flag is cleared here, since the end-element handling has no
                            // branch for it.
                            if (!string.IsNullOrEmpty(xmlReader.Value))
                            {
                                string[] values = xmlReader.Value.Split(new char[] { ',' });
                                visitedLinks = new bool[values.Length];
                                for (int i = 0; i < values.Length; i++)
                                {
                                    visitedLinks[i] = System.Xml.XmlConvert.ToBoolean(values[i].ToLower(System.Globalization.CultureInfo.InvariantCulture));
                                }
                            }
                            readvisitedLinks = false;
                        }
						break;

					case System.Xml.XmlNodeType.EndElement:
                        if (readLinks && xmlReader.Name.Equals("Links"))
                        {
                            readLinks = false;                            
                        }
                        else if (readLinkToolTips && xmlReader.Name.Equals("LinkToolTips"))
                        {
                            // Tooltips are replaced only when at least one was read; otherwise the
                            // existing array stays.
                            if (linkToolTips.Count > 0)
                            {
                                this.linkToolTips = new string[linkToolTips.Count];
                                linkToolTips.CopyTo(this.linkToolTips, 0);
                            }
                            readLinkToolTips = false;
                        }
                        else if (readvisitedColor && xmlReader.Name.Equals("VisitedLinkColor"))
                        {
                            readvisitedColor = false; 
                        }
                        else if (readStringTrim && xmlReader.Name.Equals("StringTrim"))
						{
                            readStringTrim = false;                            
						}
					    else if (readlinkColor && xmlReader.Name.Equals("LinkColor"))
					    {
						    // Collected links and areas are stored directly in the fields. This
						    // skips the area checks of LinkAreas and the visited-flag reset of
						    // Links. An empty collection keeps the existing array.
						    readlinkColor =  false;
                            if (links.Count > 0)
                            {
                                this.mlinks = new string[links.Count];
                                links.CopyTo(this.mlinks, 0);
                            }
                            if (linkAreaCollection.Count > 0)
                            {
                                this.mlinkAreas = new System.Windows.Forms.LinkArea[linkAreaCollection.Count];
                                linkAreaCollection.CopyTo(this.mlinkAreas, 0);
                            }
                        }
                        else if (readLinkArea && xmlReader.Name.Equals("LinkAreas"))
                        {
                            // Closing LinkAreas also clears any item, Start or Length flags still
                            // set.
                            readLinkArea = false;
                            if (readLinkAreaItem)
                            {
                                readLinkAreaItem = false;
                                if (readStart) readStart = false;
                                if (readLength) readLength = false;
                            }                            
                        }
                        else if (readStart && xmlReader.Name.Equals("Start"))
                        {
                            readStart = false;
                        }
                        else if (readLength && xmlReader.Name.Equals("Length"))
                        {
                            readLength = false;
                        }
                        else if (readUseModelValueAsText)
                        {
                            if (xmlReader.Name.Equals("UseModelValueAsText"))
                            {
                                readUseModelValueAsText = false;
                            }
                        }
						break;
				}
			}
			return true;
		}

        public bool IsReusable(Control control)
        {
            // Any FpHyperlink can be reused, whatever state it is in.
            return control is FpHyperlink;
        }

        /// <summary>
        /// Loads a possibly reused control with this cell type's settings; a control of any other
        /// type is ignored. Visited flags are given only in model-as-text mode, because otherwise
        /// SetEditorValue supplies them from the cell value.
        /// </summary>
        public virtual void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
        {
            FpHyperlink editorControl = control as FpHyperlink;
            if (editorControl == null)
            {
                return;
            }

            editorControl.LinkAreas = mlinkAreas;
            editorControl.Links = mlinks;

            if (this.useModelValueAsText && this.visitedLinks != null)
            {
                editorControl.LinksVisited = this.visitedLinks;
            }
            editorControl.VisitedLinkColor = visitedColor;
            editorControl.LinkColor = mlinkColor;
            editorControl.Text = this.mtext;
            editorControl.BackColor = appearance.BackColor;
            // A transparent fore color resets the control to its default rather than painting
            // invisible text.
            if (appearance.ForeColor != Color.Transparent)
            {
                editorControl.ForeColor = appearance.ForeColor;
            }
            else
            {
                editorControl.ResetForeColor();
            }
            Font font = appearance.Font;
            if (zoomFactor != 1.0f)
            {
                // The scaled font is handed to the control and not disposed here.
                font = FontScaler.Scale(appearance.Font, zoomFactor);
            }
            editorControl.Font = font;
            editorControl.VerticalAlignment = this.ToVerticalAlignment(appearance.VerticalAlignment);
            editorControl.HorizontalAlignment = this.ToHorizontalAlignment(appearance.HorizontalAlignment);
            editorControl.Picture = backgroundPict;
            // Recorded last, so property setters update this control from now on.
            this.editorControl = editorControl;
        }

        public virtual Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor)
        {
            // Delegates to the inherited GetReusableEditorControl, passing this instance along
            // with the parent, appearance and zoom.
            return GetReusableEditorControl(this, parent, appearance, zoomFactor);
        }

        /// <summary>
        /// Picks the text to treat as the link. Non-empty display text wins. Otherwise the first
        /// link is used, but only when no background image is shown. With empty text, no image and
        /// links {"x"}, the result is "x"; with an image present, it is null.
        /// </summary>
        internal string ResolveLinkText(object value)
        {
            string link = GetDisplayText(value);
            string selectedLink = null;
            if (link == null || link.Length == 0)
            {
                if (backgroundPict == null || backgroundPict.Image == null)
                {
                    selectedLink = mlinks != null && mlinks.Length > 0 ? mlinks[0] : null;
                }
            }
            else
            {
                selectedLink = link;
            }
            return selectedLink;
        }
        /// <summary>
        /// Switches both the value form (text versus bool array) and the text source. Existing
        /// values are not converted, and link areas are not rechecked.
        /// </summary>
        [DefaultValue(false), FpDescription("HyperLinkCellType.UseModelValueAsText")]
        public bool UseModelValueAsText
        {
            get
            {
                return useModelValueAsText;
            }
            set
            {
                useModelValueAsText = value;
            }
        }
        /// <summary>
        /// Fixed Text when the switch is off, otherwise the formatted cell value.
        /// </summary>
        internal string GetDisplayText( object value )
        {
            if (this.useModelValueAsText == false)
            {
                return mtext;
            }
            return this.Format(value);
        }
        /// <summary>
        /// Defaults match the DefaultValue attributes on LinkColor and VisitedLinkColor.
        /// </summary>
        private Color mlinkColor = SystemColors.HotTrack;
        /// <summary>
        /// Within this class it is only copied and serialized.
        /// </summary>
        private int imageIndex;
        private Color visitedColor = SystemColors.Highlight;
        private string mtext;
        private Picture backgroundPict;
        /// <summary>
        /// The arrays start empty rather than null, so the Length checks in Link and LinkArea read
        /// zero on a new instance.
        /// </summary>
        private LinkArea[] mlinkAreas = new LinkArea[0];
        private string[] mlinks = new string[0];
        private string[] linkToolTips = new string[0];
        private StringTrimming mtrimming;
        /// <summary>
        /// Per-link visited flags, indexed like mlinks. They are used for painting only in
        /// model-as-text mode.
        /// </summary>
        private bool[] visitedLinks;
        /// <summary>
        /// The live editor, or null outside editing. Property setters write to it whenever it is
        /// set.
        /// </summary>
        internal FpHyperlink editorControl = null;
        /// <summary>
        /// Must equal the version literal written by GetObjectData.
        /// </summary>
        const int saveVersion = 3;
        private bool useModelValueAsText;
    }
}
