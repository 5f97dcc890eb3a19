/*
 * Carries the icon set index of a custom icon to an event handler. The obsolete Info property and
 * constructor translate between that index and the older CustomImageInfo form, choosing the
 * numbered form when the index is 0 or more and the named form otherwise.
 */
using System;
using System.Linq;
using System.ComponentModel;
namespace FarPoint.Win.Spread
{
    public class GetCustomIconEventArgs : EventArgs
    {
        #region Constructor and Destructor

        [Obsolete("This property has been deprecated.Use IconSetIndex to get custom icon information instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public CustomImageInfo Info
        {
            get
            {
                // Returns null unless the index is a custom icon. A non-negative index wins over a
                // name, and a name is used only when the index is -1.
                if (this._iconSetIndex != null && this._iconSetIndex.IsCustomIcon)
                {
                    if (this._iconSetIndex.Index > -1)
                    {
                        return new CustomImageInfo(this._iconSetIndex.Index);
                    }
                    else
                    {
                        if (this._iconSetIndex.Index == -1 && this._iconSetIndex.Name != null)
                        {
                            return new CustomImageInfo(this._iconSetIndex.Name);
                        }
                    }
                }
                return null;
            }
        }
        [Obsolete("This constructor has been deprecated.Use constructor GetCustomIconEventArgs(ConditionalFormattingIconSetIndex) instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public GetCustomIconEventArgs(CustomImageInfo info)
            : this(info.Index > -1 ? new ConditionalFormattingIconSetIndex(ConditionalFormattingIconSetStyle.Custom, info.Index) : new ConditionalFormattingIconSetIndex(info.Name))
        {
            this._info = info;
        }

        public ConditionalFormattingIconSetIndex IconSetIndex
        {
            get
            {
                return this._iconSetIndex;
            }
        }

        /// <summary>
        /// There is no null check, so IconSetIndex can be null, and Info then reports no custom
        /// icon.
        /// </summary>
        public GetCustomIconEventArgs(ConditionalFormattingIconSetIndex iconSetIndex)
        {
            this._iconSetIndex = iconSetIndex;
        }

        CustomImageInfo _info;
        ConditionalFormattingIconSetIndex _iconSetIndex;

        #endregion
    }
}
