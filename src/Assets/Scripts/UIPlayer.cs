using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/*
 * ダンジョンの操作UI（移動・攻撃・メニュー）
 * 今はコンパイルに必要なメソッドだけ、動きはこのUI自身の課題で作る
 */
public class UIPlayer : MonoBehaviour {

	//ボタンを離した状態に戻す（動きはUIPlayerの課題で作る）
	public void releaseButton() {
	}

	//ボタンにCTを表示する（動きはUIPlayerの課題で作る）
	public void showButtonCT() {
	}

	//その場での回転が終わった（ObjControlerからSendMessage、動きはUIPlayerの課題で作る）
	public void setRotateFinish() {
	}

	//壁のイベントで進めなかった（eventManagerからSendMessage、動きはUIPlayerの課題で作る）
	public void dontMoveforEvent() {
	}
}
