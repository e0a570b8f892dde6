// Stand-in for the DevExpress WinForms controls (not served by NuGet), written from the program's calls: DevExpress.XtraEditors (+ .Repository, .Controls) and DevExpress.XtraGrid.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraEditors
{
	public static class XtraMessageBox
	{
		// Test hook: when set, it answers (text, caption, buttons) in place of a shown box.
		public static System.Func<string, string, MessageBoxButtons, DialogResult> Answer;
		/// <summary>
		/// Every box here is either the Answer hook's reply or the standard WinForms MessageBox,
		/// not the skinned dialog that the real XtraMessageBox draws.
		/// </summary>
		static DialogResult Ask(IWin32Window owner, string text, string caption = "", MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.None) => Answer?.Invoke(text, caption, buttons) ?? MessageBox.Show(owner, text, caption, buttons, icon);
		public static DialogResult Show(string text) => Ask(null, text);
		public static DialogResult Show(string text, string caption) => Ask(null, text, caption);
		public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => Ask(null, text, caption, buttons, icon);
		public static DialogResult Show(IWin32Window owner, string text) => Ask(owner, text);
		public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => Ask(owner, text, caption, buttons, icon);
	}

	public class FormIconOptions
	{
		readonly Form form; Icon icon;
		public FormIconOptions(Form form) { this.form = form; }
		public Icon Icon { get => icon; set { icon = value; if (value != null) form.Icon = value; } }
	}
}

namespace DevExpress.XtraEditors.Controls
{
	public enum BorderStyles { Default, NoBorder, Simple, Flat, Style3D }
}

namespace DevExpress.XtraEditors.Repository
{
	public class RepositoryItem : Component, ISupportInitialize
	{
		public string Name { get; set; }
		public bool AllowFocused { get; set; } = true;
		public Controls.BorderStyles BorderStyle { get; set; }
		public void BeginInit() { }
		public void EndInit() { }
	}
	public class RepositoryItemPictureEdit : RepositoryItem { }
}

namespace DevExpress.XtraGrid
{
	public class GridControl : UserControl
	{
		internal readonly DataGridView Grid = new DataGridView { Dock = DockStyle.Fill };
		/// <summary>
		/// The grid is a plain DataGridView with one fixed view, while in DevExpress MainView can
		/// be assigned and the grid draws through it.
		/// </summary>
		public GridControl() { Controls.Add(Grid); MainView = new BaseView(this); }
		public BaseView MainView { get; }
		public BaseView FocusedView => MainView;
	}
}

namespace DevExpress.XtraGrid.Views.Base
{
	public class BaseView
	{
		readonly GridControl grid;
		public BaseView(GridControl grid) { this.grid = grid; }
		public bool IsEditing => grid.Grid.IsCurrentCellInEditMode;
		public void CloseEditor() => grid.Grid.EndEdit();
	}
}
