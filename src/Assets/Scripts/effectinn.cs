///======================================
/// 帰還エフェクトマネージャ
///======================================
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class effectinn : MonoBehaviour {

    [SerializeField] private GameObject[] obj;
    [SerializeField] private Image[] image;
    [SerializeField] private GameObject bar;

    /// <summary>
    /// Start
    /// </summary>
    void Start () {
        StartCoroutine(showChar());
    }

    /// <summary>
    /// Activates obj elements in array order, waiting 0.5 s passed through getWaitTime after each
    /// one. Five objects therefore take about 2.5 s of waits, and the coroutine ends after the last
    /// wait.
    /// </summary>
    private IEnumerator showChar()
    {
        for (int loop = 0; loop < obj.Length; loop++)
        {
            obj[loop].SetActive(true);
            yield return new WaitForSeconds(gameManager.getWaitTime(0.5f));
        }
    }

    /// <summary>
    /// Update
    /// </summary>
    void Update () {
    }
}
