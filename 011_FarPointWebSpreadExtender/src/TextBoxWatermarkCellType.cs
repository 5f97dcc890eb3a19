using System;
using System.ComponentModel;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using System.Web.UI;

namespace FarPoint.Web.Spread.Extender
{
    /// <summary>
    /// TextBoxWatermark extender.
    /// </summary>
    [Serializable]
    public class TextBoxWatermarkCellType : ExtenderCellType
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TextBoxWatermarkCellType"/> class.
        /// </summary>
        public TextBoxWatermarkCellType()
            : base()
        {
            // WatermarkText writes to the extender at index 0, so the extender has to be added
            // before the text is assigned.
            Extenders.Add(new AjaxControlToolkit.TextBoxWatermarkExtender());
            // This matches the DefaultValue of "Watermark", so a new cell type counts as
            // unchanged.
            WatermarkText = "Watermark";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextBoxWatermarkCellType"/> class with a specified
        /// watermark as the intial watermark text.
        /// </summary>
        /// <param name="watermark">The initial watermark to use.</param>
        public TextBoxWatermarkCellType(String watermark) : this()
        {
            // The parameterless constructor runs first, so the extender already exists when this
            // text replaces the default.
            WatermarkText = watermark;
        }
        #endregion

        /// <summary>
        /// Gets a value indicating whether [show editor].
        /// </summary>
        /// <value><c>true</c> if [show editor]; otherwise, <c>false</c>.</value>
        [FpDescription("TextBoxWatermarkCellType.ShowEditor")]
        [Browsable(false)]
        public override bool ShowEditor
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the Text Box Watermark extender.
        /// </summary>
        /// <value>The TextBoxWatermark extender.</value>
        private TextBoxWatermarkExtender E { get { return Extenders[0] as TextBoxWatermarkExtender; } }

        /// <summary>
        /// Gets or sets the watermark text.
        /// </summary>
        /// <value>The watermark text.</value>
        [FpDescription("TextBoxWatermarkCellType.WatermarkText")]
        [DefaultValue("Watermark")]
        public String WatermarkText
        {
            get { return E.WatermarkText; }
            set { E.WatermarkText = value; }
        }

        /// <summary>
        /// Gets or sets the CSS class to use for the watermark label when
        /// displaying the watermark.
        /// </summary>
        /// <value>The watermark CSS class.</value>
        [DefaultValue("")]
        [FpDescription("TextBoxWatermarkCellType.WatermarkCssClass")]
        public string WatermarkCssClass
        {
            get { return E.WatermarkCssClass; }
            set { E.WatermarkCssClass = value; }
        }
    }
}
