using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using FarPoint.Win.Spread;

/// <summary>
/// This class represents a design time toolbox item.
/// </summary>
[Serializable]
internal class FpToolboxItem : ToolboxItem
{
    /// <summary>
    /// This method is called to initialize the new toolbox item from a specified type.
    /// </summary>
    public override void Initialize(Type type)
    {
        base.Initialize(type);
        // Reads through TypeDescriptor so attributes added at design time are seen as well as
        // those compiled onto the type.
        FpDescriptionAttribute item = TypeDescriptor.GetAttributes(type)[typeof(FpDescriptionAttribute)] as FpDescriptionAttribute;

        // Without the attribute, the description set by the base initialization is kept.
        if (item != null)
        {
            Description = item.Description;
        }

    }

    /// <summary>
    /// Creates a new instance of the <see cref="FpToolboxItem"/> class.
    /// </summary>
    public FpToolboxItem(Type toolType) : base(toolType)
    {

    }

    /// <summary>
    /// Creates a new instance of the <see cref="FpToolboxItem"/> class.
    /// </summary>
    public FpToolboxItem(SerializationInfo info, StreamingContext context)
    {
        // Restores state through the base deserialization, which this serialization constructor
        // needs to rebuild the item.
        this.Deserialize(info, context);
    }

}
