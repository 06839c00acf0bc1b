/*
 * Checks GameCtrl.SetFeverMode on a bare component: with a minimum of 3, a chain of 3 leaves fever
 * off and 4 turns it on.
 */
using UnityEngine;
using Xunit;

public class PuzzleRuleTests
{
	[Fact]
	public void FeverModeFollowsTheLongestChain()
	{
		using (new Play())
		{
			GameCtrl game = new GameObject("GameCtrl").AddComponent<GameCtrl>();
			game.feverModeMatchMin = 3;
			game.SetFeverMode(3);
			Assert.False(game.feverModeOn);
			game.SetFeverMode(4);
			Assert.True(game.feverModeOn);
			// A repeated 4 keeps fever on; a shorter chain of 2 turns it off again.
			game.SetFeverMode(4);
			Assert.True(game.feverModeOn);
			game.SetFeverMode(2);
			Assert.False(game.feverModeOn);
		}
	}
}
