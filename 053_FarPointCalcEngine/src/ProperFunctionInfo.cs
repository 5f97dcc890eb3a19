/*
 * Computes PROPER for each value through CalcHelper.Map. Each value is read as text, lowercased,
 * then title-cased by the current culture's rules.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Capitalizes the first letter of each word and lowercases the rest.
    /// </summary>
    [Serializable]
    [FpCategory("Text")]
    [FunctionResource("Proper")]
    public class ProperFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "PROPER";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 1;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 1;
            }
        }

        public override object Evaluate(object[] args)
        {
            // Lowercasing comes first because TextInfo.ToTitleCase leaves words that are entirely
            // uppercase as they are. Without it "HELLO world" would become "HELLO World".
            return CalcHelper.Map(args[0], v => { string s; CalcError error = CalcHelper.TryText(v, out s); return error ?? (object)(System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(s.ToLower(System.Globalization.CultureInfo.CurrentCulture))); });
        }
    }
}
