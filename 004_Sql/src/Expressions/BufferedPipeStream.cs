/*
 * Connects a writing thread to a reading thread in memory. Write copies the bytes of each call
 * into a new chunk on a queue, and Read takes them back out, at most one chunk per call.
 * Manual-reset events carry the hand-off: data available and writing closed wake readers, space
 * available wakes writers held back by the buffer limit, and reading finished tells
 * CloseWriting(true) that the reader saw end of stream. queueLock guards the queue and the byte
 * count, readLock serializes readers over the current chunk, and SetError wakes every waiter so
 * pending calls throw the stored exception.
 */
namespace Expressions {
    using System;
    /// <summary>
    /// 将读和写流组合在一起的内存流
    /// </summary>
    public class BufferedPipeStream : System.IO.Stream {
        /// <summary>
        /// Chunks written but not yet taken by a reader; bufferedBytes counts only these, not what
        /// remains of currentChunk.
        /// </summary>
        private System.Collections.Generic.Queue<byte[]> chunks;
        /// <summary>
        /// The chunk a reader is part way through, with currentOffset as the next byte to copy;
        /// null when no chunk is in progress.
        /// </summary>
        private byte[] currentChunk;
        private int currentOffset;
        private int bufferedBytes;
        private System.Threading.ManualResetEvent writingClosedEvent;
        private System.Threading.ManualResetEvent dataAvailableEvent;
        /// <summary>
        /// Order matters for WaitAny, which reports the lowest signaled index. While data is still
        /// queued it returns 0 even after writing closes, so readers drain every chunk before they
        /// see end of stream at closedHandleIndex.
        /// </summary>
        private System.Threading.WaitHandle[] waitHandles;
        private System.Threading.ManualResetEvent spaceAvailableEvent;
        private System.Threading.ManualResetEvent readingFinishedEvent;
        private int closedHandleIndex;
        private volatile bool writingClosed;
        private object readLock;
        private object queueLock;
        private Exception error;
        /// <summary>
        /// Zero or less means no limit; a positive value makes Write wait while the queued bytes
        /// plus the new write would exceed it.
        /// </summary>
        private int bufferLimit;
        /// <summary>
        /// 获取并设置一个值, 用于限制存储在流中的数据量
        /// </summary>
        public int GetBufferLimit() {
            return bufferLimit;
        }
        public void SetBufferLimit(int limit) {
            bufferLimit = limit;
        }
        public BufferedPipeStream() {
            chunks = new System.Collections.Generic.Queue<byte[]>();
            bufferedBytes = 0;
            writingClosedEvent = new System.Threading.ManualResetEvent(false);
            dataAvailableEvent = new System.Threading.ManualResetEvent(false);
            waitHandles = new System.Threading.WaitHandle[] {dataAvailableEvent, writingClosedEvent};
            // Starts signaled because an empty buffer has room; readers set it again after each
            // dequeue.
            spaceAvailableEvent = new System.Threading.ManualResetEvent(true);
            readingFinishedEvent = new System.Threading.ManualResetEvent(false);
            closedHandleIndex = 1;
            readLock = new object();
            queueLock = new object();
        }

        public BufferedPipeStream(int limit) : this() {
            SetBufferLimit(limit);
        }

        public override bool CanRead {
            get {
                return true;
            }
        }

        public override bool CanSeek {
            get {
                return false;
            }
        }

        public override bool CanWrite {
            get {
                // Turns false once CloseWriting has run; Write then throws
                // InvalidOperationException.
                return !writingClosed;
            }
        }

        /// <summary>
        /// Nothing to flush: a chunk is visible to readers as soon as Write returns.
        /// </summary>
        public override void Flush() {
        }

        /// <summary>
        /// The pipe has no length or position, because bytes are removed as they are read.
        /// </summary>
        public override long Length {
            get {
                throw new NotSupportedException();
            }
        }

        public override long Position {
            get {
                throw new NotSupportedException();
            }
            set {
                throw new NotSupportedException();
            }
        }

