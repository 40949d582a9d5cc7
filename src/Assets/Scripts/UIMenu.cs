/*
 * Handles the in-dungeon menu: closing back to the status UI, quitting to the title, saving, and
 * cycling display settings. Each setting lives in gameManager.systemData, and each change is
 * pushed on at once to the dungeonManager, the status bar or the sample buttons. Start and
 * changeButtontype both lay out the sample buttons from the stored button type.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIMenu : MonoBehaviour
{
	[SerializeField]
	private GameObject buttonmove;

	[SerializeField]
	private GameObject buttonattack;

	[SerializeField]
	private GameObject buttonaction;

	// Use this for initialization
	private void Start()
	{
		showSamplebutton();
	}

	// Update is called once per frame
	private void Update()
	{
		// Escape acts as the back button, but not while a dialog is open.
		if (Input.GetKeyDown(KeyCode.Escape) && gameManager.dialog == null)
		{
			back();
			return;
		}
	}

	public void back()
	{
		soundManager.playSE("cancel");
		// Makes the dungeon status UI the current one before removing this menu.
		gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UIStatus, null);

		gameManager.deleteUI(this.gameObject);
	}

	public void exit()
	{
		soundManager.playSE("click");
		// LoadScene takes effect at the end of the frame, so the save on the next line still runs.
		SceneManager.LoadScene("Title");
		dataManager.SaveSystemdata();
	}

	public void save()
	{
		soundManager.playSE("save");
		dataManager.SavePlaydata();
		dataManager.SaveSystemdata();

		GameObject obj = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
		obj.GetComponent<UIDialog>().init("OKONLY", dataManager.findLocalText("savetitle"), dataManager.findLocalText("saveinfo"), null, string.Empty, string.Empty, null, true);
	}

	public void changeCamera()
	{
		// Cycles 0 to 1 to 2 and back to 0; any other value is left unchanged. The new mode is
		// saved, then camera and darkness are reapplied.
		if (gameManager.systemData.cameramode == 0)
		{
			gameManager.systemData.cameramode = 1;
		}
		else if (gameManager.systemData.cameramode == 1)
		{
			gameManager.systemData.cameramode = 2;
		}
		else if (gameManager.systemData.cameramode == 2)
		{
			gameManager.systemData.cameramode = 0;
		}

		dataManager.SaveSystemdata();

		gameManager.mainManager.GetComponent<dungeonManager>().setCamera();
		gameManager.mainManager.GetComponent<dungeonManager>().setDarkness();
	}

	public void changeButtontype()
	{
		// Wraps after 3, so the type stays in 0 to 3; this value is not saved here.
		gameManager.systemData.buttontype++;

		if (gameManager.systemData.buttontype >= 4)
		{
			gameManager.systemData.buttontype = 0;
		}

		showSamplebutton();
	}

	/// <summary>
	/// Places the three sample buttons on one row at y -162 for layout types 0 to 3. For example,
	/// type 2 puts move at x 0, attack at -144 and action at 144. Any other type leaves the buttons
	/// where they are.
	/// </summary>
	private void showSamplebutton()
	{
		if (gameManager.systemData.buttontype == 0)
		{
			buttonmove.GetComponent<RectTransform>().anchoredPosition = new Vector2(-72.0f, -162.0f);
			buttonattack.GetComponent<RectTransform>().anchoredPosition = new Vector2(72.0f, -162.0f);
			buttonaction.GetComponent<RectTransform>().anchoredPosition = new Vector2(144.0f, -162.0f);
		}
		if (gameManager.systemData.buttontype == 1)
		{
			buttonmove.GetComponent<RectTransform>().anchoredPosition = new Vector2(72.0f, -162.0f);
			buttonattack.GetComponent<RectTransform>().anchoredPosition = new Vector2(-72.0f, -162.0f);
			buttonaction.GetComponent<RectTransform>().anchoredPosition = new Vector2(-144.0f, -162.0f);
		}
		if (gameManager.systemData.buttontype == 2)
		{
			buttonmove.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, -162.0f);
			buttonattack.GetComponent<RectTransform>().anchoredPosition = new Vector2(-144.0f, -162.0f);
			buttonaction.GetComponent<RectTransform>().anchoredPosition = new Vector2(144.0f, -162.0f);
		}
		if (gameManager.systemData.buttontype == 3)
		{
			buttonmove.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, -162.0f);
			buttonattack.GetComponent<RectTransform>().anchoredPosition = new Vector2(144.0f, -162.0f);
			buttonaction.GetComponent<RectTransform>().anchoredPosition = new Vector2(-144.0f, -162.0f);
		}
		
	}

	public void changeBarposition()
	{
		soundManager.playSE("click");
		// Toggles between 0 and 1, and the status bar is then moved to the matching position.
		gameManager.systemData.barposition++;

		if (gameManager.systemData.barposition >= 2)
		{
			gameManager.systemData.barposition = 0;
		}

		gameManager.mainManager.GetComponent<dungeonManager>().herostatus.GetComponent<statusManager>().changePosition();
	}
}
