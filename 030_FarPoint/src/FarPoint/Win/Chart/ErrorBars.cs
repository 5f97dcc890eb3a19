using System;
using System.Collections;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Error-bar settings for one direction of a series. Every setter raises a change on the owning
	/// series only when the value actually differs, and does nothing extra when there is no owner.
	/// </summary>
	[Serializable]
	public class ErrorBars
	{
		internal ErrorBarDirection barDirection;
		private ErrorBarType _errorBarType;
		private ErrorBarValueType _barType;
		private bool _noEndCap;
		private Line _border;
		private double _val;
		/// <summary>
		/// The owning series is not serialized, so after deserialization it stays null until a
		/// collection sets it again, and setters then raise no change.
		/// </summary>
		[NonSerialized]
		internal Series ResourceKeyAttribute;

		internal ErrorBars(Series series, ErrorBarDirection barDirection, ErrorBarType errorBarType, ErrorBarValueType barType, bool noEndCap)
		{
			this.barDirection = barDirection;
			_errorBarType= errorBarType;
			_barType=barType;
			_noEndCap=noEndCap;
			// New bars always start with a 0.75-wide solid grey round-capped border; the longer
			// constructor replaces it with the border it is given.
			_border=new EnhancedSolidLine(System.Drawing.Color.FromArgb(255,89,89,89),0.75F,CompoundType.Simple,DashType.Solid,CapType.Round,JoinType.Round,ArrowType.NoArrow,ArrowType.NoArrow,4,4);
			ResourceKeyAttribute=series;
		}
		internal ErrorBars(Series series, ErrorBarDirection barDirection, ErrorBarType errorBarType, ErrorBarValueType barType, bool noEndCap,
			double val, Line border)
			: this(series, barDirection, errorBarType, barType, noEndCap)
		{
			_val=val;
			_border=border;
		}
		/// <summary>
		/// This overload leaves every field at its default, so Border is null and nothing is
		/// written for it in XML.
		/// </summary>
		internal ErrorBars(Series series)
		{
			ResourceKeyAttribute = series;
		}

		public ErrorBars()
		{

		}

		[Browsable(false)]
		public ErrorBarDirection Direction
		{
			get
			{
				return barDirection;
			}
		}

		[ResourceKey("ErrorBars_Value")]
		public double Value
		{
			get
			{
				return _val;
			}
			set
			{
				if(_val != value)
				{
					_val = value;
					ResourceKeyAttribute?.RaiseChanged();
				}
			}
		}

		[ResourceKey("ErrorBars_Type")]
		public ErrorBarType Type
		{
			get
			{
				return _errorBarType;
			}
			set
			{
				if(_errorBarType != value)
				{
					_errorBarType = value;
					ResourceKeyAttribute?.RaiseChanged();
				}
			}
		}

		[ResourceKey("ErrorBars_ValueType")]
		public ErrorBarValueType ValueType
		{
			get
			{
				return _barType;
			}
			set
			{
				if(value != _barType)
				{
					_barType = value;
					ResourceKeyAttribute?.RaiseChanged();
				}
			}
		}

		[ResourceKey("ErrorBars_Border")]
		public Line Border
		{
			get
			{
				return _border;
			}
			set
			{
				if(_border != value)
				{
					_border = value;
					ResourceKeyAttribute?.RaiseChanged();
				}
			}
		}

		[ResourceKey("ErrorBars_NoEndCap")]
		public bool NoEndCap
		{
			get
			{
				return _noEndCap;
			}
			set
			{
				if(_noEndCap != value)
				{
					_noEndCap=value;
					ResourceKeyAttribute?.RaiseChanged();
				}
			}
		}

		/// <summary>
		/// The copy shares the same Border instance as this object, so changing that line's
		/// settings affects both.
		/// </summary>
		internal ErrorBars CopyFor(Series series)
		{
			return new ErrorBars(series, barDirection, Type, ValueType, NoEndCap, Value, Border);
		}

        #region Xml
        public XmlSchema GetSchema()
        {
            return null;
        }


        /// <summary>
        /// Reads what was written into this ErrorBars object 
        /// </summary>
        /// <param name="reader">the object implementing XmlReader from where we will read in the data</param>
        /// <param name="index">to facilitate the calling of this method, this parameter will be used to return
        /// the value of index from the enclosing tags </param>
        internal void ReadXml(XmlReader reader, out int index)
        {
            // create a converter for the Line
            // objects, which are the border member of this class
            ChartHelpers.IValueConverter objectSerializer = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));


            //get the value of the barDirection member
            this.barDirection = (ErrorBarDirection)Enum.Parse(typeof(ErrorBarDirection),
                (reader.GetAttribute("Direction") ?? ErrorBarDirection.Y.ToString()));

            //get the value of the _errorBarType member
            this._errorBarType = (ErrorBarType)Enum.Parse(typeof(ErrorBarType),
                (reader.GetAttribute("Type") ?? ErrorBarType.Both.ToString()));

            //get the value of the _barType member
            this._barType = (ErrorBarValueType)Enum.Parse(typeof(ErrorBarValueType),
                (reader.GetAttribute("ValueType") ?? ErrorBarValueType.StandardError.ToString()));

            //get the value of the _noEndCap member
            this._noEndCap = bool.Parse(reader.GetAttribute("NoEndCap"));

            //get the value of index member
            index = int.Parse(reader.GetAttribute("Index"));

            //get the value of _val member
            string val = reader.GetAttribute("Value");
            // A missing or empty Value leaves _val unchanged, so it does not reset to zero.
            if (!string.IsNullOrEmpty(val))
                this._val = double.Parse(val);

            //get the value of the Border member 
            string border = reader.GetAttribute("Border");
            // A missing Border keeps the current line, which is the default grey line when this
            // object came from the first constructor.
            if (!string.IsNullOrEmpty(border))
                this._border = (Line)objectSerializer.FromInvariantString(reader.GetAttribute("Border"));
        }


        /// <summary>
        /// Writes this ErrorBars object as an "ErrorBars" element; ReadXml reads it back.
        /// </summary>
        /// <param name="writer">the XmlWriter that is doing the writing</param>
        /// <param name="index">the index of the error bars</param>
        internal void WriteXml(XmlWriter writer, int index)
        {
            // Every attribute except Border is always written, and ReadXml requires NoEndCap and
            // Index, so writing them must not be skipped.
            writer.WriteStartElement("ErrorBars");

            //get the converter that will be converting the Line objects
            ChartHelpers.IValueConverter objectSerializer = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));


            //output the values of the barDirection member, which is the direction of the error bars
            writer.WriteAttributeString("Direction", Direction.ToString());

            //output the value of _val, which is the value of the error bars
            writer.WriteAttributeString("Value", Value.ToString());

            //output the value of _noEndCap (if there are end caps on the error bars)
            writer.WriteAttributeString("NoEndCap", this._noEndCap.ToString());

            //output the value of errorBarType
            writer.WriteAttributeString("Type", Type.ToString());

            //output the value of barType
            writer.WriteAttributeString("ValueType", ValueType.ToString());

            //output the value of index
            writer.WriteAttributeString("Index", index.ToString());


            if (this._border != null)
            {
                //output the value of _border
                writer.WriteAttributeString("Border",objectSerializer.ToInvariantString(this._border));
            }

            //close off the current node before we exit this method
            writer.WriteEndElement();
        }


        #endregion


    }

	/// <summary>
	/// Holds at most one ErrorBars per slot, with the slot count fixed by the series'
	/// ErrorBarCapacity when the collection is built. Empty slots are null.
	/// </summary>
	[Serializable]
	internal class ErrorBarCollection
	{
		/// <summary>
		/// Series that this ErrorBarCollection belongs to
		/// </summary>
		[NonSerialized]
		internal Series _series;

        /// <summary>
        /// Stays null when the collection is built without a series, so every member that reads it
        /// would then throw.
        /// </summary>
        private ErrorBars[] _arr;

		/// <summary>
		/// Internal use only. This also changes the series of the existing ErrorBars.
		/// </summary>
		/// <param name="series"></param>
		internal void SetSeries(Series series)
		{
			_series = series;
			for (int i = 0; i < _arr.Length; ++i)
			{
				if (_arr[i] != null)
				{
					_arr[i].ResourceKeyAttribute = series;
				}
			}
		}
        internal int Length
        {
            get { return _arr.Length; }
        }
		public ErrorBarCollection(Series series)
		{
			_series = series;

            // The capacity is read once here; a later change to ErrorBarCapacity does not resize
            // an existing collection.
            if (_series != null) _arr = new ErrorBars[series.ErrorBarCapacity];
		}


		public IEnumerator GetEnumerator()
		{
			return _arr.GetEnumerator();
		}

        /// <summary>
        /// New bars get the given errorBarType, StandardError and end
        /// caps. Any bars already in that slot are replaced without being detached from the series.
        /// </summary>
        public ErrorBars Add (ErrorBarType errorBarType ,ErrorBarDirection barDirection,int index)
		{
			ErrorBars o = new ErrorBars(_series, barDirection, errorBarType, ErrorBarValueType.StandardError, false);
			this[index] = o;
			_series?.RaiseChanged();
			return o;
		}

		/// <summary>
		/// Returns the first non-null bars with that direction, or null if there is none.
		/// </summary>
		internal ErrorBars this[ErrorBarDirection errorBarDirection]
		{
			get
			{
				foreach(ErrorBars t in _arr)
				{
					if (t != null && t.Direction == errorBarDirection)
					{
						return t;
					}

				}
				return null;
			}
		}

		//Valid index: 0~_arr.Length-1. If index==-1, get will get the last existing ErrorBars.
		internal ErrorBars this[int index]
		{
			get
			{
				// -1 scans from the last slot backwards; for example, with slots [a, null, b,
				// null] it returns b. An all-null array gives null. Any other index outside the
				// range throws.
				if(index==-1)
				{
					for(int i=_arr.Length-1;i>=0;i--)
					{
						if(_arr[i]!=null)
							return _arr[i];
					}
				}
				else
				{
					return _arr[index];
				}
				return null;
			}
			set
			{
				// Assigning null clears the slot but does not detach the bars that were there.
				_arr[index] = value;
				if (value != null)
				{
					value.ResourceKeyAttribute = _series;
				}
			}
		}

		public bool IsEmpty
		{
			get
			{
				for(int i=0; i<_arr.Length; i++)
				{
					if(_arr[i]!=null)
						return false;
				}
				return true;
			}
		}

		public int IndexOf(ErrorBars barsOptions)
		{
			for(int i=0; i<_arr.Length; i++)
			{
				// Compares by reference, so an equal-valued copy is not found.
				if(_arr[i]==barsOptions)
					return i;
			}
			return -1;
		}

		public bool Remove(ErrorBars barsOptions)
		{
			int index = IndexOf(barsOptions);
			if(index>=0)
			{
				// The change is raised before the owner is cleared, because once the owner is gone
				// nothing would be notified.
				barsOptions.ResourceKeyAttribute?.RaiseChanged();
				barsOptions.ResourceKeyAttribute=null;
				_arr[index]=null;				
			}
			return (index>=0);
		}

		/// <summary>
		/// Unlike Remove, this raises no change and leaves the removed bars pointing at the series.
		/// </summary>
		public void RemoveAt(int index)
		{
			_arr[index]=null;
		}

		internal ErrorBarCollection Clone(Series series)
		{
			// The clone gets the new series' capacity, so if it has fewer slots than this
			// collection, copying throws.
			ErrorBarCollection result = new ErrorBarCollection(series);
			for (int i = 0; i < _arr.Length; ++i)
			{
				if (_arr[i] != null)
				{
					result._arr[i] = _arr[i].CopyFor(series);
				}
			}
			return result;
		}
	}
}
