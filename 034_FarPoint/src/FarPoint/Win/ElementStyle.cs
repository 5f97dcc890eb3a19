using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.ComponentModel.Design;


namespace FarPoint.Win
{
	/// <summary>
	/// Encapsulates style attributes for a <see cref="RalraNo"/>, <see cref="Sheet"/>, <see cref="Table"/>, <see cref="ColumnHeader"/>, <see cref="RowHeader"/>, <see cref="ColumnSets"/>, <see cref="RowSets"/>, report element, or <see cref="HeaderCell"/>.
	/// </summary>
	/// <remarks>
	/// <para>The following table shows the initial property values for an instance of <see cref="ElementStyle"/>.</para>
	/// <list type="table">
	/// <item>
	/// <term><b>Property</b></term>
	/// <description><b>Initial Value</b></description>
	/// </item>
	/// <item>
	/// <term><b><see cref="PictureMargin"/></b> Property</term>
	/// <description>2</description>
	/// </item>
	/// <item>
	/// <term><b><see cref="MarginRight"/></b> property</term>
	/// <description>0</description>
	/// </item>
	/// <item>
	/// <term><b><see cref="MarginLeft"/></b> property</term>
	/// <description>0</description>
	/// </item>
	/// <item>
	/// <term><b><see cref="MarginTop"/></b> property</term>
	/// <description>0</description>
	/// </item>
	/// <item>
	/// <term><b><see cref="MarginBottom"/></b> property</term>
	/// <description>0</description>
	/// </item>
	/// <item>
	/// <term><b><see cref="Selectable"/></b> property</term>
	/// <description>true</description>
	/// </item>
	/// <item>
	/// <term><b><see cref="DrawFocusRectangle"/></b> property</term>
	/// <description><see cref="FarPoint.Win.DrawFocusRectangle.Default"/></description>
	/// </item>
	/// <item>
	/// <term><b><see cref="Visible"/></b> property</term>
	/// <description>true</description>
	/// </item>
	/// <item>
	/// <term><b><see cref="Enabled"/></b> property</term>
	/// <description>true</description>
	/// </item>
	/// <item>
	/// <term><b><see cref="TextWrap"/></b> property</term>
	/// <description>false</description>
	/// </item>
	/// <item>
	/// <term><b><see cref="CanFocus"/></b> property</term>
	/// <description>true</description>
	/// </item>
	/// <item>
	/// <term><b><see cref="Border"/></b> property</term>
	/// <description>null</description>
	/// </item>
	/// <item>
	/// <term><b><see cref="AlignText"/></b> property</term>
	/// <description><see cref="TextAlign.TextBottomPictTop"/></description>
	/// </item>
	/// <item>
	/// <term><b><see cref="TextOrientation"/></b> property</term>
	/// <description><see cref="FarPoint.Win.TextOrientation.TextHorizontal"/></description>
	/// </item>
	/// <item>
	/// <term><b><see cref="PictureOrientation"/></b> property</term>
	/// <description><see cref="FarPoint.Win.PictureOrientation.PictureRotateNone"/></description>
	/// </item>
	/// <item>
	/// <term><b><see cref="PictureTransparencyColor"/></b> property</term>
	/// <description><see cref="Color.Empty"/></description>
	/// </item>
	/// <item>
	/// <term><b><see cref="Picture"/></b> property</term>
	/// <description>null</description>
	/// </item>
	/// <item>
	/// <term><b><see cref="ForegroundImage"/></b> property</term>
	/// <description>null</description>
	/// </item>
	/// <item>
	/// <term><b><see cref="BackgroundImage"/></b> property</term>
	/// <description>null</description>
	/// </item>
	/// <item>
	/// <term><b><see cref="Font"/></b> property</term>
	/// <description>null</description>
	/// </item>
	/// <item>
	/// <term><b><see cref="Text"/></b> property</term>
	/// <description>null</description>
	/// </item>
	/// <item>
	/// <term><b><see cref="StyleName"/></b> property</term>
	/// <description>null</description>
	/// </item>
	/// <item>
	/// <term><b><see cref="BackColor"/></b> property</term>
	/// <description><see cref="SystemColors.Control"/></description>
	/// </item>
	/// <item>
	/// <term><b><see cref="ForeColor"/></b> property</term>
	/// <description><see cref="SystemColors.ControlText"/></description>
	/// </item>
	/// <item>
	/// <term><b><see cref="AlignHorz"/></b> property</term>
	/// <description><see cref="HorizontalAlignment.Center"/></description>
	/// </item>
	/// <item>
	/// <term><b><see cref="AlignVert"/></b> property</term>
	/// <description><see cref="VerticalAlignment.Center"/></description>
	/// </item>
	/// 	</list>
	/// </remarks>
	public class ElementStyle : FarPoint.Win.IElementStyle
	{
		#region Fields

