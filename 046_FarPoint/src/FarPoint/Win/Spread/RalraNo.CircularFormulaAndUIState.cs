/*
 * Exposes several events through explicit add and remove accessors backed by private delegate
 * fields, and gives internal Raise, Apply, Create and Resolve methods that fire them and fall back
 * to the caller's default when nothing is subscribed. It also keeps an edit state that only
 * TryBeginEdit and TryEndEdit change, each followed by a repaint of the active cell or a save of
 * the hit cell, depending on the stage. The Notify and Refresh methods send state change arguments
 * to the workbook set's SpreadWinUIManager, most of them after checking HasUIManager. Tooltip text
 * for each SpreadToolTip is kept in a dictionary that is created on first use.
 */
using GrapeCity.Core;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread;

public partial class RalraNo : Control
{
	/// <summary>
	/// 获取或设置显示当前单元格的活动颜色。
	/// </summary>
	/// <value>自动创建的当前单元格的颜色。</value>
	[FpDescription("RalraNo.FocusCellColor")]
	[Browsable(false)]
	public GrapeCity.Core.SchemeColor FocusCellColor
	{
		get
		{
			return DefaultSchemeColor;
		}
		set
		{
			// The new color is stored first, then the focus cell range is repainted so it shows.
			// The repaint is skipped when there is no active view or its ActiveSheetIndex is -1.
			DefaultSchemeColor = value;
			SpreadView d = GetActiveSpreadView();
			if (d != null && d.ActiveSheetIndex != -1)
			{
				d.InvalidateFocusCellRange(CellFocusMode);
			}
		}
	}

	/// <summary>
	/// 获取或设置一个值，判断嵌套滚动区域（嵌套滚动容器）是否允许滚动链接到父滚动容器。 
	/// </summary>
	/// <value>一个值，判断嵌套滚动区域（嵌套滚动容器）是否允许滚动链接到父滚动容器。默认值为<c>false</c>。</value>
	[DefaultValue(false)]
	[Category("Behavior")]
	[FpDescription("RalraNo.AllowScrollChaining")]
	public bool AllowScrollChaining
	{
		get
		{
			return allowScrollChaining;
		}
		set
		{
			allowScrollChaining = value;
		}
	}

	/// <summary>
	/// The focus cell range is repainted when focus leaves the control, before base.OnLeave raises
	/// Leave, with the same view and sheet checks as the FocusCellColor setter.
	/// </summary>
	protected override void OnLeave(EventArgs e)
	{
		SpreadView d = GetActiveSpreadView();
		if (d != null && d.ActiveSheetIndex != -1)
		{
			d.InvalidateFocusCellRange(CellFocusMode);
		}
		base.OnLeave(e);
	}

	/// <summary>
	/// 表示当任何一个工作簿中的单元格包含的公式循环引用自身时发生的事件。
	/// </summary>
	/// <remarks>
	/// <para>在 设计-时间：选择 Spread，然后单击 事件 图标 CircularFormula 事件添加事件处理程序。</para>
	/// <para>在 运行-时间：使用带 WithEvents 的句柄或 AddHandler （代理运行类型：<see cref="T:FarPoint.Win.Spread.CircularFormulaEventHandler" />).</para>
	/// </remarks>
	[FpDescription("RalraNo.CircularFormula")]
	public event CircularFormulaEventHandler CircularFormula
	{
		add
		{
			circularFormulaHandler += value;
		}
		remove
		{
			circularFormulaHandler -= value;
		}
	}

	/// <summary>
	/// Derived classes can override this; the default invokes the subscribers only when at least
	/// one is attached.
	/// </summary>
	protected virtual void OnCircularFormulaRalraNo(CircularFormulaEventArgs e)
	{
		if (circularFormulaHandler != null)
		{
			circularFormulaHandler(this, e);
		}
	}

	internal bool HasCircularFormulaHandlers => circularFormulaHandler != null;

	internal void RaiseCircularFormula(CircularFormulaEventArgs e)
	{
		OnCircularFormulaRalraNo(e);
	}

	/// <summary>
	/// This private relay wraps the delegate field, so the public CircularCellChanged accessors can
	/// remove and re-add through one event.
	/// </summary>
	private event CircularCellChangedEventHandler CircularCellChangedRelay
	{
		add
		{
			circularCellChangedHandler += value;
		}
		remove
		{
			circularCellChangedHandler -= value;
		}
	}

