using System;
using System.Collections.Generic;
using System.Globalization;

namespace Reporting
{
	/// <summary>
	/// Encapsulates a combination of input to the scanning mechanism, 
	/// including properties defined by the <see cref="ScanOptions" /> class.
	/// </summary>
	/// <seealso cref="ScanOptions" />
	public class ScanJob
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ScanJob" /> class 
		/// using the specified target and options.
		/// </summary>
		public ScanJob(string target, ScanOptions options)
		{
			// A null target stays null rather than throwing; any other target is stored trimmed,
			// so "  C:\\x " becomes "C:\\x".
			if (target != null)
			{
				SetTarget(target.Trim());
			}
			// Each job gets its own empty properties dictionary, so jobs never share it.
			SetProperties(new Dictionary<Type, object>());
			SetOptions(options);
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="ScanJob" /> class 
		/// using the specified target, error and options.
		/// </summary>
		public ScanJob(string target, Exception error, ScanOptions options) : this(target, options)
		{
			// The base constructor runs first, so the target and options are already set when the
			// error is stored.
			SetError(error);
		}

		/// <summary>
		/// Gets the target of the scan.
		/// </summary>
		public string GetTarget()
		{
			return target;
		}
		/// <summary>
		/// Sets the target of the scan.
		/// </summary>
		private void SetTarget(string value)
		{
			target = value;
		}
		/// <summary>
		/// Gets a Boolean value indicating whether the target is a 
		/// drive-rooted or UNC path.
		/// </summary>
		public bool IsRootedPath()
		{
			string path = GetTarget();
			if (!string.IsNullOrEmpty(path))
			{
				// Lower-casing lets one range test accept both "C:" and "c:".
				path = path.ToLower(CultureInfo.InvariantCulture);
				// More than three characters are needed, so a bare root like "c:\\" is not
				// reported as rooted.
				if (path.Length > 3)
				{
					if (
						path[0] >= 'a' && path[0] <= 'z'
						&& path[1] == ':' && path[2] == '\\'
						)
					{
						return true;
					}
					// Any target starting with two backslashes counts as UNC; the server part is
					// not checked.
					if (path[0] == '\\' && path[1] == '\\')
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Gets the <see cref="Exception" />, if any, that has been provided as 
		/// part of the <see cref="ScanJob" />.
		/// </summary>
		public Exception GetError()
		{
			return error;
		}
		/// <summary>
		/// Sets the <see cref="Exception" />, if any, that has been provided as 
		/// part of the <see cref="ScanJob" />.
		/// </summary>
		private void SetError(Exception value)
		{
			error = value;
		}

		/// <summary>
		/// Gets the dictionary of <see cref="Type" /> arguments. 
		/// On instantiation, the dictionary is created empty.
		/// </summary>
		public Dictionary<Type, object> GetProperties()
		{
			return properties;
		}
		/// <summary>
		/// Sets the dictionary of <see cref="Type" /> arguments.
		/// </summary>
		private void SetProperties(Dictionary<Type, object> value)
		{
			properties = value;
		}

		/// <summary>
		/// Gets <see cref="ScanOptions" /> to be used to carry out the scan.
		/// </summary>
		public ScanOptions GetOptions()
		{
			return options;
		}
		/// <summary>
		/// Sets <see cref="ScanOptions" /> to be used to carry out the scan.
		/// </summary>
		private void SetOptions(ScanOptions value)
		{
			options = value;
		}

		#region FIELDS

		/// <summary>
		/// Holds the backing value of the target.
		/// </summary>
		string target;
		/// <summary>
		/// Holds the backing value of the error.
		/// </summary>
		Exception error;
		/// <summary>
		/// Holds the backing value of the properties.
		/// </summary>
		Dictionary<Type, object> properties;
		/// <summary>
		/// Holds the backing value of the options.
		/// </summary>
		ScanOptions options;

		#endregion FIELDS
	}
}
