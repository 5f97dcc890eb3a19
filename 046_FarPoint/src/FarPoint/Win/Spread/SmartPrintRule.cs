using System;
using System.ComponentModel;
using System.Xml;

using Color=System.Drawing.Color;
using Font=System.Drawing.Font;

namespace FarPoint.Win.Spread
{
  /// <summary>
  /// Defines whether the worksheet is automatically adjusted for printing.
  /// </summary>
  [TypeConverter(typeof(SmartPrintRuleConverter))]
  [Serializable()]
  public abstract class SmartPrintRule
  {
    /// <summary>
    /// Defines whether the worksheet is automatically adjusted for printing.
    /// </summary>
    /// <value>A valid <see cref="ResetOption"/>.</value>
    [FpDescription("SmartPrintRule.ResetOption")]
    public abstract ResetOption ResetOption { get; set; }
  }

  /// <summary>
  /// Defines whether the worksheet is automatically adjusted for printing.
  /// </summary>
  [Serializable()]
  public class BestFitColumnRule : SmartPrintRule, ISerializeSupport
  {

#region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="BestFitColumnRule"/> class.
    /// </summary>
    public BestFitColumnRule(): this(ResetOption.None)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BestFitColumnRule"/> class.
    /// </summary>
    /// <param name="resetOption">A valid <see cref="ResetOption"/>.</param>
    public BestFitColumnRule(ResetOption resetOption)
    {
      // Stored as given; the enum value is not range checked.
      _resetOption = resetOption;
    }
#endregion

#region Fields

    ResetOption _resetOption;
#endregion

#region Property

    /// <summary>
    /// Defines whether the worksheet is automatically adjusted for printing.
    /// </summary>
    /// <value>A valid <see cref="ResetOption"/>.</value>
    public override ResetOption ResetOption
    {
      get
      {
        return _resetOption;
      }
      set
      {
        _resetOption = value;
      }
    }
#endregion

    #region ISerializeSupport メンバ

    bool ISerializeSupport.Serialize(XmlTextWriter xmlWriter)
    {
      // Writes only ResetOption; the parameterless constructor supplies no other state.
      Serializer.SerializeEnum(ResetOption, "ResetOption", xmlWriter);
      return true;
    }

    /// <summary>
    /// Same reader loop as the other rules: it reads to the end of the reader and applies the first
    /// ResetOption text found.
    /// </summary>
    bool ISerializeSupport.Deserialize(XmlNodeReader xmlReader)
    {
      bool flag = true;
      bool resetOptionFlag = false;

      while (true)
      {
        if (flag)
        {
          if (!xmlReader.Read())
          {
            break;
          }
        }
        else
        {
          flag = true;
        }

        switch (xmlReader.NodeType)
        {
          case XmlNodeType.Element:
            if (xmlReader.Name.Equals("ResetOption"))
            {
              resetOptionFlag = true;
              continue;
            }
            continue;

          case XmlNodeType.Text:
            if (resetOptionFlag)
            {
              // The enum is parsed from the element text by the shared serializer.
              ResetOption = (ResetOption)Serializer.DeserializeEnumValue(xmlReader.Value, typeof(ResetOption));
              continue;
            }
            continue;

          case XmlNodeType.EndElement:
            if (resetOptionFlag)
            {
              if (xmlReader.Name.Equals("ResetOption"))
              {
                resetOptionFlag = false;
              }
            }
            continue;

          default:
            continue;
        }

      }
      return true;
    }
#endregion
  }


  /// <summary>
  /// Defines whether the worksheet is automatically adjusted for printing.
  /// </summary>
  [Serializable()]
  public class LandscapeRule : SmartPrintRule, ISerializeSupport
  {

#region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="LandscapeRule"/> class.
    /// </summary>
    public LandscapeRule(): this(ResetOption.None)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LandscapeRule"/> class.
    /// </summary>
    /// <param name="resetOption">A valid <see cref="ResetOption"/>.</param>
    public LandscapeRule(ResetOption resetOption)
    {
      _resetOption = resetOption;
    }
#endregion

#region Fields

    ResetOption _resetOption;
#endregion

#region Property

    /// <summary>
    /// Defines whether the worksheet is automatically adjusted for printing.
    /// </summary>
    /// <value>A valid <see cref="ResetOption"/>.</value>
    public override ResetOption ResetOption
    {
      get
      {
        return _resetOption;
      }
      set
      {
        _resetOption = value;
      }
    }
#endregion 

    #region ISerializeSupport メンバ

    bool ISerializeSupport.Serialize(XmlTextWriter xmlWriter)
    {
      Serializer.SerializeEnum(ResetOption, "ResetOption", xmlWriter);
      return true;
    }

