// Stand-in for the DevExpress WinForms controls (not served by NuGet), written from the program's calls: DevExpress.XtraBars and .Ribbon.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Svg;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
	public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }
	public enum BarItemLinkAlignment { Default, Left, Right }
	public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

	public class ItemClickEventArgs : EventArgs
	{
		public ItemClickEventArgs(BarItem item, BarItemLink link, MouseButtons button = MouseButtons.Left) { Item = item; Link = link; Button = button; }
		public BarItem Item { get; }
		public BarItemLink Link { get; }
		public MouseButtons Button { get; }
	}

	public class BarItemImageOptions
	{
		internal Action Changed;
		Image image, large; int index = -1, largeIndex = -1; SvgImage svg;
		void C() => Changed?.Invoke();
		public Image Image { get => image; set { image = value; C(); } }
		public Image LargeImage { get => large; set { large = value; C(); } }
		public int ImageIndex { get => index; set { index = value; C(); } }
		public int LargeImageIndex { get => largeIndex; set { largeIndex = value; C(); } }
		public SvgImage SvgImage { get => svg; set { svg = value; C(); } }
	}

	public class BarItemLink
	{
		public BarItemLink(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
		public BarItem Item { get; }
		public bool BeginGroup { get; set; }
	}

	public class BarItemLinkCollection : DXCollection<BarItemLink>
	{
		public BarItemLinkCollection(Action changed = null) : base(null, changed) { }
		public BarItemLink Add(BarItem item, bool beginGroup = false) { var l = new BarItemLink(item, beginGroup); Add(l); return l; }
	}

	public class LinkPersistInfo
	{
		public LinkPersistInfo(BarItem item, bool beginGroup = false) { Item = item; BeginGroup = beginGroup; }
		public BarItem Item { get; }
		public bool BeginGroup { get; }
	}

	public class BarItem : Component
	{
		string caption = ""; bool enabled = true; BarItemVisibility visibility;
		internal RibbonControl Ribbon;
		readonly List<ToolStripItem> views = new List<ToolStripItem>();
		public BarItem() { ImageOptions = new BarItemImageOptions { Changed = Update }; }
		public string Caption { get => caption; set { caption = value ?? ""; Update(); } }
		public bool Enabled { get => enabled; set { enabled = value; Update(); } }
		public BarItemVisibility Visibility { get => visibility; set { visibility = value; Update(); } }
		public BarItemImageOptions ImageOptions { get; }
		public int Id { get; set; }
		public string Name { get; set; }
		public object Tag { get; set; }
		public string Hint { get; set; }
		public string Description { get; set; }
		public Guid CategoryGuid { get; set; }
		public BarItemLinkAlignment Alignment { get; set; }
		public RibbonItemStyles RibbonStyle { get; set; }
		public event ItemClickEventHandler ItemClick, ItemPress;

		public void PerformClick() => Click(null);
		void Click(BarItemLink link)
		{
			var e = new ItemClickEventArgs(this, link);
			ItemPress?.Invoke(this, e);
			ItemClick?.Invoke(this, e);
		}
		protected void Update()
		{
			views.RemoveAll(v => v.IsDisposed);
			foreach (var v in views.ToArray()) { Apply(v); v.Owner?.Parent?.PerformLayout(); }
		}
		internal virtual ToolStripItem CreateView(bool menu) => menu ? new ToolStripMenuItem() : (ToolStripItem)new ToolStripButton();
		internal virtual void Apply(ToolStripItem v)
		{
			bool large = v.TextImageRelation == TextImageRelation.ImageAboveText;
			var o = ImageOptions;
			v.Text = Caption; v.Enabled = Enabled; v.ToolTipText = Hint;
			v.Available = Visibility != BarItemVisibility.Never;
			if (!(v.Owner is ToolStripDropDown)) v.Alignment = Alignment == BarItemLinkAlignment.Right ? ToolStripItemAlignment.Right : ToolStripItemAlignment.Left;
			v.Image = (large ? o.LargeImage ?? Ribbon?.LargeImages?[o.LargeImageIndex] : null) ?? o.Image ?? Ribbon?.Images?[o.ImageIndex];
			v.DisplayStyle = v.Image == null ? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.ImageAndText;
			v.AutoSize = !large || v.Image == null;
			if (!v.AutoSize) v.Size = new Size(Math.Max(48, TextRenderer.MeasureText(Caption, v.Font).Width + 10), 56);
		}
		ToolStripItem View(BarItemLink link, RibbonControl ribbon, bool menu, bool large)
		{
			Ribbon = ribbon ?? Ribbon;
			var v = CreateView(menu);
			v.Tag = link; v.AutoToolTip = false;
			bool big = !menu && large && RibbonStyle != RibbonItemStyles.SmallWithText && RibbonStyle != RibbonItemStyles.SmallWithoutText;
			if (!menu) v.TextImageRelation = big ? TextImageRelation.ImageAboveText : TextImageRelation.ImageBeforeText;
			if (!big) v.ImageScaling = ToolStripItemImageScaling.None;
			if (!(this is BarSubItem || this is BarStaticItem)) v.Click += (s, e) => Click(link);
			views.Add(v);
			Apply(v);
			return v;
		}
		internal static void AddLinks(ToolStripItemCollection target, IEnumerable<BarItemLink> links, RibbonControl ribbon, bool menu, bool large)
		{
			var old = target.Cast<ToolStripItem>().ToList();
			target.Clear();
			old.ForEach(o => o.Dispose());
			foreach (var l in links.Where(l => l.Item != null).ToList())
			{
				if (l.BeginGroup && target.Count > 0) target.Add(new ToolStripSeparator());
				target.Add(l.Item.View(l, ribbon, menu, large));
			}
		}
	}

	public class BarButtonItem : BarItem { public object DropDownControl { get; set; } }
	public class BarButtonGroup : BarItem { }
	public class BarStaticItem : BarItem { internal override ToolStripItem CreateView(bool menu) => new ToolStripLabel(); }

	/// <summary>
	/// Unlike DevExpress, where a BarEditItem hosts the in-place editor its Edit repository item
	/// describes, this stub ignores Edit and CanOpenEdit. It only shows EditValue, as text or as an
	/// image scaled down to fit EditWidth by 20 pixels.
	/// </summary>
	public class BarEditItem : BarItem
	{
		object value;
		public RepositoryItem Edit { get; set; }
		public bool CanOpenEdit { get; set; }
		public int EditWidth { get; set; } = 100;
		public object EditValue { get => value; set { this.value = value; Update(); } }
		internal override ToolStripItem CreateView(bool menu) => new ToolStripLabel();
		internal override void Apply(ToolStripItem v)
		{
			base.Apply(v);
			v.AutoSize = false; v.Size = new Size(EditWidth, 20);
			if (value is Image img)
			{
				double f = Math.Min(1.0, Math.Min((double)EditWidth / img.Width, 20.0 / img.Height));
				v.Image = new Bitmap(img, Math.Max(1, (int)(img.Width * f)), Math.Max(1, (int)(img.Height * f)));
				v.DisplayStyle = ToolStripItemDisplayStyle.Image;
			}
			else if (value != null) v.Text = value.ToString();
		}
	}

	public class BarSubItem : BarItem
	{
		public BarSubItem()
		{
			ItemLinks = new BarItemLinkCollection(Update);
			LinksPersistInfo = new DXCollection<LinkPersistInfo>(i => ItemLinks.Add(i.Item, i.BeginGroup), null);
		}
		public BarItemLinkCollection ItemLinks { get; }
		public DXCollection<LinkPersistInfo> LinksPersistInfo { get; }
		public BarItemLink AddItem(BarItem item) => ItemLinks.Add(item);
		internal override ToolStripItem CreateView(bool menu)
		{
			var v = menu ? new ToolStripMenuItem() : (ToolStripDropDownItem)new ToolStripDropDownButton();
			v.DropDownOpening += (s, e) => Fill(v);
			return v;
		}
		internal override void Apply(ToolStripItem v) { base.Apply(v); Fill((ToolStripDropDownItem)v); }
		void Fill(ToolStripDropDownItem v) => AddLinks(v.DropDownItems, ItemLinks, Ribbon, true, false);
	}

	public class PopupMenu : Component, ISupportInitialize
	{
		public PopupMenu(IContainer container = null) { container?.Add(this); }
		public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
		public string Name { get; set; }
		public RibbonControl Ribbon { get; set; }
		public void BeginInit() { }
		public void EndInit() { }
	}

	/// <summary>
	/// Unlike DevExpress, where this control holds the bars of the BarManager given as Manager,
	/// this stub is an empty control that only stores Manager.
	/// </summary>
	public class StandaloneBarDockControl : Control { public object Manager { get; set; } }
}

