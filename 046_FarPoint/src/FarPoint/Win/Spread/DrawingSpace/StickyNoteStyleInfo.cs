namespace FarPoint.Win.Spread.DrawingSpace
{
    using FarPoint.Win.Spread.DrawingSpace.Internal;
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Holds all the formatting properties for a StickyNote object. 
    /// </summary>
    [Serializable]
    public class StickyNoteStyleInfo : PSShapeStyleInfo
    {
        //fields
        bool _alignHorzSet;
        bool _alignVertSet;
        bool _marginBottomSet;
        bool _marginTopSet;
        bool _marginRightSet;
        bool _marginLeftSet;
        HorizontalAlignment _align;
        VerticalAlignment _vAlign;
        int _marginBottom;
        int _marginTop;
        int _marginRight;
        int _marginLeft;

        /// <summary>
        /// StickyNote display constructor
        /// </summary>
        public StickyNoteStyleInfo() 
        {
        }

        /// <summary>
        /// Determines if the HorzAlignment has been set.
        /// </summary>
        /// <returns>Whether HorzAlignment is set.</returns>
        public bool IsAlignHorzSet()
        {
            return this._alignHorzSet;
        }

        /// <summary>
        /// Determines if the VertAlignment has been set.
        /// </summary>
        /// <returns>Whether VertAlignment is set.</returns>
        public bool IsAlignVertSet()
        {
            return this._alignVertSet;
        }

        /// <summary>
        /// Determines if the MarginBottom  has been set.
        /// </summary>
        /// <returns>Whether MarginBottom is set.</returns>
        public bool IsMarginBottomSet()
        {
            return this._marginBottomSet;
        }

        /// <summary>
        /// Determines if the MarginTop has been set.
        /// </summary>
        /// <returns>Whether MarginTop is set.</returns>
        public bool IsMarginTopSet()
        {
            return this._marginTopSet;
        }

        /// <summary>
        /// Determines if the MarginRight has been set.
        /// </summary>
        /// <returns>Whether MarginRight is set.</returns>
        public bool IsMarginRightSet()
        {
            return this._marginRightSet;
        }

        /// <summary>
        /// Determines if the MarginLeft has been set.
        /// </summary>
        /// <returns>Whether MarginLeft is set.</returns>
        public bool IsMarginLeftSet()
        {
            return this._marginLeftSet;
        }

       /// <summary>
       /// Determines if the TextWrap has been set.
       /// </summary>
       /// <returns>Whether TextWrap is set.</returns>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public new bool IsTextWrapSet()
        {
            return base.IsTextWrapSet();
        }

        /// <summary>
        /// Resets all the values and flags to the original.
        /// </summary>
        public override void Reset()
        {
            this._alignHorzSet = false;
            this._alignVertSet = false;
            this._marginBottomSet = false;
            this._marginTopSet = false;
            this._marginRightSet = false;
            this._marginLeftSet = false;
            this._align = HorizontalAlignment.Left;
            this._vAlign = VerticalAlignment.Top;
            this._marginBottom = 0;
            this._marginTop = 0;
            this._marginRight = 0;
            this._marginLeft = 0;
            // base.Reset runs before TextWrap is set. The TextWrap override ignores assignments,
            // so that line has no effect and wrapping comes from the getter.
            base.Reset();
            base.TextWrap = true;
        }

        /// <summary>
        /// Gets or sets the Horizontal Alignment of the formatted StickyNote object.
        /// </summary>
        [Category("Appearance"), FpDescription("StickyNoteStyleInfo.AlignHorz")]
        public virtual HorizontalAlignment AlignHorz
        {
            get
            {
                return this._align;
            }
            set
            {
                this._align = value;
                this._alignHorzSet = true;
            }
        }

        /// <summary>
        /// Gets or sets the Vertical Alignment of the formatted StickyNote object.
        /// </summary>
        [Category("Appearance"), FpDescription("StickyNoteStyleInfo.AlignVert")]
        public virtual VerticalAlignment AlignVert
        {
            get
            {
                return this._vAlign;
            }
            set
            {
                this._vAlign = value;
                this._alignVertSet = true;
            }
        }

        /// <summary>
        /// Gets or sets the Bottom Margin of the formatted StickyNote object.
        /// </summary>
        [Category("Appearance"), FpDescription("StickyNoteStyleInfo.MarginBottom")]
        public virtual int MarginBottom
        {
            get
            {
                return this._marginBottom;
            }
            set
            {
                this._marginBottom = value;
                this._marginBottomSet = true;
            }
        }

        /// <summary>
        /// Gets or sets the Top Margin of the formatted StickyNote object.
        /// </summary>
        [Category("Appearance"), FpDescription("StickyNoteStyleInfo.MarginTop")]
        public virtual int MarginTop
        {
            get
            {
                return this._marginTop;
            }
            set
            {
                this._marginTop = value;
                this._marginTopSet  = true;
            }
        }

        /// <summary>
        /// Gets or sets the Right Margin of the formatted StickyNote object.
        /// </summary>
        [Category("Appearance"), FpDescription("StickyNoteStyleInfo.MarginRight")]
        public virtual int MarginRight
        {
            get
            {
                return this._marginRight;
            }
            set
            {
                this._marginRight = value;
                this._marginRightSet = true;
            }
        }

        /// <summary>
        /// Gets or sets the Left Margin of the formatted StickyNote object.
        /// </summary>
        [Category("Appearance"), FpDescription("StickyNoteStyleInfo.MarginLeft")]
        public virtual int MarginLeft
        {
            get
            {
                return this._marginLeft;
            }
            set
            {
                this._marginLeft = value;
                this._marginLeftSet = true;
            }
        }

        /// <summary>
        /// Gets or sets the TextWrap of the formatted StickyNote object.
        /// </summary>
        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never), Browsable (false)]
        public override bool TextWrap
        {
            // Always returns true whatever the base holds.
            get
            {
                return true;
            }
            set
            //always wrap text in this shape, and don't allow user to change it
            {
            }
        }
    } //end StickyNoteStyleInfo
} //end FarPoint.Win.Spread.DrawingSpace
