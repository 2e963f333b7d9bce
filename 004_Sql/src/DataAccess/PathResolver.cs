using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace DataAccess
{
	public class PathResolver
	{
		public enum PathKind
		{
			Localization
		}

		public static object CreateInstance(string assemblyName, string typeName, string errorText, params object[] args)
		{
			Type type;
			try
			{
				type = Assembly.Load(assemblyName).GetType(typeName, true);
			}
			catch (Exception ex)
			{
				throw new FormattedException(errorText, ex);
			}
			return Activator.CreateInstance(type, args);
		}

		public static XmlSerializer GetSerializer(Type type)
		{
			return new XmlSerializer(type);
		}

		public Stream GetResourceStream(string name)
		{
			return typeof(PathResolver).Assembly.GetManifestResourceStream(name);
		}

		public string GetDirectory(PathKind kind)
		{
			return AppDomain.CurrentDomain.BaseDirectory;
		}

		public string ResolveFile(string name)
		{
			return Path.Combine(GetDirectory(PathKind.Localization), name);
		}
	}
}
