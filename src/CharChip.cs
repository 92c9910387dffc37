/*
 * Sets this sprite to the one named "font_" plus the index, searching every sprite loaded from
 * Images on each call.
 */
using UnityEngine;


// スプライト1個の制御用スクリプト
public class CharChip : MonoBehaviour {
	// 1文字を置き換えるメソッド
	public void SetChar(int idx) {
		string searchName = "font_" + idx;
		Sprite[] sprList = Resources.LoadAll<Sprite>("Images/");
		GetComponent<SpriteRenderer>().sprite = System.Array.Find(sprList, (Sprite sprite) => {
			return sprite.name.Equals(searchName);
		});
    }
}
