using System;
using System.ComponentModel;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread;

/// <summary>
/// Every member's value equals the number in its name, and all lie between 32768 and 33250.
/// Declaration order carries no meaning, because each value is explicit. A new member needs a value
/// not already used; a duplicate would make two names share one value.
/// </summary>
internal enum CodePage {
	Code32798 = 32798,
	Code32871 = 32871,
	Code32872 = 32872,
	Code32873 = 32873,
	Code33244 = 33244,
	Code32849 = 32849,
	Code33158 = 33158,
	Code33089 = 33089,
	Code33219 = 33219,
	Code32843 = 32843,
	Code33045 = 33045,
	Code32886 = 32886,
	Code32811 = 32811,
	Code32893 = 32893,
	Code33237 = 33237,
	Code32901 = 32901,
	Code32980 = 32980,
	Code32941 = 32941,
	Code32940 = 32940,
	Code32938 = 32938,
	Code32937 = 32937,
	Code32939 = 32939,
	Code32780 = 32780,
	Code32981 = 32981,
	Code33061 = 33061,
	Code32848 = 32848,
	Code33091 = 33091,
	Code32987 = 32987,
	Code33161 = 33161,
	Code32846 = 32846,
	Code32768 = 32768,
	Code32813 = 32813,
	Code32942 = 32942,
	Code32935 = 32935,
	Code32799 = 32799,
	Code32800 = 32800,
	Code32888 = 32888,
	Code32814 = 32814,
	Code32934 = 32934,
	Code33160 = 33160,
	Code33118 = 33118,
	Code33056 = 33056,
	Code33203 = 33203,
	Code32820 = 32820,
	Code33217 = 33217,
	Code33236 = 33236,
	Code32784 = 32784,
	Code32771 = 32771,
	Code32929 = 32929,
	Code32815 = 32815,
	Code32841 = 32841,
	Code32959 = 32959,
	Code33065 = 33065,
	Code32818 = 32818,
	Code32915 = 32915,
	Code32876 = 32876,
	Code33063 = 33063,
	Code32830 = 32830,
	Code32985 = 32985,
	Code33044 = 33044,
	Code32817 = 32817,
	Code32804 = 32804,
	Code32802 = 32802,
	Code32867 = 32867,
	Code32868 = 32868,
	Code32914 = 32914,
	Code33147 = 33147,
	Code32808 = 32808,
	Code32829 = 32829,
	Code32997 = 32997,
	Code32894 = 32894,
	Code33159 = 33159,
	Code32879 = 32879,
	Code32878 = 32878,
	Code32921 = 32921,
	Code32930 = 32930,
	Code33057 = 33057,
	Code32971 = 32971,
	Code32908 = 32908,
	Code32795 = 32795,
	Code32979 = 32979,
	Code32909 = 32909,
	Code33206 = 33206,
	Code32991 = 32991,
	Code32822 = 32822,
	Code33019 = 33019,
	Code33046 = 33046,
	Code32858 = 32858,
	Code32996 = 32996,
	Code33111 = 33111,
	Code33212 = 33212,
	Code33245 = 33245,
	Code33011 = 33011,
	Code32933 = 32933,
	Code33231 = 33231,
	Code33232 = 33232,
	Code33036 = 33036,
	Code32803 = 32803,
	Code32912 = 32912,
	Code32774 = 32774,
	Code33042 = 33042,
	Code32825 = 32825,
	Code32968 = 32968,
	Code32920 = 32920,
	Code32824 = 32824,
	Code32919 = 32919,
	Code33069 = 33069,
	Code33215 = 33215,
	Code33138 = 33138,
	Code33216 = 33216,
	Code33243 = 33243,
	Code32794 = 32794,
	Code33149 = 33149,
	Code33037 = 33037,
	Code33233 = 33233,
	Code33191 = 33191,
	Code32918 = 32918,
	Code32856 = 32856,
	Code32993 = 32993,
	Code32896 = 32896,
	Code32810 = 32810,
	Code32994 = 32994,
	Code33035 = 33035,
	Code32897 = 32897,
	Code32857 = 32857,
	Code32864 = 32864,
	Code32866 = 32866,
	Code32865 = 32865,
	Code32832 = 32832,
	Code32869 = 32869,
	Code32870 = 32870,
	Code32831 = 32831,
	Code32898 = 32898,
	Code32903 = 32903,
	Code32783 = 32783,
	Code33184 = 33184,
	Code33218 = 33218,
	Code32961 = 32961,
	Code33040 = 33040,
	Code32962 = 32962,
	Code32963 = 32963,
	Code32964 = 32964,
	Code33041 = 33041,
	Code32835 = 32835,
	Code32836 = 32836,
	Code32837 = 32837,
	Code33156 = 33156,
	Code33112 = 33112,
	Code32838 = 32838,
	Code32839 = 32839,
	Code33017 = 33017,
	Code32840 = 32840,
	Code32966 = 32966,
	Code32844 = 32844,
	Code32861 = 32861,
	Code33210 = 33210,
	Code32983 = 32983,
	Code32881 = 32881,
	Code32883 = 32883,
	Code32885 = 32885,
	Code32823 = 32823,
	Code33027 = 33027,
	Code33110 = 33110,
	Code33148 = 33148,
	Code32860 = 32860,
	Code33204 = 33204,
	Code32847 = 32847,
	Code33008 = 33008,
	Code33208 = 33208,
	Code33192 = 33192,
	Code33205 = 33205,
	Code32911 = 32911,
	Code33150 = 33150,
	Code33141 = 33141,
	Code33142 = 33142,
	Code33238 = 33238,
	Code33145 = 33145,
	Code33235 = 33235,
	Code33107 = 33107,
	Code33146 = 33146,
	Code33143 = 33143,
	Code33144 = 33144,
	Code33250 = 33250,
	Code32853 = 32853,
	Code32953 = 32953,
	Code33090 = 33090,
	Code33018 = 33018,
	Code32890 = 32890,
	Code33030 = 33030,
	Code33058 = 33058,
	Code32887 = 32887,
	Code32779 = 32779,
	Code32922 = 32922,
	Code32975 = 32975,
	Code32982 = 32982,
	Code32907 = 32907,
	Code33047 = 33047,
	Code33048 = 33048,
	Code32936 = 32936,
	Code32995 = 32995,
	Code33239 = 33239,
	Code32916 = 32916,
	Code32906 = 32906,
	Code32769 = 32769,
	Code32770 = 32770,
	Code32956 = 32956,
	Code33209 = 33209,
	Code33086 = 33086,
	Code33093 = 33093,
	Code33087 = 33087,
	Code33124 = 33124,
	Code33226 = 33226,
	Code33227 = 33227,
	Code33123 = 33123,
	Code33088 = 33088,
	Code32910 = 32910,
	Code32854 = 32854,
	Code32954 = 32954,
	Code32775 = 32775,
	Code32859 = 32859,
	Code32819 = 32819,
	Code32892 = 32892,
	Code33020 = 33020,
	Code33021 = 33021,
	Code32821 = 32821,
	Code33066 = 33066,
	Code32852 = 32852,
	Code33084 = 33084,
	Code33082 = 33082,
	Code33201 = 33201,
	Code33081 = 33081,
	Code33202 = 33202,
	Code33083 = 33083,
	Code33120 = 33120,
	Code33207 = 33207,
	Code33189 = 33189,
	Code33080 = 33080,
	Code33068 = 33068,
	Code32797 = 32797,
	Code32842 = 32842,
	Code32776 = 32776,
	Code32777 = 32777,
	Code32990 = 32990,
	Code32970 = 32970,
	Code32796 = 32796,
	Code33213 = 33213,
	Code32778 = 32778,
	Code33221 = 33221,
	Code32793 = 32793,
	Code33168 = 33168,
	Code32902 = 32902,
	Code33064 = 33064,
	Code33026 = 33026,
	Code33106 = 33106,
	Code33104 = 33104,
	Code32895 = 32895,
	Code32785 = 32785,
	Code32772 = 32772,
	Code32773 = 32773,
	Code33224 = 33224,
	Code32976 = 32976,
	Code32913 = 32913,
	Code33053 = 33053,
	Code32855 = 32855,
	Code33075 = 33075,
	Code33073 = 33073,
	Code33074 = 33074,
	Code33076 = 33076,
	Code33241 = 33241,
	Code33077 = 33077,
	Code33078 = 33078,
	Code33079 = 33079,
	Code33188 = 33188,
	Code32877 = 32877,
	Code33164 = 33164,
	Code32850 = 32850,
	Code32955 = 32955,
	Code32833 = 32833,
	Code33222 = 33222,
	Code32851 = 32851,
	Code32900 = 32900,
	Code32899 = 32899,
	Code32957 = 32957,
	Code32943 = 32943,
	Code33228 = 33228,
	Code33234 = 33234,
	Code33229 = 33229,
	Code33230 = 33230,
	Code33223 = 33223,
	Code32806 = 32806,
	Code32805 = 32805,
	Code33214 = 33214,
	Code33211 = 33211,
	Code32984 = 32984,
	Code33220 = 33220,
	Code32792 = 32792,
	Code32845 = 32845,
	Code32790 = 32790,
	Code32791 = 32791,
	Code32927 = 32927,
	Code32977 = 32977,
	Code32978 = 32978,
	Code32923 = 32923,
	Code32834 = 32834,
	Code32889 = 32889,
	Code32972 = 32972,
	Code33163 = 33163,
	Code32904 = 32904,
	Code32992 = 32992,
	Code32988 = 32988,
	Code33029 = 33029,
	Code32807 = 32807,
	Code32960 = 32960,
	Code33033 = 33033,
	Code33034 = 33034,
	Code33022 = 33022,
	Code32905 = 32905,
	Code32958 = 32958,
	Code33240 = 33240,
	Code33094 = 33094,
	Code32812 = 32812,
	Code32986 = 32986,
	Code33166 = 33166,
	Code33167 = 33167,
	Code33242 = 33242,
	Code32809 = 32809,
	Code33162 = 33162,
	Code33190 = 33190,
	Code33199 = 33199,
	Code33193 = 33193,
	Code33200 = 33200,
	Code33198 = 33198,
	Code32816 = 32816,
	Code32974 = 32974,
	Code33165 = 33165,
	Code32862 = 32862,
	Code32874 = 32874,
	Code32875 = 32875,
	Code32969 = 32969,
	Code33115 = 33115,
	Code33103 = 33103,
	Code33114 = 33114,
	Code33116 = 33116,
	Code33095 = 33095,
	Code33096 = 33096,
	Code33117 = 33117,
	Code33246 = 33246,
	Code33113 = 33113,
	Code33098 = 33098,
	Code33099 = 33099,
	Code33092 = 33092,
	Code33100 = 33100,
	Code33101 = 33101,
	Code33102 = 33102,
	Code32965 = 32965,
	Code32880 = 32880,
	Code32882 = 32882,
	Code32884 = 32884,
	Code32917 = 32917,
	Code32932 = 32932,
	Code33028 = 33028,
	Code32782 = 32782,
	Code32931 = 32931,
	Code32781 = 32781,
	Code33060 = 33060,
	Code33049 = 33049,
	Code33051 = 33051,
	Code33153 = 33153,
	Code33151 = 33151,
	Code33122 = 33122,
	Code33050 = 33050,
	Code33154 = 33154,
	Code33070 = 33070,
	Code33181 = 33181,
	Code33052 = 33052,
	Code33182 = 33182,
	Code33185 = 33185,
	Code33180 = 33180,
	Code33059 = 33059,
	Code33183 = 33183,
	Code33152 = 33152,
	Code32967 = 32967,
	Code32863 = 32863,
	Code33024 = 33024
}
internal delegate void StateChangedHandler(object sender, ShapePaintEventArgs e);
[Flags]
internal enum ModifierFlags {
	None = 0,
	Shift = 1,
	Control = 2,
	Alt = 4,
	Meta = 8,
	Super = 16,
	Hyper = 32,
	Extra = 64,
	Mask = 128,
	/// <summary>
	/// AllModifiers is 191, which is 1+2+4+8+16+32+128. The Extra bit (64) is left out, so
	/// (AllModifiers &amp; Extra) is 0.
	/// </summary>
	AllModifiers = 191
}
internal delegate void DataChangedHandler2(object sender, PdfPageEventArgs e);
internal enum ToggleMode {
	Off = 0,
	On = 1
}
internal delegate void RequestHandler(object sender, FormatStyleEventArgs e);
internal enum Level {
	Low = 0,
	Medium = 1,
	High = 2,
	Critical = 3
}
internal delegate void ValueChangedHandler(object sender, RectangleEventArgs e);
internal enum Switch {
	Disabled = 0,
	Enabled = 1
}
internal delegate void ItemChangedHandler(object sender, ToolTipRequest e);
/// <summary>
/// Returns the expression to use for the cell at the given row and column, built from the passed
/// expression.
/// </summary>
internal delegate FarPoint.CalcEngine.Expression ExpressionMapper(FarPoint.CalcEngine.Expression expression, int row, int column);
/// <summary>
/// Step is the only member, with value 1.
/// </summary>
internal enum BaseIndex {
	Step = 1
}
[Serializable]
[Flags]
internal enum OptionFlags {
	None = 0,
	Option1 = 1,
	Option2 = 2,
	Option3 = 3,
	Option4 = 4,
	Option5 = 5,
	Option6 = 6,
	Option7 = 7,
	Option8 = 8,
	Option9 = 9,
	Option10 = 10,
	Option11 = 11,
	Option12 = 12,
	Extended = 32768
}
internal enum Phase {
	Initial = 0,
	Running = 1,
	Complete = 2
}
[Flags]
internal enum Features2 {
	None = 0,
	Feature1 = 1,
	Feature2 = 2,
	Feature3 = 4,
	Feature4 = 8,
	Feature5 = 16,
	Feature6 = 32,
	Feature7 = 64,
	Feature8 = 128,
	Feature9 = 256,
	Feature10 = 512,
	Feature11 = 1024,
	Feature12 = 2048,
	Feature13 = 4096,
	Feature14 = 8192,
	Feature15 = 16384
}
/// <summary>
/// The underlying type is short, so values must fit in -32768..32767. Custom sits at 99, leaving
/// 14..98 unused between it and Priority13.
/// </summary>
internal enum Priority : short {
	Priority0 = 0,
	Priority1 = 1,
	Priority2 = 2,
	Priority3 = 3,
	Priority4 = 4,
	Priority5 = 5,
	Priority6 = 6,
	Priority7 = 7,
	Priority8 = 8,
	Priority9 = 9,
	Priority10 = 10,
	Priority11 = 11,
	Priority12 = 12,
	Priority13 = 13,
	Custom = 99
}
internal enum Stage {
	Stage0 = 0,
	Stage1 = 1,
	Stage2 = 2,
	Stage3 = 3,
	Stage4 = 4,
	Stage5 = 5,
	Stage6 = 6,
	Stage7 = 7,
	Stage8 = 8,
	Stage9 = 9,
	Stage10 = 10,
	Stage11 = 11,
	Stage12 = 12
}
internal enum Mode {
	Mode0 = 0,
	Mode1 = 1,
	Mode2 = 2,
	Mode3 = 3,
	Mode4 = 4
}
[Serializable]
internal delegate void PropertyChangedHandler(object sender, PropertyChangedEventArgs e);
internal enum Tier {
	Tier0 = 0,
	Tier1 = 1,
	Tier2 = 2,
	Tier3 = 3,
	Tier4 = 4,
	Tier5 = 5,
	Tier6 = 6
}
/// <summary>
/// Generic one-argument mapping from TSource to TResult.
/// </summary>
internal delegate TResult Transformer<TSource, TResult>(TSource source);
internal enum Slot {
	Slot0 = 0,
	Slot1 = 1,
	Slot2 = 2,
	Slot3 = 3,
	Slot4 = 4,
	Slot5 = 5,
	Slot6 = 6,
	Slot7 = 7,
	Slot8 = 8,
	Slot9 = 9,
	Slot10 = 10,
	Slot11 = 11,
	Slot12 = 12,
	Slot13 = 13,
	Slot14 = 14,
	Slot15 = 15,
	Slot16 = 16,
	Slot17 = 17,
	Slot18 = 18,
	Slot19 = 19
}
internal delegate void RefreshHandler();
internal enum Placement2 {
	Start = 0,
	Center = 1,
	End = 2
}
internal enum Density {
	Level0 = 0,
	Level1 = 1,
	Level2 = 2,
	Level3 = 3
}
[Flags]
internal enum Attributes {
	/// <summary>
	/// All is 65535, covering all 16 low bits, wider than the defined flags (the highest is Bold =
	/// 256). A value masked with All keeps any undeclared bits.
	/// </summary>
	All = 65535,
	None = 0,
	Hidden = 16,
	Locked = 128,
	Readonly = 32,
	Bold = 256,
	Italic = 64,
	Visible = 4,
	Enabled = 8,
	Flag1 = 1,
	Flag2 = 2
}
internal enum Kind {
	Kind0 = 0,
	Kind1 = 1,
	Kind2 = 2,
	Kind3 = 3,
	Kind4 = 4
}
internal delegate void NotifyHandler(object sender, EventArgs e);
internal enum Toggle {
	Off = 0,
	On = 1
}
internal enum Rank {
	Rank0 = 0,
	Rank1 = 1,
	Rank2 = 2,
	Rank3 = 3
}
internal enum Depth {
	Depth0 = 0,
	Depth1 = 1,
	Depth2 = 2,
	Depth3 = 3,
	Depth4 = 4
}
internal enum Order2 {
	First = 0,
	Second = 1,
	Third = 2
}
[Serializable]
internal delegate void RecordHandler(object sender, TableViewEventArgs e);
[Flags]
internal enum Visibility {
	None = 0,
	Visible = 1,
	/// <summary>
	/// Shown equals Visible (1). The two names are interchangeable in comparisons and switch
	/// labels, and both cannot appear as separate case labels.
	/// </summary>
	Shown = 1
}
internal delegate void DataHandler(object sender, ElementCollectionChangedEventArgs e);
[Flags]
internal enum Option {
	Off = 0,
	On = 1
}
internal enum Format2 {
	Format0 = 0,
	Format1 = 1,
	Format22 = 2
}
internal enum Quality {
	Quality0 = 0,
	Quality1 = 1,
	Quality2 = 2,
	Quality3 = 3,
	Quality4 = 4,
	Quality5 = 5,
	Quality6 = 6,
	Quality7 = 7,
	Quality8 = 8,
	Quality9 = 9,
	Quality10 = 10
}
internal enum Anchor2 {
	Anchor0 = 0,
	Anchor1 = 1,
	Anchor22 = 2
}
internal enum Side {
	Side0 = 0,
	Side1 = 1,
	Side2 = 2
}
internal enum Action2 {
	Action0 = 0,
	Action1 = 1,
	Action22 = 2,
	Action3 = 3
}
[Flags]
internal enum Scope2 {
	None = 0,
	Local = 1,
	Shared = 4,
	Global = 8,
	/// <summary>
	/// All is 13 = Local | Shared | Global (1 + 4 + 8). Bit 2 is unused, so a value with that bit
	/// set is not contained in All.
	/// </summary>
	All = 13
}
[Flags]
internal enum Permission {
	None = 0,
	Read1 = 1,
	Read2 = 2,
	Write = 4,
	Execute = 8
}
internal enum Enablement {
	Disabled = 0,
	Enabled = 1
}
internal delegate void StatusHandler(object sender, ObjectEventArgs e);
internal enum Sequence {
	Step0 = 0,
	Step1 = 1,
	Step2 = 2,
	Step3 = 3,
	Step4 = 4,
	Step5 = 5,
	/// <summary>
	/// Alias4 and Alias5 share the values 4 and 5 with Step4 and Step5. Enum.ToString and GetName
	/// for those values may return either name, so do not depend on the name returned.
	/// </summary>
	Alias4 = 4,
	Alias5 = 5
}
internal enum Choice {
	First = 0,
	Second = 1
}
internal enum Layout {
	Layout0 = 0,
	Layout1 = 1,
	Layout2 = 2
}
internal enum Position2 {
	Position0 = 0,
	Position1 = 1,
	Position22 = 2,
	Position3 = 3,
	Position4 = 4,
	Position5 = 5,
	Position6 = 6,
	Position7 = 7,
	Position8 = 8
}
internal enum Sequence2 {
	Item0 = 0,
	Item1 = 1,
	Item2 = 2,
	Item3 = 3,
	Item4 = 4,
	Item5 = 5,
	Item6 = 6,
	Item7 = 7
}
internal enum Step2 {
	Stage0 = 0,
	Stage1 = 1,
	Stage2 = 2,
	Stage3 = 3,
	Stage4 = 4
}
internal enum Digit {
	Digit0 = 0,
	Digit1 = 1,
	Digit2 = 2,
	Digit3 = 3,
	Digit4 = 4,
	Digit5 = 5,
	Digit6 = 6,
	Digit7 = 7,
	Digit8 = 8,
	Digit9 = 9
}
[Flags]
internal enum Style2 {
	None = 0,
	Bold = 1,
	Italic = 2,
	BoldItalic = 3,
	Underline = 4,
	Strikethrough = 8,
	Decorated = 12,
	Highlight = 5,
	Outline = 10,
	All = 15
}
internal enum Shape2 {
	Shape0 = 0,
	Shape1 = 1,
	Shape22 = 2
}
[Flags]
internal enum Marker {
	Marker1 = 1,
	Marker2 = 2,
	Marker3 = 3
}
internal enum Sign2 {
	Negative = 0,
	Positive = 1
}

