/*
 * Checks that a cell's edited value lies between an optional lower bound and an optional upper
 * bound, with a null value accepted or rejected by NullIsValid. Validate picks the comparison
 * type, which is RequiredType when set and the value's runtime type otherwise, and calls Compare
 * once for each bound that is not null. Compare either compares the two objects through
 * IComparable or first converts them with a ParsingConverter built from the type's TypeConverter,
 * the format provider and the parsing flag. The MinValue and MaxValue setters refuse a bound that
 * would cross the other one. The settings travel through binary serialization and through XML,
 * both layered on the base class, and through Clone.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;

namespace FarPoint.Win.Spread
{
  
  /// <summary>
  /// Provides the means to specify a range value validator.
  /// </summary>
  [Serializable]
  [DefaultProperty("RequiredType")]
  [System.Drawing.ToolboxBitmap(typeof(RalraNo), "RangeValidator.png")]
  [System.ComponentModel.TypeConverter(typeof(RangeValidator.RangeValidatorConverter))]
  [ToolboxItem(false)]
  public class RangeValidator : BaseDataValidator, IRequiredTypeHolder
  {
    #region Field
    /// <summary>
    /// Lower bound; null means there is no lower limit, and Validate then checks only the upper
    /// bound.
    /// </summary>
    private object _minValue;
    private object _maxValue;
    private Type _requiredType;
    /// <summary>
    /// Defaults to true, so an empty cell passes unless this is turned off.
    /// </summary>
    private bool _nullIsValid = true;
    /// <summary>
    /// When null, Compare falls back to CultureInfo.CurrentCulture.
    /// </summary>
    private IFormatProvider _formatProvider;
    /// <summary>
    /// Handed to every ParsingConverter that Compare creates.
    /// </summary>
    private bool _parsingEnabled;
    private const int SAVE_VERSION = 1;
    #endregion

    /// <summary>
    /// Initializes a new instance of the RangeValidator class.
    /// </summary>
    public RangeValidator()
    {
    }

    #region Override

    /// <summary>
    /// Sets a SerializationInfo with the data to serialize this validator.
    /// </summary>
    /// <param name="info">
    /// The serialization information.
    /// </param>
    /// <param name="context">
    /// The streaming context.
    /// </param>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // The base writes name, enabled state and actions first, and the deserialization constructor
      // reads the same keys through base(info, context).
      base.GetObjectData(info, context);
      info.AddValue("RangeValidator_saveVersion", SAVE_VERSION);
      // Each key here must match the one read back in the SerializationInfo constructor, or
      // deserialization fails to find the entry.
      info.AddValue("_minValue", this._minValue);
      info.AddValue("_maxValue", this._maxValue);
      info.AddValue("_requiredType", this._requiredType);
      info.AddValue("_nullIsValid", this._nullIsValid);
      info.AddValue("_formatProvider", this._formatProvider);
      info.AddValue("_parsingEnabled", this._parsingEnabled);
    }

    /// <summary>
    /// Initializes a new instance of the RangeValidator that has the specified <see cref="SerializationInfo"/> object and the source and destination for the serialized stream.
    /// </summary>
    /// <param name="info">
    /// The <see cref="SerializationInfo"/> object with the data.
    /// </param>
    /// <param name="context">
    /// The source and destination of the serialized stream.
    /// </param>
    public RangeValidator(SerializationInfo info, StreamingContext context)
      : base(info,context)
    {
      int ver = info.GetInt32("RangeValidator_saveVersion");
      this._minValue = info.GetValue("_minValue", typeof(object));
      this._maxValue = info.GetValue("_maxValue", typeof(object));
      this._requiredType = (Type)info.GetValue("_requiredType", typeof(Type));
      this._nullIsValid = (bool)info.GetValue("_nullIsValid", typeof(bool));
      this._formatProvider = (IFormatProvider)info.GetValue("_formatProvider", typeof(IFormatProvider));
      this._parsingEnabled = (bool)info.GetValue("_parsingEnabled", typeof(bool));
    }

    /// <summary>
    /// Serializes the RangeValidator.
    /// </summary>
    /// <param name="w">
    /// The <see cref="System.Xml.XmlTextWriter"/> whose state indicates where to write to.
    /// </param>
    /// <returns>
    /// <b>true</b> if RangeValidator has been serialized; otherwise, <b>false</b>.
    /// </returns>
    public override bool Serialize(System.Xml.XmlTextWriter w)
    {
      base.Serialize(w);

      // MinValue, MaxValue and FormatProvider are written only when set, so an absent element
      // leaves the field at its default on Deserialize.
      if (this._minValue != null)
      {
        Serializer.SerializeObject(this._minValue, "MinValue", w, System.Reflection.Assembly.GetExecutingAssembly());
      }
      if (this._maxValue != null)
      {
        Serializer.SerializeObject(this._maxValue, "MaxValue", w, System.Reflection.Assembly.GetExecutingAssembly());
      }

      if (this._requiredType != null)
      {
        // Stored as "assembly full name:type full name"; Deserialize splits this text on ':' to
        // rebuild the Type.
        w.WriteElementString("RequiredType", _requiredType.Assembly.FullName + ":" + _requiredType.FullName);
      }
      // Always written, in invariant culture, so the text is "True" or "False"; Deserialize
      // lowercases it before XmlConvert.ToBoolean, which accepts only lowercase words or 1/0.
      w.WriteElementString("NullIsValid", _nullIsValid.ToString(System.Globalization.CultureInfo.InvariantCulture));
      w.WriteElementString("ParsingEnabled", _parsingEnabled.ToString(System.Globalization.CultureInfo.InvariantCulture));
      if (_formatProvider != null)
      {
        Serializer.SerializeObject(this._formatProvider, "FormatProvider", w, System.Reflection.Assembly.GetExecutingAssembly());
      }

      return true;

    }

    /// <summary>
    /// Deserializes the RangeValidator.
    /// </summary>
    /// <param name="r">
    /// The <see cref="System.Xml.XmlNodeReader"/> whose state indicates where to read from.
    /// </param>
    /// <returns>
    /// <b>true</b> if RangeValidator has been deserialized; otherwise, <b>false</b>.
    /// </returns>
    public override bool Deserialize(System.Xml.XmlNodeReader r)
    {
      // The base reads the name, enabled flag and any Actions block, and it stops while the reader
      // sits on the first other element, which is why needToRead starts false here.
      base.Deserialize(r);

      // Starting false makes the first pass handle the node the base stopped on instead of
      // skipping past it.
      bool needToRead = false; //This flag is to prevent from reading to the next because of read action in the below while statement.
      // pe, rt and niv record which simple element is open, so the next Text node is routed to the
      // right field; each is cleared by its matching end tag.
      bool pe = false;
      bool rt = false;
      bool niv = false;


      if (r.IsEmptyElement)
        return true;
      object obj;

      // No end tag ends this loop; it runs until Read returns false at the end of the reader's
      // content.
      while (true)
      {
        if (needToRead)
        {
          if (! r.Read())
            break;
        }
        else	//Suppress to Read. this enable to process the read node after the executing of DeserializeObject.
          needToRead = true;
        switch (r.NodeType)
        {
          case System.Xml.XmlNodeType.Element:
            if (r.Name.Equals("MinValue"))
            {
              // The object deserializer consumes the element itself and leaves the reader on the
              // following node, so needToRead is cleared to handle that node without another Read.
              obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(object));
              if(obj != null)
              {
                this._minValue = obj;
              }
              needToRead = false;
            }
            else if (r.Name.Equals("MaxValue"))
            {
              obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(object));
              if(obj != null)
              {
                this._maxValue = obj;
              }
              needToRead = false;
            }
            else if (r.Name.Equals("FormatProvider"))
            {
              obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(IFormatProvider));
              if(obj != null)
              {
                this._formatProvider = (IFormatProvider)obj;
              }
              needToRead = false;
            }
            else if(r.Name.Equals("ParsingEnabled"))
            {
              pe = true;
            }
            else if(r.Name.Equals("RequiredType"))
            {
              rt = true;
            }
            else if(r.Name.Equals("NullIsValid"))
            {
              niv = true;
            }
            break;
          case System.Xml.XmlNodeType.Text:
            if(pe)
            {
              // Lowercasing turns the "True"/"False" written by Serialize into a form
              // XmlConvert.ToBoolean accepts.
              this._parsingEnabled = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
            }
            else if(rt)
            {
              try
              {
                // Splitting on ':' gives the assembly name at index 0 and the type name at index
                // 1; text with no ':' throws on index 1 and is caught below.
                string[] values = r.Value.Split(':');
                string assemblyStrongName = values[0];
                string typeName = values[1];
                // Type.GetType with a bare full name finds types in the calling assembly and in
                // core library assemblies; otherwise the named assembly is loaded and searched.
                this._requiredType = Type.GetType(typeName);
                if (_requiredType == null)
                {
                  Assembly asm = Assembly.Load(assemblyStrongName);
                  this._requiredType = asm.GetType(typeName);
                }
              }
              catch(Exception)
              {
              }

            }
              else if(niv)
              {
              // A failed RequiredType lookup is swallowed and leaves _requiredType unchanged,
              // while a malformed boolean here throws out of Deserialize.
              this._nullIsValid = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                }
            break;
          case System.Xml.XmlNodeType.EndElement:
            if (pe && r.Name.Equals("ParsingEnabled"))
            {
              pe = false;
            }
            else if (rt && r.Name.Equals("RequiredType"))
            {
              rt = false;
            }
            else if (niv)
            {
              if (r.Name.Equals("NullIsValid"))
                niv = false;
            }
            break;                    
          default:
            break;
        }
      }   
      return true;
    }

    #endregion

    #region Public members
    /// <summary>
    /// Gets or sets the lower boundary of the validation interval.
    /// </summary>
    [System.ComponentModel.Editor(typeof(DelegatingTypeEditor), typeof(UITypeEditor))]
    [System.ComponentModel.DefaultValue(null)]
    [TypeConverter(typeof(RangeValidatorMinValueConverter))]
    [FpDescription("pd:RangeValidator_MinValue")]
    public object MinValue
    {
      get { return this._minValue; }
      set
      {
        // Object != compares references, so assigning a newly boxed number equal to the current
        // one still runs the range check below.
        if (value != this._minValue)
        {
          // The check runs only when both bounds would be set; setting a null bound or setting the
          // first bound is never rejected.
          if (this._maxValue != null && value != null)
          {
            Type type;
            // Without a RequiredType, the new value's own runtime type decides which kind of
            // comparison applies.
            if (this.RequiredType == null)
            {
              type = value.GetType();
            }
            else
            {
              type = this.RequiredType;
            }
            if (type == typeof(DateTime))
            {
              DateTime minValue1, maxValue1;
              // Both sides are compared through their string forms; if either fails to parse, the
              // value is stored without any check.
              if (DateTime.TryParse(value.ToString(), out minValue1)
                && DateTime.TryParse(this._maxValue.ToString(), out maxValue1))
              {

                if (minValue1 > maxValue1)
                {
                  throw new ArgumentOutOfRangeException(
                    string.Format(SpreadResources.Strings.GetString("Validator_ArgumentMustBeRange"), "MinValue",
                                  minValue1, DateTime.MinValue, maxValue1));
                }
              }
            }
            else if(type == typeof(TimeSpan))
            {
              TimeSpan minValue1, maxValue1;
              if (TimeSpan.TryParse(value.ToString(), out minValue1)
                && TimeSpan.TryParse(this._maxValue.ToString(), out maxValue1))
              {

                if (minValue1 > maxValue1)
                {
                  throw new ArgumentOutOfRangeException(
                    string.Format(SpreadResources.Strings.GetString("Validator_ArgumentMustBeRange"), "MinValue",
                                  minValue1, TimeSpan.MinValue, maxValue1));
                }
              }
            }
            else if (IsNumeric(type))
            {
              // For numeric types both bounds are parsed as double with the current culture, e.g.
              // MaxValue 10 and MinValue set to 20 gives 20 > 10 and throws, while 10 is accepted.
              double d, m;
              if (double.TryParse(value.ToString(), out d)
                && double.TryParse(this._maxValue.ToString(), out m))
              {
                if (d > m)
                {                  
                  throw new ArgumentOutOfRangeException(
                    string.Format(SpreadResources.Strings.GetString("Validator_ArgumentMustBeLessThanOrEqual"), "MinValue",
                                  d, m));
                }
              }
            }
          }
          // Types other than DateTime, TimeSpan and the numeric types covered by IsNumeric, such
          // as strings, are stored without any ordering check.
          this._minValue = value;

        }
      }
    }

    /// <summary>
    /// Gets or sets the upper boundary of the validation interval.
    /// </summary>
    [System.ComponentModel.Editor(typeof(DelegatingTypeEditor), typeof(UITypeEditor))]
    [System.ComponentModel.DefaultValue(null)]
    [System.ComponentModel.TypeConverter(typeof(RangeValidatorMinValueConverter))]
    [FpDescription("pd:RangeValidator_MaxValue")]
    public object MaxValue
    {
      get { return this._maxValue; }
      set
      {
        if (value != this._maxValue)
        {
          // Mirrors the MinValue setter but against _minValue: the new upper bound is rejected
          // when it is smaller than the lower bound.
          if (this._minValue != null && value != null)
          {
            Type type;
            if (this.RequiredType == null)
            {
              type = value.GetType();
            }
            else
            {
              type = this.RequiredType;
            }
            if (type == typeof(DateTime))
            {
              DateTime minValue1, maxValue1;
              // Here minValue1 holds the new upper bound and maxValue1 the existing lower bound,
              // so the check below throws when the new maximum is earlier than the minimum.
              if (DateTime.TryParse(value.ToString(), out minValue1)
                && DateTime.TryParse(this._minValue.ToString(), out maxValue1))
              {
                if (minValue1 < maxValue1)
                {
                  throw new ArgumentOutOfRangeException(
                    string.Format(SpreadResources.Strings.GetString("Validator_ArgumentMustBeRange"), "MaxValue",
                                  minValue1, maxValue1, DateTime.MaxValue));
                }
              }
            }
            else if(type == typeof(TimeSpan))
            {
              TimeSpan minValue1, maxValue1;
              if (TimeSpan.TryParse(value.ToString(), out minValue1)
                && TimeSpan.TryParse(this._minValue.ToString(), out maxValue1))
              {
                if (minValue1 < maxValue1)
                {
                  throw new ArgumentOutOfRangeException(
                    string.Format(SpreadResources.Strings.GetString("Validator_ArgumentMustBeRange"), "MaxValue",
                                  minValue1, maxValue1, TimeSpan.MaxValue));
                }
              }
            }
            else if (IsNumeric(type))
            {
              double d,m;
              if (double.TryParse(value.ToString(), out d)
                && double.TryParse(this._minValue.ToString(), out m))
              {
                // Example: MinValue 5 and MaxValue set to 3 gives 3 < 5 and throws; 5 itself is
                // allowed because equal bounds pass.
                if (d < m)
                {                  
                  throw new ArgumentOutOfRangeException(
                    string.Format(SpreadResources.Strings.GetString("Validator_ArgumentMustBeGreaterThanOrEqual"), "MaxValue",
                                  d,m));
                }
              }
            }
          }
          this._maxValue = value;
        }
      }
    }

    /// <summary>
    /// Gets or sets the type of objects that the specified input must be convertible to.
    /// </summary>
    [TypeConverter(typeof(IRequiredTypeConverter))]
    [RefreshProperties(RefreshProperties.All)]
    [System.ComponentModel.DefaultValue(null)]
    [FpDescription("pd:IRequiredType_RequiredType")]
    public Type RequiredType
    {
      get { return this._requiredType; }
      set
      {
        if (this._requiredType != value)
        {
          this._requiredType = value;
        }
      }
    }

    /// <summary>
    /// Determines whether the type is a numeric type.
    /// </summary>
    /// <param name="type">
    /// A <see cref="Type"/>
    /// </param>
    /// <returns>
    /// <b>true</b> if the type is numeric; otherwise, <b>false</b>.
    /// </returns>
    static bool IsNumeric(Type type)
    {
      // Covers byte, short, int, long, float, double and decimal only; other integral types such
      // as uint or ulong are not treated as numeric by the setters.
      if (type == typeof(byte) || type == typeof(short) || type == typeof(int) ||
               type == typeof(long) || type == typeof(float) || type == typeof(double) ||
               type == typeof(decimal))
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Gets or sets a value that indicates whether a null value is valid.
    /// </summary>
    [System.ComponentModel.DefaultValue(true)]
    [FpDescription("pd:CellValidator_NullIsValid")]
    public bool NullIsValid
    {
      get { return this._nullIsValid; }
      set
      {
        if (value != this._nullIsValid)
        {
          this._nullIsValid = value;
        }
      }
    }

    /// <summary>
    /// Gets or sets an <see cref="IFormatProvider"/> that represents the culture-specific formatting information used in the <see cref="RangeValidator"/> control.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    [System.ComponentModel.DefaultValue(null)]
    [FpDescription("pd:CellValidator_FormatProvider")]
    public IFormatProvider FormatProvider
    {
      get { return this._formatProvider; }
      set
      {
        this._formatProvider = value;
      }
    }

    /// <summary>
    /// Gets or sets a value that determines whether the parsing of cell values is enabled.
    /// </summary>
    [System.ComponentModel.DefaultValue(false)]
    [FpDescription("pd:CellValidator_ParsingEnabled")]
    public bool ParsingEnabled
    {
      get { return this._parsingEnabled; }
      set
      {
        this._parsingEnabled = value;
      }
    }
    #endregion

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
      bool ret = false;
      Type t;

      if (context.EditedValue == null)
      {
        // A null cell value never reaches the bound comparisons; the result is just NullIsValid.
        ret = NullIsValid;
        context.valid = ret;
        return ret;
      }

      t = context.EditedValue.GetType();

      // When RequiredType is set, both bounds and the edited value are compared as that type,
      // converting where needed in Compare.
      if (this.RequiredType != null)
      {
        if (t != this.RequiredType)
        {
          t = this.RequiredType;
        }
      }

      // With neither bound set every non-null value is valid.
      if (this.MinValue == null && this.MaxValue == null)
        ret = true;
      else if (this.MinValue == null && this.MaxValue != null)
      {
        if (Compare(t, this.MaxValue, context.EditedValue, ComparisonMode.LessThanOrEqual))
          ret = true;
      }
      else if (this.MinValue != null && this.MaxValue == null)
      {
        if (Compare(t, this.MinValue, context.EditedValue, ComparisonMode.GreaterThanOrEqual))
          ret = true;
      }
      else
      {
        // Both checks must pass, e.g. MinValue 1, MaxValue 10 and an int 5 give 5 <= 10 and 5 >=
        // 1, so the value is valid; with 11 the first check fails.
        if (Compare(t, this.MaxValue, context.EditedValue, ComparisonMode.LessThanOrEqual)
          && Compare(t, this.MinValue, context.EditedValue, ComparisonMode.GreaterThanOrEqual))
          ret = true;
      }
      // The result is written back to the context as well as returned, since callers read it from
      // either place.
      context.valid = ret;
      return ret;
    }

    #region Local data definition

    /// <summary>
    /// Selects which bound the edited value is checked against: LessThanOrEqual for the upper bound
    /// and GreaterThanOrEqual for the lower bound.
    /// </summary>
    private enum ComparisonMode
    {
      LessThanOrEqual = 0,
      GreaterThanOrEqual = 1
    }

    #endregion

    #region private functions

    private bool Compare(Type targetType, object validValue, object checkedValue, ComparisonMode op)
    {

      // The TypeDescriptor converter for the target type, with the chosen format provider and
      // ParsingEnabled, makes up the converter used when the values are not already of the target
      // type.
      TypeConverter t = TypeDescriptor.GetConverter(targetType);
      IFormatProvider provider = FormatProvider;
      if (provider == null)
      {
        provider = System.Globalization.CultureInfo.CurrentCulture;
      }
      ParsingConverter converter = new ParsingConverter(t, provider, ParsingEnabled);
      if (converter == null)
      {
        return false;
      }
      // When both objects already fit the target type, for example two ints with target int, they
      // are compared directly through IComparable with no conversion.
      if (targetType.IsAssignableFrom(validValue.GetType())
          && targetType.IsAssignableFrom(checkedValue.GetType()))
      {
        if (op == ComparisonMode.LessThanOrEqual)
        {
          return CompareIsLessThanOrEqual(validValue, checkedValue);
        }
        else
        {
          return CompareIsGreaterThanOrEqual(validValue, checkedValue);
        }
      }
      else
      {
        try
        {
          bool isConverted = false;
          object validObj = validValue;
          // Each side is converted only if the converter reports it can; an unconvertible side
          // keeps its original object.
          if (converter.CanConvertToType(validValue, targetType))
          {
            validObj = converter.ConvertValue(validValue, targetType);
            isConverted = true;
          }
          object checkedObj = checkedValue;
          if (converter.CanConvertToType(checkedValue, targetType))
          {
            checkedObj = converter.ConvertValue(checkedValue, targetType);
            isConverted = true;
          }

          // If both sides are numbers after conversion they are compared as doubles, so an int
          // bound 1 and a decimal value 1.5 compare as 1.0 and 1.5.
          if (IsNumber(validObj) && IsNumber(checkedObj))
          {
            return CompareRaw(validObj, checkedObj, op);
          }
          // Non-numeric results are compared only if at least one side was converted; otherwise
          // the comparison counts as failed.
          return isConverted && CompareRaw(op, checkedObj, validObj);
        }
        catch (Exception)
        {
          // Any failure during conversion or comparison makes this bound check fail, which makes
          // the value invalid.
          return false;
        }
      }
    }

    /// <summary>
    /// This overload takes its arguments in a different order but compares the objects as they are,
    /// through IComparable, without turning them into doubles.
    /// </summary>
    private static bool CompareRaw(ComparisonMode op,object checkedObj,object validObj)
    {
      if (op == ComparisonMode.LessThanOrEqual)
      {
        return CompareIsLessThanOrEqual(validObj,checkedObj);
      }
      else
      {
        return CompareIsGreaterThanOrEqual(validObj,checkedObj);
      }
    }

    private static bool CompareRaw(object validObj, object checkedObj, ComparisonMode op)
    {
      if (op == ComparisonMode.LessThanOrEqual)
      {
        // Both values are turned into double with invariant culture before the IComparable
        // comparison, so mixed numeric types compare by their numeric value.
        return CompareIsLessThanOrEqual(
          Convert.ToDouble(validObj, System.Globalization.CultureInfo.InvariantCulture),
          Convert.ToDouble(checkedObj, System.Globalization.CultureInfo.InvariantCulture));
      }
      else
      {
        return CompareIsGreaterThanOrEqual(
          Convert.ToDouble(validObj, System.Globalization.CultureInfo.InvariantCulture),
          Convert.ToDouble(checkedObj, System.Globalization.CultureInfo.InvariantCulture));
      }
    }

    /// <summary>
    /// Checks the runtime value, not a Type, against the same seven numeric types that IsNumeric
    /// recognizes.
    /// </summary>
    static bool IsNumber(object value)
    {
      if (value is byte || value is short || value is int || value is long || value is float || value is double || value is decimal) 
      {
        return true;
      }
      return false;
    }

    private static bool CompareIsLessThanOrEqual(object validValue, object checkedValue)
    {
      IComparable left = validValue as IComparable;
      IComparable right = checkedValue as IComparable;
      // If either object is not IComparable, the check fails and the value is treated as out of
      // range.
      if ((left != null) && (right != null))
      {
        // right.CompareTo(left) <= 0 means the checked value is at most the bound, e.g. 5 against
        // a bound of 10 gives a negative result and passes.
        int n = right.CompareTo(left);
        if (n <= 0)
        {
          return true;
        }
      }
      return false;
    }
    private static bool CompareIsGreaterThanOrEqual(object validValue, object checkedValue)
    {
      IComparable left = validValue as IComparable;
      IComparable right = checkedValue as IComparable;
      if ((left != null) && (right != null))
      {
        // A result of 0 or more means the checked value is at least the lower bound, e.g. 0
        // against a bound of 1 gives a negative result and fails.
        int n = right.CompareTo(left);
        if (n >= 0)
        {
          return true;
        }
      }
      return false;
    }
    #endregion

    protected internal override GrapeCity.Spreadsheet.DataValidator Clone(GrapeCity.Spreadsheet.Conditional.ConditionalObjects<GrapeCity.Spreadsheet.DataValidator, GrapeCity.Spreadsheet.DataValidation, GrapeCity.Spreadsheet.DataValidationExecutedResult>.ConditionalObject targetConditionalObject, GrapeCity.CalcEngine.FormulaEngine originEngine, GrapeCity.CalcEngine.FormulaEngine targetEngine)
    {
      // The base clone already copies the name, the enabled state and clones of the actions; the
      // fields below are assigned by reference, so the clone shares the bound objects and the
      // format provider.
      RangeValidator cloneClass = base.Clone(targetConditionalObject, originEngine, targetEngine) as RangeValidator;
      cloneClass._formatProvider = this._formatProvider;
      cloneClass._maxValue = this._maxValue;
      cloneClass._minValue = this._minValue;
      cloneClass._nullIsValid = this._nullIsValid;
      cloneClass._parsingEnabled = this._parsingEnabled;
      cloneClass._requiredType = this._requiredType;
      return cloneClass;
    }

    private class RangeValidatorConverter : InstanceDescriptorTypeConverter
    {
      public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
      {
        if (destinationType == typeof(InstanceDescriptor))
        {
          RangeValidator validator = (RangeValidator)value;
          // The designer gets a descriptor for the parameterless constructor with isComplete
          // false, so generated code creates an empty validator and then sets its properties one
          // by one.
          return new InstanceDescriptor(validator.GetType().GetConstructor(Type.EmptyTypes), null, false);
        }
        return base.ConvertTo(context, culture, value, destinationType);
      }
    }

  }
}
