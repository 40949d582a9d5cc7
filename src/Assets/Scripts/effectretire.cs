///======================================
/// リタイアエフェクトマネージャ
///======================================
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class effectretire : MonoBehaviour {
    private GameObject callobj;

    [SerializeField] private Image backobj;
    [SerializeField] private GameObject burstobj;
    [SerializeField] private Image imageobj;

    /// <summary>
    /// The sequence only plays once init is called, and callobj must carry a UITalk component for
    /// the final step.
    /// </summary>
    public void init(GameObject callobj)
    {
        this.callobj = callobj;

        StartCoroutine(show());
    }
    /// <summary>
    /// Start
    /// </summary>
    void Start () {
	}

    /// <summary>
    /// Update
    /// </summary>
    void Update () {
	}

    private IEnumerator show()
    {
        // Each step adds one frame's deltaTime to alpha but waits 0.05 s between steps. At 60 fps
        // that is about 60 steps, or roughly 3 s, to go from alpha 0 to 1.
        bool isfinish = false;
        do
        {
            Color basecolor = backobj.color;
            basecolor.a += Time.deltaTime;
            if (basecolor.a >= 1.0f)
            {
                basecolor.a = 1.0f;
                isfinish = true;
            }
            backobj.color = basecolor;
            yield return new WaitForSeconds(0.05f);
        } while (isfinish == false);

        // The image fades only after the background has reached full alpha.
        isfinish = false;
        do
        {
            Color basecolor = imageobj.color;
            basecolor.a += Time.deltaTime;
            if (basecolor.a >= 1.0f)
            {
                basecolor.a = 1.0f;
                isfinish = true;
            }
            imageobj.color = basecolor;
            yield return new WaitForSeconds(0.05f);
        } while (isfinish == false);

        // These waits are plain seconds, not passed through getWaitTime.
        yield return new WaitForSeconds(1f);
        //音
        soundManager.playSE("levelup");
        burstobj.SetActive(true);
        yield return new WaitForSeconds(2f);
        // Hands control back to the caller's UITalk; this object is not destroyed here.
        callobj.GetComponent<UITalk>().actionReset();
    }
}
