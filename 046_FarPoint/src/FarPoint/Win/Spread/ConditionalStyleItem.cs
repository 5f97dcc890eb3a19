/*
 * Defines a conditional cell-style rule: an appearance style paired with a comparison operator, up
 * to two operands and a case flag. The main constructor, the Operator setter, the binary
 * deserialization constructor and XML Deserialize (past its empty-element shortcut) each finish by
 * calling CreateCriteria, which maps the operator onto one of the base class's criteria builders.
 * The operand and case setters instead hand the new value to SetValue1, SetValue2 or
 * SetIgnoreCase. MatchesValue turns a cell value into a double or text before passing it to
 * IsMatched. Items persist through ISerializable or an XML writer/reader pair, and an owning
 * collection sets Owner.
 */
using System;
using System.ComponentModel;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Win;
using System.Runtime.Serialization;
using System.Xml;

namespace FarPoint.Win.Spread
{
    [Serializable]
    [TypeConverter(typeof(ConditionalStyleItemConverter))]
    public class ConditionalStyleItem : SpreadConditionalCellStyleItem, ICloneable, ICellStyleObserver, ISerializable, ISerializeSupport
    {
        /// <summary>
        /// The public constructors reject a null style, so this is set once they finish; Clone
        /// depends on that when it calls CellStyle.Clone().
        /// </summary>
        AppearanceStyleInfo _cellStyle;
        
        /// <summary>
        /// These four fields are what CreateCriteria reads, so each must be assigned before it is
        /// called.
        /// </summary>
        ConditionalStyleOperator _op;
        object _value1;
        object _value2;
        bool _ignoreCase;

        /// <summary>
        /// Neither serializer stores it, so a deserialized item starts with no owner and can be
        /// inserted into a ConditionalStyleItemCollection, which refuses items that already have
        /// one.
        /// </summary>
        [NonSerialized]
        ConditionalStyleInfo _owner;

        /// <summary>
        /// Written under the ConditionalCellStyleItem_saveVersion key by GetObjectData.
        /// </summary>
        const int ITEM_SAVEVERSION = 1;

        /// <summary>
        /// Builds no criteria and leaves the style null; Deserialize, which assigns the fields and
        /// then calls CreateCriteria, can complete such an instance.
        /// </summary>
        internal ConditionalStyleItem() { }

        /// <summary>
        /// The shorter overloads forward to the five-argument constructor, filling missing operands
        /// with null and ignoreCase with false.
        /// </summary>
        public ConditionalStyleItem(AppearanceStyleInfo style, ConditionalStyleOperator op)
            : this(style, op, null, null, false)
        {
        }

        public ConditionalStyleItem(AppearanceStyleInfo style, ConditionalStyleOperator op, bool ignoreCase)
            : this(style, op, null, null, ignoreCase)
        {
        }

        public ConditionalStyleItem(AppearanceStyleInfo style, ConditionalStyleOperator op, object value1)
            : this(style, op, value1, null, false)
        {
        }

        public ConditionalStyleItem(AppearanceStyleInfo style, ConditionalStyleOperator op, object value1, bool ignoreCase)
            : this(style, op, value1, null, ignoreCase)
        {
        }

        public ConditionalStyleItem(AppearanceStyleInfo style, ConditionalStyleOperator op, object value1, object value2)
            : this(style, op, value1, value2, false)
        {
        }

        /// <summary>
        /// Both checks run before any assignment, and an operator cast from an undefined integer
        /// such as (ConditionalStyleOperator)999 throws InvalidEnumArgumentException.
        /// CreateCriteria comes last because it reads _op, _value1, _value2 and _ignoreCase; called
        /// earlier, it would build criteria from default values.
        /// </summary>
        public ConditionalStyleItem(AppearanceStyleInfo style, ConditionalStyleOperator op, object value1, object value2, bool ignoreCase)
        {
            if (style == null)
                throw new ArgumentNullException("style");
            if (!Enum.IsDefined(typeof(ConditionalStyleOperator), op))
                throw new InvalidEnumArgumentException("op", (int)op, typeof(ConditionalStyleOperator));
            SetCellStyle(style);
            _op = op;
            _value1 = value1;
            _value2 = value2;
            _ignoreCase = ignoreCase;
            CreateCriteria();
        }

