/*
 * Hero equipment and status screen. Start reads the hero from playData, turns on the dungeon sub
 * camera, fills the stat texts, sets icons for four equipment slots and shows the clear counter
 * when it is positive. The button handlers open the item, ability, skill or setting screens. Every
 * exit except a successful equip goes through delete, which turns the sub camera back off. A
 * successful equip only removes this UI through deleteUI and leaves the camera as it is.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEquipment : MonoBehaviour
{
    private CharData chardata;

    [SerializeField] private Text meleeat;
    [SerializeField] private Text indirectat;
    [SerializeField] private Text ch1;
    [SerializeField] private Text atch1;
    [SerializeField] private Text ch2;
    [SerializeField] private Text atch2;
    [SerializeField] private Text gu;
    [SerializeField] private Text mt;
    [SerializeField] private Text av;
    [SerializeField] private Text en;
    [SerializeField] private Text cn;
    [SerializeField] private Text weight;
    [SerializeField] private GameObject[] equipslot;
    [SerializeField] private Text lv;
    [SerializeField] private Text str;
    [SerializeField] private Text itl;
    [SerializeField] private Text dex;
    [SerializeField] private GameObject clearnum;
    [SerializeField] private Text num;

    // Start is called before the first frame update
    void Start()
    {
        this.chardata = gameManager.playData.getHeroData();
        gameManager.mainManager.GetComponent<dungeonManager>().subcamera.SetActive(true);
        //ステータス
        this.meleeat.text = (string.Empty + this.chardata.getAtk1());
        this.indirectat.text = (string.Empty + this.chardata.getAtk2());
        // The critical rate is shown divided by 10, so a stored 125 reads "12.5%".
        this.ch1.text = (string.Empty + this.chardata.getChRate1() / 10f + "%");
        // The multiplier is shown with 1 added, so 0.5 reads "1.5".
        this.atch1.text = (string.Empty + (this.chardata.getAch1() + 1f));
        this.ch2.text = (string.Empty + this.chardata.getChRate2() / 10f + "%");
        this.atch2.text = (string.Empty + (this.chardata.getAch2() + 1f));
        this.gu.text = (string.Empty + this.chardata.getDfRate() + "%");
        this.mt.text = (string.Empty + this.chardata.getMt() + "%");
        this.av.text = (string.Empty + this.chardata.getAvRate() + "%");
        this.en.text = (string.Empty + this.chardata.getEn() + "%");
        this.cn.text = (string.Empty + this.chardata.getCn() + "%");
        this.weight.text = (string.Empty + this.chardata.getWeight() + " / " + this.chardata.getMaxWeight());
        // The weight text turns red only while the hero is over the weight limit.
        if (this.chardata.isWeightover()) this.weight.color = Color.red;
        else this.weight.color = Color.white;
        this.lv.text = (string.Empty + this.chardata.getLevel());
        // The level shows blue while it is below playData.maxlevel, and white when it equals or
        // exceeds it.
        if (gameManager.playData.maxlevel > this.chardata.getLevel()) this.lv.GetComponent<Text>().color = new Color(0, 0.5f, 1f);//経験値足りなくて止まっているキャラの表記色を変える
        else this.lv.GetComponent<Text>().color = Color.white;
        this.str.text = (string.Empty + this.chardata.getStr());
        this.itl.text = (string.Empty + this.chardata.getInt());
        this.dex.text = (string.Empty + this.chardata.getDex());

        //装備品
        for (int j = 0; j < 4; j++)
        {
            // An empty string marks an empty slot and gets the "backclear" sprite. Both equipment
            // and equipslot need at least four entries.
            if (this.chardata.equipment[j] == string.Empty)
            {
                this.equipslot[j].transform.Find("Image").GetComponent<Image>().sprite = (Resources.Load<Sprite>("Image/" + "backclear"));
            }
            else
            {
                // The slot holds an item ID, which is resolved against the bag to get its icon.
                ItemData data = gameManager.playData.findBagItemData(this.chardata.equipment[j]);
                this.equipslot[j].transform.Find("Image").GetComponent<Image>().sprite = (data.getIcon());
            }
        }
        // The counter object is only switched on here; it keeps its scene state when clearnum is
        // zero.
        if (gameManager.playData.clearnum > 0)
        {
            this.clearnum.SetActive(true);
            this.num.text = string.Empty + gameManager.playData.clearnum;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape is ignored while a dialog is open.
            if (gameManager.dialog == null)
            {
                this.back();
                return;
            }
        }
    }

    public void equip(int no)
    {
        GameObject obj = gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UIItem);
        // On success the click sound plays and this screen closes, leaving the item screen in
        // EQUIP mode for slot no.
        if (obj.GetComponent<UIItem>().init("EQUIP", string.Empty, null, no))
        {
            soundManager.playSE("click");
            gameManager.deleteUI(this.gameObject);
        }
        else
        {
            soundManager.playSE("error");
            //装備品が無い場合
            GameObject dialog = Instantiate((GameObject)Resources.Load("Prefab/System/UIDialog"));
            dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("noitem"), null, string.Empty, string.Empty);
        }
    }

    public void back()
    {
        soundManager.playSE("cancel");
        gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UIPlayer);
        this.delete();
    }
    /// <summary>
    /// Pairs with the sub camera activation in Start.
    /// </summary>
    private void delete()
    {
        gameManager.mainManager.GetComponent<dungeonManager>().subcamera.SetActive(false);
        gameManager.deleteUI(this.gameObject);
    }
    public void ability()
    {
        soundManager.playSE("click");
        gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UIGetAbility);
        this.delete();
    }
    public void skill()
    {
        // The skill screen needs at least one skill. Otherwise an error dialog shows and the
        // screen stays open.
        if (gameManager.playData.getHeroData().getSkill().Count < 1)
        {
            soundManager.playSE("error");
            GameObject dialog = Instantiate((GameObject)Resources.Load("Prefab/System/UIDialog"));
            dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("noskill"), null, string.Empty, string.Empty);
            return;
        }
        soundManager.playSE("click");
        // Selects member 0 before the skill screen opens in SELECT mode.
        gameManager.selectmemberno = 0;
        GameObject obj = gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UISkill);
        obj.GetComponent<UISkill>().init("SELECT");
        this.delete();
    }
    public void setting()
    {
        soundManager.playSE("click");
        gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UISetting);
        this.delete();
    }
}
