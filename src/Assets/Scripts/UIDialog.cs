/*
 * Provides a modal dialog that other screens create from a prefab and set up through init. init
 * registers the dialog in gameManager.dialog, picks the layout from mode ("OKONLY", "YESNO" or
 * "ITEM"), and stores a target object and method names. yes and no either close the dialog with a
 * sound or call the named method on the target through SendMessage. ITEM dialogs ignore clicks
 * until touchwait sets istouch, and then any click or Escape closes them, replaying the BGM if
 * requested. In other modes Escape acts as No.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ダイアログUI
/// </summary>
public class UIDialog : MonoBehaviour
{
    [SerializeField]
    private Text title;
    [SerializeField]
    private Text info;
    [SerializeField]
    private GameObject Dialog;
    [SerializeField]
    private GameObject Getitem;
    [SerializeField]
    private GameObject buttonOk;
    [SerializeField]
    private GameObject buttonYes;
    [SerializeField]
    private GameObject buttonNo;

    /// <summary>
    /// The target of SendMessage; it must be set whenever send_yes or send_no is not empty.
    /// </summary>
    private GameObject obj;
    private string send_yes;
    private string send_no;

    // アイテム取得用
    [SerializeField]
    private Text getinfo1;
    [SerializeField]
    private Text getinfo2;
    [SerializeField]
    private Image image;

    [SerializeField]
    private GameObject DialogObj;

    // デフォルトのダイアログを別のものに切り替えるために利用する
    private string mode;

    // 取得ダイアログで当たり判定を持たせるまでのタイマー
    private bool istouch;

    // この画面表示時に音楽を再開するかどうか
    private bool isreplay;

    private void Start()
    {

    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="mode">OKONLY</param>
    /// <param name="title"></param>
    /// <param name="info"></param>
    public void init(string mode ,string title , string info , GameObject obj = null
                                  , string send_yes = "", string send_no = ""
                                  , ItemData itemdata = null, bool isreplay=true)
    {
        // Registering here lets other screens' Update methods skip their own Escape handling while
        // this dialog exists.
        gameManager.dialog = gameObject;
        this.mode = mode;
        istouch = false;
        this.isreplay = isreplay;
        
        // OKONLY keeps only the Ok button, and YESNO keeps only Yes and No; the buttons left
        // active keep their prefab state.
        if (mode == "OKONLY")
        {
            Dialog.SetActive(true);

            buttonYes.SetActive(false);
            buttonNo.SetActive(false);

            this.title.text = title;
            this.info.text = info;
        }
        else if (mode == "YESNO")
        {
            Dialog.SetActive(true);

            buttonOk.SetActive(false);

            this.title.text = title;
            this.info.text = info;
        }
        else if (mode == "ITEM")
        {
            Getitem.SetActive(true);

            buttonYes.SetActive(false);
            buttonNo.SetActive(false);
            buttonOk.SetActive(false);

            string txt1 = dataManager.findLocalText("get1");
            string txt2 = dataManager.findLocalText("get2");

            // Without a get1 text, the item name goes on the first line; with one, get1 leads and
            // the name is placed before get2 on the second line.
            if (itemdata!=null)
            {
                // デフォルト
                if (txt1 == string.Empty)
                {
                    getinfo1.text = "「" + itemdata.getName() + "」";
                    getinfo2.text = txt2;
                    image.sprite = itemdata.getIcon();
                }
                // 言語が設定されていたら、優先的に使う
                else
                {
                    getinfo1.text = txt1;
                    getinfo2.text = "「" + itemdata.getName() + "」" + txt2;
                    image.sprite = itemdata.getIcon();
                }
            }

            StartCoroutine(touchwait());
        }
        else
        {
            // An unknown mode activates neither panel, but the target and method names below are
            // still stored.
            Debug.Log("ダイアログエラー: " + mode);
        }

        // Stored after the branches, so every mode keeps the same callback settings.
        this.obj = obj;
        this.send_yes = send_yes;
        this.send_no = send_no;
    }

    /// <summary>
    ///  ダイアログの大きさを指定する
    /// </summary>
    public void setSize(Vector2 size)
    {
        DialogObj.GetComponent<RectTransform>().sizeDelta = size;
    }

    private void Update()
    {
        if(Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Escape))
        {
            if(mode == "ITEM")
            {
                // Before touchwait completes, a click or Escape on an ITEM dialog does nothing at
                // all.
                if (istouch)
                {
                    if(isreplay)
                    {
                        soundManager.replayBGM();
                    }
                    Destroy(gameObject);
                    return;
                }
            }
        }

        // In OKONLY and YESNO, Escape goes through no(), so with no target the dialog closes with
        // the cancel sound.
        if (Input.GetKeyDown(KeyCode.Escape) && mode != "ITEM")
        {
            no();
        }
    }

    /// <summary>
    /// アイテム取得ダイアログのみ利用、
    /// タップはダイアログ表示後少しの間反応しないようになっている
    /// </summary>
    private IEnumerator touchwait()
    {
        // The delay length comes from gameManager.getWaitTime with a base of 1 second.
        yield return new WaitForSeconds(gameManager.getWaitTime(1f));
        istouch = true;
    }

    public void action_yes()
    {
        // SendMessage also reaches private methods, which is how actionUpload and actionDownload
        // in UICloud get called.
        obj.SendMessage(send_yes);
        Destroy(gameObject);
    }

    public void action_no()
    {
        obj.SendMessage(send_no);
        Destroy(gameObject);
    }

    public void yes()
    {
        // 送り先が設定されていない時はボタンサウンドが鳴り消えるだけ
        if(send_yes == string.Empty)
        {
            soundManager.playSE("click");
            Destroy(this.gameObject);
        }

        // 送り先が設定されているときはそっちに飛ばす
        else
        {
            action_yes();
        }
    }

    public void no()
    {
        // 送り先が設定されていないときはキャンセル音が鳴って消えるだけ
        if(send_no == string.Empty)
        {
            soundManager.playSE("cancel");
            Destroy(gameObject);
        }

        // 送り先が設定されているときはそっちに飛ばす
        else
        {
            action_no();
        }
    }
}
