/*
 * Runs a bank screen that moves gold between playData.gold and playData.depositgold. Each move is
 * one unit of unitnum, or "all", and the sum of the two totals stays the same. Every action
 * refreshes the labels and the hero status, and back reopens the BANK talk UI and destroys this
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDeposit : MonoBehaviour
{
    /// <summary>
    /// Cycles 1000, 10000, 100000 through changeunit and starts at 1000 each time the screen opens.
    /// </summary>
    private int unitnum = 1000;

    [SerializeField]
    private Text DepositGold;
    [SerializeField]
    private Text UnitIn;
    [SerializeField]
    private Text UnitOut;

    private void Start()
    {
        showDepositgold();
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

    private void showDepositgold()
    {
        DepositGold.text = "" + gameManager.playData.depositgold;
        UnitIn.text = unitnum+ "G" + "\n" + "in";
        UnitOut.text = unitnum + "G" + "\n" + "out";

        // The hero status is refreshed too, because the carried gold shown there changes with
        // every move.
        gameManager.mainManager.GetComponent<dungeonManager>().showHeroStatus();
    }

    public void back()
    {
        soundManager.playSE("cancel");

        // 銀行選択UIを出す
        GameObject useselect = gameManager.setUI(gameManager.mainManager.GetComponent<dungeonManager>().UITalk, null);
        // The talk UI is recreated in BANK mode before this object is destroyed, so the player
        // lands back on the bank menu.
        useselect.GetComponent<UITalk>().init("BANK", string.Empty, string.Empty, null, null, string.Empty);

        Destroy(gameObject);
    }

    public void deposit()
    {
        // The sound plays before the zero check, so it is heard even when nothing moves.
        soundManager.playSE("gold");

        if(gameManager.playData.gold == 0)
        {
            return;
        }

        // A partial unit moves everything that is left; for example, 350 gold with a unit of 1000
        // deposits 350 and leaves 0 carried.
        if (gameManager.playData.gold < unitnum)
        {
            gameManager.playData.depositgold += gameManager.playData.gold;
            gameManager.playData.gold = 0;
        }
        else
        {
            gameManager.playData.depositgold += unitnum;
            gameManager.playData.gold -= unitnum;
        }

        showDepositgold();
    }

    public void depositall()
    {
        soundManager.playSE("gold");

        if (gameManager.playData.gold == 0)
        {
            return;
        }

        gameManager.playData.depositgold += gameManager.playData.gold;
        gameManager.playData.gold = 0;

        showDepositgold();
    }

    public void draw()
    {
        soundManager.playSE("gold");

        if (gameManager.playData.depositgold == 0)
        {
            return;
        }

        // Mirrors deposit: with 700 deposited and a unit of 1000, all 700 is withdrawn.
        if (gameManager.playData.depositgold < unitnum)
        {
            gameManager.playData.gold += gameManager.playData.depositgold;
            gameManager.playData.depositgold = 0;
        }
        else
        {
            gameManager.playData.gold += unitnum;
            gameManager.playData.depositgold -= unitnum;
        }

        showDepositgold();
    }

    public void drawall()
    {
        soundManager.playSE("gold");

        if (gameManager.playData.depositgold == 0)
        {
            return;
        }

        gameManager.playData.gold += gameManager.playData.depositgold;
        gameManager.playData.depositgold = 0;

        showDepositgold();
    }

    public void changeunit()
    {
        soundManager.playSE("click");

        // 100000 times 10 exceeds the limit and wraps to 1000, so only three unit sizes are ever
        // used.
        unitnum *= 10;
        if(unitnum > 100000)
        {
            unitnum = 1000;
        }

        showDepositgold();
    }
}
