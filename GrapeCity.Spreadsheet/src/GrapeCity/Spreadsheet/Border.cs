using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// The borders of a cell style: the four edges, the diagonals, and the inside lines of a range.
    /// </summary>
    [Serializable]
    public struct Border : IEquatable<Border>
    {
        public static readonly Border Empty = default(Border);

        /// <summary>Every edge set to "no line".</summary>
        public static readonly Border NoBorder = new Border { Left = BorderLine.NoLine, Top = BorderLine.NoLine, Right = BorderLine.NoLine, Bottom = BorderLine.NoLine };

        public BorderLine Left { get; set; }

        public BorderLine Top { get; set; }

        public BorderLine Right { get; set; }

        public BorderLine Bottom { get; set; }

        /// <summary>The diagonal line; which diagonals show is given by <see cref="DiagonalUp"/> and <see cref="DiagonalDown"/>.</summary>
        public BorderLine Diagonal { get; set; }

        public bool DiagonalUp { get; set; }

        public bool DiagonalDown { get; set; }

        public BorderLine Horizontal { get; set; }

        public BorderLine Vertical { get; set; }

        /// <summary>What a host keeps with the border (its own line data), compared and merged with the lines.</summary>
        public object Extended { get; set; }

        /// <summary>The line of one edge, as a range's Borders[index] names it.</summary>
        public BorderLine this[BordersIndex index]
        {
            get
            {
                switch (index)
                {
                    case BordersIndex.EdgeLeft: return Left;
                    case BordersIndex.EdgeTop: return Top;
                    case BordersIndex.EdgeRight: return Right;
                    case BordersIndex.EdgeBottom: return Bottom;
                    case BordersIndex.InsideVertical: return Vertical;
                    case BordersIndex.InsideHorizontal: return Horizontal;
                    case BordersIndex.DiagonalDown: return DiagonalDown ? Diagonal : BorderLine.Empty;
                    default: return DiagonalUp ? Diagonal : BorderLine.Empty;
                }
            }
            set
            {
                switch (index)
                {
                    case BordersIndex.EdgeLeft: Left = value; break;
                    case BordersIndex.EdgeTop: Top = value; break;
                    case BordersIndex.EdgeRight: Right = value; break;
                    case BordersIndex.EdgeBottom: Bottom = value; break;
                    case BordersIndex.InsideVertical: Vertical = value; break;
                    case BordersIndex.InsideHorizontal: Horizontal = value; break;
                    case BordersIndex.DiagonalDown: Diagonal = value; DiagonalDown = value.HasSetting(); break;
                    default: Diagonal = value; DiagonalUp = value.HasSetting(); break;
                }
            }
        }

        public bool IsEmpty() => !Left.HasSetting() && !Top.HasSetting() && !Right.HasSetting() && !Bottom.HasSetting()
            && !Diagonal.HasSetting() && !Horizontal.HasSetting() && !Vertical.HasSetting();

        /// <summary>True when some line of the border draws (is set to a style other than none).</summary>
        public bool IsDisplayable()
        {
            foreach (var l in new[] { Left, Top, Right, Bottom, Diagonal, Horizontal, Vertical })
                if (l.HasSetting() && l.Style != BorderLineStyle.None) return true;
            return false;
        }

        /// <summary>Takes the lines <paramref name="other"/> sets: all when <paramref name="overwrite"/>, else only those unset here.</summary>
        public void Merge(Border other, bool overwrite)
        {
            if (other.Left.HasSetting() && (overwrite || !Left.HasSetting())) Left = other.Left;
            if (other.Top.HasSetting() && (overwrite || !Top.HasSetting())) Top = other.Top;
            if (other.Right.HasSetting() && (overwrite || !Right.HasSetting())) Right = other.Right;
            if (other.Bottom.HasSetting() && (overwrite || !Bottom.HasSetting())) Bottom = other.Bottom;
            if (other.Diagonal.HasSetting() && (overwrite || !Diagonal.HasSetting())) { Diagonal = other.Diagonal; DiagonalUp = other.DiagonalUp; DiagonalDown = other.DiagonalDown; }
            if (other.Horizontal.HasSetting() && (overwrite || !Horizontal.HasSetting())) Horizontal = other.Horizontal;
            if (other.Vertical.HasSetting() && (overwrite || !Vertical.HasSetting())) Vertical = other.Vertical;
            if (other.Extended != null && (overwrite || Extended == null)) Extended = other.Extended;
        }

        public bool Equals(Border other) => Left == other.Left && Top == other.Top && Right == other.Right && Bottom == other.Bottom
            && Diagonal == other.Diagonal && DiagonalUp == other.DiagonalUp && DiagonalDown == other.DiagonalDown
            && Horizontal == other.Horizontal && Vertical == other.Vertical && Equals(Extended, other.Extended);

        public static bool operator ==(Border a, Border b) => a.Equals(b);

        public static bool operator !=(Border a, Border b) => !a.Equals(b);

        public override bool Equals(object obj) => obj is Border b && Equals(b);

        public override int GetHashCode() => Left.GetHashCode() ^ (Top.GetHashCode() << 1) ^ (Right.GetHashCode() << 2) ^ (Bottom.GetHashCode() << 3);
    }
}