namespace DevExpress.XtraBars.Ribbon
{
	[Flags] public enum RibbonItemStyles { Default = 0, Large = 1, SmallWithText = 2, SmallWithoutText = 4, All = 7 }

	/// <summary>
	/// Ribbon and StatusBar are only stored. Unlike the DevExpress RibbonForm, which paints its
	/// ribbon into the title bar, this is a plain Form, and a ribbon appears only where it is added
	/// as an ordinary control.
	/// </summary>
	public class RibbonForm : Form
	{
		public RibbonForm() { IconOptions = new FormIconOptions(this); }
		public RibbonControl Ribbon { get; set; }
		public RibbonStatusBar StatusBar { get; set; }
		public FormIconOptions IconOptions { get; }
		protected virtual void OnShowMdiChildCaptionInParentTitle() { }
	}

	public class RibbonPage : Component
	{
		string text = "";
		internal RibbonControl Ribbon;
		public RibbonPage() { Groups = new DXCollection<RibbonPageGroup>(g => g.Page = this, () => Ribbon?.Changed()); }
		public string Text { get => text; set { text = value ?? ""; Ribbon?.Changed(); } }
		public string Name { get; set; }
		public DXCollection<RibbonPageGroup> Groups { get; }
	}

	public class RibbonPageGroup : Component
	{
		string text = "";
		internal RibbonPage Page;
		public RibbonPageGroup() { ItemLinks = new BarItemLinkCollection(() => Page?.Ribbon?.Changed()); }
		public string Text { get => text; set { text = value ?? ""; Page?.Ribbon?.Changed(); } }
		public string Name { get; set; }
		public BarItemLinkCollection ItemLinks { get; }
	}

