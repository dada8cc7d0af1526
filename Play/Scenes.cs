/*
 * Builds each scene of the game as objects laid out at rest: the menus get only their scripts and
 * text objects, while levels 1 to 6 get a road, the player's car with its camera and HUD, and
 * per-level bots and trigger zones. Build picks a builder by build index and then passes every
 * script of the scene through Fill, which gives still-empty serialized fields a blank object named
 * after the field. Car, GunRig, Light and Trigger all create named children at local positions,
 * and those names are what Fill and the game scripts look for.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The host's scene builder: what the game's Unity scenes held, laid out still. Scripts' unset
/// object fields get blank placeholders named after the field; the wiring makes the parts meet.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Indexed by build index, so Names[i] labels the scene that Build(i) makes; entries 4 to 9 are
	/// levels 1 to 6.
	/// </summary>
	public static readonly string[] Names = { "main menu", "police mission menu", "gangster mission menu", "loading",
		"level 1", "level 2", "level 3", "level 4", "level 5", "level 6" };

	public static void Build (int index)
	{
		// A level's build index is 3 plus its number: index 7 builds Level (4). Indices outside 0
		// to 9 throw.
		if (index == 0) MainMenu ();
		else if (index == 1) new GameObject ("PoliceMenu").AddComponent<PoliceMenu> ();
		else if (index == 2) new GameObject ("GangsterMenu").AddComponent<GangsterMenu> ();
		else if (index == 3) new GameObject ("LoadingGame").AddComponent<LoadingGame> ();
		else if (index >= 4 && index <= 9) Level (index - 3);
		else throw new ArgumentException ("scene " + index + " has no builder");
		// Runs after the whole scene exists, so fields the builders already wired stay as they
		// are. Host.Objects returns a copy, so objects that Fill adds are not visited in this
		// pass.
		foreach (GameObject go in Host.Objects)
			foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour> ()) Fill (b);
	}

	static void MainMenu ()
	{
		new GameObject ("Menu").AddComponent<Menu> ();
		foreach (string name in new[] { "SelectText", "TypeMissions", "Text" }) {
			GameObject text = new GameObject (name);
			text.AddComponent<GUIText> ();
			// Each of the three text objects carries its own MenuTexts script next to a GUIText.
			text.AddComponent<MenuTexts> ();
		}
		new GameObject ("MenuRotation").AddComponent<MenuRotation> ();
	}

	/// <summary>A level: the player's car at the origin facing +z, its HUD, the bot(s) ahead on a road between curbs.</summary>
	static void Level (int lvl)
	{
		// The ground is 1 thick with its centre at -0.5, so its top face is y 0, where Car sets
		// each car's bottom. The curbs at x -8 and 8 are 1 wide, so the lane between their inner
		// faces is 15 wide.
		GameObject ground = Box ("Ground", new Vector3 (0, -0.5f, 0), new Vector3 (100, 1, 1000));
		ground.tag = "Ground";
		ground.AddComponent<IgnoreCollider> ();
		Box ("Curb", new Vector3 (-8, 0.5f, 0), new Vector3 (1, 1, 1000)).tag = "Curb";
		Box ("Curb", new Vector3 (8, 0.5f, 0), new Vector3 (1, 1, 1000)).tag = "Curb";

		// Levels 1, 3 and 5 put the player on the police side; this decides at the end which car
		// gets the red and blue lights.
		bool policeSide = lvl == 1 || lvl == 3 || lvl == 5;
		// Level 1's bot comes first, so its distance is up to date when the player's gun rig reads it.
		GameObject firstBot = lvl == 1 ? Bot ("BotCar", new Vector3 (0, 0, 5.5f), 0, "") : null;
		GameObject player = Car ("PlayerCar", Vector3.zero, 0);
		VehicleControl vc = player.AddComponent<VehicleControl> ();
		vc.wheelDrive = JWheelDrive.All;
		vc.brakeLights = BrakeLights (player);
		// x and y are screen fractions for Button, and the textures carry the button's name, so a
		// command such as "click accelBut" finds the button among the drawn textures.
		vc.accelBut = HudButton ("accelBut", 0.92f, 0.75f);
		vc.brakeBut = HudButton ("brakeBut", 0.78f, 0.8f);
		vc.backView = HudButton ("backView", 0.92f, 0.45f);
		Light (player, "Spotlight", new Vector3 (0, 0.5f, -1));

		GameObject cam = new GameObject ("Main Camera");
		vc.camera = cam.AddComponent<Camera> ();
		cam.AddComponent<VehicleCamera> ().target = player.transform;

		GameObject hud = new GameObject ("HUD");
		hud.AddComponent<Buttons> ();
		GameObject wheel = new GameObject ("Wheel");
		wheel.transform.position = new Vector3 (2, 45, 0);
		wheel.AddComponent<Wheel> ();
		foreach (string name in new[] { "Speed", "Win", "Fail", "Timer" }) {
			GameObject text = new GameObject (name);
			text.AddComponent<GUIText> ();
			// The script is looked up by the object's name in the assembly named Game, so each
			// object name must match its script class.
			text.AddComponent (Type.GetType (name + ", Game"));
		}
		Pause pause = new GameObject ("Pause").AddComponent<Pause> ();
		pause.p = HudButton ("pause", 0.06f, 0.1f);
		// The player car's AudioSource, started in Car, is the first sound handed to Pause.
		pause.audio1 = player;
		pause.audio2 = Sound ("audio2");
		pause.audio3 = Sound ("audio3");
		pause.audioMusic = Sound ("audioMusic");

		// Every level from 1 to 6 adds at least one bot, so bots[0] below is always set; in level
		// 4 it is the first of the three.
		List<GameObject> bots = new List<GameObject> ();
		if (lvl == 1) {
			GameObject bot = firstBot;
			bot.tag = "Enemy";
			bot.AddComponent<BotMission1> ();
			vc.enemyCar = bot;
			// The out arguments write the rig's parts straight into the player's VehicleControl
			// fields.
			GunRig (player, out vc.policeMan, out vc.empty, out vc.point, out vc.pointL, out vc.pointR);
			bots.Add (bot);
		}
		if (lvl == 2) {
			GameObject bot = Bot ("BotCar", new Vector3 (0, 0, 5.5f), 180, "");
			// Here the roles swap: the player is tagged Enemy and the bot, facing it from 5.5
			// ahead, carries the gun rig and PoliceAI.
			player.tag = "Enemy";
			PoliceAI d = bot.AddComponent<PoliceAI> ();
			d.enemyCar = player;
			GunRig (bot, out d.policeMan, out d.empty, out d.gunPoint, out d.pointL, out d.pointR);
			bots.Add (bot);
		}
		if (lvl == 3) {
			GameObject bot = Bot ("BotCar", new Vector3 (0, 0, 8), 0, "");
			bot.AddComponent<BotAI> ();
			new GameObject ("DistanceSnow").AddComponent<DistanceSnow> ();
			bots.Add (bot);
		}
		if (lvl == 4) {
			// Bots 1 and 2 sit 12 ahead on either side facing the player, bot 3 sits 12 behind
			// facing the same way; the parts of each get the tag "1", "2" or "3".
			GameObject bot1 = Bot ("BotCar", new Vector3 (-4, 0, 12), 180, "1");
			PoliceBotAI1 d1 = bot1.AddComponent<PoliceBotAI1> ();
			d1.playerCar = player;
			GameObject bot2 = Bot ("BotCar", new Vector3 (4, 0, 12), 180, "2", typeof (BotControl2));
			PoliceBotAI2 d2 = bot2.AddComponent<PoliceBotAI2> ();
			d2.playerCar = player;
			GameObject bot3 = Bot ("BotCar", new Vector3 (0, 0, -12), 0, "3", typeof (BotControl3));
			PoliceBotAI3 d3 = bot3.AddComponent<PoliceBotAI3> ();
			d3.playerCar = player;
			// These zones on bot 3, tagged 3, are what Side looks for inside the player's 3Left
			// and 3Right zones, setting flags such as sideL3R.
			d3.sideL = Trigger (bot3, "SideL", new Vector3 (-1, 0, 0), "3");
			d3.sideR = Trigger (bot3, "SideR", new Vector3 (1, 0, 0), "3");
			Light (bot2, "SpotlightBot2", new Vector3 (0, 0.5f, -1));
			Light (bot3, "SpotlightBot3", new Vector3 (0, 0.5f, -1));
			new GameObject ("DistanceSnow1").AddComponent<DistanceSnow1> ();
			Trigger (player, "OnTriggerSnow", Vector3.zero).AddComponent<OnTriggerSnow> ();
			Trigger (ground, "Wall", Vector3.zero).AddComponent<Wall> ();
			Trigger (player, "3Left", new Vector3 (-2, 0, 0)).AddComponent<Side> ();
			Trigger (player, "3Right", new Vector3 (2, 0, 0)).AddComponent<Side> ();
			Trigger (player, "Direct1", Vector3.zero).AddComponent<Direct> ();
			// The player's own SideL and SideR are tagged Player, so Side's check for tag 3 passes
			// them over.
			Trigger (player, "SideL", new Vector3 (-1, 0, 0), "Player");
			Trigger (player, "SideR", new Vector3 (1, 0, 0), "Player");
			bots.AddRange (new[] { bot1, bot2, bot3 });
		}
		if (lvl == 5) {
			GameObject bot = Bot ("BotCar", new Vector3 (0, 0, 10), 0, "");
			bot.AddComponent<BotMission3> ();
			new GameObject ("HealthM3").AddComponent<HealthM3> ();
			bots.Add (bot);
		}
		if (lvl == 6) {
			GameObject bot = Bot ("BotCar", new Vector3 (0, 0, 10), 180, "");
			PoliceBotM3 d = bot.AddComponent<PoliceBotM3> ();
			d.enemyCar = player;
			new GameObject ("HealthM3").AddComponent<HealthM3> ();
			bots.Add (bot);
		}
		// Only levels 1 and 2 get EnemyHealth and Destroyed; levels 5 and 6 get HealthM3 instead.
		if (lvl <= 2) {
			new GameObject ("EnemyHealth").AddComponent<EnemyHealth> ();
			new GameObject ("Destroyed").AddComponent<Destroyed> ();
		}
		if (lvl != 4)
			Trigger (bots[0], "OnTriggerMission3", Vector3.zero).AddComponent<OnTriggerMission3> ();
		Light (bots[0], "SpotlightBot", new Vector3 (0, 0.5f, -1));
		// In levels 1, 3 and 5 the player's car flashes red and blue; otherwise the first bot
		// does, which in level 4 is bot 1.
		GameObject police = policeSide ? player : bots[0];
		Light (police, "Redlight", new Vector3 (-0.3f, 1, 0));
		Light (police, "Bluelight", new Vector3 (0.3f, 1, 0));
	}

	/// <summary>A car: a unit box with a Rigidbody, an AudioSource, wheels FR FL BR BL and a small inner cube collider.</summary>
	static GameObject Car (string name, Vector3 ground, float yaw)
	{
		GameObject car = new GameObject (name);
		// Lifting by half the unit height sets the box's bottom on the given ground point.
		car.transform.position = ground + new Vector3 (0, 0.5f, 0);
		car.transform.eulerAngles = new Vector3 (0, yaw, 0);
		car.AddComponent<Rigidbody> ();
		car.AddComponent<Collider> ();
		car.AddComponent<AudioSource> ().Play ();
		// The letters pick the corner: a second letter R gives x 0.8, else -0.8, and a first
		// letter F gives z 1.3, else -1.3, so BL sits at (-0.8, 0, -1.3). Fill maps fields such as
		// wheelFR onto these children.
		foreach (string wheel in new[] { "FR", "FL", "BR", "BL" })
			Child (car, wheel, new Vector3 (wheel[1] == 'R' ? 0.8f : -0.8f, 0, wheel[0] == 'F' ? 1.3f : -1.3f));
		GameObject cube = Child (car, "cube", Vector3.zero);
		cube.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
		cube.AddComponent<Collider> ();
		Child (car, "lazerL", new Vector3 (-0.6f, 0, 1)).AddComponent<AudioSource> ();
		Child (car, "brakeParticle", Vector3.zero).AddComponent<ParticleEmitter> ();
		Child (car, "lazerR", new Vector3 (0.6f, 0, 1));
		return car;
	}

	/// <summary>A bot car with its driver's car control (BotControl unless another is named) and the level 4 tag on its parts.</summary>
	static GameObject Bot (string name, Vector3 ground, float yaw, string tag, Type control = null)
	{
		GameObject bot = Car (name, ground, yaw);
		// The control is added by type and its two fields are set by name, so each control type
		// must have public instance fields wheelDrive and brakeLights.
		Component c = bot.AddComponent (control ?? typeof (BotControl));
		c.GetType ().GetField ("wheelDrive").SetValue (c, JWheelDrive.All);
		c.GetType ().GetField ("brakeLights").SetValue (c, BrakeLights (bot));
		// Only the car's direct children get the tag, and before any zones are added, so zones
		// made later keep the tag Trigger gives them.
		if (tag != "")
			foreach (Transform part in bot.transform) part.tag = tag;
		return bot;
	}

	/// <summary>A gun on the car's roof aimed by the script that drives it: policeMan turns until its point sits between pointL and pointR, which the empty holds toward the target.</summary>
	static void GunRig (GameObject car, out GameObject policeMan, out GameObject empty, out GameObject point, out GameObject pointL, out GameObject pointR)
	{
		policeMan = Child (car, "policeMan", new Vector3 (0, 1.5f, 0));
		policeMan.AddComponent<AudioSource> ();
		FireWeapon gun = policeMan.AddComponent<FireWeapon> ();
		gun.muzzleFlash = Child (policeMan, "muzzleFlash", new Vector3 (0, 0, 1));
		gun.muzzleFlash.AddComponent<Renderer> ();
		gun.firingLight = Light (policeMan, "firingLight", new Vector3 (0, 0, 1));
		// point, pointL and pointR all sit 3 ahead at the same height, so before anything turns,
		// point lies midway between pointL and pointR, 0.4 from each.
		point = Child (policeMan, "point", new Vector3 (0, 0, 3));
		empty = Child (car, "empty", new Vector3 (0, 1.5f, 0));
		pointL = Child (empty, "pointL", new Vector3 (-0.4f, 0, 3));
		pointR = Child (empty, "pointR", new Vector3 (0.4f, 0, 3));
	}

	static Button HudButton (string name, float x, float y)
	{
		Button b = new GameObject (name).AddComponent<Button> ();
		b.x = x;
		b.y = y;
		b.texture = Texture (name);
		// Button draws this texture while held, so a held button shows in reports as
		// accelButPressed and so on.
		b.texturePressed = Texture (name + "Pressed");
		return b;
	}

	static Light[] BrakeLights (GameObject car)
	{
		return new[] { Light (car, "BrakeLightL", new Vector3 (-0.4f, 0, -0.5f)), Light (car, "BrakeLightR", new Vector3 (0.4f, 0, -0.5f)) };
	}

	static Light Light (GameObject parent, string name, Vector3 local)
	{
		GameObject go = Child (parent, name, local);
		// Lights whose names start with Spotlight, and the red and blue ones, get PoliceFlashing;
		// brake lights and the gun's firingLight do not.
		if (name.StartsWith ("Spotlight") || name == "Redlight" || name == "Bluelight") go.AddComponent<PoliceFlashing> ();
		return go.AddComponent<Light> ();
	}

	static GameObject Sound (string name)
	{
		GameObject go = new GameObject (name);
		go.AddComponent<AudioSource> ().Play ();
		return go;
	}

	static GameObject Box (string name, Vector3 position, Vector3 scale)
	{
		GameObject go = new GameObject (name);
		go.transform.position = position;
		// The scale is the collider's size: Physics.Raycast takes a box's half extents from
		// lossyScale.
		go.transform.localScale = scale;
		go.AddComponent<Collider> ();
		return go;
	}

	/// <summary>A trigger zone: a collider whose contacts reach scripts as messages that a test or the host sends.</summary>
	static GameObject Trigger (GameObject parent, string name, Vector3 local, string tag = "Untagged")
	{
		GameObject go = Child (parent, name, local);
		go.tag = tag;
		go.AddComponent<Collider> ();
		go.transform.localScale = new Vector3 (0.2f, 0.2f, 0.2f);
		return go;
	}

	static GameObject Child (GameObject parent, string name, Vector3 local)
	{
		GameObject go = new GameObject (name);
		// Parenting comes before localPosition, so the offset is taken in the parent's space.
		go.transform.parent = parent.transform;
		go.transform.localPosition = local;
		go.transform.localRotation = Quaternion.identity;
		return go;
	}

	static Texture2D Texture (string name)
	{
		// Only the name matters: GUI records a texture by its name, which Report prints and Where
		// looks up.
		Texture2D t = new Texture2D (1, 1);
		t.name = name;
		return t;
	}

	/// <summary>Each unset object field that Unity would serialize gets a blank placeholder named after the field.</summary>
	static void Fill (MonoBehaviour b)
	{
		// DeclaredOnly together with the walk up to MonoBehaviour visits each field once, private
		// fields of base classes included.
		for (Type t = b.GetType (); t != typeof (MonoBehaviour); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				// As in Unity's serialization, only public fields or those marked SerializeField
				// are filled.
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField> () == null) continue;
				object v = f.GetValue (b);
				// A Unity object counts as set through its bool conversion, any other value when
				// not null; set fields are left alone.
				if (v is UnityEngine.Object ? (UnityEngine.Object)v : v != null) continue;
				object placeholder = null;
				// A field named wheelFR looks for Car's child FR; other names look for a child of
				// the same name, such as point in a gun rig.
				Transform part = b.transform.Find (f.Name.StartsWith ("wheel") ? f.Name.Substring (5) : f.Name);
				// An existing child is used only for Transform and GameObject fields; otherwise a
				// Texture2D or AudioClip is made with the field's name, and GameObject, Transform
				// or AudioSource fields get a new empty child. Fields of any other type stay
				// unset.
				if (part != null && f.FieldType == typeof (Transform)) placeholder = part;
				else if (part != null && f.FieldType == typeof (GameObject)) placeholder = part.gameObject;
				else if (f.FieldType == typeof (Texture2D)) placeholder = Texture (f.Name);
				else if (f.FieldType == typeof (AudioClip)) placeholder = new AudioClip (f.Name);
				else if (f.FieldType == typeof (GameObject)) placeholder = Child (b.gameObject, f.Name, Vector3.zero);
				else if (f.FieldType == typeof (Transform)) placeholder = Child (b.gameObject, f.Name, Vector3.zero).transform;
				else if (f.FieldType == typeof (AudioSource)) placeholder = Child (b.gameObject, f.Name, Vector3.zero).AddComponent<AudioSource> ();
				if (placeholder != null) f.SetValue (b, placeholder);
			}
	}
}
