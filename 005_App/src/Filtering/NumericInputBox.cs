/*
 * A Krypton numeric up-down that calls the base value-changed hook on every key press, before the
 * normal key-press handling runs.
 */
using System.Windows.Forms;
using Renlaza.FXWF;
using b;

namespace App.Filtering
{
    public class NumericInputBox : ComponentFactory.Krypton.Toolkit.KryptonNumericUpDown
    {
        #region Constructor

        public NumericInputBox()
        {
        }

        #endregion
        #region Overrides

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnValueChanged(e);
            base.OnKeyPress(e);
        }

        #endregion
    }
}
