/*
 * Runs a sequence of StreamTransform stages as a pipeline. The constructor builds one
 * BufferedPipeStream between each pair of neighbouring stages, and Execute starts every stage but
 * the last on its own background thread and runs the last one on the caller's thread. Data flows
 * from the input stream through the pipes to the output stream, and Execute returns when the last
 * stage does.
 */
namespace Expressions {
    using System;
    using System.IO;
    using System.Threading;
    using System.Collections.Generic;

    /// <summary>
    /// 调用多个数据筛选器分块处理数据的数据流
    /// </summary>
    public class StreamFilterChain : IDisposable {
        #region Classes

        /// <summary>
        /// Runs one stage. When the stage writes to a pipe, writing is closed afterwards so the
        /// next stage's reads reach end of stream; when the stage throws, the error is set on the
        /// pipe instead, so the next stage's reads throw it.
        /// </summary>
        private sealed class FilterWorker {
            public Stream input;
            public Stream output;
            public StreamTransform filter;

            public void Run() {
                try {
                    filter(input, output);
                } catch (Exception error) {
                    // Only the last stage runs on the calling thread; there the exception propagates.
                    if (!(output is BufferedPipeStream)) {
                        throw;
                    }
                    ((BufferedPipeStream)output).SetError(error);
                    return;
                }
                if (output is BufferedPipeStream) {
                    ((BufferedPipeStream)output).CloseWriting(false);
                }
            }
        }

        #endregion

        #region Fields

        private StreamTransform[] stages;
        private List<BufferedPipeStream> pipes;
        #endregion

        #region Constructors

        /// <summary>
        /// 使用指定的筛选器创建处理链
        /// </summary>
        public StreamFilterChain(params StreamTransform[] filters) {
            if (filters == null) {
                throw new ArgumentNullException("filters");
            }
            // Empty arrays and null elements are rejected, so there is always a last stage to run
            // on the calling thread.
            if (filters.Length == 0 || Array.IndexOf(filters, null) >= 0) {
                throw new ArgumentException("filters");
            }

            stages = filters;
            // Three filters give two pipes: stage 0 reads the input and writes pipe 0, stage 1
            // reads pipe 0 and writes pipe 1, and stage 2 reads pipe 1 and writes the output.
            pipes = new List<BufferedPipeStream>(stages.Length - 1);
            for (int i = 0; i < filters.Length - 1; i++) {
                pipes.Add(new BufferedPipeStream());
            }
        }
        #endregion

        #region Methods

        #region Public Methods
        /// <summary>
        /// 同时处理输入流和输出流
        /// </summary>
        public void Execute(Stream inputStream, Stream outputStream) {
            if (pipes == null) {
                throw new ObjectDisposedException(GetType().Name);
            }
            if (inputStream == null) {
                throw new ArgumentNullException(StringTable.GetText24());
            }
            if (!inputStream.CanRead) {
                throw new ArgumentException(StringTable.GetText24());
            }
            if (outputStream == null) {
                throw new ArgumentNullException(StringTable.GetText25());
            }
            if (!outputStream.CanWrite) {
                throw new ArgumentException(StringTable.GetText25());
            }

            ThreadStart lastStreamDelegate = null;
            for(int i = 0; i < stages.Length; i++){
                FilterWorker worker = new FilterWorker();
                worker.input = i == 0 ? inputStream : pipes[i - 1];
                worker.output = i == stages.Length - 1 ? outputStream : pipes[i];
                worker.filter = stages[i];
                ThreadStart myStreamDelegate = worker.Run;
                if (i < stages.Length - 1) {
                    // Background threads do not keep the process alive if the caller stops waiting
                    // on the chain.
                    Thread t = new Thread(myStreamDelegate);
                    t.IsBackground = true;
                    t.Start();
                } else {
                    lastStreamDelegate = myStreamDelegate;
                }
            }

            // Returns when the last stage returns, without waiting for earlier stage threads to
            // exit; an exception from the last stage reaches the caller.
            lastStreamDelegate();
        }

        /// <summary>
        /// 释放 StreamFilterChain 类的当前实例所使用的所有资源。
        /// </summary>
        public void Dispose() {
            if (pipes != null) {
                foreach (BufferedPipeStream stream in pipes) {
                    stream.Dispose();
                }

                // A null pipe list marks the chain as disposed, and Execute then throws
                // ObjectDisposedException.
                pipes = null;
            }
        }
        #endregion //Public Methods


        #endregion //Methods
    }
}
