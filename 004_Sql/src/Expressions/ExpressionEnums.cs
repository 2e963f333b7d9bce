/*
 * Declares the enums used by expressions: filter comparison operators, sort orders with logical
 * operators, export formats with arithmetic operators, alignments with aggregates, and expression
 * kinds including built-in functions.
 */
namespace Expressions {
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
        And = 3,
        Or = 4,
        Not = 5,
        /// <summary>
        /// KQ, Kq and KR are aliases that share the values 3, 4 and 5 with And, Or and Not; for
        /// such shared values Enum.ToString may return either name.
        /// </summary>
        KQ = And,
        Kq = Or,
        KR = Not,
    }

    public enum ExportFormat {
        None = 0,
        Pdf = 1,
        Csv = 2,
        Excel = 3,
        Xml = 4,
        Html = 5,
        Add = 6,
        Subtract = 7,
        Multiply = 8,
        Divide = 9,
        Modulo = 10,
    }

    public enum ReportAlignment {
        Left = 0,
        Center = 1,
        Right = 2,
        Top = 3,
        Middle = 4,
        Bottom = 5,
        None = 6,
        Count = 7,
        Sum = 8,
        Average = 9,
        Min = 10,
        Max = 11,
        /// <summary>
        /// These aliases share the values 7 to 11 with Count, Sum, Average, Min and Max; for
        /// example, jT is 9, like Average.
        /// </summary>
        jS = Count,
        jT = Average,
        js = Sum,
        jt = Max,
        jU = Min,
    }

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
        Now = 15,
        Upper = 16,
        Lower = 17,
        Trim = 18,
        Substring = 19,
        Length = 20,
        LeftTrim = 21,
        RightTrim = 22,
        CurrentDate = 23,
        CurrentTime = 24,
        ColumnIndex = 25,
        CurrentUser = 26,
        NewId = 27,
        Concat = 28,
        Sign = 29,
        Abs = 30,
        ToText = 31,
        /// <summary>
        /// Values run from 0 to 31 and from 33 to 37; no member has the value 32.
        /// </summary>
        Time = 33,
        Date = 34,
        Null = 35,
        IfNull = 36,
        Call = 37,
    }
}
