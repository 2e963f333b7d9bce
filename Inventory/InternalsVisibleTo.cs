// Build file, not part of the recovered program: lets the tests reach the library's internal
// members (the DbSession / DatabaseManager constructors over an open connection,
// TableSchema.BuildDiffScript).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Inventory.Tests")]
