using System.Collections.Generic;

using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
	/// ICustomNativeTemplateClient is the client interface used to implement Custom Native Template
	/// Ads.
	public interface ICustomNativeTemplateClient
	{
		/// Gets template id.
		string GetTemplateId();

		/// Gets a byte array connected with the name specifed as a parameter.
		byte[] GetImageByteArray(string key);

		/// Gets asset names.
		List<string> GetAvailableAssetNames();

		/// Gets a string connected with the name specifed as a parameter.
		string GetText(string key);

		/// Performs click action connected with the UI element specifed as a parameter.
		void PerformClick(string assetName);

		/// Records an impression.
		void RecordImpression();
	}
}
