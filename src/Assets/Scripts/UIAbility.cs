/*
 * Shows the hero's ability screen. inittime loads the hero's CharData and the ability list for the
 * current ability level, builds one UI slot per ability by cloning a template slot, then fills
 * each slot's stars, names, costs and equipment icons. touchSlot moves the highlighted selection,
 * and up spends gold to raise the selected ability one step and then redraws every slot. The mode
 * string, CHECK or TRAINING, decides whether the level-up button is shown and which screen back
 * returns to. init must run before touchSlot or up, since both use the arrays and data it fills.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アビリティ画面
/// </summary>
public class UIAbility : MonoBehaviour
{
    /// <summary>
    /// Overlay shown while inittime builds the slots; it is hidden again once both redraws have
    /// finished.
    /// </summary>
    [SerializeField]
    private GameObject waitobj; // 表示切替のために　GameObject型を利用

    private CharData chardata; // Gold, Name などをキャラデータクラスから持ってきている
    private List<AbilityData> abilitydata; // 各キャラクターのアビリティステータスリスト

    [SerializeField]
    private GameObject baseslot; // baseslotとなるゲームオブジェクト
    /// <summary>
    /// Filled by showItem with one entry per ability, at the same index as abilitydata; entry 0 is
    /// baseslot itself.
    /// </summary>
    private GameObject[] abilityslot; // 各キャラに紐づいている　Star/Green など　UIオブジェクトの要素情報
    /// <summary>
    /// Holds the "iconequip" child of each slot, at the same indices as abilityslot; updataSlot
    /// shows or hides these.
    /// </summary>
    private GameObject[] abilityequip; // Icon など　UIオブジェクトの要素情報

    [Header("獲得ボタン（確認画面では表示しない）")]
    [SerializeField]
    private GameObject buttonup;

    /// <summary>
    /// Only the exact strings "CHECK" and "TRAINING" change behaviour; any other value hides the
    /// level-up button, and back then only removes this screen.
    /// </summary>
    private string mode; // CHECK か TRAINING を記録
    /// <summary>
    /// Index into both abilityslot and abilitydata; touchSlot reads it from the slot object's name,
    /// so it always equals a slot number.
    /// </summary>
    private int selectno; // 0-index Number どのアビリティを選んでいるか記録する

    [Header("獲得アビリティの表示")]
    [SerializeField]
    private Text abilitynum1; // 取得できる数 ex:5 
    [SerializeField]
    private Text abilitynum2; // 残り取得可能か ex:2 

    [Header("スクロールバー調整（バグ？）")]
    [SerializeField]
    private GameObject handleobj;

    /// <summary>
    /// 初回フレーム更新直前に実行
    /// </summary>
    void Start()
    {
        // Clears both offsets so the handle's RectTransform fills its anchors exactly; this runs
        // once at Start, before any slots exist.
        handleobj.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0); //サイズを0に（よくわからないけど）
        handleobj.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0); //サイズを0に（よくわからないけど）
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void init(string mode)
    {
        // The setup runs in a coroutine so the wait overlay can be drawn for a frame before the
        // slots are built.
        StartCoroutine(inittime(mode));
    }

    /// <summary>
    /// 初期化コルーチン
    /// </summary>
    /// <param name="mode"></param>
    /// <returns></returns>
    private IEnumerator inittime(string mode)
    {
        waitobj.SetActive(true);
        // Yielding one frame lets the overlay render before the synchronous slot building below.
        yield return null;

        this.mode = mode;
        chardata = gameManager.playData.getHeroData(); //Goldの管理
        // The list depends on playData.abilitylevel, and its Count sets how many slots showItem
        // builds.
        abilitydata = dataManager.getAbilityDB(gameManager.playData.abilitylevel); //すべてのアビリティを表示アビリティにセット

        if (mode == "TRAINING")
        {
            buttonup.SetActive(true);
        }
        else
        {
            buttonup.SetActive(false);
        }
        // Selection restarts at the first slot, so showSelect highlights slot 0 after each init.
        selectno = 0;

        // showItem must run first, because showSelect walks abilityslot, which showItem creates.
        showItem();//リストを取得してObj化
        showSelect();//リストを取得してObj化

        waitobj.SetActive(false);
    }

    /// <summary>
    /// 毎フレーム実行する処理
    /// </summary>
    void Update()
    {
        //ダイアログが開いているときは反応しない
        if (Input.GetKeyDown(KeyCode.Escape) && gameManager.dialog == null)
        {
            // back hands control to another screen and removes this one through
            // gameManager.deleteUI, so the return stops further work in this Update.
            back();
            return;
        }
    }

    /// <summary>
    /// 戻るボタン
    /// </summary>
    public void back()
    {
        soundManager.playSE("cancel");

        // CHECK returns to the status screen and TRAINING opens a talk screen with "GUILD"; in
        // either case this screen is removed last.
        if (mode == "CHECK")
        {
            gameManager.setUI(
                gameManager.mainManager.GetComponent<dungeonManager>().UIStatus); //UIステータスに戻る
        }

        if (mode == "TRAINING")
        {
            GameObject obj = gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UITalk);
            obj.GetComponent<UITalk>().init(
                "GUILD", string.Empty, string.Empty);
        }

        gameManager.deleteUI(gameObject);
    }

    /// <summary>
    /// スロットをタッチする処理
    /// </summary>
    /// <param name="obj"></param>
    public void touchSlot(GameObject obj)
    {
        // Slot objects must be named "Slot" plus their index, so "Slot3" gives 3. Clones are
        // renamed in showItem, but slot 0 relies on baseslot already having a name that parses
        // this way.
        int no = int.Parse(obj.name.Replace("Slot", string.Empty)); //スロット番号
        // Touching the slot that is already selected does nothing, not even a sound.
        if (selectno != no)
        {
            soundManager.playSE("click");
            selectno = no; //変更して
            showSelect(); //更新する
        }
        else{}
    }

    /// <summary>
    /// 表示テーブル順の数だけのアビリティオブジェクトをリスト化してセットする
    /// （最大数が変動する場合があるから、アビリティリスト上の最大テーブル数に応じて動的にする）
    /// </summary>
    private void showItem()
    {
        // Both arrays are sized from the ability count, so a list of 4 gives slots 0 to 3.
        abilityslot = new GameObject[abilitydata.Count]; //データベースの最大表示テーブル順
        abilityequip = new GameObject[abilitydata.Count]; //データベースの最大表示テーブル順

        for (int i = 0; i < abilitydata.Count; i++)
        {
            // Slot 0 reuses the template object, so an empty ability list builds no slots and
            // leaves baseslot as it was.
            if (i == 0)//０番目の場合はアセット上にあるオブジェクトをそのまま使う
            {
                baseslot.SetActive(true);
                abilityslot[i] = baseslot;
            }
            else//二回目以降の場合はインスタンスでObj化して、同じ親に付ける
            {
                // Copies take baseslot's current state, including the active flag set at i == 0.
                abilityslot[i] = Instantiate(baseslot);
                // The copy is renamed so touchSlot can parse its index; a plain Instantiate name
                // would end in "(Clone)".
                abilityslot[i].name = "Slot" + i;
                // SetParent keeps the world transform by default, which can change the copy's
                // local scale, so the next line resets it to 1.
                abilityslot[i].transform.SetParent(baseslot.transform.parent);
                abilityslot[i].GetComponent<RectTransform>().localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }

            // Find uses a path relative to the slot, so every slot needs an "iconequip" child or
            // reading gameObject throws.
            abilityequip[i] = abilityslot[i].transform.Find("iconequip").gameObject;
        }

        updataSlot(); //ステータスを更新するだけ
    }

    /// <summary>
    /// 各アビリティのステータスを更新するだけ
    /// </summary>
    private void updataSlot()
    {
        // The second text shows the remaining room; for example, a maximum of 5 with 3 taken shows
        // 2.
        abilitynum1.text = string.Empty + chardata.getAbilityNum(); // 取得できそうな数
        abilitynum2.text = string.Empty + (chardata.getAbilityMaxnum() - chardata.getAbilityNum()); // 残り取得可能か

        for (int i = 0; i < abilitydata.Count; i++) //現在取れるアビリティデータ分だけ更新
        {
            // Both levels come from the hero's own record, keyed by the ability ID; the list
            // entries supply the display data and costs.
            int abilitylevel = chardata.getAbilityLevel(abilitydata[i].getID()); //現在の段階
            int abilitiedlevel = chardata.getAbilitiedLevel(abilitydata[i].getID()); //開放された段階

            // The loop expects five star texts, Star0 to Star4. At level 2 with 4 unlocked, stars
            // 0–1 turn yellow, stars 2–3 take the second colour and star 4 is half-transparent
            // white.
            for (int j = 0; j < 5; j++)
            {
                //現在の段階分の星はYellowに
                if (j < abilitylevel)
                {
                    abilityslot[i].transform.Find("Star/Star" + j).GetComponent<Text>().color = new Color(1.0f, 1.0f, 0.0f, 1.0f); ;
                }
                //開放された後の段階分はGreenに
                else if (j < abilitiedlevel)
                {
                    abilityslot[i].transform.Find("Star/Star" + j).GetComponent<Text>().color = new Color(0.5f, 0.5f, 1.0f, 1.0f); ;
                }
                else //それ以外の★はGrayOut
                {
                    abilityslot[i].transform.Find("Star/Star" + j).GetComponent<Text>().color = new Color(1.0f, 1.0f, 1.0f, 0.5f); ;
                }
            }

            abilityslot[i].transform.Find("Name"). //アビリティの名前
                            GetComponent<Text>().text = abilitydata[i].getName();
            abilityslot[i].transform.Find("icon"). //アビリティ左の四角いアイコンを取得する
                            GetComponent<Image>().sprite = abilitydata[i].getIcon();
            abilityslot[i].transform.Find("Nameskill"). //現在の段階のスキル名
                            GetComponent<Text>().text = abilitydata[i].getNameskill(abilitylevel, true);
            abilityslot[i].transform.Find("Nameskill").GetComponent<Text>().color =
                            abilitydata[i].getNameColor(abilitylevel);
            abilityslot[i].transform.Find("Text").GetComponent<Text>().text =
                            abilitydata[i].getInfo(abilitylevel);
            
            // A cost of -1 marks an ability that cannot be raised further and is shown as "---";
            // up() checks the same -1.
            string needgold = string.Empty + abilitydata[i].getNeedGold(chardata);
            if (needgold == "-1")
            {
                needgold = "---";
            }
            abilityslot[i].transform.Find("Gold").GetComponent<Text>().text =
                            needgold;

            // A null sprite means this level needs no equipment, so the slot's equipment icon
            // holder is hidden.
            Sprite equipment = abilitydata[i].getNeedequip(abilitylevel);

            if (equipment == null)
            {
                abilityequip[i].SetActive(false);
            }
            else
            {
                abilityequip[i].SetActive(true);
                abilityequip[i].transform.Find("icon"). //必要装備のアイコン
                            GetComponent<Image>().sprite = equipment;
            }
        }
    }

    /// <summary>
    /// 色を背景色を変更する処理
    /// </summary>
    private void showSelect()
    {
        // Every slot is repainted, so only the slot at selectno keeps a visible half-transparent
        // white background.
        for (int i = 0; i < abilityslot.Length; i++)
        {
            if (i == selectno)
            {
                abilityslot[i].transform.Find("back").GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
            }
            else
            {
                abilityslot[i].transform.Find("back").GetComponent<Image>().color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            }
        }
    }

    /// <summary>
    /// アビリティの星を開放するとき（★を増やす）
    /// </summary>
    public void up()
    {
        //--アビリティ開放に必要なGoldが足りない場合
        if (gameManager.playData.gold < abilitydata[selectno].getNeedGold(chardata) &&
            !gameManager.goldfree)
        {
            // Gold shortage is checked first and skipped entirely when gameManager.goldfree is
            // set; each failed check plays an error sound and opens an OKONLY dialog with
            // localized text.
            soundManager.playSE("error");
            GameObject obj = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
            obj.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("shortgold"),
                                                    null, string.Empty, string.Empty, null, true);
            return;
        }

        //--アビリティがMAXの場合
        if (abilitydata[selectno].getNeedGold(chardata) == -1)
        {
            // A cost of -1 means the ability is already at its maximum. With gold of zero or more
            // the first check never catches -1, because gold < -1 is false, so it reaches this
            // check.
            soundManager.playSE("error");
            GameObject obj = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
            obj.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("maxab"),
                null, string.Empty, string.Empty, null, true);
            return;
        }

        //--開放できるアビリティ数が最大の場合
        if (chardata.getAbilityNum() >= chardata.getAbilityMaxnum() && !gameManager.allability)
        {
            // The total of raised abilities is capped by getAbilityMaxnum unless
            // gameManager.allability is on.
            soundManager.playSE("error");
            GameObject obj = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
            obj.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("maxsumab"),
                null, string.Empty, string.Empty, null, true);
            return;
        }

        // Gold is deducted only after all three checks pass, and not at all in gold-free mode.
        if (!gameManager.goldfree)
        {
            gameManager.playData.gold -= abilitydata[selectno].getNeedGold(chardata);
        }
        // setAbilityLevel returns the new level, which picks the star effect to show: level 3
        // activates "Star/fireflower2".
        int level = chardata.setAbilityLevel(abilitydata[selectno].getID());

        soundManager.playSE("levelup");

        //★を開放
        abilityslot[selectno].transform.Find("Star/fireflower" + (level - 1)).gameObject.SetActive(true);
        // Raising ABILITY-MAGIC to level 5 also switches the player object into float mode at
        // once.
        if (abilitydata[selectno].getID() == "ABILITY-MAGIC" && level == 5)
        {
            gameManager.mainManager.GetComponent<dungeonManager>().playerobj.GetComponent<ObjControler>().setFloatmode(true);
        }

        // The hero status display is refreshed first, then updataSlot redraws every slot, not only
        // the selected one.
        gameManager.mainManager.GetComponent<dungeonManager>().showHeroStatus(); //ステータスを一時更新する
        updataSlot(); //★の増加処理（結果を反映させる）
    }

    /// <summary>
    /// Waits a scaled two seconds from gameManager.getWaitTime, then destroys the given object.
    /// </summary>
    private IEnumerator delfireflower(GameObject obj)
    {
        yield return new WaitForSeconds(gameManager.getWaitTime(2.0f));
        Destroy(obj);
    }
}
