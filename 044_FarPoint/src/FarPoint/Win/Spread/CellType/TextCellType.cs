using System;
using GrapeCity.CalcEngine;

namespace FarPoint.Win.Spread.CellType
{
	/// <summary>
	/// The TextCellType allows the cell to be interpreted as text.
	/// </summary>
	/// <example>
	/// The following example displays a text string.
	/// <code>TextCellType type = new TextCellType();
	///sheet.SetValue (2, 3, "someText");
	///sheet.SetCellType(2, 3, type);
	///</code>
	/// </example>
	[Serializable, FpDescription("TextCellType")]
	public class TextCellType : EditBaseCellType, ISerializeSupport, System.Runtime.Serialization.ISerializable, IMultilineSupport, IReuseEditorControl2, IReuseEditorControl, IDisplayFormulaSupport
	{
		private System.Drawing.Text.HotkeyPrefix hotkeyPrefix;
		private bool multiline;
		private System.Windows.Forms.ScrollBars scrollBars;
		private System.Windows.Forms.CharacterCasing charCase;
		private CharacterSet charSet;
		private const int TextCellType_saveVersion = 0;
		private int maxLen = 255;
		private char passwordChar;
		private bool acceptsReturn ;
		// The combo button theme of the drop-down button, made on first paint.
		private VisualStyleTheme theme;
		// 046 cell types keep no extra character spacing: -1 measures and draws the text unspaced.
		private const int TextAdjustmentSpacing = -1;

		/// <summary>
		/// Initializes a new instance of the <see cref="TextCellType"/> class.
		/// </summary>
		public TextCellType()
		{
			enumeratedType = FarPoint.Win.Spread.CellType.EnumeratedType.Text;
		}

