/*
 * Turns a System.Drawing Image into a PDF image XObject stream. The constructor picks an embed
 * type from the image's raw format and re-encodes the image into a memory stream with the matching
 * GDI+ encoder. CreateImageObject then fills the stream dictionary from the ImageParameters that
 * one of three nested helpers parses out of those bytes. JPEG bytes are embedded unchanged under
 * DCTDecode, while BMP and GIF are decoded into raw RGB rows or packed palette indices and marked
 * for Flate. A GIF palette becomes its own object in the shared PDFObjectCollection, and a 32-bit
 * ARGB bitmap can also yield an alpha PixelBuffer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using static FarPoint.PDF.Objects.PDFObject;

namespace FarPoint.PDF.Objects
{
	[EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
	public class ImageObject : StreamObject
	{
		string m_Name;
		/// <summary>
		/// Pixel width and height taken from the parsed image; CreateImageObject writes the same
		/// values to the Width and Height dictionary entries.
		/// </summary>
		internal float width2;
		internal float height2;
		/// <summary>
		/// For GIF this holds the palette bytes, three per entry. For JPEG and BMP it is a one-byte
		/// array holding the component count.
		/// </summary>
		byte[] m_ColorSpace;
		int m_BPC;
		/// <summary>
		/// Collection that receives the GIF palette stream. CreateImageObject needs it set whenever
		/// the format is GIF.
		/// </summary>
		PDFObjectCollection m_Collect;
		ImageType m_Format;
		/// <summary>
		/// Source image kept so that EmbedFormat can re-encode it later.
		/// </summary>
		Image m_Image;
		/// <summary>
		/// Alpha channel bytes, one per pixel. This is set only when transparency is kept and the
		/// source is a 32bpp ARGB Bitmap.
		/// </summary>
		internal PixelBuffer pixelBuffer;

		[EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public enum ImageType
		{
			JPEG,
			GIF,
			BMP,
		}

        #region Properties
		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public float Width
		{
			get { return width2; }
		}

		public float Height
		{
			get { return height2; }
		}

		public byte[] ColorSpace
		{
			get { return (byte[])m_ColorSpace.Clone(); }
		}

		public int BPC
		{
			get { return m_BPC; }
		}

		public ImageType EmbedFormat
		{
			get { return m_Format; }
			// Setting the current value does nothing. Any other value rebuilds the whole stream:
			// the kept image is re-encoded and parsed again from scratch.
			set
			{
				if (m_Format.Equals(value)) { return; }

				// GIF に設定していた場合は、ColorSpace部分とPaletteObjectを削除する
				if (m_Format == ImageType.GIF)
				{
					// The GIF palette was added to the shared collection as a separate object. It
					// is found through the reference under ColorSpace and taken out, and the
					// remaining objects are renumbered.
					m_Collect.Remove(((ReferenceObject)Dictionary["ColorSpace"]).Object);
					m_Collect.Numbering();
				}
				Dictionary["ColorSpace"] = null;

				m_Format = value;
				MemoryStream ms = new MemoryStream();
				// Drops Filter, Mask and every other key written for the previous format before
				// new ones are added.
				Dictionary.Clear();
				ResaveImageMemory(m_Image, ms, m_Format);
				// UpdateImageData passes no image and keepTransparent false, so pixelBuffer is not
				// rebuilt here.
				UpdateImageData(ms);
			}
		}

		public Image BaseImage
		{
			get { return (Image)m_Image.Clone(); }
		}
        #endregion

        #region Constructors
        /// <summary>
        /// Only selects the Raw filter. Format, collection and image stay at their defaults until
        /// an image is loaded.
        /// </summary>
        internal ImageObject()
		{
			m_FilterType = enum_FilterType.Raw;
		}

		public ImageObject(Image image, PDFObjectCollection objs) : this(image, objs, false) { }

		/// <summary>
		/// m_Collect and m_Format must be assigned before CreateImageObject, because it branches on
		/// m_Format and adds the GIF palette to m_Collect. keepTransparent also turns non-JPEG
		/// sources into BMP and enables alpha extraction.
		/// </summary>
		[SecurityCritical]
		public ImageObject(Image image, PDFObjectCollection objs, bool keepTransparent)
            : this()
        {
            MemoryStream ms = new MemoryStream();
			m_Collect = objs;
			m_Image = image;
			m_Format = GetImageType(image, keepTransparent);
			ResaveImageMemory(image, ms, m_Format);
			CreateImageObject(image, ms, keepTransparent);
		}
        #endregion

        /// <summary>
        /// An Image argument matches when its hash code equals the stored image's hash code.
        /// Another ImageObject matches when its stored Image is Equal to this one. Anything else
        /// returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Image)
            {
                return (m_Image.GetHashCode() == obj.GetHashCode());
            }

            if (!(obj is ImageObject)) { return false; }

            return m_Image.Equals(((ImageObject)obj).m_Image);
        }

		public sealed override int GetHashCode()
        {
            return base.GetHashCode();
        }

		protected ImageType GetFormat(Image image)
		{
			return GetImageType(image, false);
		}

		/// <summary>
		/// BMP and MemoryBmp always give BMP, and GIF always gives GIF. For example, a PNG gives
		/// JPEG when keepTransparent is false and BMP when it is true. A JPEG gives JPEG in both
		/// cases.
		/// </summary>
		private ImageType GetImageType(Image image, bool keepTransparent)
		{
			ImageFormat format = image.RawFormat;
			if (format.Equals(ImageFormat.MemoryBmp) || format.Equals(ImageFormat.Bmp))
			{
				return ImageType.BMP;
			}
			else if (format.Equals(ImageFormat.Gif))
			{
				return ImageType.GIF;
			}

			// 透過情報を保持する場合、JPEG 以外は BMP にする
			if (keepTransparent && !format.Equals(ImageFormat.Jpeg))
            {
                return ImageType.BMP;
            }

			// それ以外の場合は JPEG
			return ImageType.JPEG;
		}

		/// <summary>
		/// 画像を指定された形式でストリームに保存し直す。
		/// image: 画像
		/// ostr: 出力先のストリーム
		/// format: 保存する画像形式 (BMP、GIF 以外は JPEG として保存する)
		/// </summary>
		protected void ResaveImageMemory(Image image, Stream ostr, ImageType format)
		{
			// All three encoders receive the same single parameter: Quality set to 90.
			EncoderParameters ep = new EncoderParameters(1);
			ep.Param[0] = new EncoderParameter(Encoder.Quality, 90L);
			ImageCodecInfo iice;
			if (format.Equals(ImageType.BMP))
			{
				iice = GetImageDecoder("image/bmp");
				image.Save(ostr, iice, ep);
			}
			else if (format.Equals(ImageType.GIF))
			{
				iice = GetImageDecoder("image/gif");
				image.Save(ostr, iice, ep);
			}
			else
			{
				// Keeps m_Format equal to the format actually written whenever this fallback
				// branch runs.
				m_Format = ImageType.JPEG;
				iice = GetImageDecoder("image/jpeg");
				image.Save(ostr, iice, ep);
			}
			// Rewinds the stream so that the parser reads from the first byte.
			ostr.Seek(0, SeekOrigin.Begin);
		}

		/// <summary>
		/// Searches the installed GDI+ encoders for an exact, case-sensitive MIME type match and
		/// returns null if none matches.
		/// </summary>
		private static ImageCodecInfo GetImageDecoder(string mimeType)
        {
		    return ImageCodecInfo.GetImageEncoders()
                .FirstOrDefault(x => string.Equals(x.MimeType, mimeType, StringComparison.Ordinal));
		}

		protected void UpdateImageData(Stream istr)
		{
			// No image and keepTransparent false are passed, so only the dictionary and stream
			// data are rebuilt.
			CreateImageObject(null, istr, false);
		}

		[SecurityCritical]
		private void CreateImageObject(Image image, Stream stream, bool keepTransparent)
		{
			IImageHelper imageProvider;

			ImageParameters imageParameters = new ImageParameters();
			stream.Position = 0;

			Dictionary["Type"] = "/XObject";
			Dictionary["Subtype"] = "/Image";

			GC.Collect();

			if (m_Format == ImageType.GIF)
			{
				// GIF pixel data is packed palette indices, stored for Flate. The palette goes
				// into its own BinaryStreamObject and is referenced from ColorSpace.
				m_MemoryStream = new MemoryStream();

				//Transparent
				ArrayObject ao2;

				imageProvider = new GifImageHelper();
				imageParameters = imageProvider.LoadImageParameters(stream);

				m_FilterType = enum_FilterType.Flate;

				BinaryStreamObject p = new BinaryStreamObject(imageParameters.colorspace);
				m_ColorSpace = imageParameters.colorspace;
				m_Collect.Add(p);
				Dictionary["ColorSpace"] = new ReferenceObject(p);

				// A TransparentIndex of -1 means no transparency flag was set. Otherwise, a
				// colour-key Mask range running from that index to the same index hides exactly
				// one palette entry.
				if (imageParameters.TransparentIndex != -1)
				{
					ao2 = new ArrayObject(new object[] { imageParameters.TransparentIndex, imageParameters.TransparentIndex });
					Dictionary["Mask"] = ao2;
				}

				m_MemoryStream.Write(imageParameters.data, 0, imageParameters.data.Length);
			}
			else if (m_Format == ImageType.JPEG)
			{
				// The encoded JPEG stream itself becomes the object's data without re-encoding.
				// The cast needs a MemoryStream, which both callers pass.
				m_FilterType = enum_FilterType.DCTDecode;
				Dictionary["Filter"] = "/DCTDecode";
				imageProvider = new JpegImageHelper();
				imageParameters = imageProvider.LoadImageParameters(stream);

				stream.Position = 0;
				m_MemoryStream = (MemoryStream)stream;
			}
			else if (m_Format == ImageType.BMP)
			{
				// The BMP helper returns top-down RGB rows, three bytes per pixel, which are
				// copied into a new stream for Flate.
				m_MemoryStream = new MemoryStream();
				m_FilterType = enum_FilterType.Flate;
				imageProvider = new BmpImageHelper();
				imageParameters = imageProvider.LoadImageParameters(stream);
				m_MemoryStream.Write(imageParameters.data, 0, imageParameters.data.Length);
			}
			else
			{
				throw new Exception.ErrUnrecognizedImageFormat("Not a recognized Image Format.");
			}

			Dictionary["Width"] = width2 = imageParameters.width;
			Dictionary["Height"] = height2 = imageParameters.height;
			Dictionary["BitsPerComponent"] = m_BPC = imageParameters.bpc;

			// GIF 以外
			if (1 == imageParameters.colorspace.Length)
			{
				m_ColorSpace = imageParameters.colorspace;
				if (imageParameters.colorspace[0] == 1)
				{
					Dictionary["ColorSpace"] = @"/DeviceGray";
				}
				else if (imageParameters.colorspace[0] == 3)
				{
					Dictionary["ColorSpace"] = @"/DeviceRGB";
				}
				else
				{
					Dictionary["ColorSpace"] = @"/DeviceCMYK";
				}
			}

			Dictionary["BitsPerComponent"] = m_BPC = imageParameters.bpc;

			// 透過情報の抽出
			if (keepTransparent)
			{
				// Alpha is extracted only when the original image is a Bitmap in 32bpp ARGB;
				// otherwise pixelBuffer keeps its previous value.
				Bitmap bmp = image as Bitmap;
				if (bmp != null)
				{
					if (bmp.PixelFormat == PixelFormat.Format32bppArgb)
					{
						pixelBuffer = new PixelBuffer((int)imageParameters.width, (int)imageParameters.height);
						Stream b2 = pixelBuffer.GetMemoryStream();
						int height4 = bmp.Height;
						int width3 = bmp.Width;
						copyARGB(bmp, b2, height4, width3);
					}
				}
			}
		}

		/// <summary>
		/// Locks the bitmap as 32bpp ARGB, whose bytes lie in memory in B, G, R, A order, and
		/// copies one row at a time. It writes every fourth byte starting at offset 3, which is the
		/// alpha byte of each pixel. For example, width 2 gives stride 8, so bytes 3 and 7 are
		/// written. The target is then rewound and the bits unlocked.
		/// </summary>
		static void copyARGB(Bitmap bmp, Stream b, int height, int width)
		{
			BitmapData bitmapData = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			byte[] array = new byte[width * 4];
			long curPos = bitmapData.Scan0.ToInt64();
			int stride = bitmapData.Stride;
			for (int i = 0; i < height; i++)
			{
				Marshal.Copy(new IntPtr(curPos), array, 0, stride);
				for (int j = 3; j < stride; j += 4)
				{
					b.WriteByte(array[j]);
				}
				curPos += stride;
			}
			b.Seek(0L, SeekOrigin.Begin);
			bmp.UnlockBits(bitmapData);
		}

		/// <summary>
		/// Read may return fewer bytes than asked for, so the loop repeats until count bytes have
		/// been consumed. A count of zero or below reads nothing.
		/// </summary>
		private static void SkipBytes(Stream istr, int count)
		{
			while (count > 0)
			{
				byte[] array = new byte[count];
				count -= istr.Read(array, 0, count);
			}
		}

		#region Internal structures
		/// <summary>
		/// Scans JPEG markers until the first marker listed in SOF_MARKER, then takes height, width
		/// and component count from it. bpc is fixed at 8 and data stays null because the JPEG
		/// bytes are embedded unchanged.
		/// </summary>
		internal class JpegImageHelper : IImageHelper
		{
			static int MARKER_UNKNOWN = -1;
			static int MARKER_TYPE_SOF = 0;
			static int[] SOF_MARKER = new int[] { 192, 193, 194 };
			static int MARKER_TYPE_IGNORE = 1;
			static int[] IGNORE = new int[] { 195, 197, 198, 199, 200, 201, 202, 203, 205, 206, 207 };
			static int MARKER_TYPE_NOPARAM = 2;
			static int[] NOPARAM = new int[] { 208, 209, 210, 211, 212, 213, 214, 215, 216, 1 };
			static int APP0_MARKER = 224;
			static int APP14_MARKER = 238;
			static byte[] JFIF_HEADER = new byte[] { 74, 70, 73, 70, 0 };

			/// <summary>
			/// マーカーの長さ (2 バイト) を読み込む。
			/// </summary>
			/// <param name="istr">入力ストリーム</param>
			private int GetMarkerLength(Stream istr)
			{
				// Reads two bytes big-endian; for example, 0x01 0x2C gives 300. The same read also
				// serves for dimensions and densities.
				return (istr.ReadByte() << 8) + istr.ReadByte();
			}

			/// <summary>
			/// The tables are checked in this order: SOF, then NOPARAM, then IGNORE. Codes found in
			/// none of them return MARKER_UNKNOWN, and the caller skips those by their length.
			/// </summary>
			private int MarkerType(int marker)
			{
				for (int i = 0; i < SOF_MARKER.Length; i++)
				{
					if (marker == SOF_MARKER[i]) { return MARKER_TYPE_SOF; }
				}
				for (int i = 0; i < NOPARAM.Length; i++)
				{
					if (marker == NOPARAM[i]) { return MARKER_TYPE_NOPARAM; }
				}
				for (int i = 0; i < IGNORE.Length; i++)
				{
					if (marker == IGNORE[i]) { return MARKER_TYPE_IGNORE; }
				}
				return MARKER_UNKNOWN;
			}

			public ImageParameters LoadImageParameters(Stream istr)
			{
				ImageParameters imageInfo = new ImageParameters();
				imageInfo.type = ImageType.JPEG;
				imageInfo.bpc = 8;

				// Every marker processed outside the APP0 branch clears this flag. The special
				// APP0 handling therefore runs only when APP0 is the first marker read.
				bool jFIF = true;
				while (true)
				{
					// Bytes other than 0xFF are passed over one at a time while looking for the
					// next marker.
					if (0xFF == istr.ReadByte())
					{
						int marker = istr.ReadByte();
						int markerLength;
						if (jFIF && marker == APP0_MARKER)
						{
							jFIF = false;
							markerLength = GetMarkerLength(istr);
							// The length field counts its own two bytes, hence the -2 when
							// skipping the rest of the segment.
							if (markerLength < 16)
							{
								SkipBytes(istr, markerLength - 2);
							}
							else
							{
								byte[] header = new byte[JFIF_HEADER.Length];
								int n = istr.Read(header, 0, header.Length);
								if (n != header.Length)
								{
									throw new Exception.ErrUnrecognizedImageFormat("Corrupted JFIF marker.");
								}
								bool found = true;
								for (int k = 0; k < header.Length; ++k)
								{
									if (header[k] != JFIF_HEADER[k])
									{
										found = false;
										break;
									}
								}
								if (!found)
								{
									SkipBytes(istr, markerLength - 2 - header.Length);
								}
								else
								{
									// Skips two bytes, then reads one unit byte and two 16-bit
									// densities. That is 2 + 1 + 2 + 2 = 7 bytes past the
									// identifier, which the final skip subtracts.
									SkipBytes(istr, 2);
									int unitsType = istr.ReadByte();
									int density = GetMarkerLength(istr);
									int density2 = GetMarkerLength(istr);
									SkipBytes(istr, markerLength - 2 - header.Length - 7);
								}
							}
						}
						else
						{
							// Reads the segment into a buffer. If it holds more than 12 bytes and
							// its first five read as "adobe" in any case, the scan jumps ahead to
							// the next SOF marker, which the code below then handles. Any other
							// text throws.
							if (marker == APP14_MARKER)
							{
								markerLength = GetMarkerLength(istr);
								byte[] data = new byte[markerLength];
								for (int k = 0; k < markerLength; k++)
								{
									data[k] = (byte)istr.ReadByte();
								}
								if (data.Length > 12)
								{
									string app14 = System.Text.Encoding.ASCII.GetString(data, 0, 5);
									if (app14.ToLower() == "adobe")
									{
										do
										{
											if (0xFF == istr.ReadByte())
											{
												marker = istr.ReadByte();
											}
										} while (MarkerType(marker) != MARKER_TYPE_SOF);
										jFIF = false;
									}
									else
									{
										throw new Exception.ErrUnrecognizedImageFormat("Not a supported Jpeg File.");
									}
								}
							}

							jFIF = false;
							int markerType = MarkerType(marker);
							if (markerType == MARKER_TYPE_SOF)
							{
								// Skips the segment length and requires a precision byte of 8. The
								// frame header stores height before width, and the component count
								// byte follows them.
								SkipBytes(istr, 2);
								if (istr.ReadByte() != 8)
								{
									throw new Exception.ErrUnrecognizedImageFormat("Must have 8 bits per component.");
								}
								imageInfo.height = GetMarkerLength(istr);
								imageInfo.width = GetMarkerLength(istr);
								imageInfo.colorspace = new byte[1];
								imageInfo.colorspace[0] = (byte)istr.ReadByte();
								break;
							}
							else if (markerType == MARKER_TYPE_IGNORE)
							{
								// Markers listed in IGNORE are rejected instead of skipped.
								throw new Exception.ErrUnrecognizedImageFormat("Unsupported JPEG marker: " + marker);
							}
							else if (markerType != MARKER_TYPE_NOPARAM)
							{
								// Unknown markers are skipped by their own length; NOPARAM markers
								// have no length field to read.
								SkipBytes(istr, GetMarkerLength(istr) - 2);
							}
						}
					}
				}
				imageInfo.data = null;
				return imageInfo;
			}
		}

		/// <summary>
		/// Decodes the stream with GDI+. A non-24bpp image is drawn onto a new 24bpp bitmap, which
		/// then overwrites the input stream, so ReadPixelData always parses 24-bit rows. The
		/// caller's stream is changed in place and must be writable and resizable, as the
		/// MemoryStream from ResaveImageMemory is.
		/// </summary>
		internal class BmpImageHelper : IImageHelper
		{
			ImageParameters m_Params = new ImageParameters();
			public ImageParameters LoadImageParameters(Stream istr)
			{
				Bitmap bitmap = new Bitmap(istr);
				int width = bitmap.Width;
				int height = bitmap.Height;
				byte[] data = new byte[width * height * 3];
				if (!bitmap.PixelFormat.Equals(PixelFormat.Format24bppRgb))
				{
					Image image = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format24bppRgb);
					using (Graphics graphics = Graphics.FromImage(image))
					{
						graphics.PageUnit = GraphicsUnit.Pixel;
						graphics.DrawImage(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
						graphics.Dispose();
					}
					istr.SetLength(0);
					image.Save(istr, ImageFormat.Bmp);
					image.Dispose();
				}
				data = ReadPixelData(istr, width, height);
				m_Params.width = width;
				m_Params.height = height;
				m_Params.colorspace = new byte[]
				{
					3
				};
				m_Params.bpc = 8;
				m_Params.data = data;
				return m_Params;
			}

			/// <summary>
			/// BMP の画素データを上から下への RGB の並びに変換して取り出す。
			/// </summary>
			private byte[] ReadPixelData(Stream stream, int width, int height)
			{
				// Reads the pixel-data offset at byte 10 of the BMP file header. It then walks the
				// data backwards three bytes at a time, skipping row padding at each row boundary.
				// BMP rows run bottom-up in B, G, R order, so this yields top-down RGB. For width
				// 1 and height 1, raw B G R pad becomes R G B. Padding is (4 - width*3 % 4) % 4;
				// for example, width 5 gives 15 % 4 = 3 and padding 1.
				byte[] pixels = new byte[width * height * 3];
				int row = 0;
				int rowBytes = 3 * width;
				int padding = (4 - width * 3 % 4) % 4;
				int written = 0;

				stream.Seek(10L, SeekOrigin.Begin);
				uint dataOffset = ReadUInt32(stream);
				byte[] raw = new byte[width * height * 3 + padding * height];
				stream.Seek(dataOffset, SeekOrigin.Begin);
				stream.Read(raw, 0, (int)(stream.Length - dataOffset));

				// 末尾からたどり、BGR を RGB に並べ替えながら行の上下を入れ替える
				for (int pos = (int)(stream.Length - dataOffset - 1L); pos >= 0; pos -= 3)
				{
					if (written % rowBytes == 0)
					{
						pos -= padding;
					}
					if (pos < 0)
					{
						break;
					}
					if (written % rowBytes == 0)
					{
						row++;
					}
					pixels[row * rowBytes - 1 - written % rowBytes] = raw[pos - 2];
					written++;
					pixels[row * rowBytes - 1 - written % rowBytes] = raw[pos - 1];
					written++;
					pixels[row * rowBytes - 1 - written % rowBytes] = raw[pos];
					written++;
				}
				return pixels;
			}

			/// <summary>
			/// Little-endian; for example, bytes 36 00 00 00 give 54.
			/// </summary>
			private uint ReadUInt32(Stream stream)
			{
				byte b1 = (byte)stream.ReadByte();
				byte b2 = (byte)stream.ReadByte();
				byte b3 = (byte)stream.ReadByte();
				byte b4 = (byte)stream.ReadByte();
				return (uint)b4 << 24 | (uint)b3 << 16 | (uint)b2 << 8 | b1;
			}
		}

		/// <summary>
		/// Reads the header, the logical screen descriptor and any global colour table, then walks
		/// the blocks until the trailer or an unknown tag. Each image descriptor overwrites size,
		/// palette, bpc and data in m_Params, and each graphic control extension overwrites
		/// TransparentIndex. With several frames, the last ones read are returned.
		/// </summary>
		internal class GifImageHelper : IImageHelper
		{
			int backgroundColorIndex;		// 背景色のインデックス
			bool hasGlobalColorTable;		// グローバルカラーテーブルの有無
			bool hasLocalColorTable;		// ローカルカラーテーブルの有無

			int localColorTableSize;		// ローカルカラーテーブルのサイズ
			int globalColorTableBits;		// グローバルカラーテーブルのビット数
			int pixelAspectRatio;			// ピクセルの縦横比
			bool interlaced;				// インターレースであるかどうか

			protected byte[] pixelData;
			protected byte[] globalColorTable;

			//内部状態
			protected static readonly int MaxCodeCount = 1 << 12;     // 最大 LZW コード数。
			/// <summary>
			/// A data sub-block has a one-byte size, so it holds at most 255 bytes.
			/// </summary>
			protected byte[] blockBuffer = new byte[256];// ブロックバッファ。

			private ImageParameters m_Params = new ImageParameters();
			public ImageParameters LoadImageParameters(Stream istr)
			{
				m_Params.type = ImageType.GIF;
				ReadSignature(istr);
				ReadBlocks(istr);
				return m_Params;
			}

			/// <summary>
			/// GIF のヘッダとスクリーン記述子を読み込む。
			/// </summary>
			protected void ReadSignature(Stream istr)
			{
				// Accepts any six-byte header beginning with "GIF8", which covers both 87a and
				// 89a.
				string gifFileErrMsg = "";
				for (int i = 0; i < 6; ++i)
				{
					gifFileErrMsg += (char)istr.ReadByte();
				}

				if (!gifFileErrMsg.StartsWith("GIF8"))
				{
					throw new Exception.ErrUnrecognizedImageFormat("Gif signature nor found.");
				}

				ReadLogicalScreenDescriptor(istr);

				if (hasGlobalColorTable)
				{
					globalColorTable = ReadColorTable(istr, globalColorTableBits);
				}
			}

			/// <summary>
			/// スクリーン記述子を読み込む。
			/// </summary>
			protected void ReadLogicalScreenDescriptor(Stream istr)
			{
				// スクリーン幅 2 バイト
				ReadUInt16(istr);
				// スクリーン高 2 バイト
				ReadUInt16(istr);
				// 内部値を取り出す
				int bits = istr.ReadByte();
				// グローバルカラーテーブルの有無
				hasGlobalColorTable = (bits & 0b_1000_0000) != 0;
				// グローバルカラーテーブルのビット数
				globalColorTableBits = (bits & 0b_0000_0111) + 1;
				// バックグラウンド色インデックス
				backgroundColorIndex = istr.ReadByte();
				// ピクセルの縦横比
				pixelAspectRatio = istr.ReadByte();
			}

			/// <summary>
			/// GIF データストリームの本体を読み込む。
			/// </summary>
			/// <param name="istr" >入力ストリーム</param>
			protected void ReadBlocks(Stream istr)
			{
				bool finish = false;
				while (!finish)
				{
					int tag = istr.ReadByte();
					switch (tag)
					{
						case 0x21:      // 拡張ブロック
							int label = istr.ReadByte();
							switch (label)
							{
								case 0xf9: // 拡張グラフィック制御
									ReadGraphicControlExtension(istr);
									break;
								case 0xff:  // アプリケーション拡張
									ReadDataBlock(istr);
									SkipDataBlocks(istr);
									break;
								default:    // 不明(Commentはここ）
									SkipDataBlocks(istr);
									break;
							}
							break;
						case 0x2c: // 画像記述子
							ReadImageDescriptor(istr);
							break;

						case 0x3b: // トレーラー
						default:   // 不明。
							finish = true;
							break;
					}
				}
			}

			/// <summary>
			/// 画像記述子ブロックを読み込む。
			/// </summary>
			/// <param name="istr">in: 入力ストリーム</param>
			protected void ReadImageDescriptor(Stream istr)
			{
				// 画像左上隅位置
				ReadUInt16(istr);
				ReadUInt16(istr);
				// 画像サイズ
				m_Params.width = ReadUInt16(istr);
				m_Params.height = ReadUInt16(istr);
				// 属性値を取得
				int flags = istr.ReadByte();
				// カラーテーブルの有無
				hasLocalColorTable = (flags & (1 << 7)) != 0;
				// インターレースの有無（インターレースだと表示順が変わる）
				interlaced = (flags & (1 << 6)) != 0;
				// カラーテーブルのサイズ
				localColorTableSize = 2 << (flags & 0x07);
				// bpc comes from the global table size unless a local table exists. For example,
				// local size bits 2 mean 3 bits, 8 entries and bpc 4; localColorTableSize is then
				// 2 << 2 = 8.
				m_Params.bpc = GetBitsForSize(globalColorTableBits);
				// カラーテーブルが有る場合は
				if (hasLocalColorTable)
				{
					// カラーテーブルの読み込み
					m_Params.colorspace = ReadColorTable(istr, (flags & 0x07) + 1);
					m_Params.bpc = GetBitsForSize((flags & 0x07) + 1);
				}
				else
				{
					// 無い場合はグローバルカラーテーブルを使う
					m_Params.colorspace = globalColorTable;
				}

				// 画像データの読み込み
				bool reachedEnd = DecodeLzwImage(istr);

				// データブロックの終端まで読み込んでいない場合は残りを読み飛ばす
				if (!reachedEnd)
				{
					// The decoder stopped before the block terminator, for example at
					// end-of-information, so the remaining sub-blocks are consumed to reach the
					// next block.
					SkipDataBlocks(istr);
				}

				m_Params.data = pixelData;
			}

			/// <summary>
			/// LZW 圧縮された画像データを展開してピクセルデータに格納する。
			/// </summary>
			/// <param name="istr">入力ストリーム</param>
			/// <returns>データブロックの終端まで読み込んだ場合は true</returns>
			protected bool DecodeLzwImage(Stream istr)
			{
				const int NullCode = -1;

				int pixelCount = (int)(m_Params.width * m_Params.height);
				bool reachedEnd = false;

				// LZW デコード用のテーブルとスタック
				short[] prefix = new short[MaxCodeCount];
				byte[] suffix = new byte[MaxCodeCount];
				byte[] pixelStack = new byte[MaxCodeCount + 1];

				// Rows are padded to whole bytes; for example, width 10 at bpc 4 gives (40 + 7) /
				// 8 = 5 bytes per row.
				int lineWidth = (int)(m_Params.width * m_Params.bpc + 7f) / 8;
				pixelData = new byte[(int)(lineWidth * m_Params.height)];

				// インターレース用
				int pass = 1;
				int lineStep = interlaced ? 8 : 1;
				int line = 0;
				int column = 0;

				// LZW 初期化
				int dataSize = istr.ReadByte();
				// codeSize starts at dataSize + 1 and codes may be at most 12 bits, so anything
				// above 11 is rejected. For example, dataSize 8 gives clear code 256, end code
				// 257, first free entry 258 and a 9-bit start.
				if (dataSize > 11)
				{
					throw new Exception.ErrUnrecognizedImageFormat("Invalid LZW minimum code size.");
				}
				int clearCode = 1 << dataSize;
				int endOfInformation = clearCode + 1;
				int available = clearCode + 2;
				int oldCode = NullCode;
				int codeSize = dataSize + 1;
				int codeMask = (1 << codeSize) - 1;
				for (int i = 0; i < clearCode; i++)
				{
					prefix[i] = 0;
					suffix[i] = (byte)i;
				}

				int datum = 0;
				int bits = 0;
				int count = 0;
				int blockIndex = 0;
				int top = 0;
				int first = 0;

				int pixelIndex = 0;
				while (pixelIndex < pixelCount)
				{
					// An empty stack means the next code must be decoded before another pixel can
					// be written.
					if (top == 0)
					{
						if (bits < codeSize)
						{
							// ビットが足りなければブロックから読み込む
							if (count == 0)
							{
								count = ReadDataBlock(istr);
								// A zero-length terminator or end of stream ends decoding, and the
								// terminator has already been consumed.
								if (count <= 0)
								{
									reachedEnd = true;
									break;
								}
								blockIndex = 0;
							}
							// Each new byte is shifted above the bits already held, so codes come
							// out least-significant first.
							datum += (blockBuffer[blockIndex] & 255) << bits;
							bits += 8;
							blockIndex++;
							count--;
							continue;
						}

						// コードを取り出す
						int code = datum & codeMask;
						datum >>= codeSize;
						bits -= codeSize;

						if (code > available || code == endOfInformation)
						{
							break;
						}

						// 辞書の再初期化
						if (code == clearCode)
						{
							codeSize = dataSize + 1;
							codeMask = (1 << codeSize) - 1;
							available = clearCode + 2;
							oldCode = NullCode;
							continue;
						}

						// The first code after a clear is output as its literal and becomes the
						// previous code.
						if (oldCode == NullCode)
						{
							pixelStack[top++] = suffix[code];
							oldCode = code;
							first = code;
							continue;
						}

						int inCode = code;
						// The code is not yet in the table. Its string is the previous string plus
						// that string's first pixel, so first is pushed and the previous code is
						// expanded.
						if (code == available)
						{
							pixelStack[top++] = (byte)first;
							code = oldCode;
						}

						// Walks the prefix chain from the last pixel backwards. Popping the stack
						// therefore writes the pixels in order.
						while (code > clearCode)
						{
							pixelStack[top++] = suffix[code];
							code = prefix[code];
						}

						first = suffix[code] & 255;
						if (available >= MaxCodeCount)
						{
							break;
						}
						pixelStack[top++] = (byte)first;

						// 辞書に追加
						prefix[available] = (short)oldCode;
						suffix[available] = (byte)first;
						available++;
						// The code width grows when the next free entry reaches a power of two.
						// For example, at 9 bits, with mask 511 and available 512, the width
						// becomes 10 and the mask 511 + 512 = 1023.
						if ((available & codeMask) == 0 && available < MaxCodeCount)
						{
							codeSize++;
							codeMask += available;
						}
						oldCode = inCode;
					}

					// スタックからピクセルを取り出して書き込む
					top--;
					pixelIndex++;
					SetPixel(lineWidth, column, line, pixelStack[top]);
					column++;
					// Interlaced rows go in four passes: every 8th row from 0, every 8th from 4,
					// every 4th from 2, then every 2nd from 1. Passes that start beyond the height
					// are skipped; for example, height 3 goes from pass 2 (row 4) straight to row
					// 2. After the last pass, line is pinned to the last row with step 0.
					if (column >= m_Params.width)
					{
						column = 0;
						line += lineStep;
						if (line >= m_Params.height)
						{
							if (interlaced)
							{
								do
								{
									pass++;
									switch (pass)
									{
										case 2:
											line = 4;
											break;
										case 3:
											line = 2;
											lineStep = 4;
											break;
										case 4:
											line = 1;
											lineStep = 2;
											break;
										default:
											line = (int)m_Params.height - 1;
											lineStep = 0;
											break;
									}
								} while (line >= m_Params.height);
							}
							else
							{
								line = (int)m_Params.height - 1;
								lineStep = 0;
							}
						}
					}
				}
				return reachedEnd;
			}

			/// <summary>
			/// ピクセルデータの指定位置に色インデックスを書き込む。
			/// </summary>
			/// <param name="lineWidth">1 行のバイト数</param>
			/// <param name="x">列</param>
			/// <param name="y">行</param>
			/// <param name="index">色インデックス</param>
			protected void SetPixel(int lineWidth, int x, int y, int index)
			{
				int pos;
				if (m_Params.bpc == 8)
				{
					pos = x + (int)m_Params.width * y;
					pixelData[pos] = (byte)index;
					return;
				}
				int bytePos = lineWidth * y + x / (8 / m_Params.bpc);
				int value = index << 8 - m_Params.bpc * (x % (8 / m_Params.bpc)) - m_Params.bpc;
				pixelData[bytePos] |= (byte)value;
			}

			/// <summary>
			/// 拡張グラフィック制御ブロックを読み込む。
			/// </summary>
			/// <param name="istr">入力ストリーム</param>
			protected void ReadGraphicControlExtension(Stream istr)
			{
				// Block Size：読み飛ばす
				istr.ReadByte();
				// フラグ
				int flags = istr.ReadByte();
				// ディレイ：読み飛ばす
				ReadUInt16(istr);
				// 透過色のインデックス
				int transparentIndex = istr.ReadByte();
				m_Params.TransparentIndex = (flags & 0x01) != 0 ? transparentIndex : -1;
				// ターミネータ：読み飛ばす
				istr.ReadByte();
			}

			/// <summary>
			/// データブロックを 1 つ読み込み、ブロックバッファに格納する。
			/// </summary>
			/// <param name="istr">入力ストリーム</param>
			/// <returns>読み込んだバイト数</returns>
			protected int ReadDataBlock(Stream istr)
			{
				// データブロックのバイト数
				int count = istr.ReadByte();
				if (count <= 0)
				{
					return count = 0;
				}
				// データブロックを読み込む
				for (int x = 0; x < count; x++)
				{
					int dataByte = istr.ReadByte();
					if (dataByte < 0)
					{
						return count = x;
					}
					blockBuffer[x] = (byte)dataByte;
				}
				return count;
			}

			/// <summary>
			/// 終端子が来るまでデータブロックを読み飛ばす。
			/// </summary>
			/// <param name="istr">入力ストリーム</param>
			protected void SkipDataBlocks(Stream istr)
			{
				int blockSize;
				do
				{
					blockSize = ReadDataBlock(istr);
				} while (blockSize > 0);
			}


			/// <summary>
			/// ローカルカラーかグローバルカラーテーブルを読み込む。
			/// </summary>
			/// <param name="istr">入力ストリーム</param>
			/// <param name="len">色深度</param>
			/// <returns>カラーテーブルへの参照</returns>
			protected byte[] ReadColorTable(Stream istr, int len)
			{
				int count = 1 << len;
				int readBytes = 3 * count;
				len = GetBitsForSize(len);

				byte[] colorarr = new byte[(1 << len) * 3];

				istr.Read(colorarr, 0, readBytes);
				return colorarr;
			}

			/// <summary>
			/// GIF 色深度。
			/// </summary>
			protected static int GetBitsForSize(int d)
			{
				switch (d)
				{
					case 3:
						return 4;
					default:
						return 8;
					case 1:
					case 2:
					case 4:
						return d;
				}
			}

			private static int ReadUInt16(Stream istr)
			{
				// C# evaluates operands left to right, so the first byte read is the low byte.
				return istr.ReadByte() | istr.ReadByte() << 8;
			}
		}



		/// <summary>
		/// 画像のパラメータが格納されています
		/// </summary>
		[EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public class ImageParameters
		{
			public float width, height;
			public byte[] colorspace;
			public int bpc;
			public ImageType type;
			public int streamLength, TransparentIndex = -1;
			public byte[] data;
		}

		// 以下、Image 固有の情報を得たり作るための Interface 群
		[EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public interface IImageHelper
		{
			ImageParameters LoadImageParameters(System.IO.Stream istr);
		}
		#endregion
	}
}

/// <summary>
/// Hands out object numbers 1, 2, 3 and so on. After SetCurrent(5), the next call to Next returns
/// 6.
/// </summary>
internal class ObjectNumberSource
{
	// id(番号)を管理するクラス
	private int m_Current = 1;
	public int Next()
	{
		// 0 番はないので使わないように1から始める
		return m_Current++;
	}
	internal void SetCurrent(int number)
	{
		// 指定された番号の次から連番を振る
		m_Current = number + 1;
	}
}
