/*
 * SQL node that yields a ConstantValue for each data row.
 */
using System.Data;

namespace Sql {
    public abstract class SqlDataSource : SqlNode {
        protected SqlDataSource() {
        }
        public abstract ConstantValue Resolve(DataRow ainRow);
    }
}
