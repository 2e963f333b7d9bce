/*
 * One item of a select list: an expression, an optional alias, an optional substitute alias and
 * optional column attributes. ToSql prints the expression, then the alias after a StringTable
 * keyword, with SubstitutedAlias taking precedence, and prints the attributes only for
 * RenlazaProvider. Visible reads a named attribute and defaults to true. SelectColumnCollection
 * uses it to leave hidden columns out.
 */
using System;
using System.Text;
using DataAccess;
using Reporting;
using Sql;
using Expressions;
using App.Storage.Xml;

namespace Sql
{
    /// <summary>
	/// Select column.
	/// </summary>
	public class SelectColumn : SqlNode
	{
		private SqlDataSource node;

		private string alias;

        /// <summary>
        /// When set, it is printed in place of Alias by ToSql and by ColumnRef's alias lookup.
        /// Clone copies it separately because no constructor takes it.
        /// </summary>
        private string substitutedAlias;

        private ColumnAssignmentList columnAttributes;

        /// <summary>
        /// Usage: SelectColumn(new ColumnRef(table, "SomeColumn"))
        /// </summary>
        public SelectColumn(SqlDataSource node)
            : this(node, null)
        { }
        
        /// <summary>
        /// Usage: SelectColumn(new ColumnRef(table, "SomeColumn"), "AliasName")
        /// </summary>
        public SelectColumn(SqlDataSource node, string alias)
            : this(node, alias, null)
        { }
        
        /// <summary>
        /// Usage: SelectColumn(new ColumnRef(table, "SomeColumn"), "AliasName", attributes)
        /// </summary>
        public SelectColumn(SqlDataSource node, string alias, ColumnAssignmentList attributes)
		{
			// Node and ColumnAttributes are registered as children through their setters; the
			// alias is plain text.
			this.Node = node;
			this.Alias = alias;
			ColumnAttributes = attributes;
		}

		public SqlDataSource Node
		{
			get { return node; }
			set
			{
				SqlNode OldNode = node;
				RemoveChild(OldNode);
				AddChild(value);
                node = value;
			}
		}

    	public string Alias
		{
			get { return alias; }
        	set { alias = value; }
		}

        /// <summary>
        /// The alias used in place of <see cref="Alias"/> when it is set.
        /// </summary>
        public string SubstitutedAlias
        {
            get { return substitutedAlias; }
            set { substitutedAlias = value; }
        }

        public ColumnAssignmentList ColumnAttributes
		{
			get { return columnAttributes; }
			set
			{
				SqlNode OldNode = columnAttributes;
				RemoveChild(OldNode);
				AddChild(value);
				columnAttributes = value;
			}
		}

        /// <summary>
        /// Visibleの拡張列指定の値を取得します。
        /// </summary>
        public bool Visible
        {
            get
            {
                // A column is visible unless its attributes contain one named by a StringTable
                // text. A value that is present goes through Helpers.ToBoolean.
                object Result = this.UnescapeHex(StringTable.GetText638());
                if (Result == null)
                {
                    return true;
                }
                return Helpers.ToBoolean(Result);
            }
        }

        /// <summary>
        /// 指定した名前の列属性の値を取得します。
        /// </summary>
        /// <param name="attributeName">列属性の名前。</param>
        /// <returns>指定した名前を持つ属性値を返します。属性値が指定されていない場合は null を返します。</returns>
        public object UnescapeHex(string attributeName)
        {
            // Returns the value of the first attribute whose name matches under NameComparer, or
            // null. The value is resolved with no data row, so a ColumnRef value would throw,
            // because ColumnRef.Resolve rejects a null row.
            if (ColumnAttributes != null)
            {
                foreach (ColumnAssignment Attribute in ColumnAttributes)
                {
                    if (NameComparer.AreEqual(Attribute.ColumnName, attributeName))
                    {
                        return Attribute.ValueExpression.Resolve(null).Value;
                    }
                }
            }
            return null;
        }

        /// <see cref="SqlNode.ToSql"/>
		public override string ToSql(SqlOptions Context)
		{
			StringBuilder Result = new StringBuilder();
            Result.Append(Node.ToSql(Context));
            if (Alias != null)
			{
                Result.Append(Context.ApplyKeywordCase(StringTable.GetText639())).Append(SqlNode.QuoteIdentifier(SubstitutedAlias ?? Alias, Context));
			}

			// Attributes are printed only for RenlazaProvider; other dialects get the expression
			// and alias alone.
			if (ColumnAttributes != null && ColumnAttributes.Count > 0 && Context.SqlDialect == ProviderKind.RenlazaProvider)
			{
				Result.Append(Context.ApplyKeywordCase(StringTable.GetText640())).Append(ColumnAttributes.ToSql(Context));
			}
			return Result.ToString();
		}

        /// <see cref="SqlNode.DataType"/>
        public override ColumnDataType DataType
        {
            get { return Node.DataType; }
        }

        /// <see cref="SqlNode.Clone()"/>
        public override object Clone()
        {
            // Deep copy of the expression and attributes. substitutedAlias is assigned directly
            // since no constructor takes it.
            SelectColumn Clone = new SelectColumn((SqlDataSource)Node.Clone(), Alias, (ColumnAssignmentList)QueryFactory.CloneOrNull(ColumnAttributes));
            Clone.substitutedAlias = this.substitutedAlias;
            return Clone;
        }
    }
}
