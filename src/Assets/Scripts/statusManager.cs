/*
 * Drives the on-screen status panel for the hero. It docks the panel to the top or bottom edge
 * from a system setting, and on each showUpdata call it refreshes the bars and counters from the
 * shared gameManager play data. A coroutine then matches the status-effect prefabs on every active
 * character to that character's status dictionary. The hero's statuses also fill the icon slots,
 * and the statusdata array built there is what buttonstatus reads when a slot is tapped. The first
 * refresh that shows a hero status also sets a play-data flag and briefly shows a tutorial.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class statusManager : MonoBehaviour {

	[SerializeField] private dungeonManager dm;
	CharData herodata;
	[SerializeField] GameObject statuswindow;
	[SerializeField] RectTransform HPBar;
	[SerializeField] RectTransform SPBar;
	[SerializeField] RectTransform EXPBar;
	[SerializeField] RectTransform HungryBar;
	[SerializeField] RectTransform AirBar;
	[SerializeField] Text HP;
	[SerializeField] Text HPMax;
	[SerializeField] Text SP;
	[SerializeField] Text SPMax;
	[SerializeField] Text EXP;
	[SerializeField] Text EXPNext;
	[SerializeField] Text WGTCap;
	[SerializeField] Text WGT;
	[SerializeField] Text HGRCap;
	[SerializeField] Text HGR;
	[SerializeField] GameObject AIRobj;
	[SerializeField] Text AIRCap;
	[SerializeField] Text AIR;
	[SerializeField] Text Gold;
	[SerializeField] Text Gem;
	/// <summary>
	/// Parallel to status: entry i holds the StatusData whose icon is in slot i. booteffect
	/// rebuilds it for the hero, and buttonstatus(i) reads it.
	/// </summary>
	[SerializeField] StatusData[] statusdata;
	[SerializeField] Image[] status;
	[SerializeField] GameObject statustutorial;
	[SerializeField] Image weather;
	[SerializeField] Text debugtext;

	GameObject[] statusobj;

	void Start () {
		changePosition();
	}
	
	void Update () {
	}

	/// <summary>
	/// A barposition of 0 anchors the window to the top edge (anchor y = 1) and places it 30 units
	/// below that edge. Any other value anchors it to the bottom edge (y = 0) and raises it 20
	/// units. Only the y components change, so the horizontal layout set in the editor is kept.
	/// </summary>
	public void changePosition() {
		if(gameManager.systemData.barposition == 0) {
			Vector2 anchorMin = statuswindow.GetComponent<RectTransform>().anchorMin;
			anchorMin.y = 1f;
			statuswindow.GetComponent<RectTransform>().anchorMin = anchorMin;
			Vector2 anchorMax = statuswindow.GetComponent<RectTransform>().anchorMax;
			anchorMax.y = 1f;
			statuswindow.GetComponent<RectTransform>().anchorMax = anchorMax;
			Vector3 pos = statuswindow.GetComponent<RectTransform>().anchoredPosition;
			pos.y = -30f;
			statuswindow.GetComponent<RectTransform>().anchoredPosition = pos;
		}
		else {
			Vector2 anchorMin = statuswindow.GetComponent<RectTransform>().anchorMin;
			anchorMin.y = 0f;
			statuswindow.GetComponent<RectTransform>().anchorMin = anchorMin;
			Vector2 anchorMax = statuswindow.GetComponent<RectTransform>().anchorMax;
			anchorMax.y = 0f;
			statuswindow.GetComponent<RectTransform>().anchorMax = anchorMax;
			Vector3 pos = statuswindow.GetComponent<RectTransform>().anchoredPosition;
			pos.y = 20f;
			statuswindow.GetComponent<RectTransform>().anchoredPosition = pos;
		}
	}

	//ステータスウィンドウ更新
	public void showUpdata() {
		herodata = gameManager.playData.getHeroData();
		if(herodata != null) {
			// Each bar is scaled on x by current/max, clamped to 1 so overfilled values show a
			// full bar. For example, 45 of 60 HP gives a scale of 0.75.
			float hpratio = (float)herodata.getHp() / (float)herodata.getMaxHp();
			if(hpratio > 1f) {
				hpratio = 1f;
			}
			HPBar.localScale = new Vector3(hpratio, 1f, 1f);
			HP.text = "" + herodata.getHp();
			HPMax.text = "" + herodata.getMaxHp();
			float spratio = (float)herodata.getSp() / (float)herodata.getMaxSp();
			if(spratio > 1f) {
				spratio = 1f;
			}
			SPBar.localScale = new Vector3(spratio, 1f, 1f);
			SP.text = "" + herodata.getSp();
			SPMax.text = "" + herodata.getMaxSp();
			// A next-experience value of -1 means there is no further target, so the bar empties
			// and both numbers show dashes.
			if(herodata.getNextExp() == -1) {
				EXPBar.localScale = new Vector3(0f, 1f, 1f);
				EXP.text = "-----";
				EXPNext.text = "-----";
			}
			else {
				float expratio = (float)herodata.getExp() / (float)herodata.getNextExp();
				if(expratio > 1f) {
					expratio = 1f;
				}
				EXPBar.localScale = new Vector3(expratio, 1f, 1f);
				EXP.text = "" + herodata.getExp();
				EXPNext.text = "" + herodata.getNextExp();
			}
			// Hunger is shown as a whole percentage of gameManager.maxfood, truncated by the int
			// cast: 149 of 200 food gives 74. The label turns red at zero or below. The bar
			// further down uses the same ratio unrounded and clamped to 1.
			int hingerratio = (int)((float)gameManager.playData.getFood() / (float)gameManager.maxfood * 100f);
			HGR.text = "" + hingerratio;
			if(hingerratio <= 0) {
				HGR.color = Color.red;
			}
			else {
				HGR.color = Color.white;
			}
			float foodratio = (float)gameManager.playData.getFood() / (float)gameManager.maxfood;
			if(foodratio > 1f) {
				foodratio = 1f;
			}
			HungryBar.localScale = new Vector3(foodratio, 1f, 1f);
			//AIR
			if(dm.dungeondata.air < 0) {
				AIRobj.SetActive(true);
				AIR.text = "" + Mathf.CeilToInt(gameManager.playData.air / 10);
				float airratio = (float)gameManager.playData.air / 1000f;
				if(airratio > 1f) {
					airratio = 1f;
				}
				AirBar.localScale = new Vector3(airratio, 1f, 1f);
			}
			else {
				AIRobj.SetActive(false);
			}
			// Weight turns red only when it is strictly over capacity; weight equal to capacity
			// stays white.
			WGT.text = "" + herodata.getWeight() + "/" + herodata.getMaxWeight();
			if(herodata.getWeight() > herodata.getMaxWeight()) {
				WGT.color = Color.red;
			}
			else {
				WGT.color = Color.white;
			}
			Gold.text = "" + gameManager.playData.gold;
			Gem.text = "" + gameManager.playData.gem;
			// Weather 0 shows the blank sprite, and any other index loads the icon with that
			// number from Resources.
			int index = gameManager.playData.weather;
			if(index == 0) {
				weather.sprite = Resources.Load<Sprite>("Image/backclear");
			}
			else {
				weather.sprite = Resources.Load<Sprite>("Image/IconSkill/icon_weather_" + index);
			}
			debugtext.text = "" + herodata.getDirect();
		}
		// booteffect is started even when there is no hero data, so effects on the other active
		// characters are still synced.
		StartCoroutine(booteffect());
	}

	private IEnumerator booteffect() {
		// Syncing happens after a yield, never inside the showUpdata call itself. The delay comes
		// from gameManager.getWaitTime(0f).
		yield return new WaitForSeconds(gameManager.getWaitTime(0f));
		for(int i=0;i<gameManager.playData.activechardata.Count;i++) {
			CharData charadata = gameManager.playData.activechardata[i];
			GameObject charobj = charadata.getLink3DObj();
			// Adds one child per status id under the character's statuseffect holder. Each child
			// is named after its id, so Find detects it on later calls and no duplicate is made.
			// Ids with no prefab under Prefab/Status are skipped. Effects are lifted by
			// (block-1)*16 units, so block 1 sits at 0 and block 3 at 32.
			foreach(StatusData data in charadata.status.Values) {
				if(charobj.GetComponent<ObjControler>().statuseffect.transform.Find(data.id) == null) {
					if(Resources.Load("Prefab/Status/"+data.id) != null) {
						GameObject obj = Instantiate(Resources.Load("Prefab/Status/"+data.id)) as GameObject;
						obj.name = data.id;
						obj.transform.SetParent(charobj.GetComponent<ObjControler>().statuseffect.transform);
						obj.transform.localPosition = new Vector3(0f, (charadata.block-1)*16f, 0f);
						obj.transform.localScale = new Vector3(1f, 1f, 1f);
					}
				}
			}
			bool showupdate = false;
			// Only the character whose ID is Hero fills the panel's icon slots. Every slot is
			// first cleared to the blank sprite, then statuses are copied in dictionary
			// enumeration order until the slots run out. Statuses beyond the slot count get no
			// icon.
			if(charadata.getID() == "Hero") {
				int index = 0;
				statusdata = null;
				for(int j=0;j<status.Length;j++) {
					status[j].sprite = Resources.Load<Sprite>("Image/backclear");
				}
				if(statusdata == null) {
					statusdata = new StatusData[status.Length];
				}
				foreach(StatusData data in charadata.status.Values) {
					if(index < status.Length) {
						showupdate = true;
						statusdata[index] = data;
						status[index].sprite = data.getIcon();
						index++;
					}
				}
				for(int j=index;j<status.Length;j++) {
					statusdata[index] = null;
					status[index].sprite = Resources.Load<Sprite>("Image/backclear");
				}
			}
			// showupdate is true only when the hero had at least one status. The flag is set
			// before the coroutine starts, so the tutorial does not repeat while the flag stays
			// set.
			if(!gameManager.playData.isstatustutorial && showupdate) {
				gameManager.playData.isstatustutorial = true;
				StartCoroutine(showTutorial());
			}
			// A PET character gets a CHARM effect here if it has none, whether or not CHARM is in
			// its status dictionary.
			if(charadata.getType() == "PET") {
				//魅了が存在しない場合
				if(charobj.GetComponent<ObjControler>().statuseffect.transform.Find("CHARM") == null) {
					if(Resources.Load("Prefab/Status/CHARM") != null) {
						GameObject obj = Instantiate(Resources.Load("Prefab/Status/CHARM")) as GameObject;
						obj.name = "CHARM";
						obj.transform.SetParent(charobj.GetComponent<ObjControler>().statuseffect.transform);
						obj.transform.localPosition = new Vector3(0f, (charadata.block-1)*16f, 0f);
						obj.transform.localScale = new Vector3(1f, 1f, 1f);
					}
				}
			}
			// Children are collected into an array before any are destroyed. Any child whose name
			// is no longer a key in the character's status dictionary is removed, except CHARM.
			int childcount = charobj.GetComponent<ObjControler>().statuseffect.transform.childCount;
			GameObject[] childobj = new GameObject[childcount];
			for(int j=0;j<childcount;j++) {
				childobj[j] = charobj.GetComponent<ObjControler>().statuseffect.transform.GetChild(j).gameObject;
			}
			for(int j=0;j<childobj.Length;j++) {
				string id = childobj[j].name;
				StatusData status = null;
				if((charadata.status.TryGetValue(id, out status))) {
					continue;
				}
				if(id != "CHARM") {
					Destroy(childobj[j]);
				}
			}
		}
	}

	/// <summary>
	/// no is a slot index into statusdata, and empty slots do nothing. Otherwise a click sound
	/// plays and an OK-only dialog shows that status's name and info text.
	/// </summary>
	public void buttonstatus(int no) {
		if(statusdata[no] != null) {
			soundManager.playSE("click");
			GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
			dialog.GetComponent<UIDialog>().init("OKONLY", statusdata[no].getName(), statusdata[no].getInfo(), null, string.Empty, string.Empty, null, true);
		}
	}

	/// <summary>
	/// Shows the tutorial panel for three seconds of scaled game time.
	/// </summary>
	private IEnumerator showTutorial() {
		statustutorial.SetActive(true);
		yield return new WaitForSeconds(3.0f);
		statustutorial.SetActive(false);
	}
}
