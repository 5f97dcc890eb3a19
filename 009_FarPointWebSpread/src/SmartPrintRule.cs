using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Xml;
using FarPoint.Web.Spread.Model;
using System.Globalization;

namespace FarPoint.Web.Spread{
	/// <summary>
	/// The SmartPrintRule class is the abstract class for the smart print feature classes.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(SmartPrintRuleConverter))]
	public abstract class SmartPrintRule {
        /// <summary>
        /// Gets or sets the ResetOption of the SmartPrintRule class.
        /// </summary>
        public abstract ResetOption ResetOption { get; set; }
        
    }



    /// <summary>
	/// The BestFitColumnRule class is used to fit columns within the size of the paper for printing.
	/// </summary>
	[Serializable]
	public class BestFitColumnRule :  SmartPrintRule, ISerializeSupport {
		/// <summary>
		/// Set by the constructor and the setter, with no range check on the enum value.
		/// </summary>
		private ResetOption option;

		/// <summary>
		/// Initializes default properties for the new instance of the BestFitColumnRule class.
		/// </summary>
		public BestFitColumnRule() : this(ResetOption.None) {}

		/// <summary>
		/// Initializes a new instance of the BestFitColumnRule class using the specified parameters.
		/// </summary>
		/// <param name="resetOption">The reset option of this class.</param>
		public BestFitColumnRule(ResetOption resetOption) {
			this.option = resetOption;
		}

		/// <summary>
		/// Gets or sets the ResetOption of this class.
		/// </summary>
		public override ResetOption ResetOption {
			get {
				return this.option;
			}
			set {
				this.option = value;
			}
		}


        #region ISerializeSupport メンバ

        /// <summary>
        /// Writes only the ResetOption element, which Deserialize below reads back.
        /// </summary>
        bool ISerializeSupport.Serialize(XmlTextWriter w) {
            Serializer.SerializeEnum(this.ResetOption, "ResetOption", w);
            return true;
        }

        /// <summary>
        /// Same read loop as the margin reader, with one flag; an input without ResetOption keeps
        /// the current option.
        /// </summary>
        bool ISerializeSupport.Deserialize(XmlNodeReader r) {
            bool flag = true;
            bool reset = false;

            // flag stays true, so the loop runs until r.Read() returns false.
            while (flag == true ? r.Read() : flag = true) {
                switch (r.NodeType) {

                    case XmlNodeType.Element:
                        if (r.Name.Equals("ResetOption")) {
                            reset = true;
                        }

                        break;
                    case XmlNodeType.Attribute:
                        break;
                    case XmlNodeType.Text:
                        if (reset) {
                            this.ResetOption = (ResetOption)Serializer.DeserializeEnumValue(r.Value, typeof(ResetOption));
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (reset) {
                            if (r.Name.Equals("ResetOption")) {
                                reset = false;
                            }
                        }
                        break;
                }
            }
            return true;
        }

        #endregion
    }

    /// <summary>
	/// The LandscapeRule class is used for landscape printing.
	/// </summary>
	[Serializable]
	public class LandscapeRule : SmartPrintRule, ISerializeSupport{
		private ResetOption option;

		/// <summary>
		/// Initializes default properties for the new instance of the LandscapeRule class.
		/// </summary>
		public LandscapeRule() : this(ResetOption.None) {}

		/// <summary>
		/// Initializes a new instance of the LandscapeRule class using the specified parameters.
		/// </summary>
		/// <param name="resetOption">The reset option of this class.</param>
		public LandscapeRule(ResetOption resetOption) {
			this.option = resetOption;
		}

		/// <summary>
		/// Gets or sets the ResetOption of this class.
		/// </summary>
		public override ResetOption ResetOption {
			get {
				return this.option;
			}
			set {
				this.option = value;
			}
		}

        #region ISerializeSupport メンバ

        bool ISerializeSupport.Serialize(XmlTextWriter w) {
            Serializer.SerializeEnum(this.ResetOption, "ResetOption", w);
            return true;
        }

