using UnityEngine;
using Xunit;

public class VersusTests {
	[Fact]
	public void RowsForPlayerOneRiseFromTheBottomAfterItsNextLanding() {
		Play.Ready(1, 1);
		Host.Run("rpc VAU 2");
		// Rows that are received do not rise at once; they wait for the next landing.
		Assert.Equal(0, Game_Main.field[1, 1]);
		Play.Land(0, 1);
		for (int j = 1; j < 7; j++) {
			Assert.InRange(Game_Main.field[1, j], 1, 5);
			Assert.InRange(Game_Main.field[2, j], 1, 5);
		}
		// The pair lands on top of the two new rows in row 3.
		Assert.Equal(new[] { 1, 2 }, new[] { Game_Main.field[3, 3], Game_Main.field[3, 4] });
		Assert.Equal(0, Game_Main.uprow);
	}

	[Theory]
	[InlineData(1, "win", "YOU WIN!", "VAW")]
	[InlineData(2, "win", "YOU WIN!", "VBW")]
	[InlineData(1, "top", "YOU LOSE!", "VBW")]
	[InlineData(2, "top", "YOU LOSE!", "VAW")]
	public void WinAndLoseFromBothSides(int player, string how, string text, string sent) {
		Play.Ready(1, player);
		Game_Main.field[2, 1] = 3;
		if (how == "win") {
			// Setting erasec to 200 wins at once, and a block in the top row loses.
			Game_Main.erasec = 200;
		} else {
			Game_Main.field[16, 3] = 2;
		}
		Host.Frames(1);
		Assert.Equal(text, Host.Text("CharParent_CountD"));
		// The winner's message is sent. On a loss, the player sends the other side's win.
		Assert.Contains(sent, PhotonNetwork.sent);
		// The block placed in row 2 turns into tile 16 after a win and tile 29 after a loss.
		Assert.Equal(text == "YOU WIN!" ? 16 : 29, Game_Main.field[2, 1]);
		Assert.True(Play.Shown("button_retry") && Play.Shown("button_end"));
		Assert.False(Play.Shown("button_back"));
	}

	[Fact]
	public void AWildcardClearSendsRowsAndRowsForTheOtherPlayerAreIgnored() {
		Play.Ready(1, 2);
		Play.Cells("1,1,11 1,2,1");
		Play.Land(0, 1);
		// Clearing through wildcard code 11 sends one row to player one.
		Assert.Contains("VAU 1", PhotonNetwork.sent);
		Host.Run("rpc VBU 3");
		Assert.Equal(3, Game_Main.uprow);
		Host.Run("rpc VAU 3");
		Assert.Equal(3, Game_Main.uprow);
	}

	[Fact]
	public void RisingRowsLeaveThePiecesThatFollowAsTheyWere() {
		int[] Pieces(string rows) {
			Play.Ready(1, 1);
			Host.Run(rows);
			Play.Land(0, 1);
			// The two-rows case and the no-rows case must produce the same current and next piece
			// codes.
			Play.Land(Game_Main.blnextn[0], Game_Main.blnextn[1]);
			return new[] { Game_Main.bln[0], Game_Main.bln[1], Game_Main.blnextn[0], Game_Main.blnextn[1] };
		}
		// Player one takes VAU rows and ignores VBU, so only one of these two runs raises rows.
		Assert.Equal(Pieces("rpc VBU 3"), Pieces("rpc VAU 3"));
	}

	[Fact]
	public void RetryStartsTheCountdownAgainOnAFreshField() {
		Play.Ready(1, 1);
		Host.Run("rpc VBW");
		Host.Run("click button_retry");
		Assert.Contains("VGR", PhotonNetwork.sent);
		Host.Run("wait 60");
		Assert.Equal(0, Game_Main.gamef);
		Assert.Equal(0, Game_Main.field[1, 3]);
		Assert.False(Play.Shown("button_retry"));
		Host.Run("wait 80");
		Assert.Equal("3", Host.Text("CharParent_CountD"));
		Assert.Null(Application.loadedLevelName);
	}

	[Fact]
	public void EndAndTheOtherPlayerLeavingLoadTitle() {
		Play.Ready(1, 2);
		Host.Run("rpc VAW");
		Host.Run("click button_end");
		Host.Run("wait 105");
		Assert.Equal("title", Application.loadedLevelName);
		Assert.False(PhotonNetwork.inRoom);
		Play.Ready(1, 1);
		Host.Run("leave");
		Assert.Equal("title", Application.loadedLevelName);
		Assert.False(PhotonNetwork.inRoom);
	}

	[Fact]
	public void PlayerTwosCountdownFollowsPlayerOnes() {
		Host.Game(1, 1, false);
		Host.Run("wait 3");
		// Player one sends its countdown each frame, starting at 239.
		Assert.Equal(new[] { "sync 239", "sync 238", "sync 237" }, PhotonNetwork.sent);
		Host.Game(1, 2, false);
		// From 161, two frames on, player two shows 3, the same as single play about 80 frames in,
		// and sends nothing itself.
		Host.Run("sync 161");
		Host.Run("wait 2");
		Assert.Equal("3", Host.Text("CharParent_CountD"));
		Assert.Empty(PhotonNetwork.sent);
	}
}
