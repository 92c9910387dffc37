/*
 * Lays out a string as a row of character sprites, reusing existing child chips and creating more
 * from a prefab when the text is longer. ClrText removes them all.
 */
using UnityEngine;

// 複数個のチップが存在するスクリプト
public class CharParent : MonoBehaviour {
    // 文字をセットする
    public void SetText(string text, float tr, float tg, float tb) {
        int c = 0;
        foreach (char cs in text) {
            GameObject go;
            // New chips are placed 0.08 units apart; existing children beyond the text length are
            // left unchanged.
            if (c < transform.childCount) {
                go = transform.GetChild(c).gameObject;
            } else {
                GameObject prefab = Resources.Load("Prefabs/CharChip") as GameObject;
                Vector3 cp = new Vector3(c * 0.01f * 8, 0, 0);
                go = Instantiate(prefab) as GameObject;
                go.transform.parent = gameObject.transform;
                go.transform.localPosition = cp;
                go.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            }
            // The character's position in fontChars picks the sprite, so 'A' at index 33 gives
            // font_33; a character not in the list yields -1.
            int ch = fontChars.IndexOf(cs);
            CharChip cpsc = go.GetComponent<CharChip>();
            cpsc.SetChar(ch);
            go.GetComponent<SpriteRenderer>().color = new Color(tr, tg ,tb ,1.0f);
            c ++;
        }
    }

    // 文字をきれいにする
    public void ClrText() {
        // Destroy waits until frame end, so the children are detached at once: SetText in the same
        // frame then makes new ones.
        foreach (Transform child in this.gameObject.transform) {
            Destroy(child.gameObject);
        }
        transform.DetachChildren();
    }

    // 文字検索文字
    static string fontChars = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`｡｢｣､･ｦｧｨｩｪｫｬｭｮｯｰｱｲｳｴｵｶｷｸｹｺｻｼｽｾｿﾀﾁﾂﾃﾄﾅﾆﾇﾈﾉﾊﾋﾌﾍﾎﾏﾐﾑﾒﾓﾔﾕﾖﾗﾘﾙﾚﾛﾜﾝﾞﾟ";
}
