using System.Collections.Generic;

namespace Mapping
{
    public class KeyComparer<T0> : IEqualityComparer<T0>
    {
        public bool Equals(T0 x, T0 y)
        {
            return object.Equals(x, y);
        }

        public int GetHashCode(T0 obj)
        {
            return obj == null ? 0 : obj.GetHashCode();
        }
    }
}
