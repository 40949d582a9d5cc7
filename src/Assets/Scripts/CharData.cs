/*
 * Stores one unit's saved record and works out its live combat numbers from it on every call. Base
 * values sit in public fields that LitJson reads and writes. Getters such as getStr, getMaxHp,
 * getDfRate and getAtk1 recompute each time from those values plus equipment from getEquipItem or
 * playData.findBagItemData, status levels from the status dictionary and ability levels from
 * abilitydata. Status effects come in through attackStatus, which rolls resistances before calling
 * setStatus, and leave through progressStatus, removeStatus and resetStatus. progressCT counts
 * cooldowns down after each action, and isUsableSkill reads them back.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using LitJson;

/*
 * コンポーネントなしのオブジェクトクラス
 * 主にシリアライズ用
 */
public class CharData
{
    /// <summary>
    /// Compared with "Hero" in getLevel and getSkill; that value switches the unit to a level
    /// derived from its parameters and to a learnable skill list.
    /// </summary>
    public string id;           //ID
    /// <summary>
    /// init draws a fresh number from playData.getCharNo. attackStatus saves and restores it around
    /// a charm so the recruited unit keeps its number.
    /// </summary>
    public int no;              //キャラNo
    /// <summary>
    /// This class compares it against BOSS, ENEMY, ROBOT and PET. A successful charm rewrites it to
    /// PET.
    /// </summary>
    public string chartype;     //キャラ種別 PLAYER,ROBOT,ENEMY
    /// <summary>
    /// Holds one entry per language. getName indexes it with gameManager.systemData.language, so it
    /// needs an entry for every language value in use.
    /// </summary>
    public string[] name;       //キャラ名
    public string objfile;      //3Dデータファイル名
    public int size;            //大きさ
    public int block;           //占有ブロック数
    public int direct;          //向き
    public int x;               //X座標
    public int y;               //Y座標
    public int encount;         //遭遇率
    public int team;            //チームNo
    public int level;           //レベル
    public int gold;            //所持金
    public int gem;             //所持ジェム
    public int exp;             //経験値
    public int move1;           //移動力1
    public int move2;           //移動力2
    public int attack;          //攻撃力
    public int search;          //捜索力
    /// <summary>
    /// getStr, getInt and getDex read index 0, 1 and 2. init scales those three by level, and for
    /// the Hero their sum sets getLevel.
    /// </summary>
    public int[] capa1;         //パラメータ1
    /// <summary>
    /// Read by index: 0 and 1 by getFixAtk1/2, 2 and 3 as the base percentages of getAch1/2, 4 and
    /// 5 by getChRate1/2, 6 by getDfRate, 7 by getMt and 8 by getAvRate.
    /// </summary>
    public int[] capa2;         //パラメータ2
    public int maxhp;           //HP上限
    public int maxsp;           //SP
    /// <summary>
    /// Per-attribute defence. getDfAttribute copies this array before adding armour, so equipment
    /// never changes the stored values.
    /// </summary>
    public int[] resist1;       //属性値
    /// <summary>
    /// Status resistance in percent, indexed by attackStatus: 0 for KILL and DYING, 1 POISON, 2
    /// SWOON, 3 TOPPLE, 4 SLEEP, 5 CONFUSION, 6 CHARM, 7 SMOKE, 8 WEAKENING, 9 SOFTENING, 10
    /// BLUNTING, 11 PARALYSIS, 12 DEBILITY, 16 CALM.
    /// </summary>
    public int[] resist2;       //耐性値
    public string[] skill;      //スキルID
    public string[] drop;       //所持ItemID
    public int[] droprate;      //ドロップ率
    /// <summary>
    /// Any value above 0 makes isFloat return true.
    /// </summary>
    public int isfloat;         //空中ユニットか
    public int isdrain;         //キャスター距離ペナルティ無効
    public string weapon1;      //武器1装備
    public string weapon2;      //武器2装備
    public string armor;        //盾防具装備
    /// <summary>
    /// When non-empty, init seeds abilitydata with this id at level abilitylv.
    /// </summary>
    public string ability;      //自キャラのアビリティ受け継ぎ
    public int abilitylv;       //自キャラのアビリティレベル
    public string child;        //クアッドロイドかヒドラの子供ID
    public int turn;            //生存ターン数
    public int hidingturn;      //潜伏発動まで消費するターン数
    public int meleeCT;         //CT
    public int indirectCT;      //CT
    /// <summary>
    /// Maps a skill id to its remaining cooldown. progressCT removes an entry once it drops below
    /// zero, and getSkillCT reads a missing id as 0.
    /// </summary>
    public Dictionary<string, int> skillCT; //CT
    /// <summary>
    /// Maps an ability id to its learned level. Every getAbility helper goes through
    /// getAbilityLevel, where a missing id counts as level 0.
    /// </summary>
    public Dictionary<string, int> abilitydata; //アビリティ
    /// <summary>
    /// setAbilityLevel raises it together with abilitydata; init and retire start both empty.
    /// </summary>
    public Dictionary<string, int> abilitieddata; //継承するアビリティ
    /// <summary>
    /// init sets this to 25, and getAbilityMaxnum adds the clear count on top.
    /// </summary>
    public int maxability;
    /// <summary>
    /// May sit above the current maximum after equipment or statuses change, because getHp clamps
    /// it on every read.
    /// </summary>
    public int hp;              //HP
    public int sp;              //SP
    /// <summary>
    /// An empty string marks an empty slot. Filled slots hold bag item ids that findBagItemData
    /// resolves.
    /// </summary>
    public string[] equipment;  //装備 0:武器1 1:武器2 2:盾 3:防具 4:装飾
    /// <summary>
    /// Keyed by status id. getStatusLevel counts an entry only while its turn is above 0.
    /// </summary>
    public Dictionary<string, StatusData> status;  //ステータス異常
    public int spturn;          //セレクト→戻るを実行した回数

    /*
     * 以下はシリアライズ対象外プロパティ
     */
    private bool isattacked;    //攻撃した
    private bool isdamage;      //ダメージを受けた
    private bool isaction;      //行動した
    private bool isStatuschange; //ステータス異常の状態変化
    private int drainHP;        //吸収したHP
    /// <summary>
    /// setLastattacker only replaces this for an attacker from another team.
    /// </summary>
    private CharData lastattacker;      //最後に攻撃してきたキャラ
    private EffectData effectdata;      //攻撃演出情報
    /// <summary>
    /// A value of -1 means no target. It is cleared when confusion starts or ends and when a charm
    /// recruits the unit.
    /// </summary>
    public int targetno;        //攻撃対象の番号
    private int advance;        // 0:いるだけ 1:移動した 2:攻撃選ぶ 3:攻撃した 
    private int attackmelee;    // 0:さわるだけ・移動攻撃 1:近接選ぶ 2:近接攻撃した 3:倒した
    private int attackindirect; // 0:さわるだけ 1:遠隔選ぶ 2:遠隔攻撃した 3:倒した
    private SkillData useskill; //使ったスキル
    private string useitem;     //使ったアイテム
    private int[] usetarget;    //範囲攻撃の対象指定
    public bool isboot;         //起動インパクトで起動した
    public bool ismoved;        //移動後のキャラかどうか
    public bool ischangemove;   //民家のタイプ変更で行動変えられない
    /// <summary>
    /// Set by setCharObj. removeStatus, progressStatus and retire all call its ObjControler, so it
    /// must be assigned before any of them runs.
    /// </summary>
    private GameObject link3dobj; //リンク先のPrefabObj

    //初期化
    public void resetAction()
    {
        targetno = -1;  //攻撃対象解除
    }
    /// <summary>
    /// Turns a template copied from the character table into a live unit at the given level.
    /// Parameters, maxhp, maxsp, gold and exp are scaled first, then equipment is cleared, and only
    /// then are hp and sp filled. That order matters because getMaxHp and getMaxSp read the scaled
    /// values and walk the equipment slots. Statuses, cooldowns and abilities start empty, except
    /// for the template's own ability.
    /// </summary>
    public void init(int x, int y, int direct, int level = 1)
    {
        no = gameManager.playData.getCharNo();  //キャラNo作成
        this.x = x;
        this.y = y;
        this.direct = direct;

        setLevel(level);
        // Each level above 1 adds 20% to the first three parameters: at level 3 a base of 10
        // becomes (int)(10 * 1.4) = 14.
        capa1[0] = (int)(capa1[0] * (1.0f + (level - 1) * 0.2f));
        capa1[1] = (int)(capa1[1] * (1.0f + (level - 1) * 0.2f));
        capa1[2] = (int)(capa1[2] * (1.0f + (level - 1) * 0.2f));
        // Each level above 1 adds the full base again, so level 3 triples maxhp and maxsp. Gold
        // and exp below grow linearly with level.
        maxhp = (int)(maxhp * (1.0f + (level - 1) * 1.0f));
        maxsp = (int)(maxsp * (1.0f + (level - 1) * 1.0f));
        gold = gold * level;
        exp = exp * level;

        //装備はすべて空に設定
        equipment = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };

        //HP,SP初期化
        hp = getMaxHp();
        sp = getMaxSp();

        //ステータス異常初期化
        status = new Dictionary<string, StatusData>();

        //CT初期化
        meleeCT = 0;
        indirectCT = 0;
        skillCT = new Dictionary<string, int>();

