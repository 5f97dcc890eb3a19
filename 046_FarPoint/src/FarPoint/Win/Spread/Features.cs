/*
 * Holds the on/off state of optional spreadsheet behaviors in one bit mask plus a rich text edit
 * mode, and pushes each change into the owning spread's workbook compatibility flags, input maps
 * or action map. Most getters report a feature as off whenever the spread's LegacyBehaviors
 * include Style, whatever bit is stored. SaveState copies the mask and mode into a detached
 * instance with no spread. RestoreState copies them back and then calls Synchronize, so the active
 * view and workbook match the restored values.
 */
using System;
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
    internal sealed class Features : IFeatures
    {
        /// <summary>
        /// Each flag is a distinct power of two, so features combine with OR; for example rich
        /// clipboard plus rich text stores 1 | 64 = 65 in _features.
        /// </summary>
        private const uint FEATURES_RICH_CLIPBOARD = 1;
        private const uint FEATURES_ENHANCED_SHAPE_ENGINE = 2;
        private const uint FEATURES_EXCEL_COMPATIBLE_KEYBOARD_SHORTCUTS = 4;
        private const uint FEATURES_AUTO_CREATE_HYPERLINK = 8;
        private const uint FEATURES_AUTO_EXPAND_TABLE = 16;
        private const uint FEATURES_AUTO_CREATE_CALCULATED_TABLE_COLUMNS = 32;
        private const uint FEATURES_RICH_TEXT = 64;
        private const uint FEATURES_EXCEL_COMPATIBLE_PRINT_HEADER_FOOTER = 128;
        private const uint FEATURES_ENHANCED_CHART_ENGINE = 256;
        /// <summary>
        /// Null in the snapshots SaveState creates; several getters test for null before reading
        /// LegacyBehaviors.
        /// </summary>
        private RalraNo _spread;
        private uint _features;
        private RichTextEditMode _richTextEdit;

        public Features(RalraNo spread)
        {
            _spread = spread;
        }

        /// <summary>
        /// Copies only the stored mask and edit mode, not the spread reference, so a snapshot stays
        /// detached and restoring does not rebind this instance to another spread.
        /// </summary>
        private void CopyTo(Features other)
        {
            other._features = _features;
            other._richTextEdit = _richTextEdit;
        }

        /// <summary>
        /// Gets or sets whether rich formatting should be transferred when using the clipboard.
        /// </summary>
        [FpDescription("RalraNo.Features.RichClipboard")]
        [DefaultValue(false)]
        public bool RichClipboard
        {
            // Reads false under Style legacy behavior even when the bit is set.
            get { return 0 != (_features & FEATURES_RICH_CLIPBOARD) && 0 == (_spread.LegacyBehaviors & LegacyBehaviors.Style); }
            set
            {
                // Under Style legacy behavior the feature cannot be turned on, so a request for
                // true is handled as false.
                if (0 != (_spread.LegacyBehaviors & LegacyBehaviors.Style)) value = false;
                // XOR is true only when the requested value differs from the stored bit, so
                // setting the same value again skips the notifier, clipboard and action map work.
                if (value ^ (0 != (_features & FEATURES_RICH_CLIPBOARD)))
                {
                    SpreadView sv = _spread.ActiveView;
                    if (value)
                    {
                        _features |= FEATURES_RICH_CLIPBOARD;
                        _spread.EnsureClipboardNotifier();
                    }
                    else
                    {
                        _features &= ~FEATURES_RICH_CLIPBOARD;
                        _spread.ReleaseClipboardNotifier(true);
                        // Turning off also discards a pending copy, clearing both the system
                        // clipboard and the view's copy selection, but only if a copying workbook
                        // exists.
                        if (sv.HasCopyingWorkbook())
                        {
                            GrapeCity.Spreadsheet.UI.Clipboard.Clear();
                            sv.ClearCopyingSelection();
                        }
                    }

                    // Reads the getter after the bit change, so the workbook flag and the action
                    // map's clipboard argument are the inverse of the effective value.
                    _spread.Workbook.CompatibleFeatures.Clipboard = !RichClipboard;
                    sv.SetActionMap(SpreadView.CreateDefaultActionMap(_spread.UsesExcelKeyboardShortcuts, !RichClipboard));
                }
            }
        }

        /// <summary>
        /// Gets or sets the spread to support rich text.
        /// </summary>
        [FpDescription("RalraNo.Features.RichText")]
        [DefaultValue(false)]
        public bool RichText
        {
            get
			{
				RalraNo spread = _spread;
				return (0 != (_features & FEATURES_RICH_TEXT) && (spread == null || 0 == (spread.LegacyBehaviors & LegacyBehaviors.Style)));
			}
            set
            {
                // Unlike RichClipboard, the bit is stored even under Style legacy behavior; the
                // getter hides it until that legacy flag is cleared, and the workbook flag follows
                // the getter.
                if (value) _features |= FEATURES_RICH_TEXT;
                else _features &= ~FEATURES_RICH_TEXT;

                _spread.Workbook.CompatibleFeatures.RichText = !RichText;
            }
        }

		/// <summary>
		/// Gets or sets the rich editor mode.
		/// </summary>
		[FpDescription("RalraNo.Features.RichTextEdit")]
		[DefaultValue(RichTextEditMode.Legacy)]
		public RichTextEditMode RichTextEdit 
		{
			get
			{
				RalraNo spread = _spread;
				// The stored mode is kept but reported as Legacy while Style legacy behavior is
				// on.
				if ( spread != null && 0 != ( spread.LegacyBehaviors & LegacyBehaviors.Style )) return RichTextEditMode.Legacy;
				return _richTextEdit;
			}
			set
			{
				_richTextEdit = value;
			}
		}

        /// <summary>
        /// Gets or sets whether enhanced shape engine should be enabled.
        /// </summary>
        [FpDescription("RalraNo.Features.EnhancedShapeEngine")]
        [DefaultValue(false)]
        public bool EnhancedShapeEngine
        {
            get { return 0 != (_features & FEATURES_ENHANCED_SHAPE_ENGINE) && 0 == (_spread.LegacyBehaviors & LegacyBehaviors.Style); }
            set
            {
                // Same forcing and change test as RichClipboard: under Style legacy behavior the
                // value becomes false, and nothing happens unless it differs from the stored bit.
                if (0 != (_spread.LegacyBehaviors & LegacyBehaviors.Style)) value = false;
                if (value ^ (0 != (_features & FEATURES_ENHANCED_SHAPE_ENGINE)))
                {
                    if (value)
						_features |= FEATURES_ENHANCED_SHAPE_ENGINE;
                    else
                    {
						// Existing shapes on every sheet are deleted only while the spread is
						// initializing, and this happens before the bit is cleared.
						if ( _spread.initializing )
						{
							foreach ( SheetView view in _spread.Sheets )
							{
								view.AsWorksheet().Shapes.Delete();
							}
						}

						_features &= ~FEATURES_ENHANCED_SHAPE_ENGINE;
                    }

                    // The workbook flag is set from the getter after the change, then the control
                    // repaints.
                    _spread.Workbook.CompatibleFeatures.ShapeEngine = !EnhancedShapeEngine;
                    _spread.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether enhanced chart engine should be enabled.
        /// </summary>
        [FpDescription("RalraNo.Features.EnhancedChartEngine")]
        [DefaultValue(false)]
        public bool EnhancedChartEngine
        {
            get { return 0 != (_features & FEATURES_ENHANCED_CHART_ENGINE) && 0 == (_spread.LegacyBehaviors & LegacyBehaviors.Style); }
            set
            {
                if (0 != (_spread.LegacyBehaviors & LegacyBehaviors.Style)) value = false;
                if (value ^ (0 != (_features & FEATURES_ENHANCED_CHART_ENGINE)))
                {
                    if (value)
						_features |= FEATURES_ENHANCED_CHART_ENGINE;
                    else
                    {
						// Charts on every sheet are deleted only while the spread is initializing.
						if ( _spread.initializing )
						{
							foreach ( SheetView view in _spread.Sheets )
							{
								var charts = view.AsWorksheet().ChartObjects;
								// n is captured once and index 0 is deleted on each pass, since
								// each delete shifts the remaining charts down; with three charts,
								// charts[0] is deleted three times and none remain.
								for ( int i = 0, n = charts.Count; i < n; i++ )
								{
									charts[ 0 ].Delete();
								}
							}
						}

						_features &= ~FEATURES_ENHANCED_CHART_ENGINE;
                    }

                    _spread.Workbook.CompatibleFeatures.ChartEngine = !EnhancedChartEngine;
                    _spread.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the hyperlink type should be automatically detected from the cell's string contents.
        /// </summary>
        [FpDescription("RalraNo.Features.AutoCreateHyperlink")]
        [DefaultValue(false)]
        public bool AutoCreateHyperlink
        {
            // Tolerates a null spread, so it can be read on a saved snapshot.
            get { return 0 != (_features & FEATURES_AUTO_CREATE_HYPERLINK) && (null == _spread || 0 == (_spread.LegacyBehaviors & LegacyBehaviors.Style)); }
            set
            {
                if (value) _features |= FEATURES_AUTO_CREATE_HYPERLINK;
                else _features &= ~FEATURES_AUTO_CREATE_HYPERLINK;

                // Unlike the engine properties, this setter updates the workbook flag on every
                // set, whether or not the value changed.
                _spread.Workbook.CompatibleFeatures.AutoCreateHyperlink = !AutoCreateHyperlink;
            }
        }

        /// <summary>
        /// Gets or sets whether the table auto expanding feature shoud be adopted.
        /// </summary>
        [FpDescription("RalraNo.Features.AutoExpandTable")]
        [DefaultValue(false)]
        public bool AutoExpandTable
        {
            // No legacy check here: the stored bit is returned as is, and setting it touches no
            // other object.
            get { return 0 != (_features & FEATURES_AUTO_EXPAND_TABLE); }
            set
            {
                if (value) _features |= FEATURES_AUTO_EXPAND_TABLE;
                else _features &= ~FEATURES_AUTO_EXPAND_TABLE;
            }
        }

        /// <summary>
        /// Gets or sets whether the calculated table columns should be generated and inserted to table when typing in table's bofy area.
        /// </summary>
        [FpDescription("RalraNo.Features.AutoCreateCalcuatedTableColumns")]
        [DefaultValue(false)]
        public bool AutoCreateCalculatedTableColumns
        {
            get { return 0 != (_features & FEATURES_AUTO_CREATE_CALCULATED_TABLE_COLUMNS); }
            set
            {
                if (value) _features |= FEATURES_AUTO_CREATE_CALCULATED_TABLE_COLUMNS;
                else _features &= ~FEATURES_AUTO_CREATE_CALCULATED_TABLE_COLUMNS;
            }
        }

        /// <summary>
        /// Gets or sets whether the keyboards should behave like Excel (compatible with Excel).
        /// </summary>
        [FpDescription("RalraNo.Features.ExcelCompatibleKeyboardShortcuts")]
        [DefaultValue(false)]
        public bool ExcelCompatibleKeyboardShortcuts
        {
            get { return 0 != (_features & FEATURES_EXCEL_COMPATIBLE_KEYBOARD_SHORTCUTS) && (null == _spread || 0 == (_spread.LegacyBehaviors & LegacyBehaviors.Style)); }
            set
            {
                if (value) _features |= FEATURES_EXCEL_COMPATIBLE_KEYBOARD_SHORTCUTS;
                else _features &= ~FEATURES_EXCEL_COMPATIBLE_KEYBOARD_SHORTCUTS;
                // Input maps are rebuilt on every set, even if the value is unchanged; the
                // PropertyDefaults legacy flag chooses which defaults they start from.
                _spread.ActiveView.InitializeInputMaps((0 != (_spread.LegacyBehaviors & LegacyBehaviors.PropertyDefaults)));
            }
        }

        /// <summary>
        /// Gets or sets whether print behaviors should be es compatible with Excel.
        /// </summary>
        [FpDescription("RalraNo.Features.ExcelCompatiblePrinting")]
        [DefaultValue(false)]
        public bool ExcelCompatiblePrinting
        {
            // Only stores the bit; no view or workbook is updated when this changes.
            get { return 0 != (_features & FEATURES_EXCEL_COMPATIBLE_PRINT_HEADER_FOOTER) && (null == _spread || 0 == (_spread.LegacyBehaviors & LegacyBehaviors.Style)); }
            set
            {
                if (value) _features |= FEATURES_EXCEL_COMPATIBLE_PRINT_HEADER_FOOTER;
                else _features &= ~FEATURES_EXCEL_COMPATIBLE_PRINT_HEADER_FOOTER;
            }
        }

        /// <summary>
        /// The interface path always rebuilds input and action maps after restoring.
        /// </summary>
        void IFeatures.RestoreState(object state)
        {
            this.RestoreState(state, true);
        }

        /// <summary>
        /// The cast throws InvalidCastException if state is not a Features instance, such as one
        /// returned by SaveState.
        /// </summary>
        internal void RestoreState(object state, bool isClearInputmap)
        {
            ((Features)state).CopyTo(this);
            this.Synchronize(isClearInputmap);
        }

        /// <summary>
        /// Maps are rebuilt only when an active view exists and isClearInputmap is true; the
        /// spread's compatible features are synced in either case.
        /// </summary>
        internal void Synchronize(bool isClearInputmap = true)
        {
            RalraNo spread = _spread;
            LegacyBehaviors legacyBehaviors = spread.LegacyBehaviors;
            SpreadView sv = spread.ActiveView;

            if ((null != sv) && (isClearInputmap))
            {
                sv.InitializeInputMaps(0 != (legacyBehaviors & LegacyBehaviors.PropertyDefaults));
                // The action map's clipboard argument is the inverse of the effective
                // RichClipboard value, matching the RichClipboard setter.
                sv.SetActionMap(SpreadView.CreateDefaultActionMap(spread.UsesExcelKeyboardShortcuts, !RichClipboard));
            }

            spread.SyncCompatibleFeatures();
        }

        object IFeatures.SaveState()
        {
            // The snapshot has no spread and only receives copied state, so later changes to this
            // instance do not alter it.
            Features state = new Features(null);
            this.CopyTo(state);
            return state;
        }

        /// <summary>
        /// Returns an empty string.
        /// </summary>
        /// <returns>
        /// An empty string.
        /// </returns>
        public override string ToString()
        {
            return "";
        }
    }
}