    /// <summary>
    /// Matches BestFitColumnRule's reader loop; only the ResetOption element is read.
    /// </summary>
    bool ISerializeSupport.Deserialize(XmlNodeReader xmlReader)
    {
      bool flag = true;
      bool resetOptionFlag = false;

      while (true)
      {
        if (flag)
        {
          if (!xmlReader.Read())
          {
            break;
          }
        }
        else
        {
          flag = true;
        }

        switch (xmlReader.NodeType)
        {
          case XmlNodeType.Element:
            if (xmlReader.Name.Equals("ResetOption"))
            {
              resetOptionFlag = true;
              continue;
            }
            continue;

          case XmlNodeType.Text:
            if (resetOptionFlag)
            {
              // Restores the rule's only state from the text.
              ResetOption = (ResetOption)Serializer.DeserializeEnumValue(xmlReader.Value, typeof(ResetOption));
              continue;
            }
            continue;

          case XmlNodeType.EndElement:
            if (resetOptionFlag)
            {
              if (xmlReader.Name.Equals("ResetOption"))
              {
                resetOptionFlag = false;
              }
            }
            continue;

          default:
            continue;
        }

      }
      return true;
    }
#endregion
  }


  /// <summary>
  /// Defines whether the worksheet is automatically adjusted for printing.
  /// </summary>
  [Serializable()]
  public class ScaleRule : SmartPrintRule, ISerializeSupport
  {

#region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="ScaleRule"/> class.
    /// </summary>
    public ScaleRule(): this(ResetOption.None, 1.0f, 0.6f, 0.1f)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ScaleRule"/> class.
    /// </summary>
    /// <param name="resetOption">A valid <see cref="ResetOption"/>.</param>
    /// <param name="startFactor">Specifies the starting scale for attempts to fit the worksheet.</param>
    /// <param name="endFactor">Specifies the final scale for attempts to fit the worksheet.</param>
    /// <param name="interval">Specifies the size of reductions between <paramref name="startFactor"/> and <paramref name="endFactor"/>.</param>
    public ScaleRule(ResetOption resetOption, float startFactor, float endFactor, float interval)
    {
      // The constructor skips the setter checks, so zero, negative values or an interval of 1 or
      // more are stored as given.
      _resetOption = resetOption;
      _startFactor = startFactor;
      _endFactor = endFactor;
      _interval = interval;
    }
#endregion

#region Fields

    ResetOption _resetOption;
    float _startFactor;
    float _endFactor;
    float _interval;
#endregion
    
#region Property

    /// <summary>
    /// Defines whether the worksheet is automatically adjusted for printing.
    /// </summary>
    /// <value>A valid <see cref="ResetOption"/>.</value>
    public override ResetOption ResetOption
    {
      get
      {
        return _resetOption;
      }
      set
      {
        _resetOption = value;
      }
    }

    /// <summary>
    /// Gets or sets the starting scale for attempts to fit the worksheet.
    /// </summary>
    /// <value>A <see cref="float"/> value indicating the starting scale for attempts to fit the worksheet.</value>
    [FpDescription("ScaleRule.StartFactor")]
    public float StartFactor
    {
      get
      {
        return _startFactor;
      }
      set
      {
        // Values of zero or less are ignored silently and the old value is kept.
        if (value > 0)
        {
          _startFactor = value;
        }
      }
    }

    /// <summary>
    /// Gets or sets the final scale for attempts to fit the worksheet.
    /// </summary>
    /// <value>A <see cref="float"/> value indicating the final scale for attempts to fit the worksheet.</value>
    [FpDescription("ScaleRule.EndFactor")]
    public float EndFactor
    {
      get
      {
        return _endFactor;
      }
      set
      {
        // Zero or negative values leave the old end factor in place; there is no check against
        // StartFactor.
        if (value > 0)
        {
          _endFactor = value;
        }
      }
    }

    /// <summary>
    /// Gets or sets the size of reductions between <see cref="ScaleRule.StartFactor">StartFactor</see> and <see cref="ScaleRule.EndFactor">EndFactor</see>.
    /// </summary>
    /// <value>A <see cref="float"/> value indicating the size of reductions between <see cref="ScaleRule.StartFactor">StartFactor</see> and <see cref="ScaleRule.EndFactor">EndFactor</see>.</value>
    [FpDescription("ScaleRule.Interval")]
    public float Interval
    {
      get
      {
        return _interval;
      }
      set
      {
        // Only values strictly between 0 and 1 are accepted; for example 0.1 is stored, while 1 or
        // 0 are ignored.
        if (value > 0 && value < 1)
        {
          _interval = value;
        }
      }
    }
#endregion
    
    #region ISerializeSupport メンバ

    bool ISerializeSupport.Serialize(XmlTextWriter xmlWriter)
    {
      Serializer.SerializeEnum(ResetOption, "ResetOption", xmlWriter);
      // Invariant culture keeps the decimal point a dot, so 0.6 reads back under any locale.
      xmlWriter.WriteElementString("StartFactor", StartFactor.ToString(System.Globalization.CultureInfo.InvariantCulture));
      xmlWriter.WriteElementString("EndFactor", EndFactor.ToString(System.Globalization.CultureInfo.InvariantCulture));
      xmlWriter.WriteElementString("Interval", Interval.ToString(System.Globalization.CultureInfo.InvariantCulture));
      return true;
    }

