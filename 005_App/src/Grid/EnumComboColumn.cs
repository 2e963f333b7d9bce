/*
 * A combo-box grid column whose cells are EnumComboCell, listing enum captions in their colours.
 */
using System.Windows.Forms;

namespace App.Grid
{
    public class EnumComboColumn : DataGridViewComboBoxColumn
    {
        #region Constructor

        public EnumComboColumn()
        {
            this.CellTemplate = new EnumComboCell();
        }

        #endregion
    }

}
