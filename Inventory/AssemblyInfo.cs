using System.Reflection;

// The snap-in names itself by the library's product attribute (its data objects' display name and
// its registration); the recovered code has none, so it carries the program's name.
[assembly: AssemblyProduct("Inventory")]
