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

        /// <summary>
        /// The member of <typeparamref name="T"/> whose description (see <see cref="ToDescription"/>) is the given text.
        /// </summary>
        public static T FromDescription<T>(this string description) where T : struct, Enum
        {
            foreach (T value in Enum.GetValues(typeof(T)))
            {
                if (((Enum)(object)value).ToDescription() == description)
                {
                    return value;
                }
            }

            throw new ArgumentException($"No member of {typeof(T).Name} has the description '{description}'.", nameof(description));
        }
    }
}
