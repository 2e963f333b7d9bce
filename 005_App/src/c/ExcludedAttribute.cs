using System;

namespace c
{
    /// <summary>
    /// Marks a predicate class whose conditions the filter builder leaves out of its rows.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ExcludedAttribute : Attribute
    {
    }
}
