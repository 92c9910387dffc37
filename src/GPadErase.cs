/*
 * Hides this sprite when the device reports no touch support.
 */
using UnityEngine;

// ゲームパッド画像表示/非表示スクリプト
public class GPadErase : MonoBehaviour {
	private void Start() {
		if (Input.touchSupported == false) {
			GetComponent<SpriteRenderer>().enabled = false;
		}
	}
}