namespace FarPoint.Win.Spread {
	/// <summary>
	/// Implicit values 0..3. EditCell is the default; Fill is an entry put into every cell of the
	/// selection at once.
	/// </summary>
	public enum ActionType {
		EditCell,
		EditMultipleCells,
		EditFormulaArray,
		Fill
	}
	public delegate void ActiveSheetChangingEventHandler(object sender, ActiveSheetChangingEventArgs e);
	public delegate void AdvanceEventHandler(object sender, AdvanceEventArgs e);
	public enum AnnotationMode {
		Auto,
		Legacy,
		Freeform,
		Scribble,
		Curve,
		ColorPicker
	}
	public delegate void AnnotationModeEndingEventHandler(object sender, AnnotationModeEventArgs e);
	public delegate void AnnotationModeStartingEventHandler(object sender, AnnotationModeEventArgs e);
	public delegate void ApplyEventHandler(object sender, ApplyEventArgs e);
	public enum AutoFilterMode
	{
		FilterGadget,
		EnhancedContextMenu,
		FilterBar,
		/// <summary>
		/// RangeFilter is hidden from the editor browser but is still a valid value, 3. Switches
		/// over this enum must still handle it.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		RangeFilter
	}
	public delegate void AutoFilteredColumnEventHandler(object sender, AutoFilteredColumnEventArgs e);
	public delegate void AutoFilteringColumnEventHandler(object sender, AutoFilteringColumnEventArgs e);
	public delegate void AutoSortedColumnEventHandler(object sender, AutoSortedColumnEventArgs e);
	public delegate void AutoSortingColumnEventHandler(object sender, AutoSortingColumnEventArgs e);
	public delegate void BeforeSettingPropertyValueHandler(object sender, BeforeSettingPropertyValueEventArgs arg);
	
