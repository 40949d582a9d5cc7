/*
 * Shared static state for the whole game: the current PlayData and SystemData, scene and UI
 * references, fixed sizes and speeds, quality colors and debug switches. boot runs once before the
 * first scene loads. It creates a dataManager object that is kept across scenes and calls its init
 * before the dataManager lookups that fill noequipitem with the items used for the four kinds of
 * empty equipment. setUI and deleteUI create and destroy UI instances, and saveAuto writes
 * PlayData unless noupdata is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
 * ゲーム全体で共有する情報と共通処理
 * インスタンスは作らず、すべてstaticで使う
 */
public static class gameManager {

	//バージョン情報
	public static string versioninfo = "1.0.0";

	//ゲームのデータ
	public static PlayData playData;
	//システムのデータ
	public static SystemData systemData;

	//メインマネージャー（シーンごとの管理オブジェクト）
	public static GameObject mainManager;
	//表示中のダイアログ
	public static GameObject dialog;
	//会話中のキャラのオブジェクト
	public static GameObject talkerobj;
	//デバッグログの画面
	public static GameObject UIDebug;
	//デバッグログを表示しているか
	public static bool islog = false;

	//実行中のイベントID
	public static string eventID = string.Empty;
	//選択しているメンバー番号
	public static int selectmemberno = 0;
	//選択しているスロット番号
	public static int selectslot = 0;
	//ゲームの開始方法 NEWGAME:新しく始める それ以外:続きから
	public static string GAME_MODE = string.Empty;

	//マップの大きさ（ブロック数）
	public static int map_size = 31;
	//1ブロックの大きさ
	public static float block_size = 32f;
	//開始（帰還）するダンジョン
	public static string start_dungeon = "Town1";
	//開始（帰還）するときの向き
	public static int start_direct = DIRECT.NORTH;
	//満腹度の上限
	public static int maxfood = 1040;
	//動画を見られるまでの間隔（分）
	public static int moviewait = 30;
	//ダメージ表示の演出時間（秒）
	public static float effectwaittime = 1.0f;

	//品質ごとの名前の色
	public static Color[] color_quality = new Color[] {
		Color.black,
		new Color(0.2f, 0.8f, 0.2f),
		new Color(0.2f, 0.5f, 1f),
		new Color(0.7f, 0.3f, 1f),
		new Color(1f, 0.6f, 0f),
		new Color(1f, 0.2f, 0.2f)
	};
	//品質ごとのアイコンの背景色
	public static Color[] color_qualityback = new Color[] {
		new Color(1f, 1f, 1f, 0f),
		new Color(0.2f, 0.8f, 0.2f, 0.5f),
		new Color(0.2f, 0.5f, 1f, 0.5f),
		new Color(0.7f, 0.3f, 1f, 0.5f),
		new Color(1f, 0.6f, 0f, 0.5f),
		new Color(1f, 0.2f, 0.2f, 0.5f)
	};
	//能力比較の色 1:上がる 3:通常・下がる
	public static Color color_item1 = new Color(0.3f, 0.8f, 1f);
	public static Color color_item3 = Color.white;
	//スキル種別の色
	public static Color color_activeskill = new Color(1f, 0.6f, 0.2f);
	public static Color color_uniqueskill = new Color(1f, 0.3f, 0.8f);
	public static Color color_passiveskill = new Color(0.4f, 0.8f, 1f);
	public static Color color_technicalskill = new Color(0.4f, 1f, 0.4f);
	public static Color color_criticalskill = new Color(1f, 0.3f, 0.3f);

	//装備していない時のアイテム 0:素手 1:副武器・盾なし 2:防具なし 3:装飾品なし
	public static ItemData[] noequipitem;

	//デバッグ用（すべてfalse/無効で出荷）
	public static bool allskill = false;		//すべてのスキルを使える
	public static bool allability = false;		//すべてのアビリティを覚えられる
	public static bool alldungeon = false;		//すべての旅の扉を使える
	public static bool allshop = false;			//すべての商品を売る
	public static bool goldfree = false;		//お金・ジェムを使わない
	public static bool bigbag = false;			//持ち物の上限なし
	public static bool addmodify = false;		//改造を追加するボタン
	public static bool noencount = false;		//敵が出ない
	public static bool peddler = false;			//商人が必ず出る
	public static bool moviechest = false;		//動画の宝箱が必ず出る
	public static bool normaldrop = false;		//ドロップ抽選（通常）
	public static bool raredrop = false;		//ドロップ抽選（レア）
	public static bool superdrop = false;		//ドロップ抽選（スーパーレア）
	public static bool true_critical = false;	//必ずクリティカル
	public static bool true_miss = false;		//必ずミス
	public static bool true_technical = false;	//必ず追加効果
	public static bool team_noinaction = false;	//味方が倒れない
	public static bool enemy_noinaction = false;	//敵が倒れない
	/// <summary>
	/// saveAuto checks this before every autosave, so while it is true no autosave writes PlayData.
	/// </summary>
	public static bool noupdata = false;		//オートセーブしない
	public static bool downloaddata = false;	//クラウドのダウンロードボタンを出す
	public static int locklevel = -1;			//宝箱の鍵レベル固定 -1:無効
	public static string trap = string.Empty;	//宝箱の罠固定 空:無効

