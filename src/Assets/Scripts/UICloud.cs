/*
 * Runs the cloud panel, which has a select screen, an ID registration screen, a bug report screen
 * and a backup screen. The mode string records which screen is showing, and back() uses it to step
 * back or to close the panel. The three coroutines post a WWWForm with the access code, a MODE
 * value and the stored credentials, then act on the reply text. A reply containing "ERROR" is
 * shown as a localized key, known success words update saved data, and any other reply is shown
 * raw under ERROR99. Upload and download first ask for confirmation through a YESNO UIDialog,
 * which calls actionUpload or actionDownload on this object by name.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class UICloud : MonoBehaviour
{
    [SerializeField]
    private GameObject GroupSelect; // 選択画面オブジェクト
    [SerializeField]
    private GameObject GroupID; // ID 管理画面オブジェクト
    [SerializeField]
    private GameObject GroupReport; // バグ報告画面オブジェクト
    [SerializeField]
    private GameObject GroupBackup; // バックアップ管理画面オブジェクト

    /// <summary>
    /// One of "NOID", "SELECT", "ID", "REPORT" or "BACKUP"; button1-3 and back() keep it in step
    /// with which group is active.
    /// </summary>
    private string mode;

    public GameObject button_download;

    [Header("＜サーバーへのアクセスコード＞")]
    [SerializeField]
    private string ACCESSPASS; // サーバーへのアクセスコード
    [Header("＜ゲームID＞")]
    [SerializeField]
    private string GAMEID; // ゲームID
    [Header("＜ゲームデータが保存されているPlayerPrefsのID＞")]
    [SerializeField]
    private string PLAYDATAID; // ゲームデータが保存されているID

    [Header("＜UI系操作＞")]
    [SerializeField]
    private InputField username; //初回ユーザー設定用：名前入力UI
    [SerializeField]
    private InputField pass; //初回ユーザー設定用：パス入力UI
    [SerializeField]
    private InputField address; //初回ユーザー設定用：メールアドレス入力UI
    [SerializeField]
    private InputField memo; //バグ報告用：メモ入力UI
    [SerializeField]
    private GameObject connecting; // 通信中の表示

    private void Start()
    {
        // ユーザーID未設定の場合
        if (gameManager.systemData.userid == null)
        {
            // IDがないので新規作成を行う
            {
                // With no stored user ID, the player is told to register, and the panel opens
                // straight on the ID screen.
                GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
                dialog.GetComponent<UIDialog>().init("OKONLY", dataManager.findLocalText("needresistid_cap")
                                                             , dataManager.findLocalText("needresistid")
                                                             , null
                                                             , string.Empty, string.Empty);
            }

            // "NOID" makes back() close the whole panel, because there is no select screen to
            // return to yet.
            mode = "NOID";
            GroupID.SetActive(true);
        }
        else
        {
            // The stored userid is the address entered at registration (see startResistID), so it
            // refills the address field rather than the name field.
            if (gameManager.systemData.username != null)
            {
                username.text = gameManager.systemData.username;
            }
            if (gameManager.systemData.userid != null)
            {
                address.text = gameManager.systemData.userid;
            }
            if (gameManager.systemData.userpass != null)
            {
                pass.text = gameManager.systemData.userpass;
            }

            mode = "SELECT";
            GroupSelect.SetActive(true);
        }

        // The download button is shown only when gameManager.downloaddata is set; otherwise it
        // keeps its scene state.
        if (gameManager.downloaddata)
        {
            button_download.SetActive(true);
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // UIDialog.init stores itself in gameManager.dialog, so while a dialog is open Escape
            // is left to the dialog and does not also close this screen.
            if (gameManager.dialog == null)
            {
                back();
            }
        }
    }

    public void button1()
    {
        soundManager.playSE("click");

        // ID管理
        mode = "ID";
        GroupSelect.SetActive(false);
        GroupID.SetActive(true);
    }

    public void button2()
    {
        soundManager.playSE("click");

        // バグ報告
        mode = "REPORT";
        GroupSelect.SetActive(false);
        GroupReport.SetActive(true);
    }

    public void button3()
    {
        soundManager.playSE("click");

        // バックアップ管理
        mode = "BACKUP";
        GroupSelect.SetActive(false);
        GroupBackup.SetActive(true);
    }

    public void back()
    {
        soundManager.playSE("cancel");

        // At the top level, back re-enables the title UI and removes this panel; from a sub-screen
        // it only swaps back to the select group.
        if (mode == "NOID" || mode == "SELECT")
        {
            gameManager.mainManager.GetComponent<titleManager>().UITitleObj.SetActive(true);
            gameManager.deleteUI(gameObject);
        }
        else if (mode == "ID")
        {
            mode = "SELECT";
            GroupSelect.SetActive(true);
            GroupID.SetActive(false);
        }
        else if (mode == "REPORT")
        {
            mode = "SELECT";
            GroupSelect.SetActive(true);
            GroupReport.SetActive(false);
        }
        else if (mode == "BACKUP")
        {
            mode = "SELECT";
            GroupSelect.SetActive(true);
            GroupBackup.SetActive(false);
        }
    }

    #region ユーザーID管理
    public void resistID()
    {
        soundManager.playSE("click");
        // The connecting indicator is shown here and is hidden by the coroutine once the request
        // finishes.
        connecting.SetActive(true);

        StartCoroutine(startResistID());
    }

    private IEnumerator startResistID()
    {
        // Sends MODE=RESIST with the typed name, address and password; the reply is one of the
        // status words checked below.
        string path = "https://cloud.example/datamanager/UserID.php?";
        WWWForm form = new WWWForm();
        form.AddField("ACCESSPASS", ACCESSPASS);
        form.AddField("MODE", "RESIST");
        form.AddField("NAME", username.text);
        form.AddField("ADDRESS", address.text);
        form.AddField("PASS", pass.text);
        WWW www = new WWW(path, form);
        using (www)
        {
            yield return www;
            // On a transport error only the log is written and the indicator is hidden, and no
            // dialog is shown to the player.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("www Error:" + www.error);
                connecting.SetActive(false);
                yield break;
            }

            // This is a substring test and comes first, so any reply containing "ERROR" lands
            // here, and the whole reply text is used as the localization key.
            if (www.text.IndexOf("ERROR") > -1)
            {
                soundManager.playSE("error");
                GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
                dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty
                                                             , dataManager.findLocalText(www.text)
                                                             , null
                                                             , string.Empty, string.Empty);
            }
            else if (www.text == "NEWRESIST" || www.text == "RERESISTED")
            {
                soundManager.playSE("equip");
                GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
                dialog.GetComponent<UIDialog>().init("OKONLY", dataManager.findLocalText("checkmail_cap")
                                                             , dataManager.findLocalText("checkmail")
                                                             , null
                                                             , string.Empty, string.Empty);

                // 登録に成功したのでこの情報を記録する
                gameManager.systemData.userid = address.text;
                gameManager.systemData.userpass = pass.text;
                dataManager.SaveSystemdata();
            }
            else if (www.text == "RESISTED")
            {
                soundManager.playSE("equip");
                GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
                dialog.GetComponent<UIDialog>().init("OKONLY", dataManager.findLocalText("resistedid_cap")
                                                             , dataManager.findLocalText("resistedid")
                                                             , null
                                                             , string.Empty, string.Empty);

                // 登録に成功したのでこの情報を記録する
                gameManager.systemData.username = username.text;
                // Only this reply also stores the name; the saved userid is what Start checks to
                // decide between the NOID and SELECT screens.
                gameManager.systemData.userid = address.text;
                gameManager.systemData.userpass = pass.text;
                dataManager.SaveSystemdata();

                // Setting "ID" means back() now returns to the select screen instead of closing,
                // even when the panel was opened in NOID mode.
                mode = "ID";
            }
            else
            {
                soundManager.playSE("error");
                GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
                dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty
                                                             , "ERROR99\n" + www.text
                                                             , null
                                                             , string.Empty, string.Empty);
                // Unrecognised replies are shown raw with an ERROR99 prefix and also logged.
                Debug.Log(www.text);
            }
        }

        connecting.SetActive(false);
    }
    #endregion

    #region バグ報告
    public void bugreport()
    {
        // An empty memo is rejected before any network call, so the indicator is never shown in
        // that case.
        if (memo.text == string.Empty)
        {
            soundManager.playSE("error");
            GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
            dialog.GetComponent<UIDialog>().init("OKONLY", dataManager.findLocalText("needmemo_cap")
                                                             , dataManager.findLocalText("needmemo")
                                                             , null
                                                             , string.Empty, string.Empty);
            return;
        }
        else
        {
            soundManager.playSE("click");
            connecting.SetActive(true);

            // Reports go through the same upload coroutine as backups, so they also carry the
            // stored play data along with the memo.
            StartCoroutine(startUpload("REPORT", "TacticsRPG_Report"));
        }
    }
    #endregion

    #region バックアップ管理
    public void upload()
    {
        // プレイデータが保存されてるか確認する
        string playtext = PlayerPrefs.GetString(PLAYDATAID);
        // PlayerPrefs.GetString returns an empty string for a missing key, so this rejects both a
        // missing and an empty save.
        if (playtext == string.Empty || playtext == null)
        {
            soundManager.playSE("error");
            {
                GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
                dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty
                                                             , dataManager.findLocalText("noplaydata")
                                                             , null
                                                             , string.Empty, string.Empty);
            }
            return;
        }

        soundManager.playSE("click");
        {
            GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
            // Yes triggers actionUpload on this object through SendMessage; No has no target, so
            // the dialog just plays the cancel sound and closes.
            dialog.GetComponent<UIDialog>().init("YESNO", string.Empty
                                                         , dataManager.findLocalText("alert_upload")
                                                         , gameObject
                                                         , "actionUpload", string.Empty);
        }
    }

    private void actionUpload()
    {
        connecting.SetActive(true);
        StartCoroutine(startUpload("UPLOAD", "TacticsRPG_Backup"));
    }

    /// <summary>
    /// データアップロード
    /// </summary>
    private IEnumerator startUpload(string mode, string tablename)
    {
        string path = "https://cloud.example/datamanager/CloudData.php?";
        WWWForm form = new WWWForm();
        form.AddField("ACCESSPASS", ACCESSPASS);
        form.AddField("MODE", mode);
        form.AddField("GAMETABLE", tablename);
        form.AddField("ADDRESS", gameManager.systemData.userid);
        form.AddField("PASS", gameManager.systemData.userpass);
        // Only REPORT sends a MEMO field; UPLOAD sends the same fields without it.
        if (mode == "REPORT")
        {
            form.AddField("MEMO", memo.text);
        }

        // プレイデータ読み込み
        string playtext = PlayerPrefs.GetString(PLAYDATAID);
        playtext = playtext.Replace(@"\u", "<u>");
        playtext += "<UPLOAD>";
        form.AddField("PLAYDATA", playtext);
        WWW www = new WWW(path, form);
        using (www)
        {
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("www Error:" + www.error);
                connecting.SetActive(false);
                yield break;
            }

            if (www.text.IndexOf("ERROR") > -1)
            {
                soundManager.playSE("error");
                GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
                dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty
                                                             , dataManager.findLocalText(www.text)
                                                             , null
                                                             , string.Empty, string.Empty);
            }
            else if (www.text == "NEWRESIST" || www.text == "UPDATED")
            {
                soundManager.playSE("equip");

                if (mode == "UPLOAD")
                {
                    GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
                    dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty
                                                                 , dataManager.findLocalText("uploaded")
                                                                 , null
                                                                 , string.Empty, string.Empty);
                }
                if (mode == "REPORT")
                {
                    GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
                    dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty
                                                                 , dataManager.findLocalText("reported")
                                                                 , null
                                                                 , string.Empty, string.Empty);
                }
                if (mode == "UPLOAD")
                {
                    PlayerPrefs.SetString("playdata", null);
                }
            }
            else
            {
                soundManager.playSE("error");
                GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
                dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty
                                                             , "ERROR99\n" + www.text
                                                             , null
                                                             , string.Empty, string.Empty);
                Debug.Log(www.text);
            }
        }

        connecting.SetActive(false);
    }

    /// <summary>
    /// Same confirmation pattern as upload; Yes reaches actionDownload by SendMessage.
    /// </summary>
    public void download()
    {
        soundManager.playSE("click");
        {
            GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
            dialog.GetComponent<UIDialog>().init("YESNO", string.Empty
                                                         , dataManager.findLocalText("alert_download")
                                                         , gameObject
                                                         , "actionDownload", string.Empty);
        }
    }
    /// <summary>
    /// レポートのダウンロード
    /// </summary>
    public void reportdownload()
    {
        // This starts at once with no sound or confirmation, and uses MODE=GETDATA against the
        // report table; the reply goes through the same handling as a backup download.
        connecting.SetActive(true);
        StartCoroutine(startDownload("GETDATA", "TacticsRPG_Report"));
    }

    private void actionDownload()
    {
        connecting.SetActive(true);
        StartCoroutine(startDownload("DOWNLOAD", "TacticsRPG_Backup"));
    }

    /// <summary>
    /// データダウンロード
    /// </summary>
    private IEnumerator startDownload(string mode, string tablename)
    {
        string path = "https://cloud.example/datamanager/CloudData.php?";
        WWWForm form = new WWWForm();
        form.AddField("ACCESSPASS", ACCESSPASS);
        form.AddField("MODE", mode);
        form.AddField("GAMETABLE", tablename);
        form.AddField("ADDRESS", gameManager.systemData.userid);
        form.AddField("PASS", gameManager.systemData.userpass);
        WWW www = new WWW(path, form);
        using (www)
        {
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("www Error:" + www.error);
                connecting.SetActive(false);
                yield break;
            }

            // The ERROR check runs before the marker check, so a reply containing "ERROR" anywhere
            // is treated as a failure even if it also carries the marker.
            if (www.text.IndexOf("ERROR") > -1)
            {
                soundManager.playSE("error");
                GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
                dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty
                                                             , dataManager.findLocalText(www.text)
                                                             , null
                                                             , string.Empty, string.Empty);
            }
            else if (www.text.IndexOf("<DOWNLOAD>") > -1)
            {

                string saveText = www.text;
                saveText = saveText.Replace(@"<DOWNLOAD>", string.Empty);
                saveText = saveText.Replace(@"<UPLOAD>", string.Empty);
                saveText = saveText.Replace(@"<u>", @"\u");

                // データを記録する
                gameManager.playData = JsonMapper.ToObject<PlayData>(saveText);
                dataManager.SavePlaydata();

                // needupdata is set to 1 and saved alongside the new play data so it persists with
                // it.
                gameManager.systemData.needupdata = 1;
                dataManager.SaveSystemdata();

                soundManager.playSE("equip");
                GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
                dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty
                                                             , dataManager.findLocalText("downloaded")
                                                             , null
                                                             , string.Empty, string.Empty);
            }
            else
            {
                soundManager.playSE("error");
                GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
                dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty
                                                             , "ERROR99\n" + www.text
                                                             , null
                                                             , string.Empty, string.Empty);
                Debug.Log(www.text);
            }
        }

        connecting.SetActive(false);
    }
    #endregion

    #region ログ保存
    /// <summary>
    /// ファイル保存
    /// </summary>
    public void textSave(string txt, string mode)
    {
        if (mode == "UPLOAD")
        {
            // カレントディレクトリの一つ上に UploadLogData.txt というファイル名で保存される
            StreamWriter sw
                = new StreamWriter(@"../UploadLogData.txt", false);
            sw.WriteLine(txt);
            sw.Flush();
            sw.Close();
        }
        if (mode == "DOWNLOAD")
        {
            // カレントディレクトリの一つ上に DownloadLogData.txt というファイル名で保存される
            StreamWriter sw
                = new StreamWriter(@"../DownloadLogData.txt", false);
            sw.WriteLine(txt);
            sw.Flush();
            sw.Close();
        }
    }
    #endregion
}