	/// <summary>
	/// Specifies how the border lines are displayed for adjacent cells.
	/// </summary>
	public enum BorderCollapse {
		/// <summary>
		/// Specifies that adjacent cells, which are cells that share an edge, are drawn with a single line 
		/// that represents the common border.
		/// </summary>
		Collapse,
		/// <summary>
		/// Specifies that adjacent cells are drawn with separate borders.
		/// </summary>
		Separate,
		/// <summary>
		/// Specifies that the adjacent cells border style is enhanced when selecting cells with either a single or a block selection.
		/// </summary>
		Enhanced
	};
	public enum BoundaryFeedbackMode {
		Standard,
		Split
	}
	[FlagsAttribute()]
	public enum ButtonDrawModes
	{
		/// <summary>
		/// Always is 0, so it cannot be tested as a flag: HasFlag(Always) is true for every value.
		/// The other modes are single bits that may be combined.
		/// </summary>
		Always		= 0x0000,
        CurrentCell = 0x0001,
        CurrentColumn = 0x0002,
        CurrentRow = 0x0004,
        AlwaysPrimaryButton = 0x0008,
        AlwaysSecondaryButton = 0x0010,
        AlwaysEditButtons = 0x0020
	}
	public delegate void CalculateExceptionHandler(object sender, CalculateExceptionEventArgs arg);
	public enum CalculationPolicy {
		Reference,
		Event
	}
	public delegate void CellClickEventHandler(object sender, CellClickEventArgs e);
	public delegate void CellErrorTextEventHandler(object sender, CellErrorTextChangedEventArgs e);
	public enum CellHorizontalAlignment {
		General,
		Left,
		Center,
		Right,
		Justify,
		Distributed
	}
	/// <summary>
	/// Implicit values 0..3, ordered from the widest range (Sheet) to a single Cell.
	/// </summary>
	public enum CellRangeType {
		Sheet,
		Column,
		Row,
		Cell
	}
	/// <summary>
	/// Default is 0, so an unset policy reads as Default.
	/// </summary>
	public enum CellSpanSelectionPolicy {
		Default,
		Contained,
		Intersected,
		IgnoreSpan
	}
	public delegate void CellValueCommitErrorEventHandler(object sender, CellValueCommitErrorArgs e);
	/// <summary>
	/// The member order matches CellHorizontalAlignment, so General, Center, Justify and
	/// Distributed have the same numbers in both enums.
	/// </summary>
	public enum CellVerticalAlignment {
		General,
		Top,
		Center,
		Bottom,
		Justify,
		Distributed
	}
	/// <summary>Specifies how to center the print</summary>
	public enum Centering {
		/// <summary>No centering.</summary>
		None,
		/// <summary>Centers the print horizontally.</summary>
		Horizontal,
		/// <summary>Centers the print vertically.</summary>
		Vertical,
		/// <summary>Centers the print horizontally and vertically.</summary>
		Both
	}
	public delegate void ChangeEventHandler(object sender, ChangeEventArgs e);
	/// <summary>
	/// None is 0, so an unset ChangeType reads as None.
	/// </summary>
	public enum ChangeType
	{
		None,
		SmallChange,
		LargeChange,
		MoveToHome,
		MoveToEnd
	}
	public delegate void ChildControlEventHandler(object sender, ChildControlEventArgs e);
	/// <summary>
	/// Handles the ChildViewCreated event.
	/// </summary>
	public delegate void ChildViewCreatedEventHandler(object sender, ChildViewCreatedEventArgs e);
	public delegate void ChildWorkbookCreatedEventHandler(object sender, ChildWorkbookCreatedEventArgs e);
	public delegate void CircularCellChangedEventHandler(object sender, CircularCellChangedEventArgs e);
	public delegate void CircularFormulaEventHandler(object sender, CircularFormulaEventArgs e);
	public delegate void ClearGroupEventHandler(object sender, ItemEventArgs e);
	/// <summary>
	/// Specifies the clipboard behavior.
	/// </summary>
	[System.Flags()]
	public enum ClipboardBehavior : uint
	{
		/// <summary>
		/// Sets the ClipboardBehavior to the drag fill behavior.
		/// </summary>
		CellDragFill = 0,
		/// <summary>
		/// Sets the ClipboardBehavior as Unknown.
		/// </summary>
		Unknown = 0x00000001,
		/// <summary>
		/// Sets the ClipboardBehavior to the redo operation.
		/// </summary>
		Redo = 0x00000002,
		/// <summary>
		/// Sets the ClipboardBehavior to the undo operation.
		/// </summary>
		Undo = 0x80000000
	}
	/// <summary>
	/// The first four members are implicit (0..3) and line up with ClipboardPasteOptions
	/// All..Formulas.
	/// </summary>
	public enum ClipboardCopyOptions {
		/// <summary>
		/// Specifies to copy all cell contents.
		/// </summary>
		All,
		/// <summary>
		/// Specifies to copy only cell values.
		/// </summary>
		Values,
		/// <summary>
		/// Specifies to copy only cell formatting.
		/// </summary>
		Formatting,
		/// <summary>
		/// Specifies to copy only cell formulas.
		/// </summary>
		Formulas,
		/// <summary>
		/// Value 4 is skipped, so AsString is 5 and AsStringSkipHidden is 6. Casts between this
		/// enum and ClipboardPasteOptions depend on these numbers, so keep them fixed.
		/// </summary>
		AsString=5,
		AsStringSkipHidden=6

	}
	/// <summary>
	/// Specifies whether to copy row or column headers to the clipboard.
	/// </summary>
	[FlagsAttribute()]
	public enum ClipboardOptions
	{
		/// <summary>
		/// Specifies to exclude row and column headers.
		/// </summary>
		NoHeaders = 0,
		/// <summary>
		/// Specifies to include row headers.
		/// </summary>
		RowHeaders = 1,
		/// <summary>
		/// Specifies to include column headers.
		/// </summary>
		ColumnHeaders = 2,
		/// <summary>
		/// Specifies to include both row and column headers.
		/// </summary>
		AllHeaders = 3,
        /// <summary>
        /// Specify to include the filter bar.
        /// </summary>
        FilterBar = 0x4,
        /// <summary>
        /// Specify to include both headers and filter bar.
        /// </summary>
        AllHeadersAndFilterBar = 0x7
	}
	/// <summary>Specifies the type of paste operation.</summary>
	public enum ClipboardPasteOptions
	{
		/// <summary>Paste all cell contents.</summary>
		All,
		/// <summary>Pastes only cell values.</summary>
		Values,
		/// <summary>Pastes only cell formatting.</summary>
		Formatting,
		/// <summary>Pastes only cell formulas.</summary>
		Formulas,
		/// <summary>
		/// AsLink takes 4, so AsString (5) and AsStringSkipHidden (6) match the numbers of the same
		/// names in ClipboardCopyOptions. Inserting a member above Shape would shift that match and
		/// Shape's value (7).
		/// </summary>
		AsLink,
		AsString,
		AsStringSkipHidden,
		Shape,
	}
	/// <summary>
	/// Handles the Pasted event.
	/// </summary>
	public delegate void ClipboardPastedEventHandler(object sender, ClipboardPastedEventArgs e);
	/// <summary>
	/// Handles the Pasting event.
	/// </summary>
	public delegate void ClipboardPastingEventHandler(object sender, ClipboardPastingEventArgs e);
	public enum CodeDomStrategies {
		Auto,
		Code,
		Resource
	}
	/// <summary>
	/// This class defines options about collection editor.
	/// </summary>
	public enum CollectionEditorOptions {
		/// <summary>
		/// Configures the sheets editor.
		/// </summary>
		Sheets,
		/// <summary>
		/// Configures the named styles editor.
		/// </summary>
		NamedStyles,
		/// <summary>
		/// Configures the alternating rows editor.
		/// </summary>
		AlternatingRow,
		/// <summary>
		/// Configures the group info editor.
		/// </summary>
		GroupInfo
	}
	public delegate void ColumnViewportWidthChangedEventHandler(object sender, ColumnViewportWidthChangedEventArgs e);
	public delegate void ColumnWidthChangedEventHandler(object sender, ColumnWidthChangedEventArgs e);
	public delegate void ColumnWidthChangingEventHandler(object sender, ColumnWidthChangingEventArgs e);
	/// <summary>
	/// The first member is 0, so an unset operator reads as IsTrue.
	/// </summary>
	public enum ComparisonOperator {
		/// <summary>
		/// The Expression is evaluated as True.
		/// </summary>
		IsTrue,
		/// <summary>
		/// The Expression is evaluated as False.
		/// </summary>
		IsFalse,
		/// <summary>
		/// Left value is between the right values.
		/// </summary>
		Between,
		/// <summary>
		/// Left value is not between the right values.
		/// </summary>
		NotBetween,
		/// <summary>
		/// Left value is equal to the right value.
		/// </summary>
		EqualTo,
		/// <summary>
		/// Left value is not equal to the right value.
		/// </summary>
		NotEqualTo,
		/// <summary>
		/// Left value is greater than the right value.
		/// </summary>
		GreaterThan,
		/// <summary>
		/// Left value is less than the right value.
		/// </summary>
		LessThan,
		/// <summary>
		/// Left value is greater than or equal to the right value.
		/// </summary>
		GreaterThanOrEqualTo,
		/// <summary>
		/// Left value is less than or equal to the right value.
		/// </summary>
		LessThanOrEqualTo,
		/// <summary>
		/// Left is empty or null.
		/// </summary>
		IsEmpty,
	}
	public delegate void ConditionalFormattingChangedEventHandler(object sender, ConditionalFormattingChangedEventArgs e);
	/// <summary>
	/// Each operator's ParameterCountAttribute gives how many operands it reads: 0 for the null,
	/// empty and boolean tests, 2 for Between and NotBetween, 1 for the rest. DisplayTextAttribute
	/// holds a lookup key, not the text shown. Keep both attributes on any new member.
	/// </summary>
	public enum ConditionalStyleOperator
	{
		//Null
		[ParameterCountAttribute(0), DisplayTextAttribute("op:IsNull")]
		IsNull,
		[ParameterCountAttribute(0), DisplayTextAttribute("op:IsNotNull")]
		IsNotNull,

