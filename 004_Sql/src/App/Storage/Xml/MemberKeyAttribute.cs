/*
 * Tags a method, property or field with a string key, and FindMemberName maps a key back to the
 * name of the public member of a type that carries it, including inherited attributes.
 */
using System;
using System.Reflection;

namespace App.Storage.Xml
{
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public class MemberKeyAttribute : Attribute
	{
		private string key;

		public MemberKeyAttribute(string value)
		{
			SetKey(value);
		}

		public string GetKey()
		{
			return key;
		}

		private void SetKey(string value)
		{
			key = value;
		}

		public static string FindMemberName(Type type, string value)
		{
			foreach (MemberInfo member in type.GetMembers())
			{
				foreach (MemberKeyAttribute attribute in member.GetCustomAttributes(typeof(MemberKeyAttribute), true))
				{
					// The comparison is exact and case-sensitive; the first match in GetMembers
					// order wins, and null is returned when no member has the key.
					if (attribute.GetKey() == value)
						return member.Name;
				}
			}

			return null;
		}
	}
}
