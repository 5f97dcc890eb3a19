/*
 * Renders one row as a small bitmap showing the columns configured for scrolling content.
 * LoadScrollingContentInfo must run first to copy the column indices, maximum height and
 * row-number policy from the sheet. RenderContent calls CalcCellDimension, which lays out one
 * rectangle per item and creates m_bmp as a side effect. RenderContent then paints each cell into
 * those rectangles, or a group bar for group rows. When the policy asks for it, a label with the
 * action button's text is drawn before or after the cells. The renderer owns the returned bitmap
 * and disposes it on the next call.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using CustomCellType = FarPoint.Win.Spread.CellType.IUniversalCellType;

/// <summary>
/// Renders Scrolling Content Bitmap
/// </summary>
internal class ScrollingContentRenderer
{
	private SpreadView m_spreadView;
	private SheetView m_sheetView;
	/// <summary>
	/// The bitmap is created in CalcCellDimension and disposed at the start of the next
	/// RenderContent call.
	/// </summary>
	private Image m_bmp;
	// margin between content items
	private int m_nMargin = 3;
	// Array of column indices of the content items. 
	private int[] m_indices = new int[]{};
	// maximum allowable height of the content items
	private int m_nMaxHeight;
	/// <summary>
	/// First or Last adds a label rectangle before or after the cells; any other value draws no
	/// label.
	/// </summary>
	private ScrollingContentRowNumberPolicy m_rulePolicy;

	/// <summary>
	/// ScrollingContentRenderer constructor
	/// </summary>
	/// <param name="spreadView">SpreadView</param>
	public ScrollingContentRenderer(SpreadView spreadView)
	{
		if(spreadView == null)
		{
			throw new ArgumentNullException("spreadView");
		}
		m_spreadView = spreadView;
	}

	public System.Drawing.Image RenderContent(int row)
	{
		m_sheetView = m_spreadView.GetSheetView();
		if(m_sheetView == null)
		{
			return null;
		}

		// The previous result is disposed here, so a caller must not keep the image from an
		// earlier call.
		if(m_bmp != null)
		{
			m_bmp.Dispose();
			m_bmp = null;
		}

		bool isGroup = false;
		if(m_sheetView.Models.Data is IGroupSupport)
		{
			isGroup = ((IGroupSupport)m_sheetView.Models.Data).IsGroup(row);
		}

		Rectangle[] rArr = new Rectangle[]{};

		// This call also creates m_bmp, sized to the laid-out rectangles, which Graphics.FromImage
		// below requires.
		rArr = CalcCellDimension(row, isGroup);

		// An empty layout leaves m_bmp unset, so returning here avoids drawing into a missing
		// bitmap.
		if(rArr == null || rArr.Length < 1)
		{
			return null;
		}

		Graphics g = Graphics.FromImage(m_bmp);
		g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

		Appearance style = null;
		object val;

		int j = 0;
		bool isFlattenStyle = m_sheetView.Worksheet.Workbook.Styles.IsFlattenStyles;
		if(m_rulePolicy  == ScrollingContentRowNumberPolicy.First)
		{
			DrawLabel(g, rArr[j++], m_spreadView.ActionButton.Text );
		}
		int colCount;
		// colCount is the last rectangle index available to cells. With Last and three cells,
		// Length is 4 and colCount is 2, so the cells use indices 0 to 2. With First and three
		// cells, colCount is 3 and the cells use indices 1 to 3.
		if(m_rulePolicy  == ScrollingContentRowNumberPolicy.Last)
		{
			colCount = rArr.Length - 2;
		}
		else
		{
			colCount = rArr.Length - 1;
		}
		if(isGroup)
		{
			if(m_indices.Length != 0 && j <= colCount)
			{ 
				Group group = ((IGroupSupport)m_sheetView.Models.Data).GetGroup(row);

				style = new Appearance();
				style.Font = m_spreadView.Owner.Font;
				style.RightToLeft = m_spreadView.IsRightToLeft();
				val = m_sheetView.GetValue(row, 0);

				m_spreadView.PaintGroupBarItem(null, g, rArr[j].X, rArr[j].Y, rArr[j].Width, rArr[j].Height, style, group, val, m_spreadView.ScaleDimensionX, m_sheetView, true, false);
				// Jumping to the last index makes the trailing label, if any, land on the final
				// rectangle. With Last, the group uses rArr[0] and the label uses rArr[1].
				j = rArr.Length - 1;
			}
		}
		else
		{
            GrapeCity.Spreadsheet.CfExecutedResult result = GrapeCity.Spreadsheet.CfExecutedResult.Empty;
			val = null;
			foreach(int col in m_indices)
			{
                // These checks match the ones in CalcCellDimension, so each painted column lines
                // up with the rectangle created for it.
                if (col > m_sheetView.ColumnCount - 1 || !m_sheetView.GetColumnVisible(col))
                {
                    continue;
                }
				if(j  > colCount)
				{
					break;
				}

				style = new Appearance();
				IRenderer csr = null;
				bool bLocked = false;

				try
				{
				    var cr = m_sheetView.GetSpanCell(row, col);
                    if (cr != null)
                    {
                        // Inside a span, the format and value come from the span's anchor cell.
                        // Other columns are skipped and take no rectangle.
                        if (col < cr.Column + cr.ColumnCount)
                        {
                            result.Format = m_sheetView.GetStyleFormat(cr.Row, cr.Column);
                            val = m_sheetView.GetValue(cr.Row, cr.Column);
                        }
                        else
                        {
                            result.Format = GrapeCity.Spreadsheet.StyleFormat.Empty;
                            continue;
                        }
                    }
                    else
                    {
                        result.Format = m_sheetView.GetStyleFormat(row, col);
                        if (row >= 0 && col >= 0)
                        {
                            val = m_sheetView.GetValue(row, col);
                        }
                    }

                    StyleBridge.ApplyToAppearance(ref result.Format, m_sheetView.Worksheet.Workbook, ref style, true);
				    csr = StyleBridge.GetRenderer(ref result.Format);
				    bLocked = StyleBridge.IsLocked(ref result.Format, isFlattenStyle);
				    // With no renderer in the format, the fallback cell type depends on whether
				    // the Style legacy behavior flag is set.
				    if (csr == null)
				    {
				        if ((m_spreadView.Owner.LegacyBehaviors & LegacyBehaviors.Style) == 0)
				            csr = new UniversalCellType();
				        else
				            csr = new GeneralCellType();
				    }
				}
				catch
				{
				}

				if(style.Font == null)
				{
					style.Font = m_spreadView.Owner.Font;
				}

				style.DrawPrimaryButton = m_spreadView.ShouldDrawButton(row,col);
				style.DrawSecondaryButton = m_spreadView.IsSecondaryButtonCell(row,col);
				style.DrawEditButton = m_spreadView.IsEditButtonCell(row,col);

                FarPoint.Win.VisualStyles bvs = m_spreadView.VisualStyles;
                if (m_sheetView != null && m_sheetView.VisualStyles != FarPoint.Win.VisualStyles.Auto)
                    bvs = m_sheetView.VisualStyles;
                // The cell's own visual style wins. Auto falls back to the sheet's setting, or to
                // the view's when the sheet is also Auto.
                style.VisualStyles = (style.VisualStyles == FarPoint.Win.VisualStyles.Auto) ? bvs : style.VisualStyles;

				style.SelectionBackColor = m_sheetView.SelectionBackColor;
				style.SelectionForeColor = m_sheetView.SelectionForeColor;
				style.LockBackColor = (style.LockBackColor.IsEmpty) ? m_sheetView.LockBackColor : style.LockBackColor;
				style.LockForeColor = (style.LockForeColor.IsEmpty) ? m_sheetView.LockForeColor : style.LockForeColor;

				// In row mode, the active row counts as selected even when the selection model
				// does not include the cell.
				bool selected =
					(m_sheetView.SelectionModel.IsSelected(row, col) ||
					(m_sheetView.EffectiveOperationMode==OperationMode.RowMode && row==m_sheetView.ActiveRowIndex));
				style.ContainsSelection = selected;
				style.NullFont = m_sheetView.NullFont;
				style.NullForeColor = m_sheetView.NullForeColor;
				style.NullBackColor = m_sheetView.NullBackColor;
				if (style.LockFont == null)
				{
					style.LockFont = m_sheetView.LockFont;
				}
				style.SelectionFont = m_sheetView.SelectionFont;
				style.RightToLeft = m_spreadView.Owner.RightToLeft == RightToLeft.Yes;
				style.DisplayZero = m_sheetView.DisplayZero;
				style.BackColor = System.Drawing.SystemColors.Info;
				style.VerticalAlignment = CellVerticalAlignment.Center;
				style.CellPadding.All = 0;
				style.TextIndent = 0;
				style.ScaleDimensionX = m_spreadView.Owner.m_scaleFactor;
				style.ApplyDpiScaling();

                // A cell paints as locked when the owner is disabled, or when the sheet is
                // protected and the cell is locked.
                bool isLocked = (m_spreadView.Owner != null ? !m_spreadView.Owner.Enabled : false) || (m_sheetView.Protect & bLocked);

                // Universal cell types paint through PaintCell2 on a wrapped Graphics. All other
                // renderers use IRenderer.PaintCell.
                CustomCellType ict = csr as CustomCellType;
                if (ict != null)
                {
                    var wg = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(g, 0);
                    CellPaintingContext ct = new CellPaintingContext(wg, g, m_sheetView, m_sheetView.RalraNo.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false)
                    {
                        IsLocked = isLocked,
                        ZoomFactorIncludeDpi = m_spreadView.ScaleDimensionX / m_spreadView.Owner.m_scaleFactor
                    };
                    Rectangle rec = rArr[j++];
                    SpreadView.PaintCell2(ct, null, ict, rec, rec, null, ref result, val);
                    wg.Dispose();
				}
				else
				{
                    csr.PaintCell(g, rArr[j++], style, val, false, isLocked, m_spreadView.ScaleDimensionX);
                }

				style.ResetFonts();
			}
		}
		
		if(m_rulePolicy  == ScrollingContentRowNumberPolicy.Last)
		{
			DrawLabel(g, rArr[j++], m_spreadView.ActionButton.Text );
		}
		g.Dispose();
		return m_bmp;
	}

	/// <summary>
	/// Only a null sheet view leaves the earlier settings in place.
	/// </summary>
	internal void LoadScrollingContentInfo()
	{
		SheetView sv = m_spreadView.GetSheetView();
		if(sv == null)
		{
			return;
		}
		m_indices = sv.ScrollingContentInfo.Indices;
		m_nMaxHeight = sv.ScrollingContentInfo.MaxHeight;
		// A maximum height below 20 drops the margin to 0, which leaves more room for content.
		if(m_nMaxHeight < 20)
			m_nMargin  = 0;
		else
			m_nMargin = 3;
		m_rulePolicy = sv.ScrollingContentInfo.RowNumberPolicy;
	}

	private Font GetGroupFont(int row)
	{
		bool isGroup = false;
		Group group = null;
		if(m_sheetView.Models.Data is IGroupSupport)
		{
			isGroup = ((IGroupSupport)m_sheetView.Models.Data).IsGroup(row);
		}
		if(isGroup)
			group = ((IGroupSupport)m_sheetView.Models.Data).GetGroup(row);

		if(group != null)
		{
			Font groupFont = m_spreadView.Owner.Font;
			GroupInfo groupInfo =  m_spreadView.GetGroupInfo(group, m_sheetView);
			if(groupInfo.Font != null)
				groupFont = groupInfo.Font;
			return groupFont;
		}
		return null;
	}

	/// <summary>
	/// Returns null at zoom 1. The callers only use it when zoom is not 1, and they dispose the new
	/// font afterward.
	/// </summary>
	private Font ZoomedFont(Font font, float zoom)
	{
		if(zoom == 1)
			return null;
		float size = font.Size * zoom;
		Font zoomedFont = new Font(font.FontFamily, size, font.Style);
		return zoomedFont;
	}

	private SizeF MeasureString(string text, Font font, int width)
	{
		if(string.IsNullOrEmpty(text))
		{
			return new SizeF(0,0);
		}
        // The text is measured against a Graphics for the desktop window, so no bitmap is needed.
        // Empty text measures as 0 by 0.
        Graphics graphics = System.Drawing.Graphics.FromHwnd(IntPtr.Zero);
		StringFormat sf = new StringFormat();
		sf.Alignment = StringAlignment.Center;
		sf.LineAlignment = StringAlignment.Center;
		sf.FormatFlags |= StringFormatFlags.NoClip;
		sf.FormatFlags = StringFormatFlags.NoWrap; 
		sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces; // set measure the whole string, otherwise it will calculate size when meet the first trailing space.
		sf.FormatFlags |= StringFormatFlags.FitBlackBox;
		SizeF size = graphics.MeasureString(text, font, width, sf);
		sf.Dispose();
		graphics.Dispose();
		return size;
	}

	/// <summary>
	/// The label is centered inside its rectangle, using the action button's font scaled by the
	/// zoom factor.
	/// </summary>
	private void DrawLabel(Graphics g, Rectangle rec, string text)
	{
		Font font = m_spreadView.ActionButton.Font;
		float z = m_spreadView.ZoomFactor;
		if(z != 1)
		{
			font  = ZoomedFont(font, z);
		}
		Brush brush = new SolidBrush(m_spreadView.ActionButton.ForeColor);
		SizeF size = MeasureString(text, font, rec.Width);
		int nTextY = 0;
		// With a 40 by 20 rectangle and text measuring 30 by 14, the offsets round to X 5 and Y 3.
		nTextY =  (int)Math.Round(((rec.Height - size.Height) / 2f));
		int nTextX = 0;
		nTextX =  (int)Math.Round(((rec.Width - size.Width) / 2f));
		g.DrawString(text, font, brush, rec.X + nTextX, rec.Y + nTextY);
		brush.Dispose();
		if (z != 1)
		{
			font.Dispose();
		}
	}

	/// <summary>
	/// Lays out one rectangle per item from left to right, each item separated by m_nMargin. It
	/// stops adding columns once the next one would overflow the owner's client width. The array is
	/// then trimmed to the number of items placed and mirrored for right-to-left layouts.
	/// </summary>
	private Rectangle[] CalcCellDimension(int row, bool isGroup)
	{
		// One slot per configured column plus one for the label. Slots left unused are trimmed at
		// the end.
		int total = m_indices.Length;
		if(m_rulePolicy  == ScrollingContentRowNumberPolicy.First || m_rulePolicy  == ScrollingContentRowNumberPolicy.Last)
		{
			total++;
		}

		if(total < 1)
		{
			return null;
		}
		Rectangle[] rArr = new  Rectangle[total];
		// The row height is scaled and rounded. A height of 20 at scale 1.5 gives 30.
		int nHeight = (int)((m_sheetView.Rows[row].Height) * m_spreadView.ScaleDimensionX + 0.5);
		
		SizeF rowSize = new SizeF();
		float zoom = m_spreadView.ZoomFactor;
		int nWidth, nX, j = 0, nCurX;
		Rectangle[] tmp;
		if(m_rulePolicy  == ScrollingContentRowNumberPolicy.First || m_rulePolicy  == ScrollingContentRowNumberPolicy.Last)
		{
			Font font  = m_spreadView.ActionButton.Font;
			if(zoom != 1)
			{
				font  = ZoomedFont(font, zoom);
			}
			rowSize = MeasureString(m_spreadView.ActionButton.Text, font, Int32.MaxValue);
			if(zoom != 1)
			{
				font.Dispose();
			}

			if(rowSize.Height > nHeight)
			{
				nHeight = (int)Math.Round(rowSize.Height);
			}
		}
		

		// The height is clamped so that the height plus both margins fits MaxHeight. With
		// MaxHeight 40, scale 1 and margin 3, a height of 38 becomes 34.
		if(nHeight + m_nMargin * 2 > m_nMaxHeight  * m_spreadView.ScaleDimensionX)
			nHeight = (int)(m_nMaxHeight  * m_spreadView.ScaleDimensionX) - m_nMargin * 2;
							
		nWidth = (int)Math.Round(rowSize.Width);
		nX = m_nMargin;
		j = 0;
		if(m_rulePolicy  == ScrollingContentRowNumberPolicy.First)
		{
			rArr[j++] = new Rectangle(nX, m_nMargin, nWidth, nHeight);
			nX += nWidth + m_nMargin;
		}
		if(isGroup)
		{
			if(DisplayFirstColText())
			{
				object val =  m_sheetView.GetValue(row, 0);
				Font groupFont =  GetGroupFont(row);
				if(zoom != 1)
				{
					groupFont = ZoomedFont(groupFont, zoom);
				}
				Image arrow = m_spreadView.GetImage(2);
				// The arrow image is used only for its width, with 21 when there is no image. The
				// group item's width is the text width plus the arrow width plus 5.
				int arrowWidth = arrow != null ? arrow.Width : 21;
				if (arrow != null)
				{
					arrow.Dispose();
				}
				nCurX = (int)Math.Round(MeasureString(val.ToString(), groupFont, Int32.MaxValue).Width) +  arrowWidth + 5;
				if(zoom != 1)
				{
					groupFont.Dispose();
				}
				
				int totalWidth = nX + nCurX + SystemInformation.VerticalScrollBarWidth + 10;
				if(m_rulePolicy  == ScrollingContentRowNumberPolicy.Last)
				{
					totalWidth += nWidth;
				}

				// The group item is placed if it fits, or if it would be the first item and no
				// trailing label needs room.
				if (totalWidth <= m_spreadView.Owner.ClientRectangle.Width || (j <= 0 && m_rulePolicy != ScrollingContentRowNumberPolicy.Last))
				{
					rArr[j++] = new Rectangle(nX, m_nMargin, nCurX, nHeight);
					nX += (nCurX + m_nMargin);
				}
				
			}
		}
		else
		{
            foreach (int col in m_indices)
            {
                if (col > m_sheetView.ColumnCount - 1 || !m_sheetView.GetColumnVisible(col))
                {
                    continue;
                }
                nCurX = (int)(m_sheetView.Columns[col].Width * m_spreadView.ScaleDimensionX + 0.5);
                int totalWidth = nX + nCurX + SystemInformation.VerticalScrollBarWidth + 10;
                if (m_rulePolicy == ScrollingContentRowNumberPolicy.Last)
                {
                    totalWidth += nWidth;
                }
					
                // The space reserved is the scroll bar width plus 10. With client width 300, a
                // scroll bar of 17 and columns 100 wide, items at X 3 and 106 fit. The next one,
                // at X 209, needs 336, so the loop stops. The first column is always placed unless
                // Last needs its label.
                if (totalWidth > m_spreadView.Owner.ClientRectangle.Width && (j > 0 || m_rulePolicy  == ScrollingContentRowNumberPolicy.Last))
                {
                    break;
                }
					
                rArr[j++] = new Rectangle(nX, m_nMargin, nCurX, nHeight);
                nX += (nCurX + m_nMargin);
            }
		}

		if(m_rulePolicy  == ScrollingContentRowNumberPolicy.Last)
		{
			rArr[j++] = new Rectangle(nX, m_nMargin, nWidth, nHeight);
			nX += nWidth + m_nMargin;
		}

		tmp  = new Rectangle[j];
		for(int i = 0; i < j; ++i)
		{
			tmp[i] = rArr[i];
		}

		if(m_spreadView != null && m_spreadView.Owner.RightToLeft == RightToLeft.Yes)
		{
			for(int i = 0; i < j; ++i)
			{
				// Each item is mirrored within the total width nX. With nX 209 and items at X 3
				// and 106, both 100 wide, the items move to 106 and 3.
				tmp[i].X = nX - tmp[i].X - tmp[i].Width;
			}
		}

		// The bitmap adds one trailing margin to the width and both margins to the height.
		if(nX > m_nMargin)
			m_bmp = new Bitmap(nX + m_nMargin, nHeight + m_nMargin * 2);

		return tmp;
	}

	/// <summary>
	/// Returns true if any configured column is visible. Group rows draw their item only in that
	/// case.
	/// </summary>
	private bool DisplayFirstColText()
	{
		bool strVisible = false;
		foreach(int i in m_indices)
		{
			if(m_sheetView.GetColumnVisible(i))
			{
				strVisible = true;
				break;
			}
		}
		return strVisible;
	}
}
