/*
 * Checks each scene part through host's scenes: menu to level load, key and touch input edges, pad
 * visibility, tiles, text glyphs, sound and the fade.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PartsTests {
	[Fact]
	public void AClickOnTheVersusButtonLoadsRoomj() {
		Host.Menu(false);
		// The click lands at screen (72, 320), the text's centre (-0.48, 1.2); 105 frames later
		// the menu must still be up, connected, playing bgm_0, with menu_bg moved slightly off the
		// origin.
		Host.Run("click CharParent_MatchMNC");
		Host.Run("wait 105");
		Assert.Null(Application.loadedLevelName);
		Assert.True(PhotonNetwork.connected);
		Assert.Equal(30, PhotonNetwork.sendRate);
		Assert.Equal("bgm_0", GameObject.Find("SoundManager").GetComponent<SoundManager>().bgmAS.clip.name);
		Vector3 p = GameObject.Find("menu_bg").transform.position;
		Assert.True(System.Math.Abs(p.x) <= 0.16F && System.Math.Abs(p.y) <= 0.16F && p.x != 0F);
		Host.Run("click button_vs");
		// Counting the click frame, 105 frames pass with no level and the 106th loads roomj.
		Host.Run("wait 104");
		Assert.Null(Application.loadedLevelName);
		Host.Run("wait 1");
		Assert.Equal("roomj", Application.loadedLevelName);
	}

	[Fact]
	public void InputEdgesFromKeysAndFromSeveralTouches() {
		// As asserted below, btn row 0 is held, row 1 just pressed and row 2 just released; this
		// reads them for left.
		bool[] Left() { return new[] { Game_GetButton.btn[0, 0], Game_GetButton.btn[1, 0], Game_GetButton.btn[2, 0] }; }
		Host.Game(0, 1, false);
		Input.axes["Arrow_X"] = -1F;
		Host.Frames(1);
		Assert.Equal(new[] { true, true, false }, Left());
		Host.Frames(1);
		Assert.Equal(new[] { true, false, false }, Left());
		Input.axes["Arrow_X"] = 0F;
		Host.Frames(1);
		Assert.Equal(new[] { false, false, true }, Left());
		Host.Frames(1);
		Assert.Equal(new[] { false, false, false }, Left());

		Host.Game(0, 1, true);
		Camera cam = Camera.main;
		Touch At(string pad) { return new Touch { position = cam.WorldToScreenPoint(GameObject.Find(pad).transform.position) }; }
		// The default touch is at screen (0, 0), world (-1.2, -2), outside every pad box, so only
		// left and rotate register.
		Input.touches = new[] { At("GPad_Left"), At("GPad_Rotate"), new Touch() };
		Host.Frames(1);
		Assert.Equal(new[] { true, false, false, true, false }, Enumerable.Range(0, 5).Select(i => Game_GetButton.btn[0, i]));
		Input.touches = new[] { At("GPad_Rotate") };
		Host.Frames(1);
		Assert.Equal(new[] { false, false, true }, Left());
		Assert.True(Game_GetButton.btn[0, 3] && !Game_GetButton.btn[1, 3]);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ThePadIsShownOnATouchScreenOnly(bool touch) {
		Host.Game(0, 1, touch);
		Host.Frames(1);
		Assert.Equal(touch, Play.Shown("GPad_Left"));
		Assert.Equal(touch, Play.Shown("GPad_Pause"));
	}

	[Fact]
	public void TheTileLayerFillsScrollsItsWindowAndSetsItsPriority() {
		Host.Menu(false);
		BGParent bg = new GameObject("bg").AddComponent<BGParent>();
		bg.ChangeScr(20, 30);
		// Chips are indexed y * 20 + x, as Shown reads them; the fill must mark 6 chips, including
		// (2, 3) but not (3, 3).
		bg.FillChip(1, 1, 2, 3, 7, 1F, 1F, 1F);
		Sprite[] tiles = bg.transform.Cast<Transform>().Select(t => t.GetComponent<SpriteRenderer>().sprite).ToArray();
		Assert.Equal(6, tiles.Count(t => t != null && t.name == "tile_7"));
		Assert.Equal("tile_7", tiles[3 * 20 + 2].name);
		Assert.NotEqual("tile_7", tiles[3 * 20 + 3].name);
		bg.OfsBG(new Vector3(-1.5F, -2.3F, 0F));
		bool Shown(int x, int y) { return bg.transform.GetChild(y * 20 + x).gameObject.activeSelf; }
		Assert.True(Shown(1, 1) && Shown(16, 26));
		Assert.False(Shown(0, 1) || Shown(1, 0) || Shown(17, 1) || Shown(1, 27));
		bg.PrioBG(3);
		Assert.All(bg.transform.Cast<Transform>(), t => Assert.Equal(3, t.GetComponent<SpriteRenderer>().sortingOrder));
		bg.ClrBG();
		// Destroys take effect only at a frame's end, so a frame follows ClrBG and ChangeScr
		// before the count of 4, a 2 by 2 screen, is checked.
		Host.Frames(1);
		bg.ChangeScr(2, 2);
		Host.Frames(1);
		Assert.Equal(4, bg.transform.childCount);
	}

	[Fact]
	public void TextReusesItsGlyphsAndShowsNoneForAnUnknownCharacter() {
		Host.Menu(false);
		CharParent cp = new GameObject("text").AddComponent<CharParent>();
		cp.SetText("AB", 1F, 1F, 1F);
		Transform second = cp.transform.GetChild(1);
		cp.SetText("\u3042", 1F, 1F, 1F);
		// The new text reuses the glyph object at index 1 instead of making another, and it keeps
		// its 0.08 offset.
		Assert.Same(second, cp.transform.GetChild(1));
		Assert.Equal(0.08F, second.localPosition.x, 3);
		// The unknown character leaves its glyph without a sprite, shown as ~; the second glyph
		// still spells B.
		Assert.Equal("~B", Host.Text("text"));
		cp.ClrText();
		cp.SetText("C", 1F, 1F, 1F);
		Host.Frames(1);
		Assert.Equal("C", Host.Text("text"));
	}

	[Fact]
	public void SoundReplacesAndStopsMusicAndPlaysEffectsOnce() {
		Host.Menu(false);
		SoundManager sm = GameObject.Find("SoundManager").GetComponent<SoundManager>();
		sm.bgmPlay(3, 0.5F);
		sm.sePlay(4, 0.75F);
		Assert.True(sm.bgmCheck() && sm.bgmAS.loop);
		Assert.Equal("bgm_3", sm.bgmAS.clip.name);
		Assert.Equal("se_4", sm.seAS.clip.name);
		Assert.False(sm.seAS.loop);
		sm.bgmStop();
		Assert.False(sm.bgmCheck());
	}

	[Fact]
	public void FadesInFromBlackAndOutWithinFortyFiveFrames() {
		Host.Game(0, 1, false);
		SpriteRenderer fade = GameObject.Find("Fade").GetComponent<SpriteRenderer>();
		Host.Frames(1);
		Assert.True(fade.color.a > 0.9F && FadeChange.isFadeIn);
		Host.Frames(20);
		// At 0.05 a frame, twenty more frames bring alpha to 0, which clears the fade-in flag.
		Assert.True(fade.color.a == 0F && !FadeChange.isFadeIn);
		FadeChange.isFadeOut = true;
		Host.Frames(45);
		// The fade-out likewise needs 20 frames, well inside the 45 given.
		Assert.True(fade.color.a == 1F && !FadeChange.isFadeOut);
	}
}
