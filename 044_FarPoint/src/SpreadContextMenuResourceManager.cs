/*
 * Loads a named context-menu icon embedded in the assembly that holds RalraNo, sizes it for the
 * current display scale and returns it as a bitmap.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Drawing;
using System.Drawing.Imaging;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;

internal class SpreadContextMenuResourceManager : ComponentResourceManager
{
    private const string ResourcePrefix = "FarPoint.Win.Spread.SpreadResources.SpreadContextMenu.";

    public SpreadContextMenuResourceManager(Type type)
        : base(type) { }

    internal Bitmap GetIconBitmap(string name, int iconsize = 16)
    {
        Assembly asm = typeof(RalraNo).Assembly;
        string resName = ResourcePrefix + name + ".ico";
        if(asm.GetManifestResourceInfo(resName)!=null)
        {
            float scale = DPIUtils.ScaleFactor;
            if (scale != 1f)
            {
                iconsize =(int)( Math.Round(iconsize * scale, MidpointRounding.AwayFromZero));
                // Truncates to a multiple of 8, so a scale of 1.25 turns 16 into 20 and then back
                // to 16, while 1.5 gives 24.
                iconsize = (iconsize / 8) * 8;
            }
            return DPIUtils.GetIcon(asm, resName, iconsize, iconsize).ToBitmap();
        }
        // Callers get null when no resource with that name exists.
        return null;
    }
}
