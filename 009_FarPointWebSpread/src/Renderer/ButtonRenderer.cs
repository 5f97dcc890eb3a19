/*
 * Renders a cell as a link, an image button or a push button, as ButtonType chooses, and wires a
 * click that posts back to the enclosing RalraNo with the argument "CommandName,id". PaintCell
 * styles the hosting cell, builds the control, and copies colors and the access key. It calls
 * AttachEvent only when GetSpread finds a RalraNo; otherwise no click handler is attached, and a
 * link points to javascript:void(0). AttachEvent builds the onclick script from the optional
 * OnClientClick text, a guard and the postback reference. The IRenderer2 members forward to
 * PaintCell and fall back to the embedded button.htc script.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using System.Drawing.Text;
using System.ComponentModel;

namespace FarPoint.Web.Spread.Renderer
{
	/// <summary>
	/// This renderer can render 3 different types of buttons depending on
	/// its type: linkbutton, imagebutton, or pushbutton. The command name
	/// along with the cell id are passed back to the server when the
	/// button is clicked.
	/// </summary>
	[Serializable]
	public class ButtonRenderer : DefaultRenderer, IRenderer2
	{
        /// <summary>
        /// Used only by the ImageButton path; null leaves the control's image unset.
        /// </summary>
        private string imgURL;
        /// <summary>
        /// First half of the postback argument, with the cell id as the second half, for example
        /// "Button,cell1".
        /// </summary>
        private string cmdname = "Button";
        private string text = "Button";
        private ButtonType buttontype = ButtonType.PushButton;
        /// <summary>
        /// At most one character long, which the AccessKey setter enforces.
        /// </summary>
        private string accessKey = string.Empty;
        /// <summary>
        /// Empty means unset. When set, these colors override the style's colors on the created
        /// control, because they are applied last.
        /// </summary>
        private Color backColor = Color.Empty;
        private Color foreColor = Color.Empty;
        /// <summary>
        /// Client script placed before the postback call in AttachEvent.
        /// </summary>
        private string onClientClick = string.Empty;
		/// <summary>
		/// The default constructor of ButtonRenderer.
		/// </summary>
		public ButtonRenderer()
		{
		}
		/// <summary>
		/// Initializes the cmd name with the value of cmd.
		/// </summary>
		/// <param name="cmd"></param>
		public ButtonRenderer(string cmd)
		{
			cmdname = cmd;
		}

		/// <summary>
		/// Initializes with cmd and text parameters.
		/// </summary>
		/// <param name="cmd"></param>
		/// <param name="text"></param>
		public ButtonRenderer(string cmd, string text)
		{
			cmdname = cmd;
			Text = text;
		}

		/// <summary>
		/// ButtonType.
		/// </summary>
		public ButtonType ButtonType
		{
			get
			{
				return buttontype;
			}
			set
			{
				buttontype = value;
			}
		}

		/// <summary>
		/// CommandName gets or sets the CommandName used in the Parameter
		/// when the OnCellCommand event is raised.
		/// </summary>
		public string CommandName
		{
			get
			{
				return cmdname;
			}
			set
			{
				cmdname = value;
			}
		}

		/// <summary>
		/// Text used when rendering a pushbutton or linkbutton.
		/// </summary>
		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
			}
		}

		/// <summary>
		/// ImageUrl gets or sets the image url used in the cell if the ButtonType type
		/// is set to imagebutton.
		/// </summary>
		public string ImageUrl
		{
			get
			{
				return imgURL;
			}
			set
			{
				imgURL = value;
			}
		}

        public string AccessKey
        {
            get
            {
                return accessKey;
            }
            set
            {
                // Null and one-character strings are accepted; anything longer throws
                // ArgumentOutOfRangeException.
                if (value != null && value.Length > 1)
                {
                    throw new ArgumentOutOfRangeException("value", "AccessKey too long, cannot be more than one character.");
                }
                accessKey = value;
            }
        }

        /// <summary>
        /// BackColor
        /// </summary>
        public Color BackColor
        {
            get
            {
                return backColor;
            }
            set
            {
                backColor = value;
            }
        }

        /// <summary>
        /// ForeColor
        /// </summary>
        public Color ForeColor
        {
            get
            {
                return foreColor;
            }
            set
            {
                foreColor = value;
            }
        }

        #region OnClientClick
        /// <summary>
        /// Client script that runs when the button is clicked.
        /// </summary>
        [FpDescription("ButtonRenderer.OnClientClick")]
        [DefaultValue("")]
        public string OnClientClick
        {
            get
            {
                return onClientClick;
            }
            set
            {
                onClientClick = value;
            }
        }
        #endregion OnClientClick

		#region Renderer Members

		/// <summary>
		/// PaintCell.
		/// </summary>
		/// <param name="id"></param>
		/// <param name="parent"></param>
		/// <param name="style"></param>
        /// <param name="margin"></param>
		/// <param name="value"></param>
		/// <param name="upperLevel"></param>
		public override Control PaintCell(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
		{
            // Marks the hosting cell with its cell type before the control is built.
            parent.Attributes.Add("CellType2", "ButtonCellType");
			// Push buttons get zero padding on all sides. Link and image buttons pass no margin,
			// so no padding is written; the margin argument is never used.
			if (ButtonType == ButtonType.PushButton)
			{
                ApplyStyleTo(parent, style, new Inset(0, 0, 0, 0), upperLevel);
			}
			else 
			{
				ApplyStyleTo(parent, style, null, upperLevel);
			}
			if (ButtonType == ButtonType.LinkButton)
			{
				parent.Attributes.Add("ButtonType", "LinkButton");
				HyperLink h = new HyperLink();
				// TabIndex -1 keeps the control out of the keyboard tab order.
				h.TabIndex = -1;
				if (Text != null)
				{
					h.Text = Text;
				}
				h.ID = id;
			
				if (style.IsDefined(AppearanceProperty.ForeColor))
                    h.ForeColor = style.ForeColor;
				
				RalraNo ss = GetSpread(parent);
				if (ss != null)
				{
					// The link's URL runs the postback itself, and AttachEvent also adds an
					// onclick handler that ends with return false.
					h.NavigateUrl = "javascript:" + ss.Page.ClientScript.GetPostBackEventReference(ss, this.CommandName + "," + id);
                    AttachEvent(h, ss, CommandName, id);
				}
				else 
				{
					h.NavigateUrl = "javascript:void(0);";
				}
                parent.Attributes.Add("FpCellType", "readonly");                
                if (AccessKey != null && AccessKey.Length > 0 && (!RalraNo.InWebBasedDesigner))  
                {
                    h.AccessKey = AccessKey;
                }
                
                // Block display with 100% width makes the link span the whole cell.
                h.Style[HtmlTextWriterStyle.Display] = "block";
                h.Width = Unit.Percentage(100);
                  
                // Style colors are set first, and the renderer's own non-empty colors then
                // override them.
                if(style.IsDefined(AppearanceProperty.BackColor))
                    h.BackColor = style.BackColor;
                if(style.IsDefined(AppearanceProperty.ForeColor))
                    h.ForeColor = style.ForeColor;
                if (!this.BackColor.IsEmpty)
                    h.BackColor = this.BackColor;
                if (!this.ForeColor.IsEmpty)
                    h.ForeColor = this.ForeColor;
                return h;
			}
			else
			if (ButtonType == ButtonType.ImageButton)
			{
                RalraNo ss = GetSpread(parent);
				ImageButton ib = new ImageButton();
				ib.TabIndex = -1;
				if (ImageUrl != null)
				{
                    // When no RalraNo encloses the cell and RalraNo.designUrl is set, the image
                    // path is prefixed with designUrl.
                    if (ss == null && RalraNo.designUrl != null)
                        ib.ImageUrl = RalraNo.designUrl + ImageUrl;
                    else
                        ib.ImageUrl = ImageUrl;
				}
                ib.ID = id;
                // With CausesValidation false, the click posts back without running the page's
                // validators.
                ib.CausesValidation = false;
                if (ss != null)
                    AttachEvent(ib, ss, CommandName, id);
				// Only upper-level controls get the FpEditor attribute.
				if (upperLevel)
					ib.Attributes.Add("FpEditor", "Button");
                if (AccessKey != null && AccessKey.Length > 0 && (!RalraNo.InWebBasedDesigner) )  
                {
                    ib.AccessKey = AccessKey;
                }
                if (!this.BackColor.IsEmpty)
                    ib.BackColor = this.BackColor;
                if (!this.ForeColor.IsEmpty)
                    ib.ForeColor = this.ForeColor;
				return ib;
			}
			else 
			{
                Button bt = new Button();
                if (Text != null)
                {
                    bt.Text = Text;
                }
                // Empty Text becomes a single space, while null Text leaves the Button's default
                // text.
                if (Text == string.Empty)
                {
                    bt.Text = " ";
                }
                bt.ID = id;
                bt.TabIndex = -1;
                bt.Width = Unit.Percentage(100);
                RalraNo ss = GetSpread(parent);
                if (ss != null)
                {
                    // For upper-level cells under Firefox, width is also written as an inline
                    // style, in addition to the Width property.
                    if (upperLevel && ss.firefox)
                        bt.Attributes.CssStyle.Add("width", "100%");
                }

                if (upperLevel)
                {
                    bool ie55 = false;
                    bool safari = false;
                    // Browser detection runs only when there is a page and the web-based designer
                    // is not in use. Otherwise both flags stay false and the button gets 100%
                    // height.
                    if (parent.Page != null && (!RalraNo.InWebBasedDesigner))
                    {
                        System.Web.HttpBrowserCapabilities br = parent.Page.Request.Browser;

                        // check for Safari name if not detected automatically...
                        string bIDs = br.Browser;

                        try
                        {
                            safari = bIDs.ToLower(System.Globalization.CultureInfo.InvariantCulture).IndexOf("safari") >= 0;
                            // The first three characters of the IE version are parsed as a number,
                            // so "5.5" sets ie55 and "6.0" does not. The parse failures caught
                            // below leave the flag false.
                            if (bIDs.Substring(0, 2).Equals("IE"))
                            {
                                string mayor = br.Version;
                                float verIE = float.Parse(mayor.Substring(0, 3));
                                ie55 = verIE == 5.5;
                            }
                        }
                        catch (ArgumentNullException)
                        {
                        }
                        catch (OverflowException)
                        {
                        }
                        catch (FormatException)
                        {
                        }                        
                    }
                    // Full height is skipped for IE 5.5 and for Safari.
                    if (!ie55 && !safari)
                    {
                        bt.Height = Unit.Percentage(100);
                        
                    }
                }

                bt.CausesValidation = false;

                if (style.IsDefined(AppearanceProperty.BackColor))
                    bt.BackColor = style.BackColor;
                if (style.IsDefined(AppearanceProperty.ForeColor))
                    bt.ForeColor = style.ForeColor;
                if (style.IsDefined(AppearanceProperty.Font))
                    bt.Font.CopyFrom(style.Font);

                // The click handler is attached only when the button is inside a RalraNo.
                RalraNo s = GetSpread(parent);
                if (s != null)
                    AttachEvent(bt, s, CommandName, id);
                if (upperLevel)
                    bt.Attributes.Add("FpEditor", "Button");
                if (AccessKey != null && AccessKey.Length > 0 && (!RalraNo.InWebBasedDesigner))  
                {
                    bt.AccessKey = AccessKey;
                }
                if (!this.BackColor.IsEmpty)
                    bt.BackColor = this.BackColor;
                if (!this.ForeColor.IsEmpty)
                    bt.ForeColor = this.ForeColor;
                parent.Attributes.Add("CellType2", "ButtonCellType");
                return bt;
			}
		}

        /// <summary>
        /// Builds the onclick script that posts back to ss with "cmd,id". Every path except print
        /// mode ends with cancelBubble and return false, so the click does not bubble and the
        /// control's default action does not run.
        /// </summary>
        private void AttachEvent(WebControl btn, RalraNo ss, string cmd, string id)
        {
            // In print mode the click only returns false and never posts back.
            if (ss.IsPrint)
            {
                btn.Attributes.Add("onclick", "return false;");
                return;
            }
            string onclientclk = this.OnClientClick;
            if (onclientclk != null && onclientclk.Length > 0)
            {
                onclientclk = onclientclk.Trim();
                // Outside the designer, a missing trailing semicolon is added so more statements
                // can follow: "check()" becomes "check();".
                if (onclientclk.Length > 0 && (!RalraNo.InWebBasedDesigner))
                {
                    if (!onclientclk[onclientclk.Length - 1].Equals(';'))
                    {
                        onclientclk = string.Format("{0};", onclientclk); 
                    }
                }
            }
            if (ss.EnableClientScript)
            {
                if (ss.firefox)
                {
                    //return false prevents the double-posting in FireFox
                    string postback = "";
                    if (onclientclk != null && onclientclk.Length > 0)
                    {
                        postback += onclientclk;
                    }
                    // The client script runs first. The handler then returns early while
                    // window.fpPostOn is truthy; otherwise it calls the_ralraNo.CellClicked(this)
                    // before the postback.
                    postback += "if (window.fpPostOn) return false; the_ralraNo.CellClicked(this);" + 
                        ss.Page.ClientScript.GetPostBackEventReference(ss, cmd + "," + id) + 
                         "; if (window.event!=null) window.event.cancelBubble=true; return false;";
                    btn.Attributes.Add("onclick", postback);
                }
                else 
                {
                    // In the designer the client script is not run but shown in an alert. Double
                    // quotes become single quotes so they cannot close the alert's string literal.
                    if (RalraNo.InWebBasedDesigner && onclientclk != null && onclientclk.Length > 0)
                    {
                        onclientclk = onclientclk.Replace('"', '\'');
                        onclientclk = "alert(\"" + onclientclk + "\");";
                    }
                    string postback = string.Empty;
                    if (onclientclk != null && onclientclk.Length > 0)
                    {
                        postback += onclientclk;
                    }
                    postback += " if (window.fpPostOn) return false;";
                    // accesskey activates from any location...need to deactive edit mode...
                    if (AccessKey != null && AccessKey.Length > 0)
                    {
                        postback += "document.getElementById('"+ ss.ClientID +  "').EndEdit();"; // This ends edit...
                    }
                    postback += ss.Page.ClientScript.GetPostBackEventReference(ss, cmd + "," + id);
                    btn.Attributes.Add("onclick", postback + "; if (window.event!=null) window.event.cancelBubble=true; return false;");
                }
            }
            else
            {
                // With client script disabled, neither the fpPostOn guard nor the EndEdit call is
                // added; any OnClientClick text comes straight before the postback.
                btn.Attributes.Add("onclick", onclientclk + ss.Page.ClientScript.GetPostBackEventReference(ss, cmd + "," + id) + "; if (window.event!=null) window.event.cancelBubble=true; return false;");
            }
        }
		#endregion

        #region IRenderer Members
        /// <summary>
        /// RendererClientScriptUrl.
        /// </summary>
        public override string RendererClientScriptUrl
        {
            get
            {
                return null;
            }
        }
        #endregion

        #region IRenderer2 Members
        /// <summary>
        /// PaintCell.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="parent"></param>
        /// <param name="style"></param>
        /// <param name="margin"></param>
        /// <param name="value"></param>
        /// <param name="upperLevel"></param>
        /// <param name="locked"></param>
        /// <param name="print"></param>
        /// <param name="editMode"></param>
        /// <returns></returns>
        Control IRenderer2.PaintCell(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel, bool locked, bool print, bool editMode)
        {
            // The locked, print and editMode arguments are ignored, so painting matches the
            // six-argument PaintCell.
            return PaintCell(id, parent, style, margin, value, upperLevel);
        }

        /// <summary>
        /// RendererClientScriptUrl2.
        /// </summary>
        /// <param name="spread"></param>
        /// <returns></returns>
        string IRenderer2.RendererClientScriptUrl2(RalraNo spread)
        {
            // A non-null RendererClientScriptUrl takes precedence. This class returns null there,
            // so the embedded resource URL is used unless a subclass overrides it.
            string c = RendererClientScriptUrl;
            if (c != null) return c;
            return spread.Page.ClientScript.GetWebResourceUrl(typeof(RalraNo), "FarPoint.Web.Spread.htc.button.htc");
        }
        #endregion
    }
}
