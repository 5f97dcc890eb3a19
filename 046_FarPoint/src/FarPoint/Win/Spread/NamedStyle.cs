using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet.Win;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using IFormatter = FarPoint.Win.Spread.CellType.IFormatter;
using ImeMode = System.Windows.Forms.ImeMode;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A style with a name, kept in a NamedStyleCollection and referred to by name from cells, rows,
    /// columns and other styles (through their Parent). A named style of a collection attached to
    /// a workbook is also registered there under a style id (ID); while it is, every change of the
    /// style is written to the workbook under a new id and announced through Changed, so that the
    /// collection and the cells pointing at it follow.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(NamedStyleConverter))]
    public class NamedStyle : StyleInfo, ISerializable
    {
        private string name;

        [NonSerialized]
        private SpreadWorkbook book;

        [NonSerialized]
        private int id = -1;

        /// <summary>
        /// Raised while values are taken from the workbook, so that those copies are not written
        /// back as changes.
        /// </summary>
        [NonSerialized]
        private bool composing;

        #region Events

        /// <summary>
        /// Arguments of a lookup of a style name (Resolve): a handler that knows the name marks it
        /// handled.
        /// </summary>
        public class StyleChangedArgs : EventArgs
        {
            private readonly string name;
            private bool handled;

            public StyleChangedArgs(string name)
            {
                this.name = name;
            }

            public string Name
            {
                get { return name; }
            }

            public bool Handled
            {
                get { return handled; }
                set { handled = value; }
            }
        }

        /// <summary>
        /// Arguments of a rename (DecRef): the name the style had before.
        /// </summary>
        public class StyleRenamedArgs : EventArgs
        {
            private readonly string name;

            public StyleRenamedArgs(string name)
            {
                this.name = name;
            }

            public string Name
            {
                get { return name; }
            }
        }

        public delegate void StyleChangedHandler(object sender, StyleChangedArgs e);

        public delegate void StyleRenamedHandler(object sender, StyleRenamedArgs e);

        /// <summary>
        /// Occurs when a value of the style changes.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler Changed;

        /// <summary>
        /// Occurs when a style name is looked up among the styles of the collection holding this
        /// one.
        /// </summary>
        [field: NonSerialized]
        public event StyleChangedHandler Resolve;

        /// <summary>
        /// Occurs when the style is renamed, so that the collection can move its entries from the
        /// old name to the new one.
        /// </summary>
        [field: NonSerialized]
        public event StyleRenamedHandler DecRef;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new unnamed style.
        /// </summary>
        public NamedStyle()
        {
        }

        /// <summary>
        /// Initializes a new style with the name.
        /// </summary>
        public NamedStyle(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Initializes a new style with the name, based on the parent style.
        /// </summary>
        public NamedStyle(string name, string parentName) : base(parentName)
        {
            this.name = name;
        }

        /// <summary>
        /// Initializes a new style with the name and the values of style, based on the parent style
        /// (which replaces the parent of style).
        /// </summary>
        public NamedStyle(string name, string parentName, StyleInfo style)
        {
            this.name = name;
            if (style != null)
                CopyFrom(style);
            Parent = parentName;
        }

        /// <summary>
        /// Initializes a built-in style with its whole look: the values given non-null (and colors
        /// not empty) are set, the others left unset.
        /// </summary>
        internal NamedStyle(string name, string parentName, Color backColor, IBorder border, IEditor editor, Font font, IFormatter formatter, Color foreColor, Font lockFont, CellHorizontalAlignment horizontalAlignment, IRenderer renderer, CellVerticalAlignment verticalAlignment, VisualStyles visualStyles, bool canFocus)
            : this(name, parentName)
        {
            BackColor = backColor;
            if (border != null)
                Border = border;
            if (editor != null)
                Editor = editor;
            if (font != null)
                Font = font;
            if (formatter != null)
                Formatter = formatter;
            ForeColor = foreColor;
            if (lockFont != null)
                LockFont = lockFont;
            HorizontalAlignment = horizontalAlignment;
            if (renderer != null)
                Renderer = renderer;
            VerticalAlignment = verticalAlignment;
            VisualStyles = visualStyles;
            CanFocus = canFocus;
        }

        protected NamedStyle(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            name = info.GetString("name");
        }

        #endregion

        #region Name and workbook registration

        /// <summary>
        /// Gets or sets the name of the style; an unnamed style reads as the empty name.
        /// </summary>
        [FpDescription("NamedStyle.Name")]
        public string Name
        {
            get { return name ?? ""; }
            set
            {
                if (name == value)
                    return;
                string oldName = name;
                name = value;
                if (DecRef != null)
                    DecRef(this, new StyleRenamedArgs(oldName));
                OnChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gives the style back the name of a new style (none).
        /// </summary>
        public void ResetName()
        {
            Name = null;
        }

        /// <summary>
        /// The workbook the style is registered with; null when it is not.
        /// </summary>
        internal virtual SpreadWorkbook Book
        {
            get { return book; }
            set { book = value; }
        }

        /// <summary>
        /// The style id of the style in its workbook; -1 when it is not registered.
        /// </summary>
        internal virtual int ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Links the style to the workbook entry id that holds its values. A style that was cleared
        /// after it was registered (it keeps only name and parent) takes its values back from the
        /// workbook. With notify, the change is announced.
        /// </summary>
        internal void AddRefNamedStyle(SpreadWorkbook workbook, int styleId, bool notify)
        {
            Book = workbook;
            ID = styleId;
            if (workbook != null && styleId >= 0 && HoldsOnlyNameAndParent())
                TakeValuesFromBook();
            if (notify)
                RaiseChanged();
        }

        /// <summary>
        /// Makes the style hold all its values itself (taking them from the workbook when it is
        /// registered) and ends the registration, so that it can leave the workbook or be
        /// registered anew.
        /// </summary>
        internal void EnsureComposition()
        {
            if (Book != null && ID >= 0)
                TakeValuesFromBook();
            Book = null;
            ID = -1;
        }

        /// <summary>
        /// The style id the cells use for this style; -1 when it is not registered.
        /// </summary>
        internal int GetStyleId()
        {
            return ID;
        }

        /// <summary>
        /// A number that tells this registered style from the other styles of its workbook;
        /// int.MinValue when it is not registered.
        /// </summary>
        internal int GetUniqueIndex()
        {
            return ID >= 0 ? ID : int.MinValue;
        }

        private bool HoldsOnlyNameAndParent()
        {
            return (PropertySetInt & ~1024) == 0;
        }

        private void TakeValuesFromBook()
        {
            string parent = IsParentSet() ? Parent : null;
            composing = true;
            try
            {
                GrapeCity.Spreadsheet.StyleFormat format = Book.GetStyleFormat(ID);
                Book.ConvertToStyleInfo(ref format, this);
                Parent = parent;
            }
            finally
            {
                composing = false;
            }
        }

        internal override string GetName()
        {
            return Name;
        }

        internal override void SetName(string name)
        {
            Name = name;
        }

        #endregion

        #region Change notification

        /// <summary>
        /// Writes the changed values to the workbook when the style is registered (under the new
        /// style id the workbook gives them) and raises Changed.
        /// </summary>
        protected virtual void OnChanged(EventArgs e)
        {
            if (composing)
                return;
            if (Book != null && ID >= 0)
            {
                composing = true;
                try
                {
                    ID = Book.SetStyleInfo(this, 1);
                }
                finally
                {
                    composing = false;
                }
            }
            if (Changed != null)
                Changed(this, e);
        }

        private void RaiseChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        #endregion

        #region Properties that announce their changes

        public override string Parent
        {
            get { return base.Parent; }
            set { base.Parent = value; OnChanged(EventArgs.Empty); }
        }

        public override Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = value; OnChanged(EventArgs.Empty); }
        }

        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set { base.ForeColor = value; OnChanged(EventArgs.Empty); }
        }

        public override Font Font
        {
            get { return base.Font; }
            set { base.Font = value; OnChanged(EventArgs.Empty); }
        }

        public override bool Locked
        {
            get { return base.Locked; }
            set { base.Locked = value; OnChanged(EventArgs.Empty); }
        }

        public override NoteStyle NoteStyle
        {
            get { return base.NoteStyle; }
            set { base.NoteStyle = value; OnChanged(EventArgs.Empty); }
        }

        public override Color NoteIndicatorColor
        {
            get { return base.NoteIndicatorColor; }
            set { base.NoteIndicatorColor = value; OnChanged(EventArgs.Empty); }
        }

        public override Size NoteIndicatorSize
        {
            get { return base.NoteIndicatorSize; }
            set { base.NoteIndicatorSize = value; OnChanged(EventArgs.Empty); }
        }

        public override NoteIndicatorPosition NoteIndicatorPosition
        {
            get { return base.NoteIndicatorPosition; }
            set { base.NoteIndicatorPosition = value; OnChanged(EventArgs.Empty); }
        }

        public override VisualStyles VisualStyles
        {
            get { return base.VisualStyles; }
            set { base.VisualStyles = value; OnChanged(EventArgs.Empty); }
        }

        public override CellHorizontalAlignment HorizontalAlignment
        {
            get { return base.HorizontalAlignment; }
            set { base.HorizontalAlignment = value; OnChanged(EventArgs.Empty); }
        }

        public override CellVerticalAlignment VerticalAlignment
        {
            get { return base.VerticalAlignment; }
            set { base.VerticalAlignment = value; OnChanged(EventArgs.Empty); }
        }

        public override ImeMode ImeMode
        {
            get { return base.ImeMode; }
            set { base.ImeMode = value; OnChanged(EventArgs.Empty); }
        }

        public override InputScopeNameValue InputScope
        {
            get { return base.InputScope; }
            set { base.InputScope = value; OnChanged(EventArgs.Empty); }
        }

        public override ImeSentenceMode ImeSentenceMode
        {
            get { return base.ImeSentenceMode; }
            set { base.ImeSentenceMode = value; OnChanged(EventArgs.Empty); }
        }

        public override IBorder Border
        {
            get { return base.Border; }
            set { base.Border = value; OnChanged(EventArgs.Empty); }
        }

        public override ICellType CellType
        {
            get { return base.CellType; }
            set { base.CellType = value; OnChanged(EventArgs.Empty); }
        }

        public override IEditor Editor
        {
            get { return base.Editor; }
            set { base.Editor = value; OnChanged(EventArgs.Empty); }
        }

        public override IRenderer Renderer
        {
            get { return base.Renderer; }
            set { base.Renderer = value; OnChanged(EventArgs.Empty); }
        }

        public override IFormatter Formatter
        {
            get { return base.Formatter; }
            set { base.Formatter = value; OnChanged(EventArgs.Empty); }
        }

        public override bool CanFocus
        {
            get { return base.CanFocus; }
            set { base.CanFocus = value; OnChanged(EventArgs.Empty); }
        }

        public override bool TabStop
        {
            get { return base.TabStop; }
            set { base.TabStop = value; OnChanged(EventArgs.Empty); }
        }

        public override int TextIndent
        {
            get { return base.TextIndent; }
            set { base.TextIndent = value; OnChanged(EventArgs.Empty); }
        }

        public override CellPadding CellPadding
        {
            get { return base.CellPadding; }
            set { base.CellPadding = value; OnChanged(EventArgs.Empty); }
        }

        public override Font LockFont
        {
            get { return base.LockFont; }
            set { base.LockFont = value; OnChanged(EventArgs.Empty); }
        }

        public override Color LockBackColor
        {
            get { return base.LockBackColor; }
            set { base.LockBackColor = value; OnChanged(EventArgs.Empty); }
        }

        public override Color LockForeColor
        {
            get { return base.LockForeColor; }
            set { base.LockForeColor = value; OnChanged(EventArgs.Empty); }
        }

        #endregion

        #region Copy, compare

        /// <summary>
        /// A copy of the style with its name and values, not registered with any workbook.
        /// </summary>
        public override object Clone()
        {
            return new NamedStyle(name, IsParentSet() ? Parent : null, this);
        }

        /// <summary>
        /// Takes from source the values this style does not set.
        /// </summary>
        public override void Merge(StyleInfo source)
        {
            Compose(source, true);
        }

        /// <summary>
        /// Whether o is this style, or a named style with the same name and values.
        /// </summary>
        public bool IsSameAs(object o)
        {
            if (ReferenceEquals(this, o))
                return true;
            NamedStyle other = o as NamedStyle;
            return other != null && other.name == name && Equals(other);
        }

        public override bool Equals(object o)
        {
            NamedStyle other = o as NamedStyle;
            return other != null && other.name == name && base.Equals(o);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Writes the name as the Name attribute ahead of the style.
        /// </summary>
        public override bool Serialize(XmlTextWriter w)
        {
            if (!string.IsNullOrEmpty(name))
                w.WriteAttributeString("Name", name);
            return base.Serialize(w);
        }

        public override bool Deserialize(XmlNodeReader r)
        {
            name = r.MoveToAttribute("Name") ? r.Value : null;
            r.MoveToElement();
            return base.Deserialize(r);
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("name", name);
        }

        #endregion
    }
}
