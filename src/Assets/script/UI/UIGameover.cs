/*
 * Game-over screen. Start plays the BGM, picks a target scale and speed, and decides whether to
 * offer the ad-video option from the minutes since playData.lastgameover. Update shrinks the
 * background image to that scale, then reveals the logo, text and one of two buttons. The video
 * path goes through a YESNO dialog to startmovie, which stamps the time and asks the interstitial
 * manager to show an ad to this object. Each ad outcome method ends in a curtain that runs
 * actionmove. Dialogs and curtains receive handler names as strings, so actiongohome, startmovie
 * and actionmove must keep those names.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIGameover : MonoBehaviour
{
    [SerializeField] private GameObject backimage;
    [SerializeField] private GameObject logo;
    [SerializeField] private GameObject textobj;
    [SerializeField] private GameObject button1;
    [SerializeField] private GameObject button2;
    [SerializeField] private RectTransform imagepos;
    [SerializeField] private Text text;

    private bool isend;
    private float size;
    private float speed;
    private bool ismovie;

    // Start is called before the first frame update
    void Start()
    {
        soundManager.playBGM("Gameover");
        this.isend = false;
        // Defaults are scale 4 at speed 1. Camera mode 2 uses scale 7, speed 0.6 and raises the
        // image to y 50.
        this.size = 4f;
        this.speed = 1f;
        if (gameManager.systemData.cameramode == 2)
        {
            this.size = 7f;
            this.speed = 0.6f;
            Vector2 pos = imagepos.anchoredPosition;
            pos.y = 50f;
            imagepos.anchoredPosition = pos;
        }

        System.TimeSpan ts = System.DateTime.Now - gameManager.playData.lastgameover;
        // Seconds are dropped, e.g. 1 day 2 hours 5 minutes gives (24+2)*60+5 = 1565 minutes.
        int passedminutes = (ts.Days * 24 + ts.Hours) * 60 + ts.Minutes;
        if (passedminutes >= gameManager.moviewait)
        {
            ismovie = true;
            this.text.text = dataManager.findLocalText("gameover0") + dataManager.findLocalText("gameover1");
        }
        else
        {
            ismovie = false;
            this.text.text = dataManager.findLocalText("gameover0");
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (gameManager.dialog == null)
            {
                GameObject obj = GameObject.Find("CloseManager");
                if (obj != null)
                {
                    obj.GetComponent<closeManager>().close();
                }
                return;
            }
        }


        Vector3 scale = this.backimage.GetComponent<RectTransform>().localScale;
        // The reveal happens only inside this branch, so the image must start larger than size or
        // the buttons never appear.
        if (scale.x > this.size && !this.isend)
        {
            // At 60 fps and speed 1, the image shrinks by about 0.167 per frame.
            float shrink = 10f * Time.deltaTime * this.speed;
            scale.x -= shrink;
            scale.y -= shrink;
            // Clamps any overshoot so the check below sees exactly size and fires once; isend then
            // stops further shrinking.
            if (scale.x < this.size)
            {
                scale.x = this.size;
                scale.y = this.size;
            }
            this.backimage.GetComponent<RectTransform>().localScale = scale;
            if (scale.x <= this.size)
            {
                this.isend = true;
                this.logo.SetActive(true);
                this.textobj.SetActive(true);
                if (ismovie)
                {
                    this.button1.SetActive(false);
                    this.button2.SetActive(true);
                }
                else
                {
                    this.button1.SetActive(true);
                    this.button2.SetActive(false);
                }
            }
        }
    }
    public void gohome()//buttonOnly
    {
        soundManager.playSE("click");
        // With the video offered, the player confirms in a dialog before going home.
        if (ismovie)
        {
            GameObject dialog = Instantiate((GameObject)Resources.Load("Prefab/System/UIDialog"));
            dialog.GetComponent<UIDialog>().init("YESNO", string.Empty, dataManager.findLocalText("moviecomment3"), this.gameObject, "actiongohome", string.Empty);
        }
        else
        {
            this.actiongohome();
        }
    }
    private void actiongohome()
    {
        GameObject curtain = Instantiate((GameObject)Resources.Load("Prefab/System/Curtain"));
        curtain.GetComponent<curtainManager>().init(this.gameObject, "actionmove", "Going home ...", Color.black, 1f);//ゲームオーバーやめて帰る
    }
    public void setmovie()//buttonOnly
    {
        soundManager.playSE("click");
        GameObject dialog = Instantiate((GameObject)Resources.Load("Prefab/System/UIDialog"));
        dialog.GetComponent<UIDialog>().init("YESNO", string.Empty, dataManager.findLocalText("moviecomment2"), this.gameObject, "startmovie", string.Empty);
    }
    private void startmovie()
    {
        // Stamped before the ad, so another game over within moviewait minutes will not offer the
        // video.
        gameManager.playData.lastgameover = System.DateTime.Now;
        this.button1.SetActive(false);
        this.button2.SetActive(false);
        gameManager.mainManager.GetComponent<admobInterstitialManager>().interstitialShow("GAMEOVER", this.gameObject);
    }
    private IEnumerator showad()
    {
        yield return new WaitForSeconds(0.5f);
        gameManager.playData.bagitemdata = gameManager.mainManager.GetComponent<dungeonManager>().evacuationbag;
        gameManager.saveAuto();
        GameObject curtain = Instantiate((GameObject)Resources.Load("Prefab/System/Curtain"));
        curtain.GetComponent<curtainManager>().init(this.gameObject, "actionmove", "Going home ...", Color.black, 1f);
    }
    public void adsuccess_gameover()
    {
        // Restores the bag from the dungeon manager's evacuationbag, then autosaves before going
        // home.
        gameManager.playData.bagitemdata = gameManager.mainManager.GetComponent<dungeonManager>().evacuationbag;
        gameManager.saveAuto();
        GameObject curtain = Instantiate((GameObject)Resources.Load("Prefab/System/Curtain"));
        curtain.GetComponent<curtainManager>().init(this.gameObject, "actionmove", "Going home ...", Color.black, 1f);
    }
    public void adskip_gameover()
    {
        // The skip path shows an error and goes home without restoring the bag or saving.
        soundManager.playSE("error");
        GameObject dialog = Instantiate((GameObject)Resources.Load("Prefab/System/UIDialog"));
        dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("errormovie0"), null, string.Empty, string.Empty);//広告を閉じたので、動画は観られません
        GameObject curtain = Instantiate((GameObject)Resources.Load("Prefab/System/Curtain"));
        curtain.GetComponent<curtainManager>().init(this.gameObject, "actionmove", "Going home ...", Color.black, 1f);
    }
    public void adfail_gameover()
    {
        // A load failure still restores the bag and saves, unlike the skip path.
        gameManager.playData.bagitemdata = gameManager.mainManager.GetComponent<dungeonManager>().evacuationbag;
        gameManager.saveAuto();

        soundManager.playSE("error");
        GameObject dialog = Instantiate((GameObject)Resources.Load("Prefab/System/UIDialog"));
        dialog.GetComponent<UIDialog>().init("OKONLY", string.Empty, dataManager.findLocalText("errormovie2"), null, string.Empty, string.Empty);//広告読込エラー
        GameObject curtain = Instantiate((GameObject)Resources.Load("Prefab/System/Curtain"));
        curtain.GetComponent<curtainManager>().init(this.gameObject, "actionmove", "Going home ...", Color.black, 1f);
    }

    private void actionmove()
    {
        // The curtain calls this. It moves with dungeon flag true, stands the hero's 3D object up
        // and removes the screen.
        gameManager.mainManager.GetComponent<dungeonManager>().moveDungeon(true);
        gameManager.playData.getHeroData().getLink3DObj().GetComponent<ObjControler>().standupCharObj();
        Destroy(this.gameObject);
    }
}
