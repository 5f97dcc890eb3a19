using System.Collections.Generic;
using System.Collections;
using FarPoint.Win.Spread.DrawingSpace;

/// <summary>
/// Pairs a shape with its anchor and compares such pairs by reference.
/// </summary>
internal class ShapeAnchorComparer : IComparer
{
	private PSShape shape;
	private ShapeAnchor anchor;
	/// <summary>
	/// Gets or sets the shape.
	/// </summary>
	public PSShape Shape { get { return shape; } set { shape = value; } }
	/// <summary>
	/// Gets or sets the anchor.
	/// </summary>
	public ShapeAnchor Anchor { get { return anchor; } set { anchor = value; } }
	/// <summary>
	/// Initializes a new instance of the <see cref="ShapeAnchorComparer"/> class.
	/// </summary>
	/// <param name="shape">The shape.</param>
	/// <param name="anchor">The anchor.</param>
	public ShapeAnchorComparer(PSShape shape, ShapeAnchor anchor)
	{
		this.shape = shape;
		this.anchor = anchor;
	}

	/// <summary>
	/// Compares the specified pairs.
	/// </summary>
	/// <param name="a">The first pair.</param>
	/// <param name="b">The second pair.</param>
	/// <returns>0 if both pairs hold the same shape and anchor; otherwise 1.</returns>
	public int Compare(object a, object b)
	{
		ShapeAnchorComparer first = (ShapeAnchorComparer)a; ShapeAnchorComparer second = (ShapeAnchorComparer)b;
		if (ReferenceEquals(first.anchor, second.anchor) && ReferenceEquals(first.shape, second.shape)) return 0;
		return 1;
	}
}
