using System.Collections.Generic;

namespace Mapping
{
    internal static class TokenTables
    {
        internal static Dictionary<string, int> QueryCounts;
        internal static Dictionary<string, int> BlockCounts;
        internal static Dictionary<string, int> BlockOffsets;
        internal static Dictionary<string, int> ChunkCounts;
        internal static Dictionary<string, int> ChunkOffsets;
        internal static Dictionary<string, int> DataCounts;
    }
}
