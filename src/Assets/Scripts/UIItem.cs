/*
 * Drives one scrolling item window that is reused for many screens: shop buying and selling, the
 * peddler, the use, dump and equip menus, the bank's deposit and withdraw lists, the blacksmith's
 * modify list and opening a chest. init reads the mode string, picks the list of items to show and
 * turns on the buttons for that mode, then showList builds one slot per item and chains into
 * showEquip, showSelect and showInfo. Two pieces of selection state are shared: selectno is the
 * single cursor, and selectlost holds the indexes ticked for batch actions such as sell, dump,
 * deposit and withdraw. Actions that take items away set their entry in itemdata to null and hide
 * the slot instead of rebuilding, so each index keeps matching its "SlotN" name; adjustCursor then
 * moves the cursor to an item that is still there. back destroys the window and opens the screen
 * that fits the current mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIItem : MonoBehaviour
{
	/// <summary>
	/// Template slot. showList clones it once for each entry in itemdata.
	/// </summary>
	[SerializeField]
	private GameObject baseslot;

	/// <summary>
	/// Container for the slot clones. showList destroys all of its children before it builds new
	/// ones.
	/// </summary>
	[SerializeField]
	private GameObject parentsobj;

	/// <summary>
	/// Slot objects in the same order as itemdata, so slotobj[i] shows itemdata[i].
	/// </summary>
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

	/// <summary>
	/// Rows for item modifiers in the detail panel. showInfo fills at most seven of them and hides
	/// the rest.
	/// </summary>
	[SerializeField]
	private GameObject[] modifyinfo;

	/// <summary>
	/// Every branch in this class compares this string exactly, so a mode that init doesn't
	/// recognise loads no list.
	/// </summary>
	private string mode;

	/// <summary>
	/// Passed to getItemData in EQUIP mode. It is kept so that sortitem1 can call init again with
	/// the same value.
	/// </summary>
	private int equipno;

	private CharData herodata;

	/// <summary>
	/// Entries that are sold, dumped, deposited, withdrawn or taken are set to null rather than
	/// removed, so the indexes stay lined up with the slot names.
	/// </summary>
	private List<ItemData> itemdata;

	/// <summary>
	/// Stepped through 0, 1, 2 and back to 0 by info().
	/// </summary>
	private int infomode;

	/// <summary>
	/// Index of the cursor in itemdata. -1 means nothing is selected, and showInfo then hides the
	/// detail panel.
	/// </summary>
	[SerializeField]
	private int selectno;

	/// <summary>
	/// Bag ID returned by addBagItemData when an item is bought. buyitemarm uses it later to find
	/// that same bag entry again.
	/// </summary>
	private string buyitembagno;

	private ItemData modifyitem;

	/// <summary>
	/// Indexes ticked for batch actions. setLost removes an index that is already in the list
	/// instead of adding it twice, so the list never holds duplicates.
	/// </summary>
	private List<int> selectlost;

	/// <summary>
	/// Current sort order, from 0 to 2. sortitem1 advances it before it sorts, so the first press
	/// after Start gives order 1.
	/// </summary>
	private int sortmode;

	[SerializeField]
	private Text sortname;

	[SerializeField]
	private GameObject handleobj;

	private void Start()
	{
		// Zeroing both offsets makes the handle's rect fill the area given by its anchors exactly.
		this.handleobj.GetComponent<RectTransform>().offsetMin = new Vector2(0f, 0f);
		this.handleobj.GetComponent<RectTransform>().offsetMax = new Vector2(0f, 0f);
		this.sortmode = 0;
	}

	/// <summary>
	/// Returns false, and has already removed the window through gameManager.deleteUI, when the
	/// mode yields a null or empty list. The callers need to check this result. Each mode test is a
	/// separate if, so only the block that matches runs and sets itemdata.
	/// </summary>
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
		// Peddler stock comes straight from the save data's list, so removing items from itemdata
		// here works on that stored list directly.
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
		// Chest contents are supplied by the caller through chestdata. Every other mode fetches
		// its own list.
		if (mode == "CHEST")
		{
			this.itemdata = chestdata;
			this.buttonget.SetActive(true);
		}
		// A mode that matches none of the blocks above leaves itemdata as it was before. On the
		// first call that is null, so the window closes.
		if (this.itemdata == null || this.itemdata.Count == 0)
		{
			gameManager.deleteUI(base.gameObject);
			return false;
		}
		// sortitem1 calls init again, so this step also clears any ticks and the cursor after a
		// re-sort.
		this.selectlost = new List<int>();
		this.infomode = 0;
		this.selectno = -1;
		// In these two modes the first entry starts selected. Because touchSlot acts on a second
		// tap of the selected slot, one tap on slot 0 uses or takes that item at once.
		if (mode == "USEMENU" || mode == "CHEST")
		{
			this.selectno = 0;
		}
		this.showList();
		return true;
	}

	private void Update()
	{
		// Escape only closes the window while no dialog is open, so it can't close the list from
		// behind a confirmation box.
		if (Input.GetKeyDown(KeyCode.Escape) && gameManager.dialog == null)
		{
			this.back(true);
			return;
		}
	}

	/// <summary>
	/// issound has two jobs: it plays the cancel sound, and in CHEST mode it decides whether to
	/// show checks and a confirmation before closing. Callers that close the window because the
	/// list has become empty pass false.
	/// </summary>
	public void back(bool issound = true)
	{
		if (issound)
		{
			soundManager.playSE("cancel");
		}
		// Shop, peddler, blacksmith and bank modes go back to the talk screen, and the key passed
		// to UITalk.init picks which conversation is shown.
		if (this.mode == "BUY" || this.mode == "SELL")
		{
			GameObject talkui = gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UITalk, null);
			talkui.GetComponent<UITalk>().init("SHOP", string.Empty, string.Empty, null, null, string.Empty);
			UnityEngine.Object.Destroy(base.gameObject);
		}
		if (this.mode == "PEDDLER0" || this.mode == "SELLPEDDLER0")
		{
			GameObject talkui = gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UITalk, null);
			talkui.GetComponent<UITalk>().init("PEDDLER0", string.Empty, string.Empty, null, null, string.Empty);
			UnityEngine.Object.Destroy(base.gameObject);
		}
		if (this.mode == "MODIFY")
		{
			GameObject talkui = gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UITalk, null);
			talkui.GetComponent<UITalk>().init("BLACKSMITH", string.Empty, string.Empty, null, null, string.Empty);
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
			GameObject talkui = gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UITalk, null);
			talkui.GetComponent<UITalk>().init("BANK", string.Empty, string.Empty, null, null, string.Empty);
			UnityEngine.Object.Destroy(base.gameObject);
		}
		// A chest can't be closed with the confirmation path while it still holds an item whose
		// first category is 99. After that check the player has to confirm in a YES/NO dialog,
		// which calls backChest by name on this object.
		if (this.mode == "CHEST")
		{
			if (issound)
			{
				bool haseventitem = false;
				// The null check is needed because get() has already set the taken entries to
				// null.
				for (int i = 0; i < this.itemdata.Count; i++)
				{
					if (this.itemdata[i] != null && this.itemdata[i].getCatgory1() == 99)
					{
						haseventitem = true;
					}
				}
				if (haseventitem)
				{
					soundManager.playSE("error");
					GameObject dialog = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
					dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("cantdumpeventitem"), null, string.Empty, string.Empty, null, true);
					return;
				}
				GameObject confirmdialog = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
				confirmdialog.GetComponent<UIDialog>().init("YESNO", string.Empty, dataManager.findLocalText("checkclosechest"), base.gameObject, "backChest", string.Empty, null, true);
			}
			else
			{
				gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UIPlayer, null);
				// Clearing flagevent on dungeonManager goes with closing the chest, on both this
				// path and backChest.
				gameManager.mainManager.GetComponent<dungeonManager>().flagevent = 0;
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}

	/// <summary>
	/// Called by name from the YES/NO dialog opened in back(). It closes the chest the same way as
	/// back(false).
	/// </summary>
	private void backChest()
	{
		gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UIPlayer, null);
		gameManager.mainManager.GetComponent<dungeonManager>().flagevent = 0;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void touchSlot(GameObject obj)
	{
		// The slot index is read back from the "Slot" + i name that showList gave the slot, so
		// renaming slots would break this step.
		int no = int.Parse(obj.name.Replace("Slot", string.Empty));
		// In the batch modes every tap moves the cursor and also flips the tick on that slot.
		if (this.mode == "SELL" || this.mode == "SELLPEDDLER0" || this.mode == "DUMPMENU" || this.mode == "INITEM" || this.mode == "OUTITEM")
		{
			soundManager.playSE("click");
			this.selectno = no;
			this.setLost(this.selectno);
			this.showSelect();
		}
		else if (this.selectno != no)
		{
			soundManager.playSE("click");
			this.selectno = no;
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
			// This substring test matches both EQUIP and EQUIPMENU.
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

	/// <summary>
	/// Toggles index no in selectlost. Removing a tick always succeeds, but adding one goes through
	/// checks first.
	/// </summary>
	private void setLost(int no)
	{
		bool isselected = false;
		int index = -1;
		for (int i = 0; i < this.selectlost.Count; i++)
		{
			if (no == this.selectlost[i])
			{
				isselected = true;
				index = i;
			}
		}
		// The checks run only when a tick is being added, and never in OUTITEM mode. In SELL,
		// SELLPEDDLER0, DUMPMENU and INITEM an item that is equipped is refused, and the mode
		// picks which message is shown.
		if (!isselected && (this.mode == "SELL" || this.mode == "SELLPEDDLER0" || this.mode == "DUMPMENU" || this.mode == "INITEM"))
		{
			ItemData itemData = this.itemdata[no];
			if (gameManager.playData.getIsEquiping(itemData.getBagID()))
			{
				soundManager.playSE("error");
				GameObject dialog = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
				if (this.mode == "SELL" || this.mode == "SELLPEDDLER0")
				{
					dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("cantsell_equip"), null, string.Empty, string.Empty, null, true);
				}
				if (this.mode == "INITEM")
				{
					dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("cantdeposit_equip"), null, string.Empty, string.Empty, null, true);
				}
				if (this.mode == "DUMPMENU")
				{
					dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("cantdump_equip"), null, string.Empty, string.Empty, null, true);
				}
				return;
			}
			// Items whose first category is 99 can't be sold or dumped. INITEM is left out of this
			// test, so such items can still be deposited.
			if ((this.mode == "SELL" || this.mode == "SELLPEDDLER0" || this.mode == "DUMPMENU") && itemData.getCatgory1() == 99)
			{
				soundManager.playSE("error");
				GameObject dialog = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
				if (this.mode == "SELL" || this.mode == "SELLPEDDLER0")
				{
					dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("cantsell_event"), null, string.Empty, string.Empty, null, true);
				}
				if (this.mode == "DUMPMENU")
				{
					dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("cantdumpeventitem"), null, string.Empty, string.Empty, null, true);
				}
				return;
			}
		}
		soundManager.playSE("click");
		if (isselected)
		{
			this.selectlost.RemoveAt(index);
		}
		else
		{
			this.selectlost.Add(no);
		}
		this.showSelect();
	}

	/// <summary>
	/// Destroy in Unity is delayed until the end of the frame, so the old children still exist
	/// while the new slots are being added.
	/// </summary>
	private void showList()
	{
		foreach (Transform child in this.parentsobj.transform)
		{
			UnityEngine.Object.Destroy(child.gameObject);
		}
		this.slotobj = new List<GameObject>();
		for (int i = 0; i < this.itemdata.Count; i++)
		{
			GameObject slot = UnityEngine.Object.Instantiate<GameObject>(this.baseslot);
			this.slotobj.Add(slot);
			// touchSlot parses this name to find the index, so the name has to stay "Slot"
			// followed by the index.
			slot.name = "Slot" + i;
			slot.transform.SetParent(this.parentsobj.transform);
			// After SetParent, setting the local scale to 1 makes the clone keep its template size
			// whatever scale the container has.
			slot.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
			ItemData itemData = this.itemdata[i];
			Sprite icon = itemData.getIcon();
			if (icon != null)
			{
				slot.transform.Find("Icon/ItemIcon").GetComponent<Image>().sprite = icon;
			}
			// A quality of 0 makes the icon backing fully transparent. Any other value is used as
			// an index into gameManager.color_qualityback.
			if (itemData.quality == 0)
			{
				slot.transform.Find("Icon").GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
			}
			else
			{
				slot.transform.Find("Icon").GetComponent<Image>().color = gameManager.color_qualityback[itemData.quality];
			}
			slot.transform.Find("Name").GetComponent<Text>().text = itemData.getName();
			Color nameColor = itemData.getNameColor();
			// The second Outline component on the name carries the name colour. A black name
			// colour gives an outline with zero alpha, which hides it.
			if (nameColor == Color.black)
			{
				Outline[] outlines = slot.transform.Find("Name").GetComponents<Outline>();
				outlines[1].effectColor = new Color(0f, 0f, 0f, 0f);
			}
			else
			{
				Outline[] outlines = slot.transform.Find("Name").GetComponents<Outline>();
				outlines[1].effectColor = nameColor;
			}
			// Weapon rows show the three attack percentages, worked out against the hero's data,
			// in a fixed order.
			if (itemData.getCatgory1() == (int)ITEMCATEGRY.WEAPON1 || itemData.getCatgory1() == (int)ITEMCATEGRY.WEAPON2)
			{
				for (int j = 0; j < 3; j++)
				{
					slot.transform.Find("ATCapa/CapaCap" + j + "/Capa").GetComponent<Text>().text = string.Empty;
				}
				slot.transform.Find("ATCapa/CapaCap0/Capa").GetComponent<Text>().text = string.Empty + itemData.getStrAtk(this.herodata) + "%";
				slot.transform.Find("ATCapa/CapaCap1/Capa").GetComponent<Text>().text = string.Empty + itemData.getIntAtk(this.herodata) + "%";
				slot.transform.Find("ATCapa/CapaCap2/Capa").GetComponent<Text>().text = string.Empty + itemData.getDexAtk(this.herodata) + "%";
				slot.transform.Find("ATCapa").gameObject.SetActive(true);
				slot.transform.Find("DFCapa").gameObject.SetActive(false);
			}
			else if (itemData.getCatgory1() == 2 || itemData.getCatgory1() == 3)
			{
				// All four labels are cleared first so that none keep text from the template.
				for (int j = 0; j < 4; j++)
				{
					slot.transform.Find("DFCapa/CapaCap" + j).GetComponent<Text>().text = string.Empty;
					slot.transform.Find("DFCapa/CapaCap" + j + "/Capa").GetComponent<Text>().text = string.Empty;
				}
				int nos = 0;
				string[] text = new string[4];
				string[] cap = new string[4];
				Color[] upcolor = new Color[4];
				if (itemData.getGu(this.herodata) != 0)
				{
					text[nos] = dataManager.findLocalText("itemgu");
					cap[nos] = string.Empty + itemData.getGu(this.herodata) + "%";
					upcolor[nos] = gameManager.color_item3;
					nos++;
				}
				if (itemData.getMt(this.herodata) != 0)
				{
					text[nos] = dataManager.findLocalText("itemmt");
					cap[nos] = string.Empty + itemData.getMt(this.herodata) + "%";
					upcolor[nos] = gameManager.color_item3;
					nos++;
				}
				if (itemData.getAv(this.herodata) != 0)
				{
					text[nos] = dataManager.findLocalText("itemav");
					cap[nos] = string.Empty + itemData.getAv(this.herodata) + "%";
					upcolor[nos] = gameManager.color_item3;
					nos++;
				}
				if (itemData.getEn(this.herodata) != 0)
				{
					text[nos] = dataManager.findLocalText("itemen");
					cap[nos] = string.Empty + itemData.getEn(this.herodata) + "%";
					upcolor[nos] = gameManager.color_item3;
					nos++;
				}
				if (itemData.getCn(this.herodata) != 0 && nos < 4)
				{
					text[nos] = dataManager.findLocalText("itemcn");
					cap[nos] = string.Empty + itemData.getCn(this.herodata) + "%";
					upcolor[nos] = gameManager.color_item3;
					nos++;
				}
				for (int j = 0; j < nos; j++)
				{
					slot.transform.Find("DFCapa/CapaCap" + j).GetComponent<Text>().text = text[j];
					slot.transform.Find("DFCapa/CapaCap" + j + "/Capa").GetComponent<Text>().text = cap[j];
					slot.transform.Find("DFCapa/CapaCap" + j).GetComponent<Text>().color = upcolor[j];
				}
				slot.transform.Find("ATCapa").gameObject.SetActive(false);
				slot.transform.Find("DFCapa").gameObject.SetActive(true);
			}
			else
			{
				slot.transform.Find("ATCapa").gameObject.SetActive(false);
				slot.transform.Find("DFCapa").gameObject.SetActive(false);
			}
			// Buy modes show the shop price, and sell modes show the sell value worked out from
			// the hero's data. Every other mode hides the gold field.
			if (this.mode == "BUY" || this.mode == "PEDDLER0")
			{
				slot.transform.Find("Gold").gameObject.SetActive(true);
				slot.transform.Find("Gold/Gold").GetComponent<Text>().text = string.Empty + itemData.getPrice();
			}
			else if (this.mode == "SELL" || this.mode == "SELLPEDDLER0")
			{
				slot.transform.Find("Gold").gameObject.SetActive(true);
				slot.transform.Find("Gold/Gold").GetComponent<Text>().text = string.Empty + itemData.getSell(this.herodata);
			}
			else
			{
				slot.transform.Find("Gold").gameObject.SetActive(false);
			}
			slot.transform.Find("Wgt/Wgt").GetComponent<Text>().text = string.Empty + itemData.getWeight();
		}
		// showSelect ends by calling showInfo, so the call to showInfo that follows runs it a
		// second time.
		this.showEquip();
		this.showSelect();
		this.showInfo();
	}

	/// <summary>
	/// Turns the equipped mark on or off for each slot. In the modes listed, the items shown are
	/// not the player's bag items, so the equipped lookup is skipped and the mark stays hidden.
	/// </summary>
	private void showEquip()
	{
		for (int i = 0; i < this.slotobj.Count; i++)
		{
			ItemData itemData = this.itemdata[i];
			bool equiping = false;
			if (this.mode != "BUY" && this.mode != "PEDDLER0" && this.mode != "BUYOLIGO" && this.mode != "PEDDLINGBUY" && this.mode != "OUTITEM" && this.mode != "EVENTITEM" && this.mode != "CHEST")
			{
				equiping = gameManager.playData.getIsEquiping(itemData.getBagID());
			}
			if (equiping)
			{
				this.slotobj[i].transform.Find("Icon/Equip").gameObject.SetActive(true);
			}
			else
			{
				this.slotobj[i].transform.Find("Icon/Equip").gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Fills the detail panel for the item under the cursor and compares its stats with the item
	/// that is equipped now. It also always updates the bag count, even when nothing is selected.
	/// </summary>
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
			// Reads the hero's five equipment slots by index. An item whose first category is
			// below 5 is compared with the item in the slot of the same number.
			ItemData[] equip = new ItemData[5];
			int beforeatk = 0;
			for (int i = 0; i < equip.Length; i++)
			{
				equip[i] = this.herodata.getEquipItem(i);
			}
			ItemData beforeitem = null;
			if (itemData.getCatgory1() < 5)
			{
				beforeitem = equip[itemData.getCatgory1()];
				beforeatk = beforeitem.getAtkEquip(this.herodata);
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
				this.infoobj.transform.Find("Icon").GetComponent<Image>().color = gameManager.color_qualityback[itemData.quality];
			}
			bool equiping = false;
			if (this.mode != "BUY" && this.mode != "PEDDLER0" && this.mode != "BUYOLIGO" && this.mode != "PEDDLINGBUY" && this.mode != "OUTITEM" && this.mode != "EVENTITEM" && this.mode != "CHEST")
			{
				equiping = gameManager.playData.getIsEquiping(itemData.getBagID());
			}
			if (equiping)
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
				Outline[] outlines = this.infoobj.transform.Find("Caption/Name").GetComponents<Outline>();
				outlines[1].effectColor = nameColor;
			}
			else
			{
				Outline[] outlines = this.infoobj.transform.Find("Caption/Name").GetComponents<Outline>();
				outlines[1].effectColor = new Color(0f, 0f, 0f, 0f);
			}
			this.infoobj.transform.Find("Text").GetComponent<Text>().text = itemData.getInfo();
			// The text is cleared first and then set straight away to the item's attack value.
			this.infoobj.transform.Find("ATCapa/Capa1/Capa").GetComponent<Text>().text = string.Empty;
			int atkEquip = itemData.getAtkEquip(this.herodata);
			this.infoobj.transform.Find("ATCapa/Capa1/Capa").GetComponent<Text>().text = string.Empty + atkEquip;
			// ▲ with color_item1 means the new item scores higher than the one equipped, and ▼
			// with color_item3 means it scores lower. With no item to compare against, or with
			// equal values, no arrow is shown.
			if (beforeitem != null && beforeatk < atkEquip)
			{
				this.infoobj.transform.Find("ATCapa/Capa1/Updown").GetComponent<Text>().text = "▲";
				this.infoobj.transform.Find("ATCapa/Capa1/Updown").GetComponent<Text>().color = gameManager.color_item1;
			}
			else if (beforeitem != null && beforeatk > atkEquip)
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
			// Unlike the list rows, the detail panel always shows all five stats, including zeros,
			// so nos ends at 5. When nothing changes, updown stays null, which shows as blank
			// text, and updowncolor keeps the default transparent colour.
			int nos = 0;
			string[] text = new string[5];
			string[] cap = new string[5];
			Color[] upcolor = new Color[5];
			string[] updown = new string[5];
			Color[] updowncolor = new Color[5];
			text[nos] = dataManager.findLocalText("itemgu");
			cap[nos] = string.Empty + itemData.getGu(this.herodata) + "%";
			upcolor[nos] = gameManager.color_item3;
			if (beforeitem != null && beforeitem.getGu(this.herodata) < itemData.getGu(this.herodata))
			{
				updown[nos] = "▲";
				updowncolor[nos] = gameManager.color_item1;
			}
			else if (beforeitem != null && beforeitem.getGu(this.herodata) > itemData.getGu(this.herodata))
			{
				updown[nos] = "▼";
				updowncolor[nos] = gameManager.color_item3;
			}
			nos++;
			text[nos] = dataManager.findLocalText("itemmt");
			cap[nos] = string.Empty + itemData.getMt(this.herodata) + "%";
			upcolor[nos] = gameManager.color_item3;
			if (beforeitem != null && beforeitem.getMt(this.herodata) < itemData.getMt(this.herodata))
			{
				updown[nos] = "▲";
				updowncolor[nos] = gameManager.color_item1;
			}
			else if (beforeitem != null && beforeitem.getMt(this.herodata) > itemData.getMt(this.herodata))
			{
				updown[nos] = "▼";
				updowncolor[nos] = gameManager.color_item3;
			}
			nos++;
			text[nos] = dataManager.findLocalText("itemav");
			cap[nos] = string.Empty + itemData.getAv(this.herodata) + "%";
			upcolor[nos] = gameManager.color_item3;
			
			if (beforeitem != null && beforeitem.getAv(this.herodata) < itemData.getAv(this.herodata))
			{
				updown[nos] = "▲";
				updowncolor[nos] = gameManager.color_item1;
			}
			else if (beforeitem != null && beforeitem.getAv(this.herodata) > itemData.getAv(this.herodata))
			{
				updown[nos] = "▼";
				updowncolor[nos] = gameManager.color_item3;
			}
			nos++;
			text[nos] = dataManager.findLocalText("itemen");
			cap[nos] = string.Empty + itemData.getEn(this.herodata) + "%";
			upcolor[nos] = gameManager.color_item3;
			
			if (beforeitem != null && beforeitem.getEn(this.herodata) < itemData.getEn(this.herodata))
			{
				updown[nos] = "▲";
				updowncolor[nos] = gameManager.color_item1;
			}
			else if (beforeitem != null && beforeitem.getEn(this.herodata) > itemData.getEn(this.herodata))
			{
				updown[nos] = "▼";
				updowncolor[nos] = gameManager.color_item3;
			}
			nos++;
			text[nos] = dataManager.findLocalText("itemcn");
			cap[nos] = string.Empty + itemData.getCn(this.herodata) + "%";
			upcolor[nos] = gameManager.color_item3;
			
			if (beforeitem != null && beforeitem.getCn(this.herodata) < itemData.getCn(this.herodata))
			{
				updown[nos] = "▲";
				updowncolor[nos] = gameManager.color_item1;
			}
			else if (beforeitem != null && beforeitem.getCn(this.herodata) > itemData.getCn(this.herodata))
			{
				updown[nos] = "▼";
				updowncolor[nos] = gameManager.color_item3;
			}
			nos++;
			for (int l = 0; l < nos; l++)
			{
				this.infoobj.transform.Find("DFCapa/CapaCap" + l).GetComponent<Text>().text = text[l];
				this.infoobj.transform.Find("DFCapa/CapaCap" + l + "/Capa").GetComponent<Text>().text = cap[l];
				this.infoobj.transform.Find("DFCapa/CapaCap" + l).GetComponent<Text>().color = upcolor[l];
				this.infoobj.transform.Find("DFCapa/CapaCap" + l + "/Updown").GetComponent<Text>().text = updown[l];
				this.infoobj.transform.Find("DFCapa/CapaCap" + l + "/Updown").GetComponent<Text>().color = updowncolor[l];
			}
			// Modifiers fill the rows from the top, and any past the seventh are not shown. For
			// example, 3 modifiers with 8 rows show rows 0 to 2, and the second loop hides rows 3
			// to 7.
			List<Modifing> list = itemData.getModifyAll();
			int modno = 0;
			while (modno < list.Count)
			{
				if (modno < 7)
				{
					this.modifyinfo[modno].SetActive(true);
					this.modifyinfo[modno].transform.Find("Text").GetComponent<Text>().text = dataManager.findModifyDB(list[modno].id).getName() + "Lv" + list[modno].level;
				}
				modno++;
			}
			while (modno < this.modifyinfo.Length)
			{
				this.modifyinfo[modno].transform.Find("Text").GetComponent<Text>().text = string.Empty;
				this.modifyinfo[modno].SetActive(false);
				modno++;
			}
			// Items whose first category is 5 hide both the attack panel and the defence panel.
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
		// Shows the bag count as "count / max", drawn in red when the count is over the maximum.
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

	/// <summary>
	/// Draws a half-transparent white backing behind the cursor slot and shows the check mark on
	/// every index in selectlost. It then refreshes the detail panel.
	/// </summary>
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

	/// <summary>
	/// Checks run in this order: nothing selected, the hero carrying too much weight, and equipment
	/// that must be worn to be used but isn't worn. After that the item either casts its use skill
	/// or, if it has none, tries its compose recipe.
	/// </summary>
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
			GameObject dialog = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
			dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("overweight"), null, string.Empty, string.Empty, null, true);
			return;
		}
		ItemData itemData = this.itemdata[this.selectno];
		SkillData skillData = null;
		// useequip == 1 means this item can only be used while it is the item in its own equipment
		// slot.
		if (itemData.getCatgory1() < 5 && itemData.useequip == 1 && charData.getEquipItem(itemData.getCatgory1()) != itemData)
		{
			soundManager.playSE("error");
			GameObject dialog = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
			dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("cantusenoequip"), null, string.Empty, string.Empty, null, true);
			return;
		}
		if (itemData.getUseSkill() != string.Empty)
		{
			skillData = dataManager.findSkillDB(itemData.getUseSkill());
		}
		// With no use skill, the item can only be used by combining it. neednum counts the compose
		// entries that are not empty. Each such entry is matched with the first bag item that has
		// that ID. For example, compose {"A","B",""} gives neednum 2; if the bag holds A but not
		// B, havenum is 1 and the error message is shown.
		if (skillData == null)
		{
			int neednum = 0;
			for (int i = 0; i < itemData.compose.Length; i++)
			{
				if (itemData.compose[i] != string.Empty)
				{
					neednum++;
				}
			}
			if (neednum > 0)
			{
				List<ItemData> materials = new List<ItemData>();
				int havenum = 0;
				for (int j = 0; j < itemData.compose.Length; j++)
				{
					if (itemData.compose[j] != string.Empty)
					{
						for (int k = 0; k < gameManager.playData.bagitemdata.Count; k++)
						{
							if (gameManager.playData.bagitemdata[k].getItemID() == itemData.compose[j])
							{
								havenum++;
								materials.Add(gameManager.playData.bagitemdata[k]);
								break;
							}
						}
					}
				}
				if (neednum == havenum)
				{
					// Once every material is found, the composed item is created and added to the
					// bag. Then all materials are removed except the one with ID EVENT-OILJAR,
					// which stays in the bag.
					soundManager.playSE("equip");
					ItemData newitem = dataManager.findItemDB(itemData.composeditem);
					newitem.init(1, 1);
					gameManager.playData.addBagItemData(newitem, true);
					for (int l = 0; l < materials.Count; l++)
					{
						if (materials[l].getItemID() != "EVENT-OILJAR")
						{
							gameManager.playData.deleteItemData(materials[l]);
						}
					}
					// Making EVENT-LAMP1 sets the lamp value to 50 and refreshes the darkness. Any
					// other result shows the ITEM dialog for the new item, with a special sound
					// and the background music stopped.
					if (newitem.getItemID() == "EVENT-LAMP1")
					{
						gameManager.playData.lamp = 50;
						gameManager.mainManager.GetComponent<dungeonManager>().setDarkness();
					}
					if (newitem.getItemID() != "EVENT-LAMP1")
					{
						soundManager.stopBGM();
						soundManager.playSE("getrare");
						GameObject getdialog = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
						getdialog.GetComponent<UIDialog>().init("ITEM", string.Empty, string.Empty, base.gameObject, string.Empty, string.Empty, newitem, true);
					}
					// A successful use counts as the hero's action. The turn starts and the window
					// goes back to the player screen.
					gameManager.mainManager.GetComponent<dungeonManager>().isturn = true;
					gameManager.mainManager.GetComponent<dungeonManager>().startTurn();
					gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UIPlayer, null);
					gameManager.deleteUI(base.gameObject);
					return;
				}
				soundManager.playSE("error");
				GameObject dialog = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
				dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("cantuseitemonly"), null, string.Empty, string.Empty, null, true);
				return;
			}
			else
			{
				soundManager.playSE("error");
				GameObject dialog = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
				dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("cantuseitem"), null, string.Empty, string.Empty, null, true);
			}
		}
		else
		{
			// A RETURN skill is refused if any character from another team is on the 5x5 square
			// around the hero. For a hero at (10,10) the squares checked run from x 8 to 12 and y
			// 8 to 12.
			if (skillData.getSkillType(0) == "RETURN")
			{
				bool isenemy = false;
				int locationX = charData.getLocationX();
				int locationY = charData.getLocationY();
				dungeonManager dm = gameManager.mainManager.GetComponent<dungeonManager>();
				for (int l = locationX - 2; l < locationX + 3; l++)
				{
					for (int m = locationY - 2; m < locationY + 3; m++)
					{
						CharData mapChar = dm.getMapChar(l, m);
						if (mapChar != null && mapChar.getTeamNo() != charData.getTeamNo())
						{
							isenemy = true;
						}
					}
				}
				if (isenemy)
				{
					soundManager.playSE("error");
					GameObject dialog = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
					dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("cantreturn"), null, string.Empty, string.Empty, null, true);
					return;
				}
			}
			// Positive use counts drop by one each time, and the item is deleted when the count
			// reaches 0.
			if (itemData.getUseNum() > 0)
			{
				itemData.setUseNum(itemData.getUseNum() - 1);
				if (itemData.getUseNum() == 0)
				{
					gameManager.playData.deleteItemData(itemData);
				}
			}
			// An item that still has uses left, or has a count of -1, is added again with
			// addBagItemData2 and then its old entry is deleted.
			if (itemData.getUseNum() > 0 || itemData.getUseNum() == -1)
			{
				gameManager.playData.addBagItemData2(itemData);
				gameManager.playData.deleteItemData(itemData);
			}
			// The skill's first power values are raised by the hero's tools lore ability before
			// the skill is queued with setUseSkill.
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

	/// <summary>
	/// Asks for confirmation. The YES/NO dialog calls actionDump by name on this object.
	/// </summary>
	public void dump()
	{
		if (this.selectlost.Count == 0)
		{
			soundManager.playSE("error");
			GameObject dialog = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
			dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("noselectdumpitem"), null, string.Empty, string.Empty, null, true);
			return;
		}
		GameObject confirmdialog = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
		confirmdialog.GetComponent<UIDialog>().init("YESNO", string.Empty, dataManager.findLocalText("checkdump"), base.gameObject, "actionDump", string.Empty, null, true);
	}

	/// <summary>
	/// Removes each ticked item from the save data, sets its entry to null and hides its slot,
	/// keeping the indexes stable. The ticks are cleared afterwards, and the window closes when
	/// getItemData(-99) returns null.
	/// </summary>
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

	/// <summary>
	/// Refuses the purchase when the bag is full, unless gameManager.bigbag is set, or when the
	/// gold is short, unless gameManager.goldfree is set. With goldfree set the price is also not
	/// taken away.
	/// </summary>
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
			GameObject dialog = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
			dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("bagfull"), null, string.Empty, string.Empty, null, true);
			return;
		}
		if (gameManager.playData.gold < itemData.getPrice() && !gameManager.goldfree)
		{
			soundManager.playSE("error");
			GameObject dialog = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
			dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("shortgold"), null, string.Empty, string.Empty, null, true);
			return;
		}
		soundManager.playSE("cash");
		this.buyitembagno = gameManager.playData.addBagItemData(itemData, true);
		if (!gameManager.goldfree)
		{
			gameManager.playData.gold -= itemData.getPrice();
		}
		// Buying an item whose category is below 5 offers to equip it. The YES/NO dialog calls
		// buyitemarm by name, and that method finds the item through the saved buyitembagno.
		if (itemData.category < 5)
		{
			GameObject dialog = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
			dialog.GetComponent<UIDialog>().init("YESNO", string.Empty, dataManager.findLocalText("checkequip"), base.gameObject, "buyitemarm", string.Empty, null, true);
		}
		gameManager.mainManager.GetComponent<dungeonManager>().showHeroStatus();
	}

	/// <summary>
	/// Puts the bag ID of the new item into the hero's equipment slot for its category. It then
	/// refreshes the status, the 3D model and the list, so the equipped mark appears.
	/// </summary>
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

	/// <summary>
	/// Adds each ticked item's sell value, worked out against the hero's data, to the gold and then
	/// deletes the item. The list and slots are updated in the same way as in actionDump.
	/// </summary>
	public void sell()
	{
		if (this.selectlost.Count == 0)
		{
			soundManager.playSE("error");
			GameObject dialog = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
			dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("noselectsellitem"), null, string.Empty, string.Empty, null, true);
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

	/// <summary>
	/// Toggles equipment. If the selected item's bag ID is already in its category's slot, the slot
	/// is set to empty; otherwise the item replaces whatever was there. For example, tapping the
	/// sword that is already worn leaves that slot empty.
	/// </summary>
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
		// Only the equipped marks are redrawn. The list itself is not rebuilt.
		this.showEquip();
	}

	/// <summary>
	/// Moves each ticked bag item into the deposit list. A clone is stored and the bag entry is
	/// deleted.
	/// </summary>
	public void deposit()
	{
		if (this.selectlost.Count == 0)
		{
			soundManager.playSE("error");
			GameObject dialog = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
			dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("noselectinitem"), null, string.Empty, string.Empty, null, true);
			return;
		}
		soundManager.playSE("deposit");
		for (int i = 0; i < this.selectlost.Count; i++)
		{
			ItemData itemData = this.itemdata[this.selectlost[i]];
			// A deposited EVENT-LAMP1 is stored as a new EVENT-LAMP0 instead, and the lamp value
			// is set to 0.
			if (itemData.getItemID() == "EVENT-LAMP1")
			{
				ItemData lampitem = dataManager.findItemDB("EVENT-LAMP0");
				lampitem.init(1, 1);
				gameManager.playData.deposititemdata.Add(lampitem);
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
			GameObject dialog = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
			dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("noselectoutitem"), null, string.Empty, string.Empty, null, true);
			return;
		}
		// Counts the ticked items as if they were already in the bag. With a maximum of 20, a bag
		// holding 18 and 2 ticked, 18 + 2 = 20 is not below 20, so the withdrawal is refused
		// unless bigbag is set.
		if (gameManager.playData.bagitemdata.Count + this.selectlost.Count >= gameManager.playData.getBagItemMaxNum() && !gameManager.bigbag)
		{
			soundManager.playSE("error");
			GameObject dialog = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/System/UIDialog"));
			dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("bagfull"), null, string.Empty, string.Empty, null, true);
			return;
		}
		soundManager.playSE("get");
		for (int i = 0; i < this.selectlost.Count; i++)
		{
			ItemData itemData = this.itemdata[this.selectlost[i]];
			// Adds a clone to the bag and removes the original object from the deposit list.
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

	/// <summary>
	/// Stores the selected item, and its index in gameManager.selectslot, then opens UIModify for
	/// that item and destroys this window.
	/// </summary>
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
		GameObject uimodify = UnityEngine.Object.Instantiate<GameObject>(gameManager.mainManager.GetComponent<dungeonManager>().UIModify);
		uimodify.GetComponent<UIModify>().init(this.modifyitem);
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

	/// <summary>
	/// GOLD and GEM entries add their price to the matching currency instead of going into the bag.
	/// Any other item is added to the bag.
	/// </summary>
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
		// Counts the entries that are not null. When the last one has been taken, back(false)
		// closes the chest without any checks or confirmation.
		int leftnum = 0;
		for (int i = 0; i < this.itemdata.Count; i++)
		{
			if (this.itemdata[i] != null)
			{
				leftnum++;
			}
		}
		gameManager.mainManager.GetComponent<dungeonManager>().showHeroStatus();
		if (leftnum == 0)
		{
			this.back(false);
			return;
		}
	}

	/// <summary>
	/// Moves the cursor to the first item at or after it that is still present. If there is none,
	/// it moves to the last item that is still present. With [A, null, null, D] and the cursor at 1
	/// it goes to 3; with [A, B, null] and the cursor at 2 it goes to 1. If every entry is null,
	/// selectno stays the same.
	/// </summary>
	private void adjustCursor()
	{
		bool found = false;
		for (int i = this.selectno; i < this.itemdata.Count; i++)
		{
			if (!found && this.itemdata[i] != null)
			{
				found = true;
				this.selectno = i;
			}
		}
		if (!found)
		{
			for (int j = this.itemdata.Count - 1; j > -1; j--)
			{
				if (!found && this.itemdata[j] != null)
				{
					found = true;
					this.selectno = j;
				}
			}
		}
		this.showSelect();
	}

	/// <summary>
	/// Sorts the save data's list in place: the deposit list in OUTITEM mode and the bag in every
	/// other mode. The press first advances sortmode and wraps it from 2 back to 0.
	/// </summary>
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
			// Order 0 compares bag IDs read as whole numbers, smallest first.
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
			// Order 2 puts higher quality first and breaks ties by sort number. Comparing a
			// quality-3 item a with a quality-1 item b gives 1 - 3 = -2, so a comes first.
			list.Sort(delegate(ItemData data_a, ItemData data_b)
			{
				int diff = data_b.quality - data_a.quality;
				if (diff == 0)
				{
					diff = data_a.getSortNo() - data_b.getSortNo();
				}
				return diff;
			});
		}
		// init reloads the list and clears the ticks and the cursor. init already calls showList,
		// so the call below builds the slots a second time.
		this.init(this.mode, string.Empty, null, this.equipno);
		this.showList();
	}
}
