namespace BRASATEC.Extensions.Core
{
    using System;
    using System.ComponentModel;

    public static class EnumExtensions
    {
        /// <summary>
        /// The text of the member's DescriptionAttribute, or the member name when it has none.
        /// </summary>
        public static string ToDescription(this Enum value)
        {
            var name = value.ToString();
            var field = value.GetType().GetField(name);
            if (field != null && Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) is DescriptionAttribute attribute)
            {
                return attribute.Description;
            }

            return name;
        }
    }
}