		//initial values of properties
		private const int PICTURE_MARGIN = 2;
		/// <summary>
		/// These constants are the values Reset() writes back. They must match the defaults listed
		/// in the class remarks and property docs.
		/// </summary>
		private const int MARGIN_RIGHT = 0;
		private const int MARGIN_LEFT = 0;
		private const int MARGIN_TOP = 0;
		private const int MARGIN_BOTTOM = 0;
		private const bool SELECTABLE = true;
		private const DrawFocusRectangle DRAW_FOCUS_RECTANGLE = DrawFocusRectangle.Default;
		private const bool VISIBLE = true;
		private const bool ENABLED = true;
		private const bool TEXT_WRAP = false;
		private const bool CAN_FOCUS = true;
		private const IBorder BORDER = null;
		private const TextAlign ALIGN_TEXT = TextAlign.TextBottomPictTop;
		private const TextOrientation TEXT_ORIENTATION = TextOrientation.TextHorizontal;
		private const PictureOrientation PICTURE_ORIENT = PictureOrientation.PictureRotateNone;
		/// <summary>
		/// Color is a struct and cannot be const, so the colour defaults are static readonly
		/// instead.
		/// </summary>
		private static readonly Color TRANSPARENCY_COLOR = Color.Empty;
		/// <summary>
		/// Reference-type constants can only be null, which is why the picture, font and text
		/// defaults are written as const.
		/// </summary>
		private const Bitmap PICTURE = null;
		private const Picture FOREGROUND_IMAGE = null;
		private const Picture BACKGROUND_IMAGE = null;
		private const Font FONT = null;
		private const string TEXT = null;
		private const string STYLE_NAME = null;
		private static readonly Color BACK_COLOR = SystemColors.Control;
		private static readonly Color FORE_COLOR = SystemColors.ControlText;
		private const HorizontalAlignment ALIGN_HORZ = HorizontalAlignment.Center;
		private const VerticalAlignment ALIGN_VERT = VerticalAlignment.Center;

		/// <summary>
		/// Each value field is paired with a ...Set flag. Getters always return the field, so the
		/// default comes from Reset() having filled it, not from checking the flag.
		/// </summary>
		private int pictureMargin;
		private int marginRight;
		private int marginLeft;
		private int marginTop;
		private int marginBottom;

		//flags for indicating whether a property has been set
		private bool pictureMarginSet;
		/// <summary>
		/// A flag becomes true on assignment, even when the assigned value equals the default. Only
		/// Reset() turns a flag back to false.
		/// </summary>
		private bool marginRightSet;
		private bool marginLeftSet;
		private bool marginTopSet;
		private bool marginBottomSet;
		private bool backColorSet;
		private Color backColor;
		private bool foreColorSet;
		private Color foreColor;
		private bool alignHorzSet;
		private HorizontalAlignment alignHorz;
		private bool alignVertSet;
		private VerticalAlignment alignVert;
		private bool alignTextSet;
		private TextAlign alignText;
		private bool textOrientationSet;
		private TextOrientation textOrientation;
		private bool pictureOrientationSet;
		private PictureOrientation pictureOrientation;
		private bool pictureTransparencyColorSet;
		private Color pictureTransparencyColor;
		private bool pictureSet;
		private System.Drawing.Image picture;
		private bool foregroundImageSet;
		private Picture foregroundImage;
		private bool backgroundImageSet;
		private Picture backgroundImage;
		private bool fontSet;
		private Font font;
		private bool textSet;
		private string text;
		private bool styleNameSet;
		private string styleName;
		private bool selectableSet;
		private bool selectable;
		private bool drawFocusRectangleSet;
		private DrawFocusRectangle drawFocusRectangle;
		private bool visibleSet;
		private bool visible;
		private bool enabledSet;
		private bool enabled;
		private bool textWrapSet;
		private bool textWrap;
		private bool canFocusSet;
		private bool canFocus;
		private bool borderSet;
		private IBorder border;

		#endregion

		#region Constructor
		/// <summary>
		/// Instantiates a new instance of the <see cref="ElementStyle"/> class.
		/// </summary>
		/// <remarks>
		/// The constructor sets all style properties to their <see cref="ElementStyle"/> default values.
		/// </remarks>
		public ElementStyle()
		{
			// Reset() is the single place that sets the defaults. A derived override runs here,
			// during construction.
			Reset();
		}
		#endregion

		#region Special Methods
		/// <summary>
		/// Restores every value to its initial constant and clears every ...Set flag. Both halves
		/// are needed, or IsXxxSet() would report values that are no longer applied.
		/// </summary>
		public virtual void Reset()
		{
			this.backColor = BACK_COLOR;
			foreColor = FORE_COLOR;
			this.alignHorz = ALIGN_HORZ;
			this.alignVert = ALIGN_VERT;
			this.alignText = ALIGN_TEXT;
			this.textOrientation = TEXT_ORIENTATION;
			this.pictureOrientation = PICTURE_ORIENT;
			pictureTransparencyColor = TRANSPARENCY_COLOR;
			this.pictureMargin = PICTURE_MARGIN;
			this.marginRight = MARGIN_RIGHT;
			this.marginLeft = MARGIN_LEFT;
			marginTop = MARGIN_TOP;
			this.marginBottom = MARGIN_BOTTOM;
			this.text = TEXT;
			this.styleName = STYLE_NAME;
			this.font = FONT;
			border = BORDER;
			picture = PICTURE;
			this.selectable = SELECTABLE;
			this.enabled = ENABLED;
			visible = VISIBLE;
			this.drawFocusRectangle = DRAW_FOCUS_RECTANGLE;
			this.foregroundImage = FOREGROUND_IMAGE;
			this.backgroundImage = BACKGROUND_IMAGE;
			textWrap = TEXT_WRAP;
			this.canFocus = CAN_FOCUS;
			// The flags are cleared after the values, so no property setter runs here to turn them
			// back on.
			this.backColorSet = false;
			foreColorSet = false;
			this.alignHorzSet = false;
			this.alignVertSet = false;
			this.alignTextSet = false;
			this.textOrientationSet = false;
			this.pictureOrientationSet = false;
			pictureTransparencyColorSet = false;
			this.pictureMarginSet = false;
			this.marginRightSet = false;
			this.marginLeftSet = false;
			marginTopSet = false;
			this.marginBottomSet = false;
			this.textSet = false;
			this.styleNameSet = false;
			this.fontSet = false;
			borderSet = false;
			pictureSet = false;
			this.selectableSet = false;
			this.enabledSet = false;
			visibleSet = false;
			this.drawFocusRectangleSet = false;
			this.foregroundImageSet = false;
			this.backgroundImageSet = false;
			textWrapSet = false;
			this.canFocusSet = false;
		}

