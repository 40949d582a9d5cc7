/*
 * Runs the chest-opening sequence as a coroutine on an object that also carries a dungeonManager,
 * which it reads through GetComponent. startTrap may play an unlock animation, then rolls whether
 * the lock opens; on success it either grants an event's rare item through a dialog or passes the
 * chest's items to the item screen. On failure, or for a NOMOVIE chest, it applies the chest's
 * trap to every character in the 3×3 area around the chest, shows an effect, and may teleport the
 * hero or spawn a mimic. Afterwards it clears the chest's records in playData and starts
 * dungeonManager.startTrap; the event path returns before this step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// トラップ演出を管理するクラス
/// </summary>
public class trapManager : MonoBehaviour
{
    /// <summary>
    /// 宝箱用エフェクト
    /// </summary>
    public GameObject effectobj;

    /// <summary>
    /// 初回フレーム更新直前に実行
    /// </summary>
    void Start()
    {
    }

    /// <summary>
    /// 毎フレーム実行する処理
    /// </summary>
    void Update()
    {
    }

    /// <summary>
    /// eventid marks an event chest whose drop replaces the normal items, isad shows an
    /// interstitial ad before opening, and isbosschest changes which record is cleared at the end.
    /// </summary>
    public IEnumerator startTrap(
        ChestData chestdata, GameObject chestobj, 
        bool isbosschest, string eventid = "", bool isad = false)
    {
        // Locked chests play two unlock animations with sound, about 2.5 scaled seconds in all;
        // NOMOVIE chests skip this.
        if (chestdata.locklevel > 0 && chestdata.trap != "NOMOVIE")
        {
            chestobj.GetComponent<Animator>().Play("Chestunlock");
            soundManager.playSE("unlock");
            yield return new WaitForSeconds(gameManager.getWaitTime(0.2f));
            soundManager.playSE("unlock");
            yield return new WaitForSeconds(gameManager.getWaitTime(1.3f));
            chestobj.GetComponent<Animator>().Play("Chestunlock1");
            soundManager.playSE("unlock");
            yield return new WaitForSeconds(gameManager.getWaitTime(0.2f));
            soundManager.playSE("unlock");
            yield return new WaitForSeconds(gameManager.getWaitTime(0.8f));
        }

        //アビリティ解錠成功判定
        bool isunlock = false;
        // Either check can set isunlock; this one succeeds whenever the hero has the unlock
        // ability.
        if (gameManager.playData.getHeroData().getAbilityUnlock())//アビリティを持っていれば
        {
            isunlock = true;
        }

        //通常の解錠判定
        if (Random.Range(
            0, chestdata.locklevel) < gameManager.playData.getHeroData().getDex())
        {
            // The roll passes when a random value from 0 to locklevel-1 is below the hero's dex:
            // with locklevel 10 and dex 4, values 0–3 pass, a 4 in 10 chance.
            isunlock = true;
        }

        // A NOMOVIE chest always takes the trap branch, even when the lock opened.
        if (isunlock && chestdata.trap != "NOMOVIE")
        {
            //アビリティ解錠成功 or 通常の解錠成功判定
            if (isad)
            {
                // The ad is shown first, followed by a fixed half-second pause that getWaitTime
                // does not scale.
                gameManager.mainManager.GetComponent<admobInterstitialManager>().interstitialShow("CHEST", gameObject);
                yield return new WaitForSeconds(0.5f);//間を開けて開ける
            }

            soundManager.playSE("open");
            chestobj.GetComponent<Animator>().Play("Chestopen");
            List<ItemData> itemdata = chestdata.itemdata;

            yield return new WaitForSeconds(gameManager.getWaitTime(1.0f));

            if (eventid != string.Empty)
            {
                // Event chests give the event's drop item instead of the chest contents: one copy
                // is added to the bag, the BGM stops and an ITEM dialog shows it.
                EventData eventdata = dataManager.findEventDB(eventid);
                ItemData droprare = dataManager.findItemDB(eventdata.drop); //入手アイテムをデータ化
                droprare.init(1, 1); //初期化
                gameManager.playData.addBagItemData(droprare, true); //持ち物に追加

                soundManager.stopBGM();
                soundManager.playSE("getrare");

                GameObject obj = Instantiate(Resources.Load<GameObject>("Prefab/System/UIDialog"));
                obj.GetComponent<UIDialog>().init("ITEM", string.Empty, string.Empty,
                    gameObject, string.Empty, string.Empty, droprare, true);

                // The event advances and isturn is cleared before the chest object is removed.
                gameManager.playData.progressEvent(eventid);
                gameManager.mainManager.GetComponent<dungeonManager>().isturn = false;

                if (chestobj != null)
                {
                    Destroy(chestobj);
                }

                // Leaving here skips the record clearing and the dungeonManager.startTrap call at
                // the end of this method.
                yield break;
            }

            // Normal chests pass their item list to a newly opened item screen, and the player
            // field UI, found by name, is destroyed.
            GameObject itemuiobj = gameManager.setUI(//UIを立ち上げ
                gameManager.mainManager.GetComponent<dungeonManager>().UIItem);
            itemuiobj.GetComponent<UIItem>().init("CHEST", string.Empty, itemdata);

            Destroy(GameObject.Find("UIPlayer(Clone)"));//フィールド表示を消しておく

            if (chestobj != null)
            {
                Destroy(chestobj);
            }
        }
        else//トラップ発動
        { 
            // Grid of characters by cell, read from this object's dungeonManager; the teleport
            // step later edits it as well.
            CharData[,] matrixCharObj = GetComponent<dungeonManager>().matrixCharObj;
            bool ishithero = false;

            List<CharData> targetdata = new List<CharData>();
            // The area is the chest cell plus one cell in each direction, clamped to the map: a
            // chest at x 0 covers columns 0–1, and one at x 5 covers columns 4–6.
            int range = 1; //一律で自分の一まわりの四角
            int startx = chestdata.x - range;
            if (startx < 0)
            {
                startx = 0;
            }
            int endx = chestdata.x + range;
            if (endx >= gameManager.map_size)
            {
                endx = gameManager.map_size - 1;
            }
            int starty = chestdata.y - range;
            if (starty < 0)
            {
                starty = 0;
            }
            int endy = chestdata.y + range;
            if (endy >= gameManager.map_size)
            {
                endy = gameManager.map_size - 1;
            }
            for (int x = startx; x <= endx; x++)
            {
                for (int y = starty; y <= endy; y++)
                {
                    if (matrixCharObj[x, y] != null)
                    {
                        // ishithero records whether the hero stood in the area; TELEPORTER moves
                        // the hero only in that case.
                        if (matrixCharObj[x, y].getID() == "Hero")
                        {
                            ishithero = true;
                        }
                        targetdata.Add(matrixCharObj[x, y]);
                    }
                }
            }

            string effectstring = string.Empty;
            string se = string.Empty;
            // The trap-removal ability is a percent chance: with removetrap 30, rolls 0–29 out of
            // 0–99 turn the trap into NOTRAP, which is also written back to chestdata.
            int hitnum = Random.Range(0, 100);
            int removetrap = gameManager.playData.getHeroData().getAbilityRemovetrap();
            if (hitnum < removetrap)//アビリティ発動
            {
                chestdata.trap = "NOTRAP";
            }

            // NOTRAP and NOMOVIE only show the delete effect and play its sound.
            if (chestdata.trap == "NOTRAP" || chestdata.trap == "NOMOVIE")
            {
                effectstring = "delete";
                se = "delete";
            }
            else if (chestdata.trap == "STATUSATTACK")
            {
                effectstring = "trap";
                se = "poison";
                // One of seven status kinds is picked from kindno 0 to 6, and every target
                // receives it through attackStatus.
                int kindno = Random.Range(0, 7);
                string kind = string.Empty;
                if (kindno == 0)
                {
                    kind = "SLEEP";
                }
                else if (kindno == 1)
                {
                    kind = "CONFUSION";
                }
                else if (kindno == 2)
                {
                    kind = "SMOKE";
                }
                else if (kindno == 3)
                {
                    kind = "WEAKENING";
                }
                else if (kindno == 4)
                {
                    kind = "SOFTENING";
                }
                else if (kindno == 5)
                {
                    kind = "BLUNTING";
                }
                else if (kindno == 6)
                {
                    kind = "PARALYSIS";
                }
                else
                {
                    kind = "POISON";
                }

                // A new EffectData is stored on dungeonManager.trapeffect and filled with one
                // ShowData per target, each with damage 0 and the status-down image and sound.
                gameManager.mainManager.GetComponent<dungeonManager>().trapeffect = new EffectData();
                NumData numdata = new NumData();
                //与えたダメージのナンバー用データを作る
                for (int i = 0; i < targetdata.Count; i++)
                {
                    ShowData showdata = new ShowData(); //ナンバーへ渡すデータ
                    showdata.chardata = targetdata[i];
                    showdata.damage = 0;
                    showdata.hitimage1 = "statusdown";
                    showdata.hitimage2 = string.Empty;
                    showdata.criticalimage = string.Empty;
                    showdata.hitsound = "statusdown";
                    showdata.criticalandmiss = 2;
                    numdata.addShowdata(showdata);
                    targetdata[i].attackStatus(kind, 200, 5, 1);
                }
                gameManager.mainManager.GetComponent<dungeonManager>().trapeffect.addChar(numdata);
            }
            else if (chestdata.trap == "POISON1")
            {
                effectstring = "poison";
                se = "poison";
                for (int i = 0; i < targetdata.Count; i++)
                {
                    // POISON1, POISON2 and POISON3 call attackStatus the same way except for the
                    // last argument, which is 1, 3 or 6.
                    targetdata[i].attackStatus("POISON", 200, 5, 1);
                }
            }
            else if (chestdata.trap == "POISON2")
            {
                effectstring = "poison";
                se = "poison";
                for (int i = 0; i < targetdata.Count; i++)
                {
                    targetdata[i].attackStatus("POISON", 200, 5, 3);
                }
            }
            else if (chestdata.trap == "POISON3")
            {
                effectstring = "poison";
                se = "poison";
                for (int i = 0; i < targetdata.Count; i++)
                {
                    targetdata[i].attackStatus("POISON", 200, 5, 6);
                }
            }
            else if (chestdata.trap == "BOM1")
            {
                //50%
                effectstring = "burst";
                se = "blast1";
                gameManager.mainManager.GetComponent<dungeonManager>().trapeffect = new EffectData();
                NumData numdata = new NumData();
                for (int i = 0; i < targetdata.Count; i++)
                {
                    targetdata[i].setIsAttacked(true);

                    // BOM1 takes half of current HP using integer division: 37 HP loses 18 and
                    // keeps 19.
                    int hitdamage = targetdata[i].getHp() / 2;
                    targetdata[i].setBeforeDamage(hitdamage);
                    targetdata[i].setHp(targetdata[i].getHp() - hitdamage);
                    ShowData showdata = new ShowData(); //ナンバーへ渡すデータ
                    showdata.chardata = targetdata[i];
                    showdata.damage = hitdamage;
                    showdata.hitimage1 = string.Empty;
                    showdata.hitimage2 = string.Empty;
                    showdata.criticalimage = string.Empty;
                    showdata.hitsound = string.Empty;
                    showdata.criticalandmiss = 0;
                    numdata.addShowdata(showdata);
                }
                gameManager.mainManager.GetComponent<dungeonManager>().trapeffect.addChar(numdata);
            }
            else if (chestdata.trap == "BOM2")
            {
                //100%
                effectstring = "burst1";
                se = "blast2";

                gameManager.mainManager.GetComponent<dungeonManager>().trapeffect = new EffectData();
                NumData numdata = new NumData();
                for (int i = 0; i < targetdata.Count; i++)
                {
                    targetdata[i].setIsAttacked(true);

                    // BOM2 leaves each target at 1 HP: 37 HP loses 36, and a target already at 1
                    // HP takes 0.
                    int hitdamage = targetdata[i].getHp() - 1;
                    targetdata[i].setBeforeDamage(hitdamage);
                    targetdata[i].setHp(targetdata[i].getHp() - hitdamage);
                    ShowData showdata = new ShowData(); //ナンバーへ渡すデータ
                    showdata.chardata = targetdata[i];
                    showdata.damage = hitdamage;
                    showdata.hitimage1 = string.Empty;
                    showdata.hitimage2 = string.Empty;
                    showdata.criticalimage = string.Empty;
                    showdata.hitsound = string.Empty;
                    showdata.criticalandmiss = 0;
                    numdata.addShowdata(showdata);
                }
                gameManager.mainManager.GetComponent<dungeonManager>().trapeffect.addChar(numdata);
            }
            else if (chestdata.trap == "SPATTACK1")
            {
                effectstring = "spattack";
                se = "poison";
                for (int i = 0; i < targetdata.Count; i++)
                {
                    // SPATTACK1 halves SP and rounds the loss down, so 9 SP loses 4 and keeps 5;
                    // SPATTACK2 sets SP to 0.
                    int hitdamage = targetdata[i].getSp() / 2;
                    targetdata[i].setSp(targetdata[i].getSp() - hitdamage); //半分
                }
            }
            else if (chestdata.trap == "SPATTACK2")
            {
                effectstring = "spattack1";
                se = "poison";
                for (int i = 0; i < targetdata.Count; i++)
                {
                    targetdata[i].setSp(0);
                }
            }
            else if (chestdata.trap == "TELEPORTER")
            {
                // TELEPORTER and MIMIC only choose the delete effect here; their real work follows
                // after the effect is placed.
                effectstring = "delete";
                se = "trap";
            }
            else if (chestdata.trap == "MIMIC")
            {
                effectstring = "delete";
                se = "statusdown";
            }
            else
            {
                // Unknown trap names are logged as errors and get the same effect and sound as
                // NOTRAP.
                Debug.LogError("未定義のトラップ:" + chestdata.trap);
                effectstring = "delete";
                se = "delete";
            }

            // The effect prefab is loaded by the chosen name under Prefab/Effect, placed 8 units
            // above the chest, and removed by deleteEffect after a scaled two seconds.
            GameObject obj = Instantiate(Resources.Load<GameObject>("Prefab/Effect/" + effectstring));
            Vector3 effectpos = chestobj.transform.position; //チェストの座標データを入手
            effectpos.y += 8; //8Y上げておく

            obj.transform.position = effectpos; //エフェクトのポジションをチェストの座標へ
            soundManager.playSE(se);

            // The chest object is destroyed whatever the trap was.
            if (chestobj != null)
            {
                Destroy(chestobj);
            }

            if (obj != null)
            {
                StartCoroutine(deleteEffect(obj));
            }

            if (chestdata.trap == "TELEPORTER" && ishithero)//テレポーターのトラップ＆プレイヤーが影響を受けた
            {
                dungeonManager dm = gameManager.mainManager.GetComponent<dungeonManager>();
                CharData herodata = gameManager.playData.getHeroData();

                dm.playerobj.GetComponent<ObjControler>().jump();
                soundManager.playSE("jump");
                yield return new WaitForSeconds(gameManager.getWaitTime(1.0f));

                //プレイヤーを空中にするために、現在の位置情報は消しておく
                for (int x = 0; x < herodata.block; x++)
                {
                    for (int y = 0; y < herodata.block; y++)
                    {
                        // Clears the hero's block×block footprint, which runs from its location
                        // toward higher x and lower y; with block 2 at (4,7), cells (4,7), (5,7),
                        // (4,6) and (5,6) are emptied.
                        matrixCharObj[herodata.getLocationX() + x, herodata.getLocationY() - y] = null;
                    }
                }

                // setCharPosition(herodata, true) returns the new cell, which is stored on the
                // hero before ObjControler.init receives the hero and the grid.
                Vector2 pos = dm.setCharPosition(herodata, true);
                herodata.setLocationX((int)pos.x);
                herodata.setLocationY((int)pos.y);

                dm.playerobj.GetComponent<ObjControler>().init(herodata, matrixCharObj);

                yield return new WaitForSeconds(gameManager.getWaitTime(1.0f));

                dm.playerobj.GetComponent<ObjControler>().landing();
                yield return new WaitForSeconds(gameManager.getWaitTime(1.0f));

                soundManager.playSE("landing");
                // After landing, float mode is set from herodata.isFloat().
                dm.playerobj.GetComponent<ObjControler>().setFloatmode(herodata.isFloat());//浮遊状態か否かのプレイヤーデータを取得
            }

            if (chestdata.trap == "MIMIC")//ミミック召喚
            {
                // A Mimic0 enemy is made at the chest's cell at the dungeon's enemy level, facing
                // 0, 2 or 4, then added to activechardata and given a scene object through
                // instanceCharObj.
                int x = chestdata.x;
                int y = chestdata.y;

                int level = GetComponent<dungeonManager>().dungeondata.getEnemyLevel();
                CharData data = dataManager.findCharDB("Mimic0");
                data.init(x, y, Random.Range(0, 3) * 2, level);

                data.setType("ENEMY");//ミミック設定
                data.setLocationX(x);
                data.setLocationY(y);
                data.setDirect(Random.Range(0, 3) * 2);
                data.isboot = true;

                gameManager.playData.activechardata.Add(data);

                GetComponent<dungeonManager>().instanceCharObj(data);

                soundManager.playSE("mimic");
            }
        }

        //データをクリア
        if (isbosschest) //ボス宝箱の場合はGetComponent<dungeonManager>().bosschest = null;としない
        {
            // Boss chests clear only the chestevent entry at bosschestno; other chests clear both
            // their chestevent and chestdata entries at chestdata.no.
            gameManager.playData.chestevent[gameManager.playData.bosschestno] = null;
        }
        else
        {
            gameManager.playData.chestevent[chestdata.no] = null;
            gameManager.playData.chestdata[chestdata.no] = null;
        }

        // Starting dungeonManager.startTrap signals that the chest sequence has finished.
        StartCoroutine(gameManager.mainManager.GetComponent<dungeonManager>().startTrap());//トラップ処理完了
    }

    private IEnumerator deleteEffect(GameObject effectobj)
    {
        // Waits a scaled two seconds before destroying the effect object.
        yield return new WaitForSeconds(gameManager.getWaitTime(1.0f * 2));
        Destroy(effectobj);
    }
}
