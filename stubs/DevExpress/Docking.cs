// Stand-in for the DevExpress WinForms controls (not served by NuGet), written from the program's calls: DevExpress.XtraBars.Docking.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DevExpress.Utils.Menu;

namespace DevExpress.XtraBars.Docking
{
	public enum DockingStyle { Float, Top, Bottom, Left, Right, Fill }

	public class ControlContainer : Panel { }

	public class DockPanelEventArgs : EventArgs
	{
		public DockPanelEventArgs(DockPanel panel) { Panel = panel; }
		public DockPanel Panel { get; }
	}
	public delegate void DockPanelEventHandler(object sender, DockPanelEventArgs e);

	public class DockPanelCancelEventArgs : DockPanelEventArgs
	{
		public DockPanelCancelEventArgs(DockPanel panel) : base(panel) { }
		public bool Cancel { get; set; }
	}

	public class ActivePanelChangedEventArgs : DockPanelEventArgs
	{
		public ActivePanelChangedEventArgs(DockPanel panel, DockPanel oldPanel) : base(panel) { OldPanel = oldPanel; }
		public DockPanel OldPanel { get; }
	}
	public delegate void ActivePanelChangedEventHandler(object sender, ActivePanelChangedEventArgs e);

	public class PopupMenuShowingEventArgs : EventArgs
	{
		public PopupMenuShowingEventArgs(DXPopupMenu menu, object control, DockPanel panel) { Menu = menu; Control = control; Panel = panel; }
		public DXPopupMenu Menu { get; }
		public object Control { get; }
		public DockPanel Panel { get; }
	}
	public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

	public class DockPanelCollection : IEnumerable<DockPanel>
	{
		readonly DockManager manager; readonly bool root;
		internal DockPanelCollection(DockManager manager, bool root) { this.manager = manager; this.root = root; }
		List<DockPanel> Items => manager.Ordered().Where(p => !root || p.Page == null).ToList();
		public int Count => Items.Count;
		public DockPanel this[int index] => Items[index];
		public void Add(DockPanel panel) => manager.Register(panel);
		public void AddRange(DockPanel[] panels) { foreach (var p in panels) Add(p); }
		public IEnumerator<DockPanel> GetEnumerator() => Items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	/// <summary>
	/// Unlike DevExpress, where a Float panel opens in its own floating window, this stub treats
	/// Float like Fill. Such panels become tabs of one TabControl that fills the form.
	/// </summary>
	public class DockManager : Component, ISupportInitialize
	{
		static readonly ConditionalWeakTable<Control, DockManager> forms = new ConditionalWeakTable<Control, DockManager>();
		internal static DockManager For(Control c) => c != null && forms.TryGetValue(c, out var m) ? m : null;
		internal readonly List<DockPanel> List = new List<DockPanel>();
		readonly TabControl host = new TabControl { Dock = DockStyle.Fill };
		Control form; DockPanel active; int init, count;

		public DockManager()
		{
			RootPanels = new DockPanelCollection(this, true);
			host.SelectedIndexChanged += (s, e) => { if (host.SelectedTab?.Tag is DockPanel p) ActivePanel = p; };
			host.MouseUp += (s, e) =>
			{
				for (int i = 0; i < host.TabCount; i++)
					if (host.GetTabRect(i).Contains(e.Location) && host.TabPages[i].Tag is DockPanel p)
					{
						if (e.Button == MouseButtons.Right) ShowMenu(p, host, e.Location);
					}
			};
		}
		public DockManager(IContainer container) : this() { container?.Add(this); }

		public Control Form
		{
			get => form;
			set
			{
				if (form != null) { forms.Remove(form); form.Controls.Remove(host); }
				form = value;
				if (value == null) return;
				forms.Add(value, this);
				value.Controls.Add(host);
				host.BringToFront();
				if (value is Form f) f.Load += (s, e) => Arrange();
			}
		}
		public DockPanelCollection Panels => new DockPanelCollection(this, false);
		public DockPanelCollection RootPanels { get; }
		public List<string> TopZIndexControls { get; } = new List<string>();
		public DockPanel ActivePanel
		{
			get => active;
			set
			{
				if (value?.Page != null && host.SelectedTab != value.Page) host.SelectedTab = value.Page;
				if (value == active) return;
				var old = active; active = value;
				ActivePanelChanged?.Invoke(this, new ActivePanelChangedEventArgs(value, old));
			}
		}
		public event ActivePanelChangedEventHandler ActivePanelChanged;
		public event DockPanelEventHandler ClosedPanel;
		public event DockPanelEventHandler RegisterDockPanel;
		public event PopupMenuShowingEventHandler PopupMenuShowing;

		public DockPanel AddPanel(DockingStyle dock)
		{
			var p = Create(dock);
			RegisterDockPanel?.Invoke(this, new DockPanelEventArgs(p));
			ActivePanel = p;
			return p;
		}
		public void BeginInit() { init++; }
		public void EndInit() { if (--init > 0) return; init = 0; foreach (var p in List.ToList()) Place(p); }

		internal DockPanel Create(DockingStyle dock)
		{
			string name;
			do name = "dockPanel" + (++count); while (List.Any(q => q.Name == name));
			var p = new DockPanel { Name = name, Size = new Size(200, 200) };
			p.Controls.Add(new ControlContainer { Name = p.Name + "_Container" });
			p.SetDock(dock);
			Register(p);
			return p;
		}
		internal void Register(DockPanel p)
		{
			p.Manager = this;
			if (!List.Contains(p)) List.Add(p);
			Place(p);
		}
		internal IEnumerable<DockPanel> Ordered() =>
			List.Where(p => p.Page == null).Concat(host.TabPages.Cast<TabPage>().Select(t => t.Tag as DockPanel).Where(p => p != null && List.Contains(p)));