		/// <summary>
		/// Indicates whether the <see cref="PictureMargin"/> property should be persisted.
		/// </summary>
		/// <returns>
		/// <b>true</b> if the property value has changed from its default; otherwise, <b>false</b>.
		/// </returns>
		/// <remarks>
		/// The <b>IsPictureMarginSet</b> method allows the <b>PictureMargin</b> property to determine the value returned when getting. If the method returns false, the property returns the default value <see cref="ElementStyle.PictureMargin"/>.
		/// </remarks>
		public virtual bool IsPictureMarginSet()
		{
			return this.pictureMarginSet;
		}
		#endregion

		#region Style Attribute Properties
		#region Margins

		/// <summary>
		/// Gets or sets the size of the left and right margins for the element.
		/// </summary>
		/// <value>The size of the left and right margins for the element in pixels.</value>
		/// <remarks>
		/// If the <see cref="AlignText"/> property specifies one of the <b>Text...Pict...</b> enumerations, then <b>PictureMargin</b> determines the size of the left and right margins of the element, where the picture is displayed. The default is 2.
		/// </remarks>
		public virtual int PictureMargin
		{
			get
			{
				return this.pictureMargin;
			}
			set
			{
				// Negative values are ignored without error, and the Set flag is left unchanged.
				if (value >= 0)
				{
					this.pictureMargin = value;
					this.pictureMarginSet = true;
				}
			}
		}


		/// <summary>
		/// Indicates whether the <see cref="MarginBottom"/> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property value has changed from its default; otherwise, <b>false</b>.
		/// </returns>
		/// <remarks>
		/// The <b>IsMarginBottomSet</b> method allows the <b>MarginBottom</b> property to determine the value returned when getting. If the method returns false, the property returns the default value <see cref="ElementStyle.MarginBottom"/>.
		/// </remarks>
		public virtual bool IsMarginBottomSet()
		{
			return this.marginBottomSet;
		}

		/// <summary>
		/// Gets or sets the size of the bottom margin.
		/// </summary>
		/// <value>The size of the bottom margin in pixels.</value>
		/// <remarks>
		///    <para>You can use the <see cref="Margin"/> property to set the 
		///                                                                                                  left, right, top, and bottom margins at once, or use one of the <b>Margin...</b> properties, such as <see cref="ElementStyle.MarginRight"/> property, to specify individual margins.</para>
		///    <para>If the <b>MarginBottom</b> property is greater than or equal to 0, all the text within the element is
		///                                                                                                  moved the specified number of pixels from the bottom of the element.</para>
		///    <para>By default, the <b>MarginBottom</b> property is set to 0.</para>
		/// </remarks>
		public virtual int MarginBottom
		{
			get
			{
				return this.marginBottom;
			}
			set
			{
				// As with PictureMargin, a negative bottom margin is dropped and MarginBottom
				// keeps its previous value.
				if (value >= 0)
				{
					this.marginBottom = value;
					this.marginBottomSet = true;
				}
			}
		}


		/// <summary>
		/// Indicates whether the <see cref="MarginTop"/> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property value has changed from its default; otherwise, <b>false</b>.
		/// </returns>
		/// <remarks>
		/// The <b>IsMarginTopSet</b> method allows the <b>MarginTop</b> property to determine the value returned when getting. If the method returns false, the property returns the default value <see cref="ElementStyle.MarginTop"/>.
		/// </remarks>
		public virtual bool IsMarginTopSet()
		{
			return this.marginTopSet;
		}

		/// <summary>
		/// Gets or sets the size of the top margin for an element.
		/// </summary>
		/// <value>The size of the top margin for the element in pixels.</value>
		/// <remarks>
		///    <para>You can use the <see cref="ElementStyle.Margin">Margin</see> property to set the
		///                                                                                                  left, right, top, and bottom margins all at once, or use one of the <see cref="ElementStyle.Margin">Margin</see><i>side</i> properties, such as <see cref="ElementStyle.MarginRight"/> property, to specify individual margins.</para>
		///    <para>If the <see cref="MarginTop"/> property is greater than or equal to 0, all the text within the element
		///                                                                                                  is moved the specified number of pixels away from the top of
		///                                                                                                  the element.</para>
		///    <para>By default, the <b>MarginTop</b> property is set to 0.</para>
		/// </remarks>
		public virtual int MarginTop
		{
			get
			{
				return marginTop;
			}
			set
			{
				// A negative value leaves marginTop and marginTopSet as they were.
				if (value >= 0)
				{
					marginTop = value;
					this.marginTopSet = true;
				}
			}
		}

