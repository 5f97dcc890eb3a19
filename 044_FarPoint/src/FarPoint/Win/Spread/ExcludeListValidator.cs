using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;

namespace FarPoint.Win.Spread
{
  
  /// <summary>
  /// Provides the means by which to specify a list of values that are not acceptable for user input or input by code.
  /// </summary>
  [Serializable]
  [System.Drawing.ToolboxBitmap(typeof(RalraNo), "ExcludeListValidator.png")]
  [TypeConverter(typeof(ExcludeListValidator.ExcludeListValidatorConverter))]
  [ToolboxItem(false)]
  public class ExcludeListValidator : BaseDataValidator
  {
    #region Field
    private string[] _canditates;
    private const int SAVE_VERSION = 1;
    #endregion

    #region Serialize

    /// <summary>
    /// ExcludeListValidator  で作成されたクラスをBinary シリアライズするのに使用される objectに、データを設定します。
    /// </summary>
    /// <param name="info">
    /// The serialization information.
    /// </param>
    /// <param name="context">
    /// The streaming context.
    /// </param>
    public override void GetObjectData(SerializationInfo info,StreamingContext context)
    {
      base.GetObjectData(info, context);
      info.AddValue("ExcludeListValidator_saveVersion", SAVE_VERSION);
      // Stored as is, including null and any null entries.
      info.AddValue("_canditates", _canditates);
    }

    /// <summary>
    /// ExcludeListValidator の新しいインスタンスを初期化します。
    /// </summary>
    /// <param name="info">
    /// シリアル化オブジェクト データを保持するために必要な情報を格納する。
    /// </param>
    /// <param name="context">
    /// The streaming context.
    /// </param>
    public ExcludeListValidator(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      int ver = info.GetInt32("ExcludeListValidator_saveVersion");
      this._canditates = (string[])info.GetValue("_canditates", typeof(string[]));
    }

    /// <summary>
    /// ExcludeListValidator オブジェクトをシリアライズします。
    /// </summary>
    /// <param name="w">
    /// シリアル化による出力先を示した <see cref="System.Xml.XmlTextWriter"/> オブジェクト。
    /// </param>
    /// <returns>
    /// <b>true</b> シリアル化に成功した場合。それ以外の場合は、<b>false</b>
    /// </returns>
    public override bool Serialize(System.Xml.XmlTextWriter w)
    {
      base.Serialize(w);
      // An empty list writes nothing, and reading that XML gives an empty array.
      if (ShouldSerializeCandidates())
      {
        w.WriteStartElement("Candidates");
        for (int i = 0; i < _canditates.Length; i++)
        {
          w.WriteElementString("c", _canditates[i]);
        }
        w.WriteEndElement();
      }
      return true;
    }

    /// <summary>
    /// ExcludeListValidator オブジェクトをデシリアライズします。
    /// </summary>
    /// <param name="r">
    /// デシリアル化元を示した <see cref="System.Xml.XmlNodeReader"/> オブジェクト。
    /// </param>
    /// <returns>
    /// <b>true</b> デシリアル化に成功した場合。それ以外の場合は、<b>false</b>
    /// </returns>
    public override bool Deserialize(System.Xml.XmlNodeReader r)
    {
      // The base reads up to the first element it does not own. Candidates is then picked up by
      // this loop.
      base.Deserialize(r);
      bool needToRead = false;
      bool ca = false;
      bool c = false;

      if (r.IsEmptyElement)
        return true;

      System.Collections.Generic.List<string> strs = new System.Collections.Generic.List<string>();
      while (true)
      {
        if (needToRead)
        {
          if (!r.Read())
            break;
        }
        else
          needToRead = true;
        switch (r.NodeType)
        {
          case XmlNodeType.Element:
            if (r.Name.Equals("Candidates"))
            {
              ca = true;
            }
            else if (ca)
            {
              if (r.Name.Equals("c"))
              {
                c = true;
              }
            }
            break;
          case XmlNodeType.Text:
            if (c)
            {
              // An empty c element has no Text node, so nothing is added for it.
              strs.Add(r.Value);
            }
            break;
          case XmlNodeType.EndElement:
            if (ca && r.Name.Equals("Candidates"))
            {
              ca = false;
            }
            else if (c)
            {
              if (r.Name.Equals("c"))
                c = false;
            }
            break;
          default:
            break;
        }
      }
      // After an XML read the list is always non-null, even when no Candidates element was found.
      _canditates = strs.ToArray();
      return true;
    }
    #endregion

    #region Public members

    /// <summary>
    /// Gets or sets a list of values that the user is not allowed to enter.
    /// </summary>
    [FpDescription("pd:ExcludeListValidator_Candidates")]
    public string[] Candidates
    {
      get
      {
        if(_canditates == null)
        {
          _canditates = new string[0];
        }
        return this._canditates; 
      }
      set
      {
        _canditates = value;
      }
    }
    #endregion

    #region Constructor / Destructor / Finalizer
    /// <summary>
    /// ExcludeListValidator クラスの新しいインスタンスを初期化します。
    /// </summary>
    public ExcludeListValidator() : base()
    {
    }
    #endregion


    #region Override
    
    /// <summary>
    /// Determines whether the value of the spread cell is valid.
    /// </summary>
    /// <param name="context">
    /// An object that represents a validator and the related information.
    /// </param>
    /// <returns>
    /// <b>true</b> if the value of the validate-target cell is valid; otherwise, <b>false</b>.
    /// </returns>
    protected internal override bool Validate(ValidateActionContext context)
    {
      bool ret = true;
      // A null list excludes nothing.
      if (_canditates != null)
      {
        foreach (string candidate in _canditates)
        {
          // A null candidate excludes a null value, and only the binary form can carry null
          // entries.
          if (candidate == null && context.EditedValue == null)
          {
            ret = false;
            break;
          }
          else if (context.EditedValue != null && candidate == context.EditedValue.ToString())
          {
            ret = false;
            break;
          }
        }
      }
      
      context.valid = ret;
      return ret;
    }
    #endregion

    protected internal override GrapeCity.Spreadsheet.DataValidator Clone(GrapeCity.Spreadsheet.Conditional.ConditionalObjects<GrapeCity.Spreadsheet.DataValidator, GrapeCity.Spreadsheet.DataValidation, GrapeCity.Spreadsheet.DataValidationExecutedResult>.ConditionalObject targetConditionalObject, GrapeCity.CalcEngine.FormulaEngine originEngine, GrapeCity.CalcEngine.FormulaEngine targetEngine)
    {
      ExcludeListValidator cloneClass = base.Clone(targetConditionalObject, originEngine, targetEngine) as ExcludeListValidator;
      // Candidates replaces null with an empty array first, so _canditates is non-null when it is
      // indexed below.
      cloneClass._canditates = new string[Candidates.Length];
      for (int i = 0; i < Candidates.Length; i++)
      {
        cloneClass._canditates[i] = this._canditates[i];
      }
      return cloneClass;
    }

    internal bool ShouldSerializeCandidates()
    {
      return this.Candidates.Length != 0x0;
    }

    internal void ResetCandidates()
    {
      // After a reset, the getter returns a new empty array.
      _canditates = null;
    }

    private class ExcludeListValidatorConverter : InstanceDescriptorTypeConverter
    {
      public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
      {
        if (destinationType == typeof(InstanceDescriptor))
        {
          ExcludeListValidator validator = (ExcludeListValidator)value;
          return new InstanceDescriptor(validator.GetType().GetConstructor(Type.EmptyTypes), null, false);
        }
        return base.ConvertTo(context, culture, value, destinationType);
      }
    }
  }
}
