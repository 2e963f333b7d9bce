/*
 * Declares general-purpose delegates: a parameterless callback, a two-argument handler and mapper,
 * a column comparison and a stage-list formatter.
 */
namespace Reporting {
    public delegate void Callback();
    public delegate void Handler<T1,T2>(T1 a1, T2 a2 );
    public delegate TResult Mapper<T1,T2,TResult>(T1 a1, T2 a2);
    public delegate bool ColumnComparison(int index, string first, string second);
    public delegate string Formatter(ProgressStageList stages);
}