        /// <summary>
        /// Same single-flag read loop as BestFitColumnRule; a missing ResetOption element leaves
        /// the option unchanged.
        /// </summary>
        bool ISerializeSupport.Deserialize(XmlNodeReader r) {
            bool flag = true;
            bool reset = false;

            while (flag == true ? r.Read() : flag = true) {
                switch (r.NodeType) {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("ResetOption")) {
                            reset = true;
                        }
                        break;
                    case XmlNodeType.Attribute:
                        break;
                    case XmlNodeType.Text:
                        if (reset) {
                            this.ResetOption = (ResetOption)Serializer.DeserializeEnumValue(r.Value, typeof(ResetOption));
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (reset) {
                            if (r.Name.Equals("ResetOption")) {
                                reset = false;
                            }
                        }
                        break;
                }
            }
            return true;
        }

        #endregion
    }

    /// <summary>
	/// The ScaleRule class is used to scale the sheet to fit within the size of the paper for printing.
	/// </summary>
	[Serializable]
	public class ScaleRule : SmartPrintRule, ISerializeSupport {
		private ResetOption option;
		private float startFactor;
		private float endFactor;
		private float interval;

		/// <summary>
		/// Initializes default properties for the new instance of the ScaleRule class.
		/// </summary>
		public ScaleRule() : this(ResetOption.None, 1f, 0.6f, 0.1f) {}

		/// <summary>
		/// Initializes a new instance of the ScaleRule class using the specified parameters.
		/// </summary>
		/// <param name="resetOption">The reset option of this class. </param>
		/// <param name="startFactor">The start scaling rate used for calculating the scaling.</param>
		/// <param name="endFactor">The end scaling rate used for calculating the scaling.</param>
		/// <param name="interval">The step used to change between startFactor and endFactor.</param>
		public ScaleRule(ResetOption resetOption, float startFactor, float endFactor, float interval) {
			this.option = resetOption;
			this.startFactor = startFactor;
			this.endFactor = endFactor;
			this.interval = interval;
		}

		/// <summary>
		/// Gets or sets the ResetOption of this class.
		/// </summary>
		public override ResetOption ResetOption {
			get {
				return this.option;
			}
			set {
				this.option = value;
			}
		}

