/*
 * Fits the dialog to the screen, then wires shared event handlers and sets the layout of many tab
 * pages in code. ArrangeControls compares the client size with the working area of the screen that
 * holds the form. If the form is too large, it anchors the tab control and buttons, moves and
 * shrinks the window, and turns on scrolling for the listed pages. After that, it always
 * subscribes handlers, sets explicit positions and sizes, adds a disabled TextRotationControl to
 * eight pages, and finally calls InitializeComponent2. Every control it touches must already
 * exist, and a second call would subscribe each handler again and add more rotation controls to
 * the pages.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win;

internal partial class CellTypeDialog : Form {
	// handles client size checking and resizing controls
	private void ArrangeControls()
	{
		// working area of the desktop screen
		Rectangle s = Screen.GetWorkingArea(this);
		// GetWorkingArea leaves out taskbars and docked toolbars, so this size is the space a
		// window can actually use on that screen.
		Size screenArea = s.Size;
		// Either dimension alone triggers the fit. For example, an 800x600 client area on a
		// 1024x560 working area runs the branch because 600 > 560, even though the width fits. The
		// comparison uses ClientSize, which does not include the border and title bar.
		if (ClientSize.Width > screenArea.Width || ClientSize.Height > screenArea.Height)
		{
			// Anchoring must come before the Width and Height changes below, because anchors only
			// act on later resizes. Anchored on all four sides, the tab control shrinks with the
			// form instead of keeping its designer size and running past the new edges.
			CellTypeTabs.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			// Anchored bottom-right, each button keeps its distance from that corner, so shrinking
			// the form moves the button up and left rather than clipping it.
			Button1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			Button2.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			Button3.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			Button10.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			// Puts the form's outer top-left corner at screen coordinates (0,0); the Location of
			// the working area rectangle s is not used.
			Top = 0;
			Left = 0;
			// Width and Height are the outer bounds, so the whole window, frame included, takes
			// the working area size while the client area ends up smaller.
			Width = screenArea.Width;
			Height = screenArea.Height;

			//set auto-scroll margin for all tab pages
			Size autoScrollMargin = new Size(10, 10);

			// After the shrink, a page's visible area can be smaller than the space its controls
			// cover. AutoScroll then shows scrollbars, and the 10x10 margin adds room past the
			// right-most and bottom-most control. Pages left off this list, such as TabPage34 and
			// TabPage56 that get rotation controls below, do not get scrolling from this method.
			DefaultPage.AutoScroll = true;
			DefaultPage.AutoScrollMargin = autoScrollMargin;
			CheckPage.AutoScroll = true;
			CheckPage.AutoScrollMargin = autoScrollMargin;
			ComboPage.AutoScroll = true;
			ComboPage.AutoScrollMargin = autoScrollMargin;
			DatePage.AutoScroll = true;
			DatePage.AutoScrollMargin = autoScrollMargin;
			EditPage.AutoScroll = true;
			EditPage.AutoScrollMargin = autoScrollMargin;
			FormatPage.AutoScroll = true;
			FormatPage.AutoScrollMargin = autoScrollMargin;
			GeneralPage.AutoScroll = true;
			GeneralPage.AutoScrollMargin = autoScrollMargin;
			ListPage.AutoScroll = true;
			ListPage.AutoScrollMargin = autoScrollMargin;
			MaskPage.AutoScroll = true;
			MaskPage.AutoScrollMargin = autoScrollMargin;
			NumberPage.AutoScroll = true;
			NumberPage.AutoScrollMargin = autoScrollMargin;
			PercentPage.AutoScroll = true;
			PercentPage.AutoScrollMargin = autoScrollMargin;
			RegexPage.AutoScroll = true;
			RegexPage.AutoScrollMargin = autoScrollMargin;
			TabPage7.AutoScroll = true;
			TabPage7.AutoScrollMargin = autoScrollMargin;
			TabPage17.AutoScroll = true;
			TabPage17.AutoScrollMargin = autoScrollMargin;
			BarPage.AutoScroll = true;
			BarPage.AutoScrollMargin = autoScrollMargin;
			PicturePage.AutoScroll = true;
			PicturePage.AutoScrollMargin = autoScrollMargin;
			TabPage18.AutoScroll = true;
			TabPage18.AutoScrollMargin = autoScrollMargin;
			RangePage.AutoScroll = true;
			RangePage.AutoScrollMargin = autoScrollMargin;
			ExtraPage.AutoScroll = true;
			ExtraPage.AutoScrollMargin = autoScrollMargin;
		}

		// These eight combo boxes share one handler, which receives the combo that raised the
		// event as sender. Handlers are attached before the layout code below; setting Location or
		// Size does not raise SelectedIndexChanged.
		ComboBox76.SelectedIndexChanged += new EventHandler(OnOrientationComboChanged);
		ComboBox57.SelectedIndexChanged += new EventHandler(OnOrientationComboChanged);
		ComboBox33.SelectedIndexChanged += new EventHandler(OnOrientationComboChanged);
		ComboBox63.SelectedIndexChanged += new EventHandler(OnOrientationComboChanged);
		ComboBox27.SelectedIndexChanged += new EventHandler(OnOrientationComboChanged);
		ComboBox13.SelectedIndexChanged += new EventHandler(OnOrientationComboChanged);
		ComboBox44.SelectedIndexChanged += new EventHandler(OnOrientationComboChanged);
		ComboBox40.SelectedIndexChanged += new EventHandler(OnOrientationComboChanged);
		// Validating fires when focus leaves a control that causes validation, and the
		// CancelEventArgs let the handler set Cancel to keep focus there. Both numeric boxes share
		// one clamping handler.
		NumericUpDown10.Validating += new CancelEventHandler(ClampNumericValue);
		NumericUpDown9.Validating += new CancelEventHandler(ClampNumericValue);
		// The text box gets its own validation handler with the same cancel mechanism; unlike the
		// orientation and numeric handlers, it is not shared with any other control here.
		TextBox7.Validating += new CancelEventHandler(ValidateByteTextBox);

        // Rows on this page are paired by Y: each label's Y matches its combo's, for example
        // Label112 and ComboBox41 both at 228. Labels use ControlHeight as their left X and the
        // inputs start at X 190, so changing ControlHeight shifts the whole label column and
        // changes control heights at the same time.
        ComboBox41.Location = new System.Drawing.Point(190, 228);
        ComboBox41.Size = new System.Drawing.Size(190, 21);
        Label112.Location = new System.Drawing.Point(ControlHeight, 228);
        // With AutoSize on, the label's width follows its text, so no Size is set and longer text
        // grows toward the input column at 190.
        Label112.AutoSize = true;
		ComboBox42.Location = new System.Drawing.Point(190, 264);
		ComboBox42.Size = new System.Drawing.Size(190, 21);
		Label113.Location = new System.Drawing.Point(ControlHeight, 264);
		Label113.AutoSize = true;

		Label110.Location = new System.Drawing.Point(ControlHeight, 196);
		Label110.AutoSize = true;
		ComboBox39.Location = new System.Drawing.Point(190, 196);
		ComboBox39.Size = new System.Drawing.Size(190, 21);
		// CheckBox46 at X 190 and CheckBox47 at X 23 share row 164 as a left and right pair.
		CheckBox46.Location = new System.Drawing.Point(190, 164);
		CheckBox46.Size = new System.Drawing.Size(177, 18);
		// AutoSize is set after Size, so the fitted size replaces the 177x18 given just above
		// while AutoSize stays true.
		CheckBox46.AutoSize = true;
		ComboBox40.Location = new System.Drawing.Point(190, 132);
		ComboBox40.Size = new System.Drawing.Size(190, 21);
		Label111.Location = new System.Drawing.Point(ControlHeight, 132);
		Label111.AutoSize = true;

		CheckBox47.Location = new System.Drawing.Point(23, 164);
		CheckBox47.Size = new System.Drawing.Size(190, 18);
		// CheckBox47's given width of 190 would reach X 213, past CheckBox46 at 190; only the
		// AutoSize fitted width decides whether the two actually overlap.
		CheckBox47.AutoSize = true;

		CheckBox45.Location = new System.Drawing.Point(23, 102);
		CheckBox45.Size = new System.Drawing.Size(159, 18);
		CheckBox45.AutoSize = true;
		// This numeric box is 87 wide while the two above it are 299, so it suits short values;
		// the heights come from ControlHeight.
		NumericUpDown23.Location = new System.Drawing.Point(190, 69);
		NumericUpDown23.Size = new System.Drawing.Size(87, ControlHeight);
		Label107.Location = new System.Drawing.Point(ControlHeight, 69);
		Label107.AutoSize = true;

		NumericUpDown24.Location = new System.Drawing.Point(190, 41);
		NumericUpDown24.Size = new System.Drawing.Size(299, ControlHeight);
		Label108.Location = new System.Drawing.Point(ControlHeight, 41);
		Label108.AutoSize = true;

		NumericUpDown25.Location = new System.Drawing.Point(190, 11);
		NumericUpDown25.Size = new System.Drawing.Size(299, ControlHeight);
		Label109.Location = new System.Drawing.Point(ControlHeight, 11);
		Label109.AutoSize = true;

		// These two check boxes only get a new position and keep the size they already have.
		CheckBox49.Location = new System.Drawing.Point(23, 298);
		CheckBox48.Location = new System.Drawing.Point(190, 298);
        CheckBox84.Location = new System.Drawing.Point(221, 102);

        // The rotation control is created in code rather than in the designer, stored in a field
        // so other members can reach it, and added to TabPage34 at (385,101), to the right of the
        // row-102 check boxes. It stays disabled because nothing in this method enables it.
        styleRule1 = new TextRotationControl();
		styleRule1.Location = new System.Drawing.Point(385, 101);
		TabPage34.Controls.Add(styleRule1);
        styleRule1.Enabled = false;

        // The tab control gets a fixed 520x380 size here; the autoscroll branch above does not
        // change it.
        TabControl15.Size = new System.Drawing.Size(520, 380);
		// On this page the input column starts at X 176 or 177 instead of 190, and labels get
		// fixed sizes instead of AutoSize, so long label text is clipped rather than widened.
		Label212.Location = new System.Drawing.Point(ControlHeight, 290);
        Label212.Size = new System.Drawing.Size(125, 22);
		ComboBox75.Location = new System.Drawing.Point(176, 287);
        ComboBox75.Size = new System.Drawing.Size(192, 21);
		CheckBox72.Location = new System.Drawing.Point(23, 260);
		CheckBox72.Size = new System.Drawing.Size(150, 22);
		CheckBox73.Location = new System.Drawing.Point(145, 180);
		CheckBox73.AutoSize = true;
		ComboBox76.Location = new System.Drawing.Point(176, 144);
		ComboBox76.Size = new System.Drawing.Size(192, 21);
		Label213.Location = new System.Drawing.Point(ControlHeight, 149);
		Label213.Size = new System.Drawing.Size(133, 22);
		CheckBox74.Location = new System.Drawing.Point(23, 180);
		CheckBox74.Size = new System.Drawing.Size(141, 22);
		ComboBox77.Location = new System.Drawing.Point(177, 236);
		ComboBox77.Size = new System.Drawing.Size(192, 21);
		Label214.Location = new System.Drawing.Point(ControlHeight, 237);
		Label214.Size = new System.Drawing.Size(125, 22);
		ComboBox78.Location = new System.Drawing.Point(177, 206);
		ComboBox78.Size = new System.Drawing.Size(192, 21);
		Label215.Location = new System.Drawing.Point(ControlHeight, 209);
		Label215.Size = new System.Drawing.Size(141, 22);
		DateTimePicker1.Location = new System.Drawing.Point(177, 112);
		DateTimePicker1.Size = new System.Drawing.Size(315, ControlHeight);
		DateTimePicker2.Location = new System.Drawing.Point(176, 83);
		DateTimePicker2.Size = new System.Drawing.Size(315, ControlHeight);
		Label197.Location = new System.Drawing.Point(ControlHeight, 116);
		Label197.Size = new System.Drawing.Size(133, 22);
		Label198.Location = new System.Drawing.Point(ControlHeight, 84);
		Label198.Size = new System.Drawing.Size(149, 22);
		// RalraNo1 and DateTimePicker3 are given the same location and size, as are RalraNo2 and
		// DateTimePicker4. Each pair shares one slot on the page, and which control shows depends
		// on Visible or z-order settings made elsewhere.
		RalraNo1.Location = new System.Drawing.Point(177, 53);
		RalraNo1.Size = new System.Drawing.Size(315, ControlHeight);
		DateTimePicker3.Location = new System.Drawing.Point(177, 53);
		DateTimePicker3.Size = new System.Drawing.Size(315, ControlHeight);
		RalraNo2.Location = new System.Drawing.Point(177, 23);
		RalraNo2.Size = new System.Drawing.Size(315, ControlHeight);
		DateTimePicker4.Location = new System.Drawing.Point(177, 23);
		DateTimePicker4.Size = new System.Drawing.Size(315, ControlHeight);
		Label199.Location = new System.Drawing.Point(ControlHeight, 54);
		Label199.Size = new System.Drawing.Size(149, 22);
		Label200.Location = new System.Drawing.Point(ControlHeight, 23);
		Label200.Size = new System.Drawing.Size(149, 22);
		// EnableCheckBox and CheckBox70 form the bottom row at Y 314, below ComboBox75 at 287.
		EnableCheckBox.Location = new System.Drawing.Point(23, 314);
		CheckBox70.Location = new System.Drawing.Point(176, 314);
		CheckBox81.Location = new System.Drawing.Point(177, 260);
		CheckBox81.Size = new System.Drawing.Size(158, 27);

		// Same pattern as styleRule1: a new disabled rotation control, this time on TabPage56 at
		// (380,143), beside ComboBox76 at Y 144.
		styleRule2 = new TextRotationControl();
		styleRule2.Location = new System.Drawing.Point(380, 143);
		TabPage56.Controls.Add(styleRule2);
        styleRule2.Enabled = false;

        ComboBox34.Location = new System.Drawing.Point(177, 236);
		ComboBox34.Size = new System.Drawing.Size(190, 21);
		Label97.Location = new System.Drawing.Point(ControlHeight, 239);
		Label97.Size = new System.Drawing.Size(190, 24);
		ComboBox35.Location = new System.Drawing.Point(177, 267);
		ComboBox35.Size = new System.Drawing.Size(190, 21);
        // Label98 gets a Size and then AutoSize, so its final width comes from its text, like
        // Label95 below. Label97 has no AutoSize and keeps 190x24.
        Label98.Location = new System.Drawing.Point(ControlHeight, 270);
        Label98.Size = new System.Drawing.Size(142, 24);
		Label98.AutoSize = true;
		Label95.Location = new System.Drawing.Point(ControlHeight, 205);
		Label95.Size = new System.Drawing.Size(150, 24);
		Label95.AutoSize = true;
		ComboBox32.Location = new System.Drawing.Point(177, 202);
        ComboBox32.Size = new System.Drawing.Size(190, 21);
        // CheckBox36 at X 177 and CheckBox37 at X 23 share row 173, the same left and right
        // pairing used on the other pages.
        CheckBox36.Location = new System.Drawing.Point(177, 173);
        CheckBox36.Size = new System.Drawing.Size(142, 24);
        CheckBox36.AutoSize = true;
        ComboBox33.Location = new System.Drawing.Point(177, 139);
        ComboBox33.Size = new System.Drawing.Size(190, 21);
        Label96.Location = new System.Drawing.Point(ControlHeight, 145);
        Label96.Size = new System.Drawing.Size(139, 24);
        Label96.AutoSize = true;
        CheckBox37.Location = new System.Drawing.Point(23, 173);
		CheckBox37.Size = new System.Drawing.Size(142, 24);
		CheckBox37.AutoSize = true;
		CheckBox85.Location = new System.Drawing.Point(221, 109);
		CheckBox85.AutoSize = true;

		CheckBox31.Location = new System.Drawing.Point(23, 109);
        CheckBox31.Size = new System.Drawing.Size(156, 24);
        CheckBox31.AutoSize = true;
		// The numeric rows run from 17 to 81 in steps of 32. Each label sits within two pixels of
		// its input's Y, so moving one row means moving its label by the same amount.
		NumericUpDown16.Location = new System.Drawing.Point(177, 81);
        NumericUpDown16.Size = new System.Drawing.Size(87, ControlHeight);
        Label86.Location = new System.Drawing.Point(ControlHeight, 80);
        Label86.Size = new System.Drawing.Size(142, 24);
        NumericUpDown17.Location = new System.Drawing.Point(177, 49);
        NumericUpDown17.Size = new System.Drawing.Size(315, ControlHeight);
        Label87.Location = new System.Drawing.Point(ControlHeight, 48);
		Label87.Size = new System.Drawing.Size(142, 24);
		NumericUpDown18.Location = new System.Drawing.Point(177, 17);
		NumericUpDown18.Size = new System.Drawing.Size(315, ControlHeight);
		Label88.Location = new System.Drawing.Point(ControlHeight, 19);
		Label88.Size = new System.Drawing.Size(142, 24);
		CheckBox39.Location = new System.Drawing.Point(23, 302);
		CheckBox38.Location = new System.Drawing.Point(177, 302);

		// A fourth disabled rotation control goes onto TabPage30 at (379,112), level with the
		// CheckBox31 and CheckBox85 row near Y 109.
		styleRule4 = new TextRotationControl();
		styleRule4.Location = new System.Drawing.Point(379, 112);
		TabPage30.Controls.Add(styleRule4);
        styleRule4.Enabled = false;

		// This page uses X 168 for its input column.
		ComboBox58.Location = new System.Drawing.Point(168, 269);
		ComboBox58.Size = new System.Drawing.Size(190, 21);

		Label138.Location = new System.Drawing.Point(ControlHeight, 269);
		Label138.Size = new System.Drawing.Size(142, 27);
		Label138.AutoSize = true;

		CheckBox60.Location = new System.Drawing.Point(23, 237);
		CheckBox60.Size = new System.Drawing.Size(190, 24);
		
		CheckBox61.Location = new System.Drawing.Point(168, 197);
		CheckBox61.Size = new System.Drawing.Size(153, 27);
		CheckBox61.AutoSize = true;

		// BorderOption at (168,86) lines up with BorderCheck, placed later at (23,86), and with
		// styleRule3 at X 369 on the same row.
		BorderOption.Location = new System.Drawing.Point(168, 86);
        BorderOption.Size = new System.Drawing.Size(153, 27);
        BorderOption.AutoSize = true;
        CheckBox62.Location = new System.Drawing.Point(23, 197);
		CheckBox62.Size = new System.Drawing.Size(95, 27);
		CheckBox62.AutoSize = true;

		ComboBox59.Location = new System.Drawing.Point(168, 157);
		ComboBox59.Size = new System.Drawing.Size(190, 21);

		Label139.Location = new System.Drawing.Point(ControlHeight, 157);
		Label139.Size = new System.Drawing.Size(149, 26);
		Label139.AutoSize = true;

		ComboBox60.Location = new System.Drawing.Point(168, 117);
		ComboBox60.Size = new System.Drawing.Size(190, 21);

		Label140.Location = new System.Drawing.Point(ControlHeight, 117);
		Label140.Size = new System.Drawing.Size(182, 26);
		Label140.AutoSize = true;

		// ComboBox56 is 324 wide, wider than the 190 of the other combos on this page, and sits on
		// the top row at Y 13.
		ComboBox56.Location = new System.Drawing.Point(168, 13);
		ComboBox56.Size = new System.Drawing.Size(324, 21);

		Label136.Location = new System.Drawing.Point(ControlHeight, 13);
		Label136.Size = new System.Drawing.Size(149, 28);
		Label136.AutoSize = true;

		ComboBox57.Location = new System.Drawing.Point(168, 53);
		ComboBox57.Size = new System.Drawing.Size(190, 21);

		Label137.Location = new System.Drawing.Point(ControlHeight, 53);
		Label137.Size = new System.Drawing.Size(143, 27);
		Label137.AutoSize = true;

		BorderCheck.Location = new System.Drawing.Point(23, 86);
		BorderCheck.Size = new System.Drawing.Size(132, 28);
		BorderCheck.AutoSize = true;

		// Here Enabled is set to false before the control is added to TabPage44, unlike the other
		// rotation controls; either order leaves it disabled.
		styleRule3 = new TextRotationControl();
		styleRule3.Location = new System.Drawing.Point(369, 86);
		styleRule3.Enabled = false;
		TabPage44.Controls.Add(styleRule3);

        // This page uses X 165 for inputs. Label170 and ComboBox64 share row 263, and CheckBox68
        // and CheckBox67 form the bottom row at 294.
        Label170.Location = new System.Drawing.Point(ControlHeight, 263);
        Label170.Size = new System.Drawing.Size(122, 27);
        Label170.AutoSize = true;
        ComboBox64.Location = new System.Drawing.Point(165, 263);
        ComboBox64.Size = new System.Drawing.Size(190, 21);

        CheckBox66.Location = new System.Drawing.Point(23, 216);
        CheckBox66.Size = new System.Drawing.Size(134, 24);
        CheckBox66.AutoSize = true;
        ComboBox65.Location = new System.Drawing.Point(165, 180);
        ComboBox65.Size = new System.Drawing.Size(190, 21);

        Label171.Location = new System.Drawing.Point(ControlHeight, 179);
        Label171.Size = new System.Drawing.Size(158, 26);
        Label171.AutoSize = true;

        ComboBox66.Location = new System.Drawing.Point(165, 132);
        ComboBox66.Size = new System.Drawing.Size(190, 21);

        Label172.Location = new System.Drawing.Point(ControlHeight, 132);
        Label172.Size = new System.Drawing.Size(134, 26);
        Label172.AutoSize = true;

        // ControlHeight is used here as a Y coordinate as well: TextBox31 uses it for Y and
        // height, and Label168 for both X and Y. The top row therefore moves whenever that value
        // changes.
        TextBox31.Location = new System.Drawing.Point(165, ControlHeight);
        TextBox31.Size = new System.Drawing.Size(164, ControlHeight);
        Label168.Location = new System.Drawing.Point(ControlHeight, ControlHeight);
		Label168.Size = new System.Drawing.Size(142, 27);
		Label168.AutoSize = true;

		ComboBox63.Location = new System.Drawing.Point(165, 67);
		ComboBox63.Size = new System.Drawing.Size(190, 21);

		Label169.Location = new System.Drawing.Point(ControlHeight, 67);
		Label169.Size = new System.Drawing.Size(142, 28);
		Label169.AutoSize = true;

		// AlignCheck at X 23 and AlignOption at X 165 share row 93, and AlignOption keeps a fixed
		// 158x27 size with no AutoSize.
		AlignCheck.Location = new System.Drawing.Point(23, 93);
		AlignCheck.Size = new System.Drawing.Size(134, 27);

		CheckBox68.Location = new System.Drawing.Point(23, 294);
		CheckBox67.Location = new System.Drawing.Point(165, 294);
		AlignOption.Location = new System.Drawing.Point(165, 93);
		AlignOption.Size = new System.Drawing.Size(158, 27);

		// A disabled rotation control goes onto TabPage51 at (369,60), level with ComboBox63 and
		// Label169 at Y 67.
		styleRule5 = new TextRotationControl();
		styleRule5.Location = new System.Drawing.Point(369, 60);
		TabPage51.Controls.Add(styleRule5);
        styleRule5.Enabled = false;

        // ComboBox28 at 266 and ComboBox29 at 299 sit below ComboBox26 at 236, so in Y order the
        // rows here are 26, 28, 29.
        ComboBox28.Location = new System.Drawing.Point(177, 266);
		ComboBox28.Size = new System.Drawing.Size(190, 21);
		Label84.Location = new System.Drawing.Point(ControlHeight, 266);
		Label84.Size = new System.Drawing.Size(187, 24);
		Label84.AutoSize = true;
		ComboBox29.Location = new System.Drawing.Point(177, 299);
		ComboBox29.Size = new System.Drawing.Size(190, 21);
		Label85.Location = new System.Drawing.Point(ControlHeight, 299);
		Label85.Size = new System.Drawing.Size(187, 24);
		Label85.AutoSize = true;

		Label82.Location = new System.Drawing.Point(ControlHeight, 239);
		Label82.Size = new System.Drawing.Size(151, 24);
		Label82.AutoSize = true;
		ComboBox26.Location = new System.Drawing.Point(177, 236);
		ComboBox26.Size = new System.Drawing.Size(190, 21);

		// CheckBox27 has width 352 but AutoSize is set after it, so its fitted text width is what
		// counts.
		CheckBox27.Location = new System.Drawing.Point(23, 206);
		CheckBox27.Size = new System.Drawing.Size(352, 24);
		CheckBox27.AutoSize = true;
		ComboBox27.Location = new System.Drawing.Point(177, 145);
		ComboBox27.Size = new System.Drawing.Size(190, 21);
		Label83.Location = new System.Drawing.Point(ControlHeight, 142);
		Label83.Size = new System.Drawing.Size(192, 24);
		Label83.AutoSize = true;
		CheckBox28.Location = new System.Drawing.Point(23, 175);
		CheckBox28.Size = new System.Drawing.Size(190, 24);
        CheckBox28.AutoSize = true;
		// CheckBox87 shares row 175 with CheckBox28 at X 23, in the right-hand column at 177.
		CheckBox87.Location = new System.Drawing.Point(177, 175);
        CheckBox87.Size = new System.Drawing.Size(130, 24);
        CheckBox87.AutoSize = true;

        CheckBox22.Location = new System.Drawing.Point(23, 106);
        CheckBox22.Size = new System.Drawing.Size(176, 24);
        NumericUpDown11.Location = new System.Drawing.Point(177, 79);
        NumericUpDown11.Size = new System.Drawing.Size(87, ControlHeight);
        Label71.Location = new System.Drawing.Point(ControlHeight, 79);
        Label71.Size = new System.Drawing.Size(166, 24);
        Label71.AutoSize = true;
        // Label72 is placed at Y 45, level with NumericUpDown13 at 49 rather than NumericUpDown12
        // at 17. To find which label belongs to which input, compare Y values instead of name
        // numbers.
        NumericUpDown12.Location = new System.Drawing.Point(177, 17);
        NumericUpDown12.Size = new System.Drawing.Size(315, ControlHeight);
        Label72.Location = new System.Drawing.Point(ControlHeight, 45);
        Label72.Size = new System.Drawing.Size(151, 24);
        Label72.AutoSize = true;
        NumericUpDown13.Location = new System.Drawing.Point(177, 49);
        NumericUpDown13.Size = new System.Drawing.Size(315, ControlHeight);
        Label73.Location = new System.Drawing.Point(ControlHeight, ControlHeight);
        Label73.Size = new System.Drawing.Size(166, 24);
        Label73.AutoSize = true;
        // CheckBox30 and CheckBox29 form the bottom row at Y 326, the lowest row set on any page
        // in this method.
        CheckBox30.Location = new System.Drawing.Point(23, 326);
        CheckBox29.Location = new System.Drawing.Point(177, 326);

        // A disabled rotation control goes onto TabPage26 at (375,107), beside CheckBox22 at Y
        // 106.
        styleRule6 = new TextRotationControl();
        styleRule6.Location = new System.Drawing.Point(375, 107);
        TabPage26.Controls.Add(styleRule6);
        styleRule6.Enabled = false;

        // On this page labels start at X 23 or ControlHeight, inputs start at X 188, and the
        // combos are 217 wide.
        CheckBox17.Location = new System.Drawing.Point(23, 281);
        CheckBox16.Location = new System.Drawing.Point(188, 281);
        Label37.Location = new System.Drawing.Point(23, 245);
        Label37.Size = new System.Drawing.Size(159, 27);
        ComboBox14.Location = new System.Drawing.Point(188, 245);
        ComboBox14.Size = new System.Drawing.Size(217, 21);
        CheckBox15.Location = new System.Drawing.Point(23, 195);
        CheckBox15.Size = new System.Drawing.Size(159, 24);

        // TextBox8 sits at Y 19 and is 355 wide, the widest single-line input set in this method.
        // Its label, Label33, uses ControlHeight for both X and Y.
        TextBox8.Location = new System.Drawing.Point(188, 19);
        TextBox8.Size = new System.Drawing.Size(355, ControlHeight);
        Label33.Location = new System.Drawing.Point(ControlHeight, ControlHeight);
        Label33.Size = new System.Drawing.Size(162, 27);
        ComboBox11.Location = new System.Drawing.Point(188, 163);
        ComboBox11.Size = new System.Drawing.Size(217, 21);
        Label34.Location = new System.Drawing.Point(ControlHeight, 166);
        Label34.Size = new System.Drawing.Size(159, 26);
        ComboBox12.Location = new System.Drawing.Point(188, 126);
        ComboBox12.Size = new System.Drawing.Size(217, 21);
        Label35.Location = new System.Drawing.Point(ControlHeight, 129);
        Label35.Size = new System.Drawing.Size(159, 27);
        ComboBox13.Location = new System.Drawing.Point(188, 59);
        ComboBox13.Size = new System.Drawing.Size(217, 21);
        Label36.Location = new System.Drawing.Point(ControlHeight, 59);
        Label36.Size = new System.Drawing.Size(192, 26);
        // CheckBox14 and CheckBox88 share row 88, with a fixed height of 26 and no AutoSize.
        CheckBox14.Location = new System.Drawing.Point(23, 88);
        CheckBox14.Size = new System.Drawing.Size(150, 26);
        CheckBox88.Location = new System.Drawing.Point(188, 88);
        CheckBox88.Size = new System.Drawing.Size(192, 26);

        // This rotation control also gets TabIndex 15 and is added to BarPage at (420,100).
        // BarPage is one of the pages that get AutoScroll in the oversize branch, so this control
        // counts toward that page's scroll extent.
        styleRule7 = new TextRotationControl();
		styleRule7.TabIndex = 15;
		styleRule7.Location = new System.Drawing.Point(420, 100);
		BarPage.Controls.Add(styleRule7);
        styleRule7.Enabled = false;

        // TabControl8 gets a fixed 536x339 size, which is slightly wider and shorter than the
        // 520x380 given to TabControl15.
        TabControl8.Size = new System.Drawing.Size(536, 339);
		CheckBox56.Location = new System.Drawing.Point(23, 266);
		CheckBox55.Location = new System.Drawing.Point(168, 266);
		CheckBox82.Location = new System.Drawing.Point(168, 86);
		CheckBox82.Size = new System.Drawing.Size(159, 27);
		CheckBox82.AutoSize = true;

		ComboBox46.Location = new System.Drawing.Point(168, 162);
		ComboBox46.Size = new System.Drawing.Size(190, 21);
		Label118.Location = new System.Drawing.Point(ControlHeight, 162);
		Label118.Size = new System.Drawing.Size(159, 27);
		Label118.AutoSize = true;
		Label117.Location = new System.Drawing.Point(ControlHeight, 234);
		Label117.Size = new System.Drawing.Size(118, 27);
        Label117.AutoSize = true;
		ComboBox45.Location = new System.Drawing.Point(168, 234);
		ComboBox45.Size = new System.Drawing.Size(190, 21);
		CheckBox51.Location = new System.Drawing.Point(23, 197);
		CheckBox51.Size = new System.Drawing.Size(352, 24);
		CheckBox51.AutoSize = true;
		// CheckBox52 starts at X 170, two pixels right of the 168 column used by the other inputs
		// on this page, and shares row 197 with CheckBox51.
		CheckBox52.Location = new System.Drawing.Point(170, 197);
        CheckBox52.Size = new System.Drawing.Size(352, 24);
        CheckBox52.AutoSize = true;
        ComboBox47.Location = new System.Drawing.Point(168, 122);
		ComboBox47.Size = new System.Drawing.Size(190, 21);
		Label119.Location = new System.Drawing.Point(ControlHeight, 125);
		Label119.Size = new System.Drawing.Size(159, 26);
        Label119.AutoSize = true;
        ComboBox44.Location = new System.Drawing.Point(168, 53);
		ComboBox44.Size = new System.Drawing.Size(190, 21);
        Label116.Location = new System.Drawing.Point(ControlHeight, 53);
		Label116.Size = new System.Drawing.Size(192, 26);
		Label116.AutoSize = true;
        CheckBox50.Location = new System.Drawing.Point(23, 86);
		CheckBox50.Size = new System.Drawing.Size(130, 27);
		CheckBox50.AutoSize = true;
        // TextBox20 at (168,13), 340 wide, is the top row. Its label, Label115, has no AutoSize
        // and keeps a fixed width of 211.
        TextBox20.Location = new System.Drawing.Point(168, 13);
        TextBox20.Size = new System.Drawing.Size(340, ControlHeight);
        Label115.Location = new System.Drawing.Point(ControlHeight, 13);
        Label115.Size = new System.Drawing.Size(211, 26);

        // styleRule8 also uses TabIndex 15. It sits on TabPage38 while styleRule7 sits on BarPage,
        // and tab order is kept separately within each parent container.
        styleRule8 = new TextRotationControl();
		styleRule8.TabIndex = 15;
		styleRule8.Location = new System.Drawing.Point(385, 86);
		TabPage38.Controls.Add(styleRule8);
        styleRule8.Enabled = false;

        // InitializeComponent2 runs last, after every handler, position and rotation control here
        // is in place, so anything it does with these controls sees the layout set above.
        InitializeComponent2();
	}
}
