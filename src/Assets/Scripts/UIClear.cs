/*
 * Plays the dungeon clear dialog. init fills the dungeon name, the clear message and the reward
 * item, then startclear reveals three text rows with sounds, fades the background out and finally
 * shows the button. Pressing the button hides it, plays the delete animation, lowers
 * dungeonManager's killedcharnum after one scaled second and destroys the dialog two scaled
 * seconds later. Escape, when no dialog is open, asks the object named CloseManager to close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UIのクリアダイアログを管理するクラス
/// 
/// </summary>
public class UIClear : MonoBehaviour
{
    /// <summary>
    /// 表示アニメ
    /// </summary>
    [SerializeField]
    private Animator ani;

    /// <summary>
    /// 背景画像
    /// </summary>
    [SerializeField]
    private Image backimage;

    /// <summary>
    /// ボタンオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject buttonobj;

    /// <summary>
    /// テキスト１
    /// </summary>
    [SerializeField]
    private GameObject textobj0;

    /// <summary>
    /// テキスト２
    /// </summary>
    [SerializeField]
    private GameObject textobj1;

    /// <summary>
    /// テキスト３
    /// </summary>
    [SerializeField]
    private GameObject textobj2;

    /// <summary>
    /// ダンジョン名テキスト
    /// </summary>
    [SerializeField]
    private Text text0;

    /// <summary>
    /// テキスト1
    /// </summary>
    [SerializeField]
    private Text text1;

    /// <summary>
    /// テキスト2：アイテム名
    /// </summary>
    [SerializeField]
    private Text text2;

    /// <summary>
    /// テキスト3：アイテムアイコン
    /// </summary>
    [SerializeField]
    private Image icon;

    /// <summary>
    /// 初回フレーム更新直前に実行
    /// </summary>
    void Start()
    {
    }

    /// <summary>
    /// 毎フレーム実行する処理
    /// </summary>
    private void Update()
    {
        //ダイアログが開いているときは反応しない
        if (Input.GetKeyDown(KeyCode.Escape) && gameManager.dialog == null)
        {
            // Escape goes to CloseManager when one exists; if none is found, the key is ignored.
            GameObject closemanager = GameObject.Find("CloseManager");
            if(closemanager != null)
            {
                closemanager.GetComponent<closeManager>().close();
            }
            return;
        }
    }

    /// <summary>
    /// クリアダイアログを表示する
    /// </summary>
    /// <param name="dungeondata"></param>
    /// <param name="itemdata"></param>
    public void init(DungeonData dungeondata, ItemData itemdata)
    {
        text0.text = dungeondata.getName();
        text1.text = dataManager.findLocalText("cleartext0") + dataManager.findLocalText("cleartext1");
        // Without an item, a localized fallback text is shown and the icon keeps its current
        // sprite.
        if (itemdata == null)
        {
            text2.text = dataManager.findLocalText("cleartext2");
        }
        else
        {            
            text2.text = itemdata.getName();
            icon.sprite = itemdata.getIcon();
        }
        StartCoroutine(startclear());
    }

    /// <summary>
    /// ボタンクリック時の処理
    /// </summary>
    public void button()
    {
        // The button is hidden before startDelete begins, so it cannot be pressed again during the
        // exit sequence.
        buttonobj.SetActive(false);
        StartCoroutine(startDelete());
    }

    private IEnumerator startDelete()
    {
        ani.Play("UIClear_delete");
        yield return new WaitForSeconds(gameManager.getWaitTime(1.0f));
        // killedcharnum is lowered only after the delete animation has run for one scaled second.
        gameManager.mainManager.GetComponent<dungeonManager>().killedcharnum--;
        yield return new WaitForSeconds(gameManager.getWaitTime(2.0f));
        Destroy(gameObject);
    }

    private IEnumerator startclear()
    {
        yield return new WaitForSeconds(gameManager.getWaitTime(2.0f));

        textobj0.SetActive(true);
        soundManager.playSE("get");
        yield return new WaitForSeconds(gameManager.getWaitTime(0.5f));
        textobj1.SetActive(true);
        soundManager.playSE("get");
        yield return new WaitForSeconds(gameManager.getWaitTime(0.5f));
        textobj2.SetActive(true);
        soundManager.playSE("equip");

        // Alpha drops by 0.1 every 0.1 scaled seconds until it is no longer above 0, so from 1.0
        // this takes about ten steps. The do-while lowers alpha at least once, even if it is
        // already 0.
        do
        {
            yield return new WaitForSeconds(gameManager.getWaitTime(0.1f));
            Color clr = backimage.color;
            clr.a -= 0.1f;
            backimage.color = clr;
        } while (backimage.color.a > 0);

        // The button appears only after the fade has finished.
        buttonobj.SetActive(true);
    }
}
