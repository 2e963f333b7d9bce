/*
 * Marks a class with a single name that GetName returns. DataViewCollection matches this name
 * against type-column values.
 */
using System;

namespace Mapping
{
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
  public sealed class MappedNameAttribute : Attribute
  {
    private string name = "";
    public MappedNameAttribute(string value)
    {
      name = value;
    }
    public string GetName()
    {
      return name;
    }
  }
}
