/*
 * Marks a class as a style editor page and gives its tab name and its position among the tabs.
 */
using System;

namespace FarPoint.Web.Spread.Design4 { 
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class StyleEditorAttribute : Attribute, IIndexSupport { 
        private readonly string _name;
        private readonly int _index;
        public StyleEditorAttribute(string name, int index) {
            _name = name;
            _index = index;
        }
        public string Name {
            get { return _name; }
        }
        /// <summary>
        /// Tabs are ordered by ascending Index, and two pages may not share the same Index.
        /// </summary>
        public int Index {
            get { return _index; }
        }
    }
}
