using UnityEngine;

// 画面全体の黒いスプライトでフェードするスクリプト
public class FadeChange : MonoBehaviour {
	public static bool isFadeIn;	//黒から明るく
	public static bool isFadeOut;	//黒へ暗く
	private float alpha = 1F;	//黒の濃さ
	private SpriteRenderer fadeSR;

	void Start () {
		fadeSR = GetComponent<SpriteRenderer>();
	}

	// A fade takes 20 frames, within the 45 that the callers leave before loading a level.
	void Update () {
		if (isFadeIn) {
			alpha -= 0.05F;
			if (alpha <= 0F) {
				alpha = 0F;
				isFadeIn = false;
			}
		} else if (isFadeOut) {
			alpha += 0.05F;
			if (alpha >= 1F) {
				alpha = 1F;
				isFadeOut = false;
			}
		}
		fadeSR.color = new Color(0F, 0F, 0F, alpha);
	}
}
