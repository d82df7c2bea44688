// Stand-in for the Unity Ads service (UnityEngine.Advertisements): no advert is fetched or shown.
// It is supported and ready once initialised; Show writes the zone to standard output and reports
// the advert as finished.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult {
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		static bool initialized;

		public static bool isSupported {
			get { return true; }
		}

		public static void Initialize(string appId, bool testMode) {
			initialized = true;
		}

		public static bool isReady(string zoneId) {
			return initialized;
		}

		public static void Show(string zoneId, ShowOptions options) {
			Console.WriteLine("Advertisement: " + zoneId);
			if(options.resultCallback != null) {
				options.resultCallback(ShowResult.Finished);
			}
		}
	}
}