		/// <summary>
		/// Indicates whether the <see cref="MarginLeft"/> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property value has changed from its default; otherwise, <b>false</b>.
		/// </returns>
		/// <remarks>
		/// The <b>IsMarginLeftSet</b> method allows the <b>MarginLeft</b> property to determine the value returned when getting. If the method returns false, the property returns the default value <see cref="ElementStyle.MarginLeft"/>.
		/// </remarks>
		public virtual bool IsMarginLeftSet()
		{
			return this.marginLeftSet;
		}
		/// <summary>
		/// Gets or sets the size of the left margin for an element.
		/// </summary>
		/// <value>The size, in pixels, of the left margin for the element.</value>
		/// <remarks>
		/// You can use the <see cref="Margin"/> property to set the
		/// left, right, top, and bottom margins all at once, or use one of the <b>Margin...</b> properties,
		/// such as <see cref="ElementStyle.MarginRight"/> property, to specify individual margins. If the
		/// <see cref="ElementStyle.MarginLeft"/> property is greater than or equal to 0, all the text within the element is
		/// moved the specified number of pixels away from the left of the element.
		/// By default, the <b>MarginLeft</b> property is set to 0.
		/// </remarks>
		public virtual int MarginLeft
		{
			get
			{
				return this.marginLeft;
			}
			set
			{
				// A negative value leaves marginLeft and marginLeftSet as they were.
				if (value >= 0)
				{
					this.marginLeft = value;
					this.marginLeftSet = true;
				}
			}
		}


		/// <summary>
		/// Indicates whether the <see cref="MarginRight"/> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property value has changed from its default; otherwise, <b>false</b>.
		/// </returns>
		/// <remarks>
		/// The <b>IsMarginRightSet</b> method allows the <b>MarginRight</b> property to determine the value returned when getting. If the method returns false, the property returns the default value <see cref="ElementStyle.MarginRight"/>.
		/// </remarks>
		public virtual bool IsMarginRightSet()
		{
			return this.marginRightSet;
		}

		/// <summary>
		/// Gets or sets the size of the right margin for an element.
		/// </summary>
		/// <value>The size of the right margin for the element in pixels.</value>
		/// <remarks>
		///    <para>You can use the <see cref="Margin"/> property to set the
		///                                                                                                  left, right, top, and bottom margins all at once, or use one of
		///                                                                                                  the <b>Margin...</b> properties, such as <see cref="ElementStyle.MarginLeft"/> property, to specify
		///                                                                                                  individual margins.</para>
		///    <para>If the <see cref="MarginRight"/> property is greater than or equal to 0, all the text within the element
		///                                                                                                  is moved the specified number of pixels away from the right of
		///                                                                                                  the element.</para>
		///    <para>By default, the <b>MarginRight</b> property is set to 0.</para>
		/// </remarks>
		public virtual int MarginRight
		{
			get
			{
				return this.marginRight;
			}
			set
			{
				// A negative value leaves marginRight and marginRightSet as they were.
				if (value >= 0)
				{
					this.marginRight = value;
					this.marginRightSet = true;
				}
			}
		}

		#endregion  Margins

		#region Selectable

		/// <summary>
		/// Indicates whether the <see cref="Selectable"/> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property value has changed from its default; otherwise, <b>false</b>.
		/// </returns>
		/// <remarks>
		/// The <b>IsSelectableSet</b> method allows the <b>Selectable</b> property to determine the value returned when getting. If the method returns false, the property returns the default value <see cref="ElementStyle.Selectable"/>.
		/// </remarks>
		public virtual bool IsSelectableSet()
		{
			return selectableSet;
		}

		/// <summary>
		/// Gets or sets a value that indicates whether element can receive focus (and therefore can
		/// be selected).
		/// </summary>
		/// <value><b>true</b> if the element can receive focus; otherwise, <b>false</b>. The default is <b>true</b>.</value>

		public virtual bool Selectable
		{
			get
			{
				return this.selectable;
			}
			set
			{
				// Unlike the margins, any value is accepted, and the flag is set even when true is
				// assigned again.
				this.selectable = value;
				selectableSet = true;
			}
		}
		#endregion Selectable

		#region DrawFocusRectangle

		/// <summary>
		/// Indicates whether the <see cref="DrawFocusRectangle"/> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property value has changed from its default; otherwise, <b>false</b>.
		/// </returns>
		/// <remarks>
		/// The <b>IsDrawFocusRectangleSet</b> method allows the <b>DrawFocusRectangle</b> property to determine the value returned when getting. If the method returns false, the property returns the default value <see cref="FarPoint.Win.DrawFocusRectangle.Default"/>.
		/// </remarks>
		public virtual bool IsDrawFocusRectangleSet()
		{
			return this.drawFocusRectangleSet;
		}

		/// <summary>
		/// Gets or sets a value that indicates whether a focus rectangle is drawn around the cell that has the focus.
		/// </summary>
		/// <value>A <see cref="FarPoint.Win.DrawFocusRectangle"/> value. The default is <see cref="FarPoint.Win.DrawFocusRectangle.Default"/>.</value>
		public virtual DrawFocusRectangle DrawFocusRectangle
		{
			get
			{
				return drawFocusRectangle;
			}
			set
			{
				// The value is stored without any range check on the enum.
				drawFocusRectangle = value;
				this.drawFocusRectangleSet = true;
			}
		}
		#endregion DrawFocusRectangle

