using System;
using System.ComponentModel;
using System.Windows.Forms;

/// <summary>
/// Offers each message box icon once: the enumeration gives several names to the same icon
/// (Hand, Stop and Error; Exclamation and Warning; Asterisk and Information).
/// </summary>
internal class MessageBoxIconConverter : EnumConverter
{
    public MessageBoxIconConverter()
        : base(typeof(MessageBoxIcon))
    {
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
        return new StandardValuesCollection(new MessageBoxIcon[]
        {
            MessageBoxIcon.None, MessageBoxIcon.Error, MessageBoxIcon.Question, MessageBoxIcon.Warning, MessageBoxIcon.Information
        });
    }

    /// <summary>
    /// Names each icon by the name offered in the list.
    /// </summary>
    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
        if (destinationType == typeof(string) && value is MessageBoxIcon)
        {
            switch ((MessageBoxIcon)value)
            {
                case MessageBoxIcon.None: return "None";
                case MessageBoxIcon.Error: return "Error";
                case MessageBoxIcon.Question: return "Question";
                case MessageBoxIcon.Warning: return "Warning";
                case MessageBoxIcon.Information: return "Information";
            }
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }

    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
        return true;
    }
}
