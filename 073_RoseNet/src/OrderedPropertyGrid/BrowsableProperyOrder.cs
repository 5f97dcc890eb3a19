/*
 * Gives a property grid an object's properties in PropertyOrderAttribute order instead of the
 * default. GetProperties reads each property's order value, sorts the name/order pairs with
 * PropertyOrderPair.CompareTo, then reorders the descriptor collection by the resulting names.
 */
using global::System;
using global::System.Collections;
using global::System.ComponentModel;
using global::System.ComponentModel.Design;
using global::System.Runtime.CompilerServices;
namespace Rose.Net.OrderedPropertyGrid {
    public class PropertySorter : ExpandableObjectConverter {
        public PropertySorter() {
        }
        /// <summary>
        /// Returning true makes callers such as a property grid ask this converter for the property
        /// list.
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context) => true;
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(RuntimeHelpers.GetObjectValue(value), attributes);
            var sortedList = new ArrayList();
            foreach (PropertyDescriptor pd in pdc) {
                Attribute attribute = pd.Attributes[typeof(PropertyOrderAttribute)];

                if (attribute != null) {
                    PropertyOrderAttribute porder = (PropertyOrderAttribute)attribute;
                    sortedList.Add(new PropertyOrderPair(pd.Name, porder.Order));
                } else {
                    // A property without the attribute gets order 0, so it sorts before any
                    // positive order and ties by name with other order-0 properties.
                    sortedList.Add(new PropertyOrderPair(pd.Name, 0));
                }
            }

            sortedList.Sort();

            var propertyNames = new ArrayList();
            foreach (PropertyOrderPair pop in sortedList)
                propertyNames.Add(pop.Name);
            // Every name is in the array, so the returned collection follows the sorted order
            // completely.
            return pdc.Sort((string[])propertyNames.ToArray(typeof(string)));
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyOrderAttribute : Attribute {
        public PropertyOrderAttribute(int order) => _order = order;
        private int _order;

        public int Order {
            get {
                return _order;
            }
        }
    }

    public class PropertyOrderPair : IComparable {
        private int _order;
        private string _name;

        public string Name {
            get {
                return _name;
            }
        }

        public PropertyOrderPair(string name, int order) {
            _order = order;
            _name = name;
        }

        /// <summary>
        /// Lower order comes first, and equal orders fall back to string.Compare on the names. For
        /// example, ("B", 1) against ("A", 1) returns a positive value, and ("A", 2) against ("Z",
        /// 1) returns 1.
        /// </summary>
        public int CompareTo(object obj) {
            int otherOrder = ((PropertyOrderPair)obj)._order;
            if (otherOrder == _order) {
                string otherName = ((PropertyOrderPair)obj)._name;
                return string.Compare(_name, otherName);
            } else {
                if (otherOrder > _order)
                    return -1;
                else {
                    return 1;
                }
            }
        }
    }
}
