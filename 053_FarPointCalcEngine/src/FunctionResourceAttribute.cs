using System;
using System.ComponentModel;
using System.Resources;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Names the entry of the Functions resources that describes a function; the formula editor
    /// shows it as the function's description. A name the resources do not hold describes itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class FunctionResourceAttribute : DescriptionAttribute
    {
        private static readonly ResourceManager resources = new ResourceManager("FarPoint.CalcEngine.Functions", typeof(FunctionResourceAttribute).Assembly);

        private readonly string resourceName;
        private string description;

        public FunctionResourceAttribute(string resourceName)
            : base(resourceName)
        {
            this.resourceName = resourceName;
        }

        public override string Description
        {
            get
            {
                if (description == null)
                {
                    string text = null;
                    try
                    {
                        text = resources.GetString(resourceName);
                    }
                    catch (MissingManifestResourceException)
                    {
                    }
                    description = text ?? resourceName;
                }
                return description;
            }
        }
    }
}
