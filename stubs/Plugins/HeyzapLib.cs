// Stand-in for the Heyzap online-tables plug-in (HeyzapLib), not the plug-in itself: it prints
// each submitted score and keeps it in submittedScores.
using System;
using System.Collections.Generic;

public static class HeyzapLib
{
	static bool s_Loaded;
	public static readonly List<(string score, string displayText, string tableId)> submittedScores = new List<(string, string, string)>();

	public static void load(int flags) { s_Loaded = true; }

	public static bool isSupported() { return s_Loaded; }

	public static void submitScore(string score, string displayText, string tableId)
	{
		Console.WriteLine("HeyzapLib.submitScore: " + score + " (" + displayText + ") to table " + tableId);
		submittedScores.Add((score, displayText, tableId));
	}
}
