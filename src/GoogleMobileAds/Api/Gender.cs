/*
 * Gender values for ads; Unknown is zero, so it is the default.
 */
namespace GoogleMobileAds.Api
{
	public enum Gender
	{
		Unknown,
		Male,
		Female
	}
}
