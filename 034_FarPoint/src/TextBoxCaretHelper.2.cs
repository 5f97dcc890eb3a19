/*
 * Computes caret positions and character indexes for Windows Forms text boxes where the control's
 * own answers can be off, combining GetPositionFromCharIndex, GetCharIndexFromPosition and line
 * queries with the Win32 GetCaretPos call. GetCaretPositionAt falls back to the system caret, a
 * scratch TextBox or measured character widths when the control reports the origin for an index.
 * GetCharIndexAfterLocationChange maps a moved screen point back to a character index, snapping to
 * line ends when the point passes either edge. MeasureCharWidth is the shared width estimate, and
 * MakeLParam packs a character and a repeat count into one parameter value.
 */
using System.Diagnostics.CodeAnalysis;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using System.ComponentModel.Design;
using FarPoint.Win;

/// <summary>
///　入力オミットヘルパークラス
/// </summary>
/// <remarks>
///  入力オミットが発生しないようにさまざまな考慮をしています。
///  入力オミットについては、以下の資料も参照してください。
/// 　A WinForm Control / EDIT Control Is Missing Key Presses on Particular Windows
/// 　http://support.microsoft.com/kb/Q227897/
/// 　1) 編集コントロールのボックスを広げる (ワードラップを有効化すればスクロールバーを消しても可能)
/// 　2) プログラム側でKeyDown , or KeyPressイベントを無効化する
/// 　3) プログラム側でMessageフックし、WM_CHARメッセージを探し、捨てる。　
///  システムが文字入力時に遅いとたまに出ます（多分）
///  ネットワークドライブ上でプログラムが実行されていたり、ビジービットマップを描いている状態では出やすくなります。
/// </remarks>
[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
internal class TextBoxCaretHelper
{
	/// <summary>
	/// Fills the point with the caret position in the client coordinates of the window that owns
	/// the caret; callers ignore the return value.
	/// </summary>
	[DllImport("user32")]
	private extern static int GetCaretPos(ref Point s);

	/// <summary>
	/// Returns 1 when the system caret is not where the control places index, otherwise 0; callers
	/// subtract it to step back one character or line.
	/// </summary>
	private static int GetCaretOffset(TextBoxBase textBox, int index)
	{
		Point caretPoint = Point.Empty;
		GetCaretPos(ref caretPoint);
		Point charPoint = textBox.GetPositionFromCharIndex(index);
		if (caretPoint != charPoint)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Index 0 returns 0 at once, and a character whose x is exactly 1 returns 1. Otherwise the
	/// result is index + 1, or just index when the hit test at x = 0 returns 1; for example, index
	/// 5 with a hit of 0 gives 6.
	/// </summary>
	public static int GetCaretCharIndex(TextBoxBase textBox, int index)
	{
		if (index == 0)
		{
			return 0;
		}
		int offset = GetCaretOffset(textBox, index);
		Point position = textBox.GetPositionFromCharIndex(index - offset);
		if (position.X == 1)
		{
			return 1;
		}
		position.X = 0;
		int lineStart = textBox.GetCharIndexFromPosition(position);
		lineStart = (lineStart == 1) ? 1 : 0;
		int result = index - lineStart + 1;
		return result;
	}

	public static int GetCaretLineNumber(TextBoxBase textBox, int index)
	{
		int offset = GetCaretOffset(textBox, index);
		return textBox.GetLineFromCharIndex(index) - offset + 1;
	}

	/// <summary>
	/// カレットの位置を得る。
	/// </summary>
	/// <remarks>
	/// 問題点：
	///   GetPositionFromCharIndexが、位置0の左端のキャレット位置を返さない場合がある。
	/// 対応方法：
	///   返さない場合は、キャレットの位置を取得する
	/// </remarks>
	public static Point GetCaretPositionAt(TextBoxBase textBox, int index)
	{
		// Clamps so that an index past the end measures the end-of-text position.
		index = Math.Min(index, textBox.Text.Length);
		Point position = textBox.GetPositionFromCharIndex(index);

		// Only a non-zero index that reports Point.Empty needs correcting; with no selection, the
		// system caret is taken directly.
		if ((index > 0) && (position == Point.Empty))
		{
			if (textBox.SelectionLength == 0)
			{
				GetCaretPos(ref position);
				return position;
			}
			else
			{
				int line = textBox.GetLineFromCharIndex(index);
				int lineStart = textBox.GetFirstCharIndexFromLine(line);
				if (lineStart == index)
				{
					position.X = 0;

					//行頭チェック
					TextBox t = new TextBox();
					t.Text = textBox.Text + "a";
					t.Multiline = textBox.Multiline;
					t.Size = textBox.Size;
					t.Select(index, 0);
					t.WordWrap = textBox.WordWrap;
					var p = t.GetPositionFromCharIndex(index);
					position.X = p.X;

					// Caps Y at the top of the last fully visible line; a 100-pixel client height
					// with a 15-pixel font gives (6 - 1) * 15 = 75.
					var height = Math.Max(((textBox.ClientSize.Height / (int)textBox.Font.GetHeight()) - 1) * (int)textBox.Font.GetHeight(), 0);
					position.Y = Math.Min(p.Y, height);
				}
				else if (lineStart < index)
				{
					//改行制御文字も文字数にカウントしている。
					var previous = textBox.GetPositionFromCharIndex(index - 1);
					// Placing X at the previous character's left edge plus its measured width puts
					// the position just right of that character.
					if (previous.X >= 0)
					{
						var c = textBox.Text.Substring(index - 1, 1);

						//キャレットのあるポイントに１文字分わたすと、右端にあってもまだ次の文字１／３ ぐらいはみでているらしいので、
						//これを計算しておく
						var x = MeasureCharWidth(textBox, c[0]);

						//1行全部入力後に1文字入力でそのキャレットの位置に文字がのる。
						position.X = previous.X + x;
					}
					else
					{
						//0番目として左端にのってはだめだったとき。

						if (position.X == 0)
						{
							var c = textBox.Text.Substring(index - 1, 1);
							var x = MeasureCharWidth(textBox, c[0]);

							position.X = previous.X + x;
						}
					}
					// In multiline boxes, Y is taken from the line start so the point sits on that
					// line's row.
					if (textBox.Multiline)
					{
						position.Y = textBox.GetPositionFromCharIndex(lineStart).Y;
					}
				}
			}
		}

		//キャレット位置が常に左端にくる。つまり、GetPositionをつかってもぜんぜん左端にならない。
		//たとえば、ペーストで入力されたテキストがすでに次の行に行っている場合とか。
		if (index == 0)
		{
			// An empty box reports the origin for index 0, so the system caret is used instead.
			if (textBox.Text.Length == 0)
			{
				if (position == Point.Empty)
				{
					GetCaretPos(ref position);
					return position;
				}
			}
		}
		return position;
	}
	/// <summary>1文字分をしめす
	/// </summary>
	/// <returns>1文字分のサイズ</returns>
	public static int MeasureCharWidth(TextBoxBase textBox, char ch)
	{
		// The width is the difference between measuring the sample with and without ch, so the
		// fixed overhead of a single measurement cancels out; 40 px and 47 px give 7.
		var sample = "aAEad";
		var size = TextRenderer.MeasureText(sample, textBox.Font, textBox.ClientSize, TextFormatFlags.NoPadding);
		var size2 =
					TextRenderer.MeasureText(sample + ch, textBox.Font, textBox.ClientSize, TextFormatFlags.NoPadding);
		return size2.Width - size.Width;
	}

	/// <summary>
	/// 座標がテキストボックスの範囲内にあるかを調べる
	/// </summary>
	public static bool IsPointVisible(TextBoxBase textBox, Point point)
	{

		// Models the caret as a 1-pixel-wide rectangle one line high in screen coordinates, tested
		// against the client rectangle grown by one pixel on each side, so a caret exactly on an
		// edge still counts as visible.
		int lineHeight = (int)textBox.Font.GetHeight();
		Rectangle clientRect = textBox.RectangleToScreen(textBox.ClientRectangle);
		point.X += clientRect.X;
		point.Y += clientRect.Y;
		Rectangle caretRect = new Rectangle(point, new Size(1, lineHeight));
		clientRect.Inflate(1, 1);
		bool visible = clientRect.IntersectsWith(caretRect);
		return visible;
	}
	/// <summary>
	/// e.NewLocation is a screen point converted to client coordinates, and Y is forced to 0 for
	/// single-line boxes and clamped at 0 otherwise. A startIndex of -1 means no anchor, so
	/// SelectionStart is used in its place.
	/// </summary>
	public static int GetCharIndexAfterLocationChange(TextBoxBase textBox, LocationChangedEventArgs e, int startIndex)
	{
		var clientR = textBox.RectangleToScreen(textBox.ClientRectangle);
		var p = textBox.PointToClient(e.NewLocation);
		if (!textBox.Multiline)
		{
			p.Y = 0;
		}

		p.Y = Math.Max(0, p.Y);

		//テキストボックスの右端を超えたかどうか
		if (p.X > clientR.Width)
		{
			//右端超えたので、文末に移動。
			if (startIndex == -1)
			{
				return textBox.SelectionStart;
			}
			else
			{
				var line1 = textBox.GetLineFromCharIndex(startIndex);

				//すこしプラスしてみて同じ行なので、お尻にキャレットくっつく。
				if (line1 == textBox.GetLineFromCharIndex(startIndex + 1))
				{
					return Math.Min(startIndex + 1, (textBox.Text).Length);
				}
				else
				{
					return startIndex;
				}
			}
		}
		//改行を超えたかどうか
		else if (p.X >= 0 && p.X <= clientR.Width)
		{
			//最右端の文字数を測る。
			var w = MeasureCharWidth(textBox, textBox.GetCharFromPosition(new Point(clientR.Width, p.Y)));

			//移動の結果、テキストボックスにに最右端にのったかどうか
			if (p.X >= clientR.Width - w)
			{
				int index = (startIndex > -1) ? startIndex : textBox.SelectionStart;

				//右端の文字測るのは、1文字単位で編集1以上(=ワープロの段落みたいのをいれていると、その間にキャレットをもれるとき)
				if (w == 0)
				{
					//ドラッグ操作「とにかく最後まで選択」もできるようにするため
					if (startIndex > 0)
					{
						var line1 = textBox.GetLineFromCharIndex(startIndex);

						//すこしプラスしてみて同じ行なので、お尻にキャレットくっつくならそっちに移動
						if (line1 == textBox.GetLineFromCharIndex(startIndex + 1))
						{
							return Math.Min(startIndex + 1, (textBox.Text).Length);
						}
						else
						{
							return startIndex;
						}
					}
				}
				else
				{
					// The index at the band's left edge is raised to startIndex while dragging,
					// then moved past that character if the next one is still on the same line.
					p.X = clientR.Width - w;
					index = textBox.GetCharIndexFromPosition(p);
					var line1 = textBox.GetLineFromCharIndex(index);

					//ドラッグ操作「とにかく最後まで選択」もできるようにするため
					if (startIndex > 0)
					{
						index = Math.Max(startIndex, index);
					}

					if (textBox.GetLineFromCharIndex(index + 1) == line1 && index < textBox.Text.Length)
					{
						index++;
					}
				}
				return index;
			}
		}
		else if (p.X < 0)
		{
			//キャレットが「文字の右端」にある場合に一つ左にとばないのはカッコ悪いので直しました。

			if (startIndex == 0)
			{
				return 0;
			}
			else
			{
				int previous = startIndex - 1;

				if (startIndex == -1)
				{
					if (textBox.SelectionStart > 0)
					{
						previous = textBox.SelectionStart - 1;
					}
					else
					{
						previous = 0;
					}
					startIndex = textBox.SelectionStart;
				}
				//行をまたがないかどうか。
				if (textBox.Multiline == true)
				{
					int cline, line2;
					cline = textBox.GetLineFromCharIndex(startIndex);
					line2 = textBox.GetLineFromCharIndex(previous);

					if (cline == line2)
					{
						return previous;
					}
					else
					{
						return startIndex;
					}
				}
				else
				{
					return previous;
				}
			}
		}


		// Inside the box, the control's own hit test is used and then adjusted as follows. On the
		// last character of multiline text, a point below that character's row moves past the end.
		// Elsewhere, a point more than 1 pixel right of the character's left edge moves to the
		// next index on the same line.
		var index2 = textBox.GetCharIndexFromPosition(p);

		//文末の場合
		if (index2 == textBox.Text.Length - 1 && textBox.Multiline)
		{
			//Yがテキストの基準以下の場合
			if (textBox.GetPositionFromCharIndex(index2).Y < p.Y)
			{
				return index2 + 1;
			}
			else
			{
				return index2;
			}
		}
		else
		{
			var pos = textBox.GetPositionFromCharIndex(index2);

			//右端に下にいったものの、まだx2/3いかない場合でテキストにある場合には一つ右にもってくる。
			if (p.X > pos.X + 1 && textBox.GetLineFromCharIndex(index2 + 1) == textBox.GetLineFromCharIndex(index2))
			{
				index2++;
			}
			return index2;
		}
	}

	/// <summary>
	/// パラメータをつける
	/// </summary>
	public static int MakeLParam(int ch, int repeat)
	{
		// The repeat count goes in the high 16 bits and the character in the low 16, so ch 65 with
		// repeat 1 gives 65601.
		return (repeat << 16) | (ch & 0xffff);
	}
}
