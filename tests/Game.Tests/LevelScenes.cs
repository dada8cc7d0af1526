/*
 * Starts every level from its mission menu and checks it still draws after 1000 frames.
 */
using UnityEngine;
using Xunit;

public class LevelScenes : PlayTest
{
	[Theory]
	[InlineData (1)] [InlineData (2)] [InlineData (3)] [InlineData (4)] [InlineData (5)] [InlineData (6)]
	public void EachLevelRuns1000FramesFromItsMenu (int lvl)
	{
		StartLevel (lvl);
		game.Frames (1000);
		Assert.NotEmpty (GUI.Drawn);
	}
}
