/*
 * Dialog for editing one chart axis through a list of property pages, each backed by its own
 * editor control. The constructor sets the caption and title-text mode from the concrete axis
 * type, builds and registers each page control, then fills the property list with the same
 * captions so a selected caption finds its panel. Selecting a caption loads the axis into that
 * page, reapplies scale restrictions for special plot models and shows the panel. While listeners
 * are installed, the axis's Changed event reloads all pages, and the owner collection's Changed
 * event keeps panels enabled only while the axis is still in it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace FarPoint.Win.Chart.Design
{
    public class FormatAxis : RallaTecBaseDialog
    {
        #region Member variables

        /// <summary>
        /// The axis being edited; every page control is loaded from and writes to this same
        /// instance.
        /// </summary>
        Axis axis;

        AxisLabelControl labelControl;
        GridLineControl majorGridLinesControl;
        GridLineControl minorGridLinesControl;
        TicksControl tickControl;
        LabelScaleControl scaleControl;
        RulerControl rulerControl;
        TitleControl titleControl;
        AxisOptionsPanel optionControl;

        AlignmentControl titleAlignmentControl;
        AlignmentControl labelAlignmentControl;

        /// <summary>
        /// Owner collection found when listeners are installed; kept so UninstallEventListeners
        /// detaches from the same instance it attached to.
        /// </summary>
        object parentCollection;

        /// <summary>
        /// Z, the default of the three-argument constructor, suppresses the axis-options page; any
        /// other value allows it for index and value axes.
        /// </summary>
        AxisInfo.AxisType axisType;
        #endregion

        #region Constructors

        /// <summary>
        /// Passes AxisType.Z, so a dialog built this way has no axis-options page.
        /// </summary>
        public FormatAxis(ChartModel chartModel, ChartViewType viewType, Axis axis)
            : this(chartModel, viewType, axis, AxisInfo.AxisType.Z)
        { }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public FormatAxis(ChartModel chartModel, ChartViewType viewType, Axis axis, AxisInfo.AxisType axisType)
                    : this(chartModel, viewType, axis, axisType, null)
        { }

        /// <summary>
        /// True when the axis has no TitleDataSource, as set in InitializeProperties; it stays true
        /// for an axis of none of the six tested types, and is passed to the title page on every
        /// load.
        /// </summary>
        private bool _isTitleText = true;
        [EditorBrowsable(EditorBrowsableState.Never)]
        public FormatAxis(ChartModel chartModel, ChartViewType viewType, Axis axis, AxisInfo.AxisType axisType, PlotArea plotArea)
            : base(chartModel, viewType)
        {
            // Both fields are read by InitializeProperties, so they are set before it runs.
            this.axis = axis;
            this.axisType = axisType;

            this.Name = DefaultResources.FormatAxis;

            // Creates the page controls and panels that the selection handler uses, so it runs
            // before any item is selected below.
            this.InitializeProperties();

            // These captions are the same strings passed to AddPropertyPanel, which lets a
            // selected item be matched to its panel by text.
            this.propertyList.Items.AddRange(new object[] {
                DefaultResources.Label,
                DefaultResources.MajorGridLines,
                DefaultResources.MinorGridLines,
                DefaultResources.Ticks,
                DefaultResources.Scale,
                DefaultResources.Ruler,
                DefaultResources.Title
                });

            // Same condition that creates the options page in InitializeProperties. For a
            // ValueAxis with a non-Z type the list becomes the options caption, the seven captions
            // above, then the two alignment captions: ten items.
            if (axisType != AxisInfo.AxisType.Z)
            {
                if (axis is IndexAxis || axis is ValueAxis)
                    this.propertyList.Items.Insert(0, DefaultResources.ResourceManager.GetString("AxisOptions.Title"));
            }
            this.propertyList.Items.Add(DefaultResources.ResourceManager.GetString("TitleAlignment"));
            this.propertyList.Items.Add(DefaultResources.ResourceManager.GetString("LabelAlignment"));
            // Selects the first caption: the options page when it was inserted, otherwise the
            // label page.
            this.propertyList.SelectedIndex = 0;
        }
        #endregion
        #region Protected
        /// <summary>
        /// Subscribes only when a chart model is present. Only the three collection kinds tested
        /// here get a Changed subscription; for any other owner, or none, parentCollection is kept
        /// but nothing is attached to it.
        /// </summary>
        protected override void InstallEventListeners()
        {
            base.InstallEventListeners();
            if (this.ChartModel != null)
            {
                parentCollection = global::ChartDataHelper.FindOwnerCollection(this.ChartModel, this.axis);

                if (this.parentCollection is ValueAxisCollection)
                {
                    ValueAxisCollection vCollection = this.parentCollection as ValueAxisCollection;
                    vCollection.Changed += parent_Changed;
                }
                else if (this.parentCollection is PolarRadiusAxisCollection)
                {
                    PolarRadiusAxisCollection pCollection = this.parentCollection as PolarRadiusAxisCollection;
                    pCollection.Changed += parent_Changed;
                }
                else if (this.parentCollection is RadarValueAxisCollection)
                {
                    RadarValueAxisCollection rCollection = this.parentCollection as RadarValueAxisCollection;
                    rCollection.Changed += parent_Changed;
                }
                // The axis subscription sits inside the model check, so without a chart model,
                // axis changes made elsewhere do not reload the pages.
                if (axis != null)
                {
                    this.axis.Changed += axis_Changed;
                }
            }
        }
        /// <summary>
        /// For special plot models only, builds a set of named enable flags and hands it to the
        /// scale page. Index axes lose index maximum and minimum, reverse and ticks-between; value
        /// axes lose reverse and logarithmic, plus index maximum and minimum when the first series
        /// of the first plot area is a FunnelSeries. Any other axis type passes an empty set.
        /// </summary>
        private void ApplyDependencies()
        {
            if (global::ChartHelpers.IsSpecialPlotModel(this.ChartModel))
            {
                Dictionary<string, object> properties = new Dictionary<string, object>();

                if (this.axis is IndexAxis)
                {
                    properties.Add("INDEX_MAXIMUM_ENABLE", false);
                    properties.Add("INDEX_MINIMUM_ENABLE", false);

                    properties.Add("REVERSE_ENABLE", false);

                    properties.Add("TICKS_BETWEEN_ENABLE", false);
                }
                else if (this.axis is ValueAxis)
                {
                    // The count check keeps Series[0] from being read on a plot area with no
                    // series.
                    if (this.ChartModel.PlotAreas[0].Series.Count > 0 && this.ChartModel.PlotAreas[0].Series[0] is FunnelSeries)
                    {
                        properties.Add("INDEX_MAXIMUM_ENABLE", false);
                        properties.Add("INDEX_MINIMUM_ENABLE", false);
                    }

                    properties.Add("REVERSE_ENABLE", false);
                    properties.Add("LOGARITHMIC_ENABLE", false);

                }


                this.scaleControl.ApplyEnableFlags(properties);
            }
        }
        /// <summary>
        /// Reloads every page control, not only the visible one, so switching pages after an
        /// outside change shows current values; the options control is skipped when it was not
        /// created.
        /// </summary>
        void axis_Changed(object sender, EventArgs e)
        {
            this.labelControl.SetAxis(this.axis);
            this.majorGridLinesControl.LoadAxis(this.axis);
            this.minorGridLinesControl.LoadAxis(this.axis);
            this.tickControl.LoadAxis(this.axis);
            this.scaleControl.LoadAxis(this.axis);
            this.rulerControl.LoadAxis(this.axis);
            this.titleControl.SetAxis(this.axis, _isTitleText);
            if (this.optionControl != null)
                this.optionControl.LoadAxis(this.axis);

            // Both alignment pages use the same control type and are told apart only by this
            // ToggleState argument: Off for the title page, On for the label page.
            this.titleAlignmentControl.BindAxis(this.axis, global::ToggleState.Off);
            this.labelAlignmentControl.BindAxis(this.axis, global::ToggleState.On);

            // Runs after the reloads so the scale page's restrictions are applied on top of
            // freshly loaded values.
            this.ApplyDependencies();
        }

        /// <summary>
        /// Panels stay enabled only while the edited axis is still a member of its owner
        /// collection. The axis is cast with as, so an axis not of the collection's element type
        /// reaches Contains as null.
        /// </summary>
        void parent_Changed(object sender, EventArgs e)
        {
            bool isPropertyEnabled = false;

            if (this.parentCollection is ValueAxisCollection)
            {
                ValueAxisCollection vCollection = this.parentCollection as ValueAxisCollection;

                isPropertyEnabled = vCollection.Contains(this.axis as ValueAxis);

            }
            else if (this.parentCollection is PolarRadiusAxisCollection)
            {
                PolarRadiusAxisCollection pCollection = this.parentCollection as
                    PolarRadiusAxisCollection;

                isPropertyEnabled = pCollection.Contains(this.axis as
                    PolarRadiusAxis);

            }
            else if (this.parentCollection is RadarValueAxisCollection)
            {
                RadarValueAxisCollection rCollection = this.parentCollection as
                    RadarValueAxisCollection;

                isPropertyEnabled = rCollection.Contains(this.axis as RadarValueAxis);

            }
            this.SetPanelsEnabled(isPropertyEnabled);
        }

        /// <summary>
        /// Looks the owner collection up again in the current model instead of using
        /// parentCollection, so the result reflects the model after the change; a null model or an
        /// axis with no owner disables the panels.
        /// </summary>
        protected override void ProcessChartModelChanged(EventArgs e)
        {
            base.ProcessChartModelChanged(e);

            bool isPropertyEnabled = false;

            if (this.ChartModel != null)
            {
                object axisCollection = global::ChartDataHelper.FindOwnerCollection(this.ChartModel, this.axis);
                isPropertyEnabled = axisCollection != null;
            }

            this.SetPanelsEnabled(isPropertyEnabled);
        }

        /// <summary>
        /// Tests the same three kinds in the same order as InstallEventListeners against the stored
        /// collection, so each subscription made there is removed.
        /// </summary>
        protected override void UninstallEventListeners()
        {
            base.UninstallEventListeners();

            if (this.parentCollection is ValueAxisCollection)
            {
                ValueAxisCollection vCollection = this.parentCollection as ValueAxisCollection;
                vCollection.Changed -= parent_Changed;

            }
            else if (this.parentCollection is PolarRadiusAxisCollection)
            {
                PolarRadiusAxisCollection pCollection = this.parentCollection as
                    PolarRadiusAxisCollection;
                pCollection.Changed -= parent_Changed;

            }
            else if (this.parentCollection is RadarValueAxisCollection)
            {
                RadarValueAxisCollection rCollection = this.parentCollection as
                    RadarValueAxisCollection;
                rCollection.Changed -= parent_Changed;

            }
            if (this.axis != null)
            {
                this.axis.Changed -= axis_Changed;
            }
        }
        /// <summary>
        /// Only the control of the selected page is reloaded from the axis; the caption is compared
        /// with the same resource strings used to build the list.
        /// </summary>
        protected override void OnPropertySelectedChanged(EventArgs e)
        {
            string selectedItem = this.propertyList.SelectedItem.ToString();

            if (selectedItem.Equals(DefaultResources.Label))
                this.labelControl.SetAxis(this.axis);
            else if (selectedItem.Equals(DefaultResources.MajorGridLines))
                this.majorGridLinesControl.LoadAxis(this.axis);
            else if (selectedItem.Equals(DefaultResources.MinorGridLines))
                this.minorGridLinesControl.LoadAxis(this.axis);
            else if (selectedItem.Equals(DefaultResources.Ticks))
                this.tickControl.LoadAxis(this.axis);
            else if (selectedItem.Equals(DefaultResources.Scale))
                this.scaleControl.LoadAxis(this.axis);
            else if (selectedItem.Equals(DefaultResources.Ruler))
                this.rulerControl.LoadAxis(this.axis);
            else if (selectedItem.Equals(DefaultResources.Title))
                this.titleControl.SetAxis(this.axis, _isTitleText);
            else if (selectedItem.Equals(DefaultResources.ResourceManager.GetString("AxisOptions.Title")))
            {
                // For special plot models the options page is bound to the axis together with the
                // first visible series of the first plot area; if no series is visible, no call is
                // made and the page keeps what it last showed.
                if (global::ChartHelpers.IsSpecialPlotModel(ChartModel))
                {
                    foreach (Series series in ChartModel.PlotAreas[0].Series)
                    {
                        if (series.Visible)
                        {
                            optionControl.SetAxisAndSeries(axis, series);
                            break;
                        }
                    }
                }
                else
                {
                    optionControl.LoadAxis(axis);
                }
            }
            else if (selectedItem.Equals(DefaultResources.ResourceManager.GetString("TitleAlignment")))
                this.titleAlignmentControl.BindAxis(this.axis, global::ToggleState.Off);
            else if (selectedItem.Equals(DefaultResources.ResourceManager.GetString("LabelAlignment")))
                this.labelAlignmentControl.BindAxis(this.axis, global::ToggleState.On);

            // Restrictions are reapplied on every selection, whichever page was chosen, before the
            // panel is shown.
            this.ApplyDependencies();
            ShowPanel(selectedItem);
        }

        #endregion

        #region Private
        /// <summary>
        /// Sets the caption and _isTitleText from the concrete axis type, then creates every page
        /// control and registers it with its panel under the caption used in the property list.
        /// </summary>
        private void InitializeProperties()
        {
            if (this.axis is IndexAxis)
            {
                this.Text = DefaultResources.FormatIndexAxis;
                IndexAxis indexAxis = this.axis as IndexAxis;
                _isTitleText = indexAxis.TitleDataSource == null;
            }
            else if (this.axis is ValueAxis)
            {
                this.Text = DefaultResources.FormatValueAxis;
                ValueAxis valueAxis = this.axis as ValueAxis;
                _isTitleText = valueAxis.TitleDataSource == null;
            }
            else if (this.axis is PolarAngleAxis)
            {
                this.Text = DefaultResources.FormatPolarAngleAxis;
                PolarAngleAxis polarAngleAxis = this.axis as PolarAngleAxis;
                _isTitleText = polarAngleAxis.TitleDataSource == null;
            }
            else if (this.axis is PolarRadiusAxis)
            {
                this.Text = DefaultResources.FormatPolarRadiusAxis;
                PolarRadiusAxis polarRadiusAxis = this.axis as PolarRadiusAxis;
                _isTitleText = polarRadiusAxis.TitleDataSource == null;
            }
            else if (this.axis is RadarValueAxis)
            {
                this.Text = DefaultResources.FormatRadarValueAxis;
                RadarValueAxis radarValueAxis = this.axis as RadarValueAxis;
                _isTitleText = radarValueAxis.TitleDataSource == null;
            }
            else if (this.axis is RadarIndexAxis)
            {
                this.Text = DefaultResources.FormatRadarIndexAxis;
                RadarIndexAxis radarIndexAxis = this.axis as RadarIndexAxis;
                _isTitleText = radarIndexAxis.TitleDataSource == null;
            }

            this.labelControl = new AxisLabelControl();
            // Default makes this control edit the major grid line and Alternate the minor one;
            // GridLineControl treats any value other than Default as minor.
            this.majorGridLinesControl = new GridLineControl(global::ViewMode.Default);
            this.minorGridLinesControl = new GridLineControl(global::ViewMode.Alternate);
            this.tickControl = new TicksControl();
            this.scaleControl = new LabelScaleControl();
            this.rulerControl = new RulerControl();
            this.titleControl = new TitleControl();
            // Created whenever the type is not Z, with X for an index axis and Y for any other;
            // its page is registered below only for index and value axes.
            this.optionControl = this.axisType != AxisInfo.AxisType.Z ? new AxisOptionsPanel(this.axis is IndexAxis ? AxisInfo.AxisType.X : AxisInfo.AxisType.Y) : null;

            this.titleAlignmentControl = new AlignmentControl();
            this.labelAlignmentControl = new AlignmentControl();

            BorderedPanel labelPage = new BorderedPanel();
            BorderedPanel majorGridLinesPage = new BorderedPanel();
            BorderedPanel minorGridLinesPage = new BorderedPanel();
            BorderedPanel tickPage = new BorderedPanel();
            BorderedPanel scalePage = new BorderedPanel();
            BorderedPanel rulerPage = new BorderedPanel();
            BorderedPanel titlePage = new BorderedPanel();
            BorderedPanel optionPage = null;

            // Same condition as the constructor's insertion of the options caption, so that
            // caption is listed exactly when its panel is registered.
            if (this.axisType != AxisInfo.AxisType.Z)
            {
                if (this.axis is IndexAxis || this.axis is ValueAxis)
                {
                    optionPage = new BorderedPanel();
                }
            }
            BorderedPanel titleAlignmentPage = new BorderedPanel();
            BorderedPanel labelAlignmentPage = new BorderedPanel();

            AddPropertyPanel(labelPage, this.labelControl, DefaultResources.Label);
            AddPropertyPanel(majorGridLinesPage, this.majorGridLinesControl, DefaultResources.MajorGridLines);
            AddPropertyPanel(minorGridLinesPage, this.minorGridLinesControl, DefaultResources.MinorGridLines);
            AddPropertyPanel(tickPage, this.tickControl, DefaultResources.Ticks);
            AddPropertyPanel(scalePage, this.scaleControl, DefaultResources.Scale);
            AddPropertyPanel(rulerPage, this.rulerControl, DefaultResources.Ruler);
            AddPropertyPanel(titlePage, this.titleControl, DefaultResources.Title);
            
            if (optionPage != null)
            {
                AddPropertyPanel(optionPage, this.optionControl, DefaultResources.ResourceManager.GetString("AxisOptions.Title"));
            }
            AddPropertyPanel(titleAlignmentPage, this.titleAlignmentControl, DefaultResources.ResourceManager.GetString("TitleAlignment"));
            AddPropertyPanel(labelAlignmentPage, this.labelAlignmentControl, DefaultResources.ResourceManager.GetString("LabelAlignment"));
        }
        #endregion
    }
}
