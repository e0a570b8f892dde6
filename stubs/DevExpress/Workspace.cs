// Stand-in for the DevExpress WinForms controls (not served by NuGet), written from the program's calls: DevExpress.Utils.WorkspaceManager.
// Layout file: <Workspaces><Workspace Name="..."><Panel Name ID Text Dock Width Height [Active]><Control Type Name/>...</Panel>...</Workspace></Workspaces>
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.XtraBars.Docking;

namespace DevExpress.Utils
{
	/// <summary>
	/// This stub records only dock panels (name, ID, text, dock style, size, active flag) and the
	/// names of their child controls, while the DevExpress WorkspaceManager serializes the layout
	/// of the whole target form. PropertySerializing is raised only for those few properties.
	/// </summary>
	public class WorkspaceManager : Component
	{
		readonly Dictionary<string, XElement> workspaces = new Dictionary<string, XElement>();
		public WorkspaceManager() { }
		public WorkspaceManager(IContainer container) { container?.Add(this); }
		public Control TargetControl { get; set; }
		/// <summary>
		/// TransitionType is stored but never read, so applying a workspace here shows none of the
		/// animated transition that DevExpress plays.
		/// </summary>
		public object TransitionType { get; set; }
		public event PropertyCancelEventHandler PropertySerializing;

		bool Let(object owner, string property)
		{
			var e = new PropertyCancelEventArgs(owner, property);
			PropertySerializing?.Invoke(this, e);
			return !e.Cancel;
		}

		public void CaptureWorkspace(string name, bool overwrite = true)
		{
			var ws = new XElement("Workspace", new XAttribute("Name", name));
			var m = DockManager.For(TargetControl);
			if (m != null)
				foreach (var p in m.Ordered())
				{
					var x = new XElement("Panel", new XAttribute("Name", p.Name ?? ""), new XAttribute("ID", p.ID));
					if (Let(p, "Text")) x.Add(new XAttribute("Text", p.Text));
					if (Let(p, "Dock")) x.Add(new XAttribute("Dock", p.Dock));
					if (Let(p, "Size")) x.Add(new XAttribute("Width", p.Width), new XAttribute("Height", p.Height));
					if (m.ActivePanel == p) x.Add(new XAttribute("Active", true));
					if (p.ControlContainer != null)
						foreach (Control c in p.ControlContainer.Controls)
							if (Let(c, "Name")) x.Add(new XElement("Control", new XAttribute("Type", c.GetType().FullName), new XAttribute("Name", c.Name ?? "")));
					ws.Add(x);
				}
			workspaces[name] = ws;
		}

		public void SaveWorkspace(string name, string path, bool overwrite = true)
		{
			if (!workspaces.ContainsKey(name)) CaptureWorkspace(name);
			XElement root = null;
			try { if (File.Exists(path)) root = XElement.Load(path); } catch { }
			if (root == null || root.Name != "Workspaces") root = new XElement("Workspaces");
			var old = root.Elements("Workspace").FirstOrDefault(w => (string)w.Attribute("Name") == name);
			old?.Remove();
			root.Add(new XElement(workspaces[name]));
			root.Save(path);
		}

		public bool LoadWorkspace(string name, string path, bool overwrite = true)
		{
			try
			{
				if (!File.Exists(path)) return false;
				var ws = XElement.Load(path).Elements("Workspace").FirstOrDefault(w => (string)w.Attribute("Name") == name);
				if (ws == null) return false;
				workspaces[name] = ws;
				return true;
			}
			catch { return false; }
		}

		public void ApplyWorkspace(string name)
		{
			var m = DockManager.For(TargetControl);
			if (m == null || !workspaces.TryGetValue(name, out var ws)) return;
			DockPanel active = null;
			foreach (var x in ws.Elements("Panel"))
			{
				Guid.TryParse((string)x.Attribute("ID"), out var id);
				string pname = (string)x.Attribute("Name");
				Enum.TryParse((string)x.Attribute("Dock"), out DockingStyle dock);
				var p = m.List.FirstOrDefault(q => q.ID == id) ?? (id == Guid.Empty ? m.List.FirstOrDefault(q => q.Name == pname) : null);
				if (p == null) { p = m.Create(dock); p.ID = id; if (!string.IsNullOrEmpty(pname)) p.Name = pname; }
				if (x.Attribute("Text") != null) p.Text = (string)x.Attribute("Text");
				if (x.Attribute("Width") != null) p.Size = new Size((int)x.Attribute("Width"), (int)x.Attribute("Height"));
				if (x.Attribute("Dock") != null) p.Dock = dock;
				m.List.Remove(p); m.List.Add(p);
				m.MoveTab(p, int.MaxValue);
				if ((bool?)x.Attribute("Active") == true) active = p;
			}
			m.Arrange();
			if (active != null) m.ActivePanel = active;
		}
	}
}
