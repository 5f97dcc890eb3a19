/*
 * Models a cell border as four edge sides plus a diagonal, each a BorderSide with a color, a
 * numeric style and a width, and two flags that choose which diagonal directions are drawn.
 * BorderSide records through IsSet whether any of its values has been assigned. Its ApplyStyle
 * method fills style and width from a SpreadsheetML border style. Clone copies each side through
 * BorderSide.Clone, so the copy shares no side objects with the source.
 */
using System;
using System.Drawing;
using System.ComponentModel;

namespace FarPoint.Excel
{
	[EditorBrowsableAttribute(EditorBrowsableState.Never)]
	public class Border : ICloneable
	{
		private BorderSide _left;

		private BorderSide _top;

		private BorderSide _right;

		private BorderSide _bottom;

		private BorderSide _diagonal;

		/// <summary>
		/// Public fields that are read and written both directly and through the DiagonalUp and
		/// DiagonalDown properties.
		/// </summary>
		public bool diagonalUp;

		public bool diagonalDown;

		/// <summary>
		/// Every side starts as an unset BorderSide (IsSet false, Color.Empty, style and width 0),
		/// so a new Border never has a null side.
		/// </summary>
		public Border()
		{
			this._left = new BorderSide();
			this._top = new BorderSide();
			this._right = new BorderSide();
			this._bottom = new BorderSide();
			this._diagonal = new BorderSide();
			// Both diagonal flags are set to false through chained assignments.
			Border border = this;
			bool flag = false;
			bool flag1 = flag;
			border.diagonalDown = flag;
			border.diagonalUp = flag1;
		}

		public BorderSide Bottom
		{
			get
			{
				return this._bottom;
			}
			set
			{
				this._bottom = value;
			}
		}

		public BorderSide Diagonal
		{
			get
			{
				return this._diagonal;
			}
			// Unlike the other side setters, this one replaces null with an empty BorderSide, so
			// Diagonal stays non-null after any assignment.
			set
			{
				if (value == null)
				{
					this._diagonal = new BorderSide();
				}
				else
				{
					this._diagonal = value;
				}
			}
		}

		public bool DiagonalDown
		{
			get
			{
				return this.diagonalDown;
			}
			set
			{
				this.diagonalDown = value;
			}
		}

		public bool DiagonalUp
		{
			get
			{
				return this.diagonalUp;
			}
			set
			{
				this.diagonalUp = value;
			}
		}

		public BorderSide Left
		{
			get
			{
				return this._left;
			}
			set
			{
				this._left = value;
			}
		}

		public BorderSide Right
		{
			get
			{
				return this._right;
			}
			set
			{
				this._right = value;
			}
		}

		public BorderSide Top
		{
			get
			{
				return this._top;
			}
			set
			{
				this._top = value;
			}
		}

