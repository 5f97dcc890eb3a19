using System;
using System.Collections.Generic;
using AjaxControlToolkit;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.Script.Serialization;
using System.Web.UI.Design;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread.Extender
{
    /// <summary>
    /// Provides a <see cref="T:Rating"/> editor. The Ajax RatingExtender will not work without a custom Load function and control parse.
    /// </summary>
    [Serializable]
    public class RatingCellType : ExtenderCellTypeBase
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="RatingCellType"/> class.
        /// </summary>
        public RatingCellType() : base()
        {
            // The converter is registered so that Rating editors round-trip through the AJAX JSON
            // serializer. It sets CurrentRating last, after MaxRating has been restored.
            Converters.Add(new RatingJsonConverter());
        }
        #endregion

        #region View
        /// <summary>
        /// Gets a value indicating whether [show editor].
        /// </summary>
        /// <value><c>true</c> if [show editor]; otherwise, <c>false</c>.</value>
        [FpDescription("RatingCellType.ShowEditor")]
        [Browsable(false)]
        public override bool ShowEditor
        {
            get { return true; }
        }

        /// <summary>
        /// Gets or sets the editor.
        /// </summary>
        /// <value>The editor.</value>
        [FpDescription("RatingCellType.Editor")]
        public override WebControl Editor 
        {
            get
            {
                // The editor is created lazily, and it is created through the setter, so the type
                // check in the setter also applies to the default Rating.
                if (base.Editor == null)
                    Editor = new Rating();

                return base.Editor;
            }
            set
            {
                // Any editor other than a Rating is refused. Properties below cast Editor to
                // Rating and would otherwise get null.
                EnsureEditorTypeValid(typeof(Rating), value);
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

            Rating rating = container.Editor as Rating;
            if (rating != null)
            {
                // AutoPostBack makes each click on a star post back, so the new rating reaches the
                // server.
                rating.AutoPostBack = true; 
                // BehaviorID is cleared so that each cell's editor gets a client behavior ID
                // derived from its own control ID rather than a shared one.
                rating.BehaviorID = null;
                try
                {
                    // A null or empty cell keeps the editor's current rating. Only a non-empty
                    // value is converted.
                    if( (value != null) && (!value.Equals("")) )
                    {
                        // A non-numeric string throws FormatException, which is caught below, so
                        // the rating is left unchanged. An out-of-range value, however, throws
                        // ArgumentOutOfRangeException, and that is not caught.
                        Int32 val = Convert.ToInt32(value);
                        // Only an upper bound is checked here. A negative value passes this test.
                        if (val <= rating.MaxRating)
                        {
                            rating.CurrentRating = val;
                        }
                        else
                        {
                            throw new ArgumentOutOfRangeException("CurrentRating", "CurrentRating must be lower than MaxRating");
                        }
                    }
                }
                catch (FormatException)
                {
                }
                // The width is slightly under 100%, presumably so the stars plus their borders fit
                // inside the cell.
                rating.Width = Unit.Percentage(97);

                // A default CSS class is applied only when the corresponding class is empty, so
                // classes set through the properties below are kept.
                if (string.IsNullOrEmpty(rating.StarCssClass))
                    rating.StarCssClass = "ratingStar";
                if (string.IsNullOrEmpty(rating.EmptyStarCssClass))
                    rating.EmptyStarCssClass = "emptyRatingStar";
                if (string.IsNullOrEmpty(rating.FilledStarCssClass))
                    rating.FilledStarCssClass = "filledRatingStar";
                if (string.IsNullOrEmpty(rating.WaitingStarCssClass))
                    rating.WaitingStarCssClass = "waitingRatingStar";                            
            }           
                                    
            return container;
        }

        /// <summary>
        /// Gets the editor value.
        /// </summary>
        /// <param name="owner">The page control creating the editor.</param>
        /// <param name="id">The unique editor id.</param>
        /// <returns>
        /// The editor value object.
        /// </returns>
        public override object GetEditorValue(Control owner, string id)
        {
            // The posted value is read from the extender's client-state hidden field. Its name is
            // the editor id followed by this fixed suffix, so the suffix must match the name the
            // control renders.
            return owner.Page.Request.Form[id + "Ex_input_RatingExtender_ClientState"];
        }

        /// <summary>
        /// Validates the editor value.
        /// </summary>
        /// <param name="value">the value currently in the editor.</param>
        /// <returns>
        /// An error description or null if there is no issue.
        /// </returns>
        public override string ValidateEditorValue(object value)
        {
            // Values that are not strings, and strings that do not parse, both become 0. Zero lies
            // inside the accepted range, so such values pass validation.
            Int32 val = 0;
            
            // Support for domain parsing 
            if (value is String)
                val = Int32.TryParse(value as String, out val) ? val : 0;
                            
            // The accepted range is 0 to MaxRating inclusive. For example, with MaxRating 5, the
            // value "6" fails and "5" passes.
            if (val < 0 || val > MaxRating)
                return "Invalid rating value;";

            return null;
        }

        /// <summary>
        /// Parses the specified value.
        /// </summary>
        /// <param name="s">The value.</param>
        /// <returns></returns>
        public override object Parse(String s)
        {
            // Convert.ToInt32 maps null to 0 and throws on text that is not numeric.
            return Convert.ToInt32(s);
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets the rating extender.
        /// </summary>
        /// <value>The rating.</value>
        private Rating E { get { return Editor as Rating; } }

        /// <summary>
        /// Gets or sets the current selected rating.
        /// </summary>
        /// <value>The current rating.</value>
        /// <exception cref="T:ArgumentOutOfRangeException">CurrentRating is greater than  MaxRating</exception>
        [DefaultValue(3)]
        [FpDescription("RatingCellType.CurrentRating")]
        public Int32 CurrentRating
        {
            get { return E.CurrentRating; }
            set
            {
                // The rating is checked against the current MaxRating. When both values are being
                // raised, set MaxRating first, or this setter throws.
                if (value <= MaxRating)
                {
                    E.CurrentRating = value;
                }
                else
                {
                    throw new ArgumentOutOfRangeException("CurrentRating", "CurrentRating must be lower than MaxRating");
                }

            }
        }

        /// <summary>
        /// gets or sets the maximum rating value allowed,
        /// 
        /// this will be visible as the maximum number of filled stars
        /// </summary>
        /// <value></value>
        [FpDescription("RatingCellType.MaxRating")]
        [DefaultValue(5)]
        public Int32 MaxRating
        {
            get { return E.MaxRating; }
            set { E.MaxRating = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the rating control is read only (true) or read/write (false).
        /// </summary>
        /// <value><c>true</c> if read only; otherwise, <c>false</c>.</value>
        [FpDescription("RatingCellType.ReadOnly")]
        [DefaultValue(false)]
        public Boolean ReadOnly
        {
            get { return E.ReadOnly; }
            set { E.ReadOnly = value; }
        }

        /// <summary>
        /// Gets or sets the tag.
        /// </summary>
        /// <value>The tag.</value>
        [FpDescription("RatingCellType.Tag")]
        [DefaultValue("")]
        public string Tag
        {
            get { return E.Tag; }
            set { E.Tag = value; }
        }

        /// <summary>
        /// Gets or sets the star CSS class.
        /// </summary>
        /// <value>The star CSS class.</value>
        [FpDescription("RatingCellType.StarCssClass")]
        [DefaultValue("")]
        public string StarCssClass
        {
            get { return E.StarCssClass; }
            set { E.StarCssClass = value; }
        }

        /// <summary>
        /// Gets or sets the filled star CSS class.
        /// </summary>
        /// <value>The filled star CSS class.</value>
        [FpDescription("RatingCellType.FilledStarCssClass")]
        [DefaultValue("")]
        public string FilledStarCssClass
        {
            get { return E.FilledStarCssClass; }
            set { E.FilledStarCssClass = value; }
        }

        /// <summary>
        /// Gets or sets the empty star CSS class.
        /// </summary>
        /// <value>The empty star CSS class.</value>
        [FpDescription("RatingCellType.EmptyStarCssClass")]
        [DefaultValue("")]
        public string EmptyStarCssClass
        {
            get { return E.EmptyStarCssClass; }
            set { E.EmptyStarCssClass = value; }
        }

        /// <summary>
        /// Gets or sets the saved star CSS class.
        /// </summary>
        /// <value>The saved star CSS class.</value>
        [FpDescription("RatingCellType.WaitingStarCssClass")]
        [DefaultValue("")]
        public string WaitingStarCssClass
        {
            get { return E.WaitingStarCssClass; }
            set { E.WaitingStarCssClass = value; }
        }

        /// <summary>
        /// gets or sets the rating align mode, this may be
        /// horizontal or vertical
        /// </summary>
        /// <value></value>
        [DefaultValue(Orientation.Horizontal)]
        [FpDescription("RatingCellType.RatingAlign")]
        public Orientation RatingAlign
        {
            get { return E.RatingAlign; }
            set { E.RatingAlign = value; }
        }

        /// <summary>
        /// gets or sets the direction the rating will be created with,
        /// this may be left to right, or right to left
        /// </summary>
        /// <value></value>
        [FpDescription("RatingCellType.RatingDirection")]
        [DefaultValue(RatingDirection.LeftToRightTopToBottom)]
        public RatingDirection RatingDirection
        {
            get { return E.RatingDirection; }
            set { E.RatingDirection = value; }
        }
        #endregion

        #region Ajax JS converter

        internal class RatingJsonConverter : JavaScriptConverter
        {
            public override object Deserialize(IDictionary<string, object> dictionary, Type type, JavaScriptSerializer serializer)
            {
                if (type == typeof(Rating))
                {
                    Rating rating = new Rating();
                    // The rating falls back to 3 when the dictionary holds no CurrentRating.
                    Int32 curREv= 3;

                    // Use a PropertyDescriptorCollection for easy dynamic property setting of the dictionary
                    // since the grid currently doesnt have this variant
                    PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(rating);

                    foreach (KeyValuePair<string, object> kvp in dictionary)
                    {
                        if (kvp.Key == "CurrentRating")
                        {
                            // CurrentRating is held back until the loop ends. Applying it before
                            // MaxRating has been set could trip the MaxRating check.
                            curREv = (Int32)kvp.Value;
                        }
                        else
                        {
                            // Every key must name a public property of Rating. An unknown key
                            // makes the indexer return null, which fails on SetValue.
                            pdc[kvp.Key].SetValue(rating, kvp.Value);
                        }
                    }
                    rating.CurrentRating = curREv;

                    return rating;
                }

                return null;
            }

            public override IDictionary<string, object> Serialize(object obj, JavaScriptSerializer serializer)
            {
                Dictionary<string, object> result = new Dictionary<string, object>();
                Type type = obj.GetType();

                if (type == typeof(Rating))
                {
                    // This is not the grids serialize method, it lets us use ajax type json converters
                    object value;
                    // Only properties declared on Rating itself are written, not inherited ones,
                    // and only when they differ from their defaults. This keeps the JSON small and
                    // symmetric with Deserialize.
                    foreach (System.Reflection.PropertyInfo pInfo in type.GetProperties(System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
                    {
                        value = pInfo.GetValue(obj, null);
                        if (!Serializer.IsDefaultValue(obj, pInfo.Name, value))
                        {
                            result.Add(pInfo.Name, value);
                        }
                    }
                }

                return result;
            }

            public override IEnumerable<Type> SupportedTypes
            {
                get { return new Type[] { typeof(Rating) }; }
            }
        }

        #endregion

    }
}
