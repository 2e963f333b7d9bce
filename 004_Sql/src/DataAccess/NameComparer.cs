using System;

namespace DataAccess
{
	public static class NameComparer
	{
		public static bool A(string x, string y)
		{
			return ComparerFactory.A().Equals(x, y);
		}

		public static bool AreEqual(string x, string y)
		{
			return A(x, y);
		}

		public static int CompareNames(string x, string y)
		{
			return ComparerFactory.A().Compare(x, y);
		}
	}
}
