///======================================
/// エフェクトマネージャ
///======================================
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one damage popup: sets the text, loads the sprite sets, spawns an effect prefab near the
/// character, plays a sound, and finally destroys its own object through riseText.
/// </summary>
public class effect : MonoBehaviour {

    //=====================================
    //SerializeField
    //=====================================
    [SerializeField] private Image imageeffect;
    [SerializeField] private Image imageeffect2;
    [SerializeField] private Image imageeffect3;
    [SerializeField] private Text textdamage;

    //=====================================
    //変数
    //=====================================
    private List<Sprite> effectsprite;
    private List<Sprite> effectsprite2;
    private List<Sprite> effectsprite3;

    /// <summary>
    /// Start
    /// </summary>
    void Start () {
    }

    /// <summary>
    /// 表示
    /// </summary>
    public void showDamage(string text,Color textcolor,string sound,string image,string image2,string image3,int criticalmiss,CharData chardata,int direct,int num)
    {
        this.textdamage.text = text; //テキセット
        this.textdamage.color = textcolor; //テキセット

        //エフェクトのスプライト
        effectsprite = new List<Sprite>();
        // Null or empty names are skipped, because an empty name would make the path the bare
        // "Image/Effect/" folder.
        if (image != null && image != string.Empty)
        {
            effectsprite.AddRange(Resources.LoadAll<Sprite>("Image/Effect/"+image));
        }

        effectsprite2 = new List<Sprite>();
        if (image2 != null && image2 != string.Empty)
        {
            effectsprite2.AddRange(Resources.LoadAll<Sprite>("Image/Effect/" + image2));
        }
        effectsprite3 = new List<Sprite>();
        if (image3 != null && image3 != string.Empty)
        {
            effectsprite3.AddRange(Resources.LoadAll<Sprite>("Image/Effect/" + image3));
            // The backclear sprite becomes the last frame of the third set, but only when image3
            // is given.
            effectsprite3.Add(Resources.Load<Sprite>("Image/backclear"));
        }

        //プレハブの選択
        GameObject effectobj = null;
        GameObject effectParent = null;
        // A criticalmiss of 1 picks Critical and 3 picks Kill. Any other value, 2 included, uses a
        // prefab named after image. If no prefab loads, nothing spawns, but the text and the sound
        // still run.
        if (criticalmiss == 1)
        {
            effectobj = Resources.Load<GameObject>("Prefab/Effect/Critical");
        }
        else if (criticalmiss == 3)
        {
            effectobj = Resources.Load<GameObject>("Prefab/Effect/Kill");
        }
        else
        {
            effectobj = Resources.Load<GameObject>("Prefab/Effect/" + image);
        }
        
       
        if (effectobj != null)
        {
            //生成
            effectParent = Instantiate(effectobj);

            //モデルのリンクと同じ親にする
            effectParent.transform.SetParent(this.gameObject.transform);

            // The spawn position starts at the character's linked 3D object, so chardata is needed
            // whenever a prefab loaded.
            Vector3 pos = chardata.getLink3DObj().transform.position; //スポーン座標 地面の位置
            if (image == "hit")
            {
                // The offset grows with block: block 1 gives 10, block 2 gives 26 and block 3
                // gives 42. Diagonals shift both axes by the full amount, so block 2 NORTHEAST
                // moves x and z each by +26.
                float tempzure = 10 + (chardata.block - 1) * 16;
                // A direct that matches none of the eight constants leaves the position unshifted.
                if (direct == DIRECT.NORTH)
                {
                    pos.z += tempzure;
                }
                if (direct == DIRECT.NORTHEAST)
                {
                    pos.x += tempzure;
                    pos.z += tempzure;
                }
                if (direct == DIRECT.EAST)
                {
                    pos.x += tempzure;
                }
                if (direct == DIRECT.SOUTHEAST)
                {
                    pos.x += tempzure;
                    pos.z -= tempzure;
                }
                if (direct == DIRECT.SOUTH)
                {
                    pos.z -= tempzure;
                }
                if (direct == DIRECT.SOUTHWEST)
                {
                    pos.x -= tempzure;
                    pos.z -= tempzure;
                }
                if (direct == DIRECT.WEST)
                {
                    pos.x -= tempzure;
                }
                if (direct == DIRECT.NORTHWEST)
                {
                    pos.x -= tempzure;
                    pos.z += tempzure;
                }
            }
            
                
            // The height is fixed at 16, whatever the ground y was.
            pos.y = 16; //高さ
            if (num != 0)
            {
                //ダメージ数字は横にずらす
                pos.x = pos.x * UnityEngine.Random.Range(0.96f, 1.04f);
                pos.y = pos.y * UnityEngine.Random.Range(0.96f, 1.04f);
            }
            effectParent.transform.position = pos;
            
        }
        // The rising text runs whether or not a prefab spawned.
        StartCoroutine(riseText());
        //音
        soundManager.playSE(sound);

    }

    private IEnumerator riseText()
    {
        yield return new WaitForSeconds(gameManager.getWaitTime(0.5f));
        textdamage.gameObject.SetActive(true);
        // The text rises 30 units above its start. Movement is speed times deltaTime, so the last
        // frame can overshoot slightly, and getTextspeed must be positive for the loop to end.
        float upy = textdamage.rectTransform.anchoredPosition.y+30;
        while (textdamage.rectTransform.anchoredPosition.y < upy)
        {
            Vector2 pos = textdamage.rectTransform.anchoredPosition;
            pos.y += gameManager.getTextspeed() * Time.deltaTime;
            textdamage.rectTransform.anchoredPosition = pos;
            yield return null;
        }
        Destroy(textdamage);
        // Destroying this object also removes the spawned effect, since it was parented here.
        Destroy(this.gameObject);
    }
    

    /// <summary>
    /// Update
    /// </summary>
    void Update () {
	}
}
