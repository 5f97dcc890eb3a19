/*
 * Holds the numeric range of one axis, with flags for reversed order and logarithmic scale, and
 * lists of major, minor and custom tick values. GetRelativePosition maps a value to its fraction
 * of the range, either linearly or through logarithms in LogBase, and honours Inverted. Position
 * gives the value where the axis crosses, clamped into the range; it uses a value stored by
 * SetOverride until ClearOverride is called. The tick lists are only stored here and are not
 * computed or checked against the range.
 */
using System;
using System.Collections.Generic;

internal class AxisScale2 : AxisScaleBase
{
    #region Members

    private double _minimum;

    /// <summary>
    /// With the default minimum of 0, this unit range makes the linear mapping return the value
    /// unchanged, e.g. 0.25 maps to 0.25.
    /// </summary>
    private double _maximum = 1.0;

    private bool _inverted;

    private bool _logarithmic;

    /// <summary>
    /// Read only by GetRelativePosition through Math.Log(value, base); the choice of base cancels
    /// out of the ratio there.
    /// </summary>
    private double _logBase = 2.0;

    private System.Collections.Generic.List<double> _majorValues;

    private System.Collections.Generic.List<double> _minorValues;

    private System.Collections.Generic.List<double> _customValues;

    private bool _isVisible;

    /// <summary>
    /// The flag alone decides whether _overrideValue is used; ClearOverride resets only the flag,
    /// so the old value stays stored but is ignored.
    /// </summary>
    private bool _hasOverride;
    private double _overrideValue;

    #endregion

    #region Properties

    /// <summary>
    /// 最小値を取得および設定します。
    /// </summary>
    public double Minimum
    {
        get
        {
            return _minimum;
        }
        set
        {
            _minimum = value;
        }
    }

    /// <summary>
    /// 最大値を取得および設定します。
    /// </summary>
    public double Maximum
    {
        get
        {
            return _maximum;
        }
        set
        {
            _maximum = value;
        }
    }

    /// <summary>
    /// 目盛線の値を逆順に指定するか取得および設定します。
    /// </summary>
    public bool Inverted
    {
        get
        {
            return _inverted;
        }
        set
        {
            _inverted = value;
        }
    }

    /// <summary>
    /// 対数目盛にするか取得および設定します。
    /// </summary>
    public bool Logarithmic
    {
        get
        {
            return _logarithmic;
        }
        set
        {
            _logarithmic = value;
        }
    }

    /// <summary>
    /// 対数目盛の底を取得および設定します。
    /// </summary>
    public double LogBase
    {
        get
        {
            return _logBase;
        }
        set
        {
            _logBase = value;
        }
    }

    /// <summary>
    /// 軸の位置を示す値を、最小値と最大値の範囲に収めて取得します。
    /// </summary>
    public double Position
    {
        get
        {
            // Without an override, a log scale crosses at 1.0, whose logarithm is 0 in any base,
            // and a linear scale crosses at 0.0; e.g. a log range of 10 to 100 clamps 1.0 up to
            // 10.
            return this.ClampToRange(this._hasOverride ? this._overrideValue : (this._logarithmic ? 1.0 : 0.0));
        }
    }

    /// <summary>
    /// 主目盛値を取得および設定します。
    /// </summary>
    public List<double> MajorValues
    {
        get
        {
            return _majorValues;
        }
        set
        {
            _majorValues = value;
        }
    }

    /// <summary>
    /// 小目盛値を取得および設定します。
    /// </summary>
    public List<double> MinorValues
    {
        get
        {
            return _minorValues;
        }
        set
        {
            _minorValues = value;
        }
    }

    /// <summary>
    /// カスタム値を取得および設定します。
    /// </summary>
    public List<double> CustomValues
    {
        get
        {
            return _customValues;
        }
        set
        {
            _customValues = value;
        }
    }

    /// <summary>
    /// 可視かどうかを取得および設定します。
    /// </summary>
    public bool IsVisible
    {
        get
        {
            return _isVisible;
        }
        set
        {
            _isVisible = value;
        }
    }
    #endregion

    #region Method

    public bool IsInRange(double value)
    {
        // Both ends are inclusive, so the minimum and maximum themselves count as in range; if
        // minimum exceeds maximum, no value passes.
        return this._minimum <= value && value <= this._maximum;
    }

    public bool OverlapsRange(double start, double end)
    {
        // Swapping lets callers pass the ends in either order.
        if (start > end)
        {
            double temp = start;
            start = end;
            end = temp;
        }
        // On a log scale, an interval that reaches zero or a negative value is rejected outright,
        // since such values have no logarithm.
        if (this._logarithmic)
            if (start <= 0.0 || end <= 0.0)
                return false;
        // Inclusive overlap test: intervals that only touch at one end still count, e.g. 1..2
        // against a range of 2..5.
        return this._minimum <= end && start <= this._maximum;
    }

    public double ClampToRange(double value)
    {
        // Min is applied before Max, so when minimum exceeds maximum the result is the minimum;
        // with 0..1, 1.5 gives 1 and -2 gives 0.
        return Math.Max(this._minimum, Math.Min(value, this._maximum));
    }

    /// <summary>
    /// Result is 0 at the minimum and 1 at the maximum, reversed when inverted, and falls outside
    /// 0..1 for values outside the range. Linear 0..10 with 2.5 gives 0.25, or 0.75 when inverted;
    /// log base 2 over 1..16 with 4 gives (2 - 0) / (4 - 0) = 0.5. Equal minimum and maximum give
    /// NaN or infinity through double division rather than an exception.
    /// </summary>
    public double GetRelativePosition(double value)
    {
        if (this._logarithmic)
        {
            double num1 = Math.Log(value, this._logBase);
            double num2 = Math.Log(this._minimum, this._logBase);
            double num3 = Math.Log(this._maximum, this._logBase);
            if (this._inverted)
                return (num3 - num1) / (num3 - num2);
            else
                return (num1 - num2) / (num3 - num2);
        }
        else
        {
            if (this._inverted)
                return (this._maximum - value) / (this._maximum - this._minimum);
            else
                return (value - this._minimum) / (this._maximum - this._minimum);
        }
    }

    /// <summary>
    /// The value is stored unclamped; Position clamps it on each read, so later range changes still
    /// apply to it.
    /// </summary>
    internal void SetOverride(double value)
    {
        this._overrideValue = value;
        this._hasOverride = true;
    }

    internal void ClearOverride()
    {
        this._hasOverride = false;
    }

    #endregion Method
}
