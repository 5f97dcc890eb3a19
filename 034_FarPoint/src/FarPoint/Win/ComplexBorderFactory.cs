namespace FarPoint.Win
{
	/// <summary>Makes complex borders in the shapes of lines, rectangles, and ticks. </summary>
	public class ComplexBorderFactory
	{
		/// <summary>Creates a complex border.</summary>
		/// <param name="sides">ComplexBorderSide that defines the complex border.</param>
		public ComplexBorder CreateComplexBorder(ComplexBorderSide sides)
		{
			// Each call returns a new ComplexBorder, so callers never share one instance.
			return new ComplexBorder(sides);
		}

		/// <summary>Creates a complex border.</summary>
		/// <param name="left">ComplexBorderSide for the left border.</param>
		/// <param name="top">ComplexBorderSide for the top border.</param>
		/// <param name="right">ComplexBorderSide for the right border.</param>
		/// <param name="bottom">ComplexBorderSide for the bottom border.</param>
		public ComplexBorder CreateComplexBorder(ComplexBorderSide left, ComplexBorderSide top, ComplexBorderSide right, ComplexBorderSide bottom)
		{
			// Takes the four sides separately, so each edge can have its own ComplexBorderSide.
			return new ComplexBorder(left, top, right, bottom);
		}
	}
}
