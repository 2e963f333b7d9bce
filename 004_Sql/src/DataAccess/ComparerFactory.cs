using System;

namespace DataAccess
{
	public static class ComparerFactory
	{
		public static StringComparer A()
		{
			return StringComparer.InvariantCultureIgnoreCase;
		}

		public static StringComparer GetComparer()
		{
			return A();
		}

		public static StringComparer GetStringComparer()
		{
			return A();
		}

		public static StringComparer Create()
		{
			return A();
		}
	}
}
