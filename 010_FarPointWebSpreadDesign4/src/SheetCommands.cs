/*
 * Designer commands that act on a sheet: each is registered under a command name by its attribute
 * and runs against the Target sheet and the Root designer node. Most of them open a modal editor
 * owned by the designer's main form. Every command here is enabled only while the sheet's Parent
 * is null, on top of the base check. The settings command keeps one static dialog alive between
 * runs. The freeze pair set or clear the frozen row and column counts and then call
 * Util.UpdateSpread.
 */
using System;
using System.Web.UI;
using System.Windows.Forms;
using FarPoint.Web.Spread;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread.Design4
{
	[global::FarPoint.Web.Spread.Design4.Command("SheetView.Header", NotifyTargetChangedToManager = true)]
	class HeaderCommand : Command
	{
		public override void Execute(params object[] parameter)
		{
			// The editor is disposed when the using block ends; Owner is set only while the modal
			// dialog runs and is cleared before disposal.
			using (HeaderDesignForm form = new HeaderDesignForm(Root))
			{
				form.Owner = Util.GetMainForm(Root);
				form.ShowDialog();
				form.Owner = null;
			}
		}

		public override bool CanExecute
		{
			get
			{
				// A sheet with a Parent leaves the command disabled, whatever the base check
				// returns.
				return base.CanExecute && ((SheetView)Target).Parent == null;
			}
		}
	}

	[global::FarPoint.Web.Spread.Design4.Command("SheetView.SheetSkin", NotifyTargetChangedToManager = true)]
	class SheetSkinCommand : Command
	{
		public override void Execute(params object[] parameter)
		{
			using (SheetSkinEditor form = new SheetSkinEditor(Root))
			{
				form.Owner = Util.GetMainForm(Root);
				form.ShowDialog();
				form.Owner = null;
			}
		}

		public override bool CanExecute
		{
			get
			{
				return base.CanExecute && ((SheetView)Target).Parent == null;
			}
		}
	}

	[global::FarPoint.Web.Spread.Design4.Command("SheetView.AltRow", NotifyTargetChangedToManager = true)]
	class AltRowCommand : Command
	{
		public override void Execute(params object[] parameter)
		{
			using (AltRowEditor form = new AltRowEditor(Root))
			{
				form.Owner = Util.GetMainForm(Root);
				form.ShowDialog();
				form.Owner = null;
			}
		}

		public override bool CanExecute
		{
			get
			{
				return base.CanExecute && ((SheetView)Target).Parent == null;
			}
		}
	}

	[global::FarPoint.Web.Spread.Design4.Command("SheetView.Settings", NotifyTargetChangedToManager = true)]
	class SheetViewSettingsCommand : Command
	{
		/// <summary>
		/// Shared by all instances of this command: later runs reuse the dialog until it has been
		/// disposed, and Owner is set only when it is created.
		/// </summary>
		static SheetViewSettings s_form;

		public override void Execute(params object[] parameter)
		{
			if (s_form == null || s_form.IsDisposed)
			{
				s_form = new SheetViewSettings(Root);
				s_form.Owner = Util.GetMainForm(Root);
			}
			// ShowDialog is modal, so Execute returns only after the dialog closes. Closing a
			// modal form does not dispose it, which lets the next run show the same instance.
			s_form.ShowDialog();
		}

		public override bool CanExecute
		{
			get
			{
				return base.CanExecute && ((SheetView)Target).Parent == null;
			}
		}
	}

	[global::FarPoint.Web.Spread.Design4.Command("SheetView.RowTemplate", NotifyTargetChangedToManager = true)]
	class RowTemplateCommand : Command
	{
		public override void Execute(params object[] parameter)
		{
			using (RowTemplateEditor form = new RowTemplateEditor(Root))
			{
				form.Owner = Util.GetMainForm(Root);
				form.ShowDialog();
				form.Owner = null;
			}
		}

		public override bool CanExecute
		{
			get
			{
				return base.CanExecute && ((SheetView)Target).Parent == null;
			}
		}
	}

	[global::FarPoint.Web.Spread.Design4.Command("SheetView.Freeze", NotifyTargetChangedToManager = true)]
	class FreezeCommand : Command
	{
		public override bool CanExecute
		{
			get
			{
				SheetView sheet = (SheetView)Target;
				// Freezing is offered only while nothing is frozen, so it never moves an existing
				// freeze; UnFreeze below is its complement.
				return base.CanExecute && sheet.Parent == null
					&& sheet.FrozenRowCount == 0 && sheet.FrozenColumnCount == 0;
			}
		}

		public override void Execute(params object[] parameter)
		{
			// The active cell sets the split. For example, an active cell at row 3, column 2 gives
			// FrozenRowCount 3 and FrozenColumnCount 2, which freezes everything above and to the
			// left of it.
			Range range = Util.GetValue<Range>(Root, "ClientActiveCell");
			((SheetView)Target).FrozenColumnCount = range.Col;
			((SheetView)Target).FrozenRowCount = range.Row;
			// Runs after both counts are set, so one update carries both changes.
			Util.UpdateSpread(Root);
		}
	}

	[global::FarPoint.Web.Spread.Design4.Command("SheetView.UnFreeze", NotifyTargetChangedToManager = true)]
	class UnFreezeCommand : Command
	{
		public override bool CanExecute
		{
			get
			{
				SheetView sheet = (SheetView)Target;
				// Enabled when either count is positive, so a freeze of only rows or only columns
				// can still be undone.
				return base.CanExecute && sheet.Parent == null
					&& (sheet.FrozenRowCount > 0 || sheet.FrozenColumnCount > 0);
			}
		}

		public override void Execute(params object[] parameter)
		{
			((SheetView)Target).FrozenColumnCount = 0;
			((SheetView)Target).FrozenRowCount = 0;
			Util.UpdateSpread(Root);
		}
	}

	[global::FarPoint.Web.Spread.Design4.Command("SheetView.Columns", NotifyTargetChangedToManager = true)]
	class RalraNoColumnsCommand : Command
	{
		public override void Execute(params object[] parameter)
		{
			using (MiniDesigner form = new MiniDesigner(Root))
			{
				form.Owner = Util.GetMainForm(Root);
				form.ShowDialog();
				form.Owner = null;
			}
		}

		public override bool CanExecute
		{
			get
			{
				return base.CanExecute && ((SheetView)Target).Parent == null;
			}
		}
	}
}
