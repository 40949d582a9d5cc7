/*
 * A screen that lists every modifier of one chosen item as a row of slots, lets the player pick
 * one and spend gems to re-roll it, then plays a timed reveal of the old and new result. init must
 * run first: it stores the item and its modifier list, builds the slot rows, highlights the
 * selected row and fills the item info panel. touchSlot finds its row by the "SlotN" names that
 * showItem gives each row. modify and modify2 change the item and then start effectmodify, which
 * refreshes all panels and autosaves. buttonfinish closes the reveal overlay.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIModify : MonoBehaviour
{
	// データベースから情報を取ってくる.

	// 生成されたアイテムの所持品.
	List<Modifing> modifydata;

	/// <summary>
	/// Template for one row, copied once per modifier; it must have children Star0 to Star9, Name,
	/// Text, Gem and back.
	/// </summary>
	[SerializeField] GameObject baseslot;

	[SerializeField] GameObject baseparent;

	// モディファイ欄.
	GameObject[] modifyslot;

	// 情報部分.
	[SerializeField] GameObject infoobj;

	// アイテムアップボタン.
	GameObject buttonup;

	// 選択しているアイテムの情報.
	ItemData selectitemdata;

	/// <summary>
	/// Index of the selected row, used both in modifydata and in modifyslot, and passed to
	/// setRandomModify as the entry to re-roll.
	/// </summary>
	int selectno;


	/* modify用 */

	// 演出中のエフェクトのオブジェクト.
	[SerializeField] GameObject Effectobj;

	// 演出中に表示するアイテム名.
	[SerializeField] Text Itemname;

	// 演出中に表示するアイコン.
	[SerializeField] Image Iconobj;

	// 炎オブジェクト.
	[SerializeField] GameObject Fireobj;

	// 成功のオブジェクト.
	[SerializeField] GameObject Successobj;

	// 失敗のオブジェクト.
	[SerializeField] GameObject Failobj;

	// 演出終了のボタン.
	[SerializeField] GameObject Buttonfinish;

	// Text1;
	[SerializeField] Text text1;
	// Text2;
	[SerializeField] Text text2;

	/// <summary>
	/// Shown only when gameManager.addmodify is set; it triggers modify2.
	/// </summary>
	[SerializeField] GameObject buttonmodify2;

	// Use this for initialization
	void Start()
	{
	}

	/// <summary>
	/// Order matters: showItem creates modifyslot, which showSelect and updataSlot then walk.
	/// </summary>
	public void init(ItemData itemdata)
	{
		if (gameManager.addmodify)
		{
			buttonmodify2.SetActive(true);
		}

		selectitemdata = itemdata;
		modifydata = selectitemdata.getModifyAll();

		// Each opening starts with the first row selected.
		selectno = 0;

		showItem();
		showSelect();
		showInfo();
	}


	// Update is called once per frame
	void Update()
	{
		// Escape is ignored while a dialog is open or the reveal overlay is showing, so the screen
		// can't be left mid-animation.
		if (Input.GetKeyDown(KeyCode.Escape) && gameManager.dialog == null && !Effectobj.activeSelf)
		{
			back();
		}

	}

	// モードを変更する(共通)
	public void back()
	{
		soundManager.playSE("cancel");
		// Returns to the item list, opened in "MODIFY" mode, and then removes this screen.
		GameObject create = gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UIItem);
		create.GetComponent<UIItem>().init("MODIFY", "", null);
		gameManager.deleteUI(this.gameObject);
	}

	// オプションボタンを押した時.
	public void touchSlot(GameObject obj)
	{
		// A row named "Slot3" gives 3, so this depends on the names set in showItem.
		int no = int.Parse(obj.name.Replace("Slot", ""));
		// Tapping the row that is already selected does nothing and plays no sound.
		if (selectno != no)
		{
			soundManager.playSE("click");
			selectno = no;
			showSelect();
		}
	}

	/*
	- - - 選択肢用の処理 - - -
	*/
	// アイテムを表示する処理.
	void showItem()
	{
		// Rows from an earlier build are destroyed before new ones are made, so the count always
		// matches the current modifier list.
		if (modifyslot != null)
		{
			for (int i = 0; i < modifyslot.Length; i++)
			{
				Destroy(modifyslot[i]);
			}
		}
		modifyslot = new GameObject[modifydata.Count];

		for (int i = 0; i < modifydata.Count; i++)
		{
			modifyslot[i] = Instantiate(baseslot);
			modifyslot[i].name = "Slot" + i;
			modifyslot[i].transform.SetParent(baseparent.transform);

			// Scale is reset after SetParent, because SetParent keeps the world transform and
			// could leave the copy scaled to suit its new parent.
			modifyslot[i].GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
		}
		updataSlot();
	}
	void updataSlot()
	{
		for (int i = 0; i < modifyslot.Length; i++)
		{
			int level = modifydata[i].level;
			// Ten stars per row; for level 3, Star0 to Star2 turn yellow and Star3 to Star9 stay
			// half-transparent white.
			for (int j = 0; j < 10; j++)
			{
				if (j < level)
				{
					modifyslot[i].transform.Find("Star" + j).GetComponent<Text>().color = new Color(1, 1, 0, 1);
				}
				else
				{
					modifyslot[i].transform.Find("Star" + j).GetComponent<Text>().color = new Color(1, 1, 1, 0.5f);
				}
			}

			ModifyData data = dataManager.findModifyDB(modifydata[i].id);
			modifyslot[i].transform.Find("Name").GetComponent<Text>().text = data.getName();
			modifyslot[i].transform.Find("Text").GetComponent<Text>().text = data.getInfo();

			string gem = "" + modifydata[i].getNeedgem(false);
			// Default modifiers show dashes instead of a cost; modify also refuses to re-roll
			// them.
			if (modifydata[i].isdefault)
			{
				modifyslot[i].transform.Find("Gem").GetComponent<Text>().text = "-----";
			}
			else
			{
				modifyslot[i].transform.Find("Gem").GetComponent<Text>().text = gem;
			}


		}
	}
	void showSelect()
	{
		for (int i = 0; i < modifyslot.Length; i++)
		{
			if (i == selectno)
			{
				// The selected row gets a half-transparent white background, and the other rows a
				// fully transparent one.
				modifyslot[i].transform.Find("back").GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.5f);
			}
			else
			{
				modifyslot[i].transform.Find("back").GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
			}
		}

	}

	void showInfo()
	{

		// The stats shown are compared with whatever the hero has equipped in the slot that
		// matches the item's first category.
		CharData hero = gameManager.playData.getHeroData();

		if (selectitemdata != null)
		{
			// 情報を表示.
			infoobj.SetActive(true);

			// 装備中のitemdataを取得.
			ItemData[] equip = new ItemData[5];
			int beforeatk = 0;

			for (int i = 0; i < equip.Length; i++)
			{
				equip[i] = hero.getEquipItem(i);
			}

			ItemData beforeitem = null;
			// そこからcatgoryが同じものをピックアップ.
			if (selectitemdata.getCatgory1() < 5)
			{
				// The first category is used directly as the equip slot index 0 to 4; for category
				// 5 or above nothing is compared and all arrows stay blank.
				beforeitem = equip[selectitemdata.getCatgory1()];
				if (beforeitem != null)
				{
					beforeatk = beforeitem.getAtkEquip(hero);
				}
			}



			// アイコンを設定.
			var icon = selectitemdata.getIcon();
			if (icon != null)
			{
				infoobj.transform.Find("Icon/ItemIcon").GetComponent<Image>().sprite = icon;
			}

			// Quality 0 hides the icon background; any other quality picks its colour from
			// color_qualityback by index.
			if (selectitemdata.quality == 0)
			{
				infoobj.transform.Find("Icon").GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
			}
			else
			{
				infoobj.transform.Find("Icon").GetComponent<Image>().color = gameManager.color_qualityback[selectitemdata.quality];
			}

			// 装着していればeqマーク.
			bool equiping = false;
			equiping = gameManager.playData.getIsEquiping(selectitemdata.getBagID());

			// 表示.
			if (equiping)
			{
				infoobj.transform.Find("Icon/Equip").gameObject.SetActive(true);
			}
			else
			{
				infoobj.transform.Find("Icon/Equip").gameObject.SetActive(false);
			}

			// アイテム名を表示.
			infoobj.transform.Find("Name").GetComponent<Text>().text = selectitemdata.getName();

			// 説明文を表示.
			infoobj.transform.Find("Text").GetComponent<Text>().text = selectitemdata.getInfo();

			// 攻撃力を表示.

			infoobj.transform.Find("ATCapa/Capa1/Capa").GetComponent<Text>().text = "";
			int atk = selectitemdata.getAtkEquip(hero);

			infoobj.transform.Find("ATCapa/Capa1/Capa").GetComponent<Text>().text = "" + atk;

			// An arrow appears only when an equipped item exists and the values differ; equal
			// values leave it blank.
			if (beforeitem != null && beforeatk < atk)
			{
				infoobj.transform.Find("ATCapa/Capa1/Updown").GetComponent<Text>().text = "▲";
				infoobj.transform.Find("ATCapa/Capa1/Updown").GetComponent<Text>().color = gameManager.color_item1;
			}
			else if (beforeitem != null && beforeatk > atk)
			{
				infoobj.transform.Find("ATCapa/Capa1/Updown").GetComponent<Text>().text = "▼";
				infoobj.transform.Find("ATCapa/Capa1/Updown").GetComponent<Text>().color = gameManager.color_item3;
			}
			else
			{
				infoobj.transform.Find("ATCapa/Capa1/Updown").GetComponent<Text>().text = "";
			}


			for (int i = 0; i < 3; i++)
			{
				infoobj.transform.Find("ATCapa/Capa2/CapaCap" + i + "/Capa").GetComponent<Text>().text = "";
			}

			infoobj.transform.Find("ATCapa/Capa2/CapaCap0/Capa").GetComponent<Text>().text = "" + selectitemdata.getStrAtk(hero) + "%";

			infoobj.transform.Find("ATCapa/Capa2/CapaCap1/Capa").GetComponent<Text>().text = "" + selectitemdata.getIntAtk(hero) + "%";

			infoobj.transform.Find("ATCapa/Capa2/CapaCap2/Capa").GetComponent<Text>().text = "" + selectitemdata.getDexAtk(hero) + "%";

			// 防御側.
			// Text.
			// Cap.
			// Updown.
			for (int i = 0; i < 5; i++)
			{
				// All five defence rows are cleared first, so no value from an earlier item
				// survives.
				infoobj.transform.Find("DFCapa/CapaCap" + i + "/Capa").GetComponent<Text>().text = "";
				infoobj.transform.Find("DFCapa/CapaCap" + i + "/Updown").GetComponent<Text>().text = "";
			}

			// nos counts the filled defence rows, one per stat in the fixed order gu, mt, av, en,
			// cn. A row whose value is unchanged keeps a null arrow and a default transparent
			// colour.
			int nos = 0;
			string[] text = new string[5];
			string[] cap = new string[5];
			Color[] upcolor = new Color[5];
			string[] updown = new string[5];
			Color[] updowncolor = new Color[5];

			// 防御系補正.

			text[nos] = dataManager.findLocalText("itemgu");
			cap[nos] = "" + selectitemdata.getGu(hero) + "%";
			upcolor[nos] = gameManager.color_item3;

			if (beforeitem != null && beforeitem.getGu(hero) < selectitemdata.getGu(hero))
			{
				updown[nos] = "▲";
				updowncolor[nos] = gameManager.color_item1;
			}
			else if (beforeitem != null && beforeitem.getGu(hero) > selectitemdata.getGu(hero))
			{
				updown[nos] = "▼";
				updowncolor[nos] = gameManager.color_item3;
			}
			nos++;

			text[nos] = dataManager.findLocalText("itemmt");
			cap[nos] = "" + selectitemdata.getMt(hero) + "%";
			upcolor[nos] = gameManager.color_item3;

			if (beforeitem != null && beforeitem.getMt(hero) < selectitemdata.getMt(hero))
			{
				updown[nos] = "▲";
				updowncolor[nos] = gameManager.color_item1;
			}
			else if (beforeitem != null && beforeitem.getMt(hero) > selectitemdata.getMt(hero))
			{
				updown[nos] = "▼";
				updowncolor[nos] = gameManager.color_item3;
			}
			nos++;

			text[nos] = dataManager.findLocalText("itemav");
			cap[nos] = "" + selectitemdata.getAv(hero) + "%";
			upcolor[nos] = gameManager.color_item3;

			if (beforeitem != null && beforeitem.getAv(hero) < selectitemdata.getAv(hero))
			{
				updown[nos] = "▲";
				updowncolor[nos] = gameManager.color_item1;
			}
			else if (beforeitem != null && beforeitem.getAv(hero) > selectitemdata.getAv(hero))
			{
				updown[nos] = "▼";
				updowncolor[nos] = gameManager.color_item3;
			}
			nos++;

			text[nos] = dataManager.findLocalText("itemen");
			cap[nos] = "" + selectitemdata.getEn(hero) + "%";
			upcolor[nos] = gameManager.color_item3;

			if (beforeitem != null && beforeitem.getEn(hero) < selectitemdata.getEn(hero))
			{
				updown[nos] = "▲";
				updowncolor[nos] = gameManager.color_item1;
			}
			else if (beforeitem != null && beforeitem.getEn(hero) > selectitemdata.getEn(hero))
			{
				updown[nos] = "▼";
				updowncolor[nos] = gameManager.color_item3;
			}
			nos++;

			text[nos] = dataManager.findLocalText("itemcn");
			cap[nos] = "" + selectitemdata.getCn(hero) + "%";
			upcolor[nos] = gameManager.color_item3;

			if (beforeitem != null && beforeitem.getCn(hero) < selectitemdata.getCn(hero))
			{
				updown[nos] = "▲";
				updowncolor[nos] = gameManager.color_item1;
			}
			else if (beforeitem != null && beforeitem.getCn(hero) > selectitemdata.getCn(hero))
			{
				updown[nos] = "▼";
				updowncolor[nos] = gameManager.color_item3;
			}
			nos++;

			for (int i = 0; i < nos; i++)
			{
				infoobj.transform.Find("DFCapa/CapaCap" + i + "").GetComponent<Text>().text = text[i];
				infoobj.transform.Find("DFCapa/CapaCap" + i + "/Capa").GetComponent<Text>().text = cap[i];
				infoobj.transform.Find("DFCapa/CapaCap" + i + "").GetComponent<Text>().color = upcolor[i];
				infoobj.transform.Find("DFCapa/CapaCap" + i + "/Updown").GetComponent<Text>().text = updown[i];
				infoobj.transform.Find("DFCapa/CapaCap" + i + "/Updown").GetComponent<Text>().color = updowncolor[i];
			}
		}
		else
		{
			infoobj.SetActive(false);
		}
	}

	/// <summary>
	/// Checks the cost unless goldfree is set, rejects default modifiers, takes the gems, re-rolls
	/// the selected entry, refreshes the hero status and re-reads the list, then animates the old
	/// state against the new.
	/// </summary>
	public void modify()
	{
		// 金額が足りなければ終了.
		if (gameManager.playData.gem < modifydata[selectno].getNeedgem(false) && !gameManager.goldfree)
		{
			soundManager.playSE("error");
			GameObject dialogobj = Instantiate(Resources.Load("Prefab/System/UIDialog") as GameObject);
			dialogobj.GetComponent<UIDialog>().init("OKONLY", "", dataManager.findLocalText("shortgem"), null);
			return;
		}
		if (modifydata[selectno].isdefault)
		{
			soundManager.playSE("error");
			GameObject dialogobj = Instantiate(Resources.Load("Prefab/System/UIDialog") as GameObject);
			dialogobj.GetComponent<UIDialog>().init("OKONLY", "", dataManager.findLocalText("defaultmodify"), null);
			return;
		}


		if (!gameManager.goldfree)
		{
			gameManager.playData.gem -= modifydata[selectno].getNeedgem(false);
		}
		// before holds the state from before the roll, so the reveal can compare levels and show
		// the old name.
		Modifing before = modifydata[selectno].clone();
		selectitemdata.setRandomModify(1, before.level, selectno);
		gameManager.mainManager.GetComponent<dungeonManager>().showHeroStatus();
		// The list is read again so that the animation and the later redraw use the rolled values.
		modifydata = selectitemdata.getModifyAll();
		StartCoroutine(effectmodify(before, modifydata[selectno]));
	}

	//2.（テスト）で追加Modifyするボタン.
	public void modify2()
	{
		// Appends a new modifier with id "NONE" at level 10, sets quality to the new modifier
		// count, rolls that last entry, and animates from the new entry's starting values to the
		// rolled result.
		Modifing addmodify = new Modifing();
		addmodify.id = "NONE";
		addmodify.level = 10;
		selectitemdata.modify.Add(addmodify);
		selectitemdata.quality = selectitemdata.modify.Count;
		selectitemdata.setRandomModify(1, addmodify.level, selectitemdata.modify.Count - 1);
		gameManager.mainManager.GetComponent<dungeonManager>().showHeroStatus();
		modifydata = selectitemdata.getModifyAll();
		StartCoroutine(effectmodify(addmodify, modifydata[selectitemdata.modify.Count - 1]));
	}

	// 演出処理.
	IEnumerator effectmodify(Modifing now, Modifing result)
	{
		// Music stays stopped until buttonfinish calls replayBGM.
		soundManager.stopBGM();

		// The drum sound object is kept so it can be cut off when the result is shown.
		GameObject drumobj = soundManager.playSE("drum");

		Iconobj.sprite = selectitemdata.getIcon();

		Buttonfinish.SetActive(false);

		Effectobj.SetActive(true);

		Fireobj.SetActive(true);

		Successobj.SetActive(false);

		Failobj.SetActive(false);

		text1.text = dataManager.findModifyDB(now.id).getName();
		text2.text = "Lv " + now.level;

		// Delays go through getWaitTime, so their real length depends on that scaling.
		yield return new WaitForSeconds(gameManager.getWaitTime(1.5f));

		// フェードアウト.
		do
		{
			// Each step lowers the alpha by 0.05; from full opacity that takes about 20 steps of
			// 0.03 s before scaling, and text2 copies text1's colour.
			yield return new WaitForSeconds(gameManager.getWaitTime(0.03f));

			Color clr = text1.color;
			clr.a -= 0.05f;
			text1.color = clr;
			text2.color = clr;
		}
		while (text1.color.a > 0f);

		yield return new WaitForSeconds(gameManager.getWaitTime(1.5f));

		Fireobj.SetActive(false);

		Destroy(drumobj);

		text1.text = dataManager.findModifyDB(result.id).getName();
		text2.text = "Lv " + result.level;

		// Alpha is restored to full, so the result text is visible after the fade.
		Color clr2 = text1.color;
		clr2.a = 1f;
		text1.color = clr2;
		text2.color = clr2;

		// The outcome follows from the levels alone: a higher level plays success, a lower one
		// plays fail, and an equal level plays only the finish sound.
		if (now.level < result.level)
		{
			soundManager.playSE("success");
			Successobj.SetActive(true);
		}
		else if (now.level > result.level)
		{
			soundManager.playSE("fail");
			Failobj.SetActive(true);
		}
		else
		{
			soundManager.playSE("finish");
		}

		// updataSlot updates the current rows; showItem then rebuilds them from the new list, and
		// showSelect highlights selectno again.
		updataSlot();
		showInfo();
		showItem();
		showSelect();

		// The finish button appears only after the redraw, and the game autosaves at the same
		// point.
		Buttonfinish.SetActive(true);
		gameManager.saveAuto();
	}

	// 演出ボタン
	public void buttonfinish()
	{
		// Hiding the overlay also lets Escape work again in Update.
		soundManager.replayBGM();
		Effectobj.SetActive(false);
	}
}
