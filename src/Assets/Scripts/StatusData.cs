/*
 * Describes one status effect, a buff or an ailment, with its remaining turns and level. name and
 * info pick the entry for the current language, and getIcon falls back to the backclear image when
 * the icon is missing.
 */
using System;
using UnityEngine;
using UnityEngine.Diagnostics;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;

[Serializable]
public class StatusData {
	public string id;
	public string[] name;
	public string[] info;
	public string icon;
	public int category;	//1:強化 2:状態異常
	public int turn;		//残りターン
	public int level;

	public StatusData () {
	}
	public int getCategory() {
		return( category );
	}
	public string getName() {
		return( name[gameManager.systemData.language] );
	}
	public string getInfo() {
		return( info[gameManager.systemData.language] );
	}
	public Sprite getIcon() {
		Sprite _sp = Resources.Load<Sprite>("Image/IconStatus/" + icon);
		if( _sp == null ) {
			_sp = Resources.Load<Sprite>("Image/backclear");
		}
		return( _sp );
	}
}
