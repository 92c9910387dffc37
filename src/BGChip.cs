/*
 * Sets a background chip's sprite to the loaded image named tile_ plus the number, or null if none
 * matches.
 */
using UnityEngine;


// 背景チップ1個の制御用スクリプト
public class BGChip : MonoBehaviour {
	// 1チップを置き換えるメソッド(numはGame_Mainのマス番号0〜38)
	public void SetChip(int num) {
		string searchName = "tile_" + num;
		Sprite[] sprList = Resources.LoadAll<Sprite>("Images/");
		GetComponent<SpriteRenderer>().sprite = System.Array.Find(sprList, (Sprite sprite) => sprite.name.Equals(searchName));
	}
}
