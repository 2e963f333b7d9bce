namespace g
{
    /// <summary>
    /// Stand-in: 002 ScanGroupsView calls AppAssemblyMarker.b() when the scan list is entered and
    /// uses nothing it returns; nothing else names the class, and what the call did is not in the
    /// recovered code, so it does nothing.
    /// </summary>
    internal static class AppAssemblyMarker
    {
        public static void b()
        {
        }
    }
}
