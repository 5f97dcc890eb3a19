/*
 * Runs a modal dialog where the user picks a chart type from icons sorted into categories, and
 * hands back a ChartModel and a view type for that choice. An XML document is parsed by
 * OnConfigurationChanged: the Configuration property if set, otherwise the one embedded in the
 * assembly. It fills the left category list, one list view group per category, two icon lists, and
 * several parallel lists keyed by item position. Selection handlers keep the category list and the
 * list view in step. OK, or a click on an item, looks up the model by the selected index and
 * closes the dialog. GetModelName maps an existing plot area and series back to a ChartType name,
 * and the static GetChartModel loads one model by ChartType from the embedded document.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using FarPoint.Win.DPISupporting;
using System.Xml;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// Acts as an application message filter only while the form is active: Activated adds it and
    /// Deactivate removes it, so PreFilterMessage forwarding applies only while this dialog is in
    /// the foreground.
    /// </summary>
    public class InsertChart : Form, IMessageFilter
    {
        private const string defaultConfigurationFile = "InsertChart.xml";
        private const ChartViewType defaultChartViewType = ChartViewType.View2D;

        /// <summary>
        /// Attribute names on the root element that style the category list and the list view
        /// headers; OnConfigurationChanged converts each value from an invariant string to a Font
        /// or Color.
        /// </summary>
        private const string LeftSideTextFontXml = "LeftSideTextFont";
        private const string LeftSideTextColorXml = "LeftSideTextColor";
        private const string RightSideHeaderTextFontXml = "RightSideHeaderTextFont";
        private const string RightSideHeaderTextColorXml = "RightSideHeaderTextColor";
        private const string RightSideHeaderBackColorXml = "RightSideHeaderBackColor";

        /// <summary>
        /// Names for the Categories section: each child is a category with text and image
        /// attributes, and its children are chart type entries with tooltipText, image and source
        /// attributes.
        /// </summary>
        private const string CategoriesElementXml = "Categories";
        private const string TextAttributeXml = "text";
        private const string ImageAttributeXml = "image";
        private const string TooltipTextAttributeXml = "tooltipText";

        /// <summary>
        /// Names used in the ChartModels section, where each child element is a serialized
        /// ChartModel carrying an id and a ChartViewType attribute; GetChartModel also matches the
        /// element name ChartModel.
        /// </summary>
        private const string ChartModelsElementXml = "ChartModels";
        private const string IdAttributeXml = "id";
        private const string ChartViewTypeAttributeXml = "ChartViewType";
        private const string SourceAttributeXml = "source";
        private const string DefaultItemText = "a";
        
        private const string ResourcePathDefault = "FarPoint.Win.Chart.Source.Dialogs.Resources.";
        private const string InsertChartFilePathDefault = "FarPoint.Win.Chart.Source.Dialogs.Source.InsertChart.xml";
        private const string Prefix_AssemblyResources = "res://";
        
        /// <summary>
        /// Set while PreFilterMessage forwards a message, so that a forwarded copy coming back
        /// through the filter is not forwarded again.
        /// </summary>
        private bool pbSendingMessage;
        /// <summary>
        /// Ids from the ChartModels section in document order; index i lines up with _type[i] and
        /// _models[i], and the code also indexes this list with the list view's selected index.
        /// </summary>
        private List<string> cList_chartTypeNameString = new List<string>();
        /// <summary>
        /// For each list view item in order, the index of the group it was added under, taken as
        /// Groups.Count - 1 when the item is created.
        /// </summary>
        private List<int> cList_categoryIndex = new List<int>();

        /// <summary>
        /// Custom configuration set through Configuration; null means the embedded InsertChart.xml
        /// is used.
        /// </summary>
        private XmlDocument _xmlDoc;

        /// <summary>
        /// Holds the source attribute of every chart type entry, one per list view item in the same
        /// order.
        /// </summary>
        private List<string> _categories = new List<string>();
        /// <summary>
        /// ChartViewType attribute strings, parallel to cList_chartTypeNameString; only the exact
        /// value 3D yields View3D in HandleSetChartType.
        /// </summary>
        private List<string> _type = new List<string>();
        /// <summary>
        /// Deserialized models, parallel to the id list and in ChartModels document order.
        /// </summary>
        private List<ChartModel> _models = new List<ChartModel>();


        /// <summary>
        /// Icons for chart type items at 48x48 with 32-bit color; each item takes the index of the
        /// most recently added image, so images and items are added in step.
        /// </summary>
        private MultiScalingImageListResourcesManager _imageListManager = new MultiScalingImageListResourcesManager(new Size(48, 48), ColorDepth.Depth32Bit, false);
        /// <summary>
        /// Icons for the category rows at 20x20 with 8-bit color.
        /// </summary>
        private MultiScalingImageListResourcesManager _imageListManager2 = new MultiScalingImageListResourcesManager(new Size(20, 20), ColorDepth.Depth8Bit, false);

        /// <summary>
        /// Changed only by HandleSetChartType; stays View2D until a selection is confirmed.
        /// </summary>
        private ChartViewType _viewtype;
        private IContainer components;
        private HoverListView listViewChartType;
        private Button btnOk;
        private Button btnCancel;
        private GradientListBox listBoxChartCategories;
        private Panel panel1;
        private Panel panel2;
        private Panel panel3;
        private ColumnHeader columnHeaderl;
        /// <summary>
        /// Id of the chosen model. The setter moves the list view selection, while OK and item
        /// clicks write the field directly, so no reselection happens on close.
        /// </summary>
        private string _SelectedModel;
        /// <summary>
        /// The model taken at confirmation, or an empty one created on the first read of Model.
        /// </summary>
        private ChartModel _ChartModel;

        /// <summary>
        /// Horizontal factor from the last ScaleControl call, used to fetch image lists at a
        /// matching size; starts at 1, the 96 DPI design size.
        /// </summary>
        private float _scaleFactor = 1f;

        /// <summary>
        /// Order matters here. The controls must exist before their texts are set and before the
        /// embedded configuration fills them. SelectedModel is still null, so
        /// OnSelectedModelChanged changes no selection. The image lists are fetched last at scale
        /// 1, and ScaleControl replaces them when DPI scaling runs.
        /// </summary>
        public InsertChart()
        {
            _viewtype = ChartViewType.View2D;

            this.InitializeComponent();

            this.m_InitializeControl();

            this.OnConfigurationChanged();

            this.OnSelectedModelChanged();

            this.listViewChartType.ItemImageList = _imageListManager.GetImageList(_scaleFactor);
            this.listBoxChartCategories.Images = _imageListManager2.GetImageList(_scaleFactor);
        }

        /// <summary>
        /// Finds the first position i where the id list equals source, then takes _models[i] as the
        /// chosen model and sets the view type from _type[i]. The Count checks stop a shorter model
        /// or type list from throwing and leave the earlier values in place. With no match nothing
        /// changes. For example, a source equal to the third id with _type[2] = 3D gives _models[2]
        /// and View3D.
        /// </summary>
        private void HandleSetChartType(string source)
        {
            if (cList_chartTypeNameString.Count > 0)
            {
                for (int i = 0; i < cList_chartTypeNameString.Count; i++)
                {
                    if (cList_chartTypeNameString[i] == source)
                    {
                        if (_models.Count > i)
                        {
                            _ChartModel = _models[i];
                            if (_type.Count > i)
                            {
                                // Case-sensitive, unlike GetChartModel, which upper-cases the
                                // attribute before comparing.
                                if (_type[i] == "3D")
                                {
                                    _viewtype = ChartViewType.View3D;
                                }
                                else
                                {
                                    _viewtype = ChartViewType.View2D;
                                }
                            }
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Never returns null: with no confirmed selection it creates and keeps an empty
        /// ChartModel. After a selection it returns the instance stored in _models, so edits to it
        /// are seen by later selections of that type until the configuration is reloaded.
        /// </summary>
        public ChartModel Model
        {
            get
            {
                if (_ChartModel == null)
                {
                    _ChartModel = new ChartModel();
                }
                return _ChartModel;
            }
        }

        /// <summary>
        /// Runs during DPI auto scaling. Only factor.Width is kept, and both image lists are
        /// replaced by ones fetched for that factor before the base class scales the child
        /// controls. For example, at 144 DPI against the 96 DPI design base, the factor is 1.5.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            _scaleFactor = factor.Width;
            this.listViewChartType.ItemImageList = _imageListManager.GetImageList(_scaleFactor);
            this.listBoxChartCategories.Images = _imageListManager2.GetImageList(_scaleFactor);
            base.ScaleControl(factor, specified);
        }

        /// <summary>
        /// Replaces the designer texts of the two buttons and the title with strings from
        /// DefaultResources.
        /// </summary>
        private void m_InitializeControl()
        {
            this.btnOk.Text = DefaultResources.btnOk;
            this.btnCancel.Text = DefaultResources.btnCancel;
            this.Text = DefaultResources.formInsertChart;
        }

        public System.Xml.XmlDocument Configuration 
        {
            get
            {
                return _xmlDoc;
            }
            set
            {
                if (_xmlDoc != value)
                {
                    _xmlDoc = value;
                    OnConfigurationChanged();
                }
            }
        }

        /// <summary>
        /// The setter acts only on a change. It then selects the list view item whose position
        /// matches the id's position in the id list; an unknown id leaves the selection alone.
        /// </summary>
        public string SelectedModel
        {
            get
            {
                return _SelectedModel;
            }
            set
            {
                if (_SelectedModel != value)
                {
                    _SelectedModel = value;
                    OnSelectedModelChanged();
                }
            }
        }

        /// <summary>
        /// Read-only; reflects the ChartViewType attribute of the last confirmed model.
        /// </summary>
        public ChartViewType ViewType
        {
            get
            {
                return _viewtype;
            }
        }

        /// <summary>
        /// Hidden from the editor's member lists. A non-negative index selects that category before
        /// the dialog is shown, which in turn selects the first chart type of its group. The
        /// default of -1 keeps the first category chosen when the configuration loaded.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DialogResult ShowDialog(IWin32Window owner,int categorySelectedIndex=-1)
        {
            if (categorySelectedIndex >= 0)
            {
                this.listBoxChartCategories.SelectedIndex = categorySelectedIndex;
            }
            return base.ShowDialog(owner);
        }

        /// <summary>
        /// Handles only message number 522, and only while the mouse pointer is inside the list
        /// view's client area. In that case the message is sent straight to the list view's handle,
        /// the result is cleared, and returning true stops normal dispatch. Any other message, or
        /// the same one elsewhere on screen, returns false and is dispatched as usual.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == 522 && !this.pbSendingMessage)
            {
                Point pt = this.listViewChartType.PointToClient(Control.MousePosition);
                if (this.listViewChartType.ClientRectangle.Contains(pt))
                {
                    // Set before sending, so a nested pass through this filter during SendMessage
                    // falls through to false.
                    this.pbSendingMessage = true;
                    ConverterRegistry.SendMessage(listViewChartType.Handle, m.Msg, m.WParam, m.LParam);
                    m.Result = IntPtr.Zero;
                    this.pbSendingMessage = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps the id to its position in the id list and uses that position as a list view item
        /// index, so the ChartModels order must match the item order. Every item is deselected
        /// first so only one stays selected; Invalidate repaints the owner-drawn list and
        /// EnsureVisible scrolls to the item. Only the first matching id is used.
        /// </summary>
        private void OnSelectedModelChanged()
        {
            string str = SelectedModel;
            for (int i = 0; i < cList_chartTypeNameString.Count; i++)
            {
                if (str == cList_chartTypeNameString[i])
                {
                    for (int j = 0; j < listViewChartType.Items.Count; j++)
                    {
                        listViewChartType.Items[j].Selected = false;
                    }
                    listViewChartType.Items[i].Selected = true;
                    listViewChartType.Invalidate();
                    listViewChartType.Items[i].EnsureVisible();
                    break;
                }
            }
        }

        /// <summary>
        /// Rebuilds everything from one XML document in a single pass. Root attributes style the
        /// two lists; Categories fills the category rows, groups, items, icons and source list;
        /// ChartModels fills the id, type and model lists. Everything is emptied first so a reload
        /// does not append to old data and indexes stay aligned. At the end the first category is
        /// selected, whose handler then selects the first item of group 0.
        /// </summary>
        private void OnConfigurationChanged()
        {
            XmlDocument xmlDoc = new XmlDocument();

            if (_xmlDoc == null)
            {
                // The embedded document is loaded into a new XmlDocument: Read moves to the first
                // node and ReadOuterXml returns its markup.
                Stream xmlStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(InsertChartFilePathDefault);
                XmlTextReader textReader = new XmlTextReader(xmlStream);
                textReader.Read();
                xmlDoc.LoadXml(textReader.ReadOuterXml());
            }
            else
            {
                // A custom document is used as is rather than copied, so this is the same instance
                // the caller holds.
                xmlDoc = _xmlDoc;
            }

            XmlElement rootNode = xmlDoc.DocumentElement;

            this.listBoxChartCategories.Items.Clear();
            this.listViewChartType.Items.Clear();
            this._imageListManager2.Clear();
            this._imageListManager.Clear();
            this._categories.Clear();
            this._models.Clear();
            this.cList_chartTypeNameString.Clear();
            this.cList_categoryIndex.Clear();
            this._type.Clear();

            //Get XmlAttribute of RootNode
            foreach (XmlAttribute item in rootNode.Attributes)
            {
                // A fresh converter pair is made per attribute; ConvertFromInvariantString parses
                // culture-independent text for a font or a color. Attributes with other names are
                // ignored.
                FontConverter fontConverter = new FontConverter();
                ColorConverter colorConverter = new ColorConverter();

                if (item.Name == LeftSideTextFontXml)
                {
                    this.listBoxChartCategories.ItemFont = (Font)fontConverter.ConvertFromInvariantString(item.Value.ToString());
                }
                else if (item.Name == LeftSideTextColorXml)
                {
                    this.listBoxChartCategories.TextColor = (System.Drawing.Color)colorConverter.ConvertFromInvariantString(item.Value.ToString());
                }
                else if (item.Name == RightSideHeaderTextFontXml)
                {
                    this.listViewChartType.HeaderFont = (Font)fontConverter.ConvertFromInvariantString(item.Value.ToString());
                }
                else if (item.Name == RightSideHeaderTextColorXml)
                {
                    this.listViewChartType.HeaderTextColor = (System.Drawing.Color)colorConverter.ConvertFromInvariantString(item.Value.ToString());
                }
                else if (item.Name == RightSideHeaderBackColorXml)
                {
                    this.listViewChartType.HeaderBackColor = (System.Drawing.Color)colorConverter.ConvertFromInvariantString(item.Value.ToString());
                }
            }

            //Get ChildNode List of RootNode
            foreach (XmlNode node in rootNode.ChildNodes)
            {
                //Create Categories
                if (node.Name == CategoriesElementXml)
                {
                    foreach (XmlNode node2 in node.ChildNodes)
                    {
                        // Defaults for a category that lacks a text or image attribute.
                        string text = "";
                        string image = "";

                        foreach (XmlAttribute item in node2.Attributes)
                        {
                            if (item.Name == TextAttributeXml)
                            {
                                text = item.Value.ToString();
                                if (text.IndexOf(Prefix_AssemblyResources) >= 0)
                                {
                                    text = text.Replace(Prefix_AssemblyResources, "");
                                    text = DefaultResources.ResourceManager.GetString(text);
                                }
                            }
                            else if (item.Name == ImageAttributeXml)
                            {
                                AddImage(_imageListManager2, item.Value.ToString());
                            }
                        }

                        // Every category adds one list box row, but a group is added only when the
                        // text is not null, so row index and group index match while every text
                        // resolves.
                        listBoxChartCategories.Items.Add(text);
                        ListViewGroup group = new ListViewGroup();

                        if (text != null)
                        {
                            group.Header = text;
                            listViewChartType.Groups.Add(group);
                        }

                        //Create ChartType
                        if (node2.ChildNodes.Count >= 1)
                        {
                            // Tooltip and source of the chart type entry being read.
                            string tooltiptext = "";
                            string source = "";

                            foreach (XmlNode node3 in node2.ChildNodes)
                            {
                                foreach (XmlAttribute item in node3.Attributes)
                                {
                                    if (item.Name == TooltipTextAttributeXml)
                                    {
                                        tooltiptext = item.Value.ToString();
                                        if (tooltiptext.IndexOf(Prefix_AssemblyResources) >= 0)
                                        {
                                            tooltiptext = tooltiptext.Replace(Prefix_AssemblyResources, "");
                                            tooltiptext = DefaultResources.ResourceManager.GetString(tooltiptext);
                                        }
                                    }
                                    else if (item.Name == ImageAttributeXml)
                                    {
                                        AddImage(_imageListManager, item.Value.ToString());
                                    }
                                    else if (item.Name == SourceAttributeXml)
                                    {
                                        source = item.Value.ToString();
                                        // One entry is appended per source attribute, so each
                                        // chart type entry must carry exactly one source attribute
                                        // for _categories to stay aligned with the list view
                                        // items.
                                        _categories.Add(source);
                                    }
                                }
                                // Uses the index of the most recently added icon, which is this
                                // entry's own image when it has one; the group places the item
                                // under its category header.
                                ListViewItem item2 = new ListViewItem("", _imageListManager.Count - 1, group);
                                item2.ToolTipText = tooltiptext;
                                listViewChartType.Items.Add(item2);
                                item2.Text = "a";
                                // Records the group just added for this category. For example,
                                // with categories A (two entries) and B (one entry) the list
                                // becomes 0, 0, 1.
                                cList_categoryIndex.Add(listViewChartType.Groups.Count - 1);
                            }
                        }
                    }
                }
                else if (node.Name == ChartModelsElementXml)//Load ChartModel Element
                {
                    // Each child is one model. Its id and ChartViewType values go to the parallel
                    // lists, so a child missing either attribute shifts every later index.
                    foreach (XmlNode node4 in node.ChildNodes)
                    {
                         foreach (XmlAttribute item in node4.Attributes)
                        {
                            if (item.Name == IdAttributeXml)
                            {
                                this.cList_chartTypeNameString.Add(item.Value.ToString());
                            }
                            else if (item.Name == ChartViewTypeAttributeXml)
                            {
                                this._type.Add(item.Value.ToString());
                            }
                        }

                         // The element's markup is re-read through its own reader; Read positions
                         // it on the element, so ChartModel.ReadXml starts at the model's root.
                         System.IO.StringReader stringReader = new System.IO.StringReader(node4.OuterXml);
                         XmlTextReader textReader = new XmlTextReader(stringReader);

                         textReader.Read();

                        ChartModel MyModel = new ChartModel();
                    
                        MyModel.ReadXml(textReader);
                        this._models.Add(MyModel);
                    }
                }
            }
            // Selecting row 0 fires the category handler, which selects the first chart type in
            // group 0; an empty configuration leaves nothing selected.
            if(listBoxChartCategories.Items.Count > 0)
            {
                listBoxChartCategories.SelectedIndices.Clear();
                listBoxChartCategories.SelectedIndices.Add(0);
            }
        }

        private void AddImage(MultiScalingImageListResourcesManager imageListManager, string image)
        {
            if (image.IndexOf(Prefix_AssemblyResources) >= 0)
            {
                string fullname = ResourcePathDefault + image.Replace(Prefix_AssemblyResources, "");

                if (_xmlDoc == null)
                {
                    imageListManager.AddImage(System.Reflection.Assembly.GetExecutingAssembly(), fullname);
                }
                else
                {
                    imageListManager.AddImage(System.Reflection.Assembly.GetCallingAssembly(), fullname);
                }
            }
            else
            {
                string appPath = System.Windows.Forms.Application.ExecutablePath;
                // Cuts off the file name and the last backslash, leaving the folder without a
                // trailing separator.
                appPath = appPath.Substring(0, appPath.LastIndexOf("\\"));
                imageListManager.AddImage(null, appPath + image);
            }
        }

        #region event handler

        /// <summary>
        /// The selected index is used both in _categories and in the id list, so both must follow
        /// list view order. With nothing selected, the dialog still closes with OK; Model then
        /// yields an empty ChartModel and ViewType keeps its previous value.
        /// </summary>
        void btnOk_Click(object sender, EventArgs e)
        {
            if (this.listViewChartType.SelectedItems.Count > 0)
            {
                this.HandleSetChartType(_categories[this.listViewChartType.SelectedIndices[0]]);
                _SelectedModel = cList_chartTypeNameString[this.listViewChartType.SelectedIndices[0]];
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Closes with Cancel and leaves Model, ViewType and SelectedModel as they were; Escape
        /// also lands here because this button is the form's CancelButton.
        /// </summary>
        void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }


        /// <summary>
        /// Keeps the category list in step with the list view. When the selected item's group,
        /// found through cList_categoryIndex, differs from the selected category row, the row is
        /// moved to that group index. The move fires the category handler, which returns early
        /// because that group already holds a selected item.
        /// </summary>
        void listViewChartType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listViewChartType.SelectedItems.Count > 0)
            {
                if (this.listBoxChartCategories.Items.Count > 0 && this.listBoxChartCategories.SelectedItems.Count > 0 && listBoxChartCategories.Items.Count >= cList_categoryIndex[this.listViewChartType.SelectedItems[0].Index])
                {
                    if (this.listBoxChartCategories.SelectedIndices[0] != cList_categoryIndex[listViewChartType.SelectedItems[0].Index])
                    {
                        this.listBoxChartCategories.SelectedIndices.Clear();
                        this.listBoxChartCategories.SelectedIndex = cList_categoryIndex[listViewChartType.SelectedItems[0].Index];
                    }
                }
            }
        }

        /// <summary>
        /// When a category is chosen, selects the first chart type of the group with the same
        /// index, unless an item in that group is already selected; that early exit keeps the two
        /// handlers from undoing each other. For example, choosing category 1 while an item of
        /// group 0 is selected clears that selection, selects group 1's first item and scrolls it
        /// into view.
        /// </summary>
        void listBoxChartCategories_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listBoxChartCategories.SelectedItems.Count >= 1)
            {
                int selectedCategory = this.listBoxChartCategories.SelectedIndices[0];
                // Read before the early return, so the group must hold at least one item; the
                // group index is taken to equal the row index.
                int firstIndex = listViewChartType.Groups[selectedCategory].Items[0].Index;
                foreach (ListViewItem item in this.listViewChartType.Groups[selectedCategory].Items)
                {
                    if (item.Selected)
                    {
                        return;
                    }
                }
                for (int i = 0; i < listViewChartType.Items.Count; i++)
                {
                    listViewChartType.Items[i].Selected = false;
                }
                listViewChartType.SelectedIndices.Add(firstIndex);
                listViewChartType.Items[firstIndex].EnsureVisible();
            }
        }

        /// <summary>
        /// A resize reflows the icon layout, so the selected item is scrolled back into view.
        /// </summary>
        void dialog_SizeChanged(object sender, EventArgs e)
        {
            if (this.listViewChartType.SelectedIndices.Count > 0)
                this.listViewChartType.SelectedItems[0].EnsureVisible();
        }

        /// <summary>
        /// A click on an item confirms at once, exactly as OK does, so the dialog closes without
        /// using the buttons.
        /// </summary>
        void listViewChartType_ItemClicked(object sender, EventArgs e)
        {
            if (this.listViewChartType.SelectedItems.Count > 0)
            {
                HandleSetChartType(_categories[this.listViewChartType.SelectedIndices[0]]);
                _SelectedModel = cList_chartTypeNameString[this.listViewChartType.SelectedIndices[0]];
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        #endregion

        /// <summary>
        /// Maps an existing plot area, series and view type to the ToString name of a ChartType
        /// value, and returns null for any combination it does not recognise. It returns null at
        /// once whenever a custom Configuration is set. Tests run from plot area type to series
        /// type, then orientation, view type, bar shapes, Percent and point markers.
        /// </summary>
        public virtual string GetModelName(ChartViewType viewType, PlotArea plotArea, Series series)
        {
            if (_xmlDoc != null)
            {
                return null;
            }

            // For Y plot areas, Vertical true selects the column names and false selects the bar
            // or horizontal names.
            if (plotArea is YPlotArea)
            {
                YPlotArea yPlotArea = (YPlotArea)plotArea;
                // A plain BarSeries is mapped here only in 3D on a vertical plot area, by its own
                // bar shape.
                if (series is BarSeries && viewType == ChartViewType.View3D && yPlotArea.Vertical)
                {
                    BarSeries barSeries = (BarSeries)series;
                    if (barSeries.BarShape == BarShape.Box)
                    {
                        return ChartType.ColumnIn3DChart.ToString();
                    }
                    else if (barSeries.BarShape == BarShape.Cylinder)
                    {
                        return ChartType.CylinderIn3DChart.ToString();
                    }
                    else if (barSeries.BarShape == BarShape.FullCone)
                    {
                        return ChartType.FullConeIn3DChart.ToString();
                    }
                    else if (barSeries.BarShape == BarShape.FullPyramid)
                    {
                        return ChartType.FullPyramidIn3DChart.ToString();
                    }
                }
                else if (series is ClusteredBarSeries)
                {
                    ClusteredBarSeries clusteredSeries = (ClusteredBarSeries)series;
                    if (yPlotArea.Vertical)
                    {
                        // In 2D, every member must be Box or Cylinder, and both give the same
                        // name; any other shape returns null. An empty clustered series passes and
                        // returns the clustered column name.
                        if (viewType == ChartViewType.View2D)
                        {
                            if (clusteredSeries.Count > 0)
                            {
                                foreach (BarSeries barSeries in clusteredSeries.Series)
                                {
                                    if (barSeries.BarShape != BarShape.Box && barSeries.BarShape != BarShape.Cylinder)
                                    {
                                        return null;
                                    }
                                }
                            }
                            return ChartType.ClusteredColumnChart.ToString();
                        }
                        else
                        {
                            // In 3D, every member must share the first member's shape, which then
                            // picks the name. An empty series, or a shared shape outside the four
                            // handled, falls through to null.
                            if (clusteredSeries.Count > 0)
                            {
                                foreach (BarSeries barSeries in clusteredSeries.Series)
                                {
                                    if (barSeries.BarShape != clusteredSeries.Series[0].BarShape)
                                    {
                                        return null;
                                    }
                                }
                                if (clusteredSeries.Series[0].BarShape == BarShape.Box)
                                {
                                    return ChartType.ClusteredColumnIn3DChart.ToString();
                                }
                                else if (clusteredSeries.Series[0].BarShape == BarShape.Cylinder)
                                {
                                    return ChartType.ClusteredCylinderChart.ToString();
                                }
                                else if (clusteredSeries.Series[0].BarShape == BarShape.FullCone)
                                {
                                    return ChartType.ClusteredFullConeChart.ToString();
                                }
                                else if (clusteredSeries.Series[0].BarShape == BarShape.FullPyramid)
                                {
                                    return ChartType.ClusteredFullPyramidChart.ToString();
                                }
                            }
                        }
                    }
                    else
                    {
                        // Horizontal counterpart of the vertical branch, returning bar names
                        // instead of column names under the same shape rules.
                        if (viewType == ChartViewType.View2D)
                        {
                            if (clusteredSeries.Count > 0)
                            {
                                foreach (BarSeries barSeries in clusteredSeries.Series)
                                {
                                    if (barSeries.BarShape != BarShape.Box && barSeries.BarShape != BarShape.Cylinder)
                                    {
                                        return null;
                                    }
                                }
                            }
                            return ChartType.ClusteredBarChart.ToString();
                        }
                        else
                        {
                            if (clusteredSeries.Count > 0)
                            {
                                foreach (BarSeries barSeries in clusteredSeries.Series)
                                {
                                    if (barSeries.BarShape != clusteredSeries.Series[0].BarShape)
                                    {
                                        return null;
                                    }
                                }
                                if (clusteredSeries.Series[0].BarShape == BarShape.Box)
                                {
                                    return ChartType.ClusteredBarIn3DChart.ToString();
                                }
                                else if (clusteredSeries.Series[0].BarShape == BarShape.Cylinder)
                                {
                                    return ChartType.ClusteredHorizontalCylinderChart.ToString();
                                }
                                else if (clusteredSeries.Series[0].BarShape == BarShape.FullCone)
                                {
                                    return ChartType.ClusteredHorizontalFullConeChart.ToString();
                                }
                                else if (clusteredSeries.Series[0].BarShape == BarShape.FullPyramid)
                                {
                                    return ChartType.ClusteredHorizontalFullPyramidChart.ToString();
                                }
                            }
                        }
                    }
                }
                else if (series is StackedBarSeries)
                {
                    // Same shape rules as the clustered case, with Percent choosing the 100
                    // percent variants. For example, vertical, 2D, two Box members and Percent
                    // true give Stacked100ColumnChart.
                    StackedBarSeries stackedSeries = (StackedBarSeries)series;

                    if (yPlotArea.Vertical)
                    {
                        if (viewType == ChartViewType.View2D)
                        {
                            if (stackedSeries.Count > 0)
                            {
                                foreach (BarSeries barSeries in stackedSeries.Series)
                                {
                                    if (barSeries.BarShape != BarShape.Box && barSeries.BarShape != BarShape.Cylinder)
                                    {
                                        return null;
                                    }
                                }
                            }
                            if (stackedSeries.Percent == true)
                            {
                                return ChartType.Stacked100ColumnChart.ToString();
                            }
                            else
                            {
                                return ChartType.StackedColumnChart.ToString();
                            }
                        }
                        else
                        {
                            // In 3D the common shape is tested first and Percent second.
                            if (stackedSeries.Count > 0)
                            {
                                foreach (BarSeries barSeries in stackedSeries.Series)
                                {
                                    if (barSeries.BarShape != stackedSeries.Series[0].BarShape)
                                    {
                                        return null;
                                    }
                                }
                                if (stackedSeries.Series[0].BarShape == BarShape.Box)
                                {
                                    if (stackedSeries.Percent == true)
                                    {
                                        return ChartType.Stacked100ColumnIn3DChart.ToString();
                                   }
                                    else
                                    {
                                        return ChartType.StackedColumnIn3DChart.ToString();
                                    }
                                }
                                else if (stackedSeries.Series[0].BarShape == BarShape.Cylinder)
                                {
                                    if (stackedSeries.Percent == true)
                                    {
                                        return ChartType.Stacked100CylinderChart.ToString();
                                    }
                                    else
                                    {
                                        return ChartType.StackedCylinderChart.ToString();
                                    }
                                }
                                else if (stackedSeries.Series[0].BarShape == BarShape.FullCone)
                                {
                                    if (stackedSeries.Percent == true)
                                    {
                                        return ChartType.Stacked100FullConeChart.ToString();
                                    }
                                    else
                                    {
                                        return ChartType.StackedFullConeChart.ToString();
                                    }
                                }
                                else if (stackedSeries.Series[0].BarShape == BarShape.FullPyramid)
                                {
                                    if (stackedSeries.Percent == true)
                                    {
                                        return ChartType.Stacked100FullPyramidChart.ToString();
                                    }
                                    else
                                    {
                                        return ChartType.StackedFullPyramidChart.ToString();
                                    }
                                }
                            }
                        }
                    }
                    else 
                    {
                        if (viewType == ChartViewType.View2D)
                        {
                            if (stackedSeries.Count > 0)
                            {
                                foreach (BarSeries barSeries in stackedSeries.Series)
                                {
                                    if (barSeries.BarShape != BarShape.Box && barSeries.BarShape != BarShape.Cylinder)
                                    {
                                        return null;
                                    }
                                }
                            }
                            if (stackedSeries.Percent == true)
                            {
                                return ChartType.Stacked100BarChart.ToString();
                            }
                            else
                            {
                                return ChartType.StackedBarChart.ToString();
                            }
                        }
                        else
                        {
                            if (stackedSeries.Count > 0)
                            {
                                foreach (BarSeries barSeries in stackedSeries.Series)
                                {
                                    if (barSeries.BarShape != stackedSeries.Series[0].BarShape)
                                    {
                                        return null;
                                    }
                                }
                                if (stackedSeries.Series[0].BarShape == BarShape.Box)
                                {
                                    if (stackedSeries.Percent == true)
                                    {
                                        return ChartType.Stacked100BarIn3DChart.ToString();
                                    }
                                    else
                                    {
                                        return ChartType.StackedBarIn3DChart.ToString();
                                    }
                                }
                                else if (stackedSeries.Series[0].BarShape == BarShape.Cylinder)
                                {
                                    if (stackedSeries.Percent == true)
                                    {
                                        return ChartType.Stacked100HorizontalCylinderChart.ToString();
                                    }
                                    else
                                    {
                                        return ChartType.StackedHorizontalCylinderChart.ToString();
                                    }
                                }
                                else if (stackedSeries.Series[0].BarShape == BarShape.FullCone)
                                {
                                    if (stackedSeries.Percent == true)
                                    {
                                        return ChartType.Stacked100HorizontalFullConeChart.ToString();
                                    }
                                    else
                                    {
                                        return ChartType.StackedHorizontalFullConeChart.ToString();
                                    }
                                }
                                else if (stackedSeries.Series[0].BarShape == BarShape.FullPyramid)
                                {
                                    if (stackedSeries.Percent == true)
                                    {
                                        return ChartType.Stacked100HorizontalFullPyramidChart.ToString();
                                    }
                                    else
                                    {
                                        return ChartType.StackedHorizontalFullPyramidChart.ToString();
                                    }
                                }
                            }
                        }
                    }
                }
                else if (series is HighLowBarSeries)
                {
                    // High-low bars test their own BarShape: 2D accepts Box or Cylinder, and 3D
                    // maps each of the four shapes.
                    HighLowBarSeries barSeties = (HighLowBarSeries)series;
                    if (yPlotArea.Vertical == true)
                    {
                        if (viewType == ChartViewType.View2D)
                        {
                            if (barSeties.BarShape == BarShape.Box || barSeties.BarShape == BarShape.Cylinder)
                            {
                                return ChartType.HighLowColumnChart.ToString();
                            }
                        }
                        else
                        {
                            if (barSeties.BarShape == BarShape.Box)
                            {
                                return ChartType.HighLowColumnIn3DChart.ToString();
                            }
                            else if (barSeties.BarShape == BarShape.Cylinder)
                            {
                                return ChartType.HighLowCylinderChart.ToString();
                            }
                            else if (barSeties.BarShape == BarShape.FullCone)
                            {
                                return ChartType.HighLowFullConeChart.ToString();
                            }
                            else if (barSeties.BarShape == BarShape.FullPyramid)
                            {
                                return ChartType.HighLowFullPyramidChart.ToString();
                            }
                        }
                    }
                    else
                    {
                        if (viewType == ChartViewType.View2D)
                        {
                            if (barSeties.BarShape == BarShape.Cylinder || barSeties.BarShape == BarShape.Box)
                            {
                                return ChartType.HighLowBarChart.ToString();
                            }
                        }
                        else
                        {
                            if (barSeties.BarShape == BarShape.Box)
                            {
                                return ChartType.HighLowBarIn3DChart.ToString();
                            }
                            else if (barSeties.BarShape == BarShape.Cylinder)
                            {
                                return ChartType.HighLowBarCylinderChart.ToString();
                            }
                            else if (barSeties.BarShape == BarShape.FullCone)
                            {
                                return ChartType.HighLowBarFullConeChart.ToString();
                            }
                            else if (barSeties.BarShape == BarShape.FullPyramid)
                            {
                                return ChartType.HighLowBarFullPyramidChart.ToString();
                            }
                        }
                    }
                }
                else if (series is LineSeries)
                {
                    LineSeries lineSeries = (LineSeries)series;
                    // In 2D a NoMarker point marker gives the plain line name and any other marker
                    // gives the with-markers name; in 3D only unmarked lines are recognised.
                    if (viewType == ChartViewType.View2D)
                    {
                        if (lineSeries.PointMarker is NoMarker)
                        {
                            return ChartType.LineIn2DChart.ToString();
                        }
                        else
                        {
                            return ChartType.LineWithMarkersChart.ToString();
                        }
                    }
                    else
                    {
                        if (lineSeries.PointMarker is NoMarker)
                        {
                            return ChartType.LineIn3DChart.ToString();
                        }
                    }
                }
                else if (series is StackedLineSeries)
                {
                    // Members are scanned for markers, and only all-marked or all-unmarked stacks
                    // are recognised, and only in 2D. For example, three lines with one NoMarker
                    // and two marked set both flags and return null; an empty stack returns null
                    // too.
                    StackedLineSeries slSeries = (StackedLineSeries)series;
                    bool linemarker = false;
                    bool nomarker = false;

                    if (slSeries.Series.Count > 0)
                    {
                        foreach (LineSeries line in slSeries.Series)
                        {
                            if (line.PointMarker is NoMarker)
                            {
                                nomarker = true;
                            }
                            else
                            {
                                linemarker = true;
                            }
                        }

                        if (linemarker && !nomarker)
                        {
                            if (viewType == ChartViewType.View2D)
                            {
                                if (slSeries.Percent)
                                {
                                    return ChartType.Stacked100LineWithMarkersChart.ToString();
                                }
                                else
                                {
                                    return ChartType.StackedLineWithMarkersChart.ToString();
                                }
                            }
                        }
                        else if (nomarker && !linemarker)
                        {
                            if (viewType == ChartViewType.View2D)
                            {
                                if (slSeries.Percent)
                                {
                                    return ChartType.Stacked100LineChart.ToString();
                                }
                                else
                                {
                                    return ChartType.StackedLineChart.ToString();
                                }
                            }
                        }
                    }
                }
                else if (series is AreaSeries)
                {
                    // Area types need no shape test; the view type and, for stacked areas, Percent
                    // pick the name.
                    if (viewType == ChartViewType.View2D)
                    {
                        return ChartType.AreaIn2DChart.ToString();
                    }
                    else
                    {
                        return ChartType.AreaIn3DChart.ToString();
                    }
                }
                else if (series is StackedAreaSeries)
                {
                    StackedAreaSeries stackedAreaSeries = (StackedAreaSeries)series;
                    if (viewType == ChartViewType.View2D)
                    {
                        if (stackedAreaSeries.Percent == true)
                        {
                            return ChartType.Stacked100AreaChart.ToString();
                        }
                        else
                        {
                            return ChartType.StackedAreaChart.ToString();
                        }
                    }
                    else
                    {
                        if (stackedAreaSeries.Percent == true)
                        {
                            return ChartType.Stacked100AreaIn3DChart.ToString();
                        }
                        else
                        {
                            return ChartType.StackedAreaIn3DChart.ToString();
                        }
                    }
                }
                else if (series is HighLowAreaSeries)
                {
                    if (viewType == ChartViewType.View2D)
                    {
                        return ChartType.HighLowAreaChart.ToString();
                    }
                    else
                    {
                        return ChartType.HighLowAreaIn3DChart.ToString();
                    }
                }
                else if (series is HighLowCloseSeries)
                {
                    // Each financial series maps to one name whatever the orientation and view
                    // type.
                    return ChartType.HighLowCloseChart.ToString();
                }
                else if (series is OpenHighLowCloseSeries)
                {
                    return ChartType.OpenHighLowCloseChart.ToString();
                }
                else if (series is CandlestickSeries)
                {
                    return ChartType.CandlestickChart.ToString();
                }
            }
            else if (plotArea is XYPlotArea)
            {
                // XY and XYZ line series pick names by marker; point series map directly, bubbles
                // by view type, and surfaces only in 3D.
                if (series is XYLineSeries)
                {
                    XYLineSeries xySeries = (XYLineSeries)series;
                    if (xySeries.PointMarker is NoMarker)
                    {
                        return ChartType.XYLineChart.ToString();
                    }
                    else
                    {
                        return ChartType.XYLineWithMarkerChart.ToString();
                    }
                }
                else if (series is XYPointSeries)
                {
                    return ChartType.XYPointChart.ToString();
                }
                else if (series is XYBubbleSeries)
                {
                    if (viewType == ChartViewType.View2D)
                    {
                        return ChartType.XYBubbleIn2DChart.ToString();
                    }
                    else
                    {
                        return ChartType.XYBubbleIn3DChart.ToString();
                    }
                }
            }
            else if (plotArea is XYZPlotArea)
            {
                if (series is XYZLineSeries)
                {
                    XYZLineSeries xySeries = (XYZLineSeries)series;
                    if (xySeries.PointMarker is NoMarker)
                    {
                        return ChartType.XYZLineChart.ToString();
                    }
                    else
                    {
                        return ChartType.XYZLineWithMarkerChart.ToString();
                    }
                }
                else if (series is XYZPointSeries)
                {
                    return ChartType.XYZPointChart.ToString();
                }
                else if (series is XYZSurfaceSeries)
                {
                    if (viewType == ChartViewType.View3D)
                    {
                        return ChartType.XYZSurfaceChart.ToString();
                    }
                }
            }
            else if (plotArea is PiePlotArea)
            {
                // Any detachment above zero makes the pie exploded, and in 2D a HoleSize above
                // zero makes it a doughnut. For example, 2D with detachments 0 and 0.2 and
                // HoleSize 0.5 gives ExplodedDoughnutChart; the 3D branch ignores HoleSize.
                if (series is PieSeries)
                {
                    PieSeries pieseries = (PieSeries)series;
                    PiePlotArea piePlotArea = (PiePlotArea)plotArea;
                    if (viewType == ChartViewType.View2D)
                    {
                        for (int i = 0; i < pieseries.PieDetachments.Count; i++)
                        {
                            if (pieseries.PieDetachments[i] > 0)
                            {
                                if(piePlotArea.HoleSize >0)
                                {
                                    return ChartType.ExplodedDoughnutChart.ToString();
                                }
                                else
                                {
                                    return ChartType.ExplodedPieIn2DChart.ToString();
                                }
                            }
                        }
                        if (piePlotArea.HoleSize > 0)
                        {
                            return ChartType.DoughnutChart.ToString();
                        }
                        else
                        {
                            return ChartType.PieIn2DChart.ToString();
                        }
                    }
                    else
                    {
                        for (int i = 0; i < pieseries.PieDetachments.Count; i++)
                        {
                            if (pieseries.PieDetachments[i] > 0)
                            {
                                return ChartType.ExplodedPieIn3DChart.ToString();
                            }
                        }
                        return ChartType.PieIn3DChart.ToString();
                    }
                }
            }
            else if (plotArea is RadarPlotArea)
            {
                // Radar and polar series are recognised only when viewType is View3D; with View2D
                // they return null.
                if (series is RadarAreaSeries)
                {
                    if (viewType == ChartViewType.View3D)
                    {
                        return ChartType.RadarAreaChart.ToString();
                    }
                }
                else if (series is RadarLineSeries)
                {
                    RadarLineSeries rdSeries = (RadarLineSeries)series;
                    if (viewType == ChartViewType.View3D)
                    {
                        if (rdSeries.PointMarker is NoMarker)
                        {
                            return ChartType.RadarLineChart.ToString();
                        }
                        else
                        {
                            return ChartType.RadarLineWithMarkerChart.ToString();
                        }
                    }
                }
                else if (series is RadarPointSeries)
                {
                    if (viewType == ChartViewType.View3D)
                    {
                        return ChartType.RadarPointChart.ToString();
                    }
                }
            }
            else if (plotArea is PolarPlotArea)
            {
                if (series is PolarLineSeries)
                {
                    PolarLineSeries polSeries = (PolarLineSeries)series;
                    if (viewType == ChartViewType.View3D)
                    {
                        if (polSeries.PointMarker is NoMarker)
                        {
                            return ChartType.PolarLineChart.ToString();
                        }
                        else
                        {
                            return ChartType.PolarLineWithMarkerChart.ToString();
                        }
                    }
                }
                else if (series is PolarAreaSeries)
                {
                    if (viewType == ChartViewType.View3D)
                    {
                        return ChartType.RadarAreaChart.ToString();
                    }
                }
                else if (series is PolarPointSeries)
                {
                    if (viewType == ChartViewType.View3D)
                    {
                        return ChartType.PolarPointChart.ToString();
                    }
                }
            }
            // Reached by any plot area, series type, shape or view combination not matched above.
            return null;
        }

        /// <summary>
        /// Always reads the embedded document, ignoring any Configuration an instance holds, and
        /// finds the ChartModels/ChartModel element whose id equals the enum name. On a match it
        /// deserializes the model and sets View3D when the ChartViewType attribute upper-cases to
        /// 3D. Without a match, chartModel stays null and viewType stays View2D. Only the first
        /// matching element is used.
        /// </summary>
        public static void GetChartModel(ChartType chartType, out ChartModel chartModel, out ChartViewType viewType)
        {
            XmlDocument xmlDoc = new XmlDocument();
            Stream xmlStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(InsertChartFilePathDefault);
            XmlTextReader textReader = new XmlTextReader(xmlStream);
            textReader.Read();
            xmlDoc.LoadXml(textReader.ReadOuterXml());

            chartModel = null;
            viewType = ChartViewType.View2D;
            string name = chartType.ToString();

            if (xmlDoc.DocumentElement != null)
            {
                // XPath relative to the root element, so only ChartModel elements directly under
                // ChartModels are searched.
                XmlNodeList node = xmlDoc.DocumentElement.SelectNodes(ChartModelsElementXml + "/" + "ChartModel");
                foreach (XmlNode item in node)
                {
                    // The enum name is compared with the id attribute exactly, case included.
                    if (name.Equals(item.Attributes[IdAttributeXml].Value.ToString()))
                    {
                        System.IO.StringReader stringReader = new System.IO.StringReader(item.OuterXml);
                        textReader = new XmlTextReader(stringReader);

                        textReader.Read();
                        chartModel = new ChartModel();
                        chartModel.ReadXml(textReader);

                        // ToUpper makes this comparison case-insensitive, so 3d and 3D both give
                        // View3D; any other value keeps View2D.
                        string strViewType = item.Attributes[ChartViewTypeAttributeXml].Value.ToUpper();
                        if (strViewType.Equals("3D"))
                        {
                            viewType = ChartViewType.View3D;
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The message filter is installed only while this dialog is the active form, and removed
        /// again on Deactivate.
        /// </summary>
        void InsertChart_Activated(object sender, EventArgs e)
        {
            Application.AddMessageFilter(this);
        }

        void InsertChart_Deactivate(object sender, EventArgs e)
        {
            Application.RemoveMessageFilter(this);
        }

        /// <summary>
        /// Also disposes the two image list managers the form created, whatever the disposing flag
        /// is.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            this._imageListManager.Dispose();
            this._imageListManager2.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. A left-docked panel holds the category list, a bottom panel holds OK
        /// and Cancel anchored bottom-right, and a fill panel holds the owner-drawn list view in
        /// SmallIcon view. The fill panel is added first, so it is docked last and takes the space
        /// the other two leave. AutoScaleMode Dpi against 96 DPI is what leads to ScaleControl.
        /// Activated, Deactivate and SizeChanged are wired to the filter and scroll handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InsertChart));
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.listBoxChartCategories = new GradientListBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.listViewChartType = new HoverListView();
            this.columnHeaderl = new System.Windows.Forms.ColumnHeader();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnOk.Location = new System.Drawing.Point(394, 4);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(475, 4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.listBoxChartCategories);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(6, 7, 9, 0);
            this.panel1.Size = new System.Drawing.Size(145, 333);
            this.panel1.TabIndex = 5;
            // 
            // listBoxChartCategories
            // 
            this.listBoxChartCategories.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxChartCategories.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.listBoxChartCategories.ShowImages = true;
            this.listBoxChartCategories.Images = null;
            this.listBoxChartCategories.Location = new System.Drawing.Point(6, 7);
            this.listBoxChartCategories.Margin = new System.Windows.Forms.Padding(0);
            this.listBoxChartCategories.Name = "listBoxChartCategories";
            this.listBoxChartCategories.Size = new System.Drawing.Size(130, 326);
            this.listBoxChartCategories.TabIndex = 4;
            this.listBoxChartCategories.TextColor = System.Drawing.Color.FromArgb(((byte)(0)), ((byte)(0)), ((byte)(0)));
            this.listBoxChartCategories.SelectedIndexChanged += new System.EventHandler(this.listBoxChartCategories_SelectedIndexChanged);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Controls.Add(this.btnOk);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 333);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(556, 33);
            this.panel2.TabIndex = 6;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.listViewChartType);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(135, 0);
            this.panel3.Margin = new System.Windows.Forms.Padding(0);
            this.panel3.Name = "panel3";
            this.panel3.Padding = new System.Windows.Forms.Padding(0, 7, 6, 0);
            this.panel3.Size = new System.Drawing.Size(421, 333);
            this.panel3.TabIndex = 7;
            // 
            // listViewChartType
            // 
            this.listViewChartType.Alignment = System.Windows.Forms.ListViewAlignment.Default;
            this.listViewChartType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewChartType.HeaderBackColor = System.Drawing.Color.FromArgb(((byte)(221)), ((byte)(231)), ((byte)(238)));
            this.listViewChartType.HeaderTextColor = System.Drawing.Color.FromArgb(((byte)(210)), ((byte)(0)), ((byte)(12)), ((byte)(110)));
            this.listViewChartType.HeaderFont = new System.Drawing.Font("Tahoma", 8.0F, System.Drawing.FontStyle.Bold);
            this.listViewChartType.HideSelection = false;
            this.listViewChartType.ItemImageList = null;
            this.listViewChartType.Location = new System.Drawing.Point(0, 7);
            this.listViewChartType.Name = "listViewChartType";
            this.listViewChartType.OwnerDraw = true;
            this.listViewChartType.Size = new System.Drawing.Size(415, 326);
            this.listViewChartType.TabIndex = 1;
            this.listViewChartType.UseCompatibleStateImageBehavior = false;
            this.listViewChartType.View = System.Windows.Forms.View.SmallIcon;
            this.listViewChartType.SelectedIndexChanged += new System.EventHandler(this.listViewChartType_SelectedIndexChanged);
            this.listViewChartType.ItemClicked += new System.EventHandler(this.listViewChartType_ItemClicked);
            // 
            // columnHeaderl
            // 
            this.columnHeaderl.Text = "";
            this.columnHeaderl.Width = 116;
            // 
            // InsertChart
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(556, 366);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.HelpButton = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(550, 395);
            this.Name = "InsertChart";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Insert Chart Dialog";
            this.Deactivate += new System.EventHandler(this.InsertChart_Deactivate);
            this.SizeChanged += new System.EventHandler(this.dialog_SizeChanged);
            this.Activated += new System.EventHandler(this.InsertChart_Activated);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);


        }

        /// <summary>
        /// Delegate type for a parameterless method that returns a ChartModel.
        /// </summary>
        private delegate ChartModel ModelFactory();
    }
}
