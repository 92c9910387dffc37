/*
 * Builds and manages a grid of background tile sprites under this object. ChangeScr creates the
 * grid and records its size in bgw and bgh, SetChip and FillChip set a tile's number and color,
 * OfsBG moves the grid and shows or hides tiles by position, PrioBG sets their sort order, and
 * ClrBG destroys them. Tiles live in one flat array indexed y * bgw + x, so every other method
 * relies on ChangeScr having run first.
 */
using UnityEngine;

// 背景の親オブジェクト制御用スクリプト
public class BGParent : MonoBehaviour {
    /// <summary>
    /// Flat tile store; the w * h passed to ChangeScr must stay within its 16383 slots.
    /// </summary>
    private readonly GameObject[] chipGO = new GameObject[16383];
    private int bgw;
    private int bgh;

    // 画面サイズ変更
    public void ChangeScr(int w, int h) {
        // Destroys the old grid while bgw and bgh still hold its size, before they are overwritten
        // at the end of this method.
        ClrBG();
        GameObject childchip = null;
        for (int y = 0;y < h; y++) {
            for (int x = 0; x < w; x++) {
                GameObject prefab = Resources.Load("Prefabs/BGChip") as GameObject;
                // Tiles sit 0.16 units apart, so tile (3, 2) lands at local position (0.48, 0.32).
                Vector3 cp = new Vector3(x * 0.01f * 16, y * 0.01f * 16, 0f);
                childchip = Instantiate(prefab) as GameObject;
                childchip.name = "BGChip_" + y + "_" + x;
                childchip.transform.parent = gameObject.transform;
                childchip.transform.localPosition = cp;
                childchip.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
                chipGO[y * w + x] = childchip;
            }
        }
        bgw = w;
        bgh = h;
    }

    // 文字をセット
    public void SetChip(int x, int y, int num, float tr, float tg, float tb) {
        // Uses the width from the last ChangeScr as the row stride, so x must be below that width
        // and y below that height.
        BGChip cs = chipGO[y * bgw + x].GetComponent<BGChip>();
        cs.SetChip(num);
        chipGO[y * bgw + x].GetComponent<SpriteRenderer>().color = new Color(tr, tg, tb, 1.0f);
    }

    // 文字をこのエリアいっぱいに並べる
    public void FillChip(int sx, int sy, int ex, int ey, int num, float tr, float tg, float tb) {
        // Both end coordinates are inclusive.
        for (int y = sy; y <= ey; y++) {
            for (int x = sx; x <= ex; x ++) {
                SetChip(x, y, num, tr, tg, tb);
            }
        }
    }

    // 背景をきれいにする(空っぽにする)
    public void ClrBG() {
        for (int y = 0; y < bgh; y++) {
            for (int x = 0; x < bgw; x++) {
                chipGO[y * bgw + x].SetActive(false);
                Destroy(chipGO[y * bgw + x]);
            }
        }
        bgw = 0;
        bgh = 0;
    }

    // 背景を動かす
    public void OfsBG(Vector3 pos) {
        float xo = transform.position.x;
        float yo = transform.position.y;
        transform.position = pos;
        // Visibility is rechecked only when the position in hundredths changes.
        if (Mathf.FloorToInt(xo * 100) != Mathf.FloorToInt(pos.x * 100) ||
            Mathf.FloorToInt(yo * 100) != Mathf.FloorToInt(pos.y * 100)) {
            for (int y = 0; y < bgh; y ++) {
                for (int x = 0; x < bgw; x++) {
                    float cx = transform.position.x + x * 16 * 0.01f;
                    float cy = transform.position.y + y * 16 * 0.01f;
                    // Tiles are shown when their world position lies in the rectangle from (-1.36,
                    // -2.16) up to but excluding (1.20, 2.00), and hidden otherwise; for example,
                    // with the parent at x = -1.0, column 10 sits at cx = 0.6 and is shown.
                    if (chipGO[y * bgw + x].gameObject.activeSelf) {
                        if (cx < -1.36f || 1.20f <= cx || cy < -2.16f || 2.00f <= cy) {
                            chipGO[y * bgw + x].SetActive(false);
                        }
                    } else {
                        if (-1.36f <= cx && cx < 1.20f && -2.16f <= cy && cy < 2.00f) {
                            chipGO[y * bgw + x].SetActive(true);
                        }
                    }
                }
            }
        }
    }

    // レイヤーを変更
    public void PrioBG(int prio) {
        for (int y = 0; y < bgh; y++) {
            for (int x = 0; x < bgw; x++) {
                chipGO[y * bgw + x].GetComponent<SpriteRenderer>().sortingOrder = prio;
            }
        }
    }
}