	//起動時（最初のシーンを読む前）にデータを読み込む
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
	static void boot() {
		//データマネージャーはシーンをまたいで残す
		GameObject dataobj = new GameObject("dataManager");
		// DontDestroyOnLoad keeps the object, and the dataManager component on it, alive through
		// every later scene load.
		Object.DontDestroyOnLoad(dataobj);
		dataManager datamanager = dataobj.AddComponent<dataManager>();
		// init comes before the findItemDB calls below in this method.
		datamanager.init();

		//デバッグログ表示はシーンをまたいで残し、最初は隠しておく
		UIDebug = new GameObject("UIDebug");
		UIDebug.AddComponent<UIDebug>();
		UIDebug.SetActive(false);

		//装備なしのアイテムを用意
		noequipitem = new ItemData[4];
		for (int i = 0; i < noequipitem.Length; i++) {
			noequipitem[i] = dataManager.findItemDB("NOEQUIP" + i);
			noequipitem[i].init(1, 1);
		}
	}

	//UIを表示する
	//callobj:呼び出し元（今のところ使っていない。UIへの受け渡しは各UIのinitで行う）
	public static GameObject setUI(GameObject prefab, GameObject callobj = null) {
		// callobj is ignored. The new instance is returned so the caller can later pass it to
		// deleteUI, as UITitle does with its sound screen.
		return( Object.Instantiate(prefab) );
	}

	//UIを消す
	public static void deleteUI(GameObject ui) {
		// Unity's Object.Destroy takes effect at the end of the current frame, not at once.
		Object.Destroy(ui);
	}

	//オートセーブ
	public static void saveAuto() {
		if (noupdata) {
			return;
		}
		dataManager.SavePlaydata();
	}

	//待ち時間（秒）
	public static float getWaitTime(float sec) {
		// Returns sec unchanged, so every wait passes through this one method.
		return( sec );
	}

	//移動の速さ（1秒に進む距離）
	public static float getMovespeed() {
		// With block_size 32, a one-block move at 200 units a second takes 0.16 seconds.
		return( 200f );
	}

	//回転の速さ（1秒に回る角度）
	public static float getRotatespeed() {
		// At 720 degrees a second, a half turn takes 0.25 seconds.
		return( 720f );
	}

	//近接攻撃の踏み込みの速さ（1秒に進む距離）
	public static float getAttackspeed() {
		return( 240f );
	}

	//飛び道具の速さ（1秒に進む距離）
	public static float getBulletspeed() {
		// 640 units a second is 20 blocks a second at block_size 32.
		return( 640f );
	}

	//ダメージ数字が上がる速さ（1秒に上がる距離）
	public static float getTextspeed() {
		return( 60f );
	}

	//向きごとの1ブロック分の移動量(x,y) 0:北(+y) 2:東(+x) 4:南 6:西
	public static Vector2 getDirectway(int direct) {
		// Diagonals give (±1, ±1), which is longer than one block and not normalized; southeast
		// (3) gives (1, -1). A value outside 0 to 7 gives (0, 0), so nothing moves.
		switch (direct) {
		case DIRECT.NORTH:
			return( new Vector2(0, 1) );
		case DIRECT.NORTHEAST:
			return( new Vector2(1, 1) );
		case DIRECT.EAST:
			return( new Vector2(1, 0) );
		case DIRECT.SOUTHEAST:
			return( new Vector2(1, -1) );
		case DIRECT.SOUTH:
			return( new Vector2(0, -1) );
		case DIRECT.SOUTHWEST:
			return( new Vector2(-1, -1) );
		case DIRECT.WEST:
			return( new Vector2(-1, 0) );
		case DIRECT.NORTHWEST:
			return( new Vector2(-1, 1) );
		}
		return( new Vector2(0, 0) );
	}
}
