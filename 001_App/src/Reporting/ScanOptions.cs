using System;
using System.Collections.Generic;

using App.Bootstrap;
using App.Storage.Xml;

namespace Reporting
{
	/// <seealso cref="ICloneable" />
	/// <summary>
	/// Provides a set of options for a scan. The options are passed to the 
	/// constructor of <see cref="ScanJob" />.
	/// </summary>
	public class ScanOptions : ICloneable
	{
		/// <summary>
		/// Creates the lists of a new instance, keyed by the GetKey helpers.
		/// </summary>
		public ScanOptions()
		{
			SetTags(new List<string>());
			SetTargets(new CloneableKeyedCollection<string, CredentialOption>(GetKey));
			SetSessions(new CloneableKeyedCollection<Guid, SessionInfo>(GetKey));
		}

		#region SPECIAL VALUES

		/// <summary>
		/// Special user name value which stands for the logged on user.
		/// </summary>
		/// <value>Configured LOGGEDONUSER string.</value>
		public static readonly string LoggedOnUserMarker = "*LOGGEDONUSER*";

		/// <summary>
		/// Default timeout value.
		/// </summary>
		public static readonly int DefaultTimeout = 100;

		#endregion SPECIAL VALUES

		#region PROPERTIES

		/// <summary>
		/// Gets a value indicating whether the options are enabled.
		/// </summary>
		public bool IsEnabled()
		{
			return enabled;
		}
		/// <summary>
		/// Sets a value indicating whether the options are enabled.
		/// </summary>
		public void SetEnabled(bool ao)
		{
			enabled = ao;
		}

		/// <summary>
		/// Gets a value indicating whether verbose scanning is requested.
		/// </summary>
		public bool IsVerbose()
		{
			return verbose;
		}
		/// <summary>
		/// Sets a value indicating whether verbose scanning is requested.
		/// </summary>
		public void SetVerbose(bool ao)
		{
			verbose = ao;
		}

		/// <summary>
		/// Gets the timeout value.
		/// </summary>
		public int GetTimeout() { return timeout; }

		/// <summary>
		/// Sets the timeout value.
		/// </summary>
		public void SetTimeout(int val) { timeout = val; }

		/// <summary>
		/// Sets the username used when scanning.
		/// </summary>
		/// <seealso cref="LoggedOnUserMarker" />
		public void SetUserName(string val) { userName = val; }

		/// <summary>
		/// Gets the username used when scanning.
		/// </summary>
		/// <seealso cref="LoggedOnUserMarker" />
		public string GetUserName() { return userName; }

		/// <summary>
		/// Sets the product key.
		/// </summary>
		public void SetProductKey(string val) { productKey = val; }

		/// <summary>
		/// Gets the product key.
		/// </summary>
		public string GetProductKey() { return productKey; }

		/// <summary>
		/// Sets the machine name.
		/// </summary>
		public void SetMachineName(string val) { machineName = val; }

		/// <summary>
		/// Gets the machine name.
		/// </summary>
		public string GetMachineName() { return machineName; }

		/// <summary>
		/// Sets the installation path.
		/// </summary>
		public void SetInstallPath(string val) { installPath = val; }

		/// <summary>
		/// Gets the installation path.
		/// </summary>
		public string GetInstallPath() { return installPath; }

		/// <summary>
		/// Gets the collection of tags.
		/// </summary>
		public IList<string> GetTags() { return tags; }

		/// <summary>
		/// Sets the collection of tags.
		/// </summary>
		public void SetTags(IList<string> value) { tags = value; }

		/// <summary>
		/// Gets the GUID-keyed dictionary of <see cref="SessionInfo" />
		/// items.
		/// </summary>
		public CloneableKeyedCollection<Guid, SessionInfo> GetSessions() { return sessions; }

		/// <summary>
		/// Sets the GUID-keyed dictionary of <see cref="SessionInfo" />
		/// items.
		/// </summary>
		private void SetSessions(CloneableKeyedCollection<Guid, SessionInfo> val) { sessions = val; }

		/// <summary>
		/// Gets the named dictionary of <see cref="CredentialOption" /> items.
		/// </summary>
		public CloneableKeyedCollection<string, CredentialOption> GetTargets() { return targets; }

		/// <summary>
		/// Sets the named dictionary of <see cref="CredentialOption" /> items.
		/// </summary>
		public void SetTargets(CloneableKeyedCollection<string, CredentialOption> value) { targets = value; }

		#endregion PROPERTIES

		#region COMPUTED PROPERTIES

		/// <summary>
		/// Gets the computed username, in which “LOGGEDONUSER” 
		/// is resolved into the actual value.
		/// </summary>
		public string GetEffectiveUserName()
		{
			// A null or empty user name is treated the same as the marker, so an unset option
			// always resolves to the logged-on user.
			string retVal = GetUserName();
			if (string.IsNullOrEmpty(retVal) || retVal == LoggedOnUserMarker)
			{
				// The format call gets no arguments, so the text comes entirely from the string
				// table entry.
				retVal = AppBootstrap.FormatText(StringTable.FE(), new object[0]);
			}
			return retVal;
		}