		#region Visible
		/// <summary>
		/// Indicates whether the <see cref="Visible"/> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property value has changed from its default; otherwise, <b>false</b>.
		/// </returns>
		/// <remarks>
		/// The <b>IsVisibleSet</b> method allows the <b>Visible</b> property to determine the value returned when getting. If the method returns false, the property returns the default value <see cref="ElementStyle.Visible"/>.
		/// </remarks>
		public virtual bool IsVisibleSet()
		{
			return this.visibleSet;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the element is displayed.
		/// </summary>
		/// <value><b>true</b> if the element is displayed; otherwise, <b>false</b>. The default is <b>true</b>.</value>
		/// <remarks>
		/// If <see cref="ElementStyle.Visible"/> is set to <b>false</b>, element and its contents are not shown.
		/// </remarks>
		public virtual bool Visible
		{
			get
			{
				return this.visible;
			}
			set
			{
				this.visible = value;
				this.visibleSet = true;
			}
		}
		#endregion Visible

		#region Enabled
		/// <summary>
		/// Indicates whether the <see cref="Enabled"/> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property value has changed from its default; otherwise, <b>false</b>.
		/// </returns>
		/// <remarks>
		/// The <b>IsEnabledSet</b> method allows the <b>Enabled</b> property to determine the value returned when getting. If the method returns false, the property returns the default value <see cref="ElementStyle.Enabled"/>.
		/// </remarks>
		public virtual bool IsEnabledSet()
		{
			return this.enabledSet;
		}

		/// <summary>
		///  Gets or sets a value indicating whether the element can respond to user interaction.
		/// </summary>
		/// <value><b>true</b> if the element can respond to user-generated activity; otherwise, <b>false</b>. The default is <b>true</b>.</value>
		public virtual bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				enabled = value;
				this.enabledSet = true;
			}
		}
		#endregion Enabled

		#region Wordwrap
		/// <summary>
		/// Indicates whether the <see cref="TextWrap"/> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property value has changed from its default; otherwise, <b>false</b>.
		/// </returns>
		/// <remarks>
		/// The <b>IsTextWrapSet</b> method allows the <b>TextWrap</b> property to determine the value returned when getting. If the method returns false, the property returns the default value <see cref="ElementStyle.TextWrap"/>.
		/// </remarks>
		public virtual bool IsTextWrapSet()
		{
			return this.textWrapSet;
		}

		/// <summary>
		/// Gets or sets a value indicating whether cells in an element "word wrap" to the next
		/// line when the text being entered exceeds the width of the cell.
		/// </summary>
		/// <value><b>true</b> to allow cells to word wrap; otherwise, <b>false</b>. The
		/// default is <b>false</b>.</value>
		public virtual bool TextWrap
		{
			get
			{
				return textWrap;
			}
			set
			{
				textWrap = value;
				this.textWrapSet = true;
			}
		}
		#endregion Wordwrap

		#region CanFocus

		/// <summary>
		/// Indicates whether the <see cref="CanFocus"/> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property value has changed from its default; otherwise, <b>false</b>.
		/// </returns>
		/// <remarks>
		/// The <b>IsCanFocusSet</b> method allows the <b>CanFocus</b> property to determine the value returned when getting. If the method returns false, the property returns the default value <see cref="ElementStyle.CanFocus"/>.
		/// </remarks>
		public virtual bool IsCanFocusSet()
		{
			return this.canFocusSet;
		}

		/// <summary>
		/// Gets or sets a value that indicates whether targeting is possible to this element .
		/// </summary>
		/// <value><b>true</b> if the element can receive target braket; otherwise, <b>false</b>.</value>

		public virtual bool CanFocus
		{
			get
			{
				return this.canFocus;
			}
			set
			{
				this.canFocus = value;
				this.canFocusSet = true;
			}
		}
		#endregion CanFocus

		#region Border

		/// <summary>
		/// Indicates whether the <see cref="Border"/> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property value has changed from its default; otherwise, <b>false</b>.
		/// </returns>
		/// <remarks>
		/// The <b>IsBorderSet</b> method allows the <b>Border</b> property to determine the value returned when getting. If the method returns false, the property returns the default value <b>null</b>.
		/// </remarks>
		public virtual bool IsBorderSet()
		{
			return borderSet;
		}

		/// <summary>
		/// Gets or sets the border style
		/// </summary>
		/// <value>One of the <see cref="IBorder"/>values. The default is <b>null</b>.</value>
		/// <remarks>
		/// <para>Use the <see cref="IBorder.Color"/> to specify the color of the border when the type is not None.</para>
		/// </remarks>
		[TypeConverter(typeof(BorderConverter))]
		public virtual IBorder Border
		{
			get
			{
				return border;
			}
			set
			{
				// null is accepted and still marks Border as set, so IsBorderSet() can be true
				// while Border is null.
				border = value;
				borderSet = true;
			}
		}
		#endregion Border

		#region AlignText

		/// <summary>
		/// Indicates whether the <see cref="AlignText"/> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property value has changed from its default; otherwise, <b>false</b>.
		/// </returns>
		/// <remarks>
		/// The <b>IsAlignTextSet</b> method allows the <b>AlignText</b> property to determine the value returned when getting. If the method returns false, the property returns the default value <see cref="ElementStyle.AlignText"/>.
		/// </remarks>
		public virtual bool IsAlignTextSet()
		{
			return this.alignTextSet;
		}

		/// <summary>
		/// Gets or sets the alignment of the text on both text and image for element.
		/// </summary>
		/// <value>
		/// A <see cref="TextAlign"/> enumeration.
		/// </value>

		public virtual TextAlign AlignText
		{
			get
			{
				return alignText;
			}
			set
			{
				alignText = value;
				this.alignTextSet = true;
			}
		}
		#endregion AlignText

		#region TextOrientation

