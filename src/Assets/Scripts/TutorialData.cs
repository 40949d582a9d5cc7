/*
 * One tutorial page whose title and text are arrays picked by the current language index.
 */
using UnityEngine;
using UnityEngine.Diagnostics;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;

public class TutorialData {
	public string id;
	public string[] title;
	public string[] text;

	public TutorialData () {
	}
	public string getTitle() {
		return( title[gameManager.systemData.language] );
	}
	public string getText() {
		return( text[gameManager.systemData.language] );
	}
}
