using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// An operator of the formula language, known by the text it is written with.
    /// </summary>
    [Serializable]
    public abstract class OperatorInfo
    {
        public abstract string Name { get; }

        public override string ToString()
        {
            return Name;
        }
    }
}
