using System.Diagnostics;
using System.CodeDom.Compiler;
using System.Resources;

namespace FarPoint.Win.Spread.DesignTime
{
    /// <summary>Strongly-typed centralized access to embedded resources.</summary>
    [GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [DebuggerNonUserCodeAttribute()]
    static class RalraNoResource
    {
        public static ResourceManager ExceptionStrings = new ResourceManager("FarPoint.Win.Spread.ExceptionStrings", typeof(FarPoint.Win.Spread.RalraNo).Assembly);
        public static ResourceManager MessageStrings = new ResourceManager("FarPoint.Win.Spread.MessageStrings", typeof(FarPoint.Win.Spread.RalraNo).Assembly);
        public static ResourceManager OtherStrings = new ResourceManager("FarPoint.Win.Spread.OtherStrings", typeof(FarPoint.Win.Spread.RalraNo).Assembly);
        public static ResourceManager SmartTags = new ResourceManager("FarPoint.Win.Spread.SmartTags", typeof(FarPoint.Win.Spread.RalraNo).Assembly);
        public static ResourceManager ShapePropsStrings = new ResourceManager("FarPoint.Win.Spread.ShapePropsStrings", typeof(FarPoint.Win.Spread.RalraNo).Assembly);
        public static ResourceManager Description = new ResourceManager("FarPoint.Win.Spread.Description", typeof(FarPoint.Win.Spread.RalraNo).Assembly);
        public static ResourceManager DesignTimeDescription = new ResourceManager("FarPoint.Win.Spread.DesignTime.Description", typeof(FarPoint.Win.Spread.RalraNo).Assembly);
        public static ResourceManager SerializationStatusDialogString = new ResourceManager("FarPoint.Win.Spread.DesignTime.SerializationStatusDialogString", typeof(FarPoint.Win.Spread.RalraNo).Assembly);
        public static ResourceManager DesignTimeExceptionStrings = new ResourceManager("FarPoint.Win.Spread.DesignTime.ExceptionStrings", typeof(FarPoint.Win.Spread.RalraNo).Assembly);


    }

}