	/// <summary>
	/// 当在任何工作簿中的任何工作表上更改任何循环依赖的单元格时发生。
	/// </summary>
	/// <remarks>
	/// <para>在 设计-时间：选择 Spread，然后单击 事件 图标 添加事件处理程序。</para>
	/// <para>在 运行-时间：使用带 WithEvents 的句柄或 AddHandler （代理运行类型：<see cref="T:FarPoint.Win.Spread.CircularCellChangedEventHandler" />).</para>
	/// </remarks>
	/// <seealso cref="P:FarPoint.Win.Spread.RalraNo.CombineCircularCellChangedEvents" />
	[FpDescription("RalraNo.CircularCellChanged")]
	public event CircularCellChangedEventHandler CircularCellChanged
	{
		add
		{
			// Removing before adding keeps each delegate registered at most once. Subscribing the
			// same handler twice through this accessor leaves a single copy, so it is called once
			// per change.
			CircularCellChangedRelay -= value;
			CircularCellChangedRelay += value;
			// The workbook set updates its behaviors after every subscription change, for both add
			// and remove.
			workbook.WorkbookSet.UpdateBehaviors();
		}
		remove
		{
			CircularCellChangedRelay -= value;
			workbook.WorkbookSet.UpdateBehaviors();
		}
	}

	/// <summary>
	///  获取或设置一个值，决定是否在一个 CircularCellChanged 事件中触发和处理一个数组的所有 CircularCellChanged 事件。
	/// </summary>
	/// <value>如果要设置一个数组的所有CircularCellChanged 事件，则为 true；如果要设置每个独立的数据改变，则为 false，默认值为 false。</value>
	[FpDescription("RalraNo.CombineCircularCellChangedEvents")]
	[DefaultValue(false)]
	public bool CombineCircularCellChangedEvents
	{
		get
		{
			return combineCircularEvents;
		}
		set
		{
			combineCircularEvents = value;
		}
	}

	internal bool HasCircularCellChangedHandlers()
	{
		return circularCellChangedHandler != null;
	}

	/// <summary>
	/// Per-change form: a worksheet, two row and column pairs, and whether the cells are included.
	/// </summary>
	internal void RaiseCircularCellChanged(Worksheet worksheet, int row, int column, int row2, int column2, bool included)
	{
		circularCellChangedHandler?.Invoke(this, new CircularCellChangedEventArgs(worksheet, row, column, row2, column2, included));
	}

	/// <summary>
	/// Batched form that reports all included and excluded references in a single event.
	/// </summary>
	internal void RaiseCircularCellChangedReferences(WorksheetReference[] includedReferences, WorksheetReference[] excludedReferences)
	{
		circularCellChangedHandler?.Invoke(this, new CircularCellChangedEventArgs(includedReferences, excludedReferences));
	}

	/// <summary>
	/// 当需要查询最近使用的项的列表时发生。
	/// </summary>
	/// <remarks>
	/// <para>在 设计-时间：选择 Spread，然后单击 事件 图标 QueryRecentItems 事件添加事件处理程序。</para>
	/// <para>在 运行-时间：使用带 WithEvents 的句柄或 AddHandler （代理运行类型：<see cref="T:FarPoint.Win.Spread.RecentItemsEventHandler`1" />).</para>
	/// </remarks>
	[FpDescription("RalraNo.QueryRecentItems")]
	public event RecentItemsEventHandler<string> QueryRecentItems
	{
		add
		{
			recentItemsHandler += value;
		}
		remove
		{
			recentItemsHandler -= value;
		}
	}

	/// <summary>
	/// Returns null both when no handler is attached and when the handler leaves RecentItems null
	/// or empty. Callers therefore need only a null check.
	/// </summary>
	internal string[] GetRecentItems(RecentItemType itemType)
	{
		if (recentItemsHandler != null)
		{
			RecentItemsEventArgs<string> recentItemsEventArgs = new RecentItemsEventArgs<string>(itemType);
			recentItemsHandler(this, recentItemsEventArgs);
			string[] recentItems = recentItemsEventArgs.RecentItems;
			if (recentItems != null && recentItems.Length != 0)
			{
				return recentItems;
			}
		}
		return null;
	}

	/// <summary>
	/// 表示触发动作时发生的事件。
	/// </summary>
	/// <remarks>
	/// <para>在 设计-时间：选择 Spread，然后单击 事件 图标 ResolveAction 事件添加事件处理程序。</para>
	/// <para>在 运行-时间：使用带 WithEvents 的句柄或 AddHandler （代理运行类型：<see cref="T:System.EventHandler`1" />).</para>
	/// </remarks>
	[FpDescription("RalraNo.ResolveAction")]
	public event EventHandler<ResolveActionEventArgs> ResolveAction
	{
		add
		{
			resolveActionHandler += value;
		}
		remove
		{
			resolveActionHandler -= value;
		}
	}

