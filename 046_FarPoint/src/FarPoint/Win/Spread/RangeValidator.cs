/*
 * Checks an edited cell value against optional inclusive lower and upper bounds. Validate hands
 * the context to IsValidInternal, which settles null values through NullIsValid and picks a
 * comparison type, RequiredType when set or else the value's own type. It then runs
 * LessThanOrEqual once per bound that is present. LessThanOrEqual compares directly when both
 * sides already fit that type; otherwise it converts them through ValueConverterHelper, using
 * FormatProvider (or the current culture) and ParsingEnabled, and compares numbers as doubles. The
 * MinValue and MaxValue setters reject an inverted range, and the settings are carried through
 * binary serialization, XML serialization and Clone.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Xml;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Summary description for RangeValidator.
	/// </summary>
	[Serializable()]
	[DefaultProperty("RequiredType")]
    [TypeConverter(typeof(InstanceDescriptorConverter))]
    [ToolboxItem(false)]
	[System.Drawing.ToolboxBitmap(typeof(RalraNo), "RangeValidator.png")]
	public class RangeValidator : BaseDataValidator, IRequiredTypeHolder
	{
		#region properties

		/// <summary>
		/// Picks the direction of a bound check: UpperBound passes when the value is at most the
		/// bound, LowerBound when it is at least the bound.
		/// </summary>
		enum BoundKind
		{
			UpperBound = 0,
			LowerBound = 1
		};
        /// <summary>
        /// A null here means there is no lower bound, and IsValidInternal then checks only the
        /// upper one.
        /// </summary>
        object mminValue = null;
		/// <include file='CookedDoc/RangeValidator.xml' path='doc/members/member[@name="P_RangeValidator_MinValue"]/*' />
		[DefaultValue(null)]
		[Editor(typeof(DelegatingTypeEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(ComparedValueConverter))]
		[FpDescription("pd:RangeValidator_MinValue")]
		public object MinValue 
		{		
			get
			{
				return this.mminValue;
			}
			set
			{
			    // On object operands this compares references, so assigning a second boxed 5 over
			    // an existing boxed 5 still counts as a change and runs the checks again.
			    if (value != mminValue)
			    {
			        // The ordering check needs both bounds; setting either one to null, or setting
			        // a bound while the other is null, stores the value without any check.
			        if (mmaxValue != null && value != null)
			        {
			            Type type;
			            // The same type choice as IsValidInternal: RequiredType wins, otherwise
			            // the runtime type of the incoming value decides which comparison branch
			            // runs.
			            if (RequiredType == null) {type = value.GetType();} else {type = RequiredType;}
                        if (type == typeof(System.DateTime)) 
                        {
                            System.DateTime minValuetime; 
                            System.DateTime maxValuetime; 
                            // Both sides round-trip through ToString and TryParse. If either fails
                            // to parse, no exception is thrown and the value is stored as given.
                            if (System.DateTime.TryParse(value.ToString(), out minValuetime) 
                                && System.DateTime.TryParse(mmaxValue.ToString(), out maxValuetime) 
                                && minValuetime > maxValuetime) 
                            {
                                // The message is filled with the property name, the rejected
                                // value, DateTime.MinValue as the lowest allowed value and the
                                // current maximum as the highest.
                                throw new ArgumentOutOfRangeException(
                                    string.Format(SpreadResources.ResourceStrings2.GetString("Validator_ArgumentMustBeRange") 
                                    ,"MinValue" 
                                    , minValuetime 
                                    , System.DateTime.MinValue 
                                    , maxValuetime));
                            }
                        }
                        else if (type == typeof(System.TimeSpan)) 
                        {
                            System.TimeSpan minValuetime; 
                            System.TimeSpan maxValuetime; 
                            if (System.TimeSpan.TryParse(value.ToString(), out minValuetime) 
                                && System.TimeSpan.TryParse(mmaxValue.ToString(), out maxValuetime) 
                                && minValuetime > maxValuetime) 
                            {
                                throw new ArgumentOutOfRangeException(
                                    string.Format(SpreadResources.ResourceStrings2.GetString("Validator_ArgumentMustBeRange") 
                                    ,"MinValue"
                                    , minValuetime 
                                    , System.TimeSpan.MinValue 
                                    ,maxValuetime));
                            }
                        }
                        else if (IsNumericType(type))
                        {
                            double minValuenumber;
                            double maxValuenumber;
                            if (double.TryParse(value.ToString(), out minValuenumber)
                                && double.TryParse(mmaxValue.ToString(), out maxValuenumber)
                                && minValuenumber > maxValuenumber)
                            {
                                // Example: with MaxValue 5 (Int32), setting MinValue to 10 parses
                                // both to doubles, finds 10 > 5 and throws, leaving mminValue
                                // unchanged.
                                throw new ArgumentOutOfRangeException(
                                    string.Format(SpreadResources.ResourceStrings2.GetString("Validator_ArgumentMustBeLessThanOrEqual")
                                    , "MinValue"
                                    , minValuenumber 
                                    , maxValuenumber));
                            }
                        }
                    }
				    // Reached only when no check threw, so a rejected value never replaces the
				    // previous minimum.
				    mminValue = value;
				}
			}
		}

        /// <summary>
        /// A null here means there is no upper bound.
        /// </summary>
        object mmaxValue = null;
		/// <include file='CookedDoc/RangeValidator.xml' path='doc/members/member[@name="P_RangeValidator_MaxValue"]/*' />
		[DefaultValue(null)]
		[Editor(typeof(DelegatingTypeEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(ComparedValueConverter))]
		[FpDescription("pd:RangeValidator_MaxValue")]
		public object MaxValue
		{		
			get
			{
				return this.mmaxValue;
			}
			set
			{
                if (value != mmaxValue)
                {
                    // Mirrors the MinValue setter, with the comparison reversed: the new maximum
                    // must not be below the stored minimum.
                    if (mminValue != null && value != null)
                    {
                        Type type;
                        if (RequiredType == null) { type = value.GetType(); } else { type = RequiredType; }

                        if (type == typeof(System.DateTime)) 
                        {
                            System.DateTime maxValuetime; 
                            System.DateTime minValuetime; 
                            if (System.DateTime.TryParse(value.ToString(), out maxValuetime)
                                && System.DateTime.TryParse(mminValue.ToString(), out minValuetime)
                                && maxValuetime < minValuetime)
                            {
                                // The message is filled with the property name, the rejected
                                // value, the current minimum as the lowest allowed value and
                                // DateTime.MaxValue as the highest.
                                throw new ArgumentOutOfRangeException(
                                    string.Format(SpreadResources.ResourceStrings2.GetString("Validator_ArgumentMustBeRange")
                                    , "MaxValue"
                                    , maxValuetime
                                    , minValuetime
                                    , System.DateTime.MaxValue));
                            }
                        }
                        else if (type == typeof(System.TimeSpan)) 
                        {
                            System.TimeSpan maxValuetime; 
                            System.TimeSpan minValuetime; 
                            if (System.TimeSpan.TryParse(value.ToString(), out maxValuetime)
                                && System.TimeSpan.TryParse(mminValue.ToString(), out minValuetime) 
                                && maxValuetime < minValuetime) 
                            {
                                throw new ArgumentOutOfRangeException(
                                    string.Format(SpreadResources.ResourceStrings2.GetString("Validator_ArgumentMustBeRange")
                                    , "MaxValue"
                                    , maxValuetime 
                                    , minValuetime 
                                    , System.TimeSpan.MaxValue));
                            }
                        }
                        else if (IsNumericType(type))
                        {
                            double maxValuenumber;
                            double minValuenumber;
                            if (double.TryParse(value.ToString(), out maxValuenumber)
                                && double.TryParse(mminValue.ToString(), out minValuenumber)
                                && maxValuenumber < minValuenumber)
                            {
                                // Example: with MinValue 3, setting MaxValue to 2 gives 2 < 3 and
                                // throws, so mmaxValue keeps its previous value.
                                throw new ArgumentOutOfRangeException(
                                    string.Format(SpreadResources.ResourceStrings2.GetString("Validator_ArgumentMustBeGreaterThanOrEqual")
                                    , "MaxValue"
                                    , maxValuenumber 
                                    , minValuenumber));
                            }
                        }
                    }
                    mmaxValue = value;
			    } 
			}
		}

        /// <summary>
        /// When set, this type replaces the edited value's runtime type in every comparison, so
        /// values of other types go through conversion.
        /// </summary>
        Type requiredType = null;
		/// <include file='CookedDoc/RangeValidator.xml' path='doc/members/member[@name="P_RangeValidator_RequiredType"]/*' />
		[FpDescription("pd:IRequiredType_RequiredType")]
		[DefaultValue(null)]
		[TypeConverter(typeof(RequiredTypeConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public Type RequiredType
		{
			get
			{
				return requiredType;
			}
			set
			{
				if(requiredType != value)
				{
					requiredType = value;
				}
			}
		}

        /// <summary>
        /// Decides which branch the bound setters use. SByte and the unsigned types wider than Byte
        /// are absent, so bounds of those types skip the ordering check.
        /// </summary>
        private static bool IsNumericType(Type type)
        {
            if (type == typeof(System.Byte)
            || type == typeof(System.Int16)
            || type == typeof(System.Int32)
            || type == typeof(System.Int64)
            || type == typeof(System.Single)
            || type == typeof(System.Double)
            || type == typeof(System.Decimal))
            {
                return true;
            }
            return false;
        }

        // Whether null value is valid. Default is true.
        bool mnullIsValid = true;
		/// <include file='CookedDoc/RangeValidator.xml' path='doc/members/member[@name="P_RangeValidator_NullIsValid"]/*' />
		[DefaultValue(true)]
		[FpDescription("pd:CellValidator_NullIsValid")]
		public bool NullIsValid
		{
			get
			{
				return mnullIsValid;
			}
			set
			{
				if(value != mnullIsValid){
					mnullIsValid = value;
				}
			}
		}

        // Format provider.
        IFormatProvider mformatProvider = null;
		/// <include file='CookedDoc/RangeValidator.xml' path='doc/members/member[@name="P_RangeValidator_FormatProvider"]/*' />
		[DefaultValue(null)]
		[Browsable(false)]
		[FpDescription("pd:CellValidator_FormatProvider")]
		public System.IFormatProvider FormatProvider
		{
			get	
			{
				return mformatProvider;
			}
			set	
			{
				// When this is null, LessThanOrEqual falls back to CultureInfo.CurrentCulture for
				// conversions.
				mformatProvider = value;
			}
		}

        // Whether parsing operation is enabled.
        bool mparsingEnabled = false;
		/// <include file='CookedDoc/RangeValidator.xml' path='doc/members/member[@name="P_RangeValidator_ParsingEnabled"]/*' />
		[DefaultValue(false)]
		[FpDescription("pd:CellValidator_ParsingEnabled")]
		public bool ParsingEnabled
		{
			get	
			{
				return mparsingEnabled;
			}
			set	
			{
				// Handed to ValueConverterHelper on every comparison that needs a conversion.
				mparsingEnabled = value;
			}
		}
		#endregion

		#region ISerialization
        /// <summary>
        /// Written under its own key, so it sits beside the base class's version entry without
        /// clashing.
        /// </summary>
        const int mintRangeValidatorSaveVersion = 1;
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The base writes its version, actions, name and enabled flag first. Every key here is
			// distinct from those.
			base.GetObjectData(info, context);

			info.AddValue("RangeValidator_saveVersion", mintRangeValidatorSaveVersion);
			info.AddValue("_minValue", mminValue);
			info.AddValue("_maxValue", mmaxValue);
			info.AddValue("_requiredType", requiredType);
			info.AddValue("_nullIsValid", mnullIsValid);
			info.AddValue("_formatProvider", mformatProvider);
			info.AddValue("_parsingEnabled", mparsingEnabled);
        }
		/// <summary>
		/// The base constructor runs first and holds the deserialized actions until
		/// OnDeserialization adds them. Each key read here must match one GetObjectData writes,
		/// because SerializationInfo throws for a missing key.
		/// </summary>
		public RangeValidator(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			int saveVersion = info.GetInt32("RangeValidator_saveVersion");

			this.mminValue = info.GetValue("_minValue", typeof(object));
			this.mmaxValue = info.GetValue("_maxValue", typeof(object));
			this.requiredType = (Type)info.GetValue("_requiredType", typeof(Type));
			this.mnullIsValid = (bool)info.GetValue("_nullIsValid", typeof(bool));
			this.mformatProvider = (IFormatProvider)info.GetValue("_formatProvider", typeof(IFormatProvider));
			this.mparsingEnabled = (bool)info.GetValue("_parsingEnabled", typeof(bool));
		}
		#endregion

		#region Constructors

		/// <include file='CookedDoc/RangeValidator.xml' path='doc/members/member[@name="M_RangeValidator_#ctor"]/*' />
		public RangeValidator()
		{
		}

		#endregion

		#region ISerializeSupport
		/// <summary>
		/// Serializes an object to the XmlTextWriter object.
		/// </summary>
		/// <param name="w">XmlTextWriter object.</param>
		/// <returns>Returns true if the object was successfully serialized.</returns>
		/// <remarks>If the object contains other serializable objects, the serializing
		/// method for every such object must be called here to serialize it.</remarks>
		public override bool Serialize(XmlTextWriter w) 
		{
			// Must come first: the base writes the name and enabled attributes, and an XmlWriter
			// accepts attributes on the current element only before any child element is written.
			base.Serialize(w);
						
			if(mminValue != null)
			{
				Serializer.SerializeObject(mminValue, "MinValue",  w, System.Reflection.Assembly.GetExecutingAssembly());
			}

			if(mmaxValue != null)
			{
				Serializer.SerializeObject(mmaxValue, "MaxValue",  w, System.Reflection.Assembly.GetExecutingAssembly());
			}
		

			if(requiredType != null)				
			{
				// Written as assembly full name, a colon, then type full name. Deserialize splits
				// on that colon to rebuild the type.
				w.WriteElementString("RequiredType", requiredType.Assembly.FullName + ":" + requiredType.FullName);
			}

			// Invariant culture writes "True" or "False". Deserialize lowercases the text because
			// XmlConvert.ToBoolean accepts only lowercase words or digits.
			w.WriteElementString("NullIsValid", mnullIsValid.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("ParsingEnabled", mparsingEnabled.ToString(CultureInfo.InvariantCulture));

			if(mformatProvider != null)
			{
				Serializer.SerializeObject(mformatProvider, "FormatProvider", w, System.Reflection.Assembly.GetExecutingAssembly());
			}
			
			return true;
		}
		/// <summary>
		/// Deserializes an object from the XmlNodeReader object.
		/// </summary>
		/// <param name="r">XmlNodeReader object.</param>
		/// <returns>Returns true if the object was successfully serialized.</returns>
		/// <remarks>If the object contains other serializable objects, the serializing
		/// method for every such object must be called here to deserialize it.</remarks>
		public override bool Deserialize(XmlNodeReader r) 
		{
			// The base leaves the reader on the last node of its own content (the validator's
			// element or the end of the Actions block), so this loop reads what follows.
			base.Deserialize(r);
			
			// Cleared after a Serializer call has read an element, so the next pass handles the
			// node the reader is on without calling Read first.
			bool mRead = true;
			// These three flags mark that the reader is inside ParsingEnabled, RequiredType or
			// NullIsValid, so the next Text node is taken as that element's value.
			bool nRead = false;
			bool rRead = false;
			bool nViRead = false;
			object o = null;

			if(r.IsEmptyElement)
			{
				return true;
			}

			// No end tag stops this loop; it ends only when Read returns false.
			while (true) 
			{
				if (mRead) {
					if(!r.Read())
						break;
				}
				else {
					mRead = true;
				}

				switch (r.NodeType) 
				{
					case XmlNodeType.Element :
						if(r.Name.Equals("MinValue"))
						{
							o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(object));
							if(o != null)
							{
								this.mminValue = o;
							}
							
							mRead = false;
						}
						else if(r.Name.Equals("MaxValue"))
						{
							o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(object));
							if(o != null)
							{
								this.mmaxValue = o;
							}
							
							mRead = false;
						}
						else if(r.Name.Equals("FormatProvider"))
						{
							o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(System.IFormatProvider));
							if(o != null)
							{
								this.mformatProvider = (IFormatProvider)o;
							}
							
							mRead = false;
						}
						else if(r.Name.Equals("ParsingEnabled"))
						{
							nRead = true;
						}
						else if(r.Name.Equals("RequiredType"))
						{
							rRead = true;
						}
						else if(r.Name.Equals("NullIsValid"))
						{
							nViRead = true;
						}
						break;

					case System.Xml.XmlNodeType.Text:
						if(nRead)
						{
							// Applied only while the ParsingEnabled flag is set, so the text of
							// other elements is never read as this value.
							mparsingEnabled = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						}
						else if(rRead)
						{
							try
							{
								// Example: "mscorlib, Culture=neutral:System.Int32" gives the
								// assembly name in part 0 and "System.Int32" in part 1. Text with
								// no colon makes index 1 throw, and the empty catch leaves
								// requiredType unchanged.
								string[] typeAndAssembly = r.Value.Split(new char[] {':'});
								string assemblyFullName = typeAndAssembly[0];
								string typeFullName = typeAndAssembly[1];
								// A name without its assembly resolves only from the calling
								// assembly or the core library; otherwise GetType returns null and
								// the named assembly is loaded explicitly.
								this.requiredType = Type.GetType(typeFullName);
								if (requiredType == null)
								{
									Assembly tAssembly = Assembly.Load(assemblyFullName);
									this.requiredType = tAssembly.GetType(typeFullName);
								}
							}
							catch(Exception)
							{}
						}
						else if(nViRead)
						{
							// Same lowercasing as ParsingEnabled, since Serialize writes
							// bool.ToString output.
							mnullIsValid = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						}
						break;
					case XmlNodeType.EndElement:
						if(nRead && r.Name.Equals("ParsingEnabled"))
						{
							nRead = false;
						}
						else if(rRead && r.Name.Equals("RequiredType"))
						{
							rRead = false;
						}
						else if(nViRead)
						{
							if(r.Name.Equals("NullIsValid"))
							{
								nViRead = false;
							}
						}
						break;
				}
			}
			return true;
		}

		#endregion

		#region "internal functions"
        /// <summary>
        /// Stores the result in context.valid as well as returning it; Apply in the base class
        /// reads that flag.
        /// </summary>
        bool IsValidInternal(ValidateActionContext context)
		{
            bool retval = false;

            // A null value skips every bound check, so NullIsValid alone decides it.
            if (context.EditedValue == null)
            {
                retval = NullIsValid;
                context.valid = retval;
                return retval;
            }

            Type type = context.EditedValue.GetType();
            // With RequiredType Int32 and an edited string, the comparison type becomes Int32 and
            // LessThanOrEqual goes down its conversion path.
            if (this.requiredType != null && type != requiredType)
            {
                type = requiredType;
            }

            // Without any bounds every non-null value passes.
            if (mminValue == null && mmaxValue == null)
            {
                retval = true;
            }
            else if (mminValue == null && mmaxValue != null)
            {
                if (LessThanOrEqual(type, mmaxValue, context.EditedValue, RangeValidator.BoundKind.UpperBound))
                    retval = true;
            }
            else if (mminValue != null && mmaxValue == null)
            {
                if (LessThanOrEqual(type, mminValue, context.EditedValue, RangeValidator.BoundKind.LowerBound))
                    retval = true;
            }
            else
            {
                // The upper bound is tested first and the lower bound only if it passes. Example:
                // bounds 1 and 10 with value 5 pass both checks; value 12 fails the first and
                // returns false.
                if (LessThanOrEqual(type, mmaxValue, context.EditedValue, RangeValidator.BoundKind.UpperBound))
                {
                    if (LessThanOrEqual(type, mminValue, context.EditedValue, RangeValidator.BoundKind.LowerBound))
                        retval = true;
                }
            }
            context.valid = retval;
            return retval;
		}

        /// <summary>
        /// Despite the name, the direction comes from swap: o1 is the bound, ov is the value. Any
        /// failure, including a thrown exception, returns false, so the value counts as invalid.
        /// </summary>
        bool LessThanOrEqual(Type t, object o1, object ov, BoundKind swap)
		{
			// The converter for the comparison type feeds ValueConverterHelper together with the
			// format provider and the parsing flag.
			TypeConverter tC = TypeDescriptor.GetConverter( t );
            IFormatProvider uf = FormatProvider;
            if (uf == null)
            {
                uf = CultureInfo.CurrentCulture;
            }
            ValueConverterHelper l = new ValueConverterHelper(tC, uf, ParsingEnabled); 

			if(l != null)
			{   if(t.IsAssignableFrom( o1.GetType()) && t.IsAssignableFrom( ov.GetType()))
				{
					// Both sides already have the comparison type, so they are compared directly
					// through IComparable.
					if(swap == RangeValidator.BoundKind.UpperBound)
						return IsAtMost(o1,ov);
					else
						return IsAtLeast(o1,ov);
				}
				else
				{
					try
					{
						// Becomes true once either side has been converted. If neither side
						// converted, the non-numeric path below returns false.
						bool flag = false;
						object o1Tmp = o1;
						if(l.CanConvertValue(o1,t))
						{
							o1Tmp = l.TryConvertValue(o1,t);
							flag = true;
						}
						object ovTmp = ov;
						if(l.CanConvertValue(ov,t))
						{
							ovTmp = l.TryConvertValue(ov,t);
							flag = true;
						}
						// double check
						if(IsNumberic(o1Tmp) && IsNumberic(ovTmp))
							return FallBackLessThanOrEqual(o1Tmp,ovTmp,swap);
						else
							return flag&&CompareConverted(swap, ovTmp, o1Tmp);
					}
					catch(Exception)
					{
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Takes the value before the bound but passes them to IsAtMost and IsAtLeast bound first,
		/// so the direction matches the direct path.
		/// </summary>
		static bool CompareConverted(BoundKind swap, object ov, object o1)
		{
			if(swap == RangeValidator.BoundKind.UpperBound)
				return IsAtMost(o1, ov);
			else
				return IsAtLeast(o1, ov);
		}

        static bool FallBackLessThanOrEqual( object o1 , object ov , BoundKind swap)
		{
			if(swap == RangeValidator.BoundKind.UpperBound)
				return IsAtMost(System.Convert.ToDouble(o1,CultureInfo.InvariantCulture) ,System.Convert.ToDouble(ov,CultureInfo.InvariantCulture));
			else
				return IsAtLeast(System.Convert.ToDouble(o1,CultureInfo.InvariantCulture) , System.Convert.ToDouble(ov,CultureInfo.InvariantCulture));
		}
		/// <summary>
		/// The instance check that matches IsNumericType's type list, applied to values after
		/// conversion.
		/// </summary>
		static bool IsNumberic( object o )
		{
			if(o is System.Byte 
			|| o is System.Int16
			|| o is System.Int32
			|| o is System.Int64
			|| o is System.Single
			|| o is System.Double
            || o is System.Decimal)
				return true;
			return false;
		}
		
		/// <summary>
		/// True when value.CompareTo(bound) is zero or less, so the bound itself passes: bound 10
		/// and value 10 give 0, which is true. A side that is not IComparable gives false.
		/// </summary>
		static bool IsAtMost(object o1,object ov)
		{
			IComparable o1Tmp = o1 as IComparable;
			IComparable o2Tmp = ov as IComparable;
			if(o1Tmp != null && o2Tmp != null)
			{
				int compareRes = o2Tmp.CompareTo(o1Tmp);
				if(compareRes <= 0)
					return true;
			}
			return false;
		}

		/// <summary>
		/// The inclusive mirror of IsAtMost: true when value.CompareTo(bound) is zero or greater.
		/// </summary>
		static bool IsAtLeast(object o1,object ov)
		{
			IComparable o1Tmp = o1 as IComparable;
			IComparable o2Tmp = ov as IComparable;
			if(o1Tmp != null && o2Tmp != null)
			{
				int compareRes = o2Tmp.CompareTo(o1Tmp);
				if(compareRes >= 0)
					return true;
			}
			return false;
		}
		#endregion 

		#region "override"
        /// <exclude/>
		protected internal override bool Validate(ValidateActionContext context)
		{
			// Called by the base class's IsValid and IsMatchedInternal; IsMatchedInternal then
			// ANDs the result into the context and runs the actions.
			return IsValidInternal(context);
		}

        /// <exclude/>
		/// <summary>
		/// Creates a cloned copy of the current object.
		/// </summary>
		/// <returns>Returns a duplicate of the current object.</returns>
		/// <remarks>This function allows users to clone a RangeValidator object.</remarks>
		protected internal override GrapeCity.Spreadsheet.DataValidator Clone(GrapeCity.Spreadsheet.Conditional.ConditionalObjects<GrapeCity.Spreadsheet.DataValidator, GrapeCity.Spreadsheet.DataValidation, GrapeCity.Spreadsheet.DataValidationExecutedResult>.ConditionalObject targetConditionalObject, GrapeCity.CalcEngine.FormulaEngine originEngine, GrapeCity.CalcEngine.FormulaEngine targetEngine)
		{
			// The base copies name and enabled and clones each action. The fields here are plain
			// assignments, so reference-type bounds and the format provider are shared with the
			// original.
			RangeValidator c = base.Clone(targetConditionalObject, originEngine, targetEngine) as RangeValidator;
			c.mformatProvider = mformatProvider;
			c.mmaxValue = mmaxValue;
			c.mminValue = mminValue;
			c.mnullIsValid = mnullIsValid;
			c.mparsingEnabled = mparsingEnabled;
			c.requiredType = requiredType;
			return c;
		}
		#endregion

		#region "type converter"

		/// <summary>
		/// Lets the designer emit a parameterless constructor call. Passing false marks that
		/// description incomplete, so the designer also serializes the properties.
		/// </summary>
		class InstanceDescriptorConverter : InstanceDescriptorTypeConverter
		{
			public override object ConvertTo(ITypeDescriptorContext context,
				CultureInfo culture, object value, Type destinationType)
			{
				if(destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
				{
					RangeValidator rngValidator = (RangeValidator)value;
					return new System.ComponentModel.Design.Serialization.InstanceDescriptor(rngValidator.GetType().GetConstructor(Type.EmptyTypes), null, false);
				}
				
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
		#endregion
	}
}
