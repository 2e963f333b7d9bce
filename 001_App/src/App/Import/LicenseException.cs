using System;
using System.Data;
using System.Runtime.Serialization;

using App.Import;
using Expressions;
using Reporting;

namespace App.Import
{
	/// <summary>
	/// The attribute and the protected constructor together let this exception cross serialization
	/// boundaries with its extra fields.
	/// </summary>
	[Serializable()]
	/// <summary>
	/// Represents an error caused by a violation of licensing rules.
	/// </summary>
	/// <seealso cref="Exception" />
	public class LicenseException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LicenseException" /> 
		/// class. <paramref name="isExpired" /> tells whether the license has 
		/// expired or the license count has been exceeded.
		/// </summary>
		public LicenseException(int deviceId, int maxLicenses, bool isExpired)
			: base(isExpired ? "«License expired»" : "«License count exceeded»")
		{
			SetDeviceId(deviceId);
			SetMaxLicenses(maxLicenses);
			SetExpired(isExpired);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LicenseException" /> 
		/// class. This constructor is part of the .NET 
		/// <see cref="SerializationInfo" /> contract.
		/// </summary>
		protected LicenseException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// These names must match the keys written in GetObjectData, or deserialization throws
			// because an entry is missing.
			SetDeviceId(info.GetInt32("did"));
			SetMaxLicenses(info.GetInt32("ml"));
			SetExpired(info.GetBoolean("exp"));
		}

		/// <summary>
		/// Gets the device identifier.
		/// </summary>
		public int GetDeviceId()
		{
			return deviceId;
		}
		/// <summary>
		/// Sets the device identifier.
		/// </summary>
		private void SetDeviceId(int value)
		{
			deviceId = value;
		}

		/// <summary>
		/// Gets the maximum number of licenses.
		/// </summary>
		public int GetMaxLicenses()
		{
			return maxLicenses;
		}
		/// <summary>
		/// Sets the maximum number of licenses.
		/// </summary>
		private void SetMaxLicenses(int value)
		{
			maxLicenses = value;
		}

		/// <summary>
		/// Gets the Boolean value indicating whether 
		/// this exception arose from an expired license.
		/// </summary>
		public bool IsExpired()
		{
			return expired;
		}
		/// <summary>
		/// Sets the Boolean value indicating whether 
		/// this exception arose from an expired license.
		/// </summary>
		private void SetExpired(bool value)
		{
			expired = value;
		}

		/// <summary>
		/// Builds the message depending on the value of <see cref="IsExpired" />, 
		/// with the device identifier and the license limit substituted.
		/// </summary>
		public string BuildMessage()
		{
			// The expired and the over-limit cases use different format strings from the table.
			string dateFormatString = IsExpired() ? StringTable.CJ() : StringTable.Ci();
			// Both format arguments are strings in the order device identifier then licence limit;
			// the format strings must use their placeholders in that order.
			return StringLocalizer.BuildKey(dateFormatString, new string[] { GetDeviceId().ToString(), GetMaxLicenses().ToString() });
		}

		/// <summary>
		/// Gets the applicable message depending on the value of 
		/// <see cref="IsExpired" />.
		/// </summary>
		public string GetMessage()
		{
			// When the count is exceeded, a fixed table string is returned and the device and
			// limit are not included; only the expired case is formatted.
			if (!IsExpired())
			{
				return StringTable.Cj();
			}
			return this.BuildMessage();
		}

		/// <summary>
		/// This method is part of the .NET <see cref="SerializationInfo" /> contract 
		/// and is not otherwise documented.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The base call must come first so the base exception state is stored along with these
			// three values.
			base.GetObjectData(info, context);
			// The keys come from the string table, and the protected constructor reads them back
			// under fixed names, so the two must stay equal.
			info.AddValue(StringTable.CK(), GetDeviceId(), typeof(int));
			info.AddValue(StringTable.Ck(), GetMaxLicenses(), typeof(int));
			info.AddValue(StringTable.CL(), IsExpired(), typeof(bool));
		}

		#region FIELDS

		private int deviceId;
		private int maxLicenses;
		private bool expired;

		#endregion FIELDS
	}
}

namespace Reporting
{
	/// <summary>
	/// Provides the results of a scan read from a <see cref="ResultDataSet" />, 
	/// including the error details of the scan.
	/// </summary>
	public class ScanResult2
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ScanResult2" /> class 
		/// using the specified <see cref="ScanJob" />.
		/// </summary>
		/// <param name="scanRequest">Scan Request.</param>
		public ScanResult2(ScanJob scanRequest)
		{
			ScanRequest = scanRequest;
		}

