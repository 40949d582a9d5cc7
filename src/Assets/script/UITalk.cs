/*
 * Shows a talk panel with a speaker name, a line of dialogue and option buttons picked by the
 * category string that init stores. Each handler either opens another screen through
 * gameManager.setUI and removes this panel (item list, deposit, ability training), or acts in
 * place: help opens over it, resting restores the hero, and retiring plays an effect that calls
 * back actionReset. init must run before any handler, since category, callobj and sendmethod come
 * only from it. close, reached by Escape or after yes, hands control back to the dungeon's player
 * UI and clears its turn and event flags.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/*
 * NPCとの会話UI（店・宿・銀行・ギルド・鍛冶屋）
 * 話し手の名前とセリフ、カテゴリごとの選択肢を出す
 */
public class UITalk : MonoBehaviour {

    [SerializeField] private Text title;    // 話し手の名前
    [SerializeField] private Text message;  // セリフ（ヘルプの本文もここに出す）

    // 選択肢のボタン
    [SerializeField] private GameObject buttonyes;     // 交換する
    [SerializeField] private GameObject buttonbuy;     // 買う
    [SerializeField] private GameObject buttonsell;    // 売る
    [SerializeField] private GameObject buttongold;    // お金を預ける・引き出す
    [SerializeField] private GameObject buttoninitem;  // アイテムを預ける
    [SerializeField] private GameObject buttonoutitem; // アイテムを引き出す
    [SerializeField] private GameObject buttonmodify;  // 改造
    [SerializeField] private GameObject buttonrest;    // 休む
    [SerializeField] private GameObject buttonability; // アビリティ
    [SerializeField] private GameObject buttonretire;  // 引退
    [SerializeField] private GameObject buttonhelp;    // ヘルプ

    // 宿・引退の演出
    [SerializeField] private GameObject effectinn;
    [SerializeField] private GameObject effectretire;

    /// <summary>
    /// Set by init; it picks which buttons show, and buy and sell use it to choose the item mode.
    /// </summary>
    private string category;
    /// <summary>
    /// The latest inn effect; close passes it to deleteUI as well, so closing during the effect's
    /// wait also removes it.
    /// </summary>
    private GameObject innobj;
    private GameObject retireobj;
    /// <summary>
    /// Set by init; yes sends the method named sendmethod to this object.
    /// </summary>
    private GameObject callobj;
    private string sendmethod;

    //初期化
    public void init(string category, string title, string message, string cameraobj = null, GameObject callobj = null, string sendmethod = "") {
        this.category = category;
        this.callobj = callobj;
        this.sendmethod = sendmethod;

        // 店などから戻ってきた時は、実行中のイベントの名前とセリフ
        if (title == string.Empty && gameManager.eventID != string.Empty) {
            EventData eventdata = dataManager.findEventDB(gameManager.eventID);
            title = eventdata.title[gameManager.systemData.language];
            message = eventdata.comment1[gameManager.systemData.language];
        }
        this.title.text = title;
        this.message.text = message;

        // Each button shows only for its category, e.g. BANK shows the gold, initem and outitem
        // buttons, and PEDDLER0 shares buy and sell with SHOP.
        buttonyes.SetActive(category == "TALKEXCHANGE");
        buttonbuy.SetActive(category == "SHOP" || category == "PEDDLER0");
        buttonsell.SetActive(category == "SHOP" || category == "PEDDLER0");
        buttongold.SetActive(category == "BANK");
        buttoninitem.SetActive(category == "BANK");
        buttonoutitem.SetActive(category == "BANK");
        buttonmodify.SetActive(category == "BLACKSMITH");
        buttonrest.SetActive(category == "INN");
        buttonability.SetActive(category == "GUILD");
        buttonretire.SetActive(category == "GUILD");
        // Help shows for every category but the two plain talk ones.
        buttonhelp.SetActive(category != "TALK" && category != "TALKEXCHANGE");
    }

    void Update() {
        //ダイアログ・ヘルプが開いているときは反応しない
        if (Input.GetKeyDown(KeyCode.Escape) && gameManager.dialog == null && GameObject.Find("UIHelp(Clone)") == null) {
            close();
        }
    }

