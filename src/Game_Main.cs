/*
 * Runs one falling-pair matching game, solo or as one side of a two-player Photon match, as a
 * state machine in Update keyed on gamef, with gamec as the frame timer for each state. A pair
 * spawns (1) and falls under input (2), then lands in field. Gravity (3) and match marking and
 * clearing (4) then alternate until nothing clears, with versus rising rows (5) slotted in before
 * the next spawn; 6 is the end screen. field holds the whole board including walls, and each
 * change is followed by DrawField, which repaints the chips from it. The RPC handlers at the
 * bottom change the same state when the network calls them.
 */
using UnityEngine;

public class Game_Main : Photon.MonoBehaviour {
	public static int gamem;	//ゲームモード
	public static int gamef;	//状態フラグ
	public static int gamec;	//状態用カウンタ
	public static bool pausef;	//ポーズ中
	public static int[] blnextn = new int[2];	//次に出るブロック
	public static int[] bln = new int[2];	//今出ているブロック
	public static int erasec;	//消去したブロック数
	public static int score;	//得点
	public static int level;	//レベル
	public static int combo;	//連繋数
	public static float downs;	//下がるスピード
	public static int uprow;	//競争用競り上がり列数
	public static float blx;	//今出ているブロックのX座標
	public static float bly;	//今出ているブロックのY座標
	public static int blr;	//今出ているブロックの回転
	[SerializeField]
	private int[] b_localbp = new int[]{0,16,-16,0,0,-16,16,0};	//2個目ブロックの位置
	public static int cdown;	//スタートまでのカウントダウン
	/// <summary>
	/// Cell codes are 0 for empty, 1 to 11 for blocks (11 is the wildcard from piece 10), 12 for
	/// wall, 13 to 25 for marked for clearing and 26 to 38 for greyed. Row 0 and columns 0 and 7
	/// are walls. Rows 1 to 16 are the visible board with row 1 at the bottom, and row 17 is a
	/// spill row above it.
	/// </summary>
	public static int[,] field = new int[18,8];	//ゲーム画面のフィールド内容
	/// <summary>
	/// Holds Random.seed as read when rows start rising, and is written back when they finish.
	/// </summary>
	private int rseed;	//フィールドのリセット
	/// <summary>
	/// Direction steps as (row, column) pairs for the four match lines: down-right, up, up-right and
	/// right. Scanning only these four is enough because every cell is tried as a start.
	/// </summary>
	private int[] b_lined = new int[]{-1,1,0,1,1,1,1,0};	//ラインの方向
	private int sendrow;	//相手に送る競り上がり列数
	private bool erasef;	//消去したブロックの有無
	private bool dangerf;	//ピンチ

	/// <summary>
	/// Frames held, used for auto-repeat: index 0 counts left/right and index 1 counts rotate.
	/// </summary>
	private int[] btnr = new int[2];	//ボタン長押し用リピート
	/// <summary>
	/// -1 while waiting for a tap; 0 means retry and 1 means leave.
	/// </summary>
	private int pbn;	//どのボタンを押したか
	/// <summary>
	/// Counts down from 105 after a press: the button flashes until 45, the reset or fade happens
	/// at 45, and the scene changes at 0.
	/// </summary>
	private int pbc;	//ボタン判定用カウンタ
	public Sprite[] backg_Chr;	//対戦用背景画像
	public Sprite[] block_Chr;	//ブロック画像
	private int vsws;	//対戦用勝敗
	private string vsr;	//対戦用頼まれた確認
	private Vector2 tp;	//タップ座標
	private Collider2D col;	//タップポイント下のオブジェクト
	private Transform[] blockTR = new Transform[2];	//ブロックのTransform
	private SpriteRenderer[] blockSR = new SpriteRenderer[2];	//ブロックのSpriteRenderer
	private SpriteRenderer[] nextSR = new SpriteRenderer[2];	//次に出るブロックのSpriteRenderer
	private SpriteRenderer buttonSR;	//ボタンのSpriteRenderer
	private BGParent mainBGP;	//メインBGP
	private CharParent scoreCP;	//スコア用文字表示
	private CharParent levelCP;	//レベル用文字表示
	private GameObject[] btObj = new GameObject[3];	//リトライ用画像
	private SoundManager soundM;	//サウンド用

