namespace FarPoint.Web.Spread.Design4
{
    using System;

    /// <summary>
    /// One entry of a completion list: a built-in function of the formula engine (with its
    /// description and category) or a plain word. Entries sort by name.
    /// </summary>
    class IntellisenseInfo : IComparable
    {
        private readonly string _name;
        private readonly string _description;
        private readonly string _category;
        private readonly bool _isFunction;

        public IntellisenseInfo(string name)
        {
            _name = name;
        }

        public IntellisenseInfo(FarPoint.CalcEngine.FunctionInfo function, string description, string category)
        {
            _name = function.Name;
            _description = description;
            _category = category;
            _isFunction = true;
        }

        public string Name
        {
            get { return _name; }
        }

        public string Description
        {
            get { return _description; }
        }

        public string Category
        {
            get { return _category; }
        }

        public bool IsFunction
        {
            get { return _isFunction; }
        }

        public int CompareTo(object obj)
        {
            IntellisenseInfo other = obj as IntellisenseInfo;
            return other == null ? 1 : string.Compare(_name, other._name, StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return _name;
        }
    }
}
