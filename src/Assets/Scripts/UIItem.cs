using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIItem : MonoBehaviour
{
	[SerializeField]
	private GameObject baseslot;

	[SerializeField]
	private GameObject parentsobj;

	[SerializeField]
	private List<GameObject> slotobj;

	[SerializeField]
	private GameObject infoobj;

	[SerializeField]
	private GameObject infoatobj;

	[SerializeField]
	private GameObject infodfobj;

	[SerializeField]
	private GameObject buttonbuy;

	[SerializeField]
	private GameObject buttonsell;

	[SerializeField]
	private GameObject buttonuse;

	[SerializeField]
	private GameObject buttonmodify;

	[SerializeField]
	private GameObject buttondump;

	[SerializeField]
	private GameObject buttonarm;

	[SerializeField]
	private GameObject buttondeposit;

	[SerializeField]
	private GameObject buttondraw;

	[SerializeField]
	private GameObject buttonget;

	[SerializeField]
	private GameObject buttonsort;

	[SerializeField]
	private GameObject numinfo;

	[SerializeField]
	private GameObject[] modifyinfo;

	private string mode;

	private int equipno;

	private CharData herodata;

	private List<ItemData> itemdata;

	private int infomode;

	[SerializeField]
	private int selectno;

	private string buyitembagno;

	private ItemData modifyitem;

	private List<int> selectlost;

	private int sortmode;

	[SerializeField]
	private Text sortname;

	[SerializeField]
	private GameObject handleobj;

	private void Start()
	{
		this.handleobj.GetComponent<RectTransform>().offsetMin = new Vector2(0f, 0f);
		this.handleobj.GetComponent<RectTransform>().offsetMax = new Vector2(0f, 0f);
		this.sortmode = 0;
	}

	public bool init(string mode, string shopmode = "", List<ItemData> chestdata = null, int equipno = -1)
	{
		this.mode = mode;
		this.equipno = equipno;
		this.herodata = gameManager.playData.getHeroData();
		if (mode == "BUY")
		{
			this.itemdata = dataManager.getShopItem();
			this.buttonbuy.SetActive(true);
		}
		if (mode == "PEDDLER0")
		{
			this.itemdata = gameManager.playData.peddleritemdata;
			this.buttonbuy.SetActive(true);
		}
		if (mode == "SELL" || mode == "SELLPEDDLER0")
		{
			this.itemdata = gameManager.playData.getItemData(-99);
			this.buttonsell.SetActive(true);
			this.numinfo.SetActive(true);
			this.buttonsort.SetActive(true);
		}
		if (mode == "USEMENU")
		{
			this.itemdata = gameManager.playData.getItemData(-99);
			this.buttonuse.SetActive(true);
			this.numinfo.SetActive(true);
			this.buttonsort.SetActive(true);
		}
		if (mode == "DUMPMENU")
		{
			this.itemdata = gameManager.playData.getItemData(-99);
			this.buttondump.SetActive(true);
			this.numinfo.SetActive(true);
			this.buttonsort.SetActive(true);
		}
		if (mode == "EQUIPMENU")
		{
			this.itemdata = gameManager.playData.getItemData(-1);
			this.buttonarm.SetActive(true);
			this.buttonsort.SetActive(true);
		}
		if (mode == "EQUIP")
		{
			this.itemdata = gameManager.playData.getItemData(equipno);
			this.buttonarm.SetActive(true);
			this.buttonsort.SetActive(true);
		}
		if (mode == "INITEM")
		{
			this.itemdata = gameManager.playData.getItemData(-99);
			this.buttondeposit.SetActive(true);
			this.numinfo.SetActive(true);
			this.buttonsort.SetActive(true);
		}
		if (mode == "OUTITEM")
		{
			this.itemdata = gameManager.playData.getDepositItemData();
			this.buttondraw.SetActive(true);
			this.buttonsort.SetActive(true);
		}
		if (mode == "MODIFY")
		{
			this.itemdata = gameManager.playData.getModifyItemData();
			this.buttonmodify.SetActive(true);
			this.buttonuse.SetActive(false);
			this.buttonsort.SetActive(true);
			this.modifyitem = null;
		}
		if (mode == "CHEST")
		{
			this.itemdata = chestdata;
			this.buttonget.SetActive(true);
		}
		if (this.itemdata == null || this.itemdata.Count == 0)
		{
			gameManager.deleteUI(base.gameObject);
			return false;
		}
		this.selectlost = new List<int>();
		this.infomode = 0;
		this.selectno = -1;
		if (mode == "USEMENU" || mode == "CHEST")
		{
			this.selectno = 0;
		}
		this.showList();
		return true;
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && gameManager.dialog == null)
		{
			this.back(true);
			return;
		}
	}

	public void back(bool issound = true)
	{
		if (issound)
		{
			soundManager.playSE("cancel");
		}
		if (this.mode == "BUY" || this.mode == "SELL")
		{
			GameObject gameObject = gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UITalk, null);
			gameObject.GetComponent<UITalk>().init("SHOP", string.Empty, string.Empty, null, null, string.Empty);
			UnityEngine.Object.Destroy(base.gameObject);
		}
		if (this.mode == "PEDDLER0" || this.mode == "SELLPEDDLER0")
		{
			GameObject gameObject2 = gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UITalk, null);
			gameObject2.GetComponent<UITalk>().init("PEDDLER0", string.Empty, string.Empty, null, null, string.Empty);
			UnityEngine.Object.Destroy(base.gameObject);
		}
		if (this.mode == "MODIFY")
		{
			GameObject gameObject3 = gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UITalk, null);
			gameObject3.GetComponent<UITalk>().init("BLACKSMITH", string.Empty, string.Empty, null, null, string.Empty);
			UnityEngine.Object.Destroy(base.gameObject);
		}
		if (this.mode == "USEMENU")
		{
			gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UIPlayer, null);
			gameManager.deleteUI(base.gameObject);
			UnityEngine.Object.Destroy(base.gameObject);
		}
		if (this.mode == "EQUIPMENU")
		{
			gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UIPlayer, null);
			gameManager.deleteUI(base.gameObject);
			UnityEngine.Object.Destroy(base.gameObject);
		}
		if (this.mode == "DUMPMENU")
		{
			gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UIPlayer, null);
			gameManager.deleteUI(base.gameObject);
			UnityEngine.Object.Destroy(base.gameObject);
		}
		if (this.mode == "EVENTITEM")
		{
			gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UISetting, null);
			gameManager.deleteUI(base.gameObject);
			UnityEngine.Object.Destroy(base.gameObject);
		}
		if (this.mode == "EQUIP")
		{
			gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UIStatus, null);
			UnityEngine.Object.Destroy(base.gameObject);
		}
		if (this.mode == "INITEM" || this.mode == "OUTITEM")
		{
			GameObject gameObject4 = gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UITalk, null);
			gameObject4.GetComponent<UITalk>().init("BANK", string.Empty, string.Empty, null, null, string.Empty);
			UnityEngine.Object.Destroy(base.gameObject);
		}
		if (this.mode == "CHEST")
		{
			if (issound)
			{
				bool flag = false;
				for (int i = 0; i < this.itemdata.Count; i++)
				{
					if (this.itemdata[i] != null && this.itemdata[i].getCatgory1() == 99)
					{
						flag = true;
					}
				}
				if (flag)
				{
					soundManager.playSE("error");
					GameObject gameObject5 = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
					gameObject5.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("cantdumpeventitem"), null, string.Empty, string.Empty, null, true);
					return;
				}
				GameObject gameObject6 = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
				gameObject6.GetComponent<UIDialog>().init("YESNO", string.Empty, dataManager.findLocalText("checkclosechest"), base.gameObject, "backChest", string.Empty, null, true);
			}
			else
			{
				gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UIPlayer, null);
				gameManager.mainManager.GetComponent<dungeonManager>().flagevent = 0;
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}

	private void backChest()
	{
		gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UIPlayer, null);
		gameManager.mainManager.GetComponent<dungeonManager>().flagevent = 0;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void touchSlot(GameObject obj)
	{
		int num = int.Parse(obj.name.Replace("Slot", string.Empty));
		if (this.mode == "SELL" || this.mode == "SELLPEDDLER0" || this.mode == "DUMPMENU" || this.mode == "INITEM" || this.mode == "OUTITEM")
		{
			soundManager.playSE("click");
			this.selectno = num;
			this.setLost(this.selectno);
			this.showSelect();
		}
		else if (this.selectno != num)
		{
			soundManager.playSE("click");
			this.selectno = num;
			this.showSelect();
		}
		else
		{
			if (this.mode == "BUY" || this.mode == "BUYOLIGO")
			{
				this.buy();
			}
			if (this.mode == "SELL" || this.mode == "SELLPEDDLER0" || this.mode == "INITEM" || this.mode == "OUTITEM")
			{
				this.setLost(this.selectno);
			}
			if (this.mode == "USEMENU" || this.mode == "OLIGO")
			{
				this.use();
			}
			if (this.mode.IndexOf("EQUIP") > -1)
			{
				this.arm();
			}
			if (this.mode == "MODIFY")
			{
				this.modify();
			}
			if (this.mode == "CHEST")
			{
				this.get();
			}
		}
	}

	private void setLost(int no)
	{
		bool flag = false;
		int index = -1;
		for (int i = 0; i < this.selectlost.Count; i++)
		{
			if (no == this.selectlost[i])
			{
				flag = true;
				index = i;
			}
		}
		if (!flag && (this.mode == "SELL" || this.mode == "SELLPEDDLER0" || this.mode == "DUMPMENU" || this.mode == "INITEM"))
		{
			ItemData itemData = this.itemdata[no];
			if (gameManager.playData.getIsEquiping(itemData.getBagID()))
			{
				soundManager.playSE("error");
				GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
				if (this.mode == "SELL" || this.mode == "SELLPEDDLER0")
				{
					gameObject.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("cantsell_equip"), null, string.Empty, string.Empty, null, true);
				}
				if (this.mode == "INITEM")
				{
					gameObject.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("cantdeposit_equip"), null, string.Empty, string.Empty, null, true);
				}
				if (this.mode == "DUMPMENU")
				{
					gameObject.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("cantdump_equip"), null, string.Empty, string.Empty, null, true);
				}
				return;
			}
			if ((this.mode == "SELL" || this.mode == "SELLPEDDLER0" || this.mode == "DUMPMENU") && itemData.getCatgory1() == 99)
			{
				soundManager.playSE("error");
				GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
				if (this.mode == "SELL" || this.mode == "SELLPEDDLER0")
				{
					gameObject2.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("cantsell_event"), null, string.Empty, string.Empty, null, true);
				}
				if (this.mode == "DUMPMENU")
				{
					gameObject2.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("cantdumpeventitem"), null, string.Empty, string.Empty, null, true);
				}
				return;
			}
		}
		soundManager.playSE("click");
		if (flag)
		{
			this.selectlost.RemoveAt(index);
		}
		else
		{
			this.selectlost.Add(no);
		}
		this.showSelect();
	}

	private void showList()
	{
		foreach (object obj in this.parentsobj.transform)
		{
			UnityEngine.Object.Destroy(((Transform)obj).gameObject);
		}
		this.slotobj = new List<GameObject>();
		for (int i = 0; i < this.itemdata.Count; i++)
		{
			GameObject gameObject = null;
			gameObject = UnityEngine.Object.Instantiate<GameObject>(this.baseslot);
			this.slotobj.Add(gameObject);
			gameObject.name = "Slot" + i;
			gameObject.transform.SetParent(this.parentsobj.transform);
			gameObject.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
			ItemData itemData = this.itemdata[i];
			Sprite icon = itemData.getIcon();
			if (icon != null)
			{
				gameObject.transform.Find("Icon/ItemIcon").GetComponent<Image>().sprite = icon;
			}
			if (itemData.quality == 0)
			{
				gameObject.transform.Find("Icon").GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
			}
			else
			{
				gameObject.transform.Find("Icon").GetComponent<Image>().color = gameManager.color_qualityback[(int)itemData.quality];
			}
			gameObject.transform.Find("Name").GetComponent<Text>().text = itemData.getName();
			Color nameColor = itemData.getNameColor();
			if (nameColor == Color.black)
			{
				Outline[] components = gameObject.transform.Find("Name").GetComponents<Outline>();
				components[1].effectColor = new Color(0f, 0f, 0f, 0f);
			}
			else
			{
				Outline[] components2 = gameObject.transform.Find("Name").GetComponents<Outline>();
				components2[1].effectColor = nameColor;
			}
			if (itemData.getCatgory1() == 0 || itemData.getCatgory1() == 1)
			{
				for (int j = 0; j < 3; j++)
				{
					gameObject.transform.Find("ATCapa/CapaCap" + j + "/Capa").GetComponent<Text>().text = string.Empty;
				}
				gameObject.transform.Find("ATCapa/CapaCap0/Capa").GetComponent<Text>().text = string.Empty + itemData.getStrAtk(this.herodata) + "%";
				gameObject.transform.Find("ATCapa/CapaCap1/Capa").GetComponent<Text>().text = string.Empty + itemData.getIntAtk(this.herodata) + "%";
				gameObject.transform.Find("ATCapa/CapaCap2/Capa").GetComponent<Text>().text = string.Empty + itemData.getDexAtk(this.herodata) + "%";
				gameObject.transform.Find("ATCapa").gameObject.SetActive(true);
				gameObject.transform.Find("DFCapa").gameObject.SetActive(false);
			}
			else if (itemData.getCatgory1() == 2 || itemData.getCatgory1() == 3)
			{
				for (int j = 0; j < 4; j++)
				{
					gameObject.transform.Find("DFCapa/CapaCap" + j).GetComponent<Text>().text = string.Empty;
					gameObject.transform.Find("DFCapa/CapaCap" + j + "/Capa").GetComponent<Text>().text = string.Empty;
				}
				int num = 0;
				string[] array = new string[4];
				string[] array2 = new string[4];
				Color[] array3 = new Color[4];
				if (itemData.getGu(this.herodata) != 0)
				{
					array[num] = dataManager.findLocalText("itemgu");
					array2[num] = string.Empty + itemData.getGu(this.herodata) + "%";
					array3[num] = gameManager.color_item3;
					num++;
				}
				if (itemData.getMt(this.herodata) != 0)
				{
					array[num] = dataManager.findLocalText("itemmt");
					array2[num] = string.Empty + itemData.getMt(this.herodata) + "%";
					array3[num] = gameManager.color_item3;
					num++;
				}
				if (itemData.getAv(this.herodata) != 0)
				{
					array[num] = dataManager.findLocalText("itemav");
					array2[num] = string.Empty + itemData.getAv(this.herodata) + "%";
					array3[num] = gameManager.color_item3;
					num++;
				}
				if (itemData.getEn(this.herodata) != 0)
				{
					array[num] = dataManager.findLocalText("itemen");
					array2[num] = string.Empty + itemData.getEn(this.herodata) + "%";
					array3[num] = gameManager.color_item3;
					num++;
				}
				if (itemData.getCn(this.herodata) != 0 && num < 4)
				{
					array[num] = dataManager.findLocalText("itemcn");
					array2[num] = string.Empty + itemData.getCn(this.herodata) + "%";
					array3[num] = gameManager.color_item3;
					num++;
				}
				for (int j = 0; j < num; j++)
				{
					gameObject.transform.Find("DFCapa/CapaCap" + j).GetComponent<Text>().text = array[j];
					gameObject.transform.Find("DFCapa/CapaCap" + j + "/Capa").GetComponent<Text>().text = array2[j];
					gameObject.transform.Find("DFCapa/CapaCap" + j).GetComponent<Text>().color = array3[j];
				}
				gameObject.transform.Find("ATCapa").gameObject.SetActive(false);
				gameObject.transform.Find("DFCapa").gameObject.SetActive(true);
			}
			else
			{
				gameObject.transform.Find("ATCapa").gameObject.SetActive(false);
				gameObject.transform.Find("DFCapa").gameObject.SetActive(false);
			}
			if (this.mode == "BUY" || this.mode == "PEDDLER0")
			{
				gameObject.transform.Find("Gold").gameObject.SetActive(true);
				gameObject.transform.Find("Gold/Gold").GetComponent<Text>().text = string.Empty + itemData.getPrice();
			}
			else if (this.mode == "SELL" || this.mode == "SELLPEDDLER0")
			{
				gameObject.transform.Find("Gold").gameObject.SetActive(true);
				gameObject.transform.Find("Gold/Gold").GetComponent<Text>().text = string.Empty + itemData.getSell(this.herodata);
			}
			else
			{
				gameObject.transform.Find("Gold").gameObject.SetActive(false);
			}
			gameObject.transform.Find("Wgt/Wgt").GetComponent<Text>().text = string.Empty + itemData.getWeight();
		}
		this.showEquip();
		this.showSelect();
		this.showInfo();
	}

	private void showEquip()
	{
		for (int i = 0; i < this.slotobj.Count; i++)
		{
			ItemData itemData = this.itemdata[i];
			bool flag = false;
			if (this.mode != "BUY" && this.mode != "PEDDLER0" && this.mode != "BUYOLIGO" && this.mode != "PEDDLINGBUY" && this.mode != "OUTITEM" && this.mode != "EVENTITEM" && this.mode != "CHEST")
			{
				flag = gameManager.playData.getIsEquiping(itemData.getBagID());
			}
			if (flag)
			{
				this.slotobj[i].transform.Find("Icon/Equip").gameObject.SetActive(true);
			}
			else
			{
				this.slotobj[i].transform.Find("Icon/Equip").gameObject.SetActive(false);
			}
		}
	}

	private void showInfo()
	{
		ItemData itemData;
		if (this.selectno > -1)
		{
			itemData = this.itemdata[this.selectno];
		}
		else
		{
			itemData = null;
		}
		if (itemData != null)
		{
			this.infoobj.SetActive(true);
			ItemData[] array = new ItemData[5];
			int num = 0;
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = this.herodata.getEquipItem(i);
			}
			ItemData itemData2 = null;
			if (itemData.getCatgory1() < 5)
			{
				itemData2 = array[itemData.getCatgory1()];
				num = itemData2.getAtkEquip(this.herodata);
			}
			Sprite icon = itemData.getIcon();
			if (icon != null)
			{
				this.infoobj.transform.Find("Icon/ItemIcon").GetComponent<Image>().sprite = icon;
			}
			if (itemData.quality == 0)
			{
				this.infoobj.transform.Find("Icon").GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
			}
			else
			{
				this.infoobj.transform.Find("Icon").GetComponent<Image>().color = gameManager.color_qualityback[(int)itemData.quality];
			}
			bool flag = false;
			if (this.mode != "BUY" && this.mode != "PEDDLER0" && this.mode != "BUYOLIGO" && this.mode != "PEDDLINGBUY" && this.mode != "OUTITEM" && this.mode != "EVENTITEM" && this.mode != "CHEST")
			{
				flag = gameManager.playData.getIsEquiping(itemData.getBagID());
			}
			if (flag)
			{
				this.infoobj.transform.Find("Icon/Equip").gameObject.SetActive(true);
			}
			else
			{
				this.infoobj.transform.Find("Icon/Equip").gameObject.SetActive(false);
			}
			this.infoobj.transform.Find("Caption/Name").GetComponent<Text>().text = itemData.getName();
			Color nameColor = itemData.getNameColor();
			if (nameColor != Color.black)
			{
				Outline[] components = this.infoobj.transform.Find("Caption/Name").GetComponents<Outline>();
				components[1].effectColor = nameColor;
			}
			else
			{
				Outline[] components2 = this.infoobj.transform.Find("Caption/Name").GetComponents<Outline>();
				components2[1].effectColor = new Color(0f, 0f, 0f, 0f);
			}
			this.infoobj.transform.Find("Text").GetComponent<Text>().text = itemData.getInfo();
			this.infoobj.transform.Find("ATCapa/Capa1/Capa").GetComponent<Text>().text = string.Empty;
			int atkEquip = itemData.getAtkEquip(this.herodata);
			this.infoobj.transform.Find("ATCapa/Capa1/Capa").GetComponent<Text>().text = string.Empty + atkEquip;
			if (itemData2 != null && num < atkEquip)
			{
				this.infoobj.transform.Find("ATCapa/Capa1/Updown").GetComponent<Text>().text = "▲";
				this.infoobj.transform.Find("ATCapa/Capa1/Updown").GetComponent<Text>().color = gameManager.color_item1;
			}
			else if (itemData2 != null && num > atkEquip)
			{
				this.infoobj.transform.Find("ATCapa/Capa1/Updown").GetComponent<Text>().text = "▼";
				this.infoobj.transform.Find("ATCapa/Capa1/Updown").GetComponent<Text>().color = gameManager.color_item3;
			}
			else
			{
				this.infoobj.transform.Find("ATCapa/Capa1/Updown").GetComponent<Text>().text = string.Empty;
			}
			for (int j = 0; j < 3; j++)
			{
				this.infoobj.transform.Find("ATCapa/Capa2/CapaCap" + j + "/Capa").GetComponent<Text>().text = string.Empty;
			}
			this.infoobj.transform.Find("ATCapa/Capa2/CapaCap0/Capa").GetComponent<Text>().text = string.Empty + itemData.getStrAtk(this.herodata) + "%";
			this.infoobj.transform.Find("ATCapa/Capa2/CapaCap1/Capa").GetComponent<Text>().text = string.Empty + itemData.getIntAtk(this.herodata) + "%";
			this.infoobj.transform.Find("ATCapa/Capa2/CapaCap2/Capa").GetComponent<Text>().text = string.Empty + itemData.getDexAtk(this.herodata) + "%";
			for (int k = 0; k < 5; k++)
			{
				this.infoobj.transform.Find("DFCapa/CapaCap" + k + "/Capa").GetComponent<Text>().text = string.Empty;
				this.infoobj.transform.Find("DFCapa/CapaCap" + k + "/Updown").GetComponent<Text>().text = string.Empty;
			}
			int num2 = 0;
			string[] array2 = new string[5];
			string[] array3 = new string[5];
			Color[] array4 = new Color[5];
			string[] array5 = new string[5];
			Color[] array6 = new Color[5];
			array2[num2] = dataManager.findLocalText("itemgu");
			array3[num2] = string.Empty + itemData.getGu(this.herodata) + "%";
			array4[num2] = gameManager.color_item3;
			if (itemData2 != null && itemData2.getGu(this.herodata) < itemData.getGu(this.herodata))
			{
				array5[num2] = "▲";
				array6[num2] = gameManager.color_item1;
			}
			else if (itemData2 != null && itemData2.getGu(this.herodata) > itemData.getGu(this.herodata))
			{
				array5[num2] = "▼";
				array6[num2] = gameManager.color_item3;
			}
			num2++;
			array2[num2] = dataManager.findLocalText("itemmt");
			array3[num2] = string.Empty + itemData.getMt(this.herodata) + "%";
			array4[num2] = gameManager.color_item3;
			if (itemData2 != null && itemData2.getMt(this.herodata) < itemData.getMt(this.herodata))
			{
				array5[num2] = "▲";
				array6[num2] = gameManager.color_item1;
			}
			else if (itemData2 != null && itemData2.getMt(this.herodata) > itemData.getMt(this.herodata))
			{
				array5[num2] = "▼";
				array6[num2] = gameManager.color_item3;
			}
			num2++;
			array2[num2] = dataManager.findLocalText("itemav");
			array3[num2] = string.Empty + itemData.getAv(this.herodata) + "%";
			array4[num2] = gameManager.color_item3;
			
			if (itemData2 != null && itemData2.getAv(this.herodata) < itemData.getAv(this.herodata))
			{
				array5[num2] = "▲";
				array6[num2] = gameManager.color_item1;
			}
			else if (itemData2 != null && itemData2.getAv(this.herodata) > itemData.getAv(this.herodata))
			{
				array5[num2] = "▼";
				array6[num2] = gameManager.color_item3;
			}
			num2++;
			array2[num2] = dataManager.findLocalText("itemen");
			array3[num2] = string.Empty + itemData.getEn(this.herodata) + "%";
			array4[num2] = gameManager.color_item3;
			
			if (itemData2 != null && itemData2.getEn(this.herodata) < itemData.getEn(this.herodata))
			{
				array5[num2] = "▲";
				array6[num2] = gameManager.color_item1;
			}
			else if (itemData2 != null && itemData2.getEn(this.herodata) > itemData.getEn(this.herodata))
			{
				array5[num2] = "▼";
				array6[num2] = gameManager.color_item3;
			}
			num2++;
			array2[num2] = dataManager.findLocalText("itemcn");
			array3[num2] = string.Empty + itemData.getCn(this.herodata) + "%";
			array4[num2] = gameManager.color_item3;
			
			if (itemData2 != null && itemData2.getCn(this.herodata) < itemData.getCn(this.herodata))
			{
				array5[num2] = "▲";
				array6[num2] = gameManager.color_item1;
			}
			else if (itemData2 != null && itemData2.getCn(this.herodata) > itemData.getCn(this.herodata))
			{
				array5[num2] = "▼";
				array6[num2] = gameManager.color_item3;
			}
			num2++;
			for (int l = 0; l < num2; l++)
			{
				this.infoobj.transform.Find("DFCapa/CapaCap" + l).GetComponent<Text>().text = array2[l];
				this.infoobj.transform.Find("DFCapa/CapaCap" + l + "/Capa").GetComponent<Text>().text = array3[l];
				this.infoobj.transform.Find("DFCapa/CapaCap" + l).GetComponent<Text>().color = array4[l];
				this.infoobj.transform.Find("DFCapa/CapaCap" + l + "/Updown").GetComponent<Text>().text = array5[l];
				this.infoobj.transform.Find("DFCapa/CapaCap" + l + "/Updown").GetComponent<Text>().color = array6[l];
			}
			List<Modifing> list = itemData.getModifyAll();
			int num3 = 0;
			num3 = 0;
			while (num3 < list.Count)
			{
				if (num3 < 7)
				{
					this.modifyinfo[num3].SetActive(true);
					this.modifyinfo[num3].transform.Find("Text").GetComponent<Text>().text = dataManager.findModifyDB(list[num3].id).getName() + "Lv" + list[num3].level;
				}
				num3++;
			}
			while (num3 < this.modifyinfo.Length)
			{
				this.modifyinfo[num3].transform.Find("Text").GetComponent<Text>().text = string.Empty;
				this.modifyinfo[num3].SetActive(false);
				num3++;
			}
			if (itemData.getCatgory1() == 5)
			{
				this.infoatobj.SetActive(false);
				this.infodfobj.SetActive(false);
			}
			else
			{
				this.infoatobj.SetActive(true);
				this.infodfobj.SetActive(true);
			}
		}
		else
		{
			this.infoobj.SetActive(false);
		}
		this.numinfo.transform.Find("Text").GetComponent<Text>().text = gameManager.playData.bagitemdata.Count + " / " + gameManager.playData.getBagItemMaxNum();
		if (gameManager.playData.bagitemdata.Count > gameManager.playData.getBagItemMaxNum())
		{
			this.numinfo.transform.Find("Text").GetComponent<Text>().color = Color.red;
		}
		else
		{
			this.numinfo.transform.Find("Text").GetComponent<Text>().color = Color.white;
		}
	}

	private void showSelect()
	{
		for (int i = 0; i < this.slotobj.Count; i++)
		{
			if (i == this.selectno)
			{
				this.slotobj[i].transform.Find("back").GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.5f);
			}
			else
			{
				this.slotobj[i].transform.Find("back").GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
			}
			this.slotobj[i].transform.Find("Check").gameObject.SetActive(false);
			for (int j = 0; j < this.selectlost.Count; j++)
			{
				if (i == this.selectlost[j])
				{
					this.slotobj[i].transform.Find("Check").gameObject.SetActive(true);
				}
			}
		}
		this.showInfo();
	}

	public void use()
	{
		if (this.selectno < 0)
		{
			soundManager.playSE("error");
			return;
		}
		CharData charData = gameManager.playData.getHeroData();
		if (charData.isWeightover())
		{
			soundManager.playSE("error");
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
			gameObject.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("overweight"), null, string.Empty, string.Empty, null, true);
			return;
		}
		ItemData itemData = this.itemdata[this.selectno];
		SkillData skillData = null;
		if (itemData.getCatgory1() < 5 && itemData.useequip == 1 && charData.getEquipItem(itemData.getCatgory1()) != itemData)
		{
			soundManager.playSE("error");
			GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
			gameObject2.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("cantusenoequip"), null, string.Empty, string.Empty, null, true);
			return;
		}
		if (itemData.getUseSkill() != string.Empty)
		{
			skillData = dataManager.findSkillDB(itemData.getUseSkill());
		}
		if (skillData == null)
		{
			int num = 0;
			for (int i = 0; i < itemData.compose.Length; i++)
			{
				if (itemData.compose[i] != string.Empty)
				{
					num++;
				}
			}
			if (num > 0)
			{
				List<ItemData> list = new List<ItemData>();
				int num2 = 0;
				for (int j = 0; j < itemData.compose.Length; j++)
				{
					if (itemData.compose[j] != string.Empty)
					{
						for (int k = 0; k < gameManager.playData.bagitemdata.Count; k++)
						{
							if (gameManager.playData.bagitemdata[k].getItemID() == itemData.compose[j])
							{
								num2++;
								list.Add(gameManager.playData.bagitemdata[k]);
								break;
							}
						}
					}
				}
				if (num == num2)
				{
					soundManager.playSE("equip");
					ItemData itemData2 = dataManager.findItemDB(itemData.composeditem);
					itemData2.init(1, 1);
					gameManager.playData.addBagItemData(itemData2, true);
					for (int l = 0; l < list.Count; l++)
					{
						if (list[l].getItemID() != "EVENT-OILJAR")
						{
							gameManager.playData.deleteItemData(list[l]);
						}
					}
					if (itemData2.getItemID() == "EVENT-LAMP1")
					{
						gameManager.playData.lamp = 50;
						gameManager.mainManager.GetComponent<dungeonManager>().setDarkness();
					}
					if (itemData2.getItemID() != "EVENT-LAMP1")
					{
						soundManager.stopBGM();
						soundManager.playSE("getrare");
						GameObject gameObject3 = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
						gameObject3.GetComponent<UIDialog>().init("ITEM", string.Empty, string.Empty, base.gameObject, string.Empty, string.Empty, itemData2, true);
					}
					gameManager.mainManager.GetComponent<dungeonManager>().isturn = true;
					gameManager.mainManager.GetComponent<dungeonManager>().startTurn();
					gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UIPlayer, null);
					gameManager.deleteUI(base.gameObject);
					return;
				}
				soundManager.playSE("error");
				GameObject gameObject4 = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
				gameObject4.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("cantuseitemonly"), null, string.Empty, string.Empty, null, true);
				return;
			}
			else
			{
				soundManager.playSE("error");
				GameObject gameObject5 = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
				gameObject5.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("cantuseitem"), null, string.Empty, string.Empty, null, true);
			}
		}
		else
		{
			if (skillData.getSkillType(0) == "RETURN")
			{
				bool flag = false;
				int locationX = charData.getLocationX();
				int locationY = charData.getLocationY();
				dungeonManager component = gameManager.mainManager.GetComponent<dungeonManager>();
				for (int l = locationX - 2; l < locationX + 3; l++)
				{
					for (int m = locationY - 2; m < locationY + 3; m++)
					{
						CharData mapChar = component.getMapChar(l, m);
						if (mapChar != null && mapChar.getTeamNo() != charData.getTeamNo())
						{
							flag = true;
						}
					}
				}
				if (flag)
				{
					soundManager.playSE("error");
					GameObject gameObject6 = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
					gameObject6.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("cantreturn"), null, string.Empty, string.Empty, null, true);
					return;
				}
			}
			if (itemData.getUseNum() > 0)
			{
				itemData.setUseNum(itemData.getUseNum() - 1);
				if (itemData.getUseNum() == 0)
				{
					gameManager.playData.deleteItemData(itemData);
				}
			}
			if (itemData.getUseNum() > 0 || itemData.getUseNum() == -1)
			{
				gameManager.playData.addBagItemData2(itemData);
				gameManager.playData.deleteItemData(itemData);
			}
			skillData.power1[0] += charData.getAbilityToolslore();
			skillData.power2[0] += charData.getAbilityToolslore();
			charData.setUseSkill(skillData);
			gameManager.mainManager.GetComponent<dungeonManager>().isturn = true;
			gameManager.mainManager.GetComponent<dungeonManager>().startTurn();
			gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UIPlayer, null);
			gameManager.deleteUI(base.gameObject);
			return;
		}
	}

	public void dump()
	{
		if (this.selectlost.Count == 0)
		{
			soundManager.playSE("error");
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
			gameObject.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("noselectdumpitem"), null, string.Empty, string.Empty, null, true);
			return;
		}
		GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
		gameObject2.GetComponent<UIDialog>().init("YESNO", string.Empty, dataManager.findLocalText("checkdump"), base.gameObject, "actionDump", string.Empty, null, true);
	}

	private void actionDump()
	{
		soundManager.playSE("delete");
		for (int i = 0; i < this.selectlost.Count; i++)
		{
			ItemData itemData = this.itemdata[this.selectlost[i]];
			gameManager.playData.deleteItemData(itemData);
			this.itemdata[this.selectlost[i]] = null;
			this.slotobj[this.selectlost[i]].SetActive(false);
			this.adjustCursor();
		}
		this.selectlost = new List<int>();
		gameManager.mainManager.GetComponent<dungeonManager>().showHeroStatus();
		if (gameManager.playData.getItemData(-99) == null)
		{
			this.back(false);
			return;
		}
	}

	public void buy()
	{
		if (this.selectno < 0)
		{
			soundManager.playSE("error");
			return;
		}
		ItemData itemData = this.itemdata[this.selectno];
		if (gameManager.playData.bagitemdata.Count >= gameManager.playData.getBagItemMaxNum() && !gameManager.bigbag)
		{
			soundManager.playSE("error");
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
			gameObject.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("bagfull"), null, string.Empty, string.Empty, null, true);
			return;
		}
		if (gameManager.playData.gold < itemData.getPrice() && !gameManager.goldfree)
		{
			soundManager.playSE("error");
			GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
			gameObject2.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("shortgold"), null, string.Empty, string.Empty, null, true);
			return;
		}
		soundManager.playSE("cash");
		this.buyitembagno = gameManager.playData.addBagItemData(itemData, true);
		if (!gameManager.goldfree)
		{
			gameManager.playData.gold -= itemData.getPrice();
		}
		if (itemData.category < 5)
		{
			GameObject gameObject3 = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
			gameObject3.GetComponent<UIDialog>().init("YESNO", string.Empty, dataManager.findLocalText("checkequip"), base.gameObject, "buyitemarm", string.Empty, null, true);
		}
		gameManager.mainManager.GetComponent<dungeonManager>().showHeroStatus();
	}

	public void buyitemarm()
	{
		ItemData itemData = gameManager.playData.findBagItemData(this.buyitembagno);
		soundManager.playSE("equip");
		CharData charData = gameManager.playData.getHeroData();
		charData.equipment[itemData.category] = itemData.getBagID();
		gameManager.mainManager.GetComponent<dungeonManager>().showHeroStatus();
		this.herodata.getLink3DObj().GetComponent<ObjControler>().showEquip();
		this.showList();
	}

	public void sell()
	{
		if (this.selectlost.Count == 0)
		{
			soundManager.playSE("error");
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
			gameObject.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("noselectsellitem"), null, string.Empty, string.Empty, null, true);
			return;
		}
		soundManager.playSE("cash");
		for (int i = 0; i < this.selectlost.Count; i++)
		{
			ItemData itemData = this.itemdata[this.selectlost[i]];
			gameManager.playData.gold += itemData.getSell(this.herodata);
			gameManager.playData.deleteItemData(itemData);
			this.itemdata[this.selectlost[i]] = null;
			this.slotobj[this.selectlost[i]].SetActive(false);
			this.adjustCursor();
		}
		this.selectlost = new List<int>();
		gameManager.mainManager.GetComponent<dungeonManager>().showHeroStatus();
		if (gameManager.playData.getItemData(-99) == null)
		{
			this.back(false);
			return;
		}
	}

	public void arm()
	{
		if (this.selectno < 0)
		{
			soundManager.playSE("error");
			return;
		}
		ItemData itemData = this.itemdata[this.selectno];
		soundManager.playSE("equip");
		CharData charData = gameManager.playData.getHeroData();
		int category = itemData.category;
		
		if (charData.equipment[category] != itemData.getBagID())
		{
			charData.equipment[category] = itemData.getBagID();
		}
		else
		{
			charData.equipment[category] = string.Empty;
		}
		gameManager.mainManager.GetComponent<dungeonManager>().showHeroStatus();
		charData.getLink3DObj().GetComponent<ObjControler>().showEquip();
		this.showEquip();
	}

	public void deposit()
	{
		if (this.selectlost.Count == 0)
		{
			soundManager.playSE("error");
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
			gameObject.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("noselectinitem"), null, string.Empty, string.Empty, null, true);
			return;
		}
		soundManager.playSE("deposit");
		for (int i = 0; i < this.selectlost.Count; i++)
		{
			ItemData itemData = this.itemdata[this.selectlost[i]];
			if (itemData.getItemID() == "EVENT-LAMP1")
			{
				ItemData itemData2 = dataManager.findItemDB("EVENT-LAMP0");
				itemData2.init(1, 1);
				gameManager.playData.deposititemdata.Add(itemData2);
				gameManager.playData.deleteItemData(itemData);
				gameManager.playData.lamp = 0;
			}
			else
			{
				gameManager.playData.deposititemdata.Add(itemData.clone());
				gameManager.playData.deleteItemData(itemData);
			}
			this.itemdata[this.selectlost[i]] = null;
			this.slotobj[this.selectlost[i]].SetActive(false);
			this.adjustCursor();
		}
		this.selectlost = new List<int>();
		gameManager.mainManager.GetComponent<dungeonManager>().showHeroStatus();
		if (gameManager.playData.getItemData(-99) == null)
		{
			this.back(false);
			return;
		}
	}

	public void draw()
	{
		if (this.selectlost.Count == 0)
		{
			soundManager.playSE("error");
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
			gameObject.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("noselectoutitem"), null, string.Empty, string.Empty, null, true);
			return;
		}
		if (gameManager.playData.bagitemdata.Count + this.selectlost.Count >= gameManager.playData.getBagItemMaxNum() && !gameManager.bigbag)
		{
			soundManager.playSE("error");
			GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
			gameObject2.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("bagfull"), null, string.Empty, string.Empty, null, true);
			return;
		}
		soundManager.playSE("get");
		for (int i = 0; i < this.selectlost.Count; i++)
		{
			ItemData itemData = this.itemdata[this.selectlost[i]];
			gameManager.playData.bagitemdata.Add(itemData.clone());
			gameManager.playData.deposititemdata.Remove(itemData);
			this.itemdata[this.selectlost[i]] = null;
			this.slotobj[this.selectlost[i]].SetActive(false);
			this.adjustCursor();
		}
		this.selectlost = new List<int>();
		if (gameManager.playData.getDepositItemData() == null)
		{
			this.back(false);
			return;
		}
	}

	public void modify()
	{
		if (this.selectno < 0)
		{
			soundManager.playSE("error");
			return;
		}
		this.modifyitem = this.itemdata[this.selectno];
		gameManager.selectslot = this.selectno;
		this.selectno = 0;
		soundManager.playSE("click");
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(gameManager.mainManager.GetComponent<dungeonManager>().UIModify);
		gameObject.GetComponent<UIModify>().init(this.modifyitem);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void info()
	{
		soundManager.playSE("click");
		this.infomode++;
		if (this.infomode > 2)
		{
			this.infomode = 0;
		}
	}

	public void get()
	{
		if (this.selectno < 0)
		{
			soundManager.playSE("error");
			return;
		}
		ItemData itemData = this.itemdata[this.selectno];
		if (itemData.getItemID() == "GOLD")
		{
			soundManager.playSE("gold");
			gameManager.playData.gold += itemData.getPrice();
		}
		else if (itemData.getItemID() == "GEM")
		{
			soundManager.playSE("gold");
			gameManager.playData.gem += itemData.getPrice();
		}
		else
		{
			soundManager.playSE("get");
			this.buyitembagno = gameManager.playData.addBagItemData(itemData, true);
		}
		this.itemdata[this.selectno] = null;
		this.slotobj[this.selectno].SetActive(false);
		this.adjustCursor();
		int num = 0;
		for (int i = 0; i < this.itemdata.Count; i++)
		{
			if (this.itemdata[i] != null)
			{
				num++;
			}
		}
		gameManager.mainManager.GetComponent<dungeonManager>().showHeroStatus();
		if (num == 0)
		{
			this.back(false);
			return;
		}
	}

	private void adjustCursor()
	{
		bool flag = false;
		for (int i = this.selectno; i < this.itemdata.Count; i++)
		{
			if (!flag && this.itemdata[i] != null)
			{
				flag = true;
				this.selectno = i;
			}
		}
		if (!flag)
		{
			for (int j = this.itemdata.Count - 1; j > -1; j--)
			{
				if (!flag && this.itemdata[j] != null)
				{
					flag = true;
					this.selectno = j;
				}
			}
		}
		this.showSelect();
	}

	public void sortitem1()
	{
		soundManager.playSE("click");
		List<ItemData> list = null;
		if (this.mode == "OUTITEM")
		{
			list = gameManager.playData.deposititemdata;
		}
		else
		{
			list = gameManager.playData.bagitemdata;
		}
		this.sortmode++;
		if (this.sortmode > 2)
		{
			this.sortmode = 0;
		}
		if (this.sortmode == 0)
		{
			this.sortname.text = "get\nsort";
			list.Sort((ItemData data_a, ItemData data_b) => int.Parse(data_a.getBagID()) - int.Parse(data_b.getBagID()));
		}
		else if (this.sortmode == 1)
		{
			this.sortname.text = "type\nsort";
			list.Sort((ItemData data_a, ItemData data_b) => data_a.getSortNo() - data_b.getSortNo());
		}
		else if (this.sortmode == 2)
		{
			this.sortname.text = "quality\nsort";
			list.Sort(delegate(ItemData data_a, ItemData data_b)
			{
				int num = data_b.quality - data_a.quality;
				if (num == 0)
				{
					num = data_a.getSortNo() - data_b.getSortNo();
				}
				return num;
			});
		}
		this.init(this.mode, string.Empty, null, this.equipno);
		this.showList();
	}
}
