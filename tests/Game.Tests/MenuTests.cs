using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : PlayTest
{
	[Fact]
	public void MoreShowsTheNextAdvertOfTheRotationAndSavesIt ()
	{
		for (int i = 0; i < 4; i++) Click ("butMore");
		Assert.Equal (new[] { "display:YOUR_SECTION_ID_1", "display:YOUR_SECTION_ID_2", "display:YOUR_SECTION_ID_3", "display:YOUR_SECTION_ID_1" }, AdController.Shown);

		game = new Session (prefs);
		Click ("butMore");
		Assert.Equal ("display:YOUR_SECTION_ID_2", AdController.Shown[AdController.Shown.Count - 1]);
	}

	[Fact]
	public void AStoredAdvertOutsideTheRotationShowsNothing ()
	{
		File.WriteAllText (prefs, "Leadbolt=7\n");
		game = new Session (prefs);
		Click ("butMore");
		Click ("butMore");
		Assert.Empty (AdController.Shown);
	}
}
