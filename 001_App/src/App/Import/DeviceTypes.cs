namespace App.Import
{
    /// <summary>
    /// Device type names
    /// </summary>
    public static class DeviceTypes
    {
        /// <summary>
        /// an unknown device type
        /// </summary>
        public static readonly string Unknown = "Unknown";

        /// <summary>
        /// a workstation device type
        /// </summary>
        public static readonly string Workstation = "Workstation";

        /// <summary>
        /// a notebook hardware type. Provided to simplify distinction between workstations and notebooks
        /// </summary>
        public static readonly string Notebook = "Notebook";

        /// <summary>
        /// a server hardware type
        /// </summary>
        public static readonly string Server = "Server";

        /// <summary>
        /// a network device hardware type
        /// </summary>
        public static readonly string NetworkDevice = "Network Device";

        /// <summary>
        /// a network switch device type
        /// </summary>
        public static readonly string NetworkSwitch = "Network Switch";
    }
}
