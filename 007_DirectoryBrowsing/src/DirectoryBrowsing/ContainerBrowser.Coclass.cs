using System.Runtime.InteropServices;

namespace DirectoryBrowsing
{
    public static partial class ContainerBrowser
    {
        /// <summary>
        /// The console's version object (the coclass behind IBrowseResult).
        /// </summary>
        [ComImport, Guid("D6FEDB1D-CF21-4BD9-AF3B-C5468E9C6684")]
        public class ContainerBrowserClass
        {
        }

        /// <summary>
        /// The handle inside a PackedHandle (a remotable handle: the in-process handle value).
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct PackedPayload
        {
            public int Handle;
        }
    }
}
