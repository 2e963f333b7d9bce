/*
 * Holds one data row's field values keyed by column name, plus a key value and an optional parent.
 * The constructor reads a DataRow and skips system columns. Each value comes either from a source
 * RowValues or from the column definition found in the key's settings. WriteToRow writes the
 * values back. Matches compares two rows by their non-null values in both directions and, for some
 * table kinds, by their ids.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using App.Catalog;
using App.Import;
using DataAccess;
using Sql;

namespace Reporting
{
    public class RowValues
        : Dictionary<string, FieldValue>
    {
        private KeyValue id;

        private RowValues parent;

        public RowValues()
            : base(ComparerFactory.A())
        {
        }

        /// <summary>
        /// The id comes from source when one is given. Otherwise it starts as a default based on
        /// the provider's HasGuidIndex and is replaced by the row's index column value when that
        /// column exists. With a source, the row's index column is ignored for the id.
        /// </summary>
        public RowValues(NodeKey key, DataRow row, RowValues source)
            : this()
        {
            if (row == null)
            {
                throw new ArgumentNullException("row");
            }

            if (source != null)
            {
                this.SetId(source.GetId());
            }
            else
            {
                this.SetId(KeyValue.CreateDefault(key.Provider().HasGuidIndex));
            }

            ColumnDefinition column;

            foreach (DataColumn dataColumn in row.Table.Columns)
            {
                if (source == null && NameComparer.A(dataColumn.ColumnName, RxColumnKeys.IndexKey))
                {
                    this.SetId(new KeyValue(row[dataColumn]));
                }

                if (RowValues.IsDataColumn(dataColumn.ColumnName))
                {
                    // Source values win for every column the source holds. Columns with no
                    // definition in the key's settings are left out.
                    if (source != null && source.ContainsKey(dataColumn.ColumnName))
                    {
                        this.AddValue(source[dataColumn.ColumnName]);
                    }
                    else
                    {
                        column = key.Settings().GetColumns().FindColumn(key.BaseKey(), dataColumn.ColumnName);
                        if (column != null)
                        {
                            this.AddValue(new FieldValue(column, new ConstantValue(row[dataColumn], column.DataType)));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false for the six RxColumnKeys names listed, compared with NameComparer.A; every
        /// other column is treated as data.
        /// </summary>
        private static bool IsDataColumn(string name)
        {
            if (NameComparer.A(name, RxColumnKeys.CompOfKey) || NameComparer.A(name, RxColumnKeys.IndexKey) || NameComparer.A(name, RxColumnKeys.ObjectIdKey) || NameComparer.A(name, RxColumnKeys.ValidFromKey) || NameComparer.A(name, RxColumnKeys.ValidToKey) || NameComparer.A(name, RxColumnKeys.UserIdKey))
            {
                return false;
            }
            return true;
        }

        public KeyValue GetId()
        {
            return id;
        }
        public void SetId(KeyValue value)
        {
            id = value;
        }

        public RowValues GetParent()
        {
            return parent;
        }
        public void SetParent(RowValues value)
        {
            parent = value;
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the column name is already present, so each
        /// column can be added only once.
        /// </summary>
        public void AddValue(FieldValue value)
        {
            Add(value.GetColumn().Column, value);
        }

        /// <summary>
        /// Writes the values to a data row.
        /// </summary>
        /// <param name="row"></param>
        public void WriteToRow(DataRow row)
        {
            FieldValue value;

            foreach (KeyValuePair<string, FieldValue> entry in this)
            {
                value = entry.Value;
                row[value.GetColumn().Column] = value.GetValue().ValueWithDBNull;
            }

            if (row.Table.Columns.Contains(RxColumnKeys.IndexKey))
            {
                row[RxColumnKeys.IndexKey] = this.GetId().GetValue();
            }
        }

        /// <summary>
        /// For example, A=1|B=x, in dictionary enumeration order.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            foreach (KeyValuePair<string, FieldValue> entry in this)
            {
                if (builder.Length > 0)
                {
                    builder.Append('|');
                }
                builder.Append(entry.Key).Append('=').Append(entry.Value.GetValue().ToString());
            }

            return builder.ToString();
        }

        /// <summary>
        /// XORs the column-name and value hashes of non-null fields. Field order does not matter,
        /// and null fields do not count, so {A=1, B=null} hashes like {A=1}, in line with Matches
        /// treating a missing field and a null field alike.
        /// </summary>
        public int ComputeHash()
        {
            int hash = 0;

            FieldValue value;

            foreach (KeyValuePair<string, FieldValue> entry in this)
            {
                value = entry.Value;
                if (value.GetValue().Value != null)
                {
                    hash ^= value.GetColumn().Column.GetHashCode();
                    hash ^= value.GetValue().GetHashCode();
                }
            }

            return hash;
        }

        /// <summary>
        /// True when every field of source is matched in other. A field missing from other passes
        /// only if its value is null, and a field that is present must pass ValueEquals with true.
        /// A null other always fails.
        /// </summary>
        private static bool IsSubsetOf(RowValues source, RowValues other)
        {
            if (other == null)
            {
                return false;
            }

            FieldValue value;
            FieldValue match;

            foreach (KeyValuePair<string, FieldValue> entry in source)
            {
                value = entry.Value;
                if (!other.TryGetValue(value.GetColumn().Column, out match))
                {
                    if (value.GetValue().Value != null)
                    {
                        return false;
                    }
                }
                else
                {
                    if (!match.GetValue().ValueEquals(value.GetValue(), true))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Checks the subset both ways, so {A=1, B=null} matches {A=1} but {A=1, B=2} does not.
        /// Multiple ordered tables also need equal ids. For multiple fixed-first tables, ids must
        /// be equal only when either id's Equals returns true for the integer 1.
        /// </summary>
        public bool Matches(RowValues other, TableDefinition table)
        {
            if (!IsSubsetOf(this, other))
            {
                return false;
            }
            if (!IsSubsetOf(other, this))
            {
                return false;
            }

            // Contrôle du Id.
            if (table.IsMultipleOrdered())
            {
                KeyValue ownId = this.GetId();
                if (!ownId.Equals((object)other.GetId()))
                {
                    return false;
                }
            }

            if (table.IsMultipleFixedFirst())
            {
                KeyValue ownId = this.GetId();
                KeyValue otherId = other.GetId();
                if (ownId.Equals((object)1) || otherId.Equals((object)1))
                {
                    if (!this.GetId().Equals((object)other.GetId()))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