		/// <summary>
		/// Sides are cloned only when non-null. A side set to null on the source stays as the empty
		/// BorderSide from the new Border's constructor, so the copy has no null sides even when
		/// the source does.
		/// </summary>
		public object Clone()
		{
			Border border = new Border();
			if (this.Bottom != null)
			{
				border.Bottom = this.Bottom.Clone() as BorderSide;
			}
			if (this.Left != null)
			{
				border.Left = this.Left.Clone() as BorderSide;
			}
			if (this.Right != null)
			{
				border.Right = this.Right.Clone() as BorderSide;
			}
			if (this.Top != null)
			{
				border.Top = this.Top.Clone() as BorderSide;
			}
			if (this.Diagonal != null)
			{
				border.Diagonal = this.Diagonal.Clone() as BorderSide;
			}
			border.diagonalUp = this.diagonalUp;
			border.diagonalDown = this.diagonalDown;
			return border;
		}

		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public class BorderSide : ICloneable
		{
			/// <summary>
			/// False until Color, Style or Width is assigned or ApplyStyle maps a style; the IsSet
			/// setter can clear it again.
			/// </summary>
			private bool _isSet;

			/// <summary>
			/// Stays Color.Empty until assigned, because ApplyStyle never changes the color.
			/// </summary>
			private Color _color = Color.Empty;

			/// <summary>
			/// Style codes come from ApplyStyle's mapping, for example 1 for thin, 5 for thick and
			/// 6 for double.
			/// </summary>
			private int _style;

			private int _width;

			public Color Color
			{
				get
				{
					return this._color;
				}
				set
				{
					this._isSet = true;
					this._color = value;
				}
			}

			public bool IsSet
			{
				get
				{
					return this._isSet;
				}
				set
				{
					this._isSet = value;
				}
			}

			public int Style
			{
				get
				{
					return this._style;
				}
				set
				{
					this._isSet = true;
					this._style = value;
				}
			}

			public int Width
			{
				get
				{
					return this._width;
				}
				set
				{
					this._isSet = true;
					this._width = value;
				}
			}

            /// <summary>
            /// Translates a SpreadsheetML border style into this class's style code and a width
            /// from 0 to 3. For example, thick gives style 5 and width 3, and mediumDashed gives
            /// style 8 and width 2. Fields are written directly rather than through the setters,
            /// and Color is left unchanged.
            /// </summary>
            internal void ApplyStyle(EntityClassLibrary.SpreadsheetML.ST_BorderStyle WS_ST_BorderStyle)
            {
                // A zero value returns before anything changes, so IsSet keeps its previous value.
                if (WS_ST_BorderStyle == 0)
                {
                    return;
                }
                switch (WS_ST_BorderStyle)
                {
                    case EntityClassLibrary.SpreadsheetML.ST_BorderStyle.none:
                        {
                            this._style = 0;
                            this._width = 0;
                            break;
                        }
                    case EntityClassLibrary.SpreadsheetML.ST_BorderStyle.thin:
                        {
                            this._style = 1;
                            this._width = 1;
                            break;
                        }
                    case EntityClassLibrary.SpreadsheetML.ST_BorderStyle.medium:
                        {
                            this._style = 2;
                            this._width = 2;
                            break;
                        }
                    case EntityClassLibrary.SpreadsheetML.ST_BorderStyle.thick:
                        {
                            this._style = 5;
                            this._width = 3;
                            break;
                        }
                    case EntityClassLibrary.SpreadsheetML.ST_BorderStyle.hair:
                        {
                            this._style = 7;
                            this._width = 1;
                            break;
                        }
                    case EntityClassLibrary.SpreadsheetML.ST_BorderStyle.dashed:
                        {
                            this._style = 3;
                            this._width = 1;
                            break;
                        }
                    case EntityClassLibrary.SpreadsheetML.ST_BorderStyle.mediumDashed:
                        {
                            this._style = 8;
                            this._width = 2;
                            break;
                        }
                    case EntityClassLibrary.SpreadsheetML.ST_BorderStyle.dashDot:
                        {
                            this._style = 9;
                            this._width = 1;
                            break;
                        }
                    case EntityClassLibrary.SpreadsheetML.ST_BorderStyle.mediumDashDot:
                        {
                            this._style = 10;
                            this._width = 2;
                            break;
                        }
                    case EntityClassLibrary.SpreadsheetML.ST_BorderStyle.slantDashDot:
                        {
                            this._style = 13;
                            this._width = 3;
                            break;
                        }
                    case EntityClassLibrary.SpreadsheetML.ST_BorderStyle.dotted:
                        {
                            this._style = 4;
                            this._width = 1;
                            break;
                        }
                    case EntityClassLibrary.SpreadsheetML.ST_BorderStyle.dashDotDot:
                        {
                            this._style = 11;
                            this._width = 1;
                            break;
                        }
                    case EntityClassLibrary.SpreadsheetML.ST_BorderStyle.mediumDashDotDot:
                        {
                            this._style = 12;
                            this._width = 2;
                            break;
                        }
                    case EntityClassLibrary.SpreadsheetML.ST_BorderStyle.@double:
                        {
                            this._style = 6;
                            this._width = 3;
                            break;
                        }
                }
                // Reached for every nonzero value, including any that matches no case above. Such
                // a value leaves style and width as they were but still marks the side as set.
                this._isSet = true;
            }

            /// <summary>
            /// The copy goes through the property setters, which set the flag to true, so IsSet is
            /// copied last, after Color, Style and Width, and the clone keeps the source's flag.
            /// </summary>
            public object Clone()
			{
				BorderSide borderSide = new BorderSide();
				borderSide.Color = this.Color;
				borderSide.Style = this.Style;
				borderSide.Width = this.Width;
				borderSide.IsSet = this.IsSet;
				return borderSide;
			}
		}
	}
}
