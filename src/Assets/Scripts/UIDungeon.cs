/*
 * Lists travel destinations and moves the hero to the chosen one. init runs inittime, which shows
 * a wait overlay for a frame, builds dungeondata from the dungeon DB filtered by mode, creates one
 * slot per entry in reverse order and highlights the selection. Each slot name carries its index
 * into dungeondata. Tapping an unselected slot selects it, and tapping the selected slot calls
 * move. move checks for a required item, resets a boss event flag, places the hero and starts a
 * curtain that later calls actionmove, which asks dungeonManager to load the dungeon and removes
 * this UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 宿短移動UI
/// </summary>
public class UIDungeon : MonoBehaviour
{
    [SerializeField]
    private GameObject waitobj;
    [SerializeField]
    private GameObject baseslot;
    [SerializeField]
    private List<GameObject> dungeonslot;
    private List<DungeonData> dungeondata;
    /// <summary>
    /// Holds an index into dungeondata, not a slot index; slots run in the opposite order.
    /// </summary>
    private int selectno;

    [SerializeField]
    private GameObject handleobj;

    private void Start()
    {
        // 怪しいので保険……
        handleobj.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        handleobj.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (gameManager.dialog == null)
            {
                back();
            }
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void init(int mode)
    {
        StartCoroutine(inittime(mode));
    }

    private IEnumerator inittime(int mode)
    {
        waitobj.SetActive(true);
        // Waiting one frame lets the wait overlay appear before the DB scan and slot creation.
        yield return null;

        var alldungeon = dataManager.getDungeonDB();

        // 旅の扉リストの作成
        dungeondata = new List<DungeonData>();


        // Mode 1 keeps DB order and includes only IDs found in playData.dungeon; an ID listed
        // twice there is added twice.
        if (mode == 1)
        {
            // デバッグ処理、全ダンジョンを表示
            if (gameManager.alldungeon)
            {
                dungeondata.AddRange(alldungeon);
            }
            else
            {
                for (int i = 0; i < alldungeon.Length; i++)
                {
                    for (int k = 0; k < gameManager.playData.dungeon.Count; k++)
                    {
                        if (alldungeon[i].id == gameManager.playData.dungeon[k])
                        {
                            dungeondata.Add(alldungeon[i]);
                        }
                    }
                }
            }
        }

        // ワールドマップ用の処理、使用していないダンジョンも表示する（こちらはプレイヤーが使用するだけ）
        if (mode == 2)
        {
            // デバッグ処理、全ワールドマップを表示
            if (gameManager.alldungeon)
            {
                dungeondata.AddRange(dataManager.getDungeonDB());
            }
            else
            {
                for (int k = 0; k < gameManager.playData.dungeon2.Count; k++)
                {
                    // Mode 2 follows the order of playData.dungeon2 and looks each ID up directly.
                    dungeondata.Add(dataManager.findDungeonDB(gameManager.playData.dungeon2[k]));
                }
            }
        }

        // selectnoの初期化は末尾から
        selectno = dungeondata.Count-1;

        showItem();
        showSelect();

        waitobj.SetActive(false);
    }

    public void back()
    {
        soundManager.playSE("cancel");

        // 宿移動キャンセル
        gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UIPlayer, null);
        // Cancelling clears the turn and event flags set for this move and brings back the player
        // UI.
        gameManager.mainManager.GetComponent<dungeonManager>().isturn = false;
        gameManager.mainManager.GetComponent<dungeonManager>().flagevent = 0;
        gameManager.deleteUI(gameObject);
    }

    public void touchSlot(GameObject obj)
    {
        // Slot names are "Slot" plus the data index, so "Slot3" parses back to 3.
        int no = int.Parse(obj.name.Replace("Slot", string.Empty));

        if (selectno != no)
        {
            soundManager.playSE("click");
            selectno = no;
            showSelect();
        }
        else
        {
            move();
        }
    }

    private void showItem()
    {
        // スロットの作成
        dungeonslot = new List<GameObject>();
        int i = 0;
        // Walking backwards puts the last data entry at the top; the first pass reuses baseslot
        // itself, and later passes clone it under the same parent.
        for (int k = dungeondata.Count - 1; k > -1; k--)
        {
            GameObject clone = null;
            // スロットの作成 baseslotで初回生成、cloneで複製
            if (i == 0)
            {
                baseslot.SetActive(true);
                clone = baseslot;
                dungeonslot.Add(clone);
                clone.name = "Slot" + k;
            }
            else
            {
                clone = Instantiate(baseslot);
                dungeonslot.Add(clone);
                clone.name = "Slot" + k;
                clone.transform.SetParent(baseslot.transform.parent);
                // The scale is reset to 1 because SetParent keeps the world transform by default,
                // which can leave a clone with a different local scale.
                clone.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
            }
            clone.transform.Find("Icon").GetComponent<Image>().sprite = dungeondata[k].getIcon();
            clone.transform.Find("Name").GetComponent<Text>().text = dungeondata[k].getName();

            // デバッグ用
            if (gameManager.alldungeon)
            {
                clone.transform.Find("Name").GetComponent<Text>().text += dungeondata[k].no;
            }

            clone.transform.Find("Text").GetComponent<Text>().text = dungeondata[k].getInfo();

           clone.transform.Find("Star").GetComponent<Text>().text = string.Empty;
            // ★★段計算
            int star = dungeondata[k].showlv;

            // Each full 5 levels above 5 moves up one row, and the row picks the colour; for
            // example, showlv 12 goes 12 to 7 to 2, giving row 2 and two red stars.
            int row = 0;
            // 5以下になるまで減らす
            while (star > 5)
            {
                row++;
                star -= 5;
            }

            for (int s = 0; s < star; s++)
            {
                clone.transform.Find("Star").GetComponent<Text>().text += "★";
            }

            // A row of 4 or more matches no branch, so the Star text keeps its prefab colour.
            if (row == 0)
            {
                clone.transform.Find("Star").GetComponent<Text>().color = new Color(1f, 1f, 0f);
            }

            if (row == 1)
            {
                clone.transform.Find("Star").GetComponent<Text>().color = new Color(1f, 0.5f, 0f);
            }

            if (row == 2)
            {
                clone.transform.Find("Star").GetComponent<Text>().color = new Color(1f, 0f, 0f);
            }

            if (row == 3)
            {
                clone.transform.Find("Star").GetComponent<Text>().color = new Color(1f, 0f, 1f);
            }

            i++;
        }
    }

    private void showSelect()
    {
        for (int i = 0; i < dungeonslot.Count; i++)
        {
           // Slot i shows data index Count-1-i; with 4 entries and selectno 3, slot 0 is
           // highlighted.
           if (i == (dungeonslot.Count - selectno - 1))
             {
                dungeonslot[i].transform.Find("back").GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            }
            else
            {
                dungeonslot[i].transform.Find("back").GetComponent<Image>().color = new Color(0, 0, 0, 0);
            }
        }
    }

    public void move()
    {
        DungeonData data = dungeondata[selectno];

        // A non-empty need is an item ID that must be in the bag; without it the move is refused
        // before any play data changes.
        if(data.need!=string.Empty)
        {
            bool ishave = false;

            // アイテムを持ってるかチェック
            for (int i = 0; i < gameManager.playData.bagitemdata.Count; i++)
            {
                if (gameManager.playData.bagitemdata[i].getItemID() == data.need)
                {
                    ishave = true;
                    break;
                }
            }

            // アイテムを持ってなかったら、ここでキャンセル
            if (!ishave)
            {
                ItemData itemdata = dataManager.findItemDB(data.need);

                soundManager.playSE("error");
                GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
                dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty
                                                             , dataManager.findLocalText("nodungeonneeditem1") + itemdata.getName() + dataManager.findLocalText("nodungeonneeditem2")
                                                             , null
                                                             , string.Empty, string.Empty);
                return;
            }
        }

        if (data.bossrevival != string.Empty)
        {
            EventData evedata=dataManager.findEventDB(data.bossrevival);
            // The boss event flag is reset only when the event exists in the event DB.
            if(evedata != null)
            {
                gameManager.playData.setFixEventFlag(data.bossrevival, 0);
            }
        }

        // 主人公データに場所を覚えさせる
        gameManager.playData.dungeonID = data.id;
        // Clearing mapID with the new dungeonID and hero position gives moveDungeon a fresh
        // location to load.
        gameManager.playData.mapID = string.Empty;

        // 主人公の位置を設定
        CharData hero = gameManager.playData.getHeroData();
        hero.setLocationX(data.posx);
        hero.setLocationY(data.posy);

        soundManager.playSE("move");

        GameObject curtain = Instantiate(Resources.Load<GameObject>("Prefab/System/Curtain"));
        // The curtain calls actionmove on this object by name once its transition is done, so the
        // scene change waits for the fade.
        curtain.GetComponent<curtainManager>().init(gameObject, "actionmove", "Loading ...", Color.black, 1f);
    }

    private void actionmove()
    {
        // An event flag of 1 is turned into -1 before the move; back() instead resets it to 0.
        if(gameManager.mainManager.GetComponent<dungeonManager>().flagevent == 1)
        {
            gameManager.mainManager.GetComponent<dungeonManager>().flagevent = -1;
        }

        // 今いるマップを更新、主人公を配置する
        gameManager.mainManager.GetComponent<dungeonManager>().moveDungeon(true);
        gameManager.deleteUI(gameObject);
    }
}
