using System;
using UnityEngine;
using Xunit;

// The scenes share the engine's and the game's static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play {
	// host's game scene, run through the countdown to the first spawn.
	public static void Ready(int gamem = 0, int player = 1) {
		Host.Game(gamem, player, false);
		Host.Frames(240);
	}

	// Cells as "row,column,code" separated by spaces.
	public static void Cells(string cells) {
		foreach (string c in cells.Split(' ', StringSplitOptions.RemoveEmptyEntries)) {
			int[] v = Array.ConvertAll(c.Split(','), int.Parse);
			Game_Main.field[v[0], v[1]] = v[2];
		}
	}

	// The next pair is (a, b); after the moves it drops with down held, and the game runs on until
	// it waits to spawn again or has ended.
	public static void Land(int a, int b, params string[] moves) {
		Game_Main.blnextn[0] = a;
		Game_Main.blnextn[1] = b;
		Host.Frames(1);
		foreach (string m in moves) {
			Host.Run(m);
		}
		Until(() => Game_Main.gamef != 2, "down");
		Until(() => Game_Main.gamef == 1 || Game_Main.gamef == 6);
	}

	public static void Until(Func<bool> done, string line = "wait 1") {
		for (int i = 0; i < 2000 && !done(); i++) {
			Host.Run(line);
		}
		Assert.True(done());
	}

	public static bool Shown(string name) {
		GameObject go = GameObject.Find(name);
		return go != null && go.GetComponent<SpriteRenderer>().enabled;
	}
}
