// Stand-in for the Flurry analytics plug-in for Android (FlurryAndroid), not the plug-in itself:
// it prints what it is given.
using System;

public static class FlurryAndroid
{
	public static void onStartSession(string apiKey) { Console.WriteLine("FlurryAndroid.onStartSession: " + apiKey); }

	public static void enableAppCircle(string packageName) { Console.WriteLine("FlurryAndroid.enableAppCircle: " + packageName); }
}