        /// <summary>
        /// Gets or sets the structure that represents visual appearance of cell.
        /// </summary>
        public virtual AppearanceStyleInfo CellStyle
        {
            get { return _cellStyle; }
            set
            {
                // A style equal under == to the current one returns early, so the change hooks do
                // not run.
                if (_cellStyle == value)
                    return;
                OnChanging();
                SetCellStyle(value);
                OnChanged();
            }
        }

        /// <summary>
        /// Gets or sets the conditional operator type.
        /// </summary>
        public ConditionalStyleOperator Operator
        {
            get { return _op; }
            set
            {
                // Equality is tested before validation, so assigning the current operator never
                // throws. A different operator rebuilds the criteria because the choice of builder
                // depends on it.
                if (_op == value)
                    return;
                if (!Enum.IsDefined(typeof(ConditionalStyleOperator), value))
                    throw new InvalidEnumArgumentException("Operator", (int)value, typeof(ConditionalStyleOperator));
                OnChanging();
                _op = value;
                CreateCriteria();
                OnChanged();
            }
        }

        /// <summary>
        /// Gets or sets the first operand.
        /// </summary>
        public object Value1
        {
            get { return _value1; }
            set
            {
                // Object == compares references, so assigning a freshly boxed 5 when _value1
                // already holds a different boxed 5 is not seen as equal and still runs the hooks
                // and SetValue1.
                if (_value1 == value)
                    return;
                OnChanging();
                _value1 = value;
                SetValue1(_value1);
                OnChanged();
            }
        }

        /// <summary>
        /// Gets or sets the second operand.
        /// </summary>
        public object Value2
        {
            get { return _value2; }
            set
            {
                // Uses the same reference test as Value1; the new operand goes to the base class
                // through SetValue2, and CreateCriteria is not called.
                if (_value2 == value)
                    return;
                OnChanging();
                _value2 = value;
                SetValue2(_value2);
                OnChanged();
            }
        }

        /// <summary>
        /// Gets or sets whether or not to perform a case-insensitive compare.
        /// </summary>
        public bool IgnoreCase
        {
            get { return _ignoreCase; }
            set
            {
                if (_ignoreCase == value)
                    return;
                OnChanging();
                _ignoreCase = value;
                SetIgnoreCase(value);
                OnChanged();
            }
        }

