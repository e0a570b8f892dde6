// Stand-in for the DevExpress WinForms controls (not served by NuGet), written from the program's calls: DevExpress.XtraTreeList (+ .Columns, .Nodes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
	public class FocusedNodeChangedEventArgs : EventArgs
	{
		public FocusedNodeChangedEventArgs(TreeListNode oldNode, TreeListNode node) { OldNode = oldNode; Node = node; }
		public TreeListNode OldNode { get; }
		public TreeListNode Node { get; }
	}
	public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);

	public class TreeListOptionsBehavior { public bool Editable { get; set; } = true; public bool EnableFiltering { get; set; } }
	public class TreeListOptionsView { public bool ShowColumns { get; set; } = true; public bool ShowIndicator { get; set; } = true; public bool ShowHorzLines { get; set; } = true; public bool ShowVertLines { get; set; } = true; }
	public class TreeListOptionsSelection { public bool EnableAppearanceFocusedRow { get; set; } = true; public bool EnableAppearanceFocusedCell { get; set; } = true; }
	public class TreeListAppearanceCollection { public AppearanceObject FocusedRow { get; } = new AppearanceObject(); public AppearanceObject HideSelectionRow { get; } = new AppearanceObject(); }

	/// <summary>
	/// In this stub the tree is a WinForms TreeView that shows one column's text per node, where
	/// the DevExpress TreeList draws a grid of columns. The option, appearance and StateImageList
	/// settings are stored but never read.
	/// </summary>
	public class TreeList : Control, ISupportInitialize
	{
		internal readonly TreeView View = new TreeView { Dock = DockStyle.Fill, HideSelection = false, BorderStyle = BorderStyle.None };
		ImageList selectImages;
		TreeListNode focused;
		public TreeList()
		{
			Controls.Add(View);
			Nodes = new TreeListNodes(this, View.Nodes);
			View.AfterSelect += (s, e) => SetFocused(e.Node?.Tag as TreeListNode);
			View.KeyUp += (s, e) => OnKeyUp(e);
			View.MouseUp += (s, e) => OnMouseUp(e);
		}
		public TreeListNodes Nodes { get; }
		public TreeListColumnCollection Columns { get; } = new TreeListColumnCollection();
		public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
		public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
		public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();
		public TreeListAppearanceCollection Appearance { get; } = new TreeListAppearanceCollection();
		public ImageList SelectImageList { get => selectImages; set { selectImages = value; View.ImageList = selectImages; } }
		public ImageList StateImageList { get; set; }
		public event FocusedNodeChangedEventHandler FocusedNodeChanged;

		public TreeListNode FocusedNode
		{
			get => focused;
			set { View.SelectedNode = value?.Tn; SetFocused(value); }
		}

		public TreeListNode AppendNode(object nodeData, TreeListNode parentNode)
		{
			object[] values = nodeData is object[] a ? (object[])a.Clone() : nodeData == null ? new object[0] : new[] { nodeData };
			var node = new TreeListNode(this, values);
			(parentNode?.Nodes ?? Nodes).Tnc.Add(node.Tn);
			return node;
		}
		/// <summary>
		/// BeginInit and EndInit do nothing here, while in DevExpress they hold back layout updates
		/// until initialisation ends.
		/// </summary>
		public void BeginInit() { }
		public void EndInit() { }

		internal int DisplayColumn()
		{
			var c = Columns.Where(x => x.Visible).OrderBy(x => x.VisibleIndex < 0 ? int.MaxValue : x.VisibleIndex).FirstOrDefault();
			return c == null ? 0 : Columns.IndexOf(c);
		}
		internal int ColumnIndex(object column)
		{
			if (column is TreeListColumn c) return Columns.IndexOf(c);
			if (column is int i) return i;
			if (column is string s) return Columns.IndexOf(Columns[s]);
			return -1;
		}
		internal void CheckFocus()
		{
			if (focused != null && focused.Tn.TreeView == null) SetFocused(View.SelectedNode?.Tag as TreeListNode);
		}
		void SetFocused(TreeListNode node)
		{
			if (node == focused) return;
			var old = focused; focused = node;
			FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs(old, node));
		}
		protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); View.Focus(); }
	}
}

namespace DevExpress.XtraTreeList.Columns
{
	public class TreeListColumn
	{
		public string Caption { get; set; }
		public string FieldName { get; set; }
		public string Name { get; set; }
		public bool Visible { get; set; }
		public int VisibleIndex { get; set; } = -1;
	}

	public class TreeListColumnCollection : Collection<TreeListColumn>
	{
		public void AddRange(TreeListColumn[] columns) { foreach (var c in columns) Add(c); }
		public TreeListColumn this[string fieldName] => this.FirstOrDefault(c => c.FieldName == fieldName) ?? this.FirstOrDefault(c => c.Name == fieldName);
	}
}

namespace DevExpress.XtraTreeList.Nodes
{
	public class TreeListNode
	{
		internal readonly TreeNode Tn = new TreeNode();
		object[] values;
		internal TreeListNode(TreeList tree, object[] values)
		{
			TreeList = tree; this.values = values; Tn.Tag = this;
			Nodes = new TreeListNodes(tree, Tn.Nodes);
			// The node's text is set only here, from the display column when the node is made, so
			// columns added or reordered later don't change what the node shows.
			Tn.Text = GetDisplayText(tree.DisplayColumn());
		}
		public TreeList TreeList { get; }
		public TreeListNodes Nodes { get; }
		public object Tag { get; set; }
		public int ImageIndex { get => Tn.ImageIndex; set => Tn.ImageIndex = value; }
		public int SelectImageIndex { get => Tn.SelectedImageIndex; set => Tn.SelectedImageIndex = value; }
		public void Expand() => Tn.Expand();
		public void Expand(bool all) { if (all) Tn.ExpandAll(); else Tn.Expand(); }

		public object GetValue(object column) { int i = TreeList.ColumnIndex(column); return i >= 0 && i < values.Length ? values[i] : null; }
		public string GetDisplayText(object column) => GetValue(column)?.ToString() ?? "";
	}

	public class TreeListNodes : IEnumerable<TreeListNode>
	{
		readonly TreeList tree;
		internal readonly TreeNodeCollection Tnc;
		internal TreeListNodes(TreeList tree, TreeNodeCollection tnc) { this.tree = tree; Tnc = tnc; }
		public TreeListNode this[int index] => (TreeListNode)Tnc[index].Tag;
		public void Clear() { Tnc.Clear(); tree.CheckFocus(); }
		public IEnumerator<TreeListNode> GetEnumerator() => Tnc.Cast<TreeNode>().Select(n => (TreeListNode)n.Tag).ToList().GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
