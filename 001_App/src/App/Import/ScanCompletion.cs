using Reporting;

using System;

namespace App.Import
{
	/// <summary>
	/// Contains the context of a finished scan. 
	/// </summary>
	public class ScanCompletion
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ScanCompletion" /> class 
		/// using the specified parameters; the completion time is set to now.
		/// </summary>
		public ScanCompletion(Guid jobId, bool success, Guid requestId, Exception error, ScanResult2 result)
		{
			// All values are stored as given, so a failed completion may carry a null result and a
			// successful one a non-null error.
			SetJobId(jobId);
			SetSuccess(success);
			SetRequestId(requestId);
			SetError(error);
			SetResult(result);
			// The timestamp is local time taken at construction, so it marks when this notice was
			// built, not when the scan itself ended.
			SetCompletedAt(DateTime.Now);
		}

		/// <summary>
		/// Gets the job identifier.
		/// </summary>
		public Guid GetJobId()
		{
			return jobId;
		}
		/// <summary>
		/// Sets the job identifier.
		/// </summary>
		private void SetJobId(Guid value)
		{
			jobId = value;
		}

		/// <summary>
		/// Gets a value indicating whether the scan succeeded. 
		/// </summary>
		public bool IsSuccess()
		{
			return success;
		}
		/// <summary>
		/// Sets a value indicating whether the scan succeeded. 
		/// </summary>
		private void SetSuccess(bool value)
		{
			success = value;
		}

		/// <summary>
		/// Gets the request identifier.
		/// </summary>
		public Guid GetRequestId()
		{
			return requestId;
		}
		/// <summary>
		/// Sets the request identifier.
		/// </summary>
		private void SetRequestId(Guid value)
		{
			requestId = value;
		}

		/// <summary>
		/// Gets the <see cref="Exception" />, if any, of the scan.
		/// </summary>
		public Exception GetError()
		{
			return error;
		}
		/// <summary>
		/// Sets the <see cref="Exception" />, if any, of the scan.
		/// </summary>
		private void SetError(Exception value)
		{
			error = value;
		}

		/// <summary>
		/// Gets the result of the scan.
		/// </summary>
		public ScanResult2 GetResult()
		{
			return result;
		}
		/// <summary>
		/// Sets the result of the scan.
		/// </summary>
		private void SetResult(ScanResult2 value)
		{
			result = value;
		}

		/// <summary>
		/// Gets a <see cref="DateTime" /> value indicating when this instance was created. 
		/// </summary>
		public DateTime GetCompletedAt()
		{
			// Local time from DateTime.Now; compare with other local times, not UTC values.
			return completedAt;
		}
		/// <summary>
		/// Sets a <see cref="DateTime" /> value indicating when this instance was created. 
		/// </summary>
		private void SetCompletedAt(DateTime value)
		{
			completedAt = value;
		}

		#region FIELDS

		/// <summary>
		/// Holds the backing value of the job identifier.
		/// </summary>
		Guid jobId;
		/// <summary>
		/// Holds the backing value of the success flag.
		/// </summary>
		bool success;
		/// <summary>
		/// Holds the backing value of the request identifier.
		/// </summary>
		Guid requestId;
		/// <summary>
		/// Holds the backing value of the error.
		/// </summary>
		Exception error;
		/// <summary>
		/// Holds the backing value of the result.
		/// </summary>
		ScanResult2 result;
		/// <summary>
		/// Holds the backing value of the completion time.
		/// </summary>
		DateTime completedAt;

		#endregion FIELDS
	}
}
