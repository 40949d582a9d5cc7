/*
 * Handles the hero's dungeon controls. Start places the move, attack and action buttons for the
 * chosen layout, and each handler checks isbusy before it acts. A step or an attack records the
 * hero's action, sets dm.isturn and calls dm.startTurn. A turn in place only starts the
 * ObjControler rotation, and input stays locked until setRotateFinish or releaseButton. The menu
 * buttons create another UI and delete this one. openItem deletes it only when UIItem accepts the
 * mode. beforex and beforey keep the last square, so dontMoveforEvent can undo a step that a wall
 * event blocked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/*
 * ダンジョンの操作UI（移動・攻撃・メニュー）
 */
public class UIPlayer : MonoBehaviour {

	//ボタン（設定のボタン配置で並びが変わる）
	[SerializeField] private GameObject buttonmove;
	[SerializeField] private GameObject buttonattack;
	[SerializeField] private GameObject buttonaction;
	//攻撃ボタンのCT
	[SerializeField] private Text meleect;
	[SerializeField] private Text indirectct;

	//ボタン配置ごとの横位置（移動・攻撃・アクション、設定画面の見本と同じ）
	private static readonly float[,] buttonx = { { -72f, 72f, 144f }, { 72f, -72f, -144f }, { 0f, -144f, 144f }, { 0f, 144f, -144f } };

	private dungeonManager dm;
	//その場で回転中
	private bool isrotate;
	//一歩前の位置（壁のイベントで戻す）
	private int beforex;
	private int beforey;

	void Start () {
		dm = gameManager.mainManager.GetComponent<dungeonManager> ();
		// buttontype picks a row of buttonx: type 1 puts move at x 72, attack at -72 and action at
		// -144, all at y -162. A value outside 0 to 3 throws.
		int type = gameManager.systemData.buttontype;
		buttonmove.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (buttonx [type, 0], -162f);
		buttonattack.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (buttonx [type, 1], -162f);
		buttonaction.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (buttonx [type, 2], -162f);
		showButtonCT ();
	}

	//ターン中・回転中はボタンを受け付けない
	private bool isbusy() {
		return dm.isturn || isrotate;
	}

	//移動ボタン 向きが違えばその方向へ回転、同じなら一歩進む
	public void move(int direct) {
		if (isbusy ()) {
			return;
		}
		CharData hero = gameManager.playData.getHeroData ();
		if (hero.getDirect () != direct) {
			ObjControler obj = hero.getLink3DObj ().GetComponent<ObjControler> ();
			// Directions are 45° steps. DeltaAngle gives the shortest signed turn, so going from 0
			// to 6 (0° to 270°) gives -90 and the hero turns left.
			if (Mathf.DeltaAngle (hero.getDirect () * 45f, direct * 45f) < 0) {
				obj.moveLeft (gameObject, direct);
			} else {
				obj.moveRight (gameObject, direct);
			}
			// isrotate is set only when ObjControler actually started rotating, so a refused turn
			// does not lock the buttons.
			isrotate = obj.isRotation != 0;
			return;
		}
		//壁・マップの外・イベント・キャラがあれば進めない
		Vector2 way = gameManager.getDirectway (direct);
		int x = hero.getLocationX () + (int)way.x;
		int y = hero.getLocationY () + (int)way.y;
		// A result below 1 or an occupied square blocks the step; neither case uses a turn.
		if (dm.getIsOneStepOkNg (hero, direct, true) < 1 || dm.getMapChar (x, y) != null) {
			return;
		}
		// Saved before setLocation so dontMoveforEvent can put the hero back.
		beforex = hero.getLocationX ();
		beforey = hero.getLocationY ();
		setLocation (hero, x, y);
		hero.setAdvance (1);
		startTurn ();
	}

	//主人公の位置を変える
	private void setLocation(CharData hero, int x, int y) {
		// The old cell is cleared before the coordinates change, so the hero is left in one cell
		// of matrixCharObj only.
		dm.matrixCharObj [hero.getLocationX (), hero.getLocationY ()] = null;
		hero.setLocationX (x);
		hero.setLocationY (y);
		dm.matrixCharObj [x, y] = hero;
		Debug.Log ("移動:" + x + "," + y);
	}

	private void startTurn() {
		// isturn is set before dm.startTurn, so a button pressed during the turn is refused by
		// isbusy.
		dm.isturn = true;
		dm.startTurn ();
	}

