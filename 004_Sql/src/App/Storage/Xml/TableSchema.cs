/*
 * Describes a database table in two ways: as it appears in an XML metadata file (columns,
 * secondary indexes, a primary index and a remove flag), or as it is read lazily from a live
 * DbSession catalog. A TableSchema made by Create keeps its session, and the first read of
 * Columns, Indexes or PrimaryIndex runs EnsureLoaded. EnsureLoaded takes the shared DatabaseSchema
 * lock and, at most once, calls LoadFromDatabase. LoadFromDatabase queries provider-specific
 * catalog tables and turns each native column type into a ColumnDataType through MapColumnType.
 * BuildDiffScript compares a desired table with the same-named table in a DatabaseSchema and
 * builds a StatementBlock of create, alter, index and key statements, or a single removal
 * statement when the table is marked removed.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Data;
using System.Globalization;
using DataAccess;
using Sql;
using Mapping;
using Expressions;

namespace App.Storage.Xml
{
    using System.Collections.Generic;
    using System.Data.OleDb;
    using System.Text.RegularExpressions;

    [System.Reflection.Obfuscation(Feature="ReuseNames")]
    public abstract class SchemaObject
    {
        /// <summary>
        /// Read from and written to the XML attribute "name"; TableSchema uses it as the table name
        /// in catalog queries and as the lookup key into schema.Tables.
        /// </summary>
        [XmlAttribute("name")]
        public string Name;

        protected SchemaObject()
        {
        }

        /// <summary>
        /// Used by TableSchema's named constructors so the name is available before any catalog
        /// loading starts.
        /// </summary>
        protected SchemaObject(string name)
        {
            this.Name = name;
        }
    }

    ///<summary>
    /// A table element from a metadata file.
    ///</summary>
    [System.Reflection.Obfuscation(ApplyToMembers=false, Feature="ReuseNames")]
    public class TableSchema : SchemaObject
    {
        /// <summary>
        /// The getter runs EnsureLoaded first, so a table made by Create fills its columns from the
        /// catalog on first read. The setter only swaps the backing collection and never loads, so
        /// a later get on an unloaded table still adds catalog columns into whatever collection was
        /// assigned.
        /// </summary>
        [XmlElement(ElementName="column")]
        [System.Reflection.Obfuscation(Feature="ReuseNames")]
        public NamedCollection<ColumnDefinition> Columns
        {
            get
            {
                this.EnsureLoaded();
                return this.columns;
            }
            set
            {
                this.columns = value;
            }
        }

        /// <summary>
        /// Holds the non-primary keys, each serialized as an "index" element; index rows that
        /// LoadFromDatabase finds for this table and does not route to the primary key are merged
        /// in here by name.
        /// </summary>
        [XmlElement(ElementName="index")]
        [System.Reflection.Obfuscation(Feature="ReuseNames")]
        public NamedCollection<UniqueKey> Indexes
        {
            get
            {
                this.EnsureLoaded();
                return this.indexes;
            }
            set
            {
                this.indexes = value;
            }
        }

        /// <summary>
        /// Stays null when no primary key was read or deserialized; BuildDiffScript uses that null
        /// to decide whether a primary key must be created or added.
        /// </summary>
        [XmlElement(ElementName="primaryindex")]
        [System.Reflection.Obfuscation(Feature="ReuseNames")]
        public UniqueKey PrimaryIndex
        {
            get
            {
                this.EnsureLoaded();
                return this.primaryIndex;
            }
            set
            {
                this.primaryIndex = value;
            }
        }

        /// <summary>
        /// Set from the "remove" attribute; when true, BuildDiffScript skips the column and index
        /// comparison and emits only a removal statement, and only if the schema still has the
        /// table.
        /// </summary>
        [XmlAttribute(AttributeName="remove")]
        public bool Removed;

        /// <summary>
        /// Set only through Create; when null, EnsureLoaded does nothing, so XML-built and
        /// name-only tables never touch a database.
        /// </summary>
        private DbSession dataSource;

        /// <summary>
        /// Checked twice in EnsureLoaded, before and after the lock upgrade; it becomes true at the
        /// end of LoadFromDatabase or in the parameterless constructor.
        /// </summary>
        private bool loaded;

        /// <summary>
        /// Starts empty, so the getters return an empty collection rather than null before loading,
        /// and LoadFromDatabase appends to this same instance.
        /// </summary>
        private NamedCollection<ColumnDefinition> columns = new NamedCollection<ColumnDefinition>();

        private NamedCollection<UniqueKey> indexes = new NamedCollection<UniqueKey>();

        /// <summary>
        /// Filled by LoadFromDatabase from the first index row marked as primary; later primary
        /// rows with other names still add their columns to this one key.
        /// </summary>
        private UniqueKey primaryIndex;

        /// <summary>
        /// Used for XML deserialization; marking the table loaded means EnsureLoaded skips it even
        /// if a session were somehow present.
        /// </summary>
        public TableSchema()
        {
            this.loaded = true;
        }

        /// <summary>
        /// Leaves loaded false, but with no session EnsureLoaded has nothing to load from, so the
        /// collections stay as they are.
        /// </summary>
        public TableSchema(string name) : base(name)
        {
        }

        /// <summary>
        /// Private, so the only way to get a table that loads itself from the catalog is Create.
        /// </summary>
        private TableSchema(string name, DbSession dataSource) : base(name)
        {
            this.dataSource = dataSource;
        }

        /// <summary>
        /// The reader lock is held for the whole check, so the load happens under the same
        /// DatabaseSchema lock that other schema readers use. Only when a session exists and
        /// nothing is loaded yet is the lock upgraded. The load flag is then tested again, because
        /// another thread may finish loading during the upgrade.
        /// </summary>
        private void EnsureLoaded()
        {
            // The -1 is passed as the timeout, and the matching release happens in the outer
            // finally.
            DatabaseSchema.GetLock().AcquireReaderLock(-1);
            try
            {
                // For an already loaded table, this test fails and the call costs only the reader
                // lock; no upgrade is taken.
                if (this.dataSource != null && !this.loaded)
                {
                    LockToken token = Helpers.AcquireUpgradeableLock(DatabaseSchema.GetLock());
                    try
                    {
                        // Another thread may have loaded the table while the lock was upgraded.
                        if (!this.loaded)
                        {
                            this.LoadFromDatabase();
                        }
                    }
                    finally
                    {
                        // Runs even when LoadFromDatabase throws; loaded then stays false, so the
                        // next property read tries to load again.
                        Helpers.ReleaseUpgradeableLock(DatabaseSchema.GetLock(), token);
                    }
                }
            }
            finally
            {
                // Released after the upgradeable lock, so the reader lock is given up in the
                // reverse order of acquiring it.
                DatabaseSchema.GetLock().ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Turns a provider's native column description into a ColumnDataType. It picks a branch by
        /// ProviderKind and, for Jet and SQL Server, also by Dialect. The name-based branches build
        /// a static lookup dictionary in TokenTables on first use, and later calls reuse it. After
        /// the switch, a NoneType result throws, and StringType results are refined by length. The
        /// size comes from typeName itself in the MySQL branch, from size elsewhere; detail is read
        /// only in the PostgreSQL branch.
        /// </summary>
        private static ColumnDataType MapColumnType(object typeName, object size, string detail, DbSession session)
        {
            // Stays -1 when no size is read, for example for a MySQL type text without a length
            // part, so the final checks for lengths 32 and 64 cannot match.
            long length = -1L;
            ColumnDataType result = ColumnDataType.NoneType;
            string name;
            int index;
            switch (session.ProviderKind)
            {
                case ProviderKind.MsJetProvider:
                case ProviderKind.MsSqlProvider:
                    // A DBNull size becomes 0, which sends string-like types to TextType in both
                    // the first dialect branch (length > 0 fails) and the numeric-code branch
                    // (length == 0).
                    if (size is DBNull)
                    {
                        length = 0L;
                    }
                    else
                    {
                        length = Convert.ToInt64(size, CultureInfo.InvariantCulture);
                    }
                    // Two dialects describe types by name and use dictionary lookups; every other
                    // Jet or SQL Server session is handled in the final else as a numeric type
                    // code.
                    if (session.Dialect == DatabaseProvider.MsSqlCeProvider)
                    {
                        name = (string)typeName;
                        if (name != null)
                        {
                            // Built once and stored in a static field, so the same string-to-index
                            // table serves all later calls; the name is not lowered before lookup,
                            // and the dictionary uses the default comparer, so matching is
                            // case-sensitive here.
                            if (TokenTables.BlockCounts == null)
                            {
                                TokenTables.BlockCounts = new Dictionary<string, int>(8)
                                {
                                    {
                                        StringTable.GetText241(),
                                        0
                                    },
                                    {
                                        StringTable.GetText242(),
                                        1
                                    },
                                    {
                                        StringTable.GetText243(),
                                        2
                                    },
                                    {
                                        StringTable.GetText244(),
                                        3
                                    },
                                    {
                                        StringTable.GetText245(),
                                        4
                                    },
                                    {
                                        StringTable.GetText246(),
                                        5
                                    },
                                    {
                                        StringTable.GetText247(),
                                        6
                                    },
                                    {
                                        StringTable.GetText248(),
                                        7
                                    }
                                };
                            }
                            // A name not in the table leaves result as NoneType, which becomes the
                            // SchemaException thrown after the switch.
                            if (TokenTables.BlockCounts.TryGetValue(name, out index))
                            {
                                switch (index)
                                {
                                    case 0:
                                        result = ColumnDataType.UniqueIdType;
                                        break;
                                    case 1:
                                    case 2:
                                    case 3:
                                        // Three names share the length rule: with
                                        // MaxIdentifierLength 255, a length of 100 gives
                                        // StringType, while 0 (from DBNull) or 4000 gives
                                        // TextType.
                                        if (length > 0L && length <= session.MaxIdentifierLength)
                                        {
                                            result = ColumnDataType.StringType;
                                        }
                                        else
                                        {
                                            result = ColumnDataType.TextType;
                                        }
                                        break;
                                    case 4:
                                        result = ColumnDataType.IntegerType;
                                        break;
                                    case 5:
                                        result = ColumnDataType.BooleanType;
                                        break;
                                    case 6:
                                        result = ColumnDataType.BinaryType;
                                        break;
                                    case 7:
                                        result = ColumnDataType.DateType;
                                        break;
                                }
                            }
                        }
                    }
                    else if (session.Dialect == DatabaseProvider.MsSqlCompactProvider)
                    {
                        name = (string)typeName;
                        if (name != null)
                        {
                            if (TokenTables.BlockOffsets == null)
                            {
                                TokenTables.BlockOffsets = new Dictionary<string, int>(9)
                                {
                                    {
                                        StringTable.GetText249(),
                                        0
                                    },
                                    {
                                        StringTable.GetText250(),
                                        1
                                    },
                                    {
                                        StringTable.GetText4(),
                                        2
                                    },
                                    {
                                        StringTable.GetText251(),
                                        3
                                    },
                                    {
                                        StringTable.GetText252(),
                                        4
                                    },
                                    {
                                        StringTable.GetText253(),
                                        5
                                    },
                                    {
                                        StringTable.GetText254(),
                                        6
                                    },
                                    {
                                        StringTable.GetText255(),
                                        7
                                    },
                                    {
                                        StringTable.GetText256(),
                                        8
                                    }
                                };
                            }
                            // Same lookup pattern with its own static table; indexes 6 and 7 both
                            // map to BinaryType, and an unknown name again ends in the NoneType
                            // exception.
                            if (TokenTables.BlockOffsets.TryGetValue(name, out index))
                            {
                                switch (index)
                                {
                                    case 0:
                                        result = ColumnDataType.UniqueIdType;
                                        break;
                                    case 1:
                                        result = ColumnDataType.DateType;
                                        break;
                                    case 2:
                                        result = ColumnDataType.IntegerType;
                                        break;
                                    case 3:
                                        result = ColumnDataType.TextType;
                                        break;
                                    case 4:
                                        result = ColumnDataType.StringType;
                                        break;
                                    case 5:
                                        result = ColumnDataType.NumberType;
                                        break;
                                    case 6:
                                    case 7:
                                        result = ColumnDataType.BinaryType;
                                        break;
                                    case 8:
                                        result = ColumnDataType.BooleanType;
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // typeName is converted to an int here, so this branch expects a numeric
                        // code; a value Convert cannot turn into an int throws before any mapping.
                        switch (Convert.ToInt32(typeName, CultureInfo.InvariantCulture))
                        {
                            case 129:
                            case 130:
                                // The inverse of the dialect branch above gives the same split:
                                // with MaxIdentifierLength 255, length 255 is still StringType,
                                // but 0 or 256 is TextType.
                                if (length == 0L || length > session.MaxIdentifierLength)
                                {
                                    result = ColumnDataType.TextType;
                                }
                                else
                                {
                                    result = ColumnDataType.StringType;
                                }
                                break;
                            // Several codes fold into one type, so the mapping is many-to-one and
                            // cannot be reversed back to the exact native type.
                            case 5:
                            case 20:
                            case 131:
                                result = ColumnDataType.NumberType;
                                break;
                            case 2:
                            case 3:
                            case 17:
                                result = ColumnDataType.IntegerType;
                                break;
                            case 128:
                                result = ColumnDataType.BinaryType;
                                break;
                            case 11:
                                result = ColumnDataType.BooleanType;
                                break;
                            case 7:
                            case 135:
                                result = ColumnDataType.DateType;
                                break;
                            case 72:
                                result = ColumnDataType.UniqueIdType;
                                break;
                        }
                    }
                    break;
                case ProviderKind.PostgreSqlProvider:
                    // The PostgreSQL size is converted straight to an int and then widened into
                    // length, with no DBNull check here.
                    length = Convert.ToInt32(size, CultureInfo.InvariantCulture);
                    name = (string)typeName;
                    if (name != null)
                    {
                        if (TokenTables.ChunkCounts == null)
                        {
                            TokenTables.ChunkCounts = new Dictionary<string, int>(9)
                            {
                                {
                                    StringTable.GetText257(),
                                    0
                                },
                                {
                                    StringTable.GetText258(),
                                    1
                                },
                                {
                                    StringTable.GetText259(),
                                    2
                                },
                                {
                                    StringTable.GetText260(),
                                    3
                                },
                                {
                                    StringTable.GetText261(),
                                    4
                                },
                                {
                                    StringTable.GetText5(),
                                    5
                                },
                                {
                                    StringTable.GetText262(),
                                    6
                                },
                                {
                                    StringTable.GetText263(),
                                    7
                                },
                                {
                                    StringTable.GetText264(),
                                    8
                                }
                            };
                        }
                        // Names are looked up as given, case-sensitively; unknown names fall
                        // through to the NoneType exception.
                        if (TokenTables.ChunkCounts.TryGetValue(name, out index))
                        {
                            switch (index)
                            {
                                case 0:
                                    result = ColumnDataType.StringType;
                                    break;
                                case 1:
                                    result = ColumnDataType.IntegerType;
                                    break;
                                case 2:
                                    result = ColumnDataType.NumberType;
                                    break;
                                case 3:
                                    // The same type name maps to BinaryType or TextType depending on the
                                    // prefix of the detail text. A null or empty detail always
                                    // gives TextType.
                                    if (!string.IsNullOrEmpty(detail) && detail.StartsWith(StringTable.GetText265()))
                                    {
                                        result = ColumnDataType.BinaryType;
                                    }
                                    else
                                    {
                                        result = ColumnDataType.TextType;
                                    }
                                    break;
                                case 4:
                                    result = ColumnDataType.NumberType;
                                    break;
                                case 5:
                                    result = ColumnDataType.BooleanType;
                                    break;
                                case 6:
                                    result = ColumnDataType.BinaryType;
                                    break;
                                case 7:
                                    result = ColumnDataType.DateType;
                                    break;
                                case 8:
                                    result = ColumnDataType.StringType;
                                    break;
                            }
                        }
                    }
                    break;
                case ProviderKind.MySqlProvider:
                    name = (string)typeName;
                    // The pattern comes from the string table and is compiled on every call; its
                    // base-type group must match, otherwise the full type text is reported in a
                    // SchemaException.
                    Regex regex = new Regex(StringTable.GetText266());
                    Match match = regex.Match(name);
                    if (!match.Groups[StringTable.GetText267()].Success)
                    {
                        throw new SchemaException(StringTable.GetText268(), new object[]
                        {
                            name
                        });
                    }
                    // The length group is optional; when it is absent, length keeps -1.
                    if (match.Groups[StringTable.GetText269()].Success)
                    {
                        length = Convert.ToInt64(match.Groups[StringTable.GetText269()].ToString(), CultureInfo.InvariantCulture);
                    }
                    if (TokenTables.ChunkOffsets == null)
                    {
                        TokenTables.ChunkOffsets = new Dictionary<string, int>(10)
                        {
                            {
                                StringTable.GetText270(),
                                0
                            },
                            {
                                StringTable.GetText257(),
                                1
                            },
                            {
                                StringTable.GetText4(),
                                2
                            },
                            {
                                StringTable.GetText271(),
                                3
                            },
                            {
                                StringTable.GetText272(),
                                4
                            },
                            {
                                StringTable.GetText250(),
                                5
                            },
                            {
                                StringTable.GetText260(),
                                6
                            },
                            {
                                StringTable.GetText273(),
                                7
                            },
                            {
                                StringTable.GetText274(),
                                8
                            },
                            {
                                StringTable.GetText275(),
                                9
                            }
                        };
                    }
                    // Unlike the other name tables, the matched base type is lowered with the
                    // invariant culture before lookup, and a miss throws here with its own message
                    // rather than reaching the generic NoneType check.
                    if (!TokenTables.ChunkOffsets.TryGetValue(match.Groups[StringTable.GetText267()].ToString().ToLower(CultureInfo.InvariantCulture), out index))
                    {
                        throw new SchemaException(StringTable.GetText276(), new object[]
                        {
                            name
                        });
                    }
                    switch (index)
                    {
                        case 0:
                        case 1:
                            result = ColumnDataType.StringType;
                            break;
                        case 2:
                            result = ColumnDataType.IntegerType;
                            break;
                        case 3:
                        case 4:
                            result = ColumnDataType.NumberType;
                            break;
                        case 5:
                            result = ColumnDataType.DateType;
                            break;
                        case 6:
                        case 7:
                            result = ColumnDataType.TextType;
                            break;
                        case 8:
                            result = ColumnDataType.BooleanType;
                            break;
                        case 9:
                            result = ColumnDataType.BinaryType;
                            break;
                    }
                    break;
                case ProviderKind.OracleProvider:
                    // A DBNull size becomes 0 here, so a length-dependent case below takes its
                    // non-special branch.
                    length = ((size != DBNull.Value) ? Convert.ToInt64(size, CultureInfo.InvariantCulture) : 0L);
                    if (TokenTables.DataCounts == null)
                    {
                        TokenTables.DataCounts = new Dictionary<string, int>(9)
                        {
                            {
                                StringTable.GetText277(),
                                0
                            },
                            {
                                StringTable.GetText278(),
                                1
                            },
                            {
                                StringTable.GetText257(),
                                2
                            },
                            {
                                StringTable.GetText279(),
                                3
                            },
                            {
                                StringTable.GetText280(),
                                4
                            },
                            {
                                StringTable.GetText281(),
                                5
                            },
                            {
                                StringTable.GetText270(),
                                6
                            },
                            {
                                StringTable.GetText282(),
                                7
                            },
                            {
                                StringTable.GetText283(),
                                8
                            }
                        };
                    }
                    // The type name is cast and lowered before lookup; a name not found leaves
                    // NoneType and throws after the switch.
                    if (TokenTables.DataCounts.TryGetValue(((string)typeName).ToLower(CultureInfo.InvariantCulture), out index))
                    {
                        switch (index)
                        {
                            case 0:
                            case 1:
                            case 2:
                                result = ColumnDataType.StringType;
                                break;
                            case 3:
                                // Worked case: a length of 10 yields IntegerType, while 22 or 0
                                // (from DBNull) yields NumberType.
                                if (length == 10L)
                                {
                                    result = ColumnDataType.IntegerType;
                                }
                                else
                                {
                                    result = ColumnDataType.NumberType;
                                }
                                break;
                            case 4:
                            case 5:
                                result = ColumnDataType.TextType;
                                break;
                            case 6:
                                // A length of 1 marks BooleanType. Longer values of the same type stay
                                // strings.
                                if (length == 1L)
                                {
                                    result = ColumnDataType.BooleanType;
                                }
                                else
                                {
                                    result = ColumnDataType.StringType;
                                }
                                break;
                            case 7:
                                result = ColumnDataType.DateType;
                                break;
                            case 8:
                                result = ColumnDataType.BinaryType;
                                break;
                        }
                    }
                    break;
                case ProviderKind.RenlazaProvider:
                    break;
                // Any provider kind without a case is rejected immediately, with the kind's name
                // as the message argument.
                default:
                    throw new SchemaException(StringTable.GetText284(), new object[]
                    {
                        session.ProviderKind.ToString()
                    });
            }
            // Every branch that finds no match, including RenlazaProvider, which maps nothing,
            // ends here and throws instead of returning NoneType.
            if (result == ColumnDataType.NoneType)
            {
                throw new SchemaException(StringTable.GetText285(), new object[]
                {
                    session.ProviderKind.ToString(),
                    typeName.ToString()
                });
            }
            // The three length refinements apply only to StringType and run in order, so the first
            // one to change result wins; if MaxIdentifierLength were 33, a length-32 string would
            // become UniqueIdType and the next check would no longer see a StringType.
            if (result == ColumnDataType.StringType && length == 32L)
            {
                result = ColumnDataType.UniqueIdType;
            }
            // For example, with MaxIdentifierLength() = 255, a string column of length 254 becomes
            // IpAddressType.
            if (result == ColumnDataType.StringType && length == session.MaxIdentifierLength - 1)
            {
                result = ColumnDataType.IpAddressType;
            }
            // Worked case: a string column of length 64 becomes ShortStringType, unless
            // MaxIdentifierLength is 65, in which case the check above has already made it
            // IpAddressType.
            if (result == ColumnDataType.StringType && length == 64L)
            {
                result = ColumnDataType.ShortStringType;
            }
            return result;
        }

        /// <summary>
        /// Returns a table with its session attached and loaded false; nothing is queried until one
        /// of the three properties is first read.
        /// </summary>
        public static TableSchema Create(string name, DbSession dataSource)
        {
            TableSchema result = new TableSchema(name, dataSource);
            return result;
        }

        /// <summary>
        /// Loads the columns and indexes of this table from the data source.
        /// </summary>
        private void LoadFromDatabase()
        {
            // The provider picks one of four paths: OLE DB or SQL Server, MySQL, PostgreSQL, or
            // Oracle. Each fills columns first and then the keys. Any other combination adds
            // nothing but still marks the table loaded at the end.
            DbSession session = this.dataSource;
            string tableName = this.Name;
            if (session.Dialect == DatabaseProvider.OleDbProvider || session.ProviderKind == ProviderKind.MsSqlProvider)
            {
                DataTable columnTable;
                // The nested checks are tested in a fixed order: the first dialect, then the
                // second dialect, then the SQL Server provider kind, and last the generic OLE DB
                // schema call.
                if (session.Dialect == DatabaseProvider.MsSqlCeProvider)
                {
                    columnTable = session.QueryTable(new TextStatement(string.Format(CultureInfo.InvariantCulture, StringTable.GetText286(), new object[]
                    {
                        tableName
                    })));
                }
                else
                {
                    if (session.Dialect == DatabaseProvider.MsSqlCompactProvider)
                    {
                        columnTable = session.QueryTable(new TextStatement(string.Format(CultureInfo.InvariantCulture, StringTable.GetText287(), new object[]
                        {
                            tableName
                        })));
                    }
                    else
                    {
                        if (session.ProviderKind == ProviderKind.MsSqlProvider)
                        {
                            columnTable = session.QueryTable(new TextStatement(string.Format(CultureInfo.InvariantCulture, StringTable.GetText288(), new object[]
                            {
                                tableName
                            })));
                        }
                        else
                        {
                            // The four OLE DB restriction slots are catalog, schema, table and
                            // column; only the table slot is filled, so every column of this table
                            // is returned.
                            columnTable = session.GetSchema(OleDbSchemaGuid.Columns, new object[]
                            {
                                null,
                                null,
                                tableName,
                                null
                            });
                        }
                    }
                }
                // Sorting the default view fixes the order in which columns are added to the
                // Columns collection, independent of the order the catalog returns rows.
                columnTable.DefaultView.Sort = StringTable.GetText289();
                foreach (DataRowView columnRow in columnTable.DefaultView)
                {
                    ColumnDefinition column = new ColumnDefinition((string)columnRow[StringTable.GetText290()]);
                    object size;
                    bool nullable;
                    object dataType;
                    // The first dialect's result uses different field names and gives nullability
                    // directly as a bool; the other sources may give it as text or another
                    // convertible value.
                    if (session.Dialect == DatabaseProvider.MsSqlCeProvider)
                    {
                        size = columnRow[StringTable.GetText291()];
                        nullable = (bool)columnRow[StringTable.GetText292()];
                        dataType = columnRow[StringTable.GetText293()];
                    }
                    else
                    {
                        size = columnRow[StringTable.GetText294()];
                        // A string nullability value goes through Helpers.ToBoolean; any other
                        // type goes through Convert.ToBoolean.
                        if (columnRow[StringTable.GetText295()] is string)
                        {
                            nullable = Helpers.ToBoolean((string)columnRow[StringTable.GetText295()]);
                        }
                        else
                        {
                            nullable = Convert.ToBoolean(columnRow[StringTable.GetText295()]);
                        }
                        dataType = columnRow[StringTable.GetText296()];
                    }
                    // No detail text is passed, because only the PostgreSQL mapping reads it.
                    column.ColumnType = TableSchema.MapColumnType(dataType, size, (string)null, session);
                    column.IsNullable = Convert.ToBoolean(nullable, CultureInfo.InvariantCulture);
                    this.columns.Add(column);
                }
                DataTable indexTable;
                if (session.Dialect == DatabaseProvider.MsSqlCeProvider)
                {
                    indexTable = session.QueryTable(new TextStatement(string.Format(CultureInfo.InvariantCulture, StringTable.GetText297(), new object[]
                    {
                        tableName
                    })));
                }
                else
                {
                    if (session.Dialect == DatabaseProvider.MsSqlCompactProvider)
                    {
                        indexTable = session.QueryTable(new TextStatement(string.Format(CultureInfo.InvariantCulture, StringTable.GetText298(), new object[]
                        {
                            tableName
                        })));
                    }
                    else
                    {
                        if (session.ProviderKind == ProviderKind.MsSqlProvider)
                        {
                            indexTable = session.QueryTable(new TextStatement(string.Format(CultureInfo.InvariantCulture, StringTable.GetText299(), new object[]
                            {
                                tableName
                            })));
                        }
                        else
                        {
                            // The fifth OLE DB index restriction slot is the table name; the
                            // earlier slots stay null, so every index of this table is listed.
                            indexTable = session.GetSchema(OleDbSchemaGuid.Indexes, new object[]
                            {
                                null,
                                null,
                                null,
                                null,
                                tableName
                            });
                        }
                    }
                }
                // Each row describes one column of one index, so rows with the same index name are
                // merged into a single UniqueKey; for example, a two-column index gives two rows
                // and one key with two IndexColumns, in row order.
                foreach (DataRow indexRow in indexTable.Rows)
                {
                    string indexName = (string)indexRow[StringTable.GetText300()];
                    bool isPrimary;
                    if (session.Dialect == DatabaseProvider.MsSqlCeProvider)
                    {
                        isPrimary = Convert.ToBoolean(indexRow[StringTable.GetText301()], CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        isPrimary = Convert.ToBoolean(indexRow[StringTable.GetText302()], CultureInfo.InvariantCulture);
                    }
                    UniqueKey key;
                    if (isPrimary)
                    {
                        // All primary rows feed one key, named after the first primary row seen.
                        if (this.primaryIndex == null)
                        {
                            this.primaryIndex = new UniqueKey(indexName);
                        }
                        key = this.primaryIndex;
                    }
                    else
                    {
                        // Lookup by name reuses the key created for an earlier row of the same
                        // index.
                        if (!this.indexes.Contains(indexName))
                        {
                            this.indexes.Add(new UniqueKey(indexName));
                        }
                        key = this.indexes.GetByKey(indexName);
                    }
                    // IsUnique is set again on every row of a key, so the last row read decides
                    // it; the first dialect stores the opposite flag, so its value is negated.
                    if (session.Dialect == DatabaseProvider.MsSqlCeProvider)
                    {
                        key.IsUnique = !Convert.ToBoolean(indexRow[StringTable.GetText303()], CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        key.IsUnique = Convert.ToBoolean(indexRow[StringTable.GetText304()], CultureInfo.InvariantCulture);
                    }
                    key.Columns.Add(new IndexColumn((string)indexRow[StringTable.GetText290()]));
                }
            }
            else
            {
                // MySQL reports primary-key membership on the column rows, so those names are
                // collected first and then used to route the index rows.
                if (session.ProviderKind == ProviderKind.MySqlProvider)
                {
                    DataTable columnTable = session.QueryTable(new TextStatement(string.Format(CultureInfo.InvariantCulture, StringTable.GetText305(), new object[]
                    {
                        tableName
                    })));
                    // Names are lowered with the invariant culture both here and in the later
                    // Contains check, so this matching ignores case.
                    List<string> primaryColumns = new List<string>();
                    foreach (DataRow columnRow in columnTable.Rows)
                    {
                        ColumnDefinition column = new ColumnDefinition((string)columnRow[StringTable.GetText306()]);
                        // The same field is passed as both type and size, because the MySQL
                        // mapping reads the length out of the type text with its regex.
                        column.ColumnType = TableSchema.MapColumnType(columnRow[StringTable.GetText307()], columnRow[StringTable.GetText307()], (string)null, session);
                        // Nullability defaults to true and becomes false only in the branch below,
                        // when the field is present and its text passes the NameComparer check
                        // against a fixed string.
                        bool nullable = true;
                        if (!columnRow.IsNull(StringTable.GetText308()))
                        {
                            string nullText = (string)columnRow[StringTable.GetText308()];
                            if (NameComparer.A(nullText, StringTable.GetText309()))
                            {
                                nullable = false;
                            }
                        }
                        column.IsNullable = nullable;
                        // A column joins primaryColumns only when the key field is non-null and
                        // equals a fixed string exactly.
                        if (!columnRow.IsNull(StringTable.GetText310()) && (string)columnRow[StringTable.GetText310()] == StringTable.GetText311())
                        {
                            primaryColumns.Add(column.Name.ToLower(CultureInfo.InvariantCulture));
                        }
                        this.columns.Add(column);
                    }
                    DataTable indexTable = session.QueryTable(new TextStatement(string.Format(CultureInfo.InvariantCulture, StringTable.GetText312(), new object[]
                    {
                        tableName
                    })));
                    indexTable.DefaultView.Sort = StringTable.GetText313();
                    // Routing depends only on the column: any index row whose column is in
                    // primaryColumns joins primaryIndex, whatever the index name; other rows are
                    // merged by index name as in the OLE DB path.
                    foreach (DataRowView indexRow in indexTable.DefaultView)
                    {
                        string indexName = (string)indexRow[StringTable.GetText314()];
                        string columnName = (string)indexRow[StringTable.GetText315()];
                        UniqueKey key;
                        if (primaryColumns.Contains(columnName.ToLower(CultureInfo.InvariantCulture)))
                        {
                            if (this.primaryIndex == null)
                            {
                                this.primaryIndex = new UniqueKey(indexName);
                            }
                            key = this.primaryIndex;
                        }
                        else
                        {
                            if (!this.indexes.Contains(indexName))
                            {
                                this.indexes.Add(new UniqueKey(indexName));
                            }
                            key = this.indexes.GetByKey(indexName);
                        }
                        // The uniqueness flag is stored inverted and negated here; the last row of
                        // a key decides its final value.
                        key.IsUnique = !Convert.ToBoolean(indexRow[StringTable.GetText316()], CultureInfo.InvariantCulture);
                        key.Columns.Add(new IndexColumn(columnName));
                    }
                }
                else
                {
                    if (session.ProviderKind == ProviderKind.PostgreSqlProvider)
                    {
                        DataTable columnTable = session.QueryTable(new TextStatement(string.Format(CultureInfo.InvariantCulture, StringTable.GetText317(), new object[]
                        {
                            tableName
                        })));
                        // Maps the catalog's column numbers to definitions, because PostgreSQL
                        // index rows list columns by number rather than name; Dictionary.Add
                        // throws if two rows share a number.
                        Dictionary<int, ColumnDefinition> columnsByNumber = new Dictionary<int, ColumnDefinition>();
                        foreach (DataRow columnRow in columnTable.Rows)
                        {
                            ColumnDefinition column = new ColumnDefinition((string)columnRow[StringTable.GetText216()]);
                            // Only this path supplies the third, detail value, turned into a
                            // nullable string; MapColumnType uses it to split one type name
                            // between BinaryType and TextType.
                            column.ColumnType = TableSchema.MapColumnType(columnRow[StringTable.GetText307()], columnRow[StringTable.GetText318()], Helpers.ToNullableString(columnRow[StringTable.GetText319()]), session);
                            column.IsNullable = !(bool)columnRow[StringTable.GetText320()];
                            columnsByNumber.Add((int)columnRow[StringTable.GetText321()], column);
                            this.columns.Add(column);
                        }
                        DataTable indexTable = session.QueryTable(new TextStatement(string.Format(CultureInfo.InvariantCulture, StringTable.GetText322(), new object[]
                        {
                            tableName
                        })));
                        foreach (DataRowView indexRow in indexTable.DefaultView)
                        {
                            string indexName = (string)indexRow[StringTable.GetText216()];
                            // Each PostgreSQL row is a whole index, so a fresh key is built per
                            // row instead of being merged by name.
                            UniqueKey key = new UniqueKey(indexName);
                            // The column list is split on single spaces; for example, "1 3" adds
                            // the columns numbered 1 and 3, in that order, and a number missing
                            // from columnsByNumber throws KeyNotFoundException.
                            string[] columnNumbers = ((string)indexRow[StringTable.GetText323()]).Split(new char[]
                            {
                                ' '
                            });
                            foreach (string columnNumber in columnNumbers)
                            {
                                int number = Convert.ToInt32(columnNumber, CultureInfo.InvariantCulture);
                                key.Columns.Add(new IndexColumn(columnsByNumber[number].Name));
                            }
                            key.IsUnique = (bool)indexRow[StringTable.GetText324()];
                            // A primary row replaces primaryIndex outright, so if several rows
                            // were primary, the last one would remain.
                            if ((bool)indexRow[StringTable.GetText325()])
                            {
                                this.primaryIndex = key;
                            }
                            else
                            {
                                this.indexes.Add(key);
                            }
                        }
                    }
                    else if (session.ProviderKind == ProviderKind.OracleProvider)
                    {
                        DataTable columnTable = session.QueryTable(new TextStatement(string.Format(CultureInfo.InvariantCulture, StringTable.GetText326(), new object[]
                        {
                            tableName
                        })));
                        foreach (DataRow columnRow in columnTable.Rows)
                        {
                            ColumnDefinition column = new ColumnDefinition((string)columnRow[StringTable.GetText290()]);
                            // The size field falls back to a second field when the first is
                            // DBNull, and only then is it handed to MapColumnType.
                            column.ColumnType = TableSchema.MapColumnType(columnRow[StringTable.GetText296()], (columnRow[StringTable.GetText327()] == DBNull.Value) ? columnRow[StringTable.GetText328()] : columnRow[StringTable.GetText327()], (string)null, session);
                            // A column is nullable only when the field equals a fixed string
                            // exactly; any other value, including other casing, gives
                            // non-nullable.
                            column.IsNullable = ((string)columnRow[StringTable.GetText292()] == StringTable.GetText329());
                            this.columns.Add(column);
                        }
                        // The index catalog for all tables is queried once per session and kept in
                        // dataSource.TableMap.Table. Later tables reuse that DataTable and only
                        // change its RowFilter. The loop runs while holding a lock on this table
                        // instance.
                        lock (this)
                        {
                            if (this.dataSource.TableMap.Table == null)
                            {
                                this.dataSource.TableMap.Table = session.QueryTable(new TextStatement(string.Format(CultureInfo.InvariantCulture, StringTable.GetText330(), new object[0])));
                            }
                            // The filter is built by concatenating tableName between two fixed
                            // strings, and it replaces the previous filter on the shared cached
                            // view; the loop below therefore sees only this table's rows.
                            this.dataSource.TableMap.Table.DefaultView.RowFilter = StringTable.GetText331() + tableName + StringTable.GetText332();
                            foreach (DataRowView indexRow in this.dataSource.TableMap.Table.DefaultView)
                            {
                                string indexName = (string)indexRow[StringTable.GetText300()];
                                string columnName = (string)indexRow[StringTable.GetText290()];
                                UniqueKey key;
                                // The primary test compares a nullable string field with a fixed
                                // value, so DBNull values route the row to the secondary indexes.
                                if (Helpers.ToNullableString(indexRow[StringTable.GetText333()]) == StringTable.GetText334())
                                {
                                    if (this.primaryIndex == null)
                                    {
                                        this.primaryIndex = new UniqueKey(indexName);
                                    }
                                    key = this.primaryIndex;
                                }
                                else
                                {
                                    if (!this.indexes.Contains(indexName))
                                    {
                                        this.indexes.Add(new UniqueKey(indexName));
                                    }
                                    key = this.indexes.GetByKey(indexName);
                                }
                                // Uniqueness is true only when the field equals a fixed string; as
                                // in the other paths, the last row of a key decides.
                                key.IsUnique = ((string)indexRow[StringTable.GetText335()] == StringTable.GetText304());
                                key.Columns.Add(new IndexColumn(columnName));
                            }
                        }
                    }
                }
            }
            // Set only after every query succeeded; if any step throws, the flag stays false and
            // EnsureLoaded will retry on the next access.
            this.loaded = true;
        }

        /// <summary>
        /// Compares table, the desired definition, with the same-named entry in schema, the current
        /// state. The statements are appended in order: dropped columns, then either CREATE TABLE
        /// or added columns with optional default updates, then extra binary-column statements on
        /// Npgsql, new indexes, and finally a primary key for an existing table that had none.
        /// Columns present on both sides emit nothing, but the existing column's default and
        /// nullability are overwritten in place. An empty block means nothing to do.
        /// </summary>
        internal static StatementBlock BuildDiffScript(DatabaseSchema schema, TableSchema table, DbSession session)
        {
            StatementBlock result = new StatementBlock();
            TableSchema item = table;
            // When the schema has no table of that name, existing is null and every column, index
            // and key is treated as new.
            TableSchema existing = schema.Tables.Contains(item.Name) ? schema.Tables.GetByKey(item.Name) : null;
            // For an existing table, its stored name is used in the statements; otherwise the
            // desired name is used.
            string tableName = (existing != null) ? existing.Name : table.Name;
            if (!table.Removed)
            {
                ColumnList newColumns = new ColumnList();
                foreach (ColumnDefinition column in item.Columns)
                {
                    // A column is emitted when the table is new or when the existing table lacks a
                    // column of that name; type differences on matching names produce no
                    // statement.
                    if (existing == null || !existing.Columns.Contains(column.Name))
                    {
                        // The default is wrapped in a ConstantValue typed with the column's own
                        // type, and only when a default is set; otherwise no default node is
                        // attached.
                        cx definition = new cx(column.Name, new DataTypeExpression(column.ColumnType), ColumnFlags.NoFlags, (column.DefaultValue != null) ? new ConstantValue(column.DefaultValue, column.ColumnType) : null);
                        if (column.IsNullable)
                        {
                            // Nullable columns get Flag1; non-nullable columns keep NoFlags.
                            definition.Constraints |= ColumnFlags.Flag1;
                        }
                        newColumns.Add(definition);
                    }
                    else
                    {
                        if (existing != null)
                        {
                            // No ALTER is emitted for a matching column; the desired default and
                            // nullability are copied onto the schema's existing column object, so
                            // the schema passed in is changed by this call.
                            ColumnDefinition existingColumn = existing.Columns.GetByKey(column.Name);
                            existingColumn.DefaultValue = column.DefaultValue;
                            existingColumn.IsNullable = column.IsNullable;
                        }
                    }
                }
                if (existing != null)
                {
                    // Collects existing columns that are absent from the desired table; all of
                    // them go into one statement, appended before any add or create.
                    SqlListExpression droppedColumns = new SqlListExpression();
                    foreach (ColumnDefinition oldColumn in existing.Columns)
                    {
                        if (!item.Columns.Contains(oldColumn.Name))
                        {
                            droppedColumns.Add(new DialectNode(new ColumnExpression(oldColumn.Name)));
                        }
                    }
                    if (droppedColumns.Count > 0)
                    {
                        // BoolOption.Legacy is used for this dropping statement, while the adding
                        // statements below use BoolOption.Standard.
                        ISpecifiedNode dropStatement = new ISpecifiedNode(new TableIdentifier(tableName), BoolOption.Legacy, droppedColumns);
                        result.Append(dropStatement);
                    }
                }
                // A primary key is put into the column list only for a new table, where it becomes
                // part of CREATE TABLE; an existing table without one gets it in the separate ALTER
                // below.
                if (existing == null && item.PrimaryIndex != null)
                {
                    // For a new table, the primary key goes into newColumns as a SetOperation with
                    // Flag2, so newColumns can hold both column and key nodes; the loop further
                    // down filters with OfType for that reason.
                    ColumnNameList keyColumns = new ColumnNameList();
                    foreach (IndexColumn keyColumn in item.PrimaryIndex.Columns)
                    {
                        keyColumns.UnescapeHex(keyColumn.Name);
                    }
                    newColumns.Add(new SetOperation(item.PrimaryIndex.Name, keyColumns, ColumnFlags.Flag2));
                }
                // A new table gets one SqlCreateNode holding every column and the key; an existing
                // table gets one statement listing all added columns.
                if (newColumns.Count > 0)
                {
                    if (existing == null)
                    {
                        SqlCreateNode createStatement = new SqlCreateNode(new TableIdentifier(tableName), newColumns);
                        result.Append(createStatement);
                    }
                    else
                    {
                        SqlListExpression addedColumns = new SqlListExpression();
                        ColumnAssignmentList defaults = new ColumnAssignmentList();
                        // For an existing table, newColumns holds only column definitions, because
                        // the key SetOperation is added only when existing is null; this is what
                        // lets the loop treat each element as cx.
                        foreach (cx addedColumn in newColumns)
                        {
                            addedColumns.Add(new DialectNode((SqlNode)addedColumn.Clone()));
                            // Only on Jet are the defaults of added columns also collected into a
                            // separate UpdateStatement, appended right after the ALTER.
                            if (addedColumn.Default != null && session.ProviderKind == ProviderKind.MsJetProvider)
                            {
                                defaults.Add(new ColumnAssignment(addedColumn.ColumnName, (ConstantValue)addedColumn.Default.Clone()));
                            }
                        }
                        ISpecifiedNode addStatement = new ISpecifiedNode(new TableIdentifier(tableName), BoolOption.Standard, addedColumns);
                        result.Append(addStatement);
                        if (defaults.Count > 0)
                        {
                            result.Append(new UpdateStatement(new TableIdentifier(tableName), defaults, null));
                        }
                    }
                    // OfType skips the primary-key SetOperation added for a new table, so only
                    // real column definitions are checked.
                    foreach (cx addedColumn in newColumns.OfType<cx>())
                    {
                        // On Npgsql, every added BinaryType column gets an extra statement after the
                        // create or alter.
                        if (session.Dialect == DatabaseProvider.NpgsqlProvider && addedColumn.ColumnDataType.SqlDataType == ColumnDataType.BinaryType)
                        {
                            // Formatted with the column name first and the table name second, and
                            // without an explicit culture, unlike the other string.Format calls in
                            // this file.
                            result.Append(new TextStatement(string.Format(StringTable.GetText336(), addedColumn.ColumnName, tableName)));
                        }
                    }
                }
                // Indexes are matched by name only: a desired index missing from the existing
                // table is created, an existing index with the same name but other columns is left
                // alone, and indexes found only on the existing side are never dropped.
                foreach (UniqueKey index in item.Indexes)
                {
                    if (existing == null || !existing.Indexes.Contains(index.Name))
                    {
                        // Index columns are passed in the key's stored order, which for loaded
                        // tables is the catalog row order.
                        ColumnNameList indexColumns = new ColumnNameList();
                        foreach (IndexColumn indexColumn in index.Columns)
                        {
                            indexColumns.UnescapeHex(indexColumn.Name);
                        }
                        SqlMergeNode createIndex = new SqlMergeNode(index.Name, new TableIdentifier(tableName), index.IsUnique, indexColumns);
                        result.Append(createIndex);
                    }
                }
                // An existing table that had no primary key gets it in a separate ALTER, after its
                // indexes. The key flags also include Flag4 when the key is unique.
                if (existing != null && existing.PrimaryIndex == null && item.PrimaryIndex != null)
                {
                    SqlListExpression addedKeys = new SqlListExpression();
                    ColumnNameList keyColumns = new ColumnNameList();
                    foreach (IndexColumn keyColumn in item.PrimaryIndex.Columns)
                    {
                        keyColumns.UnescapeHex(keyColumn.Name);
                    }
                    // The key node gets Flag2, plus Flag4 when the desired primary index is
                    // unique.
                    addedKeys.Add(new DialectNode(new SetOperation(item.PrimaryIndex.Name, keyColumns, ColumnFlags.Flag2 | (item.PrimaryIndex.IsUnique ? ColumnFlags.Flag4 : ColumnFlags.NoFlags))));
                    ISpecifiedNode keyStatement = new ISpecifiedNode(new TableIdentifier(tableName), BoolOption.Standard, addedKeys);
                    result.Append(keyStatement);
                }
            }
            else
            {
                // A removed table yields a statement only when the schema still contains it;
                // otherwise the block is returned empty.
                if (schema.Tables.Contains(tableName))
                {
                    result.Append(new FromClause(new TableIdentifier(tableName)));
                }
            }
            // The caller receives the block even when empty; an empty block means no differences
            // were found, apart from the in-place column updates above.
            return result;
        }
    }
}