	// Use this for initialization
	void Start () {
		GameObject.Find("CharParent_NextNC").GetComponent<CharParent>().SetText("NEXT", 1F, 1F, 1F);
		if (gamem == 0) {	//1P用
			GameObject.Find("CharParent_ScoreNC").GetComponent<CharParent>().SetText("SCORE", 1F, 1F, 1F);
			GameObject.Find("CharParent_LevelNC").GetComponent<CharParent>().SetText("LEVEL", 1F, 1F, 1F);
		} else {	//2P用
			GameObject.Find("CharParent_ScoreNC").GetComponent<CharParent>().SetText("ERASE", 1F, 1F, 1F);
			// Player IDs start at 1, so player 1 gets the first background.
			GameObject.Find("backg").GetComponent<SpriteRenderer>().sprite = backg_Chr[PhotonNetwork.player.ID-1];
		}
		blockTR[0] = GameObject.Find("Block").transform;
		blockTR[1] = GameObject.Find("Block_1").transform;
		blockSR[0] = GameObject.Find("Block_0").GetComponent<SpriteRenderer>();
		blockSR[1] = GameObject.Find("Block_1").GetComponent<SpriteRenderer>();
		nextSR[0] = GameObject.Find("Next_0").GetComponent<SpriteRenderer>();
		nextSR[1] = GameObject.Find("Next_1").GetComponent<SpriteRenderer>();
		mainBGP = GameObject.Find("BGParent_Main").GetComponent<BGParent>();
		scoreCP = GameObject.Find("CharParent_Score").GetComponent<CharParent>();
		levelCP = GameObject.Find("CharParent_Level").GetComponent<CharParent>();
		btObj[0] = GameObject.Find("button_back");
		btObj[1] = GameObject.Find("button_retry");
		btObj[2] = GameObject.Find("button_end");
		soundM = GameObject.Find("SoundManager").GetComponent<SoundManager>();
		for (int i=0; i<3; i++) {
			btObj[i].SetActive(false);
		}
		if (gamem == 1) {	//2P用
			GameObject.Find("GPad_Pause").SetActive(false);
		}
		mainBGP.ChangeScr(6, 16);	//メインBGPを黒に
		pbn = -1;
		pbc = 105;
		gamef = 0;
		gamec = 0;
		pausef = false;
		// 240 frames: '3' appears at 160, '2' at 120, '1' at 80, 'START!' at 40, and play begins
		// at 0, so each step lasts 40 frames.
		cdown = 240;	//4秒カウントダウン
		for (int i=0; i<2; i++) {
			btnr[i] = 0;
		}
		// FieldReset uses nextSR, scoreCP, levelCP and mainBGP, so it has to run after the lookups
		// above.
		FieldReset();	//フィールドをリセット
		FadeChange.isFadeIn = true;	//シーン開始
	}
	
