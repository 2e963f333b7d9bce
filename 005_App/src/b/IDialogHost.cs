using System;
using System.Threading;
using Reporting;

namespace b
{
    /// <summary>
    /// A progress dialog as ErrorReporter.CreateProgress hands it out: runs work on another thread
    /// while it shows the progress the work reports.
    /// </summary>
    public interface IDialogHost : IDisposable
    {
        ProgressReporter GetProgressScope();

        Exception RunWithProgress(ThreadStart work);
    }
}
