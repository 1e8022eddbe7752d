// Stands in for the Unity Ads service, which can't be reached here: it never has an ad ready,
// except one that a test's own call puts up together with the result that showing it reports.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements {
	public enum ShowResult {
		Failed, Skipped, Finished
	}

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		static readonly Dictionary<string, ShowResult> readyAds = new Dictionary<string, ShowResult>();

		public static void Initialize(string gameId) {
		}

		public static bool IsReady(string placementId) {
			return readyAds.ContainsKey(placementId);
		}

		public static void Show(string placementId, ShowOptions options) {
			if (readyAds.Remove(placementId, out ShowResult result)) {
				options.resultCallback(result);
			}
		}

		// For tests only.
		public static void PutUpAdForTest(string placementId, ShowResult result) {
			readyAds[placementId] = result;
		}
	}
}
