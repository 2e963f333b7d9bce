/*
 * Thin wrappers that pass Path.DirectorySeparatorChar to PathHelper's trim, join and
 * trailing-character routines, returning PathHelper's result as is.
 */
using System;
using System.IO;

namespace App.Storage.Xml
{
    public static class PathUtil
    {
        /// <param name="parPath">path</param>
        public static String NormalizeSeparators(String parPath)
        {
            return PathHelper.TrimTrailingChar(parPath, Path.DirectorySeparatorChar);
        }

        /// <param name="parBase">base path</param>
        /// <param name="parPaths">sub paths</param>
        public static String CombinePath(String parBase, params String[] parPaths)
        {
            // The separator goes first, then the base, then the sub paths in the order given.
            return PathHelper.JoinPath(Path.DirectorySeparatorChar, parBase, parPaths);
        }

        /// <param name="parPath">path</param>
        public static String EnsureTrailingSeparator(String parPath)
        {
            return PathHelper.EnsureTrailingChar(parPath, Path.DirectorySeparatorChar);
        }
    }
}
