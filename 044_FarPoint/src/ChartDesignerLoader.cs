/*
 * Loads a separate chart designer assembly on first use, choosing its name by whether a chart
 * type's assembly name contains "ChartJ", and matching that assembly's version. It then looks up a
 * designer form type and an event-args type in it by name. Callers get the shared Instance, check
 * IsAvailable, then call CreateDesigner, which returns null if the designer type was not found.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

internal class ChartDesignerLoader
{


    private Assembly _assembly;
    private Type _designerType;
    private Type _chartModelLoadedEventArgsType;
    private static ChartDesignerLoader _chartDesigner;

    /// <summary>
    /// Any load failure is swallowed, leaving _assembly null so IsAvailable is false.
    /// </summary>
    private ChartDesignerLoader()
    {
        try
        {
            AssemblyName aRes = typeof(FarPoint.Win.Chart.RallaTec).Assembly.GetName();
            string pk = "a5fa960294d899e7";

            // Build product dependent types here
            string designerType = aRes.Name.Contains("ChartJ") ? "FarPoint.Win.Chart.DesignJ, Version={0}, Culture=neutral, PublicKeyToken={1}" : "FarPoint.Win.Chart.Design, Version={0}, Culture=neutral, PublicKeyToken={1}";
            // Placeholder 0 takes the chart assembly's version and 1 the token, so a missing
            // matching version makes Load throw.
            designerType = string.Format(designerType, aRes.Version, pk);
            this._assembly = Assembly.Load(designerType);
        }
        catch
        { }

        if (this._assembly != null)
        {
            // GetType returns null for an unknown name, so either type can be null even after a
            // successful load.
            this._designerType = this._assembly.GetType("FarPoint.Win.Chart.Design.Designer");
            this._chartModelLoadedEventArgsType = this._assembly.GetType("FarPoint.Win.Chart.Design.ChartModelLoadedEventArgs");
        }
    }



    public Type ModelLoadedEventArgsType { get { return this._chartModelLoadedEventArgsType; } }

    public static ChartDesignerLoader Instance
    {
        get
        {
            // The outer check skips the lock once the loader exists; the inner one keeps two
            // threads that both saw null from building two loaders.
            if (_chartDesigner == null)
            {
                lock (FarPoint.Win.Spread.Chart.SpreadChart.syncRoot)
                {
                    if (_chartDesigner == null)
                        _chartDesigner = new ChartDesignerLoader();
                }
            }
            return _chartDesigner;
        }
    }

    public bool IsAvailable
    {
        get
        {
            return this._assembly != null;
        }
    }

    public Form CreateDesigner()
    {
        if (this._designerType == null)
            return null;
        return (Form)Activator.CreateInstance(this._designerType);
    }
}
