/*
 * Times an operation from construction until Dispose, which stops the stopwatch and then calls
 * Report, so Report runs after timing has stopped.
 */
using System;
using System.Diagnostics;

namespace App.Storage.Xml
{
	public class StopwatchScope : IDisposable
	{
		Stopwatch stopwatch;
		string operation;

		public StopwatchScope(string operationName)
		{
			operation = operationName;
			stopwatch = new Stopwatch();
			stopwatch.Start();
		}

		public void Report()
		{
		}

		protected virtual void DisposeManaged(bool disposing)
		{
			if (disposing)
			{
				stopwatch.Stop();
				Report();
			}
		}

		public void Dispose()
		{
			DisposeManaged(true);
			GC.SuppressFinalize(this);
		}
	}
}
