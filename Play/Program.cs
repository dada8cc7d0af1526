using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// The host's part: a new game (fresh statics, saved progress in a file), frames, and a user's taps,
/// touches, keys and tilt; after each command a report of what is on screen.
/// </summary>
public class Session
{
	int logShown;
	List<int> loaded = new List<int> ();

	static Dictionary<FieldInfo, object> initialStatics;

	/// <summary>A new game: the scripts' statics as a fresh start has them, saved progress read from prefsPath, scene 0 shown.</summary>
	public Session (string prefsPath)
	{
		if (initialStatics == null) {
			initialStatics = new Dictionary<FieldInfo, object> ();
			foreach (Type t in typeof (Menu).Assembly.GetTypes ())
				foreach (FieldInfo f in t.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsLiteral && !f.IsInitOnly) initialStatics[f] = f.GetValue (null);
		}
		foreach (KeyValuePair<FieldInfo, object> f in initialStatics) f.Key.SetValue (null, f.Value);
		AppTrackerAndroid.ClearHandlers ();
		AdController.Shown.Clear ();
		Host.Reset (prefsPath);
		Host.SceneBuilder = index => { loaded.Add (index); Scenes.Build (index); };
		Host.LoadScene (0);
		Frames (1);
	}

	public void Frames (int n)
	{
		for (int i = 0; i < n && !Application.quitRequested; i++) Host.Frame ();
	}

	/// <summary>The centre of what the last frame drew under that texture name, in screen pixels from the bottom left.</summary>
	public Vector2 Where (string name)
	{
		foreach (Drawn d in GUI.Drawn)
			if (d.texture == name) return new Vector2 (d.rect.center.x, Screen.height - d.rect.center.y);
		throw new ArgumentException ("nothing drawn is named " + name);
	}

	/// <summary>A tap: the pointer down for one frame, then up for one.</summary>
	public void Click (Vector2 at)
	{
		Input.Press (at.x, at.y);
		Frames (1);
		Input.Release ();
		Frames (1);
	}

	/// <summary>The pointer held, or moved, there for one frame; it stays until Release.</summary>
	public void Hold (Vector2 at)
	{
		Input.Press (at.x, at.y);
		Frames (1);
	}

	public void Release ()
	{
		Input.Release ();
		Frames (1);
	}

	public void Key (string name)
	{
		Input.PressKey (name);
		Frames (1);
	}

	/// <summary>Runs one command line; false when it was quit.</summary>
	public bool Run (string line)
	{
		string[] w = line.Trim ().Split (new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		int loads = loaded.Count;
		switch (w[0]) {
		case "quit": return false;
		case "frames": Frames (int.Parse (w[1])); break;
		case "click": Click (Point (w)); break;
		case "hold": Hold (Point (w)); break;
		case "release": Release (); break;
		case "cancel": Input.Cancel (); Frames (1); break;
		case "key": Key (string.Join (" ", w.Skip (1))); break;
		case "tilt": Input.acceleration = new Vector3 (float.Parse (w[1]), 0, 0); Frames (1); break;
		default: throw new ArgumentException ("unknown command " + w[0]);
		}
		// A scene that the command loaded is shown with its first frame drawn.
		if (loaded.Count > loads) Frames (1);
		return !Application.quitRequested;
	}

	Vector2 Point (string[] w)
	{
		float x, y;
		if (w.Length == 3 && float.TryParse (w[1], out x) && float.TryParse (w[2], out y))
			return new Vector2 (x * Screen.width, (1 - y) * Screen.height);
		return Where (w[1]);
	}

	/// <summary>The scene, the texts on screen, what the last frame drew and what the game logged since the last report.</summary>
	public string Report ()
	{
		StringBuilder s = new StringBuilder ();
		foreach (int i in loaded) s.AppendLine ("  loaded scene " + i + " (" + Scenes.Names[i] + ")");
		loaded.Clear ();
		int scene = Application.loadedLevel;
		s.Append ("scene ").Append (scene).Append (" (").Append (Scenes.Names[scene]).Append (")");
		if (scene >= 4) s.Append (", level ").Append (BotControl.lvl);
		s.AppendLine (Time.timeScale == 0 ? ", paused" : "");
		if (scene <= 2) s.AppendLine ("  missions open: police " + Menu.policeEccess + ", gangster " + Menu.gangsterEccess);
		GameObject player = Host.Find ("PlayerCar");
		if (player != null) {
			VehicleControl car = player.GetComponent<VehicleControl> ();
			WheelCollider wheel = player.GetComponentsInChildren<WheelCollider> ()[0];
			s.AppendLine ("  car: gear " + car.currentGear + ", accel " + VehicleControl.accel + ", steer " + VehicleControl.steer.ToString ("0.00")
				+ ", wheel torque " + wheel.motorTorque.ToString ("0") + ", steer angle " + wheel.steerAngle.ToString ("0.0") + ", engine pitch " + player.audio.pitch.ToString ("0.00")
				+ ", camera view " + VehicleControl.swCam + (VehicleControl.viewPressed ? " looking back" : ""));
		}
		foreach (GameObject go in Host.Objects)
			if (go.activeInHierarchy && go.guiText != null && go.guiText.text != "")
				s.AppendLine ("  text " + go.name + ": " + go.guiText.text);
		s.Append ("  drawn:");
		foreach (Drawn d in GUI.Drawn)
			if (d.texture != "")
				s.Append (" " + d.texture + "@" + (d.rect.center.x / Screen.width).ToString ("0.00") + "," + (d.rect.center.y / Screen.height).ToString ("0.00"));
		s.AppendLine ();
		while (logShown < UnityEngine.Debug.Lines.Count) s.AppendLine ("  log: " + UnityEngine.Debug.Lines[logShown++]);
		return s.ToString ();
	}
}

public static class Program
{
	public static int Main (string[] args)
	{
		string prefs = Environment.GetEnvironmentVariable ("PLAY_PREFS") ?? Path.Combine (Path.GetTempPath (), "carchase-playerprefs.txt");
		Session game = new Session (prefs);
		Console.Write (game.Report ());
		string line;
		while ((line = Console.ReadLine ()) != null) {
			bool going;
			Console.WriteLine ("> " + line);
			try {
				going = game.Run (line);
			} catch (ArgumentException e) {
				Console.WriteLine ("  " + e.Message);
				continue;
			}
			Console.Write (game.Report ());
			if (!going) break;
		}
		if (Application.quitRequested) Console.WriteLine ("the game quit");
		return 0;
	}
}
