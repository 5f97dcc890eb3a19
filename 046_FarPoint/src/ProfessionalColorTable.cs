/*
 * Supplies menu colours for ToolStrip professional rendering. ColorTableBase adds three colour
 * slots that default to Color.Empty; SpreadColorTable fills them and overrides several
 * ProfessionalColorTable colours, some fixed and some read from fields set once when a table is
 * built. Two shared tables exist: DefaultTable, built by CreateTable with the Dark scheme, and
 * DarkTable, set up inline.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

class ColorTableBase : ProfessionalColorTable
{
	/// <summary>
	/// These extra slots supply no colour (Color.Empty) unless a subclass overrides them.
	/// </summary>
	public virtual Color MenuGradientDark
	{
		get
		{
			return Color.Empty;
		}
	}
	public virtual Color MenuGradientLight
	{
		get
		{
			return Color.Empty;
		}
	}

	public virtual Color MenuSelectedBorder
	{
		get
		{
			return Color.Empty;
		}
	}

	public ColorTableBase()
	{
	}
}


class SpreadColorTable : ColorTableBase
{
	enum ColorScheme
	{
		Light = 0,
		Dark = 1
	}

	/// <summary>
	/// Both shared tables are built on the first read of their property and reused after that.
	/// </summary>
	static SpreadColorTable _defaultTable;
	static SpreadColorTable _darkTable;

	private Color _menuItemSelected;
	private Color _menuItemBorder;
	private Color _menuSelectedBorder;
	private Color _separatorDark;
	private Color _selectedGradientBegin;
	private Color _selectedGradientEnd;

	public static SpreadColorTable DefaultTable
	{
		get
		{
			if (_defaultTable == null)
			{
				_defaultTable = CreateTable(ColorScheme.Dark);
			}
			return _defaultTable;
		}
	}

	/// <summary>
	/// One colour serves as the selected-item fill and as both gradient ends, so the selection
	/// highlight is flat; the border and separator colours depend on the scheme.
	/// </summary>
	private static SpreadColorTable CreateTable(ColorScheme scheme)
	{
		SpreadColorTable table = new SpreadColorTable();
		Color color;
		if (scheme == ColorScheme.Light)
		{
			color = Color.FromArgb(-2961202);
			table.SetMenuItemBorderColor(Color.FromArgb(-2961202));
			table._menuSelectedBorder = Color.FromArgb(-5001043);
			table._separatorDark = Color.FromArgb(-1974307);
		}
		else
		{
			color = Color.FromArgb(-657931);
			table.SetMenuItemBorderColor(Color.FromArgb(-3684409));
			table._menuSelectedBorder = Color.FromArgb(-2236963);
			table._separatorDark = Color.FromArgb(-3026479);
		}
		table.SetMenuItemSelectedColor(color);
		table.SetSelectedGradientBeginColor(color);
		table.SetSelectedGradientEndColor(color);
		return table;
	}

	public static SpreadColorTable DarkTable
	{
		get
		{
			if (_darkTable == null)
			{
				// Never sets _menuSelectedBorder, so MenuSelectedBorder returns the default Color,
				// which is Color.Empty, for this table.
				_darkTable = new SpreadColorTable();
				_darkTable.SetMenuItemSelectedColor(Color.FromArgb(-2887456));
				_darkTable.SetMenuItemBorderColor(Color.FromArgb(-7946336));
				_darkTable.SetSelectedGradientBeginColor(Color.FromArgb(-2887456));
				_darkTable.SetSelectedGradientEndColor(Color.FromArgb(-2887456));
				_darkTable._separatorDark = Color.FromArgb(-2038810);
			}
			return _darkTable;
		}
	}

	/// <summary>
	/// Only this class and its subclasses in the same assembly can construct it, so other code gets
	/// instances from DefaultTable and DarkTable.
	/// </summary>
	private protected SpreadColorTable()
	{
	}

	/// <summary>
	/// MenuBorder, and the gradient and image margin colours below, are fixed and the same for
	/// every table.
	/// </summary>
	public override Color MenuBorder
	{
		get
		{
			return Color.FromArgb(-3619132);
		}
	}

	public override Color MenuItemSelected
	{
		get
		{
			return this._menuItemSelected;
		}
	}

	public override Color MenuItemBorder
	{
		get
		{
			return this._menuItemBorder;
		}
	}

	public override Color SeparatorDark
	{
		get
		{
			return _separatorDark;
		}
	}


    public override Color MenuGradientDark => Color.FromArgb(-14343133);

    public override Color MenuGradientLight => Color.FromArgb(-2236963);

    public override Color ImageMarginGradientBegin => Color.White;

    public override Color ImageMarginGradientEnd => Color.White;

    public override Color MenuSelectedBorder =>
        this._menuSelectedBorder;

	public override Color MenuItemSelectedGradientBegin
	{
		get
		{
			return this._selectedGradientBegin;
		}
	}

	public override Color MenuItemSelectedGradientEnd
	{
		get
		{
			return this._selectedGradientEnd;
		}
	}

	internal void SetMenuItemSelectedColor(Color color)
	{
		this._menuItemSelected = color;
	}

	internal void SetMenuItemBorderColor(Color color)
	{
		this._menuItemBorder = color;
	}

	internal void SetSelectedGradientBeginColor(Color color)
	{
		this._selectedGradientBegin = color;
	}

	internal void SetSelectedGradientEndColor(Color color)
	{
		this._selectedGradientEnd = color;
	}
}
