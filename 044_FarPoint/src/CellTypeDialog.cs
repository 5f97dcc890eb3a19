/*
 * Holds the fields of CellTypeDialog, a Windows Forms dialog that derives from Form. The private
 * fields near the top keep editing state: the cell type and value being worked on, choice lists,
 * auto-complete settings, plugin settings and a few flags. The internal fields after them hold
 * references to the dialog's controls. Because the class is partial, every member of
 * CellTypeDialog in the assembly shares these same fields. Fields without an initializer start at
 * their type's default: references are null, numbers are zero, flags are false and enums hold
 * their zero value until code assigns them.
 */
using System.Collections;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;

internal partial class CellTypeDialog : Form
{
	/// <summary>
	/// This field is static and not readonly, so one ResourceManager reference is shared by every
	/// CellTypeDialog instance, and any code in the program can replace it. It stays null until
	/// something assigns it, and any read before that gets null.
	/// </summary>
	public static ResourceManager Resources;
	/// <summary>
	/// It has no initializer, so it starts at 0 in each new dialog instance.
	/// </summary>
	private int pendingCount;
	/// <summary>
	/// This private reference is separate from the internal RalraNo1 to RalraNo5 fields further
	/// down, even though it has the same type. It is null until assigned.
	/// </summary>
	private FarPoint.Win.Spread.RalraNo spread;
	private bool isDirty;
	/// <summary>
	/// It is typed as the ICellType interface, so it can hold any implementation of that interface.
	/// It is null until assigned.
	/// </summary>
	private FarPoint.Win.Spread.CellType.ICellType currentCellType;
	/// <summary>
	/// It is declared as object, so a value type stored here is boxed. Code must cast it back to
	/// its exact type to read it, or the cast throws InvalidCastException.
	/// </summary>
	private object currentValue;
	/// <summary>
	/// This array reference starts as null, not as an empty array. Reading Length or indexing it
	/// before it is assigned throws NullReferenceException.
	/// </summary>
	private string[] choices;
	/// <summary>
	/// It starts as false, like isInitialized and isDirty, because none of these flags has an
	/// initializer.
	/// </summary>
	private bool isLoading;
	private bool isInitialized;
	/// <summary>
	/// This is a const, so the value 7 is fixed at compile time and cannot change at run time.
	/// </summary>
	private const int DefaultSpacing = 7;
	/// <summary>
	/// This is a const like DefaultSpacing, so the value 20 is fixed at compile time.
	/// </summary>
	private const int ControlHeight = 20;
	/// <summary>
	/// The field holds its type's default value until it is assigned.
	/// </summary>
	private ToolAction cellTypeKind;
	/// <summary>
	/// The four font picker fields are separate private references, each null until assigned.
	/// Setting one does not affect the others.
	/// </summary>
	private FarPoint.Win.Spread.DrawingSpace.FontPickerWide primaryFontPicker;
	private FarPoint.Win.Spread.DrawingSpace.FontPickerWide secondaryFontPicker;
	private FarPoint.Win.Spread.DrawingSpace.FontPickerWide tertiaryFontPicker;
	private FarPoint.Win.Spread.DrawingSpace.FontPickerWide quaternaryFontPicker;
	/// <summary>
	/// It starts at AutoCompleteMode.None, the enum's zero value, until assigned.
	/// </summary>
	private AutoCompleteMode autoCompleteMode;
	/// <summary>
	/// This collection reference is null until assigned, so there is no item list to add strings to
	/// until one is created.
	/// </summary>
	private AutoCompleteStringCollection autoCompleteItems;
	/// <summary>
	/// This mode and the collection on the next line are separate fields from the pair above.
	/// Assigning one pair leaves the other pair's fields unchanged.
	/// </summary>
	private AutoCompleteMode secondAutoCompleteMode;
	private AutoCompleteStringCollection secondAutoCompleteItems;
	/// <summary>
	/// A char field defaults to '\0', the null character, until it is assigned.
	/// </summary>
	private char separatorChar;
	/// <summary>
	/// It starts as null, not as an empty string, so string members called on it before assignment
	/// throw.
	/// </summary>
	private string formatText;
	/// <summary>
	/// It holds the enum's zero-valued member until assigned.
	/// </summary>
	private FarPoint.Win.Spread.CellType.EditorFocusCursorPosition focusCursorPosition;
	private object defaultValue;
	/// <summary>
	/// It starts at 0, which is also the first valid position in any list or array. A reader cannot
	/// tell an unset value from index 0 by the number alone.
	/// </summary>
	private int lastIndex;
	/// <summary>
	/// ArrayList is non-generic, so items come back typed as object. Each item must be cast to its
	/// real type, and a cast to the wrong type throws InvalidCastException.
	/// </summary>
	private ArrayList pluginSettings;
	/// <summary>
	/// It is typed as the IPluginCellTypeSetting interface and is null until assigned.
	/// </summary>
	private FarPoint.Win.Spread.CellType.IPluginCellTypeSetting pluginSetting;
	/// <summary>
	/// From here on the fields hold the dialog's controls. They are internal, so any code in the
	/// same assembly, not only this class, can reach them and change their properties.
	/// </summary>
	internal Label Label1;
	internal TextBox TextBox1;
	internal CheckBox CheckBox1;
	internal CheckBox CheckBox2;
	internal CheckBox CheckBox3;
	internal CheckBox CheckBox4;
	internal CheckBox CheckBox5;
	internal CheckBox CheckBox6;
	internal GroupBox GroupBox1;
	/// <summary>
	/// RadioButtons clear each other automatically only when they share one parent container and
	/// AutoCheck is true. Declaring them as fields does not set that parent.
	/// </summary>
	internal RadioButton RadioButton1;
	internal RadioButton RadioButton2;
	internal RadioButton RadioButton3;
	internal RadioButton RadioButton4;
	internal TextBox TextBox2;
	internal Label Label2;
	internal TableLayoutPanel TableLayoutPanel1;
	internal GroupBox GroupBox2;
	internal RadioButton RadioButton5;
	internal RadioButton RadioButton6;
	internal RadioButton RadioButton7;
	internal Label Label3;
	/// <summary>
	/// NumericUpDown.Value is a decimal, and setting it outside Minimum to Maximum throws
	/// ArgumentOutOfRangeException. For example, with Minimum 0 and Maximum 100, setting 150 throws
	/// rather than clamping.
	/// </summary>
	internal NumericUpDown NumericUpDown1;
	internal TabControl TabControl1;
	internal TabPage TabPage1;
	/// <summary>
	/// The eight TextRotationControl fields are private, unlike the internal controls around them.
	/// Code in other types of the assembly cannot reach them directly.
	/// </summary>
	private TextRotationControl styleRule1;
	private TextRotationControl styleRule2;
	private TextRotationControl styleRule3;
	private TextRotationControl styleRule4;
	private TextRotationControl styleRule5;
	private TextRotationControl styleRule6;
	private TextRotationControl styleRule7;
	private TextRotationControl styleRule8;
	/// <summary>
	/// A Container disposes every component added to it when it is disposed. Components that are
	/// never added to it are not disposed by it.
	/// </summary>
	private Container components;
	/// <summary>
	/// After ShowDialog returns DialogResult.OK, FileName holds the chosen path. On Cancel, the
	/// chosen path should not be used.
	/// </summary>
	internal OpenFileDialog OpenFileDialog1;
	internal TableLayoutPanel TableLayoutPanel2;
	internal TableLayoutPanel TableLayoutPanel3;
	internal TableLayoutPanel TableLayoutPanel4;
	internal TabControl CellTypeTabs;
	internal TabPage DefaultPage;
	internal TabPage FormatPage;
	internal TabPage ComboPage;
	internal TabPage ListPage;
	internal Label Label4;
	internal Label Label5;
	internal Label Label6;
	internal Label Label7;
	internal Label Label8;
	internal TabPage GeneralPage;
	internal Label Label9;
	internal Label Label10;
	internal GroupBox GroupBox3;
	internal Label Label11;
	internal Label Label12;
	internal Label Label13;
	internal Label Label14;
	internal TabPage TabPage7;
	internal TabPage CheckPage;
	internal TabPage PercentPage;
	internal TabPage RangePage;
	internal TabPage EditPage;
	internal TabPage DatePage;
	internal TabPage ExtraPage;
	internal Label Label15;
	internal Label Label16;
	internal Label Label17;
	internal Label Label18;
	internal Label Label19;
	internal TabPage MaskPage;
	internal Label Label20;
	internal Label Label21;
	internal Label Label22;
	internal TabPage NumberPage;
	internal TabPage RegexPage;
	internal TabPage TabPage17;
	internal TabPage TabPage18;
	internal Label Label23;
	/// <summary>
	/// The chosen colour is in the Color property only after ShowDialog returns DialogResult.OK. On
	/// Cancel, Color keeps its earlier value.
	/// </summary>
	internal ColorDialog ColorDialog1;
	/// <summary>
	/// ComboBox.SelectedIndex is -1 when no item is selected. Code reading SelectedItem in that
	/// state gets null.
	/// </summary>
	internal ComboBox cellTypeCombo;
	internal Button Button1;
	internal Button Button2;
	internal Button Button3;
	internal ComboBox ComboBox2;
	internal ComboBox ComboBox3;
	internal ComboBox ComboBox4;
	internal Button Button4;
	internal Label Label24;
	internal Button Button5;
	internal PictureBox PictureBox1;
	internal PictureBox PictureBox2;
	internal ComboBox ComboBox5;
	internal ComboBox ComboBox6;
	internal ComboBox ComboBox7;
	internal Button Button6;
	internal Label Label25;
	internal Button Button7;
	internal Button Button8;
	internal Label Label26;
	internal Button Button9;
	internal Label Label27;
	internal NumericUpDown NumericUpDown2;
	internal NumericUpDown NumericUpDown3;
	internal TextBox TextBox3;
	internal TextBox TextBox4;
	internal TextBox TextBox5;
	internal CheckBox CheckBox8;
	internal ComboBox ComboBox8;
	internal CheckBox CheckBox9;
	internal ComboBox ComboBox9;
	internal NumericUpDown NumericUpDown4;
	internal Label Label28;
	internal TabPage PicturePage;
	internal Label Label29;
	internal Label Label30;
	internal CheckBox CheckBox10;
	internal CheckBox CheckBox11;
	internal ComboBox ComboBox10;
	internal CheckBox CheckBox12;
	internal NumericUpDown NumericUpDown5;
	internal CheckBox CheckBox13;
	internal ContextMenuStrip ContextMenuStrip1;
	internal ToolStripMenuItem ToolStripMenuItem1;
	internal Button Button10;
	internal TextBox TextBox6;
	internal Label Label31;
	internal TextBox TextBox7;
	internal Label Label32;
	internal TabPage BarPage;
	internal TextBox TextBox8;
	internal Label Label33;
	internal ComboBox ComboBox11;
	internal Label Label34;
	internal ComboBox ComboBox12;
	internal Label Label35;
	internal ComboBox ComboBox13;
	internal Label Label36;
	internal CheckBox CheckBox14;
	internal CheckBox CheckBox15;
	internal ComboBox ComboBox14;
	internal Label Label37;
	internal CheckBox CheckBox16;
	internal CheckBox CheckBox17;
	internal TabControl TabControl3;
	internal TabPage TabPage21;
	internal TabPage TabPage22;
	internal TabPage TabPage23;
	internal ComboBox ComboBox15;
	internal Label Label38;
	internal NumericUpDown NumericUpDown6;
	internal Label Label39;
	internal CheckBox CheckBox18;
	internal CheckBox CheckBox19;
	internal CheckBox CheckBox20;
	internal Label Label40;
	internal ComboBox ComboBox16;
	internal Label Label41;
	internal ComboBox ComboBox17;
	internal TextBox TextBox9;
	internal Label Label42;
	internal ComboBox ComboBox18;
	internal Label Label43;
	internal TextBox TextBox10;
	internal Label Label44;
	internal Button Button11;
	internal PictureBox PictureBox3;
	internal Label Label45;
	internal Button Button12;
	internal PictureBox PictureBox4;
	internal Label Label46;
	internal NumericUpDown NumericUpDown7;
	internal Label Label47;
	internal ComboBox ComboBox19;
	internal Label Label48;
	internal Button Button13;
	internal Label Label49;
	internal Label Label50;
	internal Button Button14;
	internal Label Label51;
	internal Label Label52;
	internal Button Button15;
	internal Label Label53;
	internal Label Label54;
	internal Button Button16;
	internal Label Label55;
	internal Label Label56;
	internal Button Button17;
	internal Label Label57;
	internal Label Label58;
	internal TabControl TabControl4;
	internal TabPage TabPage24;
	internal Button Button18;
	internal Label Label59;
	internal Label Label60;
	internal Button Button19;
	internal Label Label61;
	internal Label Label62;
	internal NumericUpDown NumericUpDown8;
	internal Label Label63;
	internal NumericUpDown NumericUpDown9;
	internal Label Label64;
	internal NumericUpDown NumericUpDown10;
	internal Label Label65;
	internal TextBox TextBox11;
	internal Label Label66;
	internal ComboBox ComboBox20;
	internal Label Label67;
	internal ComboBox ComboBox21;
	internal Label Label68;
	internal Button Button20;
	internal PictureBox PictureBox5;
	internal Label Label69;
	internal TabPage TabPage25;
	internal GroupBox GroupBox4;
	internal RadioButton RadioButton8;
	internal RadioButton RadioButton9;
	internal RadioButton RadioButton10;
	internal RadioButton RadioButton11;
	internal CheckBox CheckBox21;
	internal ComboBox ComboBox22;
	internal Label Label70;
	internal TabControl TabControl5;
	internal TabPage TabPage26;
	internal CheckBox CheckBox22;
	internal NumericUpDown NumericUpDown11;
	internal Label Label71;
	internal NumericUpDown NumericUpDown12;
	internal Label Label72;
	internal NumericUpDown NumericUpDown13;
	internal Label Label73;
	internal TabPage TabPage27;
	internal GroupBox GroupBox5;
	internal ComboBox ComboBox23;
	internal Label Label74;
	internal CheckBox CheckBox23;
	internal ComboBox ComboBox24;
	internal ComboBox ComboBox25;
	internal Label Label75;
	internal Label Label76;
	internal TabPage TabPage28;
	internal GroupBox GroupBox6;
	internal CheckBox CheckBox24;
	internal NumericUpDown NumericUpDown14;
	internal Label Label77;
	internal NumericUpDown NumericUpDown15;
	internal Label Label78;
	internal CheckBox CheckBox25;
	internal TabPage TabPage29;
	internal GroupBox GroupBox7;
	internal CheckBox CheckBox26;
	internal TextBox TextBox12;
	internal Label Label79;
	internal TextBox TextBox13;
	internal Label Label80;
	internal TextBox TextBox14;
	internal Label Label81;
	internal Label Label82;
	internal ComboBox ComboBox26;
	internal CheckBox CheckBox27;
	internal ComboBox ComboBox27;
	internal Label Label83;
	internal CheckBox CheckBox28;
	internal ComboBox ComboBox28;
	internal Label Label84;
	internal ComboBox ComboBox29;
	internal Label Label85;
	internal CheckBox CheckBox29;
	internal CheckBox CheckBox30;
	internal TabControl TabControl6;
	internal TabPage TabPage30;
	internal TabPage TabPage31;
	internal NumericUpDown NumericUpDown16;
	internal Label Label86;
	internal NumericUpDown NumericUpDown17;
	internal Label Label87;
	internal NumericUpDown NumericUpDown18;
	internal Label Label88;
	internal CheckBox CheckBox31;
	internal GroupBox GroupBox8;
	internal ComboBox ComboBox30;
	internal Label Label89;
	internal CheckBox CheckBox32;
	internal ComboBox ComboBox31;
	internal Label Label90;
	internal TabPage TabPage32;
	internal GroupBox GroupBox9;
	internal CheckBox CheckBox33;
	internal NumericUpDown NumericUpDown19;
	internal Label Label91;
	internal NumericUpDown NumericUpDown20;
	internal Label Label92;
	internal CheckBox CheckBox34;
	internal TabPage TabPage33;
	internal GroupBox GroupBox10;
	internal CheckBox CheckBox35;
	internal TextBox TextBox15;
	internal Label Label93;
	internal TextBox TextBox16;
	internal Label Label94;
	internal Label Label95;
	internal ComboBox ComboBox32;
	internal CheckBox CheckBox36;
	internal ComboBox ComboBox33;
	internal Label Label96;
	internal CheckBox CheckBox37;
	internal ComboBox ComboBox34;
	internal Label Label97;
	internal ComboBox ComboBox35;
	internal Label Label98;
	internal CheckBox CheckBox38;
	internal CheckBox CheckBox39;
	internal TabControl TabControl7;
	internal TabPage TabPage34;
	internal TabPage TabPage35;
	internal TabPage TabPage36;
	internal TabPage TabPage37;
	internal GroupBox GroupBox11;
	internal CheckBox CheckBox40;
	internal CheckBox CheckBox41;
	internal TextBox TextBox17;
	internal Label Label99;
	internal TextBox TextBox18;
	internal Label Label100;
	internal TextBox TextBox19;
	internal Label Label101;
	internal GroupBox GroupBox12;
	internal ComboBox ComboBox36;
	internal Label Label102;
	internal CheckBox CheckBox42;
	internal ComboBox ComboBox37;
	internal ComboBox ComboBox38;
	internal Label Label103;
	internal Label Label104;
	internal GroupBox GroupBox13;
	internal CheckBox CheckBox43;
	internal NumericUpDown NumericUpDown21;
	internal Label Label105;
	internal NumericUpDown NumericUpDown22;
	internal Label Label106;
	internal CheckBox CheckBox44;
	internal CheckBox CheckBox45;
	internal NumericUpDown NumericUpDown23;
	internal Label Label107;
	internal NumericUpDown NumericUpDown24;
	internal Label Label108;
	internal NumericUpDown NumericUpDown25;
	internal Label Label109;
	internal Label Label110;
	internal ComboBox ComboBox39;
	internal CheckBox CheckBox46;
	internal ComboBox ComboBox40;
	internal Label Label111;
	internal CheckBox CheckBox47;
	internal ComboBox ComboBox41;
	internal Label Label112;
	internal ComboBox ComboBox42;
	internal Label Label113;
	internal CheckBox CheckBox48;
	internal CheckBox CheckBox49;
	internal TabControl TabControl8;
	internal TabPage TabPage38;
	internal TabPage TabPage39;
	internal TabPage TabPage40;
	internal Button Button21;
	internal Button Button22;
	internal Button Button23;
	internal ComboBox ComboBox43;
	/// <summary>
	/// A PropertyGrid shows and edits the public properties of whatever object is assigned to its
	/// SelectedObject. Edits are written straight into that object.
	/// </summary>
	internal PropertyGrid PropertyGrid1;
	internal Label Label114;
	internal TextBox TextBox20;
	internal Label Label115;
	internal ComboBox ComboBox44;
	internal Label Label116;
	internal CheckBox CheckBox50;
	internal Label Label117;
	internal ComboBox ComboBox45;
	internal CheckBox CheckBox51;
	internal CheckBox CheckBox52;
	internal ComboBox ComboBox46;
	internal Label Label118;
	internal ComboBox ComboBox47;
	internal Label Label119;
	internal CheckBox CheckBox53;
	internal Button Button24;
	internal Button Button25;
	internal Button Button26;
	internal ComboBox ComboBox48;
	/// <summary>
	/// This is a second grid with its own SelectedObject. Pointing it at an object does not change
	/// what PropertyGrid1 shows.
	/// </summary>
	internal PropertyGrid PropertyGrid2;
	internal CheckBox CheckBox54;
	internal Label Label120;
	internal CheckBox CheckBox55;
	internal CheckBox CheckBox56;
	internal TabControl TabControl9;
	internal TabPage TabPage41;
	internal TabPage TabPage42;
	internal TabPage TabPage43;
	internal GroupBox GroupBox14;
	internal Label Label121;
	internal TextBox TextBox21;
	internal Label Label122;
	internal TextBox TextBox22;
	internal NumericUpDown NumericUpDown26;
	internal Label Label123;
	internal GroupBox GroupBox15;
	internal RadioButton RadioButton12;
	internal RadioButton RadioButton13;
	internal NumericUpDown NumericUpDown27;
	internal Label Label124;
	internal NumericUpDown NumericUpDown28;
	internal Label Label125;
	internal NumericUpDown NumericUpDown29;
	internal Label Label126;
	internal GroupBox GroupBox16;
	internal RadioButton RadioButton14;
	internal RadioButton RadioButton15;
	internal RadioButton RadioButton16;
	internal CheckBox CheckBox57;
	internal ComboBox ComboBox49;
	internal ComboBox ComboBox50;
	internal Label Label127;
	internal Label Label128;
	internal ComboBox ComboBox51;
	internal Label Label129;
	internal ComboBox ComboBox52;
	internal Label Label130;
	internal GroupBox GroupBox17;
	internal RadioButton RadioButton17;
	internal RadioButton RadioButton18;
	internal TabControl TabControl10;
	internal TabPage TabPage44;
	internal TabPage TabPage45;
	internal TextBox TextBox23;
	internal Label Label131;
	internal CheckBox CheckBox58;
	internal NumericUpDown NumericUpDown30;
	internal Label Label132;
	internal ComboBox ComboBox53;
	internal Label Label133;
	internal ComboBox ComboBox54;
	internal Label Label134;
	internal ComboBox ComboBox55;
	internal Label Label135;
	internal ComboBox ComboBox56;
	internal Label Label136;
	internal ComboBox ComboBox57;
	internal Label Label137;
	internal CheckBox BorderCheck;
	internal ComboBox ComboBox58;
	internal Label Label138;
	internal CheckBox CheckBox60;
	internal CheckBox CheckBox61;
	internal CheckBox CheckBox62;
	internal ComboBox ComboBox59;
	internal Label Label139;
	internal ComboBox ComboBox60;
	internal Label Label140;
	internal TabControl TabControl11;
	internal TabPage TabPage46;
	internal TabPage TabPage47;
	internal CheckBox CheckBox63;
	internal GroupBox GroupBox18;
	internal TextBox TextBox24;
	internal Label Label141;
	internal TextBox TextBox25;
	internal Label Label142;
	internal TextBox TextBox26;
	internal Label Label143;
	internal ComboBox ComboBox61;
	internal Label Label144;
	internal TextBox TextBox27;
	internal Label Label145;
	internal TabControl TabControl12;
	internal TabPage TabPage48;
	internal TabPage TabPage49;
	internal TabPage TabPage50;
	internal GroupBox GroupBox19;
	internal Button Button27;
	internal PictureBox PictureBox6;
	internal Label Label146;
	internal Button Button28;
	internal PictureBox PictureBox7;
	internal Label Label147;
	internal Button Button29;
	internal PictureBox PictureBox8;
	internal Label Label148;
	internal Button Button30;
	internal PictureBox PictureBox9;
	internal Label Label149;
	internal GroupBox GroupBox20;
	internal RadioButton RadioButton19;
	internal RadioButton RadioButton20;
	internal RadioButton RadioButton21;
	internal GroupBox GroupBox21;
	internal RadioButton RadioButton22;
	internal RadioButton RadioButton23;
	internal ComboBox ComboBox62;
	internal Label Label150;
	internal CheckBox CheckBox64;
	internal GroupBox GroupBox22;
	internal Label Label151;
	internal TextBox TextBox28;
	internal Label Label152;
	internal TextBox TextBox29;
	internal TabControl TabControl13;
	internal TabPage TabPage51;
	internal TabPage TabPage52;
	internal GroupBox GroupBox23;
	internal Label Label153;
	internal Label Label154;
	internal Label Label155;
	internal Label Label156;
	internal Label Label157;
	internal Label Label158;
	internal Label Label159;
	internal Label Label160;
	internal Label Label161;
	internal Label Label162;
	internal Label Label163;
	internal Label Label164;
	internal Label Label165;
	internal Label Label166;
	internal TextBox TextBox30;
	internal Label Label167;
	internal TextBox TextBox31;
	internal Label Label168;
	internal ComboBox ComboBox63;
	internal Label Label169;
	internal CheckBox AlignCheck;
	internal Label Label170;
	internal ComboBox ComboBox64;
	internal CheckBox CheckBox66;
	internal ComboBox ComboBox65;
	internal Label Label171;
	internal ComboBox ComboBox66;
	internal Label Label172;
	internal CheckBox CheckBox67;
	internal CheckBox CheckBox68;
	internal GroupBox GroupBox24;
	internal TabControl TabControl14;
	internal TabPage TabPage53;
	internal TabPage TabPage54;
	internal GroupBox GroupBox25;
	internal ComboBox ComboBox67;
	internal Label Label173;
	internal ComboBox ComboBox68;
	internal Label Label174;
	internal ComboBox ComboBox69;
	internal Label Label175;
	internal Button Button31;
	internal Label Label176;
	internal NumericUpDown NumericUpDown31;
	internal Label Label177;
	internal Button Button32;
	internal PictureBox PictureBox10;
	internal Label Label178;
	internal Label Label179;
	internal ComboBox ComboBox70;
	internal Label Label180;
	internal ComboBox ComboBox71;
	internal Label Label181;
	internal ComboBox ComboBox72;
	internal Label Label182;
	internal Button Button33;
	internal Label Label183;
	internal Label Label184;
	internal Button Button34;
	internal PictureBox PictureBox11;
	internal Label Label185;
	internal Button Button35;
	internal Label Label186;
	internal Label Label187;
	internal Button Button36;
	internal Label Label188;
	internal Label Label189;
	internal TabPage TabPage55;
	internal NumericUpDown NumericUpDown32;
	internal Label Label190;
	internal NumericUpDown NumericUpDown33;
	internal Label Label191;
	internal NumericUpDown NumericUpDown34;
	internal Label Label192;
	internal GroupBox GroupBox26;
	internal RadioButton RadioButton24;
	internal RadioButton RadioButton25;
	internal RadioButton RadioButton26;
	internal RadioButton RadioButton27;
	internal NumericUpDown NumericUpDown35;
	internal Label Label193;
	internal NumericUpDown NumericUpDown36;
	internal Label Label194;
	internal CheckBox CheckBox69;
	internal NumericUpDown NumericUpDown37;
	internal Label Label195;
	internal NumericUpDown NumericUpDown38;
	internal Label Label196;
	internal TabControl TabControl15;
	internal TabPage TabPage56;
	/// <summary>
	/// Each RalraNo is paired with its own SheetView. Changing the rows or columns on one sheet
	/// does not touch the others.
	/// </summary>
	internal FarPoint.Win.Spread.RalraNo RalraNo1;
	internal FarPoint.Win.Spread.SheetView SheetView1;
	internal FarPoint.Win.Spread.RalraNo RalraNo2;
	internal FarPoint.Win.Spread.SheetView SheetView2;
	/// <summary>
	/// Setting DateTimePicker.Value earlier than MinDate or later than MaxDate throws
	/// ArgumentOutOfRangeException. The same rule holds for the other DateTimePicker fields below.
	/// </summary>
	internal DateTimePicker DateTimePicker1;
	internal DateTimePicker DateTimePicker2;
	internal Label Label197;
	internal Label Label198;
	internal DateTimePicker DateTimePicker3;
	internal DateTimePicker DateTimePicker4;
	internal Label Label199;
	internal Label Label200;
	internal TabPage TabPage57;
	internal GroupBox GroupBox27;
	internal ComboBox ComboBox73;
	internal Label Label201;
	internal TextBox TextBox32;
	internal ComboBox ComboBox74;
	internal Label Label202;
	internal Label Label203;
	internal TabPage TabPage58;
	internal TextBox TextBox33;
	internal TabPage TabPage59;
	internal TextBox TextBox34;
	internal TabPage TabPage60;
	internal TextBox TextBox35;
	internal TabPage TabPage61;
	internal TextBox TextBox36;
	internal CheckBox CheckBox70;
	internal CheckBox EnableCheckBox;
	internal Label Label204;
	internal Label Label205;
	internal Label Label206;
	internal Label Label207;
	internal TabPage TabPage62;
	internal GroupBox GroupBox28;
	internal TextBox TextBox37;
	internal Label Label208;
	internal TextBox TextBox38;
	internal Label Label209;
	internal TextBox TextBox39;
	internal Label Label210;
	internal TextBox TextBox40;
	internal Label Label211;
	internal Label Label212;
	internal ComboBox ComboBox75;
	internal CheckBox CheckBox72;
	internal CheckBox CheckBox73;
	internal ComboBox ComboBox76;
	internal Label Label213;
	internal CheckBox CheckBox74;
	internal ComboBox ComboBox77;
	internal Label Label214;
	internal ComboBox ComboBox78;
	internal Label Label215;
	internal GroupBox GroupBox29;
	internal RadioButton RadioButton28;
	internal RadioButton RadioButton29;
	internal RadioButton RadioButton30;
	internal Label Label216;
	internal Label Label217;
	internal Label Label218;
	internal Button Button37;
	internal PictureBox PictureBox12;
	internal Label Label219;
	internal Button Button38;
	internal PictureBox PictureBox13;
	internal Label Label220;
	internal Button Button39;
	internal PictureBox PictureBox14;
	internal Label Label221;
	internal Button Button40;
	internal PictureBox PictureBox15;
	internal Label Label222;
	internal Button Button41;
	internal PictureBox PictureBox16;
	internal Label Label223;
	internal Button Button42;
	internal PictureBox PictureBox17;
	internal Label Label224;
	internal Button Button43;
	internal PictureBox PictureBox18;
	internal Label Label225;
	internal Button Button44;
	internal PictureBox PictureBox19;
	internal Label Label226;
	internal Button Button45;
	internal PictureBox PictureBox20;
	internal Label Label227;
	internal ComboBox ComboBox79;
	internal Label Label228;
	internal TabPage TabPage63;
	internal TabControl TabControl16;
	internal TabPage TabPage64;
	internal TabPage TabPage65;
	internal GroupBox GroupBox30;
	internal RadioButton RadioButton31;
	internal RadioButton RadioButton32;
	internal RadioButton RadioButton33;
	internal GroupBox GroupBox31;
	internal Label Label229;
	internal TextBox TextBox41;
	internal Label Label230;
	internal TextBox TextBox42;
	internal TabPage CustomPage;
	internal TabControl TabControl17;
	internal TabPage TabPage67;
	internal TabPage TabPage68;
	internal TabPage TabPage69;
	internal Label Label231;
	internal ComboBox ComboBox80;
	internal CheckBox CheckBox75;
	/// <summary>
	/// This is a NumericUpDown like the others, so its decimal Value must stay between Minimum and
	/// Maximum when it is set.
	/// </summary>
	internal NumericUpDown ColumnEditNumeric;
	internal Label Label232;
	internal GroupBox GroupBox32;
	internal Label Label233;
	internal GroupBox GroupBox33;
	internal RadioButton RadioButton34;
	internal RadioButton ListAlignLeftRadio;
	internal GroupBox GroupBox34;
	internal RadioButton RadioButton36;
	internal RadioButton ButtonAlignRightRadio;
	internal NumericUpDown MaxDropNumeric;
	internal Label Label234;
	internal NumericUpDown ListWidthNumeric;
	internal Label Label235;
	internal NumericUpDown ListOffsetNumeric;
	internal Label Label236;
	internal NumericUpDown DataColumnNumeric;
	internal Label Label237;
	internal ComboBox AutoSearchCombo;
	internal ComboBox AcceptsArrowKeysCombo;
	internal Label Label238;
	internal Label Label239;
	internal ComboBox ComboBox83;
	internal Label Label240;
	internal ComboBox ComboBox84;
	internal Label Label241;
	/// <summary>
	/// This is another internal RalraNo and SheetView pair. Like the other pairs, both fields are
	/// null until assigned.
	/// </summary>
	internal FarPoint.Win.Spread.RalraNo RalraNo3;
	internal FarPoint.Win.Spread.SheetView ItemsSheet;
	internal FarPoint.Win.Spread.RalraNo RalraNo4;
	internal FarPoint.Win.Spread.SheetView SheetView4;
	internal TabPage TabPage70;
	internal Label Label242;
	internal FarPoint.Win.Spread.RalraNo RalraNo5;
	internal FarPoint.Win.Spread.SheetView SheetView5;
	internal NumericUpDown NumericUpDown44;
	internal Label Label243;
	internal Button Button46;
	internal Label Label244;
	internal Label Label245;
	internal TabPage TabPage71;
	internal TabPage TabPage72;
	internal TextBox TextBox43;
	internal Label Label246;
	internal NumericUpDown NumericUpDown45;
	internal Label Label247;
	internal ComboBox ComboBox85;
	internal CheckBox CheckBox76;
	internal Label Label248;
	internal CheckBox CheckBox77;
	internal CheckBox CheckBox78;
	internal TabPage TabPage73;
	internal TabControl TabControl18;
	internal TabPage TabPage74;
	internal TabPage TabPage75;
	internal Button Button47;
	internal Label Label249;
	internal Label Label250;
	internal Button Button48;
	internal Label Label251;
	internal Label Label252;
	internal Button Button49;
	internal Label Label253;
	internal Label Label254;
	internal Button Button50;
	internal Label Label255;
	internal Label Label256;
	internal TabPage TabPage76;
	internal Button Button51;
	internal Label Label257;
	internal Label Label258;
	internal Button Button52;
	internal Label Label259;
	internal Label Label260;
	internal Button Button53;
	internal Label Label261;
	internal Label Label262;
	internal Button Button54;
	internal Label Label263;
	internal Label Label264;
	internal Button Button55;
	internal Label Label265;
	internal Label Label266;
	internal Label Label267;
	internal Label Label268;
	internal Label Label269;
	internal Label Label270;
	internal Label Label271;
	internal Label Label272;
	internal Label Label273;
	internal Label Label274;
	internal Label Label275;
	internal ComboBox ComboBox86;
	internal ComboBox ComboBox87;
	internal Label Label276;
	internal ComboBox ComboBox88;
	internal Label Label277;
	internal ComboBox ComboBox89;
	internal Label Label278;
	internal ComboBox ComboBox90;
	internal Label Label279;
	internal Label Label280;
	internal NumericUpDown NumericUpDown46;
	internal NumericUpDown NumericUpDown47;
	internal Label Label281;
	internal NumericUpDown NumericUpDown48;
	internal Label Label282;
	internal CheckBox CheckBox79;
	internal ComboBox ComboBox91;
	internal Label Label283;
	internal Label Label284;
	internal Label Label285;
	internal Button Button56;
	internal Label Label286;
	internal Label Label287;
	internal GroupBox GroupBox35;
	internal Label Label288;
	internal TextBox TextBox44;
	internal Label Label289;
	internal TextBox TextBox45;
	internal Label Label290;
	internal TextBox textNullText;
	internal GroupBox GroupBox36;
	internal TextBox TextBox47;
	internal Label Label291;
	internal GroupBox GroupBox37;
	internal TextBox TextBox48;
	internal Label Label292;
	internal TextBox TextBox49;
	internal Label Label293;
	internal TextBox TextBox50;
	internal Label Label294;
	internal TextBox TextBox51;
	internal Label Label295;
	internal GroupBox GroupBox38;
	internal TextBox TextBox52;
	internal Label Label296;
	internal ComboBox ComboBox92;
	internal Label Label297;
	internal ComboBox ComboBox93;
	internal Label Label298;
	internal ComboBox ComboBox94;
	internal Label Label299;
	internal CheckBox CheckBox80;
	internal CheckBox CheckBox81;
	internal CheckBox CheckBox82;
	internal CheckBox BorderOption;
	internal CheckBox CheckBox84;
	internal CheckBox CheckBox85;
	internal CheckBox AlignOption;
	internal CheckBox CheckBox87;
	internal CheckBox CheckBox88;
}
