/*
 * Runs the title scene. On start it loads system and play data, registers its own GameObject as
 * gameManager.mainManager, shows the version text, opens the title menu and counts down bootnum; a
 * run of quick presses on the cheat button opens the cheat screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class titleManager : MonoBehaviour {

	//バージョン情報を表示する
	[SerializeField]private Text version;

	//メニュー画面を表示する
	public GameObject UITitle;
	//メニュー画面の作製物
	public GameObject UITitleObj;

	//UIの背景
	public Image back;

	//UIチート画面の画像
	public GameObject UICheat;
	//チートを呼び出すにはチートボタンを素早く押す
	private int callcheat;

	// Use this for initialization
	void Start () {

        Debug.Log("システムデータの準備");
        //システムデータの準備
        dataManager.LoadSystemdata();

        Debug.Log("バージョン:" + gameManager.systemData.version);

        //メインマネージャーにこのオブジェクトを設定する
        gameManager.mainManager = gameObject;

		//バージョンを表示する
		version.text = gameManager.versioninfo;

		//プレイデータを読み込む
		Debug.Log ("プレイデータの準備");
		gameManager.playData = dataManager.LoadPlaydata ();



		//起動時のメニュー
		UITitleObj = gameManager.setUI (UITitle, null);

        //bootnumが１以上だった場合1減らす
        if (gameManager.systemData.bootnum > 0){
			// bootnum never drops below 0.
			gameManager.systemData.bootnum--;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	//チート画面に移動する関数
	public void buttonCheat(){

		// Only the first press of a run starts the reset timer; the sixth press before the timer
		// ends (callcheat above 5) opens the cheat screen and restarts the count.
		if (callcheat == 0) {
			//一定時間後にカウンターを戻す処理を開始する
			StartCoroutine(resetcallcheat());
		}

		callcheat++;
		if (callcheat > 5) {
			//UIメニュー呼び出し
			gameManager.setUI (UICheat, null);
			 callcheat = 0;
		}
	}

	//〇秒後にカウンターを初期化する
	private IEnumerator resetcallcheat(){

		// After getWaitTime(3f) seconds the count returns to 0, whether or not the cheat screen
		// was opened.
		yield return new WaitForSeconds (gameManager.getWaitTime(3f));

		if(callcheat > 0){
			callcheat = 0;
		}
	}
}
