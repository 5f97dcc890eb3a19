using System;
using System.ComponentModel;
using AjaxControlToolkit;
using System.Web.UI;
namespace FarPoint.Web.Spread.Extender
{
    [Serializable]
    public class AutoCompleteCellType : ExtenderCellType
    {
        /// <summary>
        /// Exactly one AutoCompleteExtender is added here, and every property below relies on it
        /// being at index 0.
        /// </summary>
        public AutoCompleteCellType() : base()
        {
            // Defaults are set on the extender after it is added, because each property writes
            // through to it.
            Extenders.Add(new AutoCompleteExtender());
            DelimiterCharacters = ";,:";
            CompletionSetCount = 10;
            CompletionInterval = 500;
        }

        /// <summary>
        /// Returns null if the first extender is no longer an AutoCompleteExtender, for example
        /// after loading saved settings with a different list; every property then throws.
        /// </summary>
        private AutoCompleteExtender E
        {
            get
            {
                return this.Extenders[0] as AutoCompleteExtender;
            }
        }

        #region properties
        
        /// <summary>
        /// The minimum number of characters that must be entered before getting suggestions 
        /// from the web service.
        /// </summary>
        [FpDescriptionAttribute("AutoCompleteCellType.MinimumPrefixLength")]
        [DefaultValue(3)]
        public int MinimumPrefixLength
        {
            // Stored only on the extender, so the value is saved and loaded with the extender's
            // properties, not as a field of this cell type.
            get { return E.MinimumPrefixLength; }
            set { E.MinimumPrefixLength = value; }
        }

        /// <summary>
        /// The interval (in milliseconds) to wait before contacting the source for 
        /// suggestions. Defaults to 500.
        /// </summary>
        [FpDescriptionAttribute("AutoCompleteCellType.CompletionInterval")]
        [DefaultValue(500)]
        public int CompletionInterval
        {
            // Milliseconds; 500 waits half a second after typing before the web service is called.
            get { return E.CompletionInterval; }
            set { E.CompletionInterval = value; }
        }

        /// <summary>
        /// The number of completion items to show in for a given request.  Defaults to 10.
        /// </summary>
        [FpDescriptionAttribute("AutoCompleteCellType.CompletionSetCount")]
        [DefaultValue(10)]
        public int CompletionSetCount
        {
            // Set in the constructor to 10 so it matches the declared default.
            get { return E.CompletionSetCount; }
            set { E.CompletionSetCount = value; }
        }

        /// <summary>
        /// The name of the web method to call to get completion items.
        /// </summary>
        [FpDescriptionAttribute("AutoCompleteCellType.ServiceMethod")]
        [DefaultValue("")]
        public String ServiceMethod
        {
            get { return E.ServiceMethod; }
            set { E.ServiceMethod = value; }
        }

        /// <summary>
        /// The relative or absolute path to the web service.
        /// </summary>
        [FpDescriptionAttribute("AutoCompleteCellType.ServicePath")]
        [TypeConverterAttribute(typeof(AjaxControlToolkit.ServicePathConverter))]
        [UrlPropertyAttribute]
        public String ServicePath
        {
            get { return E.ServicePath; }
            set { E.ServicePath = value; }
        }

        /// <summary>
        /// Optional extra data passed to the web service completion method 
        /// through the contextKey string parameter.
        /// </summary>
        [FpDescriptionAttribute("AutoCompleteCellType.ContextKey")]
        [DefaultValue(null)]
        public string ContextKey
        {
            get { return E.ContextKey; }
            set { E.ContextKey = value; }
        }

        /// <summary>
        /// Whether the ContextKey property is used.
        /// </summary>
        [DefaultValue(false)]
        internal bool UseContextKey
        {
            // Internal, so it cannot be set from outside this assembly, but it is still saved with
            // the extender properties.
            get { return E.UseContextKey; }
            set { E.UseContextKey = value; }
        }

        /// <summary>
        /// CSS class name for customizing the CompletionList's appearance.
        /// </summary>
        [FpDescriptionAttribute("AutoCompleteCellType.CompletionListCssClass")]
        [DefaultValue("")]
        public String CompletionListCssClass
        {
            get { return E.CompletionListCssClass; }
            set { E.CompletionListCssClass = value; }
        }

        /// <summary>
        /// CSS class name applied to all items in the CompletionList.
        /// </summary>
        [FpDescriptionAttribute("AutoCompleteCellType.CompletionListItemCssClass")]
        [DefaultValue("")]
        public String CompletionListItemCssClass
        {
            get { return E.CompletionListItemCssClass; }
            set { E.CompletionListItemCssClass = value; }
        }

        /// <summary>
        /// CSS class name applied to the selected item in the CompletionList.
        /// </summary>
        [FpDescriptionAttribute("AutoCompleteCellType.CompletionListHighlightedItemCssClass")]
        [DefaultValue("")]
        public String CompletionListHighlightedItemCssClass
        {
            get { return E.CompletionListHighlightedItemCssClass; }
            set { E.CompletionListHighlightedItemCssClass = value; }
        }