	/// <summary>
	/// A handler may replace the action by setting Action on the arguments, and whatever it leaves
	/// there is returned, null included. With no handler the given action comes back unchanged.
	/// </summary>
	internal Action ApplyResolveAction(Action action, ActionType actionType)
	{
		if (resolveActionHandler != null)
		{
			ResolveActionEventArgs resolveActionEventArgs = new ResolveActionEventArgs(action, actionType);
			resolveActionHandler(this, resolveActionEventArgs);
			return resolveActionEventArgs.Action;
		}
		return action;
	}

	/// <summary>
	/// 发生在已知指定控件类型 (<see cref="T:FarPoint.Win.Spread.CustomControlType" />) 的控件需要被创建时。使用此事件处理程序可覆盖控件的创建。
	/// </summary>
	/// <remarks>
	/// <para>在 设计-时间：选择 Spread，然后单击 事件 图标 ResolveCustomControl 事件添加事件处理程序。</para>
	/// <para>在 运行-时间：使用带 WithEvents 的句柄或 AddHandler （代理运行类型：<see cref="T:System.EventHandler`1" />).</para>
	/// </remarks>
	[FpDescription("RalraNo.ResolveCustomControl")]
	public event EventHandler<ResolveCustomControlEventArgs> ResolveCustomControl
	{
		add
		{
			resolveCustomControlHandler += value;
		}
		remove
		{
			resolveCustomControlHandler -= value;
		}
	}

	internal bool HasCustomControlHandlers()
	{
		return resolveCustomControlHandler != null;
	}

	/// <summary>
	/// When a handler is attached, this method never calls creator itself. The handler gets creator
	/// and tag in the arguments, and its Control result is returned even if null. Without a
	/// handler, creator(tag) is returned, or null when creator is null.
	/// </summary>
	internal Control CreateCustomControl(CustomControlType type, ICommand command, Func<object, Control> creator, object tag = null)
	{
		if (resolveCustomControlHandler != null)
		{
			var resolveCustomControlEventArgs = new ResolveCustomControlEventArgs(type, this, command, creator, tag);
			resolveCustomControlHandler(this, resolveCustomControlEventArgs);
			return resolveCustomControlEventArgs.Control;
		}
		if (creator == null)
		{
			return null;
		}
		return creator(tag);
	}

	/// <exclude />
	[FpDescription("RalraNo.QueryAccessibilityInstance")]
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public event EventHandler<QueryAccessibleObjectValueEventArgs> QueryAccessibilityInstance
	{
		add
		{
			queryAccessibilityHandler += value;
		}
		remove
		{
			queryAccessibilityHandler -= value;
		}
	}

	/// <exclude />
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public event EventHandler<DelegateResolveEventArgs> MacroResolve
	{
		add
		{
			macroResolveHandler += value;
		}
		remove
		{
			macroResolveHandler -= value;
		}
	}

	/// <summary>
	/// The name is passed to the handler alongside the default delegate, so the handler can pick a
	/// replacement by name.
	/// </summary>
	internal Delegate ResolveDelegate(string name, Delegate func)
	{
		if (macroResolveHandler != null)
		{
			DelegateResolveEventArgs delegateResolveEventArgs = new DelegateResolveEventArgs(name, func);
			macroResolveHandler(this, delegateResolveEventArgs);
			// The handler's result replaces the default delegate. Without a handler, the default
			// delegate func is returned.
			return delegateResolveEventArgs.Delegate;
		}
		return func;
	}

	/// <summary>
	/// The setter is private, so within this file the state changes only through TryBeginEdit and
	/// TryEndEdit.
	/// </summary>
	internal Step2 EditState
	{
		get
		{
			return editMode;
		}
		private set
		{
			editMode = value;
		}
	}

	/// <summary>
	/// In Stage0 this is true only for an IRichTextEditor editing control, and in Stage2 only for
	/// an IEditorHost. Every other state gives false.
	/// </summary>
	internal bool IsEditorActive
	{
		get
		{
			switch (EditState)
			{
			case Step2.Stage0:
				return EditingControl is IRichTextEditor;
			case Step2.Stage2:
				return EditingControl is IEditorHost;
			default:
				return false;
			}
		}
	}