		//empty
		[ParameterCountAttribute(0), DisplayTextAttribute("op:IsEmpty")]
		IsEmpty,
		[ParameterCountAttribute(0), DisplayTextAttribute("op:IsNotEmpty")]
		IsNotEmpty,

		//boolean
		[ParameterCountAttribute(0), DisplayTextAttribute("op:IsTrue")]
		IsTrue,
		[ParameterCountAttribute(0), DisplayTextAttribute("op:IsFalse")]
		IsFalse,

		//compare
		[ParameterCountAttribute(2), DisplayTextAttribute("op:Between")]
		Between,
		[ParameterCountAttribute(2), DisplayTextAttribute("op:NotBetween")]
		NotBetween,
		[ParameterCountAttribute(1), DisplayTextAttribute("op:Equals")]
		Equals,
		[ParameterCountAttribute(1), DisplayTextAttribute("op:NotEquals")]
		NotEquals,
		[ParameterCountAttribute(1), DisplayTextAttribute("op:GreaterThan")]
		GreaterThan,
		[ParameterCountAttribute(1), DisplayTextAttribute("op:LessThan")]
		LessThan,
		[ParameterCountAttribute(1), DisplayTextAttribute("op:GreaterThanOrEquals")]
		GreaterThanOrEquals,
		[ParameterCountAttribute(1), DisplayTextAttribute("op:LessThanOrEquals")]
		LessThanOrEquals,