        public override long Seek(long offset, System.IO.SeekOrigin origin) {
            throw new NotSupportedException();
        }

        public override void SetLength(long value) {
            throw new NotSupportedException();
        }
        #region Methods

        #region Public Methods

        public override int Read(byte[] buffer, int offset, int count) {
            // A stored error is thrown before any argument check, so every Read after SetError
            // fails.
            if (error != null) {
                throw error;
            }

            if (buffer == null) {
                throw new ArgumentNullException(StringTable.iV());
            }
            // offset must lie inside the buffer, so a zero-length buffer is rejected even when
            // count is zero.
            if (offset < 0 || offset >= buffer.Length) {
                throw new ArgumentOutOfRangeException(StringTable.iv());
            }
            if (count < 0 || (offset + count) > buffer.Length) {
                throw new ArgumentOutOfRangeException(StringTable.iW());
            }
            // Close nulls dataAvailableEvent, so a null here marks the stream as closed.
            if (dataAvailableEvent == null) {
                throw new ObjectDisposedException(GetType().Name);
            }

            if (count == 0) {
                return 0;
            }

            int waitResult;
            int copyCount;
            while (true) {
                // Blocks with no timeout until data is queued or writing is closed; SetError
                // signals writingClosedEvent, which also ends this wait.
                waitResult = System.Threading.WaitHandle.WaitAny(waitHandles);
                if (error != null) {
                    throw error;
                }
                lock (readLock) {
                    lock (queueLock) {
                        // A reader woken for data can find the queue empty when another reader
                        // took the chunk first; it then waits again. It returns 0 only when
                        // writing is closed and nothing is left, and it then releases
                        // CloseWriting(true) waiters.
                        if (currentChunk == null) {
                            if (chunks.Count == 0) {
                                if (waitResult == closedHandleIndex) {
                                    readingFinishedEvent.Set();
                                    return 0;
                                }
                                continue;
                            }

                            currentChunk = chunks.Dequeue();
                            // The byte count drops when a chunk leaves the queue, not as it is
                            // consumed, so a half-read chunk does not hold back writers; the space
                            // event then wakes any writer waiting on the limit.
                            bufferedBytes -= currentChunk.Length;
                            currentOffset = 0;
                            spaceAvailableEvent.Set();
                        }
                    }

                    // Copies from the current chunk only: with a 10-byte chunk, a Read of 4
                    // returns 4 and leaves the offset at 4, and a following Read of 100 returns
                    // the remaining 6 and drops the chunk. Callers must loop to fill a buffer.
                    int remaining = currentChunk.Length - currentOffset;
                    if (remaining > count) {
                        copyCount = count;
                        Buffer.BlockCopy(currentChunk, currentOffset, buffer, offset, count);
                        currentOffset += count;
                    } else {
                        copyCount = remaining;
                        Buffer.BlockCopy(currentChunk, currentOffset, buffer, offset, copyCount);
                        currentChunk = null;
                        currentOffset = 0;
                        // The data event is reset only when no chunk is current and the queue is
                        // empty. The check is made under queueLock so the signal of a Write that
                        // has just enqueued is not undone.
                        lock (queueLock) {
                            if (chunks.Count == 0) {
                                dataAvailableEvent.Reset();
                            }
                        }
                    }
                    return copyCount;
                }

            }
        }

