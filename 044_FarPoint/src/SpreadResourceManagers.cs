/// <summary>
/// Every resource manager reads from the assembly that defines RalraNo, and resources are resolved
/// by base name, so each name must match an embedded .resources name exactly.
/// </summary>
internal static class SpreadResourceManagers { /// <summary>ExceptionStrings.resx</summary>
/// <summary>
/// Base names carry the full dotted path, so a resource file in the DesignTime subfolder is looked
/// up as FarPoint.Win.Spread.DesignTime.&lt;name&gt;. Constructing a ResourceManager loads nothing;
/// a base name with no matching embedded resource shows up only on the first GetString, as
/// MissingManifestResourceException. All these fields are set together before first use, and
/// GetString with a null culture falls back to the current UI culture. The DesignTime wrapper
/// classes read through DesignTimeDescriptionManager and DesignTimeExceptionStringsManager, not
/// through the managers without that prefix.
/// </summary>
public static System.Resources.ResourceManager ExceptionStringsManager = new System.Resources.ResourceManager("FarPoint.Win.Spread.ExceptionStrings", typeof(FarPoint.Win.Spread.RalraNo).Assembly);
 /// <summary>MessageStrings.resx</summary>
public static System.Resources.ResourceManager MessageStringsManager = new System.Resources.ResourceManager("FarPoint.Win.Spread.MessageStrings", typeof(FarPoint.Win.Spread.RalraNo).Assembly);
 /// <summary>OtherStrings.resx</summary>
public static System.Resources.ResourceManager OtherStringsManager = new System.Resources.ResourceManager("FarPoint.Win.Spread.OtherStrings", typeof(FarPoint.Win.Spread.RalraNo).Assembly);
 /// <summary>SmartTags.resx</summary>
public static System.Resources.ResourceManager SmartTagsManager = new System.Resources.ResourceManager("FarPoint.Win.Spread.SmartTags", typeof(FarPoint.Win.Spread.RalraNo).Assembly);
 /// <summary>ShapePropsStrings.resx</summary>
public static System.Resources.ResourceManager ShapePropsStringsManager = new System.Resources.ResourceManager("FarPoint.Win.Spread.ShapePropsStrings", typeof(FarPoint.Win.Spread.RalraNo).Assembly);
 /// <summary>Description.resx</summary>
public static System.Resources.ResourceManager DescriptionManager = new System.Resources.ResourceManager("FarPoint.Win.Spread.Description", typeof(FarPoint.Win.Spread.RalraNo).Assembly);
 /// <summary>DesignTime\Description.resx</summary>
public static System.Resources.ResourceManager DesignTimeDescriptionManager = new System.Resources.ResourceManager("FarPoint.Win.Spread.DesignTime.Description", typeof(FarPoint.Win.Spread.RalraNo).Assembly);
 /// <summary>DesignTime\SerializationStatusDialogString.resx</summary>
public static System.Resources.ResourceManager SerializationStatusDialogManager = new System.Resources.ResourceManager("FarPoint.Win.Spread.DesignTime.SerializationStatusDialogString", typeof(FarPoint.Win.Spread.RalraNo).Assembly);
 /// <summary>DesignTime\ExceptionStrings.resx</summary>
public static System.Resources.ResourceManager DesignTimeExceptionStringsManager = new System.Resources.ResourceManager("FarPoint.Win.Spread.DesignTime.ExceptionStrings", typeof(FarPoint.Win.Spread.RalraNo).Assembly);
}
