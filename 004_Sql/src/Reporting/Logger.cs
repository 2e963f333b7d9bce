/*
 * Appends formatted log entries to a text file, one line each, carrying a timestamp, level, thread
 * id, calling assembly, type and method, and the message. Open sets the path and opens the file,
 * and Write reopens it lazily whenever it was closed. With close-after-write set, the file is
 * flushed and closed after every entry. Timestamps are the time of the first open plus a
 * stopwatch, so they advance steadily even if the system clock changes. A lock around file access
 * keeps concurrent writers from interleaving lines.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.ComponentModel;

namespace Reporting
{
    #region Logger

    public class Logger : IDisposable
    {
        #region Fields

        /// <summary>
        /// Set once by the first Begin; every timestamp is startTime plus stopwatch.Elapsed.
        /// </summary>
        private DateTime startTime;
        private Stopwatch stopwatch;
        private StreamWriter writer;
        private string filePath;
        private object syncRoot = new object();
        private bool autoFlush;
        /// <summary>
        /// When true, every write flushes and closes the file, and Open closes it right after its
        /// first entry.
        /// </summary>
        private bool closeAfterWrite;
        private LogLevel level;

        #endregion

        #region Constructors

        public Logger()
        {
        }

        #endregion

        #region Methods

        #region Properties

        #region Filename

        /// <summary>
        /// The entry written here passes the same level filter as any other, so it is dropped
        /// unless the threshold admits Debug.
        /// </summary>
        public void Open(string value)
        {
            filePath = value;
            Begin();
            Write(LogLevel.Debug, StringTable.dg());
            if (GetCloseAfterWrite())
            {
                End();
            }
        }

        public string GetFilePath()
        {
            return filePath;
        }

        #endregion

        #region FlushOnWrite

        public bool GetAutoFlush()
        {
            return autoFlush;
        }

        public void SetAutoFlush(bool value)
        {
            autoFlush = value;
        }

        #endregion

        #region RightNow

        public bool GetCloseAfterWrite()
        {
            return closeAfterWrite;
        }

        public void SetCloseAfterWrite(bool value)
        {
            closeAfterWrite = value;
        }

        #endregion

        #region Threshold

        public LogLevel GetLevel()
        {
            return level;
        }

        public void SetLevel(LogLevel value)
        {
            level = value;
        }

        #endregion

        #endregion

        #region IDisposable Members

        protected virtual void ReleaseResources(bool disposing)
        {
            if (disposing)
            {
                Close();
            }
        }

        public void Dispose()
        {
            ReleaseResources(true);
            GC.SuppressFinalize(this);
        }

        public void Close()
        {
            End();
        }

        #endregion

        #region Begin, End

        private void Begin()
        {
            // The stopwatch is created only on the first call, so later reopenings keep the same
            // time base; any open writer is closed before a new one is opened.
            if (stopwatch == null)
            {
                stopwatch = new Stopwatch();
                startTime = DateTime.Now;
                stopwatch.Start();
            }
            End();
            int retryTimes = 0;
            while (true)
            {
                try
                {
                    // The header line goes out only when the file did not exist before this open.
                    bool needHeader = !File.Exists(filePath);
                    // Appends with FileShare.ReadWrite, so others can hold the file open for
                    // reading or writing at the same time.
                    writer = new StreamWriter(new FileStream(filePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite), Encoding.UTF8);
                    if (needHeader)
                        writer.WriteLine(StringTable.dH());
                }
                catch (IOException)
                {
                    // IOException is retried up to 20 times at 100 ms intervals, about two seconds
                    // in all, then rethrown; other exceptions are not caught.
                    if (retryTimes++ < 20)
                    {
                        System.Threading.Thread.Sleep(100);
                        continue;
                    }
                    throw;
                }
                break;
            }
        }

        private void End()
        {
            if (writer != null) writer.Dispose();
            writer = null;
        }

        #endregion

        #region Write

        private static string Escape(string text)
        {
            return StringTable.dh() + text + StringTable.dI();
        }

        /// <summary>
        /// Entries above the threshold are dropped before any formatting work. Open must have run
        /// before an entry passes this filter, since the timestamp reads the stopwatch that Begin
        /// creates.
        /// </summary>
        private void Write(LogLevel kind, string message, params object[] args)
        {
            if (kind > GetLevel())
                return;

            StackTrace stackTrace = new StackTrace();
            StackFrame stackFrame = null;
            // Walks up to the first frame whose method is not declared by this logger's type, so
            // the entry names the code that called LogInfo, LogError and the like.
            for (int i = 0; i < stackTrace.FrameCount; i++)
            {
                stackFrame = stackTrace.GetFrame(i);
                if (stackFrame.GetMethod().DeclaringType != GetType())
                    break;
            }

            StringBuilder logMessage = new StringBuilder();
            logMessage.Append(StringTable.di());
            DateTime appNow = startTime + stopwatch.Elapsed;
            logMessage.Append(StringTable.dJ()).Append(appNow.ToString(StringTable.dj(), CultureInfo.InvariantCulture)).Append(StringTable.dK());
            // The level name comes from the enum's TypeDescriptor converter.
            string kindStr = (string)TypeDescriptor.GetConverter(typeof(LogLevel)).ConvertTo(kind, typeof(string));
            logMessage.Append(StringTable.dk()).Append(kindStr).Append(StringTable.dK());
            logMessage.Append(StringTable.dL()).Append(Thread.CurrentThread.ManagedThreadId).Append(StringTable.dK());

            MethodBase method = stackFrame.GetMethod();
            logMessage.Append(StringTable.dl()).Append('[').Append(method.DeclaringType.Assembly.GetName().Name).Append(']');
            logMessage.Append(method.DeclaringType.FullName).Append(StringTable.dK());
            logMessage.Append(StringTable.dM()).Append(method.Name).Append('[').Append(method.GetParameters().Length).Append(']').Append(StringTable.dK());

            logMessage.Append(StringTable.GetText18());
            // The single-argument Log methods pass null for args, so their message is written as
            // is and may contain braces; with arguments it goes through string.Format and must be
            // a valid format string.
            if (args != null)
            {
                logMessage.Append(Escape(string.Format(CultureInfo.InvariantCulture, message, args)));
            }
            else
            {
                logMessage.Append(Escape(message));
            }
            logMessage.Append(StringTable.dm());

            // The entry is built outside the lock and only file access is serialized; a writer
            // closed by close-after-write is reopened here as long as a path was set.
            lock (syncRoot)
            {
                if (writer == null && filePath != null)
                    Begin();
                if (writer != null)
                {
                    writer.WriteLine(logMessage.ToString());
                    if (GetAutoFlush() || GetCloseAfterWrite())
                        writer.Flush();
                    if (GetCloseAfterWrite())
                        End();
                }
            }
        }

        public void LogInfo(string message)
        {
            LogInfo(message, null);
        }

        public void LogInfo(string message, params object[] args)
        {
            Write(LogLevel.Information, message, args);
        }

        public void LogWarning(string message)
        {
            LogWarning(message, null);
        }

        public void LogWarning(string message, params object[] args)
        {
            Write(LogLevel.Warning, message, args);
        }

        public void LogError(string message)
        {
            LogError(message, null);
        }

        public void LogError(string message, params object[] args)
        {
            Write(LogLevel.Error, message, args);
        }

        public void LogDebug(string message)
        {
            LogDebug(message, null);
        }

        public void LogDebug(string message, params object[] args)
        {
            Write(LogLevel.Debug, message, args);
        }

        #endregion

        #endregion
    }

    #endregion
}