		/// <summary>
		/// Indicates whether the <see cref="TextOrientation"/> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property value has changed from its default; otherwise, <b>false</b>.
		/// </returns>
		/// <remarks>
		/// The <b>IsTextOrientationSet</b> method allows the <b>TextOrientation</b> property to determine the value returned when getting. If the method returns false, the property returns the default value <see cref="Win.TextOrientation.TextHorizontal">TextOrientation.TextHorizontal</see>.
		/// </remarks>
		public virtual bool IsTextOrientationSet()
		{
			return this.textOrientationSet;
		}

		/// <summary>
		/// Gets or sets a value indicating the orientation of the text.
		/// </summary>
		/// <value>
		/// A <see cref="FarPoint.Win.TextOrientation"/> enumeration.
		/// </value>
		/// <remarks>
		/// TextOrientation Gradient Direction List
		/// <list type="table">
		/// <listheader>
		/// <term>Value</term>
		/// <description>Metarials Shown by Direction</description>
		/// </listheader>
		/// <item>
		/// <term>TextHorizontal</term>
		/// <description>
		/// <code readonly="true">
		/// ,----------,
		/// |  Title!  |
		/// `----------¥
		/// |<---100--->|
		/// ,--,
		/// | T|
		/// |i<|
		/// |t||
		/// |l||
		/// |e||
		/// |!||
		/// `--¥
		///  |<-13->|
		/// </code>
		/// </description>
		/// </item>
		/// <item>
		/// <term>TextBottomToTopFarEast</term>
		/// <description>
		/// <code readonly="true">
		/// ,--,
		/// | T|
		/// |i<|
		/// |t||
		/// |l||
		/// |e||
		/// |!||
		/// `--¥
		///  |<-13->|
		/// </code>
		/// </description>
		/// </item>
		/// <item>
		/// <term>TextTopToBottomFarEast</term>
		/// <description>
		/// <code readonly="true">
		/// ,--,
		/// |!||
		/// |e||
		/// |l||
		/// |t||
		/// |i<|`--¥
		/// | T||   |<-13->|
		/// `--' 
		///  |<-13->|
		/// </code>
		/// </description>
		/// </item>
		/// </list>
		/// </remarks>
		public virtual TextOrientation TextOrientation
		{
			get
			{
				return textOrientation;
			}
			set
			{
				textOrientation = value;
				this.textOrientationSet = true;
			}
		}
		#endregion TextOrientation

		#region PictureOrientation

		/// <summary>
		/// Indicates whether the <see cref="PictureOrientation"/> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property value has changed from its default; otherwise, <b>false</b>.
		/// </returns>
		/// <remarks>
		/// The <b>IsPictureOrientationSet</b> method allows the <b>PictureOrientation</b> property to determine the value returned when getting. If the method returns false, the property returns the default value <see cref="FarPoint.Win.PictureOrientation.PictureRotateNone">PictureOrientation.PictureRotateNone</see>.
		/// </remarks>
		public virtual bool IsPictureOrientationSet()
		{
			return this.pictureOrientationSet;
		}

		/// <summary>
		/// Gets or sets the orientation of the picture.
		/// </summary>
		/// <value>
		/// A <see cref="PictureOrientation"/> enumeration.
		/// </value>

		public virtual PictureOrientation PictureOrientation
		{
			get
			{
				return this.pictureOrientation;
			}
			set
			{
				this.pictureOrientation = value;
				this.pictureOrientationSet = true;
			}
		}
		#endregion PictureOrientation

		#region PictureTransparencyColor

		/// <summary>
		/// Indicates whether the <see cref="PictureTransparencyColor"/> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property value has changed from its default; otherwise, <b>false</b>.
		/// </returns>
		/// <remarks>
		/// The <b>IsPictureTransparencyColorSet</b> method allows the <b>PictureTransparencyColor</b> property to determine the value returned when getting. If the method returns false, the property returns the default value <see cref="Color.Empty"/>.
		/// </remarks>
		public virtual bool IsPictureTransparencyColorSet()
		{
			return pictureTransparencyColorSet;
		}

		/// <summary>
		/// Gets or sets the transparent color of the picture.
		/// </summary>
		/// <value>The <see cref="Color"/> transparent color of the picture.</value>
		/// <remarks>
		/// If <see cref="PictureTransparencyColor"/> is empty, this property is ignore.
		/// <para>
		/// Converted bitmap becomes an image that had one more alpha channel from the original image and indicated color as transparency.
		/// </para>
		/// </remarks>
		public virtual Color PictureTransparencyColor
		{
			get
			{
				return pictureTransparencyColor;
			}
			set
			{
				// The flag is set only when the colour actually changes. For example, assigning
				// Color.Empty right after Reset() leaves IsPictureTransparencyColorSet() false.
				if (pictureTransparencyColor != value)
				{
					pictureTransparencyColor = value;
					pictureTransparencyColorSet = true;
				}
			}
		}
		#endregion PictureTransparencyColor

		#region Picture

		/// <summary>
		/// Indicates whether the <see cref="Picture"/> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property value has changed from its default; otherwise, <b>false</b>.
		/// </returns>
		/// <remarks>
		/// The <b>IsPictureSet</b> method allows the <b>Picture</b> property to determine the value returned when getting. If the method returns false, the property returns the default value <b>null</b>.
		/// </remarks>
		public virtual bool IsPictureSet()
		{
			return this.pictureSet;
		}

