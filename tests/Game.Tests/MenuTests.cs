/*
 * Drives the main and mission menus and checks the adverts shown, the chosen side, scene loads,
 * locks drawn and progress read from the saved file. Tests click named buttons through the session
 * and read static fields of Menu, AdController, BotControl and Application.
 * MissionMenuJobs.OpenMenu writes the saved progress before building a new session, so each case
 * starts from the menu with exactly that file.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : PlayTest
{
	[Fact]
	public void MoreShowsTheNextAdvertOfTheRotationAndSavesIt ()
	{
		// Three adverts rotate and the fourth click wraps back to the first; the position is
		// saved, so a new session on the same file continues with the second.
		for (int i = 0; i < 4; i++) Click ("butMore");
		Assert.Equal (new[] { "display:YOUR_SECTION_ID_1", "display:YOUR_SECTION_ID_2", "display:YOUR_SECTION_ID_3", "display:YOUR_SECTION_ID_1" }, AdController.Shown);

		game = new Session (prefs);
		Click ("butMore");
		Assert.Equal ("display:YOUR_SECTION_ID_2", AdController.Shown[AdController.Shown.Count - 1]);
	}

	[Fact]
	public void AStoredAdvertOutsideTheRotationShowsNothing ()
	{
		// A stored value outside the rotation makes butMore show nothing, even on repeated clicks.
		File.WriteAllText (prefs, "Leadbolt=7\n");
		game = new Session (prefs);
		Click ("butMore");
		Click ("butMore");
		Assert.Empty (AdController.Shown);
	}
}

public class MainMenuJobs : PlayTest
{
	[Fact]
	public void ArrowsChooseTheSideCaptionAndBackdrop ()
	{
		GameObject car = Find ("car"), police = Find ("police");
		// butPrev on side 1 and butNext on side 2 leave the side unchanged; only the Active
		// buttons switch it, along with the visible car, caption and backdrop.
		Click ("butPrev");
		Assert.Equal (1, Menu.type);
		Click ("butNextActive");
		Assert.Equal (2, Menu.type);
		Assert.True (car.activeSelf);
		Assert.False (police.activeSelf);
		Assert.Equal ("Gangster missions", Get<GUIText> ("TypeMissions").text);
		Assert.True (Drawn ("texGangster"));
		Click ("butNext");
		Assert.Equal (2, Menu.type);
		Click ("butPrevActive");
		Assert.Equal (1, Menu.type);
		Assert.True (police.activeSelf);
		Assert.Equal ("Police missions", Get<GUIText> ("TypeMissions").text);
	}

	[Theory]
	[InlineData (false, 1)]
	[InlineData (true, 2)]
	public void NextOpensThatSidesMissionMenuWithAnAdvert (bool gangster, int scene)
	{
		// The police side opens scene 1 and the gangster side scene 2, each with one advert.
		if (gangster) Click ("butNextActive");
		Click ("butNextMenu");
		Assert.Equal (scene, Application.loadedLevel);
		Assert.Single (AdController.Shown);
	}

	[Fact]
	public void AppTrackerSessionStartsAndAFailedModuleLoadsAnotherAdvert ()
	{
		Assert.Equal ("YOUR_APPTRACKER_API_KEY", AppTrackerAndroid.SessionKey);
		// A reported module failure shows the first advert of the rotation.
		AppTrackerAndroid.ReportModuleFailure ();
		Assert.Equal (new[] { "display:YOUR_SECTION_ID_1" }, AdController.Shown);
	}

	[Fact]
	public void ExitQuits ()
	{
		// Run returns false for this click, and the quit request is recorded.
		Assert.False (game.Run ("click butExit"));
		Assert.True (Application.quitRequested);
	}
}

public class MissionMenuJobs : PlayTest
{
	/// <summary>
	/// Writes the saved progress first so the new session reads it, then picks the side and opens
	/// its mission menu.
	/// </summary>
	void OpenMenu (bool gangster, string saved)
	{
		File.WriteAllText (prefs, saved);
		game = new Session (prefs);
		if (gangster) Click ("butNextActive");
		Click ("butNextMenu");
	}

	[Theory]
	[InlineData (false, "", "mission1", 1)]
	[InlineData (false, "pEccess=2\n", "mission2", 5)]
	[InlineData (false, "pEccess=3\n", "mission3", 3)]
	[InlineData (true, "", "mission1", 6)]
	[InlineData (true, "gEccess=2\n", "mission2", 4)]
	[InlineData (true, "gEccess=3\n", "mission3", 2)]
	public void AnOpenMissionStartsItsLevelThroughTheLoadingScene (bool gangster, string saved, string mission, int lvl)
	{
		OpenMenu (gangster, saved);
		// Pressing a mission loads scene 3 with BotControl.lvl set, and releasing it loads scene
		// lvl + 3; for example police mission2 gives level 5 and scene 8.
		game.Hold (game.Where (mission));
		Assert.Equal (3, Application.loadedLevel);
		Assert.Equal (lvl, BotControl.lvl);
		game.Release ();
		Assert.Equal (lvl + 3, Application.loadedLevel);
	}

	[Theory]
	[InlineData (false, "pEccess=1\n", "mission2", 2)]
	[InlineData (false, "pEccess=2\n", "mission3", 1)]
	[InlineData (true, "", "mission2", 2)]
	[InlineData (true, "gEccess=2\n", "mission3", 1)]
	public void ALockedMissionShowsItsLockAndLoadsNothing (bool gangster, string saved, string mission, int locks)
	{
		// Progress 1 leaves missions 2 and 3 locked, two locks, and progress 2 leaves one; with no
		// saved key the gangster side counts as progress 1.
		OpenMenu (gangster, saved);
		int scene = Application.loadedLevel;
		Assert.Equal (locks, DrawnCount ("texLock"));
		Click (mission);
		Assert.Equal (scene, Application.loadedLevel);
	}

	[Theory]
	[InlineData (false)]
	[InlineData (true)]
	public void BackReturnsToTheMainMenu (bool gangster)
	{
		OpenMenu (gangster, "");
		Click ("back");
		Assert.Equal (0, Application.loadedLevel);
	}

	[Fact]
	public void SavedProgressIsReadOnlyWhenItsKeyExists ()
	{
		// An empty file must not reset a progress value set in code; a saved key does override it,
		// while the side without a key stays at 1.
		OpenMenu (false, "");
		Menu.policeEccess = 3;
		Click ("back");
		Assert.Equal (3, Menu.policeEccess);
		OpenMenu (false, "pEccess=2\n");
		Assert.Equal (2, Menu.policeEccess);
		Assert.Equal (1, Menu.gangsterEccess);
	}
}
