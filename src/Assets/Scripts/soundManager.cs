/*
 * Plays music through one AudioSource on a soundManager object that getInstance creates when first
 * needed and keeps across scenes. Each sound effect gets its own new GameObject, which a coroutine
 * on that object destroys 10 seconds later. bgmname and isbgm let playBGM skip restarting the tune
 * already playing and let replayBGM resume after stopBGM. Volumes are SystemData's 0 to 100
 * settings divided by 100.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
 * BGMと効果音の再生
 * 呼び出しはすべてstatic、再生用のオブジェクトはシーンをまたいで残す
 */
public class soundManager : MonoBehaviour {

	//BGMを鳴らすオブジェクト
	private static soundManager instance;
	private static AudioSource bgmsource;
	//最後に指定されたBGM
	private static string bgmname = string.Empty;
	//BGMを鳴らしているか
	private static bool isbgm = false;

	//効果音のオブジェクトを消すまでの時間（秒）
	private const float sewaittime = 10f;

	//BGMを鳴らす（同じ曲が鳴っている時は最初に戻さない）
	public static void playBGM(string name) {
		if (name == null || name == string.Empty) {
			stopBGM();
			bgmname = string.Empty;
			return;
		}
		// A stopped tune of the same name is loaded again and starts from the beginning.
		if (name == bgmname && isbgm) {
			return;
		}
		getInstance();
		bgmname = name;
		bgmsource.clip = Resources.Load<AudioClip>("Sound/BGM/" + name);
		bgmsource.loop = true;
		bgmsource.volume = getVolume(true);
		bgmsource.Play();
		isbgm = true;
	}

	//BGMを止める
	public static void stopBGM() {
		if (instance == null) {
			return;
		}
		bgmsource.Stop();
		isbgm = false;
	}

	//止めたBGMを鳴らしなおす
	public static void replayBGM() {
		if (instance == null || bgmname == string.Empty || isbgm) {
			return;
		}
		bgmsource.volume = getVolume(true);
		bgmsource.Play();
		isbgm = true;
	}

	//BGMの音量を変える（0～1）
	public static void volumeBGM(float volume) {
		getInstance();
		// Sets the source directly without touching SystemData, so the next playBGM or replayBGM
		// goes back to the saved setting.
		bgmsource.volume = volume;
	}

	//効果音を鳴らす（鳴らしているオブジェクトを返す）
	public static GameObject playSE(string name) {
		if (name == null || name == string.Empty) {
			return( null );
		}
		GameObject seobj = new GameObject("SE(" + name + ")");
		AudioSource source = seobj.AddComponent<AudioSource>();
		source.clip = Resources.Load<AudioClip>("Sound/SE/" + name);
		source.volume = getVolume(false);
		source.Play();

		//しばらくしたら消す
		getInstance().StartCoroutine(deleteSE(seobj));
		return( seobj );
	}

	//効果音のオブジェクトを消す
	private static IEnumerator deleteSE(GameObject seobj) {
		yield return new WaitForSeconds(sewaittime);
		if (seobj != null) {
			Destroy(seobj);
		}
	}

	//再生用のオブジェクトを用意する
	private static soundManager getInstance() {
		if (instance == null) {
			GameObject obj = new GameObject("soundManager");
			DontDestroyOnLoad(obj);
			instance = obj.AddComponent<soundManager>();
			bgmsource = obj.AddComponent<AudioSource>();
		}
		return( instance );
	}

	//設定の音量（0～1）
	private static float getVolume(bool forbgm) {
		//システムデータを読む前（エンディングのシーンから始めた時など）は最大
		if (gameManager.systemData == null) {
			return( 1f );
		}
		if (forbgm) {
			// A setting of 80 gives 0.8.
			return( gameManager.systemData.bgm / 100f );
		}
		return( gameManager.systemData.se / 100f );
	}
}
