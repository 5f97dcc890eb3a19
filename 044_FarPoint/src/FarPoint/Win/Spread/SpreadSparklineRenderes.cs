using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
	/// <summary>
	///   Sparkline renderers for the Spread control.
	/// </summary>
	/// <remarks>
	///   Sparkline renderers for the Spread control.
	/// </remarks>
  public sealed class SpreadSparklineRenderes {

    /// <summary>
    /// WinLoss sparkline.
    /// </summary>
    public static WinLossSparklineRenderer WinLossSparklineRenderer { get { return _SpreadSparklineRenderes_WinLossSparklineRenderer; } }

		/// <summary>
		/// Line sparkline.
		/// </summary>
		public static LineSparklineRenderer LineSparklineRenderer { get { return _SpreadSparklineRenderes_LineSparklineRenderer; } }

		/// <summary>
		/// Column sparkline.
		/// </summary>
		public static ColumnSparklineRenderer ColumnSparklineRenderer { get { return _SpreadSparklineRenderes_ColumnSparklineRenderer; } }

    #region MemberVariables
    /// <summary>
    /// One shared instance per kind, created when the class is first used; safe to share because
    /// the renderers hold no state of their own.
    /// </summary>
    static WinLossSparklineRenderer _SpreadSparklineRenderes_WinLossSparklineRenderer=new WinLossSparklineRenderer();
		/// <summary>
		/// The properties return this same object every time, so a change made to it is seen by
		/// every user.
		/// </summary>
		static LineSparklineRenderer _SpreadSparklineRenderes_LineSparklineRenderer=new LineSparklineRenderer();
		/// <summary>
		/// Built with the parameterless constructor, the same default state that loading from XML
		/// produces.
		/// </summary>
		static ColumnSparklineRenderer _SpreadSparklineRenderes_ColumnSparklineRenderer=new ColumnSparklineRenderer();
		#endregion
	}
}