        /// <summary>
        /// Whether client caching of completion items should be enabled.  This defaults to true.
        /// </summary>
        [FpDescriptionAttribute("AutoCompleteCellType.EnableCaching")]
        [DefaultValue(true)]
        public bool EnableCaching
        {
            get { return E.EnableCaching; }
            set { E.EnableCaching = value; }
        }

        /// <summary>
        /// Specifies list of characters that delimit the words at the current curor.
        /// This defaults to ";,:"
        /// </summary>
        [FpDescriptionAttribute("AutoCompleteCellType.DelimiterCharacters")]
        [DefaultValue(";,:")]
        public String DelimiterCharacters
        {
            // Set in the constructor so it matches the declared default ";,:".
            get { return E.DelimiterCharacters; }
            set { E.DelimiterCharacters = value; }
        }

        /// <summary>
        /// Whether the first item in the results list should be selected by default.
        /// </summary>
        [FpDescriptionAttribute("AutoCompleteCellType.FirstRowSelected")]
        [DefaultValue(false)]
        public bool FirstRowSelected
        {
            get { return E.FirstRowSelected; }
            set { E.FirstRowSelected = value; }
        }


        #region animations
        /// <summary>
        /// Animation to play when the popup is shown.
        /// </summary>
        [DefaultValue(null)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal Animation OnShow
        {
            // Hidden from the designer and from designer serialization, and internal, so it cannot
            // be set from outside this assembly.
            get { return E.OnShow; }
            set { E.OnShow = value; }
        }

        /// <summary>
        /// Animation to play when the popup is hidden.
        /// </summary>
        [DefaultValue(null)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal Animation OnHide
        {
            get { return E.OnHide; }
            set { E.OnHide = value; }
        }
        #endregion

        /// <summary>
        /// Client-side event raised before the completion items are retrieved.
        /// </summary>
        [DefaultValue("")]
        [FpDescriptionAttribute("AutoCompleteCellType.OnClientPopulating")]
        public string OnClientPopulating
        {
            get { return E.OnClientPopulating; }
            set { E.OnClientPopulating = value; }
        }

        /// <summary>
        /// Client-side event raised after the completion items are retrieved.
        /// </summary>
        [DefaultValue("")]
        [FpDescriptionAttribute("AutoCompleteCellType.OnClientPopulated")]
        public string OnClientPopulated
        {
            get { return E.OnClientPopulated; }
            set { E.OnClientPopulated = value; }
        }

        /// <summary>
        /// Client-side event raised before the popup is shown.
        /// </summary>
        [DefaultValue("")]
        [FpDescriptionAttribute("AutoCompleteCellType.OnClientShowing")]
        public string OnClientShowing
        {
            get { return E.OnClientShowing; }
            set { E.OnClientShowing = value; }
        }

        /// <summary>
        /// Client-side event raised after the popup is shown.
        /// </summary>
        [DefaultValue("")]
        [FpDescriptionAttribute("AutoCompleteCellType.OnClientShown")]
        public string OnClientShown
        {
            get { return E.OnClientShown; }
            set { E.OnClientShown = value; }
        }

        /// <summary>
        /// Client-side event raised before the popup is hidden.
        /// </summary>
        [DefaultValue("")]
        [FpDescriptionAttribute("AutoCompleteCellType.OnClientHiding")]
        public string OnClientHiding
        {
            get { return E.OnClientHiding; }
            set { E.OnClientHiding = value; }
        }

        /// <summary>
        /// Client-side event raised after the popup is hidden.
        /// </summary>
        [DefaultValue("")]
        [FpDescriptionAttribute("AutoCompleteCellType.OnClientHidden")]
        public string OnClientHidden
        {
            get { return E.OnClientHidden; }
            set { E.OnClientHidden = value; }
        }

        /// <summary>
        /// Client-side event raised when an item in the drop-down list is selected.
        /// </summary>
        [DefaultValue("")]
        [FpDescriptionAttribute("AutoCompleteCellType.OnClientItemSelected")]
        public string OnClientItemSelected
        {
            get { return E.OnClientItemSelected; }
            set { E.OnClientItemSelected = value; }
        }

        /// <summary>
        /// Client-side event raised when an item in the drop-down list is highlighted.
        /// </summary>
        [DefaultValue("")]
        [FpDescriptionAttribute("AutoCompleteCellType.OnClientItemOver")]
        public string OnClientItemOver
        {
            get { return E.OnClientItemOver; }
            set { E.OnClientItemOver = value; }
        }

        /// <summary>
        /// Client-side event raised when an item in the drop-down list loses the highlight.
        /// </summary>
        [DefaultValue("")]
        [FpDescriptionAttribute("AutoCompleteCellType.OnClientItemOut")]
        public string OnClientItemOut
        {
            get { return E.OnClientItemOut; }
            set { E.OnClientItemOut = value; }
        }
        #endregion
    }
}
