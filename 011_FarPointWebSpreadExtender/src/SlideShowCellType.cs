using System;
using System.ComponentModel;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using System.Web.UI;

namespace FarPoint.Web.Spread.Extender
{
    /// <summary>
    /// SlideShow extender
    /// </summary>
    [Serializable]
    public class SlideShowCellType : ExtenderCellTypeBase
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SlideShowCellType"/> class.
        /// </summary>
        public SlideShowCellType()
            : base()
        {
            // Properties below read the extender at index 0, so it must be added first.
            Extenders.Add(new AjaxControlToolkit.SlideShowExtender());
        }
        #endregion

        #region View
        /// <summary>
        /// Gets a value indicating whether [show editor].
        /// </summary>
        /// <value><c>true</c> if [show editor]; otherwise, <c>false</c>.</value>
        [FpDescription("SlideShowCellType.ShowEditor")]
        [Browsable(false)]
        public override bool ShowEditor
        {
            get { return true; }
        }

        /// <summary>
        /// Gets or sets the editor.
        /// </summary>
        /// <value>The editor.</value>
        [FpDescription("SlideShowCellType.Editor")]
        public override WebControl Editor {
            get
            {
                // As with Rating, the default Image is assigned through the setter, so it passes
                // the same type check.
                if (base.Editor == null)
                    Editor = new Image();
            
                return base.Editor;
            }
            set
            {
                // Only an Image editor is accepted, because the slideshow swaps the image source
                // of that element.
                EnsureEditorTypeValid(typeof(Image), value);
                base.Editor = value;
            }
        }
        #endregion

        #region Logic
        
