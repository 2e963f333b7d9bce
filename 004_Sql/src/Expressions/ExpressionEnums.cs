namespace Expressions {
    /// <summary>
    /// Comparison operators for filter conditions. The numeric values may be persisted, so members
    /// should not be reordered.
    /// </summary>
    public enum FilterOperator {
        Equal = 0,
        NotEqual = 1,
        Less = 2,
        LessOrEqual = 3,
        Greater = 4,
        GreaterOrEqual = 5,
        Like = 6,
        NotLike = 7,
        In = 8,
        NotIn = 9,
        IsNull = 10,
        IsNotNull = 11,
    }

    public enum SortOrder {
        None = 0,
        Ascending = 1,
        Descending = 2,
    }

    public enum ExportFormat {
        None = 0,
        Pdf = 1,
        Csv = 2,
        Excel = 3,
        Xml = 4,
        Html = 5,
    }

    public enum ReportAlignment {
        Left = 0,
        Center = 1,
        Right = 2,
        Top = 3,
        Middle = 4,
        Bottom = 5,
    }

    /// <summary>
    /// Only the numeric value identifies a kind, so the order of the members must stay fixed.
    /// </summary>
    public enum ExpressionKind {
        Default = 0,
        Kind1 = 1,
        Kind2 = 2,
        Kind3 = 3,
        Kind4 = 4,
        Kind5 = 5,
        Kind6 = 6,
        Kind7 = 7,
        Kind8 = 8,
        Kind9 = 9,
        Kind10 = 10,
        Kind11 = 11,
        Kind12 = 12,
        Kind13 = 13,
        Kind14 = 14,
    }
}
