/*
 * Once at start, replaces the attached Text component's content with the local text found for
 * textid.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class textLoader : MonoBehaviour {

	[SerializeField] string textid;

	void Start () {
		Text text = GetComponent<Text>();
		if(text != null) {
			// An empty textid keeps the text set in the editor.
			if(textid != string.Empty) {
				text.text = dataManager.findLocalText(textid);
			}
		}
	}
	
	void Update () {
	}
}
