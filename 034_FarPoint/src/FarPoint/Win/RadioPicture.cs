/*
 * Holds the four images of a radio-button picture in a four-slot array, readable and settable by
 * integer index, by RadioPictureType, or by the named properties False, FalsePressed, True and
 * TruePressed, which use slots 0 to 3. Each setter passes a Metafile through
 * Picture.ForceBitmapSquareFromMetafile and stores the result in its place. The converter lets a
 * property grid rebuild a RadioPicture from its four expanded sub-properties.
 */
using System;
using System.Drawing;
using System.Resources;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing.Imaging;
using FarPoint.Win;

internal class RadioPictureConverter : ExpandableObjectConverter
{
	public override object CreateInstance( ITypeDescriptorContext context, System.Collections.IDictionary propertyValues )
	{
		// A key that is missing or holds no Image yields null, so that slot of the new picture
		// stays empty.
		Image img1 = propertyValues["False"] is Image ? (Image)propertyValues["False"] : null;
		Image img2 = propertyValues["FalsePressed"] is Image ? (Image)propertyValues["FalsePressed"] : null;
		Image img3 = propertyValues["True"] is Image ? (Image)propertyValues["True"] : null;
		Image img4 = propertyValues["TruePressed"] is Image ? (Image)propertyValues["TruePressed"] : null;
		// Assigning through the indexer applies the same metafile conversion as the named setters.
		RadioPicture pic = new RadioPicture();
		pic[RadioPictureType.PictureFalse] = img1;
		pic[RadioPictureType.PictureFalsePressed] = img2;
		pic[RadioPictureType.PictureTrue] = img3;
		pic[RadioPictureType.PictureTruePressed] = img4;
		return pic;
	}

	/// <summary>
	/// Returning true makes the designer rebuild the object through CreateInstance when a
	/// sub-property changes.
	/// </summary>
	public override bool GetCreateInstanceSupported( ITypeDescriptorContext context )
	{
		return true;
	}
}

namespace FarPoint.Win
{
	[TypeConverter( typeof(RadioPictureConverter))]
	[Serializable]
	public class RadioPicture
	{
		/// <summary>
		/// Slot order is False, FalsePressed, True, TruePressed; unset slots stay null.
		/// </summary>
		private Image[] images = new Image[4];

		public RadioPicture ()
		{
		}

		/// <summary>
		/// The index must be 0 to 3; other values throw IndexOutOfRangeException from the array.
		/// </summary>
		public Image this[int index]
		{
			get
			{
				return images[index];
			}
			set
			{
				if( value as Metafile != null )
				{
					value = Picture.ForceBitmapSquareFromMetafile( value );
				}
				images[index] = value;
			}
		}

		/// <summary>
		/// The enum is cast to int, so the same slots and range check apply as for the integer
		/// indexer.
		/// </summary>
		public Image this[RadioPictureType index]
		{
			get
			{
				return images[(int)index];
			}
			set
			{
				if ( value as Metafile != null )
				{
					value = Picture.ForceBitmapSquareFromMetafile( value );
				}
				images[ (int)index ] = value;
			}
		}

		/// <summary>
		/// With DefaultValue(null), the designer treats an empty slot as the default.
		/// </summary>
		[PropertyKey("RadioPicture.False"), DefaultValue(null)]
		[Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
		[TypeConverter(typeof(FpImageConverter))]
		public Image False
		{
			get
			{
				return images[0];
			}
			set
			{
				if ( value as Metafile != null )
				{
					value = Picture.ForceBitmapSquareFromMetafile( value );
				}
				this.images[0] = value;
			}
		}

		[PropertyKey("RadioPicture.FalsePressed"), DefaultValue(null)]
		[Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
		[TypeConverter(typeof(FpImageConverter))]
		public Image FalsePressed
		{
			get
			{
				return images[1];
			}
			set
			{
				if ( value as Metafile != null )
				{
					value = Picture.ForceBitmapSquareFromMetafile( value );
				}
				this.images[1] = value;
			}
		}

		[PropertyKey("RadioPicture.True"), DefaultValue(null)]
		[Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
		[TypeConverter(typeof(FpImageConverter))]
		public Image True
		{
			get
			{
				return images[2];
			}
			set
			{
				if ( value as Metafile != null )
				{
					value = Picture.ForceBitmapSquareFromMetafile( value );
				}
				this.images[2] = value;
			}
		}

		[PropertyKey("RadioPicture.TruePressed"), DefaultValue(null)]
		[Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
		[TypeConverter(typeof(FpImageConverter))]
		public Image TruePressed
		{
			get
			{
				return images[3];
			}
			set
			{
				if ( value as  Metafile != null )
				{
					value = Picture.ForceBitmapSquareFromMetafile( value );
				}
				this.images[3] = value;
			}
		}

	}
}
