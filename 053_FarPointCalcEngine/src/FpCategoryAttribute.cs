using System;
using System.ComponentModel;
using System.Resources;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// The category a function is listed under in the formula editor. The key ("Statistical",
    /// "DateandTime"...) is shown as the localized text of the Category resources; a key they do
    /// not hold is shown as it is.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class FpCategoryAttribute : CategoryAttribute
    {
        private static readonly ResourceManager resources = new ResourceManager("FarPoint.CalcEngine.Category", typeof(FpCategoryAttribute).Assembly);

        public FpCategoryAttribute(string category)
            : base(category)
        {
        }

        protected override string GetLocalizedString(string value)
        {
            try
            {
                return resources.GetString(value);
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }
    }
}
