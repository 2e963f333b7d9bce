using System;
using App.Bootstrap;
using Mapping;

namespace Reporting
{
    /// <summary>
    /// The stored scan groups, keyed by id. The name of their table is not known from the
    /// recovered code; RS_SCANGROUPS follows the name of the table of their ranges.
    /// </summary>
    public class ScanGroupRegistry : MappedCollection<Guid, ScanJob2>
    {
        public ScanGroupRegistry()
            : base(AppBootstrap.CurrentSession(), "RS_SCANGROUPS")
        {
        }
    }
}
