/*
 * Asks for confirmation before quitting the app and toggles the debug log panel after repeated
 * taps. buttonLog counts taps, and the first tap of a run starts resetcallcheat, which clears the
 * counter after a wait, so the sixth tap must land inside that window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class closeManager : MonoBehaviour
{
    private int callcheat;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void close()
    {
        //ゲーム終了
        GameObject littleDialog = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
        // The dialog gets this GameObject and the method name closeAppli, the private method below
        // that calls Application.Quit.
        littleDialog.GetComponent<UIDialog>().init("YESNO", string.Empty, dataManager.findLocalText("appclose"), gameObject, "closeAppli");
        littleDialog.name = "CloseDialog";
    }

    private void closeAppli()
    {
        Application.Quit();
    }

    public void buttonLog()
    {
        if (callcheat == 0)
        {
            StartCoroutine(resetcallcheat());
        }
        callcheat++;
        // The sixth tap flips islog and the panel together, then clears the counter so the next
        // tap opens a new timed window.
        if (callcheat > 5)
        {
            //ログ表示
            if (gameManager.islog)
            {
                gameManager.UIDebug.SetActive(false);
                gameManager.islog = false;
            }
            else
            {
                gameManager.UIDebug.SetActive(true);
                gameManager.islog = true;
            }
            callcheat = 0;
        }
    }

    private IEnumerator resetcallcheat()
    {
        yield return new WaitForSeconds(gameManager.getWaitTime(3f));
        if (callcheat > 0)
        {
            callcheat = 0;
        }
    }
}
