/*
 * Lists the abilities the hero has at level 1 or above. Start fetches the ability list and
 * showItem builds one slot per owned ability. The first slot reuses the scene's template and the
 * rest are clones under the same parent. Each slot shows one star per level, plus a caption and
 * text for each level. back returns to UIStatus.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIGetAbility : MonoBehaviour
{
    [SerializeField] private GameObject baseslot;

    private List<AbilityData> abilitydata;
    // Start is called before the first frame update
    void Start()
    {
        this.abilitydata = dataManager.getAbilityDB(99, -99);
        this.showItem();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (gameManager.dialog == null)
            {
                this.back();
                return;
            }
        }
    }

    public void back()
    {
        soundManager.playSE("cancel");
        gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UIStatus);
        gameManager.deleteUI(this.gameObject);
    }

    private void showItem()
    {
        int count = 0;
        for (int i = 0; i < this.abilitydata.Count; i++)
        {
            int abilitylv = 0;
            // An ability the hero lacks leaves abilitylv at 0 and is skipped.
            gameManager.playData.getHeroData().abilitydata.TryGetValue(this.abilitydata[i].getID(), out abilitylv);
            if (abilitylv > 0)
            {
                GameObject slot = null;
                // The first match fills the template itself, so no unused template is left
                // showing.
                if (count == 0) slot = this.baseslot;
                else
                {
                    slot = Instantiate(this.baseslot);
                    // The name uses the ability's index in the list, not the slot count, so
                    // numbers can skip.
                    slot.name = "Slot" + i;
                    slot.transform.SetParent(this.baseslot.transform.parent);
                    // SetParent keeps the world scale by default, so the local scale is reset to
                    // 1.
                    slot.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                }
                slot.transform.Find("Name").GetComponent<Text>().text = this.abilitydata[i].getName();
                slot.transform.Find("icon").GetComponent<Image>().sprite = this.abilitydata[i].getIcon();

                slot.transform.Find("Star").GetComponent<Text>().text = string.Empty;
                // Clones copy the template after it was filled with the first ability, so all five
                // caption and text pairs are cleared first.
                for (int k = 0; k < 5; k++)
                {
                    slot.transform.Find("Cap" + k).GetComponent<Text>().text = string.Empty;
                    slot.transform.Find("Text" + k).GetComponent<Text>().text = string.Empty;
                }
                // The level must not exceed 5, the number of Cap/Text children the slot is
                // searched for.
                for (int j = 0; j < abilitylv; j++)
                {
                    slot.transform.Find("Star").GetComponent<Text>().text += "★";

                    slot.transform.Find("Cap" + j).GetComponent<Text>().text = "<" + this.abilitydata[i].getNameskill(j, true) + ">";
                    slot.transform.Find("Cap" + j).GetComponent<Text>().color = this.abilitydata[i].getNameColor(j);
                    slot.transform.Find("Text" + j).GetComponent<Text>().text = this.abilitydata[i].getInfo(j);
                }
                count += 1;
            }
        }
        // With no owned abilities, the template is destroyed so no blank slot shows.
        if (count == 0)
        {
            Destroy(this.baseslot);
        }
    }

}
