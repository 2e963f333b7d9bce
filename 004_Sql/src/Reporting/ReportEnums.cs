/*
 * Declares report aggregate kinds, grouping modes, sort states and result groupings, several of
 * them with aliases that share a value.
 */
using System;

namespace Reporting {

    public enum AggregateKind {
        /// <summary>
        /// The Description texts label the aggregates; NoAggregate's label is a single space.
        /// </summary>
        [System.ComponentModel.Description(" ")]
        NoAggregate = 0,
        [System.ComponentModel.Description("Count")]
        CountAggregate = 1,
        [System.ComponentModel.Description("Sum")]
        SumAggregate = 2,
        [System.ComponentModel.Description("Max")]
        MaxAggregate = 3,
        [System.ComponentModel.Description("Min")]
        MinAggregate = 4,
        [System.ComponentModel.Description("Group By")]
        GroupByAggregate = 5,
    }

    public enum GroupingMode {
        None = 0,
        Value = 1,
        Range = 2,
        Custom = 3,
        /// <summary>
        /// Rows and All equal Value and Range, HAusrichtungZentriert and HF also equal Range, and
        /// Columns, HAusrichtungRechts and Hf equal Custom.
        /// </summary>
        Rows = Value,
        All = Range,
        Columns = Custom,
        HAusrichtungZentriert = Range,
        HAusrichtungRechts = Custom,
        HF = Range,
        Hf = Custom,
    }

    public enum SortState {
        /// <summary>
        /// The descriptions have the «key» form that StringLocalizer.IsLocalizationKey accepts, so
        /// Translate can turn them into localized text.
        /// </summary>
        [System.ComponentModel.Description("«Unsorted»")]
        Unsorted = 0,
        [System.ComponentModel.Description("«Ascending»")]
        Ascending = 1,
        [System.ComponentModel.Description("«Descending»")]
        Descending = 2,
    }

    public enum ResultGrouping {
        None = 0,
        Grouped = 1,
        Summarized = 2,
        /// <summary>
        /// All and HAusrichtungZentriert equal Grouped; Total, VAusrichtungUnten and Hg equal
        /// Summarized.
        /// </summary>
        All = Grouped,
        Total = Summarized,
        HAusrichtungZentriert = Grouped,
        VAusrichtungUnten = Summarized,
        Hg = Summarized,
    }
}