	//近接攻撃ボタン
	public void attackMelee() {
		CharData hero = gameManager.playData.getHeroData ();
		// A busy UI or a cooling-down attack plays the error sound, while move and action return
		// silently.
		if (isbusy () || hero.getMeleeCt () > 0) {
			soundManager.playSE ("error");
			return;
		}
		// Marks the melee action and starts its CT before the turn begins.
		hero.setMeleeAction (1);
		hero.setMeleeCT ();
		startTurn ();
	}

	//遠隔攻撃ボタン
	public void attackIndirect() {
		CharData hero = gameManager.playData.getHeroData ();
		if (isbusy () || hero.getIndirectCT () > 0) {
			soundManager.playSE ("error");
			return;
		}
		hero.setIndirectAction (1);
		hero.setIndirectCT ();
		startTurn ();
	}

	//アクションボタン 目の前のイベントを起こす
	public void action() {
		if (isbusy ()) {
			return;
		}
		CharData hero = gameManager.playData.getHeroData ();
		EventData eventdata = dm.getMapEvent (hero.getLocationX (), hero.getLocationY (), hero.getDirect (), 1, -1);
		// Only events with driven of 1 or more start from the action button.
		if (eventdata != null && eventdata.driven >= 1) {
			gameManager.mainManager.GetComponent<eventManager> ().driveEvent (eventdata);
		}
	}

	//持ち物・捨てる・装備（UIItemの戻るでこのUIを出しなおす）
	public void item() {
		openItem ("USEMENU");
	}
	public void dump() {
		openItem ("DUMPMENU");
	}
	public void equip() {
		openItem ("EQUIPMENU");
	}
	private void openItem(string mode) {
		GameObject obj = gameManager.setUI (dm.UIItem);
		// The item UI is created before init decides; this UI is deleted only when init returns
		// true.
		if (obj.GetComponent<UIItem> ().init (mode)) {
			soundManager.playSE ("click");
			gameManager.deleteUI (gameObject);
		} else {
			showError ("noitem");
		}
	}

	//ステータス・スキル・設定の画面（戻るとこのUIを出しなおす）
	public void status() {
		openUI (dm.UIStatus);
	}
	public void skill() {
		// With no skills the skill screen never opens, and the error dialog shows instead.
		if (gameManager.playData.getHeroData ().getSkill ().Count < 1) {
			showError ("noskill");
			return;
		}
		// openUI has already deleted this UI by the time init runs on the skill screen.
		openUI (dm.UISkill).GetComponent<UISkill> ().init ("SELECT");
	}
	public void setting() {
		openUI (dm.UISetting);
	}
	private GameObject openUI(GameObject prefab) {
		soundManager.playSE ("click");
		GameObject obj = gameManager.setUI (prefab);
		// Plays the sound, creates the new UI and then deletes this one; the caller gets the new
		// object.
		gameManager.deleteUI (gameObject);
		return obj;
	}

	private void showError(string textid) {
		soundManager.playSE ("error");
		GameObject dialog = Instantiate (Resources.Load<GameObject> ("Prefab/System/UIDialog"));
		// Each error makes a new dialog from Prefab/System/UIDialog in OKONLY mode, showing the
		// localized text for textid.
		dialog.GetComponent<UIDialog> ().init ("OKONLY", string.Empty, dataManager.findLocalText (textid), null, string.Empty, string.Empty);
	}

	//マップの表示・非表示
	public void map() {
		soundManager.playSE ("click");
		// Toggles the map object held on dm instead of making a new one.
		dm.UIMap.SetActive (!dm.UIMap.activeSelf);
	}

	//ボタンを離した状態に戻す
	public void releaseButton() {
		// Releasing the button unlocks input even if setRotateFinish has not arrived.
		isrotate = false;
	}

	//攻撃ボタンにCTを表示する
	public void showButtonCT() {
		CharData hero = gameManager.playData.getHeroData ();
		// Shows the remaining CT as a number, and an empty label once it reaches 0.
		meleect.text = hero.getMeleeCt () > 0 ? string.Empty + hero.getMeleeCt () : string.Empty;
		indirectct.text = hero.getIndirectCT () > 0 ? string.Empty + hero.getIndirectCT () : string.Empty;
	}

	//その場での回転が終わった（ObjControlerからSendMessage）
	public void setRotateFinish() {
		isrotate = false;
	}

	//壁のイベントで進めなかった（eventManagerからSendMessage）一歩前に戻してターンを続ける
	public void dontMoveforEvent() {
		CharData hero = gameManager.playData.getHeroData ();
		// The cell goes back first, then the model is moved with the hero's direction, and
		// flagevent is reset to 0.
		setLocation (hero, beforex, beforey);
		hero.getLink3DObj ().GetComponent<ObjControler> ().moveChar (hero.getDirect ());
		dm.flagevent = 0;
	}
}