        public override void Write(byte[] buffer, int offset, int count) {
            if (error != null) {
                throw error;
            }

            if (buffer == null) {
                throw new ArgumentNullException(StringTable.iV());
            }
            if (offset < 0 || offset >= buffer.Length) {
                throw new ArgumentOutOfRangeException(StringTable.iv());
            }
            if (count < 0 || (offset + count) > buffer.Length) {
                throw new ArgumentOutOfRangeException(StringTable.iW());
            }
            if (dataAvailableEvent == null) {
                throw new ObjectDisposedException(GetType().Name);
            }

            if (count == 0) {
                return;
            }

            // Back-pressure: the writer waits while the limit is positive, the write would push
            // queued bytes past it and something is already queued. The last condition lets a
            // write larger than the limit through once the queue is empty. With limit 100, 80
            // queued and count 30, the writer waits; after a reader dequeues and the count falls
            // to 0, it proceeds.
            while (GetBufferLimit() > 0 && (bufferedBytes + count) > GetBufferLimit() && bufferedBytes != 0) {
                lock (queueLock) {
                    // The condition is checked again under queueLock before the event is reset, so
                    // a dequeue between the outer check and the reset is taken into account;
                    // continue re-tests the loop.
                    if (!(GetBufferLimit() > 0 && (bufferedBytes + count) > GetBufferLimit() && bufferedBytes != 0)) {
                        continue;
                    }
                    spaceAvailableEvent.Reset();
                }
                spaceAvailableEvent.WaitOne();
                // SetError also sets the space event, so a writer held here wakes and throws.
                if (error != null) {
                    throw error;
                }
            }

            // The bytes are copied into a new chunk, so the caller may reuse its buffer as soon as
            // Write returns.
            byte[] tmpBuffer = new byte[count];
            Buffer.BlockCopy(buffer, offset, tmpBuffer, 0, count);
            
            lock (queueLock) {
                // Checked under queueLock, the same lock CloseWriting takes to mark the end, so no
                // chunk can be queued after writing is marked closed.
                if (writingClosed) {
                    throw new InvalidOperationException(StringTable.iw());
                }
                chunks.Enqueue(tmpBuffer);
                bufferedBytes += tmpBuffer.Length;
                dataAvailableEvent.Set();
            }
        }

        /// <summary>
        /// CloseWriting does nothing if an error has been set. Passing true blocks until a reader
        /// has seen the end of the stream or an error is set.
        /// </summary>
        public void CloseWriting(bool waitForReader) {
            if (error != null) {
                return;
            }
            if (dataAvailableEvent == null) {
                throw new ObjectDisposedException(GetType().Name);
            }
            lock (queueLock) {
                writingClosed = true;
                writingClosedEvent.Set();
            }
            if (waitForReader) {
                readingFinishedEvent.WaitOne();
            }
        }

        /// <summary>
        /// 设置流关闭时 Read/Write 操作应该抛出的 Exception 异常。
        /// </summary>
        public void SetError(System.Exception exception) {
            // Each event is read into a local before its null check, so the Set call uses the same
            // reference even if a concurrent Close nulls the field. The data event is left alone;
            // the closed event is what wakes readers.
            error = exception;
            System.Threading.ManualResetEvent closedEvent = writingClosedEvent;
            if (closedEvent != null) {
                closedEvent.Set();
            }
            System.Threading.ManualResetEvent spaceEvent = spaceAvailableEvent;
            if (spaceEvent != null) {
                spaceEvent.Set();
            }
            System.Threading.ManualResetEvent finishedEvent = readingFinishedEvent;
            if (finishedEvent != null) {
                finishedEvent.Set();
            }
        }

        /// <summary>
        /// Closes the current stream and releases any resources (such as sockets and file handles) associated with the current stream.
        /// </summary>
        public override void Close() {
            // Nulling the events marks the stream closed for Read, Write and CloseWriting, which
            // then throw ObjectDisposedException.
            base.Close();
            if (dataAvailableEvent != null) {
                dataAvailableEvent.Close();
                dataAvailableEvent = null;
            }
            if (writingClosedEvent != null) {
                writingClosedEvent.Close();
                writingClosedEvent = null;
            }
            if (spaceAvailableEvent != null) {
                spaceAvailableEvent.Close();
                spaceAvailableEvent = null;
            }
            if (readingFinishedEvent != null) {
                readingFinishedEvent.Close();
                readingFinishedEvent = null;
            }
        }
        #endregion //Public Methods

        #endregion //Methods
    }
}
