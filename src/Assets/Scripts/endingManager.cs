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
    [SerializeField] private string[] role;
    [SerializeField] private string[] staff;

    private bool istouch ;
    private int num;

    void Start()
    {
        soundManager.playBGM("Ending");
        num = 0;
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
        congobj.GetComponent<CanvasGroup>().alpha = 0f;
        float a = congobj.GetComponent<CanvasGroup>().alpha;
        do
        {
            a += 1 * Time.deltaTime;
            if (a > 1)
            {
                a = 1;
            }
            congobj.GetComponent<CanvasGroup>().alpha = a;
            yield return null;
        } while (a < 1);

        yield return new WaitForSeconds(gameManager.getWaitTime(3f));
        congobj.SetActive(false);
        StartCoroutine(showRole());
    }

    private IEnumerator showRole()
    {
        if (role.Length > num)
        {
            roletext.text = role[num];
            nametext.text = staff[num];
            num++;
            roleobj.GetComponent<CanvasGroup>().alpha = 0f;
            nameobj.GetComponent<CanvasGroup>().alpha = 0f;
            yield return new WaitForSeconds(gameManager.getWaitTime(1.0f));

            roleobj.GetComponent<CanvasGroup>().alpha = 1f;
            yield return new WaitForSeconds(gameManager.getWaitTime(2.0f));
            Instantiate(fallobj);

            float a = nameobj.GetComponent<CanvasGroup>().alpha;
            do
            {
                a += 1 * Time.deltaTime;
                if (a > 1)
                {
                    a = 1;
                }
                nameobj.GetComponent<CanvasGroup>().alpha = a;
                yield return null;
            } while (a < 1);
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
