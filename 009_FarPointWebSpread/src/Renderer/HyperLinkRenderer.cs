using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace FarPoint.Web.Spread.Renderer
{

	/// <summary>
	/// HyperLinkRenderer.
	/// </summary>
	[Serializable]
	public class HyperLinkRenderer: DefaultRenderer
	{
		private string navigateUrl;

		private string imageUrl;

		private string target;

        private string toolTip = string.Empty;

		/// <summary>
		/// The default constructor of HyperLinkRenderer.
		/// </summary>
		public HyperLinkRenderer()
		{
		}

		/// <summary>
		/// Initializes the url parameter with the value of NavigateUrl.
		/// </summary>
		/// <param name="url"></param>
		public HyperLinkRenderer(string url)
		{
			navigateUrl = url;
		}

		/// <summary>
		/// Initializes url and iamgeUrl parameters.
		/// </summary>
		/// <param name="url"></param>
		/// <param name="imageUrl"></param>
		public HyperLinkRenderer(string url, string imageUrl)
		{
			navigateUrl = url;
			this.imageUrl = imageUrl;
		}

		/// <summary>
		/// Initializes url, imageUrl and target parameter.
		/// </summary>
		/// <param name="url"></param>
		/// <param name="imageUrl"></param>
		/// <param name="target"></param>
		public HyperLinkRenderer(string url, string imageUrl, string target)
		{
			navigateUrl = url;
			this.imageUrl = imageUrl;
			this.target = target;
		}
		/// <summary>
		/// Target.
		/// </summary> 
		public string Target
		{
			get
			{
				return target;
			}
			set
			{
				target = value;
			}
		}

		/// <summary>
		/// NavigateUrl.
		/// </summary>
		public string NavigateUrl
		{
			get
			{
				return navigateUrl;
			}
			set
			{
				navigateUrl = value;
			}
		}

		/// <summary>
		/// ImageUrl.
		/// </summary>
		public string ImageUrl
		{
			get
			{
				return imageUrl;
			}
			set
			{
				imageUrl = value;
			}
		}

        /// <summary>
        /// ToolTip
        /// </summary>
        public string ToolTip
        {
            get
            {
                return toolTip;
            }
            set
            {
                this.toolTip = value;
            }
        }

        /// <summary>
        /// CreateContent.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="style"></param>
        /// <param name="value"></param>
        /// <param name="upperLevel"></param>
        /// <returns></returns>
        protected override Control CreateContent(TableCell parent, Appearance style, object value, bool upperLevel)
		{
			// Link cells are marked read-only on the client and tagged with their cell type.
			parent.Attributes.Add("FpCellType", "readonly");
            parent.Attributes.Add("CellType2", "HyperLinkCellType");
			HyperLink l = new HyperLink();
			// A null or empty Target opens the link in a new window ("_blank").
			if (target != null && target.Length > 0)
            {
				l.Target = Target;
            }
			else
            { 
				l.Target = "_blank";        	
            }

			if (ImageUrl != null)
            {
                RalraNo ss = GetSpread(parent);
				// Outside a spread, the image URL is prefixed with the design-time base URL when
				// one exists.
				if (ss == null && RalraNo.designUrl != null)
                {
					l.ImageUrl = RalraNo.designUrl + ImageUrl;
                }
                else
                {
                    l.ImageUrl = ImageUrl;
                }
            }
			l.NavigateUrl = NavigateUrl;
			if (value != null)
			{
				// A null value shows the encoded NavigateUrl as the link text. A value, when
				// present, is encoded and shown instead.
				l.Text = HttpUtility.HtmlEncode(value.ToString());
			} 
			else 
			{
				l.Text = HttpUtility.HtmlEncode(NavigateUrl);
			}
			// Empty text becomes a non-breaking space so the link still has a clickable area.
			if (l.Text == null || l.Text.Length == 0)
			{
				l.Text = "&nbsp;";
			}
            if (ToolTip != null && ToolTip.Length > 0)
            {
                l.ToolTip = ToolTip;
            }

			return l;
		}
	}
}
