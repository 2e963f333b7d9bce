/*
 * Root list of menu actions for XML, where each ActionItem is a repeated action element, plus a
 * presetsloaded attribute flag.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

namespace App.DeviceTree
{
	[Obfuscation(Feature="ReuseNames")]
	public class ActionList
	{
		private bool presetsLoaded;

		/// <summary>
		/// Starts empty, not null, so items can be added at once.
		/// </summary>
		[XmlElement("action")]
		public List<ActionItem> Actions = new List<ActionItem>();

		[XmlAttribute("presetsloaded")]
		public bool PresetsLoaded
		{
			get
			{
				return presetsLoaded;
			}
			set
			{
				presetsLoaded = value;
			}
		}
	}
}
