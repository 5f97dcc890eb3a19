using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using System.Xml;
using System.Globalization;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Data;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents FpBaseStatusBarElement class
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes", Justification = "Does not support value types.")]
    public abstract class FpBaseStatusBarElement : IFpStatusBarElement, ISerializeSupport
    {
        #region Fields
        /// <summary>
        /// Text and MenuText start empty and not null, because their setters call Equals on the
        /// current value.
        /// </summary>
        private string _text = "";

        private string _menuText = "";

        private IFpStatusBar _owner;

        /// <summary>
        /// Flag representing visible of status bar element
        /// </summary>
        protected bool visible = true;

        /// <summary>Align left or right</summary>
        protected ElementAlign align;

        /// <summary>
        /// Bounding rectangle.
        /// </summary>
        protected Rectangle bound = new Rectangle();

        #endregion

        /// <summary>
        /// Initializes a new instance of the FpBaseStatusBarElement class.
        /// </summary>
        public FpBaseStatusBarElement()
        { }

        #region Public Properties
        /// <summary>
        /// Gets or sets IFpStatusBar instance which is parent of element
        /// </summary>
        public virtual IFpStatusBar Owner
        {
            get { return this._owner; }
            internal set { this._owner = value; }
        }

        /// <summary>
        /// Calculates a value. This is called at painting.
        /// </summary>
        public virtual void CalculateValue()
        { }

        /// <summary>
        /// Gets or sets the align. 
        /// </summary>
        public ElementAlign Align
        {
            get { return this.align; }
            set
            {
                if (this.align != value)
                {
                    this.align = value;
                    // The change event for Align fires only when the element has an owner, unlike
                    // Text, MenuText and Visible.
                    if (this.Owner != null) this.FireOnChanged("Align");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the element; derived elements provide it.
        /// </summary>
        internal virtual object Value
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Gets or sets a text of status bar element
        /// </summary>
        public virtual string Text
        {
            get { return this._text; }
            internal set
            {
                // A null value throws here, because Equals is called on the current value.
                if (!this._text.Equals(value))
                {
                    this._text = value;
                    this.FireOnChanged("Text");
                }
            }
        }

        /// <summary>
        /// Gets or sets a text for popup menu
        ///
        /// </summary>
        public virtual string MenuText
        {
            get
            {
                return this._menuText;
            }
            internal set
            {
                if (!this._menuText.Equals(value))
                {
                    this._menuText = value;
                    this.FireOnChanged("TextMenuStrip");
                }
            }
        }

        /// <summary>
        /// Gets or sets a flag which shows a visible setting
        /// </summary>
        public virtual bool Visible
        {
            get { return this.visible; }
            set
            {
                if (!this.visible.Equals(value))
                {
                    this.visible = value;
                    this.FireOnChanged("Visible");
                }
            }
        }

        internal virtual bool HasActiveSheet
        {
            // This assumes both Owner and the owner's Owner are set.
            get { return this.Owner.Owner.ActiveSheet != null; }
        }

        /// <summary>
        /// Gets a value text of element.
        /// </summary>
        public virtual string ValueText
        {
            get
            {
                if (this.Value != null)
                {
                    return this.Value.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Gets preferred width of element
        /// </summary>
        public virtual int GetPreferedWidth()
        {
            return 0;
        }

        /// <summary>
        /// Do painting the state of the element
        /// </summary>
        public virtual void Dopaint(System.Drawing.Graphics g, System.Drawing.Rectangle r)
        { }

        /// <summary>
        /// Mouse down event
        /// </summary>
        public virtual void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        { }

        /// <summary>
        /// Mouse up event
        /// </summary>
        public virtual void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        { }

        /// <summary>
        /// Mouse move event
        /// </summary>
        public virtual void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        { }

        /// <summary>
        /// Does something when mouse leaved area of element.
        /// </summary>
        public virtual void OnMouseLeave(System.EventArgs e)
        { }

        /// <summary>
        /// Called when the element is attached to a spread context.
        /// </summary>
        public virtual void OnAttachSpreadContext()
        { }

        /// <summary>
        /// Called when the element is detached from a spread context.
        /// </summary>
        public virtual void OnDetachSpreadContext()
        { }
        #endregion

        #region IRedDog Members

        /// <summary>
        /// EventHandler value has changed
        /// </summary>
        public event ElementChangeHandler OnChanged;

        /// <summary>
        /// Sets a bounding rectangle
        /// </summary>
        public virtual void SetBound(System.Drawing.Rectangle r)
        {
            this.bound = r;
        }

        /// <summary>
        /// Gets a text for running tooltip
        /// </summary>
        public virtual string GetTextTip(System.Drawing.Point pt)
        {
            return "";
        }
        #endregion

        #region override method
        // event firing

        /// <summary>
        /// Protected EventHandler
        /// </summary>
        protected virtual void FireOnChanged(string propertyName)
        {
            if (this.OnChanged != null)
            {
                this.OnChanged(this, new StatusBarElementChangeArgs(propertyName));
            }
        }
        #endregion        

        #region Serialization

        /// <summary>
        /// Writes the element settings to xml.
        /// </summary>
        public virtual bool Serialize(XmlTextWriter w)
        {
            // Visible is written by bool.ToString as True or False; Deserialize lowercases it
            // before XmlConvert parses it.
            w.WriteElementString("Visible", this.Visible.ToString());
            w.WriteElementString("Text", this.Text.ToString());
            w.WriteElementString("MenuText", this.MenuText.ToString());
            Serializer.SerializeEnum(this.Align, "Align", w);
            return true;
        }

        /// <summary>
        /// Reads the element settings from xml.
        /// </summary>
        public virtual bool Deserialize(XmlNodeReader r)
        {
            bool inVisible = false;
            bool inText = false;
            bool inMenuText = false;
            bool inAlign = false;

            // The reader runs to the end of its input with no stop element, so it must be given a
            // reader limited to this element's subtree.
            while (r.Read())
            {
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("Visible"))
                        {
                            inVisible = true;
                        }
                        else if (r.Name.Equals("Text") && !r.IsEmptyElement)
                        {
                            inText = true;
                        }
                        else if (r.Name.Equals("MenuText") && !r.IsEmptyElement)
                        {
                            inMenuText = true;
                        }
                        else if (r.Name.Equals("Align"))
                        {
                            inAlign = true;
                        }
                        break;

                    case XmlNodeType.Text:
                        if (inVisible)
                        {
                            this.Visible = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        if (inText)
                        {
                            this.Text = r.Value;
                        }
                        if (inMenuText)
                        {
                            this.MenuText = r.Value;
                        }
                        if (inAlign)
                        {
                            string alignText = r.Value.ToLower(CultureInfo.InvariantCulture);
                            // Any Align value other than right, in any letter case, falls back to
                            // Left.
                            if (alignText == "right")
                            {
                                this.Align = ElementAlign.Right;
                            }
                            else
                            {
                                this.Align = ElementAlign.Left;
                            }
                        }
                        break;

                    case XmlNodeType.EndElement:
                        if (inVisible && r.Name.Equals("Visible"))
                        {
                            inVisible = false;
                        }
                        else if (inText && r.Name.Equals("Text"))
                        {
                            inText = false;
                        }
                        else if (inMenuText && r.Name.Equals("MenuText"))
                        {
                            inMenuText = false;
                        }
                        else if (inAlign && r.Name.Equals("Align"))
                        {
                            inAlign = false;
                        }
                        break;

                    default:
                        break;
                }
            }
            return true;
        }

        #endregion
    }
}
