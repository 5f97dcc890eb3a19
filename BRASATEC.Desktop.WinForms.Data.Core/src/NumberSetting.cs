/*
 * A numeric setting control made of a description label and a text box. Keystroke filtering limits
 * typing to digits, the culture's decimal separator and negative sign. The text is re-checked
 * against Min and Max whenever it changes, when Value, Default, Min or Max is set, on Load and
 * after globalization. Out-of-range text is shown in ErrorColor with a tooltip built from
 * OutOfRangeText; valid text is shown in TextColor with an empty tooltip.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using BRASATEC.Desktop.WinForms.Application.Globalization;

#endregion

namespace BRASATEC.Desktop.WinForms.Data.Core
{
	[DefaultEvent("ValueChanged")]
	public class NumberSetting : UserControl, ISupportGlobalization
	{
		/// <summary>
		/// Format string where {0} receives Min and {1} receives Max; GetGlobalizationInfo replaces
		/// it with localized text.
		/// </summary>
		private string strOutOfRangeText = "This value must be between {0} and {1}.";
		private Color crText = SystemColors.ControlText;
		private Color crError = Color.Red;
		private NumberFieldAlignment enumAlign = NumberFieldAlignment.Right;
		private IContainer components;
		private string strGlobalizationTag = "tagNumberSetting";
		private TextBox txtValue;
		private Label lblDescription;
		private ToolTip toolTip;
		private double dDefault;
		private double dMin;
		private double dMax;
		private bool bAllowDecimal;
		private bool bAllowNegative;

		public NumberSetting()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.txtValue = new System.Windows.Forms.TextBox();
			this.lblDescription = new System.Windows.Forms.Label();
			this.toolTip = new System.Windows.Forms.ToolTip( this.components );
			this.SuspendLayout();
			// 
			// txtValue
			// 
			this.txtValue.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.txtValue.Location = new System.Drawing.Point( 300, 0 );
			this.txtValue.Name = "txtValue";
			this.txtValue.Size = new System.Drawing.Size( 100, 20 );
			this.txtValue.TabIndex = 0;
			this.txtValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.txtValue.KeyPress += new System.Windows.Forms.KeyPressEventHandler( this.txtValue_KeyPress );
			this.txtValue.TextChanged += new System.EventHandler( this.txtValue_TextChanged );
			// 
			// lblDescription
			// 
			this.lblDescription.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.lblDescription.Location = new System.Drawing.Point( 0, 0 );
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size( 294, 20 );
			this.lblDescription.TabIndex = 1;
			this.lblDescription.Text = "description";
			this.lblDescription.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// NumberSetting
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add( this.lblDescription );
			this.Controls.Add( this.txtValue );
			this.Name = "NumberSetting";
			this.Size = new System.Drawing.Size( 400, 20 );
			this.Load += new System.EventHandler( this.NumberSetting_Load );
			this.ResumeLayout( false );
			this.PerformLayout();
		}

		#endregion

		/// <summary>
		/// Subscribes the handler to the control and to both child controls, so a click on the
		/// label or text box reaches it as well.
		/// </summary>
		public event MouseEventHandler MouseClick
		{
			add
			{
				base.MouseClick += value;
				txtValue.MouseClick += value;
				lblDescription.MouseClick += value;
			}
			remove
			{
				base.MouseClick -= value;
				txtValue.MouseClick -= value;
				lblDescription.MouseClick -= value;
			}
		}

		/// <summary>
		/// Maps directly onto the text box's TextChanged, so the sender is the text box and it
		/// fires on every edit, including text that is invalid or out of range.
		/// </summary>
		public event EventHandler ValueChanged
		{
			add
			{
				txtValue.TextChanged += value;
			}
			remove
			{
				txtValue.TextChanged -= value;
			}
		}

		public double Value
		{
			get
			{
				// Empty text reads as 0, even though IsValid reports empty text as invalid.
				if( txtValue.Text.Length == 0 )
				{
					return 0;
				}
				else
				{
					return SafeConvert.ToDouble( txtValue.Text );
				}
			}
			set
			{
				// Writes at most ten decimals with no trailing zeros; with '.' as separator, 2.5
				// gives "2.5000000000" then "2.5", and 3 gives "3.0000000000", "3." then "3".
				txtValue.Text = value.ToString( "F10" ).TrimEnd( new char[]{'0'} ).TrimEnd( new char[]{'.'} );
				// Re-validates explicitly, because assigning the same text again does not raise
				// TextChanged, so the colour and tooltip would otherwise not refresh.
				txtValue_TextChanged( this, EventArgs.Empty );
			}
		}

		public double Default
		{
			get
			{
				return dDefault;
			}
			set
			{
				dDefault = value;
				txtValue_TextChanged( this, EventArgs.Empty );
			}
		}

		public double Min
		{
			get
			{
				return dMin;
			}
			set
			{
				// Changing a bound re-validates the current text right away, so the colour and
				// tooltip match the new range.
				dMin = value;
				txtValue_TextChanged( this, EventArgs.Empty );
			}
		}

		public double Max
		{
			get
			{
				return dMax;
			}
			set
			{
				dMax = value;
				txtValue_TextChanged( this, EventArgs.Empty );
			}
		}

		public bool AllowDecimal
		{
			get
			{
				return bAllowDecimal;
			}
			set
			{
				bAllowDecimal = value;
			}
		}

		public bool AllowNegative
		{
			get
			{
				return bAllowNegative;
			}
			set
			{
				bAllowNegative = value;
			}
		}

		public string OutOfRangeText
		{
			get
			{
				return strOutOfRangeText;
			}
			set
			{
				strOutOfRangeText = value;
			}
		}

		public Color TextColor
		{
			get
			{
				return crText;
			}
			set
			{
				crText = value;
			}
		}

		public Color ErrorColor
		{
			get
			{
				return crError;
			}
			set
			{
				crError = value;
			}
		}

		/// <summary>
		/// Redirects Text to the description label; the attributes make it visible and serialized
		/// in the designer.
		/// </summary>
		[Browsable( true ), Bindable( true ), EditorBrowsable( EditorBrowsableState.Always ), DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
		public override string Text
		{
			get
			{
				return lblDescription.Text;
			}
			set
			{
				lblDescription.Text = value;
			}
		}

		public int NumberFieldWidth
		{
			get
			{
				return txtValue.Width;
			}
			set
			{
				// With default 3-pixel margins, Width 400 and a width of 100 right-aligned gives
				// Left 300 and a label width of 400-100-3-3 = 294, matching the designer layout.
				txtValue.Width = value;
				if( enumAlign == NumberFieldAlignment.Left )
				{
					txtValue.Left = 0;
					lblDescription.Left = txtValue.Width + txtValue.Margin.Right + lblDescription.Margin.Left;
					lblDescription.Width = this.Width - lblDescription.Left;
				}
				else
				{
					txtValue.Left = this.Width - txtValue.Width;
					lblDescription.Width = this.Width - txtValue.Width - lblDescription.Margin.Right - txtValue.Margin.Left;
				}
			}
		}

		public NumberFieldAlignment NumberFieldAlign
		{
			get
			{
				return enumAlign;
			}
			set
			{
				enumAlign = value;
				// Swaps the anchor so resizing keeps the box on the chosen side; unlike
				// NumberFieldWidth, the label's width is left unchanged here.
				if( enumAlign == NumberFieldAlignment.Left )
				{
					txtValue.Anchor = ( ( AnchorStyles.Top | AnchorStyles.Left ) );
					txtValue.Left = 0;
					lblDescription.Left = txtValue.Width + txtValue.Margin.Right + lblDescription.Margin.Left;
				}
				else
				{
					txtValue.Anchor = ( ( AnchorStyles.Top | AnchorStyles.Right ) );
					txtValue.Left = this.Width - txtValue.Width;
					lblDescription.Left = 0;
				}
			}
		}

		public ContentAlignment TextAlign
		{
			get
			{
				return lblDescription.TextAlign;
			}
			set
			{
				lblDescription.TextAlign = value;
			}
		}

		/// <summary>
		/// Hides the base Enabled and toggles only the text box; the label and the control itself
		/// stay enabled.
		/// </summary>
		public new bool Enabled
		{
			get
			{
				return txtValue.Enabled;
			}
			set
			{
				txtValue.Enabled = value;
			}
		}

		public enum NumberFieldAlignment
		{
			Left,
			Right
		}

		private void NumberSetting_Load( object sender, EventArgs e )
		{
			if( !IsValid() )
			{
				txtValue.ForeColor = ErrorColor;
				toolTip.SetToolTip( txtValue, string.Format( OutOfRangeText, Min, Max ) );
			}
			else
			{
				txtValue.ForeColor = TextColor;
				toolTip.SetToolTip( txtValue, string.Empty );
			}
		}

		private void txtValue_TextChanged( object sender, EventArgs e )
		{
			try
			{
				// Any exception here, such as string.Format rejecting OutOfRangeText, only resets
				// the colour and leaves the previous tooltip in place.
				if( !IsValid() )
				{
					txtValue.ForeColor = ErrorColor;
					toolTip.SetToolTip( txtValue, string.Format( OutOfRangeText, Min, Max ) );
				}
				else
				{
					txtValue.ForeColor = TextColor;
					toolTip.SetToolTip( txtValue, string.Empty );
				}
			}
			catch
			{
				txtValue.ForeColor = TextColor;
			}
		}

		private void txtValue_KeyPress( object sender, KeyPressEventArgs e )
		{
			// Control characters such as backspace pass through; pasted text is not filtered here
			// and is only flagged by IsValid colouring.
			if( char.IsControl( e.KeyChar ) )
			{
				e.Handled = false;
			}
			else if( char.IsDigit( e.KeyChar ) )
			{
				e.Handled = false;
			}
			else if( AllowDecimal && NumberFormatInfo.CurrentInfo.NumberDecimalSeparator.IndexOf( e.KeyChar ) >= 0 && txtValue.Text.IndexOf( NumberFormatInfo.CurrentInfo.NumberDecimalSeparator ) == -1 )
			{
				// A decimal separator is accepted once per text, at any caret position, so typing
				// "." into "12.5" is rejected.
				e.Handled = false;
			}
			else if( AllowNegative && NumberFormatInfo.CurrentInfo.NegativeSign.IndexOf( e.KeyChar ) >= 0 && txtValue.SelectionStart == 0 && txtValue.Text.IndexOf( NumberFormatInfo.CurrentInfo.NegativeSign ) == -1 )
			{
				// A negative sign is accepted only at caret position 0 and only when the text has
				// none yet.
				e.Handled = false;
			}
			else
			{
				// Every other character, such as letters or spaces, is swallowed.
				e.Handled = true;
			}
		}

		/// <summary>
		/// Parses with the current culture, and both bounds are inclusive; with Min 0 and Max 10,
		/// "10" passes while "10.5" and "" fail. With both bounds at their initial value of 0, only
		/// zero is valid.
		/// </summary>
		public bool IsValid()
		{
			double d = 0;

			if( !double.TryParse( txtValue.Text, out d ) ) return false;

			return d >= Min && d <= Max;
		}

		#region ISupportGlobalization Members

		public void GetGlobalizationInfo( BRASATEC.Desktop.WinForms.Application.Globalization.IGlobalizationManager IManager )
		{
			// Loads the localized message for the tag, then re-applies the validation state so
			// that the tooltip uses the new text.
			strOutOfRangeText = IManager.GetTagText( strGlobalizationTag, "OutOfRangeText" );
			if( !IsValid() )
			{
				txtValue.ForeColor = ErrorColor;
				toolTip.SetToolTip( txtValue, string.Format( strOutOfRangeText, Min, Max ) );
			}
			else
			{
				txtValue.ForeColor = TextColor;
				toolTip.SetToolTip( txtValue, string.Empty );
			}
		}

		/// <summary>
		/// Key passed to the globalization manager; it must be set before GetGlobalizationInfo
		/// runs.
		/// </summary>
		public string GlobalizationTag
		{
			get
			{
				return strGlobalizationTag;
			}
			set
			{
				strGlobalizationTag = value;
			}
		}

		#endregion
	}
}
