using System.Collections.Generic;
using System.Windows.Forms;
using Sql;
using IDataNode = App.Bootstrap.INode;

namespace Renlaza.Inventory
{
	/// <summary>
	/// The control the console shows in the result pane for a node whose view is a window (its
	/// "item" value names the window): it creates the window by its registered name through the UI
	/// service, keeps it for the next time the same name is shown, and shows it filling the pane.
	/// The node shown is the active item.
	/// </summary>
	public class ContainerControl : UserControl
	{
		private readonly Dictionary<string, Control> cache = new Dictionary<string, Control>();
		private Control activeControl;
		private IDataNode activeNode;

		/// <summary>
		/// The snap-in's tree view, handed to the panels shown (set by the component).
		/// </summary>
		public App.Import.ITreeView View { get; set; }

		public Control GetActiveControl()
		{
			return activeControl;
		}

		public IList<IDataNode> GetActiveItems()
		{
			List<IDataNode> items = new List<IDataNode>();
			if (activeNode != null)
				items.Add(activeNode);
			return items;
		}

		/// <summary>
		/// Shows the window of the node. Renaming happens in the window itself, so the rename flag
		/// only gives it the focus.
		/// </summary>
		public void UpdateActiveControl(IDataNode node, bool putInRenameMode)
		{
			activeNode = node;
			string name = (string)node.GetValue("item");
			Control control;
			if (!cache.TryGetValue(name, out control))
			{
				control = (Control)Singleton<b.ErrorReporter>.GetInstance().CreateWindow(name);
				Form form = control as Form;
				if (form != null)
				{
					form.TopLevel = false;
					form.FormBorderStyle = FormBorderStyle.None;
				}
				control.Dock = DockStyle.Fill;
				cache.Add(name, control);
				Controls.Add(control);
			}
			if (activeControl != null && activeControl != control)
				activeControl.Visible = false;
			// A result-pane panel is left and shown with the node (A.DesignerFormBase).
			if (activeControl is A.DesignerFormBase)
				((A.DesignerFormBase)activeControl).LeaveNode();
			activeControl = control;
			control.Visible = true;
			control.BringToFront();
			if (control is A.DesignerFormBase)
				((A.DesignerFormBase)control).ShowNode(node, View);
			if (putInRenameMode)
				control.Focus();
		}

		/// <summary>
		/// Drops the kept windows, so each is created anew (after a restart on another database).
		/// </summary>
		public void ClearCache()
		{
			foreach (Control control in cache.Values)
			{
				Controls.Remove(control);
				control.Dispose();
			}
			cache.Clear();
			activeControl = null;
		}
	}
}
