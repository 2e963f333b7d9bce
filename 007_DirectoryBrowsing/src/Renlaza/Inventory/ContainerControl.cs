using System.Collections.Generic;
using System.Windows.Forms;
using Sql;
using IDataNode = App.Bootstrap.INode;
using GridContext = App.Import.ITreeView;

namespace Renlaza.Inventory
{
	/// <summary>
	/// The control the console shows in the result pane for a node whose view is a window (its
	/// "item" value names the window): it creates the window by its registered name through the UI
	/// service, keeps it for the next time the same name is shown, and shows it filling the pane.
	/// The node shown is the active item. A result-pane panel (002 DesignerFormBase) is given the
	/// node and the view (ShowNode) and left (LeaveNode) when another node is shown.
	/// </summary>
	public class ContainerControl : UserControl
	{
		private readonly Dictionary<string, Control> cache = new Dictionary<string, Control>();
		private Control activeControl;
		private IDataNode activeNode;

		/// <summary>
		/// The view the panels refresh and select nodes through (the component that shows this
		/// control).
		/// </summary>
		public GridContext View { get; set; }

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
			A.DesignerFormBase left = activeControl as A.DesignerFormBase;
			if (left != null && activeNode != node)
				left.LeaveNode();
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
			activeControl = control;
			control.Visible = true;
			control.BringToFront();
			A.DesignerFormBase panel = control as A.DesignerFormBase;
			if (panel != null && (panel.C != node || left != panel))
				panel.ShowNode(node, View);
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
