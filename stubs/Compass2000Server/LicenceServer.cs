// Stand-in for the licence server behind the product-data server. It is not rebuilt: it refuses
// every request, so no licence is ever held.
namespace Compass2000Server
{
	public static class LicenceServer
	{
		/// <summary>The licence that a user holds: always refused, so null.</summary>
		public static string Request(string userName)
		{
			return null;
		}
	}
}
