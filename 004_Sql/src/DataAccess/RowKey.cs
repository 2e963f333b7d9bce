using System.Collections.Generic;
using Sql;

namespace DataAccess
{
	internal class RowKey : List<ConstantValue>
	{
		public override bool Equals(object obj)
		{
			RowKey other = obj as RowKey;
			if (other == null || other.Count != Count)
				return false;
			for (int i = 0; i < Count; i++)
				if (!object.Equals(this[i].Value, other[i].Value))
					return false;
			return true;
		}

		public override int GetHashCode()
		{
			int hash = 0;
			foreach (ConstantValue value in this)
				if (value.Value != null)
					hash ^= value.Value.GetHashCode();
			return hash;
		}
	}
}
