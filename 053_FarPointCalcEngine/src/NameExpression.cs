using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// A defined name of the workbook or sheet, resolved when the formula is evaluated.
    /// </summary>
    [Serializable]
    public class NameExpression : Expression
    {
        private string name;

        public NameExpression(string name)
        {
            this.name = name;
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
