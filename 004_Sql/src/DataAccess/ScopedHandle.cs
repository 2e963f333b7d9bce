/*
 * Wraps a DbSession in a transaction begun by the constructor; Release commits and Close rolls
 * back, each optionally disposing the session and clearing it, and Refresh commits and begins a
 * new transaction. Dispose ends a transaction still open, committing or rolling back according to
 * the constructor flag.
 */
using System;

namespace DataAccess
{
	public class ScopedHandle : IDisposable
	{
		private DbSession session;
		private bool disposeSession;
		private bool commitOnDispose;

		public ScopedHandle(DbSession ftObject)
			: this(ftObject, false, false)
		{
		}

		public ScopedHandle(DbSession ftObject, bool fDisposeSession, bool fCommitOnDispose)
		{
			disposeSession = fDisposeSession;
			commitOnDispose = fCommitOnDispose;
			session = ftObject;
			ftObject.BeginTransaction();
		}

		public DbSession GetInner()
		{
			return session;
		}
		public void Release()
		{
			session.CommitTransaction();
			if (disposeSession)
				session.Dispose();
			// Clearing the session makes a later Dispose skip it, so the transaction is not ended
			// twice.
			session = null;
		}

		public void Close()
		{
			session.RollbackTransaction();
			if (disposeSession)
				session.Dispose();
			session = null;
		}

		public void Refresh()
		{
			session.CommitTransaction();
			session.BeginTransaction();
		}

		protected virtual void DisposeManaged(bool disposing)
		{
			if (disposing && session != null)
			{
				if (commitOnDispose)
					Release();
				else
					Close();
			}
		}

		public void Dispose()
		{
			DisposeManaged(true);
			GC.SuppressFinalize(this);
		}
	}
}