		/// <summary>
		/// Gets or sets the picture displayed in the element. 
		/// </summary>
		/// <value>An <see cref="Image"/> displayed in the element. The default is <b>null</b>.</value>
		public virtual System.Drawing.Image Picture
		{
			get
			{
				return picture;
			}
			set
			{
				// The comparison is by reference with the stored copy. Since the stored image is a
				// clone, passing the caller's original image again still counts as a change.
				if (picture != value)
				{
					// A clone is stored, so later changes to or disposal of the caller's image do
					// not affect this style. The getter returns the internal copy.
					picture = value == null ? null : (System.Drawing.Image)value.Clone();
					pictureSet = true;
				}
			}
		}
		#endregion Picture

		#region ForegroundImage
		/// <summary>
		/// Indicates whether the <see cref="ForegroundImage"/> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property value has changed from its default; otherwise, <b>false</b>.
		/// </returns>
		/// <remarks>
		/// The <b>IsForegroundImageSet</b> method allows the <b>ForegroundImage</b> property to determine the value returned when getting. If the method returns false, the property returns the default value <b>null</b>. 
		/// </remarks>
		public virtual bool IsForegroundImageSet()
		{
			return this.foregroundImageSet;
		}

		/// <summary>
		/// Gets or sets the foreground image displayed in the element.
		/// </summary>
		/// <value>An <see cref="FarPoint.Win.Picture"/> displayed on the element. The default is <b>null</b>.</value>
		/// <remarks>
		/// <para>
		/// The foreground image that you specify is always displayed in the center of the element, and is not scrolled when the elements areas are scrolled.
		/// </para>
		/// <para>
		/// To set the foreground image for a particular element, use the <see cref="Cell.ForegroundImage"/> property.
		/// </para></remarks>
		public virtual Picture ForegroundImage
		{
			get
			{
				return foregroundImage;
			}
			set
			{
				if (foregroundImage != value)
				{
					// As with Picture, a clone is stored and the setter does nothing when the same
					// instance held here is assigned again.
					foregroundImage = value == null ? null : (Picture)value.Clone();
					this.foregroundImageSet = true;
				}
			}
		}
		#endregion ForegroundImage

		#region BackgroundImage
		/// <summary>
		/// Indicates whether the <see cref="BackgroundImage"/> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property value has changed from its default; otherwise, <b>false</b>.
		/// </returns>
		/// <remarks>
		/// The <b>IsBackgroundImageSet</b> method allows the <b>BackgroundImage</b> property to determine the value returned when getting. If the method returns false, the property returns the default value <b>null</b>.
		/// </remarks>
		public virtual bool IsBackgroundImageSet()
		{
			return this.backgroundImageSet;
		}

		/// <summary>
		/// Gets or sets the background image displayed in the element.
		/// </summary>
		/// <value>An <see cref="FarPoint.Win.Picture"/> used to draw the background of the element. The default is <b>null</b>.</value>
		public virtual Picture BackgroundImage
		{
			get
			{
				return this.backgroundImage;
			}
			set
			{
				if (this.backgroundImage != value)
				{
					// The stored background is a clone of the argument. null clears it and still
					// marks it as set when it was non-null before.
					this.backgroundImage = value == null ? null : (Picture)value.Clone();
					this.backgroundImageSet = true;
				}
			}
		}
		#endregion Background

		#region Font

		/// <summary>
		/// Indicates whether the <see cref="Font"/> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property value has changed from its default; otherwise, <b>false</b>.
		/// </returns>
		/// <remarks>
		/// The <b>IsFontSet</b> method allows the <b>Font</b> property to determine the value returned when getting. If the method returns false, the property returns the default value <b>null</b>. 
		/// </remarks>
		public virtual bool IsFontSet()
		{
			return this.fontSet;
		}

		/// <summary>
		/// Gets or sets the font used to display text in the element.
		/// </summary>
		/// <value>Font used by the element. The default is <b>null</b>.</value>
		/// <remarks>
		/// <para>To set the font for a particular element, use the <b>Font</b> property of <see cref="Cell"/>, <b>Row</b> and <see cref="Column"/>.</para>
		/// <para>To set the font for all elements on a spreadsheet, set the <b>Font</b> property of the <see cref="RalraNo"/> control to the desired font.</para>
		/// </remarks>
		public virtual Font Font
		{
			get
			{
				return this.font;
			}
			set
			{
				// There is no equality check here, so every assignment clones the font and sets
				// the flag, including assigning null.
				this.font = value == null ? null : (Font)value.Clone();
				this.fontSet = true;
			}
		}
		#endregion Font

		#region Text
		/// <summary>
		/// Indicates whether the <see cref="Text"/> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property value has changed from its default; otherwise, <b>false</b>.
		/// </returns>
		/// <remarks>
		/// The <b>IsTextSet</b> method allows the <b>Text</b> property to determine the value returned when getting. If the method returns false, the property returns the default value <b>null</b>. 
		/// </remarks>
		public virtual bool IsTextSet()
		{
			return this.textSet;
		}

