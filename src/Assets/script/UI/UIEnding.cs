/*
 * Runs the ending sequence: a coroutine started on load waits, shows the roll, waits again,
 * scrolls it up until its anchored y reaches 1500, then shows the button, whose handler saves and
 * loads the Title scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIEnding : MonoBehaviour
{
    [SerializeField] private GameObject Cong;
    [SerializeField] private GameObject Roll;
    [SerializeField] private GameObject button;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(startRoll());
    }

    // Update is called once per frame
    void Update()
    {

    }

    private IEnumerator startRoll()
    {
        yield return new WaitForSeconds(gameManager.getWaitTime(2f));
        Roll.SetActive(true);
        yield return new WaitForSeconds(gameManager.getWaitTime(2f));

        Vector3 pos = new Vector3();
        do
        {
            yield return new WaitForSeconds(0.01f);
            pos = Roll.GetComponent<RectTransform>().anchoredPosition;
            // Scaled by frame time to about 50 units per second, so from y 0 the roll takes about
            // 30 seconds.
            pos.y += 50f * Time.deltaTime;
            Roll.GetComponent<RectTransform>().anchoredPosition = pos;
        } while (pos.y < 1500f);

        button.SetActive(true);
    }

    public void buttonfinish()
    {
        gameManager.saveAuto();
        SceneManager.LoadScene("Title");
    }

}
