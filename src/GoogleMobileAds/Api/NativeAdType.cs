/*
 * Native ad kinds; only the custom template kind exists.
 */
namespace GoogleMobileAds.Api
{
	public enum NativeAdType
	{
		CustomTemplate
	}
}