		/// <summary>
		/// Gets or sets the text that is displayed in the element.
		/// </summary>
		/// <value>The text to display in the element. The default is <b>null</b>.</value>
		public virtual string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				// The string is stored as given. null and the empty string both mark Text as set.
				this.text = value;
				this.textSet = true;
			}
		}
		#endregion Text

		#region Style

		/// <summary>
		/// Indicates whether the <see cref="StyleName"/> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property value has changed from its default; otherwise, <b>false</b>.
		/// </returns>
		/// <remarks>
		/// The <b>IsStyleNameSet</b> method allows the <b>StyleName</b> property to determine the value returned when getting. If the method returns false, the property returns the default value <b>null</b>.
		/// </remarks>
		public virtual bool IsStyleNameSet()
		{
			return this.styleNameSet;
		}


		/// <summary>
		/// Gets or sets the Style attributes for the element.
		/// </summary>
		/// <value>String identifying the <b>ElementStyle</b> object that contains the attributes for the element. The default is <b>null.</b>.</value>
		/// <remarks>
		/// <para>You can use this property (in conjunction with the <b>Styles</b> property of a <see cref="RalraNo"/> control)
		/// to define whole sets of attributes that can be assigned all at once to an element using this <b>StyleName</b>
		/// property.
		/// </para>
		/// </remarks>
		public virtual string StyleName
		{
			get
			{
				return this.styleName;
			}
			set
			{
				// Only the name is stored. Resolving it to a style object is not done in this
				// class.
				this.styleName = value;
				this.styleNameSet = true;
			}
		}
		#endregion Style

		#region BackColor
		/// <summary>
		/// Indicates whether the <see cref="BackColor"/> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property value has changed from its default; otherwise, <b>false</b>.
		/// </returns>
		/// <remarks>
		/// The <b>IsBackColorSet</b> method allows the <b>BackColor</b> property to determine the value returned when getting. If the method returns false, the property returns the default value <see cref="SystemColors.Control"/>.
		/// </remarks>
		public virtual bool IsBackColorSet()
		{
			return backColorSet;
		}

		/// <summary>
		/// Gets or sets the background color of the element.
		/// </summary>
		/// <value>A <see cref="Color"/> that represents the background color of the element. The default is <see cref="SystemColors.Control"/>.</value>
		/// <remarks>
		/// To set the background color for a particular element, use the <see cref="Cell.BackColor"/> property.
		/// </remarks>
		public virtual Color BackColor
		{
			get
			{
				return this.backColor;
			}
			set
			{
				// Every assignment marks BackColor as set, including assigning
				// SystemColors.Control.
				this.backColor = value;
				backColorSet = true;
			}
		}
		#endregion BackColor

		#region ForeColor

		/// <summary>
		/// Indicates whether the <see cref="ForeColor"/> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property value has changed from its default; otherwise, <b>false</b>.
		/// </returns>
		/// <remarks>
		/// The <b>IsForeColorSet</b> method allows the <b>ForeColor</b> property to determine the value returned when getting. If the method returns false, the property returns the default value <see cref="SystemColors.ControlText"/>.
		/// </remarks>
		public virtual bool IsForeColorSet()
		{
			return foreColorSet;
		}

		/// <summary>
		/// Gets or sets the foreground color of the element.
		/// </summary>
		/// <value>A <see cref="Color"/> representing the foreground color of the element. The default is <see cref="SystemColors.ControlText"/>.</value>
		/// <remarks>
		/// <para>To set the foreground color for a particular element, use the <see cref="Cell.ForeColor"/> property.</para>
		/// <para>To set the foreground color for all elements on a spreadsheet, set the <see cref="RalraNo.ForeColor"/> property of the <see cref="RalraNo"/> control to the desired color.</para>
		/// </remarks>
		public virtual Color ForeColor
		{
			get
			{
				return foreColor;
			}
			set
			{
				foreColor = value;
				foreColorSet = true;
			}
		}
		#endregion ForeColor

		#region AlignHorz

		/// <summary>
		/// Indicates whether the <see cref="AlignHorz"/> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property value has changed from its default; otherwise, <b>false</b>.
		/// </returns>
		/// <remarks>
		/// The <b>IsAlignHorzSet</b> method allows the <b>AlignHorz</b> property to determine the value returned when getting. If the method returns false, the property returns the default value <see cref="HorizontalAlignment.Center"/>.
		/// </remarks>
		public virtual bool IsAlignHorzSet()
		{
			return this.alignHorzSet;
		}

		/// <summary>
		/// Gets or sets the horizontal alignment of the text in the element.
		/// </summary>
		/// <value>A <see cref="HorizontalAlignment"/> value that specifies the horizontal alignment of the text in the element. The default is <see cref="HorizontalAlignment.Center"/>.</value>

		public virtual HorizontalAlignment AlignHorz
		{
			get
			{
				return alignHorz;
			}
			set
			{
				alignHorz = value;
				this.alignHorzSet = true;
			}
		}
		#endregion AlignHorz

		#region AlignVert
		/// <summary>
		/// Indicates whether the <see cref="AlignVert"/> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property value has changed from its default; otherwise, <b>false</b>.
		/// </returns>
		/// <remarks>
		/// The <b>IsAlignVertSet</b> method allows the <b>AlignVert</b> property to determine the value returned when getting. If the method returns false, the property returns the default value <see cref="VerticalAlignment.Center"/>.
		/// </remarks>
		public virtual bool IsAlignVertSet()
		{
			return this.alignVertSet;
		}

		/// <summary>
		/// Gets or sets the vertical alignment of the text in the element.
		/// </summary>
		/// <value>A <see cref="VerticalAlignment"/> value that specifies the vertical alignment of the text in the element. The default is <see cref="VerticalAlignment.Center"/>.</value>
		public virtual VerticalAlignment AlignVert
		{
			get
			{
				return alignVert;
			}
			set
			{
				alignVert = value;
				this.alignVertSet = true;
			}
		}
		#endregion AlignVert
		#endregion Style Attribute Properties

	}
}
