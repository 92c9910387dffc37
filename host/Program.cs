// The engine's part for the game's scripts: builds a scene in code on the stand-ins (blank placeholder
// art and sound), runs it a frame at a time from typed input, and prints what the screen would show.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Drives the scenes from outside: Menu and Game build a scene from placeholders, Run turns input
/// lines into held keys, clicks or remote calls plus frames, and Snapshot prints the result.
/// </summary>
public static class Host {
	static readonly string[] keys = { "left", "down", "right", "rotate", "pause" };
	static readonly string[] pads = { "GPad_Left", "GPad_Down", "GPad_Right", "GPad_Rotate", "GPad_Pause" };
	/// <summary>
	/// Read by reflection from CharParent's private static field, so Text and Common follow
	/// whatever glyph string CharParent holds.
	/// </summary>
	static readonly string glyphs = (string)typeof(CharParent).GetField("fontChars", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

	public static int Main(string[] args) {
		bool touch = args.Contains("--touch");
		string mode = string.Join(" ", args.Where(a => a != "--touch"));
		if (mode == "menu") {
			Menu(touch);
		} else if (mode == "game 1p") {
			Game(0, 1, touch);
		} else if (mode == "game vs 1" || mode == "game vs 2") {
			// The mode's last character is the player number: '2' - '0' gives player 2.
			Game(1, mode[^1] - '0', touch);
		} else {
			Console.Error.WriteLine("usage: host menu [--touch] | game 1p [--touch] | game vs 1|2 [--touch]");
			return 2;
		}
		string line;
		// Reading stops once a level has loaded or input ends; the final snapshot is printed in
		// both cases.
		while (Application.loadedLevelName == null && (line = Console.ReadLine()) != null) {
			Run(line);
		}
		Console.Write(Snapshot());
		return 0;
	}

	// One line of input: see README.
	public static void Run(string line) {
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// A missing or non-numeric second word counts as 1, so "left" and "left x" both hold for
		// one frame.
		int n = w.Length > 1 && int.TryParse(w[1], out int v) ? v : 1;
		int key = w.Length > 0 ? Array.IndexOf(keys, w[0]) : -1;
		if (key >= 0) {
			// A key is held n frames, then released with one more frame, so "left 3" runs four
			// frames in all.
			Hold(key, true);
			Frames(n);
			Hold(key, false);
			Frames(1);
		} else if (w.Length == 1 && w[0] == "show") {
			Console.Write(Snapshot());
		} else if (w.Length == 2 && w[0] == "wait") {
			Frames(n);
		} else if (w.Length == 2 && w[0] == "click" && Engine.objects.Any(o => o.name == w[1])) {
			Input.mousePosition = Over(w[1]);
			// The engine clears mouseDown after each frame's updates, so a click lasts exactly one
			// frame.
			Input.mouseDown = true;
			Frames(1);
		} else if (w.Length >= 2 && w[0] == "rpc" && PhotonNetwork.inRoom) {
			// The remaining words go in as ints to the [PunRPC] method, as if the other player had
			// called it.
			GameObject.Find("Game_Main").GetComponent<PhotonView>().Receive(w[1], w.Skip(2).Select(s => (object)int.Parse(s)).ToArray());
		} else if (w.Length == 2 && w[0] == "sync" && PhotonNetwork.inRoom) {
			PhotonNetwork.arrived.Enqueue(n);
		} else if (w.Length == 1 && w[0] == "leave" && PhotonNetwork.inRoom) {
			PhotonNetwork.OtherLeft();
		} else if (w.Length > 0) {
			// An empty or blank line matches nothing and is ignored without a message.
			Console.Error.WriteLine("not understood here: " + line);
		}
	}

	public static void Frames(int n) {
		for (int i = 0; i < n && Application.loadedLevelName == null; i++) {
			Engine.Frame();
		}
	}

	// Holds or lets go of a key, or on a touch screen a touch on that pad button.
	static void Hold(int key, bool down) {
		// On a touch screen a press is a single touch over that pad, so it replaces any earlier
		// touch.
		if (Input.touchSupported) {
			Input.touches = down ? new[] { new Touch { position = Over(pads[key]) } } : new Touch[0];
		} else if (key == 1) {
			Input.axes["Arrow_Y"] = down ? -1F : 0F;
		} else if (key != 3 && key != 4) {
			// key - 1 maps left (0) to -1 and right (2) to +1.
			Input.axes["Arrow_X"] = down ? key - 1 : 0F;
		} else if (down) {
			Input.buttons.Add(key == 3 ? "Rotate" : "Pause");
		} else {
			// Releasing clears every button, not just the one this key added.
			Input.buttons.Clear();
		}
	}

	// The screen point over a scene object, shown or not.
	static Vector3 Over(string name) {
		// Engine.objects includes hidden objects; GPad_Down at world (0, -1.7) becomes screen
		// (120, 30).
		return Camera.main.WorldToScreenPoint(Engine.objects.Find(o => o.name == name).transform.position);
	}

	// What the screen would show, read off the scene's objects.
	public static string Snapshot() {
		StringBuilder s = new StringBuilder();
		if (Application.loadedLevelName != null) {
			s.AppendLine("level loaded: " + Application.loadedLevelName);
		}
		foreach (GameObject go in Engine.objects.Where(o => o.activeInHierarchy && o.GetComponent<CharParent>() != null)) {
			s.AppendLine(go.name + ": " + Text(go.name));
		}
		if (GameObject.Find("BGParent_Main") != null) {
			s.AppendLine("field:");
			// Rows run from 15 down to 0 so the top of the field prints first, each column padded
			// to 3 characters.
			for (int y = 15; y >= 0; y--) {
				s.AppendLine(string.Concat(Enumerable.Range(0, 6).Select(x => Tile(y, x).ToString().PadLeft(3))));
			}
			Vector3 p = GameObject.Find("Block").transform.position;
			s.AppendLine($"pair at ({p.x:0.00}, {p.y:0.00})");
		}
		foreach (string name in new[] { "Block_0", "Block_1", "Next_0", "Next_1", "backg" }.Where(n => GameObject.Find(n) != null)) {
			s.AppendLine(name + ": " + GameObject.Find(name).GetComponent<SpriteRenderer>().sprite.name);
		}
		// Active objects with a collider and an enabled renderer: in these scenes, the buttons and
		// pads.
		s.AppendLine("shown: " + string.Join(" ", Engine.objects.Where(o => o.activeInHierarchy && o.GetComponent<BoxCollider2D>() != null && o.GetComponent<SpriteRenderer>().enabled).Select(o => o.name)));
		s.AppendLine($"fade: {GameObject.Find("Fade").GetComponent<SpriteRenderer>().color.a:0.00}");
		AudioSource bgm = GameObject.Find("SoundManager").GetComponent<SoundManager>().bgmAS;
		s.AppendLine("music: " + (bgm.isPlaying ? bgm.clip.name : "none"));
		if (Game_Main.gamem == 1 && GameObject.Find("Game_Main") != null) {
			// A run of stream values shows as its first and last.
			List<string> sent = new List<string>();
			foreach (string e in PhotonNetwork.sent) {
				// Consecutive stream entries merge: "sync 1", "sync 2", "sync 3" become "sync
				// 1..2", then "sync 1..3", as Split keeps the first value and Substring(5) drops
				// "sync ".
				if (e.StartsWith("sync") && sent.Count > 0 && sent[^1].StartsWith("sync")) {
					sent[^1] = sent[^1].Split("..")[0] + ".." + e.Substring(5);
				} else {
					sent.Add(e);
				}
			}
			s.AppendLine("sent: " + string.Join(", ", sent));
			PhotonNetwork.sent.Clear();
		}
		return s.ToString();
	}

	// A CharParent's text as its glyphs spell it; ~ where a glyph is missing.
	public static string Text(string name) {
		// A sprite named font_12 stands for glyphs[12], as Substring(5) strips "font_"; children
		// are read in order.
		return string.Concat(GameObject.Find(name).transform.Cast<Transform>().Select(t => t.GetComponent<SpriteRenderer>().sprite)
			.Select(sp => sp == null ? '~' : glyphs[int.Parse(sp.name.Substring(5))]));
	}

	// The tile number that the chip at (x, y) of BGParent_Main shows.
	public static int Tile(int y, int x) {
		// Chips are children in rows of 6, so (y 2, x 3) is child 15, and a sprite tile_7 reads as
		// 7.
		return int.Parse(GameObject.Find("BGParent_Main").transform.GetChild(y * 6 + x).GetComponent<SpriteRenderer>().sprite.name.Substring(5));
	}

	static GameObject Make(string name, float x, float y, string sprite = null, Transform parent = null) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0F);
		if (sprite != null) {
			go.AddComponent<SpriteRenderer>().sprite = new Sprite { name = sprite };
		}
		return go;
	}

	static GameObject Button(string name, string tag, float x, float y, float w = 0.8F) {
		GameObject go = Make(name, x, y, name);
		go.tag = tag;
		go.AddComponent<BoxCollider2D>().size = new Vector2(w, 0.3F);
		return go;
	}

	static GameObject Prefab<T>(string name) where T : Component, new() {
		GameObject go = Make(name, 0F, 0F, "");
		go.AddComponent<T>();
		// Registering takes the prefab out of Engine.objects, so it is never updated or found;
		// only its Instantiate copies join the scene.
		Resources.Add("Prefabs/" + name, go);
		return go;
	}

	static AudioClip[] Clips(string name, int n) {
		return Enumerable.Range(0, n).Select(i => new AudioClip { name = name + i }).ToArray();
	}

	// What both scenes have: the placeholder resources, the camera, the sound and the fade.
	static void Common(bool touch) {
		// Static state outlives a scene, so the engine and the fade flags are reset first, with
		// random seed 1.
		Engine.Reset();
		Input.touchSupported = touch;
		FadeChange.isFadeIn = FadeChange.isFadeOut = false;
		Prefab<BGChip>("BGChip");
		Prefab<CharChip>("CharChip");
		for (int i = 0; i < glyphs.Length; i++) {
			Resources.Add("Images/font_" + i, new Sprite { name = "font_" + i });
		}
		for (int i = 0; i <= 38; i++) {
			Resources.Add("Images/tile_" + i, new Sprite { name = "tile_" + i });
		}
		Make("Main Camera", 0F, 0F).AddComponent<Camera>();
		SoundManager sm = Make("SoundManager", 0F, 0F).AddComponent<SoundManager>();
		sm.bgmAS = sm.gameObject.AddComponent<AudioSource>();
		sm.seAS = sm.gameObject.AddComponent<AudioSource>();
		sm.bgmClip = Clips("bgm_", 6);
		sm.seClip = Clips("se_", 12);
	}

	static void Fade() {
		GameObject fade = Make("Fade", 0F, 0F, "black");
		fade.GetComponent<SpriteRenderer>().sortingOrder = 100;
		// 2.4 by 4 units covers the whole 240 by 400 pixel screen at 100 pixels a unit.
		fade.transform.localScale = new Vector3(2.4F, 4F, 1F);
		fade.AddComponent<FadeChange>();
	}

	// The mode menu scene.
	public static void Menu(bool touch) {
		Common(touch);
		PhotonNetwork.connected = PhotonNetwork.inRoom = false;
		Make("menu_bg", 0F, 0F, "menu_bg").AddComponent<PSel_ButtonCtrl>();
		Make("CharParent_MatchMNC", -0.48F, 1.2F).AddComponent<CharParent>();
		Button("button_1p", "Button_GameI", 0F, 0.4F);
		Button("button_vs", "Button_GameII", 0F, -0.1F);
		Button("button_back", "Button_OK", 0F, -0.6F);
		Fade();
	}

	// The game scene: gamem 0 single player, 1 versus as that player of the stand-in room.
	public static void Game(int gamem, int player, bool touch) {
		Common(touch);
		Game_Main.gamem = gamem;
		PhotonNetwork.player = new PhotonPlayer(player);
		// Only versus is connected and in the room; both queues are emptied so no traffic carries
		// over from an earlier scene.
		PhotonNetwork.connected = PhotonNetwork.inRoom = gamem == 1;
		PhotonNetwork.sent.Clear();
		PhotonNetwork.arrived.Clear();
		// One layer a pad button, from 8, and ckLM in the pad's order.
		Game_GetButton gb = Make("Game_GetButton", 0F, 0F).AddComponent<Game_GetButton>();
		gb.ckLM = new LayerMask[5];
		for (int i = 0; i < 5; i++) {
			// Pads sit 0.48 apart from x -0.96 to 0.96, each 0.44 wide, leaving 0.04 gaps so a
			// point hits at most one pad.
			GameObject pad = Button(pads[i], "Untagged", -0.96F + i * 0.48F, -1.7F, 0.44F);
			pad.layer = 8 + i;
			pad.AddComponent<GPadErase>();
			// Pad 0 is on layer 8, so its mask is 1 << 8 = 256, matching only that pad in
			// OverlapPoint.
			gb.ckLM[i] = 1 << pad.layer;
		}
		Make("backg", 0F, 0F, "backg");
		string[] texts = { "NextNC", "ScoreNC", "Score", "LevelNC", "Level", "CountD" };
		for (int i = 0; i < texts.Length; i++) {
			Make("CharParent_" + texts[i], 0.16F, 1.6F - i * 0.24F).AddComponent<CharParent>();
		}
		Transform block = Make("Block", 0F, 2F).transform;
		// Both halves are children of Block, 0.16 apart, so moving Block moves the pair.
		Make("Block_0", 0F, 0F, "", block);
		Make("Block_1", 0.16F, 0F, "", block);
		Make("Next_0", 0.32F, 0.16F, "");
		Make("Next_1", 0.48F, 0.16F, "");
		// Chip (0, 0) of the field sits where Game_Main draws a pair in column 1, row 1.
		Make("BGParent_Main", -0.8F, -0.8F).AddComponent<BGParent>();
		Button("button_back", "Button_OK", 0.64F, -0.2F, 0.4F);
		Button("button_retry", "Button_Retry", 0.64F, -0.6F, 0.4F);
		Button("button_end", "Button_End", 0.64F, -1.0F, 0.4F);
		GameObject main = Make("Game_Main", 0F, 0F);
		Game_Main gm = main.AddComponent<Game_Main>();
		gm.block_Chr = Enumerable.Range(0, 11).Select(i => new Sprite { name = "block_" + i }).ToArray();
		gm.backg_Chr = new[] { new Sprite { name = "backg_1P" }, new Sprite { name = "backg_2P" } };
		// PhotonView routes OnPhotonSerializeView to Game_Main's object: written each frame by
		// player 1, read as values arrive for player 2.
		main.AddComponent<PhotonView>().observed = gm;
		Fade();
	}
}