		/// <summary>
		/// Overridden. See <see cref="I:System.ICloneable"/>.Clone.
		/// </summary>
		/// <returns>An Object that is cloned from an instance of this class.</returns>
		public override object Clone()
		{
			// base.Clone can return this instance itself. In that case the background image must
			// not be replaced, because that would change the original.
			TextCellType clone = (TextCellType) base.Clone();
			if( clone == this )
			{
				return this;
			}
			if( BackgroundImage!=null )
			{
				clone.BackgroundImage=(Picture)BackgroundImage.Clone();
			}
			return clone;
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="TextCellType"/> class
		/// with the specified serialization information and context.
		/// </summary>
		/// <param name="info">A SerializationInfo object containing the information required to serialize this TextCellType object.</param>
		/// <param name="context">A StreamingContext structure containing the source and destination of the serialized stream associated with this TextCellType object.</param>
		protected TextCellType(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
			// The version is read but every field is read unconditionally, so every stream must
			// contain all of the keys below.
			int version = info.GetInt32("TextCellType_saveVersion");

			this.hotkeyPrefix = (System.Drawing.Text.HotkeyPrefix) info.GetValue("mprefix", typeof(System.Drawing.Text.HotkeyPrefix));
			this.multiline = info.GetBoolean("bMultiline");
			this.scrollBars = (System.Windows.Forms.ScrollBars) info.GetValue("sbars", typeof(System.Windows.Forms.ScrollBars));
			this.charCase = (System.Windows.Forms.CharacterCasing) info.GetValue("charCase", typeof(System.Windows.Forms.CharacterCasing));
			this.charSet = (CharacterSet) info.GetValue("charSet", typeof(CharacterSet));

			this.maxLen = info.GetInt32("maxLen");
			this.passwordChar = info.GetChar("mpasswordchar");
			this.acceptsReturn = info.GetBoolean("bAcceptsReturn");
			enumeratedType = FarPoint.Win.Spread.CellType.EnumeratedType.Text;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TextCellType"/> class 
		/// by copying properties from a specified instance.
		/// </summary>
		/// <param name="src">An instance of TextCellType, which is used to initialize this instance.</param>
		public TextCellType(TextCellType src)
		{
			this.StringTrim = src.StringTrim;
			this.TextOrientation = src.TextOrientation;
			this.WordWrap = src.WordWrap;
			this.ShrinkToFit = src.ShrinkToFit;
			this.BackgroundImage = src.BackgroundImage;
			this.AcceptsArrowKeys = src.AcceptsArrowKeys;
			this.enumeratedType = src.enumeratedType;

			// A sub editor that cannot be cloned is not copied, so this copy keeps its own default
			// sub editor.
			if (src.subEditor is ICloneable)
			{
				this.subEditor = (ISubEditor) ((ICloneable) src.subEditor).Clone();
				this.ownsSubEditor = false;
			}
			this.TextRotationAngle = src.TextRotationAngle;
			this.DropDownButton = src.DropDownButton;

			this.ReadOnly = src.ReadOnly;
			this.Static = src.Static;
			this.NullDisplay = src.NullDisplay;
			this.AutoCompleteMode = src.AutoCompleteMode;
			this.AutoCompleteSource = src.AutoCompleteSource;
			this.AutoCompleteCustomSource = src.AutoCompleteCustomSource;
			this.hotkeyPrefix = src.hotkeyPrefix;
			this.multiline = src.multiline;
			this.scrollBars = src.scrollBars;
			this.charCase = src.charCase;
			this.charSet = src.charSet;
			this.maxLen = src.maxLen;
			this.passwordChar = src.passwordChar;
			this.EnableSubEditor = src.EnableSubEditor;
			this.FocusPosition = src.FocusPosition;
			this.acceptsReturn = src.acceptsReturn;
			// EnumeratedType is always forced to Text, whatever the source held.
			enumeratedType = FarPoint.Win.Spread.CellType.EnumeratedType.Text;
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter=true)]
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, SerializationFormatter=true)]
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			// The keys written here must match the names read in the serialization constructor.
			info.AddValue("TextCellType_saveVersion", TextCellType_saveVersion);
			info.AddValue("mprefix", this.hotkeyPrefix);
			info.AddValue("bMultiline", this.multiline);
			info.AddValue("sbars", this.scrollBars);
			info.AddValue("charCase", this.charCase);
			info.AddValue("charSet", this.charSet);
			info.AddValue("maxLen", this.maxLen);
			info.AddValue("mpasswordchar", this.passwordChar);
			info.AddValue("bAcceptsReturn", this.acceptsReturn);
		}

		/// <summary>
		/// Gets or sets a value that determines whether a text cell scrolls.
		/// </summary>
		[System.ComponentModel.DefaultValue(System.Windows.Forms.ScrollBars.None), FpDescription("TextCellType.ScrollBars")]
		public System.Windows.Forms.ScrollBars ScrollBars
		{
			get
			{
				return this.scrollBars;
			}
			set
			{
				this.scrollBars = value;
				if (editor != null)
				{ 
					editor.ScrollBars = scrollBars; 
				}
			}
		}

		/// <summary>
		/// Gets or sets a value that specifies the prefix character for
		/// displaying and interpreting access keys.
		/// </summary>
		[System.ComponentModel.DefaultValue(System.Drawing.Text.HotkeyPrefix.None), FpDescription("TextCellType.HotkeyPrefix")]
		public System.Drawing.Text.HotkeyPrefix HotkeyPrefix
		{
			get
			{
				return this.hotkeyPrefix;
			}
			set
			{
				this.hotkeyPrefix = value;
			}
		}

		/// <summary>
		/// Gets or sets a value that determines whether an edit cell converts characters to match
		/// a specified case.
		/// </summary>
		[System.ComponentModel.DefaultValue(System.Windows.Forms.CharacterCasing.Normal), FpDescription("TextCellType.CharacterCasing")]
		public System.Windows.Forms.CharacterCasing CharacterCasing
		{
			get
			{
				return this.charCase;
			}
			set
			{
				this.charCase = value;
				if (editor != null)
				{ 
					editor.CharacterCasing = value; 
				}
			}
		}

		/// <summary>
		/// Gets or sets a value that defines a character set for an EditCell.
		/// </summary>
		[System.ComponentModel.DefaultValue(CharacterSet.Ascii), FpDescription("TextCellType.CharacterSet")]
		public CharacterSet CharacterSet
		{
			get
			{
				return this.charSet;
			}
			set
			{
				this.charSet = value;
				if (editor != null)
				{ 
					editor.CharacterSet = charSet; 
				}
			}
		}

		/// <summary>
		/// Gets or sets a character that you can use to mask an edit cell's contents.
		/// </summary>
		[FpDescription("TextCellType.PasswordChar"), System.ComponentModel.DefaultValue('\0')]
		public char PasswordChar
		{
			get
			{
				return this.passwordChar;
			}
			set
			{
				this.passwordChar = value;
				if (editor != null)
				{ 
					editor.PasswordChar = passwordChar; 
				}
			}
		}

		/// <summary>
		/// Gets or sets a value that specifies the maximum allowable number of characters.
		/// </summary>
		[System.ComponentModel.DefaultValue(255), FpDescription("TextCellType.MaxLength")]
		public int MaxLength
		{
			get
			{
				return this.maxLen;
			}
			set
			{
				// Negative lengths are ignored and the previous limit is kept, so MaxLength is
				// never below 0.
				if (value >= 0)
				{
					this.maxLen = value;
					if (editor != null)
					{ 
						editor.MaximumLength = maxLen; 
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a value that specifies whether this control allows newline characters
		/// in a multiline TextBox control.
		/// </summary>
		/// <value>
		/// true if pressing the ENTER key in the control creates a new line of text;
		/// false if pressing the ENTER key should close the parent form and cancel edit mode.
		/// </value>
		/// <remarks>
		/// By default, pressing the ENTER key in a multiline text box control creates a new line of text.
		/// This optionally changes the behavior so ENTER closes the form and cancels edit mode.
		/// </remarks>
		/// <seealso cref="Multiline"/>
		internal bool AcceptsReturn
		{
			get
			{
				return this.acceptsReturn;
			}
			set
			{
				this.acceptsReturn = value;
				if (editor != null)
				{ 
					editor.AcceptsReturn = value; 
				}
			}
		}

		/// <summary>
		/// Gets or sets a value that determines whether multiple lines are displayed in an edit cell.
		/// </summary>
		[System.ComponentModel.DefaultValue(false), FpDescription("TextCellType.Multiline")]
		public bool Multiline
		{
			get
			{
				return this.multiline;
			}
			set
			{
				this.multiline = value;
				// Setting Multiline also sets AcceptsReturn to the same value, which overrides any
				// earlier AcceptsReturn setting. Set AcceptsReturn after Multiline to make them
				// differ.
				acceptsReturn = value;
				if (editor != null)
				{ 
					editor.Multiline = value; 
					editor.AcceptsReturn = value;
				}
			}
		}

		/// <summary>
		/// Determines whether the specified value matches the characteristics of this cell type.
		/// </summary>
		/// <param name="value">The specified value.</param>
		/// <returns>
		/// true if the specified value matches the CellType's characteristics; otherwise, false.
		/// </returns>
		public override bool IsValid(object value)
		{
			return IsValid(value, false);
		}

		/// <summary>
		/// Determines whether the specified value matches the characteristics of this cell.
		/// </summary>
		/// <param name="value">The specified value.</param>
		/// <param name="allowLengthExceeded">
		/// Use true to indicate that the specified value can exceed the MaxLength setting,
		/// false when OnValidating should check the value according to its the MaxLength setting.
		/// </param>
		/// <returns>
		/// true if the specified value matches the TextCellType's characteristics; otherwise, false.
		/// </returns>
		private bool IsValid(object value, bool allowLengthExceeded)
		{
			bool valid = true;
			string aStr = null;

			// Null and DBNull are always valid. A non-string value is checked through its ToString
			// text.
			if ((value != null) && (value != System.DBNull.Value))
			{
				aStr = value.ToString();
				// The length check runs before the character scan, so a string that is too long
				// fails without being scanned.
				if (!allowLengthExceeded && (aStr.Length > maxLen))
				{
					return false;
				}

				for (int i = 0; (i < aStr.Length) && valid; i++)
				{
					// Each UTF-16 code unit is tested on its own, so a surrogate pair is checked
					// as two separate values.
					int v = aStr[i];
					switch (charSet)
					{
					   case CharacterSet.Ascii:
							break; /* accepts all */

					   case CharacterSet.AlphaNumeric:
						   // The `v <= 256` bound rejects non-Latin letters and digits even though
						   // char.IsLetterOrDigit accepts them.
						   if (!((char.IsLetterOrDigit((char)v) || char.IsWhiteSpace((char)v) || char.IsControl((char)v) || v == '.' || v == '-' || v == ',') && v <= 256))
						   {
							   valid = false;
						   }
						   break;

					   case CharacterSet.Alpha:
						   if (!((char.IsLetter((char)v) || char.IsWhiteSpace((char)v) || char.IsControl((char)v)) && v <= 256))
						   {
							   valid = false;
						   }
						   break;

					   case CharacterSet.Numeric:
						   if (!((char.IsDigit((char)v) || char.IsControl((char)v) || v == '.' || v == '-') && v <= 256))
						   {
							   valid = false;
						   }
						   break;

					   case CharacterSet.Hiragana:  
						 // space, ideographic space, prolonged sound mark
							if (! ( (v == (int) ' ') || (v == 0x3000) || (v == 0x30FC) || 
						// hiragana
								(0x3041 <= v && v <= 0x309E) || 
								(v < 256 && char.IsControl((char) v)) ||
								(v < 256 && char.IsWhiteSpace((char) v)) ) )
							{
								valid = false;
							}
							break;

					   case CharacterSet.KatakanaHalf: 
							if (! ((v == (int) ' ') || (0xFF66 <= v && v <= 0xFF9f) || (v < 256 && char.IsControl((char) v)) || (v < 256 && char.IsWhiteSpace((char) v)) ))
							{
								valid = false;
							}
							break;

					   case CharacterSet.Katakana:
							// space, ideographic space, voiced sound marks
							if (! ( (v == (int) ' ') || (v == 0x3000) || (v == 0x309B) || (v == 0x309C) || 
						// katakana
								(0x30A1 <= v && v <= 0x30FA) || 
								(0x30FB <= v && v <= 0x30FE) || 
							   (v < 256 && char.IsControl((char) v)) || (v < 256 && char.IsWhiteSpace((char) v)) ) )
							{
 								valid = false;
							}
							break;

					   case CharacterSet.KanjiOnly:
					   case CharacterSet.KanjiOnlyIME:
							// Kanji sets are a deny list: they reject printable ASCII 0x21 to 0x7E
							// and the half-width range 0xFF61 to 0xFF9F. A space (0x20) and every
							// other character pass.
							if ((0x21 <= v && v <= 0x7E) || (0xFF61 <= v && v <= 0xFF9f))
							{
								valid = false;
							}
							break;

						case CharacterSet.AllIME:
							break;

					}
				}
			}
			return valid;
		}

		/// <summary>
		/// Converts the specified string to the type of this cell.
		/// </summary>
		/// <param name="s">The specified string.</param>
		/// <returns>The converted text, if successful; otherwise, null.</returns>
		public override object Parse(string s)
		{
			object value = base.Parse(s);
			// Parse truncates to MaxLength before it validates, so overlong input is shortened and
			// not rejected. A MaxLength of 0 skips truncation, but IsValid then rejects any
			// non-empty string.
			if ((value is string) && (this.MaxLength>0) && (((string)value).Length > this.MaxLength))
			{
				value = ((string)value).Substring(0, this.MaxLength);
			}
			if (IsValid(value))
			{
				return value;
			}
			// A value with a character outside the set parses to null, not to an error.
			return null;
		}

		/// <summary>
		/// Formats the specified value as text according to the characteristics of this cell type.
		/// </summary>
		/// <param name="obj">The specified value.</param>
		/// <returns>
		/// A formatted string, if obj is not null; otherwise, null.
		/// </returns>
		public override string Format(object obj)
		{
			// A null value shows NullDisplay when it is set, or an empty string otherwise. Casing,
			// validation and masking are never applied to NullDisplay.
			if (obj == null)
			{
				if (!string.IsNullOrEmpty(this.NullDisplay))
				{
					return this.NullDisplay;
				}
				else
				{
					return "";
				}
			}

			// If obj is IRichValue then take its value as actual obj
			var richValue = obj as GrapeCity.CalcEngine.IRichValue;
			// Only one level is unwrapped; the inner value is assumed not to be another
			// IRichValue.
			if( richValue != null )
                obj = richValue.GetValue(null, false); // no need of multilevel check. No chance IRichValue.Value will be IRichValue

			// DBNull is shown as an empty string and does not use NullDisplay, unlike a null
			// reference.
			if(obj == DBNull.Value)
			{
				return "";
			}

			string str;
			// anything is fine, as long as it will generate an expression like
			// "#DIV/0!" when used in a cell, so if it happens to be an error
			// from our calc engine, call FormulaEngine.UnparseError.
			if(obj is GrapeCity.CalcEngine.CalcError) {
				GrapeCity.CalcEngine.CalcError error = (GrapeCity.CalcEngine.CalcError) obj;
				str = GrapeCity.CalcEngine.FormulaEngine.UnparseError(error);
			} else {
				str = obj.ToString();
			}
			if (str != null)
			{
				// Casing is applied with the invariant culture, so the output does not depend on
				// the current UI culture.
				switch (this.charCase)
				{
					case System.Windows.Forms.CharacterCasing.Upper:
						str = str.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
						break;
					case System.Windows.Forms.CharacterCasing.Lower:
						str = str.ToLower(System.Globalization.CultureInfo.InvariantCulture);
						break;
				}
			}

			// Validation ignores MaxLength here because Format must display stored values that are
			// longer than the limit. Text containing characters outside the set is shown as an
			// empty string.
			if (!IsValid(str, true))
			{
				return string.Empty;
			}

			// Line breaks are removed only for single-line cells, and this happens after
			// validation. Masking below therefore sees "\r\n" pairs only in multiline mode.
			if (!Multiline)
			{
				str = str.Replace("\r", "");
				str = str.Replace("\n", "");
			}
			// Each character is replaced by the mask, but a "\r\n" pair is copied as it is, so a
			// masked multiline value keeps its line breaks. For example, "ab\r\ncd" with '*'
			// becomes "**\r\n**". A lone '\r' or '\n' is masked as one character.
			if (this.passwordChar != '\0')
			{
				System.Text.StringBuilder password = new System.Text.StringBuilder();
				for (int i = 0; i < str.Length; i++)
				{
					if (str.Substring(i, str.Length - i).StartsWith("\r\n"))
					{
						password.Append("\r\n");
						i++;
					}
					else
					{
						password.Append(this.passwordChar);
					}
				}
				str = password.ToString();
			}
			return str;
		}

		/// <summary>
		/// Sets the specified value into the UI.
		/// </summary>
		/// <param name="value">The specified value.</param>
		public override void SetEditorValue(object value)
		{
			// The password character is cleared while Format runs, so the editor receives the real
			// text and not the mask. It is restored afterwards so that painting still masks the
			// value.
			char pw = this.passwordChar;
			this.passwordChar = '\0';
			if (value==null)
			{
				base.SetEditorValue(value);
			}
			else
			{
				base.SetEditorValue(this.Format(value));
			}
			this.passwordChar = pw;
			if (editor != null)
			{
				// Loading a value into the editor is not a user edit, so the dirty flag is reset
				// afterwards.
				editor.SetDirtyState(false);
			}
		}

		internal override bool TryTruncateValue(object value, out object result)
		{
			if (IsValid(value))
			{
				result = value;
				return true;
			}
			// Returns false whenever the value was invalid. result holds a truncated string only
			// when the failure came from length; a string that is invalid for its characters gives
			// null.
			result = null;
			string aStr = value as string;
			if ((aStr != null) && (aStr.Length > this.MaxLength))
			{
				result = aStr.Substring(0, this.MaxLength);
			}
			return false;
		}

		/// <summary>
		/// Overridden. Returns the control used to edit cell contents.
		/// </summary>
		/// <param name="appearance">Cell appearance settings, such as its foreground and background colors.</param>
		/// <param name="zoomFactor">The factor by which to zoom the cell's display area.</param>
		/// <returns>A Control that can be used to edit the contents of a cell.</returns>
		public override System.Windows.Forms.Control GetEditorControl(Appearance appearance, float zoomFactor)
		{
			this.editor = (GeneralEditor) base.GetEditorControl(appearance, zoomFactor);
			InitializeEditorControl(this.editor, appearance, zoomFactor);
			return editor;
		}

        /// <summary>
        /// Indicates whether a Control can be reused.
        /// </summary>
        /// <param name="control">The Control that is being evaluated.</param>
        /// <returns>true if the Control can be reused; otherwise, false.</returns>
        public bool IsReusable(System.Windows.Forms.Control control)
        {
            return control is GeneralEditor;
        }

		/// <summary>
		/// Initializes the specified editing control to contain the cell's value.
		/// </summary>
		/// <param name="control">The specified editing control.</param>
		/// <param name="appearance">Cell appearance settings, such as its foreground and background colors.</param>
		/// <param name="zoomFactor">The factor by which to zoom the cell's display area.</param>
		public override void InitializeEditorControl(System.Windows.Forms.Control control, Appearance appearance, float zoomFactor) 
		{
			GeneralEditor c = control as GeneralEditor;
			if (c != null)
			{
				base.InitializeEditorControl(control, appearance, zoomFactor);
				c.ScrollBars = this.scrollBars;
				c.CharacterCasing = this.charCase;
				c.CharacterSet = this.charSet;
				c.MaximumLength = this.maxLen;
				c.PasswordChar = this.passwordChar;
				c.AcceptsReturn = this.acceptsReturn;
				c.Multiline = this.multiline;
				// The IME mode follows the character set. Both Kanji IME and AllIME open Hiragana
				// input, while the plain Kanji set leaves the IME uncontrolled.
				switch (charSet)
				{
					case CharacterSet.Hiragana:
						c.ImeMode = System.Windows.Forms.ImeMode.Hiragana;
						break;
					case CharacterSet.KatakanaHalf:
						c.ImeMode = System.Windows.Forms.ImeMode.KatakanaHalf;
						break;
					case CharacterSet.Katakana:
						c.ImeMode = System.Windows.Forms.ImeMode.Katakana;
						break;
					case CharacterSet.KanjiOnlyIME:
					case CharacterSet.AllIME:
						c.ImeMode = System.Windows.Forms.ImeMode.Hiragana;
						break;
					case CharacterSet.Alpha:
					case CharacterSet.AlphaNumeric:
					case CharacterSet.Numeric:
						c.ImeMode = System.Windows.Forms.ImeMode.Off;
						break;
					default:
						c.ImeMode = System.Windows.Forms.ImeMode.NoControl;
						break;
				}
			}
			// editor is assigned even when the control is not a GeneralEditor, in which case it
			// becomes null.
			this.editor = c;
		}

		
		protected void GetTextRectangle(System.Drawing.Graphics g, System.Drawing.Rectangle r, System.Drawing.Font f, Appearance appearance, ref System.Drawing.Rectangle rText, string paintString)
		{
			HorizontalAlignment halign = this.ToHorizontalAlignment2(appearance.HorizontalAlignment);
			VerticalAlignment valign = this.ToVerticalAlignment2(appearance.VerticalAlignment);
			FarPoint.Win.Text.DrawTextArgs dargs = new FarPoint.Win.Text.DrawTextArgs(g, paintString, f, System.Drawing.Color.Empty, r, appearance.IsInitialized ? -1: TextAdjustmentSpacing)
				{
					HorizontalAlignment = halign, VerticalAlignment = valign, TextOrientation = this.TextOrientation, WordWrap = WordWrap, Multiline = this.Multiline,
					HotkeyPrefix = this.hotkeyPrefix, StringTrimming = this.StringTrim, RotationAngle = this.TextRotationAngle, TextIndent = appearance.TextIndent, RightToLeft = appearance.RightToLeft
				};
			System.Drawing.Size measure = System.Drawing.Size.Ceiling(FarPoint.Win.Text.TextHelper.Measure(dargs));
			// The text rectangle starts at the cell origin at its measured size and is then moved
			// for alignment. For example, width 100 and text 30 centered gives X + 50 - 15 = X +
			// 35. For text wider than the cell the offset is negative.
			rText = new System.Drawing.Rectangle(r.X, r.Y, measure.Width, measure.Height);
			switch (halign)
			{
				case HorizontalAlignment.Center:
					rText.X += r.Width / 2 - measure.Width / 2;
					break;
				case HorizontalAlignment.Right:
					rText.X += r.Width - measure.Width;
					break;
			}
			switch (valign)
			{
				case VerticalAlignment.Center:
					rText.Y += r.Height / 2 - measure.Height / 2;
					break;
				case VerticalAlignment.Bottom:
					rText.Y += r.Height - measure.Height;
					break;
			}
		}

		/// <summary>
		/// Paints the cell.
		/// </summary>
		/// <param name="g">The Graphics object used to paint the cell.</param>
		/// <param name="r">The rectangle, in which the cell should be painted.</param>
		/// <param name="appearance">The appearance settings that the cell should use, such as its back color.</param>
		/// <param name="value">The value to paint.</param>
		/// <param name="isSelected">true indicates the cell is selected; otherwise, false.</param>
		/// <param name="isLocked">true indicates the cell is locked; otherwise, false.</param>
		/// <param name="zoomFactor">The factor, by which the size of the cell should be adjusted for display.</param>
		public override void PaintCell(
			System.Drawing.Graphics g, 
			System.Drawing.Rectangle r, 
			Appearance appearance, 
			object value, 
			bool isSelected, 
			bool isLocked, 
			float zoomFactor)
		{
			// A missing font is replaced on the shared appearance object, which also affects later
			// users of that appearance.
			if (appearance.Font == null)
			{
                appearance.Font = new System.Drawing.Font("System", 10);
			}

			GrapeCity.CalcEngine.IRichValue richValue = value as GrapeCity.CalcEngine.IRichValue;
			if( richValue != null ) // set value and continue for the support of new datatypes
			{
                value = richValue.GetValue(null, false); // no need of multilevel check. No chance IRichValue.Value will be IRichValue

                GrapeCity.Spreadsheet.Workbook workbook = appearance.SpreadWorkbook;
                // The details icon is drawn only when calc feature flag 0x8 is set, the sheet is
                // file-protected, the text is not rotated and the value has image data.
                // DrawDetailsIcon can shrink r.
                if( workbook != null && 
					((int)workbook.WorkbookSet.CalculationEngine.CalcFeatures & 0x00000008) != 0 && 
					workbook.ActiveSheet.ProtectionMode == GrapeCity.Spreadsheet.ProtectionMode.Sheet &&
					this.TextRotationAngle==0 && 
					UniversalCellType.HasImageData(richValue))
                {
                    FarPoint.Win.Spread.CellType.UniversalCellType.DrawDetailsIcon(g, richValue, appearance.IsGrayscale, false, ref r, (int)Math.Ceiling(appearance.Font.GetHeight(g)), DifferentialFormatExtensions.ToVerticalAlignment(appearance.VerticalAlignment));
                }
			}

            string paintString = null; 
		    System.Drawing.RectangleF textR = new System.Drawing.Rectangle(r.X, r.Y, r.Width, r.Height);

			int iHRes = (int)(g.DpiX / 96);
			int iVRes = (int)(g.DpiY / 96);

			int iSecondaryButtonWidth = 0;
			ButtonAlign m_rtlButtonAlign = ButtonAlign;
			if( appearance.RightToLeft  )
			{
				m_rtlButtonAlign = this.ButtonAlign == ButtonAlign.Right ? ButtonAlign.Left : ButtonAlign.Right;
			}

			System.Drawing.Color backColor = appearance.BackColor;
			System.Drawing.Color foreColor = appearance.ForeColor;
			// Color precedence is null, then locked, then selected, each only when it is
			// non-empty. A selected cell's colors therefore win. Conditional formatting can still
			// change the fore color after this.
			if (value == null)
			{
				if (!appearance.NullBackColor.IsEmpty)
				{
					backColor = appearance.NullBackColor;
				}
				if (!appearance.NullForeColor.IsEmpty)
				{
					foreColor = appearance.NullForeColor;
				}
			}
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
			bool useConditionalForeColor = false;
			useConditionalForeColor = ConditionalFormattingUtils.IsUsedForeColorFromConditionalFormatting(appearance, this.ExtraRendererSettings, value, ref foreColor);

			
			// Default alignments are resolved from the value and written back into the appearance.
			if (appearance.HorizontalAlignment == FarPoint.Win.Spread.CellHorizontalAlignment.General)
			{
				appearance.HorizontalAlignment = this.GetHorizontalAlignment(value);
			}
			if (appearance.VerticalAlignment == FarPoint.Win.Spread.CellVerticalAlignment.General)
			{
				appearance.VerticalAlignment = this.GetVerticalAlignment(value);
			}

			// The graphics state is saved before the clip is narrowed. Every exit path below must
			// restore it.
			System.Drawing.Drawing2D.GraphicsState gstate = g.Save();
			g.IntersectClip(r);
			
			if (value != null)
			{
				if (this.ExtraRendererSettings != null && this.ExtraRendererSettings.ExtraFormatter != null)
				{
					paintString = this.ExtraRendererSettings.ExtraFormatter.Format(value);
				}
				else
				{
					paintString = this.Format(value);
				}
			}
			else
			{
				paintString = this.NullDisplay;
			}

			using (System.Drawing.SolidBrush aBrush = new System.Drawing.SolidBrush(backColor))
			{
				g.FillRectangle(aBrush, RectangleClamp.ClampRectangle(r));
			}

			r = BaseCellType.GetInnerRectangle(appearance.CellPadding, r, zoomFactor);

			// Padding can consume the whole cell; only the background is painted in that case.
			if (r == System.Drawing.Rectangle.Empty)
			{
				g.Restore(gstate);
				return;
			}
			textR = new System.Drawing.Rectangle(r.X, r.Y, r.Width, r.Height);

			if (DropDownButton)
			{
				System.Drawing.Rectangle adjR;
				using(System.Drawing.Bitmap b =  new System.Drawing.Bitmap(1,1))
					using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(b))
						iSecondaryButtonWidth = appearance.DrawSecondaryButton ? (int)((System.Windows.Forms.SystemInformation.VerticalScrollBarWidth * zoomFactor) * 96 / graphics.DpiX) : 0;

				if (m_rtlButtonAlign==FarPoint.Win.ButtonAlign.Right)
				{
					adjR = new System.Drawing.Rectangle(r.Left, r.Top, r.Width - iSecondaryButtonWidth, r.Height);
					textR = new System.Drawing.Rectangle(r.Left, r.Top, r.Width - iSecondaryButtonWidth, r.Height);
				}
				else
				{
					adjR = new System.Drawing.Rectangle(r.Left + iSecondaryButtonWidth, r.Top, r.Width - iSecondaryButtonWidth, r.Height);
					textR = new System.Drawing.Rectangle(r.Left + iSecondaryButtonWidth, r.Top, r.Width - iSecondaryButtonWidth, r.Height);
				}

				if( BackgroundImage != null && BackgroundImage.Image != null)
				{
					BackgroundImage.Paint( g, adjR.X, adjR.Y, adjR.Width, adjR.Height, appearance.IsGrayscale );
				}
                // When enhanced conditional formatting paints the cell, the normal text is
                // suppressed.
                if (this.PaintEnhancedConditionalFormat(g, r, appearance, value, isSelected, isLocked, zoomFactor, ref textR))
                {
                    paintString = null;
                }
				
				if ((iSecondaryButtonWidth > 0) && (r.Height > 0))
				{
					System.Drawing.Rectangle secButtonR;

					if (m_rtlButtonAlign==FarPoint.Win.ButtonAlign.Right)
					{
						secButtonR = new System.Drawing.Rectangle(r.Left + r.Width - iSecondaryButtonWidth, r.Top, iSecondaryButtonWidth, r.Height);
					}
					else
					{
						secButtonR = new System.Drawing.Rectangle(r.Left, r.Top, iSecondaryButtonWidth, r.Height);
					}
					bool useVisualStyles = false;

					var dc = g.GetHdc();
					// Visual styles are attempted only when GetDeviceCaps index 2 returns 1.
					var dpiScale = (VisualStyle.GetDeviceCaps(dc, 2) == 1);
					g.ReleaseHdc(dc);

					if (dpiScale)
					{
						useVisualStyles = VisualStyle.UseVisualStyles(System.Windows.Forms.Application.VisualStyleState, appearance.VisualStyles);
					}
					if (useVisualStyles && dpiScale)
					{
						System.Windows.Forms.VisualStyles.VisualStyleElement element = System.Windows.Forms.VisualStyles.VisualStyleElement.ComboBox.DropDownButton.Normal;

						if (System.Windows.Forms.VisualStyles.VisualStyleRenderer.IsElementDefined(element))
						{
							FpVisualStyleRenderer renderer = new FpVisualStyleRenderer(element);
							renderer.DrawBackground(g, secButtonR);
						}
						else
						{
							useVisualStyles = false;
						}
					}
					else
					{
						System.PlatformID p = System.Environment.OSVersion.Platform;
						System.Version winxp = System.Environment.OSVersion.Version;
						System.Version v = new System.Version("5.1.2600.0");
						// Before native theme drawing, the Windows version is compared with
						// 5.1.2600.0; otherwise the classic combo button is drawn.
						if (winxp >= v && p == System.PlatformID.Win32NT && appearance.VisualStyles != VisualStyles.Off)
						{
							System.IntPtr hTheme = System.IntPtr.Zero;
							System.IntPtr hMenu = new System.IntPtr(0);

							if (theme == null) 
							{
                                theme = new VisualStyleTheme("ComboBox");
							}
						
							useVisualStyles = theme.IsThemeActive;
							
							if (useVisualStyles)
							{
								if (useVisualStyles)
								{
									hTheme = theme.hTheme;
									if (hTheme.Equals(System.IntPtr.Zero))
									{
										useVisualStyles = false;
									}
								}
							}
							if (useVisualStyles)
							{
								VisualStyle.RECT rc;
								rc.left = secButtonR.X;
								rc.top = secButtonR.Y;
								
								rc.bottom = secButtonR.Y + secButtonR.Height;
								rc.right = secButtonR.X + secButtonR.Width;
								VisualStyle.RECT clipRect;
								clipRect.left = System.Convert.ToInt32(g.ClipBounds.X);
								clipRect.top = System.Convert.ToInt32(g.ClipBounds.Y);
								
								clipRect.bottom = System.Convert.ToInt32(g.ClipBounds.Bottom);
								clipRect.right = System.Convert.ToInt32(g.ClipBounds.Right);
								System.IntPtr hdc = g.GetHdc();
								// The rectangles are multiplied by whole DPI factors (DPI / 96
								// truncated), so 144 DPI gives 1 and is not scaled.
								rc.left = rc.left * iHRes;
								rc.top = rc.top * iVRes;
								
								rc.bottom = rc.bottom * iVRes;
								rc.right = rc.right * iHRes;
								clipRect.left = clipRect.left * iHRes;
								clipRect.top = clipRect.top * iVRes;
								
								clipRect.bottom = clipRect.bottom * iVRes;
								clipRect.right = clipRect.right * iHRes;

								VisualStyle.DrawThemeBackground(hTheme, hdc, 1, isLocked ? 4 : 1, ref rc, ref clipRect);
								g.ReleaseHdc(hdc);
								// The HDC call can affect the clip, so the clip is reset to the
								// cell again afterwards.
								g.ResetClip();
								g.IntersectClip(r);
							}
						}
					}

					if (!useVisualStyles)
					{
						System.Windows.Forms.ControlPaint.DrawComboButton(g, secButtonR, isLocked ? System.Windows.Forms.ButtonState.Inactive : System.Windows.Forms.ButtonState.Normal);
					}
				}
			}
			else
            {
                if( BackgroundImage != null )
                {
                    BackgroundImage.Paint( g, r.X, r.Y, r.Width, r.Height, appearance.IsGrayscale );
                }

                object fValue = value;
                // Without a button, the value is masked before it goes to conditional formatting,
                // so a password value is not exposed through data bars or icons.
                ConditionalFormattingUtils.TryMaskPasswordValue(ref fValue, this);

                if (this.PaintEnhancedConditionalFormat(g, r, appearance, fValue, isSelected, isLocked, zoomFactor, ref textR))
                {
                    paintString = null;
                }
			}

			// paint the text
            if (paintString != null && paintString.Length > 0)
			{
				System.Drawing.Font f = appearance.Font;

				if (value == null && appearance.NullFont != null)
				{
					f = appearance.NullFont;
				}
				if (isLocked && appearance.LockFont != null)
				{
					f = appearance.LockFont;
				}
				// Font precedence is null, then locked, then selection; the later ones win.
				if (appearance.ContainsSelection && appearance.SelectionFont != null)
				{
					f = appearance.SelectionFont;
				}
				if (zoomFactor != 1)
				{
					f = FontScaler.Scale(f, zoomFactor);
				}

                HorizontalAlignment halign = this.ToHorizontalAlignment2(appearance.HorizontalAlignment);
                VerticalAlignment valign = this.ToVerticalAlignment2(appearance.VerticalAlignment);

				bool isNewF = false;
				if(textR.Width > 0 && textR.Height > 0)  // need not continue beyond this point if width <= 0 || height <=0
				{
					float fontHeight;

					// A string that has a line break but does not end with one gets a trailing
					// newline. An already terminated string is left alone, so no extra blank line
					// is added.
					if (paintString.IndexOf("\n") != -1 && !paintString.EndsWith("\n"))
					{
						paintString = paintString + "\n";
					}

					// When formulas are displayed, rotation is ignored, so formula text is always
					// drawn horizontally.
					double angle = appearance.DisplayFormulas ? 0 : TextRotationAngle;
					int iSpace = (int) Math.Ceiling(appearance.IsInitialized ? -1: TextAdjustmentSpacing >= 0 ? TextAdjustmentSpacing*zoomFactor: -1f);

					// Shrink-to-fit runs only for single-line, unwrapped, untrimmed text with no
					// gap reserved for the adjust button, because TextFitter only handles that
					// layout.
					if (ShrinkToFit && !WordWrap && !multiline && StringTrim == System.Drawing.StringTrimming.None) 
					{
							isNewF = TextFitHelper.FitText(g, f, paintString, textR, out fontHeight, halign, valign, TextOrientation, angle, WordWrap, appearance.TextIndent, appearance.RightToLeft);

						    if (isNewF)
						    {
							   // Scales the adjustment spacing by the same ratio as the font. For
							   // example, spacing 4 with a 10 pt font shrunk to 7.5 pt gives
							   // Ceiling(4 * 7.5 / 10) = 3. A negative spacing means none and is
							   // passed through unchanged.
							   iSpace = iSpace >= 0 ? (int) Math.Ceiling(iSpace*fontHeight/f.Size) : iSpace;

							   System.Drawing.Font scaledF = new System.Drawing.Font(f.Name, fontHeight, f.Style, f.Unit, f.GdiCharSet, f.GdiVerticalFont);
							   if (zoomFactor != 1)
							   {
								   // When the font came from FontScaler for a zoom, it is replaced
								   // here by the shrunk font, so it must be disposed now; the
								   // final dispose below only reaches the font in use at that
								   // point.
								   f.Dispose();
							   }
							   f = scaledF;
						    }
					}
					
					System.Drawing.StringTrimming trim = StringTrim;
					// Trimming is turned off for workbook-bound cells drawn with GDI text
					// rendering; in every other case StringTrim is used as set.
					if (appearance.IsRowSelectorVisible && FarPoint.Win.Text.TextHelper.UseGDITextRendering)  
					{
						trim = System.Drawing.StringTrimming.None;
					}

					FarPoint.Win.Text.DrawTextArgs dargs = new FarPoint.Win.Text.DrawTextArgs(g, paintString, f, foreColor, textR, iSpace)
				    {
					    HorizontalAlignment = halign, VerticalAlignment = valign, TextOrientation = this.TextOrientation, WordWrap = WordWrap, Multiline = this.Multiline,
                      HotkeyPrefix = this.hotkeyPrefix, StringTrimming = trim, DrawRectHeight = r.Height, RotationAngle = angle, TextIndent = appearance.TextIndent,
					    RightToLeft = appearance.RightToLeft, KeepAlignment = false
				    };

					FarPoint.Win.Text.TextHelper.Draw(dargs);
				}

				// Disposes a font this method created, either the zoom-scaled one or the
				// shrink-to-fit one. The appearance's own fonts are never disposed here because
				// neither condition holds for them.
				if (zoomFactor != 1.0 || isNewF) 
				{
					f.Dispose();
				}
			}
			g.Restore(gstate);
		}

		/// <summary>
		/// Gets the preferred size of a cell.
		/// </summary>
		/// <param name="editor">The control that represents the cell.</param>
		/// <returns>The System.Drawing.Size preferred size of the cell.</returns>
		public override System.Drawing.Size GetPreferredSize(System.Windows.Forms.Control editor) 
		{
			GeneralEditor c = (GeneralEditor)editor;
			// Multiline editors report their current size. Otherwise the formatted text is
			// measured with a 1000-pixel layout width.
			if (c.Multiline) 
			{
				return c.Size;
			}
			System.Drawing.Graphics g = c.CreateGraphics();

			string val = this.Format(c.Text);
			System.Drawing.Font f = c.Font;
			System.Drawing.SizeF sf = g.MeasureString(val, f, 1000, System.Drawing.StringFormat.GenericTypographic);

			return new System.Drawing.Size((int) sf.Width, (int) sf.Height);
		}

		/// <summary>
		/// Gets the preferred size of a cell.
		/// </summary>
		/// <param name="g">The Graphics object to be used for painting the cell.</param>
		/// <param name="size">The size of the cell.</param>
		/// <param name="appearance">The appearance setting that the cell should use, such as its font.</param>
		/// <param name="value">The value to paint.</param>
		/// <param name="zoomFactor">The factor, by which the size of the cell should be adjusted for display.</param>
		/// <returns>The System.Drawing.Size preferrred size of the cell.</returns>
		public override System.Drawing.Size GetPreferredSize(System.Drawing.Graphics g, System.Drawing.Size size, Appearance appearance, object value, float zoomFactor)
		{
			if (DropDownButton && appearance.DrawSecondaryButton)
			{
				// The button width is removed before measuring so the text fits the remaining
				// space, and it is added back afterwards. Math.Max keeps the width from going
				// below 0.
				size.Width = Math.Max(0, size.Width - (int) (System.Windows.Forms.SystemInformation.VerticalScrollBarWidth * zoomFactor * 96 / FarPoint.Win.DPISupporting.DPIUtils.CurrentDPI.Width));
			}

			System.Drawing.Rectangle r = BaseCellType.GetPaddedRectangle(appearance.CellPadding, new System.Drawing.Rectangle(System.Drawing.Point.Empty, size), zoomFactor, false);

			size = r.Size;

			string val = null;
			// A new default font is created here when the appearance has none.
			System.Drawing.Font f = appearance.Font != null ? appearance.Font : new System.Drawing.Font("System", (float)10);

            GrapeCity.CalcEngine.IRichValue richValue;
			if (value != null)
			{
                richValue = value as GrapeCity.CalcEngine.IRichValue;
                if (richValue != null)
                {
                    value = richValue.GetValue(null, false);
                }
                val = Format(value);
			}
			else
			{
                richValue = null;
				val = this.NullDisplay;
                f = appearance.NullFont != null ? appearance.NullFont : f;
			}

			if (zoomFactor != 1)
			{
				f = FontScaler.Scale(f, zoomFactor);
			}
			
            HorizontalAlignment halign = this.ToHorizontalAlignment2(appearance.HorizontalAlignment);
            VerticalAlignment valign = this.ToVerticalAlignment2(appearance.VerticalAlignment);

			System.Drawing.SizeF sf;
			FarPoint.Win.Text.DrawTextArgs dargs = new FarPoint.Win.Text.DrawTextArgs(g, val, f, System.Drawing.Color.Empty, new System.Drawing.RectangleF(0, 0, size.Width, size.Height), (int)Math.Ceiling(appearance.IsInitialized ? -1: TextAdjustmentSpacing >= 0 ? TextAdjustmentSpacing*zoomFactor: -1f))
		    {
			    HorizontalAlignment = halign, VerticalAlignment = valign, TextOrientation = this.TextOrientation, WordWrap = WordWrap, Multiline = this.multiline,
                HotkeyPrefix = this.hotkeyPrefix, RotationAngle = this.GetCustomRotationAngle(), TextIndent = appearance.TextIndent, RightToLeft = appearance.RightToLeft,
                GetPreferredSizeDirection = appearance.AutoSizeDirection
		    };
			sf = FarPoint.Win.Text.TextHelper.Measure(dargs);

			size = new System.Drawing.Size((int)Math.Ceiling(sf.Width), (int)Math.Ceiling(sf.Height));
			
			if (richValue !=null)
			{
                GrapeCity.Spreadsheet.Workbook workbook = appearance.SpreadWorkbook;
                if (workbook != null && 
					((int)workbook.WorkbookSet.CalculationEngine.CalcFeatures & 0x00000008) != 0 &&
					workbook.ActiveSheet.ProtectionMode == GrapeCity.Spreadsheet.ProtectionMode.Sheet &&
					this.TextRotationAngle==0)
                {
                    GrapeCity.Spreadsheet.IMedia media = richValue as GrapeCity.Spreadsheet.IMedia;
                    if (media != null && media.Data != null)
                    {
                        // one extra column to display the media data cell indicator
                        size.Width += (int)Math.Ceiling(appearance.Font.GetHeight(g));
                    }
                }
			} 
			// Only the zoom-scaled copy is disposed; the appearance font is kept.
			if (zoomFactor != 1)
			{
				f.Dispose();
			}
			if (DropDownButton && appearance.DrawSecondaryButton)
			{
				size.Width = size.Width + (int) (System.Windows.Forms.SystemInformation.VerticalScrollBarWidth * zoomFactor * 96 / FarPoint.Win.DPISupporting.DPIUtils.CurrentDPI.Width);
				// With a button, the height is at least the scroll bar arrow height, scaled the
				// same way as the width.
				size.Height = (int)(Math.Max((System.Windows.Forms.SystemInformation.VerticalScrollBarArrowHeight * zoomFactor * 96) / FarPoint.Win.DPISupporting.DPIUtils.CurrentDPI.Height, size.Height));
			}

			size = BaseCellType.GetSizeWithPadding(size, appearance.CellPadding, zoomFactor);
			return size;
		}

		private double GetCustomRotationAngle()
		{
			if (this.TextOrientation == FarPoint.Win.TextOrientation.TextRotateCustom)
			{
				return TextRotationAngle;
			}
			return 0;
		}

		/// <summary>
		/// Unwrapped text may spill into neighbouring empty cells.
		/// </summary>
		public override bool CanOverflow()
		{
			return !WordWrap;
		}
		/// <summary>
		/// Serializes this text cell type and associated properties to the specified XmlTextWriter.
		/// </summary>
		/// <param name="w">The specified XmlTextWriter.</param>
		/// <returns>true if serialization is successful; otherwise, false.</returns>
		public override bool Serialize(System.Xml.XmlTextWriter w)
		{
			base.Serialize(w);
			Serializer.SerializeEnum(this.charCase, "CharacterCasing", w);
			w.WriteElementString("MaxLength", maxLen.ToString(System.Globalization.CultureInfo.InvariantCulture));
			w.WriteElementString("Multiline", multiline.ToString(System.Globalization.CultureInfo.InvariantCulture));
			// The password character is written only when it is set; a '\0' is omitted.
			if (passwordChar.ToString().Length > 0 && passwordChar != '\0')
			{
				Serializer.SerializeString(passwordChar.ToString(System.Globalization.CultureInfo.InvariantCulture), "PasswordChar", w);
			}
			Serializer.SerializeEnum(this.scrollBars, "ScrollBars", w);
			Serializer.SerializeEnum(this.charSet, "CharacterSet", w);
			Serializer.SerializeEnum(this.hotkeyPrefix, "HotkeyPrefix", w);
			return true;
		}

		/// <summary>
		/// Deserializes this text cell type and associated properties from the specified XmlNodeReader.
		/// </summary>
		/// <param name="r">The specified XmlNodeReader.</param>
		/// <returns>true if deserialization is successful; otherwise, false.</returns>
		public override bool Deserialize(System.Xml.XmlNodeReader r)
		{
			bool found1 = false;
			bool found2 = false;
			bool found3 = false;
			bool found4 = false;
			bool found5 = false;
			bool found6 = false;
			bool found7 = false;
			// An empty element means no settings, so all defaults are kept.
			if (r.IsEmptyElement)
			{
				return true;
			}
			// The reader is cloned so that the base class reads its own copy of the node and the
			// position of this loop is not moved.
			r = Serializer.CloneNodeReader(r);
			base.Deserialize(Serializer.CloneNodeReader(r));

			// A flag is set on an element's start tag and cleared on its end tag, so each text
			// node is applied to the property whose element is open.
			while (r.Read())
			{
				switch(r.NodeType)
				{
					case System.Xml.XmlNodeType.Element:
						if (r.Name.Equals("CharacterCasing"))
						{
							found1 = true;
						}
						else if (r.Name.Equals("MaxLength"))
						{
							found2 = true;
						}
						else if (r.Name.Equals("Multiline"))
						{
							found3 = true;
						}
						else if (r.Name.Equals("PasswordChar"))
						{
							// The PasswordChar element is read here directly, and only its first
							// character is used.
							string s = Serializer.DeserializeString(r);
							if (s != null && s.Length > 0)
							{
								PasswordChar = s[0];
							}
						}
						else if (r.Name.Equals("ScrollBars"))
						{
							found5 = true;
						}
						else if (r.Name.Equals("CharacterSet"))
						{
							found6 = true;
						}
						else if (r.Name.Equals("HotkeyPrefix"))
						{
							found7 = true;
						}
						break;
					case System.Xml.XmlNodeType.Text:
						if (found1)
						{
							this.CharacterCasing = (System.Windows.Forms.CharacterCasing)(object)FarPoint.Win.Spread.Serializer.DeserializeEnumValue(r.Value, typeof(System.Windows.Forms.CharacterCasing));
						}
						else if (found2)
						{
							// A negative value is ignored by the MaxLength setter.
							this.MaxLength = System.Xml.XmlConvert.ToInt32(r.Value);
						}
						else if (found3)
						{
							// The value is lowercased because XmlConvert accepts only lowercase
							// "true" and "false".
							this.Multiline = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
						}
						else if (found4)
						{
							this.PasswordChar = r.Value[0];
						}
						else if (found5)
						{
							this.ScrollBars = (System.Windows.Forms.ScrollBars)(object)FarPoint.Win.Spread.Serializer.DeserializeEnumValue(r.Value, typeof(System.Windows.Forms.ScrollBars));
						}
						else if (found6)
						{
							this.CharacterSet = (CharacterSet)(object)FarPoint.Win.Spread.Serializer.DeserializeEnumValue(r.Value, typeof(CharacterSet));
						}
						else if (found7)
						{
							this.HotkeyPrefix = (System.Drawing.Text.HotkeyPrefix)(object)FarPoint.Win.Spread.Serializer.DeserializeEnumValue(r.Value, typeof(System.Drawing.Text.HotkeyPrefix));
						}
						break;
					case System.Xml.XmlNodeType.EndElement:
						if (found1 && r.Name.Equals("CharacterCasing"))
						{
							found1 = false;
						}
						else if (found2 && r.Name.Equals("MaxLength"))
						{
							found2 = false;
						}
						else if (found3 && r.Name.Equals("Multiline"))
						{
							found3 = false;
						}
						else if (found4 && r.Name.Equals("PasswordChar"))
						{
							found4 = false;
						}
						else if (found5 && r.Name.Equals("ScrollBars"))
						{
							found5 = false;
						}
						else if (found6 && r.Name.Equals("CharacterSet"))
						{
							found6 = false;
						}
						else if (found7 && r.Name.Equals("HotkeyPrefix"))
						{
							return true;
						}
						break;
				}
			}
			return true;
		}

        public virtual System.Windows.Forms.Control GetEditorControl(System.Windows.Forms.Control parent, Appearance appearance, float zoomFactor) 
        {
            return GetReusableEditorControl(this, parent, appearance, zoomFactor);
        }
	}
}
