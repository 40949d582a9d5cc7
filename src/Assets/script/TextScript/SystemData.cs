using UnityEngine;
using LitJson;

/*
 * システムデータ（設定、PlayerPrefsの"systemdata"に保存）
 */
public class SystemData
{
    public string version;      //保存したときのバージョン
    public int language;        //言語 0:日本語 1:英語 2:中国語
    public int bgm;             //BGMの音量 0～100
    public int se;              //効果音の音量 0～100
    public int reviewresult;    //レビュー 0:未 1:済
    public int bootnum;         //レビュー依頼までの起動回数
    public int barposition;     //ステータスバーの位置 0:上 1:下
    public int buttontype;      //ボタンの配置 0～3
    public int cameramode;      //カメラ 0～2
    public int needupdata;      //クラウドから読み込んだ 1:読み込んだ
    public string userid;       //クラウドのID（null:未登録）
    public string username;     //クラウドの名前
    public string userpass;     //クラウドのパスワード

    public SystemData()
    {
    }
}
