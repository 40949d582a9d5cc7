/*
 * Debug panel driven by a numeric keypad: button builds a passcode, and certain fixed codes either
 * swap the pass panel for the cheat panel or, on Android and iPhone, open a mail draft holding
 * save data. The cheat panel's buttons then edit playData directly: they move the hero to a typed
 * dungeon and position, set gold, or reset an event flag. Two toggles mirror debug flags into
 * gameManager.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class UICheat : MonoBehaviour
{
    public GameObject pass;
    public GameObject cheat;
    public GameObject data;

    string passcode;
    public Text passtext;
    public Text dungeonidtext;
    public Text xtext;
    public Text ytext;
    public Text fb;
    public Text eventstr;

    public GameObject noupdata;
    public GameObject teamnoinaction;

    // Start is called before the first frame update
    void Start()
    {
        // Both toggles start from gameManager's current values, so the panel shows flags set
        // earlier.
        noupdata.GetComponent<Toggle>().isOn = gameManager.noupdata;
        teamnoinaction.GetComponent<Toggle>().isOn = gameManager.team_noinaction;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void button(string no)
    {
        soundManager.playSE("click");

        if (no == "C")
        {
            passcode = string.Empty;
        }
        else if (passcode == null || passcode.Length < 15)
        {
            // Digits are appended only while the code is shorter than 15, so it stops at 15
            // characters; a null code starts from the first digit, and "C" clears it.
            passcode += no;
        }
        passtext.text = passcode;

        // Every press is compared against the fixed codes, so a code takes effect as soon as its
        // last digit is entered.
        if (passcode == "1234567899")
        {
            pass.SetActive(false);
            cheat.SetActive(true);
        }

        if (passcode == "1234567890")
        {
            soundManager.playSE("cheat");

            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // The three stored save slots are URL-escaped and joined by blank lines to form
                // the mail body.
                string str = WWW.EscapeURL(PlayerPrefs.GetString("playdata0")) + "\n\n";
                str += WWW.EscapeURL(PlayerPrefs.GetString("playdata1")) + "\n\n";
                str += WWW.EscapeURL(PlayerPrefs.GetString("playdata2"));

                string day = System.DateTime.Today.ToString();
                Application.OpenURL("mailto:support@studio.example?subject=EntericGuys Data " + day + "&body=" + str);
            }
        }

        if (passcode == "1234567891")
        {
            soundManager.playSE("cheat");

            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // This code sends the current playData as escaped JSON; the next code sends the
                // same JSON without escaping.
                string str= WWW.EscapeURL(JsonMapper.ToJson(gameManager.playData));
                string day = System.DateTime.Today.ToString();
                Application.OpenURL("mailto:support@studio.example?subject=EntericGuys Data " + day + "&body=" + str);
            }
        }

        if (passcode == "1234567892")
        {
            soundManager.playSE("cheat");

            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                string str = JsonMapper.ToJson(gameManager.playData);
                string day = System.DateTime.Today.ToString();
                Application.OpenURL("mailto:support@studio.example?subject=EntericGuys Data " + day + "&body=" + str);
            }
        }
    }

    public void back()
    {
        soundManager.playSE("cancel");
        Destroy(gameObject);
    }
    public void buttonmove()
    {
        soundManager.playSE("cheat");
        // The typed dungeon ID replaces the current one, and mapID and commandcharID are emptied
        // before moveDungeon(true) runs.
        gameManager.playData.dungeonID = dungeonidtext.text;
        gameManager.playData.mapID = string.Empty;
        CharData herodata = gameManager.playData.getHeroData();
        // int.Parse throws on empty or non-numeric text, so both fields must hold whole numbers.
        herodata.setLocationX(int.Parse(xtext.text));
        herodata.setLocationY(int.Parse(ytext.text));
        gameManager.playData.commandcharID = string.Empty;
        gameManager.mainManager.GetComponent<dungeonManager>().moveDungeon(true);
        Destroy(gameObject);
    }
    public void buttonfb()
    {
        soundManager.playSE("cheat");
        // Gold is replaced by the typed value, not added to.
        gameManager.playData.gold = int.Parse(fb.text);
    }
    public void buttonflag()
    {
        soundManager.playSE("cheat");
        EventFlagData flagobj = null;
        if (gameManager.playData.eventFlag.TryGetValue(eventstr.text, out flagobj))
        {
            // Only an existing flag is reset to 0; a missing key is logged and nothing is added.
            flagobj.flag = 0;
        }
        else
        {
            Debug.Log(eventstr.text + "はない");
        }
    }
    public void actionNoupdata()
    {
        // Each toggle writes its state straight back to the matching gameManager flag.
        gameManager.noupdata = noupdata.GetComponent<Toggle>().isOn;
    }
    public void actionTeamnoinaction()
    {
        gameManager.team_noinaction = teamnoinaction.GetComponent<Toggle>().isOn;
    }
}
