// Stand-in for Unity Ads (UnityEngine.Monetization, UnityEngine.Advertisements), not a rebuild: no ad
// is fetched. Placements are ready once initialised, with no content before; a show prints what it
// would show.
using System;

namespace UnityEngine.Monetization {
	public enum ShowResult { Finished, Skipped, Failed }

	public class ShowAdCallbacks {
		public Action<ShowResult> finishCallback;
	}

	public class PlacementContent {
		public string placementId;
	}

	public class ShowAdPlacementContent : PlacementContent {
		public void Show (ShowAdCallbacks callbacks) {
			Console.WriteLine("video: " + placementId);
			callbacks.finishCallback(ShowResult.Finished);
		}
	}

	public static class Monetization {
		internal static bool iniciado;
		public static void Initialize (string gameId, bool testMode) { iniciado = true; }
		public static PlacementContent GetPlacementContent (string placementId) {
			return iniciado ? new ShowAdPlacementContent { placementId = placementId } : null;
		}
	}
}

namespace UnityEngine.Advertisements {
	public static class Advertisement {
		public static bool IsReady (string placementId) { return Monetization.Monetization.iniciado; }

		public static class Banner {
			public static void Show (string placementId) { Console.WriteLine("banner: " + placementId); }
		}
	}
}
