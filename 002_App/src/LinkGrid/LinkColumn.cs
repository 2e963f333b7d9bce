/*
 * A DataGridView link column whose new cells are cloned from a NeverUnderlineLinkCell template.
 */
using System.Windows.Forms;

namespace App.LinkGrid
{
	internal class LinkColumn : DataGridViewLinkColumn
	{
		public LinkColumn()
		{
			this.CellTemplate = new NeverUnderlineLinkCell();
		}
	}
}
