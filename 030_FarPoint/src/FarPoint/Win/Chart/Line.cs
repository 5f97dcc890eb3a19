using System;
using System.ComponentModel;
using System.Drawing;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Represents the styles used for drawing a line.
	/// </summary>
    /// <remarks>
	/// This is an abstract class that cannot be instantiated directly.
	/// The available stroke styles are:
	/// <list type="bullet">
	/// <item><see cref="FarPoint.Win.Chart.SolidLine" />: styles drawing solid lines</item>
	/// </list>
    /// </remarks>
	[Serializable]
    [Editor("FarPoint.Win.Chart.Design.LineEditor, FarPoint.Win.Chart.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")] // Unlocalizable
    [TypeConverter( typeof(FarPoint.Win.Chart.Design.LineConverter) )] 
	public abstract class Line
	{
		/// <summary>
		/// The flag starts true for every line type, including NoLine.
		/// </summary>
		internal bool isVisible = true;

		/// <summary>
		/// Creates an instance of the <see cref="Line"/> class.
		/// </summary>
		protected Line()
		{
		}
	}
	
	/// <summary>
	/// Represents a <see cref="Line"/> which is not rendered.
	/// </summary>
	[Serializable]
	public class NoLine : Line
	{
	}

	/// <summary>
	/// Represents a <see cref="Line"/> which is a single, solid color of a specified width.
	/// </summary>
	[Serializable]
	public class SolidLine : Line
	{
		private Color solidColor;
		private float width;

		/// <summary>
		/// Creates an instance of the <see cref="SolidLine"/> class.
		/// </summary>
		public SolidLine( Color color )
		{
			this.solidColor = color;

			// The one-argument constructor skips the width check and uses 0.75, which lies inside
			// the range the two-argument constructor accepts.
			width = 0.75f;
		}

		/// <summary>
		/// Creates an instance of the <see cref="SolidLine"/> class.
		/// </summary>
		public SolidLine( Color color, float width )
		{
			// Width must be greater than 0 and at most 3; written negated so NaN fails both tests
			// and is rejected. For example 3 is accepted, 0 and 3.5 are not.
			if ( !( 0 < width ) || !( width <= 3 ) )
			{
				throw new ArgumentOutOfRangeException( "width" );
			}

			this.solidColor = color;

			this.width = width;
		}

		#region Properties

		/// <summary>
		/// Gets the color of the <see cref="SolidLine"/> class.
		/// </summary>
		[ResourceKey( "Color" )]
		public Color Color
		{
			get
			{
				return solidColor;
			}
			internal set
			{
				// The internal setter applies no check, so it can change the colour after
				// construction.
				solidColor = value;
			}
		}

		/// <summary>
		/// Gets the width of the <see cref="SolidLine"/> class.
		/// </summary>
		[ResourceKey( "Width" )]
		public float Width
		{
			get
			{
				return width;
			}
		}

		#endregion // Properties
	}

	/// <summary>
	/// Represents a <see cref="Line"/> which is a single, solid color of a specified width.
	/// </summary>
	[Serializable]
	public class EnhancedSolidLine : SolidLine
	{
		/// <summary>
		/// Both arrow sizes start at 4, but the constructor always overwrites them with its
		/// arguments.
		/// </summary>
		private int beginArrowSize = 4;
		private int endArrowSize = 4;

		private DashType dashType = DashType.Solid;
		private ArrowType beginArrowType;
		private ArrowType endArrowType;
		private CompoundType compoundType;
		/// <summary>
		/// Cap type starts as Round and the others at their enum defaults, but the constructor
		/// always assigns all of them.
		/// </summary>
		private CapType capType = CapType.Round;
		private JoinType joinType;

		/// <summary>
		/// Creates an instance of the <see cref="EnhancedSolidLine"/> class.
		/// </summary>
		public EnhancedSolidLine( Color color, float width, CompoundType compoundType, DashType dashType, CapType capType, JoinType joinType, ArrowType beginArrowType, ArrowType endArrowType, int beginArrowSize, int endArrowSize )
			:
			base( color, width )
		{
			this.dashType = dashType;
			this.compoundType = compoundType;
			this.capType = capType;
			this.joinType = joinType;
			this.beginArrowType = beginArrowType;
			this.endArrowType = endArrowType;

			// Arrow sizes must lie in 0 through 8 inclusive. The check runs after the other fields
			// are set, but a throw leaves no object anyway.
			if ( 0 > beginArrowSize || beginArrowSize > 8 )
			{
				// The resource text is passed as the parameter name argument, not as the message.
				throw new ArgumentOutOfRangeException( DefaultResources.ResourceManager.GetString( "EnhancedSolidLine.BeginArrowSize" ) );
			}
			if ( 0 > endArrowSize || endArrowSize > 8 )
			{
				throw new ArgumentOutOfRangeException( DefaultResources.ResourceManager.GetString( "EnhancedSolidLine.EndArrowSize" ) );
			}

			this.beginArrowSize = beginArrowSize;
			this.endArrowSize = endArrowSize;
		}

		#region Properties

		/// <summary>
		/// Gets the size of the arrow used at the start of the line.
		/// </summary>
		[ResourceKey( "BeginArrowSize" )]
		public int BeginArrowSize
		{
			get
			{
				return beginArrowSize;
			}
			internal set
			{
				// The internal setter skips the 0 to 8 range check the constructor applies.
				beginArrowSize = value;
			}
		}

		/// <summary>
		/// Gets the size of the arrow used at the end of the line.
		/// </summary>
		[ResourceKey( "EndArrowSize" )]
		public int EndArrowSize
		{
			get
			{
				return endArrowSize;
			}
			internal set
			{
				endArrowSize = value;
			}
		}

		/// <summary>
		/// Gets the <see cref="DashType"/> of the <see cref="EnhancedSolidLine"/> class.
		/// </summary>
		[ResourceKey( "DashType" )]
		public DashType DashType
		{
			get
			{
				return dashType;
			}
			internal set
			{
				dashType = value;
			}
		}

		/// <summary>
		/// Gets the <see cref="ArrowType"/> of the <see cref="EnhancedSolidLine"/> class.
		/// </summary>
		[ResourceKey( "BeginArrowType" )]
		public ArrowType BeginArrowType
		{
			get
			{
				return beginArrowType;
			}
			internal set
			{
				beginArrowType = value;
			}
		}

		/// <summary>
		/// Gets the <see cref="ArrowType"/> of the <see cref="EnhancedSolidLine"/> class.
		/// </summary>
		[ResourceKey( "EndArrowType" )]
		public ArrowType EndArrowType
		{
			get
			{
				return endArrowType;
			}
			internal set
			{
				endArrowType = value;
			}
		}
		/// <summary>
		/// Gets the <see cref="CompoundType"/> of the <see cref="EnhancedSolidLine"/> class.
		/// </summary>
		[ResourceKey( "CompoundType" )]
		public CompoundType CompoundType
		{
			get
			{
				return compoundType;
			}
			internal set
			{
				compoundType = value;
			}
		}

		/// <summary>
		/// Gets the <see cref="CapType"/> of the <see cref="EnhancedSolidLine"/> class.
		/// </summary>
		[ResourceKey( "CapType" )]
		public CapType CapType
		{
			get
			{
				return capType;
			}
			internal set
			{
				capType = value;
			}
		}

		/// <summary>
		/// Gets the <see cref="JoinType"/> of the <see cref="EnhancedSolidLine"/> class.
		/// </summary>
		[ResourceKey( "JoinType" )]
		public JoinType JoinType
		{
			get
			{
				return joinType;
			}
			internal set
			{
				joinType = value;
			}
		}

		#endregion // Properties
	}

}
