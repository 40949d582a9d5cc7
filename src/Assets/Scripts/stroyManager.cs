/*
 * Plays the intro story scene as a chain of tap-driven steps, beginning with the first step
 * launched from Start. Each step coroutine changes text, fades or moves images, and then turns
 * touch back on. While touch is on, Update waits for a press, starts the coroutine for the current
 * mode, advances the mode and turns touch off. A step therefore cannot be started again while its
 * animation is still running. After the last step, a tap creates the curtain prefab and passes it
 * this object and the name of startDungeon, the method that loads the Dungeon scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class stroyManager : MonoBehaviour {

	[SerializeField] GameObject cameraobj;
	[SerializeField] GameObject hostcomment;
	[SerializeField] Text hosttext;
	[SerializeField] GameObject hostnext;
	[SerializeField] GameObject storycomment;
	[SerializeField] Text storytext;
	[SerializeField] GameObject storynext;
	[SerializeField] GameObject hero;
	[SerializeField] GameObject zendama;
	[SerializeField] GameObject hiyorimi;
	[SerializeField] GameObject akudama;

	//タッチできるかどうか
	bool istouch;
	/// <summary>
	/// mode counts accepted taps: values 0 to 8 choose the next story step, and 9 creates the
	/// curtain.
	/// </summary>
	int mode;

	void Start () {
		mode = 0;
		istouch = false;
		StartCoroutine(actionStory0());
	}
	
	void Update () {
		if(istouch) {
			if(Input.GetMouseButtonDown(0)) {
				if(mode == 0) {
					StartCoroutine(actionStory1());
					mode = 1;
				}
				else if(mode == 1) {
					StartCoroutine(actionStory2());
					mode = 2;
				}
				else if(mode == 2) {
					StartCoroutine(actionStory3());
					mode = 3;
				}
				else if(mode == 3) {
					StartCoroutine(actionStory4());
					mode = 4;
				}
				else if(mode == 4) {
					StartCoroutine(actionStory5());
					mode = 5;
				}
				else if(mode == 5) {
					StartCoroutine(actionStory6());
					mode = 6;
				}
				else if(mode == 6) {
					StartCoroutine(actionStory7());
					mode = 7;
				}
				else if(mode == 7) {
					StartCoroutine(actionStory8());
					mode = 8;
				}
				else if(mode == 8) {
					StartCoroutine(actionStory9());
					mode = 9;
				}
				else if(mode == 9) {
					// Mode stays 9 here, but touch is turned off below and no step runs to turn it
					// back on, so the curtain is created once.
					GameObject curtainobj = Instantiate(Resources.Load<GameObject>("Prefab/System/Curtain"));
					curtainobj.GetComponent<curtainManager>().init(gameObject, "startDungeon", "Loading ...", Color.black, 1f);
				}
				setTouch(false);
			}
		}
	}

	//ダンジョンへ遷移する
	private void startDungeon() {
		// The string passed to the curtain's init matches this method's name, so renaming one
		// requires renaming the other.
		SceneManager.LoadScene("Dungeon");
	}


	/// <summary>
	/// Touch acceptance and the two next-page indicators always change together, so the indicators
	/// show exactly when a tap will be taken.
	/// </summary>
	private void setTouch(bool istouch) {
		this.istouch = istouch;
		hostnext.SetActive(istouch);
		storynext.SetActive(istouch);
	}

	/// <summary>
	/// Fades the host box in at one alpha unit per second, about one second at any frame rate, then
	/// shows the first host line. It waits again before allowing a tap.
	/// </summary>
	private IEnumerator actionStory0() {
		yield return new WaitForSeconds(gameManager.getWaitTime(1f));
		hostcomment.GetComponent<CanvasGroup>().alpha = 0f;
		float alpha = hostcomment.GetComponent<CanvasGroup>().alpha;
		do {
			alpha += 1f * Time.deltaTime;
			if(alpha > 1f) {
				alpha = 1f;
			}
			hostcomment.GetComponent<CanvasGroup>().alpha = alpha;
			yield return null;
		}while(alpha < 1f);
		hosttext.text = dataManager.findLocalText("hostcomment0");
		yield return new WaitForSeconds(gameManager.getWaitTime(1f));
		setTouch(true);
	}

	/// <summary>
	/// Clears the host text, pauses, then shows the next line. Steps 1 and 2 differ only in the
	/// text key.
	/// </summary>
	private IEnumerator actionStory1() {
		hosttext.text = string.Empty;
		yield return new WaitForSeconds(gameManager.getWaitTime(1f));
		hosttext.text = dataManager.findLocalText("hostcomment1");
		yield return new WaitForSeconds(gameManager.getWaitTime(1f));
		setTouch(true);
	}

	private IEnumerator actionStory2() {
		hosttext.text = string.Empty;
		yield return new WaitForSeconds(gameManager.getWaitTime(1f));
		hosttext.text = dataManager.findLocalText("hostcomment2");
		yield return new WaitForSeconds(gameManager.getWaitTime(1f));
		setTouch(true);
	}

	/// <summary>
	/// Hides the host box, fades in the story box and shows the first story line. It then moves the
	/// camera forward on z at 3 units per second; starting from 0 this takes about 2.9 seconds. The
	/// clamp ends the loop exactly at 8.7, and a camera already at or past 8.7 snaps there in one
	/// frame.
	/// </summary>
	private IEnumerator actionStory3() {
		hostcomment.SetActive(false);
		yield return new WaitForSeconds(gameManager.getWaitTime(1f));

		storycomment.GetComponent<CanvasGroup>().alpha = 0f;
		float alpha = storycomment.GetComponent<CanvasGroup>().alpha;
		do {
			alpha += 1f * Time.deltaTime;
			if(alpha > 1f) {
				alpha = 1f;
			}
			storycomment.GetComponent<CanvasGroup>().alpha = alpha;
			yield return null;
		}while(alpha < 1f);
		storytext.text = dataManager.findLocalText("storycomment0");

		Vector3 pos = cameraobj.transform.position;
		do {
			pos.z += 3f * Time.deltaTime;
			if(pos.z > 8.7f) {
				pos.z = 8.7f;
			}
			cameraobj.transform.position = pos;
			yield return null;
		}while(pos.z < 8.7f);

		setTouch(true);
	}

	private IEnumerator actionStory4() {
		storytext.text = string.Empty;
		yield return new WaitForSeconds(gameManager.getWaitTime(1f));
		storytext.text = dataManager.findLocalText("storycomment1");

		// The loop runs until both the rise to y 150 at 30 units per second and the one-second
		// fade have finished. For example, starting at y 90 the rise takes two seconds and sets
		// the pace.
		zendama.GetComponent<CanvasGroup>().alpha = 0f;
		float alpha = zendama.GetComponent<CanvasGroup>().alpha;
		Vector2 pos = zendama.GetComponent<RectTransform>().anchoredPosition;
		do {
			pos.y += 30f * Time.deltaTime;
			if(pos.y > 150f) {
				pos.y = 150f;
			}
			zendama.GetComponent<RectTransform>().anchoredPosition = pos;
			alpha += 1f * Time.deltaTime;
			if(alpha > 1f) {
				alpha = 1f;
			}
			zendama.GetComponent<CanvasGroup>().alpha = alpha;
			yield return null;
		}while(pos.y < 150f || alpha < 1f);

		setTouch(true);
	}

	private IEnumerator actionStory5() {
		storytext.text = string.Empty;
		yield return new WaitForSeconds(gameManager.getWaitTime(1f));
		storytext.text = dataManager.findLocalText("storycomment2");

		// Slides down and left at 30 units per second on each axis toward (-80, 0) while fading
		// in. Each axis is clamped on its own, so one axis can stop while the other keeps moving.
		akudama.GetComponent<CanvasGroup>().alpha = 0f;
		float alpha = akudama.GetComponent<CanvasGroup>().alpha;
		Vector2 pos = akudama.GetComponent<RectTransform>().anchoredPosition;
		do {
			pos.y -= 30f * Time.deltaTime;
			pos.x -= 30f * Time.deltaTime;
			if(pos.y < 0f) {
				pos.y = 0f;
			}
			if(pos.x < -80f) {
				pos.x = -80f;
			}
			akudama.GetComponent<RectTransform>().anchoredPosition = pos;
			alpha += 1f * Time.deltaTime;
			if(alpha > 1f) {
				alpha = 1f;
			}
			akudama.GetComponent<CanvasGroup>().alpha = alpha;
			yield return null;
		}while(pos.y > 0f || pos.x > -80f || alpha < 1f);

		setTouch(true);
	}

	private IEnumerator actionStory6() {
		storytext.text = string.Empty;
		yield return new WaitForSeconds(gameManager.getWaitTime(1f));
		storytext.text = dataManager.findLocalText("storycomment3");

		// Mirrors the previous step, moving down and right toward (80, 0).
		hiyorimi.GetComponent<CanvasGroup>().alpha = 0f;
		float alpha = hiyorimi.GetComponent<CanvasGroup>().alpha;
		Vector2 pos = hiyorimi.GetComponent<RectTransform>().anchoredPosition;
		do {
			pos.y -= 30f * Time.deltaTime;
			pos.x += 30f * Time.deltaTime;
			if(pos.y < 0f) {
				pos.y = 0f;
			}
			if(pos.x > 80f) {
				pos.x = 80f;
			}
			hiyorimi.GetComponent<RectTransform>().anchoredPosition = pos;
			alpha += 1f * Time.deltaTime;
			if(alpha > 1f) {
				alpha = 1f;
			}
			hiyorimi.GetComponent<CanvasGroup>().alpha = alpha;
			yield return null;
		}while(pos.y > 0f || pos.x < 80f || alpha < 1f);

		setTouch(true);
	}

	/// <summary>
	/// Text-only step with no animation; touch returns as soon as the line appears.
	/// </summary>
	private IEnumerator actionStory7() {
		storytext.text = string.Empty;
		yield return new WaitForSeconds(gameManager.getWaitTime(1f));
		storytext.text = dataManager.findLocalText("storycomment4");
		setTouch(true);
	}

	private IEnumerator actionStory8() {
		storytext.text = string.Empty;
		yield return new WaitForSeconds(gameManager.getWaitTime(1f));
		storytext.text = dataManager.findLocalText("storycomment5");
		setTouch(true);
	}

	/// <summary>
	/// Fades in the hero image before its line appears. This is the last step, and the next tap
	/// creates the curtain.
	/// </summary>
	private IEnumerator actionStory9() {
		storytext.text = string.Empty;
		yield return new WaitForSeconds(gameManager.getWaitTime(1f));
		hero.GetComponent<CanvasGroup>().alpha = 0f;
		float alpha = hero.GetComponent<CanvasGroup>().alpha;
		do {
			alpha += 1f * Time.deltaTime;
			if(alpha > 1f) {
				alpha = 1f;
			}
			hero.GetComponent<CanvasGroup>().alpha = alpha;
			yield return null;
		}while(alpha < 1f);
		storytext.text = dataManager.findLocalText("storycomment6");
		setTouch(true);
	}
}
