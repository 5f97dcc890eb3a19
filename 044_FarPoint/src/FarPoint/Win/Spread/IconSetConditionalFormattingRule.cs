namespace FarPoint.Win.Spread
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using System.Drawing;
	using System.Xml;
	using System.Reflection;
	using System.Runtime.Serialization;
	using System.Globalization;
	using System.Collections.Generic;
	using FarPoint.Win.Spread.Model;
	using GrapeCity.Spreadsheet;
	using GrapeCity.Spreadsheet.Win.ConditionalFormatting;
	using Font = System.Drawing.Font;

	// <summary>
	// Evaluates each cell value against a set of thresholds in order to display an icon from an icon set.
	// </summary>
	[TypeConverter(typeof(InstanceDescriptorConverter))]
	[Serializable]
	public class IconSetConditionalFormattingRule : PrePaintTextConditionalFormattingRule,
		ICloneable, IConditionalFormattingDataRule, IConditionalFormattingRule, INotifyPropertyChanged, JalneFenExporter, IExpressionConsumer, IFormulaAccessor, INamedItem, IConditionalFormattingRuleCellRangeInvalidatingRequest
	{
		/// <summary>
		/// A ConditionalFormattingIconSetIndex containing a specific icon set and icon index.
		/// </summary>
		internal ConditionalFormattingIconSetIndex IconSetIndex;
		#region constants

		/// <summary>
		/// The lowest ratio of the icon height to the font height that is used without resampling the icon.
		/// </summary>
		const float downloadScaleBottom = 0.8f;

		/// <summary>
		/// The highest ratio of the icon height to the font height that is used without resampling the icon.
		/// </summary>
		const float downloadScaleTop = 1.2f;

		#endregion
		[NonSerialized] private GetCustomIconHandler GetCustomIconInternal;

		/// <summary>
		/// The icon set of the <see cref="IconSetConditionalFormattingRule"/>.
		/// </summary>
		private ConditionalFormattingIconRuleSet IconRuleSetOfRealTimeRow;

		/// <summary>
		/// Whether the icon set should be displayed in reverse.
		/// </summary>
		private bool _reversedInternal;

		/// <summary>
		/// The save version of <see cref="IconSetConditionalFormattingRule"/>.
		/// </summary>
		internal const int SaveVersion = 1;

		/// <summary>
		/// The save version of <see cref="IconSetConditionalFormattingRule"/> for v4.0.
		/// </summary>
		private const int saveVersion_v40 = 1;

		[NonSerialized] bool ShouldUseCommonRuleForMaxMinAverageRequires;
		[NonSerialized] bool ShouldUseCommonRuleForValuesRequires;

		internal override bool UsesCommonRule()
		{
			return true;
		}

		internal override bool IsExactType()
		{
			return GetType() == typeof(IconSetConditionalFormattingRule);
		}
       internal override bool HasRuleSet
        {
			get
            {
				return IconRuleSetOfRealTimeRow != null;
            }
        }

		internal override CfRule CreateCfRule()
		{
			if (UsesCommonRule())
			{
				return new IconSetCfRuleBridge(this);
			}
			else
			{
				return base.CreateCfRule();
			}
		}

		bool IConditionalFormattingRuleCellRangeInvalidatingRequest.RequestNeeded => true;

		[Obsolete]
		public IconSetConditionalFormattingRule(ConditionalFormattingIconSetStyle iconSetStyle, bool suppressCustomName)
			: base((IPrePaintTextConditionalFormattingRule[])null)
		{
			this.IconRuleSetOfRealTimeRow = new ConditionalFormattingIconRuleSet(iconSetStyle);

			// The priority is read before CommonRuleCreate and applied to the new common rule
			// afterwards, so creating the common rule does not change the priority.
			if (this.UsesCommonRule())
			{
				int priority = this.Priority;
				CommonRuleCreate();
				this.CommonRule.SetPriority(priority);
			}
			IconRuleSetOfRealTimeRow.ListChanged += icons_ListChanged;
		}

		internal IconSetConditionalFormattingRule()
			: this(ConditionalFormattingIconSetStyle.Custom)
		{ }

		/// <summary>
		/// Creates and initializes a new <see cref="FarPoint.Win.Spread.IconSetConditionalFormattingRule"/> class.
		/// </summary>
		/// <param name="iconSetStyle">The <see cref="GrapeCity.Spreadsheet.ConditionalFormattingIconSetStyle"/> of the <see cref="IconSetConditionalFormattingRule"/>.</param>
		public IconSetConditionalFormattingRule(ConditionalFormattingIconSetStyle iconSetStyle)
			: this(iconSetStyle, false) { }
		/// <summary>
		/// Creates and initializes a new <see cref="FarPoint.Win.Spread.IconSetConditionalFormattingRule"/> class.
		/// </summary>
		/// <param name="iconSetStyle">The <see cref="ConditionalFormattingIconSetStyle"/> of the <see cref="IconSetConditionalFormattingRule"/>.</param>
		/// <param name="createCommonRule">Create spread common rule.</param>
		public IconSetConditionalFormattingRule(bool createCommonRule, ConditionalFormattingIconSetStyle iconSetStyle)
		{
			this.IconRuleSetOfRealTimeRow = new ConditionalFormattingIconRuleSet(iconSetStyle);

			if (createCommonRule && UsesCommonRule())
			{
				int priority = this.Priority;
				CommonRuleCreate();
				this.CommonRule.SetPriority(priority);
			}
			IconRuleSetOfRealTimeRow.ListChanged += icons_ListChanged;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="IconSetConditionalFormattingRule"/> class.
		/// </summary>
		/// <param name="rule">The <see cref="IconSetConditionalFormattingRule"/> to copy.</param>
		internal IconSetConditionalFormattingRule(IconSetConditionalFormattingRule rule)
			: base((PrePaintTextConditionalFormattingRule)rule)
		{
			// The icon values are copied before reversal is applied, so a reversed source produces
			// a reversed copy; ListChanged is hooked last so this setup raises no property change.
			this.IconRuleSetOfRealTimeRow = new ConditionalFormattingIconRuleSet(rule.IconRuleSetOfRealTimeRow);

			if (rule.Reversed)
			{
				Reverse();
			}

			if (UsesCommonRule())
			{
				int priority = this.Priority;
				CommonRuleCreate();
				this.CommonRule.SetPriority(priority);
			}

			IconRuleSetOfRealTimeRow.ListChanged += icons_ListChanged;
		}

		#region ISerializable Members

		protected IconSetConditionalFormattingRule(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// The save version is read but not otherwise used; the fields below are read the same
			// way whatever the version.
			int saveVersion = info.GetInt32("IconSetConditionalFormattingRuleSaveVersion");

			ConditionalFormattingIconSetStyle conditionalFormattingIconSetStyle = (ConditionalFormattingIconSetStyle)info.GetValue("IconSetStyle", typeof(ConditionalFormattingIconSetStyle));
			this.IconRuleSetOfRealTimeRow = new ConditionalFormattingIconRuleSet(conditionalFormattingIconSetStyle);
			// Built-in styles already have a fixed number of slots, so stored values overwrite
			// them by index. Custom sets start empty and use the stored IconCount to append.
			if (conditionalFormattingIconSetStyle != ConditionalFormattingIconSetStyle.Custom)
			{
				for (int i = 0; i < this.IconRuleSetOfRealTimeRow.Count; i++)
				{
					this.IconRuleSetOfRealTimeRow[i] = (ConditionalFormattingIconValue)info.GetValue("IconRuleSet[" + i.ToString() + "]", typeof(ConditionalFormattingIconValue));
				}
			} else
			{
				int count = info.GetInt32("IconCount");
				for (int i = 0; i < count; i++)
				{
					this.IconRuleSetOfRealTimeRow.Add((ConditionalFormattingIconValue)info.GetValue("IconRuleSet[" + i.ToString() + "]", typeof(ConditionalFormattingIconValue)));
				}
			}

			// Reversal is applied after the icons are loaded, because for custom sets Reverse
			// reorders the list itself.
			bool reversed = info.GetBoolean("Reverse");
			if (reversed)
			{
				Reverse();
			}

			// The base deserializer may already have created the common rule; a new one is made
			// only when none exists, keeping the current priority.
			if (UsesCommonRule() && CommonRule == null)
			{
				int priority = this.Priority;
				CommonRuleCreate();
				this.CommonRule.SetPriority(priority);
			}
			IconRuleSetOfRealTimeRow.ListChanged += icons_ListChanged;
		}
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("IconSetConditionalFormattingRuleSaveVersion", saveVersion_v40);
			info.AddValue("Reverse", Reversed);

			info.AddValue("IconSetStyle", IconRuleSetOfRealTimeRow.IconSetStyle, typeof(ConditionalFormattingIconSetStyle));
			// IconCount is written only for custom sets, and the reading side relies on this:
			// built-in styles take their count from the style.
			if (IconRuleSetOfRealTimeRow.IconSetStyle == ConditionalFormattingIconSetStyle.Custom)
			{
				info.AddValue("IconCount", IconRuleSetOfRealTimeRow.Count);
			}
			for (int i = 0; i < IconRuleSetOfRealTimeRow.Count; i++)
			{
				// ConvertIconValue returns the value unchanged, so the reference style passed here
				// has no effect.
				info.AddValue("IconRuleSet[" + i.ToString() + "]", ConvertIconValue(IconRuleSetOfRealTimeRow[i], i, ReferenceStyle.R1C1), typeof(ConditionalFormattingIconValue));
			}
		}


		internal ConditionalFormattingIconValue ConvertIconValue(ConditionalFormattingIconValue value, int index, ReferenceStyle referenceStyle)
		{
			return value;
		}
		#endregion

		/// <summary>
		/// GetCustomIcon is called when the FarPoint.Win.Spread.IconSetConditionalFormattingRule finds an
		/// icon index that does not exist in the IconSetConditionalFormattingRule’s List of valid
		/// icons.
		/// </summary>
		public event GetCustomIconHandler GetCustomIcon
		{
			add { GetCustomIconInternal += value; }
			remove { GetCustomIconInternal -= value; }
		}
		#region IConditionalFormattingRule Members

		/// <summary>
		/// Not Used.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public sealed override IPrePaintTextConditionalFormattingRule[] GetAllRules()
		{
			return null;
		}
		#endregion

		/// <summary>
		/// Gets the <see cref="ConditionalFormattingIconRuleSet"/> of the <see cref="IconSetConditionalFormattingRule"/>.
		/// The given <see cref="ConditionalFormattingIconRuleSet"/> determines what icon to use for each icon.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ConditionalFormattingIconRuleSet IconRuleSet
		{
			get
			{
				return IconRuleSetOfRealTimeRow;
			}
		}


		private bool ShouldSerializeIconRuleSet()
		{
			//need if not default
			ConditionalFormattingIconRuleSet defaultSet = new ConditionalFormattingIconRuleSet(this.IconRuleSetOfRealTimeRow.IconSetStyle);
			//icon style
			bool result = IconRuleSetOfRealTimeRow.IconSetStyle != ConditionalFormattingIconSetStyle.Custom;
			if(result)
			{
				for (int i = 0; i < this.IconRuleSet.Count; i++)
				{
					if (!this.IconRuleSetOfRealTimeRow[i].Equals(defaultSet[i]))
					{
						result = false;
						break;
					}

				}
			}

			// The rule set is persisted unless it is a built-in style still holding all its
			// default values; an empty set is never persisted.
			return !result && this.IconRuleSetOfRealTimeRow.Count > 0;
		}

		// <summary>
		// Gets or sets whether the <see cref="IconSetConditionalFormattingRule"/> icon set should be displayed in
		// reverse order.
		// </summary>
		[DefaultValue(false)]
		public bool Reversed
		{
			get
			{
				if (UseSpreadCommonData)
				{
					return ((IconSetCfRuleBridge)CommonRule).IsReversedInternal;
				}
				return _reversedInternal;
			}
			set
			{
				// Reverse toggles the state, so it is called only when the requested value
				// differs; this keeps the setter from flipping the state twice.
				var isReversedPrev = this.Reversed;
				if (isReversedPrev != value)
				{
					Reverse();
					this.OnPropertyChanged("Reversed");
                }
			}
		}

		/// <summary>
		/// Reverses the icon set for the <see cref="IconSetConditionalFormattingRule"/>.
		/// </summary>
		public void Reverse()
		{
			try
			{
				//Perform Icon Rule Set Reversed support
				if (UseSpreadCommonData)
				{
					((IconSetCfRule)CommonRule).Reverse();
				}
				else if (IconRuleSet.IconSetStyle == ConditionalFormattingIconSetStyle.Custom)
				{
					IconRuleSet.Reverse();
				}
				else
				{
					_reversedInternal = !_reversedInternal;
				}
			}
			catch { }
		}

		#region XmlSerializer Members

		internal override void WriteAttributes(XmlTextWriter xmlWriter)
		{
			base.WriteAttributes(xmlWriter);
			// The style is written only when it is not Custom, so a missing attribute means a
			// custom set on reading.
			if (IconRuleSetOfRealTimeRow.IconSetStyle != ConditionalFormattingIconSetStyle.Custom)
			{
				xmlWriter.WriteAttributeString("iconSetStyle", IconRuleSetOfRealTimeRow.IconSetStyle.ToString());
			}

			// Only a true value is written; when reading, the presence of the attribute alone
			// triggers Reverse, whatever its value.
			if (Reversed)
			{
				xmlWriter.WriteAttributeString("reversed", bool.TrueString);
			}
		}


		internal override void WriteElements(XmlTextWriter xmlWriter)
		{
			base.WriteElements(xmlWriter);

			Assembly callingAssembly = Assembly.GetExecutingAssembly();

			int count = IconRuleSetOfRealTimeRow.Count;
			if (count > 0)
			{
				xmlWriter.WriteStartElement("Icons");

				// Icons are written in list order, so ReadElements can restore them by position.
				for (int i = 0; i < count - 1; i++)
				{
					Serializer.SerializeObject(
						ConvertIconValue(IconRuleSetOfRealTimeRow[i], i, ReferenceStyle.R1C1),
						"Icon",
						xmlWriter,
						callingAssembly);
				}
				Serializer.SerializeObject(
					this.ConvertIconValue(IconRuleSetOfRealTimeRow[count - 1], count - 1, ReferenceStyle.R1C1),
					"Icon",
					xmlWriter,
					callingAssembly);
				xmlWriter.WriteEndElement();
			}
		}


		internal override void ReadAttribute(System.Xml.XmlNodeReader xmlReader)
		{
			switch (xmlReader.Name)
			{
				case "iconSetStyle":
					IconRuleSetOfRealTimeRow.IconSetStyle = (ConditionalFormattingIconSetStyle)Enum.Parse(typeof(ConditionalFormattingIconSetStyle), xmlReader.Value);
					break;
				case "reversed":
					Reverse();
					break;
				default:
					base.ReadAttribute(xmlReader);
					break;
			}
		}


		internal override void ReadElements(XmlNodeReader reader)
		{
			string rootName;
			switch (reader.Name)
			{
				case "Icons":
					rootName = reader.Name;
					reader.Read();
					// Built-in styles overwrite their fixed slots by position, so a file with more
					// icons than the style has slots fails on the indexer. Custom sets are cleared
					// first and then rebuilt by appending.
					if (IconRuleSetOfRealTimeRow.IconSetStyle != ConditionalFormattingIconSetStyle.Custom)
					{
						int count = 0;
						while (reader.NodeType != XmlNodeType.EndElement || reader.Name != rootName)
						{
							IconRuleSetOfRealTimeRow[count] = (ConditionalFormattingIconValue)Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ConditionalFormattingIconValue));
							count++;
						}
					}
					else
					{
						IconRuleSetOfRealTimeRow.Clear();
						while (reader.NodeType != XmlNodeType.EndElement || reader.Name != rootName)
						{
							IconRuleSetOfRealTimeRow.Add((ConditionalFormattingIconValue)Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ConditionalFormattingIconValue)));
						}
					}
					// Moves past the closing Icons element so that the caller continues with the
					// next node.
					reader.Read();
					break;
				default:
					base.ReadElements(reader);
					break;
			}
		}
		#endregion


		internal override void InitializeRule()
		{
			base.InitializeRule();
		}

		/// <summary>
		///	Rules contain information about how they affect the appearance of a cell, including
		///	information about precedence, formatting, and changes to different appearance properties.
		///	Returns information about how this <see cref="IPrePaintTextConditionalFormattingRule"/> affects the appearance of
		///	a cell.
		/// </summary>
		/// <param name="appearance">A <see cref="Appearance"/> detailing the current cell appearance information.</param>
		/// <param name="value">The cell value.</param>
		/// <param name="isSelected">A boolean value that represents whether the cell is selected.</param>
		/// <param name="isLocked">A boolean value that represents whether the cell is locked.</param>
		/// <param name="zoomFactor">Zoom factor in cell editing.</param>
		/// <returns>
		/// A <see cref="PrePaintTextResult"/> returns that bounds of what is painted and a
		/// boolean  stating whether or not to continue painting.
		/// </returns>
		[Obsolete]
		public override PrePaintTextResult GetRuleEffectingInfo(
			Appearance appearance,
			object value,
			bool isSelected,
			bool isLocked,
			float zoomFactor)
		{
			return PaintIconInternal(null, Rectangle.Empty, appearance, CfExecutedResult.Empty, value, isSelected, isLocked, zoomFactor, false);
		}

		/// <summary>
		///	Rules contain information about how they affect the appearance of a cell, including
		///	information about precedence, formatting, and changes to different appearance properties.
		///	Returns information about how this <see cref="IPrePaintTextConditionalFormattingRule"/> affects the appearance of
		///	a cell.
		/// </summary>
		/// <param name="appearance">A <see cref="Appearance"/> detailing the current cell appearance information.</param>
		/// <param name="value">The cell value.</param>
		/// <param name="isSelected">A boolean value that represents whether the cell is selected.</param>
		/// <param name="isLocked">A boolean value that represents whether the cell is locked.</param>
		/// <param name="zoomFactor">Zoom factor in cell editing.</param>
		/// <returns>
		/// A <see cref="PrePaintTextResult"/> returns that bounds of what is painted and a
		/// boolean  stating whether or not to continue painting.
		/// </returns>
		internal override PrePaintTextResult GetRuleEffectingInfo(
			Appearance appearance,
			object value,
			bool isSelected,
			bool isLocked,
			float zoomFactor,
			CfExecutedResult res)
		{
			return PaintIconInternal(null, Rectangle.Empty, appearance, res, value, isSelected, isLocked, zoomFactor, false);
		}


		/// <summary>
		/// Called by the <see cref="IConditionalFormattingSet"/>’s parent control to get information needed
		/// to paint the cell, and then paint the cell.
		/// </summary>
		/// <param name="g">A <see cref="Graphics"/> object which is the graphics to use to paint.</param>
		/// <param name="r">A <see cref="Rectangle"/> that is the bounds of the cell to paint.</param>
		/// <param name="appearance">A <see cref="Appearance"/> detailing the current cell appearance information.</param>
		/// <param name="value">The cell value.</param>
		/// <param name="isSelected">A boolean value that represents whether the cell is selected.</param>
		/// <param name="isLocked">A boolean value that represents whether the cell is locked.</param>
		/// <param name="zoomFactor">Zoom factor in cell editing.</param>
		/// <returns>
		/// A <see cref="PrePaintTextResult"/> returns that bounds of what is painted and a
		/// boolean  stating whether or not to continue painting.
		/// </returns>
		[Obsolete]
		public override PrePaintTextResult PaintCell(
			Graphics g,
			Rectangle r,
			Appearance appearance,
			object value,
			bool isSelected,
			bool isLocked,
			float zoomFactor)
		{
			return PaintIconInternal(g, r, appearance, CfExecutedResult.Empty, value, isSelected, isLocked, zoomFactor, true);
		}

		/// <summary>
		/// Called by the <see cref="IConditionalFormattingSet"/>’s parent control to get information needed
		/// to paint the cell, and then paint the cell.
		/// </summary>
		/// <param name="g">A <see cref="Graphics"/> object which is the graphics to use to paint.</param>
		/// <param name="bounds">A <see cref="Rectangle"/> that is the bounds of the cell to paint.</param>
		/// <param name="appearance">A <see cref="Appearance"/> detailing the current cell appearance information.</param>
		/// <param name="value">The cell value.</param>
		/// <param name="isSelected">A boolean value that represents whether the cell is selected.</param>
		/// <param name="isLocked">A boolean value that represents whether the cell is locked.</param>
		/// <param name="zoomFactor">Zoom factor in cell editing.</param>
		/// <returns>
		/// A <see cref="PrePaintTextResult"/> returns that bounds of what is painted and a
		/// boolean  stating whether or not to continue painting.
		/// </returns>
		internal override PrePaintTextResult PaintCell(
			Graphics g,
			Rectangle bounds,
			Appearance appearance,
			object value,
			bool isSelected,
			bool isLocked,
			float zoomFactor,
			CfExecutedResult res)
		{
			return PaintIconInternal(g, bounds, appearance, res, value, isSelected, isLocked, zoomFactor, true);
		}

		private PrePaintTextResult PaintIconInternal(Graphics g, Rectangle bounds, Appearance appearance, CfExecutedResult res, object value, bool isSelected, bool isLocked, float zoomFactor, bool IsDraw)
		{
			PrePaintTextResult result = new PrePaintTextResult(bounds, ShowConditionalFormatOnly);
			System.Drawing.Icon icon = null;
			// An icon is chosen only when the evaluated result carries an icon set rule; without
			// one, the result reports failure and lets normal text painting go on.
			ConditionalFormattingIconSetIndex iconResult = res.IconSetRule != null ? new ConditionalFormattingIconSetIndex(res.Icon) : null;
			if (iconResult == null)
			{
				result.Success = false;
				result.StopPainting = false;
				return result;
			}

			// When called only for layout information (IsDraw false), the bounds are returned
			// unchanged and no font or icon is created.
			if (IsDraw == false)
			{
				return result;
			}

			Font font = GetFont(appearance, isLocked, value);
			var iconSize = GetIconSize(g, font, zoomFactor);

			bool isBuiltIn = false;
			if (iconResult.IsNoIcon == false)
			{
				if (iconResult.IsCustomIcon == true)
				{
					// Custom icons come only from the GetCustomIcon handlers. With no handler the
					// icon stays null and nothing is drawn, but the text bounds are still
					// returned.
					if (this.GetCustomIconInternal != null)
					{
						icon = this.GetCustomIconInternal(this, new GetCustomIconEventArgs(iconResult));
					}
				}
				else
				{
					icon = IconCatalog.GetIconAtSize(iconResult.Icon, iconSize.Height);
					isBuiltIn = true;
				}
			}
			if (icon != null)
			{
				int startX = bounds.X + 1;
				int startY = bounds.Y + 1;

				switch (appearance.VerticalAlignment)
				{
					case CellVerticalAlignment.Top:
						startY = bounds.Y + 1;
						break;
					case CellVerticalAlignment.Center:
						startY = bounds.Y + (bounds.Height - iconSize.Height) / 2;
						break;
					case CellVerticalAlignment.Bottom:
					case CellVerticalAlignment.Justify:
					case CellVerticalAlignment.Distributed:
						startY = bounds.Bottom - iconSize.Height - 1;
						break;
				}

				// The text is pushed right by the icon width plus one pixel of padding on each
				// side, so the text does not overlap the icon.
				result.Bounds = new Rectangle(startX + iconSize.Width + 1, bounds.Y, bounds.Width - iconSize.Width - 2, bounds.Height);
				// The old clip is saved so it can be restored after drawing. The temporary clip is
				// the cell grown by one pixel so the 1 px icon offset is not cut off.
				Region region = g.Clip;
				Rectangle tempRect = bounds;
				tempRect.Inflate(1, 1);
				g.IntersectClip(tempRect);

				var oldInterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
				// Built-in icons taller than the largest cached size are drawn enlarged, so the
				// interpolation mode is raised for that draw only and then restored below.
				if (isBuiltIn && iconSize.Height > DpiIconCache.MaxIconSize)
				{
					oldInterpolationMode = g.InterpolationMode;
					// use HighQualityBicubic which provides better quality when scaling the image
					g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
				}
				// ToBitmap and the grayscale conversion both produce new bitmaps, and the one that
				// is drawn is disposed below once drawing is done.
				Bitmap iconBitmap = icon.ToBitmap();
				if (appearance.IsGrayscale == true)
				{
					iconBitmap = ElementWindowless.ToGrayscale(iconBitmap) as Bitmap;
				}
				g.DrawImage(iconBitmap, new Rectangle(startX, startY, iconSize.Width, iconSize.Height));

				if (isBuiltIn && iconSize.Height > DpiIconCache.MaxIconSize)
				{
					// change the default back from HighQualityBicubic
					g.InterpolationMode = oldInterpolationMode;
				}

				g.Clip = region;
				if (iconBitmap != null)
				{
					iconBitmap.Dispose();
				}
			}
			return result;
		}

		internal override Size GetPreferredSize(Graphics graphics, Size bounds, Appearance appearance, object value, float zoomFactor, bool cellVisualSizeOnly, CfExecutedResult res)
		{
			Size iconSize;
			ConditionalFormattingIconSetIndex iconResult = res.IconSetRule != null ? new ConditionalFormattingIconSetIndex(res.Icon) : null;
			if (iconResult == null)
			{
				iconSize = Size.Empty;
			}
			else
			{
				iconSize = GetIconSize(graphics, GetFont(appearance, false, value), zoomFactor);

				// When only the visual size is asked for, the result is the icon alone plus two
				// pixels: one border pixel and one pixel of padding.
				if (cellVisualSizeOnly)
				{
					//size of icon + left and top border plus a 1px of padding
					bounds = new Size(iconSize.Width + 2, iconSize.Height + 2);
				}
				else
				{
					// set the height
					if (bounds.Height < iconSize.Height + 2)
					{
						bounds.Height = iconSize.Height + 2;
					}

					// add the width
					bounds.Width += iconSize.Width + 2;
				}
			}

			return bounds;
		}

		internal Size GetPreferredSizeInternal(Graphics graphics, Size bounds, ref GrapeCity.Spreadsheet.Font font, object value, float zoomFactor, bool cellVisualSizeOnly, ref CfExecutedResult res)
		{
			Size iconSize;
			ConditionalFormattingIconSetIndex iconResult = res.IconSetRule != null ? new ConditionalFormattingIconSetIndex(res.Icon) : null;
			if (iconResult == null)
			{
				iconSize = Size.Empty;
			}
			else
			{
				// The zoom is already applied when the font is made, so 1 is passed here to avoid
				// scaling by the zoom twice.
				iconSize = GetIconSize(graphics, font.ToGdiFont((Workbook)null, GrapeCity.Spreadsheet.Win.FontExtension.FontCreator, zoomFactor) as Font, 1f);

				if (cellVisualSizeOnly)
				{
					//size of icon + left and top border plus a 1px of padding
					bounds = new Size(iconSize.Width + 2, iconSize.Height + 2);
				}
				else
				{
					// set the height
					if (bounds.Height < iconSize.Height + 2)
					{
						bounds.Height = iconSize.Height + 2;
					}

					// add the width
					bounds.Width += iconSize.Width + 2;
				}
			}

			return bounds;
		}

		private static Size GetIconSize(Graphics graphics, Font font, Size iconSize, float zoomFactor)
		{
			float desiredFontHeight = zoomFactor * ((graphics == null) ? font.GetHeight() : font.GetHeight(graphics));
			int currentFontHeight = iconSize.Height;
			// The icon is left at its own size when it is within 0.8 to 1.2 times the zoomed font
			// height. For a 16 px font at zoom 1 the range is 12.8 to 19.2.
			if ((desiredFontHeight * downloadScaleBottom) <= currentFontHeight && currentFontHeight <= (desiredFontHeight * downloadScaleTop))
			{
				return iconSize;
			}

			// We need to resample
			return new Size((int)Math.Round((desiredFontHeight * iconSize.Width / currentFontHeight), MidpointRounding.AwayFromZero),
				(int)Math.Round(desiredFontHeight, MidpointRounding.AwayFromZero));
		}
		internal static Size GetIconSize(Graphics graphics, Font font, float zoomFactor)
		{
			// The starting size comes from the catalog's standard and fallback sizes, and
			// GetIconSize then fits that size to the font.
			return GetIconSize(graphics, font, new Size(IconCatalog.StandardIconSize, IconCatalog.FallbackIconSize), zoomFactor);
		}

		#region IConditionalFormattingDataRule
		internal override bool MaxMinAverageRequires
		{
			get
			{
				return ShouldUseCommonRuleForMaxMinAverageRequires;
			}
		}

		internal override bool ValuesRequires
		{
			get
			{
				return ShouldUseCommonRuleForValuesRequires;
			}
		}
		#endregion

		#region ICloneable Members

		object ICloneable.Clone()
		{
			return new IconSetConditionalFormattingRule(this);
		}
		#endregion

		#region JalneFenExporter Members

		bool JalneFenExporter.CanExportTo(Type type)
		{
			// An empty set cannot be exported, because the padding step in ExportTo needs at least
			// one icon.
			if (IconRuleSet.Count == 0)
			{
				return false;
			}

			return (type == typeof(FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_CfRule));
		}

		object JalneFenExporter.ExportTo(Type type)
		{
			FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_CfRule cfRule =
				new FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_CfRule();
			cfRule.priority = (int)Priority;
			cfRule.type = FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfType.iconSet;

			FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_IconSet iconSet =
				new FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_IconSet();
			iconSet.reverse = this.Reversed;
			iconSet.showValue = !ShowConditionalFormatOnly;

			ConditionalFormattingIconRuleSet iconRuleSet = this.IconRuleSet;
			int iconCount = iconRuleSet.Count;
			// The array has at least three slots even when fewer icons exist; the gap is filled
			// below by repeating the last icon's threshold.
			FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Cfvo[] cfvo = new FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Cfvo[Math.Max(3, iconCount)];
			int i = 0;
			for (; i < iconCount; i++)
			{
				cfvo[i] = base.ConvertCfvoXmlExport(ConvertIconValue(iconRuleSet[i], i, ReferenceStyle.A1));
			}
			for (; i < 3; i++)
			{
				// Pads short lists by repeating the last threshold, so a one-icon set exports as
				// three identical entries. With zero icons this index would be -1, which is why
				// CanExportTo refuses an empty set.
				cfvo[i] = cfvo[iconCount - 1];
			}
			// The rule set holds thresholds from first to last, while the exported list runs the
			// other way; reversing here puts them in export order before the trim and the fixed
			// first entry.
			Array.Reverse(cfvo);

			// The export holds at most five thresholds. After reversal the last five are kept, so
			// for seven icons entries 2 to 6 move to positions 0 to 4 and the array is cut to
			// length 5.
			if (cfvo.Length > 5)
			{
				Array.Copy(cfvo, cfvo.Length - 5, cfvo, 0, 5);
				Array.Resize(ref cfvo, 5);
			}
			// The first exported threshold is always replaced by "at least 0 percent", whatever
			// the first icon held, so the lowest icon covers every value below the next threshold.
			cfvo[0] = new FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Cfvo();
			cfvo[0].gte = true;
			cfvo[0].val = "0";
			cfvo[0].type = FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfvoType.percent;

			iconSet.cfvo = cfvo;

			if (iconRuleSet.IconSetStyle == ConditionalFormattingIconSetStyle.Custom)
			{
				iconSet.custom = true;

				FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_CfIcon[] cfIcon = new FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_CfIcon[Math.Max(3, iconCount)];
				int imageId;
				i = 0;
				for (; i < iconCount; i++)
				{
					var icon = new FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_CfIcon();
					ConditionalFormattingIconSetStyle iconSetStyleTemp;
					// Each custom icon is written as a predefined set plus an image id looked up
					// from the catalog; the export holds no image data itself.
					IconCatalog.FindPredefinedSet(iconRuleSet[i].Icon, out iconSetStyleTemp, out imageId);
					icon.iconId = (uint)imageId;
					icon.iconSet = ToExcelIconSetType(iconSetStyleTemp);
					cfIcon[i] = icon;
				}
				// Pads to three icons by repeating the last, in the same way as the thresholds
				// above, so the icon and threshold arrays stay the same length.
				for (; i < 3; i++)
				{
					cfIcon[i] = cfIcon[iconCount - 1];
				}
				Array.Reverse(cfIcon);

				// range reduction for > 5 icons
				if (cfIcon.Length > 5)
				{
					Array.Copy(cfIcon, cfIcon.Length - 5, cfIcon, 0, 5);
					Array.Resize(ref cfIcon, 5);
				}
				
				iconSet.cfIcon = cfIcon;

				// The Reversed flag is not written for custom sets, so reversal is written into
				// the cfIcon order here by swapping entries pairwise. For five icons, 0 swaps with
				// 4 and 1 with 3, and 2 stays in place.
				if (_reversedInternal)
				{
					int forward = 0;
					int reverse = cfIcon.Length - 1;
					for (int element = cfIcon.Length / 2; forward < element; forward++)
					{
						uint iconIdExchangeTemp = cfIcon[forward].iconId;
						FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_IconSetType iconSetValueExchangeTemp = cfIcon[forward].iconSet;

						int changeValuePoint = reverse - forward;
						cfIcon[forward].iconId = cfIcon[changeValuePoint].iconId;
						cfIcon[forward].iconSet = cfIcon[changeValuePoint].iconSet;

						cfIcon[changeValuePoint].iconId = iconIdExchangeTemp;
						cfIcon[changeValuePoint].iconSet = iconSetValueExchangeTemp;
					}
				}

				// A custom set still needs a named icon set type, and one is picked from the
				// threshold count alone: 3 or 5 maps to the matching arrows, and any other length
				// maps to four arrows.
				switch (iconSet.cfvo.Length)
				{
					case 3:
						iconSet.iconSet = FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_IconSetType.c3Arrows;
						break;
					case 5:
						iconSet.iconSet = FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_IconSetType.c5Arrows;
						break;
					default:
						iconSet.iconSet = FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_IconSetType.c4Arrows;
						break;
				}

			}
			else
			{
				iconSet.iconSet = ToExcelIconSetType(iconRuleSet.IconSetStyle);
			}

			cfRule.iconSet = iconSet;
			return cfRule;
		}
		internal static FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_IconSetType ToExcelIconSetType(ConditionalFormattingIconSetStyle iconSetType)
		{
			switch (iconSetType)
			{
				case ConditionalFormattingIconSetStyle.ThreeColoredArrows:
					return FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_IconSetType.c3Arrows;
				case ConditionalFormattingIconSetStyle.ThreeGrayArrows:
					return FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_IconSetType.c3ArrowsGray;
				case ConditionalFormattingIconSetStyle.ThreeFlags:
					return FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_IconSetType.c3Flags;
				case ConditionalFormattingIconSetStyle.ThreeUnrimmedTrafficLights:
					return FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_IconSetType.c3TrafficLights1;
				case ConditionalFormattingIconSetStyle.ThreeRimmedTrafficLights:
					return FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_IconSetType.c3TrafficLights2;
				case ConditionalFormattingIconSetStyle.ThreeSigns:
					return FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_IconSetType.c3Signs;
				case ConditionalFormattingIconSetStyle.ThreeCircledSymbols:
					return FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_IconSetType.c3Symbols;
				case ConditionalFormattingIconSetStyle.ThreeUnCircledSymbols:
					return FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_IconSetType.c3Symbols2;
				case ConditionalFormattingIconSetStyle.ThreeStars:
					return FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_IconSetType.c3Stars;
				case ConditionalFormattingIconSetStyle.ThreeTriangles:
					return FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_IconSetType.c3Triangles;
				case ConditionalFormattingIconSetStyle.FourColoredArrows:
					return FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_IconSetType.c4Arrows;
				case ConditionalFormattingIconSetStyle.FourGrayArrows:
					return FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_IconSetType.c4ArrowsGray;
				case ConditionalFormattingIconSetStyle.RedToBlack:
					return FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_IconSetType.c4RedToBlack;
				case ConditionalFormattingIconSetStyle.FourRatings:
					return FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_IconSetType.c4Rating;
				case ConditionalFormattingIconSetStyle.FourTrafficLights:
					return FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_IconSetType.c4TrafficLights;
				case ConditionalFormattingIconSetStyle.FiveColoredArrows:
					return FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_IconSetType.c5Arrows;
				case ConditionalFormattingIconSetStyle.FiveGrayArrows:
					return FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_IconSetType.c5ArrowsGray;
				case ConditionalFormattingIconSetStyle.FiveRatings:
					return FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_IconSetType.c5Rating;
				case ConditionalFormattingIconSetStyle.FiveQuarters:
					return FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_IconSetType.c5Quarters;
				case ConditionalFormattingIconSetStyle.FiveBoxes:
					return FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_IconSetType.c5Boxes;
			}
			return FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_IconSetType.NoIcons;
		}
		#endregion

		#region IConditionalFormattingDataRule Members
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

		#region IConditionalFormattingRule Members

		string INamedItem.ItemName
		{
			get
			{
				return LocalizedText.Localize("IconSetConditionalFormattingRule.Name");
			}
		}

		#endregion

		/// <summary>
		/// Any change to the icon list is raised as a change of IconRuleSet, so listeners see edits
		/// made directly on the list.
		/// </summary>
		private void icons_ListChanged(object sender, ListBase<ConditionalFormattingIconValue>.ListChangedEventArgs e)
		{
			OnPropertyChanged("IconRuleSet");
		}

		#region IExpressionConsumer Members

		void IExpressionConsumer.SetFormula(int formulaIndex, string value)
		{
		}

		int IExpressionConsumer.FormulaCount
		{
			get
			{
				return 0;
			}
		}

		string IExpressionConsumer.GetFormula(int formulaIndex)
		{
			return null;
		}

		int IExpressionConsumer.GetBaseRow()
		{
			return 0;
		}

		int IExpressionConsumer.GetBaseColumn()
		{
			return 0;
		}

		List<CellRange> IExpressionConsumer.GetCellRanges()
		{
			return ConditionalFormatting.RangesInternal;
		}

		IObjectExpressionSupport IExpressionConsumer.ObjectExpressionProvider
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		void IExpressionConsumer.NotifyChanged(int formulaIndex, FormulaChangedType changeType)
		{
		}

		Model.FormulaRestrictedCondition IExpressionConsumer.GetRestrictions(int formulaIndex)
		{
			return FormulaRestrictedCondition.None;
		}

		void IExpressionConsumer.NotifyNotSatisfied(int formulaIndex, FormulaRestrictedCondition restriction)
		{
		}

		#endregion

		#region IFormulaAccessor
		int IFormulaAccessor.FormulaCount
		{
			get
			{
				return this.IconRuleSet.Count;
			}
		}

		string IFormulaAccessor.GetFormula(int index)
		{
			if (index < 0 || index >= ((IFormulaAccessor)this).FormulaCount) throw new ArgumentOutOfRangeException("index");

			var icon = this.IconRuleSet[index];
			return IsFormulaValueType(icon.Type) ? this.GetFormula(icon) : null;
		}

		void IFormulaAccessor.SetFormula(int index, string value)
		{
			if (index < 0 || index >= ((IFormulaAccessor)this).FormulaCount) throw new ArgumentOutOfRangeException("index");

			var icon = this.IconRuleSet[index];
			if (GetFormula(icon) != value)
			{
				// A formula set on a non-formula threshold changes its type to Formula, while the
				// greater-or-equal setting is kept.
				this.IconRuleSet[index] = new ConditionalFormattingIconValue(value, IsFormulaValueType(icon.Type) ? icon.Type : ConditionalFormattingValueType.Formula, this.IconRuleSet[index].IsGreaterOrEquals);
			}
		}

		FormulaRestrictedCondition IFormulaAccessor.GetRestrictions()
		{
			return
				FormulaRestrictedCondition.RelativeFormula |
				FormulaRestrictedCondition.RangeResult |
				FormulaRestrictedCondition.MultiRangeExpression |
				FormulaRestrictedCondition.Table;
		} 
		#endregion

		private class InstanceDescriptorConverter : InstanceDescriptorTypeConverter
		{
			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == typeof(InstanceDescriptor))
				{
					IconSetConditionalFormattingRule rule = (IconSetConditionalFormattingRule)value;
					// Design-time code is generated with the obsolete two-argument constructor and
					// only the style, so thresholds and reversal are serialized separately through
					// IconRuleSet content.
					return new InstanceDescriptor(
						typeof(IconSetConditionalFormattingRule).GetConstructor(new Type[] { typeof(ConditionalFormattingIconSetStyle), typeof(bool) }),
						new object[] { rule.IconRuleSet.IconSetStyle, false },
						false);
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
	}
}