        /// <summary>
        /// ConditionalStyleItemCollection sets this when it accepts the item and clears it when the
        /// item leaves; a non-null value makes the collection refuse the item.
        /// </summary>
        internal ConditionalStyleInfo Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        /// <summary>
        /// Chooses a base-class criteria builder from _op. Operators that test the cell alone take
        /// no operands. Comparison, equality and text operators take _value1, and the two range
        /// operators take both values. All of these pass _ignoreCase. An operator not listed
        /// reaches default and builds nothing.
        /// </summary>
        void CreateCriteria()
        {
            switch (_op)
            {
                case ConditionalStyleOperator.IsEmpty:
                    CreateIsEmptyCriteria();
                    break;

                case ConditionalStyleOperator.IsFalse:
                    CreateIsFalseCriteria();
                    break;

                case ConditionalStyleOperator.IsTrue:
                    CreateIsTrueCriteria();
                    break;

                case ConditionalStyleOperator.IsNotEmpty:
                    CreateIsNotEmptyCriteria();
                    break;

                case ConditionalStyleOperator.IsNotNull:
                    CreateIsNotNullCriteria();
                    break;

                case ConditionalStyleOperator.IsNull:
                    CreateIsNullCriteria();
                    break;

                case ConditionalStyleOperator.GreaterThan:
                    CreateGreaterThanCriteria(_value1, _ignoreCase);
                    break;

                case ConditionalStyleOperator.GreaterThanOrEquals:
                    CreateGreaterThanOrEqualCriteria(_value1, _ignoreCase);
                    break;

                case ConditionalStyleOperator.LessThan:
                    CreateLessThanCriteria(_value1, _ignoreCase);
                    break;

                case ConditionalStyleOperator.LessThanOrEquals:
                    CreateLesThanOrEqualCriteria(_value1, _ignoreCase);
                    break;

                case ConditionalStyleOperator.Between:
                    CreateBetweenCriteria(_value1, _value2, _ignoreCase);
                    break;

                case ConditionalStyleOperator.Equals:
                    CreateEqualsCriteria(_value1, _ignoreCase);
                    break;

                case ConditionalStyleOperator.NotBetween:
                    CreateNotBetweenCriteria(_value1, _value2, _ignoreCase);
                    break;

                case ConditionalStyleOperator.NotEquals:
                    CreateNotEqualsCriteria(_value1, _ignoreCase);
                    break;

                case ConditionalStyleOperator.Contains:
                    // The text builders need a string, so a null operand becomes string.Empty and
                    // any other operand its ToString(); a Value1 of 42 becomes "42".
                    CreateContainsCriteria((_value1 == null ? string.Empty : _value1.ToString()), _ignoreCase);
                    break;
                case ConditionalStyleOperator.EndsWith:
                    CreateEndsWithCriteria((_value1 == null ? string.Empty : _value1.ToString()), _ignoreCase);
                    break;
                case ConditionalStyleOperator.IsMatch:
                    CreateIsMatchCriteria((_value1 == null ? string.Empty : _value1.ToString()), _ignoreCase);
                    break;
                case ConditionalStyleOperator.IsNotMatch:
                    CreateIsNotMatchCriteria((_value1 == null ? string.Empty : _value1.ToString()), _ignoreCase);
                    break;
                case ConditionalStyleOperator.StartsWith:
                    CreateStartsWithCriteria((_value1 == null ? string.Empty : _value1.ToString()), _ignoreCase);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Numbers are tested as doubles, and any other value whose text parses as a double is
        /// tested as a number too. For example, the string "12" is compared as 12.0, while "abc" is
        /// compared as text. A null value can match only the null and empty tests.
        /// </summary>
        internal bool MatchesValue(object value, SpreadWinEvaluationContext ev)
        {
            if (value == null)
                return (_op == ConditionalStyleOperator.IsNull || _op == ConditionalStyleOperator.IsEmpty) && IsMatched(null, ev);
            if (value is double)
                return IsMatched((double)value, ev);
            // Double.TryParse uses the current culture's number format, so an int 7 becomes "7"
            // and is tested as 7.0.
            double t;
            string s = value.ToString();
            if (Double.TryParse(s, out t))
                return IsMatched(t, ev);
            else
                return IsMatched(value.ToString(), ev);
        }


        /// <summary>
        /// Called after each setter's assignment and from ICellStyleObserver.OnCellStyleChanged, as
        /// the partner of OnChanging.
        /// </summary>
        void OnChanged()
        {
            //do nothing
        }

        void OnChanging()
        {
            //do nothing
        }

        /// <summary>
        /// Only assigns the field; the CellStyle setter wraps this call in the change hooks.
        /// </summary>
        void SetCellStyle(AppearanceStyleInfo cellStyle)
        {
            _cellStyle = cellStyle;
        }


        #region ICellStyleObserver Members

        /// <summary>
        /// The style is duplicated through its own Clone method, while Value1 and Value2 are passed
        /// on as the same references. The copy goes through the validating constructor, so its
        /// criteria are rebuilt, and its Owner starts null so it can join another collection.
        /// </summary>
        public virtual object Clone()
        {
            AppearanceStyleInfo style = this.CellStyle.Clone();
            return new ConditionalStyleItem(style, this.Operator, Value1, Value2, IgnoreCase);
        }

        /// <summary>
        /// Forwards notifications from the cell style to the item's own change hooks.
        /// </summary>
        void ICellStyleObserver.OnCellStyleChanged(AppearanceStyleInfo sender)
        {
            OnChanged();
        }

        void ICellStyleObserver.OnCellStyleChanging(AppearanceStyleInfo sender)
        {
            OnChanging();
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// The keys must match those GetObjectData writes. Values go straight into the fields
        /// without the setters, so CreateCriteria runs at the end to rebuild the criteria from
        /// them.
        /// </summary>
        public ConditionalStyleItem(SerializationInfo info, StreamingContext context)
        {
            int ver = info.GetInt32("ConditionalCellStyleItem_saveVersion");
            _cellStyle = (AppearanceStyleInfo)info.GetValue("_cellStyle", typeof(AppearanceStyleInfo));
            _ignoreCase = info.GetBoolean("_ignoreCase");
            _op = (ConditionalStyleOperator)info.GetValue("_operator", typeof(ConditionalStyleOperator));
            _value1 = info.GetValue("_value1", typeof(object));
            _value2 = info.GetValue("_value2", typeof(object));
            CreateCriteria();
        }

        /// <summary>
        /// Writes the six keys that the deserialization constructor reads; the owner is not stored.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ConditionalCellStyleItem_saveVersion", ITEM_SAVEVERSION);
            info.AddValue("_cellStyle", _cellStyle);
            info.AddValue("_ignoreCase", _ignoreCase);
            info.AddValue("_operator", _op);
            info.AddValue("_value1", _value1);
            info.AddValue("_value2", _value2);
        }

        #endregion

        #region ISerializeSupport Members

        /// <summary>
        /// The ignoreCase attribute comes first because an XML attribute must be written before the
        /// element's child content. bool.ToString() gives "True" or "False", which Boolean.Parse in
        /// Deserialize reads back. The method always returns true.
        /// </summary>
        public bool Serialize(XmlTextWriter w)
        {
            w.WriteAttributeString("ignoreCase", this._ignoreCase.ToString());
            Serializer.SerializeEnum(_op, "Operator", w);
            Serializer.SerializeObject(_value1, "Value1", w);
            Serializer.SerializeObject(_value2, "Value2", w);
            Serializer.SerializeObject(_cellStyle, "CellStyle", w);
            return true;
        }

        /// <summary>
        /// Reads the attribute and the child elements Operator, Value1, Value2 and CellStyle in any
        /// order, skipping other nodes, and then rebuilds the criteria. An empty element returns at
        /// once and leaves the fields and criteria as they were.
        /// </summary>
        public bool Deserialize(XmlNodeReader r)
        {
            bool read = true;
            object o;
            if (r.IsEmptyElement)
                return true;
            // Boolean.Parse throws if the attribute is missing or is not "True" or "False" in any
            // letter case.
            _ignoreCase = Boolean.Parse(r.GetAttribute("ignoreCase"));
            // The loop stops only when Read returns false; EndElement nodes are passed over, so it
            // reads until r has nothing left.
            while (true)
            {
                // ReadString and the serializer calls consume a child and leave the reader on a
                // later node, so read is set to false. The next pass then examines that node
                // rather than calling Read, which would skip it.
                if (read == false) read = true;
                else
                    if (r.Read() == false) break;

                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("Operator"))
                        {
                            _op = (ConditionalStyleOperator)Serializer.DeserializeEnumValue(r.ReadString(), typeof(ConditionalStyleOperator));
                            read = false;
                        }
                        else if (r.Name.Equals("Value1"))
                        {
                            _value1 = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(object));
                            read = false;
                        }
                        else if (r.Name.Equals("Value2"))
                        {
                            _value2 = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(object));
                            read = false;
                        }
                        else if (r.Name.Equals("CellStyle"))
                        {
                            // A null result keeps the current style rather than clearing it.
                            o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(AppearanceStyleInfo));
                            if (o != null)
                                _cellStyle = (AppearanceStyleInfo)o;
                            read = false;
                        }
                        break;
                    case XmlNodeType.Text:
                        break;
                    case XmlNodeType.EndElement:
                        break;
                    default:
                        break;
                }
            }
            // The fields were set directly, so the criteria must be rebuilt from them here.
            CreateCriteria();
            return true;
        }

        #endregion
    }

}
