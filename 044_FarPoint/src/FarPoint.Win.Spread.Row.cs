/*
 * Builds one Row object that stands for a range of rows, from start to end, and reports only the
 * values those rows share. The constructor first takes page break, merge policy, height, resizable
 * flag, label and a copied direct style from the first row. It then walks the range and replaces
 * any property that differs with a fallback: true for page break and resizable, zero height,
 * MergePolicy.None, an empty label, or a reset style entry. The Internal property overrides read
 * these merged values. Their setters hand each new value to the base Row first and cache what the
 * base reports back, so later reads stay in step, and style-backed properties fall back to the
 * base when there is no merged style.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

/// <summary>
/// Each instance covers one start/end range; the fields below are filled once by the constructor
/// and afterwards change only through the property setters.
/// </summary>
internal sealed class RangeRow : Row
{
	/// <summary>
	/// Copy of the first row's direct style, narrowed by the constructor; null when the first row
	/// was skipped or had no direct style, which sends every style-backed property to the base Row.
	/// </summary>
	private StyleInfo style = null;
	private string label = string.Empty;
	/// <summary>
	/// Zero after construction means the mapped rows in range do not all share one height.
	/// </summary>
	private float height;
	/// <summary>
	/// Starts true, which is also the value used when rows in range disagree.
	/// </summary>
	private bool pageBreak = true;
	private bool resizable = true;
	private MergePolicy mergePolicy;
    private SheetView sheetView;
    /// <summary>
    /// First row of the range; ShouldSerializeLabel compares the label against this row's automatic
    /// text.
    /// </summary>
    private int startIndex;
    private int endIndex;

    internal RangeRow(SheetView sheet, int start, int end, bool isModel, bool isRowHeader, bool isColHeader, bool isColFooter) : base(sheet, start, end, isModel, isRowHeader, isColHeader, isColFooter)
    {
        ISheetStyleModel model;
        Row row;
        int i;
        model = this.GetStyleModel();
        sheetView = sheet;
        startIndex = start;
        this.endIndex = end;
	    
        // When the first row is neither sheet-wide nor mapped, the fields keep their initial
        // values and style stays null, so no style entry is merged for the whole range.
        if(this.isSheetWide || this.TryMapRow(start))
        {
	        this.style = model.GetDirectInfo(start, -1, this.style);
            if(this.style != null)
            {
                // The direct info is wrapped in a new StyleInfo, so the Reset calls in the loop
                // act on this new instance.
                this.style = new StyleInfo(this.style);
            }

            row = sheet.Rows[start];
            this.pageBreak = row.PageBreak;
            this.mergePolicy = row.MergePolicy;
            this.height = row.Height;
            this.resizable = row.Resizable;
            this.label = row.Label;
        }

        // The loop starts at start again, so the first row is compared with itself and changes
        // nothing. Example with heights 20, 20, 25: height stays 20 after the second row and
        // becomes 0 at the third, and a later row of 20 leaves it at 0 because 20 differs from 0.
        for(i = start; i <= end; i++)
        {
            // Rows that fail the mapping check are skipped and narrow nothing.
            if(this.isSheetWide || this.TryMapRow(i))
            {
                row = sheet.Rows[i];
            
                // Any disagreement sets true, and a later false row differs from true and keeps it
                // true. The same holds for resizable below, so each flag ends false only when the
                // first row and every other mapped row are false.
                if(this.pageBreak != row.PageBreak)
                {
				    this.pageBreak = true;
			    }
			    
                if(this.resizable != row.Resizable)
                {
				    this.resizable = true;
			    }
			
                // Merge policy, height and label fall back to MergePolicy.None, 0 and an empty
                // string on the first mismatch; once reached, the fallback stays, since any later
                // row either equals it or sets it again.
                if(!this.mergePolicy.Equals(row.MergePolicy))
                {
				    this.mergePolicy = MergePolicy.None;
			    }
			
                if(this.height != row.Height)
                {
				    this.height = 0f;
			    }
		        
                // A null row label counts as a mismatch, because string.Equals with null returns
                // false.
                if(!this.label.Equals(row.Label))
                {
				    this.label = string.Empty;
			    }
		        
                // Style entries are narrowed only while the merged copy exists; each row's direct
                // info is fetched fresh, passing null as the last argument.
                if(this.style != null)
                {
				    StyleInfo s = model.GetDirectInfo(i, -1, null);

                    if(s != null)
                    {
					    if(!s.BackColor.Equals(this.style.BackColor))
                        {
						    this.style.ResetBackColor();
					    }

					    // For reference-typed entries, a row that has none while the merged copy
					    // has one counts as a difference. When both are null, nothing is reset;
					    // Font, CellPadding and CellType below follow the same rule.
					    if((s.Border == null && this.style.Border != null) || (s.Border != null && !s.Border.Equals(this.style.Border)))
                        {
						    this.style.ResetBorder();
					    }

					    if((this.style.CellPadding != null && s.CellPadding == null) || (s.CellPadding != null && !s.CellPadding.Equals(this.style.CellPadding)))
                        {
						    this.style.ResetCellPadding();
					    }

					    if((this.style.CellType != null && s.CellType == null) || (s.CellType != null && !s.CellType.Equals(this.style.CellType)))
                        {
						    this.style.ResetCellType();
					    }

					    if(!s.CanFocus.Equals(this.style.CanFocus))
                        {
						    this.style.ResetCanFocus();
					    }

					    if((this.style.Font != null && s.Font == null) || (s.Font != null && !s.Font.Equals(this.style.Font)))
                        {
						    this.style.ResetFont();
					    }

					    if(!s.ForeColor.Equals(this.style.ForeColor))
                        {
						    this.style.ResetForeColor();
					    }

					    if(!s.HorizontalAlignment.Equals(this.style.HorizontalAlignment))
                        {
						    this.style.ResetHorizontalAlignment();
					    }
					    if(!s.Locked.Equals(this.style.Locked))
                        {
						    this.style.ResetLocked();
					    }
					    if(!s.NoteIndicatorColor.Equals(this.style.NoteIndicatorColor))
                        {
						    this.style.ResetNoteIndicatorColor();
					    }
					    if(!s.NoteIndicatorPosition.Equals(this.style.NoteIndicatorPosition))
                        {
						    this.style.ResetNoteIndicatorPosition();
					    }
					    if(!s.NoteIndicatorSize.Equals(this.style.NoteIndicatorSize))
                        {
						    this.style.ResetNoteIndicatorSize();
					    }
					    if(!s.NoteStyle.Equals(this.style.NoteStyle))
                        {
						    this.style.ResetNoteStyle();
					    }
					    if(!s.TabStop.Equals(this.style.TabStop))
                        {
						    this.style.ResetTabStop();
					    }
					    if(!s.TextIndent.Equals(this.style.TextIndent))
                        {
						    this.style.ResetTextIndent();
					    }
					    if(!s.VerticalAlignment.Equals(this.style.VerticalAlignment))
                        {
						    this.style.ResetVerticalAlignment();
					    }
					    if(!s.VisualStyles.Equals(this.style.VisualStyles))
                        {
						    this.style.ResetVisualStyles();
					    }
				    }
				    else
                    {
					    // A row with no direct style clears the whole merged style. Rows after it
					    // are still compared for page break, height, label and the other properties.
					    this.style.Reset();
				    }
			    }
            }
        }
    }

    /// <summary>
    /// The getter returns the merged label. The setter stores through the base Row and then caches
    /// what the base reports, so a value the base adjusts is what later reads return; MergePolicy,
    /// Resizable, Height and PageBreak below follow the same pattern.
    /// </summary>
    internal override string LabelInternal
	{
		set
		{
			base.LabelInternal = value;
			this.label = base.LabelInternal;
		}
		get
		{
			return this.label;
		}
	}

    private bool ShouldSerializeLabel()
    {
        // System.ComponentModel finds this method through its ShouldSerialize naming convention;
        // the label is written out only when it differs from the automatic text of the range's
        // first row.
        return this.Label != sheetView.GetRowAutoText(startIndex);
    }

	[DefaultValue(MergePolicy.None)]
	internal override MergePolicy MergePolicyInternal
	{
		get
		{
			return this.mergePolicy;
		}
		set
		{
			base.MergePolicyInternal = value;
			this.mergePolicy = base.MergePolicyInternal;
		}
	}

	[DefaultValue(true)]
	internal override bool ResizableInternal
	{
		set
		{
			base.ResizableInternal = value;
			this.resizable = base.ResizableInternal;
		}
		get
		{
			return this.resizable;
		}
	}

    [DefaultValue(20f)]
	internal override float HeightInternal
	{
		get
		{
			return this.height;
		}
		set
		{
			base.HeightInternal = value;
			this.height = base.HeightInternal;
		}
	}

	internal override void ApplyRowSize(WorksheetAxisModel a, int b, int c)
	{
		a.SetSizeInternal(b, c, false, false, false);
	}

	[DefaultValue(false)]
	internal override bool PageBreakInternal
	{
		get
		{
			return this.pageBreak;
		}
		set
		{
			base.PageBreakInternal = value;
			this.pageBreak = base.PageBreakInternal;
		}
	}

	[DefaultValue(typeof(Color), "")]
	internal override Color BackColorInternal
	{
		// While a merged style exists, the getter reads it instead of the base. The setter updates
		// the base first and copies the base's read-back into the merged style so both agree, and
		// the other style-backed properties below repeat this pattern.
		get
		{
			if(this.style != null)
			{
				return this.style.BackColor;
			}

			return base.BackColorInternal;
		}
		set
		{
			base.BackColorInternal = value;

			if(this.style != null)
			{
				this.style.BackColor = base.BackColorInternal;
			}
		}
	}

	[DefaultValue(null)]
	internal override IBorder BorderInternal
	{
		get
		{
			if(this.style != null)
			{
				return this.style.Border;
			}

			return base.BorderInternal;
		}
		set
		{
			base.BorderInternal = value;

			if(this.style != null)
			{
				this.style.Border = base.BorderInternal;
			}
		}
	}

	internal override CellPadding CellPaddingInternal
	{
		get
		{
			if(this.style != null)
			{
				// An empty CellPadding is created on first read, so when the merged style exists
				// callers always get an object they can edit.
				if(this.style.CellPadding == null)
				{
					this.style.CellPadding = new CellPadding();
				}

				// Removing the handler before adding it keeps a single subscription from this row
				// however often the getter runs.
				this.style.CellPadding.PropertyChanged -= new PropertyChangedEventHandler(this.OnStyleCellPaddingChanged);
				this.style.CellPadding.PropertyChanged += new PropertyChangedEventHandler(this.OnStyleCellPaddingChanged);
                
                return this.style.CellPadding;
			}

            return base.CellPaddingInternal;
		}
		set
		{
			base.CellPaddingInternal = value;

			if(this.style != null)
			{
				if(this.style.CellPadding != null)
				{
					// The handler is detached from the old padding before that padding is
					// replaced, so edits to the discarded object no longer reach this row.
					this.style.CellPadding.PropertyChanged -= new PropertyChangedEventHandler(this.OnStyleCellPaddingChanged);
				}
				this.style.CellPadding = base.CellPaddingInternal;
				this.style.CellPadding.PropertyChanged += new PropertyChangedEventHandler(this.OnStyleCellPaddingChanged);
			}
		}
	}

    private void OnStyleCellPaddingChanged(object sender, PropertyChangedEventArgs e)
    {
        // Edits made directly on the padding object are pushed back through the CellPadding
        // property, then the notification is forwarded with the original sender and arguments.
        this.CellPadding = this.style.CellPadding;
        this.OnCellPaddingChanged(sender, e);
    }

    private bool ShouldSerializeCellPadding()
    {
        // Padding is serialized only when the merged style holds a non-empty one; with no merged
        // style, nothing is written.
        return this.style != null && this.style.CellPadding != null && !this.style.CellPadding.IsEmpty;
    }

	[DefaultValue(null)]
	internal override ICellType CellTypeInternal
	{
		get
		{
			if(this.style != null)
			{
				return this.style.CellType;
			}

			return base.CellTypeInternal;
		}
		set
		{
			base.CellTypeInternal = value;

			if(this.style != null)
			{
				this.style.CellType = base.CellTypeInternal;
			}
		}
	}

	[DefaultValue(null)]
	internal override Font FontInternal
	{
		get
		{
			if(this.style != null)
			{
				return this.style.Font;
			}

			return base.FontInternal;
		}
		set
		{
			base.FontInternal = value;

			if(this.style != null)
			{
				this.style.Font = base.FontInternal;
			}
		}
	}

	[DefaultValue(typeof(Color), "")]
	internal override Color ForeColorInternal
	{
		get
		{
			if(this.style != null)
			{
				return this.style.ForeColor;
			}

			return base.ForeColorInternal;
		}
		set
		{
			base.ForeColorInternal = value;

			if(this.style != null)
			{
				this.style.ForeColor = base.ForeColorInternal;
			}
		}
	}

	/// <summary>
	/// LockForeColor, LockBackColor and LockFont are not compared in the constructor, so while the
	/// merged style exists they report the first row's value.
	/// </summary>
	[DefaultValue(typeof(Color), "")]
	internal override Color LockForeColorInternal
	{
		get
		{
			if(this.style != null)
			{
				return this.style.LockForeColor;
			}

			return base.LockForeColorInternal;
		}
		set
		{
			base.LockForeColorInternal = value;

			if(this.style != null)
			{
				this.style.LockForeColor = base.LockForeColorInternal;
			}
		}
	}

	[DefaultValue(typeof(Color), "")]
	internal override Color LockBackColorInternal
	{
		get
		{
			if(this.style != null)
			{
				return this.style.LockBackColor;
			}

			return base.LockBackColorInternal;
		}
		set
		{
			base.LockBackColorInternal = value;

			if(this.style != null)
			{
				this.style.LockBackColor = base.LockBackColorInternal;
			}
		}
	}

	[DefaultValue(null)]
	internal override Font LockFontInternal
	{
		get
		{
			if(this.style != null)
			{
				return this.style.LockFont;
			}

			return base.LockFontInternal;
		}
		set
		{
			base.LockFontInternal = value;

			if(this.style != null)
			{
				this.style.LockFont = base.LockFontInternal;
			}
		}
	}

	[DefaultValue(CellHorizontalAlignment.General)]
	internal override CellHorizontalAlignment HorizontalAlignmentInternal
	{
		get
		{
			if(this.style != null)
			{
				return this.style.HorizontalAlignment;
			}

			return base.HorizontalAlignmentInternal;
		}
		set
		{
			base.HorizontalAlignmentInternal = value;

			if(this.style != null)
			{
				this.style.HorizontalAlignment = base.HorizontalAlignmentInternal;
			}
		}
	}

	[DefaultValue(false)]
	internal override bool LockedInternal
	{
		get
		{
			if(this.style != null)
			{
				return this.style.Locked;
			}

			return base.LockedInternal;
		}
		set
		{
			base.LockedInternal = value;

			if(this.style != null)
			{
				this.style.Locked = base.LockedInternal;
			}
		}
	}

	[DefaultValue(typeof(Color), "Red")]
	internal override Color NoteIndicatorColorInternal
	{
		get
		{
			if(this.style != null)
			{
				return this.style.NoteIndicatorColor;
			}

			return base.NoteIndicatorColorInternal;
		}
		set
		{
			base.NoteIndicatorColorInternal = value;

			if(this.style != null)
			{
				this.style.NoteIndicatorColor = base.NoteIndicatorColorInternal;
			}
		}
	}

	[DefaultValue(NoteIndicatorPosition.TopRight)]
	internal override NoteIndicatorPosition NoteIndicatorPositionInternal
	{
		get
		{
			if(this.style != null)
			{
				return this.style.NoteIndicatorPosition;
			}

			return base.NoteIndicatorPositionInternal;
		}
		set
		{
			base.NoteIndicatorPositionInternal = value;

			if(this.style != null)
			{
				this.style.NoteIndicatorPosition = base.NoteIndicatorPositionInternal;
			}
		}
	}

	[DefaultValue(typeof(Size), "3, 3")]
	internal override Size NoteIndicatorSizeInternal
	{
		get
		{
			if(this.style != null)
			{
				return this.style.NoteIndicatorSize;
			}

			return base.NoteIndicatorSizeInternal;
		}
		set
		{
			base.NoteIndicatorSizeInternal = value;

			if(this.style != null)
			{
				this.style.NoteIndicatorSize = base.NoteIndicatorSizeInternal;
			}
		}
	}
    
    [DefaultValue(true)]
    internal override bool TabStopInternal
	{
		get
		{
            if(this.style != null)
			{
				return this.style.TabStop;
			}

			return base.TabStopInternal;
		}
		set
		{
			base.TabStopInternal = value;

            if(this.style != null)
			{
				this.style.TabStop = base.TabStopInternal;
			}
		}
	}

	[DefaultValue(true)]
	internal override bool CanFocusInternal
	{
		get
		{
            if(this.style != null)
			{
				return this.style.CanFocus;
			}

			return base.CanFocusInternal;
		}
		set
		{
			base.CanFocusInternal = value;

            if(this.style != null)
			{
				this.style.CanFocus = base.CanFocusInternal;
			}
		}
	}

	[DefaultValue(0)]
	internal override int TextIndentInternal
	{
		get
		{
			if(this.style != null)
			{
				return this.style.TextIndent;
			}

			return base.TextIndentInternal;
		}
		set
		{
			base.TextIndentInternal = value;

			if(this.style != null)
			{
				this.style.TextIndent = base.TextIndentInternal;
			}
		}
	}

	[DefaultValue(CellVerticalAlignment.General)]
	internal override CellVerticalAlignment VerticalAlignmentInternal
	{
		get
		{
			if(this.style != null)
			{
				return this.style.VerticalAlignment;
			}

			return base.VerticalAlignmentInternal;
		}
		set
		{
			base.VerticalAlignmentInternal = value;

			if(this.style != null)
			{
				this.style.VerticalAlignment = base.VerticalAlignmentInternal;
			}
		}
	}

    [DefaultValue(VisualStyles.Auto)]
    internal override VisualStyles VisualStylesInternal
	{
		get
		{
			if(this.style != null)
			{
				return this.style.VisualStyles;
			}

			return base.VisualStylesInternal;
		}
		set
		{
			base.VisualStylesInternal = value;

            if(this.style != null)
			{
				this.style.VisualStyles = base.VisualStylesInternal;
			}
		}
	}
}
