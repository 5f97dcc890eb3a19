using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace FarPoint.Win.Spread.DrawingSpace.Internal
{
    /// <summary>
    /// Represents the style of the signature.
    /// </summary>
    [Serializable]
    public class PSShapeStyleInfo
    {
        /// <summary>
        /// Return true if the BackColor is set.
        /// </summary>
        public bool IsBackColorSet() { return isBackColorSet; }

        /// <summary>
        /// Return true if the ForeColor is set.
        /// </summary>
        public bool IsForeColorSet() { return isForeColorSet; }

        /// <summary>
        /// Return true if the Font is set.
        /// </summary>
        public bool IsFontSet() { return isFontSet; }

        /// <summary>
        /// Return true if the TextWrap is set.
        /// </summary>
        public bool IsTextWrapSet() { return isTextWrapSet; }

        /// <summary>
        /// Return true if the Tag is set.
        /// </summary>
        public bool IsTagSet() { return isTagSet; }

        /// <summary>
        /// Return true if the CanMove is set.
        /// </summary>
        public bool IsCanMoveSet() { return isCanMoveSet; }

        /// <summary>
        /// Return true if the CanSize is set.
        /// </summary>
        public bool IsCanSizeSet() { return isCanSizeSet; }

        /// <summary>
        /// Return true if the Top is set.
        /// </summary>
        public bool IsTopSet() { return isTopSet; }

        /// <summary>
        /// Return true if the Left is set.
        /// </summary>
        public bool IsLeftSet() { return isLeftSet; }

        /// <summary>
        /// Return true if the Height is set.
        /// </summary>
        public bool IsHeightSet() { return isHeightSet; }

        /// <summary>
        /// Return true if the Width is set.
        /// </summary>
        public bool IsWidthSet() { return isWidthSet; }

        /// <summary>
        /// Return true if the AlphaBlendBackColor is set.
        /// </summary>
        public bool IsAlphaBlendBackColorSet() { return isAlphaBlendBackColorSet; }

        /// <summary>
        /// Return true if the Gradient is set.
        /// </summary>
        public bool IsGradientSet() { return isGradientSet; }

        /// <summary>
        /// Return true if the Locked is set.
        /// </summary>
        public bool IsLockedSet() { return isLockedSet; }

        /// <summary>
        /// Return true if the ShapeOutlineColor is set.
        /// </summary>
        public bool IsShapeOutlineColorSet() { return isShapeOutlineColorSet; }

        /// <summary>
        /// Return true if the ShapeOutlineStyle is set.
        /// </summary>
        public bool IsShapeOutlineStyleSet() { return isShapeOutlineStyleSet; }

        /// <summary>
        /// Return true if the ShapeOutlineThickness is set.
        /// </summary>
        public bool IsShapeOutlineThicknessSet() { return isShapeOutlineThicknessSet; }

        /// <summary>
        /// Return true if the AlphaBlendShadowColor is set.
        /// </summary>
        public bool IsAlphaBlendShadowColorSet() { return isAlphaBlendShadowColorSet; }

        /// <summary>
        /// Return true if the IsShadowColorSet is set.
        /// </summary>
        public bool IsShadowColorSet() { return isShadowColorSet; }

        /// <summary>
        /// Return true if the IsShadowOffsetXSet is set.
        /// </summary>
        public bool IsShadowOffsetXSet() { return isShadowOffsetXSet; }

        /// <summary>
        /// Return true if the IsShadowOffsetYSet is set.
        /// </summary>
        public bool IsShadowOffsetYSet() { return isShadowOffsetYSet; }

        /// <summary>
        /// Return true if the IsShadowDirectionSet is set.
        /// </summary>
        public bool IsShadowDirectionSet() { return isShadowDirectionSet; }

        /// <summary>
        /// Return this object to created state.
        /// </summary>
        public virtual void Reset()
        {
            // Fields are written directly, not through the properties. This way the restored
            // defaults do not raise the is...Set flags, which are all cleared below. Alpha 255
            // means an opaque back color. The shadow alpha of 128 is about half transparent.
            alphaBlendBackColor = 0xff;
            backColor = Color.Empty;
            foreColor = Color.Empty;
            font = null;
            textWrap = false;
            tag = null;
            canMove = Moving.HorizontalAndVertical;
            canSize = Sizing.HeightAndWidth;
            top = 0;
            left = 0;
            height = 0;
            width = 0;
            alphaBlendBackColor = 255;
            gradient = null;
            locked = false;
            shapeOutlineColor = Color.Empty;
            shapeOutlineStyle = DashStyle.Solid;
            shapeOutlineThickness = 1;
            alphaBlendShadowColor = 128;
            shadowColor = Color.Empty;
            shadowOffsetX = 0;
            shadowOffsetY = 0;
            shadowDirection = ShadowDirection.None;

            // After this block every Is...Set method returns false. Code that copies only the set
            // values will therefore take nothing from this object.
            isAlphaBlendBackColorSet = false;
            isBackColorSet = false;
            isForeColorSet = false;
            isFontSet = false;
            isTextWrapSet = false;
            isTagSet = false;
            isCanMoveSet = false;
            isCanSizeSet = false;
            isTopSet = false;
            isLeftSet = false;
            isHeightSet = false;
            isWidthSet = false;
            isAlphaBlendBackColorSet = false;
            isGradientSet = false;
            isLockedSet = false;
            isShapeOutlineColorSet = false;
            isShapeOutlineStyleSet = false;
            isShapeOutlineThicknessSet = false;
            isAlphaBlendShadowColorSet = false;
            isShadowColorSet = false;
            isShadowOffsetXSet = false;
            isShadowOffsetYSet = false;
            isShadowDirectionSet = false;
        }

        /// <summary>
        /// Gets or Sets the alpha blend foreground color for shadow effect.
        /// </summary>
        [Category("Appearance"),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            FpDescription("PSShapeStyleInfo.AlphaBlendShadowColor"),
            ]
        public int AlphaBlendShadowColor
        {
            get
            {
                return alphaBlendShadowColor;
            }
            set
            {
                // Values outside 0..255 are ignored without an error. For example, assigning 300
                // keeps the previous value, and the set flag is left unchanged.
                if (value >= 0 && value <= 255)
                {
                    alphaBlendShadowColor = value;
                    isAlphaBlendShadowColorSet = true;
                }
            }
        }

        /// <summary>
        /// Gets or Sets the horizontal distance between the signature shadow and the signature.
        /// </summary>
        [Category("Appearance"),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            FpDescription("PSShapeStyleInfo.ShadowOffsetX"),
            ]
        public float ShadowOffsetX
        {
            get
            {
                return shadowOffsetX;
            }
            set
            {
                // A negative offset is ignored, so the stored value and its flag stay as they
                // were. Zero is accepted and does mark the offset as set.
                if (value >= 0)
                {
                    shadowOffsetX = value;
                    isShadowOffsetXSet = true;
                }
            }
        }

        /// <summary>
        /// Gets or Sets the vertical distance between the signature shadow and the signature.
        /// </summary>
        [Category("Appearance"),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            FpDescription("PSShapeStyleInfo.ShadowOffsetY"),
            ]
        public float ShadowOffsetY
        {
            get
            {
                return shadowOffsetY;
            }
            set
            {
                // Same rule as ShadowOffsetX: negative values are dropped and zero is accepted.
                if (value >= 0)
                {
                    shadowOffsetY = value;
                    isShadowOffsetYSet = true;
                }
            }
        }

        /// <summary>
        /// Gets or Sets the signature shadow color.
        /// </summary>
        [Category("Appearance"),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            FpDescription("PSShapeStyleInfo.ShadowColor"),
            ]
        public Color ShadowColor
        {
            get
            {
                return this.shadowColor;
            }
            set
            {
                // The flag records that the color was assigned, not that it differs from the
                // default. Assigning Color.Empty still marks it as set.
                this.shadowColor = value;
                this.isShadowColorSet = true;
            }
        }

        /// <summary>
        /// Gets or Sets the direction of the signature shadow effect.
        /// </summary>
        [Category("Appearance"),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            FpDescription("PSShapeStyleInfo.ShadowDirection"),
            ]
        public ShadowDirection ShadowDirection
        {
            get
            {
                return this.shadowDirection;
            }
            set
            {
                this.shadowDirection = value;
                isShadowDirectionSet = true;
            }
        }

        /// <summary>
        /// Gets or sets the background color for the signature.
        /// </summary>
        [Category("Appearance"),
            FpDescription("PSShapeStyleInfo.BackColor"),
            ]
        public virtual Color BackColor
        {
            get { return backColor; }
            set
            {
                // Any assignment raises the flag, even one equal to the default. Only Reset clears
                // it again.
                backColor = value;
                isBackColorSet = true;
            }
        }

        /// <summary>
        /// Gets or sets the foreground color of the signature.
        /// </summary>
        [Category("Appearance"),
            FpDescription("PSShapeStyleInfo.ForeColor"),
            ]
        public virtual Color ForeColor
        {
            get { return foreColor; }
            set
            {
                foreColor = value;
                isForeColorSet = true;
            }
        }

        /// <summary>
        /// Gets or sets font of the text signature.
        /// </summary>
        [Category("Appearance"),
            FpDescription("PSShapeStyleInfo.Font"),
            ]
        public virtual Font Font
        {
            get { return font; }
            set
            {
                // Null is stored as given and still counts as set.
                font = value;
                isFontSet = true;
            }
        }

        /// <summary>
        /// Gets or sets move in the signature.
        /// </summary>
        [Category("Behavior"),
            FpDescription("PSShapeStyleInfo.CanMove"),
            ]
        public virtual Moving CanMove
        {
            get { return canMove; }
            set
            {
                canMove = value;
                isCanMoveSet = true;
            }
        }

        /// <summary>
        /// Gets or sets changing the size of the signature.
        /// </summary>
        [Category("Behavior"),
            FpDescription("PSShapeStyleInfo.CanSize"),
            ]
        public virtual Sizing CanSize
        {
            get { return canSize; }
            set
            {
                canSize = value;
                isCanSizeSet = true;
            }
        }

        /// <summary>
        /// Gets or sets the distance of top edge of the signature from container.
        /// </summary>
        [Browsable(false),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            ]
        public virtual int Top
        {
            get { return top; }
            set
            {
                // Position and size values are not range-checked. Negative numbers are stored and
                // flagged like any other value.
                top = value;
                isTopSet = true;
            }
        }

        /// <summary>
        /// Gets or sets the distance of the left edge of the signature from container.
        /// </summary>
        [Browsable(false),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            ]
        public virtual int Left
        {
            get { return left; }
            set
            {
                left = value;
                isLeftSet = true;
            }
        }

        /// <summary>
        /// Gets or sets the height of the signature.
        /// </summary>
        [Browsable(false),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            ]
        public virtual int Height
        {
            get { return height; }
            set
            {
                height = value;
                isHeightSet = true;
            }
        }

        /// <summary>
        /// Gets or sets the width of the signature.
        /// </summary>
        [Browsable(false),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            ]
        public virtual int Width
        {
            get { return width; }
            set
            {
                width = value;
                isWidthSet = true;
            }
        }

        /// <summary>
        /// Gets or sets the alpha blend background color of the signature.
        /// </summary>
        [Category("Appearance"),
            FpDescription("PSShapeStyleInfo.AlphaBlendBackColor"),
            ]
        public virtual int AlphaBlendBackColor
        {
            get
            {
                return alphaBlendBackColor;
            }
            set
            {
                // Same 0..255 rule as AlphaBlendShadowColor. An out-of-range value leaves the
                // color and its flag untouched.
                if (value >= 0 && value <= 255)
                {
                    alphaBlendBackColor = value;
                    isAlphaBlendBackColorSet = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the user defined information about the signature.
        /// </summary>
        [Browsable(false),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            ]
        public virtual object Tag
        {
            get { return tag; }
            set
            {
                // Any object, including null, is stored and counted as set. It is not serialized
                // by the designer, because the property is hidden there.
                tag = value;
                isTagSet = true;
            }
        }

        /// <summary>
        /// Gets or sets the wrap the text in the signature as needed.
        /// </summary>
        [Browsable(false),
         ]
        public virtual bool TextWrap
        {
            get { return textWrap; }
            set
            {
                textWrap = value;
                isTextWrapSet = true;
            }
        }

        /// <summary>
        /// Gets or sets the color or colors that are displayed in the background of the signature.
        /// </summary>
        [Category("Appearance"),
            Browsable(false),
            ]
        public virtual PSGradient Gradient
        {
            get
            {
                return gradient;
            }
            set
            {
                // Null is accepted and marked as set, so a set flag does not guarantee that a
                // gradient exists.
                gradient = value;
                isGradientSet = true;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not the signature is locked.
        /// </summary>
        [Category("Behavior"),
            FpDescription("PSShapeStyleInfo.Locked"),
            ]
        public virtual bool Locked
        {
            get
            {
                return locked;
            }
            set
            {
                locked = value;
                isLockedSet = true;
            }
        }

        /// <summary>
        /// Gets or Sets the color of the signature outline.
        /// </summary>
        [Category("Appearance"),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            FpDescription("PSShapeStyleInfo.ShapeOutlineColor"),
            ]
        public virtual Color ShapeOutlineColor
        {
            get
            {
                return this.shapeOutlineColor;
            }
            set
            {
                this.shapeOutlineColor = value;
                isShapeOutlineColorSet = true;
            }
        }

        /// <summary>
        /// Gets or Sets the line style of the signature outline.
        /// </summary>
        [Category("Appearance"),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            FpDescription("PSShapeStyleInfo.ShapeOutlineStyle"),
            ]
        public virtual DashStyle ShapeOutlineStyle
        {
            get
            {
                return shapeOutlineStyle;
            }
            set
            {
                shapeOutlineStyle = value;
                isShapeOutlineStyleSet = true;
            }
        }

        /// <summary>
        /// Gets or Sets the thickness of the signature outline.
        /// </summary>
        [Category("Appearance"),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            FpDescription("PSShapeStyleInfo.ShapeOutlineThickness"),
            ]
        public virtual float ShapeOutlineThickness
        {
            get
            {
                return shapeOutlineThickness;
            }
            set
            {
                // No range check is made here. Zero or negative thicknesses are stored and
                // flagged.
                shapeOutlineThickness = value;
                isShapeOutlineThicknessSet = true;
            }
        }

        /// <summary>
        /// One flag per property. Each setter raises its flag, range-checked setters only when the
        /// value is accepted, and Reset clears them all. This lets a caller tell an assigned value
        /// apart from an untouched default.
        /// </summary>
        private bool isBackColorSet;
        private bool isForeColorSet;
        private bool isFontSet;
        private bool isTextWrapSet;
        private bool isTagSet;
        private bool isCanMoveSet;
        private bool isCanSizeSet;
        private bool isTopSet;
        private bool isLeftSet;
        private bool isHeightSet;
        private bool isWidthSet;
        private bool isAlphaBlendBackColorSet;
        private bool isGradientSet;
        private bool isLockedSet;
        private bool isShapeOutlineColorSet;
        private bool isShapeOutlineStyleSet;
        private bool isShapeOutlineThicknessSet;
        private bool isAlphaBlendShadowColorSet;
        private bool isShadowColorSet;
        private bool isShadowOffsetXSet;
        private bool isShadowOffsetYSet;
        private bool isShadowDirectionSet;

        /// <summary>
        /// Backing values for the properties above. The defaults they take after Reset are listed
        /// in that method.
        /// </summary>
        private int alphaBlendShadowColor;
        private float shadowOffsetX;
        private float shadowOffsetY;
        private Color shadowColor;
        private ShadowDirection shadowDirection;
        private Color backColor;
        private Color foreColor;
        private Font font;
        private Moving canMove;
        private Sizing canSize;
        private int top;
        private int left;
        private int height;
        private int width;
        private int alphaBlendBackColor;
        private object tag;
        private bool textWrap;
        private PSGradient gradient;
        private bool locked;
        private Color shapeOutlineColor;
        private DashStyle shapeOutlineStyle;
        private float shapeOutlineThickness;
    }
}
