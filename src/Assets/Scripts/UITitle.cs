/*
 * Title menu buttons. newgame replaces gameManager.playData with a fresh one, puts the Hero at the
 * start dungeon's posx/posy facing start_direct and stocks the shop. It then sets GAME_MODE and
 * saves system data before loading Story. continuegame keeps the current playData and loads
 * Dungeon.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

//タイトルのメニュー画面
public class UITitle : MonoBehaviour {

	//続きからボタン
	[SerializeField] GameObject buttonContinue;

	//クラウド画面
	public GameObject UICloud;
	//サウンド設定画面
	public GameObject UISound;
	private GameObject UISoundObj;

	void Start () {
		//セーブデータがあるときだけ続きからを出す
		buttonContinue.SetActive(gameManager.playData != null);
	}

	//はじめから
	public void newgame(){
		soundManager.playSE("click");

		PlayData playdata = new PlayData();
		gameManager.playData = playdata;

		//スタートのダンジョンにレベル1のヒーローを置く
		DungeonData dungeondata = dataManager.findDungeonDB(gameManager.start_dungeon);
		playdata.dungeonID = gameManager.start_dungeon;
		CharData hero = dataManager.findCharDB("Hero");
		hero.init(dungeondata.posx, dungeondata.posy, gameManager.start_direct);
		playdata.activechardata.Add(hero);

		//お店の最初の品揃え
		playdata.shopitemdata = dataManager.getShopItemStart();

		gameManager.GAME_MODE = "NEWGAME";
		dataManager.SaveSystemdata();
		SceneManager.LoadScene("Story");
	}

	//続きから
	public void continuegame(){
		soundManager.playSE("click");
		gameManager.GAME_MODE = "CONTINUE";
		dataManager.SaveSystemdata();
		SceneManager.LoadScene("Dungeon");
	}

	//クラウド画面を開く（戻るとこの画面を表示しなおす）
	public void cloud(){
		soundManager.playSE("click");
		gameManager.setUI(UICloud);
		gameObject.SetActive(false);
	}

	//サウンド設定画面を開く、開いていれば閉じて設定を保存する
	public void sound(){
		soundManager.playSE("click");
		// Unity treats a destroyed object as null, so once the screen has been removed the next
		// call opens a new one.
		if (UISoundObj == null) {
			UISoundObj = gameManager.setUI(UISound);
		} else {
			gameManager.deleteUI(UISoundObj);
			dataManager.SaveSystemdata();
		}
	}
}
