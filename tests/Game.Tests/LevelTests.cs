/*
 * Drives the player's car through its on-screen controls and checks the results on wheels, lights,
 * sounds and camera, then on the pause and end screens. Each test starts a level with StartLevel,
 * holds or clicks named controls through the session and advances frames. It then reads static
 * fields of the game scripts and components found by name. Pause tests check time scale, audio and
 * scene loads, and end-screen tests let the timer run out or set the win flag, then read the saved
 * progress file.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class DrivingJobs : PlayTest
{
	VehicleControl Car { get { return Get<VehicleControl> ("PlayerCar"); } }

	WheelCollider[] Wheels ()
	{
		return Find ("PlayerCar").GetComponentsInChildren<WheelCollider> ();
	}

	[Fact]
	public void PedalsGearsAndBrakeLights ()
	{
		StartLevel (1);
		// Holding accelerate for 20 frames puts the car in first gear; the torque range tops out
		// at 270, which for level 1 is 50 × 9 × 0.6.
		game.Hold (game.Where ("accelBut"));
		game.Frames (20);
		Assert.Equal (1f, VehicleControl.accel);
		Assert.Equal (1, Car.currentGear);
		Assert.All (Wheels (), w => Assert.InRange (w.motorTorque, 200f, 270f));
		game.Release ();

		// Holding brake from a standstill drops to gear 0 with the gear-change sound playing, and
		// lights the rear spotlight and brake lights.
		game.Hold (game.Where ("brakeBut"));
		game.Frames (20);
		Assert.Equal (0, Car.currentGear);
		Assert.True (Find ("PlayerCar").transform.Find ("switchGear").audio.isPlaying);
		Assert.Equal (8f, Get<Light> ("Spotlight").intensity);
		Assert.True (Find ("PlayerCar").transform.Find ("BrakeLightL").light.intensity > 7f);
		game.Release ();

		game.Hold (game.Where ("accelBut"));
		game.Frames (10);
		Assert.Equal (1, Car.currentGear);
		// Giving the car forward speed while accelerating turns the brake lights and spotlight off
		// and raises the engine pitch into 1.2 to 1.4.
		Find ("PlayerCar").rigidbody.velocity = new Vector3 (0, 0, 10);
		game.Frames (60);
		Assert.True (Find ("PlayerCar").transform.Find ("BrakeLightL").light.intensity < 1f);
		Assert.Equal (0f, Get<Light> ("Spotlight").intensity);
		Assert.InRange (Find ("PlayerCar").audio.pitch, 1.2f, 1.4f);
		game.Release ();

		// Page down and page up each shift the gear by one.
		game.Run ("key page down");
		Assert.Equal (0, Car.currentGear);
		game.Frames (10);
		game.Run ("key page up");
		Assert.Equal (1, Car.currentGear);
	}

	[Theory]
	[InlineData (1, 50f, 25f)]
	[InlineData (4, 35f, 15f)]
	[InlineData (6, 60f, 30f)]
	public void EachLevelHasItsOwnTorque (int lvl, float accelTorque, float brakeTorque)
	{
		StartLevel (lvl);
		game.Hold (game.Where ("accelBut"));
		game.Frames (100);
		// Worked bound for level 1: 50 × 9 × 0.6 = 270, so after 100 frames of accelerating the
		// torque must lie in 267.3 to 270.
		Assert.All (Wheels (), w => Assert.InRange (w.motorTorque, accelTorque * 9 * 0.6f * 0.99f, accelTorque * 9 * 0.6f));
		game.Release ();
		game.Hold (game.Where ("brakeBut"));
		game.Frames (100);
		// Braking gives negative torque: for level 1, -25 × 10 × 0.6 = -150, allowed up to -148.5.
		Assert.All (Wheels (), w => Assert.InRange (w.motorTorque, -brakeTorque * 10 * 0.6f, -brakeTorque * 10 * 0.6f * 0.99f));
	}

	[Fact]
	public void SteeringWheelAndTilt ()
	{
		StartLevel (3);
		Vector2 centre = game.Where ("wheelTexture");
		// Dragging from below the wheel centre round to its right turns the wheel by about -90
		// degrees.
		game.Hold (centre + new Vector2 (0, 120));
		game.Hold (centre + new Vector2 (120, 0));
		game.Frames (1);
		Assert.InRange (Wheel.wheelAngle, -95f, -85f);
		// Steer is -wheelAngle / 400, so -90 gives 0.225; only wheels with positive local z, the
		// front pair, get steer × 40, and the rest get 0.
		Assert.Equal (-Wheel.wheelAngle / 400, VehicleControl.steer);
		Assert.All (Wheels (), w => Assert.Equal (w.transform.localPosition.z > 0 ? VehicleControl.steer * 40 : 0, w.steerAngle, 3));
		game.Release ();
		game.Frames (50);
		Assert.Equal (0f, Wheel.wheelAngle);
		game.Hold (centre + new Vector2 (0, 120));
		game.Hold (centre + new Vector2 (120, 0));
		// A cancelled touch must also let the wheel spring back to zero.
		game.Run ("cancel");
		game.Frames (50);
		Assert.Equal (0f, Wheel.wheelAngle);

		// Tilt mode sets sw to 0 and hides the wheel texture; a second click restores sw = 1.
		game.Run ("click tilt");
		Assert.Equal (0, VehicleControl.sw);
		Assert.False (Drawn ("wheelTexture"));
		// A tilt of 0.25 gives steer 0.5, and -0.9 stops at -1.
		game.Run ("tilt 0.25");
		game.Frames (1);
		Assert.Equal (0.5f, VehicleControl.steer);
		game.Run ("tilt -0.9");
		game.Frames (1);
		Assert.Equal (-1f, VehicleControl.steer);
		game.Run ("click tilt");
		Assert.Equal (1, VehicleControl.sw);
	}

	[Theory]
	[InlineData (10f, 1f)]
	[InlineData (80f / 3.6f, 2f)]
	public void SteeringLockShrinksWithSpeed (float metresPerSecond, float divisor)
	{
		StartLevel (1);
		Find ("PlayerCar").rigidbody.velocity = new Vector3 (0, 0, metresPerSecond);
		// Full lock of -400 makes steer 1, from -(-400) / 400; the steer angle per unit of steer
		// is then 40 at 10 m/s and 20 at 80 km/h.
		Wheel.wheelAngle = -400;
		game.Frames (2);
		Assert.Equal (40f / divisor, Wheels ()[0].steerAngle / VehicleControl.steer, 2);
	}

	[Fact]
	public void SpeedometerShowsTheCarsSpeed ()
	{
		StartLevel (5);
		// This velocity has magnitude 10, and the label must read exactly 25 with the KM/H suffix.
		Find ("PlayerCar").rigidbody.velocity = new Vector3 (6, 0, 8);
		game.Frames (1);
		Assert.Equal ("25 KM/H", Get<GUIText> ("Speed").text);
	}

	[Fact]
	public void ViewButtonCyclesTheCameraAndBackViewLooksBack ()
	{
		StartLevel (2);
		Transform cam = Find ("Main Camera").transform, car = Find ("PlayerCar").transform;
		int[] seen = new int[4];
		// Four clicks must show the camera index cycling 1, 2, 0 and back to 1.
		for (int i = 0; i < 4; i++) {
			game.Run ("click view");
			seen[i] = VehicleControl.swCam;
		}
		Assert.Equal (new[] { 1, 2, 0, 1 }, seen);
		Assert.True (cam.position.z < car.position.z);
		// Holding back view moves the camera ahead of the car, facing against it; releasing it
		// faces the camera forward again.
		game.Hold (game.Where ("backView"));
		game.Frames (1);
		Assert.True (VehicleControl.viewPressed);
		Assert.True (cam.position.z > car.position.z);
		Assert.True (Vector3.Dot (cam.forward, car.forward) < 0);
		game.Release ();
		game.Frames (1);
		Assert.True (Vector3.Dot (cam.forward, car.forward) > 0);
	}
}

public class PauseJobs : PlayTest
{
	[Fact]
	public void PauseFreezesTimeAndSoundAndResumeRestores ()
	{
		StartLevel (1);
		AudioSource music = Find ("audioMusic").audio;
		game.Run ("click pause");
		Assert.Equal (0f, Time.timeScale);
		Assert.False (music.isPlaying);
		Assert.False (Find ("PlayerCar").audio.isPlaying);
		string timer = Get<GUIText> ("Timer").text;
		float time = Time.time;
		// With time scale 0, 200 frames leave Time.time and the timer text unchanged.
		game.Frames (200);
		Assert.Equal (time, Time.time);
		Assert.Equal (timer, Get<GUIText> ("Timer").text);

		// Turning music off before resuming keeps the music silent while the car sound resumes;
		// turning it on at the next pause starts it again.
		game.Run ("click butMusicOff");
		game.Run ("click butResume");
		Assert.Equal (1f, Time.timeScale);
		Assert.True (Find ("PlayerCar").audio.isPlaying);
		Assert.False (music.isPlaying);

		game.Run ("click pause");
		game.Run ("click butMusicOn");
		game.Run ("click butResume");
		Assert.True (music.isPlaying);
	}

	[Theory]
	[InlineData ("butRestart", 7)]
	[InlineData ("butMainMenu", 0)]
	public void PauseMenuRestartsOrLeaves (string button, int scene)
	{
		// Level 4 is scene 7, so restart reloads 7 and main menu loads 0; both must put the time
		// scale back to 1.
		StartLevel (4);
		game.Frames (100);
		game.Run ("click pause");
		game.Run ("click " + button);
		Assert.Equal (scene, Application.loadedLevel);
		Assert.Equal (1f, Time.timeScale);
	}

	[Fact]
	public void PauseMoreShowsAnAdvert ()
	{
		StartLevel (6);
		// The count is taken before pausing, so only the advert from butMore is measured.
		int shown = AdController.Shown.Count;
		game.Run ("click pause");
		game.Run ("click butMore");
		Assert.Equal (shown + 1, AdController.Shown.Count);
	}
}

public class EndScreenJobs : PlayTest
{
	[Fact]
	public void TimerWinsAGangsterLevelAndReturnsToItsMenu ()
	{
		StartLevel (6);
		// An empty file with gangsterEccess at 1 checks that winning level 6 writes gEccess=2.
		File.WriteAllText (prefs, "");
		Menu.gangsterEccess = 1;
		// The win must come between frames 2990 and 3010 with the timer at 0, and the gangster
		// mission menu, scene 2, must follow within 260 frames.
		game.Frames (2990);
		Assert.False (Win.win);
		game.Frames (20);
		Assert.Equal ("MISSION COMPLETED!", Get<GUIText> ("Win").text);
		Assert.Equal ("0", Get<GUIText> ("Timer").text);
		Assert.Contains ("gEccess=2", File.ReadAllText (prefs));
		Assert.True (RunUntil (() => Application.loadedLevel == 2, 260));
	}

	[Fact]
	public void TimerFailsAPoliceLevelAndReloadsIt ()
	{
		StartLevel (5);
		// The failure flag holds for at least 140 frames; then the reload of scene 8, level 5,
		// clears it and the timer restarts at 60.
		Assert.True (RunUntil (() => VehicleControl.fail, 3010));
		game.Frames (1);
		Assert.Equal ("MISSION FAILED!", Get<GUIText> ("Fail").text);
		game.Frames (140);
		Assert.True (VehicleControl.fail);
		Assert.True (RunUntil (() => !VehicleControl.fail, 20));
		Assert.Equal (8, Application.loadedLevel);
		Assert.Equal ("60", Get<GUIText> ("Timer").text);
	}

	[Fact]
	public void ProgressOnlyRises ()
	{
		StartLevel (1);
		// Progress already at 3 stays 3 when level 1 is won, and the file still holds pEccess=3.
		Menu.policeEccess = 3;
		Win.win = true;
		game.Frames (1);
		Assert.Equal (3, Menu.policeEccess);
		Assert.Contains ("pEccess=3", File.ReadAllText (prefs));
		Assert.True (RunUntil (() => Application.loadedLevel == 1, 260));
	}
}
