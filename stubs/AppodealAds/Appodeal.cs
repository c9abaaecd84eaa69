// Stand-in for the ad service's API (AppodealAds.Unity.Api.Appodeal). Ads are not rebuilt: it only
// keeps what it was asked, so a run can see it.
using System.Collections.Generic;

namespace AppodealAds.Unity.Api {
	public static class Appodeal {
		public static string appKey;
		public static int adTypes;
		public static readonly List<int> shownAdTypes = new List<int> ();

		public static void initialize (string appKey, int adTypes) {
			Appodeal.appKey = appKey;
			Appodeal.adTypes = adTypes;
		}

		public static bool show (int adTypes) {
			shownAdTypes.Add (adTypes);
			return true;
		}
	}
}
