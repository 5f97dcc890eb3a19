/*
 * Defines a conditional formatting rule that draws one icon from a built-in or custom icon set at
 * the left of a cell and shrinks the text area to fit beside it. The rule keeps its icons in a
 * ConditionalFormattingIconRuleSet whose changes are forwarded as IconRuleSet property
 * notifications. Which icon to draw comes from a CfExecutedResult computed elsewhere, so painting
 * and size measuring only lay out and draw it. The rule round-trips through binary serialization,
 * its own XML format and export to a SpreadsheetML CT_CfRule. It also reports its icon values as
 * formulas through IFormulaSource.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using System.Reflection;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Imaging;
using FarPoint.Win;
using FarPoint.Win.Spread.Design;
using System.Security.Permissions;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;

namespace FarPoint.Win.Spread
{
	/// <summary>Represents an icon set conditional formatting rule.</summary>
	[Serializable]
#pragma warning disable SYSLIB0051 // legacy serialization in product.
#pragma warning disable 0618 // legacy definition in our product
    [TypeConverter(typeof(IconSetRuleConverter))]
	public class IconSetConditionalFormattingRule : PrePaintTextConditionalFormattingRule, ICloneable, IConditionalFormattingDataRule, IConditionalFormattingRule, INotifyPropertyChanged, JalneFenExporter, FarPoint.Win.Spread.Model.IExpressionConsumer, IFormulaSource, IDisplayTextProvider, IConditionalFormattingRuleCellRangeInvalidatingRequest
	{

		#region Constants

		/// <summary>
		/// Accepted band for the base icon height, as a fraction of the scaled font height;
		/// CalculateIconSize keeps the base size inside it and rescales outside it.
		/// </summary>
		internal const float MINIMUM_ICON_HEIGHT = 0.8f; // 80%
		internal const float MAXIMUM_ICON_HEIGHT = 1.2f; // 120%

		/// <summary>
		/// Written under its own key by GetObjectData; the deserializing constructor reads that key
		/// but does not branch on it.
		/// </summary>
		private const int SaveVersion = 1;

		internal const int DefaultStyle = 1;

        #endregion

        #region Fields

        /// <summary>
        /// Handlers stored here are not serialized, so a deserialized rule starts with no
        /// GetCustomIcon subscribers.
        /// </summary>
        [NonSerialized]
		private GetCustomIconHandler getCustomIcon;

        internal ConditionalFormattingIconSetIndex IconIndex;
        /// <summary>
        /// Stays null until a constructor of this class assigns it, which happens after the base
        /// constructor has run.
        /// </summary>
        private ConditionalFormattingIconRuleSet iconValues = null;

		/// <summary>
		/// Reversal flag for built-in styles when the common worksheet rule is not in use; custom
		/// sets reverse their collection instead.
		/// </summary>
		private bool _Reversed = false;

        #endregion

        /// <summary>
        /// Always true, so every constructor except the (bool, style) one with false builds the
        /// worksheet rule, and CreateWorksheetRule always takes the adapter path.
        /// </summary>
        internal override bool UsesCommonData()
        {
            return true;
        }
        /// <summary>
        /// True only for this exact type, not for subclasses.
        /// </summary>
        internal override bool IsSpecialRule() { return GetType() == typeof(IconSetConditionalFormattingRule); }

        /// <summary>
        /// While base constructors run iconValues is still null, so this reports false until this
        /// class's constructor has assigned the set.
        /// </summary>
        internal override bool UsesWorksheetRule
        {
            get
            {
                return iconValues != null;
            }
        }

        /// <summary>
        /// Because UsesCommonData returns true, the base implementation is not reached from this
        /// class itself.
        /// </summary>
        internal override GrapeCity.Spreadsheet.CfRule CreateWorksheetRule()
        {
            if (UsesCommonData())
                return new CfRuleAdapter2(this);
            else
                return base.CreateWorksheetRule();
        }

        #region Constructors

        /// <overloads>Initializes a new instance of the <see cref="IconSetConditionalFormattingRule"/> class.</overloads>
        /// <summary>
        /// Initializes a new instance of the <see cref="IconSetConditionalFormattingRule"/> class from serialized data.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> object that contains the constructor data.</param>
        /// <param name="context">The <see cref="StreamingContext"/> object that contains the context information.</param>
        protected IconSetConditionalFormattingRule(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The version value is read so the key is consumed; nothing below depends on it.
            info.GetInt32("IconSetConditionalFormattingRuleSaveVersion");
            // The style decides how many icons follow: a built-in style fixes the count, while
            // Custom stores an explicit IconCount.
            ConditionalFormattingIconSetStyle iconSetStyle = (ConditionalFormattingIconSetStyle)info.GetValue("IconSetStyle", typeof(ConditionalFormattingIconSetStyle));
            iconValues = new ConditionalFormattingIconRuleSet(iconSetStyle);
            // A built-in set created above already holds its entries, so saved values overwrite
            // them by index instead of being appended.
            if (iconSetStyle != ConditionalFormattingIconSetStyle.Custom)
            {
                for (int i = 0; i < iconValues.Count; i++)
                {
                    iconValues[i] = (ConditionalFormattingIconValue)info.GetValue("IconRuleSet[" + i.ToString() + "]", typeof(ConditionalFormattingIconValue));
                }
            }
            else
            {
                // Custom sets start empty and grow by one Add per saved "IconRuleSet[i]" entry,
                // matching the count GetObjectData wrote.
                int iconCount = info.GetInt32("IconCount");
                for (int i = 0; i < iconCount; i++)
                {
                    iconValues.Add((ConditionalFormattingIconValue)info.GetValue("IconRuleSet[" + i.ToString() + "]", typeof(ConditionalFormattingIconValue)));
                }
            }
            // Reversal is replayed through Reverse, so it lands wherever the current mode keeps
            // it: the worksheet rule, the custom list order or _Reversed.
            if (info.GetBoolean("Reverse"))
            {
                Reverse();
            }
            // The base deserializer may already have restored a worksheet rule; one is created
            // only when none exists.
            if (UsesCommonData() && base.worksheetRule == null)
            {
                // Priority is read before EnsureWorksheetRule and written onto the new worksheet
                // rule so the value held before creation carries over to it.
                int priority = Priority;
                EnsureWorksheetRule();
                GrapeCity.Spreadsheet.Win.ConditionalFormatting.SCConditionFormattingExtensions.SetPriority(base.worksheetRule, priority);
            }
            // Subscribed only after the set is filled, so loading the icons above raises no
            // IconRuleSet property change.
            iconValues.ListChanged += new ConditionalFormattingIconRuleSet.ListChangedEventHandler(OnIconRuleSetListChanged);
		}

		/// <summary>Initializes a new instance of the <see cref="IconSetConditionalFormattingRule"/> class.</summary>
		/// <param name="iconSetStyle">Specifies the icon set style of this rule.</param>
        /// <param name="suppressCustomName">Describes if this instance of the <see cref="IconSetConditionalFormattingRule"/> has the display name "custom". (not supported)</param>
        [Obsolete]
        public IconSetConditionalFormattingRule(ConditionalFormattingIconSetStyle iconSetStyle, bool suppressCustomName) : base((IPrePaintTextConditionalFormattingRule[])null)
		{
            // The suppressCustomName argument is not used; the base gets a null array of nested
            // rules.
            iconValues = new ConditionalFormattingIconRuleSet(iconSetStyle);
            if (UsesCommonData())
            {
                int priority = Priority;
                EnsureWorksheetRule();
                GrapeCity.Spreadsheet.Win.ConditionalFormatting.SCConditionFormattingExtensions.SetPriority(base.worksheetRule, priority);
            }
            iconValues.ListChanged += new ConditionalFormattingIconRuleSet.ListChangedEventHandler(OnIconRuleSetListChanged);
        }

        /// <summary>
        /// Starts with an empty Custom set; XML reading relies on this, since a Custom rule writes
        /// no iconSetStyle attribute and its icons are added one by one.
        /// </summary>
        internal IconSetConditionalFormattingRule() : this(ConditionalFormattingIconSetStyle.Custom)
        {
        }

        /// <summary>Initializes an instance of the <see cref="IconSetConditionalFormattingRule"/> class.</summary>
        /// <param name="iconSetStyle">The icon set style of the rule.</param>
		public IconSetConditionalFormattingRule(ConditionalFormattingIconSetStyle iconSetStyle) : this(iconSetStyle, false)
		{
		}

        /// <summary>Initializes a new instance of the <see cref="IconSetConditionalFormattingRule"/> class.</summary>
        /// <param name="createCommonRule">True to create the underlying worksheet rule; otherwise, false.</param>
        /// <param name="iconSetStyle">The icon set style of the rule.</param>
        public IconSetConditionalFormattingRule(bool createCommonRule, ConditionalFormattingIconSetStyle iconSetStyle)
		{
            // Unlike the other public constructors, this one leaves the worksheet rule uncreated
            // when createCommonRule is false.
            iconValues = new ConditionalFormattingIconRuleSet(iconSetStyle);
            // Priority is captured first and reapplied after EnsureWorksheetRule, as in the other
            // constructors.
            if (createCommonRule && (UsesCommonData()))
            {
                int priority = Priority;
                EnsureWorksheetRule();
                GrapeCity.Spreadsheet.Win.ConditionalFormatting.SCConditionFormattingExtensions.SetPriority(base.worksheetRule, priority);
            }
            iconValues.ListChanged += new ConditionalFormattingIconRuleSet.ListChangedEventHandler(OnIconRuleSetListChanged);
        }

        /// <summary>
        /// Backs ICloneable.Clone; the base copies shared state and this constructor copies the
        /// icon set and reversal.
        /// </summary>
        internal IconSetConditionalFormattingRule(IconSetConditionalFormattingRule source) : base(source)
		{
            // Built from the source set through its copying constructor, not by sharing the source
            // instance.
            iconValues = new ConditionalFormattingIconRuleSet(source.iconValues);
            // Reversal is replayed through Reverse against the freshly built set rather than
            // copied as a field.
            if (source.Reversed) Reverse();
            if (UsesCommonData())
            {
                int priority = Priority;
                EnsureWorksheetRule();
                GrapeCity.Spreadsheet.Win.ConditionalFormatting.SCConditionFormattingExtensions.SetPriority(base.worksheetRule, priority);
            }
            iconValues.ListChanged += new ConditionalFormattingIconRuleSet.ListChangedEventHandler(OnIconRuleSetListChanged);
        }

		#endregion

		#region Serialization Support

		/// <summary>
		/// Gets the <see cref="SerializationInfo"/> with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> to be populated with data.</param>
		/// <param name="context">The destination context of the serialization.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Keys below must match the deserializing constructor: version, "Reverse",
			// "IconSetStyle", "IconCount" for Custom only, then one "IconRuleSet[i]" per icon.
			base.GetObjectData(info, context);
            info.AddValue("IconSetConditionalFormattingRuleSaveVersion", SaveVersion);
            info.AddValue("Reverse", Reversed);
			// Stored before the icons because the reader needs the style to decide between
			// overwriting by index and appending.
			info.AddValue("IconSetStyle", iconValues.IconSetStyle, typeof(ConditionalFormattingIconSetStyle));
			// Built-in styles imply their icon count, so the count is stored only for Custom.
			if (iconValues.IconSetStyle == ConditionalFormattingIconSetStyle.Custom)
			{
				info.AddValue("IconCount", iconValues.Count);
			}
			// Every icon is written, including built-in ones equal to their defaults, so the
			// reader can overwrite all default entries.
			for (int i = 0; i < iconValues.Count; i++)
			{
				info.AddValue("IconRuleSet[" + i.ToString() + "]", ResolveIconValue(iconValues[i], i, FarPoint.Win.Spread.Model.ReferenceStyle.R1C1), typeof(ConditionalFormattingIconValue));
			}

		}

        /// <summary>
        /// Returns the value as given; the index and reference style arguments do not affect the
        /// result.
        /// </summary>
        internal ConditionalFormattingIconValue ResolveIconValue(ConditionalFormattingIconValue value, int index, FarPoint.Win.Spread.Model.ReferenceStyle referenceStyle)
        {
            return value;
        }

        #endregion

		#region GetCustomIcon Event

		/// <summary>
		/// Prompts the operating environment to retrieve an <see cref="System.Drawing.Icon"/> image for a custom icon.
		/// </summary>
		public event GetCustomIconHandler GetCustomIcon
        {
			// Explicit accessors keep the delegate in the non-serialized field declared above.
			add { this.getCustomIcon = (GetCustomIconHandler)Delegate.Combine(this.getCustomIcon, value); }
			remove { this.getCustomIcon = (GetCustomIconHandler)Delegate.Remove(this.getCustomIcon, value); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns null and is hidden from the editor; this rule draws its own icon and exposes no
		/// nested pre-paint rules.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public sealed override IPrePaintTextConditionalFormattingRule[] GetAllRules()
		{
			return null;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the collection of <see cref="ConditionalFormattingIconValue"/> that represents the icons in this icon set.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ConditionalFormattingIconRuleSet IconRuleSet
		{
			get { return iconValues; }
		}

		/// <summary>
		/// Designer hook: true when the set is Custom with at least one icon, or when a built-in
		/// set has an icon that differs from a fresh default set of the same style.
		/// </summary>
		private bool ShouldSerializeIconRuleSet()
		{
			ConditionalFormattingIconRuleSet icons = new ConditionalFormattingIconRuleSet(iconValues.IconSetStyle);

			// Here true means "still matches the defaults", which only a built-in style can; the
			// loop clears it at the first differing icon.
			bool shouldSerialize = !(iconValues.IconSetStyle == ConditionalFormattingIconSetStyle.Custom);
			if (shouldSerialize)
			{
				for (int i = 0; i < IconRuleSet.Count; i++)
                {
					if (!(iconValues[i].Equals(icons[i])))
					{
						shouldSerialize = false;
						break;
					}
				}
			}

			// An empty set is never serialized; for example a built-in set whose icons all equal
			// the defaults gives !true && count > 0, which is false.
			return !shouldSerialize && iconValues.Count > 0;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the icon set should be reversed.
		/// </summary>
		/// <value>
		/// <b>True</b> if the icon set should be reversed; otherwise, <b>false</b>. 
		/// The default is <b>false</b>.
		/// </value>
		[DefaultValue(false)]
		public bool Reversed
		{
			get 
			{
				// In common-data mode the state lives on the worksheet rule adapter, so _Reversed
				// is consulted only otherwise.
				return (!UseSpreadCommonData) ? _Reversed : ((CfRuleAdapter2)base.worksheetRule).IsReversedInternal; 
			}
			set
			{
				// Reverse toggles rather than sets, so it is called only when the requested value
				// differs, and the change notification fires only then.
				bool b = (this.Reversed);
				if (b != value)
				{
					this.Reverse();
					this.OnPropertyChanged("Reversed");
				}
			}
		}

		#endregion

		/// <summary>
		/// Reverses the order of the conditional formatting icons.
		/// </summary>
		public void Reverse()
		{
            // Exceptions from any branch are caught and discarded, so the setter and XML reading
            // continue past this call.
            try
            {
                // Common-data mode delegates to the worksheet rule, which must be an IconSetCfRule
                // for the cast to work.
                if (UseSpreadCommonData)  ((GrapeCity.Spreadsheet.IconSetCfRule)base.worksheetRule).Reverse();
                else if (iconValues.IconSetStyle == ConditionalFormattingIconSetStyle.Custom)
                {
                    // A custom set is reversed by reordering its entries, which raises the list's
                    // change notification; a built-in set only flips the flag.
                    iconValues.Reverse();
                }
                else _Reversed = !_Reversed;
            }
            catch { }
		}

        #region Serialization

        /// <summary>
        /// A Custom set writes no iconSetStyle attribute, so on reading the style stays as
        /// constructed and the Icons element supplies the entries.
        /// </summary>
        internal override void WriteXmlAttributes(XmlTextWriter writer)
		{
			base.WriteXmlAttributes(writer);
			// The enum's name is written, which ReadXmlAttribute parses back with Enum.Parse.
			if (iconValues.IconSetStyle != ConditionalFormattingIconSetStyle.Custom)
			{
				writer.WriteAttributeString("iconSetStyle", iconValues.IconSetStyle.ToString());
			}
			// Written only when true, because the reader toggles on the attribute's presence and
			// ignores its value.
			if (this.Reversed)
			{
				writer.WriteAttributeString("reversed", bool.TrueString);
			}
		}

		/// <summary>
		/// Produces an Icons element with one Icon child per entry in list order; nothing is
		/// written for an empty set.
		/// </summary>
		internal override void WriteXmlContent(XmlTextWriter writer)
		{
			base.WriteXmlContent(writer);
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			int iconCount = iconValues.Count;
			if (iconCount > 0)
			{
				writer.WriteStartElement("Icons");
				int lastIconIndex = iconCount - 1;
				// Stops before the last index; the last icon is written by the same call just
				// after the loop, giving one Icon element per entry.
				for (int i=0;i<(lastIconIndex);i++)
                {
                    Serializer.SerializeObject(ResolveIconValue(iconValues[i], i, FarPoint.Win.Spread.Model.ReferenceStyle.R1C1), "Icon", writer, executingAssembly);
				}
                Serializer.SerializeObject(ResolveIconValue(iconValues[lastIconIndex], lastIconIndex, FarPoint.Win.Spread.Model.ReferenceStyle.R1C1), "Icon", writer, executingAssembly);
				writer.WriteEndElement();
			}
		}

		internal override void ReadXmlAttribute(XmlNodeReader xmlReader)
		{
			// Attributes not handled here fall through to the base rule.
			switch (xmlReader.Name)
			{
				case "iconSetStyle":
					iconValues.IconSetStyle = (ConditionalFormattingIconSetStyle)Enum.Parse(typeof(ConditionalFormattingIconSetStyle), xmlReader.Value);
					break;
				// Presence of the attribute toggles reversal through Reverse; the value text is
				// not read.
				case "reversed":
					this.Reverse();
					break;
				default:
					base.ReadXmlAttribute(xmlReader);
					break;
			}
		}

		internal override void ReadXmlElement(XmlNodeReader xmlReader)
		{
			switch (xmlReader.Name)
			{
                // The reader starts on the Icons start element; its name is kept to detect the
                // matching end element.
                case "Icons":
                    string parentName = xmlReader.Name;
                    // Moves onto the first child so the loops below start at an Icon element.
                    xmlReader.Read();
                    // Built-in sets already hold their entries and are overwritten by position in
                    // document order.
                    if (iconValues.IconSetStyle != ConditionalFormattingIconSetStyle.Custom)
                    {
                        int iconIndex = 0;
                        // Each deserialize call must advance the reader, since the loop ends only
                        // when it reaches the closing Icons element.
                        while (xmlReader.NodeType != XmlNodeType.EndElement || xmlReader.Name != parentName)
                        {
                            iconValues[iconIndex] = (ConditionalFormattingIconValue)Serializer.CreateObjectInstanceAndDeserialize(xmlReader, typeof(ConditionalFormattingIconValue));
                            iconIndex++;
                        }
                    }
                    else
                    {
                        // Custom sets are rebuilt from scratch, so any icons present before
                        // reading are dropped.
                        iconValues.Clear();
                        while (xmlReader.NodeType != XmlNodeType.EndElement || xmlReader.Name != parentName)
                        {
                            iconValues.Add((ConditionalFormattingIconValue)Serializer.CreateObjectInstanceAndDeserialize(xmlReader, typeof(ConditionalFormattingIconValue)));
                        }
                    }
                    // Steps past the closing Icons element so the caller resumes at the next
                    // sibling.
                    xmlReader.Read();
                    break;
				default:
					base.ReadXmlElement(xmlReader);
					break;
			}
		}
		#endregion

		#region Paint

		internal override void OnDeserialized()
		{
			base.OnDeserialized();
		}

		/// <summary>Returns information about the effect of this rule on the standard painting of a cell's text.</summary>
		[Obsolete]
		public override PrePaintTextResult GetRuleEffectingInfo(Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
		{
            // Passes CfExecutedResult.Empty, which supplies no icon to use, together with no
            // Graphics and onPaint false.
            return this.PaintIconCore(null, Rectangle.Empty, appearance, GrapeCity.Spreadsheet.CfExecutedResult.Empty, value, isSelected, isLocked, zoomFactor, false);
		}

        internal override PrePaintTextResult GetRuleEffectingInfo(Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, GrapeCity.Spreadsheet.CfExecutedResult executedResult)
        {
            return this.PaintIconCore(null, Rectangle.Empty, appearance, executedResult, value, isSelected, isLocked, zoomFactor, false);
        }

        /// <summary>Invoked to paint a conditional formatting icon in the cell. </summary>
        [Obsolete]
        public override PrePaintTextResult PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
		{
            return this.PaintIconCore(g, r, appearance, GrapeCity.Spreadsheet.CfExecutedResult.Empty, value, isSelected , isLocked , zoomFactor , true);
		}

        internal override PrePaintTextResult PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, GrapeCity.Spreadsheet.CfExecutedResult executedResult)
        {
            return this.PaintIconCore(g, r, appearance, executedResult, value, isSelected, isLocked, zoomFactor, true);
        }

		/// <summary>
		/// Shared by painting and measuring: onPaint false returns after computing the default
		/// result, onPaint true draws the icon and narrows the text bounds.
		/// </summary>
		private PrePaintTextResult PaintIconCore(Graphics g, Rectangle r, Appearance appearance, GrapeCity.Spreadsheet.CfExecutedResult executedResult, object value, bool isSelected, bool isLocked, float zoomFactor, bool onPaint)
		{
			PrePaintTextResult result = new PrePaintTextResult(r, ShowConditionalFormatOnly);

			Icon paintIconImage = null;
            // The icon to draw comes entirely from the executed result; with no IconSetRule there
            // is nothing to show.
            ConditionalFormattingIconSetIndex iconSetIndex = executedResult.IconSetRule != null ? new ConditionalFormattingIconSetIndex(executedResult.Icon) : null;
            if (iconSetIndex == null)
            {
                result.Success = false;
                result.StopPainting = false;
                return result;
            }
			// Measurement callers pass a null Graphics, so returning here keeps them away from the
			// font and drawing code below.
			if (!onPaint) { return result; }

			Font font = ResolveFont(appearance, isLocked, value);
            Size iconSize = MeasureIcon(g, font, zoomFactor);

			bool isInternal = false;
            if (!iconSetIndex.IsNoIcon)
            {
                // Custom icons come only from GetCustomIcon subscribers; with none attached,
                // nothing is drawn and the text bounds stay unchanged.
                if (iconSetIndex.IsCustomIcon)
                {
                    if (this.getCustomIcon != null)
                        paintIconImage = this.getCustomIcon(this, new GetCustomIconEventArgs(iconSetIndex));
                }
                else
                {
                    // Built-in icons are fetched at the measured height, and the flag enables the
                    // high-quality scaling step below.
                    paintIconImage = IconSetCache.GetIconImageAtSize(iconSetIndex.Icon, iconSize.Height);
                    isInternal = true;
                }
            }

            if (paintIconImage != null)
			{
				// The icon sits one pixel inside the cell's left edge; the vertical position
				// defaults to one pixel below the top for alignments not listed.
				int iconLocationX = r.X + 1;
				int iconLocationY = r.Y + 1;
                switch (appearance.VerticalAlignment)
                {
                    case CellVerticalAlignment.Top:
                        iconLocationY = r.Y + 1;
                        break;
                    case CellVerticalAlignment.Center:
                        // For example r.Y = 20, r.Height = 30 and an icon height of 16 give 20 +
                        // 14 / 2 = 27.
                        iconLocationY = r.Y + (r.Height - iconSize.Height) / 2;
                        break;
                    case CellVerticalAlignment.Bottom:
                    case CellVerticalAlignment.Justify:
                    case CellVerticalAlignment.Distributed:
                        iconLocationY = r.Bottom - iconSize.Height - 1;
                        break;
                }
                // Text is moved right past the icon and a one-pixel gap; for r = (10, 20, 100, 30)
                // and a 16x16 icon the bounds become (28, 20, 82, 30).
                result.Bounds = new Rectangle(iconLocationX + iconSize.Width + 1, r.Y, r.Width - iconSize.Width - 2, r.Height);

				// The clip is widened by one pixel around the cell and intersected, then restored
				// after drawing so later painting is not clipped.
				Region prevClip = g.Clip;
				Rectangle iconClip = r;
				iconClip.Inflate(1, 1);
				g.IntersectClip(iconClip);

                System.Drawing.Drawing2D.InterpolationMode orgIM = 0;
                // Interpolation is raised only when a built-in icon is drawn larger than the icon
                // cache's maximum size, and is put back after the draw.
                if (isInternal && iconSize.Height > IconSizeCache.MaxIconSize)
                {
                    orgIM = g.InterpolationMode;
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                }

                var bitmapIconImage = paintIconImage.ToBitmap();
                // Grayscale appearances draw a converted copy instead of the colored bitmap.
                if (appearance.IsGrayscale)
                {
                    bitmapIconImage = ElementWindowless.ToGrayscale(bitmapIconImage);
                }
                g.DrawImage(bitmapIconImage, new Rectangle(iconLocationX, iconLocationY, iconSize.Width, iconSize.Height));

                if (isInternal && iconSize.Height > IconSizeCache.MaxIconSize)
                {
                    g.InterpolationMode = orgIM;
                }

				// Restoring the saved clip undoes the IntersectClip above; the bitmap made for
				// this draw is then disposed.
				g.Clip = prevClip;
                bitmapIconImage?.Dispose();
            }

			return result;
		}

		/// <summary>
		/// With no icon the incoming size is returned unchanged, because iconSize is only used in
		/// the branch that has an icon.
		/// </summary>
		internal override Size GetPreferredSize(Graphics g, Size preferredSize, Appearance appearance, object value, float zoomFactor, bool isNeeded, GrapeCity.Spreadsheet.CfExecutedResult executedResult)
		{
            Size iconSize;
            ConditionalFormattingIconSetIndex iconSetIndex = executedResult.IconSetRule != null ? new ConditionalFormattingIconSetIndex(executedResult.Icon) : null;
            if (iconSetIndex == null)
            {
                iconSize = Size.Empty;
            }
            else
            {
                iconSize = MeasureIcon(g, ResolveFont(appearance, false, value), zoomFactor);
                // When the icon alone is needed the size is replaced by the icon plus a two-pixel
                // margin in each direction.
                if (isNeeded)
                {
                    preferredSize = new Size(iconSize.Width + 2, iconSize.Height + 2);
                }
                else
                {
                    // Otherwise the icon is added beside the content: for 50x12 and a 16x16 icon
                    // the result is 68x18.
                    if (preferredSize.Height < iconSize.Height + 2)
                    {
                        preferredSize.Height = iconSize.Height + 2;
                    }
                    preferredSize.Width += iconSize.Width + 2;
                }				
			}
			return preferredSize;
		}

        /// <summary>
        /// Same sizing as GetPreferredSize but from a spreadsheet font; the ref parameters are only
        /// read here.
        /// </summary>
        internal Size MeasureIconSetWithFont(Graphics g, Size preferredSize, ref GrapeCity.Spreadsheet.Font font, object value, float zoomFactor, bool isNeeded, ref GrapeCity.Spreadsheet.CfExecutedResult executedResult)
        {
            Size iconSize;
            ConditionalFormattingIconSetIndex iconSetIndex = executedResult.IconSetRule != null ? new ConditionalFormattingIconSetIndex(executedResult.Icon) : null;
            if (iconSetIndex == null)
            {
                iconSize = Size.Empty;
            }
            else
            {
                // The zoom factor goes into the font conversion and MeasureIcon gets 1f, whereas
                // GetPreferredSize passes zoomFactor as the multiplier.
                iconSize = MeasureIcon(g, (font.ToGdiFont(null, GrapeCity.Spreadsheet.Win.FontExtension.FontCreator, zoomFactor, 0) as Font), 1f);
                if (isNeeded)
                {
                    preferredSize = new Size(iconSize.Width + 2, iconSize.Height + 2);
                }
                else
                {
                    if (preferredSize.Height < iconSize.Height + 2)
                    {
                        preferredSize.Height = iconSize.Height + 2;
                    }
                    preferredSize.Width += iconSize.Width + 2;
                }
            }
            return preferredSize;
        }

        /// <summary>
        /// Keeps the base size when its height lies within 80% to 120% of the scaled font height,
        /// and otherwise scales it to that height keeping the aspect ratio.
        /// </summary>
        private static Size CalculateIconSize(Graphics g, Font font, Size iconSize, float iconMultiplier)
		{
			float fontHeight = iconMultiplier * (g == null ? font.GetHeight() : font.GetHeight(g));
			int height = iconSize.Height;
            // A null Graphics falls back to the font's own height without a device; with a
            // 20-pixel font a 16-pixel base passes, since 16 <= 16 <= 24.
            if (fontHeight * MINIMUM_ICON_HEIGHT <= height && height <= fontHeight * MAXIMUM_ICON_HEIGHT)
            {
                return iconSize;
            }
            else
            {
                // With a 30-pixel font a 16x16 base fails (24 > 16) and becomes round(30 * 16 /
                // 16) by round(30) = 30x30, with midpoint values rounded away from zero.
                return new Size((int)Math.Round(fontHeight * iconSize.Width / height, MidpointRounding.AwayFromZero), (int)Math.Round(fontHeight, MidpointRounding.AwayFromZero));
            }
        }

        /// <summary>
        /// Every caller measures from the same base size taken from IconSetCache, so icon size
        /// depends only on the font, the Graphics and the multiplier.
        /// </summary>
        internal static Size MeasureIcon(Graphics g, Font font, float iconMultiplier)
        {
            return CalculateIconSize(g, font, new Size(IconSetCache.DefaultIconSize, IconSetCache.SmallIconSize), iconMultiplier);
        }

#endregion

        /// <summary>
        /// Clones through the copy constructor, so the clone gets its own icon set and worksheet
        /// rule.
        /// </summary>
        object ICloneable.Clone() { return new IconSetConditionalFormattingRule(this);}

        #region JalneFenExporter
        /// <summary>
        /// Export needs at least one icon because ExportTo pads from the last icon; an empty set
        /// reports false.
        /// </summary>
        bool JalneFenExporter.CanExportTo(Type type)
        {
            if (this.iconValues.Count == 0) { return false; }
            else return type == typeof(CT_CfRule);
        }

        /// <summary>
        /// Builds an iconSet rule whose threshold list is reversed from this set's order and
        /// bounded to between three and five entries.
        /// </summary>
        object JalneFenExporter.ExportTo(Type type)
        {
            CT_CfRule cfRule = new CT_CfRule();
            cfRule.priority = this.Priority;
            cfRule.type = ST_CfType.iconSet;
            CT_IconSet iconSet = new CT_IconSet();
            iconSet.reverse = this.Reversed;
            iconSet.showValue = !this.ShowConditionalFormatOnly;
            ConditionalFormattingIconRuleSet iconRuleSet = this.IconRuleSet;
            int iconCount = iconRuleSet.Count;
            // Fewer than three icons are padded to three; more than five are trimmed below.
            CT_Cfvo[] cfvos = new CT_Cfvo[Math.Max(3, iconCount)];

            int i = 0;
            for (; i < iconCount; i++)
            {
                cfvos[i] = this.ToCfvo(ResolveIconValue(iconRuleSet[i], i, FarPoint.Win.Spread.Model.ReferenceStyle.A1));
            }
            // Padding repeats the last icon: two icons [a, b] become [a, b, b].
            for (; i < 3; i++)
            {
                cfvos[i] = cfvos[iconCount - 1];
            }
            // The threshold order is reversed here; for [a, b, c] this gives [c, b, a].
            Array.Reverse(cfvos);
            // For six icons the reversed array's first entry is dropped by shifting the last five
            // to the front and shrinking to five.
            if (cfvos.Length > 5)
            {
                Array.Copy(cfvos, cfvos.Length - 5, cfvos, 0, 5);
                Array.Resize(ref cfvos, 5);
            }
            // The first threshold is always replaced by a ">= 0 percent" entry, so [c, b, a] is
            // exported as [0%, b, a].
            cfvos[0] = new CT_Cfvo();
            cfvos[0].gte = true;
            cfvos[0].val = "0";
            cfvos[0].type = ST_CfvoType.percent;
            iconSet.cfvo = cfvos;
            // Custom sets also export explicit per-icon references, each located through
            // IconSetCache as a style and a position in that style.
            if (iconRuleSet.IconSetStyle == ConditionalFormattingIconSetStyle.Custom)
            {
                iconSet.custom = true;
                // The per-icon array is padded, reversed and trimmed to five the same way as the
                // thresholds, but its first entry is not replaced.
                CT_CfIcon[] cfIcons = new CT_CfIcon[Math.Max(3, iconCount)];
                i = 0;
                for (; i < iconCount; i++)
                {
                    CT_CfIcon cfIcon = new CT_CfIcon();
                    ConditionalFormattingIconSetStyle iconSetStyle;
                    int iconID;
                    IconSetCache.GetIconSetPosition(iconRuleSet[i].Icon, out iconSetStyle, out iconID);
                    cfIcon.iconId = (uint)iconID;
                    cfIcon.iconSet = ToExcelCfvo(iconSetStyle);
                    cfIcons[i] = cfIcon;
                }
                for (; i < 3; i++)
                {
                    cfIcons[i] = cfIcons[iconCount - 1];
                }
                Array.Reverse(cfIcons);
                if (cfIcons.Length > 5)
                {
                    Array.Copy(cfIcons, cfIcons.Length - 5, cfIcons, 0, 5);
                    Array.Resize(ref cfIcons, 5);
                }
                iconSet.cfIcon = cfIcons;
                // Swaps icon id and set between mirrored positions; for five entries positions 0
                // and 4, then 1 and 3, exchange values while 2 stays.
                if (_Reversed)
                {
                    int start = 0;
                    int end = cfIcons.Length - 1;
                    int half = cfIcons.Length / 2;
                    for (; start < half; start++)
                    {
                        var tempId = cfIcons[start].iconId;
                        var tempSet = cfIcons[start].iconSet;
                        var i2 = end - start;
                        cfIcons[start].iconId = cfIcons[i2].iconId;
                        cfIcons[start].iconSet = cfIcons[i2].iconSet;

                        cfIcons[i2].iconId = tempId;
                        cfIcons[i2].iconSet = tempSet;
                    }
                }
                // After padding and trimming the threshold count is three, four or five, so the
                // default case covers exactly four.
                switch (iconSet.cfvo.Length)
                {
                    case 3:
                        iconSet.iconSet = ST_IconSetType.Item3Arrows;
                        break;
                    case 5:
                        iconSet.iconSet = ST_IconSetType.Item5Arrows;
                        break;
                    default:
                        iconSet.iconSet = ST_IconSetType.Item4Arrows;
                        break;
                }
            }
            else iconSet.iconSet = ToExcelCfvo(iconRuleSet.IconSetStyle);
            cfRule.iconSet = iconSet;
            return cfRule;
        }

        /// <summary>
        /// Maps each built-in style to the matching SpreadsheetML icon set type; Custom and any
        /// unlisted style map to NoIcons.
        /// </summary>
        internal static ST_IconSetType ToExcelCfvo(ConditionalFormattingIconSetStyle iconSetStyle)
        {
            switch (iconSetStyle)
            {
                case ConditionalFormattingIconSetStyle.ThreeColoredArrows: return ST_IconSetType.Item3Arrows;
                case ConditionalFormattingIconSetStyle.ThreeGrayArrows: return ST_IconSetType.Item3ArrowsGray;
                case ConditionalFormattingIconSetStyle.ThreeFlags: return ST_IconSetType.Item3Flags;
                case ConditionalFormattingIconSetStyle.ThreeUnrimmedTrafficLights: return ST_IconSetType.Item3TrafficLights1;
                case ConditionalFormattingIconSetStyle.ThreeRimmedTrafficLights: return ST_IconSetType.Item3TrafficLights2;
                case ConditionalFormattingIconSetStyle.ThreeSigns: return ST_IconSetType.Item3Signs;
                case ConditionalFormattingIconSetStyle.ThreeCircledSymbols: return ST_IconSetType.Item3Symbols;
                case ConditionalFormattingIconSetStyle.ThreeUnCircledSymbols: return ST_IconSetType.Item3Symbols2;
                case ConditionalFormattingIconSetStyle.ThreeStars:return ST_IconSetType.Item3Stars;
                case ConditionalFormattingIconSetStyle.ThreeTriangles: return ST_IconSetType.Item3Triangles;
                case ConditionalFormattingIconSetStyle.FourColoredArrows: return ST_IconSetType.Item4Arrows;
                case ConditionalFormattingIconSetStyle.FourGrayArrows:  return ST_IconSetType.Item4ArrowsGray;
                case ConditionalFormattingIconSetStyle.RedToBlack: return ST_IconSetType.Item4RedToBlack;
                case ConditionalFormattingIconSetStyle.FourRatings: return ST_IconSetType.Item4Rating;
                case ConditionalFormattingIconSetStyle.FourTrafficLights: return ST_IconSetType.Item4TrafficLights;
                case ConditionalFormattingIconSetStyle.FiveColoredArrows:return ST_IconSetType.Item5Arrows;
                case ConditionalFormattingIconSetStyle.FiveGrayArrows:   return ST_IconSetType.Item5ArrowsGray;
                case ConditionalFormattingIconSetStyle.FiveRatings: return ST_IconSetType.Item5Rating;
                case ConditionalFormattingIconSetStyle.FiveQuarters:return ST_IconSetType.Item5Quarters;
                case ConditionalFormattingIconSetStyle.FiveBoxes:return ST_IconSetType.Item5Boxes;
                default: return ST_IconSetType.NoIcons;
            }
        }
        #endregion
        #region TypeConverter

        /// <summary>
        /// Lets design-time code serialization recreate the rule by calling the public (style,
        /// bool) constructor.
        /// </summary>
        private class IconSetRuleConverter : InstanceDescriptorTypeConverter
		{
			/// <summary>
			/// Converts the specified value object to the specified type.
			/// </summary>
			/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides the context information.</param>
			/// <param name="culture">A <see cref="System.Globalization.CultureInfo"/> containing the culture information.</param>
			/// <param name="value">The object to convert.</param>
			/// <param name="destinationType">The type to convert the object to.</param>
			/// <returns>A object representing the converted value.</returns>
			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
			{
                // Other destination types are left to the base converter.
                if (destinationType == typeof(InstanceDescriptor))
                {
                    IconSetConditionalFormattingRule rule = (IconSetConditionalFormattingRule)value;
                    // Only the style is passed, with false for the unused flag; marking the
                    // descriptor incomplete leaves the remaining properties to be serialized
                    // separately.
                    return new InstanceDescriptor(typeof(IconSetConditionalFormattingRule).GetConstructor(new Type[] { typeof(ConditionalFormattingIconSetStyle) , typeof(bool )}),
                                new object[] { rule.IconRuleSet.IconSetStyle , false }, false);
                }
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}

		#endregion

        #region -> Spreadsheet Specific Members

        /// <summary>
        /// Returns a localized name from resources rather than anything derived from the rule's
        /// icons.
        /// </summary>
        string IDisplayTextProvider.DisplayText
        {
            get { return SpreadResources.ResourceStrings2.GetString("IconSetConditionalFormattingRule.Name"); }
        }

        /// <summary>
        /// Both explicit members forward to the internal overrides below, which return
        /// non-serialized fields that start false.
        /// </summary>
        bool IConditionalFormattingDataRule.MaxMinAverageRequires
        {
            get { return MaxMinAverageRequires; }
        }

        bool IConditionalFormattingDataRule.ValuesRequires
        {
            get { return ValuesRequires; }
        }

        void IConditionalFormattingDataRule.NotifyDataChanged()
        {
        }

        #endregion
        #region DataRule

        /// <summary>
        /// Backed by fields that nothing in this class sets, so both report false.
        /// </summary>
        internal override bool MaxMinAverageRequires
		{
			get { return _MaxMinAverageRequires; }
		}
		internal override bool ValuesRequires
		{
			get { return _ValuesRequires; }
		}

        #endregion
        #region Fields
        /// <summary>
        /// Marked NonSerialized, so a deserialized rule gets the default false for both.
        /// </summary>
        [NonSerialized]
		bool _MaxMinAverageRequires = false;
		[NonSerialized]
		bool _ValuesRequires = false;

        #endregion  
        /// <summary>
        /// Forwards every icon list change as a single IconRuleSet property change.
        /// </summary>
        private void OnIconRuleSetListChanged(object sender, ConditionalFormattingIconRuleSet.ListChangedEventArgs e)
        {
            OnPropertyChanged("IconRuleSet");
        }

		#region IExpressionConsumer

		/// <summary>
		/// This consumer reports zero formulas, so formula setting and change notifications have
		/// nothing to act on.
		/// </summary>
		void FarPoint.Win.Spread.Model.IExpressionConsumer.SetFormula(int index, string formula)
		{
		}

		/// <summary>
		/// Gets the number of the formula in this consumer.
		/// </summary>
		int FarPoint.Win.Spread.Model.IExpressionConsumer.FormulaCount
		{
			get { return 0; }
		}

		/// <summary>
		/// Gets the ith formula of the consumer.
		/// </summary>
		/// <param name="index">Index of the formula to get.</param>
		/// <returns>The formula.</returns>
		string FarPoint.Win.Spread.Model.IExpressionConsumer.GetFormula(int index)
		{
			return null;
		}

		/// <summary>
		/// Gets the base row index for relative references in the consumer
		/// </summary>
		/// <returns>The base row index</returns>
		int FarPoint.Win.Spread.Model.IExpressionConsumer.GetBaseRow()
		{
			return 0;
		}

		/// <summary>
		/// Gets the base column index for relative references in the consumer
		/// </summary>
		/// <returns>The base column index</returns>
		int FarPoint.Win.Spread.Model.IExpressionConsumer.GetBaseColumn()
		{
			return 0;
		}

		/// <summary>
		/// Gets the list of ranges used by this consumer.
		/// </summary>
		/// <returns>Cell range list</returns>
		List<FarPoint.Win.Spread.Model.CellRange> FarPoint.Win.Spread.Model.IExpressionConsumer.GetCellRanges()
		{
			// Ranges come from the owning ConditionalFormatting, which must be set when this is
			// called.
			return this.ConditionalFormatting.RangesInternal;
		}

		/// <summary>
		/// Gets the object expression provider for updating calculated expression.
		/// </summary>
		FarPoint.Win.Spread.Model.IObjectExpressionSupport FarPoint.Win.Spread.Model.IExpressionConsumer.ObjectExpressionProvider
		{
			get { return null; }
            set { }
		}

		/// <summary>
		/// Notify the consumer that operation on the expression is done and perform special execution if necessary.
		/// </summary>
		/// <param name="index">The index of the formula</param>
		/// <param name="changedType">Type of the change</param>
		void FarPoint.Win.Spread.Model.IExpressionConsumer.NotifyChanged(int index, FarPoint.Win.Spread.Model.FormulaChangedType changedType)
		{
		}

		/// <summary>
		/// Requests the restrictions of the formula.
		/// </summary>
		/// <param name="index">Index of the formula</param>
		/// <returns>The restrictions of the formula.</returns>
		FarPoint.Win.Spread.Model.FormulaRestrictedCondition FarPoint.Win.Spread.Model.IExpressionConsumer.GetRestrictions(int index)
		{
			// No any restriction
			return FarPoint.Win.Spread.Model.FormulaRestrictedCondition.None;
		}

		void FarPoint.Win.Spread.Model.IExpressionConsumer.NotifyNotSatisfied(int index, FarPoint.Win.Spread.Model.FormulaRestrictedCondition missingCondition)
        {
        }

        #endregion

        #region SpreadsheetFormulaConsumer

        /// <summary>
        /// One formula slot per icon, so the count follows the current icon set.
        /// </summary>
        int IFormulaSource.FormulaCount
        {
            get { return IconRuleSet.Count; }
        }

        /// <summary>
        /// Out-of-range indexes throw; icons whose value type is not an expression type yield null.
        /// </summary>
        string IFormulaSource.GetFormula(int index)
        {
            if (index < 0 || index >= ((IFormulaSource)this).FormulaCount) { throw new ArgumentOutOfRangeException(); }
            var v = (IconRuleSet[index]);
            // GetFormula is an inherited helper that reads the value's formula text.
            if (IsExpressionType(v.Type))return GetFormula(v);
            return null;
        }

        /// <summary>
        /// Assigning the same text again does nothing; otherwise the icon at that index is replaced
        /// by a new value.
        /// </summary>
        void IFormulaSource.SetFormula(int index, string value)
        {
            if (index < 0 || index >= ((IFormulaSource)this).FormulaCount) { throw new ArgumentOutOfRangeException(); }
            var v = (IconRuleSet[index]);
            if (GetFormula(v) != value)
            {
                // An expression-typed icon keeps its type, any other becomes Formula, and the
                // greater-or-equal flag is carried over.
                IconRuleSet[index] = new ConditionalFormattingIconValue(value, IsExpressionType(v.Type)?v.Type:ConditionalFormattingValueType.Formula, IconRuleSet[index].IsGreaterOrEquals);
            }
        }

        /// <summary>
        /// Allows relative formulas, range results, multi-range expressions and table references in
        /// icon formulas.
        /// </summary>
        FarPoint.Win.Spread.Model.FormulaRestrictedCondition IFormulaSource.GetRestrictions()
        {
            return FarPoint.Win.Spread.Model.FormulaRestrictedCondition.RelativeFormula | FarPoint.Win.Spread.Model.FormulaRestrictedCondition.RangeResult | FarPoint.Win.Spread.Model.FormulaRestrictedCondition.MultiRangeExpression | FarPoint.Win.Spread.Model.FormulaRestrictedCondition.Table;
        }
        #endregion

        #region IConditionalFormattingRuleCellRangeInvalidatingRequest Members

        /// <summary>
        /// Always true, so invalidation of the rule's cell ranges is requested for this rule.
        /// </summary>
        bool IConditionalFormattingRuleCellRangeInvalidatingRequest.RequestNeeded
        {
            get { return true;  }
        }

        #endregion
    }
}
