namespace BRASATEC.Extensions.Core
{
    using System.Text;

    public static class StringBuilderExtensions
    {
        /// <summary>
        /// Appends the formatted text followed by a line end.
        /// </summary>
        public static StringBuilder AppendLine(this StringBuilder builder, string format, params object[] args)
        {
            return builder.AppendFormat(format, args).AppendLine();
        }
    }
}
