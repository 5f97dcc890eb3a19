/*
 * A modal editor for a chart model: a tree of the model's parts on the left, a live preview chart
 * in the middle and a PropertyGrid on the right, all working on the one ChartModel in _model. The
 * preview chart is created on Load, hooked up by Attach and unhooked by Detach when the form
 * closes; UpdateDesignChart pushes _model and _viewType into it after each edit. Toolbar, menu and
 * tree edits set _modelUpdating while they change the model and patch the tree themselves, so
 * ChartModelChanged skips the full TreeBuilder.SyncTree it otherwise runs. Apply and a confirmed
 * close raise ApplyButtonClicked; save and open use XML templates or binary files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

using FarPoint.Win.Chart.Design.Source;
using FarPoint.Win.DPISupporting;

namespace FarPoint.Win.Chart.Design
{
  /// <summary>
  /// The <see cref="Designer"/> is a dialog box used for editing the <see cref="ChartModel"/> of a <see cref="RallaTec"/>. The <see cref="Designer"/> class is not meant to be used directly, it is used by the design-time for custom editing of the RallaTec.Model property. It can also be used to programmatically display the Spread Chart Designer dialog box.
  /// </summary>
  [System.CLSCompliant(true)]
  public partial class Designer : Form
  {
    /// <summary>
    /// Property and method names used through reflection on the series, stripe and axis
    /// collections, which are reached through differently typed owners.
    /// </summary>
    private const string AxisIdPropertyName = "AxisId";
    private const string StripesPropertyName = "Stripes";
    private const string CountPropertyName = "Count";
    private const string TextPropertyName = "Text";
    private const string RemoveAtMethodName = "RemoveAt";
    private const string InsertMethodName = "Insert";
    /// <summary>
    /// Resource-name prefix for the images listed in _resources.
    /// </summary>
    private const string _imagesPathPrefix = "FarPoint.Win.Chart.Design.Source.Resources.";
    /// <summary>
    /// The Win32 system-command message and its close command, checked in WndProc so a close from
    /// the title bar or system menu asks about unapplied changes.
    /// </summary>
    private const int WM_SYSCOMMAND = 0x0112;
    private const int SC_CLOSE = 0xF060;

    /// <summary>
    /// Helpers that hold the tree, menu and toolbar logic; each keeps a reference back to this form
    /// and is created once in the constructor.
    /// </summary>
    private TreeBuilder _treeBuilder;
    private MenuBuilder _menuBuilder;
    private ToolbarUpdater _toolbarUpdater;
    /// <summary>
    /// Created lazily by the Model getter; every edit goes here, and the preview chart receives it
    /// through UpdateDesignChart.
    /// </summary>
    private ChartModel _model;
    /// <summary>
    /// The chosen view; the ViewType setter refreshes the toolbar on change and UpdateDesignChart
    /// passes it to the preview chart.
    /// </summary>
    private ChartViewType _viewType;
    /// <summary>
    /// True while the designer itself changes the model, so ChartModelChanged does not resync a
    /// tree that the edit is already updating.
    /// </summary>
    private bool _modelUpdating;
    /// <summary>
    /// True from the start of an undo, redo or chart action until it is handled; it also suppresses
    /// the tree sync in ChartModelChanged.
    /// </summary>
    private bool _undoRedoPending;
    /// <summary>
    /// True while SyncTree runs, so TreeView_AfterSelect ignores selection events caused by nodes
    /// being added, moved or removed.
    /// </summary>
    private bool _treeSyncing;
    /// <summary>
    /// Backing field of HasApplicationChangedModel; it mirrors the Apply button's enabled state.
    /// </summary>
    private bool _btnApplyEnabled;
    private bool _allowEditDataPoint = true;
    private bool _allowSaveAndLoad = true;
    /// <summary>
    /// Set by the Cancel button and by a system-menu close; FormClosing offers to save changes only
    /// when it is set.
    /// </summary>
    private bool _showWarning;
    /// <summary>
    /// Once the area-layout read-only state has been applied on selecting an area, this stays true
    /// so later selections skip the reapply; adding or removing areas and series resets it.
    /// </summary>
    private bool _allowModifyAreaLocation;
    /// <summary>
    /// While true, RefreshSelection returns at once; set when the designer changes the tree
    /// selection itself.
    /// </summary>
    private bool _noNeedTriggerSelectionChangedEvent;
    /// <summary>
    /// The control that had focus when a splitter drag began, restored on mouse up.
    /// </summary>
    private Control _sender;
    /// <summary>
    /// Source of the 16x16, 32-bit image lists at each scaling factor; filled in the constructor
    /// and disposed in Dispose.
    /// </summary>
    private MultiScalingImageListResourcesManager _imageListHolder = new MultiScalingImageListResourcesManager(new Size(16, 16), ColorDepth.Depth32Bit, false);

    /// <summary>
    /// Horizontal scale factor from ScaleControl; 1 until the form is scaled.
    /// </summary>
    private float _multiScalingFactor = 1;
    /// <summary>
    /// Image resource names added to _imageListHolder in this order; there are 48 of them, matching
    /// the 48 key slots LoadImages names.
    /// </summary>
    private string[] _resources = new string[]
      {
      "Image_00000.bmp",
      "Image_00001.bmp",
      "Image_00002.bmp",
      "Image_00003.bmp",
      "Image_00004.bmp",
      "Image_00005.bmp",
      "Image_00006.bmp",
      "Image_00007.bmp",
      "Image_00008.bmp",
      "Image_00009.bmp",
      "Image_00010.bmp",
      "Image_00011.bmp",
      "Image_00012.bmp",
      "Image_00013.bmp",
      "Image_00014.bmp",
      "Image_00015.bmp",
      "Image_00016.bmp",
      "Image_00017.bmp",
      "Image_00018.bmp",
      "Image_00019.bmp",
      "Image_00020.bmp",
      "Image_00021.bmp",
      "Image_00022.bmp",
      "Image_00023.bmp",
      "Image_00024.bmp",
      "Image_00025.bmp",
      "Image_00026.bmp",
      "Image_00027.bmp",
      "Image_00028.bmp",
      "Image_00029.bmp",
      "Image_00030.bmp",
      "Image_00031.bmp",
      "Image_00032.bmp",
      "Image_00033.bmp",
      "Image_00034.bmp",
      "Image_00035.bmp",
      "Image_00036.bmp",
      "Image_00037.bmp",
      "Image_00038.bmp",
      "Image_00039.bmp",
      "Image_00040.bmp",
      "Treemap.bmp",
      "BoxWhisker.bmp",
      "Funnel.bmp",
      "Pareto.bmp",
      "Histogram.bmp",
      "Waterfall.bmp",
      "Sunburst.bmp"
      
  };

    /// <summary>
    /// Read by ToolbarUpdater to scale the toolbar bitmaps it loads.
    /// </summary>
    internal float ScaleFactor
    {
      get
      {
        return _multiScalingFactor;
      }
    }
    
    /// <summary>
    /// Axes created by AddAxis, kept so Detach can remove AxisChanged from each of them.
    /// </summary>
    private global::System.Collections.Generic.List<global::FarPoint.Win.Chart.Axis> _allAxes = new List<Axis>(); // Used to prevent memory leak.

    /// <summary>
    /// The default constructor for creating a <see cref="Designer"/>.
    /// </summary>
    public Designer()
      : base()
    {
      // InitializeComponent must run first so the controls exist; images are then loaded before
      // the helpers, whose menus and toolbar use them. The preview chart is not made here but on
      // Load.
      InitializeComponent();

      _imageListHolder.Clear();
      LoadSingleColorImages(_imageListHolder);
      LoadImages();
      // InitializeComponent bound the tree to an image list that LoadImages has since replaced
      // with the scaled one, so it is bound again.
      _treeView.ImageList = _defaultImageList;

      // Create temporary classes to handle major logic
      _toolbarUpdater = new ToolbarUpdater(this); 
      // The helpers only store this form; InitializeToolbar below needs the toolbar items from
      // InitializeComponent to exist already.
      _treeBuilder = new TreeBuilder(this);
      _menuBuilder = new MenuBuilder(this);

      // Initialize UI
      _toolbarUpdater.InitializeToolbar();
      // Localized form and button texts replace the ones set by InitializeComponent.
      this.Text = Resources.DesignerFormText;
      this._btnApply.Text = Resources.BtnApplyText;
      this._btnOK.Text = Resources.BtnOKText;
      this._btnCancel.Text = Resources.BtnCancelText;

      // fix splitter position issue
      _splitContainer2.MouseDown += SplitContainer_MouseDown;
      // Both splitters record the focused control on mouse down and give focus back on mouse up.
      _splitContainer1.MouseDown += SplitContainer_MouseDown;

      _splitContainer2.MouseUp += SplitContainer_MouseUp;
      _splitContainer1.MouseUp += SplitContainer_MouseUp;
    }

    /// <summary>
    /// Creates the preview chart of the <see cref="Designer"/>.
    /// </summary>
    private void InitChart()
    {
      // A new preview chart is created on every load and replaces whatever panel 1 held; it gets
      // its own ContextMenuStrip so Attach can handle that strip's Opening and key events.
      _designChart = new RallaTec();
      _designChart.ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
      _designChart.Interactive = true;
      this._splitContainer2.Panel1.Controls.Clear();
      this._splitContainer2.Panel1.Controls.Add(_designChart);
      _designChart.MarkAsDesignerChart();
    }

    /// <summary>
    /// Builds the tree's image list at the current scale factor and loads the toolbar bitmaps. Each
    /// of the 48 images gets a key name; only indices 32 to 40 get real names, the rest an empty
    /// key.
    /// </summary>
    private void LoadImages()
    {
      this._defaultImageList = this._imageListHolder.GetImageList(this._multiScalingFactor);
      _defaultImageList.TransparentColor = Color.Magenta;

      // the icons
      string[] keyNames = new string[48];
      for (int i = 0; i < keyNames.Length; i++)
      {
        keyNames[i] = "";
      }
      keyNames[32] = "Pie.bmp";
      keyNames[33] = "Blank.bmp";
      keyNames[34] = "Blank.bmp";
      keyNames[35] = "EditStyles.bmp";
      keyNames[36] = "EditDataLabels.bmp";
      keyNames[37] = "Lights.bmp";
      keyNames[38] = "DirectionalLight.bmp";
      keyNames[39] = "PositionalLight.bmp";
      keyNames[40] = "Surface.bmp";
      for (int i = 0; i < keyNames.Length; i++)
      {
        _defaultImageList.Images.SetKeyName(i, keyNames[i]);
      }

      // Toolbar bitmaps come from the assembly defining RallaTec, scaled by _multiScalingFactor.
      System.Reflection.Assembly assembly = System.Reflection.Assembly.GetAssembly(typeof(FarPoint.Win.Chart.RallaTec));
      _toolStripButtonOpen.Image = DPIUtils.GetBitmap(assembly, "FarPoint.Win.Chart.Source.Dialogs.Resources.DesignerIconOpen.png", _multiScalingFactor);
      _toolStripButtonSave.Image = DPIUtils.GetBitmap(assembly, "FarPoint.Win.Chart.Source.Dialogs.Resources.DesignerIconSave.png", _multiScalingFactor);
      _toolStripSplitButtonChartView.Image = DPIUtils.GetBitmap(assembly, "FarPoint.Win.Chart.Source.Dialogs.Resources.DesignerIconChartView.png", _multiScalingFactor);
      _toolStripMenuItem2D.Image = DPIUtils.GetBitmap(assembly, "FarPoint.Win.Chart.Source.Dialogs.Resources.DesignerIcon2D.bmp", _multiScalingFactor);
      _toolStripMenuItem3D.Image = DPIUtils.GetBitmap(assembly, "FarPoint.Win.Chart.Source.Dialogs.Resources.DesignerIcon3D.png", _multiScalingFactor);
      _toolStripSplitButtonAdd.Image = DPIUtils.GetBitmap(assembly, "FarPoint.Win.Chart.Source.Dialogs.Resources.DesignerIconAdd.png", _multiScalingFactor);
      _toolStripButtonDelete.Image = DPIUtils.GetBitmap(assembly, "FarPoint.Win.Chart.Source.Dialogs.Resources.DesignerIconDelete.png", _multiScalingFactor);
      _toolStripButtonMoveDown.Image = DPIUtils.GetBitmap(assembly, "FarPoint.Win.Chart.Source.Dialogs.Resources.DesignerIconMoveDown.png", _multiScalingFactor);
      _toolStripButtonMoveUp.Image = DPIUtils.GetBitmap(assembly, "FarPoint.Win.Chart.Source.Dialogs.Resources.DesignerIconMoveUp.png", _multiScalingFactor);

      this.Icon = Resources.DesignerFormIcon;
    }

    /// <summary>
    /// Gets or sets the template model to be modified by the <see cref="Designer"/>.
    /// </summary>
    public ChartModel Model
    {
      get
      {
        // The getter never returns null: a missing model is replaced with a new empty one.
        if (_model == null)
        {
          _model = new ChartModel();
        }

        return _model;
      }
      set
      {
        // Unhooking first and rehooking at the end means that assigning the current model again,
        // as BtnOK_Click and BtnApply_Click do, keeps one subscription and changes nothing else.
        if (_model != null)
        {
          _model.Changed -= new EventHandler(ChartModelChanged);
        }          

        // A null value clears _model; the next get then makes a new model.
        if (_model != value)
        {
          _model = value;
          // Only update designer model when designer is being load from a RallaTec not by calling designer constructor.
          if (_designChart != null)
          {
            // The tree is rebuilt only once the preview chart exists, that is from Load on;
            // earlier assignments rely on OnFormLoad's own rebuild.
            _treeBuilder.RebuildTree(this._treeView);
            this._treeView.SelectedNode = this._treeView.Nodes[0];
          }

          // A different model counts as a change and enables Apply; OnFormLoad clears this again
          // for a model set before the form was shown.
          HasApplicationChangedModel = true;
        }

        if (_model != null)
        {
          _model.Changed += new EventHandler(ChartModelChanged);
        }
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="ChartViewType"> View Type </see> (i.e. standard 2D chart or three dimensional chart) of the <see cref="RallaTec"/>.
    /// <para>ViewType affects the value for <see cref="RallaTec.ViewType">ViewType</see> when <see cref="ApplyButtonClicked">ApplyButtonClicked</see> event fires with confirmed result. </para>
    /// </summary>
    /// <value>
    /// One of the <see cref="ChartViewType"/> values
    /// </value>
    public ChartViewType ViewType
    {
      get
      {
        return _viewType;
      }
      set
      {
        // Only a real change refreshes the toolbar; the preview chart picks the value up at the
        // next UpdateDesignChart.
        if (value != _viewType)
        {
          _viewType = value;
          ResetToolStrip();
        }
      }
    }

    /// <summary>
    /// Gets or sets wether or not to execise the 2D/3D view switching function.
    /// </summary>
    public bool AllowViewType
    {
      get
      {
        return _toolStripSplitButtonChartView.Enabled;
      }
      // Only false has an effect: it removes the 2D/3D split button and its separator from the
      // toolbar, and setting true later does not put them back. The getter reports the button's
      // Enabled state, not whether it is still on the toolbar.
      set
      {
        if (!value)
        {
          this._toolStrip.Items.Remove(_toolStripSplitButtonChartView);
          this._toolStrip.Items.Remove(_toolStripSeparator3);
        }
      }
    }

    /// <summary>
    /// This event occurs when the user presses the Apply, OK, or Cancel button (with confirmation of the Model being applied) and the model is is ready to be submitted. 
    /// </summary>
    public event EventHandler ApplyButtonClicked;


    /// <summary>
    /// This event occurs when the user presses the load button and the model load is finished. 
    /// </summary>
    public event ChartModelLoadedEventHandler ChartModelLoaded;


    public override ISite Site
    {
      get
      {
        return base.Site;
      }
      set
      {
        // In design mode the site belongs to this form; otherwise it is passed to the preview
        // chart, so setting it is meaningful only after Load.
        if (DesignMode)
        {
          base.Site = value;
        }
        else
        {
          _designChart.Site = value;
        }
      }
    }

    /// <summary>
    /// Gets or sets whether the plot area is displayed edit datapoint menu item.
    /// </summary>
    /// <value>
    /// If the value is true, the menu item is displayed; if the value is false, the menu item is not displayed.
    /// </value>
    public bool AllowEditDataPoint
    {
      get
      {
        return _allowEditDataPoint;
      }
      set
      {
        // A change refreshes the toolbar, since CanEditDataPoint reads this flag.
        if (_allowEditDataPoint != value)
        {
          _allowEditDataPoint = value;
          ResetToolStrip();
        }
      }
    }
    /// <summary>
    /// Gets or sets whether the plot area is displayed save and load button.
    /// </summary>
    /// <value>
    /// If the value is true, the save and load item is displayed; if the value is false, the save and load  is not displayed.
    /// </value>
    public bool AllowSaveAndLoad
    {
      get
      {
        return _allowSaveAndLoad;
      }
      set
      {
        // A change refreshes the toolbar, which enables or disables Open and Save from it.
        if (_allowSaveAndLoad != value)
        {
          _allowSaveAndLoad = value;
          ResetToolStrip();
        }
      }
    }
    private bool HasApplicationChangedModel
    {
      get
      {
        return _btnApplyEnabled;
      }
      // The Apply button is only touched when the value actually changes.
      set
      {
        if (_btnApplyEnabled != value)
        {
          _btnApplyEnabled = value;
          this._btnApply.Enabled = value;
        }
      }
    }

    public event DataSourceEditingEventHandler DataSourceEditing;

    /// <summary>
    /// Hooks the preview chart's selection, undo/redo, action, keyboard, mouse and context-menu
    /// events; OnFormLoad calls it once after InitChart, and Detach removes the same set.
    /// </summary>
    private void Attach()
    {
      _designChart.SelectionChanged += Chart_SelectionChanged;
      _designChart.UndoManager.UndoComplete += Model_UndoComplete;
      _designChart.UndoManager.RedoComplete += Model_RedoComplete;
      _designChart.UndoManager.UndoPerforming += Model_UndoPerforming;
      _designChart.UndoManager.RedoPerforming += Model_RedoPerforming;
      _designChart.UndoManager.ActionComplete += UndoAreaChanged;
      _designChart.ActionDoing += Model_ActionDoing;
      _designChart.ActionDone += Model_ActionDone;
      _designChart.KeyDown += Chart_KeyDown;
      _designChart.MouseClick += Chart_MouseClick;
      _designChart.MouseDown += Chart_MouseDown;
      _designChart.ContextMenuStrip.Opening += ContextMenuStrip_Opening;
      _designChart.ContextMenuStrip.PreviewKeyDown += ContextMenuStrip_PreviewKeyDown;
    }

    void Chart_MouseDown(object sender, MouseEventArgs e)
    {
      // A press that hits no chart element selects the model root in the tree; the flag keeps
      // RefreshSelection from reacting while the tree selection is changed here.
      object hitTestValue = _designChart.HitTest(e.X, e.Y);
      if (hitTestValue == null)
      {
        _noNeedTriggerSelectionChangedEvent = true;
        this._treeView.SelectedNode = this._treeView.Nodes[0];
        _noNeedTriggerSelectionChangedEvent = false;
      }
    }

    /// <summary>
    /// Removes everything Attach added, plus AxisChanged from the axes in _allAxes,
    /// ChartModelChanged from the model, and LegendAreaChanged from the preview model's legend
    /// areas.
    /// </summary>
    private void Detach()
    {
      _designChart.SelectionChanged -= Chart_SelectionChanged;
      _designChart.UndoManager.UndoComplete -= Model_UndoComplete;
      _designChart.UndoManager.RedoComplete -= Model_RedoComplete;
      _designChart.UndoManager.UndoPerforming -= Model_UndoPerforming;
      _designChart.UndoManager.RedoPerforming -= Model_RedoPerforming;
      _designChart.UndoManager.ActionComplete -= UndoAreaChanged;
      _designChart.ActionDoing -= Model_ActionDoing;
      _designChart.ActionDone -= Model_ActionDone;
      _designChart.KeyDown -= Chart_KeyDown;
      _designChart.MouseClick -= Chart_MouseClick;
      _designChart.MouseDown -= Chart_MouseDown;
      _designChart.ContextMenuStrip.Opening -= ContextMenuStrip_Opening;
      _designChart.ContextMenuStrip.PreviewKeyDown -= ContextMenuStrip_PreviewKeyDown;

      //Clean Event handler for axis.
      for (int i = 0; i < _allAxes.Count; i++)
      {
        _allAxes[i].Changed -= AxisChanged;
      }
      Model.Changed -= ChartModelChanged;

      if (_designChart.Model != null && _designChart.Model.LegendAreas != null)
      {
        foreach (LegendArea legendArea in _designChart.Model.LegendAreas)
        {
          legendArea.Changed -= LegendAreaChanged;
        }
      }
    }

    /// <summary>
    /// Set when the Apps key is pressed on the chart or in its open menu, cleared by a right click;
    /// while set, the next Opening of the chart menu is cancelled once.
    /// </summary>
    private bool _haspopUpContextMenu;

    private void Chart_MouseClick(object sender, MouseEventArgs e)
    {
      if (e.Button == System.Windows.Forms.MouseButtons.Right)
      {
        _haspopUpContextMenu = false;
      }
    }

    private void Chart_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyData == Keys.Apps)
      {
        _haspopUpContextMenu = true;
      }
    }

    private void ContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // Opening is allowed by default and cancelled only on the first opening after an Apps key
      // press.
      e.Cancel = false;

      if (_haspopUpContextMenu)
      {
        e.Cancel = true;
        _haspopUpContextMenu = false;
        return;
      }

      // The items are rebuilt from the current chart selection each time the menu opens.
      ContextMenuStrip cms = _designChart.ContextMenuStrip;
      cms.Items.Clear();
      cms.Items.AddRange(_menuBuilder.GetContextMenuItems(_designChart.SelectedObject));
      // With no items nothing is shown.
      if (cms.Items.Count > 0)
      {
        // Get mouse position when click event occurs.
        Point chart = _designChart.PointToClient(new Point(0, 0));
        // PointToClient(0, 0) is the negated screen position of the chart's origin, so adding it
        // to the mouse position gives chart coordinates. Example: chart at screen (300, 200) and
        // mouse at (350, 260) give (50, 60).
        Point mousePosition = new Point(Control.MousePosition.X + chart.X, Control.MousePosition.Y + chart.Y);

        // Show the custom context menu
        cms.Show(_designChart, mousePosition);
      }
    }

    /// <summary>
    /// Apps inside the open menu closes it and marks the next Opening to be cancelled.
    /// </summary>
    private void ContextMenuStrip_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
    {
      if (e.KeyData == Keys.Apps)
      {
        _designChart.ContextMenuStrip.Close(ToolStripDropDownCloseReason.AppClicked);
        _haspopUpContextMenu = true;
      }
    }

    private void ChartModelChanged(object sender, EventArgs e)
    {
      // Any model change, including those the designer makes itself, enables Apply.
      HasApplicationChangedModel = true;
      // A full tree sync runs only for changes the designer did not make itself and outside undo,
      // redo or chart actions, whose handlers patch the tree on their own; _treeSyncing keeps
      // AfterSelect quiet meanwhile.
      if (_designChart != null && !this._modelUpdating && !this._undoRedoPending)
      {
        // Renew Designer's activity
        this._treeSyncing = true;
        _treeBuilder.SyncTree(this._treeView);
        this._treeSyncing = false;
      }
    }

    private void ResetToolStrip()
    {
      _toolbarUpdater.UpdateToolbar();
    }

    //******************Setup designer's selected object by current object selection status on designer************
    private void RefreshSelection()
    {
      // Mirrors the preview chart's selection into the tree; skipped entirely while the designer
      // drives the selection itself.
      if (_noNeedTriggerSelectionChangedEvent)
      {
        return;
      }
      // Selection from designer that user can select.
      if (this._designChart.SelectedObject != null)
      {
        object selectedObject = this._designChart.SelectedObject;

        // Chart selections arrive wrapped in SeriesInfo or AxisInfo, while tree tags unwrap to the
        // bare series or axis, so they are unwrapped before comparing.
        if (selectedObject is SeriesInfo)
        {
          selectedObject = (selectedObject as SeriesInfo).Series;
        }

        if (selectedObject is AxisInfo)
        {
          selectedObject = (selectedObject as AxisInfo).Axis;
        }

        //the Selected node changes if the current selection is different from what's displayed in the tree view.
        if (this._treeView.SelectedNode == null || (this._treeView.SelectedNode != null && ChartHelper.UnwrapChartObject(this._treeView.SelectedNode.Tag) != selectedObject))
        {
          // The tree only moves when it shows something else; FindNode returns null when no node
          // holds the object, which clears the tree selection.
          TreeNode n = this._treeBuilder.FindNode(this._treeView.Nodes[0], selectedObject);
          this._treeView.SelectedNode = n;
        }
      }
      else
      {
        // With nothing selected on the chart, any current tree selection is kept; only an empty
        // tree selection falls back to the model root.
        if (this._treeView.SelectedNode == null || !(ChartHelper.UnwrapChartObject(this._treeView.SelectedNode.Tag) is ICompositeSeries))
        {
          if (this._treeView.SelectedNode == null)
            this._treeView.SelectedNode = this._treeView.Nodes[0];
        }
      }

      // If the tree still has no selection, the toolbar is recomputed and the grid cleared so
      // neither keeps showing the previous object.
      if (this._treeView.SelectedNode == null)
      {
        ResetToolStrip();
        this._propertyGrid1.SelectedObject = null;
      }
    }
    #region Undo/Redo Features
    private void Model_UndoPerforming(object sender, UndoRedoCancelEventArgs e)
    {
      // The start of an undo or redo marks the model as being changed by the undo manager.
      this._undoRedoPending = true;
    }

    private void Model_RedoPerforming(object sender, UndoRedoCancelEventArgs e)
    {
      this._undoRedoPending = true;
    }

    private void Model_ActionDone(object sender, EventArgs e)
    {
      this._undoRedoPending = false;
    }
    /// <summary>
    /// A chart action sets the same flag at its start, and ActionDone clears it.
    /// </summary>
    private void Model_ActionDoing(object sender, CancelEventArgs e)
    {
      this._undoRedoPending = true;
    }

    /// <summary>
    /// Runs after every completed action and after redo. For a delete it removes the deleted
    /// object's node, using the SeriesInfo's target for a series; for a paste it resyncs the whole
    /// tree and the chart menu, then the selection. The grid is refreshed in all cases.
    /// </summary>
    private void UndoAreaChanged(object sender, UndoRedoEventArgs e)
    {
      TreeNode nd = null;
      if (e.Action is DeleteUndoAction)
      {
        DeleteUndoAction deleteUndoAction = e.Action as DeleteUndoAction;
        if (deleteUndoAction.ObjectDeleted is SeriesInfo)
        {
          nd = this._treeBuilder.FindNode(this._treeView.Nodes[0], (deleteUndoAction.ObjectDeleted as SeriesInfo).TargetObject);
        }
        else
        {
          nd = this._treeBuilder.FindNode(this._treeView.Nodes[0], deleteUndoAction.ObjectDeleted);
        }
        if (nd != null)
        {
          RemoveTreeNode(nd);
        }
      }
      else if ((e.Action as ClipboardPasteUndoAction) != null)
      {
        this._treeSyncing = true;
        this._treeBuilder.SyncTree(this._treeView);
        RefreshChartContextMenu();
        this._treeSyncing = false;
        this.RefreshSelection();
      }
      this._propertyGrid1.Refresh();
    }

    /// <summary>
    /// Redo repeats the original action, so it is handled like a completed action.
    /// </summary>
    private void Model_RedoComplete(object sender, UndoRedoEventArgs e)
    {
      UndoAreaChanged(sender, e);
    }

    /// <summary>
    /// Reverses the tree side of an undone action. An undone delete puts the object's node back at
    /// the index recorded in the action; an undone paste removes the pasted object's node. The
    /// pending flag is cleared only at the end, so ChartModelChanged runs no tree sync while nodes
    /// are restored.
    /// </summary>
    private void Model_UndoComplete(object sender, UndoRedoEventArgs e)
    {
      TreeNode nd = null;
      if (e.Action is DeleteUndoAction)
      {
        DeleteUndoAction deleteUndoAction = e.Action as DeleteUndoAction;
        // Areas go back under their collection node, found by searching for the collection object.
        if (deleteUndoAction.ObjectDeleted is LabelArea)
        {
          nd = this._treeBuilder.FindNode(this._treeView.Nodes[0], this._designChart.Model.LabelAreas);
          this._treeBuilder.InsertLabelAreaNode(nd, deleteUndoAction.ObjectDeleted as LabelArea, deleteUndoAction.Index);
        }
        else if (deleteUndoAction.ObjectDeleted is LegendArea)
        {
          nd = this._treeBuilder.FindNode(this._treeView.Nodes[0], this._designChart.Model.LegendAreas);
          this._treeBuilder.InsertLegendAreaNode(nd, deleteUndoAction.ObjectDeleted as LegendArea, deleteUndoAction.Index);
        }
        else if (deleteUndoAction.ObjectDeleted is PlotArea)
        {
          nd = this._treeBuilder.FindNode(this._treeView.Nodes[0], this._designChart.Model.PlotAreas);
          this._treeBuilder.InsertPlotAreaNode(nd, deleteUndoAction.ObjectDeleted as PlotArea, deleteUndoAction.Index);
        }
        else if (deleteUndoAction.ObjectDeleted is SeriesInfo)
        {
          SeriesInfo si = deleteUndoAction.ObjectDeleted as SeriesInfo;
          object seriesPlotArea = si.PlotArea;
          // A series inside a plain group goes back under the group's node; composite or mix
          // targets, and series without a group, go back under the plot area.
          if (si.SeriesGroup != null && !(si.TargetObject is ICompositeSeries) && !(si.TargetObject is IMixSeries))
          {
            seriesPlotArea = si.SeriesGroup;
          }
          nd = this._treeBuilder.FindNode(this._treeView.Nodes[0], seriesPlotArea);
          this._treeBuilder.InsertSeriesNode(nd, si.TargetObject, deleteUndoAction.Index);
        }
        this.RefreshSelection();
      }
      else if ((e.Action as ClipboardPasteUndoAction) != null)
      {
        ClipboardPasteUndoAction pasteUndoAction = e.Action as ClipboardPasteUndoAction;
        if (pasteUndoAction.PastingObject is SeriesInfo)
        {
          nd = this._treeBuilder.FindNode(this._treeView.Nodes[0], (pasteUndoAction.PastingObject as SeriesInfo).TargetObject);
        }
        else
        {
          nd = this._treeBuilder.FindNode(this._treeView.Nodes[0], pasteUndoAction.PastingObject);
        }
        if (nd != null)
        {
          RemoveTreeNode(nd);
        }
        this.RefreshSelection();
      }
      this._propertyGrid1.Refresh();
      this._undoRedoPending = false;
    }

    #endregion

    private void Chart_SelectionChanged(object sender, EventArgs e)
    {
      // The chart menu is rebuilt before the tree follows the selection, so both reflect the new
      // selection.
      this.RefreshChartContextMenu();

      this.RefreshSelection();
    }

    private void RefreshChartContextMenu()
    {
      ContextMenuStrip cms = this._designChart.ContextMenuStrip;
      cms.Items.Clear();
      cms.Items.AddRange(this._menuBuilder.GetContextMenuItems(this._designChart.SelectedObject));
    }

    /// <summary>
    /// Marks this close as one that should prompt when there are unapplied changes.
    /// </summary>
    private void BtnCancel_Click(object sender, EventArgs e)
    {
      this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      _showWarning = true;
      this.Close();
    }

    private void BtnOK_Click(object sender, EventArgs e)
    {
      this.DialogResult = System.Windows.Forms.DialogResult.OK;
      // Reassigning the same model only re-hooks ChartModelChanged, and ViewType is unchanged as
      // well; the form then closes with DialogResult.OK, and FormClosing asks nothing unless
      // _showWarning was set.
      Model = _model;
      ViewType = _viewType;
      this.Close();
    }

    private void BtnApply_Click(object sender, EventArgs e)
    {
      // The same no-op reassignments as OK, followed by ApplyButtonClicked when anyone subscribed.
      Model = _model;
      ViewType = _viewType;

      if (ApplyButtonClicked != null)
      {
        EventArgs args = new EventArgs();
        ApplyButtonClicked(this, args);
      }

      // Apply leaves nothing unapplied, so the button is disabled until the next change.
      HasApplicationChangedModel = false;
    }

    //******************************Start to Create Chart**************
    private void OnFormLoad(object sender, EventArgs e)
    {
      // Order matters: the chart must exist before Attach hooks it and the tree before the root
      // can be selected; selecting the root fires AfterSelect, which sets the chart selection and
      // the grid. UpdateDesignChart then shows the model, and the changed flag is cleared because
      // nothing has been edited yet, even if Model was set before showing.
      InitChart();
      Attach();
      _treeBuilder.RebuildTree(this._treeView);
      this._treeView.SelectedNode = this._treeView.Nodes[0];
      UpdateDesignChart();
      this.HasApplicationChangedModel = false;
      if (_designChart != null)
      {
        // When the first series of the first plot area is a histogram, area layout properties are
        // made read-only in the grid.
        SetAreaLayoutReadOnly(_designChart.Model, HasHistogramSeries(_designChart.Model));
      }
    }

    private void Designer_FormClosing(object sender, FormClosingEventArgs e)
    {
      if (_designChart != null)
      {
        // Layout properties are made editable again before closing, because the read-only switch
        // is made on property descriptors looked up by type rather than on this model's objects.
        SetAreaLayoutReadOnly(_designChart.Model, false);
      }

      // Asks only when there are unapplied changes and the close came from Cancel or the system
      // menu. Yes applies and raises ApplyButtonClicked, No closes discarding them, and Cancel
      // keeps the form open and clears _showWarning, so the next close needs a new trigger to ask
      // again.
      if (this.HasApplicationChangedModel && _showWarning)
      {
        DialogResult dlgResult = MessageBox.Show(Resources.SaveSettingsMsgBoxText, Resources.SaveSettingsMsgBoxCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        if (dlgResult == System.Windows.Forms.DialogResult.Yes)
        {
          Model = _model;
          ViewType = _viewType;
          if (ApplyButtonClicked != null)
          {
            EventArgs args = new EventArgs();
            ApplyButtonClicked(this, args);
          }
        }
        else if (dlgResult == System.Windows.Forms.DialogResult.Cancel)
        {
          e.Cancel = true;
          _showWarning = false;
        }
      }
    }

    private void Designer_FormClosed(object sender, FormClosedEventArgs e)
    {
      // Handlers are removed before the preview chart is disposed.
      Detach();
      this._designChart.Dispose();
    }

    //*****************Closing through the system menu asks to save changes************
    protected override void WndProc(ref Message m)
    {
      // A close from the title bar or system menu arrives as WM_SYSCOMMAND with SC_CLOSE; it is
      // marked to prompt like Cancel, and the message still goes on to the base handler.
      if (m.Msg == WM_SYSCOMMAND)
      {
        if (m.WParam.ToInt32() == SC_CLOSE)
        {
          _showWarning = true;
        }
      }
      base.WndProc(ref m);
    }

    private void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
    {
      // Selections caused by SyncTree are ignored.
      if (this._treeSyncing)
      {
        return;
      }
      // The node's tag is mapped to the object the preview chart should select through
      // ChartHelper.FindChartObject.
      object selectedObject = ChartHelper.FindChartObject(_designChart.Model, e.Node.Tag);

      this._designChart.SelectedObject = selectedObject;
      object propertyValue = ChartHelper.UnwrapChartObject(e.Node.Tag);

      // The layout read-only state is applied on the first area selection after a reset and
      // skipped afterwards until an edit resets the flag.
      if (!_allowModifyAreaLocation)
      {
        if (propertyValue is LabelArea || propertyValue is LegendArea || propertyValue is PlotArea)
        {
          SetAreaLayoutReadOnly(_designChart.Model, HasHistogramSeries(_designChart.Model));
          _allowModifyAreaLocation = true;
        }
      }
      // The grid edits the bare model object, not the tag wrapper.
      this._propertyGrid1.SelectedObject = propertyValue;
      ResetToolStrip();
    }

    /// <summary>
    /// True only when the first plot area's first series is a Pareto series; other plot areas and
    /// series are not checked. Used to lock the order of axes.
    /// </summary>
    internal bool ChartHasParetoSeries()
    {
      if (this._designChart == null || this._designChart.Model == null)
      {
        return false;
      }
      ChartModel model = this._designChart.Model;
      return ((model.PlotAreas.Count > 0)
        && (model.PlotAreas[0].Series.Count > 0)
        && (model.PlotAreas[0].Series[0] is ParetoSeries)) ;
    }

    /// <summary>
    /// The same test for a histogram series, on the given model.
    /// </summary>
    private bool HasHistogramSeries(global::FarPoint.Win.Chart.ChartModel model)
    {
      return ((model.PlotAreas.Count > 0)
        && (model.PlotAreas[0].Series.Count > 0)
        && (model.PlotAreas[0].Series[0] is HistogramSeries));
    }

    /// <summary>
    /// Applies the read-only state to the layout properties of every label, legend and plot area.
    /// </summary>
    private void SetAreaLayoutReadOnly(global::FarPoint.Win.Chart.ChartModel model, bool readOnly)
    {
      for (int i = 0; i < model.LabelAreas.Count; i++)
      {
        this.SetAreaPropertiesReadOnly(model.LabelAreas[i], model, readOnly);
      }

      for (int i = 0; i < model.LegendAreas.Count; i++)
      {
        this.SetAreaPropertiesReadOnly(model.LegendAreas[i], model, readOnly);
      }

      foreach (FarPoint.Win.Chart.PlotArea plotArea in model.PlotAreas)
      {
        this.SetAreaPropertiesReadOnly(plotArea, model, readOnly);
      }
    }

    private void SetAreaPropertiesReadOnly(object area, ChartModel model, bool readOnly)
    {
      string[] arrPropsName = null;

      // Label and legend areas lock ManualLayout, alignment, Location and Padding; plot areas lock
      // Vertical, Location and Size. The area must be one of these kinds, since arrPropsName stays
      // null otherwise.
      if (area is global::FarPoint.Win.Chart.LabelArea || area is global::FarPoint.Win.Chart.LegendArea)
      {
        arrPropsName = new string[] { "ManualLayout", "AlignmentX", "AlignmentY", "Location", "Padding" };
      }
      else if (area is global::FarPoint.Win.Chart.PlotArea)
      {
        arrPropsName = new string[] { "Vertical", "Location", "Size" };
      }

      foreach (string i in arrPropsName)
      {
        SetPropertyReadOnly(area, i, readOnly);
      }
    }

    private void SetPropertyReadOnly(object target, string propertyName, bool readOnly)
    {
      // The descriptor is looked up by type, not by instance; a missing property name, or a
      // property without ReadOnlyAttribute, is left as it is.
      PropertyDescriptor propDesc = TypeDescriptor.GetProperties(target.GetType())[propertyName];
      if (propDesc != null)
      {
        foreach (Attribute i in propDesc.Attributes)
        {
          if (i is global::System.ComponentModel.ReadOnlyAttribute)
          {
            //Workaround: Assigning values to private fields.
            FieldInfo fi = i.GetType().GetField("<IsReadOnly>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic);
            // IsReadOnly has no public setter, so the value is written into the attribute's
            // private backing field found by that name.
            fi.SetValue(i, readOnly);
            break;
          }
        }
      }
    }

    private void TreeView_NodeMouseClick(object sender, System.Windows.Forms.TreeNodeMouseClickEventArgs e)
    {
      if (e.Button == System.Windows.Forms.MouseButtons.Right)
      {
        // The clicked node is selected first because the menu's enabled states come from the
        // tree's current selection.
        this._treeView.SelectedNode = e.Node;
        // Get nearby object's ContextMenuStrip.
        System.Windows.Forms.ContextMenuStrip cms = this._menuBuilder.BuildContextMenu(e.Node);

        if (cms != null)
        {
          // Show the custom context menu
          cms.Show(this._treeView, e.X, e.Y);
        }
      }
    }

    private void TreeView_KeyDown(object sender, KeyEventArgs e)
    {
      // Delete removes the selected node through the same RemoveNode path as the toolbar.
      if (e.KeyCode == Keys.Delete)
      {
        System.Windows.Forms.TreeNode selectedNode = this._treeView.SelectedNode;
        if (selectedNode != null)
        {
          RemoveNode(selectedNode);
        }
      }
      else if (e.KeyCode == Keys.Z && ((e.Modifiers & Keys.Control) == Keys.Control))
      {
        // Ctrl+Z and Ctrl+Y go to the preview chart's undo manager, and only when it can undo or
        // redo.
        if (_designChart.UndoManager.CanUndo)
        {
          _designChart.UndoManager.Undo();
        }
      }
      else if (e.KeyCode == Keys.Y && (e.Modifiers & Keys.Control) == Keys.Control)
      {
        if (_designChart.UndoManager.CanRedo)
        {
          _designChart.UndoManager.Redo();
        }
      }
      else if ((e.KeyCode == Keys.F10 && (e.Modifiers & Keys.Shift) == Keys.Shift) || e.KeyCode == Keys.Apps)
      {
        System.Windows.Forms.TreeNode selectedNode = this._treeView.SelectedNode;
        if (selectedNode != null)
        {
          // Shift+F10 and the Apps key open the node's menu at its left edge, halfway down its
          // bounds.
          System.Windows.Forms.ContextMenuStrip cms = this._menuBuilder.BuildContextMenu(selectedNode);

          // Get ContextMenuStrip position
          int x = selectedNode.Bounds.Left;
          int y = selectedNode.Bounds.Top + (selectedNode.Bounds.Height / 2);

          if (cms != null)
          {
            // Show the custom context menu under the TreeNode.
            cms.Show(this._treeView, x, y);
          }
        }
      }
    }

    private void ChartViewButton_ButtonClick(object sender, EventArgs e)
    {
      // Clicking the button face shows the view drop-down at this form's top-left corner.
      this._toolStripSplitButtonChartView.DropDown.Show(this, new Point(0, 0));
    }

    private void View2DMenuItem_Click(object sender, EventArgs e)
    {
      // Switching view marks a change, pushes the view to the preview chart and rebuilds the Add
      // list, whose surface entry depends on the view.
      if (ViewType != ChartViewType.View2D)
      {
        ViewType = ChartViewType.View2D;
        HasApplicationChangedModel = true;
        UpdateDesignChart();
        _toolbarUpdater.UpdateAddMenu(this._treeView.SelectedNode);
      }
    }

    private void View3DMenuItem_Click(object sender, EventArgs e)
    {
      if (ViewType != ChartViewType.View3D)
      {
        ViewType = ChartViewType.View3D;
        HasApplicationChangedModel = true;
        UpdateDesignChart();
        _toolbarUpdater.UpdateAddMenu(this._treeView.SelectedNode);
      }
    }

    private void FormatMenuItem_Click(object sender, EventArgs e)
    {
      ToolStripMenuItem propertiesItem = sender as ToolStripMenuItem;
      // Items from tree menus carry a TreeNode and those from the chart menu carry the chart
      // object; both are reduced to the bare model object.
      object senderTag = propertiesItem.Tag;

      object obj = senderTag is TreeNode ? (senderTag as TreeNode).Tag : senderTag;
      obj = ChartHelper.UnwrapChartObject(obj);
      if (obj == null)
      {
        return;
      }

      // The dialog depends on the object type; each gets the preview model, the view type and the
      // selected object, and is shown modally.
      if (obj is ChartModel)
      {
        FormatChartArea formatChartArea = new FormatChartArea(_designChart.Model, _designChart.ViewType);
        PositionFormatDialog(formatChartArea);
        formatChartArea.ShowDialog();
      }
      else if (obj is LegendArea)
      {
        LegendArea selectedItem = obj as LegendArea;
        FormatLegendArea formatLegendArea = new FormatLegendArea(_designChart.Model, _designChart.ViewType, selectedItem);
        PositionFormatDialog(formatLegendArea);
        formatLegendArea.ShowDialog();
      }
      else if (obj is LabelArea)
      {
        LabelArea selectedItem = obj as LabelArea;
        FormatLabelArea formatLabelArea = new FormatLabelArea(_designChart.Model, _designChart.ViewType, selectedItem);
        PositionFormatDialog(formatLabelArea);
        formatLabelArea.ShowDialog();
      }
      else if (obj is PlotArea)
      {
        PlotArea selectedItem = obj as PlotArea;
        FormatPlotArea formatPlotArea = new FormatPlotArea(_designChart.Model, _designChart.ViewType, selectedItem);
        PositionFormatDialog(formatPlotArea);
        formatPlotArea.ShowDialog();
      }
      else if (obj is Series)
      {
        bool isChild = false;
        // A series opened from the tree counts as a child when its parent node wraps a composite
        // series; the composite is then passed to FormatSeries as well.
        if (senderTag is TreeNode)
        {
          TreeNode parentNode = ((TreeNode)senderTag).Parent;
          if (ChartHelper.UnwrapChartObject(parentNode.Tag) is ICompositeSeries)
          {
            // The data-labels dialog is picked by comparing the item's text with the data-labels
            // text the menus use.
            if (propertiesItem.Text == Resources.FormatDataLabels)
            {
              FormatDataLabel formatDataLabel = new FormatDataLabel(_designChart.Model, _designChart.ViewType, obj as Series);
              PositionFormatDialog(formatDataLabel);
              formatDataLabel.ShowDialog();
            }
            else
            {
              FormatSeries formatSeries = new FormatSeries(_designChart.Model, _designChart.ViewType, ChartHelper.UnwrapChartObject(parentNode.Tag) as ICompositeSeries, obj as Series);
              PositionFormatDialog(formatSeries);
              formatSeries.ShowDialog();
            }
            isChild = true;
          }
        }
        // Series outside a composite get the plain dialogs.
        if (!isChild)
        {
          if (propertiesItem.Text == Resources.FormatDataLabels)
          {
            FormatDataLabel formatDataLabel = new FormatDataLabel(_designChart.Model, _designChart.ViewType, obj as Series);
            PositionFormatDialog(formatDataLabel);
            formatDataLabel.ShowDialog();
          }
          else
          {
            FormatSeries formatSeries = new FormatSeries(_designChart.Model, _designChart.ViewType, obj as Series);
            PositionFormatDialog(formatSeries);
            formatSeries.ShowDialog();
          }
        }
      }
      else if (obj is SeriesInfo)
      {
        SeriesInfo selectedItem = obj as SeriesInfo;
        // PointIndex -1 is the whole series; a group, if any, is passed on as the composite.
        if (selectedItem.PointIndex == -1)
        {
          if (propertiesItem.Text == Resources.FormatDataLabels)
          {
            FormatDataLabel formatDataLabel = new FormatDataLabel(_designChart.Model, _designChart.ViewType, selectedItem.Series);
            PositionFormatDialog(formatDataLabel);
            formatDataLabel.ShowDialog();
          }
          else
          {
            FormatSeries formatSeries = null;
            if (selectedItem.SeriesGroup == null)
            {
              formatSeries = new FormatSeries(_designChart.Model, _designChart.ViewType, selectedItem.Series);
            }
            else
            {
              formatSeries = new FormatSeries(_designChart.Model, _designChart.ViewType, selectedItem.SeriesGroup as ICompositeSeries, selectedItem.Series);
            }
            PositionFormatDialog(formatSeries);
            formatSeries.ShowDialog();
          }
        }
        else
        {
          // An indexed SeriesInfo with a non-negative ExtraIndex uses that as the point index.
          // Example: ExtraIndex 3 with PointIndex 0 edits point 3; ExtraIndex -1 keeps PointIndex.
          int correctIndex = selectedItem.PointIndex;
          if (selectedItem is IndexedSeriesInfo)
          {
            IndexedSeriesInfo wsi = selectedItem as IndexedSeriesInfo;
            correctIndex = wsi.ExtraIndex >= 0 ? wsi.ExtraIndex : wsi.PointIndex;
          }
          FormatDataPoint formatDataPoint = new FormatDataPoint(_designChart.Model, _designChart.ViewType, selectedItem.Series, correctIndex);
          PositionFormatDialog(formatDataPoint);
          formatDataPoint.ShowDialog();
        }
      }
      else if (obj is Axis)
      {
        // The plot area is found by walking up from the tree node; chart-menu items carry no node
        // and get null.
        global::FarPoint.Win.Chart.PlotArea plotArea = FindParentPlotArea(senderTag as TreeNode);
        if (senderTag is TreeNode)
        {
          senderTag = ((TreeNode)senderTag).Tag;
        }

        // From the tree the axis kind comes from the AxisBinding, from the chart it comes from the
        // AxisInfo, and with neither the dialog is opened without kind or plot area.
        if (senderTag is AxisBinding)
        {
          FormatAxis formatAxis = new FormatAxis(_designChart.Model, _designChart.ViewType, obj as Axis, (senderTag as AxisBinding).AxisKind, plotArea);
          PositionFormatDialog(formatAxis);
          formatAxis.ShowDialog();
        }
        else if (senderTag is AxisInfo)
        {
          AxisInfo.AxisType parseType = AxisInfo.AxisType.Z;
          AxisInfo info = senderTag as AxisInfo;
          // Only X, Y and Z are copied; any other type value leaves Z.
          switch (info.Type)
          {
            case AxisInfo.AxisType.X:
              parseType = AxisInfo.AxisType.X;
              break;
            case AxisInfo.AxisType.Y:
              parseType = AxisInfo.AxisType.Y;
              break;
            case AxisInfo.AxisType.Z:
              parseType = AxisInfo.AxisType.Z;
              break;
            default:
              break;
          }
          FormatAxis formatAxis = new FormatAxis(_designChart.Model, _designChart.ViewType, obj as Axis, parseType, plotArea);
          PositionFormatDialog(formatAxis);
          formatAxis.ShowDialog();
        }
        else
        {
          FormatAxis formatAxis = new FormatAxis(_designChart.Model, _designChart.ViewType, obj as Axis);
          PositionFormatDialog(formatAxis);
          formatAxis.ShowDialog();
        }
      }
      // The dialogs are modal, so the grid is refreshed after the edit has finished.
      this._propertyGrid1.Refresh();
    }

    /// <summary>
    /// Walks up through parents until a node whose raw tag is a PlotArea; the tag is not unwrapped,
    /// and running past the root ends the walk with null.
    /// </summary>
    private global::FarPoint.Win.Chart.PlotArea FindParentPlotArea(TreeNode node)
    {
      if (node == null)
      {
        return null;
      }

      if (node.Tag is global::FarPoint.Win.Chart.PlotArea)
      {
        return ((global::FarPoint.Win.Chart.PlotArea)node.Tag);
      }

      return FindParentPlotArea(node.Parent);
    }

    /// <summary>
    /// Places a format dialog beside the preview chart: vertically centred in the working area,
    /// with its left edge at the screen point made from the chart's Width and Top, pulled back when
    /// it would run past the right side. Example: working area 1920x1040, dialog 400x500 and that
    /// point at x 1700 give y = (1040 - 500) / 2 = 270, and since 1700 + 400 &gt; 1920, x becomes
    /// 1520.
    /// </summary>
    private void PositionFormatDialog(RallaTecBaseDialog dialog)
    {
      //Following logic can avoid Format Dialog to cover chart area.

      Point cpo = new Point(_designChart.Width, _designChart.Top);
      Point sced = _designChart.PointToScreen(cpo);

      // SystemInformation.WorkingArea is the primary screen's working area.
      Size workingArea = SystemInformation.WorkingArea.Size;
      dialog.StartPosition = FormStartPosition.Manual;
      Size formSize = dialog.Size;
      int newWidthLocation = (workingArea.Height - formSize.Height) / 2;
      int newHeightLocation = sced.X;
      if (newHeightLocation + formSize.Width > workingArea.Width)
      {
        newHeightLocation = workingArea.Width - formSize.Width;
      }

      dialog.Location = new Point(newHeightLocation, newWidthLocation);
    }

    private void EditDataPointsButton_Click(object sender, EventArgs e)
    {
      // Acts only when the selected tree node holds a series.
      if (_treeView.SelectedNode != null && ChartHelper.UnwrapChartObject(_treeView.SelectedNode.Tag) is Series)
      {
        Series selectedItem = (Series)ChartHelper.UnwrapChartObject(_treeView.SelectedNode.Tag);
        ShowPointDataDialog(selectedItem);
      }
    }

    private void EditDataPointsMenuItem_Click(object sender, EventArgs e)
    {
      ToolStripDropDownItem senderMenuItem = sender as ToolStripDropDownItem;
      // The menu item's tag is the tree node it was built for.
      TreeNode senderTreeNode = (TreeNode)ChartHelper.UnwrapChartObject(senderMenuItem.Tag);
      if (senderTreeNode != null && ChartHelper.UnwrapChartObject(senderTreeNode.Tag) is Series)
      {
        Series selectedItem = (Series)ChartHelper.UnwrapChartObject(senderTreeNode.Tag);
        ShowPointDataDialog(selectedItem);
      }
    }

    private void ShowPointDataDialog(global::FarPoint.Win.Chart.Series series)
    {
      PointDataDialog dlg = new PointDataDialog(series);
      dlg.ShowDialog();
    }

    protected override bool ProcessDialogKey(Keys keyData)
    {
      // Escape closes the form directly and reports the key as not processed; it does not set
      // _showWarning.
      if (keyData == Keys.Escape)
      {
        this.Close();
        return false;
      }
      return base.ProcessDialogKey(keyData);
    }

    protected void RaiseDataSourceEditing(DataSourceEditingEventArgs e)
    {
      if (DataSourceEditing != null)
      {
        DataSourceEditing(this, e);
      }
    }

    //**********For Add ToolStripButton********
    private void AddButton_ButtonClick(object sender, EventArgs e)
    {
      // The Add button is disabled without a selection, so a node is assumed here. Label and
      // legend collections add an area at once, plot areas and lights open the drop-down to choose
      // a kind, axis collections add an axis, and axes open the stripe dialog. Other nodes, such
      // as composite series, do nothing on the button face and use the drop-down instead.
      TreeNode selectedNode = this._treeView.SelectedNode;
      Type nodeObjectType = ChartHelper.UnwrapChartObject(selectedNode.Tag).GetType();

      if (nodeObjectType == typeof(LabelAreaCollection))
      {
        AddLabelArea();
      }
      else if (nodeObjectType == typeof(LegendAreaCollection))
      {
        AddLegendArea();
      }
      else if (nodeObjectType == typeof(PlotAreaCollection) || nodeObjectType.IsSubclassOf(typeof(PlotArea)))
      {
        this._toolStripSplitButtonAdd.DropDown.Show();
      }
      else if (nodeObjectType == typeof(LightCollection))
      {
        this._toolStripSplitButtonAdd.DropDown.Show();
      }
      else if (nodeObjectType == typeof(ValueAxisCollection)
        || nodeObjectType == typeof(PolarRadiusAxisCollection)
        || nodeObjectType == typeof(RadarValueAxisCollection))
      {
        AddAxis(selectedNode);
      }
      else if (ChartHelper.UnwrapChartObject(selectedNode.Tag).GetType() == typeof(ValueAxis)
        || ChartHelper.UnwrapChartObject(selectedNode.Tag).GetType() == typeof(IndexAxis)
        || ChartHelper.UnwrapChartObject(selectedNode.Tag).GetType() == typeof(PolarRadiusAxis)
        || ChartHelper.UnwrapChartObject(selectedNode.Tag).GetType() == typeof(RadarValueAxis))
      {
        AddStripe(selectedNode);
      }
    }

    private void AddSeriesMenuItem_Click(object sender, EventArgs e)
    {
      ToolStripDropDownItem senderMenu = sender as ToolStripDropDownItem;
      // Marks the edit as the designer's own, so the tree is patched here rather than resynced.
      this._modelUpdating = true;
      // The menu item's tag is the plot area or composite series node the new series is added to.
      TreeNode selectedNode = (TreeNode)ChartHelper.UnwrapChartObject(senderMenu.Tag);
      try
      {
        object plotArea = ChartHelper.UnwrapChartObject(selectedNode.Tag);
        // The item text names the series kind; ChartHelper.CreateSeries turns it into a series for
        // that parent.
        global::FarPoint.Win.Chart.Series newSeries = ChartHelper.CreateSeries(plotArea, senderMenu.Text);
        this._treeBuilder.AddSeriesNode(selectedNode, newSeries);
        selectedNode.Expand();

        // Remove old y axis of pareto series and add a new y axis
        if (((newSeries).GetType() == typeof(ParetoSeries)) && plotArea is YPlotArea)
        {
          // Searches the plot area's children from the last one down, stopping before index 0, for
          // the Y value-axis collection node.
          TreeNode oldYAxisNode = null;
          for (int i = selectedNode.Nodes.Count - 1; i > 0; i--)
          {
            object obj = ChartHelper.UnwrapChartObject(selectedNode.Nodes[i].Tag);
            if (obj is ValueAxisCollection && ((ValueAxisCollection)obj).AxisInfoType == AxisInfo.AxisType.Y)
            {
              oldYAxisNode = selectedNode.Nodes[i];
              break;
            }
          }
          if (oldYAxisNode != null)
          {
            // The old collection node is dropped and rebuilt from the plot area's current YAxes,
            // so its axis nodes match the collection after the Pareto series was added.
            oldYAxisNode.Remove();
            YPlotArea ypa = plotArea as YPlotArea;
            this._treeBuilder.AddAxisCollectionNode(selectedNode, Resources.TreeNodeYValueAxis, ypa.YAxes, AxisInfo.AxisType.Y);
          }
        }

        // Adding a composite series resets every plot area for which IsFirstSeriesOfKind is true
        // to the default location and size.
        if ((newSeries) is ICompositeSeries)
        {
          foreach (PlotArea plotArea2 in this._model.PlotAreas)
          {
            if (plotArea2.IsFirstSeriesOfKind())
            {
              plotArea2.SetLayout(global::FarPoint.Win.Chart.PlotArea.defaultLocation, global::FarPoint.Win.Chart.PlotArea.defaultSize);
            }
          }
        }

        // The preview is updated before the layout read-only state is reapplied; clearing
        // _allowModifyAreaLocation makes the next area selection apply it again.
        UpdateDesignChart();         
        this._modelUpdating = false;
        this._allowModifyAreaLocation = false;

        SetAreaLayoutReadOnly(_designChart.Model, HasHistogramSeries(_designChart.Model));

        this._propertyGrid1.Refresh();
      }
      catch (NotSupportedException ne)
      {
        // A NotSupportedException raised while adding the series is shown to the user in a message
        // box.
        MessageBox.Show(ne.Message);
      }
    }

    private void AddStripeMenuItem_Click(object sender, EventArgs e)
    {
      ToolStripDropDownItem senderMenu = sender as ToolStripDropDownItem;
      TreeNode nd = (TreeNode)ChartHelper.UnwrapChartObject(senderMenu.Tag);
      AddStripe(nd);
    }

    private void AddAxisMenuItem_Click(object sender, EventArgs e)
    {
      ToolStripDropDownItem senderMenu = sender as ToolStripDropDownItem;
      TreeNode nd = (TreeNode)ChartHelper.UnwrapChartObject(senderMenu.Tag);
      AddAxis(nd);
    }

    private void AddLightMenuItem_Click(object sender, EventArgs e)
    {
      this._modelUpdating = true;
      ToolStripMenuItem senderMenu = sender as ToolStripMenuItem;
      // The item's tag is the Lights node; its LightCollection and the item text are handed to
      // ChartHelper.CreateLightByName, and the returned light gets a node.
      TreeNode nd = ChartHelper.UnwrapChartObject(senderMenu.Tag) as TreeNode;
      LightCollection lc = ChartHelper.UnwrapChartObject(nd.Tag) as LightCollection;
      Light nt = ChartHelper.CreateLightByName(lc, senderMenu.Text);
      this._treeBuilder.AddLightNode(nd, nt);
      nd.Expand();
      UpdateDesignChart();
      this._modelUpdating = false;
    }
    private void AddLabelAreaMenuItem_Click(object sender, EventArgs e)
    {
      //Level 0-1 Add Area
      AddLabelArea();
    }

    private void AddLegendAreaMenuItem_Click(object sender, EventArgs e)
    {
      //Level 0-1 Add Area
      AddLegendArea();
    }

    private void AddPlotAreaMenuItem_Click(object sender, EventArgs e)
    {
      // Reset so the layout read-only state is applied below, after which it is set true again.
      _allowModifyAreaLocation = false;

      ToolStripDropDownItem senderMenu = sender as ToolStripDropDownItem;
      this._modelUpdating = true;

      TreeNode nd = (TreeNode)ChartHelper.UnwrapChartObject(senderMenu.Tag);
      // The kind comes from the item text; the new node goes under the plot-areas node found by
      // its collection object.
      PlotArea pa = ChartHelper.CreatePlotArea(Model, senderMenu.Text);
      TreeNode ndParent = _treeBuilder.FindNode(_treeView.Nodes[0], _model.PlotAreas);
      _treeBuilder.AddPlotAreaNode(ndParent, pa);
      ndParent.Expand();
      UpdateDesignChart();

      // Applied after the preview update so the new area's layout properties follow the histogram
      // rule.
      SetAreaLayoutReadOnly(_designChart.Model, HasHistogramSeries(_designChart.Model));
      _allowModifyAreaLocation = true;

      this._modelUpdating = false;
    }

    private void AddAxis(global::System.Windows.Forms.TreeNode node)
    {
      this._modelUpdating = true;

      int nAxisId = 0;
      // ChartHelper.AddAxis adds an axis to the collection the node holds and returns its id
      // through nAxisId, which names the new node.
      FarPoint.Win.Chart.Axis newAxis = ChartHelper.AddAxis(ChartHelper.UnwrapChartObject(node.Tag), ref nAxisId);
      // Tracked for Detach; AxisChanged keeps the node caption in step with the axis id.
      this._allAxes.Add(newAxis);
      newAxis.Changed += new EventHandler(AxisChanged);
      string sAxisName = Resources.TreeNodeAxis + " " + nAxisId.ToString();

      // Value axes carry their own X/Y/Z kind; other axes get Z.
      FarPoint.Win.Chart.AxisInfo.AxisType axisType = newAxis is FarPoint.Win.Chart.ValueAxis ? ((FarPoint.Win.Chart.ValueAxis)newAxis).AxisInfoType : FarPoint.Win.Chart.AxisInfo.AxisType.Z;
      this._treeBuilder.AddTypedAxisNode(node, sAxisName, newAxis, axisType);
      node.Expand();
      UpdateDesignChart();
      this._modelUpdating = false;
    }

    private void AddStripe(global::System.Windows.Forms.TreeNode node)
    {
      global::FarPoint.Win.Chart.Design.StripeDialog stripeDialog = new global::FarPoint.Win.Chart.Design.StripeDialog();
      // Nothing happens unless the stripe dialog ends with OK.
      DialogResult result = stripeDialog.ShowDialog();

      if (result == System.Windows.Forms.DialogResult.OK) // Ok pressed
      {
        FarPoint.Win.Chart.Stripe newStripe = stripeDialog.Result;
        this._modelUpdating = true;
        FarPoint.Win.Chart.StripeCollection stripes = null;
        // The node must hold one of the four axis types that have stripes; the stripe goes into
        // that axis's collection and a node is appended for it.
        object o = ChartHelper.UnwrapChartObject(node.Tag);
        if (o is FarPoint.Win.Chart.ValueAxis)
        {
          stripes = (o as FarPoint.Win.Chart.ValueAxis).Stripes;
        }
        else if (o is FarPoint.Win.Chart.IndexAxis)
        {
          stripes = (o as FarPoint.Win.Chart.IndexAxis).Stripes;
        }
        else if (o is FarPoint.Win.Chart.PolarRadiusAxis)
        {
          stripes = (o as FarPoint.Win.Chart.PolarRadiusAxis).Stripes;
        }
        else if (o is FarPoint.Win.Chart.RadarValueAxis)
        {
          stripes = (o as FarPoint.Win.Chart.RadarValueAxis).Stripes;
        }
        stripes.Add(newStripe);

        this._treeBuilder.AddStripeNode(node, newStripe);
        node.Expand();
        UpdateDesignChart();
        this._modelUpdating = false;
      }
    }

    private void AddLegendArea()
    {
      _allowModifyAreaLocation = false;
      this._modelUpdating = true;

      // The new legend area is created with an empty text.
      FarPoint.Win.Chart.LegendArea newArea = ChartHelper.AddLegendArea(Model, String.Empty);
      // InsertLegendAreaNode below removes and re-adds this same handler, so the area ends with
      // one subscription.
      newArea.Changed += LegendAreaChanged;

      TreeNode nd = this._treeBuilder.FindNode(this._treeView.Nodes[0], this._model.LegendAreas);
      this._treeBuilder.AddLegendAreaNode(nd, newArea);

      nd.Expand();
      UpdateDesignChart();

      SetAreaLayoutReadOnly(_designChart.Model, HasHistogramSeries(_designChart.Model));
      _allowModifyAreaLocation = true;
      this._modelUpdating = false;
    }

    private void AddLabelArea()
    {
      this._allowModifyAreaLocation = false;
      this._modelUpdating = true;
      // New label areas get a default text resource.
      FarPoint.Win.Chart.LabelArea newArea = ChartHelper.AddLabelArea(Model, Resources.NewLabelAreaText);

      TreeNode nd = this._treeBuilder.FindNode(this._treeView.Nodes[0], this._model.LabelAreas);
      this._treeBuilder.AddLabelAreaNode(nd, newArea);
      nd.Expand();
      UpdateDesignChart();
      SetAreaLayoutReadOnly(_designChart.Model, HasHistogramSeries(_designChart.Model));
      this._allowModifyAreaLocation = true;
      this._modelUpdating = false;
    }

    //******************Remove()*****************
    private void DeleteButton_Click(object sender, EventArgs e)
    {
      // A null selection is handled by RemoveNode.
      TreeNode selectedNode = this._treeView.SelectedNode;
      RemoveNode(selectedNode);
    }

    private void RemoveMenuItem_Click(object sender, EventArgs e)
    {
      ToolStripDropDownItem senderMenu = sender as ToolStripDropDownItem;
      // The menu item's tag is the node to remove.
      TreeNode nd = (TreeNode)ChartHelper.UnwrapChartObject(senderMenu.Tag);
      RemoveNode(nd);
    }

    private void RemoveNode(System.Windows.Forms.TreeNode node)
    {
      // Null means nothing to remove.
      if (node == null)
      {
        return;
      }
      //there's a known bug with histogram series which do not hande events well.
      if (node.Parent != null && ChartHelper.UnwrapChartObject(node.Parent.Tag) is HistogramSeries)
      {
        return;
      }
      // Set before any model change and cleared on every exit path below.
      this._modelUpdating = true;
      object ob = ChartHelper.UnwrapChartObject(node.Tag);

      //disallow removing value axes bound to a histogram
      if (ob is ValueAxis && ChartHelper.HasHistogramOnAxis(node))
      {
        this._modelUpdating = false;
        return;
      }

      // Areas and series go through RemoveFromModel, which can record an undo step; axes, stripes
      // and lights are removed directly.
      if (ob is LegendArea || ob is LabelArea || ob is PlotArea || ob is Series)
      {
        TreeNode parentNode = node.Parent;

        if (ob is Series)
        {
          FarPoint.Win.Chart.Series obWithType = ob as FarPoint.Win.Chart.Series;
          // A series under a composite or mix series is described with its parent series as group
          // and the grandparent node's plot area; a top-level series has no group.
          if (ChartHelper.UnwrapChartObject(node.Parent.Tag) is ICompositeSeries
            || ChartHelper.UnwrapChartObject(node.Parent.Tag) is IMixSeries)
          {
            global::FarPoint.Win.Chart.Series parentSeries = ChartHelper.UnwrapChartObject(node.Parent.Tag) as Series;

            global::FarPoint.Win.Chart.PlotArea plotArea = ChartHelper.UnwrapChartObject(node.Parent.Parent.Tag) as PlotArea;
            ob = new SeriesInfo(plotArea, parentSeries, obWithType, -1);
          }
          else
          {
            global::FarPoint.Win.Chart.PlotArea plotArea = ChartHelper.UnwrapChartObject(node.Parent.Tag) as PlotArea;
            ob = new SeriesInfo(plotArea, null, obWithType, -1);
          }
        }

        // Tree tracking of the chart selection is paused while the model changes; the node is then
        // removed and a neighbour selected.
        _allowModifyAreaLocation = false;
        this._noNeedTriggerSelectionChangedEvent = true; //suspends tree view tracking the chart selection

        RemoveFromModel(ob);

        this._noNeedTriggerSelectionChangedEvent = false;
        RemoveTreeNode(node);
      }
      else
      {
        bool flag = false;

        if (ob is Axis)
        {
          // The axis is taken out of its collection; AxisChanged is removed and the axis dropped
          // from _allAxes regardless of the result.
          flag = this._treeBuilder.RemoveAxisFromModel(node.Parent, (Axis)ob);
          ((Axis)ob).Changed -= new EventHandler(AxisChanged);
          _allAxes.Remove((Axis)ob);
        }
        else if (ob is Stripe)
        {
          TreeNode pNd = node.Parent;
          // The stripe's parent node holds the axis that owns it.
          flag = this._treeBuilder.RemoveStripeFromModel(pNd, (Stripe)ob);
        }
        else if (ob is Light)
        {
          TreeNode pNd = node.Parent;
          (ChartHelper.UnwrapChartObject(pNd.Tag) as LightCollection).Remove((global::FarPoint.Win.Chart.Light)ob);
          // The light's parent node holds its LightCollection.
          flag = true;
        }

        // The node is removed only when the model removal succeeded.
        if (flag)
        {
          RemoveTreeNode(node);
        }
      }

      // If removal left nothing selected, the chart selection, toolbar and grid are cleared as
      // well.
      if (_treeView.SelectedNode == null)
      {
        _designChart.SelectedObject = null;
        ResetToolStrip();
        this._propertyGrid1.SelectedObject = null;
      }
      this._modelUpdating = false;
    }

    private void RemoveFromModel(object item)
    {
      // Without undo support the object is removed from its collection directly; with it a
      // DeleteUndoAction performs the removal so it can be undone, Model_UndoComplete then putting
      // the node back.
      if (!_designChart.AllowUndo)
      {
        if (item is LabelArea)
        {
          _designChart.Model.LabelAreas.Remove((LabelArea)item);
        }
        else if (item is LegendArea)
        {
          _designChart.Model.LegendAreas.Remove((LegendArea)item);
        }
        else if (item is PlotArea)
        {
          _designChart.Model.PlotAreas.Remove((PlotArea)item);
        }
        else if (item is SeriesInfo)
        {
          SeriesInfo si = item as SeriesInfo;
          // A series without a group is removed from its plot area, a target that is itself a
          // composite is removed from the plot area, and otherwise the series is removed from its
          // parent composite.
          if (si.SeriesGroup == null)
          {
            global::FarPoint.Win.Chart.PlotArea p = si.PlotArea;
            p.Series.Remove(si.Series);
          }
          else if (si.TargetObject is ICompositeSeries)
          {
            si.PlotArea.Series.Remove(si.TargetObject);
          }
          else
          {
            ICompositeSeries parentCs = si.SeriesGroup as ICompositeSeries;
            parentCs.Series.Remove(si.Series);
          }
        }
      }
      else
      {
        _designChart.UndoManager.PerformUndoAction(new DeleteUndoAction(_designChart.Model, item));
      }

      if (this.Cursor != Cursors.Default)
      {
        this.Cursor = Cursors.Default;
      }

      // Removing a series resets _allowModifyAreaLocation so the next area selection reapplies the
      // layout read-only state.
      if (item is SeriesInfo)
      {
        this._allowModifyAreaLocation = false;
      }
    }

    private void RemoveTreeNode(System.Windows.Forms.TreeNode node)
    {
      TreeNode parentNode = node.Parent;
      // The root has no parent and is never removed.
      if (parentNode == null)
      {
        return;
      }

      //series's selection should be on top of LightCollection
      if (ChartHelper.UnwrapChartObject(parentNode.Tag) is PlotArea && ChartHelper.UnwrapChartObject(node.Tag) is Series)
      {
        //Step 1 find LightCollection index.
        int nLightCollectionIndex = 0;
        // Counts the series nodes, which all come before the Lights node.
        foreach (TreeNode t in parentNode.Nodes)
        {
          if (ChartHelper.UnwrapChartObject(t.Tag) is LightCollection)
          {
            break;
          }
          nLightCollectionIndex++;
        }

        //Step 2 Find the remaining series
        if (node.Index < nLightCollectionIndex - 1)
        {
          // The next selection is chosen before removal so it stays among the plot area's series.
          // Example: series at 0, 1 and 2 with Lights at 3: removing 1 selects 2, removing 2
          // selects 1, and removing a single series at 0 selects the plot area node.
          this._treeView.SelectedNode = parentNode.Nodes[node.Index + 1];
        }
        else if (node.Index > 0)
        {
          this._treeView.SelectedNode = parentNode.Nodes[node.Index - 1];
        }
        else
        {
          this._treeView.SelectedNode = parentNode;
        }
      }
      else if (node.Index == parentNode.Nodes.Count - 1 && parentNode.Nodes.Count > 1)
      {
        // Elsewhere, removing the last of several children selects the one before it.
        this._treeView.SelectedNode = parentNode.Nodes[parentNode.Nodes.Count - 2];
      }
      parentNode.Nodes.Remove(node);
    }

    //***************3D Graph Manipulation(Rotation)********
    private void ElevationUpButton_Repeated(object sender, EventArgs e)
    {
      // One degree per Repeated call, up to 90. With one plot area it changes regardless of
      // selection; with several only a selected plot area node is changed. Example: 89 goes to 90,
      // and further calls keep 90.
      this._modelUpdating = true;

      if (this._model.PlotAreas.Count == 1)
      {
        if (this._model.PlotAreas[0].Elevation >= 90.0f)
        {
          this._model.PlotAreas[0].Elevation = 90.0f;
        }
        else
        {
          this._model.PlotAreas[0].Elevation += 1.0f;
        }
      }
      else if (this._model.PlotAreas.Count > 1)
      {
        TreeNode tn = this._treeView.SelectedNode;
        // IsSubclassOf requires the node to hold a type derived from PlotArea.
        if (tn != null && ChartHelper.UnwrapChartObject(tn.Tag).GetType().IsSubclassOf(typeof(PlotArea)))
        {
          if (((PlotArea)ChartHelper.UnwrapChartObject(tn.Tag)).Elevation >= 90.0f)
          {
            ((PlotArea)ChartHelper.UnwrapChartObject(tn.Tag)).Elevation = 90.0f;
          }
          else
          {
            ((PlotArea)ChartHelper.UnwrapChartObject(tn.Tag)).Elevation += 1.0f;
          }
        }
      }
      this._propertyGrid1.Refresh();
      UpdateDesignChart();
      this._modelUpdating = false;
    }

    private void ElevationDownButton_Repeated(object sender, EventArgs e)
    {
      // The same scheme downward, to -90.
      this._modelUpdating = true;
      if (this._model.PlotAreas.Count == 1)
      {
        if (this._model.PlotAreas[0].Elevation <= -90.0f)
        {
          this._model.PlotAreas[0].Elevation = -90.0f;
        }
        else
        {
          this._model.PlotAreas[0].Elevation -= 1.0f;
        }
      }
      else if (this._model.PlotAreas.Count > 1)
      {
        TreeNode tn = this._treeView.SelectedNode;
        if (tn != null && ChartHelper.UnwrapChartObject(tn.Tag).GetType().IsSubclassOf(typeof(PlotArea)))
        {
          if (((PlotArea)ChartHelper.UnwrapChartObject(tn.Tag)).Elevation <= -90.0f)
          {
            ((PlotArea)ChartHelper.UnwrapChartObject(tn.Tag)).Elevation = -90.0f;
          }
          else
          {
            ((PlotArea)ChartHelper.UnwrapChartObject(tn.Tag)).Elevation -= 1.0f;
          }
        }
      }
      this._propertyGrid1.Refresh();
      UpdateDesignChart();
      this._modelUpdating = false;

    }

    private void RotateLeftButton_Repeated(object sender, EventArgs e)
    {
      // Rotation steps by one degree down to -180, with the same selection rule.
      this._modelUpdating = true;

      if (this._model.PlotAreas.Count == 1)
      {
        if (this._model.PlotAreas[0].Rotation <= -180.0f)
        {
          this._model.PlotAreas[0].Rotation = -180.0f;
        }
        else
        {
          this._model.PlotAreas[0].Rotation -= 1.0f;
        }
      }
      else if (this._model.PlotAreas.Count > 1)
      {
        TreeNode tn = this._treeView.SelectedNode;
        if (tn != null && ChartHelper.UnwrapChartObject(tn.Tag).GetType().IsSubclassOf(typeof(PlotArea)))
        {
          if (((PlotArea)ChartHelper.UnwrapChartObject(tn.Tag)).Rotation <= -180.0f)
          {
            ((PlotArea)ChartHelper.UnwrapChartObject(tn.Tag)).Rotation = -180.0f;
          }
          else
          {
            ((PlotArea)ChartHelper.UnwrapChartObject(tn.Tag)).Rotation -= 1.0f;
          }
        }
      }
      this._propertyGrid1.Refresh();
      UpdateDesignChart();
      this._modelUpdating = false;
    }

    private void RotateRightButton_Repeated(object sender, EventArgs e)
    {
      // Rotation steps by one degree up to 180.
      this._modelUpdating = true;

      if (this._model.PlotAreas.Count == 1)
      {
        if (this._model.PlotAreas[0].Rotation >= 180.0f)
        {
          this._model.PlotAreas[0].Rotation = 180.0f;
        }
        else
        {
          this._model.PlotAreas[0].Rotation += 1.0f;
        }
      }
      else if (this._model.PlotAreas.Count > 1)
      {
        TreeNode tn = this._treeView.SelectedNode;
        if (tn != null && ChartHelper.UnwrapChartObject(tn.Tag).GetType().IsSubclassOf(typeof(PlotArea)))
        {
          if (((PlotArea)ChartHelper.UnwrapChartObject(tn.Tag)).Rotation >= 180.0f)
          {
            ((PlotArea)ChartHelper.UnwrapChartObject(tn.Tag)).Rotation = 180.0f;
          }
          else
          {
            ((PlotArea)ChartHelper.UnwrapChartObject(tn.Tag)).Rotation += 1.0f;
          }
        }
      }
      this._propertyGrid1.Refresh();
      UpdateDesignChart();
      this._modelUpdating = false;
    }
    //*********Move()Layer**********

    private void MoveUpButton_Click(Object sender, EventArgs e)
    {
      // Moves the selected item one place up in its model collection and in the tree; the button
      // is enabled only when the item is not first, as UpdateMoveButtons decides.
      System.Windows.Forms.TreeNode nd = this._treeView.SelectedNode;
      this._modelUpdating = true;
      if (nd != null)
      {
        object objValue = ChartHelper.UnwrapChartObject(nd.Tag);
        if (objValue.GetType().IsSubclassOf(typeof(PlotArea)))
        {
          MoveNodeUp(nd, this._model.PlotAreas);
        }
        if (objValue.GetType() == typeof(LabelArea))
        {
          MoveNodeUp(nd, this._model.LabelAreas);
        }
        if (objValue.GetType() == typeof(LegendArea))
        {
          MoveNodeUp(nd, this._model.LegendAreas);
        }
        else if (objValue.GetType().IsSubclassOf(typeof(Series)))
        {
          TreeNode prtTNode = nd.Parent;
          // The parent node's object, a plot area or composite series, exposes its members through
          // a property named Series, read by reflection.
          PropertyInfo pi = ChartHelper.UnwrapChartObject(prtTNode.Tag).GetType().GetProperty("Series");
          if (pi != null)
          {
            object parentJSeries = pi.GetValue(ChartHelper.UnwrapChartObject(prtTNode.Tag), null);
            MoveNodeUp(nd, parentJSeries);
          }
        }
        else if (objValue.GetType() == typeof(Stripe))
        {
          TreeNode prtTNode = nd.Parent;
          // Stripes are reached through the parent axis's Stripes property.
          PropertyInfo pi = ChartHelper.UnwrapChartObject(prtTNode.Tag).GetType().GetProperty(StripesPropertyName);
          if (pi != null)
          {
            object preParentJStrp = pi.GetValue(ChartHelper.UnwrapChartObject(prtTNode.Tag), null);
            MoveNodeUp(nd, preParentJStrp);
          }
        }
        else if (objValue.GetType() == typeof(ValueAxis)
          || objValue.GetType() == typeof(PolarRadiusAxis)
          || objValue.GetType() == typeof(RadarValueAxis))
        {
          // An axis node's parent holds the axis collection itself.
          object preParentJAxis = ChartHelper.UnwrapChartObject(nd.Parent.Tag);
          MoveNodeUp(nd, preParentJAxis);
        }
      }
      this._modelUpdating = false;
    }

    //move down
    private void MoveDownButton_Click(Object sender, EventArgs e)
    {
      // Mirror of MoveUpButton_Click, moving one place down.
      this._modelUpdating = true;
      System.Windows.Forms.TreeNode nd = this._treeView.SelectedNode;
      if (nd != null)
      {
        object objValue = ChartHelper.UnwrapChartObject(nd.Tag);
        if (objValue.GetType().IsSubclassOf(typeof(PlotArea)))
        {
          MoveNodeDown(nd, this._model.PlotAreas);
        }
        if (objValue.GetType() == typeof(LabelArea))
        {
          MoveNodeDown(nd, this._model.LabelAreas);
        }
        if (objValue.GetType() == typeof(LegendArea))
        {
          MoveNodeDown(nd, this._model.LegendAreas);
        }
        else if (objValue.GetType().IsSubclassOf(typeof(Series)))
        {
          TreeNode prtTNode = nd.Parent;
          PropertyInfo pi = ChartHelper.UnwrapChartObject(prtTNode.Tag).GetType().GetProperty("Series");
          if (pi != null)
          {
            object parentJSeries = pi.GetValue(ChartHelper.UnwrapChartObject(prtTNode.Tag), null);
            MoveNodeDown(nd, parentJSeries);
          }
        }
        else if (objValue.GetType() == typeof(Stripe))
        {
          TreeNode prtTNode = nd.Parent;
          PropertyInfo pi = ChartHelper.UnwrapChartObject(prtTNode.Tag).GetType().GetProperty(StripesPropertyName);
          if (pi != null)
          {
            object preParentJStrp = pi.GetValue(ChartHelper.UnwrapChartObject(prtTNode.Tag), null);
            MoveNodeDown(nd, preParentJStrp);
          }
        }
        else if (objValue.GetType() == typeof(ValueAxis)
          || objValue.GetType() == typeof(PolarRadiusAxis)
          || objValue.GetType() == typeof(RadarValueAxis))
        {
          object preParentJAxis = ChartHelper.UnwrapChartObject(nd.Parent.Tag);
          MoveNodeDown(nd, preParentJAxis);
        }
      }
      this._modelUpdating = false;
    }

    private void MoveNodeUp(System.Windows.Forms.TreeNode node, object collection)
    {
      System.Windows.Forms.TreeNode parentNode = node.Parent;
      int nIdx = ChartHelper.IndexOfItem(ChartHelper.UnwrapChartObject(node.Tag), (System.Collections.IEnumerable)collection);

      // The model move calls RemoveAt and Insert by name because the collections come in several
      // types. Example: an item at index 2 is removed and inserted at 1, trading places with the
      // item that was there.
      collection.GetType().InvokeMember(RemoveAtMethodName, BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.Instance, null, collection, new object[] { nIdx }, CultureInfo.CurrentCulture);
      collection.GetType().InvokeMember(InsertMethodName, BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.Instance, null, collection, new object[] { nIdx - 1, ChartHelper.UnwrapChartObject(node.Tag) }, CultureInfo.CurrentCulture);

      // The tree node moves the same way; removing it loses the selection, so it is selected again
      // at the end.
      int idx = parentNode.Nodes.IndexOf(node);
      parentNode.Nodes.Remove(node);
      parentNode.Nodes.Insert(idx - 1, node);
      UpdateDesignChart();
      this._treeView.SelectedNode = node;

    }

    private void MoveNodeDown(System.Windows.Forms.TreeNode node, object collection)
    {
      System.Windows.Forms.TreeNode parentNode = node.Parent;
      // Mirror of MoveNodeUp, inserting at index plus one.
      int nIdx = ChartHelper.IndexOfItem(ChartHelper.UnwrapChartObject(node.Tag), (System.Collections.IEnumerable)collection);

      collection.GetType().InvokeMember(RemoveAtMethodName, BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.Instance, null, collection, new object[] { nIdx }, CultureInfo.CurrentCulture);
      collection.GetType().InvokeMember(InsertMethodName, BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.Instance, null, collection, new object[] { nIdx + 1, ChartHelper.UnwrapChartObject(node.Tag) }, CultureInfo.CurrentCulture);

      int idx = parentNode.Nodes.IndexOf(node);
      parentNode.Nodes.Remove(node);
      parentNode.Nodes.Insert(idx + 1, node);
      UpdateDesignChart();
      this._treeView.SelectedNode = node;
    }

    //*************************Property Grid Callback Function****************
    private void PropertyGrid_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
    {
      Object objPG = this._propertyGrid1.SelectedObject;
      // A change to a label area's Text recaptions its tree node; every change is pushed to the
      // preview chart and the grid refreshed.
      if (objPG is FarPoint.Win.Chart.LabelArea
        && (e.ChangedItem.PropertyDescriptor.Name == TextPropertyName))
      {
        //-----When Change LabelArea Text Item-----
        FarPoint.Win.Chart.LabelArea labArea = objPG as FarPoint.Win.Chart.LabelArea;
        TreeNode t_labAreaNode = this._treeBuilder.FindNode(this._treeView.Nodes[0], labArea);
        if (t_labAreaNode != null)
        {
          t_labAreaNode.Text = Resources.ContextMenuTextLabelArea + ": " + ((string)e.ChangedItem.Value).ToString(CultureInfo.CurrentCulture);
        }
      }
      UpdateDesignChart();
      this._propertyGrid1.Refresh();
    }

    private void UpdateDesignChart()
    {
      // Hands the model and view type to the preview chart, which must already exist, so this is
      // used from Load on.
      this._designChart.Model = this._model;
      this._designChart.Dock = DockStyle.Fill;
      this._designChart.ViewType = this._viewType;
    }

    //--------Item's Index in ImageList
    private static int GetSeriesImageIndex(System.Type seriesType)
    {
      // Maps an exact series type to its tree icon index; types not listed, subclasses included,
      // get 0.
      if (seriesType == typeof(LineSeries) || seriesType == typeof(XYLineSeries) || seriesType == typeof(XYZLineSeries) || seriesType == typeof(HistogramLine))
      {
        return 11;
      }
      if (seriesType == typeof(StackedLineSeries))
      {
        return 16;
      }
      if (seriesType == typeof(PointSeries) || seriesType == typeof(XYPointSeries) || seriesType == typeof(XYZPointSeries))
      {
        return 13;
      }
      if (seriesType == typeof(StackedPointSeries))
      {
        return 17;
      }
      if (seriesType == typeof(BarSeries) || seriesType == typeof(HistogramBar))
      {
        return 19;
      }
      if (seriesType == typeof(ClusteredBarSeries))
      {
        return 21;
      }
      if (seriesType == typeof(StackedBarSeries))
      {
        return 15;
      }
      if (seriesType == typeof(HighLowBarSeries))
      {
        return 9;
      }
      if (seriesType == typeof(HighLowCloseSeries))
      {
        return 10;
      }
      if (seriesType == typeof(OpenHighLowCloseSeries))
      {
        return 12;
      }
      if (seriesType == typeof(CandlestickSeries))
      {
        return 20;
      }
      if (seriesType == typeof(AreaSeries))
      {
        return 18;
      }
      if (seriesType == typeof(StackedAreaSeries))
      {
        return 14;
      }
      if (seriesType == typeof(HighLowAreaSeries))
      {
        return 8;
      }
      if (seriesType == typeof(XYBubbleSeries))
      {
        return 22;
      }
      if (seriesType == typeof(XYZSurfaceSeries))
      {
        return 40;
      }
      if (seriesType == typeof(PolarLineSeries))
      {
        return 28;
      }
      if (seriesType == typeof(PolarPointSeries))
      {
        return 29;
      }
      if (seriesType == typeof(PolarAreaSeries))
      {
        return 27;
      }
      if (seriesType == typeof(RadarLineSeries))
      {
        return 30;
      }
      if (seriesType == typeof(RadarPointSeries))
      {
        return 26;
      }
      if (seriesType == typeof(RadarAreaSeries))
      {
        return 31;
      }
      if (seriesType == typeof(PieSeries))
      {
        return 32;
      }
      if (seriesType == typeof(TreemapSeries))
      {
        return 41;
      }
      if ((seriesType == typeof(ClusteredBoxWhiskerSeries)) || (seriesType == typeof(BoxWhiskerSeries)))
      {
        return 42;
      }
      if (seriesType == typeof(FunnelSeries))
      {
        return 43;
      }
      if (seriesType == typeof(ParetoSeries))
      {
        return 44;
      }
      if (seriesType == typeof(HistogramSeries))
      {
        return 45;
      }
      if (seriesType == typeof(WaterfallSeries))
      {
        return 46;
      }
      if (seriesType == typeof(SunburstSeries))
      {
        return 47;
      }
      return 0;
    }

    #region Save And Load Function
    private void SaveButton_Click(object sender, EventArgs e)
    {
      // FilterIndex is 1-based: 1 is XML and 2 is binary.
      System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
      dlg.Filter = "Xml files (*.xml)|*.xml|Binary files (*.bin)|*.bin";
      System.Windows.Forms.DialogResult result = dlg.ShowDialog();
      if (result == System.Windows.Forms.DialogResult.OK)
      {
        try
        {
          this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
          if (dlg.FilterIndex == 1)//Xml files for templates (*.xml)...
          {
            using (FileStream fileStream = new FileStream(dlg.FileName, System.IO.FileMode.Create))
            {
              // XML goes through the preview chart's template format.
              _designChart.SaveToTemplate(fileStream);
              fileStream.Close();
            }
          }
          else if (dlg.FilterIndex == 2)//Binary (.bin)
          {
            using (FileStream fileStream = new FileStream(dlg.FileName, System.IO.FileMode.Create))
            {
              // Binary data, which the open reads once its data contract read of one object fails.
              BinaryFormatter serializer = new BinaryFormatter();
              // Model and view type are written as two objects in a row; OpenButton_Click reads
              // them back in the same order.
              serializer.Serialize(fileStream, _designChart.Model);
              serializer.Serialize(fileStream, _designChart.ViewType);

              fileStream.Close();
            }
          }
        }
        catch
        {
          // Any failure is shown as a generic save error.
          MessageBox.Show(Resources.SaveFileErrorMessage, Resources.SaveFileTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
          this.Cursor = Cursors.Default;
        }
      }
    }

    private void OpenButton_Click(object sender, EventArgs e)
    {
      OpenFileDialog loadModelDlg = new OpenFileDialog();
      loadModelDlg.Filter = "Xml files (*.xml)|*.xml|Binary files (*.bin)|*.bin";
      DialogResult dlgResult = loadModelDlg.ShowDialog();
      // The wait cursor is set even if the dialog is cancelled and is reset at the end.
      this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
      // Marks a successful load; only then are undo history, event and preview updated.
      bool hasChanged = false;

      if (dlgResult == System.Windows.Forms.DialogResult.OK)
      {
        try
        {
          using (FileStream fileStream2 = new FileStream(loadModelDlg.FileName, System.IO.FileMode.Open))
          {
            if (loadModelDlg.FilterIndex == 1)
            {
              // The template is loaded into the preview chart and adopted if the model or view
              // type it produced differs; if neither differs, the file is rejected.
              _designChart.LoadFromTemplate(fileStream2);
              if (this.Model != _designChart.Model || this.ViewType != _designChart.ViewType)
              {
                // Assigning Model rebuilds the tree and selects its root, since the preview chart
                // exists by now.
                Model = _designChart.Model;
                ViewType = _designChart.ViewType;
                hasChanged = true;
              }
              else
              {
                throw new ArgumentException(Resources.ExceptionInvalidFile);
              }
            }
            else if (loadModelDlg.FilterIndex == 2) //Binary (.bin)...
            {
              object deserializationObject = null;
              bool hasLoad = false;
              // A data-contract read is tried first, with the resolver from the spreadsheet
              // serialization helper; it expects the model followed by the view type.
              System.Runtime.Serialization.DataContractSerializer deserializer1 = new System.Runtime.Serialization.DataContractSerializer(typeof(object),
                                                                              new DataContractSerializerSettings { DataContractResolver = GrapeCity.Spreadsheet.SpreadSerializerHelper.DataContractResolver });
              try
              {
                deserializationObject = deserializer1.ReadObject(fileStream2);
                if (deserializationObject != null)
                {
                  Model = new ChartModel((ChartModel)deserializationObject);
                  ViewType = (ChartViewType)deserializer1.ReadObject(fileStream2);
                  hasChanged = true;
                }
                // Once the data-contract read gets through, the binary fallback is skipped, even
                // when it produced null.
                hasLoad = true;
              }
              catch (Exception)
              {
                //If not a DataContractSerializer file, load it as binary data.
                fileStream2.Seek(0, System.IO.SeekOrigin.Begin);
              }

              // Otherwise the rewound stream is read with BinaryFormatter in the same two-object
              // order SaveButton_Click writes.
              if (!hasLoad)
              {
                BinaryFormatter serializer = new BinaryFormatter();
                deserializationObject = serializer.Deserialize(fileStream2);
                if (deserializationObject != null)
                {
                  Model = new ChartModel((ChartModel)deserializationObject);
                  ViewType = (ChartViewType)serializer.Deserialize(fileStream2);
                  hasChanged = true;
                }
              }
            }
            else
            {
              // A filter index other than 1 or 2 is rejected.
              throw new ArgumentException(Resources.ExceptionInvalidFileType);
            }
          }
        }
        catch
        {
          // Any failure, the rejections above included, ends in the generic open error and leaves
          // hasChanged as it was when the failure happened.
          MessageBox.Show(Resources.OpenFileErrorMessage, Resources.OpenFileTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        
        if (hasChanged)
        {
          //Update Model method should be in order
          _designChart.UndoManager.Clear();
          // After the undo history is cleared, so undo cannot reach back past the load,
          // subscribers are told about the new model before the toolbar and preview are refreshed.
          OnChartModelLoaded(this, new ChartModelLoadedEventArgs(Model));
          ResetToolStrip();
          UpdateDesignChart();
        }
      }
      this.Cursor = System.Windows.Forms.Cursors.Default;
    }

    private void OnChartModelLoaded(object sender, ChartModelLoadedEventArgs e)
    {
      if (ChartModelLoaded != null)
      {
        ChartModelLoaded(this, e);
      }
    }
    #endregion

    /// <summary>
    /// Localized series name by exact type, else the type name.
    /// </summary>
    private static string GetSeriesName(global::System.Type seriesType)
    {
      if (ChartResourceMaps.SeriesNames.ContainsKey(seriesType))
      {
        return ChartResourceMaps.SeriesNames[seriesType];
      }

      return seriesType.Name;
    }

    /// <summary>
    /// The same lookup for plot area names.
    /// </summary>
    private static string GetPlotAreaName(global::System.Type baseType)
    {
      if (ChartResourceMaps.PlotAreaNames.ContainsKey(baseType))
      {
        return ChartResourceMaps.PlotAreaNames[baseType];
      }

      return baseType.Name;
    }

    private void AxisChanged(object sender, EventArgs e)
    {
      // Recaptions the node of a changed value, polar radius or radar value axis with its current
      // id; id 2 gives the axis text followed by " 2". Axes without a node are ignored.
      ValueAxis vAx = sender as ValueAxis;
      if (vAx != null)
      {
        TreeNode nd = this._treeBuilder.FindNode(this._treeView.Nodes[0], vAx);
        if (nd != null)
        {
          nd.Text = Resources.TreeNodeAxis + " " + vAx.AxisId.ToString(CultureInfo.CurrentCulture);
        }
      }

      PolarRadiusAxis prAx = sender as PolarRadiusAxis;
      if (prAx != null)
      {
        TreeNode nd = this._treeBuilder.FindNode(this._treeView.Nodes[0], prAx);
        if (nd != null)
        {
          nd.Text = Resources.TreeNodeAxis + " " + prAx.AxisId.ToString(CultureInfo.CurrentCulture);
        }
      }

      RadarValueAxis raAx = sender as RadarValueAxis;
      if (raAx != null)
      {
        TreeNode nd = this._treeBuilder.FindNode(this._treeView.Nodes[0], raAx);
        if (nd != null)
        {
          nd.Text = Resources.TreeNodeAxis + " " + raAx.AxisId.ToString(CultureInfo.CurrentCulture);
        }
      }
    }

    private void LegendAreaChanged(object sender, EventArgs e)
    {
      LegendArea area = sender as LegendArea;
      TreeNode nd = this._treeBuilder.FindNode(this._treeView.Nodes[0], area);
      if (nd != null)
      {
        string newText = Resources.ContextMenuTextLegendArea + " " + area.LegendAreaId.ToString(CultureInfo.CurrentCulture);
        // The node is only recaptioned, with repainting held off, when the id-based text actually
        // changed.
        if (newText != nd.Text)
        {
          _treeView.BeginUpdate();
          nd.Text = newText;
          _treeView.EndUpdate();
        }
      }
    }

    // Remembers the focused control so that focus can be restored after the splitter is moved.
    private void SplitContainer_MouseDown(object sender, MouseEventArgs e)
    {
      _sender = getFocusedAndVisibleControl(this.Controls);
    }

    /// <summary>
    /// Descends along ContainsFocus to the control that has focus; null when none in this
    /// collection has it.
    /// </summary>
    private System.Windows.Forms.Control getFocusedAndVisibleControl(System.Windows.Forms.Control.ControlCollection controls)
    {
      foreach (Control control in controls)
      {
        if (control.Focused) return control;
        if (control.ContainsFocus) return getFocusedAndVisibleControl(control.Controls);
      }
      return null;
    }

    private void SplitContainer_MouseUp(object sender, MouseEventArgs e)
    {
      if (_sender != null)
      {
        _sender.Focus();
        _sender = null;
      }
    }

    private void LoadSingleColorImages(MultiScalingImageListResourcesManager imageListHolder)
    {
      foreach (var imageName in _resources)
      {
        // Each name gets the resource prefix and is loaded from this assembly, not the one
        // defining RallaTec.
        string imagePath = _imagesPathPrefix + imageName;

        imageListHolder.AddImage(System.Reflection.Assembly.GetExecutingAssembly(), imagePath);
      }
    }

    protected override void ScaleControl(System.Drawing.SizeF factor, BoundsSpecified specified)
    {
      // The width factor picks the image list; it is stored before base scaling runs.
      _multiScalingFactor = factor.Width;
      _defaultImageList = _imageListHolder.GetImageList(_multiScalingFactor);
      base.ScaleControl(factor, specified);
    }

    internal bool CanEditDataPoint()
    {
      // Data-point editing needs a selected series node, the AllowEditDataPoint option, a series
      // kind that is not a composite, stacked, clustered or mix series, and no data source behind
      // the series.
      bool dpAllowed = false;
      if (_treeView.SelectedNode != null && AllowEditDataPoint)
      {
        object selectNodeObj = ChartHelper.UnwrapChartObject(_treeView.SelectedNode.Tag);
        if (selectNodeObj is Series
          && !(selectNodeObj is ClusteredBarSeries || selectNodeObj is StackedBarSeries) // Excluding ClusteredBarSeries.
          && !(selectNodeObj is StackedLineSeries || selectNodeObj is StackedAreaSeries) // Excluding StackedLineSeries and StackedAreaSeries
          && !(selectNodeObj is StackedPointSeries) // Excluding StackedPointSeries
          && !(selectNodeObj is IMixSeries) // Excluding MixOHCSeries and MixHLCSeries.
          && !(selectNodeObj is ClusteredBoxWhiskerSeries) // Excluding ClusteredBoxWhiskerSeries.
          && !(selectNodeObj is ICompositeSeries) // Excluding composite series.
          )
        {
          // Series bound to a data source are excluded.
          dpAllowed = ! ChartHelper.HasDataSource(selectNodeObj as Series);
        }
      }
      return dpAllowed;
    }

    internal bool CanDeleteSelected()
    {
      // Deletion is allowed unless the selection is a histogram bar or line series or a value axis
      // that a histogram is bound to; no selection also counts as allowed.
      bool isAllowed = true;
      if (_treeView.SelectedNode != null)
      {
        var nameObj = ChartHelper.UnwrapChartObject(_treeView.SelectedNode.Tag);
        if ((nameObj is HistogramBar) || (nameObj is HistogramLine))
        {
          isAllowed = false;
        }
        else if ((nameObj is ValueAxis) && ChartHelper.HasHistogramOnAxis(_treeView.SelectedNode))
        {
          isAllowed = false;
        }
      }
      return isAllowed;
    }


  }
}
