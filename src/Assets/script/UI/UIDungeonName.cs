/*
 * Shows a dungeon's name banner with a star rating, then hands control back to the player UI. init
 * fills the texts, starts the banner animation and starts a delayed close. A click or Escape
 * closes early by the same steps: spawn UIPlayer, pass on the dungeon comment if it is non-empty,
 * and destroy this object. init must run before the first click, because Update reads dungeondata.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIDungeonName : MonoBehaviour
{
    [SerializeField] private Text dname;
    [SerializeField] private Text info;
    [SerializeField] private Text star;
    [SerializeField] private Animator ani;
    private DungeonData dungeondata;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Skips the wait; destroying the object also stops the pending startdelete coroutine, so
        // the hand-off runs only once.
        if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Escape))
        {
            Instantiate(gameManager.mainManager.GetComponent<dungeonManager>().UIPlayer);
            if (dungeondata.comment != string.Empty)
            {
                gameManager.mainManager.GetComponent<dungeonManager>().setcomment(dungeondata.comment, 1);
            }
            Destroy(this.gameObject);
            return;
        }
    }

    public void init(DungeonData dungeondata)
    {
        this.dungeondata = dungeondata;
        dname.text = dungeondata.getName();
        star.text = string.Empty;
        int starnum = dungeondata.showlv;
        int round = 0;
        // Each full step of 5 above five moves to the next colour tier, e.g. showlv 12 gives 2
        // stars in tier 2 (red), and showlv 10 gives 5 stars in tier 1 (orange), since the test is
        // strictly greater than 5.
        while (starnum > 5)
        {
            starnum -= 5;
            round += 1;
        }
        for (int i = 0; i < starnum; i++)
        {
            star.text += "★";
        }
        // A tier above 3 keeps whatever colour the Text already had.
        if (round == 0) star.color = new Color(1.0f, 1.0f, 0.0f);
        if (round == 1) star.color = new Color(1.0f, 0.5f, 0.0f);
        if (round == 2) star.color = new Color(1.0f, 0.0f, 0.0f);
        if (round == 3) star.color = new Color(1.0f, 0.0f, 1.0f);
        ani.enabled = true;
        StartCoroutine(startdelete());
    }

    private IEnumerator startdelete()
    {
        // The 3-second base delay is passed through gameManager.getWaitTime before waiting.
        yield return new WaitForSeconds(gameManager.getWaitTime(3f));
        Instantiate(gameManager.mainManager.GetComponent<dungeonManager>().UIPlayer);
        if (dungeondata.comment != string.Empty)
        {
            gameManager.mainManager.GetComponent<dungeonManager>().setcomment(dungeondata.comment, 1);
        }
        Destroy(gameObject);
    }
}
