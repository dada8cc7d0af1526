using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>Each test plays a new game through Play's session, with its own saved progress file.</summary>
public abstract class PlayTest : IDisposable
{
	protected readonly string prefs = Path.Combine (Path.GetTempPath (), "game-tests-" + Guid.NewGuid () + ".txt");
	protected Session game;

	protected PlayTest () { game = new Session (prefs); }

	public void Dispose () { File.Delete (prefs); }

	protected void Click (string name) { game.Click (game.Where (name)); }

	protected bool Drawn (string name) { return DrawnCount (name) > 0; }

	protected int DrawnCount (string name)
	{
		int n = 0;
		foreach (Drawn d in GUI.Drawn) if (d.texture == name) n++;
		return n;
	}

	protected static GameObject Find (string name) { return Host.Find (name); }

	protected static T Get<T> (string name) where T : Component { return Host.Find (name).GetComponent<T> (); }

	/// <summary>Starts a level from its side's mission menu, as a player does, with the progress it needs saved.</summary>
	protected void StartLevel (int lvl, string saved = "pEccess=3\ngEccess=3\n")
	{
		bool police = lvl == 1 || lvl == 3 || lvl == 5;
		File.WriteAllText (prefs, saved);
		game = new Session (prefs);
		if (!police) Click ("butNextActive");
		Click ("butNextMenu");
		Click (police ? (lvl == 1 ? "mission1" : lvl == 5 ? "mission2" : "mission3") : (lvl == 6 ? "mission1" : lvl == 4 ? "mission2" : "mission3"));
		Assert.Equal (lvl + 3, Application.loadedLevel);
		game.Frames (1);
	}

	/// <summary>A contact that the host reports to a script, from a collider of that name and tag.</summary>
	protected static void Touch (string target, string message, string colliderName, string tag = "Untagged")
	{
		GameObject other = new GameObject (colliderName);
		other.tag = tag;
		Find (target).SendMessage (message, other.AddComponent<Collider> ());
	}

	protected float DrawnWidth (string name)
	{
		foreach (Drawn d in GUI.Drawn) if (d.texture == name) return d.rect.width;
		return -1;
	}

	/// <summary>Runs frames until the condition holds, at most max; true if it came.</summary>
	protected bool RunUntil (Func<bool> condition, int max)
	{
		for (int i = 0; i < max; i++) {
			if (condition ()) return true;
			game.Frames (1);
		}
		return condition ();
	}
}
