/*
 * Fades a UI curtain image to opaque, then shows a loading caption and calls a named method on a
 * caller object via SendMessage. init stores the target, method name, color and duration and
 * raises the flag Update polls; an empty method name skips the call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class curtainManager : MonoBehaviour
{
    [SerializeField]
    GameObject obj;
    [SerializeField]
    GameObject loadingtext;
    [SerializeField]
    Image curtainimage;

    GameObject callobj;
    string send;
    bool iscurtain;
    float speed;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (iscurtain)
        {
            Color basecolor = curtainimage.color;
            // Reaching full alpha below only clamps and shows the text, so the message goes out
            // the next frame.
            if (basecolor.a >= 1)
            {
                iscurtain = false;
                if (send != string.Empty)
                {
                    callobj.SendMessage(send);
                }
            }
            else
            {
                // With speed 2 at 60 fps, alpha grows about 0.008 per frame, reaching 1 after
                // about 2 seconds.
                basecolor.a += Time.deltaTime / speed;
                if (basecolor.a >= 1)
                {
                    basecolor.a = 1;
                    loadingtext.SetActive(true);
                }
                curtainimage.color = basecolor;
            }
        }
    }

    public void init(GameObject callobj, string send, string comment, Color cl, float waittime = 1f)
    {
        this.callobj = callobj;
        this.send = send;
        loadingtext.GetComponent<Text>().text = comment;

        // Zero alpha makes each fade start transparent, whatever alpha the caller passed.
        cl.a = 0;
        curtainimage.color = cl;

        this.speed = waittime;

        iscurtain = true;
    }


    //=====================================================================
    IEnumerator setCurtain()
    {
        Color basecolor = curtainimage.color;
        do
        {
            basecolor.a += 0.05f;
            if (basecolor.a > 1)
            {
                basecolor.a = 1;
            }
            curtainimage.color = basecolor;

            // Twenty 0.05 steps, each waiting speed/20 seconds, also take about speed seconds.
            yield return new WaitForSeconds(speed / 20);
        } while (basecolor.a < 1);

        loadingtext.SetActive(true);

        yield return null;

        if (send != string.Empty)
        {
            callobj.SendMessage(send);
        }
    }

    IEnumerator sendMethod()
    {
        yield return null;

        if (send != string.Empty)
        {
            callobj.SendMessage(send);
        }
    }

}
