namespace Services
{
    /// <summary>
    /// Stand-in for the remote access setup of the web interface (the Windows service and the
    /// HTTP registration it starts, and the account it runs under). Here the web interface runs
    /// under mono-fastcgi-server4 behind nginx, set up outside the program, so there is nothing
    /// to start or to restart: Start reports that no restart is needed, and the account given
    /// for the service is not kept.
    /// </summary>
    public static class RemoteAccess
    {
        public static void Start(int? mode, bool enabled, out bool rebooting)
        {
            rebooting = false;
        }

        public static void SetCredentials(string userName, string password)
        {
        }
    }
}
