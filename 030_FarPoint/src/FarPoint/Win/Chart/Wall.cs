/*
 * Holds the settings of the background surface behind a chart plot area: border line, fill,
 * visibility and width. Each property setter raises Changed only when the stored value actually
 * changes, and Width accepts only 0 through 72. The copy constructor, Clone and ReadXml set the
 * fields directly, so they raise no event and skip the width check. XML storage writes everything
 * as attributes of one Wall element, with Border and Fill converted to invariant strings.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;

namespace FarPoint.Win.Chart
{
    /// <summary>
    /// 計算グラフの表に対する背景面を表します。
    /// </summary>

    [Serializable()]
    [System.ComponentModel.TypeConverter(typeof(FarPoint.Win.Chart.GenericTypeConverter<Wall>))]
    public class Wall : ICloneable, IXmlSerializable
    {
        
        #region Constructor

        /// <summary>
        /// Defaults: no border, no fill, visible, width 0.
        /// </summary>
        public Wall()
        {
            _border = null;
            _fill = null;
            _visible = true;
            _width = 0;
        }

        public Wall(Wall wall)
        {
            if (wall == null)
            {
                throw new ArgumentNullException("wall");
            }
            // Fields are assigned directly, so nothing is raised and the source's Changed
            // subscribers are not carried over.
            this._border = wall._border;
            this._fill = wall._fill;
            this._visible = wall._visible;
            this._width = wall._width;
        }

        public Wall(bool visible)
            : this()
        {
            _visible = visible;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Wall オブジェクトを複製します。
        /// </summary>
        /// <returns>複製された Wall オブジェクト。</returns>
        public object Clone()
        {
            // Built through the copy constructor, so the clone starts with no Changed subscribers.
            return new Wall(this);
        }
        #endregion

        #region Properties

        /// <summary>
        /// 計算グラフの表に対する背景面の境界線を取得および設定します。
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        [ResourceKey("Wall_Border")]
        public Line Border
        {
            get
            {
                return _border;
            }
            set
            {
                // The comparison is by reference: assigning the same instance raises nothing,
                // while an equal but distinct object counts as a change.
                if (!object.ReferenceEquals(_border, value))
                {
                    _border = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// 計算グラフの表に対する背景面の塗りつぶしを取得および設定します。
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        [ResourceKey("Wall_Fill")]
        public Fill Fill
        {
            get
            {
                return _fill;
            }
            set
            {
                if (!object.ReferenceEquals(_fill, value))
                {
                    _fill = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// 計算グラフの表に対する背景面が可視かどうかを取得および設定します。
        /// </summary>
        [ResourceKey("Wall_Visible")]
        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// 計算グラフの表に対する背景面の幅を取得および設定します。
        /// </summary>
        [System.ComponentModel.DefaultValue(0f)]
        [ResourceKey("Wall_Width")]
        public float Width
        {
            get
            {
                return _width;
            }
            set
            {
                // Equality is tested before the range, so assigning the current width returns
                // without a check or an event.
                if (_width != value)
                {
                    // Both ends are inclusive, e.g. 72 is accepted and 72.5 throws; NaN fails both
                    // comparisons and also throws.
                    if (!(0.0f <= value && value <= 72.0f))
                        throw new ArgumentOutOfRangeException("value");
                    _width = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }
        #endregion

        #region Event

        [NonSerialized]
        private EventHandler _changed;

        /// <summary>
        /// ステートが変更されたときに発生します。
        /// </summary>
        public event EventHandler Changed
        {
            // Lock-free subscribe and unsubscribe: the delegate is rebuilt from the value last
            // read and swapped in only if no other thread replaced it meanwhile, otherwise the
            // loop retries with the newer value.
            add
            {
                var lhs = this._changed;
                while (true)
                {
                    var comparand = lhs;
                    lhs = System.Threading.Interlocked.CompareExchange(
                        ref this._changed, (EventHandler)Delegate.Combine(comparand, value), comparand);
                    if (lhs == comparand)
                        break;
                }
            }
            remove
            {
                var lhs = this._changed;
                while (true)
                {
                    var comparand = lhs;
                    lhs = System.Threading.Interlocked.CompareExchange(
                        ref this._changed, (EventHandler)Delegate.Remove(comparand, value), comparand);
                    if (lhs == comparand)
                        break;
                }
            }
        }

        /// <summary>
        /// <see cref="Changed"/> イベントを発生させます。
        /// 派生クラスの独自の処理を行う場合にオーバーライドして下さい。
        /// </summary>
        /// <param name="e">オプション情報。</param>
        protected virtual void OnChanged(EventArgs e)
        {
            // The wall itself is the sender; derived classes can override this to react to every
            // change.
            if (this._changed != null)
            {
                this._changed(this, e);
            }
        }

        #endregion

        #region IXmlSerializable Member

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Wallクラスのxmlファイルに対しての読み込み。
        /// </summary>
        /// <param name="reader">ファイルストリーム</param>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            // Only attributes of the current element are read and the reader is not moved on;
            // fields are set directly, so no Changed event is raised and Width is not
            // range-checked.
            var borders = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            var fills = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            var widths = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
            this._border = (Line)borders.FromInvariantString(reader.GetAttribute("Border"));
            this._fill = (Fill)fills.FromInvariantString(reader.GetAttribute("Fill"));
            // A missing Visible attribute makes GetAttribute return null, and bool.Parse then
            // throws ArgumentNullException.
            this._visible = bool.Parse(reader.GetAttribute("Visible"));
            this._width = (float)widths.FromInvariantString(reader.GetAttribute("Width"));
        }

        /// <summary>
        /// Wallクラスのxmlファイルに対しての書き込み。
        /// </summary>
        /// <param name="writer">ファイルストリーム</param>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("Wall");
            var borders = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            var fills = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            var widths = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
            // Border and Fill are left out while null, whereas Visible and Width are always
            // written. Visible is written as True or False, which bool.Parse in ReadXml accepts.
            if (_border != null)
                writer.WriteAttributeString("Border", borders.ToInvariantString(_border));
            if (_fill != null)
                writer.WriteAttributeString("Fill", fills.ToInvariantString(_fill));
            writer.WriteAttributeString("Visible", this._visible.ToString());
            writer.WriteAttributeString("Width", widths.ToInvariantString(_width));
            writer.WriteEndElement();
        }

        #endregion

        #region Variable

        private Line _border;

        private Fill _fill;

        private bool _visible;

        private float _width;

        #endregion
    }
}
