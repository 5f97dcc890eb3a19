/*
 * Shows a per-cell validation icon, with a tip text, for both the valid and the invalid state.
 * When validation runs, DoAction swaps this action's entry for the cell and CreateActionState
 * writes the tip into the context; when drawing, GetRenderBounds and Render call RunAction to
 * choose a custom or built-in icon by validity and screen scale, then place it inside the cell by
 * IconAlignment. Alignment, both icons and both tips persist through binary serialization and
 * through XML, where only non-default values are written. A nested converter lets a designer
 * recreate the object from its parameterless constructor.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.ComponentModel.Design.Serialization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// This class is classified as an ACTION as part of the validation enhancements in version 3.0.
    /// This class implements a ThreeState notifier as visual indicator for cell values being invalid or valid.
    /// To show this indicator for each cell, you should associate this class with SheetView, or with individual cells in range as action.
    /// </summary>
    [System.Serializable()]
    [ToolboxBitmap(typeof(FarPoint.Win.Spread.RalraNo), "ThreeStateIconNotify.png")]
    [ToolboxItem(false)]
    [TypeConverter(typeof(ThreeStateIconNotifyConverter))]
    public class ThreeStateIconNotify : AppearanceActionBase, IValidateActionRenderer
    {
        #region Class implementation

        /// <summary>
        /// A null icon means RunAction falls back to a built-in resource icon; MiddleRight is both
        /// the default alignment and the value Serialize omits.
        /// </summary>
        private ContentAlignment _iconAlignment = ContentAlignment.MiddleRight;
        private Icon _invalidIcon;
        private string _invalidTip = "";
        private Icon _validIcon;
        private string _validTip = "";
        private const int SaveVersion = 1;

        public ThreeStateIconNotify()
        {
        }

        /// <summary>
        /// After the base entries, the keys read here must match the ones GetObjectData writes,
        /// covering alignment, both icons and both tips.
        /// </summary>
        public ThreeStateIconNotify(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            int saveVersion = info.GetInt32("ThreeStateIconNotify_saveVersion");

            // read icon alignment from stream
            _iconAlignment = (ContentAlignment)info.GetValue("_iconAlignment", typeof(ContentAlignment));

            // read icon for not valid state
            _invalidIcon = (Icon)info.GetValue("_invalidIcon", typeof(Icon));

            // read a tip for not valid state
            _invalidTip = (string)info.GetValue("_invalidTip", typeof(String));

            // read icon for valid state
            _validIcon = (Icon)info.GetValue("_validIcon", typeof(Icon));

            // read a tip for valid state
            _validTip = (string)info.GetValue("_validTip", typeof(String));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data is written first, then the version marker and the five fields under
            // the keys the serialization constructor expects.
            base.GetObjectData(info, context);

            info.AddValue("ThreeStateIconNotify_saveVersion", SaveVersion);

            // write icon alignment to stream
            info.AddValue("_iconAlignment", _iconAlignment);

            // write icon for not valid state
            info.AddValue("_invalidIcon", _invalidIcon);

            // write a tip for not valid state
            info.AddValue("_invalidTip", _invalidTip);

            // write icon for valid state
            info.AddValue("_validIcon", _validIcon);

            // write a tip for valid state
            info.AddValue("_validTip", _validTip);
        }

        public override bool Serialize(System.Xml.XmlTextWriter w)
        {
            base.Serialize(w);

            // Null icons, empty tips and the MiddleRight alignment are left out, so a default
            // instance adds nothing beyond the base output.
            if (_invalidIcon != null)
                Serializer.SerializeIcon(_invalidIcon, "InvalidIcon", w);
            if (_validIcon != null)
                Serializer.SerializeIcon(_validIcon, "ValidIcon", w);
            if (!string.IsNullOrEmpty(_invalidTip))
                w.WriteElementString("InvalidTip", _invalidTip);
            if (!string.IsNullOrEmpty(_validTip))
                w.WriteElementString("ValidTip", _validTip);
            if (_iconAlignment != ContentAlignment.MiddleRight)
                Serializer.SerializeEnum(_iconAlignment, "IconAlignment", w);

            return true;
        }

        public override bool Deserialize(System.Xml.XmlNodeReader r)
        {
            base.Deserialize(r);
            bool more = true;
            // One flag per element: it is raised on the start element, steers the next text node
            // into its field, and is cleared on the matching end element.
            bool incomeIconAlign = false;
            bool incomeValTip = false;
            bool incomeValIcon = false;
            bool incomeInvalTip = false;
            bool incomeInvalIcon = false;

            // An empty element has no children, so all fields keep their current values once the
            // base data is read.
            if (r.IsEmptyElement)
                return true;

            while (more && r.Read())
            {
                switch (r.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        if (r.Name.Equals("IconAlignment"))
                            incomeIconAlign = true;
                        else if (r.Name.Equals("ValidTip"))
                            incomeValTip = true;
                        else if (r.Name.Equals("ValidIcon"))
                            incomeValIcon = true;
                        else if (r.Name.Equals("InvalidTip"))
                            incomeInvalTip = true;
                        else if (r.Name.Equals("InvalidIcon"))
                            incomeInvalIcon = true;
                        break;
                    case System.Xml.XmlNodeType.Text:
                        // Text is routed by the first raised flag in a fixed order; the alignment
                        // goes through Serializer.DeserializeEnumValue and the icons through
                        // Serializer.DeserializeIcon, while the tips are taken as raw text.
                        if (incomeIconAlign == true)
                            _iconAlignment = (ContentAlignment)Serializer.DeserializeEnumValue(r.Value, typeof(ContentAlignment));
                        else if (incomeValTip == true)
                            _validTip = r.Value;
                        else if (incomeValIcon == true)
                            _validIcon = Serializer.DeserializeIcon(r.Value);
                        else if (incomeInvalTip == true)
                            _invalidTip = r.Value;
                        else if (incomeInvalIcon == true)
                            _invalidIcon = Serializer.DeserializeIcon(r.Value);
                        break;
                    case System.Xml.XmlNodeType.EndElement:
                        if (incomeIconAlign == true && r.Name.Equals("IconAlignment"))
                            incomeIconAlign = false;
                        else if (incomeValTip == true && r.Name.Equals("ValidTip"))
                            incomeValTip = false;
                        else if (incomeValIcon == true && r.Name.Equals("ValidIcon"))
                            incomeValIcon = false;
                        else if (incomeInvalTip == true && r.Name.Equals("InvalidTip"))
                            incomeInvalTip = false;
                        else if (incomeInvalIcon == true)
                            if (r.Name.Equals("InvalidIcon"))
                                incomeInvalIcon = false;
                        break;
                }
            }

            return true;
        }

        #endregion

        #region Value process for valid and invalid

        /// <summary>
        /// This sets the alignment for displaying ThreeState icon in the cell. The default is ContentAlignment.MiddleRight.
        /// </summary>
        [DefaultValue(ContentAlignment.MiddleRight)]
        [FpDescription("pd:ThreeStateIconNotify_IconAlignment")]
        public ContentAlignment IconAlignment
        {
            get { return _iconAlignment; }
            set
            {
                // Only defined ContentAlignment members are accepted; others raise
                // InvalidEnumArgumentException, which keeps CalcAlignedRectangle working with a
                // known case.
                if (!Enum.IsDefined(typeof(ContentAlignment), value))
                {
                    throw new InvalidEnumArgumentException("IconAlignment", Convert.ToInt32(value), typeof(ContentAlignment));
                }
                _iconAlignment = value;
            }
        }

        /// <summary>
        /// This sets a icon for cells with invalid values.
        /// </summary>
        [DefaultValue(null)]
        [FpDescription("pd:ThreeStateIconNotify_InvalidIcon")]
        public Icon InvalidIcon
        {
            get { return _invalidIcon; }
            set { _invalidIcon = value; }
        }

        /// <summary>
        /// This sets a tip text for cells with invalid values.
        /// </summary>
        [DefaultValue("")]
        [FpDescription("pd:ThreeStateIconNotify_InvalidIconTip")]
        public string InvalidIconTip
        {
            get { return _invalidTip; }
            set { _invalidTip = value; }
        }

        /// <summary>
        /// This sets a icon for cells with valid value.
        /// </summary>
        [DefaultValue(null)]
        [FpDescription("pd:ThreeStateIconNotify_ValidIcon")]
        public Icon ValidIcon
        {
            get { return _validIcon; }
            set { _validIcon = value; }
        }

        /// <summary>
        /// This sets a tip text for cells with valid values.
        /// </summary>
        [DefaultValue("")]
        [FpDescription("pd:ThreeStateIconNotify_ValidIconTip")]
        public string ValidIconTip
        {
            get { return _validTip; }
            set { _validTip = value; }
        }

        #endregion

        public override ValidateActionBase Clone()
        {
            // Alignment and tips are copied; the Icon fields are reference assignments, so the
            // clone and this instance share the same Icon objects.
            ThreeStateIconNotify action = base.Clone() as ThreeStateIconNotify;
            action._iconAlignment = this._iconAlignment;
            action._invalidIcon = this._invalidIcon;
            action._invalidTip = this._invalidTip;
            action._validIcon = this._validIcon;
            action._validTip = this._validTip;
            return action;
        }

        #region Icon

        /// <summary>
        /// Chooses the icon to draw: a custom icon for the current validity wins, otherwise a
        /// built-in resource icon picked by scale. A null context raises ArgumentNullException,
        /// which also reaches GetRenderBounds and Render.
        /// </summary>
        internal new Icon RunAction(ValidateActionContext context)
        {
            if (context == null)
            {
                throw (new ArgumentNullException("context"));
            }

            // Effective resolution is 96 times the sheet's horizontal scale; with no sheet it
            // stays at 96.
            float resolution = 96.0f;
            SheetView sheet = context.sheetView;
            if (sheet != null)
            {
                resolution *= sheet.ScaleDimensionX;
            }

            // The high-resolution resource is chosen at 192 or more, that is at a scale of 2 or
            // above: a scale of 1.5 gives 144 and the standard icon, while 2.0 gives 192 and the
            // .200 variant.
            bool hi200dpi = resolution >= 192.0f;

            if (context.IsValid)
            {
                // A custom ValidIcon is returned as set, whatever the scale.
                if (ValidIcon != null)
                {
                    return ValidIcon;
                }
                else
                {
                    if (hi200dpi == false)
                        return FarPoint.Win.DPISupporting.DPIUtils.GetIcon(typeof(FarPoint.Win.Spread.RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.ValidationIcons.ThreeState_DefaultValid.ico", 16, 16);
                    else
                        return FarPoint.Win.DPISupporting.DPIUtils.GetIcon(typeof(FarPoint.Win.Spread.RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.ValidationIcons.ThreeState_DefaultValid.200.ico", 16, 16);
                }
            }
            else
            {
                // Same pattern for the invalid state: a custom InvalidIcon wins, otherwise the
                // standard or .200 built-in icon is used.
                if (InvalidIcon != null)
                {
                    return InvalidIcon;
                }
                else
                {
                    if (hi200dpi == false)
                        return FarPoint.Win.DPISupporting.DPIUtils.GetIcon(typeof(FarPoint.Win.Spread.RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.ValidationIcons.ThreeState_Invalid.ico", 16, 16);
                    else
                        return FarPoint.Win.DPISupporting.DPIUtils.GetIcon(typeof(FarPoint.Win.Spread.RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.ValidationIcons.ThreeState_Invalid.200.ico", 16, 16);
                }
            }
        }

        /// <summary>
        /// Reports true for every instance of this action.
        /// </summary>
        internal override bool ShouldSkip
        {
            get { return true; }
        }

        Rectangle IValidateActionRenderer.GetRenderBounds(Rectangle rc, float factor, ValidateActionContext context)
        {
            // Fits the chosen icon into cell rectangle rc, scaling it by factor, and returns
            // Rectangle.Empty when it cannot be shown.
            Icon icon = RunAction(context);
            int iconHeight = icon.Height;
            int iconWidth = icon.Width;

            // The test uses the icon's unscaled size, so a cell smaller than the icon itself gets
            // no icon even if factor would shrink it.
            if (rc.Height < iconHeight || rc.Width < iconWidth)
            {
                return Rectangle.Empty;
            }

            // Scaling happens before clamping: a 16 by 16 icon at factor 1.5 becomes 24 by 24, and
            // in a 100 by 20 cell the height is clamped to 20 while the width stays 24.
            iconWidth = (int)(factor * iconWidth);
            iconHeight = (int)(factor * iconHeight);
            iconHeight = Math.Min(rc.Height, iconHeight);
            iconWidth = Math.Min(rc.Width, iconWidth);

            // Covers a factor small enough to truncate a side to zero, for example 16 times 0.05
            // giving 0.
            if (iconHeight <= 0 || iconWidth <= 0)
            {
                return Rectangle.Empty;
            }

            return CalcAlignedRectangle(rc, this.IconAlignment, iconHeight, iconWidth);
        }

        /// <summary>
        /// Places a width by height box inside rect according to align, using integer division for
        /// centring. For rect (10, 20, 100, 30) with a 16 by 16 box and MiddleRight: offsetY is (30
        /// minus 16) / 2 = 7, offsetX is 100 minus 16 = 84, giving (94, 27, 16, 16).
        /// </summary>
        private static Rectangle CalcAlignedRectangle(Rectangle rect, ContentAlignment align, int height, int width)
        {
            int offsetX = 0;
            int offsetY = 0;

            switch (align)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    {
                        offsetY = 0;
                        break;
                    }
                case ContentAlignment.MiddleCenter:
                    {
                        // Vertical centring; an odd leftover, such as 15, splits as 7 above and 8
                        // below.
                        offsetY = (rect.Height - height) / 2;
                        break;
                    }
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleRight:
                    {
                        // The middle-left and middle-right cases use the same vertical centring as
                        // MiddleCenter.
                        offsetY = (rect.Height - height) / 2;
                        break;
                    }
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    {
                        // The box sits on the bottom edge of rect.
                        offsetY = rect.Height - height;
                        break;
                    }
            }

            // The horizontal offset is picked in a second, separate switch, so each alignment
            // combines one vertical rule with one horizontal rule.
            switch (align)
            {
                case ContentAlignment.BottomCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.TopCenter:
                    {
                        offsetX = (rect.Width - width) / 2;
                        break;
                    }
                case ContentAlignment.BottomLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.TopLeft:
                    {
                        offsetX = 0;
                        break;
                    }
                case ContentAlignment.BottomRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.TopRight:
                    {
                        offsetX = rect.Width - width;
                        break;
                    }
            }

            // Offsets are relative to rect, so the result is shifted by rect's own origin.
            return new Rectangle(rect.X + offsetX, rect.Y + offsetY, width, height);
        }

        void IValidateActionRenderer.Render(Graphics g, Rectangle rc, float factor, ValidateActionContext context)
        {
            // RunAction runs before the empty check, so a null context throws even when there is
            // nothing to draw.
            Icon icon = RunAction(context);

            // An empty rc, as returned by GetRenderBounds when the icon does not fit, draws
            // nothing.
            if (rc.IsEmpty)
                return;

            g.DrawIcon(icon, rc);
        }

        #endregion

        /// <summary>
        /// Validation pass for one cell: only acts when the context has a sheetView, and uses the
        /// context's row and column to address the cell.
        /// </summary>
        protected override void DoAction(ValidateActionContext context)
        {
            if (context.sheetView != null)
            {
                // Any entry this action already holds for the cell is removed first, then a state
                // built from the current context is added.
                context.RemoveCellAction(context.RowIndex, context.ColumnIndex, this);
                context.AddCellAction(context.RowIndex, context.ColumnIndex, CreateActionState(context));
            }
        }

        #region VCI

        internal override ValidateActionState CreateActionState(ValidateActionContext context)
        {
            // On an invalid result, a non-empty InvalidIconTip replaces the context's info text;
            // an empty one leaves whatever text is already there.
            if(context.IsValid == false && !string.IsNullOrEmpty(InvalidIconTip))
            {
                context.infoText = InvalidIconTip;
            }
            else if(context.IsValid == true)
            {
                // On a valid result, a non-empty ValidIconTip wins; otherwise existing info text
                // is kept, and only empty text is filled with the CellValidator_ValidValue
                // resource string.
                if (!string.IsNullOrEmpty(ValidIconTip))
                    context.infoText = ValidIconTip;
                else if (string.IsNullOrEmpty(context.infoText))
                    context.infoText = global::SpreadResources.ResourceStrings2.GetString("CellValidator_ValidValue");
            }

            // The returned state ties this action to the context so the renderer can later call
            // RunAction with the same validity.
            ValidateActionState vci = new ValidateActionState();
            vci.Action = this;
            vci.ValidationContext = context;
            vci.Kind = Format2.Format0;
            return vci;
        }

        #endregion

        private class ThreeStateIconNotifyConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                // For the designer, the object is described by its parameterless constructor with
                // no arguments; isComplete is false, so property values must be emitted
                // separately.
                if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                {
                    ThreeStateIconNotify item = (ThreeStateIconNotify)value;
                    System.Reflection.ConstructorInfo ci = item.GetType().GetConstructor(new Type[] { });
                    return new InstanceDescriptor(ci, null, false);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
