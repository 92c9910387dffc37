/*
 * Drives the mode-select screen. It connects to Photon, starts the menu music if none is playing,
 * scrolls its own object diagonally in a loop, and turns a tap on one of three buttons into a
 * scene change. A press sets pbn, then pbc counts 105 frames down: the button flashes until 45,
 * the fade starts at 45, and at 0 the scene for pbn loads with SoundManager kept.
 */
using UnityEngine;

public class PSel_ButtonCtrl : MonoBehaviour {
	private int pbn;	//どのボタンを押したか
	private int pbc;	//ボタン判定用カウンタ
	private float scrx;
	private float scry;
	private float scrz;
	private Vector2 tp;	//タップ座標
	private Collider2D col;	//タップポイント下のオブジェクト
	private SpriteRenderer buttonSR;	//ボタンのSpriteRenderer
	private SoundManager soundM;	//サウンド用

	// Use this for initialization
	void Start () {
		// Connects with the project's Photon settings and sends 30 times per second.
		PhotonNetwork.ConnectUsingSettings("v1.0.0");
		PhotonNetwork.sendRate = 30;
		GameObject.Find("CharParent_MatchMNC").GetComponent<CharParent>().SetText("MATCH MAKING", 1F, 1F, 1F);
		soundM = GameObject.Find("SoundManager").GetComponent<SoundManager>();
		if (!soundM.bgmCheck()) {
			soundM.bgmPlay(0, 0.5F);
		}
		pbn = -1;
		pbc = 105;
		FadeChange.isFadeIn = true;
	}
	
	// Update is called once per frame
	void Update () {
		scrx = transform.position.x;
		scry = transform.position.y;
		scrz = transform.position.z;	//移動前の座標取得・使用しない
		// Moves 0.01 left and 0.01 up each frame and wraps at ±0.16, so the loop repeats every 32
		// frames.
		scrx = scrx-0.01F;
		scry = scry+0.01F;
		if (scrx <= -0.16F) {
			scrx = 0.16F;
		}
		if (scry >= 0.16F) {
			scry = -0.16F;
		}
		transform.position = new Vector3(scrx,scry,0);
		// Taps are ignored once a press is in progress, because pbn is no longer -1.
		if (pbn == -1) {
			if (Input.GetMouseButtonDown(0)) {
				tp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				col = Physics2D.OverlapPoint(tp);
				if (col != null) {
					if (col.gameObject.tag == "Button_GameI") {	//1pでゲーム
						buttonSR = col.gameObject.GetComponent<SpriteRenderer>();
						soundM.sePlay(1, 0.75F);
						pbn = 0;
					} else if (col.gameObject.tag == "Button_GameII") {	//2pでゲーム
						buttonSR = col.gameObject.GetComponent<SpriteRenderer>();
						soundM.sePlay(1, 0.75F);
						pbn = 1;
					} else if (col.gameObject.tag == "Button_OK") {
						buttonSR = col.gameObject.GetComponent<SpriteRenderer>();
						soundM.sePlay(2, 0.75F);
						pbn = 2;	//戻るボタンを押したということ
					}
				}
			}
		} else {
			pbc = pbc-1;
			if (pbc > 45) {	//ボタン押した時演出
				if (((pbc-45) % 10) == 9) {
					buttonSR.color = new Color(0.5F, 0.5F, 0.5F, 1F);
				} else if (((pbc-45) % 10) == 4) {
					buttonSR.color = new Color(1F, 1F, 1F, 1F);
				}
			} else if (pbc == 45) {
				FadeChange.isFadeOut = true;	//シーン終わり
			} else if (pbc <= 0) {
				DontDestroyOnLoad(GameObject.Find("SoundManager"));
				// 0 goes to roomc, 1 to roomj and 2 back to the title.
				switch (pbn) {
				case 0:
					Application.LoadLevel("roomc");
					break;
				case 1:
					Application.LoadLevel("roomj");
					break;
				case 2:
					Application.LoadLevel("title");
					break;
				}	//全て終わりだ。
			}
		}
	}
}
