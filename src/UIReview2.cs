/*
 * Shows the second review prompt. goreview opens a store page chosen from the operating system
 * string, sets reviewresult to 1 and saves. Pressing Escape while no dialog is open, or calling
 * cancel, sets bootnum to 3 instead. Both paths save and then destroy the prompt.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIReview2 : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if(gameManager.dialog == null)
			{
				cancel();
			}
		}
	}

	public void goreview(){
		gameManager.systemData.reviewresult = 1;
		// When the string names neither Android nor iPhone or iPad, it falls through to the same
		// page as Android.
		if(SystemInfo.operatingSystem.Contains("Android"))
		{
			Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_ANDROID_APP_ID");
		}
		else if(SystemInfo.operatingSystem.Contains("iPhone") || SystemInfo.operatingSystem.Contains("iPad"))
		{
			Application.OpenURL("https://itunes.apple.com/app/YOUR_IOS_APP_NAME/idYOUR_IOS_APP_ID");
		}
		else
		{
			Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_ANDROID_APP_ID");
		}
		dataManager.SaveSystemdata();
		Destroy (gameObject);
	}
	public void cancel(){
		gameManager.systemData.bootnum = 3;
		dataManager.SaveSystemdata();
		Destroy (gameObject);
	}
}
