/*
 * A grid column whose cells are LookupCell. It holds the column-wide data source, display and
 * value members, and check-box and null display settings that each cell falls back to. It also
 * relays a drop-down-opening event that cells raise before rebinding their list, and its Clone
 * copies the custom settings.
 */
using System.Windows.Forms;

namespace App.Grid
{
    public class LookupColumn : DataGridViewColumn
    {
        /// <summary>
        /// Template cell installed as CellTemplate by the constructor.
        /// </summary>
        private LookupCell column;

        private object predicateValueSource;

        private string predicateValueFieldName;

        private string predicateValueDisplayFieldName;

        private bool allowChangeShowCheckBox;

        private bool allowDbNullValue;

        /// <summary>
        /// Raised from a cell's combo drop-down, with the cell as sender, before the cell rebinds
        /// its list, so a handler can change DataSource in time.
        /// </summary>
        public event System.EventHandler CellDropDownOpening;

        public LookupColumn()
        {
            this.column = new LookupCell();
            // The CellTemplate holds common cell attributes (e.g. DefaultCellStyle)
            this.CellTemplate = this.column;
        }

        public object DataSource
        {
            get
            {
                return this.predicateValueSource;
            }
            set
            {
                this.predicateValueSource = value;
            }
        }

        public string DisplayMember
        {
            get
            {
                return this.predicateValueFieldName;
            }
            set
            {
                this.predicateValueFieldName = value;
            }
        }

        public string ValueMember
        {
            get
            {
                return this.predicateValueDisplayFieldName;
            }
            set
            {
                this.predicateValueDisplayFieldName = value;
            }
        }

        /// <summary>
        /// Default for cells without their own override: it shows the date picker's check box and
        /// makes unparsable numeric text null.
        /// </summary>
        public bool ShowCheckBox
        {
            get
            {
                return this.allowChangeShowCheckBox;
            }
            set
            {
                this.allowChangeShowCheckBox = value;
            }
        }

        public bool NullAsEmpty
        {
            get
            {
                return this.allowDbNullValue;
            }
            set
            {
                this.allowDbNullValue = value;
            }
        }

        internal void OnCellDropDownOpening(object sender, System.EventArgs e)
        {
            if (this.CellDropDownOpening != null)
            {
                this.CellDropDownOpening(sender, e);
            }
        }

        public override object Clone()
        {
            // The custom settings are copied one by one, and the data source reference is shared
            // with the clone.
            LookupColumn clone = (LookupColumn)base.Clone();
            clone.DataSource = this.DataSource;
            clone.DisplayMember = this.DisplayMember;
            clone.ValueMember = this.ValueMember;
            clone.ShowCheckBox = this.ShowCheckBox;
            clone.NullAsEmpty = this.NullAsEmpty;
            return clone;
        }

        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // Ensure that the cell used for the template is a LookupCell.
                if (value != null && !value.GetType().IsAssignableFrom(typeof(LookupCell)))
                {
                    throw new System.InvalidCastException(StringTable.GetString90());
                }
                base.CellTemplate = value;
            }
        }
    }
}