	/// <summary>
	/// Editing can begin only from Stage0. For example, from Stage0 TryBeginEdit(Stage1) sets
	/// Stage1, repaints the active cell and returns true. A second call then returns false and
	/// changes nothing.
	/// </summary>
	internal bool TryBeginEdit(Step2 state)
	{
		if (EditState == Step2.Stage0)
		{
			EditState = state;
			UpdateEditState(state);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Ends only when the current state equals the one given. It then resets to Stage0 and passes
	/// the ended state to UpdateEditState.
	/// </summary>
	internal bool TryEndEdit(Step2 state)
	{
		if (EditState == state)
		{
			EditState = Step2.Stage0;
			UpdateEditState(state);
			return true;
		}
		return false;
	}

	private void UpdateEditState(Step2 state)
	{
		SpreadView view = ActiveView;
		SheetView activeSheet = ActiveSheet;
		// Stage1 repaints only the 1x1 active cell. Stage3 and Stage4 fall through to the check
		// below, and every other stage returns at once.
		switch (state)
		{
		case Step2.Stage1:
			view.InvalidateCells(activeSheet.ActiveRowIndex, activeSheet.ActiveColumnIndex, 1, 1);
			return;
		default:
			return;
		case Step2.Stage3:
		case Step2.Stage4:
			break;
		}
		// This runs after EditState is assigned. Beginning Stage3 or Stage4 leaves a non-Stage0
		// state and skips the save, while ending them has reset to Stage0, so SaveHitCell runs
		// only on the end.
		if (EditState == Step2.Stage0)
		{
			view.SaveHitCell();
		}
	}

	/// <summary>
	/// 获取或设置打印页边距信息。
	/// </summary>
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public PrintMargin LastPrintMarginCustomSetting
	{
		get
		{
			return lastPrintMarginSetting;
		}
		set
		{
			lastPrintMarginSetting = value;
		}
	}

	/// <summary>
	/// Sends only the full update for the Worksheet state type.
	/// </summary>
	internal void RefreshAllStates()
	{
		if (HasUIManager())
		{
			RefreshState(StateType.Worksheet);
		}
	}

	internal void RefreshState(StateType stateType)
	{
		if (HasUIManager())
		{
			SpreadWinUIManager spreadWinUIManager = (SpreadWinUIManager)Workbook.WorkbookSet.UIManager;
			spreadWinUIManager?.RaiseStateChanged(StateEventArgs.GetFullUpdateEventArgs(stateType));
		}
	}

	/// <summary>
	/// This method does not check CanRaiseStateChanged, so the Notify callers check HasUIManager
	/// first.
	/// </summary>
	internal void NotifyUIState(StateEventArgs e)
	{
		SpreadWinUIManager spreadWinUIManager = (SpreadWinUIManager)Workbook.WorkbookSet.UIManager;
		spreadWinUIManager?.RaiseStateChanged(e);
	}

	/// <summary>
	/// True only when the workbook set exists, its UIManager is a non-null SpreadWinUIManager, and
	/// that manager reports it can raise state changes.
	/// </summary>
	internal bool HasUIManager()
	{
		WorkbookSet workbookSet = this.Workbook.WorkbookSet;
		if (workbookSet != null)
		{
			SpreadWinUIManager spreadWinUIManager = (SpreadWinUIManager)workbookSet.UIManager;
			return spreadWinUIManager != null && spreadWinUIManager.CanRaiseStateChanged();
		}
		return false;
	}

	/// <summary>
	/// Marks only DataChanged on fresh shape state arguments.
	/// </summary>
	internal void NotifyShapeDataChanged()
	{
		if (HasUIManager())
		{
			ShapeStateEventArgs shapeStateEventArgs = new ShapeStateEventArgs();
			shapeStateEventArgs.DataChanged = true;
			NotifyUIState(shapeStateEventArgs);
		}
	}

	internal void NotifyCellDataChanged()
	{
		if (HasUIManager())
		{
			CellStateEventArgs cellStateEventArgs = new CellStateEventArgs();
			cellStateEventArgs.DataChanged = true;
			NotifyUIState(cellStateEventArgs);
		}
	}

	/// <summary>
	/// Flags only Viewport on fresh worksheet state arguments.
	/// </summary>
	internal void NotifyViewportChanged()
	{
		if (HasUIManager())
		{
			WorksheetStateEventArgs worksheetStateEventArgs = new WorksheetStateEventArgs();
			worksheetStateEventArgs.Viewport = true;
			SpreadWinUIManager spreadWinUIManager = Workbook.WorkbookSet.UIManager as SpreadWinUIManager;
			spreadWinUIManager?.RaiseStateChanged(worksheetStateEventArgs);
		}
	}

	internal void NotifyActiveCellChanged()
	{
		if (HasUIManager())
		{
			CellStateEventArgs cellStateEventArgs = new CellStateEventArgs();
			cellStateEventArgs.Combine(StateEventArgs.GetFullUpdateEventArgs(StateType.Cell));
			cellStateEventArgs.ActiveCellChanged = false;
			SpreadWinUIManager spreadWinUIManager = Workbook.WorkbookSet.UIManager as SpreadWinUIManager;
			spreadWinUIManager?.RaiseStateChanged(cellStateEventArgs);
		}
	}

	/// <summary>
	/// Flags only Sparkline on fresh cell state arguments.
	/// </summary>
	internal void NotifySparklineChanged()
	{
		if (HasUIManager())
		{
			CellStateEventArgs cellStateEventArgs = new CellStateEventArgs();
			cellStateEventArgs.Sparkline = true;
			SpreadWinUIManager spreadWinUIManager = Workbook.WorkbookSet.UIManager as SpreadWinUIManager;
			spreadWinUIManager?.RaiseStateChanged(cellStateEventArgs);
		}
	}

	internal void NotifyCellFullUpdate()
	{
		if (HasUIManager())
		{
			// The cast requires GetFullUpdateEventArgs(StateType.Cell) to return
			// CellStateEventArgs. Those arguments are sent as returned, without further flags.
			CellStateEventArgs cellStateEventArgs = (CellStateEventArgs)StateEventArgs.GetFullUpdateEventArgs(StateType.Cell);
			SpreadWinUIManager spreadWinUIManager = Workbook.WorkbookSet.UIManager as SpreadWinUIManager;
			spreadWinUIManager?.RaiseStateChanged(cellStateEventArgs);
		}
	}

	/// <summary>
	/// 根据指定的文本设置 SpreadToolTip 控件的显示文本。
	/// </summary>
	/// <param name="toolTip"><see cref="T:FarPoint.Win.Spread.SpreadToolTip" /> 控件。</param>
	/// <param name="text">与 SpreadToolTip 控件关联的文本。</param>
	public void SetToolTip(SpreadToolTip toolTip, string text)
	{
		// A null text removes the entry. An empty string still stores the key but with a null
		// value, so TryGetToolTip then returns true with null. Setting text again for the same
		// tooltip overwrites the old value.
		if (text == null)
		{
			RemoveToolTip(toolTip);
			return;
		}
		if (toolTips == null)
		{
			toolTips = new Dictionary<SpreadToolTip, object>();
		}
		toolTips[toolTip] = text.Length == 0 ? null : text;
	}

	/// <summary>
	/// 根据指定的文本设置 SpreadToolTip 控件的显示文本。
	/// </summary>
	/// <param name="toolTip"><see cref="T:FarPoint.Win.Spread.SpreadToolTip" /> 控件。</param>
	/// <param name="text">与 SpreadToolTip 控件关联的 RichText。</param>
	public void SetToolTip(SpreadToolTip toolTip, RichText text)
	{
		// Same rules as the string overload; a RichText whose Length is 0 is stored as null.
		if (text == null)
		{
			RemoveToolTip(toolTip);
			return;
		}
		if (toolTips == null)
		{
			toolTips = new Dictionary<SpreadToolTip, object>();
		}
		toolTips[toolTip] = text.Length == 0 ? null : text;
	}

	private void RemoveToolTip(SpreadToolTip toolTip)
	{
		toolTips?.Remove(toolTip);
	}

	/// <summary>
	/// Returns false with a null value when the dictionary was never created or holds no entry for
	/// this tooltip.
	/// </summary>
	internal bool TryGetToolTip(SpreadToolTip toolTip, out object value)
	{
		if (toolTips != null)
		{
			return toolTips.TryGetValue(toolTip, out value);
		}
		value = null;
		return false;
	}

	/// <summary>
	/// When user formulas are not allowed, the StartEditingFormula action is dropped by returning
	/// null. Every other action passes through unchanged.
	/// </summary>
	internal object FilterAction(object action)
	{
		if (!AllowUserFormulasInternal && action == SpreadActions.StartEditingFormula)
		{
			return null;
		}
		return action;
	}

	private void RefreshStatusBar()
	{
		statusBar.RecalculateElements();
	}

	private void ResetSpreadView()
	{
		// The status bar is recalculated only while it is shown; all layouts are then reset with
		// false.
		if (showStatusBar)
		{
			statusBar.RecalculateElements();
		}
		spreadView.ResetAllLayouts(false);
	}
}