        /// <summary>
        /// Gets the editor control.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="style">The style of the editor.</param>
        /// <param name="margin">The padding inside the editor.</param>
        /// <param name="value">The value of the editor.</param>
        /// <param name="upperLevel">if set to <c>true</c> [upper level].</param>
        /// <returns>The editor control.</returns>
        public override Control GetEditorControl(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
        {
            ExtenderContainer container = base.GetEditorControl(id, parent, style, margin, value, upperLevel) as ExtenderContainer;
            if (container == null)
                return null;

            // Headers named "title" or "subtitle" pass their height to the container, because the
            // 100% height set below needs a sized parent to resolve against.
            if (parent != null)
            {
                if (parent.ID == "title" || parent.ID == "subtitle")
                {
                    container.Height = parent.Height;
                }
            }
            // The image fills the container whatever the sizes of the slides.
            container.Editor.Height = Unit.Percentage(100);
            container.Editor.Width = Unit.Percentage(100);

            return container;
        }

        #endregion
        #region Properties
        /// <summary>
        /// Gets the slide show extender.
        /// </summary>
        /// <value>The slide show provider.</value>
        private SlideShowExtender E { get { return Extenders[0] as SlideShowExtender; } }

        /// <summary>
        /// gets or sets the service method used to populate the slideshow
        /// </summary>
        /// <value></value>
        [DefaultValue("")]
        [FpDescription("SlideShowCellType.SlideShowServiceMethod")]
        public string SlideShowServiceMethod
        {
            // Names the web method that returns the slides. It is used together with
            // SlideShowServicePath.
            get { return E.SlideShowServiceMethod; }
            set { E.SlideShowServiceMethod = value; }
        }

        /// <summary>
        /// gets or sets the service path used to populate the slideshow
        /// </summary>
        /// <value></value>
        [TypeConverter(typeof(ServicePathConverter))]
        [UrlProperty]
        [FpDescription("SlideShowCellType.SlideShowServicePath")]
        public string SlideShowServicePath
        {
            // An empty path means the service method is looked up on the page itself.
            get { return E.SlideShowServicePath; }
            set { E.SlideShowServicePath = value; }
        }

        /// <summary>
        /// gets or sets the context key (typically from an extender) that should be sent back to the web service
        /// </summary>
        /// <value></value>
        [DefaultValue(null)]
        [FpDescription("SlideShowCellType.ContextKey")]
        public string ContextKey
        {
            // The context key is sent to the service only while UseContextKey is true.
            get { return E.ContextKey; }
            set { E.ContextKey = value; }
        }

        /// <summary>
        /// gets or sets whether the context key should be sent when making a web service call
        /// </summary>
        /// <value></value>
        [DefaultValue(false)]
        [FpDescription("SlideShowCellType.UseContextKey")]
        public bool UseContextKey
        {
            get { return E.UseContextKey; }
            set { E.UseContextKey = value; }
        }

        /// <summary>
        /// gets or sets the ID of the button which when clicked the Slideshow should refer to
        /// to go to the next slide
        /// </summary>
        /// <value></value>
        [IDReferenceProperty(typeof(WebControl))]
        [DefaultValue("")]
        [FpDescription("SlideShowCellType.NextButtonID")]
        public string NextButtonID
        {
            get { return E.NextButtonID; }
            set { E.NextButtonID = value; }
        }

        /// <summary>
        /// gets or sets the ID of the button upon which playback should refer
        /// </summary>
        /// <value></value>
        [IDReferenceProperty(typeof(WebControl))]
        [DefaultValue("")]
        [FpDescription("SlideShowCellType.PlayButtonID")]
        public string PlayButtonID
        {
            get { return E.PlayButtonID; }
            set { E.PlayButtonID = value; }
        }

        ///<summary>
        /// gets or sets the text displayed on the button refered by PlayButtonID when playback has stopped
        ///
        /// This text will revert to "Play" after playback stops by itself
        ///
        /// If this is not set or set to an empty string, no text will be displayed inside the button.
        ///
        /// You need to specify this property if you set the PlayButton property to point at an ID
        ///</summary>
        ///
        /// <value></value>
        [DefaultValue("")]
        [FpDescription("SlideShowCellType.PlayButtonText")]
        public string PlayButtonText
        {
            // When PlayButtonID is set, this text should be set too. Otherwise the button shows no
            // text once playback has stopped.
            get { return E.PlayButtonText; }
            set { E.PlayButtonText=value; }
        }

        ///<summary>
        /// gets or sets the text displayed on the button refered by PlayButtonID when playback has started
        ///
        /// This text will revert to "Play" after playback stops by itself
        ///
        /// If this is not set or set to an empty string, no text will be displayed inside the button.
        ///
        /// You need to specify this property if you set the PlayButton property to point at an ID
        ///</summary>
        ///
        /// <value></value>
        [DefaultValue("")]
        [FpDescription("SlideShowCellType.StopButtonText")]
        public string StopButtonText
        {
            get { return E.StopButtonText; }
            set { E.StopButtonText = value; }
        }
            
        /// <summary>
        /// gets or sets the amount of time in milliseconds between transitions between slides
        ///
        /// The default value is 3000 (3 seconds)
        ///
        /// Valid values are between 1000 (1 second) and 120000 (2 minutes)
        /// </summary>
        /// <value></value>
        [DefaultValue(3000)]
        [FpDescription("SlideShowCellType.PlayInterval")]
        public int PlayInterval
        {
            // Milliseconds. Valid values run from 1000 to 120000, and the default is 3000. No
            // range check happens here.
            get { return E.PlayInterval; }
            set { E.PlayInterval = value; }
        }

        /// <summary>
        /// gets or sets the ID of the label which will receive the current image's title
        /// </summary>
        /// <value></value>
        [IDReferenceProperty(typeof(WebControl))]
        [DefaultValue("")]
        [FpDescription("SlideShowCellType.ImageTitleLabelID")]
        public string ImageTitleLabelID
        {
            get { return E.ImageTitleLabelID; }
            set { E.ImageTitleLabelID = value; }
        }

        /// <summary>
        /// gets or sets the ID of the label which will receive the current image's description
        /// </summary>
        /// <value></value>
        [IDReferenceProperty(typeof(WebControl))]
        [DefaultValue("")]
        [FpDescription("SlideShowCellType.ImageDescriptionLabelID")]
        public string ImageDescriptionLabelID
        {
            get { return E.ImageDescriptionLabelID; }
            set { E.ImageDescriptionLabelID=value; }
        }

        /// <summary>
        /// gets or sets the ID of the button which when clicked the slideshow should got the the previous slide
        /// </summary>
        /// <value></value>
        [IDReferenceProperty(typeof(WebControl))]
        [DefaultValue("")]
        [FpDescription("SlideShowCellType.PreviousButtonID")]
        public string PreviousButtonID
        {
            get { return E.PreviousButtonID; }
            set { E.PreviousButtonID=value; }
        }
        
        /// <summary>
        /// Gets or sets the option to loop the slide show back around once the last slide has been shown..
        ///
        /// The default value is <see langword="false"/>.
        /// </summary>
        /// <value></value>
        [DefaultValue(false)]
        [FpDescription("SlideShowCellType.Loop")]
        public bool Loop
        {
            // When this is false, playback stops after the last slide.
            get { return E.Loop; }
            set { E.Loop = value; }
        }

        /// <summary>
        /// Gets or sets the option to start playing on load.
        ///
        /// The default value is <see langword="false"/>.
        /// </summary>
        /// <value></value>
        [DefaultValue(false)]
        [FpDescription("SlideShowCellType.AutoPlay")]
        public bool AutoPlay
        {
            get { return E.AutoPlay; }
            set { E.AutoPlay = value; }
        }
        #endregion
    }
}
