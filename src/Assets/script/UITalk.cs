using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/*
 * NPCとの会話UI（店・宿・銀行・ギルド・鍛冶屋）
 * 今はコンパイルに必要なメソッドだけ、動きはこのUI自身の課題で作る
 */
public class UITalk : MonoBehaviour {

    //初期化（動きはUITalkの課題で作る）
    public void init(string category, string title, string message, string cameraobj = null, GameObject callobj = null, string sendmethod = "") {
    }

    //リタイアの演出が終わった（effectretireから、動きはUITalkの課題で作る）
    public void actionReset() {
    }
}