    //会話を閉じて操作に戻る
    public void close() {
        soundManager.playSE("cancel");
        // Hands control back to the player UI and clears isturn and flagevent on the
        // dungeonManager before deleting the inn effect and this panel.
        gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UIPlayer, null);
        gameManager.mainManager.GetComponent<dungeonManager>().isturn = false;
        gameManager.mainManager.GetComponent<dungeonManager>().flagevent = 0;
        gameManager.deleteUI(innobj);
        gameManager.deleteUI(gameObject);
    }

    //交換する
    public void yes() {
        // The caller's method runs first, then the panel closes as a cancel does, cancel sound
        // included.
        callobj.SendMessage(sendmethod);
        close();
    }

    //買う（店・商人）
    public void buy() {
        // SHOP maps to BUY; the only other category that shows this button, PEDDLER0, maps to
        // PEDDLER0.
        openItem(category == "SHOP" ? "BUY" : "PEDDLER0");
    }

    //売る（店・商人）
    public void sell() {
        // SHOP maps to SELL; PEDDLER0 maps to SELLPEDDLER0.
        openItem(category == "SHOP" ? "SELL" : "SELLPEDDLER0");
    }

    //お金を預ける・引き出す
    public void gold() {
        soundManager.playSE("click");
        gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UIDeposit);
        gameManager.deleteUI(gameObject);
    }

    //アイテムを預ける
    public void initem() {
        openItem("INITEM");
    }

    //アイテムを引き出す
    public void outitem() {
        openItem("OUTITEM");
    }

    //改造する装備を選ぶ
    public void modify() {
        openItem("MODIFY");
    }

    //アイテム画面を開く、並べるアイテムがなければ会話のまま
    private void openItem(string mode) {
        // UIItem.init reports whether anything can be listed for the mode: true removes this
        // panel, false keeps it and opens an OK-only dialog with the noitem text.
        GameObject obj = gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UIItem);
        if (obj.GetComponent<UIItem>().init(mode)) {
            soundManager.playSE("click");
            gameManager.deleteUI(gameObject);
        } else {
            soundManager.playSE("error");
            GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
            dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("noitem"), null, string.Empty, string.Empty, null, true);
        }
    }

    //宿で休む（HP・SPが戻る）
    public void rest() {
        soundManager.playSE("recovery");
        // HP and SP are set straight to their maxima and the status display is refreshed before
        // the effect plays; the panel stays open.
        CharData herodata = gameManager.playData.getHeroData();
        herodata.setHp(herodata.getMaxHp());
        herodata.setSp(herodata.getMaxSp());
        gameManager.mainManager.GetComponent<dungeonManager>().showHeroStatus();
        StartCoroutine(showInn());
    }

    /// <summary>
    /// Shows the inn effect for the wait that getWaitTime gives for 2 seconds, then deletes it.
    /// </summary>
    private IEnumerator showInn() {
        innobj = Instantiate(effectinn);
        yield return new WaitForSeconds(gameManager.getWaitTime(2f));
        gameManager.deleteUI(innobj);
    }

    //アビリティを覚える
    public void ability() {
        soundManager.playSE("click");
        GameObject obj = gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UIAbility);
        obj.GetComponent<UIAbility>().init("TRAINING");
        gameManager.deleteUI(gameObject);
    }

    //引退する
    public void retire() {
        soundManager.playSE("click");
        retireobj = Instantiate(effectretire);
        // The effect is handed this panel so it can call actionReset when it ends; nothing closes
        // until then.
        retireobj.GetComponent<effectretire>().init(gameObject);
    }

    //リタイアの演出が終わった（effectretireから）
    public void actionReset() {
        // retire gets the start dungeon's posx and posy and start_direct, then the effect and this
        // panel are removed before returnhome runs.
        DungeonData dungeondata = dataManager.findDungeonDB(gameManager.start_dungeon);
        gameManager.playData.getHeroData().retire(dungeondata.posx, dungeondata.posy, gameManager.start_direct);
        Destroy(retireobj);
        gameManager.deleteUI(gameObject);
        gameManager.mainManager.GetComponent<dungeonManager>().returnhome();
    }

    //ヘルプ（選んだ説明はセリフの欄に出る）
    public void help() {
        soundManager.playSE("click");
        GameObject obj = gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UIHelp);
        // message is passed on so the chosen help text appears in this panel's dialogue field.
        obj.GetComponent<UIHelp>().init(category, message);
    }
}
