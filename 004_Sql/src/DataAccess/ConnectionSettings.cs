/*
 * Holds database connection parameters as XML attributes for XmlSerializer, with the dialect
 * defaulting to Jet and the provider to OLE DB. FullDataSource derives a combined data source
 * string from DataSource and Catalog, adding the catalog for every dialect except Jet.
 */
using System.Data.Common;
using System.Web.Configuration;
using System.Xml.Serialization;
using Sql;

namespace DataAccess
{
	[global::System.Reflection.Obfuscation(Feature = "ReuseNames")]
	public class ConnectionSettings
	{
		public ConnectionSettings()
		{
			SqlDialect = ProviderKind.MsJetProvider;
			ProviderType = DatabaseProvider.OleDbProvider;
		}

		/// <summary>
		/// Computed from other properties, so it is excluded from serialization and has no setter.
		/// For Jet the catalog is ignored; otherwise a non-empty Catalog is placed between two
		/// fixed StringTable fragments after DataSource, and a null or empty Catalog leaves
		/// DataSource unchanged, e.g. "srv" stays "srv".
		/// </summary>
		[XmlIgnore]
		public string FullDataSource
		{
			get
			{
				if (SqlDialect == ProviderKind.MsJetProvider)
				{
					return DataSource;
				}

				string value = DataSource;
				if (!string.IsNullOrEmpty(Catalog))
				{
					value += StringTable.GetText152() + Catalog + StringTable.GetText11();
				}

				return value;
			}
		}

		private string dataSource;

		[XmlAttribute(AttributeName = "datasource")]
		public string DataSource
		{
			get
			{
				return dataSource;
			}
			set
			{
				dataSource = value;
			}
		}

		private string catalog;

		[XmlAttribute(AttributeName = "catalog")]
		public string Catalog
		{
			get
			{
				return catalog;
			}
			set
			{
				catalog = value;
			}
		}

		private string userId;

		[XmlAttribute(AttributeName = "userid")]
		public string UserId
		{
			get
			{
				return userId;
			}
			set
			{
				userId = value;
			}
		}

		private string password;

		[XmlAttribute(AttributeName = "password")]
		public string Password
		{
			get
			{
				return password;
			}
			set
			{
				password = value;
			}
		}

		private bool integratedSecurity;

		[XmlAttribute(AttributeName = "integratedsecurity")]
		public bool IntegratedSecurity
		{
			get
			{
				return integratedSecurity;
			}
			set
			{
				integratedSecurity = value;
			}
		}

		private ProviderKind sqlDialect;

		/// <summary>
		/// Serialized as the enum member name, and read by FullDataSource to decide whether the
		/// catalog is appended.
		/// </summary>
		[XmlAttribute(AttributeName = "sqldialect")]
		public ProviderKind SqlDialect
		{
			get
			{
				return sqlDialect;
			}
			set
			{
				sqlDialect = value;
			}
		}

		private DatabaseProvider providerType;

		[XmlAttribute(AttributeName = "providertype")]
		public DatabaseProvider ProviderType
		{
			get
			{
				return providerType;
			}
			set
			{
				providerType = value;
			}
		}
	}
}
