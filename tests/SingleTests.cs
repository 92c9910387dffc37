/*
 * Drives single-player games through the Play and Host helpers and checks the field, score, level,
 * movement, pause and game-over screen. Most tests start with Play.Ready, place blocks with
 * Play.Cells as row, column, code triples, and then drop a pair with Play.Land. The assertions
 * then read Game_Main's static fields or the text and tiles that Host reports.
 */
using UnityEngine;
using Xunit;

public class SingleTests {
	[Fact]
	public void APairCompletesARunOfThreeWhichIsCleared() {
		Play.Ready();
		Play.Cells("1,1,1 1,2,1");
		Play.Land(0, 3);
		// Row 1 held codes 1 in columns 1 and 2. Code 1 lands in column 3, so those three cells
		// clear, and code 4 stays in column 4.
		Assert.Equal(new[] { 0, 0, 0, 4 }, new[] { Game_Main.field[1, 1], Game_Main.field[1, 2], Game_Main.field[1, 3], Game_Main.field[1, 4] });
		// Clearing three blocks scores 6, the same value the theory below asserts through
		// Game_Main.score.
		Assert.Equal("000006", Host.Text("CharParent_Score"));
		Assert.Equal(4, Host.Tile(0, 3));
	}

	// The pair lands code 1 in column 3 and code 5 in column 4.
	[Theory]
	[InlineData("1,1,1 1,2,1")]
	[InlineData("1,3,1 2,3,1")]
	[InlineData("1,1,1 2,2,1 1,2,3 1,3,2 2,3,3")]
	[InlineData("1,1,2 2,1,3 3,1,1 1,2,3 2,2,1")]
	[InlineData("1,1,11 1,2,1")]
	[InlineData("1,1,1 1,2,11")]
	public void RunsInEachDirectionAndThroughTheWildcardAreCleared(string cells) {
		Play.Ready();
		Play.Cells(cells);
		Play.Land(0, 4);
		Assert.Equal(3, Game_Main.erasec);
		Assert.Equal(6, Game_Main.score);
	}

	[Fact]
	public void ACascadeAddsTheComboBonus() {
		Play.Ready();
		Play.Cells("1,2,2 1,3,1 2,3,1 1,4,2");
		// Turned once, the second block (code 1) is under the first (code 2).
		Play.Land(1, 0, "rotate");
		Assert.Equal(6, Game_Main.erasec);
		Assert.Equal("000017", Host.Text("CharParent_Score"));
	}

	[Fact]
	public void FiftyBlocksErasedRaiseTheLevel() {
		Play.Ready();
		// Three more blocks bring erasec to exactly 50, the count that raises the level.
		Game_Main.erasec = 47;
		Play.Cells("1,1,1 1,2,1");
		Play.Land(0, 3);
		Assert.Equal(1, Game_Main.level);
		// Level 1 is shown as "02", one above the stored value.
		Assert.Equal("02", Host.Text("CharParent_Level"));
		Assert.Equal(0.275F, Game_Main.downs, 3);
	}

	[Fact]
	public void MovesRepeatFromTheFifteenthFrameAndWallsAndBlocksStopThem() {
		Play.Ready();
		// This blocks the cell the turning block would swing into.
		Game_Main.field[15, 3] = 2;
		Host.Frames(1);
		Host.Run("rotate");
		// Below is taken, so the second block turns on to the left.
		Assert.Equal(2, Game_Main.blr);
		Host.Run("rotate 3");
		Assert.Equal(3, Game_Main.blr);
		Host.Run("right 14");
		Assert.Equal(64F, Game_Main.blx);
		Host.Run("right 15");
		// The second press puts the pair one 32-unit column further right. The next assert shows
		// that no press takes it past 96.
		Assert.Equal(96F, Game_Main.blx);
		Host.Run("right");
		Assert.Equal(96F, Game_Main.blx);
	}

	[Fact]
	public void PauseIsRefusedInTheCountdownAndFreezesPlay() {
		Host.Game(0, 1, false);
		Host.Run("pause");
		Assert.False(Game_Main.pausef);
		// After 250 frames the countdown is over, since StartTests shows START! at about 200.
		Host.Frames(250);
		Host.Run("pause");
		Assert.True(Game_Main.pausef);
		float bly = Game_Main.bly;
		Host.Run("wait 20");
		// While paused, the falling pair's height does not change over 20 frames.
		Assert.Equal(bly, Game_Main.bly);
		Host.Run("pause");
		Assert.False(Game_Main.pausef);
	}

	[Fact]
	public void GameOverRefusesPauseAndItsButtonLoadsSubmit() {
		Play.Ready();
		// A block in row 16 at the top of the field ends the game on the next frame, which sets
		// gamef to 6.
		Play.Cells("16,4,2");
		Host.Frames(1);
		Assert.Equal(6, Game_Main.gamef);
		Assert.Equal("GAME OVER", Host.Text("CharParent_CountD"));
		Assert.Equal(28, Host.Tile(15, 3));
		Assert.Equal("bgm_4", GameObject.Find("SoundManager").GetComponent<SoundManager>().bgmAS.clip.name);
		Host.Run("pause");
		Assert.False(Game_Main.pausef);
		Host.Run("click button_back");
		Host.Run("wait 104");
		// The scene load waits 105 frames after the click, so at 104 frames nothing has loaded
		// yet.
		Assert.Null(Application.loadedLevelName);
		Host.Run("wait 1");
		Assert.Equal("submit", Application.loadedLevelName);
	}
}
