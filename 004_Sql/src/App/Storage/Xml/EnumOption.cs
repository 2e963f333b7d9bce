/*
 * Builds value and label pairs from an enum's members for display. GetOptions reflects over the
 * enum's constants and keeps only those with a DescriptionAttribute. It localizes the description
 * when a StringLocalizer instance exists and the text is a localization key, then applies an
 * optional filter. Each kept member becomes an EnumOption that holds the value and its label.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Collections.Generic;
using Sql;
using Expressions;

namespace App.Storage.Xml
{
	[Obfuscation(Feature = "ReuseNames")]
	public struct EnumOption
	{
		private object value;
		private string displayString;

		public EnumOption(object value, string displaystring)
		{
			this.value = value;
			displayString = displaystring;
		}

		public static EnumOption[] GetOptions(Type enumtype, Predicate<object> filter)
		{
			List<EnumOption> values = new List<EnumOption>();

			foreach (FieldInfo field in enumtype.GetFields())
			{
				// IsLiteral keeps only the enum's constants and skips the instance field that
				// every enum carries for its underlying value.
				if (field.IsLiteral)
				{
					object[] attributes = field.GetCustomAttributes(typeof(DescriptionAttribute), false);
					if (attributes.Length > 0)
					{
						DescriptionAttribute attribute = (DescriptionAttribute)attributes[0];
						string displaystring = attribute.Description;
						if (Singleton<StringLocalizer>.IsCreated && StringLocalizer.IsLocalizationKey(displaystring))
							displaystring = Singleton<StringLocalizer>.GetInstance().Translate(displaystring, new object[0]);

						object value = field.GetValue(null);

						if (filter == null || filter(value))
						{
							// The filter sees the boxed enum value, but the stored Value is
							// unboxed to int, which needs an int-backed enum; members without a
							// description never reach the filter.
							values.Add(new EnumOption((int)value, displaystring));
						}
					}
				}
			}

			return values.ToArray();
		}

		public static string DisplayStringPropertyName
		{
			get
			{
				return StringTable.GetText370();
			}
		}

		public static string ValuePropertyName
		{
			get
			{
				return StringTable.GetText147();
			}
		}

		public object Value
		{
			get
			{
				return value;
			}
			set
			{
				this.value = value;
			}
		}

		public string DisplayString
		{
			get
			{
				return displayString;
			}
			set
			{
				displayString = value;
			}
		}
	}
}
