using System;
using App.Bootstrap;
using Mapping;

namespace Reporting
{
    /// <summary>
    /// The stored scan scripts, keyed by id. The name of their table is not known from the
    /// recovered code; RS_SCRIPTS follows the name of the table of the scan ranges.
    /// </summary>
    public class ScriptRegistry : MappedCollection<Guid, ScanScript>
    {
        public ScriptRegistry()
            : base(AppBootstrap.CurrentSession(), "RS_SCRIPTS")
        {
        }
    }
}
