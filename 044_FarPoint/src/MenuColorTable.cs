/*
 * Supplies menu colors by overriding the _aen base. Some properties return fixed colors, and
 * others return instance fields that are filled in when a table is built. Two shared tables are
 * exposed through static properties, and each is built on first access and then reused. The
 * internal setters write into these shared instances after construction, so a change made through
 * them reaches every caller holding that table.
 */
using System.Drawing;

/// <summary>
/// This is actual color table.
/// </summary>
internal class MenuColorTable : _aen
{
	// Methods
	private protected MenuColorTable()
	{
	}

	/// <summary>
	/// Builds a table for one scheme. A single color serves as the selected-item color and as both
	/// gradient ends, so the selected highlight is drawn as a flat fill. The border,
	/// checked-selected background and dark separator each get their own scheme-specific color.
	/// </summary>
	private static MenuColorTable CreateColorTable(ColorScheme scheme)
	{
		MenuColorTable color = new MenuColorTable();
		Color color2;
		// Any scheme other than Standard takes the else branch.
		if (scheme == ColorScheme.Standard)
		{
			color2 = Color.FromArgb(-2961202);
			color.SetMenuItemBorderColor(Color.FromArgb(-2961202));
			color.m_checkSelectedBackground = Color.FromArgb(-5001043);
			color.m_separatorDark = Color.FromArgb(-1974307);
		}
		else
		{
			color2 = Color.FromArgb(-657931);
			color.SetMenuItemBorderColor(Color.FromArgb(-3684409));
			color.m_checkSelectedBackground = Color.FromArgb(-2236963);
			color.m_separatorDark = Color.FromArgb(-3026479);
		}
		color.SetMenuItemSelectedColor(color2);
		color.SetSelectedGradientBeginColor(color2);
		color.SetSelectedGradientEndColor(color2);
		return color;
	}
	//Properties
	public override Color MenuBorder
	{
		// Fixed colors like this one do not depend on the scheme or the instance fields.
		get
		{
			return Color.FromArgb(-3619132);
		}
	}

	public override Color MenuItemSelected
	{
		get
		{
			return this.m_menuItemSelected;
		}
	}

	public override Color MenuItemBorder
	{
		get
		{
			return this.m_menuItemBorder;
		}
	}

	public override Color SeparatorDark
	{
		get
		{
			return this.m_separatorDark;
		}
	}

	public override Color ToolStripBorderColor
	{
		get { return Color.FromArgb(-14343133); }
	}

	public override Color SeparatorLight
	{
		get { return Color.FromArgb(-2236963); }
	}

	public override Color ImageMarginGradientBegin
	{
		get { return Color.White; }
	}

	public override Color ImageMarginGradientEnd
	{
		get { return Color.White; }
	}

	public override Color CheckSelectedBackground
	{
		get
		{
			return this.m_checkSelectedBackground;
		}
	}

	public override Color MenuItemSelectedGradientBegin
	{
		get
		{
			return this.m_selectedGradientBegin;
		}
	}

	public override Color MenuItemSelectedGradientEnd
	{
		get
		{
			return this.m_selectedGradientEnd;
		}
	}

	/// <summary>
	/// These setters are the only way outside the factory to change these four colors, and they are
	/// limited to the assembly.
	/// </summary>
	internal void SetMenuItemSelectedColor(Color value)
	{
		this.m_menuItemSelected = value;
	}

	internal void SetMenuItemBorderColor(Color value)
	{
		this.m_menuItemBorder = value;
	}

	internal void SetSelectedGradientBeginColor(Color value)
	{
		this.m_selectedGradientBegin = value;
	}

	internal void SetSelectedGradientEndColor(Color value)
	{
		this.m_selectedGradientEnd = value;
	}

	// Fields
	private static MenuColorTable s_standard;
	private static MenuColorTable s_alternate;
	/// <summary>
	/// These fields back the overridden properties and stay at the default Color until the factory
	/// or a setter assigns them.
	/// </summary>
	private Color m_menuItemSelected;
	private Color m_menuItemBorder;
	private Color m_checkSelectedBackground;
	private Color m_separatorDark;
	private Color m_selectedGradientBegin;
	private Color m_selectedGradientEnd;
	public static MenuColorTable Standard
	{
		get
		{
			// The null check delays creation to first access, after which the same instance is
			// returned every time.
			if (s_standard == null)
			{
				s_standard = CreateColorTable(ColorScheme.Alternate);
			}
			return s_standard;
		}
	}
	public static MenuColorTable Alternate
	{
		get
		{
			if (s_alternate == null)
			{
				// This table is filled inline rather than through the factory, and it also uses
				// one value for the selected color and both gradient ends.
				s_alternate = new MenuColorTable();
				s_alternate.SetMenuItemSelectedColor(Color.FromArgb(-2887456));
				s_alternate.SetMenuItemBorderColor(Color.FromArgb(-7946336));
				s_alternate.SetSelectedGradientBeginColor(Color.FromArgb(-2887456));
				s_alternate.SetSelectedGradientEndColor(Color.FromArgb(-2887456));
				s_alternate.m_separatorDark = Color.FromArgb(-2038810);
			}
			return s_alternate;
		}
	}

	// Nested Types
	private enum ColorScheme
	{
		// Fields
		Standard = 0,
		Alternate = 1
	}
}
