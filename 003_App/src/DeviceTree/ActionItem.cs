/*
 * Describes one menu action read from or written to XML: text, preset, command, arguments, icon
 * name and separator flag, plus two computed read-only helpers.
 */
using System.Drawing;
using System.Reflection;
using System.Xml.Serialization;

namespace App.DeviceTree
{
	[Obfuscation(Feature="ReuseNames")]
	public class ActionItem
	{
		private string label;

		private string preset;

		private string command;

		private string arguments;

		private string icon;

		private bool isSeparator;

		/// <summary>
		/// The label is the element's text content, not an attribute.
		/// </summary>
		[XmlText]
		public string Label
		{
			get
			{
				return label;
			}
			set
			{
				label = value;
			}
		}

		[XmlAttribute("preset")]
		public string Preset
		{
			get
			{
				return preset;
			}
			set
			{
				preset = value;
			}
		}

		[XmlAttribute("command")]
		public string Command
		{
			get
			{
				return command;
			}
			set
			{
				command = value;
			}
		}

		[XmlAttribute("arguments")]
		public string Arguments
		{
			get
			{
				return arguments;
			}
			set
			{
				arguments = value;
			}
		}

		[XmlAttribute("icon")]
		public string Icon
		{
			get
			{
				return icon;
			}
			set
			{
				icon = value;
			}
		}

		[XmlAttribute("separator")]
		public bool IsSeparator
		{
			get
			{
				return isSeparator;
			}
			set
			{
				isSeparator = value;
			}
		}

		/// <summary>
		/// Joins Command, the separator from Resources and Arguments; a null part adds nothing,
		/// since C# string concatenation treats null as empty.
		/// </summary>
		public string BuildCommandLine
		{
			get
			{
				return Command + Resources.CommandSeparator() + Arguments;
			}
		}

		/// <summary>
		/// Each read resolves the shared image store, looks up Icon and converts it to a 16 by 16
		/// bitmap.
		/// </summary>
		public Bitmap LoadIcon
		{
			get
			{
				Reporting.ImageSource catalog = Sql.Singleton<Reporting.ImageStore>.Resolve().GetImage(Icon);
				return catalog.ToBitmap2(16, 16);
			}
		}
	}
}
