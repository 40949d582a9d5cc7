/*
 * Binds two sliders to the saved BGM and SE volumes, which are stored as integers from 0 to 100
 * and shown as slider values from 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISound : MonoBehaviour {
	[SerializeField]
	private Slider BGM;
	[SerializeField]
	private Slider SE;
	// Use this for initialization
	void Start () {
	    BGM.value = gameManager.systemData.bgm * 0.01f;
	    SE.value = gameManager.systemData.se * 0.01f;
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    public void changeBGM(){
	    // A slider value of 0.75 is saved as 75 and applied to the music at once. The cast
	    // truncates, so 0.759 also saves 75.
	    gameManager.systemData.bgm = (int)(BGM.value* 100);
	    soundManager.volumeBGM(BGM.value);
	}
    public void changeSE(){
	    // Only the stored SE value changes here; no sound is adjusted.
	    gameManager.systemData.se = (int)(SE.value* 100);
	}
}
