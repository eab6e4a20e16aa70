// Stand-in for the Google Mobile Ads plugin's API types that the interfaces in src/GoogleMobileAds/Common name.
namespace GoogleMobileAds.Api
{
	public class AdSize { }
	public class AdRequest { }
	public class AdFailedToLoadEventArgs : System.EventArgs { }
	public class CustomNativeEventArgs : System.EventArgs { }
}
