/*
 * Stores a name together with the source object it belongs to. Both are kept as given, with no
 * check or normalization of the name text, and exposed read-only.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// A name defined on another sheet, as Sheet2!Total.
    /// </summary>
    [Serializable]
    public class ExternalNameExpression : Expression
    {
        private object source;
        private string name;

        public ExternalNameExpression(object source, string name)
        {
            this.source = source;
            this.name = name;
        }

        public object Source
        {
            get
            {
                return source;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }
    }
}