		#region PROPERTIES

		/// <summary>
		/// Gets the name of the scanned computer.
		/// </summary>
		/// <value>Target computer name.</value>
		public string Name { get { return name; } internal set { name = value; } }

		/// <summary>
		/// Gets the value identifying the target.
		/// </summary>
		/// <value>Target name for the scan job.</value>
		public string TargetName { get { return targetName; } private set { targetName = value; } }

		/// <summary>
		/// Gets the text description of the scan error.
		/// </summary>
		/// <value>Error Description string.</value>
		public string ErrorDescription { get { return errorDescription; } private set { errorDescription = value; } }

		/// <summary>
		/// Gets a numeric representation of the success or failure of the scan.
		/// </summary>
		/// <value>Value of the <see cref="ScanResult" /> enum.</value>
		public ScanResult ErrorNumber { get { return errorNumber; } private set { errorNumber = value; } }

		/// <summary>
		/// Gets the source of the scan error.
		/// </summary>
		/// <value>Error source.</value>
		public string ErrorSource { get { return errorSource; } private set { errorSource = value; } }

		/// <summary>
		/// Gets the line number of the scan error.
		/// </summary>
		/// <value>Error line number.</value>
		public int ErrorLineNumber { get { return errorLineNumber; } private set { errorLineNumber = value; } }

		/// <summary>
		/// Gets the version of the scan mechanism.
		/// </summary>
		/// <value>Scan mechanism version.</value>
		public string RxScanVersion { get { return rxScanVersion; } private set { rxScanVersion = value; } }

		/// <summary>
		/// Gets the SSH error information.
		/// </summary>
		/// <value>SSH error information.</value>
		public string SshErrorInfo { get { return sshErrorInfo; } private set { sshErrorInfo = value; } }

		/// <summary>
		/// Gets further details of the scan.
		/// </summary>
		/// <value>Detail text.</value>
		public string Detail { get { return detail; } private set { detail = value; } }

		/// <summary>
		/// Gets or sets the <see cref="Exception" /> of the scan.
		/// </summary>
		/// <value>Exception causing scan failure.</value>
		public Exception Exception { get { return exception; } set { exception = value; } }

		/// <summary>
		/// Gets the <see cref="ScanJob" /> for which this scan was performed.
		/// </summary>
		/// <value>Scan Request object.</value>
		public ScanJob ScanRequest { get { return scanRequest; } private set { scanRequest = value; } }

		/// <summary>
		/// Gets or sets the processing stage of the scan.
		/// </summary>
		/// <value>State of the scan operation.</value>
		public ProcessingStage ScanResultState { get { return scanResultState; } set { scanResultState = value; } }

		/// <summary>
		/// Gets the progress text of the scan.
		/// </summary>
		/// <value>Scan progress text.</value>
		public string ProgressText { get { return progressText; } internal set { progressText = value; } }

		/// <summary>
		/// Gets or sets the <see cref="ResultDataSet" /> of the scan. Setting a 
		/// non-null value populates the other properties from it.
		/// </summary>
		/// <value>Dataset to retrieve data from.</value>
		public ResultDataSet DataSet
		{
			get { return dataSet; }
			set
			{
				// The data set is stored before anything is read, because the cell helpers read
				// through the DataSet property.
				dataSet = value;
				if (dataSet != null)
				{
					// optional properties
					string nameFromNamesTable = this.GetString(StringTable.cd(), StringTable.be());
					// Name is only overwritten when the names table gives a non-empty value, so a
					// name set earlier survives a data set that lacks it.
					if (!string.IsNullOrEmpty(nameFromNamesTable)) { Name = nameFromNamesTable; }
					TargetName = this.GetString(StringTable.Cx(), StringTable.ca());
					ErrorDescription = this.GetString(StringTable.Cx(), StringTable.Cy());
					// A missing cell reads as -1, so ErrorNumber becomes (ScanResult)(-1) and, not
					// being one of the OK values, gets the code suffix.
					ErrorNumber = (ScanResult)this.GetLong(StringTable.Cx(), StringTable.CY());
					ErrorSource = this.GetString(StringTable.Cx(), StringTable.CZ());
					ErrorLineNumber = this.GetInt(StringTable.Cx(), StringTable.Cz());
					RxScanVersion = this.GetString(StringTable.Cx(), StringTable.FF());
					SshErrorInfo = this.GetString(StringTable.Cx(), StringTable.cA());
					Detail = this.GetString(StringTable.Cx(), StringTable.bf());
					// append the formatted error number to failure messages
					if (
						ErrorNumber != ScanResult.Ok
						&& ErrorNumber != ScanResult.OkNoWmi
						&& ErrorNumber != ScanResult.OkSnmp
						&& ErrorNumber != ScanResult.OkSsh
						)
					{
						// If the description cell was missing, ErrorDescription was null and now
						// holds only the suffix text.
						ErrorDescription += StringTable.ay()
						+ CodeFormatter.FormatCode(ErrorNumber)
						+ StringTable.aZ();
					}
				}
			}
		}

