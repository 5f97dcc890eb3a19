/*
 * Paints row header cells as buttons. PaintCell works out colours, a zoomed font and how much
 * width the filter, sort and row selector indicators take. It passes the remaining text rectangle
 * and the full cell rectangle to PaintHeader, then draws those indicators along the cell edges.
 * PaintHeader draws the background through the visual style renderer, a theme handle or a plain
 * fill, then lays out the picture and text inside the shadow border. It draws bevel edges only
 * when no theme was used. Serialization defers to the column header base.
 */
using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Xml;
using FarPoint.Win;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace FarPoint.Win.Spread.CellType
{
	/// <summary>
	/// 行ﾍｯﾀﾞのレンダラークラスです。
	/// </summary>
	[System.ComponentModel.TypeConverter(typeof(RendererTypeConverter))]
	[System.Serializable]
	[System.ComponentModel.Design.Serialization.DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.IRendererCodeDomSerializer, "
		+ "GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457",
		"System.ComponentModel.Design.Serialization.CodeDomSerializer, "
		+ "System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public class RowHeaderRenderer : ColumnHeaderRenderer, ISerializeSupport
	{
		/// <summary>
		/// Fixed inset used instead of shadowSize when a padded text rectangle differs from the
		/// button rectangle: the text area moves 2 pixels right and down, loses 2 from its width
		/// and loses 4 from its height.
		/// </summary>
		private const int DefaultShadowSize = 2;

		/// <summary>
		/// <see cref="RowHeaderRenderer"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public RowHeaderRenderer()
			: base()
		{
		}

		/// <summary>
		/// シリアル化したデータを使用して、<see cref="RowHeaderRenderer"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="info">シリアル化されたデータを格納する情報と、データの送信先ストリームです。</param>
		/// <param name="context">送信先ストリームのコンテキストおよびシリアル化の動作です。</param>
		protected RowHeaderRenderer(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// 行ﾍｯﾀﾞ用のボタンを描画します。
		/// </summary>
		/// <param name="g">描画対象</param>
		/// <param name="r">ボタンの表示矩形</param>
		/// <param name="rectTextIn">テキスト内容の表示矩形</param>
		/// <param name="backColor">背景色</param>
		/// <param name="foreColor">前景色</param>
		/// <param name="font">表示フォント</param>
		/// <param name="halign">水平配置</param>
		/// <param name="valign">垂直配置</param>
		/// <param name="pressed">ﾎﾞﾀﾝが押されているか</param>
		/// <param name="focus">フォーカスがあるか</param>
		/// <param name="text">表示する文字列</param>
		/// <param name="textDown">ﾎﾞﾀﾝが押されているときの文字列</param>
		/// <param name="nAlign">テキストと画像の配置</param>
		/// <param name="textOrientation">テキストの表示方向</param>
		/// <param name="wordWrap">テキストを折り返すか</param>
		/// <param name="shadowSize">影の大きさ</param>
		/// <param name="darkColor">暗色</param>
		/// <param name="lightColor">淡色</param>
		/// <param name="pictUp">ﾎﾞﾀﾝが押されていないときの画像</param>
		/// <param name="pictDown">ﾎﾞﾀﾝが押されているときの画像</param>
		/// <param name="bLocked">ﾛｯｸされているか</param>
		/// <param name="prefix">接頭記号</param>
		/// <param name="style">スタイル</param>
		/// <param name="mouseOver">マウスが重なっているか</param>
		/// <param name="rightToLeft">右から左に表示するか</param>
		public static void PaintHeader(Graphics g, Rectangle r, Rectangle rectTextIn, Color backColor, Color foreColor, Font font, HorizontalAlignment halign, VerticalAlignment valign,
			bool pressed, bool focus, string text, string textDown, ButtonTextAlign nAlign, TextOrientation textOrientation, bool wordWrap, int shadowSize, Color darkColor, Color lightColor,
			Image pictUp, Image pictDown, bool bLocked, System.Drawing.Text.HotkeyPrefix prefix, VisualStyles style, bool mouseOver, bool rightToLeft)
		{
			// Forwards with a null appearance, which the full overload replaces with a default
			// Appearance, and a zoom factor of 1.
			PaintHeader(g, r, rectTextIn, backColor, foreColor, font, halign, valign, pressed, focus, text, textDown, nAlign, textOrientation, wordWrap, shadowSize, darkColor, lightColor, pictUp, pictDown, bLocked, prefix,
				style, mouseOver, rightToLeft, null, 1f);
		}

		/// <summary>
		/// 行ﾍｯﾀﾞ用のボタンを描画します。
		/// </summary>
		/// <param name="g">描画対象</param>
		/// <param name="r">ボタンの表示矩形</param>
		/// <param name="rectTextIn">テキスト内容の表示矩形</param>
		/// <param name="backColor">背景色</param>
		/// <param name="foreColor">前景色</param>
		/// <param name="font">表示フォント</param>
		/// <param name="halign">水平配置</param>
		/// <param name="valign">垂直配置</param>
		/// <param name="pressed">ﾎﾞﾀﾝが押されているか</param>
		/// <param name="focus">フォーカスがあるか</param>
		/// <param name="text">表示する文字列</param>
		/// <param name="textDown">ﾎﾞﾀﾝが押されているときの文字列</param>
		/// <param name="nAlign">テキストと画像の配置</param>
		/// <param name="textOrientation">テキストの表示方向</param>
		/// <param name="wordWrap">テキストを折り返すか</param>
		/// <param name="shadowSize">影の大きさ</param>
		/// <param name="darkColor">暗色</param>
		/// <param name="lightColor">淡色</param>
		/// <param name="pictUp">ﾎﾞﾀﾝが押されていないときの画像</param>
		/// <param name="pictDown">ﾎﾞﾀﾝが押されているときの画像</param>
		/// <param name="bLocked">ﾛｯｸされているか</param>
		/// <param name="prefix">接頭記号</param>
		/// <param name="style">スタイル</param>
		/// <param name="mouseOver">マウスが重なっているか</param>
		/// <param name="rightToLeft">右から左に表示するか</param>
		/// <param name="appearance">外観</param>
		/// <param name="zoomFactor">拡大率</param>
		public static void PaintHeader(Graphics g, Rectangle r, Rectangle rectTextIn, Color backColor, Color foreColor, Font font, HorizontalAlignment halign, VerticalAlignment valign,
			bool pressed, bool focus, string text, string textDown, ButtonTextAlign nAlign, TextOrientation textOrientation, bool wordWrap, int shadowSize, Color darkColor, Color lightColor,
			Image pictUp, Image pictDown, bool bLocked, System.Drawing.Text.HotkeyPrefix prefix, VisualStyles style, bool mouseOver, bool rightToLeft, Appearance appearance, float zoomFactor)
		{
			float sizeX = 0.0f, sizeY = 0.0f;
			float textWidth = 0, textHeight = 0;
			float textX, textY;
			float buttonx, buttony;
			float buttonWidth, buttonHeight;
			float offsetX, offsetY;
			Image pictureSrc = null;
			// The pressed text is used only when the button is pressed and textDown is non-null;
			// otherwise text is shown, so a null textDown never blanks a pressed header.
			string textShow = (pressed && textDown != null) ? textDown : text;
			// Integer DPI scale relative to 96. The cast truncates, so 120 or 144 DPI gives 1 and
			// 192 DPI gives 2. Only the theme-handle path below uses these factors.
			int xFactor = (int)(g.DpiX / 96f);
			int yFactor = (int)(g.DpiY / 96f);
			bool bVisualStything = false;
			if (appearance == null)
			{
				appearance = new Appearance();
			}
			// The device context is held only for the capability query and is released before any
			// further drawing on g, because a Graphics cannot be drawn on while its HDC is out.
			IntPtr h = g.GetHdc();
			// TECHNOLOGY が DT_RASDISPLAY かどうか
			bool bSupportsVT = VisualStyle.GetDeviceCaps(h, 2) == 1;
			g.ReleaseHdc(h);
			// Visual styles are considered only on a raster display; on other devices the
			// VisualStyleRenderer path is skipped and the theme-handle branch below is tried
			// instead.
			if (bSupportsVT)
			{
				bVisualStything = VisualStyle.UseVisualStyles(Application.VisualStyleState, style);
			}

			if (bVisualStything && bSupportsVT)
			{
				// Focus takes priority over pressed here, so a focused pressed header is drawn in
				// the hot state.
				VisualStyleElement elem = focus ? VisualStyleElement.Header.Item.Hot : (pressed ? VisualStyleElement.Header.Item.Pressed : VisualStyleElement.Header.Item.Normal);
				// If the current theme lacks the header element, bVisualStything is cleared so the
				// plain background fill below runs instead.
				if (VisualStyleRenderer.IsElementDefined(elem))
				{
					VisualStyleRenderer vsRenderer = new VisualStyleRenderer(elem);
					// The bitmap is created with width and height swapped, because the header item
					// background is drawn into it and then rotated 90 degrees: a 100x20 row header
					// rect yields a 20x100 bitmap that turns back into 100x20.
					Bitmap returning = new Bitmap(r.Height, r.Width);
					using (Graphics tempG = Graphics.FromImage(returning))
					{
						vsRenderer.DrawBackground(tempG, new Rectangle(0, 0, r.Height, r.Width));
						// Right-to-left uses a plain 90-degree rotation and left-to-right adds a
						// horizontal flip, so the two layouts are mirror images of each other.
						if (rightToLeft)
						{
							returning.RotateFlip(RotateFlipType.Rotate90FlipNone);
						}
						else
						{
							returning.RotateFlip(RotateFlipType.Rotate90FlipX);
						}
						// The grayscale copy is a separate bitmap and is disposed right after
						// drawing; returning itself is disposed after the Graphics on it is
						// released.
						if (appearance.IsGrayscale)
						{
							Bitmap copy = ElementWindowless.ToGrayscale(returning);
							g.DrawImage(copy, r, new Rectangle(0, 0, r.Width, r.Height), GraphicsUnit.Pixel);
							copy.Dispose();
						}
						else
						{
							g.DrawImage(returning, r, new Rectangle(0, 0, r.Width, r.Height), GraphicsUnit.Pixel);
						}
					}
					returning.Dispose();
				}
				else
				{
					bVisualStything = false;
				}
			}
			else
			{
				// Fallback theme path. It runs only on Win32NT at or above the cutoff version when
				// the style is not Off, and draws with the shared header theme handle through
				// native calls.
				PlatformID uos = Environment.OSVersion.Platform;
				Version osVersion = Environment.OSVersion.Version;
				Version disableCutoff = new Version("5.1.2600.0");
				// Before 5.1.2600.0 seems corrupt things
				if (osVersion >= disableCutoff && uos == PlatformID.Win32NT && style != VisualStyles.Off)
				{
					IntPtr hTheme = IntPtr.Zero;
					bVisualStything = ThemedButton.SharedTheme.IsThemeActive;
					if (bVisualStything)
					{
						if (bVisualStything)
						{
							// The handle comes from the column header renderer's shared theme; a
							// zero handle turns visual styling off, so the plain fill is used
							// instead.
							hTheme = ColumnHeaderRenderer.headerTheme.hTheme;
							if (hTheme.Equals(IntPtr.Zero))
							{
								bVisualStything = false;
							}
						}
					}
					if (bVisualStything)
					{
						// Destination and clip rectangles are built with width and height swapped
						// for the same rotate-after-draw approach, then scaled by the integer DPI
						// factors. For example, with both factors at 2, a 100x20 header gives
						// rd.right 40 and rd.bottom 200.
						VisualStyle.RECT rd;
						rd.left = 0;
						rd.top = 0;
						rd.bottom = r.Width;
						rd.right = r.Height;
						VisualStyle.RECT rc;
						rc.left = 0;
						rc.top = 0;
						rc.bottom = Convert.ToInt32(g.ClipBounds.Right);
						rc.right = Convert.ToInt32(g.ClipBounds.Bottom);
						rd.left *= xFactor;
						rd.top *= yFactor;
						rd.bottom *= yFactor;
						rd.right *= xFactor;
						rc.left *= xFactor;
						rc.top *= yFactor;
						rc.bottom *= yFactor;
						rc.right *= xFactor;
						Bitmap temp = new Bitmap(r.Height, r.Width);
						using (Graphics tempG = Graphics.FromImage(temp))
						{
							IntPtr tempHDC = tempG.GetHdc();
							// The part is fixed, and the state index is picked with pressed taking
							// priority over focus, the opposite order from the VisualStyleRenderer
							// branch above.
							VisualStyle.DrawThemeBackground(hTheme, tempHDC, 1, pressed ? 3 : (focus ? 2 : 1), ref rd, ref rc);
							tempG.ReleaseHdc(tempHDC);
							temp.RotateFlip(RotateFlipType.Rotate90FlipX);
							if (appearance.IsGrayscale)
							{
								Bitmap copy = ElementWindowless.ToGrayscale(temp);
								g.DrawImage(copy, r, new Rectangle(0, 0, r.Width, r.Height), GraphicsUnit.Pixel);
								copy.Dispose();
							}
							else
							{
								g.DrawImage(temp, r, new Rectangle(0, 0, r.Width, r.Height), GraphicsUnit.Pixel);
							}
						}
						temp.Dispose();
						// The clip is replaced by the button rectangle after the themed draw, so
						// any earlier clip on g is discarded and later text and picture drawing
						// stays inside r.
						g.ResetClip();
						g.IntersectClip(r);
					}
				}
			}

			// Reached when no themed background was drawn, either because visual styles are off or
			// because one of the theme checks failed.
			if (!bVisualStything)
			{
				SolidBrush backBrush = new SolidBrush(backColor);
				g.FillRectangle(backBrush, r);
				backBrush.Dispose();
			}

			// buttonRectangle keeps the full button area for the bevel and for the equality test
			// below, while r switches to the text rectangle after cell padding is applied.
			Rectangle buttonRectangle = r;
			if (!appearance.CellPadding.IsEmpty)
			{
				rectTextIn = BaseCellType.GetInnerRectangle(appearance.CellPadding, rectTextIn, zoomFactor);
			}
			r = rectTextIn;
			// The pressed image is used only when the button is pressed and the image is present;
			// otherwise the normal image is used. Layout takes the image's own pixel Width and
			// Height.
			if (pressed && pictDown != null)
			{
				sizeX = pictDown.Width;
				sizeY = pictDown.Height;
				pictureSrc = pictDown;
			}
			else if (pictUp != null)
			{
				sizeX = pictUp.Width;
				sizeY = pictUp.Height;
				pictureSrc = pictUp;
			}
			// Two-pixel gap placed around the picture and between picture and text; it is zero
			// when there is no picture, so a text-only layout adds no spacing.
			int widOffset = (pictureSrc != null) ? 2 : 0;
			// Measurement happens only for non-empty text; otherwise textWidth and textHeight stay
			// 0 and the layout is driven by the picture alone.
			if (textShow != null && textShow.Length > 0)
			{
				RectangleF textDrawArea;
				if (sizeX > 0 && nAlign == ButtonTextAlign.TextRightPictLeft || nAlign == ButtonTextAlign.TextLeftPictRight)
				{
					// Side-by-side layouts subtract the picture width, both gaps and the shadow on
					// both sides from the width: a 100-wide r, a 16-pixel picture and shadowSize 2
					// leave 100-16-4-4 = 76.
					textDrawArea = new RectangleF(0, 0, r.Width - sizeX - 2 * widOffset - 2 * shadowSize, r.Height - 2 * shadowSize);
				}
				else if (sizeX > 0)
				{
					// Other layouts with a picture stack it above or below the text, so the
					// picture height and gaps come off the height instead.
					textDrawArea = new RectangleF(0, 0, r.Width - 2 * shadowSize, r.Height - sizeY - 2 * widOffset - 2 * shadowSize);
				}
				else
				{
					textDrawArea = new RectangleF(0, 0, r.Width - 2 * shadowSize, r.Height - 2 * shadowSize);
				}
				FarPoint.Win.Text.DrawTextArgs args = new FarPoint.Win.Text.DrawTextArgs(g, textShow, font, Color.Empty, textDrawArea)
				{
					HorizontalAlignment = halign,
					VerticalAlignment = valign,
					TextOrientation = textOrientation,
					WordWrap = wordWrap,
					HotkeyPrefix = prefix,
					RightToLeft = rightToLeft
				};
				// Size.Ceiling rounds the measured size up to whole pixels, e.g. 41.2 x 13.6
				// becomes 42 x 14.
				var textMeasure = Size.Ceiling(FarPoint.Win.Text.TextHelper.Measure(args));
				textWidth = textMeasure.Width;
				textHeight = textMeasure.Height;
			}
			// When the text rectangle is the whole button (no padding and the same rectangle from
			// the caller), Inflate with -2*shadowSize moves each edge in by 2*shadowSize: with
			// shadowSize 2, a 100x20 rect at 0,0 becomes 92x12 at 4,4.
			if (buttonRectangle == rectTextIn)
			{
				r.Inflate(-2 * shadowSize, -2 * shadowSize);
			}
			else
			{
				r.X = r.X + DefaultShadowSize;
				r.Y = r.Y + 2;
				r.Width = r.Width - DefaultShadowSize;
				r.Height = r.Height - 2 * DefaultShadowSize;
			}
			// Each case sets the picture origin (buttonx, buttony), the text origin and the
			// combined block size before alignment, and centres the smaller of picture and text
			// across the block. For TextRightPictLeft with r.X 4, a 16x16 picture and 40x13 text:
			// buttonx 6, textX 24, buttonHeight 16, textY r.Y+1.5, buttonWidth 58.
			switch (nAlign)
			{
				case ButtonTextAlign.TextRightPictLeft:
					{
						buttonx = r.X + widOffset;
						textX = buttonx + sizeX + widOffset;
						buttonHeight = Math.Max(sizeY, textHeight);
						offsetY = buttonHeight - sizeY;
						buttony = r.Y + offsetY / 2;
						offsetY = buttonHeight - textHeight;
						textY = r.Y + offsetY / 2;
						buttonWidth = textWidth + sizeX + widOffset;
					}
					break;
				case ButtonTextAlign.TextLeftPictRight:
					{
						textX = r.X;
						buttonx = textX + textWidth + widOffset;
						buttonHeight = Math.Max(sizeY, textHeight);
						offsetY = buttonHeight - sizeY;
						buttony = r.Y + offsetY / 2;
						offsetY = buttonHeight - textHeight;
						textY = r.Y + offsetY / 2;
						buttonWidth = textWidth + sizeX + widOffset;
					}
					break;
				case ButtonTextAlign.TextTopPictBottom:
					{
						textY = r.Y;
						buttony = textY + textHeight + widOffset;
						buttonWidth = Math.Max(sizeX, textWidth);
						offsetX = buttonWidth - sizeX;
						buttonx = r.X + offsetX / 2;
						offsetX = buttonWidth - textWidth;
						textX = r.X + offsetX / 2;
						buttonHeight = sizeY + textHeight + widOffset;
					}
					break;
				case ButtonTextAlign.TextBottomPictTop:
					{
						buttony = r.Y + widOffset;
						textY = buttony + sizeY + widOffset;
						buttonWidth = Math.Max(sizeX, textWidth);
						offsetX = buttonWidth - sizeX;
						buttonx = r.X + offsetX / 2;
						offsetX = buttonWidth - textWidth;
						textX = r.X + offsetX / 2;
						buttonHeight = sizeY + textHeight + widOffset;
					}
					break;
				default:
					{
						// Any other alignment value places both picture and text at 0 with an
						// empty block, so only the alignment offsets below move them.
						buttonx = textX = buttony = textY = buttonWidth = buttonHeight = 0;
					}
					break;
			}
			// Centring adds half the free width to both origins. The picture keeps the fraction,
			// while the text offset is rounded away from zero: r.Width 92 with a 58 block gives
			// +17 for both, and with a 57 block gives +17.5 and +18.
			if (halign == HorizontalAlignment.Center)
			{
				buttonx = buttonx + (r.Width - buttonWidth) / 2;
				textX = textX + (int)Math.Round((double)((r.Width - buttonWidth) / 2), MidpointRounding.AwayFromZero);
			}
			else if (halign == HorizontalAlignment.Right)
			{
				// Right and bottom alignment push the block against the far edge by the whole free
				// space.
				buttonx = buttonx + r.Width - buttonWidth;
				textX = textX + r.Width - buttonWidth;
			}
			if (valign == VerticalAlignment.Center)
			{
				buttony = buttony + (r.Height - buttonHeight) / 2;
				textY = textY + (int)Math.Round((double)((r.Height - buttonHeight) / 2), MidpointRounding.AwayFromZero);
			}
			else if (valign == VerticalAlignment.Bottom)
			{
				buttony = buttony + r.Height - buttonHeight;
				textY = textY + r.Height - buttonHeight;
			}
			// Grows r by 2*shadowSize per side again. Its height at this point is passed to the
			// text drawing as DrawRectHeight, and r is reset to the button rectangle before the
			// bevel.
			r.Inflate(2 * shadowSize, 2 * shadowSize);
			if (pictureSrc != null)
			{
				Region oldClip = null;
				// In right-to-left with a row selector, the picture is clipped to exclude the last
				// 9 pixels at the button's right edge, where PaintCell draws the selector in that
				// layout; the previous clip is put back afterwards.
				if (appearance.RowSelector != default(RowSelectorState) && rightToLeft)
				{
					oldClip = g.Clip;
					int buttonSize = 8;
					g.SetClip(new Rectangle(buttonRectangle.X, buttonRectangle.Y, buttonRectangle.Width - buttonSize - 1, buttonRectangle.Height));
				}
				// Origins are truncated to whole pixels, and the picture is drawn at its own size
				// rather than stretched to the block.
				RectangleF drawRect = new RectangleF((int)buttonx, (int)buttony, (int)sizeX, (int)sizeY);
				// The lock is taken on the original image because the lock expression is evaluated
				// once; reassigning pictureSrc to the grayscale copy inside does not change the
				// locked object, and only that copy is disposed.
				lock (pictureSrc)
				{
					if (appearance.IsGrayscale)
					{
						pictureSrc = ElementWindowless.ToGrayscale(pictureSrc);
					}
					g.DrawImage(pictureSrc, drawRect);
					if (appearance.IsGrayscale)
					{
						pictureSrc.Dispose();
					}
				}
				if (oldClip != null)
				{
					g.SetClip(oldClip, CombineMode.Replace);
				}
			}
			if (textShow != null && textShow.Length > 0)
			{
				// A pressed header shifts its text one pixel right and down.
				if (pressed)
				{
					textX++;
					textY++;
				}
				// The position is truncated and the size rounded up, so the text rectangle covers
				// the measured text.
				RectangleF textRect = new RectangleF((int)textX, (int)textY, (float)Math.Ceiling(textWidth), (float)Math.Ceiling(textHeight));

				// For the newline character of the last line, the text rendering of GDI+ is different depending on the presence or absence of the newline character.
				int newLineIndex = textShow.IndexOf("\n");
				// For example "A\nB" becomes "A\nB\n", while single-line text and text already
				// ending in a newline are left as they are.
				if (newLineIndex != -1 && !textShow.EndsWith("\n"))
				{
					textShow += "\n";
				}

				// Drawing uses a separate argument object from measurement. It carries no
				// rectangle yet, keeps newlines and takes the current r height as DrawRectHeight;
				// the rectangle and colour are set per pass below.
				FarPoint.Win.Text.DrawTextArgs args = new FarPoint.Win.Text.DrawTextArgs(g, textShow, font, Color.Empty, RectangleF.Empty)
				{
					HorizontalAlignment = halign,
					TextOrientation = textOrientation,
					WordWrap = wordWrap,
					HotkeyPrefix = prefix,
					DrawRectHeight = r.Height,
					RightToLeft = rightToLeft,
					KeepNewline = true
				};
				// Locked headers first draw a light copy of the text offset one pixel right and
				// down, then the normal pass draws the foreground text over it.
				if (bLocked)
				{
					args.ForeColor = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(SystemColors.ControlLightLight) : SystemColors.ControlLightLight;
					args.Rectangle = new RectangleF(textRect.Left + 1, textRect.Top + 1, textRect.Width, textRect.Height);
					FarPoint.Win.Text.TextHelper.Draw(args);
				}
				args.ForeColor = foreColor;
				args.Rectangle = textRect;
				args.VerticalAlignment = valign;
				FarPoint.Win.Text.TextHelper.Draw(args);
				// The dotted focus rectangle is drawn only for unlocked headers painted without a
				// theme, and it surrounds the text rectangle rather than the whole button.
				if (focus && !bLocked && !bVisualStything)
				{
					SolidBrush b = new SolidBrush(Color.Black);
					Pen p = new Pen(b, 1);
					p.DashStyle = DashStyle.Dot;
					g.DrawRectangle(p, (float)textRect.X, (float)textRect.Y, (float)textRect.Width, (float)textRect.Height);
					p.Dispose();
					b.Dispose();
				}
			}
			// The bevel uses the full button rectangle, not the text area.
			r = buttonRectangle;
			// Bevel lines are drawn only without a theme and with a positive shadowSize; zero or
			// negative sizes draw no edge.
			if (shadowSize > 0 && !bVisualStything)
			{
				Pen lightPen = new Pen(appearance.IsGrayscale ? ElementWindowless.ToGrayscale(lightColor) : lightColor);
				Pen darkPen = new Pen(appearance.IsGrayscale ? ElementWindowless.ToGrayscale(darkColor) : darkColor);
				// Each pass draws one ring, outermost first: top and left light, bottom and right
				// dark, swapped when pressed. With shadowSize 2 on a 100x20 rect at 0,0, pass 1
				// draws the top from x 0 to 99 at y 0, and pass 2 draws it from x 1 to 98 at y 1.
				for (int i = 1; i <= shadowSize; i++)
				{
					//上
					g.DrawLine(pressed ? darkPen : lightPen, r.X + i - 1, r.Y + i - 1, r.X + r.Width - i, r.Y + i - 1);
					//左
					if (rightToLeft && i == 1)
					{
						// In right-to-left, the outermost left edge is drawn as two lines whose
						// colours are chosen by pressed XOR rightToLeft: unpressed gives a dark
						// outer line and a light line one pixel inside it.
						g.DrawLine(pressed ^ rightToLeft ? darkPen : lightPen, r.X + i - 1, r.Y + i - 1, r.X + i - 1, r.Y + r.Height - i);
						g.DrawLine(pressed ^ rightToLeft ? lightPen : darkPen, r.X + i, r.Y + i - 1, r.X + i, r.Y + r.Height - i);
					}
					else
						g.DrawLine(pressed ? darkPen : lightPen, r.X + i - 1, r.Y + i - 1, r.X + i - 1, r.Y + r.Height - i);
					//下
					g.DrawLine(pressed ? lightPen : darkPen, r.X + i - 1, r.Y + r.Height - i, r.X + r.Width - i, r.Y + r.Height - i);
					//右
					g.DrawLine(pressed ? lightPen : darkPen, r.X + r.Width - i, r.Y + i - 1, r.X + r.Width - i, r.Y + r.Height - i);
				}
				lightPen.Dispose();
				darkPen.Dispose();
			}
		}

		/// <summary>
		/// セルを描画する
		/// </summary>
		public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
		{
			// A null value paints as an empty string.
			string s = (value != null) ? value.ToString() : "";
			// The graphics state is saved before clipping to the cell and restored near the end,
			// so the clip set here and inside PaintHeader does not carry over to later drawing.
			GraphicsState state = g.Save();
			g.IntersectClip(r);
			Font font = appearance.Font;
			// A scaled font is created only when zoom differs from 1, and only that scaled copy is
			// disposed at the end; the appearance's own font is not disposed here.
			if (zoomFactor != 1f)
			{
				font = FontScaler.Scale(font, zoomFactor);
			}
			Color color = appearance.BackColor;
			Color fColor = appearance.ForeColor;
			// Selection colours replace the normal ones only where they are set; an empty
			// selection colour keeps the regular one.
			if (isSelected)
			{
				if (!appearance.SelectionBackColor.IsEmpty)
					color = appearance.SelectionBackColor;
				if (!appearance.SelectionForeColor.IsEmpty)
					fColor = appearance.SelectionForeColor;
			}


			//cell right for sortstate&filterstate
			int sizeBtn = GetFilterSortButtonSize(appearance.ScaleDimensionX);
			// rectAll keeps the whole cell, while r is narrowed into the text area passed to
			// PaintHeader.
			Rectangle rectAll = new Rectangle(r.X, r.Y, r.Width, r.Height);
			r = rectAll;
			// Each active filter or sort indicator takes a full button width from the right. A row
			// selector or merged mark takes half a width, from the left unless right-to-left. With
			// sizeBtn 16, a 100-wide cell with filter, sort and a row selector leaves 60 pixels
			// starting 8 pixels in.
			if (appearance.FilterState != FilterState.None)
			{
				r.Width -= sizeBtn;
			}
			if (appearance.SortState != SortState.None)
			{
				r.Width -= sizeBtn;
			}
			if (appearance.RowSelector != default(RowSelectorState) || appearance.IsMerged)
			{
				r.Width -= sizeBtn / 2;
				if (!appearance.RightToLeft) r.X += sizeBtn / 2;
			}
			// When the indicators use up the whole width, PaintHeader is skipped entirely, so no
			// background, text or bevel is drawn.
			if (r.Width > 0)
			{
				// Locked cells ignore selection and appearance colours and use system control
				// colours, and are never drawn pressed, focused or hovered.
				if (isLocked)
				{
					color = SystemColors.Control;
					fColor = SystemColors.ControlDark;
					PaintHeader(g, rectAll, r, color, fColor, font,
						ToHorizontalAlignment(appearance.HorizontalAlignment), ToVerticalAlignment(appearance.VerticalAlignment),
						false, false, s, null, this.TextAlign, this.TextOrientation,
						this.WordWrap, ShadowSize,
						SystemColors.ControlDark, SystemColors.ControlLight,
						Picture, PictureDown,
						isLocked, HotkeyPrefix, appearance.VisualStyles, false, appearance.RightToLeft, appearance, zoomFactor);
				}
				else
				{
					// In right-to-left, the picture and text sides are mirrored; stacked
					// alignments are left as they are.
					ButtonTextAlign nTextAlign = this.TextAlign;
					if (appearance.RightToLeft &&
						nTextAlign == ButtonTextAlign.TextLeftPictRight)
					{
						nTextAlign = ButtonTextAlign.TextRightPictLeft;
					}
					else if (appearance.RightToLeft &&
						nTextAlign == ButtonTextAlign.TextRightPictLeft)
					{
						nTextAlign = ButtonTextAlign.TextLeftPictRight;
					}

					// Unlocked cells are never drawn pressed. ShowActive drives the focus flag,
					// which selects the hot theme state or the dotted focus rectangle.
					PaintHeader(g, rectAll, r, color, fColor, font,
						ToHorizontalAlignment(appearance.HorizontalAlignment), ToVerticalAlignment(appearance.VerticalAlignment),
						false, appearance.ShowActive, s, null, nTextAlign, this.TextOrientation,
						this.WordWrap, ShadowSize,
						DarkColor, LightColor,
						Picture, PictureDown,
						isLocked, HotkeyPrefix, appearance.VisualStyles, appearance.MouseOver, appearance.RightToLeft, appearance, zoomFactor);
				}
			}

			r = rectAll;
			// Indicators are vertically centred; Math.Max keeps them at the top edge when the cell
			// is shorter than the button.
			int btnY = r.Y + Math.Max(0, (r.Height - sizeBtn) / 2);
			// The filter indicator sits at the right edge and r then narrows, so the sort
			// indicator lands to its left; without a filter, the sort indicator takes the right
			// edge.
			if (appearance.FilterState != FilterState.None)
			{
				PaintFilterIndicator(g, new Rectangle(r.X + r.Width - sizeBtn, btnY, sizeBtn, sizeBtn), appearance, zoomFactor);
				r.Width -= sizeBtn;
			}
			if (appearance.SortState != SortState.None)
			{
				PaintSortIndicator(g, new Rectangle(r.X + r.Width - sizeBtn, btnY, sizeBtn, sizeBtn), appearance, zoomFactor);
			}
			// Active and Disabled selectors are half-size and sit 4 pixels from the left or, in
			// right-to-left, near the right edge of r, which is already narrowed when a filter
			// indicator is present.
			if (appearance.RowSelector == RowSelectorState.Active ||
				appearance.RowSelector == RowSelectorState.Disabled)
			{
				btnY = r.Y + Math.Max(0, (r.Height - (sizeBtn / 2)) / 2);
				if (!appearance.RightToLeft)
				{
					PaintRowSelector(g, new Rectangle(r.X + 4, btnY, sizeBtn / 2, sizeBtn / 2), appearance, zoomFactor);
				}
				else
				{
					PaintRowSelector(g, new Rectangle(r.X + r.Width - 4 - sizeBtn / 4, btnY, sizeBtn / 2, sizeBtn / 2), appearance, zoomFactor);
				}
			}
			else if (appearance.RowSelector == RowSelectorState.Editing)
			{
				// The editing selector has its own size and is re-centred with it.
				sizeBtn = GetSelectorEditingButtonSize(appearance.ScaleDimensionX);
				btnY = r.Y + Math.Max(0, (r.Height - sizeBtn) / 2);
				if (appearance.RightToLeft)
				{
					PaintRowEditingSelector(g, new Rectangle(r.X + r.Width - 4 - sizeBtn, btnY, sizeBtn, sizeBtn), appearance, zoomFactor);
				}
				else
				{
					PaintRowEditingSelector(g, new Rectangle(r.X + 4, btnY, sizeBtn, sizeBtn), appearance, zoomFactor);
				}
			}
			else if (appearance.IsMerged)
			{
				// A merged cell without a selector gets the unsort mark at its left edge, or at
				// its right edge in right-to-left.
				btnY = r.Y + Math.Max(0, (r.Height - sizeBtn) / 2);
				Rectangle btnRect;
				if (appearance.RightToLeft)
				{
					btnRect = new Rectangle(r.X + r.Width - sizeBtn, btnY, sizeBtn, sizeBtn);
				}
				else
				{
					btnRect = new Rectangle(r.X, btnY, sizeBtn, sizeBtn);
				}
				PaintUnsortMarkIndicator(g, btnRect);
			}
			// Restores the clip and transform saved at the start, undoing the clip changes made
			// while painting.
			g.Restore(state);

			if (zoomFactor != 1f)
			{
				font.Dispose();
				font = null;
			}
		}

		/// <summary>
		/// The string that represents the current object.
		/// </summary>
		/// <returns>returns the name of the renderer</returns>
		public override string ToString()
		{
			return "RowHeaderRenderer";
		}

		/// <summary>
		/// Custom cell renderer serialization
		/// </summary>
		/// <param name="w">XmlTextWriter</param>
		/// <returns>Return serialization is normal.</returns>
		bool ISerializeSupport.Serialize(XmlTextWriter w)
		{
			// Writes the settings through the base header renderer and always reports success.
			base.Serialize(w);
			return true;
		}

		/// <summary>
		/// Custom cell renderer deserialization
		/// </summary>
		/// <param name="r">XmlNodeReader</param>
		/// <returns>Return deserialization is normal.</returns>
		bool ISerializeSupport.Deserialize(XmlNodeReader r)
		{
			// Reads the settings through the base header renderer and always reports success.
			base.Deserialize(r);
			return true;
		}
	}
}
