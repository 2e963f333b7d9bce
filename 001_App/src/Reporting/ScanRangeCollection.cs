/*
 * Keyed collection of ScanRequest2 by Guid, mapped to RS_SCANRANGES in the current session.
 */
using System;
using App.Bootstrap;
using Mapping;

namespace Reporting 
{
    public class ScanRangeCollection : MappedCollection<System.Guid, ScanRequest2 >
    {
        public ScanRangeCollection() : base( AppBootstrap.CurrentSession(), "RS_SCANRANGES" )
        {
        }
    }
}
