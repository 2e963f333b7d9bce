using System.Threading;

namespace DataAccess
{
	public class LockToken
	{
		public LockCookie lockCookie;

		public LockToken(LockCookie cookie)
		{
			lockCookie = cookie;
		}
	}
}