	/// <summary>
	/// Unlike the DevExpress ribbon with its own painted pages and groups, this stub shows pages as
	/// a WinForms TabControl whose groups are ToolStrips. It rebuilds them whole on every change
	/// and places a plain coloured application button beside them.
	/// </summary>
	public class RibbonControl : Control, ISupportInitialize
	{
		readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };
		readonly AppButton app;
		int init;
		public RibbonControl()
		{
			Dock = DockStyle.Top;
			Pages = new DXCollection<RibbonPage>(p => p.Ribbon = this, Changed);
			Items = new DXCollection<BarItem>(i => i.Ribbon = this, null);
			app = new AppButton(this) { Dock = DockStyle.Left, Width = 56 };
			ApplicationButtonImageOptions = new BarItemImageOptions { Changed = app.Invalidate };
			Controls.Add(tabs);
			Controls.Add(app);
		}
		public DXCollection<RibbonPage> Pages { get; }
		public DXCollection<BarItem> Items { get; }
		public DXCollection<RepositoryItem> RepositoryItems { get; } = new DXCollection<RepositoryItem>();
		public BarItem ExpandCollapseItem { get; } = new BarButtonItem();
		public BarItem SearchEditItem { get; } = new BarEditItem();
		public BarItemImageOptions ApplicationButtonImageOptions { get; }
		public string ApplicationButtonText { get; set; }
		public ImageCollection Images { get; set; }
		public ImageCollection LargeImages { get; set; }
		public RibbonStatusBar StatusBar { get; set; }
		public int MaxItemId { get; set; }
		public DefaultBoolean TransparentEditorsMode { get; set; }
		public event EventHandler ApplicationButtonDoubleClick;

