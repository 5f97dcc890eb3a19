// Stand-in for AjaxControlToolkit.Rating: a row of stars showing a rating out of MaxRating; the filled stars are the
// current rating. The stars are spans with the star CSS classes.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public class Rating : Panel
    {
        private T Get<T>(string name, T defaultValue)
        {
            object value = ViewState[name];
            return value == null ? defaultValue : (T)value;
        }

        public bool AutoPostBack
        {
            get { return Get("AutoPostBack", false); }
            set { ViewState["AutoPostBack"] = value; }
        }

        public string BehaviorID
        {
            get { return Get("BehaviorID", ClientID); }
            set { ViewState["BehaviorID"] = value; }
        }

        public Int32 CurrentRating
        {
            get { return Get("CurrentRating", 3); }
            set { ViewState["CurrentRating"] = value; }
        }

        public Int32 MaxRating
        {
            get { return Get("MaxRating", 5); }
            set { ViewState["MaxRating"] = value; }
        }

        public Boolean ReadOnly
        {
            get { return Get("ReadOnly", false); }
            set { ViewState["ReadOnly"] = value; }
        }

        public string Tag
        {
            get { return Get("Tag", string.Empty); }
            set { ViewState["Tag"] = value; }
        }

        public string StarCssClass
        {
            get { return Get("StarCssClass", string.Empty); }
            set { ViewState["StarCssClass"] = value; }
        }

        public string FilledStarCssClass
        {
            get { return Get("FilledStarCssClass", string.Empty); }
            set { ViewState["FilledStarCssClass"] = value; }
        }

        public string EmptyStarCssClass
        {
            get { return Get("EmptyStarCssClass", string.Empty); }
            set { ViewState["EmptyStarCssClass"] = value; }
        }

        public string WaitingStarCssClass
        {
            get { return Get("WaitingStarCssClass", string.Empty); }
            set { ViewState["WaitingStarCssClass"] = value; }
        }

        public Orientation RatingAlign
        {
            get { return Get("RatingAlign", Orientation.Horizontal); }
            set { ViewState["RatingAlign"] = value; }
        }

        public RatingDirection RatingDirection
        {
            get { return Get("RatingDirection", RatingDirection.LeftToRightTopToBottom); }
            set { ViewState["RatingDirection"] = value; }
        }

        /// <summary>
        /// Only the star spans are written here, with no client script, so clicking a star changes
        /// nothing, and AutoPostBack, ReadOnly and WaitingStarCssClass have no effect. The
        /// toolkit's Rating adds a client behavior that sets the rating on a click and can post it
        /// back.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            for (int i = 1; i <= MaxRating; i++)
            {
                int star = RatingDirection == RatingDirection.LeftToRightTopToBottom ? i : MaxRating - i + 1;
                writer.AddAttribute(HtmlTextWriterAttribute.Class, (StarCssClass + " " + (star <= CurrentRating ? FilledStarCssClass : EmptyStarCssClass)).Trim());
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
                writer.Write(star <= CurrentRating ? "&#9733;" : "&#9734;");
                writer.RenderEndTag();
                if (RatingAlign == Orientation.Vertical)
                    writer.WriteBreak();
            }
        }
    }
}
