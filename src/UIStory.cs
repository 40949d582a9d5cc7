/*
 * Fades the story text in, then shows the start button. skip and back each play a sound and spawn
 * a curtain. The curtain gets this object and the name of a private loader method, startDungeon or
 * startTitle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIStory : MonoBehaviour
{
	public Text storytext;
	public GameObject buttonstart;

	// Use this for initialization
	void Start ()
	{
		StartCoroutine (showStory ());
	}

	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if(gameManager.dialog == null)
			{
				back();
			}
		}
	}

	private IEnumerator showStory(){
		// This is a do-while loop, so it always takes at least one step, even if the text is
		// already opaque. From alpha 0, rising by 0.1 per step takes about ten steps. The clamp at
		// 1 makes the loop condition fail and ends it.
		do{
			yield return new WaitForSeconds (gameManager.getWaitTime(0.1f));
			Color textcolor = storytext.color;
			textcolor.a += 0.1f;
			if (textcolor.a > 1.0f) {
				textcolor.a = 1.0f;
			}
			storytext.color = textcolor;
		}while (storytext.color.a < 1.0f);
		// The start button appears only after a further wait once the text is fully opaque.
		yield return new WaitForSeconds (gameManager.getWaitTime(1));
		buttonstart.SetActive (true);
	}

	public void skip(){
		soundManager.playSE ("click");
		GameObject curtainobj = Instantiate (Resources.Load<GameObject>("Prefab/System/Curtain"));
		curtainobj.GetComponent<curtainManager> ().init (gameObject,"startDungeon","Loading ...",Color.black,1);
	}
	private void startDungeon(){
		SceneManager.LoadScene ("Dungeon");
	}
	public void back(){
		soundManager.playSE ("cancel");
		GameObject curtainobj = Instantiate (Resources.Load<GameObject>("Prefab/System/Curtain"));
		curtainobj.GetComponent<curtainManager> ().init (gameObject,"startTitle","Loading ...",Color.black,1);
	}
	private void startTitle(){
		SceneManager.LoadScene ("Title");
	}

}
