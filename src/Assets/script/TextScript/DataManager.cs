/*
 * Loads the game's master data from JSON text assets under Resources/Data, answers lookups from
 * it, builds shop stock, chest loot and drops, and keeps system and play data as JSON in
 * PlayerPrefs. init fills the static item, skill, modify, ability and local text tables, and the
 * methods that read those tables need it to have run first. Character, dungeon, status, event and
 * tutorial lookups parse their asset again on every call. The loot builders draw random entries
 * from the item table, roll a quality tier against a dungeon or chest level, and pass modify
 * levels to setRandomModify. Play and system data live in gameManager fields that the load methods
 * fill and the save methods serialize.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using System;
using UnityEngine.UI;

public class dataManager : MonoBehaviour
{
    static Dictionary<string, ItemData> ItemDataDB = null; //List内に辞書配列を配置する場合、ShopDataを書き換えたら辞書配列も同時に書き換わる
    static Dictionary<string, SkillData> SkillDataDB = null;
    /// <summary>
    /// Abilities are kept as an array, not keyed, so getAbilityDB scans every entry to filter by
    /// level.
    /// </summary>
    static AbilityData[] AbilityDataDB = null;
    static Dictionary<string, ModifyData> ModifyDataDB = null;
    static Dictionary<string, LocaltextData> LocalTextDB = null;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    //=====================================================================================
    public void init()
    {
        //ゲームのデータ読込
        Debug.Log("Loading...ItemDataDB");
        // Each table goes through getTextResources, which removes a leading <...> header, and a
        // missing asset hands an empty string to the parser.
        ItemDataDB = JsonMapper.ToObject<Dictionary<string, ItemData>>(getTextResources("ItemData"));
        Debug.Log("Loading...SkillDataDB");
        SkillDataDB = JsonMapper.ToObject<Dictionary<string, SkillData>>(getTextResources("SkillData"));
        Debug.Log("Loading...ModifyDataDB");
        ModifyDataDB = JsonMapper.ToObject<Dictionary<string, ModifyData>>(getTextResources("ModifyData"));
        Debug.Log("Loading...AbilityDataDB");
        AbilityDataDB = JsonMapper.ToObject<AbilityData[]>(getTextResources("AbilityData"));
        Debug.Log("Loading...LocalTextDB");
        LocalTextDB = JsonMapper.ToObject<Dictionary<string, LocaltextData>>(getTextResources("LocalText"));
        Debug.Log("Loading finished");
    }

    //=====================================================================
    public static void LoadSystemdata()
    {
        // An absent or empty systemdata key means a first launch: defaults are built and saved at
        // once, so later launches take the parse branch.
        if (PlayerPrefs.GetString("systemdata") == null || PlayerPrefs.GetString("systemdata") == string.Empty)
        {
            Debug.Log("システムデータの初期化");
            gameManager.systemData = new SystemData();
            gameManager.systemData.version = gameManager.versioninfo;
            gameManager.systemData.bgm = 100;
            gameManager.systemData.se = 100;
            gameManager.systemData.reviewresult = 0;
            Debug.Log("言語:" + Application.systemLanguage.ToString());
            // language is the index findLocalText uses into each text array. Japanese gives 0, any
            // language name containing Chinese (such as ChineseSimplified) gives 2, and every
            // other language gives 1.
            if (Application.systemLanguage.ToString() == "Japanese")
            {
                gameManager.systemData.language = 0;
            }
            else if (Application.systemLanguage.ToString().IndexOf("Chinese") > -1)
            {
                gameManager.systemData.language = 2;
            }
            else
            {
                gameManager.systemData.language = 1;
            }
            SaveSystemdata();
        }
        else
        {
            Debug.Log("システムデータの読み込み");
            string data = PlayerPrefs.GetString("systemdata");
            gameManager.systemData = JsonMapper.ToObject<SystemData>(data);
        }
    }

    //=====================================================================
    public static void SaveSystemdata()
    {
        // Serializes the whole gameManager.systemData object, and nothing is stored until this
        // runs, as LoadSystemdata does on a first launch.
        string data = JsonMapper.ToJson(gameManager.systemData);
        PlayerPrefs.SetString("systemdata", data);
    }

    //=====================================================================
    public static PlayData LoadPlaydata()
    {
        // A bundled Data/playdata asset with text takes priority over the PlayerPrefs copy, so
        // saved progress is not read while that asset exists. Returns null when neither source has
        // data, and callers must treat that as no save.
        TextAsset text = Resources.Load("Data/playdata") as TextAsset;
        string data = string.Empty;
        if (text != null && text.text != string.Empty)
        {
            Debug.LogWarning("固定データ読込");
            data = text.text;
            return JsonMapper.ToObject<PlayData>(data);
        }

        if (PlayerPrefs.GetString("playdata") == null || PlayerPrefs.GetString("playdata") == string.Empty)
        {
            return null;
        }

        data = PlayerPrefs.GetString("playdata");

        return JsonMapper.ToObject<PlayData>(data);
    }

    //=====================================================================
    public static void SavePlaydata()
    {
        // The version and the current local time are stamped onto playData before serializing, so
        // the stored JSON carries the moment of the latest save.
        gameManager.playData.updataversion = gameManager.versioninfo;
        gameManager.playData.datedata = DateTime.Now;
        string data = JsonMapper.ToJson(gameManager.playData);
        PlayerPrefs.SetString("playdata", data);
    }

    //=====================================================================
    public static void deletePlaydata(int datano)
    {
        // Removes the one playdata key that SavePlaydata writes and LoadPlaydata reads.
        PlayerPrefs.DeleteKey("playdata");
    }

    //=====================================================================
    public static string getTextResources(string filename)
    {
        TextAsset asset = Resources.Load("Data/" + filename) as TextAsset;
        if (asset == null)
        {
            Debug.LogWarning("リソースデータなし");
            return string.Empty;
        }

        string result = asset.text;
        // Text starting with < carries a header up to the first >, and only what follows is
        // returned: <abc>{...} becomes {...}.
        if (result.Substring(0, 1) == "<")
        {
            result = result.Substring(result.IndexOf(">") + 1, result.Length - (result.IndexOf(">") + 1));
        }
        return result;
    }

    //=====================================================================
    public string getTextVersion(string filename)
    {
        TextAsset asset = Resources.Load("Data/" + filename) as TextAsset;
        string result = asset.text;
        if (result.Substring(0, 1) == "<")
        {
            // Returns the header between < and the first >, so <abc>{...} yields abc, while text
            // with no header gives an empty string.
            result = result.Substring(1, result.IndexOf(">") - 1);
        }
        else
        {
            result = string.Empty;
        }
        return result;
    }

    //================================================================
    public static string findLocalText(string id)
    {
        LocaltextData data = null;
        if (LocalTextDB.TryGetValue(id, out data))
        {
            // Indexes the text array with systemData.language, so LoadSystemdata must have run and
            // each entry needs a text at that index. Unknown ids log a warning and return null.
            return data.text[gameManager.systemData.language];
        }

        Debug.LogWarning(id + " ローカルテキストIDなし");
        return null;
    }

    //================================================================
    public static Dictionary<string, CharData> getCharDB()
    {
        return JsonMapper.ToObject<Dictionary<string, CharData>>(getTextResources("MobData"));
    }


    //================================================================
    public static CharData findCharDB(string id)
    {
        // MobData is parsed fresh on every call, so each lookup pays for a full parse of the file.
        Dictionary<string, CharData> result = JsonMapper.ToObject<Dictionary<string, CharData>>(getTextResources("MobData"));

        CharData data = null;
        if (result.TryGetValue(id, out data))
        {
            return data;
        }

        Debug.LogWarning(id + "キャラクターIDなし");
        return null;
    }

    //================================================================
    public static DungeonData findDungeonDB(string id)
    {
        // Searches linearly, and the first entry with a matching id wins.
        DungeonData[] dungeonlist = JsonMapper.ToObject<DungeonData[]>(getTextResources("DungeonData"));
        for (int i = 0; i < dungeonlist.Length; i++)
        {
            if (dungeonlist[i].id == id)
            {
                return dungeonlist[i];
            }
        }
        Debug.LogWarning(id + "ダンジョンIDなし");
        return null;
    }

    //================================================================
    public static DungeonData[] getDungeonDB()
    {
        return JsonMapper.ToObject<DungeonData[]>(getTextResources("DungeonData"));
    }
    //================================================================
    public static ItemData findItemDB(string id)
    {
        ItemData result = null;
        if (ItemDataDB.TryGetValue(id, out result))
        {
            // Hands back what clone() returns, not the stored entry; callers such as getChestItem
            // then set quality and price on that returned item.
            return result.clone();
        }

        Debug.LogWarning(id + "アイテムIDなし");
        return null;
    }

    //================================================================
    public static Dictionary<string, ItemData> getItemDB()
    {
        // Returns the live static table, not a copy, so any change a caller makes is seen by every
        // later lookup.
        return ItemDataDB;
    }

    //================
    public static List<ItemData> getShopItemStart()
    {
        List<ItemData> returnItemlist = new List<ItemData>();
        foreach (ItemData item in ItemDataDB.Values)
        {
            // The opening stock holds only items whose shop level is exactly 1, each cloned and
            // set up with init(1, 1).
            if (item.getShopLv() == 1)
            {
                ItemData shopitem = item.clone();
                shopitem.init(1, 1);
                returnItemlist.Add(shopitem);
            }
        }

        return returnItemlist;
    }
    //================
    public static List<ItemData> getShopItem()
    {
        // A missing stock list is replaced on playData itself with an empty one, so it can be read
        // safely afterwards.
        if (gameManager.playData.shopitemdata == null)
        {
            gameManager.playData.shopitemdata = new List<ItemData>();
        }
        List<ItemData> returnItemlist = new List<ItemData>();
        // With allshop set, the saved stock is left out and the loop below takes every item.
        // Otherwise the result is the saved stock followed by items with a shop level above 1.
        if (!gameManager.allshop)
        {
            for (int i = 0; i < gameManager.playData.shopitemdata.Count; i++)
            {
                returnItemlist.Add(gameManager.playData.shopitemdata[i]);
            }
        }

        foreach (ItemData item in ItemDataDB.Values)
        {
            if (item.getShopLv() > 1 || gameManager.allshop)
            {
                ItemData shopitem = item.clone();
                shopitem.init(1, 1);
                returnItemlist.Add(shopitem);
            }
        }

        return returnItemlist;
    }

    //================
    public static List<ItemData> getShopRondom(DungeonData dungeondata)
    {
        List<ItemData> returnItemlist = new List<ItemData>();
        // Runs five draws. A draw adds nothing when the candidate list is empty or the item is in
        // category TEX, so fewer than five random items can result.
        for (int i = 0; i < 5; i++)
        {
            List<ItemData> itemlist = new List<ItemData>();
            foreach (ItemData item in ItemDataDB.Values)
            {
                // ChestLevel が０以上かつ ダンジョンのChestレベルを超えておらず SKILLではない かつ ITEMでは無い
                if (item.getChestLv() > -1 && item.getChestLv() <= dungeondata.chestlv && item.getItemID().IndexOf("ITEM") == -1)
                {
                    item.init(1, 1);
                    itemlist.Add(item.clone());
                }
            }
            if (itemlist.Count > 0)
            {
                // Random.Range with int bounds excludes the upper one, so the index runs from 0 to
                // Count - 1.
                ItemData selectitem = itemlist[UnityEngine.Random.Range(0, itemlist.Count)];

                if (selectitem.getCatgory1() != (int)ITEMCATEGRY.TEX)
                {
                    // Tiers are tried from the highest down, and the first roll that succeeds sets
                    // quality. At qualitylv 5 this gives 20% quality 5, 24% quality 4 (80% × 30%),
                    // 28% quality 3, 19.6% quality 2 and 8.4% quality 1. The last check always
                    // passes because Range(0, 100) is below 100, so any qualitylv of 1 or more
                    // sets a quality.
                    bool israre = false;
                    if (dungeondata.qualitylv > 4 && !israre && UnityEngine.Random.Range(0, 100) < 20)
                    {
                        israre = true;
                        selectitem.quality = 5;
                    }
                    if (dungeondata.qualitylv > 3 && !israre && UnityEngine.Random.Range(0, 100) < 30)
                    {
                        israre = true;
                        selectitem.quality = 4;
                    }
                    if (dungeondata.qualitylv > 2 && !israre && UnityEngine.Random.Range(0, 100) < 50)
                    {
                        israre = true;
                        selectitem.quality = 3;
                    }
                    if (dungeondata.qualitylv > 1 && !israre && UnityEngine.Random.Range(0, 100) < 70)
                    {
                        israre = true;
                        selectitem.quality = 2;
                    }
                    if (dungeondata.qualitylv > 0 && !israre && UnityEngine.Random.Range(0, 100) < 100)
                    {
                        israre = true;
                        selectitem.quality = 1;
                    }

                    // The lower bound is half the dungeon's modify level, rounded down by integer
                    // division: a modify level of 5 passes 2 and 5.
                    selectitem.setRandomModify(dungeondata.getModifyLevel() / 2, dungeondata.getModifyLevel());
                    returnItemlist.Add(selectitem);
                }
            }
        }

        // The return bell is always added after the random draws, followed by consumables chosen
        // by chest level.
        ItemData bellitem = findItemDB("ITEM-RETURNBELL");
        bellitem.init(1, 1);
        returnItemlist.Add(bellitem);

        // within chest lv 5
        if (dungeondata.chestlv < 6)
        {
            // Chest level 5 or lower gets the tier-0 set. Level 6 and above gets tier 1, and above
            // 10 also gets meat and the tier-2 recovery and spirit items, so level 12 receives
            // both tier-1 and tier-2 items.
            ItemData blead = findItemDB("ITEM-BLEAD0");
            blead.init(1, 1);
            returnItemlist.Add(blead);

            ItemData recovery = findItemDB("ITEM-RECOVERY0");
            recovery.init(1, 1);
            returnItemlist.Add(recovery);

            ItemData spirit = findItemDB("ITEM-SPIRIT0");
            spirit.init(1, 1);
            returnItemlist.Add(spirit);
        }

        //chest lv 6 ~
        if (dungeondata.chestlv > 5)
        {
            ItemData blead1 = findItemDB("ITEM-BLEAD1");
            blead1.init(1, 1);
            returnItemlist.Add(blead1);

            ItemData recovery1 = findItemDB("ITEM-RECOVERY1");
            recovery1.init(1, 1);
            returnItemlist.Add(recovery1);

            ItemData spirit1 = findItemDB("ITEM-SPIRIT1");
            spirit1.init(1, 1);
            returnItemlist.Add(spirit1);
        }

        //chest lv 11 ~
        if (dungeondata.chestlv > 10)
        {
            ItemData meat = findItemDB("ITEM-MEAT0");
            meat.init(1, 1);
            returnItemlist.Add(meat);

            ItemData recovery2 = findItemDB("ITEM-RECOVERY2");
            recovery2.init(1, 1);
            returnItemlist.Add(recovery2);

            ItemData spirit2 = findItemDB("ITEM-SPIRIT2");
            spirit2.init(1, 1);
            returnItemlist.Add(spirit2);
        }

        return returnItemlist;
    }

    //================
    public static List<ItemData> getChestItem(int chestlevel, int qualitylevel, int modifylevel, int locklevel, bool islock, bool isboss)
    {
        List<ItemData> returnItemlist = new List<ItemData>();

        bool isget = false;
        // Gold comes on a 20% roll, or always when locklevel is above 0 or the chest is a boss
        // chest. isget records this and later decides how many items follow.
        if (UnityEngine.Random.Range(0, 100) < 20 || locklevel > 0 || isboss)
        {
            isget = true;
            //ゴールドを取得
            int gold = chestlevel * chestlevel * 100;
            if (isboss)
            {
                gold = gold * 3;
            }
            // Gold grows with the square of chest level and is spread between 80% and 120%. Chest
            // level 3 gives 900, so 720 to 1080, or 2160 to 3240 for a boss after tripling.
            gold = (int)UnityEngine.Random.Range(gold * 0.8f, gold * 1.2f); //値にばらつきを持たせる

            ItemData goldItem = findItemDB("GOLD");
            goldItem.init(1, 1);
            // The GOLD item's price field carries the amount.
            goldItem.price = gold;
            returnItemlist.Add(goldItem);

            if (isboss)
            {
                // Boss chests also get gems, computed the same way as gold, tripling included.
                int gem = chestlevel * chestlevel * 100;
                if (isboss)
                {
                    gem = gem * 3;
                }
                gem = (int)UnityEngine.Random.Range(gem * 0.8f, gem * 1.2f); //値にばらつきを持たせる

                ItemData gemItem = findItemDB("GEM");
                gemItem.init(1, 1);
                gemItem.price = gem;
                returnItemlist.Add(gemItem);
            }
        }

        //レベルリストを取得
        int min = 0;
        // The int Random.Range below excludes its upper bound. By default this gives 0 or 1 items,
        // locklevel above 1 gives 3 to 5 plus one quality tier, and no gold gives 1 or 2. A boss
        // always gets 6 and one more tier on top.
        int max = 2;
        if (locklevel > 1)
        {
            min = 3;
            max = 6;
            //３本目以上のハズレから取った時１ランク上に設定
            qualitylevel++;
        }
        if (!isget)
        {
            min = 1;
            max = 3;
        }
        //アイテム数を選定
        int chestnum = UnityEngine.Random.Range(min, max);
        if (isboss)
        {
            chestnum = 6;
            qualitylevel++;
        }

        for (int i = 0; i < chestnum; i++)
        {
            List<ItemData> itemlist = new List<ItemData>();
            foreach (ItemData item in ItemDataDB.Values)
            {
                // ChestLevel が０以上かつ SKILLではない が 同じ Lv以下のChestItem
                if (item.getChestLv() > -1 && item.getChestLv() <= chestlevel && item.getItemID().IndexOf("ITEM") == -1)
                {
                    // Candidates have a chest level from 0 up to this chest's level and an id
                    // without ITEM; consumables are drawn separately below.
                    item.init(1, 1);
                    itemlist.Add(item.clone());
                }
            }
            if (itemlist.Count > 0)
            {
                ItemData selectitem = itemlist[UnityEngine.Random.Range(0, itemlist.Count)];

                if (selectitem.getCatgory1() != (int)ITEMCATEGRY.TEX)
                {
                    // Odds are lower than the shop's: at qualitylevel 5 the chances are 1%, then
                    // 5%, 10%, 20% and 40% for each lower tier among rolls that reach it. A draw
                    // that fails every roll keeps the quality it already had.
                    bool israre = false;
                    if (qualitylevel > 4 && !israre && UnityEngine.Random.Range(0, 100) < 1)
                    {
                        israre = true;
                        selectitem.quality = 5;
                    }
                    if (qualitylevel > 3 && !israre && UnityEngine.Random.Range(0, 100) < 5)
                    {
                        israre = true;
                        selectitem.quality = 4;
                    }
                    if (qualitylevel > 2 && !israre && UnityEngine.Random.Range(0, 100) < 10)
                    {
                        israre = true;
                        selectitem.quality = 3;
                    }
                    if (qualitylevel > 1 && !israre && UnityEngine.Random.Range(0, 100) < 20)
                    {
                        israre = true;
                        selectitem.quality = 2;
                    }
                    if (qualitylevel > 0 && !israre && UnityEngine.Random.Range(0, 100) < 40)
                    {
                        israre = true;
                        selectitem.quality = 1;
                    }

                    // Here the modify bounds run from 1 to the caller's modifylevel.
                    selectitem.setRandomModify(1, modifylevel);
                    returnItemlist.Add(selectitem);
                }
            }
        }

        // Non-boss chests have a 30% chance of one extra consumable, drawn from items whose id
        // contains ITEM and whose chest level is in range.
        if (UnityEngine.Random.Range(0, 100) < 30 && !isboss)
        {
            List<ItemData> itemlist = new List<ItemData>();
            foreach (ItemData item in ItemDataDB.Values)
            {
                // ChestLevel が０以上かつ ITEMであり 同じ Lv以下のChestItem
                if (item.getChestLv() > -1 && item.getChestLv() <= chestlevel && item.getItemID().IndexOf("ITEM") > -1)
                {
                    item.init(1, 1);
                    itemlist.Add(item.clone());
                }
            }
            if (itemlist.Count > 0)
            {
                returnItemlist.Add(itemlist[UnityEngine.Random.Range(0, itemlist.Count)]);
            }

        }

        return returnItemlist;

    }

    //================
    public static ItemData getDropItem()
    {
        List<ItemData> itemlist = new List<ItemData>();

        //レアリティ抽選
        int randomrare = -1;
        // A set flag forces its tier. Otherwise the rolls chain: 20% tier 1, then 10% of the rest
        // for tier 2 (8% overall), then 5% for tier 3 (3.6%). The remaining 68.4% leaves -1, which
        // no item matches, so null is returned.
        if (gameManager.normaldrop || UnityEngine.Random.Range(0, 100) < 20)
        {
            randomrare = 1;
        }
        else if (gameManager.raredrop || UnityEngine.Random.Range(0, 100) < 10)
        {
            randomrare = 2;
        }
        else if (gameManager.superdrop || UnityEngine.Random.Range(0, 100) < 5)
        {
            randomrare = 3;
        }

        foreach (ItemData item in ItemDataDB.Values)
        {
            // DropLevel が抽選したレアリティと一致
            if (item.getDropLv() != -1 && item.getDropLv() == randomrare)
            {
                // Only items whose drop level equals the drawn tier become candidates.
                item.init(1, 1);
                itemlist.Add(item.clone());
            }
        }

        if (itemlist.Count > 0)
        {
            return itemlist[UnityEngine.Random.Range(0, itemlist.Count)];
        }

        return null;

    }

    //================
    public static ItemData getSpecialDrop(string specialdrop, DungeonData dungeondata)
    {
        List<ItemData> itemlist = new List<ItemData>();

        foreach (ItemData item in ItemDataDB.Values)
        {
            // Items match on the exact specialdrop string, and null is returned when none do.
            if (item.specialdrop == specialdrop)
            {
                item.init(1, 1);
                itemlist.Add(item.clone());
            }
        }

        if (itemlist.Count == 0)
        {
            return null;
        }

        ItemData selectitem = itemlist[UnityEngine.Random.Range(0, itemlist.Count)];
        // This else-if chain has the same effect as the israre flags above: the highest tier whose
        // roll succeeds. At qualitylv 0 the quality is left untouched.
        if (dungeondata.qualitylv > 4 && UnityEngine.Random.Range(0, 100) < 20)
        {
            selectitem.quality = 5;
        }
        else if (dungeondata.qualitylv > 3 && UnityEngine.Random.Range(0, 100) < 30)
        {
            selectitem.quality = 4;
        }
        else if (dungeondata.qualitylv > 2 && UnityEngine.Random.Range(0, 100) < 50)
        {
            selectitem.quality = 3;
        }
        else if (dungeondata.qualitylv > 1 && UnityEngine.Random.Range(0, 100) < 70)
        {
            selectitem.quality = 2;
        }
        else if (dungeondata.qualitylv > 0 && UnityEngine.Random.Range(0, 100) < 100)
        {
            selectitem.quality = 1;
        }

        selectitem.setRandomModify(dungeondata.getModifyLevel() / 2, dungeondata.getModifyLevel());

        return selectitem;
    }
    //================
    /// <summary>
    /// スキル系取得
    /// </summary>
    public static Dictionary<string, SkillData> getSkillDB()
    {
        return SkillDataDB;
    }

    //===============================================

    public static SkillData findSkillDB(string id)
    {
        // An empty id returns null with no warning. Unknown ids log a warning and return null, and
        // found ones come back through clone().
        if (id == string.Empty)
        {
            return null;
        }

        SkillData result = null;
        if (SkillDataDB.TryGetValue(id, out result))
        {
            return result.clone();
        }

        Debug.LogWarning(id + " スキルIDなし");
        return null;
    }

    //================================================================
    public static Dictionary<string, StatusData> getStatusDB()
    {
        return JsonMapper.ToObject<Dictionary<string, StatusData>>(getTextResources("StatusData"));
    }

    //================================================================
    public static StatusData findStatusDB(string id)
    {
        // StatusData is parsed again on every call, like MobData.
        Dictionary<string, StatusData> result = JsonMapper.ToObject<Dictionary<string, StatusData>>(getTextResources("StatusData"));

        StatusData data = null;
        if (result.TryGetValue(id, out data))
        {
            return data;
        }

        Debug.LogWarning(id + "ステータスIDなし");
        return null;
    }

    //================
    /// <summary>
    /// 改造
    /// </summary>
    public static List<ModifyData> getModifyDB(int equip)
    {
        // md.equip chooses which equip values a modify applies to: 0 matches all, 1 matches 0 or
        // 1, 2 only 0, 3 only 1, 4 matches 2 or 3, 5 only 2, and 6 only 3. For equip 2 the list
        // holds md.equip 0, 4 and 5. Each md.equip value passes at most one check, so no entry is
        // added twice.
        List<ModifyData> modifydatalist = new List<ModifyData>();

        foreach (ModifyData md in ModifyDataDB.Values)
        {
            if (md.equip == 0)
            {
                modifydatalist.Add(md);
            }
            if (md.equip == 1)
            {
                if (equip == 0 || equip == 1)
                {
                    modifydatalist.Add(md);
                }
            }
            if (md.equip == 2 && equip == 0)
            {
                modifydatalist.Add(md);
            }
            if (md.equip == 3 && equip == 1)
            {
                modifydatalist.Add(md);
            }
            if (md.equip == 4)
            {
                if (equip == 2 || equip == 3)
                {
                    modifydatalist.Add(md);
                }
            }
            if (md.equip == 5 && equip == 2)
            {
                modifydatalist.Add(md);
            }
            if (md.equip == 6 && equip == 3)
            {
                modifydatalist.Add(md);
            }
        }
        return modifydatalist;
    }

    //================================================================
    public static ModifyData findModifyDB(string id)
    {
        ModifyData data = null;
        if (ModifyDataDB.TryGetValue(id, out data))
        {
            // Unlike findItemDB and findSkillDB, this returns the stored entry itself, not a
            // clone.
            return data;
        }

        Debug.LogWarning(id + "改造IDなし");
        return null;
    }

    //================
    /// <summary>
    /// イベント
    /// </summary>
    public static EventData findEventDB(string eventid)
    {
        // Parsed again on every call and searched linearly, so the first matching eventid wins.
        List<EventData> eventlist = JsonMapper.ToObject<List<EventData>>(getTextResources("EventData"));

        for (int i = 0; i < eventlist.Count; i++)
        {
            if (eventid == eventlist[i].eventid)
            {
                return eventlist[i];
            }
        }
        Debug.LogWarning(eventid + "イベントIDなし");
        return null;
    }

    //================
    /// <summary>
    /// アビリティ取得
    /// </summary>
    public static List<AbilityData> getAbilityDB(int lv = -1, int onlylv = -99)
    {
        List<AbilityData> resultlist = new List<AbilityData>();
        for (int i = 0; i < AbilityDataDB.Length; i++)
        {
            // With the defaults lv -1 and onlylv -99, an ability matches only if its lv is -1 or
            // lower. allability returns every entry. Passing lv 3 gives all abilities up to level
            // 3, and onlylv adds those of one exact level.
            if (AbilityDataDB[i].lv <= lv || AbilityDataDB[i].lv == onlylv || gameManager.allability)
            {
                resultlist.Add(AbilityDataDB[i]);
            }
        }
        return resultlist;
    }

    //================
    /// <summary>
    /// チュートリアル
    /// </summary>
    public static List<TutorialData> findTutorialDB(string id)
    {
        // Parsed again on every call. Returns every entry with this id in file order, or an empty
        // list when none match.
        List<TutorialData> tutoriallist = JsonMapper.ToObject<List<TutorialData>>(getTextResources("TutorialData"));
        List<TutorialData> resultlist = new List<TutorialData>();
        for (int i = 0; i < tutoriallist.Count; i++)
        {
            if (id == tutoriallist[i].id)
            {
                resultlist.Add(tutoriallist[i]);
            }
        }

        return resultlist;
    }
}
