/*
 * Plays the six missions and the bot and chaser behaviours behind them, checking damage, win and
 * fail flags, saved progress and scene reloads. Tests move cars or add tagged colliders to the
 * level, deliver trigger and collision messages directly, advance frames, and read static fields
 * of the mission scripts. RunUntil bounds how long an event may take, so a call expecting false
 * followed by one expecting true fixes the frame window in which the event must happen. Box and
 * Touch place the colliders that probes and trigger zones react to.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MissionJobs : PlayTest
{
	[Fact]
	public void Level1GunKillsTheBotAndWins ()
	{
		// With no saved progress, this win must write pEccess=2 and leave one lock on the police
		// mission menu.
		StartLevel (1, "");
		Assert.True (RunUntil (() => VehicleControl.fireConsent, 50));
		Assert.True (RunUntil (() => FireWeapon.currentHP < 100, 200));
		game.Frames (1);
		// The health bar is 45% of the screen width scaled by HP; at 85 HP that is 0.3825 of the
		// width.
		Assert.Equal (Screen.width * 0.45f * FireWeapon.currentHP / 100, DrawnWidth ("healthTexBlue"), 2);
		Assert.True (RunUntil (() => FireWeapon.explosion, 4000));
		game.Frames (1);
		Assert.True (Win.win);
		// The wreck is placed at the bot car's position.
		Assert.Equal (Find ("BotCar").transform.position, Find ("Destroyed").transform.position);
		Assert.Contains ("pEccess=2", File.ReadAllText (prefs));
		Assert.True (RunUntil (() => Application.loadedLevel == 1, 300));
		game.Frames (1);
		Assert.Equal (1, DrawnCount ("texLock"));
	}

	[Fact]
	public void Level2PoliceGunKillsThePlayerAndTheLevelReloads ()
	{
		StartLevel (2);
		// Here the police gun hits the player, so the green bar is measured instead of the blue
		// one.
		Assert.True (RunUntil (() => PoliceAI.fireConsent, 50));
		Assert.True (RunUntil (() => FireWeapon.currentHP < 100, 200));
		game.Frames (1);
		Assert.Equal (Screen.width * 0.45f * FireWeapon.currentHP / 100, DrawnWidth ("healthTexGreen"), 2);
		Assert.True (RunUntil (() => VehicleControl.fail, 4000));
		Assert.True (FireWeapon.explosion);
		Assert.False (Win.win);
		game.Frames (1);
		Assert.Equal ("MISSION FAILED!", Get<GUIText> ("Fail").text);
		// After the failure, HP returns to 100 within 160 frames and level 2, scene 5, is
		// reloaded.
		Assert.True (RunUntil (() => FireWeapon.currentHP == 100, 160));
		Assert.Equal (5, Application.loadedLevel);
	}

	[Fact]
	public void Level3CloseToASlowBotForTenSecondsWinsAndMovingAwayResets ()
	{
		StartLevel (3);
		game.Frames (250);
		// Moving the bot far away resets the countdown to 10 seconds.
		Find ("BotCar").transform.position = new Vector3 (0, 0.5f, 40);
		game.Frames (2);
		Assert.Equal (10f, DistanceSnow.sec);
		Find ("BotCar").transform.position = new Vector3 (0, 0.5f, 8);
		// Once the bot is close again, the win must not come in the first 440 frames but must come
		// within the next 70.
		Assert.False (RunUntil (() => Win.win, 440));
		Assert.True (RunUntil (() => Win.win, 70));
		Assert.True (RunUntil (() => Application.loadedLevel == 1, 260));
	}

	[Fact]
	public void Level4PoliceCloseForTenSecondsFailUnlessThePlayerIsFast ()
	{
		StartLevel (4);
		// At speed 20 the player is not caught in 600 frames; once the car stops, failure must
		// come between frames 490 and 520.
		Find ("PlayerCar").rigidbody.velocity = new Vector3 (0, 0, 20);
		Assert.False (RunUntil (() => VehicleControl.fail, 600));
		Find ("PlayerCar").rigidbody.velocity = Vector3.zero;
		Assert.False (RunUntil (() => VehicleControl.fail, 490));
		Assert.True (RunUntil (() => VehicleControl.fail, 30));
		Assert.False (Win.win);
	}

	[Fact]
	public void Level4EachBotDrivesFromItsOwnDriver ()
	{
		StartLevel (4);
		game.Frames (5);
		// Each of the three bot controllers takes its AI's steer times wheelAng as steer, and its
		// accel unchanged.
		Assert.Equal (PoliceBotAI1.steer * PoliceBotAI1.wheelAng, BotControl.steer);
		Assert.Equal (PoliceBotAI2.steer * PoliceBotAI2.wheelAng, BotControl2.steer);
		Assert.Equal (PoliceBotAI3.steer * PoliceBotAI3.wheelAng, BotControl3.steer);
		Assert.Equal (PoliceBotAI1.accel, BotControl.accel);
		Assert.Equal (PoliceBotAI2.accel, BotControl2.accel);
		Assert.Equal (PoliceBotAI3.accel, BotControl3.accel);
	}

	void Ram (int times)
	{
		// Delivers one collision from the bot car to the player car per frame.
		for (int i = 0; i < times; i++) {
			Find ("PlayerCar").SendMessage ("OnCollisionEnter", new Collision (Find ("BotCar").collider));
			game.Frames (1);
		}
	}

	[Fact]
	public void Level5RammingTheBotWins ()
	{
		StartLevel (5, "pEccess=2\n");
		// With the bot moving fast, one ram costs 7.5 HP: 13 rams leave 2.5, and the 14th brings
		// HP to 0 and wins.
		Find ("BotCar").rigidbody.velocity = new Vector3 (0, 0, -50);
		game.Frames (2);
		Ram (1);
		Assert.Equal (92.5f, HealthM3.currentHP, 3);
		// The hit also plays the bot's lazerL sound.
		Assert.True (Find ("BotCar").transform.Find ("lazerL").audio.isPlaying);
		Ram (12);
		Assert.False (Win.win);
		Ram (1);
		Assert.Equal (0f, HealthM3.currentHP);
		Assert.True (Win.win);
		Assert.Contains ("pEccess=3", File.ReadAllText (prefs));
	}

	[Fact]
	public void Level6BeingRammedFails ()
	{
		StartLevel (6);
		// Level 6 runs the same count against the player: 13 rams survive and the 14th fails,
		// after which HP resets and scene 9 reloads.
		Find ("BotCar").rigidbody.velocity = new Vector3 (0, 0, 50);
		game.Frames (2);
		Ram (13);
		Assert.False (VehicleControl.fail);
		Ram (1);
		Assert.True (VehicleControl.fail);
		Assert.True (RunUntil (() => HealthM3.currentHP == 100, 160));
		Assert.Equal (9, Application.loadedLevel);
	}
}

public class MissionRules : PlayTest
{
	[Theory]
	[InlineData (5.5f, 1f)]
	[InlineData (10f, 0.85f)]
	[InlineData (20f, 0.7f)]
	[InlineData (35f, 0.55f)]
	[InlineData (50f, 0.35f)]
	public void GunDamageFallsWithRange (float z, float damage)
	{
		StartLevel (1);
		// The damage per hit depends on the bot's distance: 1 at z 5.5, falling to 0.35 at z 50.
		Find ("BotCar").transform.position = new Vector3 (0, 0.5f, z);
		Assert.True (RunUntil (() => FireWeapon.currentHP < 100, 400));
		Assert.Equal (100 - damage, FireWeapon.currentHP, 3);
	}

	[Fact]
	public void NoFireOutOfRange ()
	{
		StartLevel (1);
		Assert.True (RunUntil (() => FireWeapon.currentHP < 100, 200));
		Find ("BotCar").transform.position = new Vector3 (0, 0.5f, 70);
		game.Frames (200);
		// HP is read only after 200 frames at z 70 and must not change over the next 300.
		float hp = FireWeapon.currentHP;
		game.Frames (300);
		Assert.Equal (hp, FireWeapon.currentHP);
	}

	[Theory]
	[InlineData (5f, 10.5f, 45f)]
	[InlineData (5f, 0.5f, 135f)]
	[InlineData (-5f, 0.5f, 225f)]
	[InlineData (-5f, 10.5f, 315f)]
	[InlineData (5f, 5.5f, 90f)]
	[InlineData (-5f, 5.5f, 270f)]
	public void ChaserBearingCoversEachQuadrant (float x, float z, float bearing)
	{
		StartLevel (2);
		// The inputs pair x ±5 with z 10.5, 0.5 and 5.5, giving bearings in 45-degree steps across
		// all four quadrants and both right angles.
		Find ("PlayerCar").transform.position = new Vector3 (x, 0.5f, z);
		game.Frames (2);
		Assert.Equal (bearing, PoliceAI.angleNear, 2);
	}

	[Theory]
	[InlineData (5f, -1f)]
	[InlineData (-5f, 1f)]
	public void ChaserSteersTowardThePlayer (float x, float steer)
	{
		StartLevel (2);
		// A player to the right, at x 5, gives steer -1, and a player to the left gives +1.
		Find ("PlayerCar").transform.position = new Vector3 (x, 0.5f, 0);
		game.Frames (2);
		Assert.Equal (steer, PoliceAI.steer);
	}
}

public class BotRules : PlayTest
{
	[Theory]
	[InlineData (-0.6f, 22.5f, 1f, 0.51f)]
	[InlineData (0.6f, 22.5f, -1f, 0.51f)]
	[InlineData (0.6f, 50f, 0f, 0f)]
	public void ACurbAheadOfAProbeSteersAway (float probeX, float distance, float steer, float wheelAng)
	{
		StartLevel (5);
		// The curb sits half a unit beyond 11 + distance: at 22.5 the bot steers away from the
		// probe's side with wheelAng 0.51, and at 50 the curb is ignored.
		Box ("Curb", "Curb", new Vector3 (probeX, 0.5f, 11 + distance + 0.5f));
		game.Frames (2);
		Assert.Equal (steer, BotMission3.steer);
		// BotControl.steer is steer × wheelAng, for example 1 × 0.51 = 0.51.
		Assert.Equal (steer * wheelAng, BotControl.steer, 3);
	}

	[Fact]
	public void AJunctionTurnNeedsItsArmingTriggerAndEndsAfterASecond ()
	{
		StartLevel (5);
		// The turn trigger alone does nothing; once trigger 1 arms it, it steers -1 with wheelAng
		// 0.5 for between 46 and 56 frames.
		Touch ("BotCar", "OnTriggerEnter", "1Cont2L");
		game.Frames (1);
		Assert.Equal (0f, BotMission3.steer);
		Touch ("BotCar", "OnTriggerEnter", "1");
		Touch ("BotCar", "OnTriggerEnter", "1Cont2L");
		game.Frames (1);
		Assert.Equal (-1f, BotMission3.steer);
		Assert.Equal (0.5f, BotMission3.wheelAng);
		game.Frames (45);
		Assert.Equal (-1f, BotMission3.steer);
		game.Frames (10);
		Assert.Equal (0f, BotMission3.steer);
	}

	[Fact]
	public void RearContactReversesUntilTheSideFlagsClear ()
	{
		StartLevel (5);
		// Both rear flags together put the bot in reverse in gear 0 with its stop light and
		// spotlight on; clearing CubeL sends it forward again.
		Touch ("OnTriggerMission3", "OnTriggerStay", "TouchL");
		Touch ("OnTriggerMission3", "OnTriggerStay", "CubeL");
		game.Frames (2);
		Assert.Equal (-1f, BotMission3.accel);
		Assert.Equal (0, Get<BotControl> ("BotCar").currentGear);
		Assert.True (BotControl.stopLight);
		Assert.Equal (8f, Get<Light> ("SpotlightBot").intensity);
		Touch ("OnTriggerMission3", "OnTriggerExit", "CubeL");
		game.Frames (2);
		Assert.Equal (1f, BotMission3.accel);
		Assert.Equal (0f, Get<Light> ("SpotlightBot").intensity);
	}

	[Fact]
	public void Level4RearContactReversesItsTaggedBot ()
	{
		StartLevel (4);
		// Tag 2 routes the flags to the second bot only, and a restart clears them even while
		// contact is held.
		Touch ("OnTriggerSnow", "OnTriggerEnter", "TouchL", "2");
		Touch ("OnTriggerSnow", "OnTriggerEnter", "CubeL", "2");
		game.Frames (2);
		Assert.True (OnTriggerSnow.back2);
		Assert.Equal (-1f, PoliceBotAI2.accel);
		Assert.False (OnTriggerSnow.back);
		Touch ("OnTriggerSnow", "OnTriggerExit", "CubeL", "2");
		game.Frames (2);
		Assert.False (OnTriggerSnow.back2);
		Touch ("OnTriggerSnow", "OnTriggerEnter", "CubeL", "2");
		game.Run ("click pause");
		game.Run ("click butRestart");
		Assert.False (OnTriggerSnow.backL2 || OnTriggerSnow.left2 || OnTriggerSnow.back2);
	}

	[Fact]
	public void Level4BotsAndCarStartWithoutAnActivationObject ()
	{
		StartLevel (4);
		Action<int> build = Host.SceneBuilder;
		// Wraps the scene builder so every behaviour with a checkForActive1 field has it set to
		// null, then reloads scene 7 to check that the bots still drive.
		Host.SceneBuilder = index => {
			build (index);
			foreach (GameObject go in Host.Objects)
				foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour> ())
					if (b.GetType ().GetField ("checkForActive1") != null) b.GetType ().GetField ("checkForActive1").SetValue (b, null);
		};
		Application.LoadLevel (7);
		game.Frames (5);
		Assert.Equal (PoliceBotAI2.steer * PoliceBotAI2.wheelAng, BotControl2.steer);
		Assert.Equal (PoliceBotAI3.accel, BotControl3.accel);
	}

	/// <summary>A unit box collider placed in the level.</summary>
	static GameObject Box (string name, string tag, Vector3 position)
	{
		GameObject box = new GameObject (name);
		box.tag = tag;
		box.AddComponent<Collider> ();
		box.transform.position = position;
		return box;
	}

	static GameObject DrivenBy (Type driver)
	{
		// Returns the first object carrying that component type, or null if there is none.
		foreach (GameObject go in Host.Objects) if (go.GetComponent (driver) != null) return go;
		return null;
	}

	[Theory]
	[InlineData (typeof (PoliceBotAI1))]
	[InlineData (typeof (PoliceBotAI2))]
	[InlineData (typeof (PoliceBotAI3))]
	public void ACarFarAheadOfABlockedChasersProbeTurnsItGently (Type driver)
	{
		StartLevel (4);
		GameObject bot = DrivenBy (driver);
		Vector3 probe = bot.transform.Find ("lazerL").position;
		// A curb midway between bot and player blocks the sight line, and a car box 30.5 ahead of
		// the lazerL probe must then give steer 1 with wheelAng at most 0.11.
		Box ("Curb", "Curb", (bot.transform.position + Find ("PlayerCar").transform.position) / 2);
		Box ("Car", "BotCar", probe + bot.transform.forward * 30.5f);
		game.Frames (2);
		Assert.Equal (1f, (float)driver.GetField ("steer").GetValue (null));
		Assert.InRange ((float)driver.GetField ("wheelAng").GetValue (null), 0f, 0.11f);
	}

	[Fact]
	public void ACarWallZoneAimsTheSecondBotOffThePlayersHeading ()
	{
		StartLevel (4);
		GameObject bot2 = DrivenBy (typeof (PoliceBotAI2));
		// Entering CarWallR sets the second bot's angle to 345.
		bot2.SendMessage ("OnTriggerEnter", Box ("CarWallR", "Untagged", Vector3.zero).collider);
		game.Frames (2);
		Assert.Equal (345f, PoliceBotAI2.angle, 2);
	}

	[Theory]
	[InlineData (2)]
	[InlineData (6)]
	public void AnyCurbTaggedObjectInTheSightLineSwitchesTheChaserToItsProbes (int lvl)
	{
		StartLevel (lvl);
		Find ("PlayerCar").transform.position = new Vector3 (3, 0.5f, -10);
		// The box is named Kerb but tagged Curb, so only the tag can make the chaser's steer 0.
		Box ("Kerb", "Curb", (Find ("BotCar").transform.position + Find ("PlayerCar").transform.position) / 2);
		game.Frames (2);
		Assert.Equal (0f, lvl == 2 ? PoliceAI.steer : PoliceBotM3.steer);
	}

	[Fact]
	public void WallFlagTurnsABlockedChaserAway ()
	{
		StartLevel (4);
		// While the sight line is blocked, SideL held in the Wall zone forces steer -1 and
		// wheelAng 1, and leaving the zone releases it.
		Box ("Curb", "Curb", new Vector3 (2, 0.5f, 6));
		game.Frames (2);
		Assert.NotEqual (-1f, PoliceBotAI2.steer);
		Touch ("Wall", "OnTriggerStay", "SideL", "Player");
		game.Frames (2);
		Assert.Equal (-1f, PoliceBotAI2.steer);
		Assert.Equal (1f, PoliceBotAI2.wheelAng);
		Touch ("Wall", "OnTriggerExit", "SideL", "Player");
		game.Frames (2);
		Assert.NotEqual (-1f, PoliceBotAI2.steer);
	}

	[Fact]
	public void SideZonesAimTheThirdBotOffThePlayersHeading ()
	{
		StartLevel (4);
		Find ("BotCar").transform.position = new Vector3 (-4, 0.5f, 40);
		GameObject bot3 = DrivenBy (typeof (PoliceBotAI3));
		bot3.transform.position = new Vector3 (-1.5f, 0.5f, 6);
		bot3.transform.eulerAngles = Vector3.zero;
		// SideL in zone 3Left sets sideL3L and angle 350; after it leaves, SideR in the same zone
		// sets sideR3L and angle 10.
		bot3.SendMessage ("OnTriggerEnter", Find ("3Left").collider);
		Find ("3Left").SendMessage ("OnTriggerStay", bot3.transform.Find ("SideL").collider);
		Assert.True (Side.sideL3L);
		game.Frames (2);
		Assert.Equal (350f, PoliceBotAI3.angle, 2);
		Find ("3Left").SendMessage ("OnTriggerExit", bot3.transform.Find ("SideL").collider);
		Assert.False (Side.sideL3L);
		Find ("3Left").SendMessage ("OnTriggerStay", bot3.transform.Find ("SideR").collider);
		game.Frames (2);
		Assert.True (Side.sideR3L);
		Assert.Equal (10f, PoliceBotAI3.angle, 2);
	}

	[Fact]
	public void PoliceLightsAlternateAndStopLightsFollowTheirCar ()
	{
		StartLevel (1);
		Light red = Get<Light> ("Redlight"), blue = Get<Light> ("Bluelight");
		// Red reaches 8 within 20 frames while blue is 0, holds for 13 more frames, and then the
		// two swap within 4.
		Assert.True (RunUntil (() => red.intensity == 8, 20));
		Assert.Equal (0f, blue.intensity);
		game.Frames (13);
		Assert.Equal (8f, red.intensity);
		Assert.True (RunUntil (() => red.intensity == 0, 4));
		Assert.Equal (8f, blue.intensity);
		// Braking also lights the player's spotlight at 8.
		game.Hold (game.Where ("brakeBut"));
		game.Frames (2);
		Assert.Equal (8f, Get<Light> ("Spotlight").intensity);
	}
}
