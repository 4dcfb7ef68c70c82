// Stand-in for the AdMob Android plug-in (an ad service, not rebuilt): a request loads one
// interstitial; displaying it prints that it is shown and uses it up.
using System;

public static class AdMobAndroid {
	static bool loaded;

	public static void requestInterstital (string unitId) { loaded = true; }
	public static bool isInterstitalReady () { return loaded; }

	public static void displayInterstital () {
		Console.WriteLine("interstitial shown");
		loaded = false;
	}
}
