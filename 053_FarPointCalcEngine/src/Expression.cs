using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// A node of a parsed formula. The tree is immutable: edits build new nodes.
    /// </summary>
    [Serializable]
    public abstract class Expression
    {
        protected Expression()
        {
        }
    }
}