	// Update is called once per frame
	void Update () {
		// Pause works only in solo mode, and only after the countdown and before the end screen.
		if (gamem == 0 && gamef != 0 && gamef != 6 && Game_GetButton.btn[1,4]) {
			soundM.sePlay(4, 0.75F);
			pausef = !pausef;	//ポーズ切り替え
		}
		if (!pausef) {
			if (gamef == 0) {	//スタートまでのカウントダウン
				cdown--;
				if (cdown == 160) {
					GameObject.Find("CharParent_CountD").transform.position = new Vector3(-0.32F, 0.64F, 0F);
					GameObject.Find("CharParent_CountD").GetComponent<CharParent>().SetText("3", 0F, 0.75F, 0.75F);
					soundM.sePlay(0, 0.75F);
				} else if (cdown == 120) {
					GameObject.Find("CharParent_CountD").transform.position = new Vector3(-0.32F, 0.64F, 0F);
					GameObject.Find("CharParent_CountD").GetComponent<CharParent>().SetText("2", 0F, 0.75F, 0.75F);
					soundM.sePlay(0, 0.75F);
				} else if (cdown == 80) {
					GameObject.Find("CharParent_CountD").transform.position = new Vector3(-0.32F, 0.64F, 0F);
					GameObject.Find("CharParent_CountD").GetComponent<CharParent>().SetText("1", 0F, 0.75F, 0.75F);
					soundM.sePlay(0, 0.75F);
				} else if (cdown == 40) {
					GameObject.Find("CharParent_CountD").transform.position = new Vector3(-0.72F, 0.64F, 0F);
					GameObject.Find("CharParent_CountD").GetComponent<CharParent>().SetText("START!", 0F, 0.75F, 0.75F);
					soundM.sePlay(1, 0.75F);
				} else if (cdown <= 0) {
					GameObject.Find("CharParent_CountD").GetComponent<CharParent>().ClrText();
					soundM.bgmPlay(gamem+1, 0.5F);
					gamef = 1;
					gamec = 0;
					cdown = 0;
				}
			} else if (gamef == 1) {	//新しいブロックを出す前
				combo = 0;
				sendrow = 0;
				for (int i=0; i<2; i++) {
					// The previewed pair becomes the current pair before new preview values are
					// drawn below.
					bln[i] = blnextn[i];
					blockSR[i].sprite = block_Chr[bln[i]];
				}
				// blx 48 is column 3 (48/16). bly starts one fall step below 272, so
				// floor((272-0.2)/16) = 16 puts the first block in the top visible row, and for
				// blr 0 the second sits in column 4.
				blx = 48F;	//ブロックの初期値
				bly = 272F-downs;
				blr = 0;	//回転状態・初期値は通常
				// Pixels map to world units at 0.01 with an offset of 96, so blx 48 gives x =
				// -0.48.
				blockTR[0].position = new Vector3(((blx-96)*0.01F),((bly-96)*0.01F),0F);
				blockTR[1].localPosition = new Vector3((b_localbp[blr*2+1]*0.01F),(b_localbp[blr*2]*0.01F),0F);
				for (int i=0; i<2; i++) {
					// A 1 in 20 chance gives piece 10, the wildcard. In solo the number of colours
					// grows with level: level 0 gives min(0+3,10) = 3 colours (0 to 2), and level
					// 21 and above gives 10 (0 to 9). Versus always uses 0 to 4.
					if (Random.Range(0,20)==0) {
						blnextn[i] = 10;
					} else if (gamem == 0) {
						blnextn[i] = Random.Range(0,Mathf.Min(Mathf.FloorToInt(level/3)+3,10));
					} else  {
						blnextn[i] = Random.Range(0,5);
					}
					nextSR[i].sprite = block_Chr[blnextn[i]];
				}	//次のブロックもここで出してしまう
				// The spawn cells (row 16, columns 3 and 4) must be empty; otherwise the player
				// has topped out.
				if (field[16,3] == 0 && field[16,4] == 0) {
					// In versus, 200 cleared cells wins. Each side calls the RPC that names itself
					// winner, and whoever receives VAW or VBW shows win or lose by its own ID.
					if (gamem == 1 && erasec >= 200) {
						if (PhotonNetwork.player.ID == 1) {
							GetComponent<PhotonView>().RPC("VAW",PhotonTargets.All);
						} else {
							GetComponent<PhotonView>().RPC("VBW",PhotonTargets.All);
						}
					} else {
						// Any block in row 12 switches to the tense music, and the normal track
						// returns once row 12 is empty again.
						if (field[12,1] == 0 && field[12,2] == 0 && field[12,3] == 0 && field[12,4] == 0 && field[12,5] == 0 && field[12,6] == 0) {
							if (dangerf) {
								soundM.bgmPlay(gamem+1, 0.5F);	//元に戻す
								dangerf = false;
							}
						} else if (!dangerf) {
							soundM.bgmPlay(3, 0.5F);	//焦る
							dangerf = true;
						}
						gamef = 2;	//新しいブロックが出る場合
						gamec = 0;
					}
				} else if (gamem == 0) {
					GameObject.Find("CharParent_CountD").transform.position = new Vector3(-0.96F, 0.64F, 0F);
					GameObject.Find("CharParent_CountD").GetComponent<CharParent>().SetText("GAME OVER", 0.75F, 0F, 0.75F);
					btObj[0].SetActive(true);
					soundM.sePlay(10, 0.75F);
					soundM.bgmPlay(4, 0.5F);
					// Greying maps each code to code%13+26; for example 4 becomes 30.
					for (int i=1; i<17; i++) {
						for (int j=1; j<7; j++) {	//終わったから白くグレー
							if (field[i,j] != 0) {
								field[i,j] = field[i,j] % 13 + 26;
							}
						}
					}
					DrawField();
					pbn = -1;
					pbc = 105;
					gamef = 6;
					gamec = 0;
				} else {
					soundM.sePlay(10, 0.75F);
					// Topping out in versus names the opponent as winner.
					if (PhotonNetwork.player.ID == 1) {
						GetComponent<PhotonView>().RPC("VBW",PhotonTargets.All);
					} else {
						GetComponent<PhotonView>().RPC("VAW",PhotonTargets.All);
					}
				}
			} else if (gamef == 2) {	//ブロックを落とす
				if (Game_GetButton.btn[0,0]) {	//左に移動
					btnr[0]++;
					// Auto-repeat moves on the first held frame, then on frames 15, 20, 25 and so
					// on.
					if (btnr[0] == 1 || (btnr[0] >= 15 && btnr[0]%5 == 0)) {
						// The cells one column to the left of both blocks must be empty; the walls
						// in columns 0 and 7 stop the pair.
						if (field[Mathf.FloorToInt(bly/16F),Mathf.FloorToInt(blx/16F)-1] == 0 &&
						    field[Mathf.FloorToInt((bly+b_localbp[blr*2])/16F),Mathf.FloorToInt((blx+b_localbp[blr*2+1])/16F)-1] == 0) {
							blx -= 16F;
						}
					}
				} else if (Game_GetButton.btn[0,2]) {	//右に移動
					btnr[0]++;
					if (btnr[0] == 1 || (btnr[0] >= 15 && btnr[0]%5 == 0)) {
						if (field[Mathf.FloorToInt(bly/16F),Mathf.FloorToInt(blx/16F)+1] == 0 &&
						    field[Mathf.FloorToInt((bly+b_localbp[blr*2])/16F),Mathf.FloorToInt((blx+b_localbp[blr*2+1])/16F)+1] == 0) {
							blx += 16F;
						}
					}
				} else {
					btnr[0] = 0;
				}
				if (Game_GetButton.btn[0,3]) {	//回転
					btnr[1]++;
					if (btnr[1] == 1 || (btnr[1] >= 15 && btnr[1]%5 == 0)) {
						soundM.sePlay(6, 0.75F);
						// Keeps turning through the four offsets until the second block's cell is
						// free, so a blocked position is skipped. Walls count as occupied.
						do {
							blr = (blr+1)%4;
							blockTR[1].localPosition = new Vector3((b_localbp[blr*2+1]*0.01F),(b_localbp[blr*2]*0.01F),0F);
						} while (field[Mathf.FloorToInt((bly+b_localbp[blr*2])/16F),Mathf.FloorToInt((blx+b_localbp[blr*2+1])/16F)] != 0);
					}
				} else {
					btnr[1] = 0;
				}
				// Holding down falls 3 pixels per frame instead of downs.
				if (Game_GetButton.btn[0,1]) {	//加速
					bly -= 3F;
				} else {	//通常は自動的に
					bly -= downs;
				}
				blockTR[0].position = new Vector3(((blx-96)*0.01F),((bly-96)*0.01F),0F);
				// The pair lands when the row of either block is occupied. Because bly has just
				// moved into that row, each block is written one row above it.
				if (field[Mathf.FloorToInt(bly/16F),Mathf.FloorToInt(blx/16F)] != 0 ||
					 field[Mathf.FloorToInt((bly+b_localbp[blr*2])/16F),Mathf.FloorToInt((blx+b_localbp[blr*2+1])/16F)] != 0) {	//ブロック確定なら
					soundM.sePlay(5, 0.75F);
					field[Mathf.FloorToInt(bly/16F)+1,Mathf.FloorToInt(blx/16F)] = bln[0]+1;
					field[Mathf.FloorToInt((bly+b_localbp[blr*2])/16F)+1,Mathf.FloorToInt((blx+b_localbp[blr*2+1])/16F)] = bln[1]+1;
					// Clearing row 17 drops any block that landed above the visible board.
					for (int i=1; i<7; i++) {
						field[17,i] = 0;	//ブロックの余りをなくす
					}
					DrawField();
					blockTR[0].position = new Vector3(0F,2.4F,0F);
					gamef = 3;
					// Setting gamec to 11 makes the next state act on its first frame, when the
					// counter reaches 10.
					gamec = 11;
				}
			} else if (gamef == 3) {	//落下モード
				gamec--;
				if (gamec == 10) {
					// One pass moves every floating block down one row. After a block moves from
					// row i+1 into i, the scan reaches row i+1 and pulls the block above it down
					// too. Any move sets gamec to 15, so another pass runs 5 frames later. When
					// nothing moves, the counter runs out and the match check starts.
					for (int i=0; i<17; i++) {
						for (int j=0; j<8; j++) {	//下の空白をなくす
							if (field[i,j] == 0 && field[i+1,j] != 0) {
								field[i,j] = field[i+1,j];
								field[i+1,j] = 0;
								gamec = 15;
							}
						}
					}
					DrawField();
				} else if (gamec <= 0) {
					gamef = 4;
					gamec = 11;
				}
			} else if (gamef == 4) {	//ブロック消去チェック
				gamec--;
				if (gamec == 10) {
					// Marks are collected here first, so a cell that belongs to several runs is
					// marked only once.
					bool[,] eraseP = new bool[18,8];
					for (int i=0; i<18; i++) {
						for (int j=0; j<8; j++) {
							eraseP[i,j] = false;
						}
					}
					erasef = false;	//消去があったかをリセット
					// Every occupied cell is tried as a start in all four directions, and any run
					// of 3 or more marks its cells.
					for (int i=1; i<17; i++) {
						for (int j=1; j<7; j++) {
							for (int k=0; k<4; k++) {
								if (field[i,j] != 0) {
									int run = ChkErase(j,i,field[i,j],k);	//周りの消去チェック
									if (run >= 3) {
										erasef = true;	//消去があった
										for (int l=0; l<run; l++) {	//消去情報に加える
											eraseP[i+l*b_lined[k*2],j+l*b_lined[k*2+1]] = true;
										}
									}
								}
							}
						}
					}
					for (int i=1; i<17; i++) {
						for (int j=1; j<7; j++) {
							if (eraseP[i,j]) {
								// Marking maps a code to code%13+13; for example 3 becomes 16 and
								// wildcard 11 becomes 24.
								field[i,j] = field[i,j] % 13 + 13;	//消去対象になったブロックの表示を変更
							}
						}
					}
					DrawField();
					if (!erasef) {	//消去がない
						if (gamem == 1) {	//対戦モードなら競り上がりデータを処理する
							// Pending rising rows are applied first, and the board is checked
							// again after them.
							if (uprow > 0) {
								rseed = Random.seed;	//フィールドを消して・・・
								gamef = 5;
								gamec = 11;
							} else {
								// sendrow counts the cleared wildcard cells (code 11, marked as
								// 24) in this turn's chain. It is sent to the opponent as rising
								// rows.
								if (sendrow > 0) {
									if (PhotonNetwork.player.ID == 1) {
										GetComponent<PhotonView>().RPC("VBU",PhotonTargets.All,sendrow);
									} else {
										GetComponent<PhotonView>().RPC("VAU",PhotonTargets.All,sendrow);
									}
								}
								gamef = 1;	//新しいブロックタイム！
								gamec = 0;
							}
						} else {
							gamef = 1;	//1P用ならすぐ出る
							gamec = 0;
						}
					}
				} else if (gamec == 5) {
					soundM.sePlay(7, 0.75F);
					soundM.sePlay(11, 0.75F);
					for (int i=1; i<17; i++) {
						for (int j=1; j<7; j++) {
							if (field[i,j] == 24) {
								sendrow++;
							}
							if (13 <= field[i,j] && field[i,j] < 26) {
								field[i,j] = 0;
								// Each cleared cell scores 2. The chain bonus below adds 5 for
								// each earlier step of the turn: the first clear adds 0, the
								// second 5 and the third 10.
								score += 2;	//消去対象になったブロックを消す
								erasec++;
							}
						}
					}
					DrawField();
					score += combo*5;	//プラスアルファ
					if (gamem == 0) {
						// The score display caps at 999999 with six digits; versus shows the
						// cleared count, capped at 999.
						scoreCP.SetText(Mathf.Min(score,999999).ToString("D6"), 1F, 1F, 1F);
					} else {
						scoreCP.SetText("  "+Mathf.Min(erasec,999).ToString("D3"), 1F, 1F, 1F);
					}
					// Levels rise every 50 cleared cells, so level 0 needs 50 and level 1 needs
					// 100. The check runs once per clear, and each level speeds the fall by 0.075
					// pixels per frame, up to 2.75.
					if (gamem == 0 && erasec >= (level+1)*50) {	//レベルアップ条件をクリアしたら
						soundM.sePlay(9, 0.75F);
						level++;
						levelCP.SetText(Mathf.Min(level+1,98).ToString("D2"), 1F, 1F, 1F);
						downs = Mathf.Min(downs+0.075F, 2.75F);
					}
					combo++;
				} else if (gamec <= 0) {
					// After a clear, gravity runs again, so chains go on until a check finds
					// nothing.
					gamef = 3;
					gamec = 11;
				}
			} else if (gamef == 5) {	//競争用の開始タイミング合わせ
				gamec--;
				if (gamec == 10) {
					uprow--;
					soundM.sePlay(8, 0.75F);
					// Rows 1 to 15 shift up by one, so row 15 overwrites row 16.
					for (int i=15; i>=1; i--) {
						for (int j=1; j<7; j++) {
							field[i+1,j] = field[i,j];
						}
					}
					for (int i=1; i<7; i++) {
						// Range(1,6) gives codes 1 to 5, which matches versus pieces 0 to 4 plus
						// one.
						field[1,i] = Random.Range(1,6);	//競り上がり
					}
					DrawField();
					// While more rows are pending, the shift repeats 5 frames later.
					if (uprow > 0) {
						gamec = 15;
					}
				} else if (gamec <= 0) {
					// Writes back the seed read when rising began, then checks for matches the new
					// rows may have formed.
					Random.seed = rseed;	//これでフィールドが戻る
					gamef = 4;
					gamec = 11;
				}
			} else if (gamef == 6) {	//ゲームオーバー
				if (pbn == -1) {
					// In versus, retry and end go by RPC to both clients, so both run the same
					// press sequence. The back button acts only locally.
					if (Input.GetMouseButtonDown(0)) {
						tp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
						col = Physics2D.OverlapPoint(tp);
						if (col != null) {
							if (col.gameObject.tag == "Button_Retry" && gamem == 1) {
								GetComponent<PhotonView>().RPC("VGR",PhotonTargets.All);
							}
							if (col.gameObject.tag == "Button_End" && gamem == 1) {
								GetComponent<PhotonView>().RPC("VGE",PhotonTargets.All);
							}
							if (col.gameObject.tag == "Button_OK") {
								buttonSR = col.gameObject.GetComponent<SpriteRenderer>();
								soundM.sePlay(2, 0.75F);
								pbn = 1;
							}
						}
					}
				} else {	//戻るボタン処理
					pbc = pbc-1;
					// Counting from 105, frames 104, 94 and so on turn the button grey, and 99, 89
					// and so on turn it white again, giving six flashes before 45.
					if (pbc > 45) {	//押した演出
						if (((pbc-45) % 10) == 9) {
							buttonSR.color = new Color(0.5F, 0.5F, 0.5F, 1F);
						} else if (((pbc-45) % 10) == 4) {
							buttonSR.color = new Color(1F, 1F, 1F, 1F);
						}
					} else if (pbc == 45) {	//リトライ・終了ならその場でフィールドリセット
						// Retry resets the board here and restarts the countdown. pbc goes back to
						// 105, so the scene change at 0 is not reached.
						if (pbn == 0) {
							btObj[0].SetActive(false);
							btObj[1].SetActive(false);
							btObj[2].SetActive(false);
							GameObject.Find("CharParent_CountD").GetComponent<CharParent>().ClrText();
							pbn = -1;
							pbc = 105;
							gamef = 0;
							gamec = 0;
							cdown = 240;
							FieldReset();
						} else {
							FadeChange.isFadeOut = true;
						}	//シーン終わり
					} else if (pbc <= 0) {
						// SoundManager is kept through the scene load. Solo goes on to the submit
						// scene and versus goes back to the title.
						DontDestroyOnLoad(GameObject.Find("SoundManager"));
						soundM.bgmStop();
						if (PhotonNetwork.inRoom) {	//対戦は接続を切る
							PhotonNetwork.LeaveRoom(true);
						}
						if (gamem == 0) {	//移動先で分かれる
							Application.LoadLevel("submit");
						} else {
							Application.LoadLevel("title");
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Puts walls on row 0 and columns 0 and 7 and empties every other cell, row 17 included. It
	/// then resets the counters and the fall speed (0.2 solo, 0.35 versus), draws a new preview
	/// pair and refreshes the labels. level is zeroed before the preview, so solo previews use 3
	/// colours.
	/// </summary>
	void FieldReset() {	//フィールドをリセットする
		for (int i=0; i<18; i++) {
			for (int j=0; j<8; j++) {
				if (i == 0 || j == 0 || j == 7) {
					field[i,j] = 12;	//壁
				} else {
					field[i,j] = 0;
				}
			}
		}
		DrawField();
		blockTR[0].position = new Vector3(0F,2F,0F);
		erasec = 0;
		score = 0;
		level = 0;
		combo = 0;
		if (gamem == 0) {
			downs = 0.2F;
		} else {
			downs = 0.35F;
		}
		uprow = 0;
		for (int i=0; i<2; i++) {
			if (Random.Range(0,20)==0) {
				blnextn[i] = 10;
			} else if (gamem == 0) {
					blnextn[i] = Random.Range(0,Mathf.Min(Mathf.FloorToInt(level/3)+3,10));
				} else  {
					blnextn[i] = Random.Range(0,5);
				}
			nextSR[i].sprite = block_Chr[blnextn[i]];
		}	//次ブロック表示
		dangerf = false;
		if (gamem == 0) {
			scoreCP.SetText(Mathf.Min(score,999999).ToString("D6"), 1F, 1F, 1F);
			levelCP.SetText(Mathf.Min(level+1,98).ToString("D2"), 1F, 1F, 1F);
		} else {
			scoreCP.SetText("  "+Mathf.Min(erasec,999).ToString("D3"), 1F, 1F, 1F);
		}
	}

	/// <summary>
	/// Copies the 16 by 6 interior to mainBGP chips as (column, row). Walls and row 17 are not
	/// drawn.
	/// </summary>
	void DrawField() {	//フィールドを書く
		for (int i=0; i<16; i++) {
			for (int j=0; j<6; j++) {
				mainBGP.SetChip(j,i,field[i+1,j+1],1F,1F,1F);
			}
		}
	}

	/// <summary>
	/// Counts consecutive cells from (y, x) in direction ld, start included, that equal bn or are
	/// wildcards (11). A wildcard start accepts codes 1 to 11 until it meets a non-wildcard, then
	/// takes that colour. Empty, wall and marked cells end the run. Example: going right over 11,
	/// 3, 3, 5, bn becomes 3 at the second cell and the count stops at 5, returning 3.
	/// </summary>
	int ChkErase(int x, int y ,int bn, int ld) {	//消去チェック
		int a = 0;
		while (true) {
			if (bn == 11) {	//初期値が11つまりゲージブロックなら
				if (1 <= field[y+a*b_lined[ld*2],x+a*b_lined[ld*2+1]] && field[y+a*b_lined[ld*2],x+a*b_lined[ld*2+1]] < 12) {
					if (field[y+a*b_lined[ld*2],x+a*b_lined[ld*2+1]] != 11) {
						bn = field[y+a*b_lined[ld*2],x+a*b_lined[ld*2+1]];	//消すのは最初に引っかかったブロックに
					}
					a++;
				} else {
					break;
				}
			} else {	//通常のブロック指定なら調べる
				if (field[y+a*b_lined[ld*2],x+a*b_lined[ld*2+1]] == bn || field[y+a*b_lined[ld*2],x+a*b_lined[ld*2+1]] == 11) {
					a++;
				} else {
					break;
				}
			}
		}
		return a;
	}

	// 他クライアントに送信
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
		// The writing side sends its cdown each update and the reading side overwrites its own
		// with it, so the countdown follows the writer.
		if(stream.isWriting){
			stream.SendNext(cdown);
		}else{
			cdown = (int)stream.ReceiveNext();
		}
	}

	//回線が切れたとき
	void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer){
		// When the other player leaves, the match ends at once and this client goes back to the
		// title.
		if (PhotonNetwork.inRoom) {	//自分から切る
			PhotonNetwork.LeaveRoom(true);
		}
		soundM.bgmStop();
		Application.LoadLevel("title");
	}

	//競り上がりが届いた時の処理1P
	[PunRPC] void VAU(int upr) {
		// The RPC goes to all clients, but only player 1 adds the rows; VBU does the same for
		// player 2.
		if (PhotonNetwork.player.ID == 1) {
			uprow += upr;
		}
	}
	//競り上がりが届いた時の処理2P
	[PunRPC] void VBU(int upr) {
		if (PhotonNetwork.player.ID == 2) {
			uprow += upr;
		}
	}
	//1Pが勝ったか負けたかの処理
	[PunRPC] void VAW() {
		// Player 1 has won. Player 1 sees a win with blocks in the 13 to 25 range, the other
		// player sees a loss with greyed blocks, and both show retry and end and enter state 6.
		if (PhotonNetwork.player.ID == 1) {
			GameObject.Find("CharParent_CountD").transform.position = new Vector3(-0.88F, 0.64F, 0F);
			GameObject.Find("CharParent_CountD").GetComponent<CharParent>().SetText("YOU WIN!", 0.75F, 0.5F, 0.25F);
			btObj[1].SetActive(true);
			btObj[2].SetActive(true);
			soundM.bgmPlay(5, 0.5F);
			for (int i=1; i<17; i++) {
				for (int j=1; j<7; j++) {	//終わったから色付き
					if (field[i,j] != 0) {
						field[i,j] = field[i,j] % 13 + 13;
					}
				}
			}
			DrawField();
			pbn = -1;
			pbc = 105;
			gamef = 6;
			gamec = 0;
		} else {
			GameObject.Find("CharParent_CountD").transform.position = new Vector3(-0.96F, 0.64F, 0F);
			GameObject.Find("CharParent_CountD").GetComponent<CharParent>().SetText("YOU LOSE!", 0.25F, 0.5F, 0.75F);
			btObj[1].SetActive(true);
			btObj[2].SetActive(true);
			soundM.bgmPlay(4, 0.5F);
			for (int i=1; i<17; i++) {
				for (int j=1; j<7; j++) {	//終わったから白くグレー
					if (field[i,j] != 0) {
						field[i,j] = field[i,j] % 13 + 26;
					}
				}
			}
			DrawField();
			pbn = -1;
			pbc = 105;
			gamef = 6;
			gamec = 0;
		}
	}
	//2Pが勝ったか負けたかの処理
	[PunRPC] void VBW() {
		// Mirror of VAW with player 2 as the winner.
		if (PhotonNetwork.player.ID == 1) {
			GameObject.Find("CharParent_CountD").transform.position = new Vector3(-0.96F, 0.64F, 0F);
			GameObject.Find("CharParent_CountD").GetComponent<CharParent>().SetText("YOU LOSE!", 0.25F, 0.5F, 0.75F);
			btObj[1].SetActive(true);
			btObj[2].SetActive(true);
			soundM.bgmPlay(4, 0.5F);
			for (int i=1; i<17; i++) {
				for (int j=1; j<7; j++) {	//終わったから白くグレー
					if (field[i,j] != 0) {
						field[i,j] = field[i,j] % 13 + 26;
					}
				}
			}
			DrawField();
			pbn = -1;
			pbc = 105;
			gamef = 6;
			gamec = 0;
		} else {
			GameObject.Find("CharParent_CountD").transform.position = new Vector3(-0.88F, 0.64F, 0F);
			GameObject.Find("CharParent_CountD").GetComponent<CharParent>().SetText("YOU WIN!", 0.75F, 0.5F, 0.25F);
			btObj[1].SetActive(true);
			btObj[2].SetActive(true);
			soundM.bgmPlay(5, 0.5F);
			for (int i=1; i<17; i++) {
				for (int j=1; j<7; j++) {	//終わったから色付き
					if (field[i,j] != 0) {
						field[i,j] = field[i,j] % 13 + 13;
					}
				}
			}
			DrawField();
			pbn = -1;
			pbc = 105;
			gamef = 6;
			gamec = 0;
		}
	}
	//対戦でリトライが押された時
	[PunRPC] void VGR() {
		// Each client seeds from its own local date; for example day 5 of month 3 gives
		// 5*79+3*31+23 = 511, so clients on the same date share the seed. pbn 0 then runs the
		// retry press sequence.
		Random.seed = System.DateTime.Now.Day*79+System.DateTime.Now.Month*31+23;
		buttonSR = btObj[1].GetComponent<SpriteRenderer>();
		soundM.sePlay(1, 0.75F);
		pbn = 0;
	}
	//対戦で終わるボタンが押された時
	[PunRPC] void VGE() {
		// Starts the leave sequence on every client that runs it, flashing the end button.
		buttonSR = btObj[2].GetComponent<SpriteRenderer>();
		soundM.sePlay(2, 0.75F);
		pbn = 1;
	}
}
