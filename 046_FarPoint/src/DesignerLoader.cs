/*
 * Finds an optional chart designer assembly at runtime and hands out its designer form type and
 * its event-args type through reflection. It builds the assembly's strong name from the loaded
 * chart assembly's version and a fixed key token. One shared instance is created lazily under a
 * lock. If loading fails, IsAvailable is false and CreateDesignerForm returns null.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread.Chart;

internal class DesignerLoader
    {
        #region Fields (4) 

        private Assembly designAssembly;
        private Type designerType;
        private Type eventArgsType;
        private static DesignerLoader instance;

        #endregion Fields 

        #region Constructors (1) 

        private DesignerLoader()
        {
            try
            {
                // Reusing the chart assembly's version keeps the designer matched to it.
                AssemblyName an = typeof(FarPoint.Win.Chart.RallaTec).Assembly.GetName();
                string pk = "327c3516b1b18457";

                // A chart assembly whose name contains "ChartJ" selects the DesignJ variant.
                string assemblyName = an.Name.Contains("ChartJ")
                                          ? "FarPoint.Win.Chart.DesignJ, Version={0}, Culture=neutral, PublicKeyToken={1}"
                                          : "FarPoint.Win.Chart.Design, Version={0}, Culture=neutral, PublicKeyToken={1}";

                assemblyName = string.Format(assemblyName, an.Version, pk);
                designAssembly = Assembly.Load(assemblyName);
            }
            catch {}
            if (designAssembly != null)
            {
                // GetType returns null for a missing type, so designerType can be null even when
                // the assembly loaded.
                designerType = designAssembly.GetType("FarPoint.Win.Chart.Design.Designer");
                eventArgsType = designAssembly.GetType("FarPoint.Win.Chart.Design.ChartModelLoadedEventArgs");
            }
        }
        #endregion Constructors 

        #region Properties (3) 

        public System.Type ChartModelLoadedEventArgsType
        {
            get { return eventArgsType; }
        }
        public static DesignerLoader Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once the instance exists,
                // and the inner check stops two threads from both creating one.
                if (instance == null)
                {
                    lock (SpreadChart.syncLock)
                    {
                        if (instance == null)
                        {
                            instance = new DesignerLoader();
                        }
                    }
                }
                return instance;
            }
        }

        public bool IsAvailable
        {
            get { return designAssembly != null; }
        }
        #endregion Properties 

        #region Methods (1) 

        public Form CreateDesignerForm()
        {
            // Returns null when the assembly or designer type could not be found.
            if (designerType == null) return null;
            return (Form)Activator.CreateInstance(designerType);
        }
        #endregion Methods 
    }
