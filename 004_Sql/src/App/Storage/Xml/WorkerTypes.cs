/*
 * Declares generic producer and converter delegates, the combinable bit-set enums MemoryFlags,
 * ShareMode and AccessMode, the LoadPriority values, and IWorker, which exposes a progress
 * reporter and runs a ThreadStart, returning an Exception.
 */
using System;
using System.Threading;

namespace App.Storage.Xml {
    public delegate T Producer<T>();
    public delegate TOut Converter<TIn, TOut>(TIn input);
    [Flags]
    public enum MemoryFlags {
        None = 0,
        Free = 65536,
        Private = 131072,
        Mapped = 262144
    }
    [Flags]
    public enum ShareMode {
        None = 0,
        Delete = 4
    }

    [Flags]
    public enum AccessMode {
        None = 0,
        Read = 256,
        Write = 512
    }
    public enum LoadPriority {
        Low = 32,
        Normal = 48,
        High = 64
    }
    public interface IWorker
    {
        Reporting.ProgressReporter Status { get; }
        Exception Run(ThreadStart work);
    }
}
