using System;
using System.Globalization;

namespace Expressions
{
    /// <summary>
    /// A message file that StringLocalizer cannot load or read.
    /// </summary>
    public class ResourceLoadException : Exception
    {
        public ResourceLoadException(string message, params object[] args)
            : base(string.Format(CultureInfo.InvariantCulture, message, args))
        {
        }
    }
}
