using System;
using DataAccess;
using Mapping;

namespace App.Catalog
{
    /// <summary>
    /// The order, names and images of the device classes (list generation rules), keyed by class
    /// id. The name of their table is not known from the recovered code; RX_CLASSORDER follows
    /// the names of the other catalog tables. The records are read when the repository is made.
    /// </summary>
    public class DeviceClassRepository : MappedCollection<Guid, ClassOrderRecord>
    {
        public DeviceClassRepository(DbSession connection)
            : base(connection, "RX_CLASSORDER")
        {
            Reload();
        }
    }
}
