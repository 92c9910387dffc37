/*
 * Each frame, reads five button states from touches or from keyboard and gamepad input. It then
 * turns them into held, just-pressed and just-released flags in the static btn array for other
 * scripts to read.
 */
using UnityEngine;

// ボタンデータを生成するスクリプト
public class Game_GetButton : MonoBehaviour {
	// ボタン配列本体 btn[bit, id]
	public static bool[,] btn = new bool[3, 5];
	/// <summary>
	/// itsbtnf holds this frame's raw state for each button, and itsbtno holds the previous
	/// frame's, which the edge flags compare against.
	/// </summary>
	private bool[] itsbtnf = new bool[5];
	private bool[] itsbtno = new bool[5];
	// 開始時、タッチ可能かを判定する
	private bool itsf;
	// ボタンとボタンチェック判定用
	public LayerMask[] ckLM;
	// 判定用2D座標
	private Vector2 tp;
	// タッチ数
	private int itc;
	// タッチデータ用
	private float itx;
	private float ity;
	// 2D当たり判定用
	private Collider2D col;
	private void Start() {
		// Touch support is read once, so the input source stays fixed for this object's lifetime.
		itsf = Input.touchSupported;
	}
	private void Update() {
		if (itsf) {
			// マルチタッチ
			for (int i = 0; i < 5; i ++) { itsbtnf[i] = false; }
			itc = Input.touchCount;
			for (int i = 0; i < itc; i ++) {
				itx = Input.touches[i].position.x;
				ity = Input.touches[i].position.y;
				// 座標をワールド座標に変換
				tp = Camera.main.ScreenToWorldPoint(new Vector3(itx, ity, 0f));
				// Any touch over a collider in ckLM[i] turns button i on, so ckLM needs at least
				// five masks.
				col = Physics2D.OverlapPoint(tp, ckLM[0]);
				if (col != null) { itsbtnf[0] = true; }
				col = Physics2D.OverlapPoint(tp, ckLM[1]);
				if (col != null) { itsbtnf[1] = true; }
				col = Physics2D.OverlapPoint(tp, ckLM[2]);
				if (col != null) { itsbtnf[2] = true; }
				col = Physics2D.OverlapPoint(tp, ckLM[3]);
				if (col != null) { itsbtnf[3] = true; }
				col = Physics2D.OverlapPoint(tp, ckLM[4]);
				if (col != null) { itsbtnf[4] = true; }
			}
		} else {
			// キーボード、ゲームパッドの入力で対応
			itsbtnf[0] = Input.GetAxisRaw("Arrow_X") < 0f;
			itsbtnf[1] = Input.GetAxisRaw("Arrow_Y") < 0f;
			itsbtnf[2] = Input.GetAxisRaw("Arrow_X") > 0f;
			itsbtnf[3] = Input.GetButton("Rotate");
			itsbtnf[4] = Input.GetButton("Pause");
		}
		// ボタン左
		if (itsbtnf[0] == true) {
			btn[0, 0] = true;
			btn[1, 0] = !itsbtno[0];
			btn[2, 0] = false;
			itsbtno[0] = true;
		} else {
			btn[0, 0] = false;
			btn[1, 0] = false;
			btn[2, 0] = itsbtno[0];
			itsbtno[0] = false;
		}
		// ボタン上
		if (itsbtnf[1] == true) {
			btn[0, 1] = true;
			btn[1, 1] = !itsbtno[1];
			btn[2, 1] = false;
			itsbtno[1] = true;
		} else {
			btn[0, 1] = false;
			btn[1, 1] = false;
			btn[2, 1] = itsbtno[1];
			itsbtno[1] = false;
		}
		// ボタン右
		if (itsbtnf[2] == true) {
			btn[0, 2] = true;
			btn[1, 2] = !itsbtno[2];
			btn[2, 2] = false;
			itsbtno[2] = true;
		} else {
			btn[0, 2] = false;
			btn[1, 2] = false;
			btn[2, 2] = itsbtno[2];
			itsbtno[2] = false;
		}
		// ボタンROT
		if (itsbtnf[3] == true) {
			btn[0, 3] = true;
			btn[1, 3] = !itsbtno[3];
			btn[2, 3] = false;
			itsbtno[3] = true;
		} else {
			btn[0, 3] = false;
			btn[1, 3] = false;
			btn[2, 3] = itsbtno[3];
			itsbtno[3] = false;
		}
		// ボタンPOSE
		if (itsbtnf[4] == true) {
			btn[0, 4] = true;
			btn[1, 4] = !itsbtno[4];
			btn[2, 4] = false;
			itsbtno[4] = true;
		} else {
			btn[0, 4] = false;
			btn[1, 4] = false;
			btn[2, 4] = itsbtno[4];
			itsbtno[4] = false;
		}
	}
}
