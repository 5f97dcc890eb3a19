/*
 * Holds the settings that the plot area types derived from it share: a series collection, a light
 * collection, ambient light, a position and size given as fractions of the chart, depth,
 * elevation, rotation and projection, plus a manual-layout flag and a vary-color flag. Property
 * setters check ranges and raise Changed. Change events from the series and light collections are
 * forwarded into that same Changed event, so subscribers see edits made anywhere in the area.
 * Layout code calls ComputeVerticalLayout and ComputeHorizontalLayout to fit the plot rectangle
 * around label margins. State round-trips either through XML attributes with nested Series and
 * Lights elements, or through binary serialization; in the binary case the series wait in a
 * holding array until OnDeserialization moves them into the collection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using System.Runtime.Serialization;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// 各種プロットエリアの基本クラスです。
	/// </summary>
	/// <remarks>
	/// このクラスはインスタンスを作成できません。
	/// </remarks>
	[Serializable]
	public abstract class PlotArea : IXmlSerializable
    {
		/// <summary>
		/// 奥行きの既定値
		/// </summary>
		private const float _depth = 0.25f;

		/// <summary>
		/// Default ambient light is opaque dark gray, with alpha 255 and each channel 50. The
		/// parameterless constructor copies it into every new instance.
		/// </summary>
		private static readonly Color _globalAmbientLight = Color.FromArgb(255, 50, 50, 50);
		/// <summary>
		/// Default layout, in fractions of the chart area: the rectangle starts 20% from the left
		/// and 5% from the top, and spans 60% of the width and 85% of the height, so it ends at 0.8
		/// and 0.9. Setting ManualLayout to false, or reading ManualLayout="false" from XML,
		/// restores these values.
		/// </summary>
		internal static readonly PointF defaultLocation = new PointF(0.2f, 0.05f);
		internal static readonly SizeF defaultSize = new SizeF(0.6f, 0.85f);
		
		/// <summary>
		/// 標高の既定値
		/// </summary>
		private const float _elevation = 0;

		/// <summary>
		/// 回転の既定値
		/// </summary>
		private const float _rotation = 0;

		/// <summary>
		/// A single OrthogonalProjection instance is created once and assigned as the default
		/// projection by the parameterless constructor of every plot area.
		/// </summary>
		private static readonly Projection _projection = new OrthogonalProjection();

		/// <summary>
		/// Whenever this collection is replaced (in the constructors and in ReadXml), the three
		/// handlers must be attached to the new instance, or series edits stop reaching Changed.
		/// </summary>
		private SeriesCollection _series;

		/// <summary>
		/// Like _series, a replaced light collection needs its Changed handler attached again.
		/// </summary>
		private LightCollection _lights;
		private Color _globalAmbientLightColor;
		/// <summary>
		/// These fields hold the live values; the similarly named constants and statics above only
		/// supply their defaults.
		/// </summary>
		private PointF _location1;
		private SizeF _size1;
		private float _depth1;
		private float _elevation1;
		private float _rotation1;
		private Projection _projection1;

		/// <summary>
		/// When true, Location and Size are used exactly as set. The Location and Size setters
		/// switch it on implicitly.
		/// </summary>
		private bool _manualLayout;
		/// <summary>
		/// Backing field for VaryColorMultiSeries. It is written to and read from XML under the
		/// attribute name VaryColorExcelPolicy.
		/// </summary>
		private bool _varyColorExcelPolicy;

		/// <summary>
		/// Top start of the plot rectangle in manual layout, chosen in ComputeVerticalLayout: 0.05
		/// for a single series, 0.1 for multi-series, and 0.15 for multi-series XYZ, polar or
		/// radar. The 0.05 and 0.15 values also serve as left starts in ComputeHorizontalLayout.
		/// </summary>
		private const float _clientMarginInManualLayoutForYPlotArea = 0.05f;

		private const float _clientMarginInManualLayoutForXYPlotArea = 0.1f;

		private const float _clientMarginInManualLayoutForXYZPlotArea = 0.15f;

		/// <summary>
		/// Upper limit for the computed top or left origin after a margin is added; both layout
		/// methods clamp the origin to this value.
		/// </summary>
		internal const float MaxExtent = 0.7f;

		private const float _maxBottom = 0.3f;

		/// <summary>
		/// Right or bottom edge the rectangle extends to before the trailing margin is subtracted:
		/// 0.94 for a single series, 0.9 for multi-series, 0.85 for multi-series XYZ, and 0.94 for
		/// multi-series polar or radar in vertical layout.
		/// </summary>
		private const float _clientRightMarginInManualLayoutForYPlotArea = 0.94f;

		private const float _clientRightMarginInManualLayoutForXYPlotArea = 0.9f;

		private const float _clientBottomMarginInManualLayoutForXYZPlotArea = 0.85f;

		private const float _clientBottomMarginInManualLayoutForPolarPlotArea = 0.94f;

		/// <summary>
		/// Marked NonSerialized, so subscribers are not stored with the object, and a
		/// binary-deserialized instance starts with no handlers.
		/// </summary>
		[NonSerialized]
		private EventHandler _changed;

		/// <summary>
		/// Holds the series read by the serialization constructor until OnDeserialization adds them
		/// to _series; otherwise it is null. The copy constructor reads from here while it is
		/// non-null.
		/// </summary>
		private Series[] _dummySeries;

		[FpCategory("Category_Layout"), ResourceKey("VaryColorMultiSeries")]
		[DefaultValue(false)]
		public virtual bool VaryColorMultiSeries
		{
			get { return _varyColorExcelPolicy; }
			set
			{
				// Changed fires only when the flag actually changes.
				if (_varyColorExcelPolicy != value)
				{
					_varyColorExcelPolicy = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		private bool ShouldSerializeVaryColorExcelPolicy()
		{
			return true;
		}

        /// <summary>
        /// 手動レイアウトを使用するかどうかを決める値を取得または設定します。
        /// </summary>
        /// <value>
        /// <b>true</b>(<b>Visual Basic</b> では <b>True</b>) を指定すると、<see cref="PlotArea.Location"/> プロパティの値と <see cref="PlotArea.Size"/> プロパティの値がそのまま使われます。
        /// <b>false</b>(<b>Visual Basic</b> では <b>False</b>) を指定すると、位置とサイズは既定値に戻されます。
        /// </value>
        [FpCategory("Category_Layout"), ResourceKey("LabelArea_AutoLayout")]
		[Browsable(false)]
		public bool ManualLayout
		{
			get { return _manualLayout; }
			set
			{
				// Turning manual layout off resets location and size to the defaults before
				// Changed is raised; turning it on keeps the current values.
				if (_manualLayout != value)
				{
					_manualLayout = value;
					if (!_manualLayout)
					{
						SetLayout(defaultLocation, defaultSize);
					}
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Returning false keeps the designer from writing ManualLayout. When Location or Size is
		/// written and read back, their setters set the flag again.
		/// </summary>
		private bool ShouldSerializeManualLayout()
		{
			return false;
		}

		/// <summary>
		/// Writes location and size directly, with no range check, no change to _manualLayout and
		/// no Changed event.
		/// </summary>
		internal void SetLayout(PointF point, SizeF size)
		{
			_location1 = point;
			_size1 = size;
		}

		/// <summary>
		/// 手動レイアウトで描画する際に、原点の位置と高さを変更します。
		/// </summary>
		/// <param name="height">
		///		変更する高さ。
		///		ラベル領域などのために、最初に入れておくために余白で、
		///		0以上、 (maxTop - defaultTop) 以下 。
		///		defaultTopは、0.1f(XYPlotArea), 0.15f(XYZPlotArea), 0.05f(YPlotArea)。
		///		maxTopは、0.7f。
		/// </param>
		/// <param name="bottom">
		///		ラベル領域などのために、最下部に残しておいた余白(0以上)
		/// </param>
		/// <param name="isMultiSeries">
		///		<see cref="FarPoint.Win.Chart.BarPlotArea">BarPlotArea</see>、
		///		<see cref="FarPoint.Win.Chart.LinePlotArea">LinePlotArea</see>クラスは、
		///		MultiSeriesの場合、現在の原点が、0.15f移動していないので、
		///		true(Defaultは、false)を渡してください。
		/// </param>
		/// <returns>描画矩形が修正されたならば true</returns>
		internal bool ComputeVerticalLayout( float height, float bottom, bool isMultiSeries )
		{
			bool modified = false;
			
			// Polar and radar areas are grouped here only when isMultiSeries is true. They share
			// the 0.15 top start with XYZ but use the 0.94 bottom edge.
			bool isTreePlotArea = (( this is PolarPlotArea || this is RadarPlotArea ) && isMultiSeries );

			bool isXYZPlotArea = ( this is XYZPlotArea && isMultiSeries );

			float origineY = ( isXYZPlotArea || isTreePlotArea ) ? _clientMarginInManualLayoutForXYZPlotArea
				: ( isMultiSeries ? _clientMarginInManualLayoutForXYPlotArea : _clientMarginInManualLayoutForYPlotArea );
			float rightBottom = isXYZPlotArea ? _clientBottomMarginInManualLayoutForXYZPlotArea
				: ( isTreePlotArea ? _clientBottomMarginInManualLayoutForPolarPlotArea
				: (isMultiSeries ? _clientRightMarginInManualLayoutForXYPlotArea : _clientRightMarginInManualLayoutForYPlotArea) );

			// A multi-series area with no top label margin is moved down by another 0.05. For
			// example, a multi-series XY area starts at 0.15 instead of 0.1.
			if (height == 0f && isMultiSeries)
			{
				origineY += _clientMarginInManualLayoutForYPlotArea;
			}
			// A single-series pie overrides both values with 0.175 and 0.8, replacing whatever was
			// chosen above.
			if (!isMultiSeries && this is PiePlotArea)
			{
				origineY = 0.175f;
				rightBottom = 0.8f;
			}

			// Example: a multi-series XY area with height 0.1 and bottom 0.05 gets a top of 0.1 +
			// 0.1 = 0.2 and a height of 0.9 − 0.2 − 0.05 = 0.65. A height of 0.7 would give a top
			// of 0.8, which is clamped to 0.7.
			float workOrigineY = origineY;
			workOrigineY += height;
			if (workOrigineY > MaxExtent)
			{
				workOrigineY = MaxExtent;
			}
			// The comparison is made before the write, so the result reflects whether the top
			// really moved.
			modified = (_location1.Y != workOrigineY);
			_location1.Y = workOrigineY;

			float workHeight = _size1.Height;
			// The height is raised to at least 0.2, so large margins cannot make it zero or
			// negative. For example, a top of 0.7 with bottom 0.3 against 0.9 gives −0.1, which
			// becomes 0.2; the rectangle then reaches past rightBottom.
			_size1.Height = rightBottom - workOrigineY - bottom;
			if (_size1.Height < 0.2f)
			{
				_size1.Height = 0.2f;
			}

			// ラベル余白を増やしたため、矩形の高さにも変更があったなら、それも返しておく。
			// ラベル余白が増えて、それでも矩形サイズが変更ないなら、原点の変更はウインドウに描画する座標として有効
			return ( modified || ( workHeight != _size1.Height ) );
		}

		/// <summary>
		/// 手動レイアウトで描画する際に、原点の横位置を変更します。
		/// </summary>
		/// <param name="left">
		///		変更する横位置。
		///		ラベル領域などのために、最初に入れておくために余白で、
		///		0以上、 (maxLeft - defaultLeft) 以下 。
		///		defaultLeftは、0.15f(XYZPlotArea), 0.05f(その他)。
		///		maxLeftは、0.7f。
		/// </param>
		/// <param name="right">
		///		ラベル領域などのために、最右部に残しておいた余白(0以上)
		/// </param>
		/// <returns>描画矩形が修正されたならば true</returns>
		internal bool ComputeHorizontalLayout( float left, float right,  bool isMultiSeries )
		{
			bool modified = false;

			// Only the multi-series XYZ case gets the wider 0.15 left start. Polar, radar and pie
			// areas all start at 0.05 horizontally.
			bool isXYZPlotArea = ( this is XYZPlotArea && isMultiSeries );

			float origineX = isXYZPlotArea ? _clientMarginInManualLayoutForXYZPlotArea
				: _clientMarginInManualLayoutForYPlotArea;
			float rightSide = isXYZPlotArea ? _clientBottomMarginInManualLayoutForXYZPlotArea
				: (isMultiSeries ? _clientRightMarginInManualLayoutForXYPlotArea : _clientRightMarginInManualLayoutForYPlotArea);

			// Example: a single series with left 0.1 and right 0.04 gives x = 0.15 and width 0.94
			// − 0.15 − 0.04 = 0.75. As in the vertical case, x is clamped to 0.7 and the width is
			// raised to at least 0.2.
			float workOrigineX = origineX;
			workOrigineX += left;
			if (workOrigineX > MaxExtent)
			{
				workOrigineX = MaxExtent;
			}
			modified = (_location1.X != workOrigineX);
			_location1.X = workOrigineX;

			float workWidth = _size1.Width;
			_size1.Width = rightSide - workOrigineX - right;
			if (_size1.Width < 0.2f)
			{
				_size1.Width = 0.2f;
			}
			
			// ラベル余白を増やしたため、矩形の幅にも変更があったなら、それも返しておく。
			return ( modified || ( workWidth != _size1.Width ) );

		}

		/// <summary>
		/// <b>PlotArea</b> オブジェクトを初期化します。
		/// </summary>
		/// <remarks>
		/// <para>
		/// このクラスはインスタンスを作成できません。
		/// </para>
		/// </remarks>
		protected PlotArea()
		{
			// Both collections start empty. Their handlers are attached below, before the default
			// light is added.
			_series = new SeriesCollection();
			_lights = new LightCollection();

			_globalAmbientLightColor = _globalAmbientLight;
			_location1 = defaultLocation;
			_size1 = defaultSize;
			_depth1 = _depth;
			_elevation1 = _elevation;
			_rotation1 = _rotation;
			_projection1 = _projection;

			_series.SeriesEvent += new StateChangedHandler(Series_StateChanged);
			_series.Changed += new EventHandler(ChildObject_Changed);
			_series.ListChanged += new ListChangedEventHandler(Series_ListChanged);
			_lights.Changed += new EventHandler(ChildObject_Changed);

			// Every new plot area starts with one gray directional light pointing along (10, 20,
			// 30), with a black specular color.
			DirectionalLight light1 = new DirectionalLight();
			light1.AmbientColor = Color.FromArgb(128, 128, 128);
			light1.DiffuseColor = Color.FromArgb(128, 128, 128);
			light1.SpecularColor = Color.FromArgb(0, 0, 0);
			light1.DirectionX = 10;
			light1.DirectionY = 20;
			light1.DirectionZ = 30;
			_lights.Add(light1);
		}

		/// <summary>
		/// 指定した <b>PlotArea</b> オブジェクトと同じ値を持つ新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="plotArea"><b>FarPoint.Win.Chart.PlotArea</b> オブジェクトをコピーします。</param>
		protected PlotArea(PlotArea plotArea)
		{
			// Between binary deserialization and OnDeserialization, the source's series are still
			// in _dummySeries, so the copy builds its collection from that array; otherwise it
			// builds from the live collection.
			if (plotArea._dummySeries == null)
			{
				_series = new SeriesCollection(plotArea._series);
			}
			else
			{
				_series = new SeriesCollection(plotArea._dummySeries);
			}
			_lights = new LightCollection(plotArea._lights);
			_globalAmbientLightColor = plotArea._globalAmbientLightColor;
			_location1 = plotArea._location1;
			_size1 = plotArea._size1;
			_depth1 = plotArea._depth1;
			_elevation1 = plotArea._elevation1;
			_rotation1 = plotArea._rotation1;
			_projection1 = plotArea._projection1;

			// The new collections need their own handlers so that edits to the copy raise the
			// copy's Changed event.
			_series.SeriesEvent += new StateChangedHandler(Series_StateChanged);
			_series.Changed += new EventHandler(ChildObject_Changed);
			_series.ListChanged += new ListChangedEventHandler(Series_ListChanged);
			_lights.Changed += new EventHandler(ChildObject_Changed);

			// The flags are assigned to the fields directly, which avoids the ManualLayout setter
			// resetting the layout and raising Changed during construction.
			_manualLayout = plotArea.ManualLayout;
			_varyColorExcelPolicy = plotArea._varyColorExcelPolicy;
		}

        /// <summary>
        /// 複数の数値シリーズをまとめて管理するためのコレクションを取得します。
        /// </summary>
        [FpCategory("Category_Data")]
        [ResourceKey("PlotArea_Series")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SeriesCollection Series
		{
			get { return _series; }
		}

        /// <summary>
        /// 光源を管理するコレクションを取得します。
        /// </summary>
        [FpCategory("Category_Appearance")]
        [ResourceKey("Lights")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public LightCollection Lights
		{
			get { return _lights; }
		}

        /// <summary>
        /// 全体の環境光の色を取得または設定します。
        /// </summary>
        [FpCategory("Category_Appearance")]
        [ResourceKey("GlobalAmbientLight")]
		public Color GlobalAmbientLight
		{
			get { return _globalAmbientLightColor; }
			set
			{
				if (_globalAmbientLightColor != value)
				{
					_globalAmbientLightColor = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>
		/// プロットエリアの左上端の位置を取得または設定します。
		/// </summary>
		[FpCategory("Category_Layout")]
        [ResourceKey("PlotArea_Location")]
		[TypeConverter(typeof(FarPoint.Win.Chart.Design.PointFConverter))]
		[ReadOnly(false)]
		public PointF Location
		{
			get { return _location1; }
			set
			{
				if (_location1 != value)
				{
					// Each coordinate must lie in [0, 1]. The check runs only when the value
					// differs from the current one.
					if (
						!(0 <= value.X && value.X <= 1
						&& 0 <= value.Y && value.Y <= 1)
						)
					{
						throw new ArgumentOutOfRangeException("value");
					}

					_location1 = value;
					_manualLayout = true;
					OnChanged(EventArgs.Empty);
				}
				else
				{
					// Assigning an unchanged value still switches to manual layout, through the
					// property, which raises Changed only if the flag was off.
					this.ManualLayout = true;
				}
			}
		}

		/// <summary>
		/// The designer writes Location and Size only in manual layout, because otherwise the
		/// defaults apply anyway.
		/// </summary>
		private bool ShouldSerializeLocation()
		{
			return _manualLayout;
		}

		/// <summary>
		/// プロットエリアのサイズを取得または設定します。
		/// </summary>
		[FpCategory("Category_Layout"), ResourceKey("PlotArea_Size")]
		[ReadOnly(false)]
		public SizeF Size
		{
			get { return _size1; }
			set
			{
				if (_size1 != value)
				{
					// Width and height must lie in (0, 1]. Unlike Location, zero is rejected.
					if (!(0 < value.Width && value.Width <= 1
						&& 0 < value.Height && value.Height <= 1))
					{
						throw new ArgumentOutOfRangeException("value");
					}

					_size1 = value;
					_manualLayout = true;
					OnChanged(EventArgs.Empty);
				}
				else
				{
					this.ManualLayout = true;
				}
			}
		}

		private bool ShouldSerializeSize()
		{
			return _manualLayout;
		}

		/// <summary>
		/// プロット面の奥行きを取得または設定します。
		/// 0より大きく、20以下
		/// </summary>
		/// <remarks>
		/// 既定値は、0.25f。
		/// </remarks>
		[FpCategory("Category_Layout")]
        [DefaultValue(_depth)]
        [ResourceKey("PlotArea_Depth")]
        public float Depth
		{
			get { return _depth1; }
			set
			{
				// SN0006361 0以下のときもチェック
				if (_depth1 != value)
				{
					// The allowed range is (0, 20]. Assigning the current value skips the check
					// and raises nothing.
					if (!(0 < value && value <= 20))
					{
						throw new ArgumentOutOfRangeException("value");
					}

					_depth1 = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>
		/// プロット面の見る角度を度単位で取得または設定します。
		/// </summary>
		/// <remarks>
		/// 既定値は、0。
		/// </remarks>
		[FpCategory("Category_Appearance")]
		[DefaultValue(_elevation)]
        [ResourceKey("Elevation")]
		public float Elevation
		{
			get { return _elevation1; }
			set
			{
				if (_elevation1 != value)
				{
					// Elevation is in degrees, limited to [−90, 90].
					if (!(-90 <= value && value <= 90))
					{
						throw new ArgumentOutOfRangeException("value");
					}

					_elevation1 = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// プロット面の回転角度を度単位で取得または設定します。
		/// </summary>
		[FpCategory("Category_Appearance")]
		[DefaultValue(_rotation)]
        [ResourceKey("Rotation")]
		public float Rotation
		{
			get { return _rotation1; }
			set
			{
				if (_rotation1 != value)
				{
					// Rotation is in degrees, limited to [−180, 180].
					if (!(-180 <= value && value <= 180))
					{
						throw new ArgumentOutOfRangeException("value");
					}

					_rotation1 = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// 投影方式を取得または設定します。
		/// </summary>
		/// <remarks>
		/// 既定値は、<see cref="FarPoint.Win.Chart.OrthogonalProjection">OrthogonalProjection</see>。
		/// </remarks>
		[FpCategory("Category_Appearance")]
        [ResourceKey("Projection")]
		public Projection Projection
		{
			get { return _projection1; }
			set
			{
				if (_projection1 != value)
				{
					_projection1 = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Passes each SeriesEvent from the series collection to OnSeriesAdded, which derived areas
		/// can override.
		/// </summary>
		private void Series_StateChanged(object sender, global::SeriesEventArgs e)
		{
			OnSeriesAdded(e.Series);
		}

		private void Series_ListChanged(object sender, ListChangedEventArgs e)
		{
			// An added item whose index is still valid is reported with SeriesChangedEventArgs
			// carrying that series, so listeners can tell which series arrived. Every other list
			// change is reported with empty args.
			if (
				e.ListChangedType == ListChangedType.ItemAdded
				&& _series.Count > e.NewIndex
				)
			{
				SeriesChangedEventArgs ea = new SeriesChangedEventArgs(_series[e.NewIndex]);
				OnChanged(ea);
			}
			else
			{
				OnChanged(EventArgs.Empty);
			}
		}

		private void ChildObject_Changed(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		/// <summary>
		/// <see cref="PlotArea"/> オブジェクトの現在の値が変更された時に発生します。
		/// </summary>
		public event EventHandler Changed
		{
			// Lock-free subscribe: combine with the current delegate, then retry with
			// CompareExchange until no other thread replaced _changed in between.
			add
			{
				EventHandler handler = _changed;
				EventHandler newHandler;
				do
				{
					newHandler = (EventHandler)System.Delegate.Combine(handler, value);
				}
				while (handler != (handler = System.Threading.Interlocked.CompareExchange(
					ref _changed, newHandler, handler)));
			}
			// Unsubscribe uses the same retry loop, with Delegate.Remove.
			remove
			{
				EventHandler handler = _changed;
				EventHandler newHandler;
				do
				{
					newHandler = (EventHandler)System.Delegate.Remove(handler, value);
				}
				while (handler != (handler = System.Threading.Interlocked.CompareExchange(
					ref _changed, newHandler, handler)));
			}
		}

		/// <summary>
		/// イベントを発生させます。
		/// </summary>
		/// <param name="e">
		///		<para><see cref="Changed"/> イベントのイベントデータが格納されている <see cref="EventArgs"/>。</para>
		/// </param>
		protected virtual void OnChanged(EventArgs e)
		{
			// All setters and forwarded child changes end here; derived classes can override to
			// react.
			if (_changed != null)
			{
				_changed(this, e);
			}
		}

		/// <summary>
		/// XML スキーマを返します。常に null です。
		/// </summary>
		public virtual XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// XMLReaderの情報（XmlElementに対して操作）からメンバ変数等を初期化する
		/// </summary>
		/// <param name="reader">XMLReader</param>
		public virtual void ReadXml(XmlReader reader)
		{
			// The attributes are read first, while the reader is positioned on the plot area's
			// start element; the child elements are walked afterwards.
			ChartHelpers.IValueConverter c_f = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
			ChartHelpers.IValueConverter c_c = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Color));
			ChartHelpers.IValueConverter c_pf = ChartHelpers.ValueConverters.CreateValueConverter(typeof(PointF));

			_location1 = (PointF)c_pf.FromInvariantString(reader.GetAttribute("Location"));
			ChartHelpers.IValueConverter c_sf = ChartHelpers.ValueConverters.CreateValueConverter(typeof(SizeF));

			_size1 = (SizeF)c_sf.FromInvariantString(reader.GetAttribute("Size"));
			_depth1 = (float)c_f.FromInvariantString(reader.GetAttribute("Depth"));
			_elevation1 = (float)c_f.FromInvariantString(reader.GetAttribute("Elevation"));
			_rotation1 = (float)c_f.FromInvariantString(reader.GetAttribute("Rotation"));
			ChartHelpers.IValueConverter c_p = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Projection));
			_projection1 = (Projection)c_p.FromInvariantString(reader.GetAttribute("Projection"));
			_globalAmbientLightColor = (Color)c_c.FromInvariantString(reader.GetAttribute("GlobalAmbientLight"));

			// SN0006077 手動レイアウトが保存されてない
			ChartHelpers.IValueConverter c_b = ChartHelpers.ValueConverters.CreateValueConverter(typeof(bool));
			// An absent or empty ManualLayout attribute counts as manual layout and keeps the
			// Location and Size just read. An explicit false replaces them with the defaults.
			string layout = reader.GetAttribute("ManualLayout");
			if (!string.IsNullOrEmpty(layout))
			{
				_manualLayout = (bool)c_b.FromInvariantString(layout);
				if (!_manualLayout)
				{
					SetLayout(defaultLocation, defaultSize);
				}
			}
			else
			{
				_manualLayout = true;
			}

			// マルチシリーズ場合、VaryColorExcelPolicyが復元できない
			string varyColorExcelPolicy = reader.GetAttribute("VaryColorExcelPolicy");
			// An absent or empty attribute means false.
			if (!string.IsNullOrEmpty(varyColorExcelPolicy))
			{
				_varyColorExcelPolicy = (bool)c_b.FromInvariantString(varyColorExcelPolicy);
			}
			else
			{
				_varyColorExcelPolicy = false;
			}

			// Each Series or Lights start element replaces the whole collection with a newly read
			// one and attaches fresh handlers. Other nodes are skipped, and the loop stops at the
			// PlotArea end element or at the end of input.
			while (reader.Read())
			{
				if (reader.Name == "Series" && reader.NodeType != XmlNodeType.EndElement)
				{
					_series = new SeriesCollection();
					((IXmlSerializable)_series).ReadXml(reader);
					_series.SeriesEvent += new StateChangedHandler(Series_StateChanged);
					_series.Changed += new EventHandler(ChildObject_Changed);
					_series.ListChanged += new ListChangedEventHandler(Series_ListChanged);
				}
				else if (reader.Name == "Lights" && reader.NodeType != XmlNodeType.EndElement)
				{
					_lights = new LightCollection();
					((IXmlSerializable)_lights).ReadXml(reader);
					_lights.Changed += new EventHandler(ChildObject_Changed);
				}
				else if (reader.Name == "PlotArea" && reader.NodeType == XmlNodeType.EndElement)
				{
					break;
				}
			}
		}

		/// <summary>
		/// メンバ変数等の情報からXmlElementを生成して、XMLWriterに渡す
		/// </summary>
		/// <param name="writer">XMLWriter</param>
		public virtual void WriteXml(System.Xml.XmlWriter writer)
		{
			// Writes the scalar settings as attributes of a PlotArea element, then the series and
			// lights as child elements, in the form ReadXml expects.
			writer.WriteStartElement("PlotArea");
			ChartHelpers.IValueConverter c_f = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
			ChartHelpers.IValueConverter c_c = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Color));

			ChartHelpers.IValueConverter c_p = ChartHelpers.ValueConverters.CreateValueConverter(typeof(PointF));
			writer.WriteAttributeString("Location", c_p.ToInvariantString(_location1));

			// Size is converted to a point (Width as X, Height as Y) and written with the PointF
			// converter; ReadXml parses it back with the SizeF converter.
			writer.WriteAttributeString("Size", c_p.ToInvariantString(_size1.ToPointF()));

			writer.WriteAttributeString("Depth", c_f.ToInvariantString(_depth1));

			writer.WriteAttributeString("Elevation", c_f.ToInvariantString(_elevation1));

			writer.WriteAttributeString("Rotation", c_f.ToInvariantString(_rotation1));

			ChartHelpers.IValueConverter c_projection = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Projection));
			writer.WriteAttributeString("Projection", c_projection.ToInvariantString(_projection1));

			writer.WriteAttributeString("GlobalAmbientLight", c_c.ToInvariantString(_globalAmbientLightColor));

			// SN0006077 手動レイアウトが保存されてない
			ChartHelpers.IValueConverter c_b = ChartHelpers.ValueConverters.CreateValueConverter(typeof(bool));
			writer.WriteAttributeString("ManualLayout", c_b.ToInvariantString(_manualLayout));

			// マルチシリーズ場合、VaryColorExcelPolicyが復元できない
			writer.WriteAttributeString("VaryColorExcelPolicy", c_b.ToInvariantString(_varyColorExcelPolicy));

			((IXmlSerializable)_series).WriteXml(writer);
			((IXmlSerializable)_lights).WriteXml(writer);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Returns true only when at least one series exists and the first one implements
		/// IChartDataHost; an empty collection gives false.
		/// </summary>
		internal bool IsFirstSeriesOfKind()
		{
			if (_series.Count > 0)
			{
				if (_series[0] is IChartDataHost)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Called for every SeriesEvent from the series collection. It does nothing here, so
		/// derived areas can respond to new series.
		/// </summary>
		internal virtual void OnSeriesAdded(Series sender)
		{
		}

		/// <summary>
		/// Series are held in _dummySeries and added to _series only in OnDeserialization; the
		/// handlers are attached to the new collections here.
		/// </summary>
		internal PlotArea(SerializationInfo info, StreamingContext context)
		{
			// The keys must match those written by GetObjectData. VaryColorMultiSeries is not
			// among them, so it stays false after binary deserialization.
			_manualLayout = (bool)info.GetValue("ManualLayout", typeof(bool));
			_depth1 = (float)info.GetValue("Depth", typeof(float));
			_elevation1 = (float)info.GetValue("Elevation", typeof(float));
			_globalAmbientLightColor = (Color)info.GetValue("GlobalAmbientLight", typeof(Color));
			Light[] lights = (Light[])info.GetValue("Lights", typeof(Light[]));
			_lights = new LightCollection();
			_lights.AddRange(lights);
			_location1 = (PointF)info.GetValue("Location", typeof(PointF));
			_projection1 = (Projection)info.GetValue("Projection", typeof(Projection));
			_rotation1 = (float)info.GetValue("Rotation", typeof(float));
			_dummySeries = (Series[])info.GetValue("Series", typeof(Series[]));
			_series = new SeriesCollection();
			_size1 = (SizeF)info.GetValue("Size", typeof(SizeF));

			_series.SeriesEvent += new StateChangedHandler(Series_StateChanged);
			_series.Changed += new EventHandler(ChildObject_Changed);
			_series.ListChanged += new ListChangedEventHandler(Series_ListChanged);
			_lights.Changed += new EventHandler(ChildObject_Changed);
		}

		/// <summary>
		/// Writes the same keys the serialization constructor reads, with both collections
		/// flattened into arrays.
		/// </summary>
		internal virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("ManualLayout", _manualLayout);
			info.AddValue("Depth", _depth1);
			info.AddValue("Elevation", _elevation1);
			info.AddValue("GlobalAmbientLight", _globalAmbientLightColor);
			Light[] lights = new Light[_lights.Count];
			_lights.CopyTo(lights, 0);
			info.AddValue("Lights", lights);
			info.AddValue("Location", _location1);
			info.AddValue("Projection", _projection1);
			info.AddValue("Rotation", _rotation1);
			Series[] series = new Series[_series.Count];
			_series.CopyTo(series, 0);
			info.AddValue("Series", series);
			info.AddValue("Size", _size1);
		}

		/// <summary>
		/// 逆シリアル化の完了後に、保持しているシリーズをコレクションに戻します。
		/// </summary>
		/// <param name="sender">Sender</param>
		public virtual void OnDeserialization(object sender)
		{
			// Clearing the holding array afterwards makes the copy constructor use the live
			// collection from then on.
			_series.AddRange(_dummySeries);
			_dummySeries = null;
		}
	}
}

/// <summary>
/// Event data that PlotArea passes to Changed when an item is added to its series collection; it
/// names the added series.
/// </summary>
internal class SeriesChangedEventArgs : EventArgs
{
	FarPoint.Win.Chart.Series _series;

	public FarPoint.Win.Chart.Series Series
	{
		get { return _series; }
		set { _series = value; }
	}

	public SeriesChangedEventArgs()
	{
	}

	public SeriesChangedEventArgs(FarPoint.Win.Chart.Series series)
	{
		_series = series;
	}
}
