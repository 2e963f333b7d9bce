/*
 * Helpers for URL paths. Three of them pass '/' to the same PathHelper routines that PathUtil
 * calls with the directory separator. AddQueryParameter appends one URL-encoded name=value pair to
 * a path.
 */
using System;
using System.Text;
using System.Web;

namespace App.Storage.Xml
{
    public static class UrlUtil
    {
        /// <param name="parPath">path</param>
        public static String NormalizeUrlPath(String parPath)
        {
            return PathHelper.TrimTrailingChar(parPath, '/');
        }

        public static String CombineUrl(String parBasePath, params String[] parPaths)
        {
            return PathHelper.JoinPath('/', parBasePath, parPaths);
        }

        /// <param name="parPath">path</param>
        public static String EnsureTrailingSlash(String parPath)
        {
            return PathHelper.EnsureTrailingChar(parPath, '/');
        }

        /// <summary>
        /// path'e parametre getirir
        /// </summary>
        public static String AddQueryParameter(String parPath, String parArgVar, String parArgVal)
        {
            StringBuilder aPathBilder = new StringBuilder(parPath);
            // Any '?' already in the path means a query exists, so the pair is joined with '&'.
            // For example, 'a?x=1' plus (y, 2) gives 'a?x=1&y=2', while 'a' gives 'a?y=2'.
            if (parPath.IndexOf('?') >= 0)
                aPathBilder.Append('&');
            else
                aPathBilder.Append('?');

            // Name and value are encoded separately, so an '=' or '&' inside either cannot split
            // the pair.
            aPathBilder.Append(HttpUtility.UrlEncode(parArgVar)).
            Append('=').
            Append(HttpUtility.UrlEncode(parArgVal));

            return aPathBilder.ToString();
        }
    }
}
