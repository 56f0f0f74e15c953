// Stand-in for the Facebook SDK for Unity (Facebook.Unity), not the SDK: analytics is not rebuilt.
// Nothing in the game calls FB.Init, so the SDK is never initialized and no event is sent.
namespace Facebook.Unity {
	public static class FB {
		public static bool IsInitialized { get { return false; } }

		public static void LogAppEvent(string logEvent) {
		}
	}
}