		#region CELL RETRIEVAL

		/// <summary>
		/// Retrieves the value of the first cell of the specified <paramref name="columnName" />.
		/// </summary>
		/// <param name="tableName">Name of table to retrieve cell from.</param>
		/// <param name="columnName">
		/// Name of column to retrieve first cell of.
		/// </param>
		/// <returns>
		/// If the <paramref name="tableName" /> is not found, the 
		/// <paramref name="columnName" /> is not found or the table has no rows, 
		/// returns <c>null</c>. Otherwise returns the value of the first 
		/// cell along the <paramref name="columnName" />, in the 
		/// <paramref name="tableName" />'s <see cref="DataTable.Rows" />.
		/// </returns>
		protected object GetValue(string tableName, string columnName)
		{
			// Each check returns null instead of throwing, so a partial data set leaves the
			// matching properties at their defaults.
			if (DataSet == null) { return null; }
			if (!DataSet.Tables.Contains(tableName)) { return null; }
			DataTable table = DataSet.Tables[tableName];
			if (!table.Columns.Contains(columnName)) { return null; }
			int rowIndex = 0;
			// Only the first row is ever read; any further rows are ignored.
			if (table.Rows.Count <= rowIndex) { return null; }
			// A DBNull cell is returned as is, not as null, so the helpers below treat it
			// differently from a missing cell.
			return table.Rows[rowIndex][columnName];
		}

		/// <summary>
		/// Retrieves the value of the first cell of the specified <paramref name="columnName" /> 
		/// as a string.
		/// </summary>
		/// <param name="tableName">Name of table to retrieve cell from.</param>
		/// <param name="columnName">
		/// Name of column to retrieve first cell of.
		/// </param>
		/// <returns>
		/// The cell value, or <c>null</c> when it is not found.
		/// </returns>
		protected string GetString(string tableName, string columnName)
		{
			// A non-string cell makes this cast throw; a missing or DBNull cell gives null.
			object value = GetValue(tableName, columnName);
			return value is DBNull ? null : (string)value;
		}

		/// <summary>
		/// Retrieves the value of the first cell of the specified <paramref name="columnName" /> 
		/// as an integer.
		/// </summary>
		/// <param name="tableName">Name of table to retrieve cell from.</param>
		/// <param name="columnName">
		/// Name of column to retrieve first cell of.
		/// </param>
		/// <returns>
		/// The cell value, or -1 when it is not found.
		/// </returns>
		protected int GetInt(string tableName, string columnName)
		{
			// Convert.ToInt32 throws on DBNull and on values outside the int range.
			return Convert.ToInt32(GetValue(tableName, columnName) ?? (object)(-1));
		}

		/// <summary>
		/// Retrieves the value of the first cell of the specified <paramref name="columnName" /> 
		/// as a long integer.
		/// </summary>
		/// <param name="tableName">Name of table to retrieve cell from.</param>
		/// <param name="columnName">
		/// Name of column to retrieve first cell of.
		/// </param>
		/// <returns>
		/// The cell value, or -1 when it is not found.
		/// </returns>
		protected long GetLong(string tableName, string columnName)
		{
			// The ?? fallback only covers a missing cell; a DBNull cell still reaches
			// Convert.ToInt64 and throws.
			return Convert.ToInt64(GetValue(tableName, columnName) ?? (object)(-1));
		}

		#endregion

		#region backing store for auto properties
		string name;
		string targetName;
		string errorDescription;
		ScanResult errorNumber;
		string errorSource;
		int errorLineNumber;
		string rxScanVersion;
		string sshErrorInfo;
		string detail;
		Exception exception;
		ScanJob scanRequest;
		ProcessingStage scanResultState;
		string progressText;
		ResultDataSet dataSet;
		#endregion
		#endregion PROPERTIES
	}
}