    /// <summary>
    /// Loads the four values in the order they are found; each passes through its setter, so
    /// out-of-range values are dropped.
    /// </summary>
    bool ISerializeSupport.Deserialize(XmlNodeReader xmlReader)
    {
      bool flag = true;
      bool resetOptionFlag = false;
      bool startFlag = false;
      bool endFlag = false;
      bool intervalFlag = false;

      while (true)
      {
        if (flag)
        {
          if (!xmlReader.Read())
          {
            break;
          }
        }
        else
        {
          flag = true;
        }

        switch (xmlReader.NodeType)
        {
          case XmlNodeType.Element:
            if (xmlReader.Name.Equals("ResetOption"))
            {
              resetOptionFlag = true;
              continue;
            }
            if (xmlReader.Name.Equals("StartFactor"))
            {
              startFlag = true;
              continue;
            }
            if (xmlReader.Name.Equals("EndFactor"))
            {
              endFlag = true;
              continue;
            }
            if (xmlReader.Name.Equals("Interval"))
            {
              intervalFlag = true;
              continue;
            }
            continue;

          case XmlNodeType.Text:
            // The first raised flag wins, so the element order in the file does not matter for
            // which value is set.
            if (resetOptionFlag)
            {
              ResetOption = (ResetOption)Serializer.DeserializeEnumValue(xmlReader.Value, typeof(ResetOption));
              continue;
            }
            if (startFlag)
            {
              // XmlConvert uses invariant formatting, matching how Serialize wrote the value.
              StartFactor = XmlConvert.ToSingle(xmlReader.Value);
              continue;
            }
            if (endFlag)
            {
              EndFactor = XmlConvert.ToSingle(xmlReader.Value);
              continue;
            }
            if (intervalFlag)
            {
              // If this fails the setter's range check, the default interval of 0.1 stays.
              Interval = XmlConvert.ToSingle(xmlReader.Value);
              continue;
            }
            continue;

          case XmlNodeType.EndElement:
            if (resetOptionFlag && xmlReader.Name.Equals("ResetOption"))
            {
              resetOptionFlag = false;
            }
            else if (startFlag && xmlReader.Name.Equals("StartFactor"))
            {
              startFlag = false;
            }
            else if (endFlag && xmlReader.Name.Equals("EndFactor"))
            {
              endFlag = false;
            }
            else if (intervalFlag)
            {
              if (xmlReader.Name.Equals("Interval"))
              {
                intervalFlag = false;
              }
            }     
            continue;

          default:
            continue;
        }

      }
      return true;
    }

#endregion

  }

  /// <summary>
  /// Defines whether the worksheet is automatically adjusted for printing.
  /// </summary>
  [Serializable()]
  public class SmartPaperRule : SmartPrintRule, ISerializeSupport
  {

#region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="SmartPaperRule"/> class.
    /// </summary>
    public SmartPaperRule(): this(ResetOption.None)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SmartPaperRule"/> class.
    /// </summary>
    /// <param name="resetOption">A valid <see cref="ResetOption"/>.</param>
    public SmartPaperRule(ResetOption resetOption)
    {
      // Stored as given; SmartPaperRule keeps no state besides the reset option.
      _resetOption = resetOption;
    }
#endregion

#region Fields

    ResetOption _resetOption;
#endregion

#region Property
    /// <summary>
    /// Defines whether the worksheet is automatically adjusted for printing.
    /// </summary>
    /// <value>A valid <see cref="ResetOption"/>.</value>
    public override ResetOption ResetOption
    {
      get
      {
        return _resetOption;
      }
      set
      {
        _resetOption = value;
      }
    }
#endregion

    #region ISerializeSupport メンバ

    bool ISerializeSupport.Serialize(XmlTextWriter xmlWriter)
    {
      Serializer.SerializeEnum(ResetOption, "ResetOption", xmlWriter);
      return true;
    }

    /// <summary>
    /// Same reader loop as the other single-option rules.
    /// </summary>
    bool ISerializeSupport.Deserialize(XmlNodeReader xmlReader)
    {
      bool flag = true;
      bool resetOptionFlag = false;

      while (true)
      {
        if (flag)
        {
          if (!xmlReader.Read())
          {
            break;
          }
        }
        else
        {
          flag = true;
        }

        switch (xmlReader.NodeType)
        {
          case XmlNodeType.Element:
            if (xmlReader.Name.Equals("ResetOption"))
            {
              resetOptionFlag = true;
              continue;
            }
            continue;

          case XmlNodeType.Text:
            if (resetOptionFlag)
            {
              // The enum is parsed by the shared serializer.
              ResetOption = (ResetOption)Serializer.DeserializeEnumValue(xmlReader.Value, typeof(ResetOption));
              continue;
            }
            continue;

          case XmlNodeType.EndElement:
            if (resetOptionFlag)
            {
              if (xmlReader.Name.Equals("ResetOption"))
              {
                resetOptionFlag = false;
              }
            }
            continue;

          default:
            continue;
        }

      }
      return true;
    }
#endregion

  }
}