		//text
		[ParameterCountAttribute(1), DisplayTextAttribute("op:Contains")]
		Contains,
		[ParameterCountAttribute(1), DisplayTextAttribute("op:StartsWith")]
		StartsWith,
		[ParameterCountAttribute(1), DisplayTextAttribute("op:EndsWith")]
		EndsWith,

		//regex
		[ParameterCountAttribute(1), DisplayTextAttribute("op:IsMatch")]
		IsMatch,
		[ParameterCountAttribute(1), DisplayTextAttribute("op:IsNotMatch")]
		IsNotMatch
	}
	/// <summary>
	/// None is the last member (13), not 0. So default(ContextMenuType) and uninitialised fields
	/// read as General, not None.
	/// </summary>
	public enum ContextMenuType
	{
		General,
		TabStrip,
		Shape,
		ShapeNode,
		ShapeDrag,
		CellEditing,
		Corner,
		Viewport,
		ColumnHeader,
		RowHeader,
		ColumnFooter,
		FilterBar,
		Chart,
		None
	}
	/// <summary>Specifies the type of cursor.</summary>
	public enum CursorType {
		/// <summary>The normal cursor.</summary>
		Normal,
		/// <summary>A cursor for resizing rows.</summary>
		RowResize,
		/// <summary>A cursor for resizing columns.</summary>
		ColumnResize,
		/// <summary>A cursor for indicating a locked cell.</summary>
		LockedCell,
		/// <summary>Cursor for indicating column headers.</summary>
		ColumnHeader,
		/// <summary>Cursor for indicating the filter bar.</summary>
		FilterBar,
		/// <summary>Cursor for indicating the filter bar header.</summary>
		FilterBarHeader,
		/// <summary>Cursor for indicating the column footer.</summary>
		ColumnFooter,
		/// <summary>Cursor for indicating the footer corner.</summary>
		FooterCorner,
		/// <summary>Cursor for indicating row headers.</summary>
		RowHeader,
		/// <summary>Cursor for indicating the drag and drop area.</summary>
		DragDropArea,
		/// <summary>Cursor for indicating the top left corner of a worksheet.</summary>
		Corner,
		/// <summary>Cursor for indicating the tab strip.</summary>
		TabStrip,
		/// <summary>The drag fill cursor.</summary>
		DragFill,
		/// <summary>Cursor for indicating the split view bar.</summary>
		RowColumnSplitBar,
		/// <summary>Cursor for indicating the split view's row bar.</summary>
		RowSplitBar,
		/// <summary>Cursor for indicating the split view's column bar.</summary>
		ColumnSplitBar,
		/// <summary>Cursor for indicating the split view's row box.</summary>
		RowSplitBox,
		/// <summary>Cursor for indicating the split view's column box.</summary>
		ColumnSplitBox,
		/// <summary>Cursor for indicating a tab strip split box.</summary>
		TabStripSplitBox,
		/// <summary>Cursor for indicating a group.</summary>
		RangeGroup,
		/// <summary>Cursor for indicating a title bar.</summary>
		TitleBar,
		/// <summary>Cursor for indicating a space outside the main view and headers.</summary>
		GrayArea,
		/// <summary>Cursor for indicating when a column is resized beyond the set range.</summary>
		ColumnOutResize,
		/// <summary>Cursor for indicating when a row is resized beyond the set range.</summary>
		RowOutResize,
		/// <summary>Cursor for indicating drag fill cells in a series.</summary>
		DragFillSeries,
		/// <summary>Cursor for indicating duplicate selection nodes.</summary>
		Duplicate,
		/// <summary>Cursor for indicating that a selection can be moved.</summary>
		Move,
		/// <summary>Cursor for indicating that a selection is being moved.</summary>
		Moving,
		/// <summary>Cursor for indicating that a selection can be rotated.</summary>
		Rotate,
		/// <summary>Cursor for indicating that a selection is being rotated.</summary>
		Rotating,
		/// <summary>Cursor for indicating an adjustment area.</summary>
		AdjustmentArrow,
		/// <summary>Cursor for indicating a disabled action.</summary>
		Unavailable,
		/// <summary>Cursor for indicating a node being moved.</summary>
		ShapeNodeMove,
		/// <summary>Cursor for indicating a node being added.</summary>
		ShapeNodeAdd,
		/// <summary>Cursor for indicating a node being deleted.</summary>
		ShapeNodeDelete,
		/// <summary>Cursor for indicating the beginning of adding shapes.</summary>
		ShapeStartAdding,
		/// <summary>Cursor for indicating the free form shape tool.</summary>
		ShapeFreeform,
		/// <summary>Cursor for indicating the scribble shape tool.</summary>
		ShapeScribble,
		/// <summary>Cursor for cropping.</summary>
		CropPictureTop,
		/// <summary>Cursor for cropping.</summary>
		CropPictureTopRight,
		/// <summary>Cursor for cropping.</summary>
		CropPictureRight,
		/// <summary>Cursor for cropping.</summary>
		CropPictureBottomRight,
		/// <summary>Cursor for cropping.</summary>
		CropPictureBottom,
		/// <summary>Cursor for cropping.</summary>
		CropPictureBottomLeft,
		/// <summary>Cursor for cropping.</summary>
		CropPictureLeft,
		/// <summary>Cursor for cropping.</summary>
		CropPictureTopLeft,
		/// <summary>
		/// ColorPicker has no summary and takes the next value after CropPictureTopLeft.
		/// </summary>
		ColorPicker
	}
	public enum CustomControlType {
		RichValueInsert,
		RichValueDetails
	}
	public enum CustomNameChangeAction
	{
		Add = 1,
		Modify = 2,
		/// <summary>
		/// SetComment has no explicit value, so it takes 3, one past Modify = 2. That equals Add |
		/// Modify, so this enum cannot be combined or tested as bit flags. Compare with == only.
		/// </summary>
		SetComment,
		/// <summary>
		/// Remove is pinned to 4. An inserted implicit member after SetComment would also become 4
		/// and collide with it.
		/// </summary>
		Remove = 4
	}
	public delegate void CustomNameEventHandle(object sender, CustomNameChangedEventArgs e);
	public delegate void DataColumnConfigureEventHandler(object sender, DataColumnConfigureEventArgs e);
	/// <summary>
	/// This enum is hidden from the editor browser. Its members are single bits from 0x01 to 0x10
	/// that may be combined.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never), FlagsAttribute()]
	public enum DesignerBehaviors
	{
		None = 0x00,
		AllowDragFill = 0x01,
		ShowHiddenSheets = 0x02,
		Designer = 0x04,
		Theme = 0x08,
		DesignMode = 0x10,
	}
	public delegate void DialogCharEventHandler(object sender, DialogCharEventArgs e);
	public delegate void DialogKeyEventHandler(object sender, DialogKeyEventArgs e);
	public delegate void DragDropBlockCompletedEventHandler(object sender, DragDropBlockCompletedEventArgs e);
	public delegate void DragDropBlockEventHandler(object sender, DragDropBlockEventArgs e);
	public delegate void DragFillBlockCompletedEventHandler(object sender, DragFillBlockCompletedEventArgs e);
	public delegate void DragFillBlockEventHandler(object sender, DragFillBlockEventArgs e);
	public enum DragFillMode {
		/// <summary>
		/// The values are fixed. Each Control variant is its base mode plus 2 (Copy 0 to
		/// ControlCopy 2, Series 1 to ControlSeries 3), so bit 1 separates the Control variants and
		/// bit 0 separates Series.
		/// </summary>
		Copy = 0,
		Series = 1,
		ControlCopy = 2,
		ControlSeries = 3
	}
	public delegate void DragMoveCompletedEventHandler(object sender, DragMoveCompletedEventArgs e);
	public delegate void DragMoveCompletingEventHandler(object sender, DragMoveCompletingEventArgs e);
}
