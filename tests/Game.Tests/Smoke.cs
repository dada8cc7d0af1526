using UnityEngine;
using Xunit;

public class Smoke : PlayTest
{
	[Theory]
	[InlineData (1)] [InlineData (2)] [InlineData (3)] [InlineData (4)] [InlineData (5)] [InlineData (6)]
	public void LevelRuns (int lvl)
	{
		StartLevel (lvl);
		for (int i = 0; i < 1000 && Application.loadedLevel == lvl + 3; i++) game.Frames (1);
		System.Console.WriteLine (game.Report ());
	}
}
