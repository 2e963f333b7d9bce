/*
 * Represents a table reference in a SQL tree, either a named table or a nested node. It renders
 * the table with an optional quoted alias whose separator depends on the dialect.
 */
namespace Sql {
	public class DerivedTable : SqlNode {
		private SqlNode table;
		private string alias;

		public DerivedTable( SqlNode t )
			: this( t, null ) {
		}

		public DerivedTable( string t )
			: this( t, null ) {
		}

		public DerivedTable( string t, string alias )
			: this( new TableIdentifier( t ), alias ) {
		}
		public DerivedTable( SqlNode t, string alias ) {
			Alias = alias;
			Table = t;
		}

		public SqlNode Table {
			get { return table; }
			set {
				// Detaches the previous table node before attaching the new one.
				RemoveChild( table );
				AddChild( value );

				table = value;
			}
		}
		public string Alias {
			get { return alias; }
			set { alias = value; }
		}

		public override string ToSql( SqlOptions info ) {
			string name = Table.ToSql( info );

			// Only a nested select is wrapped in the surrounding texts.
			if( Table is SelectStatement )
				name = StringTable.GetText10() + name + StringTable.GetText11();

			if( Alias != null ) {
				// Sqlite gets its own separator without keyword casing.
				if( info.SqlDialect == ProviderKind.Sqlite )
					return name + StringTable.CachedString642() + QuoteIdentifier( Alias, info );

				return name + info.ApplyKeywordCase( StringTable.CachedString639() ) + QuoteIdentifier( Alias, info );
			}
			return name;
		}

		public override object Clone() {
			// Clones the table node, so the copy does not share the child.
			return new DerivedTable( (SqlNode)Table.Clone(), Alias );
		}
	}
}