		/// <summary>
		/// Gets the computed machine name, in which “LOGGEDONUSER” 
		/// is resolved into the actual value; anything from the first 
		/// '\xFFFF' character on is cut off.
		/// </summary>
		public string GetEffectiveMachineName()
		{
			string retVal = this.GetMachineName();
			// The same marker and empty test as for the user name apply here, so an unset machine
			// name resolves to a looked-up value.
			if (string.IsNullOrEmpty(retVal) || retVal == LoggedOnUserMarker)
			{
				retVal = AppBootstrap.FormatText(StringTable.Fe(), new object[0]);
			}
			// Everything from the first '\xFFFF' on is dropped; "HOST\xFFFFrest" yields "HOST",
			// and a string without it is returned whole.
			const char nullChar = '\xFFFF';
			// The fallback text is also searched, so a marker character in it is cut off as well.
			int nullCharIndex = retVal.IndexOf(nullChar);
			if (nullCharIndex >= 0)
			{
				retVal = retVal.Substring(0, nullCharIndex);
			}
			return retVal;
		}

		#endregion COMPUTED PROPERTIES

		#region CLONEABLE CONTRACT

		/// <seealso cref="System.ICloneable.Clone" />
		/// <see cref="ICloneable.Clone()" />
		public object Clone()
		{
			// Enabled is copied, and the defaults of a new instance are not relied on.
			ScanOptions clone = new ScanOptions();
			clone.SetVerbose(this.IsVerbose());
			clone.SetTimeout(this.GetTimeout());
			// The target and session dictionaries are cloned instead of shared, so edits to the
			// clone's dictionaries do not reach this instance; whether the values inside are
			// copied depends on CloneableKeyedCollection.
			clone.SetTargets((CloneableKeyedCollection<string, CredentialOption>)this.GetTargets().Clone());
			clone.SetProductKey(this.GetProductKey());
			// The sessions setter is private, so Clone is the only shown place that replaces the
			// sessions dictionary.
			clone.SetSessions((CloneableKeyedCollection<System.Guid, SessionInfo>)this.GetSessions().Clone());
			// The tags get a new list, so adding to or removing from the clone's tags leaves this
			// instance's list alone; the strings themselves are shared.
			clone.SetTags(new List<string>(this.GetTags()));
			clone.SetInstallPath(this.GetInstallPath());
			clone.SetMachineName(this.GetMachineName());
			clone.SetEnabled(IsEnabled());
			clone.SetUserName(GetUserName());
			return clone;
		}
		/// <summary>
		/// Gets the key of a <see cref="CredentialOption" />.
		/// </summary>
		private static string GetKey(CredentialOption value) { return value.name; }
		/// <summary>
		/// Gets the key of a <see cref="SessionInfo" />.
		/// </summary>
		private static Guid GetKey(SessionInfo value) { return value.GetSessionId(); }
		#endregion CLONEABLE CONTRACT

		#region FIELDS

		/// <summary>
		/// These fields are never initialised here, so Clone throws on a fresh instance until
		/// targets, sessions and tags have been set.
		/// </summary>
		private IList<string> tags;
		private CloneableKeyedCollection<string, CredentialOption> targets;
		/// <summary>
		/// Timeout starts at zero, not DefaultTimeout, unless a caller sets it.
		/// </summary>
		private int timeout;
		private string userName;
		private string productKey;
		private string machineName;
		private string installPath;
		private CloneableKeyedCollection<Guid, SessionInfo> sessions;
		private bool enabled;
		private bool verbose;

		#endregion FIELDS
	}

	/// <summary>
	/// Holds the identifier, name, key and token of a session.
	/// </summary>
	public class SessionInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SessionInfo" /> class.
		/// </summary>
		public SessionInfo()
		{
		}

		#region PROPERTIES

		/// <summary>
		/// Gets the GUID that identifies this session.
		/// </summary>
		public System.Guid GetSessionId() { return sessionId; }

		/// <summary>
		/// Sets the GUID that identifies this session.
		/// </summary>
		public void SetSessionId(System.Guid value) { sessionId = value; }

		/// <summary>
		/// Gets the session name.
		/// </summary>
		public string GetSessionName() { return sessionName; }

		/// <summary>
		/// Sets the session name.
		/// </summary>
		public void SetSessionName(string value) { sessionName = value; }

		/// <summary>
		/// Gets the session key.
		/// </summary>
		public string GetSessionKey() { return sessionKey; }

		/// <summary>
		/// Sets the session key.
		/// </summary>
		public void SetSessionKey(string value) { sessionKey = value; }

		/// <summary>
		/// Gets the session token.
		/// </summary>
		public string GetSessionToken() { return sessionToken; }

		/// <summary>
		/// Sets the session token.
		/// </summary>
		public void SetSessionToken(string value) { sessionToken = value; }

		#endregion PROPERTIES

		#region FIELDS

		private System.Guid sessionId;
		private string sessionName;
		private string sessionKey;
		private string sessionToken;

		#endregion FIELDS
	}
}
