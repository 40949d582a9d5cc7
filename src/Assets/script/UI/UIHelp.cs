/*
 * Shows a list of tutorial entries for a mode and writes the chosen one into a caller's text box.
 * The creator must call init, which loads the entries and builds one slot per entry; touching a
 * slot reads its index back from its name, and both picking and going back destroy the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIHelp : MonoBehaviour
{
    [SerializeField] private GameObject baseslot;
    [SerializeField] private List<GameObject> slotobj;

    private List<TutorialData> tutorialdata;
    private Text talktext;
    // Start is called before the first frame update
    void Start()
    {
    }
    public void init(string mode, Text talktext)
    {
        this.talktext = talktext;
        this.tutorialdata = dataManager.findTutorialDB(mode);
        this.slotobj = new List<GameObject>();
        this.showList();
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
        Destroy(this.gameObject);
    }

    public void touchSlot(GameObject obj)
    {
        // Index comes from the name showList gave the slot, e.g. "Slot3" gives 3, so renaming
        // slots breaks the lookup.
        int no = int.Parse(obj.name.Replace("Slot", string.Empty));
        soundManager.playSE("click");
        this.talktext.text = this.tutorialdata[no].getText();
        Destroy(this.gameObject);
    }
    private void showList()
    {
        for (int i = 0; i < this.tutorialdata.Count; i++)
        {
            GameObject slot = null;
            // Entry 0 reuses the template itself and later entries clone it.
            if (i == 0) slot = this.baseslot;
            else slot = Instantiate(this.baseslot);
            this.slotobj.Add(slot);
            slot.name = "Slot" + i;
            slot.transform.SetParent(this.baseslot.transform.parent);
            slot.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
            slot.transform.Find("Text").GetComponent<Text>().text = this.tutorialdata[i].getTitle();
        }
    }

}
