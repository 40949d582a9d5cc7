/*
 * Plays the ending sequence: it starts the ending music, fades in the congratulation panel, then
 * shows one role and staff pair at a time, and finally lets a click return to the Title scene.
 * Each coroutine starts the next one when it finishes, in the order showCong, showRole (once per
 * pair), then showHost. The shared istouch flag links the coroutines to Update: clicks are read
 * only after showHost sets it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class endingManager : MonoBehaviour
{
    [SerializeField] private GameObject fallobj;
    [SerializeField] private GameObject congobj;
    [SerializeField] private GameObject roleobj;
    [SerializeField] private GameObject nameobj;
    [SerializeField] private Text roletext;
    [SerializeField] private Text nametext;
    /// <summary>
    /// role and staff are parallel arrays, and only role.Length bounds the index, so staff needs at
    /// least as many entries.
    /// </summary>
    [SerializeField] private string[] role;
    [SerializeField] private string[] staff;

    /// <summary>
    /// Only showHost sets this flag, so clicks before the credits end are ignored.
    /// </summary>
    private bool istouch ;
    private int roleno;

    void Start()
    {
        soundManager.playBGM("Ending");
        roleno = 0;
        istouch = false;
        StartCoroutine(showCong());
    }

    void Update()
    {
        //押すと終了
        if (istouch == true)
        {
            if (Input.GetMouseButtonDown(0))
            {
                SceneManager.LoadScene("Title");
            }
        }
    }

    private IEnumerator showCong()
    {
        yield return new WaitForSeconds(gameManager.getWaitTime(1f));
        // Alpha restarts from 0 and gains deltaTime each frame, so the fade takes about 1 s. The
        // clamp to 1 makes the loop end exactly.
        congobj.GetComponent<CanvasGroup>().alpha = 0f;
        float alpha = congobj.GetComponent<CanvasGroup>().alpha;
        do
        {
            alpha += 1 * Time.deltaTime;
            if (alpha > 1)
            {
                alpha = 1;
            }
            congobj.GetComponent<CanvasGroup>().alpha = alpha;
            yield return null;
        } while (alpha < 1);

        yield return new WaitForSeconds(gameManager.getWaitTime(3f));
        congobj.SetActive(false);
        StartCoroutine(showRole());
    }

    private IEnumerator showRole()
    {
        // Each pass shows one pair and then starts a fresh showRole. With three roles, passes show
        // indexes 0, 1 and 2, and the fourth call goes to showHost. An empty role array goes
        // straight to showHost.
        if (role.Length > roleno)
        {
            roletext.text = role[roleno];
            nametext.text = staff[roleno];
            roleno++;
            roleobj.GetComponent<CanvasGroup>().alpha = 0f;
            nameobj.GetComponent<CanvasGroup>().alpha = 0f;
            yield return new WaitForSeconds(gameManager.getWaitTime(1.0f));

            roleobj.GetComponent<CanvasGroup>().alpha = 1f;
            yield return new WaitForSeconds(gameManager.getWaitTime(2.0f));
            Instantiate(fallobj);

            // This reads back the 0 set above, so the name fades in over about 1 s after the role
            // appears.
            float alpha = nameobj.GetComponent<CanvasGroup>().alpha;
            do
            {
                alpha += 1 * Time.deltaTime;
                if (alpha > 1)
                {
                    alpha = 1;
                }
                nameobj.GetComponent<CanvasGroup>().alpha = alpha;
                yield return null;
            } while (alpha < 1);
            yield return new WaitForSeconds(gameManager.getWaitTime(3.0f));
            StartCoroutine(showRole());
        }
        else
        {
            StartCoroutine(showHost());
        }
    }

    private IEnumerator showHost()
    {
        istouch = true;
        // Spawns five fallobj every 5 s (passed through getWaitTime) until a click loads the Title
        // scene.
        while (true)
        {
            yield return new WaitForSeconds(gameManager.getWaitTime(5f));
            for (int loop = 0; loop < 5; loop++)
            {
                Instantiate(fallobj);
            }
        }
    }
}
