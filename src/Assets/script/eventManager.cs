/*
 * Turns a map event into its effect. driveEvent matches the event's category string and then does
 * one of these: plays a sound, opens a dialog or talk screen, edits the bag, map objects and event
 * flags, or starts a coroutine. Most dialogs are given this object plus the name of a method of
 * this class, such as move, nomove, actionget or actionsell, as their follow-up. Those methods
 * read the event back from drivingevent, so that field must still hold the event that opened the
 * dialog. Progress runs through dungeonManager's flagevent counter: setMoveFinish sets it to 1
 * when a move lands on an event and to 0 otherwise, and the handlers later decrement it, zero it
 * or turn it into -1 before a map change. A map change runs move, then a loading curtain, then
 * actionmove, which rewrites the dungeon ID and hero position and asks dungeonManager to load the
 * target.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class eventManager : MonoBehaviour {
    public Dictionary<string,EventData> eventdata; //全イベントデータ
    /// <summary>
    /// Set at the top of driveEvent and never cleared in this class. Every callback and coroutine
    /// below reads its ids, item names, target names and coordinates. If driveEvent runs again
    /// before a pending dialog is answered, that dialog's callback acts on the newer event.
    /// </summary>
    EventData drivingevent; // 現在発生しているイベントデータ

    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// Dispatches on eventdata.category through a run of separate if blocks. All the category
    /// strings differ, so at most one block runs, and an unknown category does nothing beyond
    /// storing the event. Text fields such as title, comment1 and comment2 are indexed by
    /// gameManager.systemData.language.
    /// </summary>
    public void driveEvent(EventData eventdata) {
        drivingevent = eventdata;

        //------------------------------------------
        // 壁
        //------------------------------------------
        if (eventdata.category == "WALL" || eventdata.category == "WALL2") {
            // Both wall kinds only play a hit sound and send dontMoveforEvent to the player UI
            // object. No flag, counter or dialog is touched.
            soundManager.playSE("hit");
            GameObject.Find("UIPlayer(Clone)").gameObject.SendMessage("dontMoveforEvent"); //強制バック装置
        }

        //------------------------------------------
        // 偽壁
        //------------------------------------------
        if (eventdata.category == "FAKE") {
            // The fake wall is looked up by the event's searchname. The shrink coroutine runs only
            // when the object exists, and that coroutine is what later decrements flagevent.
            GameObject delobj = GameObject.Find(drivingevent.searchname);
            if (delobj != null) {
                soundManager.playSE("delchar");
                StartCoroutine(deleteFakeobj(delobj));
            }
            // Runs whether or not the wall object was found, so the event is marked as progressed
            // in either case.
            gameManager.playData.progressEvent(eventdata.eventid); // イベントフラグ
        }

        //------------------------------------------
        // 鍵
        //------------------------------------------
        if (eventdata.category == "KEY") {
            // An empty needitem1 means the door needs no item, so have is set at once. Otherwise
            // the whole bag is scanned by itemid, and any single match is enough.
            bool have = false;
            if (eventdata.needitem1 != string.Empty) {
                // マジックアイテムの所持確認
                for (int i = 0; i < gameManager.playData.bagitemdata.Count; i++) {
                    if (gameManager.playData.bagitemdata[i].itemid == eventdata.needitem1) {
                        have = true;
                    }
                }
            } else {
                have = true;
            }


            // With the key, comment2 is shown, the event is progressed and the door object is
            // destroyed. Without it, comment1 is shown with the event's own sound, and nothing
            // else changes, so the door can be tried again.
            if (have) {
                soundManager.playSE("open");

                // UIの表示
                GameObject objdialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
                objdialog.GetComponent<UIDialog>().init(
                    "OKONLY",
                    eventdata.title[gameManager.systemData.language],
                    eventdata.comment2[gameManager.systemData.language], null, string.Empty, string.Empty
                );

                // 扉を開けたフラグ
                gameManager.playData.progressEvent(eventdata.eventid);
                
                // The door's scene name is built from obj and eventid; for example, obj "Door" and
                // eventid "E7" give "Door(E7)". If no object has that name, nothing is destroyed.
                GameObject doorobj = GameObject.Find(eventdata.obj + "(" + eventdata.eventid + ")");
                if (doorobj != null) { Destroy(doorobj); }
             
            } else {
                soundManager.playSE(eventdata.se);

                // UIの表示
                GameObject objdialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
                objdialog.GetComponent<UIDialog>().init(
                    "OKONLY",
                    eventdata.title[gameManager.systemData.language],
                    eventdata.comment1[gameManager.systemData.language], null, string.Empty, string.Empty
                );
            }
        }

        //------------------------------------------
        // 鍵 + 移動
        //------------------------------------------
        if (eventdata.category == "KEYMOVE") {
            // have becomes true only when some bag item's getItemID equals needitem1.
            bool have = false;
            // マジックアイテムの所持確認
            for (int i = 0; i < gameManager.playData.bagitemdata.Count; i++) {
                if (gameManager.playData.bagitemdata[i].getItemID() == eventdata.needitem1) {
                    have = true;
                }
            }

            // キーアイテムが会った時のみ移動UIの表示
            if (have) {
                // The YESNO dialog names move as its yes callback and leaves the no callback
                // empty.
                GameObject objdialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
                objdialog.GetComponent<UIDialog>().init(
                    "YESNO",
                    string.Empty,
                    eventdata.comment2[gameManager.systemData.language], this.gameObject, "move", string.Empty
                );
            } else {
                GameObject objdialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
                objdialog.GetComponent<UIDialog>().init(
                    "OKONLY",
                    string.Empty,
                    eventdata.comment1[gameManager.systemData.language], null, string.Empty, string.Empty
                );
            }
            // isturn is cleared as soon as the dialog is created, before the player answers. The
            // other dialog categories below do the same.
            gameManager.mainManager.GetComponent<dungeonManager>().isturn = false;
        }

        //------------------------------------------
        // 会話
        //------------------------------------------
        if (eventdata.category == "TALK") {
            // The talker object is set from the event's instance object before the talk screen is
            // created. The camera object goes to UITalk along with the quoted comment1.
            soundManager.playSE("click");
            gameManager.talkerobj = eventdata.getInstObj();
            GameObject objUI = Instantiate(gameManager.mainManager.GetComponent<dungeonManager>().UITalk);
            objUI.GetComponent<UITalk>().init(
                "TALK", // カテゴリ，会話，選択後メソッド名
                eventdata.title[gameManager.systemData.language],
                "「" + eventdata.comment1[gameManager.systemData.language] + "」", eventdata.cameraobj
            );
            Destroy(GameObject.Find("UIPlayer(Clone)")); // キャラを中央に
            gameManager.playData.progressEvent(eventdata.eventid); //イベントフラグ
        }

        //------------------------------------------
        // NPCイベント
        //------------------------------------------
        if (eventdata.category == "GATEKEERPER" || eventdata.category == "SHOP" ||
            eventdata.category == "PEDDLER0" || eventdata.category == "BLACKSMITH" ||
            eventdata.category == "INN" || eventdata.category == "BANK" || eventdata.category == "GUILD") {
            // The NPC screen is given only the category and camera object, so this line is where
            // these categories store their event ID, on gameManager.
            gameManager.eventID = eventdata.eventid;
            soundManager.playSE("click");

            // UIの起動
            GameObject objUI = gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UITalk);
            objUI.GetComponent<UITalk>().init(
                eventdata.category, // カテゴリ，会話，選択後メソッド名
                string.Empty,
                string.Empty, eventdata.cameraobj
            );

            Destroy(GameObject.Find("UIPlayer(Clone)")); // キャラを中央に
        }

        //------------------------------------------
        // 交換イベント
        //------------------------------------------
        if (eventdata.category == "TALKEXCHANGE") {
            // An empty needitem1 or needitem2 counts as already held. The bag is scanned only if
            // one of the two is still missing, and a single bag item can satisfy both when both
            // names are equal.
            soundManager.playSE("click");
            bool have1 = false;
            bool have2 = false;
            if (eventdata.needitem1 == string.Empty) { have1 = true; }
            if (eventdata.needitem2 == string.Empty) { have2 = true; }
            if (have1 == false || have2 == false) {
                for (int i = 0; i < gameManager.playData.bagitemdata.Count; i++) {
                    if (gameManager.playData.bagitemdata[i].getItemID() == eventdata.needitem1) {
                        have1 = true;
                    }
                    if (gameManager.playData.bagitemdata[i].getItemID() == eventdata.needitem2) {
                        have2 = true;
                    }
                }
            }


            // With both items, the talk screen gets comment2 and names actionExchange as its
            // follow-up on this object. Otherwise it falls back to a plain TALK with comment1 and
            // no follow-up.
            if (have1 && have2) {
                gameManager.talkerobj = eventdata.getInstObj();
                GameObject objUI = Instantiate(gameManager.mainManager.GetComponent<dungeonManager>().UITalk);
                objUI.GetComponent<UITalk>().init(
                    eventdata.category, // カテゴリ，会話，選択後メソッド名
                    eventdata.title[gameManager.systemData.language],
                    "「" + eventdata.comment2[gameManager.systemData.language] + "」", eventdata.cameraobj,
                    this.gameObject, "actionExchange"
                );
                Destroy(GameObject.Find("UIPlayer(Clone)")); // キャラを中央に
            } else {
                gameManager.talkerobj = eventdata.getInstObj();
                GameObject objUI = Instantiate(gameManager.mainManager.GetComponent<dungeonManager>().UITalk);
                objUI.GetComponent<UITalk>().init(
                    "TALK", // カテゴリ，会話，選択後メソッド名
                    eventdata.title[gameManager.systemData.language],
                    "「" + eventdata.comment1[gameManager.systemData.language] + "」", eventdata.cameraobj
                );

                Destroy(GameObject.Find("UIPlayer(Clone)")); // キャラを中央に
            }
            // These two lines run after either branch, so the event is progressed even when the
            // player lacked the items.
            gameManager.mainManager.GetComponent<dungeonManager>().isturn = false;
            gameManager.playData.progressEvent(eventdata.eventid); //イベントフラグ
        }
        //------------------------------------------
        // DUNGEON
        //------------------------------------------
        if (eventdata.category == "DUNGEON" || eventdata.category == "DUNGEON2") {
            // As in the NPC branch, the event ID is stored on gameManager before the dungeon
            // screen opens. DUNGEON initialises it with 1 and DUNGEON2 with 2.
            gameManager.eventID = eventdata.eventid;

            soundManager.playSE("click");

            // UIの起動
            GameObject obj = gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UIDungeon);
            if (eventdata.category == "DUNGEON") {
                obj.GetComponent<UIDungeon>().init(1);
            } else if (eventdata.category == "DUNGEON2") {
                obj.GetComponent<UIDungeon>().init(2);
            }

            Destroy(GameObject.Find("UIPlayer(Clone)")); // キャラを中央に
        }

        //------------------------------------------
        // 移動イベント
        //------------------------------------------
        if (eventdata.category == "MOVE") {
            // Yes runs move, which changes maps. No runs nomove, which sets flagevent straight to
            // 0.
            GameObject objdialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
            objdialog.GetComponent<UIDialog>().init("YESNO",
                    string.Empty, // タイトル
                    eventdata.comment1[gameManager.systemData.language], // 本文
                    this.gameObject, "move", "nomove"
            );
            gameManager.mainManager.GetComponent<dungeonManager>().isturn = false;
        }
        //------------------------------------------
        // ページ送り
        //------------------------------------------
        if (eventdata.category == "NEXT") {
            // NEXT skips the confirmation and calls move directly.
            move();
        }

        //------------------------------------------
        // 帰還
        //------------------------------------------
        if (eventdata.category == "RETURN") {
            // RETURN uses the same dialog and callbacks as MOVE; only its comment1 text differs.
            GameObject objdialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
            objdialog.GetComponent<UIDialog>().init("YESNO",
                    string.Empty, // タイトル
                    eventdata.comment1[gameManager.systemData.language], // 本文
                    this.gameObject, "move", "nomove"
            );
            gameManager.mainManager.GetComponent<dungeonManager>().isturn = false;
        }
        //------------------------------------------
        // ワープ
        //------------------------------------------
        if (eventdata.category == "WARP") {
            // Opens the curtain with actionmove directly. Unlike move, it does not swap map
            // objects, delete items, progress the event or clear mapID before the jump.
            warp();
        }
        //------------------------------------------
        // オブジェクトイベント
        //------------------------------------------
        if (eventdata.category == "OBJECT") {
            // The OK button runs finishobject, which decrements flagevent only while it is still
            // positive.
            soundManager.playSE(eventdata.se);
            GameObject objdialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
            objdialog.GetComponent<UIDialog>().init("OKONLY",
                    eventdata.title[gameManager.systemData.language], // タイトル
                    eventdata.comment1[gameManager.systemData.language], // 本文
                    this.gameObject, "finishobject", string.Empty
            );
            gameManager.mainManager.GetComponent<dungeonManager>().isturn = false;
        }

        //------------------------------------------
        // 道路
        //------------------------------------------
        if (eventdata.category == "ROAD") {
            // The OK button runs nomove, so closing this note sets flagevent to 0.
            GameObject objdialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
            objdialog.GetComponent<UIDialog>().init("OKONLY",
                    string.Empty, // タイトル
                    eventdata.comment1[gameManager.systemData.language], // 本文
                    this.gameObject, "nomove", string.Empty
            );
            gameManager.mainManager.GetComponent<dungeonManager>().isturn = false;
        }
        //------------------------------------------
        // エアリエル
        //------------------------------------------
        if (eventdata.category == "AIR") {
            soundManager.playSE("get");
            // Air becomes 1000 minus the dungeon's air value; for example, dungeondata.air 250
            // gives 1000 + 250 * -1 = 750.
            gameManager.playData.air = 1000 + gameManager.mainManager.GetComponent<dungeonManager>().dungeondata.air * -1;
            // No dialog follows this event, so flagevent is decremented here directly.
            gameManager.mainManager.GetComponent<dungeonManager>().flagevent -= 1;
        }
        //------------------------------------------
        // 売却
        //------------------------------------------
        if (eventdata.category == "SELL") {
            // Yes runs actionsell, which looks for the item in the bag at that moment. No has no
            // callback.
            soundManager.playSE("talk");
            GameObject objdialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
            objdialog.GetComponent<UIDialog>().init("YESNO",
                    eventdata.title[gameManager.systemData.language], // タイトル
                    eventdata.comment1[gameManager.systemData.language], // 本文
                    this.gameObject, "actionsell", string.Empty
            );
        }
        //------------------------------------------
        // 変換
        //------------------------------------------
        if (eventdata.category == "CHANGE") {
            // Yes runs actionchange, which checks the bag again before swapping items.
            soundManager.playSE("talk");
            GameObject objdialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
            objdialog.GetComponent<UIDialog>().init("YESNO",
                    eventdata.title[gameManager.systemData.language], // タイトル
                    eventdata.comment1[gameManager.systemData.language], // 本文
                    this.gameObject, "actionchange", string.Empty
            );
        }

        //------------------------------------------
        // スイッチキー
        //------------------------------------------
        if (eventdata.category == "KEYSWITCH") {
            // Here, the marker for "no item needed" is the string NONEED. Any other needitem1,
            // including an empty one, goes through the bag scan.
            bool check = false;
            if (eventdata.needitem1 == "NONEED") { // 必要アイテムなし
                check = true;
            } else {
                for (int i = 0; i < gameManager.playData.bagitemdata.Count; i++) {
                    if (gameManager.playData.bagitemdata[i].getItemID() == eventdata.needitem1) {
                        check = true;
                    }
                }
            }

            // Holding the item offers a YESNO whose yes runs actionswitch. Otherwise an OK-only
            // dialog shows comment1 and changes nothing.
            if (check) {
                GameObject objdialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
                objdialog.GetComponent<UIDialog>().init("YESNO",
                        eventdata.title[gameManager.systemData.language], // タイトル
                        eventdata.comment2[gameManager.systemData.language], // 本文
                        this.gameObject, "actionswitch", string.Empty
                );
            } else {
                GameObject objdialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
                objdialog.GetComponent<UIDialog>().init("OKONLY",
                        eventdata.title[gameManager.systemData.language],
                        eventdata.comment1[gameManager.systemData.language], null, string.Empty, string.Empty
                );
            }
            gameManager.mainManager.GetComponent<dungeonManager>().isturn = false;
        }
        //------------------------------------------
        // スイッチ２
        //------------------------------------------
        if (eventdata.category == "SWITCH2") {
            // SWITCH2 only progresses the event. It plays no sound, opens no dialog and does not
            // touch flagevent.
            gameManager.playData.progressEvent(drivingevent.eventid);
        }

        //------------------------------------------
        // マジックアイテム入手
        //------------------------------------------
        if (eventdata.category == "GET") {
            // One pass over the bag records both whether needitem1 is held and whether ngitem is
            // held.
            bool have1 = false;
            bool haveng = false;
            for (int i = 0; i < gameManager.playData.bagitemdata.Count; i++) {
                if (gameManager.playData.bagitemdata[i].getItemID() == eventdata.needitem1) {
                    have1 = true;
                }
                if (gameManager.playData.bagitemdata[i].getItemID() == eventdata.ngitem) {
                    haveng = true;
                }
            }
            // The offer needs needitem1 to be empty or held, and ngitem to be empty or not held.
            // For example, if needitem1 is held but ngitem is also held, the comment1 refusal is
            // shown.
            if (eventdata.needitem1 == string.Empty || have1) {
                if (eventdata.ngitem == string.Empty || haveng == false) {
                    GameObject objdialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
                    objdialog.GetComponent<UIDialog>().init("YESNO",
                            eventdata.title[gameManager.systemData.language], // タイトル
                            eventdata.comment2[gameManager.systemData.language], // 本文
                            this.gameObject, "actionget", string.Empty
                    );
                } else {
                    GameObject objdialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
                    objdialog.GetComponent<UIDialog>().init("OKONLY",
                            string.Empty,
                            eventdata.comment1[gameManager.systemData.language], null, string.Empty, string.Empty
                    );
                }
            } else {
                GameObject objdialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
                objdialog.GetComponent<UIDialog>().init("OKONLY",
                        string.Empty,
                        eventdata.comment1[gameManager.systemData.language], null, string.Empty, string.Empty
                );
            }
            gameManager.mainManager.GetComponent<dungeonManager>().isturn = false;
        }

        //------------------------------------------
        // 宝箱（友好）
        //------------------------------------------
        if (eventdata.category == "CHEST") {
            // A friendly chest gets a fresh ChestData at -1,-1 with lock level 0. It is the only
            // chest branch that passes its event ID to startTrap.
            ChestData chestdata = new ChestData();
            chestdata.x = -1;
            chestdata.y = -1;
            chestdata.locklevel = 0;
            GameObject targetobj = GameObject.Find(eventdata.obj + "(" + eventdata.eventid + ")");
            StartCoroutine(gameManager.mainManager.GetComponent<trapManager>().startTrap(chestdata, targetobj, false,eventdata.eventid));
        }

        //------------------------------------------
        // 宝箱（ランダム）
        //------------------------------------------
        if (eventdata.category == "CHESTRANDOM") {
            // The random chest comes from playData.chestdata at chestno. Its scene name has
            // chestno appended after the event ID inside the brackets; for example, obj "Box",
            // eventid "R" and chestno 3 give "Box(R3)".
            ChestData chestdata = gameManager.playData.chestdata[eventdata.chestno];
            GameObject targetobj = GameObject.Find(eventdata.obj + "(" + eventdata.eventid + eventdata.chestno + ")");
            StartCoroutine(gameManager.mainManager.GetComponent<trapManager>().startTrap(chestdata, targetobj, false,string.Empty));
        }

        //------------------------------------------
        // 宝箱(エリアボス)
        //------------------------------------------
        if (eventdata.category == "CHESTBOSS") {
            // The boss chest uses playData.bosschest and is the only branch that passes true as
            // startTrap's third argument.
            ChestData chestdata = gameManager.playData.bosschest;
            GameObject targetobj = GameObject.Find(eventdata.obj + "(" + eventdata.eventid + ")");
            // Logs the exact name that GameObject.Find searched for on the line above.
            Debug.Log(eventdata.obj + "(" + eventdata.eventid + ")");
            StartCoroutine(gameManager.mainManager.GetComponent<trapManager>().startTrap(chestdata, targetobj, true,string.Empty));
        }

        //------------------------------------------
        // 動画ボーナス
        //------------------------------------------
        if (eventdata.category == "CHESTMOVIE") {
            // The text comes from the localized table rather than from the event. Yes runs
            // actionopenchest and no runs actionnoopenchest.
            GameObject objdialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
            objdialog.GetComponent<UIDialog>().init("YESNO",
                    string.Empty, // タイトル
                    dataManager.findLocalText("moviecomment4"), // 本文
                    this.gameObject, "actionopenchest", "actionnoopenchest"
            );
        }

        //------------------------------------------
        // アイテム
        //------------------------------------------
        if (eventdata.category == "ITEM") {
            soundManager.playSE("get");
            // The drop is read from playData.matrixItemObj at the event's x and y.
            ItemData drop = gameManager.playData.matrixItemObj[eventdata.x][eventdata.y];
            if (drop.getItemID() == "DROP-LIFE0") { // medicine1
                CharData herodata = gameManager.playData.getHeroData();
                int maxhp = herodata.getMaxHp();
                // Random.Range with floats returns a value between both bounds, and the cast
                // truncates it. For example, max HP 200 gives 18.0 to 22.0, so 18 to 22 HP is
                // added.
                int up = (int)Random.Range(maxhp * 0.09f, maxhp * 0.11f);
                herodata.setHp(herodata.getHp() + up);
            } else if (drop.getItemID() == "DROP-MIND0") { // medicine2
                CharData herodata = gameManager.playData.getHeroData();
                int maxsp = herodata.getMaxSp();
                // SP is restored the same way, by 9 to 11 percent of max SP.
                int up = (int)Random.Range(maxsp * 0.09f, maxsp * 0.11f);
                herodata.setSp(herodata.getSp() + up);
            } else {
                // Any drop other than the two medicines goes into the bag.
                gameManager.playData.addBagItemData(drop, true);
            }

            // The grid slot is emptied and the visual is destroyed if present. Its name joins x
            // and y, so x 3 and y 5 give DROPITEM(35).
            gameManager.playData.matrixItemObj[eventdata.x][eventdata.y] = null;
            GameObject delobj = GameObject.Find("DROPITEM(" + eventdata.x + eventdata.y + ")");
            if (delobj != null) {
                Destroy(delobj);
            }

            // Picking up an item opens no dialog, so flagevent is decremented here.
            gameManager.mainManager.GetComponent<dungeonManager>().flagevent -= 1;
        }

        //------------------------------------------
        // 落とし穴
        //------------------------------------------
        if (eventdata.category == "PITFALL") {
            CharData herodata = gameManager.playData.getHeroData();
            // A floating hero passes over the pit: flagevent is decremented and nothing else
            // happens. Otherwise the fall coroutine runs.
            if (herodata.isFloat()) {
                gameManager.mainManager.GetComponent<dungeonManager>().flagevent--;
            } else {
                StartCoroutine(fallInpitfall());
            }
        }

        //------------------------------------------
        // 巨大ホール
        //------------------------------------------
        if (eventdata.category == "BIGHALL") {
            // needitem1 names the stone to look for. When it is held, yes runs setstonelid.
            bool havestone = false;
            for (int i = 0; i < gameManager.playData.bagitemdata.Count; i++) {
                if (gameManager.playData.bagitemdata[i].getItemID() == eventdata.needitem1) {
                    havestone = true;
                }
            }

            if (havestone) {
                GameObject objdialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
                objdialog.GetComponent<UIDialog>().init("YESNO",
                        eventdata.title[gameManager.systemData.language], // タイトル
                        eventdata.comment2[gameManager.systemData.language], // 本文
                        this.gameObject, "setstonelid", string.Empty
                );
            } else {
                GameObject objdialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
                objdialog.GetComponent<UIDialog>().init("OKONLY",
                        string.Empty,
                        eventdata.comment1[gameManager.systemData.language], null, string.Empty, string.Empty

                );
            }
            gameManager.mainManager.GetComponent<dungeonManager>().isturn = false;
        }

        //------------------------------------------
        // 階層移動
        //------------------------------------------
        if (eventdata.category == "MOVEDIMENTION") {
            // The move is offered only while clearnum is below 1, using the UIDialog2 prefab. Yes
            // runs movedimention and no runs nomove.
            if (gameManager.playData.clearnum < 1) {
                GameObject objdialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog2"));
                objdialog.GetComponent<UIDialog>().init("YESNO",
                        eventdata.title[gameManager.systemData.language], // タイトル
                        eventdata.comment1[gameManager.systemData.language], // 本文
                        this.gameObject, "movedimention", "nomove"
                );
            } else {
                // Once clearnum is 1 or more, an OK-only dialog shows the cantmovedimention text,
                // and its OK runs pararelyes.
                GameObject objdialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
                objdialog.GetComponent<UIDialog>().init("OKONLY",
                        eventdata.title[gameManager.systemData.language], // タイトル
                        dataManager.findLocalText("cantmovedimention"), // 本文
                        this.gameObject, "pararelyes", string.Empty
                );
            }

            gameManager.mainManager.GetComponent<dungeonManager>().isturn = false;
        }
    }

    /// <summary>
    /// Follow-up to the refused move: a click sound and one flagevent decrement.
    /// </summary>
    void pararelyes() {
        soundManager.playSE("click");
        gameManager.mainManager.GetComponent<dungeonManager>().flagevent--;
    }

    /// <summary>落とし穴処理</summary>
    IEnumerator fallInpitfall() {
        // The pit cover named by searchname is destroyed, with a sound and a half-second wait,
        // only if it exists. The fall itself plays in either case.
        GameObject destroyobj = GameObject.Find(drivingevent.searchname);
        if (destroyobj != null) {
            soundManager.playSE("pitfall");
            Destroy(GameObject.Find(drivingevent.searchname));
         yield return new WaitForSeconds(gameManager.getWaitTime(0.5f));
        }

        soundManager.playSE("jump");
        // The hero's 3D object falls through its ObjControler. The coroutine waits one scaled
        // second before the event is progressed and move starts the map change.
        gameManager.playData.getHeroData().getLink3DObj().GetComponent<ObjControler>().fall();
        yield return new WaitForSeconds(gameManager.getWaitTime(1));

        gameManager.playData.progressEvent(drivingevent.eventid);
        // move progresses the same event ID again and opens the curtain that leads to actionmove.
        move();
    }
    /// <summary> 巨大ホールの石蓋で扉を閉じる</summary>
    IEnumerator setstonelid() {


        // flagevent is raised for as long as the lids are being placed and is lowered again at the
        // end of the coroutine.
        gameManager.mainManager.GetComponent<dungeonManager>().flagevent++;
        yield return new WaitForSeconds(gameManager.getWaitTime(1));
        dungeonManager dm = gameManager.mainManager.GetComponent<dungeonManager>();

        // 石蓋配置
        int lidno = 1;
        // Rows i and columns k each run 14 to 16, giving a 3x3 block. The test skips only (15,15),
        // the centre, so up to eight lids are placed. For example, i 14 and k 14 give lid 1 at x
        // 14 * block_size and z 14 * block_size, which progresses BIGHALL1.
        for (int i = 14; i < 17; ++i) {
            for (int k = 14; k < 17; ++k) {
                if (k != 15 || i != 15) {
                    GameObject sample = Resources.Load<GameObject>("Prefab/Event/Stonelid");
                    // If the prefab fails to load, that cell is skipped, lidno is not advanced and
                    // no BIGHALL flag is progressed for it.
                    if (sample != null) {
                        soundManager.playSE("stonelid");
                        gameManager.playData.progressEvent("BIGHALL" + lidno);
                        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefab/Event/Stonelid"));
                        // Each lid's name carries its number, such as Event/Stonelid(STONELID3)
                        // for the third one placed.
                        obj.name = "Event/Stonelid(STONELID" + lidno + ")";
                        obj.transform.parent = dm.DungeonObjBox.transform;
                        Vector3 pos = obj.transform.position;
                        pos.x = k * gameManager.block_size;
                        pos.z = i * gameManager.block_size;
                        obj.transform.position = pos;
                        ++lidno;

                        // Waits half a scaled second between lids.
                        yield return new WaitForSeconds(gameManager.getWaitTime(0.5f));
                    }
                }
            }
        }




        // After the lids, the event's map object swap and item deletion run as in actionswitch,
        // but this coroutine does not progress the event's own ID.
        changeMapobject(); // 次の扉生成

        // アイテム消去
        if (drivingevent.delitem1 != string.Empty || drivingevent.delitem2 != string.Empty) {
            // For each of delitem1 and delitem2, the last matching bag entry is remembered, so at
            // most one copy of each is deleted. An empty name never matches anything.
            ItemData delitemdata1 = null;
            ItemData delitemdata2 = null;
            for (int i = 0; i < gameManager.playData.bagitemdata.Count; i++) {
                if (drivingevent.delitem1 != string.Empty && gameManager.playData.bagitemdata[i].getItemID() == drivingevent.delitem1) {
                    delitemdata1 = gameManager.playData.bagitemdata[i];
                }
                if (drivingevent.delitem2 != string.Empty && gameManager.playData.bagitemdata[i].getItemID() == drivingevent.delitem2) {
                    delitemdata2 = gameManager.playData.bagitemdata[i];
                }
            }
            if (delitemdata1 != null) {
                gameManager.playData.deleteItemData(delitemdata1);
            }
            if (delitemdata2 != null) {
                gameManager.playData.deleteItemData(delitemdata2);
            }
        }

        gameManager.mainManager.GetComponent<dungeonManager>().flagevent--;
    }

    void movedimention() {
        // Raises clearnum, then resets the hero, maps, event flags and event items before
        // returnhome.
        gameManager.playData.clearnum++;

        // 主人公の位置情報をリセット
        CharData herodata = gameManager.playData.getHeroData();
        dungeonManager dm = gameManager.mainManager.GetComponent<dungeonManager>();
        // The hero is placed at the current dungeon's posx and posy and retired there, facing
        // gameManager.start_direct.
        herodata.setLocationX(dm.dungeondata.posx);
        herodata.setLocationY(dm.dungeondata.posy);
        herodata.retire(dm.dungeondata.posx, dm.dungeondata.posy, gameManager.start_direct);

        // The automap and both dungeon lists start empty. dungeon gets Dungeon1-6, and since
        // clearnum was just incremented, a count that started at 0 is now 1, so dungeon2 gets
        // Dungeon13-1.
        gameManager.playData.automap = new Dictionary<string, string>();
        gameManager.playData.dungeon = new List<string>();
        gameManager.playData.dungeon2 = new List<string>();
        gameManager.playData.dungeon.Add("Dungeon1-6");
        if (gameManager.playData.clearnum > 0) {
            gameManager.playData.dungeon2.Add("Dungeon13-1");
        }

        // 発生イベント解除
        gameManager.playData.eventFlag = new Dictionary<string, EventFlagData>();
        gameManager.playData.setUpEventFlag("DUNGEONWALL", 1);
        gameManager.playData.setUpEventFlag("DUNGEON2", 1);
        gameManager.playData.setUpEventFlag("GATEKEEPER1", 1);

        // アイテム本消去
        List<ItemData> bagitemdata = new List<ItemData>();
        // Items whose ID contains EVENT are dropped from both the bag and the deposit. New lists
        // are built rather than removing inside the foreach, since changing a List during foreach
        // throws.
        foreach (ItemData item in gameManager.playData.bagitemdata) {
            if (item.getItemID().IndexOf("EVENT") == -1) {
                bagitemdata.Add(item);
            }
        }
        gameManager.playData.bagitemdata = bagitemdata;

        List<ItemData> deposititemdata = new List<ItemData>();
        foreach (ItemData item in gameManager.playData.deposititemdata) {
            if (item.getItemID().IndexOf("EVENT") == -1) {
                deposititemdata.Add(item);
            }
        }
        gameManager.playData.deposititemdata = deposititemdata;

        // As in actionmove, a flagevent of 1 becomes -1 before the return home. Any other value is
        // left as it is.
        if (gameManager.mainManager.GetComponent<dungeonManager>().flagevent == 1) {
            gameManager.mainManager.GetComponent<dungeonManager>().flagevent = -1;
        }

        gameManager.mainManager.GetComponent<dungeonManager>().returnhome();
    }

    /// <summary>移動確認ダイアログ</summary>
    void move() {
        // An empty se falls back to the default move sound.
        if (drivingevent.se == string.Empty) {
            soundManager.playSE("move");
        } else {
            soundManager.playSE(drivingevent.se);
        }
        // mapID and the queued nextevent list are cleared before the curtain opens.
        gameManager.playData.mapID = string.Empty;
        gameManager.playData.nextevent = new List<EventData>(); // 次のイベント予約をクリア

        // マップオブジェクトの変更
        changeMapobject();

        // アイテム消去
        if (drivingevent.delitem1 != string.Empty || drivingevent.delitem2 != string.Empty) {
            ItemData delitemdata1 = null;
            ItemData delitemdata2 = null;
            for (int i = 0; i < gameManager.playData.bagitemdata.Count; i++) {
                if (drivingevent.delitem1 != string.Empty && gameManager.playData.bagitemdata[i].getItemID() == drivingevent.delitem1) {
                    delitemdata1 = gameManager.playData.bagitemdata[i];
                }
                if (drivingevent.delitem2 != string.Empty && gameManager.playData.bagitemdata[i].getItemID() == drivingevent.delitem2) {
                    delitemdata2 = gameManager.playData.bagitemdata[i];
                }
            }
            if (delitemdata1 != null) {
                gameManager.playData.deleteItemData(delitemdata1);
            }
            if (delitemdata2 != null) {
                gameManager.playData.deleteItemData(delitemdata2);
            }

        }

        // イベントフラグを潰す
        gameManager.playData.progressEvent(drivingevent.eventid);

        // カーテン召喚
        GameObject objCurtain = Instantiate(Resources.Load<GameObject>("Prefab/System/Curtain"));
        // The curtain gets this object and actionmove. The map objects, item deletion and event
        // flag are all settled before it opens.
        objCurtain.GetComponent<curtainManager>().init(
            this.gameObject, "actionmove", "Loading ...", Color.black
        );
    }

    /// <summary>move処理</summary>
    void actionmove() {
        // イベント処理前に処理を済ませておきたい同時系
        DungeonData dungeondata = dataManager.findDungeonDB(gameManager.playData.dungeonID);
        // The dungeon being left sets its clearevent flag here, while dungeonID still names it.
        // After the next assignment, the same lookup would find the destination instead.
        if (dungeondata.clearevent != string.Empty) {
            gameManager.playData.setUpEventFlag(dungeondata.clearevent, dungeondata.flag);
        }

        // flag
        gameManager.playData.dungeonID = drivingevent.t_dungeon;
        // The hero's grid position becomes the event's t_x and t_y in the target dungeon
        // t_dungeon.
        CharData herodata = gameManager.playData.getHeroData();
        herodata.setLocationX(drivingevent.t_x);
        herodata.setLocationY(drivingevent.t_y);

        // A flagevent of 1, as set by setMoveFinish, becomes -1 before moveDungeon(true) loads the
        // target. Any other value is passed on unchanged.
        if (gameManager.mainManager.GetComponent<dungeonManager>().flagevent == 1) {
            gameManager.mainManager.GetComponent<dungeonManager>().flagevent = -1;
        }

        gameManager.mainManager.GetComponent<dungeonManager>().moveDungeon(true);
    }

    /// <summary>
    /// Used when a MOVE, RETURN or dimension move is declined, or when a ROAD note is closed. It
    /// sets flagevent to 0 outright instead of decrementing.
    /// </summary>
    void nomove() {
        gameManager.mainManager.GetComponent<dungeonManager>().flagevent = 0;
    }

    /// <summary>ワープ</summary>
    void warp() {
        // Reaches actionmove without going through move, so the event's t_dungeon, t_x and t_y are
        // applied directly.
        soundManager.playSE("warp");
        GameObject objCurtain = Instantiate(Resources.Load<GameObject>("Prefab/System/Curtain"));
        objCurtain.GetComponent<curtainManager>().init(
            this.gameObject, "actionmove", "Loading ...", Color.black
        );
    }

    /// <summary>交換アクション</summary>
    void actionExchange() {
        // 交換したアイテムをもらう
        ItemData itemdata = dataManager.findItemDB(drivingevent.drop);
        // The item fetched from the item table by drop is initialised before it goes into the bag.
        itemdata.init();
        gameManager.playData.addBagItemData(itemdata, true);
        soundManager.stopBGM();
        soundManager.playSE("getrare");
        // The ITEM dialog shows the received item, with this object passed and no callback names.
        GameObject objdialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
        objdialog.GetComponent<UIDialog>().init(
            "ITEM",
            string.Empty, string.Empty, this.gameObject, string.Empty, string.Empty, itemdata
        );

        // 交換で使ったアイテムを消す
        if (drivingevent.delitem1 != string.Empty || drivingevent.delitem2 != string.Empty) {
            ItemData delitemdata1 = null;
            ItemData delitemdata2 = null;
            for (int i = 0; i < gameManager.playData.bagitemdata.Count; i++) {
                if (drivingevent.delitem1 != string.Empty && gameManager.playData.bagitemdata[i].getItemID() == drivingevent.delitem1) {
                    delitemdata1 = gameManager.playData.bagitemdata[i];
                }
                if (drivingevent.delitem2 != string.Empty && gameManager.playData.bagitemdata[i].getItemID() == drivingevent.delitem2) {
                    delitemdata2 = gameManager.playData.bagitemdata[i];
                }
            }
            if (delitemdata1 != null) {
                gameManager.playData.deleteItemData(delitemdata1);
            }
            if (delitemdata2 != null) {
                gameManager.playData.deleteItemData(delitemdata2);
            }
        }

        // The damage floor is refreshed, and the event flag is set to 1 with setUpEventFlag rather
        // than progressEvent.
        gameManager.mainManager.GetComponent<dungeonManager>().setDamageFloor();
        gameManager.playData.setUpEventFlag(drivingevent.eventid, 1);
    }

    /// <summary>変換アクション</summary>
    void actionchange() {

        // The bag is re-checked when the player confirms. magicnum ends on the last index whose ID
        // matches needitem1.
        int magicnum = -1;
        bool have = false;
        for (int i = 0; i < gameManager.playData.bagitemdata.Count; i++) {
            if (gameManager.playData.bagitemdata[i].getItemID() == drivingevent.needitem1) {
                have = true;
                magicnum = i;
            }
        }

        if (have == false) {
            soundManager.playSE("error");
            GameObject objdialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
            // With the item missing, an error sound plays, and the message is built from two
            // localized fragments around the item's name from the item table.
            objdialog.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("noeventitem1") + dataManager.findItemDB(drivingevent.needitem1).getName() + dataManager.findLocalText("noeventitem2"), null, string.Empty, string.Empty);
            return;
        }

        soundManager.playSE("open");
        ItemData itemdata = dataManager.findItemDB(drivingevent.drop);
        itemdata.init();
        // The new item is appended first. Add puts it at the end, so magicnum still points at the
        // held item, which is removed next.
        gameManager.playData.bagitemdata.Add(itemdata);
        gameManager.playData.bagitemdata.Remove(gameManager.playData.bagitemdata[magicnum]);
        gameManager.playData.progressEvent(drivingevent.eventid);
    }

    /// <summary>スイッチキーアクション</summary>
    void actionswitch() {
        // Unlike actionget, no item is given: the switch swaps the map object, deletes the listed
        // items and progresses the event.
        soundManager.playSE(drivingevent.se);

        // マップオブジェクトの変更
        changeMapobject();

        // アイテム消去
        if (drivingevent.delitem1 != string.Empty || drivingevent.delitem2 != string.Empty) {
            ItemData delitemdata1 = null;
            ItemData delitemdata2 = null;
            for (int i = 0; i < gameManager.playData.bagitemdata.Count; i++) {
                if (drivingevent.delitem1 != string.Empty && gameManager.playData.bagitemdata[i].getItemID() == drivingevent.delitem1) {
                    delitemdata1 = gameManager.playData.bagitemdata[i];
                }
                if (drivingevent.delitem2 != string.Empty && gameManager.playData.bagitemdata[i].getItemID() == drivingevent.delitem2) {
                    delitemdata2 = gameManager.playData.bagitemdata[i];
                }
            }
            if (delitemdata1 != null) {
                gameManager.playData.deleteItemData(delitemdata1);
            }
            if (delitemdata2 != null) {
                gameManager.playData.deleteItemData(delitemdata2);
            }

        }

        // イベントフラグを潰す
        gameManager.playData.progressEvent(drivingevent.eventid);
    }

    /// <summary>アイテム取得</summary>
    void actionget() {
        soundManager.playSE(drivingevent.se);

        // オブジェクトの変更
        if (drivingevent.obj2 != string.Empty && drivingevent.searchname != string.Empty) {
            GameObject preobj = Instantiate(Resources.Load<GameObject>("Prefab/" + drivingevent.obj2));
            GameObject obj = GameObject.Find(drivingevent.searchname).gameObject;

            preobj.transform.SetParent(obj.transform.parent);
            preobj.transform.position = obj.transform.position;
            preobj.transform.eulerAngles = obj.transform.eulerAngles;
            if (drivingevent.searchname2 != string.Empty) {
                preobj.name = drivingevent.searchname2;
            }

            Destroy(obj);
        }

        // アイテムをゲット
        ItemData itemdata = dataManager.findItemDB(drivingevent.drop);
        itemdata.init();
        gameManager.playData.addBagItemData(itemdata, true);
        soundManager.stopBGM();
        soundManager.playSE("getrare");
        GameObject objdialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
        objdialog.GetComponent<UIDialog>().init(
            "ITEM",
            string.Empty, string.Empty, this.gameObject, string.Empty, string.Empty, itemdata
        );

        // イベントフラグを潰す
        gameManager.playData.progressEvent(drivingevent.eventid);
    }

    /// <summary>売却アクション</summary>
    void actionsell() {
        // Find returns the first bag item whose ID equals needitem1, or null when there is none.
        ItemData itemdata = gameManager.playData.bagitemdata.Find(a => a.getItemID() == drivingevent.needitem1);
        if (itemdata == null) {
            soundManager.playSE("error");
            StartCoroutine(finishTalk("nosellitem"));
            return;
        }
        soundManager.playSE("cash");
        // Gold grows by the item's sell value for the hero, then the item is removed and the hero
        // status display is refreshed.
        gameManager.playData.gold += itemdata.getSell(gameManager.playData.getHeroData());
        gameManager.playData.deleteItemData(itemdata);
        gameManager.mainManager.GetComponent<dungeonManager>().showHeroStatus();
    }

    /// <summary> 売却結果 </summary>
    IEnumerator finishTalk(string alert = "") {
        // The wait goes through getWaitTime like the other delays. An empty alert shows nothing
        // after it.
        yield return new WaitForSeconds(gameManager.getWaitTime(0.0f));

        if (alert != string.Empty) {
            GameObject objdialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
            objdialog.GetComponent<UIDialog>().init("OKONLY",
                string.Empty,
                dataManager.findLocalText(alert), null, string.Empty, string.Empty
            );
        }
    }

    /// <summary>
    /// Runs after a move: an event on the hero's square sets flagevent to 1 and is driven,
    /// otherwise flagevent becomes 0.
    /// </summary>
    public void setMoveFinish() {
        // 次のイベントのチェック
        EventData eventdata = afterEvent();

        // 現在座標
        int x = gameManager.playData.getHeroData().getLocationX();
        int y = gameManager.playData.getHeroData().getLocationY();
        // Direction 0 steps y up, 1 steps x up, 2 steps y down and 3 steps x down. Any other
        // direction leaves x and y as read.
        if (gameManager.playData.getHeroData().getDirect() == 0) {
            y++;
        } else if (gameManager.playData.getHeroData().getDirect() == 1) {
            x++;
        } else if (gameManager.playData.getHeroData().getDirect() == 2) {
            y--;
        } else if (gameManager.playData.getHeroData().getDirect() == 3) {
            x--;
        }

        if (eventdata != null) {
            if (GameObject.Find("UIPlayer(Clone)") != null) { }
            gameManager.mainManager.GetComponent<dungeonManager>().flagevent = 1;
            // The event is driven through the eventManager component on mainManager.
            gameManager.mainManager.GetComponent<eventManager>().driveEvent(eventdata);
        } else {
            gameManager.mainManager.GetComponent<dungeonManager>().flagevent = 0;
        }
    }
    /// <summary>次進んだ座標のイベント確認を行う</summary>
    EventData afterEvent() {
        EventData eventdata = null;
        // getMapEvent is given the hero's location and direction plus two zero arguments.
        eventdata = gameManager.mainManager.GetComponent<dungeonManager>().getMapEvent(
            gameManager.playData.getHeroData().getLocationX(),
            gameManager.playData.getHeroData().getLocationY(),
            gameManager.playData.getHeroData().getDirect(), 0, 0
        );

        // A found event whose driven value is -1 is treated the same as no event.
        if (eventdata == null || eventdata.driven == -1) {
            return null;
        } else {
            return eventdata;
        }
    }

    /// <summary>マップオブジェクトの変更</summary>
    void changeMapobject() {
        // Nothing happens unless both obj2 and searchname are set.
        if (drivingevent.obj2 != string.Empty && drivingevent.searchname != string.Empty) {
            GameObject targetobj = GameObject.Find(drivingevent.searchname).gameObject;

            // 次の扉生成
            if (drivingevent.obj2 != string.Empty && drivingevent.obj2 != "DESTROY") {
                GameObject newobj = Instantiate(Resources.Load<GameObject>("Prefab/" + drivingevent.obj2));
                newobj.transform.SetParent(targetobj.transform.parent);
                newobj.transform.position = targetobj.transform.position;
                newobj.transform.eulerAngles = targetobj.transform.eulerAngles;
            }
            if (drivingevent.obj2 != string.Empty || drivingevent.obj2 != "DESTROY") {
                // The target is then removed, so with obj2 set to DESTROY the spot is simply
                // cleared.
                Destroy(targetobj);
            }
        }
    }

    IEnumerator deleteFakeobj(GameObject delobj) {

        // Each frame, x and z shrink by 64 * deltaTime and y grows by twice that, with x and z
        // clamped at 0. At 60 fps the step is about 1.07, so a wall with x scale 1 reaches 0 after
        // one frame.
        while (delobj.transform.localScale.x > 0) {
            Vector3 scale = delobj.transform.localScale;
            float val = 64 * Time.deltaTime;
            scale.x -= val;
            scale.y += val * 2;
            scale.z -= val;
            if (scale.x < 0) {
                scale.x = 0;
            }
            if (scale.z < 0) {
                scale.z = 0;
            }
            delobj.transform.localScale = scale;
            yield return null;
        }

        // After x reaches 0, the object is destroyed and flagevent is decremented.
        Destroy(delobj);
        gameManager.mainManager.GetComponent<dungeonManager>().flagevent--;

    }

    void actionopenchest() {
        // The yes choice of the CHESTMOVIE dialog takes the same path as adsuccess_chest.
        adsuccess_chest();
    }

    /// <summary>
    /// Finds the random chest again by chestno and passes true as startTrap's fifth argument. This
    /// is the only call here that does so.
    /// </summary>
    public void adsuccess_chest() {
        ChestData chestdata = gameManager.playData.chestdata[drivingevent.chestno];
        GameObject targetobj = GameObject.Find(drivingevent.obj + "(" + drivingevent.eventid + drivingevent.chestno + ")");
        StartCoroutine(gameManager.mainManager.GetComponent<trapManager>().startTrap(chestdata, targetobj, false, string.Empty, true));
    }

    /// <summary>
    /// Both public error paths show a localized error message and then open the chest through
    /// actionnoopenchest.
    /// </summary>
    public void adskip_chest() {
        soundManager.playSE("error");
        GameObject objdialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
        objdialog.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("errormovie0"), null, string.Empty, string.Empty);
        actionnoopenchest();
    }

    public void adfail_chest() {
        soundManager.playSE("error");
        GameObject objdialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
        objdialog.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("errormovie1"), null, string.Empty, string.Empty);
        actionnoopenchest();
    }

    /// <summary>
    /// Decrements only when flagevent is positive, so this callback never takes it below zero.
    /// </summary>
    void finishobject() {
        if (gameManager.mainManager.GetComponent<dungeonManager>().flagevent > 0) {
            gameManager.mainManager.GetComponent<dungeonManager>().flagevent--;
        }
    }

    void actionnoopenchest() {
        // Sets the chest's trap to NOMOVIE before opening it through startTrap with the normal
        // arguments.
        ChestData chestdata = gameManager.playData.chestdata[drivingevent.chestno];
        chestdata.trap = "NOMOVIE";//////////////////広告リトライ
        GameObject targetobj = GameObject.Find(drivingevent.obj + "(" + drivingevent.eventid + drivingevent.chestno + ")");
        StartCoroutine(gameManager.mainManager.GetComponent<trapManager>().startTrap(chestdata, targetobj, false,string.Empty));
    }
}
