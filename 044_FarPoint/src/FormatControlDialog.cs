/*
 * Modeless dialog that formats a spreadsheet form control such as a button, list, check box,
 * spinner or edit box. After construction, BuildTabs records the control, reads the form-control
 * type of its parent ControlShape, adds the tab pages for that type and then selects the requested
 * tab. It reuses four pages made in InitializeComponent (size, protection, properties, alt text)
 * and creates the other pages on the fly. Each page holds one editor as its first child. Where
 * that editor is an IControlDataBinder, it is validated when the user leaves the page, and on OK
 * it writes its values into a clone of the shape and into a single FormatControlCommand run
 * through the spread's undo manager.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using FarPoint;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.FormControls;
using TabPage = System.Windows.Forms.TabPage;
using Control = GrapeCity.Spreadsheet.FormControls.Control;
using FormatCellsTab = FarPoint.Win.Spread.FormatCells.FormatCellsTab;

internal class FormatControlDialog : ModelessFormBase
{
    /// <summary>
    /// AccessibleName values given to each kind of tab page when it is added.
    /// </summary>
    private const string tabAlignment = "tabAlignment";
    private const string tabFont = "tabFont";
    private const string tabProtection = "tabProtection";
    private const string tabProperties = "tabProperties";
    private const string tabMargins = "tabMargins";
    private const string tabSize = "tabSize";
    private const string tabColorsLine = "tabColorsLine";
    private const string tabAltText = "tabAltText";
    private const string tabControl = "tabControl";

    /// <summary>
    /// Top and bottom padding for every tab page; it starts at 10 and ScaleControl rescales it.
    /// </summary>
    private Int32 pagePadding;
    /// <summary>
    /// Set by BuildTabs. AddControlTab loads its editors from it and BtnOK_Click finds the shape
    /// through its Parent, so BuildTabs has to run before either of them.
    /// </summary>
    private Control formControl;
    private System.ComponentModel.IContainer components;
    private TabControl _tabMain;
    private Button btnCancel;
    private Button btnOK;
    private TabPage sizePage;
    private TabPage protectionPage;
    private TabPage propertiesPage;
    private TabPage altTextPage;
    private TableLayoutPanel _tblMain;

    public FormatControlDialog( RalraNo spread ) : base( spread )
    {
        // Gives the padding its base value before the controls are created.
        this.pagePadding = 10;
        InitializeComponent();
    }

    /// <summary>
    /// Scales the padding by the vertical factor, rounding away from zero: 10 at a factor of 1.25
    /// gives 12.5, which becomes 13. BuildTabs reads the current value when it builds pages.
    /// </summary>
    protected override void ScaleControl( SizeF factor, BoundsSpecified specified )
    {
        base.ScaleControl( factor, specified );
        pagePadding = (Int32)Math.Round( pagePadding * factor.Height, MidpointRounding.AwayFromZero );
    }

    /// <summary>
    /// When the control's parent is not a ControlShape, no pages are built and no tab is selected.
    /// Otherwise the form-control type decides which pages are added and in what order, and the
    /// requested tab is selected last.
    /// </summary>
    public void BuildTabs( Control control, FormatCellsTab tab )
    {
        formControl = control;
        // Current padding, used for the pages created inline in this method.
        Int32 num = pagePadding;
        DrawingObject parent = control.Parent;
        ControlShape shape = parent as ControlShape;
        if( shape != null )
        {
            MultilingualResourcesManager multilingualResourcesManager = new MultilingualResourcesManager( typeof( FormatCells ) );
            IShape iShape = shape;
            // Buttons get Font, Alignment, Size, Protection, Properties, Margins and AltText
            // pages. Lists, toggles, scroll bars, combo boxes and spinners get Size, Protection,
            // Properties, AltText and Control. Edit boxes get the same set without Control. Check
            // boxes and option buttons put a Colors and Lines page in front of the list set.
            switch( iShape.FormControlType )
            {
                case FormControl.Button:
                    {
                        Worksheet worksheet = control.WorksheetDrawing.Worksheet;
                        System.Windows.Forms.TabPage tabPage = new System.Windows.Forms.TabPage()
                        {
                            Tag = FormatCellsTab.Font,
                            UseVisualStyleBackColor = true,
                            AccessibleName = tabFont
                        };
                        tabPage.Padding = new Padding( 3, num, 3, num );
                        FontEditorControl fontEditor = new FontEditorControl( true, true, true )
                        {
                            Dock = DockStyle.Fill
                        };
                        Workbook workbook = worksheet.Workbook;
                        fontEditor.m_b( worksheet, shape.GetCommonFont(), new bool?( false ) );
                        fontEditor.m_f();
                        tabPage.Text = multilingualResourcesManager.GetString( "tabPageFont.Text" );
                        tabPage.Controls.Add( fontEditor );
                        _tabMain.Controls.Add( tabPage );
                        System.Windows.Forms.TabPage tabPage2 = new System.Windows.Forms.TabPage()
                        {
                            Tag = FormatCellsTab.Alignment,
                            UseVisualStyleBackColor = true,
                            AccessibleName = tabAlignment
                        };
                        tabPage2.Padding = new Padding( 3, num, 3, num );
                        AlignmentEditorControl alignmentEditor = new AlignmentEditorControl( shape ) { Dock = System.Windows.Forms.DockStyle.Fill };
                        tabPage2.Text = multilingualResourcesManager.GetString( "tabPageAlignment.Text" );
                        tabPage2.Controls.Add( alignmentEditor );
                        _tabMain.Controls.Add( tabPage2 );
                        // The Protection page may be missing here; AddProtectionTab adds it only
                        // when editing objects is allowed.
                        AddSizeTab( iShape );
                        AddProtectionTab( shape, multilingualResourcesManager.GetString( "tabPageProtection.Text" ) );
                        AddPropertiesTab( shape );
                        System.Windows.Forms.TabPage tabPage3 = new System.Windows.Forms.TabPage()
                        {
                            Tag = FormatCellsTab.Margins,
                            UseVisualStyleBackColor = true,
                            AccessibleName = tabMargins
                        };
                        tabPage3.Padding = new Padding( 3, num, 3, num );
                        MarginsEditorControl marginsEditor = new MarginsEditorControl()
                        {
                            Dock = DockStyle.Fill
                        };
                        marginsEditor.m_b( spread, formControl );
                        // The Margins, Colors and Lines, Size, Properties and AltText pages take
                        // their caption from their editor's Text. Font, Alignment, Protection and
                        // Control use resource strings instead.
                        tabPage3.Text = marginsEditor.Text;
                        tabPage3.Controls.Add( marginsEditor );
                        _tabMain.Controls.Add( tabPage3 );
                        AddAltTextTab( shape );
                        break;
                    }
                case FormControl.List:
                case FormControl.Toggle:
                case FormControl.ScrollBar:
                case FormControl.ComboBox:
                case FormControl.Spinner:
                    AddSizeTab( iShape );
                    AddProtectionTab( shape, multilingualResourcesManager.GetString( "tabPageProtection.Text" ) );
                    AddPropertiesTab( shape );
                    AddAltTextTab( shape );
                    // The Control page is added last for these types, which is what SelectTab
                    // checks when no page matches the request.
                    AddControlTab( iShape, multilingualResourcesManager.GetString( "tabControl.Text" ) );
                    break;
                case FormControl.EditBox:
                    AddSizeTab( iShape );
                    AddProtectionTab( shape, multilingualResourcesManager.GetString( "tabPageProtection.Text" ) );
                    AddPropertiesTab( shape );
                    AddAltTextTab( shape );
                    break;
                case FormControl.CheckBox:
                case FormControl.Option:
                    System.Windows.Forms.TabPage tabPage4 = new System.Windows.Forms.TabPage()
                    {
                        Tag = FormatCellsTab.ColorsLines,
                        UseVisualStyleBackColor = true,
                        AccessibleName = tabColorsLine
                    };
                    tabPage4.Padding = new Padding( 3, num, 3, num );
                    ColorsLinesControl colorsLinesControl = new ColorsLinesControl( shape )
                    {
                        Dock = DockStyle.Fill
                    };
                    tabPage4.Text = colorsLinesControl.Text;
                    tabPage4.Controls.Add( colorsLinesControl );
                    _tabMain.Controls.Add( tabPage4 );
                    AddSizeTab( iShape );
                    AddProtectionTab( shape, multilingualResourcesManager.GetString( "tabPageProtection.Text" ) );
                    AddPropertiesTab( shape );
                    AddAltTextTab( shape );
                    AddControlTab( iShape, multilingualResourcesManager.GetString( "tabControl.Text" ) );
                    break;
            }
            // Runs only after all pages exist, since it searches them by Tag.
            SelectTab( tab );
            return;
        }
    }

    /// <summary>
    /// Fills and adds the designer-made Size page instead of creating a new one, then places it
    /// after any pages already in the tab control.
    /// </summary>
    private void AddSizeTab( GrapeCity.Spreadsheet.Drawing.IShape shape )
    {
        SizeControl sizeControl = new SizeControl( spread, shape ) { Dock = DockStyle.Fill };
        this.sizePage.Tag = FormatCellsTab.Size;
        this.sizePage.AccessibleName = tabSize;
        this.sizePage.Padding = new Padding( 3, this.pagePadding, 3, this.pagePadding );
        this.sizePage.Controls.Add( sizeControl );
        this.sizePage.Text = sizeControl.Text;
        this._tabMain.Controls.Add( this.sizePage );
    }

    private void AddProtectionTab( ControlShape shape, string text )
    {
        // The Protection page is added only when the worksheet allows editing objects. Otherwise
        // the dialog has no Protection tab, and a request for it falls back in SelectTab.
        if( SpreadView.IsEditAllowed( shape.WorksheetDrawing.Worksheet, WorksheetLocks.Objects ) )
        {
            ProtectionEditorControl protectionEditorControl = new ProtectionEditorControl( shape )
            {
                Dock = DockStyle.Fill
            };
            this.protectionPage.Padding = new Padding( 3, this.pagePadding, 3, this.pagePadding );
            this.protectionPage.Controls.Add( protectionEditorControl );
            this.protectionPage.Text = text;
            this.protectionPage.Tag = FormatCellsTab.Protection;
            this.protectionPage.AccessibleName = tabProtection;
            this._tabMain.Controls.Add( this.protectionPage );
        }
    }

    private void AddPropertiesTab( ControlShape shape )
    {
        PropertiesControl propertiesControl = new PropertiesControl( shape ) { Dock = DockStyle.Fill };
        this.propertiesPage.Padding = new Padding( 3, this.pagePadding, 3, this.pagePadding );
        this.propertiesPage.Controls.Add( propertiesControl );
        this.propertiesPage.Text = propertiesControl.Text;
        this.propertiesPage.Tag = FormatCellsTab.Properties;
        this.propertiesPage.AccessibleName = tabProperties;
        _tabMain.Controls.Add( this.propertiesPage );
    }

    private void AddAltTextTab( ControlShape shape )
    {
        AltTextEditorControl altTextEditor = new AltTextEditorControl( shape ) { Dock = DockStyle.Fill };
        this.altTextPage.Padding = new Padding( 3, this.pagePadding, 3, this.pagePadding );
        this.altTextPage.Controls.Add( altTextEditor );
        this.altTextPage.Text = altTextEditor.Text;
        this.altTextPage.Tag = FormatCellsTab.AltText;
        this.altTextPage.AccessibleName = tabAltText;
        _tabMain.Controls.Add( this.altTextPage );
    }

    /// <summary>
    /// Selects the first page whose Tag equals the requested kind. If none matches, it picks the
    /// last page when that page is the Control tab, and the first page otherwise. Example: asking
    /// for Font on a list control finds no Font page and lands on the trailing Control tab; asking
    /// for Control on an edit box lands on index 0.
    /// </summary>
    private void SelectTab( FormatCellsTab tab )
    {
        int num = 0;
        int num2 = -1;
        TabControl.TabPageCollection tabPages = _tabMain.TabPages;
        for( int i = 0; i < tabPages.Count; i++ )
        {
            TabPage tabPage = tabPages[ i ];
            if( tab == (FormatCellsTab)tabPage.Tag )
            {
                num2 = i;
                break;
            }
        }
        if( num2 == -1 )
        {
            int index = tabPages.Count - 1;
            num2 = (FormatCellsTab.Control == (FormatCellsTab)tabPages[ index ].Tag) ? index : num;
        }
        _tabMain.SelectedIndex = num2;
    }

    /// <summary>
    /// Builds the Control page with the editor that matches the control type, loads that editor
    /// from formControl and passes it to HookRecursive. For EditBox and any type not listed, the
    /// method returns before the page is added, so no Control tab appears.
    /// </summary>
    private void AddControlTab( IShape shape, string text )
    {
        System.Windows.Forms.TabPage tabPage = new System.Windows.Forms.TabPage()
        {
            UseVisualStyleBackColor = true,
            Tag = FormatCellsTab.Control,
            AccessibleName = tabControl
        };
        tabPage.Padding = new Padding( 3, this.pagePadding, 3, this.pagePadding );
        tabPage.Text = text;
        switch( shape.FormControlType )
        {
            case FormControl.ScrollBar:
            case FormControl.Spinner:
                {
                    ListControlOptions listControlOptions = new ListControlOptions() { Dock = DockStyle.Fill };
                    listControlOptions.m_a( this.formControl );
                    HookRecursive( listControlOptions );
                    tabPage.Controls.Add( listControlOptions );
                    break;
                }
            case FormControl.List:
                {
                    FormatControlListBoxTab listBoxTab = new FormatControlListBoxTab( spread )
                    {
                        Dock = DockStyle.Fill
                    };
                    listBoxTab.LoadControl( this.formControl );
                    HookRecursive( listBoxTab );
                    tabPage.Controls.Add( listBoxTab );
                    break;
                }
            case FormControl.CheckBox:
            case FormControl.Option:
            case FormControl.Toggle:
                {
                    FormatControlCheckBoxTab checkBoxTab = new FormatControlCheckBoxTab( spread )
                    {
                        Dock = DockStyle.Fill
                    };
                    checkBoxTab.LoadControl( this.formControl );
                    HookRecursive( checkBoxTab );
                    tabPage.Controls.Add( checkBoxTab );
                    break;
                }
            case FormControl.ComboBox:
                {
                    FormatControlDropDownTab dropDownTab = new FormatControlDropDownTab()
                    {
                        Dock = DockStyle.Fill
                    };
                    dropDownTab.LoadControl( this.formControl );
                    HookRecursive( dropDownTab );
                    tabPage.Controls.Add( dropDownTab );
                    break;
                }
            case FormControl.EditBox:
                return;
            default:
                return;
        }
        _tabMain.Controls.Add( tabPage );
    }

    /// <summary>
    /// Called from InitializeComponent after the buttons and tab control exist, so these texts
    /// replace the designer's OK and Cancel. It also attaches the validation handler that runs when
    /// the user switches pages.
    /// </summary>
    private void LocalizeTexts()
    {
        btnOK.Text = SpreadResources.p_ab.GetString( "RalraNo.OK" );
        this.btnCancel.Text = SpreadResources.p_ab.GetString( "RalraNo.Cancel" );
        Text = new MultilingualResourcesManager( typeof( FormatControlDialog ) ).GetString( "this.Text" );
        this._tabMain.Deselecting += new System.Windows.Forms.TabControlCancelEventHandler( this.TabMain_Deselecting );
    }

    /// <summary>
    /// Saves the Tag of the tab selected at closing into p_e.LastFormatCellsTab before the base
    /// close logic runs.
    /// </summary>
    protected override void OnClosed( EventArgs e )
    {
        p_e.LastFormatCellsTab = SelectedTabKind;
        base.OnClosed( e );
    }

    /// <summary>
    /// Reads the FormatCellsTab stored in the selected page's Tag; every page added by this class
    /// sets one.
    /// </summary>
    private FormatCellsTab SelectedTabKind
    {
        get
        {
            return (FormatCellsTab)_tabMain.SelectedTab.Tag;
        }
    }

    /// <summary>
    /// Keeps the current page open when its first child is an IControlDataBinder whose ValidateData
    /// returns false. Pages whose first child is not a binder can always be left.
    /// </summary>
    private void TabMain_Deselecting( object sender, System.Windows.Forms.TabControlCancelEventArgs e )
    {
        System.Windows.Forms.Control control = _tabMain.SelectedTab.Controls[ 0 ];
        var ev = e;
        IControlDataBinder validate = control as IControlDataBinder;
        ev.Cancel = validate != null && !validate.ValidateData();
    }

    /// <summary>
    /// Validates only the current page, because other pages were checked when the user left them. A
    /// failed validation returns and keeps the dialog open. A parent that is not a ControlShape
    /// skips the command and just closes.
    /// </summary>
    private void BtnOK_Click( object sender, EventArgs e )
    {
        Control control = this.formControl;
        DrawingObject parent = control.Parent;
        ControlShape shape = parent as ControlShape;
        if( shape != null )
        {
            IControlDataBinder internalValidate = _tabMain.SelectedTab.Controls[ 0 ] as IControlDataBinder;
            if( internalValidate != null && !internalValidate.ValidateData() )
            {
                return;
            }
            // Binders write into this clone rather than into the shape shown on the sheet.
            Shape shared = shape.Clone();
            FormatControlCommand formatControlCommand = new FormatControlCommand( shape, shared );
            TabControl.TabPageCollection tabPages = _tabMain.TabPages;
            int i = 0;
            int count = tabPages.Count;
            while( i < count )
            {
                // Only the first child of each page is consulted, since every page is built with
                // exactly one editor.
                System.Windows.Forms.Control control2 = tabPages[ i ].Controls[ 0 ];
                IControlDataBinder internalValidate2 = control2 as IControlDataBinder;
                if( internalValidate2 != null )
                {
                    internalValidate2.AcceptData( shared );
                    internalValidate2.AcceptData( formatControlCommand );
                }
                i++;
            }
            // Runs all collected changes through the undo manager as a single command, after every
            // page has contributed.
            spread.UndoManager.Execute( formatControlCommand );
        }
        Close();
    }

    private void BtnCancel_Click( object sender, EventArgs e )
    {
        Close();
    }

    protected override void Dispose( bool disposing )
    {
        if( disposing && components != null )
        {
            components.Dispose();
        }
        base.Dispose( disposing );
    }

    /// <summary>
    /// Lays out a three-column table. The tab control spans row 0, and OK and Cancel sit in
    /// auto-sized columns of row 1, to the right of a 100 percent filler column. The form scales by
    /// DPI against a 96 base and auto-sizes, with a minimum size of 450 by 500.
    /// </summary>
    private void InitializeComponent()
    {
        _tabMain = new System.Windows.Forms.TabControl();
        btnCancel = new System.Windows.Forms.Button();
        btnOK = new System.Windows.Forms.Button();
        sizePage = new System.Windows.Forms.TabPage();
        protectionPage = new System.Windows.Forms.TabPage();
        propertiesPage = new System.Windows.Forms.TabPage();
        altTextPage = new System.Windows.Forms.TabPage();
        this._tblMain = new System.Windows.Forms.TableLayoutPanel();
        this._tabMain.SuspendLayout();
        this._tblMain.SuspendLayout();
        this.SuspendLayout();
        // 
        // _tblMain
        // 
        this._tblMain.AutoSize = true;
        this._tblMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this._tblMain.ColumnCount = 3;
        this._tblMain.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
        this._tblMain.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
        this._tblMain.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
        this._tblMain.Controls.Add( this._tabMain, 0, 0 );
        this._tblMain.Controls.Add( this.btnOK, 1, 1 );
        this._tblMain.Controls.Add( this.btnCancel, 2, 1 );
        this._tblMain.Name = "tblMain";
        this._tblMain.RowCount = 2;
        this._tblMain.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
        this._tblMain.RowStyles.Add( new System.Windows.Forms.RowStyle() );
        this._tblMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this._tblMain.TabIndex = 0;
        // 
        // _tabMain
        // 
        this._tblMain.SetColumnSpan( this._tabMain, 3 );
        this._tabMain.Name = "tabMain";
        this._tabMain.SelectedIndex = 0;
        this._tabMain.Dock = DockStyle.Fill;
        this._tabMain.TabIndex = 1;
        // 
        // btnCancel
        // 
        this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.TabIndex = 3;
        this.btnCancel.Text = "Cancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        this.btnCancel.Click += new System.EventHandler( this.BtnCancel_Click );
        // 
        // btnOK
        // 
        this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        this.btnOK.Name = "btnOK";
        this.btnOK.TabIndex = 2;
        this.btnOK.Text = "OK";
        this.btnOK.UseVisualStyleBackColor = true;
        this.btnOK.Click += new System.EventHandler( this.BtnOK_Click );
        // 
        // sizePage
        // 
        this.sizePage.Name = "tabSize";
        this.sizePage.UseVisualStyleBackColor = true;
        // 
        // protectionPage
        // 
        this.protectionPage.Name = "tabProtection";
        this.protectionPage.UseVisualStyleBackColor = true;
        // 
        // propertiesPage
        // 
        this.propertiesPage.Name = "tabProperties";
        this.propertiesPage.UseVisualStyleBackColor = true;
        // 
        // altTextPage
        // 
        this.altTextPage.Name = "tabAlttext";
        this.altTextPage.UseVisualStyleBackColor = true;
        // 
        // FormatControlDialog
        // 
        this.LocalizeTexts();
        this.AcceptButton = this.btnOK;
        this.AutoScaleDimensions = new System.Drawing.SizeF( 96F, 96F );
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.CancelButton = this.btnCancel;
        this.AutoSize = true;
        this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.MinimumSize = new System.Drawing.Size( 450, 500 );
        this.Controls.Add( this._tblMain );
        this.Name = "FormatControlDialog";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this._tabMain.ResumeLayout( false );
        this._tblMain.ResumeLayout( false );
        this.ResumeLayout( false );
    }
}
