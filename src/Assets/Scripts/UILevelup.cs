/*
 * Shows the hero's level-up panel and applies one stat point per level gained. Start reads the
 * hero data, fills the before/after labels and immediately consumes the experience and raises the
 * level, then reveals the three stat buttons and the OK button one by one. The stat buttons only
 * record a choice in selectno. buttonok applies that choice, refreshes the dungeon status display,
 * and either runs another level-up in the same panel or destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UILevelup : MonoBehaviour
{
	/// <summary>
	/// Hero data cached in Start; levelup shows its stats and buttonok raises one of them.
	/// </summary>
	private CharData chardata;

	[SerializeField]
	private GameObject[] levelupbutton;

	[SerializeField]
	private GameObject buttonokobj;

	[SerializeField]
	private GameObject fireflower;

	[SerializeField]
	private Text str1;

	[SerializeField]
	private Text str2;

	[SerializeField]
	private Text itl1;

	[SerializeField]
	private Text itl2;

	[SerializeField]
	private Text dex1;

	[SerializeField]
	private Text dex2;

	/// <summary>
	/// Index into levelupbutton of the chosen stat (0 str, 1 int, 2 dex), or -1 while nothing is
	/// chosen.
	/// </summary>
	private int selectno;

	// Use this for initialization
	private void Start()
	{
		soundManager.playSE("equip");

		chardata = gameManager.playData.getHeroData();

		// The level and experience change here, before the player picks a stat; the choice only
		// adds the stat point later.
		levelup();
		selectno = -1;

		StartCoroutine(showbutton());
	}

	/// <summary>
	/// Reveals the buttons with a "get" sound each, after 1s then 0.5s gaps scaled by getWaitTime,
	/// so OK appears last.
	/// </summary>
	private IEnumerator showbutton()
	{
		yield return new WaitForSeconds(gameManager.getWaitTime(1f));
		soundManager.playSE("get");
		levelupbutton[0].SetActive(true);
		yield return new WaitForSeconds(gameManager.getWaitTime(0.5f));
		soundManager.playSE("get");
		levelupbutton[1].SetActive(true);
		yield return new WaitForSeconds(gameManager.getWaitTime(0.5f));
		soundManager.playSE("get");
		levelupbutton[2].SetActive(true);
		yield return new WaitForSeconds(gameManager.getWaitTime(0.5f));
		soundManager.playSE("get");
		buttonokobj.SetActive(true);
	}

	private void levelup()
	{
		// Each pair shows the current value and that value plus one, matching the single point
		// buttonok adds.
		str1.text = string.Empty + chardata.getStr();
		str2.text = string.Empty + (chardata.getStr() + 1);
		itl1.text = string.Empty + chardata.getInt();
		itl2.text = string.Empty + (chardata.getInt() + 1);
		dex1.text = string.Empty + chardata.getDex();
		dex2.text = string.Empty + (chardata.getDex() + 1);

		// getNextExp is read before upLevel, so the threshold of the level being left is spent;
		// with a threshold of 100, setExp receives -100.
		gameManager.playData.getHeroData().setExp(-gameManager.playData.getHeroData().getNextExp());
		gameManager.playData.getHeroData().upLevel(1);
	}

	private void startfire()
	{
		soundManager.playSE("levelup");
		GameObject obj = Instantiate(fireflower);
		obj.SetActive(true);
	}

	private void Update()
	{
		// Escape is ignored while a dialog is open.
		if (Input.GetKeyDown(KeyCode.Escape) && gameManager.dialog == null)
		{
			GameObject obj = GameObject.Find("CloseManager");
			if (obj != null)
			{
				obj.GetComponent<closeManager>().close();
			}
			return;
		}
	}

	public void buttonStr()
	{
		soundManager.playSE("click");
		// The chosen button is tinted red and the other two reset to white.
		levelupbutton[0].GetComponent<Image>().color = new Color(1.0f, 0.3f, 0.3f);
		levelupbutton[1].GetComponent<Image>().color = Color.white;
		levelupbutton[2].GetComponent<Image>().color = Color.white;
		selectno = 0;
	}

	public void buttonInt()
	{
		soundManager.playSE("click");
		levelupbutton[0].GetComponent<Image>().color = Color.white;
		levelupbutton[1].GetComponent<Image>().color = new Color(1.0f, 0.3f, 0.3f);
		levelupbutton[2].GetComponent<Image>().color = Color.white;
		selectno = 1;
	}

	public void buttonDex()
	{
		soundManager.playSE("click");
		levelupbutton[0].GetComponent<Image>().color = Color.white;
		levelupbutton[1].GetComponent<Image>().color = Color.white;
		levelupbutton[2].GetComponent<Image>().color = new Color(1.0f, 0.3f, 0.3f);
		selectno = 2;
	}

	public void buttonok()
	{
		// With no stat chosen, an error dialog is shown and nothing is applied.
		if (selectno == -1)
		{
			soundManager.playSE("error");
			GameObject obj = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
			obj.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("selectstatus"), null, string.Empty, string.Empty, null, true);
			return;
		}

		startfire();

		if (selectno == 0)
		{
			chardata.upStr(1);
		}
		else if (selectno == 1)
		{
			chardata.upInt(1);
		}
		else if (selectno == 2)
		{
			chardata.upDex(1);
		}

		// Keeps the highest level reached in the play data.
		if (gameManager.playData.maxlevel < chardata.getLevel())
		{
			gameManager.playData.maxlevel = chardata.getLevel();
		}

		gameManager.mainManager.GetComponent<dungeonManager>().showHeroStatus();

		// A next-exp of -1 is treated as no further level; otherwise, if experience still covers
		// the threshold, the selection is cleared and levelup runs again for the next level.
		if (gameManager.playData.getHeroData().getNextExp() != -1 && gameManager.playData.getHeroData().getExp() >= gameManager.playData.getHeroData().getNextExp())
		{
			selectno = -1;
			levelupbutton[0].GetComponent<Image>().color = Color.white;
			levelupbutton[1].GetComponent<Image>().color = Color.white;
			levelupbutton[2].GetComponent<Image>().color = Color.white;
			levelup();
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
