/*
 * Defines the print rules a spreadsheet can carry: an abstract base exposing ResetOption, and four
 * concrete rules that store that option and write and read themselves as XML through
 * ISerializeSupport. BestFitColumnRule, LandscapeRule and SmartPaperRule hold only the reset
 * option. ScaleRule also holds a start factor, an end factor and an interval, whose setters
 * silently ignore out-of-range values. Each Deserialize walks the reader with flags that mark the
 * current element and assigns text through the matching property, so the setters' checks also
 * apply to loaded data.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Provides the base class for smart print rules.
    /// </summary>
    [TypeConverter(typeof(SmartPrintRuleConverter))]
    [Serializable]
    public abstract class SmartPrintRule
    {
        /// <summary>
        /// When a smart print rule is implemented, this gets or sets option how the reset smart print rule.
        /// </summary>
        /// <returns>Returns FarPoint.Win.Spread.ResetOption.</returns>
        [FpDescription("SmartPrintRule.ResetOption")]
        public abstract ResetOption ResetOption { get; set; }
    }

    /// <summary>
    /// BestFitColumnRule defines a rule that makes each width of all columns best fit them.
    /// </summary>
    [Serializable]
    public class BestFitColumnRule : SmartPrintRule, ISerializeSupport
    {
        /// <summary>
        /// Reset option for this rule; the parameterless constructor sets it to ResetOption.None.
        /// </summary>
        ResetOption resetOption;

        /// <summary>
        /// Creates a new BestFitColumnRule.
        /// </summary>
        public BestFitColumnRule()
            : this(ResetOption.None)
        {
        }

        /// <summary>
        /// Creates a new BestFitColumnRule with the specified ResetOption.
        /// </summary>
        /// <param name="resetOption">The specified ResetOption.</param>
        public BestFitColumnRule(ResetOption resetOption)
        {
            this.resetOption = resetOption;
        }

        /// <summary>
        /// Gets or sets the ResetOption.
        /// </summary>
        public override ResetOption ResetOption
        {
            get
            {
                return resetOption;
            }
            set
            {
                this.resetOption = value;
            }
        }

        bool ISerializeSupport.Serialize(System.Xml.XmlTextWriter writer)
        {
            // Writes only the reset option, under the element name ResetOption that Deserialize
            // looks for.
            Serializer.SerializeEnum(ResetOption, "ResetOption", writer);
            return true;
        }

        bool ISerializeSupport.Deserialize(System.Xml.XmlNodeReader reader)
        {
            // Set while the reader is inside a ResetOption element, so only that element's text is
            // parsed.
            bool inResetOption = false;

            // Reads to the end of the reader; other elements and their text are skipped.
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        if (reader.Name.Equals("ResetOption"))
                        {
                            inResetOption = true;
                        }
                        break;

                    case System.Xml.XmlNodeType.Text:
                        if (inResetOption)
                        {
                            // Converts the text with Serializer.DeserializeEnumValue and stores it
                            // through the property.
                            this.ResetOption = (ResetOption)(Serializer.DeserializeEnumValue(reader.Value, typeof(ResetOption)));
                        }
                        break;

                    case System.Xml.XmlNodeType.EndElement:
                        // The flag is cleared only on the matching end tag.
                        if (inResetOption)
                        {
                            if (reader.Name.Equals("ResetOption"))
                                inResetOption = false;
                        }
                        break;

                    default:
                        break;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// LandscapeRule defines that printing spreadsheets as in landscape page orientation.
    /// </summary>
    [Serializable]
    public class LandscapeRule : SmartPrintRule, ISerializeSupport
    {
        /// <summary>
        /// Holds the same single value as BestFitColumnRule, defaulting to ResetOption.None.
        /// </summary>
        ResetOption resetOption;
        /// <summary>
        /// Creates a new LandscapeRule.
        /// </summary>
        public LandscapeRule()
            : this(ResetOption.None)
        {
        }
        /// <summary>
        /// Creates a new LandscapeRule with the specified ResetOption.
        /// </summary>
        /// <param name="resetOption">Specifies ResetOption.</param>
        public LandscapeRule(ResetOption resetOption)
        {
            this.resetOption = resetOption;
        }

        /// <summary>
        /// Gets or sets the ResetOption.
        /// </summary>
        public override ResetOption ResetOption
        {
            get
            {
                return resetOption;
            }
            set
            {
                this.resetOption = value;
            }
        }

        bool ISerializeSupport.Serialize(System.Xml.XmlTextWriter writer)
        {
            // Emits the reset option only, since LandscapeRule has no other stored state.
            Serializer.SerializeEnum(ResetOption, "ResetOption", writer);

            return true;
        }

        bool ISerializeSupport.Deserialize(System.Xml.XmlNodeReader reader)
        {
            // Mirrors BestFitColumnRule.Deserialize: the flag opens on a ResetOption start tag and
            // closes on its end tag.
            bool inResetOption = false;

            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        if (reader.Name.Equals("ResetOption"))
                        {
                            inResetOption = true;
                        }
                        break;

                    case System.Xml.XmlNodeType.Text:
                        if (inResetOption)
                        {
                            this.ResetOption = (ResetOption)(Serializer.DeserializeEnumValue(reader.Value, typeof(ResetOption)));
                        }
                        break;

                    case System.Xml.XmlNodeType.EndElement:
                        if (inResetOption)
                        {
                            if (reader.Name.Equals("ResetOption"))
                                inResetOption = false;
                        }
                        break;

                    default:
                        break;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// ScaleRule defines factor to be scaled when printing alone is available to print as if scaling the printed area can print in a page.
    /// </summary>
    [Serializable]
    public class ScaleRule : SmartPrintRule, ISerializeSupport
    {
        ResetOption resetOption;
        /// <summary>
        /// Start factor, 1.0 by default. Its setter keeps only positive values.
        /// </summary>
        float startFactor;
        /// <summary>
        /// End factor, 0.6 by default. Its setter keeps only positive values.
        /// </summary>
        float endFactor;
        /// <summary>
        /// Interval, 0.1 by default. Its setter keeps only values strictly between 0 and 1.
        /// </summary>
        float fInterval;

        /// <summary>
        /// Creates a new ScaleRule.
        /// </summary>
        public ScaleRule()
            : this(ResetOption.None, 1.0F, 0.6F, 0.1F)
        {
        }

        /// <summary>
        /// Creates a new ScaleRule with the specified resetOption, startFactor, endFactor, and interval.
        /// </summary>
        /// <param name="resetOption">Specifies ResetOption.</param>
        /// <param name="startFactor">Specifies the StartFactor.</param>
        /// <param name="endFactor">Specifies the EndFactor.</param>
        /// <param name="interval">Specifies the Interval.</param>
        public ScaleRule(ResetOption resetOption, float startFactor, float endFactor, float interval)
        {
            // The constructor stores all four values directly, so it accepts values the setters
            // would ignore, such as an interval of 2 or a negative start factor.
            this.resetOption = resetOption;
            this.startFactor = startFactor;
            this.endFactor = endFactor;
            this.fInterval = interval;
        }

        /// <summary>
        /// Gets or sets the ResetOption.
        /// </summary>
        public override ResetOption ResetOption
        {
            get
            {
                return resetOption;
            }
            set
            {
                this.resetOption = value;
            }
        }

        /// <summary>
        /// Gets or sets the start factor before printing.
        /// </summary>
        [FpDescription("ScaleRule.StartFactor")]
        public float StartFactor
        {
            get
            {
                return startFactor;
            }
            set
            {
                // Zero or negative values are dropped without an error, and the previous factor is
                // kept; for example, setting -1 leaves 1.0 in place.
                if (value > 0)
                {
                    startFactor = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the end factor before printing.
        /// </summary>
        [FpDescription("ScaleRule.EndFactor")]
        public float EndFactor
        {
            get
            {
                return endFactor;
            }
            set
            {
                // Follows the same rule as StartFactor: only a positive value replaces the stored
                // end factor.
                if (value > 0)
                {
                    endFactor = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets the interval before printing.
        /// </summary>
        [FpDescription("ScaleRule.Interval")]
        public float Interval
        {
            get
            {
                return fInterval;
            }
            set
            {
                // Accepts only 0 < value < 1. A value of 0.25 is stored, while 0, 1 and 1.5 are
                // ignored and the old interval stays.
                if (value > 0 && value < 1)
                {
                    fInterval = value;
                }
            }
        }

        bool ISerializeSupport.Serialize(System.Xml.XmlTextWriter writer)
        {
            // Writes ResetOption, then StartFactor, EndFactor and Interval as invariant-culture
            // floats, so the decimal separator is "." in any locale.
            Serializer.SerializeEnum(ResetOption, "ResetOption", writer);
            writer.WriteElementString("StartFactor", StartFactor.ToString(System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteElementString("EndFactor", EndFactor.ToString(System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteElementString("Interval", Interval.ToString(System.Globalization.CultureInfo.InvariantCulture));

            return true;
        }

        bool ISerializeSupport.Deserialize(System.Xml.XmlNodeReader reader)
        {
            // One flag per element. For a text node, only the first set flag is consulted, in the
            // order ResetOption, StartFactor, EndFactor, Interval.
            bool inResetOption = false;
            bool inStartFactor = false;
            bool inEndFactor = false;
            bool inInterval = false;

            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        if (reader.Name.Equals("ResetOption"))
                        {
                            inResetOption = true;
                        }
                        else if (reader.Name.Equals("StartFactor"))
                        {
                            inStartFactor = true;
                        }
                        else if (reader.Name.Equals("EndFactor"))
                        {
                            inEndFactor = true;
                        }
                        else if (reader.Name.Equals("Interval"))
                        {
                            inInterval = true;
                        }
                        break;

                    case System.Xml.XmlNodeType.Text:
                        // Each value goes through its setter, so a loaded Interval of 1.5 or
                        // StartFactor of 0 is ignored and the current value remains.
                        // XmlConvert.ToSingle throws FormatException on text that is not a number.
                        if (inResetOption)
                        {
                            this.ResetOption = (ResetOption)(Serializer.DeserializeEnumValue(reader.Value, typeof(ResetOption)));
                        }
                        else if (inStartFactor)
                        {
                            this.StartFactor = System.Xml.XmlConvert.ToSingle(reader.Value);
                        }
                        else if (inEndFactor)
                        {
                            this.EndFactor = System.Xml.XmlConvert.ToSingle(reader.Value);
                        }
                        else if (inInterval)
                        {
                            this.Interval = System.Xml.XmlConvert.ToSingle(reader.Value);
                        }
                        break;

                    case System.Xml.XmlNodeType.EndElement:
                        // Each branch clears its flag only on the matching end tag, so the next
                        // element starts with no flag set.
                        if (inResetOption)
                        {
                            if (reader.Name.Equals("ResetOption"))
                                inResetOption = false;
                        }
                        else if (inStartFactor)
                        {
                            if (reader.Name.Equals("StartFactor"))
                                inStartFactor = false;
                        }
                        else if (inEndFactor)
                        {
                            if (reader.Name.Equals("EndFactor"))
                                inEndFactor = false;
                        }
                        else if (inInterval)
                        {
                            if (reader.Name.Equals("Interval"))
                                inInterval = false;
                        }
                        break;

                    default:
                        break;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// SmartPaperRule defines printing spreadsheets at once on one page if it fits on the page.
    /// </summary>
    [Serializable]
    public class SmartPaperRule : SmartPrintRule, ISerializeSupport
    {
        /// <summary>
        /// The only stored state is the reset option, ResetOption.None by default.
        /// </summary>
        ResetOption resetOption;

        /// <summary>
        /// Creates a new SmartPaperRule.
        /// </summary>
        public SmartPaperRule()
            : this(ResetOption.None)
        {
        }

        /// <summary>
        /// Creates a new SmartPaperRule with the specified ResetOption.
        /// </summary>
        /// <param name="resetOption">Specifies ResetOption.</param>
        public SmartPaperRule(ResetOption resetOption)
        {
            this.resetOption = resetOption;
        }

        /// <summary>
        /// Gets or sets the ResetOption.
        /// </summary>
        public override ResetOption ResetOption
        {
            get
            {
                return resetOption;
            }
            set
            {
                this.resetOption = value;
            }
        }

        bool ISerializeSupport.Serialize(System.Xml.XmlTextWriter writer)
        {
            // Writes just the reset option, like the other single-option rules.
            Serializer.SerializeEnum(ResetOption, "ResetOption", writer);
            return true;
        }

        bool ISerializeSupport.Deserialize(System.Xml.XmlNodeReader reader)
        {
            bool inResetOption = false;

            // Consumes the whole reader and ignores elements other than ResetOption.
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        if (reader.Name.Equals("ResetOption"))
                        {
                            inResetOption = true;
                        }
                        break;

                    case System.Xml.XmlNodeType.Text:
                        if (inResetOption)
                        {
                            // Text outside a ResetOption element never reaches this parse.
                            this.ResetOption = (ResetOption)(Serializer.DeserializeEnumValue(reader.Value, typeof(ResetOption)));
                        }
                        break;

                    case System.Xml.XmlNodeType.EndElement:
                        if (inResetOption)
                        {
                            if (reader.Name.Equals("ResetOption"))
                                inResetOption = false;
                        }
                        break;

                    default:
                        break;
                }
            }
            return true;
        }
    }
}