        //アビリティ初期化
        abilitydata = new Dictionary<string, int>();
        abilitieddata = new Dictionary<string, int>();
        // The template's inherited ability enters abilitydata at its stored level, so the
        // getAbility helpers see it at once.
        if (ability != string.Empty)
        {
            abilitydata.Add(ability, abilitylv);
        }
        maxability = 25;

        //単独戦の変数初期化
        targetno = -1;

    }

    public EffectData getEffectdata()
    {
        return effectdata;
    }

    public void initEffectdata()
    {
        // effectdata stays null until this runs; that includes a copy made by clone.
        effectdata = new EffectData();
    }

    //ヒーロー復活初期化
    public void retire(int x, int y, int direct)
    {
        // Puts the hero back to a fresh state at a new position: level 1, every parameter 10, and
        // no gold, exp, skills, equipment, statuses, cooldowns or abilities. With three parameters
        // at 10, the Hero's getLevel gives 30 - 29 = 1. The last step asks the linked 3D object to
        // redraw its equipment, so link3dobj must already be set.
        this.x = x;
        this.y = y;
        this.direct = direct;
        setLevel(1);
        for (int i = 0; i < capa1.Length; i++)
        {
            capa1[i] = 10;
        }
        gold = 0;
        exp = 0;

        //装備は剥ぐ
        skill = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
        equipment = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };

        //HP,SP初期化
        hp = getMaxHp();
        sp = getMaxSp();

        //ステータス異常初期化
        status = new Dictionary<string, StatusData>();

        //CT初期化
        meleeCT = 0;
        indirectCT = 0;
        skillCT = new Dictionary<string, int>();

        //アビリティ初期化
        abilitydata = new Dictionary<string, int>();
        abilitieddata = new Dictionary<string, int>();

        //単独戦の変数初期化
        targetno = -1;

        //見た目初期化
        getLink3DObj().GetComponent<ObjControler>().showEquip();
    }

    //クローン生成
    public CharData clone()
    {
        // Makes the copy by round-tripping through LitJson text, so it gets its own arrays and
        // dictionaries. Only public fields are written, so private battle state such as link3dobj,
        // effectdata, lastattacker and the action flags is left at its defaults in the copy.
        string json = JsonMapper.ToJson(this);
        return JsonMapper.ToObject<CharData>(json);
    }

    public string getID()
    {
        return id;
    }

    public int getNo()
    {
        return no;
    }

    public string getType()
    {
        return chartype;
    }

    public void setType(string chartype)
    {
        this.chartype = chartype;
    }

    public string getName()
    {
        // Throws if the language index is beyond the length of name.
        return name[gameManager.systemData.language];
    }

    public string getObjFile()
    {
        // Logs an error for a missing file name but still returns null to the caller.
        if (objfile == null)
        {
            Debug.LogError("オブジェクトファイル名がありません");
        }
        return objfile;
    }

    public int getDirect()
    {
        return direct;
    }

    public void setDirect(int direct)
    {
        this.direct = direct;
    }

    public int getLocationX()
    {
        return x;
    }

    public void setLocationX(int x)
    {
        this.x = x;
    }

    public int getLocationY()
    {
        return y;
    }

    public void setLocationY(int y)
    {
        this.y = y;
    }

    public int getTeamNo()
    {
        return team;
    }

    public void setTeamNo(int team)
    {
        this.team = team;
    }

    /// <summary>
    /// Returns the team number negated, so team 1 reports -1. While CONFUSION is active the sign is
    /// not flipped, and the unit reports its own team number.
    /// </summary>
    public int getHostility()
    {
        if (getStatusLevel("CONFUSION") > 0)
        {
            return getTeamNo();
        }
        return getTeamNo() * -1;
    }

    public int getLevel()
    {
        // Strength 12, intelligence 10 and dexterity 10 make the Hero level 32 - 29 = 3. Raising
        // any parameter raises this level, while the stored level field, which getMaxHp still
        // reads, is ignored here.
        if (id == "Hero")       //プレイヤーはパラメータ合計で算出
        {
            return capa1[0] + capa1[1] + capa1[2] - 29;
        }
        return level;
    }
    //陣営引き継ぎで倍増しているためpublicとする
    public void setLevel(int level)
    {
        this.level = level;
    }

    public void upLevel(int level)
    {
        // Adds to the stored level instead of replacing it.
        this.level += level;
    }

    public int getGold()
    {
        return gold;
    }

    public int getExp()
    {
        return exp;
    }

    public void setExp(int exp)
    {
        // Adds the amount to exp; it does not overwrite it.
        this.exp += exp;
    }

    public int getNextExp()
    {
        // Returns -1 at level 50 or above. Below that, the need is level squared times 10 while
        // playData.maxlevel is above this level, and times 50 otherwise: at level 5 that is 250 or
        // 1250.
        int mylevel = getLevel();
        if (mylevel >= 50)
        {
            return -1;
        }
        int kyouka = 50;
        if (gameManager.playData.maxlevel > getLevel())
        {
            kyouka = 10;
        }
        return mylevel * mylevel * kyouka;
    }

    private int getMaxLevel()
    {
        // 50 plus 5 per clear, so two clears give 60.
        return 50 + gameManager.playData.clearnum * 5;
    }

    public int[] getParameter()
    {
        return capa1;
    }

    public int getWeight()
    {
        int retint = 0;
        // Counts only slots 0 to 3, so the accessory in slot 4 weighs nothing. An empty slot adds
        // the weight of whatever getEquipItem falls back to.
        for (int i = 0; i < 4; i++)
        {
            retint += getEquipItem(i).getWeight();
        }
        return retint;
    }

    public int getMaxWeight()
    {
        // The limit is four times strength, including strength from equipment, so changing gear
        // can move both the weight and the limit.
        return getStr() * 4;
    }

    public bool isWeightover()
    {
        // Weight exactly at the limit still passes. isUsableSkill refuses every skill while this
        // returns true.
        if (getWeight() > getMaxWeight())
        {
            return true;
        }
        return false;
    }

    public void setParameter(int no, int num)
    {
        capa1[no] = num;
    }

    public int getHp()
    {
        // Clamps on read, so an hp left above a lowered maximum is never reported.
        return Mathf.Clamp(hp, 0, getMaxHp());
    }

    public void setHp(int hp)
    {
        // Clamps into 0..max before the zero-hp rules below run.
        this.hp = Mathf.Clamp(hp, 0, getMaxHp());
        // At zero, a unit with MEDICINE 5 may revive with hp equal to its intelligence (see
        // getAbiiltyRevival). The returned value is stored without a second clamp.
        if (this.hp <= 0)
        {
            this.hp = getAbiiltyRevival();
        }
        // Only a boss still at 0 after the revival roll takes every ENEMY-typed unit in
        // activechardata down with it. Those nested setHp calls do not reach this branch again,
        // because their chartype is ENEMY.
        if (this.hp <= 0 && chartype == "BOSS")
        {
            for (int i = 0; i < gameManager.playData.activechardata.Count; i++)
            {
                if (gameManager.playData.activechardata[i].chartype == "ENEMY")
                {
                    gameManager.playData.activechardata[i].setHp(0);
                }
            }
        }
        // While gameManager.team_noinaction is set, team 1 units stop at 1 hp instead of 0;
        // enemy_noinaction does the same for team -1.
        if (this.hp == 0 && getTeamNo() == 1 && gameManager.team_noinaction)
        {
            this.hp = 1;
        }
        if (this.hp == 0 && getTeamNo() == -1 && gameManager.enemy_noinaction)
        {
            this.hp = 1;
        }
    }

    /// <summary>
    /// Maximum hp = (maxhp + 4 × strength + 4 × stored level + equipment hp) × bonus. The bonus
    /// starts at 1, gains 1% per getEn point of each filled slot and 10% per LIFEUP level. Example:
    /// maxhp 20, strength 10, level 3 and no items give 20 + 40 + 12 = 72. Empty slots add nothing,
    /// since no fallback items are used here.
    /// </summary>
    public int getMaxHp()
    {
        int eqitem = 0;
        float bonus = 1.0f;
        for (int i = 0; i < equipment.Length; i++)
        {
            if (equipment[i] != string.Empty)
            {
                ItemData itemdata = gameManager.playData.findBagItemData(equipment[i]);
                eqitem += itemdata.getHp();
                bonus += itemdata.getEn(this) * 0.01f;
                if (itemdata.getModifyLevel("LIFEUP") > 0)
                {
                    bonus += itemdata.getModifyLevel("LIFEUP") * 0.1f;
                }
            }
        }
        // TOUGH adds its level as a whole number, so TOUGH 1 doubles the result: 72 becomes 144.
        bonus += getStatusLevel("TOUGH");
        int maxhp1 = maxhp + getStr() * 4 + level * 4;
        return (int)((maxhp1 + eqitem) * bonus);
    }

    public int getSp()
    {
        return Mathf.Clamp(sp, 0, getMaxSp());
    }

    public void setSp(int sp)
    {
        this.sp = Mathf.Clamp(sp, 0, getMaxSp());
    }

    public void decreseSp(int sp)
    {
        // Each SAVING level gives a 20% chance to skip the cost entirely. At level 5 the rate is
        // 100, and Random.Range(0, 100), which yields 0 to 99, never reaches it, so SP is never
        // spent.
        int savingrate = getStatusLevel("SAVING") * 20;
        if (UnityEngine.Random.Range(0, 100) >= savingrate)
        {
            setSp(getSp() - sp);
        }
    }

    /// <summary>
    /// Maximum sp = (maxsp + 10 × intelligence + equipment sp) × bonus, where bonus is 1 plus 1%
    /// per getCn point and 20% per ENERGYUP level. Example: maxsp 10, intelligence 8 and one item
    /// with sp 5 and ENERGYUP 1 give (10 + 80 + 5) × 1.2 = 114.
    /// </summary>
    public int getMaxSp()
    {
        int eqitem = 0;
        float bonus = 1.0f;
        for (int i = 0; i < equipment.Length; i++)
        {
            if (equipment[i] != string.Empty)
            {
                ItemData itemdata = gameManager.playData.findBagItemData(equipment[i]);
                eqitem += itemdata.getSp();
                bonus += itemdata.getCn(this) * 0.01f;
                if (itemdata.getModifyLevel("ENERGYUP") > 0)
                {
                    bonus += itemdata.getModifyLevel("ENERGYUP") * 0.2f;
                }
            }
        }
        int maxsp1 = maxsp + getInt() * 10;
        return (int)((maxsp1 + eqitem) * bonus);
    }

    public CharData getLastattacker()
    {
        return lastattacker;
    }

    public void setLastattacker(CharData lastdata)
    {
        // Hits from the unit's own team are ignored, so the last attacker from another team stays
        // recorded.
        if (getTeamNo() != lastdata.getTeamNo())
        {
            lastattacker = lastdata;
        }
    }

    //レベルアップ用
    public int getStr(int repno = -1, ItemData repitem = null)
    {
        // Returns strength with equipment. repno and repitem preview a swap: the item in slot
        // repno is left out and repitem counts instead, so getStr(0, item) gives strength as if
        // item replaced the slot-0 weapon. TONIC scales only the base parameter before equipment
        // is added, turning 10 into 12.
        int str = capa1[0];
        //ステータス効果を計算
        if (getStatusLevel("TONIC") > 0)
        {
            str = (int)(str * 1.2f);
        }
        int eqitem = 0;
        for (int i = 0; i < equipment.Length; i++)
        {
            if (repno != i && equipment[i] != string.Empty)
            {
                eqitem += gameManager.playData.findBagItemData(equipment[i]).getStr();
            }
        }
        if (repitem != null)
        {
            eqitem += repitem.getStr();
        }
        return str + eqitem;
    }

    public void upStr(int num)
    {
        // For the Hero this also raises getLevel by the same amount, since that level is the
        // parameter sum.
        capa1[0] += num;
    }

    public int getInt(int repno = -1, ItemData repitem = null)
    {
        // Same rules as getStr, applied to capa1[1], including the swap preview and TONIC.
        int inte = capa1[1];
        //ステータス効果を計算
        if (getStatusLevel("TONIC") > 0)
        {
            inte = (int)(inte * 1.2f);
        }
        int eqitem = 0;
        for (int i = 0; i < equipment.Length; i++)
        {
            if (repno != i && equipment[i] != string.Empty)
            {
                eqitem += gameManager.playData.findBagItemData(equipment[i]).getInt();
            }
        }
        if (repitem != null)
        {
            eqitem += repitem.getInt();
        }
        return inte + eqitem;
    }

    public void upInt(int num)
    {
        capa1[1] += num;
    }

    public int getDex(int repno = -1, ItemData repitem = null)
    {
        int dex = capa1[2];
        //ステータス効果を計算
        if (getStatusLevel("TONIC") > 0)
        {
            dex = (int)(dex * 1.2f);
        }
        int eqitem = 0;
        for (int i = 0; i < equipment.Length; i++)
        {
            if (repno != i && equipment[i] != string.Empty)
            {
                eqitem += gameManager.playData.findBagItemData(equipment[i]).getDex();
            }
        }
        if (repitem != null)
        {
            eqitem += repitem.getDex();
        }
        return dex + eqitem;
    }

    public void upDex(int num)
    {
        capa1[2] += num;
    }

    public int getFixAtk1()
    {
        return capa2[0];
    }

    public int getFixAtk2()
    {
        return capa2[1];
    }

    public int getAtk1()
    {
        // Uses getEquipItem, so an empty slot still yields the fallback weapon's attack. WEAKENING
        // halves the result with integer division, so 15 becomes 7.
        ItemData weapon = getEquipItem(0);
        int retint = weapon.getAtkEquip(this);

        //武器が弱体
        if (getStatusLevel("WEAKENING") > 0)
        {
            retint = retint / 2;
        }

        return retint;
    }

    public int getAtk2()
    {
        // Ranged counterpart of getAtk1, reading slot 1 with the same WEAKENING halving.
        ItemData weapon = getEquipItem(1);
        int retint = weapon.getAtkEquip(this);

        //武器が弱体
        if (getStatusLevel("WEAKENING") > 0)
        {
            retint = retint / 2;
        }

        return retint;
    }

    public float getAch1()
    {
        // Adds the weapon's percentage to capa2[2] and returns a fraction: 50 + 10 gives 0.6.
        int rate = capa2[2];
        //装備品を計算
        ItemData weapon = getEquipItem(0);
        rate += weapon.getAch();

        return rate * 0.01f;
    }

    public float getAch2()
    {
        int rate = capa2[3];
        //装備品を計算
        ItemData weapon = getEquipItem(1);
        rate += weapon.getAch();

        return rate * 0.01f;
    }

    public int getChRate1()
    {
        // Stays in whole percent, unlike getAch1, which returns a fraction.
        int retrate = capa2[4];
        //装備品を計算
        ItemData weapon = getEquipItem(0);
        retrate += weapon.getCh();
        return retrate;
    }

    public int getChRate2()
    {
        int retrate = capa2[5];
        //装備品を計算
        ItemData weapon = getEquipItem(1);
        retrate += weapon.getCh();
        return retrate;
    }

    public int getDfRate()
    {
        // Adds capa2[6], each filled slot's getGu and 2 per DEFENSE level. Empty slots contribute
        // nothing here.
        int retint = capa2[6];
        //装備品を計算
        for (int i = 0; i < equipment.Length; i++)
        {
            if (equipment[i] != string.Empty)
            {
                ItemData eqitem = gameManager.playData.findBagItemData(equipment[i]);
                retint += eqitem.getGu(this);    //盾補正加算
                retint += eqitem.getModifyLevel("DEFENSE") * 2;
            }
        }
        // The shield ability gives 5 defence per level, but only while slot 2 holds an item.
        if (equipment[2] != string.Empty)
        {
            retint += getAbilityShield();
        }

        //S合掌ロックと睡眠、鈍化は、防御できない
        if (getStatusLevel("SWOON") > 0 || getStatusLevel("SLEEP") > 0 || getStatusLevel("BLUNTING") > 0)
        {
            // Applied last, so no equipment or ability keeps the defence rate above 0 under SWOON,
            // SLEEP or BLUNTING.
            retint = 0;
        }

        return retint;
    }

    public int getMt()
    {
        // Starts from capa2[7] and adds each filled slot's getMt.
        int mt = capa2[7];
        //装備品を計算
        for (int i = 0; i < equipment.Length; i++)
        {
            if (equipment[i] != string.Empty)
            {
                mt += gameManager.playData.findBagItemData(equipment[i]).getMt(this);
            }
        }

        if (getStatusLevel("SOFTENING") > 0)
        {
            mt -= 100;
        }

        // Only the top is capped, so SOFTENING can push the result negative: 60 becomes -40.
        if (mt > 100)
        {
            mt = 100;
        }

        return mt;
    }

    public int getAvRate()
    {
        // Same pattern as getDfRate, but for evasion. Here the parrying bonus of 5 per level
        // applies only while slot 2 is empty, so it never stacks with the shield bonus in
        // getDfRate.
        int retrate = capa2[8];
        for (int i = 0; i < equipment.Length; i++)
        {
            if (equipment[i] != string.Empty)
            {
                ItemData eqitem = gameManager.playData.findBagItemData(equipment[i]);
                retrate += eqitem.getAv(this);   //盾補正加算
                retrate += eqitem.getModifyLevel("SWIFT") * 2;
            }
        }
        // The reverse of the slot-2 test in getDfRate: parrying counts only without a shield.
        if (equipment[2] == string.Empty)
        {
            retrate += getAbilityParrying();
        }

        //S合掌ロックと睡眠、鈍化は、回避できない
        if (getStatusLevel("SWOON") > 0 || getStatusLevel("SLEEP") > 0 || getStatusLevel("BLUNTING") > 0)
        {
            retrate = 0;
        }

        return retrate;
    }

    public int getEn()
    {
        // Sums each filled slot's getEn and caps the total at 100. getMaxHp reads the per-item
        // values directly, so that cap does not apply there.
        int bouns = 0;
        //追加効果計算
        for (int i = 0; i < equipment.Length; i++)
        {
            if (equipment[i] != string.Empty)
            {
                bouns += gameManager.playData.findBagItemData(equipment[i]).getEn(this);
            }
        }
        if (bouns > 100)
        {
            bouns = 100;
        }

        return bouns;
    }

    public int getCn()
    {
        // Same as getEn but for getCn. getMaxSp likewise reads the uncapped per-item values.
        int bouns = 0;
        //追加効果計算
        for (int i = 0; i < equipment.Length; i++)
        {
            if (equipment[i] != string.Empty)
            {
                bouns += gameManager.playData.findBagItemData(equipment[i]).getCn(this);
            }
        }
        if (bouns > 100)
        {
            bouns = 100;
        }

        return bouns;
    }

    public AttributeData getResultAttribute(int[] attackerattribute)
    {
        // Turns an attacker's attribute array into a damage rate against this unit's defence.
        // Weather 1 doubles index 1 and halves index 2. Weather 2 doubles index 3, multiplies
        // index 2 by 1.5 and halves index 1. Weather 3 doubles index 2 and halves index 1. Only
        // positive entries are changed.
        AttributeData attributedata = new AttributeData();
        int[] attributeatk = attackerattribute;
        int[] attributedf = getDfAttribute();

        //天候補正を計算
        if (gameManager.playData.weather == 1)
        {
            if (attributeatk[1] > 0)
            {
                attributeatk[1] = attributeatk[1] * 2;
            }
            if (attributeatk[2] > 0)
            {
                attributeatk[2] = attributeatk[2] / 2;
            }
        }
        if (gameManager.playData.weather == 2)
        {
            if (attributeatk[3] > 0)
            {
                attributeatk[3] = attributeatk[3] * 2;
            }
            if (attributeatk[2] > 0)
            {
                attributeatk[2] = (int)(attributeatk[2] * 1.5f);
            }
            if (attributeatk[1] > 0)
            {
                attributeatk[1] = attributeatk[1] / 2;
            }
        }
        if (gameManager.playData.weather == 3)
        {
            if (attributeatk[2] > 0)
            {
                attributeatk[2] = attributeatk[2] * 2;
            }
            if (attributeatk[1] > 0)
            {
                attributeatk[1] = attributeatk[1] / 2;
            }
        }

        //計算
        float bouns = 0.0f;
        // Only attributes the attacker actually has count, and each adds (attack − defence)
        // percent. Attack 80 against defence 20 on a single index gives an attributerate of 0.6; a
        // defence above the attack makes that term negative.
        for (int i = 0; i < attributeatk.Length; i++)
        {
            if (attributeatk[i] > 0)
            {
                //自陣営の属性攻撃
                float newbouns = (attributeatk[i] - attributedf[i]) * 0.01f;
                bouns += newbouns;
                //new モンスター効果　弱点属性ならデメリット
                if (attributedf[i] < 0)
                {
                    // isweak becomes true when any attribute the attacker used meets a negative
                    // defence value.
                    attributedata.isweak = true;
                }
            }
        }

        attributedata.attributerate = bouns;
        return attributedata;
    }

    public int[] getDfAttribute()
    {
        // Copies resist1 so armour never changes the stored base. Only slots 2, 3 and 4 add
        // attribute defence; the weapons in slots 0 and 1 are not consulted, and empty slots add
        // nothing.
        int[] attributedf = new int[resist1.Length];
        for (int i = 0; i < attributedf.Length; i++)
        {
            attributedf[i] = resist1[i];
        }

        //属性を計算
        ItemData eqitem = null;
        if (equipment[2] != string.Empty)
        {
            eqitem = gameManager.playData.findBagItemData(equipment[2]);
            for (int i = 0; i < attributedf.Length; i++)
            {
                attributedf[i] += eqitem.getAttribute(this, i, "DF");
            }
        }
        if (equipment[3] != string.Empty)
        {
            eqitem = gameManager.playData.findBagItemData(equipment[3]);
            for (int i = 0; i < attributedf.Length; i++)
            {
                attributedf[i] += eqitem.getAttribute(this, i, "DF");
            }
        }
        if (equipment[4] != string.Empty)
        {
            eqitem = gameManager.playData.findBagItemData(equipment[4]);
            for (int i = 0; i < attributedf.Length; i++)
            {
                attributedf[i] += eqitem.getAttribute(this, i, "DF");
            }
        }
        return attributedf;
    }

    public int getResist2(int no)
    {
        return resist2[no];
    }

    public List<SkillData> getSkill()
    {
        // Only the Hero gets a learnable list. Every other unit receives null, so callers must
        // check for it.
        if (getID() == "Hero")
        {
            Dictionary<string, SkillData> skillcatalog = dataManager.getSkillDB();
            // With gameManager.allskill set, every database entry is returned without cloning.
            if (gameManager.allskill)
            {
                return new List<SkillData>(skillcatalog.Values);
            }
            else
            {
                List<SkillData> learnskill = new List<SkillData>();
                foreach (SkillData newskill in skillcatalog.Values)
                {
                    // Skills with level -1 are excluded. The others need the linked ability at or
                    // above the skill's level, and matches are cloned so changes to the list leave
                    // the database entries untouched.
                    if (newskill.level != -1 && getAbilityLevel(newskill.ability) >= newskill.level)
                    {
                        learnskill.Add(newskill.clone());
                    }
                }
                return learnskill;
            }
        }
        return null;    //プレイヤー以外には習得スキル欄はありません
    }

    public Dictionary<string, StatusData> getStatusAll()
    {
        return status;
    }

    public int getStatusLevel(string id)  //ない時は０を返す
    {
        // Returns 0 when the dictionary is null, the id is absent or the entry has no turns left;
        // otherwise returns the stored level.
        int ret = 0;
        if (status != null)
        {
            StatusData getstatus = null;
            if (status.TryGetValue(id, out getstatus))
            {
                if (getstatus.turn > 0)
                {
                    ret += getstatus.level;
                }
            }
        }
        return ret;
    }

    public int getModifyLevel(string id, string attacktype = "")
    {
        int ret = 0;
        // MELEE-AT reads only slot 0 and INDIRECT-AT only slot 1. Any other attacktype sums every
        // slot, including fallback items for empty slots.
        if (attacktype == "MELEE-AT")
        {
            ItemData eqitem = getEquipItem(0);
            ret += eqitem.getModifyLevel(id);
        }
        else if (attacktype == "INDIRECT-AT")
        {
            ItemData eqitem = getEquipItem(1);
            ret += eqitem.getModifyLevel(id);
        }
        else
        {
            for (int i = 0; i < equipment.Length; i++)
            {
                ItemData eqitem = getEquipItem(i);
                ret += eqitem.getModifyLevel(id);
            }
        }
        return ret;
    }

    /// <summary>
    /// Adds or extends a status. REGENERATION lasts extra turns equal to the INTELLIGENCE ability
    /// level, and category-1 statuses are refused while DEBILITY is active. An existing entry only
    /// ever has its turns raised and keeps its old level; a new entry takes turn and level from the
    /// arguments. Applying DEBILITY then strips every category-1 status through resetStatus.
    /// </summary>
    public void setStatus(string id, int turn, int level)
    {
        //共通変化を取得
        StatusData newstatus = dataManager.findStatusDB(id);
        int newturn = turn;
        if (id == "REGENERATION")
        {
            newturn += getAbilityInteligenceLevel();
        }
        if (newstatus.getCategory() == 1 && getStatusLevel("DEBILITY") > 0)
        {
            return;
        }

        StatusData getstatus = null;
        if (status.TryGetValue(id, out getstatus))
        {
            // POISON with 2 turns left, reapplied for 3, becomes 3; reapplied for 1, it stays at
            // 2.
            if (getstatus.turn < newturn)
            {
                getstatus.turn = newturn;
            }
        }
        else
        {
            newstatus.turn = newturn;
            newstatus.level = level;
            status.Add(newstatus.id, newstatus);
        }

        //状態異常変化のチェック
        if (id == "DEBILITY")
        {
            resetStatus("DEBILITY");
        }
    }

    /// <summary>
    /// Caps SLEEP and CONFUSION at 2 remaining turns and removes FOCUS. The status-level check
    /// comes first because getTurnStatus reads the dictionary through its indexer, which throws
    /// KeyNotFoundException for an absent id.
    /// </summary>
    public void recoveryStatus()
    {
        //眠りと混乱の残りターンが2を越えていたら2に戻す
        if (getStatusLevel("SLEEP") > 0 && getTurnStatus("SLEEP") > 2)
        {
            setTurnStatus("SLEEP", 2);
        }
        if (getStatusLevel("CONFUSION") > 0 && getTurnStatus("CONFUSION") > 2)
        {
            setTurnStatus("CONFUSION", 2);
        }
        removeStatus("FOCUS");
    }
    /// <summary>
    /// Removes the entry if it is present. It always tells the linked 3D object to drop the effect,
    /// even for an absent id, and ending CONFUSION also clears the target.
    /// </summary>
    public void removeStatus(string id)
    {
        StatusData getstatus = null;
        if (status.TryGetValue(id, out getstatus))
        {
            status.Remove(id);
            if (id == "CONFUSION")
            {
                targetno = -1;  //混乱解除
            }
        }
        link3dobj.GetComponent<ObjControler>().delStatusEffect(id);
    }

    /// <summary>
    /// Clears statuses by mode: RESET and CLEAR drop everything, DEBILITY drops category 1 and CURE
    /// drops category 2. Any other mode changes nothing. Unlike removeStatus, it does not notify
    /// the linked 3D object.
    /// </summary>
    public void resetStatus(string mode)
    {
        if (mode == "RESET")            //パーティション初期化で全部解除
        {
            // hp and sp are refilled before statuses are cleared, so these maxima still include
            // any active TOUGH or TONIC. Later reads clamp through getHp and getSp.
            setHp(getMaxHp());
            setSp(getMaxSp());
            status = new Dictionary<string, StatusData>();
        }
        else if (mode == "CLEAR")
        {
            status = new Dictionary<string, StatusData>();
        }
        else if (mode == "DEBILITY")
        {
            // Ids are collected first because a Dictionary cannot be changed while its Values are
            // being enumerated.
            List<string> deletestatus = new List<string>();
            foreach (StatusData data in status.Values)  //oldstatusを検索する
            {
                if (data.getCategory() == 1)
                {
                    deletestatus.Add(data.id);
                }
            }
            for (int i = 0; i < deletestatus.Count; i++)
            {
                status.Remove(deletestatus[i]);
            }
        }
        else if (mode == "CURE")
        {
            // The keys are copied into a list so entries can be removed inside the loop.
            List<string> keys = new List<string>(status.Keys);
            foreach (string key in keys)
            {
                if (status[key].getCategory() == 2)
                {
                    status.Remove(key);
                }
            }
        }
    }

    /// <summary>
    /// Every status loses one turn, and those left below 1 are removed along with their visual
    /// effect. A status applied for 1 turn therefore ends at the next call. Removal waits for the
    /// second loop for the same enumeration reason as in resetStatus.
    /// </summary>
    public void progressStatus()
    {
        List<string> deletestatus = new List<string>();
        foreach (StatusData data in status.Values)  //残りターンを減らす
        {
            data.turn--;
            if (data.turn < 1)  //ターンが残っていない
            {
                deletestatus.Add(data.id);
            }
        }
        for (int i = 0; i < deletestatus.Count; i++)
        {
            if (deletestatus[i] == "CONFUSION")
            {
                targetno = -1;  //混乱解除
            }
            status.Remove(deletestatus[i]);
            link3dobj.GetComponent<ObjControler>().delStatusEffect(deletestatus[i]);
        }

    }

    public int getTurnStatus(string id)
    {
        StatusData data = status[id];
        if (data != null)
        {
            return data.turn;
        }
        return 0;
    }

    public void setTurnStatus(string id, int turn)
    {
        StatusData data = status[id];
        if (data != null)
        {
            data.turn = turn;
        }
    }

    //移動・攻撃が可能かどうか
    public bool getMobalStatus()
    {
        // One active blocking status is enough. PARALYSIS is not among them; it only blocks
        // skills, in isUsableSkill.
        if (getStatusLevel("SWOON") > 0)    //落下中
        {
            return false;
        }
        if (getStatusLevel("TOPPLE") > 0)
        {
            return false;
        }
        if (getStatusLevel("SLEEP") > 0)    //睡眠中
        {
            return false;
        }
        if (getStatusLevel("CONFUSION") > 0)
        {
            return false;
        }
        if (getStatusLevel("REBAR") > 0)    //縄進入
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Resolves a slot to an item. A filled slot is looked up in the bag. An empty slot 0, 1 or 3
    /// first falls back to the template's weapon1, weapon2 or armor from the item database,
    /// initialised with init(1, 1), and otherwise to a clone of a gameManager.noequipitem entry;
    /// empty slots 2 and 4 use noequipitem clones. Callers such as getAtk1, getWeight and
    /// getModifyLevel use the returned item without a null check.
    /// </summary>
    public ItemData getEquipItem(int no)
    {
        ItemData retitem = null;
        if (equipment[no] != string.Empty)
        {
            retitem = gameManager.playData.findBagItemData(equipment[no]);
        }
        else
        {
            if (no == 0)
            {
                ItemData newitem = null;
                if (weapon1 != string.Empty)
                {
                    newitem = dataManager.findItemDB(weapon1);
                    newitem.init(1, 1);
                }
                if (newitem != null)
                {
                    retitem = newitem;
                }
                else
                {
                    retitem = gameManager.noequipitem[0].clone();
                }
            }
            else if (no == 1)
            {
                ItemData newitem = null;
                if (weapon2 != string.Empty)
                {
                    newitem = dataManager.findItemDB(weapon2);
                    newitem.init(1, 1);
                }
                if (newitem != null)
                {
                    retitem = newitem;
                }
                else
                {
                    retitem = gameManager.noequipitem[1].clone();
                }
            }
            else if (no == 2)
            {
                retitem = gameManager.noequipitem[1].clone();
            }
            else if (no == 3)
            {
                ItemData newitem = null;
                if (armor != string.Empty)
                {
                    newitem = dataManager.findItemDB(armor);
                    newitem.init(1, 1);
                }
                if (newitem != null)
                {
                    retitem = newitem;
                }
                else
                {
                    retitem = gameManager.noequipitem[2].clone();
                }
            }
            else if (no == 4)
            {
                retitem = gameManager.noequipitem[3].clone();
            }

        }
        return retitem;
    }

    public bool isFloat()
    {
        //魔法により浮いてる時は
        int abilitysphere = getAbilityLevel("ABILITY-MAGIC");
        // The MAGIC ability counts only at exactly level 5. attackStatus uses this method to make
        // TOPPLE fail on floating units.
        if (isfloat > 0 || abilitysphere == 5)
        {
            return true;
        }
        return false;
    }

    public int getAir()
    {
        int retint = 0;
        // Like getWeight, this covers only slots 0 to 3, including fallback items for empty slots.
        for (int i = 0; i < 4; i++)
        {
            retint += getEquipItem(i).air;
        }
        return retint;
    }

    public CharData getTargetChar()
    {
        return gameManager.playData.getTargetChar(targetno);
    }

    public void setTargetChar(int targetno)
    {
        this.targetno = targetno;
    }

    public bool getIsAttacked()
    {
        return isattacked;
    }

    public void setIsAttacked(bool isattacked)
    {
        this.isattacked = isattacked;
    }

    public bool getIsStatuschange()
    {
        return isStatuschange;
    }

    public void setIsStatuschange(bool isStatuschange)
    {
        this.isStatuschange = isStatuschange;
    }

    public bool getIsDamage()
    {
        return isdamage;
    }

    public void setIsDamage(bool isdamage)
    {
        this.isdamage = isdamage;
    }

    public bool getIsAction()
    {
        return isaction;
    }

    public void setIsAction(bool isaction)
    {
        this.isaction = isaction;
    }

    public int getBeforeDamage()
    {
        return drainHP;
    }

    public void setBeforeDamage(int damage)
    {
        drainHP = damage;
    }

    public GameObject getLink3DObj()
    {
        return link3dobj;
    }

    public void setCharObj(GameObject obj)
    {
        link3dobj = obj;
    }

    public int getAdvance()
    {
        return advance;
    }

    public void setAdvance(int num)
    {
        advance = num;
    }

    public int getMeleeAction()
    {
        return attackmelee;
    }

    public void setMeleeAction(int num)
    {
        attackmelee = num;
    }

    public int getIndirectAction()
    {
        return attackindirect;
    }

    public void setIndirectAction(int num)
    {
        attackindirect = num;
    }

    /*
     *  行動後の処理
     */
    public void progressCT(int rapidnum = 0)
    {
        // Runs after each action. Melee CT drops by 10, floored at 0, unless the skill just used
        // has AT-MELEE in its id, so a cooldown set by that action is not reduced in the same
        // step. The ranged counter follows the same rule for AT-INDIRECT.
        if (getUseSkill() == null || getUseSkill().id.IndexOf("AT-MELEE") == -1)
        {
            meleeCT -= 10;
            if (meleeCT < 0)
            {
                meleeCT = 0;
            }
        }
        if (getUseSkill() == null || getUseSkill().id.IndexOf("AT-INDIRECT") == -1)
        {
            ItemData weapon2 = getEquipItem(1);
            // With a shield equipped and a slot-1 weapon whose id lacks CROSSBOW, ranged cooldown
            // recovers only 5 per action instead of 10, so a CT of 20 takes four actions instead
            // of two.
            if (equipment[2] != string.Empty && weapon2.getItemID().IndexOf("CROSSBOW") == -1)
            {
                indirectCT -= 5;    //盾持ってるとき弩以外遠隔にペナルティ
            }
            else
            {
                indirectCT -= 10;
            }
            if (indirectCT < 0)
            {
                indirectCT = 0;
            }
        }
        // Keys are copied because entries are removed in the loop. Every skill except the one just
        // used drops by 10 plus rapidnum: a CT of 25 with rapidnum 0 goes 15, 5, then -5 and is
        // removed. An entry resting at exactly 0 stays but reads as ready.
        List<string> keys = new List<string>(skillCT.Keys);
        foreach (string key in keys)
        {
            if (getUseSkill() == null || getUseSkill().id != key)
            {
                int down = 10 + rapidnum;
                skillCT[key] -= down;
                if (skillCT[key] < 0)
                {
                    skillCT.Remove(key);
                }
            }
        }
    }

    public int getMeleeCt()
    {
        return meleeCT;
    }

    public void setMeleeCT()
    {
        // Starts melee cooldown at the slot-0 weapon's CT, including a fallback weapon's.
        meleeCT = getEquipItem(0).getCT();
    }

    public int getIndirectCT()
    {
        // When the slot-1 item id begins with BOW and a shield is equipped, this reports the
        // weapon's full CT instead of the remaining counter.
        if (getEquipItem(1).getItemID().IndexOf("BOW") == 0 && equipment[2] != string.Empty)
        {
            return getEquipItem(1).getCT();
        }
        return indirectCT;
    }

    public void setIndirectCT()
    {
        indirectCT = getEquipItem(1).getCT();
    }

    public int getSkillCT(string id)
    {
        // A missing id leaves nowct at 0, which isUsableSkill treats as ready.
        int nowct = 0;
        skillCT.TryGetValue(id, out nowct);
        return nowct;
    }

    public void setSkillCT(SkillData skilldata)
    {
        int nowct = 0;
        // Resets to the skill's full CT whether or not a countdown was already running.
        if (skillCT.TryGetValue(skilldata.id, out nowct))
        {
            skillCT[skilldata.id] = skilldata.ct;
        }
        else
        {
            skillCT.Add(skilldata.id, skilldata.ct);
        }
    }

    public SkillData getUseSkill()
    {
        return useskill;
    }

    public void setUseSkill(SkillData skilldata)
    {
        useskill = skilldata;
    }

    //キャラが行動できる状態
    public bool getIsActive()
    {
        // A unit is inactive when its own hp is 0, and every unit is inactive once the hero's hp
        // is 0.
        bool isactive = true;
        if (getHp() == 0)
        {
            isactive = false;
        }
        if (gameManager.playData.getHeroData().getHp() == 0)
        {
            isactive = false;
        }
        return isactive;
    }

    /// <summary>
    /// Rolls whether status id lands and applies it. It returns Type.STATUS.SUCCESS, or DEATH for
    /// KILL, when the status lands. It returns -1 on failure and when TOPPLE targets a floating
    /// unit. Resistance comes from resist2. Equipment ANTI modifiers give level × 7 + 30 percent to
    /// cancel, and SLEEP, CONFUSION and CALM add a second landing chance from this unit's own
    /// ability.
    /// </summary>
    public int attackStatus(string id, int successrate, int turn, int level, CharData attacker = null)
    {
        int resist = 0;
        int abilityrate = 0;
        int antistatus = 0;

        if (id == "KILL")
        {
            resist = getResist2(0);
        }
        if (id == "DYING")
        {
            resist = getResist2(0);
        }
        if (id == "POISON")
        {
            resist = getResist2(1);
            // ANTIPOISON 2 gives a 14 + 30 = 44% chance to cancel. At level 0 there is no chance,
            // because the +30 is added only to a positive value.
            antistatus = getModifyLevel("ANTIPOISON") * 7;
            if (antistatus > 0)
            {
                antistatus += 30;
            }
        }
        if (id == "SWOON")
        {
            resist = getResist2(2);
            antistatus = getModifyLevel("ANTISWOON") * 7;
            if (antistatus > 0)
            {
                antistatus += 30;
            }
        }
        if (id == "TOPPLE")
        {
            //浮いているキャラは転倒無効
            if (isFloat())
            {
                return -1;
            }
            resist = getResist2(3);
            antistatus = getModifyLevel("ANTITOPPLE") * 7;
            if (antistatus > 0)
            {
                antistatus += 30;
            }
        }
        if (id == "SLEEP")
        {
            resist = getResist2(4);
            antistatus = getModifyLevel("ANTISLEEP") * 7;
            abilityrate = getAbilitySleeping();
            if (antistatus > 0)
            {
                antistatus += 30;
            }
        }
        if (id == "CONFUSION")
        {
            resist = getResist2(5);
            antistatus = getModifyLevel("ANTICONFUSION") * 7;
            abilityrate = getAbilityConfusion();
            if (antistatus > 0)
            {
                antistatus += 30;
            }
        }
        if (id == "CHARM")
        {
            resist = getResist2(6);
            antistatus = getModifyLevel("ANTICHARM") * 7;
            if (antistatus > 0)
            {
                antistatus += 30;
            }
        }
        if (id == "SMOKE")
        {
            resist = getResist2(7);
            antistatus = getModifyLevel("ANTISMOKE") * 7;
            if (antistatus > 0)
            {
                antistatus += 30;
            }
        }
        if (id == "WEAKENING")
        {
            resist = getResist2(8);
            antistatus = getModifyLevel("ANTIWEAKENING") * 7;
            if (antistatus > 0)
            {
                antistatus += 30;
            }
        }
        if (id == "SOFTENING")
        {
            resist = getResist2(9);
            antistatus = getModifyLevel("ANTISOFTENING") * 7;
            if (antistatus > 0)
            {
                antistatus += 30;
            }
        }
        if (id == "BLUNTING")
        {
            resist = getResist2(10);
            antistatus = getModifyLevel("ANTIBLUNTING") * 7;
            if (antistatus > 0)
            {
                antistatus += 30;
            }
        }
        if (id == "PARALYSIS")
        {
            resist = getResist2(11);
            antistatus = getModifyLevel("ANTIPARALYSIS") * 7;
            if (antistatus > 0)
            {
                antistatus += 30;
            }
        }
        if (id == "DEBILITY")
        {
            resist = getResist2(12);
            antistatus = getModifyLevel("ANTIDEBILITY") * 7;
            if (antistatus > 0)
            {
                antistatus += 30;
            }
        }
        if (id == "CALM")
        {
            resist = getResist2(16);
            abilityrate = getAbilityCalm();
        }
        //鎮静状態では強化状態と混乱状態の両方が受けにくくなる
        if (getStatusLevel("CALM") > 0)
        {
            // Halves the resistance already picked for this id: 30 becomes 15, which raises
            // totalrate below by 15 points.
            resist /= 2;
        }

        //失敗判定
        bool issuccess = false;
        // Four independent rolls run in this order. The first lands with chance successrate −
        // resist. The second lands with chance abilityrate, but only if that margin is positive.
        // Then the ANTI modifier and the RESISTING ability can each cancel. Example: successrate
        // 80 and resist 30 give 50% on the first roll, and SLEEPING 2 on this unit adds a further
        // 20% chance.
        int totalrate = successrate - resist;
        if (UnityEngine.Random.Range(0, 100) < totalrate)
        {
            issuccess = true;
        }
        if (totalrate > 0 && UnityEngine.Random.Range(0, 100) < abilityrate)
        {
            issuccess = true;
        }
        if (UnityEngine.Random.Range(0, 100) < antistatus)
        {
            issuccess = false;
        }
        if (UnityEngine.Random.Range(0, 100) < getAbilityResist())
        {
            issuccess = false;
        }

        if (issuccess)
        {
            // KILL skips the status dictionary and sets hp to 0 through setHp, so the revival,
            // boss and no-death rules there still apply.
            if (id == "KILL")
            {
                setHp(0);
                return (int)Type.STATUS.DEATH;
            }
            // Under CALM, every status except SWOON lasts twice as long: 3 turns become 6.
            if (getStatusLevel("CALM") > 0 && id != "SWOON")
            {
                turn *= 2;
            }
            if (id == "POISON" && attacker != null)
            {
                // Poison strength rises by the attacker's POISON ability level.
                level += attacker.getAbilityPoison();
            }
            // A charm recruits the unit only when the attacker still has a free pet slot (see
            // getAbilityPetNum). Otherwise CHARM is stored as an ordinary status.
            if (id == "CHARM" && attacker != null && attacker.getAbilityPetNum())
            {
                // The unit joins team 1 as a PET and its category-2 statuses are cured. Its base
                // numbers are reloaded from the character table, and init runs again at its level
                // plus the hero's pet bonus. no is saved and restored because init draws a new
                // number.
                team = 1;
                targetno = -1;
                setType("PET");
                resetStatus("CURE");
                //元の能力値とキャラNoのまま、自分のレベルに育成分を足して初期化
                CharData basedata = dataManager.findCharDB(getID());
                capa1 = basedata.capa1;
                maxhp = basedata.maxhp;
                maxsp = basedata.maxsp;
                gold = basedata.gold;
                exp = basedata.exp;
                int charno = no;
                init(x, y, direct, getLevel() + gameManager.playData.getHeroData().getAbilityPetLevelup());
                no = charno;
                // Adding the unit to teamchardata makes it count against getAbilityPetNum for the
                // next charm.
                gameManager.playData.teamchardata.Add(this);
            }
            else
            {
                setStatus(id, turn, level);
            }
            if (id == "CONFUSION")
            {
                // A confused unit drops its target. progressStatus and removeStatus clear it again
                // when the confusion ends.
                targetno = -1;  //混乱して行動不能
            }
            return (int)Type.STATUS.SUCCESS;
        }
        return -1;
    }

    public int getAbilityLevel(string id)
    {
        // TryGetValue leaves abilitylv at 0 for an unknown id, so unlearned abilities read as
        // level 0.
        int abilitylv = 0;
        abilitydata.TryGetValue(id, out abilitylv);
        return abilitylv;
    }

    public int getAbilitiedLevel(string id)
    {
        int abilitylv = 0;
        abilitieddata.TryGetValue(id, out abilitylv);
        return abilitylv;
    }

    public int getAbilityNum()
    {
        // Sums all learned levels: abilities at 3 and 2 give 5.
        int ret = 0;
        foreach (int i in abilitydata.Values)
        {
            ret += i;
        }
        return ret;
    }

    public int getAbilityMaxnum()
    {
        // 25 after init plus one per clear.
        return maxability + gameManager.playData.clearnum;
    }

    public int setAbilityLevel(string id)
    {
        // Raises the id by one in both abilitydata and abilitieddata, starting at 1 when it is
        // absent, and returns the new abilitydata level.
        int ret = 0;
        if (abilitydata.TryGetValue(id, out ret))
        {
            ret += 1;
        }
        else
        {
            ret = 1;
        }
        abilitydata[id] = ret;
        int abilitiedlv = 0;
        if (abilitieddata.TryGetValue(id, out abilitiedlv))
        {
            abilitiedlv += 1;
        }
        else
        {
            abilitiedlv = 1;
        }
        abilitieddata[id] = abilitiedlv;
        return ret;
    }

    public bool getAbilityStanhammer(ItemData itemdata)
    {
        // Needs BLACKSMITHY 1 or higher and an item id that contains HAMMER.
        if (getAbilityLevel("ABILITY-BLACKSMITHY") >= 1 && itemdata.getItemID().IndexOf("HAMMER") > -1)
        {
            return true;
        }
        return false;
    }
    public float getAbilityWeaponUp()
    {
        float ret = 1.0f;
        // The weapon multiplier becomes 1.2 from BLACKSMITHY 4; below that it stays 1.0.
        int level = getAbilityLevel("ABILITY-BLACKSMITHY");
        if (level >= 4)
        {
            ret = 1.2f;
        }
        return ret;
    }
    public float getAbilityArmorUp()
    {
        float ret = 1.0f;
        // The armour multiplier reaches 1.2 earlier, from BLACKSMITHY 2.
        int level = getAbilityLevel("ABILITY-BLACKSMITHY");
        if (level >= 2)
        {
            ret = 1.2f;
        }
        return ret;
    }

    public float getAbilityMtup()
    {
        // CARPENTRY 1 or higher gives a multiplier of 0.8 instead of 1.0.
        float ret = 1.0f;
        int level = getAbilityLevel("ABILITY-CARPENTRY");
        if (level >= 1)
        {
            ret = 0.8f;
        }
        return ret;
    }

    public bool getAbilityWall()
    {
        int level = getAbilityLevel("ABILITY-CARPENTRY");
        if (level >= 2)
        {
            return true;
        }
        return false;
    }

    public bool getAbilityCounter()
    {
        int level = getAbilityLevel("ABILITY-CARPENTRY");
        if (level >= 4)
        {
            return true;
        }
        return false;
    }

    public float getAbilityFullswing()
    {
        // 0.5 at LUMBERJACKING 2 and 1.0 from level 4.
        float ret = 0f;
        if (getAbilityLevel("ABILITY-LUMBERJACKING") >= 2)
        {
            ret += 0.5f;
        }
        if (getAbilityLevel("ABILITY-LUMBERJACKING") >= 4)
        {
            ret += 0.5f;
        }
        return ret;
    }

    public float getAbilityForestpower()
    {
        float ret = 0f;
        // 0.05 from LUMBERJACKING 3, otherwise 0.
        if (getAbilityLevel("ABILITY-LUMBERJACKING") >= 3)
        {
            ret += 0.05f;
        }
        return ret;
    }

    public bool getAbilityPoisonattack()
    {
        int level = getAbilityLevel("ABILITY-HUNTING");
        if (level >= 2)
        {
            return true;
        }
        return false;
    }

    public bool getAbilityRongrange(string itemid)
    {
        int level = getAbilityLevel("ABILITY-HUNTING");
        // Matches any id containing BOW, and that includes ids containing CROSSBOW.
        if (level >= 3 && itemid.IndexOf("BOW") > -1)
        {
            return true;
        }
        return false;
    }

    public int getAbilityRaising()
    {
        int level = getAbilityLevel("ABILITY-COOKING");
        if (level >= 4)
        {
            // Random.Range with ints excludes the upper bound, so the bonus is 10 to 29.
            return UnityEngine.Random.Range(10, 30);
        }
        return 0;
    }

    public bool getAbilityTonic()
    {
        int level = getAbilityLevel("ABILITY-COOKING");
        if (level >= 3)
        {
            return true;
        }
        return false;
    }

    public bool getAbilitySlaughter(ItemData itemdata)
    {
        int level = getAbilityLevel("ABILITY-COOKING");
        if (level >= 5 && itemdata.getItemID().IndexOf("KNIFE") > -1)
        {
            return true;
        }
        return false;
    }

    public bool getAbilitySpearfishing(string id)
    {
        int level = getAbilityLevel("ABILITY-FISHING");
        if (level >= 1 && id.IndexOf("HARPOON") > -1)
        {
            return true;
        }
        return false;
    }

    public bool getAbilityStingfishing(ItemData itemdata)
    {
        int level = getAbilityLevel("ABILITY-FISHING");
        if (level >= 2 && itemdata.getItemID().IndexOf("HARPOON") > -1)
        {
            return true;
        }
        return false;
    }

    public float getAbilityFightingspirits()
    {
        float ret = 1.0f;
        int level = getAbilityLevel("ABILITY-FISHING");
        // At FISHING 3, hp at or below a third of the maximum doubles the multiplier: with max 90,
        // hp 30 qualifies and hp 31 does not.
        if (level >= 3 && getHp() <= getMaxHp() / 3)
        {
            ret = 2.0f;
        }
        return ret;
    }

    public bool getAbilityFireweapon()
    {
        return false;
    }

    public bool getAbilityBlastweapon()
    {
        int level = getAbilityLevel("ABILITY-CHEMISTRY");
        if (level >= 5)
        {
            return true;
        }
        return false;
    }

    public int getAbilityRobotLevel()  //ロボット生成したときのレベル変更
    {
        // DESIGN levels 1 to 5 map to 10, 20, 40, 60 and 80. Level 0, or anything above 5, gives
        // 5.
        int level = getAbilityDesign();
        if (level == 1)
        {
            return 10;
        }
        else if (level == 2)
        {
            return 20;
        }
        else if (level == 3)
        {
            return 40;
        }
        else if (level == 4)
        {
            return 60;
        }
        else if (level == 5)
        {
            return 80;
        }
        else
        {
            return 5;
        }
    }

    public CharData getAbilityRobottype()
    {
        // ENGINEERING 4 or higher picks Robot1 from the character table; below that, Robot0.
        int level = getAbilityLevel("ABILITY-ENGINEERING");
        if (level >= 4)
        {
            return dataManager.findCharDB("Robot1");
        }
        return dataManager.findCharDB("Robot0");
    }

    public bool getAbilityElectricweapon()
    {
        int level = getAbilityLevel("ABILITY-ENGINEERING");
        if (level >= 3)
        {
            return true;
        }
        return false;
    }

    public bool getAbilityRobotNum()
    {
        // Counts ROBOT units in teamchardata against a fixed limit of one, so this is true only
        // while there are none.
        int nownum = 0;
        for (int i = 0; i < gameManager.playData.teamchardata.Count; i++)
        {
            if (gameManager.playData.teamchardata[i].getType() == "ROBOT")
            {
                nownum++;
            }
        }
        int maxnum = 1;
        if (maxnum > nownum)
        {
            return true;
        }
        return false;
    }

    public bool getAbilitySmokeTric()
    {
        int level = getAbilityLevel("ABILITY-MAGIC");
        if (level >= 1)
        {
            return true;
        }
        return false;
    }

    public bool getAbilityBackstab()
    {
        if (getAbilityLevel("ABILITY-MAGIC") >= 2)
        {
            return true;
        }
        return false;
    }

    public bool getAbilityParalysisAttack()
    {
        if (getAbilityLevel("ABILITY-MEDICINE") >= 2)
        {
            return true;
        }
        return false;
    }

    public int getAbiiltyRevival()
    {
        // MEDICINE 5 revives with a chance of intelligence percent and hp equal to intelligence:
        // intelligence 30 gives a 30% chance to come back at 30 hp, and 100 or more always
        // succeeds.
        if (getAbilityLevel("ABILITY-MEDICINE") >= 5)
        {
            if (UnityEngine.Random.Range(0, 100) < getInt())
            {
                return getInt();
            }
            return 0;
        }
        return 0;
    }

    public bool getAbilityDiscord()
    {
        int level = getAbilityLevel("ABILITY-MUSICIANSHIP");
        if (level >= 2)
        {
            return true;
        }
        return false;
    }

    public bool getAbilityAcousticecho()
    {
        int level = getAbilityLevel("ABILITY-MUSICIANSHIP");
        if (level >= 5)
        {
            return true;
        }
        return false;
    }

    public bool getAbilityUnlock()
    {
        // TINKERING 2 gives a 50% chance. Level 5 makes it certain, since 100 exceeds every roll
        // from 0 to 99.
        int level = getAbilityLevel("ABILITY-TINKERING");
        int keyunlock = 0;
        if (level >= 2)
        {
            keyunlock += 50;
        }
        if (level >= 5)
        {
            keyunlock += 50;
        }
        if (keyunlock > UnityEngine.Random.Range(0, 100))
        {
            return true;
        }
        return false;
    }

    public bool getAbilityCrashtrap()
    {
        int level = getAbilityLevel("ABILITY-TINKERING");
        if (level >= 3)
        {
            return true;
        }
        return false;
    }

    public bool getAbilityStanbody()
    {
        int level = getAbilityLevel("ABILITY-TINKERING");
        if (level >= 3)
        {
            return true;
        }
        return false;
    }

    public bool getAbilityPetNum()
    {
        // TAMING 1 allows one PET on the team and level 3 allows two. Returns true while fewer
        // than that are present.
        int nownum = 0;
        for (int i = 0; i < gameManager.playData.teamchardata.Count; i++)
        {
            if (gameManager.playData.teamchardata[i].getType() == "PET")
            {
                nownum++;
            }
        }
        int keytame = getAbilityLevel("ABILITY-TAMING");
        int maxnum = 0;
        if (keytame >= 1)
        {
            maxnum += 1;
        }
        if (keytame >= 3)
        {
            maxnum += 1;
        }
        if (maxnum > nownum)
        {
            return true;
        }
        return false;
    }

    public int getAbilityPetLevelup()
    {
        // 5 extra levels from TAMING 2 and 10 from level 4. attackStatus reads this from the hero
        // when a charm recruits a pet.
        int keytame = getAbilityLevel("ABILITY-TAMING");
        int ret = 0;
        if (keytame >= 2)
        {
            ret = 5;
        }
        if (keytame >= 4)
        {
            ret = 10;
        }
        return ret;
    }

    public int getAbilityBlow()
    {
        return getAbilityLevel("ABILITY-BLOW");
    }

    public int getAbilitySlash()
    {
        return getAbilityLevel("ABILITY-SLASH");
    }

    public int getAbilitySting()
    {
        return getAbilityLevel("ABILITY-STING");
    }

    public int getAbilityShoot()
    {
        return getAbilityLevel("ABILITY-SHOOT");
    }

    private int getAbilityShield()
    {
        // 5 defence per level; getDfRate adds it only while a shield is equipped.
        return getAbilityLevel("ABILITY-SHIELD") * 5;
    }

    private int getAbilityParrying()
    {
        // 5 evasion per level; getAvRate adds it only while the shield slot is empty.
        return getAbilityLevel("ABILITY-PARRYING") * 5;
    }

    public int getAbilityMiningRange()
    {
        // One extra range at MINING 2 and another at 4.
        int keymining = getAbilityLevel("ABILITY-MINING");
        int miningrange = 0;
        if (keymining >= 2)
        {
            miningrange++;
        }
        if (keymining >= 4)
        {
            miningrange++;
        }
        return miningrange;
    }

    public int getAbilityMiningPitfall()
    {
        // Counts one step each at MINING 1, 3 and 5, up to 3.
        int keymining = getAbilityLevel("ABILITY-MINING");
        int miningPitfall = 0;
        if (keymining >= 1)
        {
            miningPitfall++;
        }
        if (keymining >= 3)
        {
            miningPitfall++;
        }
        if (keymining >= 5)
        {
            miningPitfall++;
        }
        return miningPitfall;
    }

    public int getAbilityMiningFallingrock()
    {
        // 30 per step at MINING 1, 3 and 5, up to 90.
        int keymining = getAbilityLevel("ABILITY-MINING");
        int miningFallingrock = 0;
        if (keymining >= 1)
        {
            miningFallingrock += 30;
        }
        if (keymining >= 3)
        {
            miningFallingrock += 30;
        }
        if (keymining >= 5)
        {
            miningFallingrock += 30;
        }
        return miningFallingrock;
    }

    public float getAbilityHealing()
    {
        // A multiplier: HEALING 3 gives 1.6.
        return 1.0f + getAbilityLevel("ABILITY-HEALING") * 0.2f;
    }

    public float getAbilityTwohand()
    {
        // TWOHAND 2 gives 1.2.
        return 1.0f + getAbilityLevel("ABILITY-TWOHAND") * 0.1f;
    }

    public int getAbilityAiming()
    {
        return getAbilityLevel("ABILITY-AIMING") * 10;
    }

    public float getAbilityAnatomy()
    {
        return getAbilityLevel("ABILITY-ANATOMY") * 0.2f;
    }

    public float getAbilityBiology()
    {
        return 1.0f + getAbilityLevel("ABILITY-BIOLOGY") * 0.2f;
    }

    public int getAbilityToolslore()
    {
        return getAbilityLevel("ABILITY-TOOLSLORE") * 20;
    }

    public float getAbilityVeterinary()
    {
        return 1.0f + getAbilityLevel("ABILITY-VETERINARY") * 0.4f;
    }

    public float getAbilityInteligence()
    {
        return 1.0f + getAbilityLevel("ABILITY-INTELLIGENCE") * 0.3f;
    }

    public int getAbilityInteligenceLevel()
    {
        return getAbilityLevel("ABILITY-INTELLIGENCE");
    }

    public int getAbilityDesign()
    {
        return getAbilityLevel("ABILITY-DESIGN");
    }

    public int getAblitityRapidreading()
    {
        return getAbilityLevel("ABILITY-RAPIDREADING") * 2;
    }

    public int getAbilityCamping()
    {
        return getAbilityLevel("ABILITY-CAMPING");
    }

    public int getAbilityFocus()
    {
        return getAbilityLevel("ABILITY-FOCUS");
    }

    public int getAbilitySaving()
    {
        return getAbilityLevel("ABILITY-SAVING") * 10;
    }

    public int getAbilityHidingrate()
    {
        // HIDING 2 gives 60; level 0 still gives 40.
        return getAbilityLevel("ABILITY-HIDING") * 10 + 40;
    }

    public int getAbilityHidingturn()
    {
        // HIDING 2 gives 5 turns; level 0 still gives 1.
        return getAbilityLevel("ABILITY-HIDING") * 2 + 1;
    }

    public int getAbilityStealth()
    {
        return getAbilityLevel("ABILITY-STEALTH") * 10 + 40;
    }

    public int getAbilityPoison()
    {
        return getAbilityLevel("ABILITY-POISON");
    }

    public int getAbilitySleeping()
    {
        return getAbilityLevel("ABILITY-SLEEPING") * 10;
    }

    public int getAbilityConfusion()
    {
        return getAbilityLevel("ABILITY-CONFUSE") * 10;
    }

    public int getAbilityCalm()
    {
        return getAbilityLevel("ABILITY-CALM") * 10;
    }

    public int getAbilityResist()
    {
        // RESISTING 1 to 5 map to 10, 30, 50, 70 and 90 percent. attackStatus uses the result as a
        // chance to cancel any status.
        int level = getAbilityLevel("ABILITY-RESISTING");
        int ret = 0;
        if (level == 1)
        {
            ret = 10;
        }
        else if (level == 2)
        {
            ret = 30;
        }
        else if (level == 3)
        {
            ret = 50;
        }
        else if (level == 4)
        {
            ret = 70;
        }
        else if (level == 5)
        {
            ret = 90;
        }
        return ret;
    }

    public int getAbilityRemovetrap()
    {
        return getAbilityLevel("ABILITY-REMOVETRAP") * 20;
    }

    public float getAbilityItemidentification()
    {
        return 1.0f + getAbilityLevel("ABILITY-ITEMIDENTIFICATION") * 0.2f;
    }


    /// <summary>
    /// Returns an empty string when the skill can be used, otherwise the first failing reason as a
    /// message key. Checks run in a fixed order: Town1, weight, PARALYSIS, required equipment, the
    /// robot or pet limit for ASKILL-ROBOT and ASKILL-TAMING, then SP and cooldown.
    /// </summary>
    public string isUsableSkill(SkillData skilldata)
    {
        if (gameManager.playData.dungeonID == "Town1")
        {
            return "CANTSKILL-INTOWN";
        }
        if (isWeightover())
        {
            return "WEIGHTOVER";
        }
        if (getStatusLevel("PARALYSIS") > 0)
        {
            return "CANTSKILL-PARALYSIS";
        }
        //装備条件があるとき
        bool isequipflag = false;
        if (skilldata.equip != string.Empty)
        {
            for (int i = 0; i < equipment.Length; i++)
            {
                // The requirement matches as a substring of an item id in any slot, including
                // fallback items, so an equip value of BOW is also met by an id containing
                // CROSSBOW.
                if (getEquipItem(i) != null && getEquipItem(i).getItemID().IndexOf(skilldata.equip) > -1)
                {
                    isequipflag = true;
                    break;
                }
            }
        }
        else
        {
            isequipflag = true;
        }
        if (!isequipflag)
        {
            return "CANTSKILL-EQUIPMENT";
        }

        //ロボ生成特殊処理　ロボ生成可能数取得
        if (skilldata.getID() == "ASKILL-ROBOT" && !getAbilityRobotNum())
        {
            return "CANTSKILL-OVERROBOT";
        }
        //テイム特殊処理　テイム可能数取得
        if (skilldata.getID() == "ASKILL-TAMING" && !getAbilityPetNum())
        {
            return "CANTSKILL-OVERPET";
        }

        // gameManager.allskill skips only the SP and cooldown checks; every earlier check still
        // applies.
        if (getSp() < skilldata.getSp() && !gameManager.allskill)
        {
            return "CANTSKILL-SHORTSP";
        }
        if (getSkillCT(skilldata.id) != 0 && !gameManager.allskill)
        {
            return "CANTSKILL-SHORTCT";
        }
        return string.Empty;
    }

    public int getAbiiltyPoisonAttack()
    {
        int retint = 0;
        if (getAbilityLevel("ABILITY-POISONATTACK") > 0)
        {
            // Level / 16 plus the ability level, capped at 6: level 40 with the ability at 3 gives
            // 2 + 3 = 5. For the Hero, the level comes from the parameter sum.
            retint = getLevel() / 16 + getAbilityLevel("ABILITY-POISONATTACK");
            if (retint > 6)
            {
                retint = 6;
            }
        }

        return retint;
    }
}
