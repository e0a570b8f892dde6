// Stand-in for the DevExpress WinForms controls (not served by NuGet), written from the program's calls: DevExpress.Utils (+ .Svg, .Animation, .Menu).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
	public enum DefaultBoolean { True, False, Default }

	public class DXCollection<T> : Collection<T>
	{
		readonly Action<T> added; readonly Action changed;
		public DXCollection() { }
		public DXCollection(Action<T> added, Action changed) { this.added = added; this.changed = changed; }
		public void AddRange(IEnumerable<T> items) { foreach (var i in items) Add(i); }
		protected override void InsertItem(int index, T item) { base.InsertItem(index, item); added?.Invoke(item); changed?.Invoke(); }
		protected override void SetItem(int index, T item) { base.SetItem(index, item); added?.Invoke(item); changed?.Invoke(); }
		protected override void RemoveItem(int index) { base.RemoveItem(index); changed?.Invoke(); }
		protected override void ClearItems() { base.ClearItems(); changed?.Invoke(); }
	}

	public class AppearanceOptions { public bool UseBackColor { get; set; } public bool UseForeColor { get; set; } }

	public class AppearanceObject
	{
		public Color BackColor { get; set; }
		public Color ForeColor { get; set; }
		public AppearanceOptions Options { get; } = new AppearanceOptions();
	}

	[Serializable]
	public class ImageCollectionStreamer
	{
		public List<Image> Images { get; } = new List<Image>();
	}

	public class ImageCollection : Component, ISupportInitialize
	{
		ImageCollectionStreamer stream;
		public ImageCollection(IContainer container = null) { container?.Add(this); }
		public List<Image> Images { get; } = new List<Image>();
		public Size ImageSize { get; set; } = new Size(16, 16);
		public ImageCollectionStreamer ImageStream
		{
			get => stream;
			set { stream = value; Images.Clear(); if (value != null) Images.AddRange(value.Images); }
		}
		public Image this[int index] => index >= 0 && index < Images.Count ? Images[index] : null;
		public void BeginInit() { }
		public void EndInit() { }
	}

	public class PropertyCancelEventArgs : CancelEventArgs
	{
		public PropertyCancelEventArgs(object owner, string propertyName) { Owner = owner; PropertyName = propertyName; }
		public object Owner { get; }
		public string PropertyName { get; }
	}
	public delegate void PropertyCancelEventHandler(object sender, PropertyCancelEventArgs ea);
}

namespace DevExpress.Utils.Svg
{
	[Serializable]
	public class SvgImage
	{
		public SvgImage(byte[] data) { Data = data; }
		public byte[] Data { get; set; }
	}
}

namespace DevExpress.Utils.Animation
{
	/// <summary>
	/// PushTransition is an empty class here and gives no animation, unlike the DevExpress push
	/// transition.
	/// </summary>
	public class PushTransition { }
}

namespace DevExpress.Utils.Menu
{
	public class DXMenuItem
	{
		public DXMenuItem(string caption = null, EventHandler click = null, Image image = null) { Caption = caption; Click += click; Image = image; }
		public string Caption { get; set; }
		public Image Image { get; set; }
		public bool BeginGroup { get; set; }
		public event EventHandler Click;

		internal static void Fill(ToolStripItemCollection target, IEnumerable<DXMenuItem> items)
		{
			foreach (var i in items)
			{
				if (i.BeginGroup && target.Count > 0) target.Add(new ToolStripSeparator());
				var v = new ToolStripMenuItem(i.Caption, i.Image);
				if (i is DXPopupMenu s) Fill(v.DropDownItems, s.Items);
				else v.Click += (o, e) => i.Click?.Invoke(i, e);
				target.Add(v);
			}
		}
	}

	public class DXMenuItemCollection : Collection<DXMenuItem> { }

	public class DXPopupMenu : DXMenuItem
	{
		public DXMenuItemCollection Items { get; } = new DXMenuItemCollection();
		public void ShowPopup(Control control, Point location)
		{
			// The popup is a standard WinForms ContextMenuStrip, built anew on each call and
			// disposed after it closes, rather than a DevExpress-skinned menu.
			var m = new ContextMenuStrip();
			Fill(m.Items, Items);
			m.Closed += (s, e) => control.BeginInvoke(new Action(m.Dispose));
			m.Show(control, location);
		}
	}
}
