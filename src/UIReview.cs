/*
 * Shows the first review prompt. Pressing Escape while no dialog is open, or calling cancel, sets
 * reviewresult to 1, saves and closes the prompt. goreview replaces the prompt with the second
 * one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIReview : MonoBehaviour
{
	public GameObject UIReview2obj;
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
		Instantiate (UIReview2obj);
		Destroy (gameObject);
	}
	public void cancel(){
		gameManager.systemData.reviewresult = 1;
		dataManager.SaveSystemdata();
		Destroy (gameObject);
	}
}
