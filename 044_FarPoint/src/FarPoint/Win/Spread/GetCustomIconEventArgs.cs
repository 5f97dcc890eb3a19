/*
 * Supplies the event data for a custom icon request, carrying a ConditionalFormattingIconSetIndex.
 * The obsolete constructor and Info property translate between that index and a CustomImageInfo.
 */
using System;
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
	public class GetCustomIconEventArgs : EventArgs
	{
		private CustomImageInfo _info;
		private ConditionalFormattingIconSetIndex _iconSetIndex;

		[Obsolete("This property has been deprecated." +
			"Use IconSetIndex to get custom icon information instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public CustomImageInfo Info
		{
			// Rebuilds a CustomImageInfo from the stored index: a custom icon with Index > -1
			// gives an index-based info, and Index -1 with a name gives a name-based one.
			// Predefined styles, no icon, or a null index give null.
			get
			{
				if (this._iconSetIndex != null && this._iconSetIndex.IsCustomIcon)
				{
					if (this._iconSetIndex.Index > -1)
					{
						return new CustomImageInfo(this._iconSetIndex.Index);
					}
					if (this._iconSetIndex.Index == -1 && this._iconSetIndex.Name != null)
					{
						return new CustomImageInfo(this._iconSetIndex.Name);
					}
				}
				return null;
			}
		}
		/// <summary>
		/// Converts the old info into the new index form. For example, Index 3 becomes (Custom, 3),
		/// and Index -1 with a name becomes a name-based custom index.
		/// </summary>
		[Obsolete("This constructor has been deprecated." +
			"Use constructor GetCustomIconEventArgs(ConditionalFormattingIconSetIndex) instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public GetCustomIconEventArgs(CustomImageInfo info) : this(info.Index > -1 ? new ConditionalFormattingIconSetIndex(ConditionalFormattingIconSetStyle.Custom, info.Index) : new ConditionalFormattingIconSetIndex(info.Name))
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

		public GetCustomIconEventArgs(ConditionalFormattingIconSetIndex iconSetIndex)
		{
			this._iconSetIndex = iconSetIndex;
		}
	}
}
