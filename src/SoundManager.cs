/*
 * Plays music and effects on two separate sources: music loops and replaces whatever played
 * before, while each effect plays once without interrupting the music.
 */
using UnityEngine;

// BGMと効果音を鳴らすスクリプト(シーンを跨いで残る)
public class SoundManager : MonoBehaviour {
	public AudioSource bgmAS;	//BGM用
	public AudioSource seAS;	//効果音用
	public AudioClip[] bgmClip;	//BGM 0〜5
	public AudioClip[] seClip;	//効果音 0〜11

	// BGMをループで鳴らす(今鳴っているものと入れ替え)
	public void bgmPlay(int n, float vol) {
		bgmAS.Stop();
		// n indexes bgmClip, so it must be below its length.
		bgmAS.clip = bgmClip[n];
		bgmAS.volume = vol;
		bgmAS.loop = true;
		bgmAS.Play();
	}

	// BGMを止める
	public void bgmStop() {
		bgmAS.Stop();
	}

	// BGMが鳴っているか
	public bool bgmCheck() {
		return bgmAS.isPlaying;
	}

	// 効果音を1回鳴らす
	public void sePlay(int n, float vol) {
		seAS.PlayOneShot(seClip[n], vol);
	}
}