		/// <summary>
		/// Gets or sets the start scaling rate value.
		/// </summary>
		public float StartFactor {
			get {
				return this.startFactor;
			}
			set {
				// A value of zero or below is ignored silently and the old factor stays; nothing
				// throws.
				if (value > 0) {
					this.startFactor = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the end scaling rate value.
		/// </summary>
		public float EndFactor {
			get {
				return this.endFactor;
			}
			set {
				if (value > 0) {
					this.endFactor = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the increment/decrement amount of the scaling rate value.
		/// </summary>
		public float Interval {
			get {
				return this.interval;
			}
			set {
				// The step must lie strictly between 0 and 1; any other value, such as 0 or 1.5,
				// is dropped and the old step stays.
				if (value > 0.0f && value < 1.0f) {
					this.interval = value;
				}
			}
		}

        #region ISerializeSupport メンバ

        /// <summary>
        /// Floats use the invariant culture, so 0.6 is written with a dot regardless of the server
        /// locale.
        /// </summary>
        bool ISerializeSupport.Serialize(XmlTextWriter w) {
            Serializer.SerializeEnum(this.ResetOption, "ResetOption", w);
            w.WriteElementString("StartFactor", this.StartFactor.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteElementString("EndFactor", this.EndFactor.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteElementString("Interval", this.Interval.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return true;
        }

        /// <summary>
        /// Values pass through the setters, so factors of zero or below and steps outside (0, 1)
        /// found in the XML are skipped and do not throw.
        /// </summary>
        bool ISerializeSupport.Deserialize(XmlNodeReader r) {
            bool flag = true;
            bool reset = false;
            bool start = false;
            bool end = false;
            bool interval = false;

            while (flag == true ? r.Read() : flag = true) {
                switch (r.NodeType) {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("ResetOption")) {
                            reset = true;
                        } else if (r.Name.Equals("StartFactor")) {
                            start = true;
                        } else if (r.Name.Equals("EndFactor")) {
                            end = true;
                        } else if (r.Name.Equals("Interval")) {
                            interval = true;
                        }
                        break;
                    case XmlNodeType.Attribute:
                        break;
                    case XmlNodeType.Text:
                        // Only the first raised flag takes the text; the flags are cleared at
                        // their own end tags, so the elements are read one after another.
                        if (reset) {
                            this.ResetOption = (ResetOption)Serializer.DeserializeEnumValue(r.Value, typeof(ResetOption));
                        } else if (start) {
                            this.StartFactor = System.Xml.XmlConvert.ToSingle(r.Value);
                        } else if (end) {
                            this.EndFactor = System.Xml.XmlConvert.ToSingle(r.Value);
                        } else if (interval) {
                            this.Interval = System.Xml.XmlConvert.ToSingle(r.Value);
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (reset && r.Name.Equals("ResetOption")) {
                            reset = false;
                        } else if (start && r.Name.Equals("StartFactor")) {
                            start = false;
                        } else if (end && r.Name.Equals("EndFactor")) {
                            end = false;
                        } else if (interval) {
                            if (r.Name.Equals("Interval")) {
                                interval = false;
                            }
                        }
                        break;
                }
            }
            return true;
        }

        #endregion
    }

    /// <summary>
	/// The SmartPaperRule class is used to select the paper size for printing.
	/// </summary>
	[Serializable]
	public class SmartPaperRule : SmartPrintRule, ISerializeSupport {
		private ResetOption option;

		/// <summary>
		/// Initializes default properties for the new instance of the SmartPaperRule class.
		/// </summary>
		public SmartPaperRule() : this(ResetOption.None) {}

		/// <summary>
		/// Initializes a new instance of the SmartPaperRule class using the specified parameters.
		/// </summary>
		/// <param name="resetOption">The reset option of this class.</param>
		public SmartPaperRule(ResetOption resetOption) {
			this.option = resetOption;
		}

		/// <summary>
		/// Gets or sets the ResetOption of this class.
		/// </summary>
		public override ResetOption ResetOption {
			get {
				return this.option;
			}
			set {
				this.option = value;
			}
		}

        #region ISerializeSupport メンバ

        bool ISerializeSupport.Serialize(XmlTextWriter w) {
            Serializer.SerializeEnum(this.ResetOption, "ResetOption", w);
            return true;
        }

        /// <summary>
        /// Same single-flag read loop as the other rules; a missing ResetOption element leaves the
        /// option unchanged.
        /// </summary>
        bool ISerializeSupport.Deserialize(XmlNodeReader r) {
            bool flag = true;
            bool reset = false;

            while (flag == true ? r.Read() : flag = true) {
                switch (r.NodeType) {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("ResetOption")) {
                            reset = true;
                        }
                        break;
                    case XmlNodeType.Attribute:
                        break;
                    case XmlNodeType.Text:
                        if (reset) {
                            this.ResetOption = (ResetOption)Serializer.DeserializeEnumValue(r.Value, typeof(ResetOption));
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (reset) {
                            if (r.Name.Equals("ResetOption")) {
                                reset = false;
                            }
                        }
                        break;
                }
            }
            return true;
        }

        #endregion
    }

    /// <summary>
    /// Lets the designer describe a rule as a constructor call in generated code.
    /// </summary>
    internal class SmartPrintRuleConverter : TypeConverter {
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
			if (destinationType.Equals(typeof(InstanceDescriptor))) {
				return true;
			}
			return base.CanConvertTo (context, destinationType);
		}

		/// <summary>
		/// When a rule matches its parameterless defaults, the short constructor is emitted;
		/// otherwise the constructor is chosen whose arguments reproduce the state.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			if (destinationType == typeof(InstanceDescriptor)) {
				SmartPrintRule rule = (SmartPrintRule)value;
				// These three rules share the same constructor shape: either no arguments, or one
				// ResetOption.
				if (value is BestFitColumnRule || value is LandscapeRule || value is SmartPaperRule) {
					if (rule.ResetOption.Equals(ResetOption.None)) {
						return new InstanceDescriptor(value.GetType().GetConstructor(Type.EmptyTypes), null);
					}
					System.Reflection.ConstructorInfo member = value.GetType().GetConstructor(new Type[] {typeof(ResetOption)});
					return new InstanceDescriptor(member, new Object[] {rule.ResetOption});
				} else if (value is ScaleRule) {
					ScaleRule sRule = (ScaleRule)value;
					// These literals must stay equal to the values in ScaleRule's parameterless
					// constructor, or generated code would use the short form for a rule that
					// differs. Exact float equality works because the defaults are stored from the
					// same literals.
					if (sRule.ResetOption.Equals(ResetOption.None) && sRule.StartFactor.Equals(1f) && sRule.EndFactor.Equals(0.6f) && sRule.Interval.Equals(0.1f)) {
						return new InstanceDescriptor(value.GetType().GetConstructor(Type.EmptyTypes), null);
					}
					// The argument order here must match the constructor's parameter order:
					// option, start, end, step.
					System.Reflection.ConstructorInfo member = value.GetType().GetConstructor(new Type[] {typeof(ResetOption), typeof(float), typeof(float), typeof(float)});
					return new InstanceDescriptor(member, new Object[] {sRule.ResetOption, sRule.StartFactor, sRule.EndFactor, sRule.Interval});
				}
			}
			// Any other destination type, and any rule type not handled above, goes to the base
			// conversion.
			return base.ConvertTo (context, culture, value, destinationType);
		}
	}

	internal class SmartPrintRuleCollectionCodeDomSerializer : CodeDomSerializer {
		/// <summary>
		/// The designer gets nothing back from generated code through this serializer.
		/// </summary>
		public override object Deserialize(IDesignerSerializationManager manager, object codeObject) {
			return null;
		}

		/// <summary>
		/// Hands the collection to whatever serializer the manager registers for ICollection; when
		/// none is registered, no code is produced and null is returned.
		/// </summary>
		public override object Serialize(IDesignerSerializationManager manager, object value) {
			object codeObject = null;

			CodeDomSerializer serializer  = (CodeDomSerializer)(manager.GetSerializer(typeof(ICollection), typeof(CodeDomSerializer)));

			if (serializer != null) {
				codeObject = serializer.Serialize(manager, value);
			}
			return codeObject;
		}
	}

	/// <summary>
	/// A collection editor that offers several concrete rule types in its Add list instead of the
	/// single item type.
	/// </summary>
	internal class MultipleTypeEditor : System.ComponentModel.Design.CollectionEditor {
		public MultipleTypeEditor(Type type) : base(type) {
		}

		protected override CollectionForm CreateCollectionForm() {
			// 'CreateCollectionForm' メソッドをオーバーライドして、新しいフォームの
			// PropertyGrid プロパティの HelpVisible および ToolbarVisible プロパティ
			// を設定します。
			CollectionForm form = base.CreateCollectionForm();
			// Only the first PropertyGrid on the form is changed; the loop stops once it is found.
			foreach (System.Windows.Forms.Control c in form.Controls) {
				if (c is System.Windows.Forms.PropertyGrid) {
					((System.Windows.Forms.PropertyGrid)c).HelpVisible = true;
					((System.Windows.Forms.PropertyGrid)c).ToolbarVisible = true;
					break;
				}
			}
			return form;
		}

		protected override string HelpTopic {
			get {
				return CollectionType.FullName;
			}
		}

		/// <summary>
		/// This list controls which rule types the designer can add; a new rule type must be listed
		/// here to appear in the editor.
		/// </summary>
		protected override Type[] CreateNewItemTypes() {
			return new Type[] {typeof(BestFitColumnRule), typeof(LandscapeRule), typeof(ScaleRule), typeof(SmartPaperRule)};
		}
	}

	/// <summary>
	/// The SmartPrintRulesCollection class represents a collection of SmartPrintRule objects.
	/// </summary>
	[Serializable]
	[Editor(typeof(MultipleTypeEditor), typeof(UITypeEditor))]
	[DesignerSerializer(typeof(SmartPrintRuleCollectionCodeDomSerializer), typeof(CodeDomSerializer))]
	public class SmartPrintRulesCollection : IList {
		/// <summary>
		/// Items are stored untyped; Add(object) and the IList indexer check for SmartPrintRule
		/// before storing.
		/// </summary>
		private ArrayList list;

		/// <summary>
		/// Initializes a new instance of the SmartPrintRulesCollection class with default properties.
		/// </summary>
		public SmartPrintRulesCollection() {
			this.list = new ArrayList();
		}

		#region ICollection メンバ

		public int Count {
			get {
				return this.list.Count;
			}
		}

		public bool IsSynchronized {
			get {
				return false;
			}
		}

		public object SyncRoot {
			get {
				// The collection itself serves as the lock object, and IsSynchronized reports
				// false, so callers handle locking themselves.
				return this;
			}
		}

		/// <summary>
		/// Items are copied in list order starting at index; the target must already hold index +
		/// Count slots, because writing through the indexer does not grow it.
		/// </summary>
		public void CopyTo(ArrayList array, int index) {
			for (int i = 0, count = Count; i < count; i++) {
				array[index++] = this[i];
			}
		}

		public void CopyTo(Array array, int index) {
			for (int i = 0, count = Count; i < count; i++) {
				array.SetValue(this[i], index++);
			}
		}

		#endregion

		#region IList メンバ

		public bool IsFixedSize {
			get {
				return false;
			}
		}

		public bool IsReadOnly {
			get {
				return false;
			}
		}

		/// <summary>
		/// Anything that is not a SmartPrintRule throws ArgumentException and is not stored.
		/// </summary>
		public int Add(object value) {
			if (value is SmartPrintRule) {
				return this.list.Add(value);
			} else {
				throw new ArgumentException("Invalid object type specified: " + value.GetType().ToString() + " (must be SmartPrintRule).");
			}
		}

		/// <summary>
		/// The typed overload needs no check because the compiler enforces the type.
		/// </summary>
		public int Add(SmartPrintRule value) {
			return this.list.Add(value);
		}

		public void Clear() {
			this.list.Clear();
		}

		public bool Contains(object value) {
			return this.list.Contains(value);
		}

		public bool Contains(SmartPrintRule value) {
			return this.list.Contains(value);
		}

		public int IndexOf(SmartPrintRule value) {
			return this.list.IndexOf(value);
		}

		public int IndexOf(object value) {
			return this.list.IndexOf(value);
		}

		public void Insert(int index, object value) {
			this.list.Insert(index, value);
		}

		public void Insert(int index, SmartPrintRule value) {
			this.list.Insert(index, value);
		}

		public void Remove(SmartPrintRule value) {
			this.list.Remove(value);
		}

		public void Remove(object value) {
			this.list.Remove(value);
		}

		public void RemoveAt(int index) {
			this.list.RemoveAt(index);
		}

		/// <summary>
		/// The untyped setter checks the type, then forwards to the typed indexer.
		/// </summary>
		object IList.this[int index] {
			get {
				return this[index];
			}
			set {
				if (value is SmartPrintRule) {
					this[index] = (SmartPrintRule)value;
				} else {
					throw new ArgumentException("Invalid object type specified: " + value.GetType().ToString() + " (must be SmartPrintRule).");
				}
			}
		}

		/// <summary>
		/// Gets or sets the element at the specified index.
		/// </summary>
		public SmartPrintRule this[int index] {
			get {
				// The cast throws InvalidCastException if a non-rule item ever reached the list.
				return (SmartPrintRule)(this.list[index]);
			}
			set {
				this.list[index] = value;
			}
		}

		#endregion

		/// <summary>
		/// Gets the enumerator for the list.
		/// </summary>
		/// <returns>The enumerator for the list.</returns>
		public IEnumerator GetEnumerator() {
			return this.list.GetEnumerator();
		}
	}
}