		/// <summary>
		/// Height is always forced to 112 pixels here, whereas the DevExpress ribbon sets its own
		/// height from its content.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) => base.SetBoundsCore(x, y, width, 112, specified);
		public void BeginInit() => init++;
		public void EndInit() { init = Math.Max(0, init - 1); Changed(); }
		internal void Changed()
		{
			if (init > 0) return;
			int sel = tabs.SelectedIndex;
			var old = tabs.TabPages.Cast<TabPage>().ToList();
			tabs.TabPages.Clear();
			old.ForEach(t => t.Dispose());
			foreach (var p in Pages)
			{
				var flow = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false, AutoScroll = true };
				foreach (var g in p.Groups) flow.Controls.Add(new GroupView(g, this));
				var tp = new TabPage(p.Text);
				tp.Controls.Add(flow);
				tabs.TabPages.Add(tp);
			}
			if (sel >= 0 && sel < tabs.TabCount) tabs.SelectedIndex = sel;
		}

		class GroupView : Control
		{
			readonly ToolStrip strip;
			public GroupView(RibbonPageGroup g, RibbonControl r)
			{
				Text = g.Text; Height = 76; Margin = new Padding(1);
				strip = new ToolStrip { Dock = DockStyle.None, AutoSize = false, Height = 58, GripStyle = ToolStripGripStyle.Hidden, CanOverflow = false, ImageScalingSize = new Size(32, 32), Location = new Point(2, 2), RenderMode = ToolStripRenderMode.System, Font = Font };
				BarItem.AddLinks(strip.Items, g.ItemLinks, r, false, true);
				Controls.Add(strip);
			}
			protected override void OnLayout(LayoutEventArgs e)
			{
				base.OnLayout(e);
				if (strip == null) return;
				strip.Width = strip.PreferredSize.Width;
				Width = Math.Max(strip.Width, TextRenderer.MeasureText(Text, Font).Width) + 8;
			}
			protected override void OnPaint(PaintEventArgs e)
			{
				TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(0, Height - 18, Width, 18), SystemColors.GrayText, TextFormatFlags.HorizontalCenter);
				e.Graphics.DrawLine(SystemPens.ControlDark, Width - 1, 4, Width - 1, Height - 4);
			}
		}

		class AppButton : Control
		{
			readonly RibbonControl r;
			public AppButton(RibbonControl r)
			{
				this.r = r; BackColor = Color.SteelBlue; ForeColor = Color.White;
				SetStyle(ControlStyles.StandardClick | ControlStyles.StandardDoubleClick | ControlStyles.ResizeRedraw, true);
			}
			protected override void OnPaint(PaintEventArgs e)
			{
				var img = r.ApplicationButtonImageOptions.Image;
				int s = Math.Min(Width - 8, 48);
				if (img != null) e.Graphics.DrawImage(img, new Rectangle((Width - s) / 2, 8, s, s * img.Height / Math.Max(1, img.Width)));
				else TextRenderer.DrawText(e.Graphics, r.ApplicationButtonText ?? "\u2261", Font, new Rectangle(0, 8, Width, 40), ForeColor, TextFormatFlags.HorizontalCenter);
			}
			protected override void OnDoubleClick(EventArgs e) { base.OnDoubleClick(e); r.ApplicationButtonDoubleClick?.Invoke(r, e); }
		}
	}

	public class RibbonStatusBar : Control
	{
		readonly ToolStrip strip = new ToolStrip { Dock = DockStyle.Fill, GripStyle = ToolStripGripStyle.Hidden, CanOverflow = false, RenderMode = ToolStripRenderMode.System };
		public RibbonStatusBar()
		{
			Dock = DockStyle.Bottom; Height = 26;
			Controls.Add(strip);
			ItemLinks = new BarItemLinkCollection(() => BarItem.AddLinks(strip.Items, ItemLinks, Ribbon, false, false));
		}
		public BarItemLinkCollection ItemLinks { get; }
		public RibbonControl Ribbon { get; set; }
	}
}
