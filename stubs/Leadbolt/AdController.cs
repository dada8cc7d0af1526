// Stand-in for the Leadbolt advert SDK's AdController: no network. It keeps the section the game
// chose and "shows" an advert by printing it and keeping it where a test can read it.
using System;
using System.Collections.Generic;

public class AdController
{
	public const string TYPE_DISPLAY = "display";
	static string section, type;
	static bool cached;

	/// <summary>Every advert shown, as "type:section", oldest first.</summary>
	public static readonly List<string> Shown = new List<string> ();

	public static void initAdWithSectionId (string sectionId, string adType)
	{
		section = sectionId;
		type = adType;
		cached = false;
	}
	public static void loadAdToCache () { cached = section != null; }
	public static void loadAd ()
	{
		if (section == null) return;
		Shown.Add (type + ":" + section);
		Console.WriteLine ("advert shown: " + section + (cached ? " (from cache)" : ""));
	}
}