		internal void Place(DockPanel p)
		{
			if (form == null || init > 0 || !List.Contains(p)) { p.ApplyDock(); return; }
			if (p.Dock == DockingStyle.Fill || p.Dock == DockingStyle.Float)
			{
				if (p.Page == null)
				{
					p.Parent?.Controls.Remove(p);
					p.Page = new TabPage(p.Text) { Tag = p };
					host.TabPages.Add(p.Page);
					p.Page.Controls.Add(p);
				}
			}
			else
			{
				if (p.Page != null) RemovePage(p);
				if (p.Parent != form) form.Controls.Add(p);
			}
			p.ApplyDock();
			Arrange();
		}
		internal void MoveTab(DockPanel p, int index)
		{
			if (p.Page == null) return;
			host.TabPages.Remove(p.Page);
			host.TabPages.Insert(Math.Min(index, host.TabCount), p.Page);
		}
		void RemovePage(DockPanel p)
		{
			var t = p.Page; p.Page = null;
			t.Controls.Remove(p);
			host.TabPages.Remove(t);
			t.Dispose();
		}
		internal void Arrange()
		{
			if (form == null) return;
			foreach (var p in List) if (p.Page == null && p.Parent == form) p.BringToFront();
			host.BringToFront();
		}
		internal void Close(DockPanel p)
		{
			if (p.Page != null) RemovePage(p); else p.Parent?.Controls.Remove(p);
			List.Remove(p);
			if (active == p) ActivePanel = host.SelectedTab?.Tag as DockPanel;
			ClosedPanel?.Invoke(this, new DockPanelEventArgs(p));
		}
		internal void ShowMenu(DockPanel p, Control c, Point pt)
		{
			var menu = new DXPopupMenu();
			menu.Items.Add(new DXMenuItem("Close", (s, e) => p.Close()));
			var a = new PopupMenuShowingEventArgs(menu, this, p);
			PopupMenuShowing?.Invoke(this, a);
			if (menu.Items.Count > 0) menu.ShowPopup(c, pt);
		}
	}

	/// <summary>
	/// Docked Left or Right, a panel can be resized by dragging its inner edge. Top and Bottom
	/// panels get no grip here, while DevExpress lets docked panels on every side be resized.
	/// </summary>
	public class DockPanel : Panel
	{
		const int Cap = 22, Edge = 5;
		DockingStyle dock = DockingStyle.Float;
		internal DockManager Manager;
		internal TabPage Page;
		int? drag;

		public DockPanel() { SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true); }
		public Guid ID { get; set; } = Guid.NewGuid();
		public Size OriginalSize { get; set; }
		public ControlContainer ControlContainer => Controls.OfType<ControlContainer>().FirstOrDefault();
		public new DockingStyle Dock { get => dock; set { dock = value; if (Manager != null) Manager.Place(this); else ApplyDock(); } }
		public void Close() { if (Manager != null) Manager.Close(this); else Parent?.Controls.Remove(this); }

		internal void SetDock(DockingStyle d) => dock = d;
		internal void ApplyDock()
		{
			bool tab = Page != null || dock == DockingStyle.Fill || dock == DockingStyle.Float;
			base.Dock = tab ? DockStyle.Fill : (DockStyle)Enum.Parse(typeof(DockStyle), dock.ToString());
			Padding = tab ? Padding.Empty : new Padding(dock == DockingStyle.Right ? Edge : 0, Cap, dock == DockingStyle.Left ? Edge : 0, 0);
			Invalidate();
		}
		bool Edged => Page == null && base.Dock != DockStyle.Fill;
		Rectangle CaptionRect => new Rectangle(Padding.Left, 0, Width - Padding.Horizontal, Cap);
		Rectangle CloseRect => new Rectangle(CaptionRect.Right - Cap, 0, Cap, Cap);
		Rectangle Grip => !Edged ? Rectangle.Empty : dock == DockingStyle.Left ? new Rectangle(Width - Edge, 0, Edge, Height) : dock == DockingStyle.Right ? new Rectangle(0, 0, Edge, Height) : Rectangle.Empty;

		protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); if (Page != null) Page.Text = Text; Invalidate(); }
		protected override void OnControlAdded(ControlEventArgs e) { base.OnControlAdded(e); if (e.Control is ControlContainer) e.Control.Dock = DockStyle.Fill; }
		protected override void OnEnter(EventArgs e) { base.OnEnter(e); if (Manager != null) Manager.ActivePanel = this; }
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (!Edged) return;
			var r = CaptionRect;
			e.Graphics.FillRectangle(SystemBrushes.ActiveCaption, r);
			TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(r.X + 4, 0, r.Width - Cap - 4, Cap), SystemColors.ActiveCaptionText, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
			TextRenderer.DrawText(e.Graphics, "\u00d7", Font, CloseRect, SystemColors.ActiveCaptionText, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
			e.Graphics.FillRectangle(SystemBrushes.ControlDark, Grip);
		}
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left && Grip.Contains(e.Location)) { drag = Cursor.Position.X - Width * (dock == DockingStyle.Left ? 1 : -1); Capture = true; }
		}
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (drag == null) Cursor = Grip.Contains(e.Location) ? Cursors.VSplit : Cursors.Default;
			else Width = Math.Max(40, (Cursor.Position.X - drag.Value) * (dock == DockingStyle.Left ? 1 : -1));
		}
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (drag != null) { drag = null; Capture = false; }
			else if (Edged && CaptionRect.Contains(e.Location))
			{
				if (e.Button == MouseButtons.Right) Manager?.ShowMenu(this, this, e.Location);
				else if (e.Button == MouseButtons.Left && CloseRect.Contains(e.Location)) Close();
			}
		}
	}
}
