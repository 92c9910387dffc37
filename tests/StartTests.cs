/*
 * Checks the opening timeline of a game, with the countdown text and then a pair falling, and
 * checks that the menu shows the match making label.
 */
using Xunit;

public class StartTests {
	[Fact]
	public void GameCountsDownThenAPairFalls() {
		Host.Game(0, 1, false);
		Host.Run("wait 80");
		// About 80 frames in, the countdown shows 3, and by 200 frames it shows START!.
		Assert.Contains("CharParent_CountD: 3\n", Host.Snapshot());
		Host.Run("wait 120");
		Assert.Contains("CharParent_CountD: START!\n", Host.Snapshot());
		Host.Run("wait 50");
		string first = Host.Snapshot();
		Host.Run("wait 50");
		Assert.Contains("Block_0: block_", first);
		Assert.Contains("pair at (-0.48, 1.7", first);
		// Fifty frames later the pair's y has dropped from 1.7 to 1.6.
		Assert.Contains("pair at (-0.48, 1.6", Host.Snapshot());
	}

	[Fact]
	public void MenuShowsMatchMaking() {
		Host.Menu(false);
		Host.Run("wait 1");
		Assert.Contains("CharParent_MatchMNC: MATCH MAKING\n", Host.Snapshot());
	}
}
